/*
 * Represents either the major or the minor gridlines of one chart axis as a formattable chart
 * element. The _major flag fixed at construction picks which of the axis's two shape-property
 * slots the owner property reads and writes and which one Delete clears. Deleting sets that slot
 * to null and repaints the chart. Text and shape-type members do nothing or return null.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.API.Charts
{
    internal sealed class GridlinesImpl : IGridlines, IChartFormatOwner
    {
        ChartObject _chartObject;
        Spreadsheet.Charts.Axis _axis;
        bool _major;
        public GridlinesImpl(ChartObject chartObject, Spreadsheet.Charts.Axis axis, bool major)
        {
            this.Border = new ChartBorder(this, chartObject);
            this._major = major;
            this._axis = axis;
            this._chartObject = chartObject;
        }

        /// <summary>
        /// The get and set both route to MajorGridlinesSpPr when _major is true and to
        /// MinorGridlinesSpPr otherwise.
        /// </summary>
        ShapeProperties IChartFormatOwner.ShapeProperties 
        {
            get
            {
                if (_major == false) return _axis.MinorGridlinesSpPr;
                return _axis.MajorGridlinesSpPr;
            }
            set
            {
                if (_major)
                    _axis.MajorGridlinesSpPr = value;
                else
                    _axis.MinorGridlinesSpPr = value;
            }
        }

        /// <summary>
        /// The parent is null, so the auto-format lookup has no owning element above the gridlines.
        /// </summary>
        public IChartFormatOwner Parent => null;


        public ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject)
        {
            // The theme and chartObject arguments are ignored. The stored chart object and the
            // gridline kind, GridlineMajor or GridlineMinor, choose the automatic format.
            return ChartElementImpl.GetAutoFormat(theme, this._chartObject, this.Parent, this._major ? Spreadsheet.Charts.ChartElement.GridlineMajor : Spreadsheet.Charts.ChartElement.GridlineMinor, null);
        }

        SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
        {
            // Returns SchemeColor.Default whatever chart is passed.
            return SchemeColor.Default;
        }

        public IBorder Border { get; private set; }

        /// <summary>
        /// Each read builds a new format object with this instance as its owner, so changes land in
        /// the axis slot chosen by _major.
        /// </summary>
        public IChartFormat Format => new ChartFormatImpl(this, this._chartObject);

        public TextDocument TextDocument
        {
            get => null;
            set
            {
                // not applicable
            }
        }

        public bool CanChangeShapeType => false;

        void IChartFormatOwner.ChangeShapeType(GrapeCity.Spreadsheet.Drawing.AutoShapeType type)
        {
            //not applicable
        }

        public void SetText(string text, ChartObject chartObject)
        {
            //not applicable

        }

        public void Delete()
        {
            if (this._major)
                _axis.MajorGridlinesSpPr = null;
            else
                _axis.MinorGridlinesSpPr = null;
            // The chart is repainted so the cleared gridlines stop showing.
            NotifyUI();
        }

        private void NotifyUI()
        {
            this._chartObject.Repaint();
        }

        public TextDocument GetAutoTextDocument(ChartObject chartObject)
        {
            return null;
        }

        public void OnUpdatedText()
        {
            //not applicable
        }
    }
}
