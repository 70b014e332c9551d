/*
 * Adapts either one error bar or all error bars of a series to IErrorBars and IChartFormatOwner.
 * _index selects the target: a valid index addresses one entry of the series' ErrorBarsList, while
 * NoneIndex (-1) addresses every entry, so each member branches on it. Reads across all bars merge
 * into one value or an undefined marker, and writes fan out to every bar. Every mutation ends with
 * a repaint. The list is accessed through its _size and _innerArray, so only the first _size slots
 * count.
 */
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class ErrorBarsImpl : IErrorBars, IChartFormatOwner
    {
        private ChartObject _chartObject;
        private Series _series;
        private int _index = NoneIndex;

        private const int NoneIndex = -1;

        /// <summary>
        /// A series with exactly one error bar always targets index 0, whatever index is passed.
        /// For example, size 1 with index -1 gives _index 0, while size 2 with index -1 keeps the
        /// all-bars mode.
        /// </summary>
        public ErrorBarsImpl(ChartObject chartObject, Series series, int index = NoneIndex)
        {
            _chartObject = chartObject;
            _series = series;
            if (_series.ErrorBarsList._size==1)
            {
                _index = 0;
            }
            else
            {
                _index = index;
            }
        }

        #region IErrorBarsObject
        public IBorder Border => new ChartBorder(ErrorBars, _chartObject);

        public IChartFormat Format => new ChartFormatImpl(this, _chartObject);

        /// <summary>
        /// Builds the array handed to ChartBorder: one element for a single bar, otherwise a fresh
        /// array of every live entry.
        /// </summary>
        private ErrorBars[] ErrorBars =>
            _index >= 0
            ? new ErrorBars[] { _series.ErrorBarsList._innerArray[_index] }
            : GetAll();

        private ErrorBars[] GetAll()
        {
            var array = new ErrorBars[_series.ErrorBarsList._size];
            for (int i = 0; i < _series.ErrorBarsList._size; i++)
                array[i] = _series.ErrorBarsList._innerArray[i];
            return array;
        }

        public EndStyleCap EndStyle
        {
            get
            {
                // In all-bars mode, the shared end style is returned only when every bar agrees;
                // any two differing styles give Undefine. Precondition: the list holds at least
                // one bar, because slot 0 is read before any size check.
                if (_index is NoneIndex)
                {
                    var endStyle = _series.ErrorBarsList._innerArray[0].EndStyle;
                    for (int i = 1; i < _series.ErrorBarsList._size; i++)
                    {
                        if (endStyle != _series.ErrorBarsList._innerArray[i].EndStyle)
                        {
                            endStyle = EndStyleCap.Undefine;
                            break;
                        }
                    }
                    return endStyle;
                }
                return _series.ErrorBarsList._innerArray[_index].EndStyle;
            }
            set
            {
                // Writes go to every live bar in all-bars mode, or to the single selected bar.
                if (_index is NoneIndex)
                {
                    for (int i = 0; i < _series.ErrorBarsList._size; i++)
                        _series.ErrorBarsList._innerArray[i].EndStyle = value;
                }
                else
                {
                    _series.ErrorBarsList._innerArray[_index].EndStyle = value;
                }

                NotifyUI();
            }
        }

        public void ClearFormats()
        {
            if (_index is NoneIndex)
            {
                for (int i = 0; i < _series.ErrorBarsList._size; i++)
                    _series.ErrorBarsList._innerArray[i].ClearFormats(_chartObject);
            }
            else
            {
                _series.ErrorBarsList._innerArray[_index].ClearFormats(_chartObject);
            }

            NotifyUI();
        }

        public void Delete()
        {
            // _index is passed as it is, so in all-bars mode -1 reaches DeleteErrorBar, and Series
            // decides what that means.
            _series.DeleteErrorBar(_index);
            NotifyUI();
        }

        private void NotifyUI()
        {
            _chartObject.Repaint();
        }
        #endregion
        ShapeProperties IChartFormatOwner.ShapeProperties
        {
            get
            {
                if (_index is NoneIndex)
                {
                    // All-bars mode has no single format to report, so an empty ShapeProperties is
                    // returned.
                    return ShapeProperties.Empty;
                }
                return _series.ErrorBarsList._innerArray[_index].ShapeProperties;
            }
            set
            {
                if (_index is NoneIndex)
                {
                    for (int i = 0; i < _series.ErrorBarsList._size; i++)
                    {
                        var sp = _series.ErrorBarsList._innerArray[i].ShapeProperties;
                        // In all-bars mode, the new properties are combined into each bar's
                        // existing ones through Composite with false, instead of overwriting them
                        // as the single-bar branch does.
                        _series.ErrorBarsList._innerArray[i].ShapeProperties = sp.Composite(value, false);
                    }
                }
                else
                {
                    _series.ErrorBarsList._innerArray[_index].ShapeProperties = value;
                }
                NotifyUI();
            }
        }

        TextDocument IChartFormatOwner.TextDocument
        {
            get { return null; }
            set { }
        }

        void IChartFormatOwner.SetText(string text, ChartObject chartObject)
        {
        }

        SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
            => SchemeColor.Default;

        TextDocument IChartFormatOwner.GetAutoTextDocument(ChartObject chartObject)
            => null;

        void IChartFormatOwner.OnUpdatedText()
        {
        }

        IChartFormatOwner IChartFormatOwner.Parent => null;

        //IErrorBars not change shape type
        public bool CanChangeShapeType => default;

        void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
        {
        }

        ShapeProperties IChartFormatOwner.GetAutoFormat(Theme theme, ChartObject chartObject)
            => chartObject.Style.GetChartElementSpPr(ChartElement.ErrorBar, chartObject.Worksheet._workbook.Theme, true);
    }
}
