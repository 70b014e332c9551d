/*
 * Holds a chart series whose categories are X values (written as xVal) and whose values are Y
 * values (written as yVal), along with its own custom data points, data labels and trendlines.
 * Data points are kept in ascending Index order so GetDataPoint can binary-search and insert in
 * place. Import reads dPt, dLbls and trendline child nodes into these fields. Export writes them
 * in the order points, labels, trendlines, and then hands off to the base class. Clone and
 * PickUpFrom both go through CopyFrom to carry the three fields over.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts
{
    internal abstract class XYSeries : Category2DSeries
    {

        /// <summary>
        /// Custom data points sorted by Index; GetDataPoint keeps this order, but AddDataPoint
        /// appends, so after import the order is that of the dPt nodes.
        /// </summary>
        DynamicArray<DataPoint> _dataPoints;
        /// <summary>
        /// Null means no dLbls element is exported; ClearDataLabels stores DataLabels.NoLabel
        /// instead, which is still non-null and so still exported.
        /// </summary>
        DataLabels _dLbls;
        DynamicArray<Trendline> _trendlineList;
        protected XYSeries()
        {
            InitXYSeries();
        }
    
        /// <summary>
        /// Adopts the source series' error-bar list before the base pick-up runs, so the base step
        /// already sees the replaced list.
        /// </summary>
        private protected override void PickUpErrorBar(ChartObject chartObj,Series sourceSeries)
        {
            _errorBarsList = sourceSeries.ErrorBarsList;
            base.PickUpErrorBar(chartObj, sourceSeries);
        }

        /// <summary>
        /// Only createIfNeed matters here; the other arguments are ignored. Without it the stored X
        /// source, possibly null, is returned; with it an empty source is created once and reused.
        /// </summary>
        internal override IAxisDataSource GetCategoryAxisSource(Chart chart, bool createIfNeed = false, bool processData = false,bool includeFilter = true)
        {
            if (!createIfNeed)
                return _cat;
            return _cat ?? (_cat = new AxisDataSource());
        }
        /// <summary>
        /// Always allows adding; the index is -1 when there are no error bars, otherwise whatever
        /// FindErrorbar reports for the direction.
        /// </summary>
        internal override bool AllowAddErrorBar(ErrorBarDirection direction, out int errorBarIndex)
        {
            if (_errorBarsList._size == 0)
            {
                errorBarIndex = -1;
                return true;
            }
            errorBarIndex = FindErrorbar(direction);
            return true;
        }
        /// <summary>
        /// Drops this series' labels, points and trendlines before the base deletion.
        /// </summary>
        internal override void Delete(Chart owner = null)
        {
            _dLbls = null;
            _dataPoints.Clear();
            _trendlineList.Clear();
            base.Delete(owner);
        }


        public override DataLabels DataLabels
        { get => _dLbls; set => _dLbls = value; }

        internal override void ClearDataLabels()
        {
            _dLbls = DataLabels.NoLabel;
        }

        private protected override DataLabels CreateDataLabels()
        {
            return _dLbls = new DataLabels();
        }

        internal override int TrendlineCount => _trendlineList._size;

        /// <summary>
        /// With points at indexes 1 and 4, a request for 3 gets -2 from the search; ~(-2) = 1, so
        /// the new point is inserted between them, giving 1, 3, 4. It is initialized only after
        /// insertion. When the point is missing and create is false, the result is null.
        /// </summary>
        internal override DataPoint GetDataPoint(int index, bool create, Chart chart)
        {
            int num = _dataPoints.BinarySearch(index);
            if (num < 0)
            {
                if (create)
                {
                    DataPoint dataPoint = new DataPoint();
                    dataPoint.Index = index;
                    _dataPoints.Insert(~num, dataPoint);
                    InitializeDataPoint(dataPoint, chart);
                    return dataPoint;
                }
                return null;
            }
            return _dataPoints._innerArray[num];
        }

        internal override int GetCustomDataPointCount()
        {
            return _dataPoints._size;
        }

        /// <summary>
        /// The argument is a position in the sorted list, not a data-point Index.
        /// </summary>
        internal override DataPoint GetCustomDataPoint(int index)
        {
            return _dataPoints._innerArray[index];
        }

        internal override Trendline GetTrendline(int index)
        {
            return _trendlineList._innerArray[index];
        }
        internal override void AddTrendline(Trendline trendline)
        {
            _trendlineList.Add(trendline);
        }
        /// <summary>
        /// Acts only when there are no trendlines; existing ones are left as they are and do not
        /// receive the display flags.
        /// </summary>
        internal override void ShowTrendline(ChartObject chartObject, bool displayEquation, bool displayRSqure)
        {
            if (this._trendlineList._size == 0)
            {
                Trendline item = Trendline.CreateDefaultTrendline(chartObject, this);
                item.SetDisplayEquation(chartObject, displayEquation);
                item.SetDisplayRSquare(chartObject, displayRSqure);
                this._trendlineList.Add(item);
            }
        }
        internal override void HideTrendline()
        {
            _trendlineList.Clear();
        }
        internal override void RemoveTrendline(int index)
        {
            this._trendlineList.RemoveAt(index);
        }

        internal override void AddDataPoint(DataPoint dataPoint)
        {
            _dataPoints.Add(dataPoint);
        }

        internal override void ClearCustomDataPoints()
        {
            _dataPoints.Clear();
        }
        /// <summary>
        /// Wraps GetCatValue for callers that need only the numeric X value.
        /// </summary>
        public Func<int, double> CatValueFn => index => GetCatValue(index, out var _);
        /// <summary>
        /// Without X values, index 3 yields 4. A numeric X of 2.5 yields 2.5 and sets actualValue
        /// to 2.5. Any other X value, such as text, also falls back to index + 1, but actualValue
        /// keeps the raw value read.
        /// </summary>
        internal double GetCatValue(int index, out object actualValue)
        {
            actualValue = null;
            if (XValues == null)
                return index + 1;
            actualValue = XValues.GetValue(index, -1);
            if (actualValue is NumberValue num)
            {
                actualValue = num._value;
                return num._value;
            }
            return index + 1;
        }


        /// <summary>
        /// Alias for the base category source field, so X values and the category axis source are
        /// the same object.
        /// </summary>
        private AxisDataSource XValues { get => _cat; set => _cat = value; }
        private protected sealed override string CategoryXmlName => "xVal";
        private protected sealed override string ValueXmlName => "yVal";
        /// <summary>
        /// Names other than dPt, dLbls and trendline are passed to the base importer.
        /// </summary>
        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            string localName = reader.LocalName;
            switch (localName)
            {
                case "dPt":
                    var dataPoint = new DataPoint();
                    dataPoint.Import(reader, packagePart, context);
                    AddDataPoint(dataPoint);
                    break;
                case "dLbls":
                    _dLbls = new DataLabels();
                    _dLbls.Import(reader, packagePart, context);
                    break;
                case "trendline":
                    var trendline = new Trendline();
                    trendline.Import(reader, packagePart, context);
                    AddTrendline(trendline);
                    break;
                default:
                    base.ImportNode(reader, packagePart, context);
                    break;
            }
        }
        /// <summary>
        /// Data points are written through the BarSeries helper. Then come labels if present, then
        /// each trendline, and finally the base content.
        /// </summary>
        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c")
        {
            BarSeries.ExportDataPoints(_dataPoints, this, writer, packagePart, context, parent, ref rImageId, prefix);
            _dLbls?.Export(writer, packagePart, context, parent, chart, ref rImageId, prefix, "dLbls");
            var l = _trendlineList.Length;
            for (int i = 0; i < l; i++)
                _trendlineList._innerArray[i].Export(writer, packagePart, context, parent, ref rImageId, prefix);
            base.ExportNode(writer, packagePart, context, parent, chart, ref rImageId, prefix);
        }


        /// <summary>
        /// A range containing text is turned into a category source by the chart helper. Otherwise,
        /// the range is unparsed to an A1 formula and used as a number reference: a new X source is
        /// created and its formula bindings loaded, or the existing source's formula is replaced.
        /// </summary>
        internal override void SetCategorySourceData(ChartObject chartObj, Chart chart, ICategoryAxis catAxis, Worksheet worksheet, int row, int column, int row2, int column2)
        {
            if (worksheet.ContainsText(row, column, row2, column2, false))
            {
                SetCategorySourceData(chartObj, worksheet,
                    (IAxisDataSource)ChartHelper.CreateAxisDataSource(chartObj, catAxis, XValues, worksheet, row, column, row2, column2));
            }
            else
            {
                var formulaA1 = FormulaEngine.UnparseA1Reference(new RangeReference(row, column, row2, column2), worksheet, null);
                if (XValues == null)
                {
                    var xValues = new NumberReference(formulaA1);
                    XValues = new AxisDataSource(xValues);
                    XValues.LoadFormulaBindings(worksheet._workbook, chartObj);
                }
                else
                    XValues.SetFormula(chartObj, null, formulaA1, true);
            }
        }

        internal override void PickUpFrom(ChartObject chartObj, Worksheet worksheet, Series series)
        {
            // From another XY series, labels, points and trendlines are copied. From any other
            // series, only its trendlines carry over, cloned so each series holds its own list.
            if (series is XYSeries xy)
                CopyFrom(xy);
            else if(series.TrendlineCount>0)
            {
                _trendlineList = series.Trendlines.Clone();
            }
            base.PickUpFrom(chartObj, worksheet, series);
        }
        /// <summary>
        /// Labels are cloned only when the source has any, otherwise they become null; trendlines
        /// and points are copied through Clone.
        /// </summary>
        void CopyFrom(XYSeries source)
        {
            _dLbls = (DataLabels)source._dLbls?.Clone(true,true);
            _trendlineList = source._trendlineList.Clone();
            _dataPoints = source._dataPoints.Clone();
        }
        void InitXYSeries()
        {
            _trendlineList = new DynamicArray<Trendline>(0);
            _dataPoints = new DynamicArray<DataPoint>(0);
        }

        /// <summary>
        /// When this series has labels, the target must be an XYSeries whose labels hold at least
        /// as many entries, because the cast and the indexed access depend on it.
        /// </summary>
        internal override void DumpData(Series target)
        {
            base.DumpData(target);
            var s = (XYSeries)target;
            if (_dLbls != null)
            {
                for (int i = 0; i < _dLbls.Count; i++)
                    _dLbls[i]?.DumpData(s._dLbls[i]);
            }
        }

        internal override DynamicArray<Trendline> Trendlines => _trendlineList;

        /// <summary>
        /// The base clone is made first, and then the XY-specific collections are copied onto it.
        /// </summary>
        internal override Series Clone(ChartObject chartObject)
        {
            var target = (XYSeries)base.Clone(chartObject);
            target.CopyFrom(this);
            return target;
        }

        /// <summary>
        /// Falls back to the base tooltip when there is no point text. Otherwise the localized
        /// pattern gets the series name, the point name, the category and the text.
        /// </summary>
        internal override string GetDataPointTooltip(ChartHitTestResult chartHitTestResult)
        {
            var chartObject = chartHitTestResult.ChartObjectHit;
            var chart = chartHitTestResult.ChartHit;
            var index = chartHitTestResult.Index;
            var toolTip = GetDataPointTooltipText(chartObject, index);
            if (string.IsNullOrEmpty(toolTip))
                return base.GetDataPointTooltip(chartHitTestResult);
            var seriesName = chartObject.GetSeriesDisplayName(chartHitTestResult);
            var pointName = chartObject.GetPointDisplayName(chart, this, index, -1);
            var formatter = Localization.Localizer.Chart.GetLocalizedText("Tooltip.XYSeries.DataPoint");
            var catSource = GetCategoryAxisSource(chart);
            // The default category is the 1-based index, so a text X at index 0 shows "1". A
            // numeric X is shown with its linked number format instead.
            object catValue = index + 1;
            if (catSource != null)
            {
                if (catSource.GetValue(index, 0) is NumberValue num)
                {
                    var format = catSource.GetLinkedNumberFormat();
                    catValue = LinkedNumberFormat.Format(chartObject.Worksheet.Workbook, num._value, ref format).Text;
                }
            }
            return string.Format(formatter, seriesName, pointName, catValue, toolTip);
        }
        /// <summary>
        /// Only zero or positive values are accepted here.
        /// </summary>
        internal override bool IsValidBackward(double value)
        {
            return value >= 0;
        }
    }
}
