/*
 * Represents one radar-chart series with an optional marker, a list of custom data points and
 * optional data labels, on top of the shared category series behaviour. Import reads the marker,
 * dPt and dLbls children of a series element and passes every other child to the base class.
 * Export writes them back in the order marker, data points, labels, then the base nodes.
 * GetDataPoint binary-searches the custom points by index, and the radar style of the owning
 * RadarChart decides whether markers are painted and whether data-point lines exist.
 */
using System;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.IO.Packaging;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class RadarSeries : Category2DSeries,
        IMarkerSeries
    {
        /// <summary>
        /// Null means no marker element is written on export; painting then falls back to a default
        /// marker for the Marker radar style.
        /// </summary>
        private Marker _marker;
        /// <summary>
        /// Custom data points. GetDataPoint binary-searches this list, so it relies on the points
        /// being ordered by data point index, while AddDataPoint and import append them in the
        /// order they arrive.
        /// </summary>
        private DynamicArray<DataPoint> _dataPoints;
        /// <summary>
        /// Null means no labels element is written. ClearDataLabels stores DataLabels.NoLabel
        /// instead, which is non-null, so Export is still called on it.
        /// </summary>
        private DataLabels _dLbls;
        public RadarSeries()
        {
            _dataPoints = new DynamicArray<DataPoint>(0);
        }
        /// <summary>
        /// Drops the marker and deletes the labels before the base class deletes the rest of the
        /// series.
        /// </summary>
        internal override void Delete(Chart owner = null)
        {
            _marker = null;
            if (_dLbls != null)
            {
                _dLbls.Delete();
                _dLbls = null;
            }
            base.Delete(owner);
        }
        #region Marker
        Marker IMarkerSeries.Marker { get { return _marker; } }
        internal override Marker Marker
        {
            get { return _marker; }
            set { _marker = value; }
        }
        #endregion
        #region DataLabels
        public override DataLabels DataLabels
        {
            get { return _dLbls; }
            set { _dLbls = value; }
        }
        internal override void ClearDataLabels()
        {
            _dLbls = DataLabels.NoLabel;
        }
        /// <summary>
        /// Stores the new labels in the field as well as returning them, so later DataLabels reads
        /// see the same instance.
        /// </summary>
        private protected override DataLabels CreateDataLabels()
        {
            return _dLbls = new DataLabels();
        }
        internal override bool SupportCustomSizeDataLabel()
        {
            return false;
        }
        #endregion
        /// <summary>
        /// Merges the chart style's series-line shape properties for the workbook theme with the
        /// series' own properties, or uses the series' properties alone when the style gives none.
        /// It then asks whether the result defines a line.
        /// </summary>
        internal override bool HasLineSetting(ChartObject chartObject)
        {
            var graphSpPr = chartObject.Style.GetChartElementSpPr(ChartElement.SeriesLine, chartObject.Worksheet._workbook.Theme, true);
            var composingSpPr = graphSpPr != null ? graphSpPr.Composite(this.ShapeProperties, false) : this.ShapeProperties;
            return composingSpPr.HasLineSetting();
        }
        internal override bool HasLineDataPointSetting(ChartObject chartObject, Chart chart, int customDataPointIndex)
        {
            // A filled radar draws areas, so its data points never report a line setting.
            if (((RadarChart)chart).RadarStyle == RadarStyle.Filled)
            {
                return false;
            }
            var graphSpPr = chartObject.Style.GetChartElementSpPr(ChartElement.DataPointLine, chartObject.Worksheet._workbook.Theme, true);
            // customDataPointIndex is a position in the custom point list, not a data point's
            // Index.
            var composingSpPr = graphSpPr == null ? GetCustomDataPoint(customDataPointIndex).ShapeProperties : graphSpPr.Composite(GetCustomDataPoint(customDataPointIndex).ShapeProperties, false);
            return composingSpPr.HasLineSetting();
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
        /// Example: with custom points at indices 1 and 4, a request for 3 with create set gets a
        /// negative result. ~index is then 1, so the new point goes between them and the order 1,
        /// 3, 4 is kept. Without create, a missing index returns null.
        /// </summary>
        internal override DataPoint GetDataPoint(int dataPointIndex, bool create = false, Chart chart = null)
        {
            int index = _dataPoints.BinarySearch(dataPointIndex);
            if (index < 0)
            {
                if (create)
                {
                    DataPoint dPt = new DataPoint();
                    dPt.Index = dataPointIndex;
                    _dataPoints.Insert(~index, dPt);
                    return dPt;
                }
                return null;
            }
            return _dataPoints._innerArray[index];
        }
        internal override int GetCustomDataPointCount()
        {
            // Counts only the custom points stored here, not every value in the series.
            return _dataPoints._size;
        }
        internal override DataPoint GetCustomDataPoint(int index)
        {
            return _dataPoints._innerArray[index];
        }
        /// <summary>
        /// Each dPt is appended in document order. A repeated marker or dLbls element replaces the
        /// earlier one.
        /// </summary>
        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            string nodeName = reader.LocalName;
            switch (nodeName)
            {
                case "marker":
                    _marker = Marker.Import(reader, packagePart, context);
                    break;
                case "dPt":
                    var dataPoint = new DataPoint();
                    dataPoint.Import(reader, packagePart, context);
                    AddDataPoint(dataPoint);
                    break;
                case "dLbls":
                    _dLbls = new DataLabels();
                    _dLbls.Import(reader, packagePart, context);
                    break;
                default:
                    base.ImportNode(reader, packagePart, context);
                    break;
            }
        }
        /// <summary>
        /// Writes the marker first, then the custom points through the bar series helper, then the
        /// labels, and leaves the base nodes for last.
        /// </summary>
        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c")
        {
            if (_marker != null)
            {
                _marker.Export(writer, packagePart, context, parent, prefix);
            }
            BarSeries.ExportDataPoints(_dataPoints, this, writer, packagePart, context, parent, ref rImageId, prefix);
            _dLbls?.Export(writer, packagePart, context, parent, chart, ref rImageId, prefix);
            base.ExportNode(writer, packagePart, context, parent, chart, ref rImageId, prefix);
        }
        private protected override Series CreateInstance()
        {
            return new RadarSeries();
        }
        /// <summary>
        /// CreateInstance returns a RadarSeries, which the cast expects. The marker, points and
        /// labels are copied through their own Clone calls rather than sharing references with the
        /// source.
        /// </summary>
        internal override Series Clone(ChartObject chartObject)
        {
            var svr = (RadarSeries)base.Clone(chartObject);
            svr._marker = _marker?.Clone();
            svr._dataPoints = _dataPoints.Clone();
            svr._dLbls = (DataLabels)_dLbls?.Clone();
            return svr;
        }
        /// <summary>
        /// Filled radars show the localized series tooltip formatted with the series display name.
        /// Every other chart type uses the base tooltip.
        /// </summary>
        internal override string GetDataPointTooltip(ChartHitTestResult chartHitTestResult)
        {
            var chartObjectHit = chartHitTestResult.ChartObjectHit;
            var chartType = chartHitTestResult.ChartHit.GetChartType(chartObjectHit, this);
            switch (chartType)
            {
                case ChartType.RadarFilled:
                    string tooltip = Localizer.Chart.GetLocalizedText("Tooltip.Series");
                    string name = chartObjectHit.GetSeriesDisplayName(chartHitTestResult);
                    return string.Format(tooltip, name);
                default:
                    return base.GetDataPointTooltip(chartHitTestResult);
            }
        }

        /// <summary>
        /// Markers are painted only when the owner, which must be a RadarChart, uses the Marker
        /// style. If the line-series helper yields none, a marker with the default style for this
        /// series' DisplayIndex is made. Other styles get null.
        /// </summary>
        Marker IMarkerSeries.GetPaintingMarker(ChartPaintingContext context, IDrawingContext drawingContext, Chart owner, int index)
        {
            var radarChart = (RadarChart)owner;
            if (radarChart.RadarStyle == RadarStyle.Marker)
            {
                var marker = LineSeries.GetPaintingMarker(context.ChartObject, owner, this, index);
                if (marker == null)
                {
                    marker = new Marker(Charts.Marker.GetMarkerStyle(DisplayIndex), null);
                }
                return marker;
            }
            return null;
        }
    }
}
