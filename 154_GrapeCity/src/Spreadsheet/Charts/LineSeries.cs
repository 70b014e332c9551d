/*
 * Models one series of a line chart: its marker, smoothing flag, data labels, per-point overrides
 * and trend lines, on top of the data kept by Category2DSeries. ImportNode and ExportNode move
 * these between the series markup and the fields. Clone, PickUpFrom and CopySeriesFormat take them
 * from another series, with CopyFrom replacing the marker, labels and lists with clones of the
 * source's. Custom data points sit in a list searched by point index. Painting code gets markers
 * through GetPaintingMarker, which falls back from the point, to the series, to a marker built
 * from the chart style.
 */
using System;
using System.Linq;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.IO.Packaging;
using System.Xml;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Drawing;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.API.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class LineSeries : Category2DSeries, ILineSeries, IMarkerSeries
    {
        private DataLabels _dLbls;
        private DynamicArray<DataPoint> _dataPoints;
        private DynamicArray<Trendline> _trendlineList;
        private Marker _marker;
        private bool _smooth;

        /// <summary>
        /// Nothing is added at the end point for this series type.
        /// </summary>
        void ILineSeries.OnPaintEndPoint(FreeFormBuilder builder, double baseY)
        {
        }

        LineSeriesShape ILineSeries.CreateSeriesShape(ShapeProperties spPr, AutoShapeType shapeType, int chartIndex, int seriesIndex)
        {
            return new LineSeriesShape(chartIndex, seriesIndex, spPr, shapeType);
        }

        /// <summary>
        /// Smoothing defaults to true, and the data point and trend line lists start empty.
        /// </summary>
        public LineSeries(bool smooth = true)
        {
            _smooth = smooth;
            _trendlineList = new DynamicArray<Trendline>(0);
            _dataPoints = new DynamicArray<DataPoint>(0);
        }

        internal DynamicArray<DataPoint> DataPoints
        {
            get { return _dataPoints; }
        }

        /// <summary>
        /// With no error bars yet, any direction may be added and the index is -1. Otherwise adding
        /// is allowed only when FindErrorbar finds a bar for that direction, and its index is
        /// returned.
        /// </summary>
        internal override bool AllowAddErrorBar(ErrorBarDirection direction, out int errorbarIndex)
        {
            if (ErrorBarsList._size == 0)
            {
                errorbarIndex = -1;
                return true;
            }
            errorbarIndex = FindErrorbar(direction);
            return errorbarIndex != -1;
        }

        private protected override void PickUpErrorBar(ChartObject chartObj, Series sourceSeries)
        {
            // The BarSeries helper receives _errorBarsList by reference, so it can replace the
            // list before the base class picks up the rest.
            BarSeries.PickUpErrorBar(ref _errorBarsList, this, chartObj, sourceSeries.ErrorBarsList);
            base.PickUpErrorBar(chartObj, sourceSeries);
        }

        /// <summary>
        /// Resets every line-specific setting before base.Delete runs. Smoothing ends up false,
        /// unlike the constructor default.
        /// </summary>
        internal override void Delete(Chart owner = null)
        {
            _dLbls = null;
            _smooth = false;
            _marker = null;
            _trendlineList.Clear();
            _dataPoints.Clear();
            base.Delete(owner);
        }

        public Func<int, double> CatValueFn
        {
            get { return null; }
        }

        public override DataLabels DataLabels
        {
            get
            {
                return _dLbls;
            }
            set
            {
                _dLbls = value;
            }
        }

        /// <summary>
        /// Sets the NoLabel object rather than null, so ExportNode still writes a dLbls element.
        /// </summary>
        internal override void ClearDataLabels()
        {
            _dLbls = DataLabels.NoLabel;
        }

        /// <summary>
        /// Stores the new labels object as well as returning it.
        /// </summary>
        private protected override DataLabels CreateDataLabels()
        {
            return _dLbls = new DataLabels();
        }

        internal override int TrendlineCount
        {
            get
            {
                return _trendlineList._size;
            }
        }

        /// <summary>
        /// Reads the backing array directly, so index must be below TrendlineCount.
        /// </summary>
        internal override Trendline GetTrendline(int index)
        {
            return _trendlineList._innerArray[index];
        }

        internal override void AddTrendline(Trendline trendline)
        {
            _trendlineList.Add(trendline);
        }

        internal override void HideTrendline()
        {
            _trendlineList.Clear();
        }

        internal override void RemoveTrendline(int index)
        {
            _trendlineList.RemoveAt(index);
        }

        /// <summary>
        /// Adds a default trend line only when the series has none. If one already exists nothing
        /// changes, including its equation and R-squared display.
        /// </summary>
        internal override void ShowTrendline(ChartObject chartObject, bool displayEquation, bool displayRSqure)
        {
            if (_trendlineList._size == 0)
            {
                Trendline trLine = Trendline.CreateDefaultTrendline(chartObject, this);
                trLine.SetDisplayEquation(chartObject, displayEquation);
                trLine.SetDisplayRSquare(chartObject, displayRSqure);
                _trendlineList.Add(trLine);
            }
        }

        /// <summary>
        /// Appends without sorting. GetDataPoint's binary search relies on the list staying ordered
        /// by Index.
        /// </summary>
        internal override void AddDataPoint(DataPoint dataPoint)
        {
            _dataPoints.Add(dataPoint);
        }

        internal override void ClearCustomDataPoints()
        {
            _dataPoints.Clear();
        }

        internal override void ClearInitFormat(GrapeCity.Core.Theme theme, ChartObject chartObject, bool clearNoPen, ChartType chartType = ChartType.Unspecified)
        {
            switch (chartType)
            {
                case ChartType.Line:
                case ChartType.LineStacked100:
                    // Only the Line and LineStacked100 chart types drop the marker when formatting is
                    // cleared. Other line types keep it.
                    Marker = null;
                    break;
            }
            base.ClearInitFormat(theme, chartObject, clearNoPen, chartType);
        }

        /// <summary>
        /// A source that is a line series is copied whole through CopyFrom. Any other kind of
        /// series contributes only its trend lines and smoothing before the base class copies the
        /// rest.
        /// </summary>
        internal override void PickUpFrom(ChartObject chartObj, Worksheet worksheet, Series series)
        {
            if (series is LineSeries)
                CopyFrom(series as LineSeries);
            else
            {
                var chart = chartObj.PlotArea.GetChartFromSeries(this);
                if (series.TrendlineCount > 0)
                {
                    // Trend lines are kept only when the owning chart supports them, or when the
                    // series is not yet in any chart. The list is cloned, so each series holds its
                    // own.
                    if (chart == null || chart.SupportTrendline())
                        _trendlineList = series.Trendlines.Clone();
                }
                // A series that is not yet in a chart keeps its current smoothing.
                if (chart != null)
                    _smooth = chart.PickUpSmooth(series);
            }
            base.PickUpFrom(chartObj, worksheet, series);
        }

        internal override DynamicArray<Trendline> Trendlines
        {
            get
            {
                return _trendlineList;
            }
        }

        internal override DataPoint GetDataPoint(int index, bool create = false, Chart chart = null)
        {
            // Searches the list by point index. A negative result is the bitwise complement of the
            // slot where that index would be inserted.
            int binarySearchRes = _dataPoints.BinarySearch(index);
            if (binarySearchRes < 0)
            {
                if (create)
                {
                    var dataPoint = new DataPoint();
                    dataPoint.Index = index;
                    // Example: with stored indexes 1, 4 and 7, asking for 5 gets ~2 from the
                    // search. With create set, the new point goes in at slot 2, giving 1, 4, 5, 7;
                    // without it, null is returned.
                    _dataPoints.Insert(~binarySearchRes, dataPoint);
                    return dataPoint;
                }
                else
                    return null;
            }
            return _dataPoints._innerArray[binarySearchRes];

        }

        internal override int GetCustomDataPointCount()
        {
            return _dataPoints._size;
        }

        /// <summary>
        /// index counts stored points, from 0 to GetCustomDataPointCount minus 1, not data point
        /// indexes.
        /// </summary>
        internal override DataPoint GetCustomDataPoint(int index)
        {
            return _dataPoints._innerArray[index];
        }

        Marker IMarkerSeries.Marker => Marker;

        internal override Marker Marker
        {
            get
            {
                return _marker;
            }
            set
            {
                _marker = value;
            }
        }

        public bool Smooth
        {
            get { return _smooth; }
            set { _smooth = value; }
        }

        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            switch (reader.LocalName)
            {
                case Consts.dLbls:
                    _dLbls = new DataLabels();
                    _dLbls.Import(reader, packagePart, context);
                    break;
                // dPt elements are appended in document order.
                case Consts.dPt:
                    var dataPoint = new DataPoint();
                    dataPoint.Import(reader, packagePart, context);
                    AddDataPoint(dataPoint);
                    break;
                case Consts.marker:
                    _marker = Marker.Import(reader, packagePart, context);
                    break;
                case Consts.smooth:
                    _smooth = reader.GetValAttributeAsBoolean(true);
                    break;
                case Consts.trendline:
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
        /// Elements are written in this order: marker, data points, labels, trend lines, then the
        /// base series part, and smooth last.
        /// </summary>
        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId, string prefix = Consts.c)
        {
            if (_marker != null)
                _marker.Export(writer, packagePart, context, parent, prefix);
            //DataPoints
            BarSeries.ExportDataPoints(_dataPoints, this, writer, packagePart, context, parent, ref rImageId, prefix);
            if (_dLbls != null)
                _dLbls.Export(writer, packagePart, context, parent, chart, ref rImageId, prefix, Consts.dLbls);
            //Trendlines
            for (int i = 0, count = _trendlineList._size; i < count; i++)
            {
                _trendlineList._innerArray[i].Export(writer, packagePart, context, parent, ref rImageId, prefix);
            }
            base.ExportNode(writer, packagePart, context, parent, chart, ref rImageId, prefix);
            // Smooth is written only when false. On import, a missing element leaves the
            // constructor default of true, so both states survive a round trip.
            if (!_smooth)
                writer.WritePropertyWithVal(Consts.smooth, "0", prefix);
        }

        /// <summary>
        /// Only smoothing is taken from a line series source; any other series type leaves it
        /// unchanged.
        /// </summary>
        private protected override void CopySeriesFormat(Series sourceSeries, Chart ownerChart)
        {
            if (sourceSeries is LineSeries)
                _smooth = (sourceSeries as LineSeries).Smooth;
            base.CopySeriesFormat(sourceSeries, ownerChart);
        }

        Marker IMarkerSeries.GetPaintingMarker(ChartPaintingContext context, IDrawingContext drawingContext, Chart owner, int index)
        {
            return GetPaintingMarker(context.ChartObject, owner, this, index);
        }

        /// <summary>
        /// The marker lookup falls back in three steps: the data point's own marker, then the
        /// series marker, then a marker the chart builds from the style's layout for the series'
        /// display position.
        /// </summary>
        internal static Marker GetPaintingMarker(ChartObject chartObject, Chart chart, Series series, int dataPointIndex)
        {
            var dataPoint = series.GetDataPoint(dataPointIndex);
            var marker = dataPoint?.Marker ?? series.Marker;
            if (marker == null)
            {
                var pa = chartObject.PlotArea;
                var order = pa.GetSeriesDisplayIndex(chart, series);
                return chart.GetInitializedMarker(chartObject, chartObject.Style.GetMakerLayout(order));
            }
            return marker;
        }

        ShapeProperties ILineSeries.GetPaintingDataPointSpPr(ChartPaintingContext context, Chart owner, int index)
        {
            // For a negative index the count passed is 0; otherwise it is the number of numeric
            // values.
            return owner.GetDataPointSpPr(context, this, null, index, index < 0 ? 0 : GetNumberValues().Count);
        }

        private protected override Series CreateInstance()
        {
            return new LineSeries();
        }

        /// <summary>
        /// base.Clone makes the copy, then CopyFrom fills in the line-specific fields.
        /// </summary>
        internal override Series Clone(ChartObject chartObject)
        {
            var lineSeries = (LineSeries)base.Clone(chartObject);
            lineSeries.CopyFrom(this);
            return lineSeries;
        }

        /// <summary>
        /// Marker, labels and both lists are replaced by clones of the source's; a null marker or
        /// null labels stay null.
        /// </summary>
        private void CopyFrom(LineSeries lineSeries)
        {
            _smooth = lineSeries._smooth;
            _marker = lineSeries._marker?.Clone();
            _dLbls = (DataLabels)lineSeries._dLbls?.Clone(true, true);
            _trendlineList = lineSeries._trendlineList.Clone();
            _dataPoints = lineSeries._dataPoints.Clone();
        }
    }
}
