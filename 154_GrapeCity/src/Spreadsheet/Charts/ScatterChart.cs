/*
 * Represents the scatter chart type, which holds ScatterSeries and a ScatterStyle. The style
 * chooses whether new series are smoothed, which scatterStyle value is written, and which
 * ChartType is reported when no series marker is available. Import reads the scatterStyle and ser
 * children, and export writes scatterStyle inside a scatterChart element before the base nodes.
 * Painting goes through the line chart routine with standard grouping. UpdateLineSetting removes
 * the line from a shape for the Marker and None styles.
 */
using System;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class ScatterChart : XYChart<ScatterSeries>
    {
        /// <summary>
        /// The parameterless constructor leaves this at the enum's default value until import or
        /// the setter changes it.
        /// </summary>
        private ScatterStyle _scatterStyle;

        /// <summary>
        /// These flags list the label parts a scatter chart lets the user turn on, combined with
        /// bitwise OR.
        /// </summary>
        internal override DataLabelVisibilities SupportedDataLabelVisibilities
        {
            get { return DataLabelVisibilities.SeriesName | DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value | DataLabelVisibilities.LegendKey | DataLabelVisibilities.LeaderLines | DataLabelVisibilities.ValueFromCells; }
        }
        public ScatterChart() : base()
        {
        }
        /// <summary>
        /// Runs the parameterless constructor first, then stores the style.
        /// </summary>
        public ScatterChart(ScatterStyle scatterStyle)
            : this()

        {
            _scatterStyle = scatterStyle;
        }

        internal ScatterStyle ScatterStyle
        {
            get { return _scatterStyle; }
            set { _scatterStyle = value; }
        }

        /// <summary>
        /// When no chart type is passed in, it is derived from the chart alone, that is from the
        /// style. Only the three with-marker types get the base layout. For example, the Line style
        /// maps to XYScatterLinesNoMarkers and so gets MarkerLayout.NoMarker.
        /// </summary>
        private protected override MarkerLayout GetInitializedMarkerLayout(ChartObject chartObject, ChartStyle chartStyle, ChartType? chartType, int seriesIndex)
        {
            if (!chartType.HasValue)
            {
                chartType = GetChartType(chartObject);
            }
            switch (chartType)
            {
                case ChartType.XYScatter:
                case ChartType.XYScatterLines:
                case ChartType.XYScatterSmooth:
                    return base.GetInitializedMarkerLayout(chartObject, chartStyle, chartType, seriesIndex);
                default:
                    return MarkerLayout.NoMarker;
            }
        }

        internal override int ComboOrder
        {
            get { return 4; }
        }
        /// <summary>
        /// Only the Smooth and SmoothWithMarkers styles create smoothed series. Every
        /// other style creates straight-line series.
        /// </summary>
        private protected override ScatterSeries CreateSeries()
        {
            var smooth = false;
            switch (_scatterStyle)
            {
                case ScatterStyle.Smooth:
                case ScatterStyle.SmoothWithMarkers:
                    smooth = true;
                    break;
            }
            return new ScatterSeries(smooth);
        }

        internal override Size GetLegendSymbolSize(ChartPaintingContext context, IDrawingContext drawingContext, Series series, Size symbolSize, bool includeTrendline)
        {
            // 条件
            // - 凡例記号に線がある(chartObject.HasLineSetting)
            // - VaryColors/VaryByCategories = true（xy散布図にVaryColorsは無いが）。グラフで線が1本なのに、線と太さが同じでCategory色が多彩になるから
            // 条件に合わない時はぺったんこに

            bool has_line_setting = series != null && series.HasLineSetting(context.ChartObject);
            bool isVaryByCategories = VaryByCategories(context.ChartObject);

            // Either condition is enough to use the line chart's symbol size. With neither, the
            // given symbolSize is returned unchanged and includeTrendline is not consulted.
            if (has_line_setting || isVaryByCategories)
            {
                return LineChart.GetLegendSymbolSizeInternal(drawingContext, symbolSize);
            }
            return symbolSize;
        }

        /// <summary>
        /// A series that defines a line gets a line-shaped legend symbol. Otherwise the legend
        /// paints the default symbol.
        /// </summary>
        private bool IsPaintAsLine(ChartObject chartObject, ScatterSeries series)
        {
            return series.HasLineSetting(chartObject);
        }

        internal override ChartElementShape PaintLegendSymbol(ChartPaintingContext context, IDrawingContext drawingContext, Series series, int dataPointIndex, ShapeProperties spPr, Rectangle legendEntryRect)
        {
            var scatterSeries = (ScatterSeries)series;
            return Legend.PaintLegendSymbol(context, drawingContext, series, dataPointIndex, spPr, legendEntryRect, IsPaintAsLine(context.ChartObject, scatterSeries));
        }

        internal override ChartElementShape Paint(ChartPaintingContext context, IDrawingContext drawingContext)
        {
            // Shares the line chart painter with the value and category axis ids and standard
            // grouping. The error bar shapes come back separately and are handed to
            // AddErrorBarsAtBegin together with the chart shape.
            var errorBarShape = LineChart.PaintChart(context, drawingContext, this, ValueAxisId, CategoryAxisId, false, true, true, Grouping.Standard, out var errorBarShapeArray);
            LineChart.AddErrorBarsAtBegin(errorBarShape, errorBarShapeArray);
            return errorBarShape;
        }

        internal override Point GetLabelCalloutAnchorPoint(Rectangle dataPointRect)
        {
            // Label callouts for scatter points anchor at the centre of the point's rectangle.
            return dataPointRect.Center;
        }

        #region Load
        /// <summary>
        /// Each ser element becomes a new ScatterSeries that is added in document order.
        /// </summary>
        private protected override void ImportNode(XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context, ChartObject chartObject)
        {
            switch (reader.LocalName)
            {
                case "scatterStyle":
                    _scatterStyle = reader.ReadScatterStyle();
                    break;
                case "ser":
                    var ser = new ScatterSeries();
                    ser.Import(reader, packagePart, context, chartObject);
                    AddSeries(ser);
                    break;
                default:
                    base.ImportNode(reader, packagePart, context, chartObject);
                    break;
            }
        }
        #endregion
        #region Save
        internal override void Export(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            ExportCore(writer, packagePart, context, parent, ref rImageId, "scatterChart", prefix);
        }
        /// <summary>
        /// The name starts as "marker", so any style value without a case below is written as
        /// marker. The scatterStyle element is written before the nodes of the base class.
        /// </summary>
        private protected override void ExportNode(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            var style = "marker";
            switch (_scatterStyle)
            {
                case ScatterStyle.Line:
                    style = "line";
                    break;
                case ScatterStyle.LineWithMarkers:
                    style = "lineMarker";
                    break;
                case ScatterStyle.Marker:
                    style = "marker";
                    break;
                case ScatterStyle.None:
                    style = "none";
                    break;
                case ScatterStyle.Smooth:
                    style = "smooth";
                    break;
                case ScatterStyle.SmoothWithMarkers:
                    style = "smoothMarker";
                    break;
            }
            writer.WritePropertyWithVal("scatterStyle", style, prefix);
            base.ExportNode(writer, packagePart, context, parent, ref rImageId, prefix);
        }
        #endregion

        /// <summary>
        /// When there is no series or the series has no marker, the style alone decides the type.
        /// Otherwise the series decides and _scatterStyle is ignored. A removed line, meaning NoPen
        /// or an empty brush, always gives XYScatter, even when smooth. After that, the Smooth flag
        /// and the marker symbol pick the type. Example: a smooth series with marker symbol None
        /// and a visible line gives XYScatterSmoothNoMarkers.
        /// </summary>
        internal override ChartType GetChartType(ChartObject chartObject = null, Series series = null)
        {
            if (series == null || series.Marker == null)
            {
                switch (_scatterStyle)
                {
                    case ScatterStyle.Line:
                        return ChartType.XYScatterLinesNoMarkers;
                    case ScatterStyle.LineWithMarkers:
                        return ChartType.XYScatterLines;
                    case ScatterStyle.Smooth:
                        return ChartType.XYScatterSmoothNoMarkers;
                    case ScatterStyle.SmoothWithMarkers:
                        return ChartType.XYScatterSmooth;
                    default:
                        // ScatterStyle.Marker
                        // ScatterStyle.None
                        return ChartType.XYScatter;
                }
            }

            var ser = (ScatterSeries)series;
            ShapeProperties spPr = ser.ShapeProperties;
            bool markerNone = ser.Marker.Symbol == MarkerStyle.None;
            if (spPr?._lineProperties == Pen.NoPen || spPr?._lineProperties?.Brush == Brush.Empty)
            {
                return ChartType.XYScatter;
            }
            if (ser.Smooth)
            {
                if (!markerNone)
                {
                    return ChartType.XYScatterSmooth;
                }
                return ChartType.XYScatterSmoothNoMarkers;
            }
            if (!markerNone)
            {
                return ChartType.XYScatterLines;
            }
            return ChartType.XYScatterLinesNoMarkers;
        }

        private protected override Chart<ScatterSeries> CreateInstance()
        {
            return new ScatterChart();
        }
        /// <summary>
        /// CreateInstance yields a chart with the default style, so the source's style is copied
        /// onto the clone.
        /// </summary>
        internal override Chart Clone(ChartObject chartObject, bool includeSeries)
        {
            var cloned = (ScatterChart)base.Clone(chartObject, includeSeries);
            cloned._scatterStyle = _scatterStyle;
            return cloned;
        }

        /// <summary>
        /// Only these five positions are accepted for scatter labels. All others, such as outside
        /// or inside positions, are refused.
        /// </summary>
        internal override bool SupportDataLabelPosition(DataLabelPosition position)
        {
            switch (position)
            {
                case DataLabelPosition.Bottom:
                case DataLabelPosition.Center:
                case DataLabelPosition.Left:
                case DataLabelPosition.Right:
                case DataLabelPosition.Top:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// An unspecified position defaults to Right. Any explicit position goes to the base class.
        /// </summary>
        internal override DataLabelPosition GetDataLabelPosition(DataLabelPosition dataLabelPosition, AutoShapeType shapeType)
        {
            if (dataLabelPosition == DataLabelPosition.Unspecified)
            {
                return DataLabelPosition.Right;
            }
            return base.GetDataLabelPosition(dataLabelPosition, shapeType);
        }

        /// <summary>
        /// For the Marker and None styles this sets the given shape's line to NoPen. Every other
        /// style leaves spPr untouched. spPr must not be null, and ScatterSeries.ClearToMatchStyle
        /// checks this before calling.
        /// </summary>
        internal void UpdateLineSetting(ShapeProperties spPr)
        {
            switch (ScatterStyle)
            {
                case ScatterStyle.Marker:
                case ScatterStyle.None:
                    /* 散布図をマーカーのみに(直線はNone)に変更した際に、直線の線色がCLEARされなかった
                     * 散布図のScatterStyleはMarkerだが、ExcelのUI上ではjust折れ線だったのでそれに合わせる。
                     * 原因は、Seriesの複製で、ScatterChart固有のScatterStyle.MarkerにClearできる要素がない
                     * (MarkerなのでDataPointのMarkerはクリアできる。直線だけ)。
                     * spec的にはScatterStyleがLine,LineWithMarkers,Smooth,SmoothWithMarkerの場合には線が出ないので、
                     * Markerの場合に合わせてあります。チャート形式は散布図(散布図(直線))
                     * Excelのイメージ：あえて同じ数値のシリーズを代入して同じに見せている（直線の場合は別途同じ値を代入するなど面倒がかかる)
                     * points/list/category_scatter_chart/GanttChartSample.xlsm
                     */
                    spPr._lineProperties = Pen.NoPen;
                    break;

                default:
                    break;

            }
        }
        internal override ValueTuple<bool, bool> GetSupportedChartElementStyles(ChartElement element)
        {
            switch (element)
            {
                case ChartElement.DataPoint:
                case ChartElement.DataPointLine:
                    return (false, true);
                case ChartElement.DataPointMarker:
                    return (true, true);
                default:
                    return base.GetSupportedChartElementStyles(element);
            }
        }
    }
}
