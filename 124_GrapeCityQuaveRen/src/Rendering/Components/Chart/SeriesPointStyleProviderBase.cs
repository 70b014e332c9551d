/*
 * Builds the look of each data point in one chart series, and separately picks the renderer class
 * that draws a chart type. A subclass supplies the legend text, category members and data points.
 * The base combines each data point's style, marker and label settings with a palette entry to
 * make a series style and an optional marker. A series-wide default style is built once, and
 * per-category styles are built on request and cached. A series style comes from the 3D builder
 * first when the chart is 3D, then from the 2D builder, then from a fallback with a black line. A
 * static table maps chart type, subtype and the 3D flag to a renderer class; it is built once
 * under a lock and searched in order.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;
    using System.Globalization;
    using Items;
    using Tools;
    using Graphics;
    using Extensibility.Rendering.Components.Chart;
    using Extensibility.Rendering.Components;
    using PageReportModel;
    using Backdrop = Graphics.Backdrop;
    using ChartType = Extensibility.Rendering.Components.Chart.ChartType;
    using ChartSubtype = Extensibility.Rendering.Components.Chart.ChartSubtype;
    using Line = Graphics.Line;
    using Marker = Items.Marker;
    using Position = Extensibility.Rendering.Components.Position;

    /// <summary>
    /// DefaultStyle is the style for the whole series and GetPointStyle(i) the style for category
    /// i. Both are built by CreateDataPointStyle, and the style objects are cached and returned by
    /// reference, so callers share the same instances.
    /// </summary>
    internal abstract class SeriesPointStyleProviderBase : IPerPointStyleOverrides
    {
        /// <summary>
        /// The builder supplies the chart definition, chart data, palette and chart-kind flags that
        /// the style code reads.
        /// </summary>
        private readonly CoreChartBuilderBase _chartBuilder;
        private readonly IChartData _chartData;

        /// <summary>
        /// Position of this series in the flat series list. It selects the palette entry and, taken
        /// modulo the table length, the auto marker shape.
        /// </summary>
        private readonly int _plainSeriesIndex;
        /// <summary>
        /// Built lazily by DefaultStyle, so the field is not readonly; it stays null until first
        /// read.
        /// </summary>
        private DataPointStyle _defaultPointStyle;
        private readonly bool _hasPerPointStyles;
        /// <summary>
        /// One slot per plain category member, filled on first request. It is null when
        /// _hasPerPointStyles is false.
        /// </summary>
        private readonly DataPointStyle[] _dataPointCache;
        /// <summary>
        /// _plotType and _plotSubType are passed in separately from Chart.Type. Style selection
        /// uses them, while the auto marker table and the per-point switch read Chart.Type.
        /// </summary>
        private readonly ChartType _plotType;
        private readonly ChartSubtype _plotSubType;

        /// <summary>
        /// Shapes given in turn to series whose marker type is Auto, indexed by series index modulo
        /// 5. For example, series 7 gets entry 7 % 5 = 2, Diamond.
        /// </summary>
        private static readonly Marker.MarkerType[] DefaultMarkerTypes = new Marker.MarkerType[] 
        {
            Marker.MarkerType.Square,
            Marker.MarkerType.Circle,
            Marker.MarkerType.Diamond,
            Marker.MarkerType.Triangle,
            Marker.MarkerType.Cross
        };

        /// <summary>
        /// Same cycling for dot plots, where series 7 gets entry 2, Plus.
        /// </summary>
        private static readonly Marker.MarkerType[] DotPlotMarkerTypes = new Marker.MarkerType[]
        {
            Marker.MarkerType.Circle,
            Marker.MarkerType.Cross,
            Marker.MarkerType.Plus,
            Marker.MarkerType.Triangle,
            Marker.MarkerType.Square
        };

        /// <summary>
        /// Chosen once in the constructor from the chart's overall type.
        /// </summary>
        private Marker.MarkerType[] _autoMarkerTypes;

        public SeriesPointStyleProviderBase(CoreChartBuilderBase chartBuilder, ChartType plotType, ChartSubtype plotSubType, 
            int plainSeriesIndex)
        {
            _chartBuilder = chartBuilder;
            _chartData = _chartBuilder.ChartData;
            _plainSeriesIndex = plainSeriesIndex;

            _plotType = plotType;
            _plotSubType = plotSubType;

            // Price-change chart types get no per-point styles, so every point shares DefaultStyle
            // and no cache array is allocated.
            _hasPerPointStyles = !_chartBuilder.Chart.Type.IsPriceChangeChart();
            if (_hasPerPointStyles)
            {
                // Sized to the category count, so GetPointStyle accepts indexes from 0 to count -
                // 1 only.
                _dataPointCache = new DataPointStyle[_chartData.PlainCategoryMembersCount];
            }

            _autoMarkerTypes = _chartBuilder.Chart.Type != ChartType.DotPlot ? DefaultMarkerTypes : DotPlotMarkerTypes;
        }

        /// <summary>
        /// Chart and ChartData read through the builder on each access instead of through the
        /// stored _chartData field.
        /// </summary>
        protected IChart Chart
        {
            get { return _chartBuilder.Chart; }
        }

        protected IChartData ChartData
        {
            get { return _chartBuilder.ChartData; }
        }

        public DataPointStyle DefaultStyle
        {
            get
            {
                if (_defaultPointStyle == null)
                {
                    // In per-point palette mode each category gets its own palette color later.
                    // The series-level style therefore uses an empty entry, which makes the
                    // palette-aware line helper fall back to black.
                    PaletteEntry paletteEntry =
                        UsesPerPointPalette ?
                        PaletteEntry.Empty :
                        _chartBuilder.Palette[_plainSeriesIndex];

                    // A null member with index 0 builds the series-level style from the data point
                    // of category 0. The null member also stops CreateDataPointStyle from reading
                    // DefaultStyle again, which would recurse while _defaultPointStyle is still
                    // null.
                    _defaultPointStyle = CreateDataPointStyle(null, paletteEntry, 0);
                    // CreateDataPointStyle sets DisplayInLegend to false, so the series-level
                    // style is put into the legend here, after creation.
                    _defaultPointStyle.SeriesStyle.DisplayInLegend = true;
                    _defaultPointStyle.SeriesStyle.LegendText = GetLegendText(_plainSeriesIndex);
                }

                return _defaultPointStyle;
            }
        }

        public bool HasPerPointStyles
        {
            get { return _hasPerPointStyles; }
        }

        /// <summary>
        /// Per-point palette mode follows the builder's IsThisOneFigureChart flag.
        /// </summary>
        private bool UsesPerPointPalette
        {
            get { return _chartBuilder.IsThisOneFigureChart; }
        }

        private ChartType ChartType
        {
            get { return _plotType; }
        }

        private ChartSubtype ChartSubType
        {
            get { return _plotSubType; }
        }

        /// <summary>
        /// These three members let a subclass decide where legend text, category members and data
        /// points come from. The base calls them only while building styles.
        /// </summary>
        protected abstract string GetLegendText(int plainSeriesIndex);
        protected abstract IChartMember GetCategoryMember(int categoryIndex);
        protected abstract IChartDataPoint GetDataPoint(int categoryIndex, int plainSeriesIndex);

        /// <summary>
        /// Returns the style for category index i, building and caching it on first use. With
        /// per-point styles off, every index returns DefaultStyle and the cache is never touched.
        /// </summary>
        public DataPointStyle GetPointStyle(int i)
        {
            if (!HasPerPointStyles)
                return DefaultStyle;

            if (_dataPointCache[i] == null)
            {
                IChartMember categoryMember = GetCategoryMember(i);
                // With no category member, the style is read from the data point at category 0, as
                // for the series default.
                int categoryIndexAdjusted = categoryMember == null ? 0 : i;
                // In per-point palette mode the category index picks the palette color, so three
                // categories get entries 0, 1 and 2. Otherwise all points share the series color.
                int plainSeriesIndex = UsesPerPointPalette ? i : _plainSeriesIndex;
                PaletteEntry paletteEntry = _chartBuilder.Palette[plainSeriesIndex];
                _dataPointCache[i] = CreateDataPointStyle(categoryMember, paletteEntry, categoryIndexAdjusted);
            }
            return _dataPointCache[i];
        }

        /// <summary>
        /// Builds a series style and an optional marker for one point or, with a null member, for
        /// the whole series. The steps run in this order: choose the series style, set the legend
        /// flags, set the one-figure angles, then build the marker and its label.
        /// </summary>
        DataPointStyle CreateDataPointStyle(IChartMember categoryMember, PaletteEntry paletteEntry, int categoryMemberIndex)
        {
            // The data point always belongs to this series; categoryMemberIndex only selects the
            // category.
            var dataPoint = GetDataPoint(categoryMemberIndex, _plainSeriesIndex);
            SeriesStyleBase seriesStyle = null;

            // Per-point styles of Line and Scatter reuse a clone of the series style, so every
            // point on the line looks the same. Cloning keeps the legend changes below from
            // altering DefaultStyle itself.
            if (categoryMember != null && DefaultStyle != null &&
                ( (ChartType == ChartType.Line) || (ChartType == ChartType.Scatter) ))
            {
                seriesStyle = DefaultStyle.SeriesStyle.Clone();
            }
            else
            {
                // The 3D builder returns null for combinations it does not handle, and the 2D
                // builder below then takes over.
                if (_chartBuilder.Is3DChart)
                    seriesStyle = CreateSeriesStyle3D(dataPoint, paletteEntry, categoryMember);
            }

            if (seriesStyle == null)
                seriesStyle = CreateSeriesStyle2D(dataPoint, paletteEntry, categoryMember);

            // This fallback gives a black line with the style or palette fill, so the method never
            // returns a null series style.
            if (seriesStyle == null) // unsupported combination
                seriesStyle = new SeriesStyle
                {
                    Line = new Line(Color.Black),
                    Backdrop = GetSeriesBackdrop(dataPoint.Style, paletteEntry)
                };

            // Points stay out of the legend unless DefaultStyle or the one-figure case below turns
            // it on.
            seriesStyle.DisplayInLegend = false;

            // In one-figure charts each category becomes a legend entry, labelled with its full
            // member path.
            if (_chartBuilder.IsThisOneFigureChart && categoryMember != null)
            {
                seriesStyle.DisplayInLegend = true;
                seriesStyle.LegendText = GetFullMemberLabel(categoryMember);
            }

            // The series-level style of a one-figure chart gets a start angle converted from the
            // 3D inclination in degrees to radians. For example, an inclination of 90 gives
            // 1.5708, and a missing value gives 0.
            if (_chartBuilder.IsThisOneFigureChart && categoryMember == null)
            {
                var threeDProperties = _chartBuilder.Chart.ThreeDProperties;
                float startAngle = ((threeDProperties.Inclination ?? 0) * (float)Math.PI / 180);
                var ss1 = seriesStyle as SeriesStyleDoughnut;
                if (ss1 != null)
                    ss1.StartAngle = startAngle;

                SeriesStyleFunnelPyramid ss2 = seriesStyle as SeriesStyleFunnelPyramid;
                if (ss2 != null)
                    ss2.RotationAngle = startAngle;
            }

            // Marker and data label settings come from the chosen data point for series and point
            // styles alike.
            IMarker dataPointMarker = dataPoint.Marker;
            IDataLabel dataLabel = dataPoint.DataLabel;

            var marker = (Marker) null;
            // A marker is built when the point has a marker type or a visible data label, or when
            // the chart is a plain scatter or dot plot, which get a marker in every case.
            // Otherwise the style has no marker.
            if (dataPointMarker.Type != MarkerType.None || dataLabel.Visible || _chartBuilder.IsPlainScatterChart || _chartBuilder.IsDotPlotChart)
            {
                marker = new Marker();
                marker.Visible = true;

                if (dataLabel.Visible)
                {
                    var style = dataLabel.Style;
                    // Bar and dot plot labels with position Auto are placed to the right; every
                    // other case maps the configured position directly.
                    var label = new Label
                    {
                        Backdrop = _chartBuilder.CreateBackdrop(style),
                        BorderLine = RenderUtil.CreateGraphicsLine(style),
                        Font = _chartBuilder.CreateGraphicsTextStyle(dataLabel.Style),
                        Format = "{0}",
                        Placement = ((ChartType == ChartType.Bar || ChartType == ChartType.DotPlot) && dataLabel.Position == Position.Auto) ? RenderUtil.MapPosition(Position.Right) : RenderUtil.MapPosition(dataLabel.Position),
                    };
                    // An explicit rotation is applied as the angle of the label font.
                    if (dataLabel.Rotation.HasValue)
                    {
                        label.Font.Angle = dataLabel.Rotation.Value;
                    }
                    marker.Label = label;
                }
            }

            if (marker != null)
            {
                // A null member means the series-level style is being built, which changes how
                // FillMarkerStyle picks the marker type.
                bool creatingSeriesStyle = (categoryMember == null);
                // The marker is passed by ref because, for plain scatter and dot plot points,
                // FillMarkerStyle replaces it with the series marker object.
                FillMarkerStyle(ref marker, creatingSeriesStyle, dataPoint, paletteEntry);
            }

            // ShowBeginEndMarkersOnly is copied from the data point unchanged.
            return new DataPointStyle(seriesStyle, marker)
            {
                ShowBeginEndMarkersOnly = dataPoint.ShowBeginEndMarkersOnly
            };
        }

        /// <summary>
        /// Completes the marker's size, shape, fill and outline from the data point, the palette
        /// entry and the chart kind. Per-point markers of plain scatter and dot plot charts are
        /// replaced by the DefaultStyle marker object itself. All points of such a series then
        /// share one Marker instance, and a change to it shows on every point.
        /// </summary>
        private void FillMarkerStyle(ref Marker marker, bool creatingSeriesStyle, IChartDataPoint dataPoint, PaletteEntry paletteEntry)
        {
            IMarker dataPointMarker = dataPoint.Marker;

            // Size and type start from the data point's marker, and the branches below may replace
            // both.
            marker.Size = (int)dataPointMarker.Size.ToTwips();
            marker.Type = RenderUtil.MapMarkerType(dataPointMarker.Type);
            marker.Is3D = _chartBuilder.Is3DChart;

            if (creatingSeriesStyle)
            {
                // Auto shapes cycle through the constructor's table by series index, so
                // neighbouring series get different shapes.
                if (dataPointMarker.Type == MarkerType.Auto)
                {
                    marker.Type = _autoMarkerTypes[_plainSeriesIndex % _autoMarkerTypes.Length];
                }
                else
                {
                    marker.Type = RenderUtil.MapMarkerType(dataPointMarker.Type);
                }
            }
            else
            {
                if (_chartBuilder.IsPlainScatterChart || _chartBuilder.IsDotPlotChart)
                {
                    // Nothing below runs for these per-point markers; they show exactly the series
                    // marker.
                    marker = DefaultStyle.Marker;
                    return;
                }

                // Other per-point markers take the shape of the series marker, so the shape stays
                // the same within a series.
                if (DefaultStyle.Marker != null)
                    marker.Type = DefaultStyle.Marker.Type;
            }

            if (_chartBuilder.IsPlainScatterChart || _chartBuilder.IsDotPlotChart)
            {
                IStyle style = dataPoint.Style;

                // Scatter and dot plot markers must show a shape, so type None is replaced.
                // Scatter uses a square at the default size; a dot plot uses the series' auto
                // shape, at the point's marker size when one is defined and at the default size
                // otherwise.
                if (marker.Type == Marker.MarkerType.None)
                {
                    if (!_chartBuilder.IsDotPlotChart)
                    {
                        marker.Type = Marker.MarkerType.Square;
                        marker.Size = (int)Constants.CDEF_MARKER_SIZE.ToTwips();
                    }
                    else
                    {
                        marker.Type = _autoMarkerTypes[_plainSeriesIndex % _autoMarkerTypes.Length];
                        if (!dataPointMarker.Size.IsUndefined)
                        {
                            marker.Size = (int)dataPointMarker.Size.ToTwips();
                        }
                        else
                        {
                            marker.Size = (int)Constants.CDEF_MARKER_SIZE.ToTwips();
                        }
                    }
                }

                // The fill comes from the style's backdrop or, when that is absent or transparent,
                // from the palette entry.
                marker.Backdrop = GetSeriesBackdrop(style, paletteEntry).GraphicsBackdrop;

                Color lineColor = Color.Transparent;
                Length length = Constants.CLINE_WEIGHT;
                float lineWeight = length.ToTwips();

                // Scatter markers use the style's border color as their outline, or no visible
                // outline when that color is the default line color.
                if (!_chartBuilder.IsDotPlotChart)
                {
                    lineColor = ColorFromString(style.DefaultBorderColor, lineColor);
                    if (RenderUtil.IsDefaultLineColor(lineColor))
                    {
                        lineColor = Color.Transparent;
                    }
                }
                else
                {
                    // Dot plot markers become hollow: the fill color moves to a 1pt outline, and
                    // the fill turns transparent.
                    lineColor = marker.Backdrop.Color;
                    length = new Length("1pt");
                    lineWeight = length.ToTwips();
                    marker.Backdrop.Color = Color.Transparent;
                }
                LineStyle solid = LineStyle.Solid;
                marker.Line = new Line(lineColor, lineWeight, solid);
            }
            else
            {
                // Bubble and one-figure charts hide the marker shape, but the marker can still
                // carry a data label.
                if (ChartType == ChartType.Bubble || _chartBuilder.IsThisOneFigureChart)
                    marker.Type = Marker.MarkerType.None;

                IStyle style = dataPoint.Style;

                // For line-like types, the marker outline takes the series line color and the fill
                // copies it, so markers match the line. For solid types the outline and fill come
                // separately from the style and the palette.
                if (!IsSolid)
                {
                    marker.Line = GetSeriesLine(style, paletteEntry, true);
                    marker.Backdrop = new Backdrop(marker.Line.Color);
                }
                else
                {
                    marker.Line = GetSeriesLine(style);
                    marker.Backdrop = GetSeriesBackdrop(style, paletteEntry).GraphicsBackdrop;
                }
                // The marker outline weight is fixed at 1, whatever the series line weight.
                marker.Line.Weight = 1;

                // An outline with no line style would leave the edge undrawn, so it becomes solid
                // in the fill color.
                if (marker.Line.Style == LineStyle.None)
                {
                    marker.Line.Style = LineStyle.Solid;
                    marker.Line.Color = marker.Backdrop.Color;
                }
            }
        }

        /// <summary>
        /// Maps the plot type and subtype to a 2D series style. It returns null for combinations
        /// that have no case here, such as Stock subtypes other than HighLowClose, OpenHighLowClose
        /// and Candlestick, and the caller's fallback then applies.
        /// </summary>
        private SeriesStyleBase CreateSeriesStyle2D(IChartDataPoint dataPoint, PaletteEntry paletteEntry, IChartMember categoryMember)
        {
            SeriesStyleBase ss = null;
            IStyle style = dataPoint.Style;

            switch (ChartType)
            {
                case ChartType.Column:
                case ChartType.Bar:
                case ChartType.Area:
                case ChartType.Gantt:
                case ChartType.DotPlot:
                    ss = new SeriesStyle {
                        Backdrop = GetSeriesBackdrop(style, paletteEntry),
                        BorderLine = GetSeriesLine(style)
                    };
                    break;
                case ChartType.Line:
                case ChartType.Scatter:
                    SeriesStyle ssLine = null;
                    // Smooth subtypes use a Bezier style, so the line is drawn as a curve.
                    if (ChartSubType == ChartSubtype.Smooth || ChartSubType == ChartSubtype.SmoothLine)
                        ssLine = new SeriesStyleBezier();
                    else
                        ssLine = new SeriesStyle();
                    // Plain scatter and dot plot series draw no connecting line, so Line stays
                    // unset for them.
                    if (!_chartBuilder.IsPlainScatterChart && _plotType != ChartType.DotPlot)
                    {
                        ssLine.Line = GetSeriesLine(style, paletteEntry, true);
                        // A border width of exactly 1pt is replaced by the chart's default line
                        // weight; any other width is kept.
                        if (dataPoint.Style.DefaultBorderWidth == new Length("1pt"))
                        {
                            ssLine.Line.Weight = Constants.CHART_LINE_DEFAULTWEIGHT.ToTwips();
                        }
                    }
                    ss = ssLine;
                    break;
                case ChartType.Bubble:
                    SeriesStyleBubble SeriesBubble = new SeriesStyleBubble
                    {
                        Backdrop = GetSeriesBackdrop(style, paletteEntry),
                        BorderLine = GetSeriesLine(style)
                    };
                    var dataPointMarkerType = dataPoint.Marker.Type;
                    // A bubble's shape follows the point's marker type, with None mapped to Circle
                    // so the bubble still has a shape.
                    SeriesBubble.BubbleShape = (dataPointMarkerType == MarkerType.None) ? Marker.MarkerType.Circle : RenderUtil.MapMarkerType(dataPointMarkerType);
                    ss = SeriesBubble;
                    break;
                case ChartType.Pie:
                case ChartType.Doughnut:
                    {
                        var SeriesPie = new SeriesStyleDoughnut();
                        SeriesPie.Backdrop = GetSeriesBackdrop(style, paletteEntry);
                        SeriesPie.BorderLine = GetSeriesLine(style);
                        // A pie starts with no hole and no explode. A doughnut sets a hole size of
                        // 0.4, and the Exploded subtype sets an explode factor of 0.2.
                        SeriesPie.HoleSize = SeriesPie.ExplodeFactor = 0.0f;

                        if (ChartType == ChartType.Doughnut)
                            SeriesPie.HoleSize = 0.4f;

                        if (ChartSubType == ChartSubtype.Exploded)
                            SeriesPie.ExplodeFactor = 0.2f;

                        // Labels go outside the slices unless the position is Auto or Center.
                        bool hasOutsideLabels = (dataPoint.DataLabel.Position != Position.Auto) && (dataPoint.DataLabel.Position != Position.Center);
                        SeriesPie.OutsideLabels = hasOutsideLabels;

                        ss = SeriesPie;
                        break;
                    }
                case ChartType.Funnel:
                case ChartType.Pyramid:
                    ss = GetFunnelPyramidStyle(paletteEntry, dataPoint, categoryMember);
                    break;
                case ChartType.ThreeLineBreak:
                    ss = Get3LineBreakStyle(dataPoint, categoryMember);
                    break;
                case ChartType.Kagi:
                    ss = GetKagiStyle(paletteEntry, dataPoint, categoryMember);
                    break;
                case ChartType.Renko:
                    ss = GetRenkoStyle(dataPoint, categoryMember);
                    break;
                case ChartType.PointAndFigure:
                    ss = GetPointAndFigureStyle(paletteEntry, dataPoint, categoryMember);
                    break;
                // Only these three stock subtypes get a style here; any other leaves ss null.
                case ChartType.Stock:
                    switch (ChartSubType)
                    {
                        case ChartSubtype.HighLowClose:
                        case ChartSubtype.OpenHighLowClose:
                            ss = GetHlocStyle(style, paletteEntry);
                            break;
                        case ChartSubtype.Candlestick:
                            ss = GetCandleStyle(style, paletteEntry);
                            break;
                    }
                    break;
            }
            return ss;
        }

        /// <summary>
        /// 3D counterpart of CreateSeriesStyle2D. A null result, as for Bubble, Funnel, Pyramid,
        /// plain Scatter and any type without a case, sends the caller on to the 2D builder.
        /// </summary>
        private SeriesStyleBase CreateSeriesStyle3D(IChartDataPoint dataPoint, PaletteEntry paletteEntry, IChartMember categoryMember)
        {
            var threeDProperties = _chartBuilder.Chart.ThreeDProperties;

            SeriesStyleBase ss = null;
            IStyle style = dataPoint.Style;

            switch (ChartType)
            {
                // Column and Bar build the same 3D bar style. Any drawing style other than
                // Cylinder gives a cone.
                case ChartType.Column:
                    {
                        var SeriesBar = new SeriesStyleBar3D();
                        SeriesBar.Backdrop = GetSeriesBackdrop(style, paletteEntry);
                        SeriesBar.BorderLine = GetSeriesLine(style);
                        SeriesBar.BarType = (threeDProperties.DrawingStyle == ThreeDPropertiesDrawingStyle.Cylinder) ?
                            BarStyle.Cylinder : BarStyle.Cone;
                        ss = SeriesBar;
                        break;
                    }
                case ChartType.Bar:
                case ChartType.Gantt:
                case ChartType.DotPlot:
                    {
                        var SeriesBar = new SeriesStyleBar3D();
                        SeriesBar.Backdrop = GetSeriesBackdrop(style, paletteEntry);
                        SeriesBar.BorderLine = GetSeriesLine(style);
                        SeriesBar.BarType = (threeDProperties.DrawingStyle == ThreeDPropertiesDrawingStyle.Cylinder) ?
                            BarStyle.Cylinder : BarStyle.Cone;
                        ss = SeriesBar;
                        break;
                    }
                case ChartType.Line:
                case ChartType.Scatter:
                case ChartType.Area:
                    // Plain scatter is excluded and leaves ss null, so it gets the 2D style
                    // instead of an area ribbon.
                    if (ChartType != ChartType.Scatter || ChartSubType != ChartSubtype.Plain)
                    {
                        SeriesStyleArea3D SeriesArea;
                        if (ChartSubType == ChartSubtype.Smooth || ChartSubType == ChartSubtype.SmoothLine)
                            SeriesArea = new SeriesStyleBezier3D();
                        else
                            SeriesArea = new SeriesStyleArea3D();

                        // A 3D line is a ribbon whose faces and line backdrop all take the border
                        // color drawn from the palette.
                        if (ChartType == ChartType.Line)
                        {
                            SeriesArea.BorderLine = GetSeriesLine(style, paletteEntry, true);
                            SeriesArea.LineBackdrop = SeriesArea.Backdrop = new Items.Backdrop(new Graphics.Backdrop(SeriesArea.BorderLine.Color));
                        }
                        else
                        {
                            SeriesArea.Backdrop = GetSeriesBackdrop(style, paletteEntry);
                            SeriesArea.LineBackdrop = SeriesArea.Backdrop;
                            SeriesArea.BorderLine = GetSeriesLine(style);
                        }

                        SeriesArea.Width = 100000.0f;
                        // Thickness captures the border weight before the Line and Plain subtypes
                        // reset the border to the standard weight below. Swapping these two steps
                        // would change the ribbon thickness.
                        SeriesArea.Thickness = SeriesArea.BorderLine.Weight;

                        if (ChartSubType == ChartSubtype.Line || ChartSubType == ChartSubtype.Plain)
                        {
                            SeriesArea.BorderLine.Weight = Constants.CLINE_WEIGHT.ToTwips();
                        }
                        ss = SeriesArea;
                    }
                    break;
                case ChartType.Pie:
                case ChartType.Doughnut:
                    // Pie and Doughnut use the 2D style in 3D too.
                    ss = CreateSeriesStyle2D(dataPoint, paletteEntry, categoryMember);
                    break;
                case ChartType.Bubble:
                    break;
                case ChartType.Funnel:
                case ChartType.Pyramid:
                    break;
                case ChartType.Kagi:
                    // Kagi returns the 2D result directly; GetKagiStyle already builds the 3D Kagi
                    // style type.
                    return CreateSeriesStyle2D(dataPoint, paletteEntry, categoryMember);
            }
            return ss;
        }

        /// <summary>
        /// Candlestick style. The upswing body takes the palette color, or black for an empty or
        /// hatched entry, and the downswing body is white. The style's background color and
        /// gradient end color override these when they are not the default color.
        /// </summary>
        private static SeriesStyleBase GetCandleStyle(IStyle style, PaletteEntry paletteEntry)
        {
            var ssStock = new SeriesStyleCandle();

            Color upswingStockColor = (paletteEntry.IsEmpty() || paletteEntry.IsHatch) ? Color.Black : ToColor(paletteEntry.Color);
            Color downswingStockColor = Color.White;
            Color candleUpswing = ColorFromString(style.BackgroundColor, upswingStockColor);
            Color candleDownswing = ColorFromString(style.BackgroundGradientEndColor, downswingStockColor);

            if (RenderUtil.IsDefaultLineColor(candleUpswing))
                candleUpswing = upswingStockColor;
            if (RenderUtil.IsDefaultLineColor(candleDownswing))
                candleDownswing = downswingStockColor;

            Line candleUpswingLine = GetSeriesLine(style, paletteEntry, true);
            // The line weight is scaled by CSTOCK_LINE_WIDTH_FACTOR; for example, a 20-twip border
            // becomes 13.2.
            candleUpswingLine.Weight *= CSTOCK_LINE_WIDTH_FACTOR;
            // The wick is a clone, so recoloring it to the upswing color leaves the body border
            // unchanged.
            Line candleDownswingLine = candleUpswingLine.Clone() as Line;
            candleDownswingLine.Color = candleUpswing;

            ssStock.BodyBorder = candleUpswingLine;
            ssStock.WickLine = candleDownswingLine;

            GradientType gradientType = RenderUtil.GetGradientType(style);
            // Hatched palette entries give the up and down bodies the same hatch with foreground
            // and background swapped, so the two stay distinct without color.
            if (paletteEntry.IsHatch)
            {
                ssStock.BodyUpswingBk = new Items.Backdrop(new Backdrop((HatchStyle)paletteEntry.HatchStyle, Constants.CPALETTE_FORECOLOR, Constants.CPALETTE_BACKCOLOR));
                ssStock.BodyDownswingBk = new Items.Backdrop(new Backdrop((HatchStyle)paletteEntry.HatchStyle, Constants.CPALETTE_BACKCOLOR, Constants.CPALETTE_FORECOLOR));
            }
            else
            {
                // With a gradient set in the style, the upswing body blends from the upswing to
                // the downswing color. The downswing body is solid in both branches.
                ssStock.BodyUpswingBk = new Items.Backdrop(
                    ((gradientType == GradientType.None) ?
                        new Backdrop(candleUpswing) :
                        new Backdrop(gradientType, candleUpswing, candleDownswing)));
                ssStock.BodyDownswingBk = new Items.Backdrop(new Backdrop(candleDownswing));
            }

            return ssStock;
        }

        /// <summary>
        /// High-low-close style. All three line properties refer to the same Line object, so they
        /// share its color and scaled weight.
        /// </summary>
        private static SeriesStyleBase GetHlocStyle(IStyle style, PaletteEntry paletteEntry)
        {
            var ssStock = new SeriesStyleHLOC();

            Line seriesLine = GetSeriesLine(style, paletteEntry, true);
            seriesLine.Weight *= CSTOCK_LINE_WIDTH_FACTOR;
            ssStock.HiloLine = seriesLine;
            ssStock.OpenLine = seriesLine;
            ssStock.CloseLine = seriesLine;

            return ssStock;
        }

        /// <summary>
        /// Funnel and pyramid style. Per-point styles get only fill and border; the series-level
        /// style (null member) also gets label placement, shape settings and overrides from
        /// StyleProperties.
        /// </summary>
        private SeriesStyleBase GetFunnelPyramidStyle(PaletteEntry paletteEntry, IChartDataPoint dataPoint, IChartMember categoryMember)
        {
            var ssFunnel = new SeriesStyleFunnelPyramid();
            IStyle style = dataPoint.Style;

            ssFunnel.Backdrop = GetSeriesBackdrop(style, paletteEntry);
            ssFunnel.BorderLine = GetSeriesLine(style);

            if (categoryMember == null)
            {
                bool hasOutsideLabels = true;
                LabelsPlacement outsideLabelPlacement = LabelsPlacement.Right; // default

                // Left-side positions put the labels outside on the left and right-side positions
                // outside on the right; any other position keeps the labels inside.
                switch (dataPoint.DataLabel.Position)
                {
                    case Position.Left:
                    case Position.BottomLeft:
                    case Position.TopLeft:
                        outsideLabelPlacement = LabelsPlacement.Left;
                        break;
                    case Position.Right:
                    case Position.BottomRight:
                    case Position.TopRight:
                        outsideLabelPlacement = LabelsPlacement.Right;
                        break;
                    default:
                        hasOutsideLabels = false;
                        break;
                }

                ssFunnel.OutsideLabels = hasOutsideLabels;
                ssFunnel.OutsideLabelsPlacement = outsideLabelPlacement;
                ssFunnel.MinPointHeight = 5f;
                ssFunnel.PointGapPct = 5f;
                // A pyramid ends in a point and a funnel in a flat base, unless BaseStyle is
                // overridden below.
                ssFunnel.BaseStyle = ((ChartType == ChartType.Pyramid) ? BaseStyle.Point : BaseStyle.Flat);
                ssFunnel.CalloutLine = new Line(Color.Black, Constants.CLINE_WEIGHT.ToTwips());
                ssFunnel.NeckWidth = 5f;
                ssFunnel.NeckHeight = 5f;
                ssFunnel.FunnelStyle = FunnelStyle.YIsHeight;

                // Each recognised key overrides one default. Percent keys must parse to a number
                // from 0 to 100, and enum keys must name a member exactly. A failing entry is
                // skipped and the earlier value stays; unknown keys are ignored.
                foreach (KeyValuePair<string, string> valuePair in dataPoint.StyleProperties)
                {
                    string strVal = valuePair.Value;
                    try
                    {
                        switch (valuePair.Key)
                        {
                            case "MinPointHeight":
                                ssFunnel.MinPointHeight = ConvertPercentValue(strVal);
                                break;
                            case "PointGap":
                                ssFunnel.PointGapPct = ConvertPercentValue(strVal);
                                break;
                            case "BaseStyle":
                                ssFunnel.BaseStyle = (BaseStyle)Enum.Parse(typeof(BaseStyle), strVal);
                                break;
                            case "NeckWidth":
                                ssFunnel.NeckWidth = ConvertPercentValue(strVal);
                                break;
                            case "NeckHeight":
                                ssFunnel.NeckHeight = ConvertPercentValue(strVal);
                                break;
                            case "FunnelStyle":
                                ssFunnel.FunnelStyle = (FunnelStyle)Enum.Parse(typeof(FunnelStyle), strVal);
                                break;
                        }
                    }
                    catch (FormatException) {
                    }
                    catch (OverflowException) {
                    }
                    catch (ArgumentOutOfRangeException) {
                    }
                    catch (ArgumentException) {
                    }
                }
            }
            return ssFunnel;
        }

        /// <summary>
        /// Three-line-break style: white up boxes and black down boxes, unless the style's
        /// background and gradient end colors give other colors.
        /// </summary>
        private static SeriesStyleBase Get3LineBreakStyle(IChartDataPoint dataPoint, IChartMember categoryMember)
        {
            var ssLBreak = new SeriesStyleThreeLineBreak();
            Color upswingColor = Color.White;
            Color downswingColor = Color.Black;
            IStyle style = dataPoint.Style;

            Color lbUpswing = ColorFromString(style.BackgroundColor, upswingColor);
            Color lbDownswing = ColorFromString(style.BackgroundGradientEndColor, downswingColor);

            if (RenderUtil.IsDefaultLineColor(lbUpswing))
                lbUpswing = upswingColor;
            if (RenderUtil.IsDefaultLineColor(lbDownswing))
                lbDownswing = downswingColor;

            ssLBreak.Line = GetSeriesLine(style);
            // A missing border style would hide the box outlines, so it becomes solid.
            if (ssLBreak.Line.Style == LineStyle.None)
            {
                ssLBreak.Line.Style = LineStyle.Solid;
            }

            GradientType gradientType = RenderUtil.GetGradientType(style);
            ssLBreak.BoxUpswingBackdrop =
                new Items.Backdrop(
                ((gradientType == GradientType.None) ? new Backdrop(lbUpswing) : new Backdrop(gradientType, lbUpswing, lbDownswing)));
            ssLBreak.BoxDownswingBackdrop = new Items.Backdrop(new Backdrop(lbDownswing));

            // Default number of lines for a break. StyleProperties may set it to an integer from 1
            // to 8; other values are ignored.
            ssLBreak.NewLineBreak = 3;

            foreach (KeyValuePair<string, string> valuePair in dataPoint.StyleProperties)
            {
                string strVal = valuePair.Value;
                try
                {
                    if (valuePair.Key == "NewLineBreak")
                    {
                        ssLBreak.NewLineBreak = ConvertIntWithRangeChecking(strVal, 1, 8);
                    }
                }
                catch (FormatException) {
                }
                catch (OverflowException) {
                }
                catch (ArgumentOutOfRangeException) {
                }
            }

            return ssLBreak;
        }

        /// <summary>
        /// Kagi style: coral up lines and red down lines, or black and white when the palette entry
        /// is empty or hatched. Style colors override them when they are not the default color.
        /// </summary>
        private SeriesStyleBase GetKagiStyle(PaletteEntry paletteEntry, IChartDataPoint dataPoint, IChartMember categoryMember)
        {
            var ssKagi = new SeriesStyleKagi3D();

            Color upswingKagiColor = (paletteEntry.IsEmpty() || paletteEntry.IsHatch) ? Color.Black : Color.Coral;
            Color downswingKagiColor = (paletteEntry.IsEmpty() || paletteEntry.IsHatch) ? Color.White : Color.Red;
            IStyle style = dataPoint.Style;
            Color kagiUpswing = ColorFromString(style.BackgroundColor, upswingKagiColor);
            Color kagiDownswing = ColorFromString(style.BackgroundGradientEndColor, downswingKagiColor);

            if (RenderUtil.IsDefaultLineColor(kagiUpswing))
                kagiUpswing = upswingKagiColor;
            if (RenderUtil.IsDefaultLineColor(kagiDownswing))
                kagiDownswing = downswingKagiColor;

            // The line weight is the border width in twips times the stock factor; for example, 15
            // twips gives 9.9.
            float kagiWeight = style.DefaultBorderWidth.ToTwips() * CSTOCK_LINE_WIDTH_FACTOR;

            ssKagi.UpswingLine = new Line(kagiUpswing, kagiWeight);
            ssKagi.DownswingLine = new Line(kagiDownswing, kagiWeight);
            ssKagi.BoxUpswingBackdrop = new Backdrop(kagiUpswing);
            ssKagi.BoxDownswingBackdrop = new Backdrop(kagiDownswing);

            ssKagi.Width = 100000.0f;

            // The default reversal is 4 percent.
            ssKagi.ReversalType = SeriesStyleKagi.ReversalAmountType.Percentage;
            ssKagi.ReversalAmount = 4.0f;

            foreach (KeyValuePair<string, string> valuePair in dataPoint.StyleProperties)
            {
                string valStr = valuePair.Value.Trim();
                try
                {
                    if (valuePair.Key == "ReversalAmount")
                    {
                        SeriesStyleKagi.ReversalAmountType reversalType;
                        float reversalAmount;
                        // A trailing % selects a percentage reversal, so "5%" gives Percentage 5
                        // and "2.5" gives Fixed 2.5. Both are parsed by Convert.ToSingle with the
                        // current culture.
                        if (valStr.EndsWith("%"))
                        {
                            reversalType = SeriesStyleKagi.ReversalAmountType.Percentage;
                            reversalAmount = Convert.ToSingle(valStr.TrimEnd(new char[] {'%'}));
                        }
                        else
                        {
                            reversalType = SeriesStyleKagi.ReversalAmountType.Fixed;
                            reversalAmount = Convert.ToSingle(valStr);
                        }

                        // A rejected value is never assigned, so the default or an earlier valid
                        // value stays in place.
                        if (reversalAmount < Single.Epsilon)
                            throw new InvalidOperationException("invalid ReversalAmount value");
                        ssKagi.ReversalType = reversalType;
                        ssKagi.ReversalAmount = reversalAmount;
                    }
                }
                catch (FormatException) {
                }
                catch (OverflowException) {
                }
                catch (ArgumentOutOfRangeException) {
                }
                catch (InvalidOperationException) {
                }
            }

            return ssKagi;
        }

        /// <summary>
        /// Renko style: coral up boxes and red down boxes unless the style colors override them.
        /// The box size defaults to 1, and StyleProperties may set a positive BoxSize.
        /// </summary>
        private static SeriesStyleBase GetRenkoStyle(IChartDataPoint dataPoint, IChartMember categoryMember)
        {
            var ssRenko = new SeriesStyleRenko();

            Color upswingRenkoColor = Color.Coral;
            Color downswingRenkoColor = Color.Red;
            IStyle style = dataPoint.Style;
            Color upswing = ColorFromString(style.BackgroundColor, upswingRenkoColor);
            Color downswing = ColorFromString(style.BackgroundGradientEndColor, downswingRenkoColor);

            if (RenderUtil.IsDefaultLineColor(upswing))
                upswing = upswingRenkoColor;
            if (RenderUtil.IsDefaultLineColor(downswing))
                downswing = downswingRenkoColor;

            ssRenko.Line = GetSeriesLine(style);
            ssRenko.BoxUpswingBackdrop = new Backdrop(upswing);
            ssRenko.BoxDownswingBackdrop = new Backdrop(downswing);

            ssRenko.BoxSize = 1.0f;

            // Values are trimmed before parsing, and only the BoxSize key is read.
            foreach (KeyValuePair<string, string> valuePair in dataPoint.StyleProperties)
            {
                string strVal = valuePair.Value.Trim();
                try
                {
                    if (valuePair.Key == "BoxSize")
                    {
                        float boxSize = Convert.ToSingle(strVal);
                        // A box size of zero or less would never fill a box. The value is flagged
                        // here and is not assigned, so the field keeps its previous value.
                        if (boxSize < Single.Epsilon)
                            throw new InvalidOperationException("invalid BoxSize value");
                        ssRenko.BoxSize = boxSize;
                    }
                }
                catch (FormatException) {
                }
                catch (OverflowException) {
                }
                catch (ArgumentOutOfRangeException) {
                }
                catch (InvalidOperationException) {
                }
            }

            return ssRenko;
        }

        /// <summary>
        /// Point-and-figure style: blue up lines and red down lines, or black for both when the
        /// palette entry is empty or hatched. Style colors override them when they are not the
        /// default color.
        /// </summary>
        private static SeriesStyleBase GetPointAndFigureStyle(PaletteEntry paletteEntry, IChartDataPoint dataPoint, IChartMember categoryMember)
        {
            var ssPointFigure = new SeriesStylePointAndFigure();
            Color upswingPointFigureColor = (paletteEntry.IsEmpty() || paletteEntry.IsHatch) ? Color.Black : Color.Blue;
            Color downswingPointFigureColor = (paletteEntry.IsEmpty() || paletteEntry.IsHatch) ? Color.Black : Color.Red;
            IStyle style = dataPoint.Style;

            Color pointUpswing = ColorFromString(style.BackgroundColor, upswingPointFigureColor);
            Color pointDownswing = ColorFromString(style.BackgroundGradientEndColor, downswingPointFigureColor);

            float weight = style.DefaultBorderWidth.ToTwips();
            LineStyle borderStyle = RenderUtil.GetBorderStyle(style);
            // When neither color is set and there is no border style, the style turns solid so the
            // trend lines are still drawn.
            if (RenderUtil.IsDefaultLineColor(pointUpswing) && RenderUtil.IsDefaultLineColor(pointDownswing)
                && borderStyle == LineStyle.None)
                borderStyle = LineStyle.Solid;

            if (RenderUtil.IsDefaultLineColor(pointUpswing))
                pointUpswing = upswingPointFigureColor;
            if (RenderUtil.IsDefaultLineColor(pointDownswing))
                pointDownswing = downswingPointFigureColor;

            ssPointFigure.UptrendLine = new Line(pointUpswing, weight, borderStyle);
            ssPointFigure.DowntrendLine = new Line(pointDownswing, weight, borderStyle);
            // Defaults are box size 1 and reversal 3. In StyleProperties, BoxSize must be positive
            // and ReversalAmount an integer from 1 to 100; other values are ignored.
            ssPointFigure.BoxSize = 1.0f;
            ssPointFigure.ReversalAmount = 3;

            foreach (KeyValuePair<string, string> valuePair in dataPoint.StyleProperties)
            {
                string strVal = valuePair.Value.Trim();
                try
                {
                    switch (valuePair.Key)
                    {
                        case "BoxSize":
                            float boxSize = Convert.ToSingle(strVal);
                            if (boxSize < Single.Epsilon)
                                throw new InvalidOperationException("invalid BoxSize value");
                            ssPointFigure.BoxSize = boxSize;
                            break;
                        case "ReversalAmount":
                            ssPointFigure.ReversalAmount = ConvertIntWithRangeChecking(strVal, 1, 100);
                            break;
                    }
                }
                catch (FormatException) {
                }
                catch (OverflowException) {
                }
                catch (ArgumentOutOfRangeException) {
                }
                catch (InvalidOperationException) {
                }
            }

            return ssPointFigure;
        }

        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        private static Color ToColor(Color value)
        {
            return value;
        }

        /// <summary>
        /// True for all types except Line, Scatter and Stock subtypes other than Candlestick.
        /// FillMarkerStyle uses it to decide whether the marker fill copies the line color.
        /// </summary>
        private bool IsSolid
        {
            get
            {
                return
                    ChartType != ChartType.Scatter &&
                    ChartType != ChartType.Line &&
                    (ChartType != ChartType.Stock || ChartSubType == ChartSubtype.Candlestick);
            }
        }

        /// <summary>
        /// Uses the backdrop defined by the style unless it is absent or transparent. In that case
        /// the palette entry supplies a hatch in the palette fore and back colors, or a solid
        /// color.
        /// </summary>
        private Items.Backdrop GetSeriesBackdrop(IStyle style, PaletteEntry paletteEntry)
        {
            Items.Backdrop ret = _chartBuilder.CreateBackdrop(style);
            if (ret == null || ret.GraphicsBackdrop.IsTransparent)
            {
                Backdrop backdrop = paletteEntry.IsHatch ?
                        new Backdrop((HatchStyle)paletteEntry.HatchStyle, Constants.CPALETTE_FORECOLOR, Constants.CPALETTE_BACKCOLOR) :
                        new Backdrop(ToColor(paletteEntry.Color));
                ret = new Items.Backdrop(backdrop);
            }

            return ret;
        }

        /// <summary>
        /// Lines built without a palette entry default to black.
        /// </summary>
        private static Line GetSeriesLine(IStyle style)
        {
            return CreateLineForSeries(style, Color.Black);
        }

        /// <summary>
        /// Palette-aware line: an empty or hatched entry falls back to black. With
        /// lineStyleOverride, a missing line style becomes solid, so series lines and line-type
        /// markers are drawn even when the style defines no border.
        /// </summary>
        private static Line GetSeriesLine(IStyle style, PaletteEntry colorStyle, bool lineStyleOverride)
        {
            var ret = CreateLineForSeries(style, colorStyle.IsEmpty() || colorStyle.IsHatch ? Color.Black : ToColor(colorStyle.Color));
            if (lineStyleOverride && ret.Style == LineStyle.None)
                ret.Style = LineStyle.Solid;
            return ret;
        }

        /// <summary>
        /// The style's border color is used unless it is the default line color, in which case
        /// defaultColor is used. The style supplies every other property of the line.
        /// </summary>
        private static Line CreateLineForSeries(IStyle style, Color defaultColor)
        {
            Color lc = ColorFromString(style.DefaultBorderColor, defaultColor);
            if (RenderUtil.IsDefaultLineColor(lc))
            {
                lc = defaultColor;
            }

            return RenderUtil.CreateGraphicsLineWithColorOverride(style, lc);
        }

        /// <summary>
        /// One row of the renderer table; a subtype of -1 matches any subtype.
        /// </summary>
        private struct RendererMapEntry
        {
            public readonly ThreeDeeCases Is3D;
            public readonly ChartType ChartType;
            public readonly int ChartSubtype;
            public readonly Type RendererType;
            public RendererMapEntry(ThreeDeeCases _is3D, ChartType _chartType, int _chartSubtype, Type _rendererType)
            {
                Is3D = _is3D;
                ChartType = _chartType;
                ChartSubtype = _chartSubtype;
                RendererType = _rendererType;
            }
        }

        /// <summary>
        /// Any matches both 2D and 3D charts; J3D matches only when 3D is enabled, and J2D only
        /// when it is not.
        /// </summary>
        private enum ThreeDeeCases
        {
            Any = 0,
            J3D = 1,
            J2D = 2,
        }

        /// <summary>
        /// Built once on first use. It is volatile so the null check outside the lock sees the
        /// finished list.
        /// </summary>
        private static volatile List<RendererMapEntry> rendererMap = null;
        private static readonly object SyncRoot = new Object();

        static private void CreateRendererMapEntry(ThreeDeeCases is3D, ChartType chartType, int chartSubtype, Type rendererType)
        {
            rendererMap.Add(new RendererMapEntry(is3D, chartType, chartSubtype, rendererType));
        }

        /// <summary>
        /// Returns a new renderer for the chart type. It builds the table if needed, then takes the
        /// first entry whose type, subtype and 3D case match. For example, a 2D Column with subtype
        /// Stacked matches StackedBar before the catch-all Bar2D row. Bar-kind renderers get the
        /// chart's validated point width.
        /// </summary>
        public static Draw.Renderer CreateDataRenderer(ChartType chartType, ChartSubtype chartSubtype, IChart chart)
        {
            CreateRenderMap();
            bool is3D = chart.ThreeDProperties.Enabled;

            Draw.Renderer renderer = null;
            lock (SyncRoot)
            {
                foreach (RendererMapEntry e in rendererMap)
                {
                    if (e.ChartType == chartType &&
                        (e.ChartSubtype == -1 || e.ChartSubtype == (int)chartSubtype) &&
                        (e.Is3D == ThreeDeeCases.Any || (e.Is3D == ThreeDeeCases.J2D && !is3D) || (e.Is3D == ThreeDeeCases.J3D && is3D)))
                    {
                        // Renderer classes are created through their public parameterless
                        // constructor.
                        renderer = (Draw.Renderer)e.RendererType.GetConstructor(new Type[] { }).Invoke(new object[] { });
                        break;
                    }
                }
            }

            if (renderer is Draw.IBarKind)
            {
                ((Draw.IBarKind)renderer).PointWidth = CoreChartBuilderBase.GetValidatedPointWidth(chart);
            }

            if (renderer == null) // fallback renderer to avoid throwing an exception
                renderer = new Draw.Bar2D();

            return renderer;
        }

        static void CreateRenderMap()
        {
            // Double-checked locking: the outer check skips the lock once the table exists, and
            // the inner check stops a second thread from building it again.
            if (rendererMap == null)
            {
                lock (SyncRoot)
                {
                    if (rendererMap == null)
                    {
                        // Rows are searched in order, so each subtype-specific row must come
                        // before the -1 row with the same type and 3D case. Moving a -1 row up
                        // would hide the specific rows after it.
                        rendererMap = new List<RendererMapEntry>();

                        // if chartSubtype is -1, that means "any"
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Column, (int)ChartSubtype.Stacked, typeof(Draw.StackedBar));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Column, (int)ChartSubtype.PercentStacked, typeof(Draw.StackedBar100));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Column, -1, typeof(Draw.Bar2D));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Column, (int)ChartSubtype.Stacked, typeof(Draw.StackedBar3D));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Column, (int)ChartSubtype.PercentStacked, typeof(Draw.StackedBar3D100Pct));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Column, -1, typeof(Draw.Bar3D));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Bar, (int)ChartSubtype.Stacked, typeof(Draw.StackedBar));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Bar, (int)ChartSubtype.PercentStacked, typeof(Draw.StackedBar100));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.DotPlot, -1, typeof(Draw.DotPlot));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.DotPlot, -1, typeof(Draw.DotPlot));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Bar, -1, typeof(Draw.Bar2D));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Bar, (int)ChartSubtype.Stacked, typeof(Draw.StackedBar3D));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Bar, (int)ChartSubtype.PercentStacked, typeof(Draw.StackedBar3D100Pct));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Bar, -1, typeof(Draw.Bar3D));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Area, (int)ChartSubtype.Stacked, typeof(Draw.StackedArea));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Area, (int)ChartSubtype.PercentStacked, typeof(Draw.StackedArea100Pct));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Area, -1, typeof(Draw.Area));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Area, (int)ChartSubtype.Stacked, typeof(Draw.StackedArea3D));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Area, (int)ChartSubtype.PercentStacked, typeof(Draw.StackedArea3D100Pct));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Area, -1, typeof(Draw.Area3D));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Line, (int)ChartSubtype.Smooth, typeof(Draw.BezierLine));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Line, -1, typeof(Draw.PlotLine));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Line, (int)ChartSubtype.Smooth, typeof(Draw.Bezier3D));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Line, -1, typeof(Draw.Line3D));
                        // Scatter subtypes Line and SmoothLine have their own rows; every other
                        // scatter subtype, in 2D or 3D, falls through to PlotXY.
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Scatter, (int)ChartSubtype.Line, typeof(Draw.LineXY));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Scatter, (int)ChartSubtype.SmoothLine, typeof(Draw.BezierXY));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Scatter, (int)ChartSubtype.Line, typeof(Draw.LineXY3D));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Scatter, (int)ChartSubtype.SmoothLine, typeof(Draw.BezierXY3D));
                        CreateRendererMapEntry(ThreeDeeCases.Any, ChartType.Scatter, -1, typeof(Draw.PlotXY));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Pie, -1, typeof(Draw.Doughnut));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Doughnut, -1, typeof(Draw.Doughnut));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Pie, -1, typeof(Draw.Doughnut3D));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Doughnut, -1, typeof(Draw.Doughnut3D));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Funnel, -1, typeof(Draw.Funnel));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Pyramid, -1, typeof(Draw.Pyramid));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Funnel, -1, typeof(Draw.Funnel3D));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Pyramid, -1, typeof(Draw.Pyramid3D));
                        CreateRendererMapEntry(ThreeDeeCases.Any, ChartType.Bubble, -1, typeof(Draw.BubbleXY));
                        // Stock rows cover only these three subtypes; any other stock subtype
                        // finds no row here.
                        CreateRendererMapEntry(ThreeDeeCases.Any, ChartType.Stock, (int)ChartSubtype.Candlestick, typeof(Draw.Candle));
                        CreateRendererMapEntry(ThreeDeeCases.Any, ChartType.Stock, (int)ChartSubtype.OpenHighLowClose, typeof(Draw.HiLoOpenClose));
                        CreateRendererMapEntry(ThreeDeeCases.Any, ChartType.Stock, (int)ChartSubtype.HighLowClose, typeof(Draw.HiLoClose));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.ThreeLineBreak, -1, typeof(Draw.ThreeLineBreak));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.ThreeLineBreak, -1, typeof(Draw.ThreeLineBreak3D));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Kagi, -1, typeof(Draw.Kagi));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Kagi, -1, typeof(Draw.Kagi3D));
                        CreateRendererMapEntry(ThreeDeeCases.Any, ChartType.PointAndFigure, -1, typeof(Draw.PointAndFigure));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Renko, -1, typeof(Draw.Renko));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Renko, -1, typeof(Draw.Renko3D));
                        CreateRendererMapEntry(ThreeDeeCases.J2D, ChartType.Gantt, -1, typeof(Draw.Gantt));
                        CreateRendererMapEntry(ThreeDeeCases.J3D, ChartType.Gantt, -1, typeof(Draw.Gantt3D));
                    }
                }
            }
        }


        #region Utilities
        /// <summary>
        /// Parses with Convert.ToSingle, so malformed text throws FormatException and numbers too
        /// large for a float throw OverflowException. Values outside the inclusive min..max range
        /// throw ArgumentOutOfRangeException. Callers catch all three and keep their defaults.
        /// </summary>
        private static float ConvertFloatWithRangeChecking(string value, float min, float max)
        {
            float fVal = Convert.ToSingle(value);
            if ((fVal < min) || (fVal > max))
                throw new ArgumentOutOfRangeException("value",
                    string.Format(CultureInfo.InvariantCulture, "valid range is [{0}..{1}]", min, max));
            return fVal;
        }

        /// <summary>
        /// Integer version of the same check. For example, with the range 1 to 8, "9" throws and
        /// "8" is returned.
        /// </summary>
        private static int ConvertIntWithRangeChecking(string value, int min, int max)
        {
            int iVal = Convert.ToInt32(value);
            if ((iVal < min) || (iVal > max))
                throw new ArgumentOutOfRangeException("value",
                    string.Format(CultureInfo.InvariantCulture, "valid range is [{0}..{1}]", min, max));
            return iVal;
        }

        /// <summary>
        /// Accepts percent values from 0 to 100 inclusive, so "150" is rejected.
        /// </summary>
        private static float ConvertPercentValue(string value)
        {
            return ConvertFloatWithRangeChecking(value, 0.0f, 100.0f);
        }

        private const float CSTOCK_LINE_WIDTH_FACTOR = 0.66F; // stock lines are drawn slightly thinner
        /// <summary>
        /// Joins labels from the outermost parent down to the member with " - ", skipping empty
        /// labels. For a member labelled A whose parent is B, the result is "B - A".
        /// </summary>
        protected static string GetFullMemberLabel(IChartMember member)
        {
            var sb = new StringBuilder();
            for (; member != null; member = member.Parent)
            {
                if (!string.IsNullOrEmpty(member.Label))
                {
                    if (sb.Length > 0)
                        sb.Insert(0, " - ");
                    sb.Insert(0, member.Label);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Color.Empty from the parse means no usable color, so defaultColor is returned. A
        /// returned color can still be the default line color, which callers check separately.
        /// </summary>
        private static Color ColorFromString(string input, Color defaultColor)
        {
            Color result = input.ToColor();
            return result != Color.Empty ? result : defaultColor;
        }
        #endregion
    }
}
