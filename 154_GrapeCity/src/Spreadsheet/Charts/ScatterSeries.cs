/*
 * Represents one scatter-chart series, holding its marker and whether points are joined by a
 * smoothed curve. The smooth flag comes from the constructor, from the chart type in Initialize,
 * from a copied scatter series format or from an imported smooth element. Export writes smooth
 * only when it is false. Initialize for the plain XYScatter type strips the line from the series
 * and from its custom data points. The series plugs into the line painting path through
 * ILineSeries and gets its painting marker from the line-series helper.
 */
using System;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.IO.Packaging;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// 散布図。
    /// </summary>
    internal class ScatterSeries : XYSeries,
        ILineSeries,
        IMarkerSeries
    {
        private Marker _marker;
        private bool _smooth;

        /// <summary>
        /// 曲線で滑らかに連結するかどうかを取得または設定します。
        /// </summary>
        /// <value>
        /// <c>true</c> 曲線で滑らかに連結
        /// <c>false</c> 点間を直線
        /// </value>
        public bool Smooth
        {
            get { return _smooth; }
            set { _smooth = value; }
        }

        #region Marker
        Marker IMarkerSeries.Marker { get { return _marker; } }
        /// <summary>
        /// データ マーカを取得または設定します。
        /// </summary>
        internal override Marker Marker
        {
            get { return _marker; }
            set { _marker = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ScatterSeries"/> class.
        /// </summary>
        public ScatterSeries()
        {
            // Defaults to smooth, which matches export leaving out the smooth element when true. A
            // ser read without a smooth element therefore comes back smooth.
            _smooth = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScatterSeries"/> class.
        /// </summary>
        public ScatterSeries(bool smooth)
        {
            _smooth = smooth;
        }
        #endregion

        internal override void Delete(Chart owner = null)
        {
            _marker = null;
            // Clears the marker and resets smoothing before the base class deletes the rest.
            _smooth = false;
            base.Delete(owner);
        }

        /// <summary>
        /// Merges the style's series-line properties for the workbook theme with this series' shape
        /// properties, or uses the series' own properties when the style has none. The result
        /// decides whether a line is defined.
        /// </summary>
        internal override bool HasLineSetting(ChartObject chartObject)
        {
            var graphSpPr = chartObject.Style.GetChartElementSpPr(ChartElement.SeriesLine, chartObject.Worksheet._workbook.Theme, true);
            var composingSpPr = graphSpPr != null ? graphSpPr.Composite(this.ShapeProperties, false) : this.ShapeProperties;
            return composingSpPr.HasLineSetting();
        }

        private protected override void CopySeriesFormat(Series sourceSeries, Chart ownerChart)
        {
            // Smoothing is copied only when the source is itself a scatter series. Other series
            // types leave _smooth unchanged.
            if (sourceSeries is ScatterSeries scatterSeries)
            {
                _smooth = scatterSeries.Smooth;
            }
            base.CopySeriesFormat(sourceSeries, ownerChart);
        }

        /// <summary>
        /// Sets smoothing from the chart type, deriving the type from the owner chart when none is
        /// given. XYScatterLines and XYScatterLinesNoMarkers are straight. XYScatterSmooth and
        /// every other type, such as XYScatterSmoothNoMarkers, are smooth. Only XYScatter leaves
        /// none false and is made straight.
        /// </summary>
        internal override void Initialize(ChartObject chartObject, Chart ownerChart, ChartType? chartType, int? seriesIndex = null)
        {
            ScatterChart scatterChart = (ScatterChart)ownerChart;
            if (!chartType.HasValue)
            {
                chartType = ownerChart.GetChartType(chartObject);
            }
            bool none;
            switch (chartType.Value)
            {
                case ChartType.XYScatter:
                    none = false;
                    _smooth = false;
                    break;

                case ChartType.XYScatterLines:
                    _smooth = false;
                    none = true;
                    break;

                case ChartType.XYScatterSmooth:
                    _smooth = true;
                    none = true;
                    break;

                case ChartType.XYScatterLinesNoMarkers:
                    _smooth = false;
                    none = true;
                    break;

                default:
                    _smooth = true;
                    none = true;
                    break;
            }

            base.Initialize(chartObject, ownerChart, chartType, seriesIndex);

            // This step runs after base.Initialize, so the NoPen lines are what remain once base
            // initialization is done. Shape properties are created for the series if missing,
            // while a custom data point without shape properties is skipped.
            if (!none)
            {
                if (this.seriesShapeProperties == null)
                {
                    this.seriesShapeProperties = new ShapeProperties(false);
                }
                this.seriesShapeProperties._lineProperties = Pen.NoPen;

                for (int i = 0, count = GetCustomDataPointCount(); i < count; ++i)
                {
                    var spPr = GetCustomDataPoint(i).ShapeProperties;
                    if (spPr != null)
                    {
                        spPr._lineProperties = Pen.NoPen;
                    }
                }
            }
        }

        #region Load
        /// <summary>
        /// A marker element replaces any earlier marker. The smooth element overrides whatever the
        /// constructor set.
        /// </summary>
        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            switch (reader.LocalName)
            {
                case "marker":
                    _marker = Marker.Import(reader, packagePart, context);
                    break;
                case "smooth":
                    _smooth = reader.GetValAttributeAsBoolean(true);
                    break;
                default:
                    base.ImportNode(reader, packagePart, context);
                    break;
            }
        }
        #endregion
        #region Save
        /// <summary>
        /// The marker is written before the base nodes, and smooth comes last and only when off.
        /// </summary>
        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c")
        {
            if (_marker != null)
            {
                _marker.Export(writer, packagePart, context, parent, prefix);
            }
            base.ExportNode(writer, packagePart, context, parent, chart, ref rImageId, prefix);
            if (!_smooth)
            {
                writer.WritePropertyWithVal("smooth", "0", prefix);
            }
        }
        #endregion

        #region ILineSeries
        /// <summary>
        /// Scatter series need no extra segment at the path's end point, so this does nothing.
        /// </summary>
        void ILineSeries.OnPaintEndPoint(FreeFormBuilder builder, double baseY)
        {
        }

        LineSeriesShape ILineSeries.CreateSeriesShape(ShapeProperties spPr, AutoShapeType shapeType, int chartIndex, int seriesIndex)
        {
            return new LineSeriesShape(chartIndex, seriesIndex, spPr, shapeType);
        }

        #endregion

        /// <summary>
        /// The direction argument is ignored. Both the Y and X error bars are always initialized
        /// with the same type and value.
        /// </summary>
        internal override void InitializeErrorsBars(ErrorBarDirection direction, ErrorBarType? errorBarType, double? errorValue)
        {
            InitializeErrorsBar(ErrorBarDirection.Y, errorBarType, errorValue);
            InitializeErrorsBar(ErrorBarDirection.X, errorBarType, errorValue);
        }

        Marker IMarkerSeries.GetPaintingMarker(ChartPaintingContext context, IDrawingContext drawingContext, Chart owner, int index)
        {
            return LineSeries.GetPaintingMarker(context.ChartObject, owner, this, index);
        }

        ShapeProperties ILineSeries.GetPaintingDataPointSpPr(ChartPaintingContext context, Chart owner, int index)
        {
            // Passes the count of numeric values, so the owner can resolve the shape for point
            // index among all the series' points.
            return owner.GetDataPointSpPr(context, this, null, index, GetNumberValues().Count, -1, true);
        }
        /// <summary>
        /// Data points without shape properties are left alone. chart must be a ScatterChart, whose
        /// style decides whether the point's line is removed.
        /// </summary>
        protected override void ClearToMatchStyle(Chart chart, DataPoint dataPoint)
        {
            var spPr = dataPoint.ShapeProperties;
            if (spPr != null)
            {
                var scatterChart = (ScatterChart)chart;
                scatterChart.UpdateLineSetting(spPr);
            }
        }
        internal override void PickUpFrom(ChartObject chartObj, Worksheet worksheet, Series series)
        {
            // Takes the other series' Marker before the base class picks up the remaining
            // settings.
            _marker = series.Marker;
            base.PickUpFrom(chartObj, worksheet, series);
        }
        private protected override Series CreateInstance()
        {
            return new ScatterSeries();
        }
        /// <summary>
        /// The marker is copied through its own Clone rather than shared, and the smoothing flag is
        /// copied as a value.
        /// </summary>
        internal override Series Clone(ChartObject chartObject)
        {
            var svr = (ScatterSeries)base.Clone(chartObject);
            svr._marker = _marker?.Clone();
            svr._smooth = _smooth;
            return svr;
        }
    }
}
