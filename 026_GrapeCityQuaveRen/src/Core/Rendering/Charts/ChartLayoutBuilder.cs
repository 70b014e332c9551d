/*
 * Builds the renderable chart model for a report chart. On first access of CoreChart a ChartHost
 * is created and filled with an optional title, a legend, and a plot area holding axes, walls and
 * reference lines. The parts are then laid out, loaded with series data and given their 3D
 * projection and lighting. Subclasses supply the data side through the abstract factory methods:
 * category values, per-series values, point labels, category labels and point styles. The build
 * order matters: the legend exists before the plot area so reference lines can add legend entries,
 * value axes are in _axesMap before LoadData looks them up, and projection comes last because
 * depth depends on the number of layers. ResetCoreChart drops the cached host so the next access
 * rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Tools;
using Alignment = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment;
using ChartType = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType;
using LegendPosition = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendPosition;
using ReportChart = GrapeCity.QuaveRen.PageReportModel.Chart;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using Legend = GrapeCity.QuaveRen.Core.Rendering.Charts.LegendBlock;
	using TitleText = GrapeCity.QuaveRen.Core.Rendering.Charts.TitleBlock;
    /// <summary>Abstract class of the source for building chart.</summary>
    internal abstract class ChartLayoutBuilder
    {
        private readonly IChart _chart;
        private readonly IServiceProvider _services;
        private readonly ChartDataBase _chartData;
        /// <summary>
        /// Lazily built host returned by CoreChart; null until first access and again after
        /// ResetCoreChart.
        /// </summary>
        private ChartHost _coreChart;
        /// <summary>
        /// Not checked for null by the constructor; it is only handed on to the backdrop mapper in
        /// CreateBackdrop.
        /// </summary>
        private readonly IDrawingCanvas _drawingCanvas;
        /// <summary>
        /// Maps each non-null value axis definition to the axis object built for it, so LoadData
        /// can put a series on the layer of its own value axis. Refilled on every plot area build.
        /// </summary>
        private Dictionary<IAxis, ChartAxis2> _axesMap = new Dictionary<IAxis, ChartAxis2>();

        protected abstract SeriesValues CreateAxisXDataProvider();
        /// <summary>
        /// valueIndex picks one value of each data point (for example Y, or close/high prices), so
        /// one series can yield several providers.
        /// </summary>
        protected abstract SeriesValues CreateSeriesDataProvider(int seriesIndex, int valueIndex);
        protected abstract DataPointLabelProviderBase CreateDataPointLabelProvider(int plainSeriesIndex, int dataValueIndexY);
        protected abstract AxisLabelProvider CreateCategoryLabelProvider(string labelFormat);
        protected abstract SeriesPointStyleProvider CreateSeriesPointStyleProvider(ChartType chartType, ChartSubtype plotSubType, int plainSeriesIndex);

        protected ChartLayoutBuilder(IChart chart, IServiceProvider services, ChartDataBase chartData, IDrawingCanvas canvas)
        {
            // The canvas is the only argument not validated here; the other three are needed by
            // every build step.
            if (chart == null)
                throw new ArgumentNullException("chart");
            if (services == null)
                throw new ArgumentNullException("services");
            if (chartData == null)
                throw new ArgumentNullException("chartData");

            _chart = chart;
            _services = services;
            _chartData = chartData;
            _drawingCanvas = canvas;
        }

        /// <summary>Returns IChart interface</summary>
        internal IChart Chart
        {
            get { return _chart; }
        }

        /// <summary>Returns chart.ChartType property of series.</summary>
        private ChartType ChartType
        {
            get { return Chart.Type; }
        }

        /// <summary>Returns a ReportChart instance</summary>
        private ReportChart ReportChart
        {
            // Resolved through the chart's service lookup, so it can be null; LoadData and IsEmpty
            // test for that before reading the series definitions.
            get { return Chart.GetService(typeof(ReportChart)) as ReportChart; }
        }

        /// <summary>Returns IServiceProvier</summary>
        internal IServiceProvider Services
        {
            get { return _services; }
        }

        /// <summary>Returns the chart data source</summary>
        internal ChartDataBase ChartDataSource
        {
            get { return _chartData; }
        }

        /// <summary>
        /// Returns the chart host instance.
        /// In first call, creates it and fills it with the chart items.
        /// </summary>
        public ChartHost CoreChart
        {
            get
            {
                // Building is deferred to the first read, and the result is cached until
                // ResetCoreChart clears it.
                if (_coreChart == null)
                {
                    _coreChart = new ChartHost(Chart, Services);
                    // Assigned to the field before filling, so the host is cached even if item
                    // creation throws part way.
                    CreateChartItems(_coreChart);
                }
                return _coreChart;
            }
        }

        /// <summary>Returns IPalette instance</summary>
        public IPalette Palette => Chart.Palette;

        /// <summary>Resets instance of chart model</summary>
        public void ResetCoreChart()
        {
            // The next read of CoreChart rebuilds the whole model, including the axis map.
            _coreChart = null;
        }

        /// <summary>
        /// Creates items that comprise a chart and fills the chart with them.
        /// </summary>
        /// <param name="chart">The target chart instance.</param>
        private void CreateChartItems(ChartHost chart)
        {
            // chart area
            ChartBlock chartArea = chart;
            // Order matters: the legend is created before the plot area because CreatePlotArea
            // adds reference line entries to it.
            TitleText thhead = CreateTitle();
            Legend legend = CreateLegend();
            Plot3D plotArea = CreatePlotArea(chart, legend);
            // Without a title the plot area and legend are laid out straight into the host; with
            // one, the host gets a vertical layout and the rest goes into a nested body block
            // below the title.
            if (thhead != null)
            {
                // put the title above the rest of the chart
                var body = new ChartBlock();
                ItemLayout layout = ItemLayout.CreateLayout(chartArea, ItemLayout.Orientation.Vertical);
                layout.AddComponent(thhead, ItemLayout.Alignment.Near);
                // When a no-rows message is set, body is not added to the layout, so only the
                // title is laid out; the components still go into body below.
                if (string.IsNullOrEmpty(ChartDataSource.NoRowsMessage))
                    layout.AddComponent(body, ItemLayout.Alignment.Near);
                chartArea = body;
            }

            // final layouting of components
            LayoutComponents(chartArea, plotArea, legend);

            // load series data
            LoadData(plotArea, legend);

            // set projection and lighting
            SetProjection(plotArea);
        }

        /// <summary>
        /// Create chart model(header) region
        /// </summary>
        /// <returns>Chart model(header) region</returns>
        private TitleText CreateTitle()
        {
            // Stays null when the caption is empty, which also means no title row in
            // CreateChartItems.
            TitleText thhead = null;
            var captionText = Chart.Title.Caption;
            if (!string.IsNullOrEmpty(captionText))
            {
                thhead = new TitleText
                {
                    Text = captionText
                };
                thhead.IsVertical = false;
                thhead.Visible = true;
                // With a no-rows message the title takes its alignment from the chart style
                // instead of being centered.
                if (!String.IsNullOrEmpty(ChartDataSource.NoRowsMessage))
                {
                    // when special message displayed - put it in the center
                    thhead.Alignment = AlignmentFromStyle(Chart.Style);
                }
                else
                {
                    thhead.Alignment = Alignment.Center;
                }
                // Without a title style, the title keeps default backdrop, border and font.
                if (Chart.Title.Style == null)
                    return thhead;

                FillChartItemStyle(thhead, Chart.Title.Style);
                thhead.Font = CreateGraphicsTextStyle(Chart.Title.Style);
            }
            return thhead;
        }

        /// <summary>
        /// Create chart model(legend) region
        /// </summary>
        /// <returns>Chart model(legend) region</returns>
        private Legend CreateLegend()
        {
            // No legend definition means no legend object at all; later steps test for null before
            // adding to it.
            var legendDef = Chart.Legend;
            if (legendDef == null)
                return null;

            var legend = new Legend();
            // set legend styles
            legend.Visible = legendDef.Visible;

            FillChartItemStyle(legend, legendDef.Style);
            legend.Font = CreateGraphicsTextStyle(legendDef.Style);

            // Per-chart-type defaults, used both here and in LayoutComponents when smart settings
            // apply.
            var data = LegendDefaultsInfo.Items[(PageReportModel.ChartType)ChartType];

            var layoutStyle = legendDef.Layout;

            // Smart settings replace the configured layout only while the legend is visible.
            if (legendDef.UseSmartSettings && legendDef.Visible)
            {
                layoutStyle = (LegendLayout)data.Layout;
            }

            switch (layoutStyle)
            {
                case LegendLayout.Column:
                    // Column and Row cap the legend at one item per column or row; any other
                    // layout, including unknown values, falls back to a table.
                    legend.InnerLayout = Legend.ItemsLayout.Column;
                    legend.MaxItemsPerColRow = 1;
                    break;
                case LegendLayout.Row:
                    legend.InnerLayout = Legend.ItemsLayout.Row;
                    legend.MaxItemsPerColRow = 1;
                    break;
                default:
                    legend.InnerLayout = Legend.ItemsLayout.Table;
                    break;
            }

            return legend;
        }

        /// <summary>
        /// Create chart model(plot-area) region and all axes
        /// </summary>
        /// <param name="core">Instance of model</param>
        /// <param name="legend">legend instance</param>
        /// <returns>Chart model(plot-area) region</returns>
        private Plot3D CreatePlotArea(ChartHost core, Legend legend)
        {
            var plotArea = new Plot3D(core);
            var areaStyle = Chart.PlotArea.Style;
            FillChartItemStyle(plotArea, areaStyle);

            // find directions
            AxisDirection directionAxisX = AxisDirection.X;
            AxisDirection directionAxisY = AxisDirection.Y;
            // Bar, Gantt and DotPlot swap the directions, so categories run along the vertical and
            // values along the horizontal.
            switch (ChartType)
            {
                case Extensibility.Rendering.Components.Chart.ChartType.Bar:
                case Extensibility.Rendering.Components.Chart.ChartType.Gantt:
                case Extensibility.Rendering.Components.Chart.ChartType.DotPlot:
                    directionAxisX = AxisDirection.Y;
                    directionAxisY = AxisDirection.X;
                    break;
            }

            // axisX creation
            IAxis categoryAxis = Chart.CategoryAxis;
            ChartAxis2 axisX;
            // Scatter and bubble charts have numeric X data, so the category axis becomes a value
            // scale, logarithmic only when a category axis definition asks for it.
            if (IsScatterOrBubbleChart)
            {
                axisX = new ValueAxisScale(plotArea, directionAxisX)
                {
                    IsLogarithmic = categoryAxis != null && categoryAxis.LogScale
                };
                SetAxisMinMax(axisX, categoryAxis, false);
            }
            else if (ChartType == Extensibility.Rendering.Components.Chart.ChartType.Renko)
            {
                // Renko uses the X data provider directly; date-time X data forces auto-scaling of
                // both ends via SetAxisMinMax.
                var renkoData = CreateAxisXDataProvider();
                axisX = new ValueAxis2(plotArea, directionAxisX, renkoData);
                SetAxisMinMax(axisX, categoryAxis, renkoData.IsDateTime);
            }
            else if (categoryAxis != null && categoryAxis.Scalar)
            {
                // A scalar category axis plots the X values themselves. Log scale is applied only
                // to non-date-time data.
                var scalarAxisX = CreateAxisXDataProvider();
                axisX = new DataAxis(plotArea, directionAxisX, scalarAxisX);
                if (!scalarAxisX.IsDateTime)
                {
                    ((DataAxis)axisX).IsLogarithmic = categoryAxis.LogScale;
                }
                SetAxisMinMax(axisX, categoryAxis, false);
            }
            else
            {
                // categories can have format, take it from custom axis
                string axisXFormat = string.Empty;
                if (categoryAxis != null)
                    axisXFormat = categoryAxis.Style.Format;

                // Plain category axis: each category is one unit, so with N categories the data
                // range is 0 to N-1.
                axisX = new CategoryAxis2(plotArea, directionAxisX);
                axisX.LabelProvider = CreateCategoryLabelProvider(axisXFormat);

                // Without a definition or interval, labels go on every category (step 1) and minor
                // ticks every 0.2 of a category.
                axisX.MajorTick.Step = categoryAxis == null || categoryAxis.MajorInterval == null ? 1 : categoryAxis.MajorInterval.Value;
                const float DefaultMinorInterval = 0.2f;
                axisX.MinorTick.Step = categoryAxis == null || categoryAxis.MinorInterval == null ? DefaultMinorInterval : categoryAxis.MinorInterval.Value;

                bool margin = categoryAxis != null && categoryAxis.Margin;
                // Math.Max keeps the range at 0..0 when there are no categories, so max never
                // drops below min. Example: 5 categories give 0..4 before ConfigureAxisScale
                // widens it.
                ConfigureAxisScale(axisX, 0, Math.Max(0, ChartDataSource.PlainCategoryMembersCount - 1), margin);
                axisX.HasMargins = margin;
            }

            // Called after the kind-specific setup; CreateAxis returns at once for a null
            // definition, leaving the axis as configured so far.
            CreateAxis(axisX, categoryAxis);
            plotArea.AxisX = axisX;

            // The map is an instance field and would still hold axes from a previous build after
            // ResetCoreChart; Add would throw on a repeated definition.
            _axesMap.Clear();

            foreach (var valueAxisDefinition in Chart.ChartValueAxes.Where(x => x != null))
            {
                // Each value axis is created and registered in the map before any reference line,
                // since the line is tied to that axis.
                var axisY = CreateAxisY(plotArea, directionAxisY, valueAxisDefinition);
                _axesMap.Add(valueAxisDefinition, axisY);
                plotArea.AxesY.Add(axisY);

                // create and align referenceLine for axis.
                if (IsClusteredChart || Chart.Type == Extensibility.Rendering.Components.Chart.ChartType.Line)
                {
                    var rl = CreateReferenceLine(legend, valueAxisDefinition.ReferenceLine, axisY);
                    plotArea.ReferenceLines.Add(rl);
                }
            }

            // 2d-associate axes to compute holes
            var valueAxisDef = Chart.ChartValueAxes.FirstOrDefault();
            var cc = plotArea.AxesY.First();
            // The value axis CrossAt positions the X axis and marks the hole on the Y axis; the
            // category axis CrossAt does the reverse. Missing values become NaN.
            var x = valueAxisDef != null && valueAxisDef.CrossAt != null ? valueAxisDef.CrossAt.Value : double.NaN;
            var y = categoryAxis != null && categoryAxis.CrossAt != null ? categoryAxis.CrossAt.Value : double.NaN;

            axisX.Position = x;
            cc.Position = y;
            cc.HoleValue = x;
            axisX.HoleValue = y;

            // wall properties
            if (IsThisOneFigureChart)
            {
                // hide all axis lines
                plotArea.HideWallsAndAxes = true;
                // NoFeetWorld is set only for pie and doughnut charts.
                plotArea.NoFeetWorld = IsPieChart;
                FillChartItemStyle(plotArea, Chart.PlotArea.Style);

                // wall XY
                var axis = plotArea.AxesY.FirstOrDefault();
                if (axis != null)
                    plotArea.WallXY = new Wall2(plotArea.AxisX, axis);
            }
            else if (plotArea.AxesY.Any())
            {
                // wall XY
                var axis = plotArea.AxesY.First();
                var style = Chart.PlotArea.Style;
                // Flat and 3D charts take the XY wall's backdrop and border from the plot area
                // style.
                var wallXY = new Wall2(plotArea.AxisX, axis)
                {
                    Backdrop = CreateBackdrop(style),
                    Border = ChartStyleMapper.CreateBorderItem(style)
                };
                plotArea.WallXY = wallXY;

                // 3D charts also get floor (ZX) and side (YZ) walls with the same style.
                if (Is3DChart)
                {
                    // wall ZX
                    var wallZX = new Wall2(plotArea.AxisZ, plotArea.AxisX);
                    // wall YZ
                    var wallYZ = new Wall2(axis, plotArea.AxisZ);

                    wallZX.Backdrop = CreateBackdrop(style);
                    wallZX.Border = ChartStyleMapper.CreateBorderItem(style);
                    wallYZ.Backdrop = CreateBackdrop(style);
                    wallYZ.Border = ChartStyleMapper.CreateBorderItem(style);

                    // wall thickness
                    if (Chart.ThreeDProperties.WallThickness.HasValue)
                    {
                        // WallThickness is a percentage of the maximum thickness; 50 gives half of
                        // CMAX_WALL_THICKNESS in twips, shared by all three walls.
                        float value = ChartConstants.CMAX_WALL_THICKNESS.ToTwips() * Chart.ThreeDProperties.WallThickness.Value / 100.0f;
                        wallXY.Width = wallZX.Width = wallYZ.Width = value;
                    }

                    plotArea.WallZX = wallZX;
                    plotArea.WallYZ = wallYZ;
                }
            }

            return plotArea;
        }
        /// <summary>
        /// Setup property of ReferenceLine
        /// </summary>
        /// <param name="legend"></param>
        /// <param name="referenceLineDefinition">model of the system mesh line</param>
        /// <param name="axis"></param>
        /// <returns></returns>
        private ReferenceLineItem CreateReferenceLine(Legend legend, IReferenceLine referenceLineDefinition, ChartAxis2 axis)
        {
            var rl = new ReferenceLineItem(axis);
            // A hidden definition still yields a line object, marked invisible, so the plot area
            // gets one per value axis either way.
            if (referenceLineDefinition.Visible)
            {
                var style = referenceLineDefinition.Style;
                rl.Line = ChartStyleMapper.CreateGraphicsLine(style);
                rl.Value = referenceLineDefinition.Value;

                // A NaN value hides the line at run time; at design time it stays visible so it
                // can be seen while editing.
                if (double.IsNaN(rl.Value) && !_chartData.IsDesignTimeEnvironment)
                    rl.Visible = false;

                // The legend entry is added only when the chart has a legend and the line is
                // still visible after the NaN check.
                if (legend != null && rl.Visible && !string.IsNullOrEmpty(referenceLineDefinition.LegendLabel))
                {
                    var legendItem = new LegendItem3();
                    legendItem.Text = referenceLineDefinition.LegendLabel;
                    legendItem.Style = StdLegendMarkers.Line;
                    legendItem.Line = rl.Line;

                    // custom legend items
                    if (legend.CustomLegendItems == null)
                        legend.CustomLegendItems = new LegendItemCollection();

                    legend.CustomLegendItems.Add(legendItem);
                }
            }
            else
                rl.Visible = false;

            return rl;
        }
        /// <summary>Setup property of axes</summary>
        /// <param name="plotArea"></param>
        /// <param name="directionAxisY"></param>
        /// <param name="axisDef"></param>
        /// <returns>Instance of value axis</returns>
        private ChartAxis2 CreateAxisY(Plot3D plotArea, AxisDirection directionAxisY, IAxis axisDef)
        {
            // Axes located Right are drawn on the opposite side; other locations go on the default
            // side.
            var opposite = axisDef.Location == Extensibility.Rendering.Components.Chart.AxisLocation.Right;
            // Offsets stack per side: the new axis is pushed out past the last axis already on the
            // same side.
            var prevAxis = plotArea.AxesY.LastOrDefault(x => x.Opposite == opposite);

            var axis = new ValueAxisScale(plotArea, directionAxisY)
            {
                IsLogarithmic = axisDef.LogScale,
                Offset = (prevAxis != null ? prevAxis.Offset : 0f) + axisDef.Offset.ToTwips(),
                Opposite = opposite
            };
            CreateAxis(axis, axisDef);

            // decide labels on the left/right axis
            SetAxisMinMax(axis, axisDef, false);

            return axis;
        }

        /// <summary>
        /// Places the plot area and the legend inside the chart area.
        /// </summary>
        /// <param name="chartArea"></param>
        /// <param name="plotArea"></param>
        /// <param name="legend"></param>
        private void LayoutComponents(ChartBlock chartArea, Plot3D plotArea, Legend legend)
        {
            ILegend legendDef = Chart.Legend;
            ChartBlock legendBlock = null;
            ItemLayout.Orientation orientation = ItemLayout.Orientation.Vertical;
            var options = new FloatingLabelOptions(ItemLayout.Alignment.Near);
            bool legendFirst = false;

            if (legendDef != null)
            {
                // The legend floats inside the plot area only when smart settings are off or the
                // legend is hidden; otherwise smart settings place it beside the plot.
                if (legendDef.InsidePlotArea && (!legendDef.UseSmartSettings || !legendDef.Visible))
                {
                    // legend floats over the plot area
                    legendBlock = legend;
                    options.IsFloating = true;
                    // The floating legend keeps a fixed margin from the plot area edges and is
                    // anchored by the configured position.
                    options.MarginX = options.MarginY = (int)ChartConstants.CDEF_LEGENDMARGIN.ToTwips();
                    options.FloatingAlignment = ChartStyleMapper.MapFloatingLegendPosition(legendDef.Position);
                }
                else
                {
                    LegendPosition position = legendDef.Position;
                    // Here legend is non-null, since CreateLegend builds one whenever a definition
                    // exists.
                    bool legendVisible = legend.Visible;
                    if (legendDef.UseSmartSettings && legendDef.Visible)
                    {
                        var defaults = LegendDefaultsInfo.Items[(PageReportModel.ChartType)ChartType];
                        // Smart settings show the legend only when it has more than one entry:
                        // data point series for types whose defaults use them, categories for the
                        // others.
                        legendVisible = ChartDataSource.DataPointSeriesCount > 1 && defaults.UseDataPointSeries
                            || ChartDataSource.DataPointCategoryCount > 1 && !defaults.UseDataPointSeries;
                        position = (LegendPosition)defaults.Position;
                    }

                    bool isTop = position == LegendPosition.TopCenter || position == LegendPosition.TopLeft || position == LegendPosition.TopRight;
                    bool isBottom = position == LegendPosition.BottomCenter || position == LegendPosition.BottomLeft || position == LegendPosition.BottomRight;
                    bool isLeft = position == LegendPosition.LeftBottom || position == LegendPosition.LeftCenter || position == LegendPosition.LeftTop;

                    // A top or bottom legend stacks with the plot vertically; left or right puts
                    // them side by side.
                    orientation = isTop || isBottom ? ItemLayout.Orientation.Vertical : ItemLayout.Orientation.Horizontal;
                    // Top and left legends come before the plot area in the layout order.
                    legendFirst = isTop || isLeft;
                    legend.IsHorizontal = isTop || isBottom;

                    // Spacers center the legend along its edge; a corner position drops the spacer
                    // on the side it hugs. TopLeft has no leading spacer, TopCenter gets both.
                    bool spaceBefore = !(position == LegendPosition.TopLeft || position == LegendPosition.LeftTop
                        || position == LegendPosition.RightTop || position == LegendPosition.BottomLeft);
                    bool spaceAfter = !(position == LegendPosition.TopRight || position == LegendPosition.LeftBottom
                        || position == LegendPosition.RightBottom || position == LegendPosition.BottomRight);

                    legendBlock = new ChartBlock();
                    // The wrapper block runs across the stacking direction so the spacers share
                    // the free space around the legend.
                    ItemLayout.CreateLayout(legendBlock, isTop || isBottom ? ItemLayout.Orientation.Horizontal : ItemLayout.Orientation.Vertical);
                    if (spaceBefore)
                        legendBlock.Layout.AddComponent(new ElasticSpacer(50f));
                    legendBlock.Layout.AddComponent(legend);
                    if (spaceAfter)
                        legendBlock.Layout.AddComponent(new ElasticSpacer(50f));
                    // Visibility is set on the wrapper, so a hidden legend hides its spacers too.
                    legendBlock.Visible = legendVisible;
                    // A side legend may take at most a third of the available width.
                    options.MaxWidthRatio = 1f / 3f;
                }
            }

            ItemLayout layout = ItemLayout.CreateLayout(chartArea, orientation);
            // Without a legend definition the plot area alone fills the chart area.
            if (legendBlock == null)
                layout.AddComponent(plotArea);
            else if (legendFirst)
                layout.AddComponent(legendBlock, options).AddComponent(plotArea);
            else
                layout.AddComponent(plotArea).AddComponent(legendBlock, options);

            // The plot area is already a component of the chart area layout, so this call adds
            // nothing and only sets its alignment to Near, whatever the legend layout was.
            chartArea.Layout.AddComponent(plotArea, ItemLayout.Alignment.Near);
        }

        /// <summary>
        /// Sets projection, rotation and lighting of the plot area.
        /// </summary>
        /// <param name="plotArea"></param>
        private void SetProjection(Plot3D plotArea)
        {
            // Pi divided by 180; for example a rotation of 30 degrees becomes about 0.5236
            // radians.
            const float DegreesToRadians = 0.017453292f;

            IThreeDProperties threeD = Chart.ThreeDProperties;
            // Non-3D charts use the identity projection and skip depth and lighting.
            if (!threeD.Enabled)
            {
                plotArea.Projection = ProjectionType.Identical;
                return;
            }

            float rotation = threeD.Rotation ?? 0;
            float inclination = threeD.Inclination ?? 0;
            int perspective = threeD.Perspective ?? 0;

            // Single-figure charts are shown with no inclination or perspective, only rotation.
            if (IsThisOneFigureChart)
                inclination = perspective = 0;

            // Pie rotation is negated, so a pie turns the opposite way to the other chart types
            // for the same setting.
            if (IsPieChart)
                rotation = -rotation;

            // Single-figure charts always use perspective projection, whatever ProjectionMode
            // says.
            if (threeD.ProjectionMode == ThreeDPropertiesProjectionMode.Perspective || IsThisOneFigureChart)
            {
                plotArea.Projection = ProjectionType.Perspective;
                plotArea.OrthoDX = plotArea.OrthoDY = 0f;
                plotArea.RotationAngleX = rotation * DegreesToRadians;
                plotArea.RotationAngleY = inclination * DegreesToRadians;
                // Perspective is a percentage doubled: 20 gives a ratio of 0.4, 50 gives 1.
                plotArea.PerspectiveRatio = 2f * perspective / 100f;
            }
            else
            {
                plotArea.Projection = ProjectionType.Orthogonal;
                plotArea.RotationAngleX = plotArea.RotationAngleY = 0f;
                // Orthogonal mode turns angles into shear offsets: inclination 45 gives OrthoDX 1
                // and rotation 90 gives OrthoDY 1.
                plotArea.OrthoDX = inclination / 45f;
                plotArea.OrthoDY = rotation / 90f;
            }

            if (IsThisOneFigureChart)
                plotArea.ZDepthRatio = 1f;
            else
                plotArea.ZDepthRatio = 0.25f * plotArea.Layers.Count;

            plotArea.InfiniteLightSource = true;
            // With shading off, directional light is turned off; a light source is still set.
            if (threeD.Shading == ThreeDPropertiesShading.None)
            {
                plotArea.DirectionalLightRatio = 0f;
                plotArea.LightSource = Vector3d.OrtX;
                return;
            }

            plotArea.DirectionalLightRatio = 0.5f;
            // Shaded charts mix half directional light from a fixed direction, with the Y
            // component flipped for pie charts.
            plotArea.LightSource = new Vector3d(-20f, IsPieChart ? -10 : 10, 40f);
        }

        /// <summary>
        /// Sets fixed range of the category axis and widens it for margins or bar width.
        /// </summary>
        /// <param name="axisX"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="margin"></param>
        protected void ConfigureAxisScale(ChartAxis2 axisX, int min, int max, bool margin)
        {
            // The range is fixed by the caller, so auto-scaling is turned off entirely.
            axisX.AutoScale = AutoScaleType.None;
            axisX.ActualMin = min;
            axisX.ActualMax = max;

            if (margin)
            {
                // With margins each end grows by just under one category. Range 0..4 becomes
                // -0.99..4.99.
                axisX.ActualMin -= 0.99f;
                axisX.ActualMax += 0.99f;
            }
            else
            {
                var type = ChartType;
                // Without margins, bar-like types pad by half a point width so edge bars are not
                // cut: with the default 0.55 width, 0..4 becomes -0.275..4.275.
                if (IsClusteredChart
                    || type == Extensibility.Rendering.Components.Chart.ChartType.Gantt
                    || type == Extensibility.Rendering.Components.Chart.ChartType.ThreeLineBreak)
                {
                    float width = PointWidth;
                    axisX.ActualMin -= width / 2f;
                    axisX.ActualMax += width / 2f;
                }
                else if (type == Extensibility.Rendering.Components.Chart.ChartType.PointAndFigure)
                {
                    // Point-and-figure pads by a full point width on each side.
                    float width = PointWidth;
                    axisX.ActualMin -= width;
                    axisX.ActualMax += width;
                }
            }

            // TickOffset mirrors the padded minimum so ticks line up with whole category
            // positions; in the 0..4 margin example it is 0.99.
            axisX.TickOffset = -axisX.ActualMin;
        }

        /// <summary>
        /// Applies line, title, labels, ticks and grid lines of the axis definition.
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="axisDefinition"></param>
        private void CreateAxis(ChartAxis2 axis, IAxis axisDefinition)
        {
            // A missing definition leaves the axis unstyled and invisible as far as this method is
            // concerned.
            if (axisDefinition == null)
                return;

            IStyle style = axisDefinition.Style;
            axis.Line = ChartStyleMapper.CreateGraphicsLine(style);
            axis.Visible = true;

            if (axisDefinition.Title != null)
            {
                // Replaces the two-character sequence backslash-n in the caption with a real line
                // break.
                axis.Title = axisDefinition.Title.Caption.Replace("\\n", "\n");
                axis.TitleFont = CreateGraphicsTextStyle(axisDefinition.Title.Style);
                axis.TitleFont.Alignment = ChartStyleMapper.MapTitlePosition(axisDefinition.Title.Position);
                axis.FontAngle = axisDefinition.Title.TextOrientation;
                axis.VerticalTitle = axisDefinition.Title.Vertical;
            }

            axis.LabelFont = CreateGraphicsTextStyle(style);

            // major ticks and grid lines
            IStyle gridStyle = axisDefinition.MajorGridStyle;
            axis.MajorTick.Line = ChartStyleMapper.CreateGraphicsLine(gridStyle);
            axis.MajorTick.ShowGridlines = axisDefinition.ShowMajorGridLines;
            axis.MajorTick.TickLength = ChartConstants.CMAJOR_TICK_LENGTH.ToTwips();
            axis.MajorTick.TickStyle = ChartStyleMapper.MapTickmark(axisDefinition.MajorTickMarks);

            // minor ticks and grid lines
            gridStyle = axisDefinition.MinorGridStyle;
            axis.MinorTick.Line = ChartStyleMapper.CreateGraphicsLine(gridStyle);
            axis.MinorTick.ShowGridlines = axisDefinition.ShowMinorGridLines;
            axis.MinorTick.TickLength = ChartConstants.CMINOR_TICK_LENGTH.ToTwips();
            axis.MinorTick.TickStyle = ChartStyleMapper.MapTickmark(axisDefinition.MinorTickMarks);

            axis.Interlaced = axisDefinition.Interlaced;
            axis.Reversed = axisDefinition.Reverse;
            // A hidden axis definition still gets line, ticks and grid lines; only the label gap
            // drops to 0.
            axis.LabelsGap = axisDefinition.Visible ? 1 : 0;

            // The end cap name is compared case-sensitively; only an exact match gives an arrow.
            if (string.Compare(axisDefinition.EndCap, ChartConstants.AXIS_ENDCAP_ARROW, false, CultureInfo.InvariantCulture) == 0)
                axis.ArrowType = ArrowType.Triangle;
            else
                axis.ArrowType = ArrowType.None;

            axis.LabelFormat = style.Format;
            axis.LabelsFontAngle = axisDefinition.LabelsTextOrientation;
        }

        /// <summary>
        /// Setup property of Axis.
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="axisDefinition"></param>
        /// <param name="forceAutoScale">enforce min and max</param>
        private static void SetAxisMinMax(ChartAxis2 axis, IAxis axisDefinition, bool forceAutoScale)
        {
            // Without a definition the axis auto-scales its range and ticks.
            if (axisDefinition == null)
            {
                axis.AutoScale = AutoScaleType.Full;
                return;
            }

            var min = axisDefinition.Min;
            var max = axisDefinition.Max;

            // calculate intervals manually, so autoscale only needs to take into accont Min, Max
            var major = axisDefinition.MajorInterval;
            var minor = axisDefinition.MinorInterval;

            // handle logarithmic axis with min=0
            var logAxis = axis as ValueAxisScale;
            // An unset Min, or Min 0 on a logarithmic axis where 0 cannot be shown, is auto-scaled
            // from the data. An unset Max is auto-scaled too.
            bool minIsZero = !min.HasValue || logAxis != null && logAxis.IsLogarithmic && min.Value == 0;
            bool maxIsZero = !max.HasValue;

            // set min/max
            axis.ActualMin = minIsZero ? 0 : min.Value;
            // An unset end holds 0 as a placeholder; the matching AutoScale flag below tells the
            // axis to compute it.
            axis.ActualMax = maxIsZero ? 0 : max.Value;

            // An inverted or empty range such as Min 10 and Max 5 is dropped: both ends are
            // auto-scaled.
            if (!minIsZero && !maxIsZero && axis.ActualMin >= axis.ActualMax)
                forceAutoScale = true;

            // set autoscale
            axis.AutoScale = AutoScaleType.None |
                (String.IsNullOrEmpty(axisDefinition.Style.Format) ? AutoScaleType.SmartLabelFormat : AutoScaleType.None) |
                (forceAutoScale || minIsZero ? AutoScaleType.Min : AutoScaleType.None) |
                (forceAutoScale || maxIsZero ? AutoScaleType.Max : AutoScaleType.None);

            // major tick: set to 0 for auto
            if (major != null)
                axis.MajorTick.Step = major.Value;
            else
            {
                axis.MajorTick.Step = 0;
                axis.AutoScale |= AutoScaleType.MajorTick;
            }

            // minor tick: set to 0 for auto
            if (minor != null)
                axis.MinorTick.Step = minor.Value;
            else
            {
                axis.MinorTick.Step = 0;
                axis.AutoScale |= AutoScaleType.MinorTick;
            }
        }
        /// <summary>
        /// Setup backdrop and border of a chart region.
        /// </summary>
        /// <param name="chartItem"></param>
        /// <param name="style"></param>
        private void FillChartItemStyle(ChartBlock chartItem, IStyle style)
        {
            // A null style leaves the item's backdrop and border as they were.
            if (style != null)
            {
                chartItem.Backdrop = CreateBackdrop(style);
                chartItem.Border = ChartStyleMapper.CreateBorderItem(style);
            }
        }

        /// <summary>
        /// Setup property of layer of chart.
        /// </summary>
        /// <param name="series"></param>
        /// <param name="layerCounter"></param>
        /// <returns></returns>
        private uint GetLayerKey(IChartSeries series, int layerCounter)
        {
            // Packs the layer identity into one key: type in bits 0-7, subtype in bits 8-15, value
            // axis index in bits 16-23 and the counter from bit 24. Type 2, subtype 1, axis 1,
            // counter 0 gives 2 + 256 + 65536 = 65794.
            if (series != null)
                return (uint)series.Type
                    | (uint)series.Subtype << 8
                    | (uint)Array.IndexOf(Chart.ChartValueAxes, series.ValueAxis) << 16
                    | (uint)(layerCounter << 24);
            // Without a series only the counter is encoded, so the first such layer gets key 0.
            return (uint)(layerCounter << 24);
        }

        /// <summary>
        /// Load data of chart.
        /// </summary>
        /// <param name="plotArea"></param>
        /// <param name="legend"></param>
        private void LoadData(Plot3D plotArea, Legend legend)
        {
            // With no categories no layers are created, so the plot area keeps only its axes and
            // walls.
            if (ChartDataSource.PlainCategoryMembersCount == 0)
                return;

            bool forceCreate = false;
            var reuseCache = new Dictionary<uint, ChartLayer2>();
            var seriesPerChartTypeCache = new Dictionary<ChartType, int>();
            var clusteredRenderers = new List<BarChartBase>();
            var axesWithClusters = new List<ChartAxis2>();

            // Series are walked in flattened order. The loop stops early once forceCreate is set
            // by a line break, Kagi or point-and-figure series.
            for (int plainSeriesIndex = 0; plainSeriesIndex < ChartDataSource.PlainSeriesMembersCount && !forceCreate; plainSeriesIndex++)
            {
                var memberIndex = ChartDataSource.GetSeriesPointMemberIndex(plainSeriesIndex);
                PageReportModel.ChartSeries seriesDefinition = null;
                var reportChart = ReportChart;
                var definitionSeriesCount = Chart.DefinitionSeriesCount;

                // An out-of-range member index is logged. At design time processing goes on with
                // no series definition; at run time the series is skipped.
                if (memberIndex >= definitionSeriesCount)
                {
                    if (ChartDataSource.IsDesignTimeEnvironment)
                        Trace.TraceInformation("{0} is not valid index for ChartData collection(Count={1})", memberIndex, definitionSeriesCount);
                    else
                    {
                        Trace.TraceError("{0} is not valid index for ChartData collection(Count={1})", memberIndex, definitionSeriesCount);
                        continue;
                    }
                }
                else if (reportChart != null)
                    seriesDefinition = reportChart.ChartData[memberIndex];

                var serie = ChartDataSource.GetSeries(memberIndex);
                // A series with no value axis cannot be placed on a layer and is skipped.
                if (serie != null && serie.ValueAxis == null)
                    continue;

                var chartType = serie != null ? serie.Type : Chart.Type;
                // try to reuse serie type and subtype cache
                var layerKey = serie != null ? GetLayerKey(serie, 0) : 0;
                var chartCurrentType = serie != null ? serie.Type : Chart.Type;
                var chartCurrentSubtype = serie != null ? serie.Subtype : Chart.Subtype;
                ChartLayer2 layer = null;

                // Series share a layer except for clustered types in 3D with clustering on, where
                // each series gets its own layer and so its own depth slot.
                if (!IsClusteredChartType(chartCurrentType) || !Is3DChart || !Chart.ThreeDProperties.Clustered)
                {
                    if (reuseCache.ContainsKey(layerKey))
                        layer = reuseCache[layerKey];
                }

                bool isNewLayer = layer == null;
                if (isNewLayer)
                {
                    int number = 0;
                    // Counts new layers per chart type: the first layer of a type gets counter 0,
                    // the next 1, and so on. This keeps their keys distinct.
                    if (!seriesPerChartTypeCache.ContainsKey(chartType))
                        seriesPerChartTypeCache.Add(chartType, 1);
                    else
                    {
                        number = seriesPerChartTypeCache[chartType];
                        seriesPerChartTypeCache[chartType] = number + 1;
                    }

                    layerKey = GetLayerKey(serie, number);
                    // Without a series the first mapped value axis is used.
                    var axisY = serie != null ? _axesMap[serie.ValueAxis] : _axesMap.First().Value;

                    layer = new ChartLayer2(plotArea.AxisX, axisY, float.NaN);
                    layer.Renderer = SeriesPointStyleProvider.CreateDataRenderer(chartCurrentType, chartCurrentSubtype, Chart);

                    // In 2D, clustered bars on the same value axis share a cluster. InitSeriesNo
                    // starts as that axis's position among the clustered axes and is adjusted
                    // after the loop.
                    if (IsClusteredChartType(chartCurrentType) && !Is3DChart)
                    {
                        if (!axesWithClusters.Contains(axisY))
                            axesWithClusters.Add(axisY);

                        var cr = layer.Renderer as BarChartBase;
                        if (cr != null)
                        {
                            cr.InitSeriesNo = axesWithClusters.IndexOf(axisY);

                            clusteredRenderers.Add(cr);
                        }
                    }
                }

                // create series
                var series = new SeriesView2(plainSeriesIndex);
                // The renderer tells how many values each point needs (Count) and which of them
                // carries the plotted value (Value).
                var seriesSubIndexForY1 = layer.Renderer.SeriesIndex(SeriesIndexes.Count);
                var seriesSubIndexForDataPoints = layer.Renderer.SeriesIndex(SeriesIndexes.Value);

                bool isFirstValueEmpty;
                // If any checked data point has fewer values than the renderer needs, the whole
                // series is skipped.
                if (IsEmpty(seriesDefinition, seriesSubIndexForY1, out isFirstValueEmpty))
                {
                    Trace.TraceError("At least {0} values are required for this chart type", seriesSubIndexForY1);
                    continue;
                }

                // set up PointStyleProvider(point style as from data);
                var seriesPointStyleProvider = CreateSeriesPointStyleProvider(chartCurrentType, chartCurrentSubtype, plainSeriesIndex);
                series.Point.Default = seriesPointStyleProvider.DefaultStyle;
                // Per-point overrides are attached only when the provider has any, so plain series
                // use just the default style.
                if (seriesPointStyleProvider.HasPerPointStyles)
                    series.Point.PerPointStyleOverrides = seriesPointStyleProvider;

                // data point labels
                series.PointLabelProvider = CreateDataPointLabelProvider(plainSeriesIndex,
                    seriesSubIndexForDataPoints);
                // clear sub-series collection that was added on the previous call
                series.SeriesSet.Clear();

                switch (chartType)
                {
                    case Extensibility.Rendering.Components.Chart.ChartType.ThreeLineBreak:
                    case Extensibility.Rendering.Components.Chart.ChartType.Kagi:
                    case Extensibility.Rendering.Components.Chart.ChartType.PointAndFigure:
                        {
                            // These types draw a transformed series built from the close values
                            // (value index 0), so one decorator replaces the raw sub-series.
                            var closeSeriesProvider = CreateSeriesDataProvider(plainSeriesIndex, 0);
                            SeriesValues highSeriesProvider = null;
                            ChartSeriesBase seriesDecorator;

                            switch (chartType)
                            {
                                case Extensibility.Rendering.Components.Chart.ChartType.ThreeLineBreak:
                                    seriesDecorator = new LineBreakSeries(
                                        (series.Style as ChartStyle)?.NewLineBreak ?? 3,
                                        layer.AxisX.LabelProvider, closeSeriesProvider);
                                    break;

                                case Extensibility.Rendering.Components.Chart.ChartType.Kagi:
                                    seriesDecorator = new KagiSeries(
                                        series.Style as CandlestickStyle2,
                                        layer.AxisX.LabelProvider, closeSeriesProvider);
                                    break;

                                case Extensibility.Rendering.Components.Chart.ChartType.PointAndFigure:
                                    // Point-and-figure also reads value index 1 and exposes
                                    // derived high values, added ahead of the close values below.
                                    var pnfDecorator = new RenkoSeries(
                                        series.Style as IRenkoStyle,
                                        layer.AxisX.LabelProvider,
                                        CreateSeriesDataProvider(plainSeriesIndex, 1),
                                        closeSeriesProvider);
                                    highSeriesProvider = pnfDecorator.HighSeriesData;
                                    seriesDecorator = pnfDecorator;
                                    break;

                                default:
                                    seriesDecorator = null;
                                    break;
                            }

                            var margin = Chart.CategoryAxis != null && Chart.CategoryAxis.Margin;
                            if (chartType == Extensibility.Rendering.Components.Chart.ChartType.ThreeLineBreak)
                                ConfigureAxisScale(layer.AxisX, 1, seriesDecorator.SeriesData.Count - 1, margin);
                            else
                                ConfigureAxisScale(layer.AxisX, 0, seriesDecorator.SeriesData.Count - 1, margin);

                            // The decorator's labels replace the axis label provider unless a
                            // decorator already provides them.
                            if (!(layer.AxisX.LabelProvider is ChartSeriesBase))
                                layer.AxisX.LabelProvider = seriesDecorator.LabelData;

                            // add source series
                            if (highSeriesProvider != null)
                                series.SeriesSet.Add(
                                    new SeriesDataAdapter(highSeriesProvider)); // high prices: Y1(0) values
                            series.SeriesSet.Add(
                                new SeriesDataAdapter(seriesDecorator.SeriesData)); // close prices: Y2(1) values
                            series.SeriesSet.Add(
                                new SeriesDataAdapter(seriesDecorator
                                    .SourceDataIndexProvider)); // source data index: X(2) values

                            // only one series is processed for this chart type
                            forceCreate = true;
                        }
                        break;

                    default:
                        {
                            // add primary series
                            for (int sub = 0; sub < seriesSubIndexForY1; sub++)
                            {
                                // Scatter and bubble charts with empty X values get generated
                                // positions 0.5, 1.5, ... up to the category count minus 0.5. This
                                // puts points in the middle of each category slot.
                                if (sub == 0 && IsScatterOrBubbleChart && isFirstValueEmpty)
                                {
                                    series.SeriesSet.Add(new SeriesDataAdapter(new LinearRange(0.5, ChartDataSource.DataPointCategoryCount - .5)));
                                    continue;
                                }
                                var dataProvider = CreateSeriesDataProvider(plainSeriesIndex, sub);
                                var ss = new SeriesDataAdapter(dataProvider);
                                series.SeriesSet.Add(ss);
                            }

                            break;
                        }
                }

                ValueAxisScale axis = (ValueAxisScale)layer.AxisY;
                // One date-time series is enough to switch its layer's value axis to date-time; it
                // is never switched back here.
                if (!axis.IsDateTime && series.SeriesSet[seriesSubIndexForDataPoints].IsDateTime)
                    axis.IsDateTime = true;

                // check whether series is not empty
                bool isEmpty = false;
                // A series is empty only if every point checked is empty. A non-empty point ends
                // the scan, as does a sub-series with no points, which leaves it non-empty.
                for (int s = 0; s < series.SeriesSet.Count; s++)
                {
                    for (int p = 0; p < series.SeriesSet[s].Count; p++)
                    {
                        isEmpty = series.SeriesSet[s].IsEmpty(p);
                        if (!isEmpty)
                            break;
                    }
                    if (!isEmpty)
                        break;
                }

                // add series to layer
                if (!isEmpty)
                {
                    // Empty series are kept out of both the layer and the legend, but a new layer
                    // is still added below.
                    layer.SeriesViews.Add(series);
                }

                // add series to legend
                if (legend != null && !isEmpty)
                    legend.SeriesViews.Add(series);

                // add layer to the plotArea
                if (isNewLayer)
                {
                    // A new layer is registered under its counter-based key; for counter 0 this is
                    // the key later series look up.
                    plotArea.Layers.Add(layer);
                    reuseCache.Add(layerKey, layer);
                }

                // restate the renderer in Renko series views for the correct wall drawing
                if (chartType == Extensibility.Rendering.Components.Chart.ChartType.Renko)
                {
                    // Renko X axes need the layer's renderer to draw the walls to match the
                    // series.
                    var renkoAxis = layer.AxisX as ValueAxis2;
                    if (renkoAxis != null)
                        renkoAxis.Renderer = (ChartRenderer3)layer.Renderer;
                }
            }

            // correct init index for every clustered renderer
            foreach (var renderer in clusteredRenderers)
            {
                // stop-function to exclude current renderer
                Func<BarChartBase, bool> stop = r => r != renderer;

                BarChartBase item = renderer;
                var others = clusteredRenderers.Except(new[] { item }).ToArray();
                foreach (var rend in others)
                    item.AdditionalSeriesCount += rend.SeriesCount;

                var before = clusteredRenderers.TakeWhile(stop).ToArray();

                foreach (var rend in before)
                {
                    // Renderers earlier in the list push this renderer's start slot by their extra
                    // series. With counts 2, 1, 3, the second and third each move by 1, and their
                    // additional counts become 5 and 3.
                    if (rend.SeriesCount > 1)
                        item.InitSeriesNo += rend.SeriesCount - 1;
                }
            }

            // Assigns Z positions to the finished layers; SetProjection then sizes depth from
            // their count.
            plotArea.Layers.AutoLayoutZ();
        }

        /// <summary>
        /// It has been determined that values in values in each Value array (one dimensional data) are missing,
        /// so in that case we don't need parse data.
        /// </summary>
        /// <param name="chartSeriesData"></param>
        /// <param name="requiredValuesCount">required number of values was determined by chart type</param>
        /// <param name="isFirstValueEmpty">report whether only first value is empty</param>
        /// <returns>index category is empty</returns>
        private bool IsEmpty(PageReportModel.ChartSeries chartSeriesData, int requiredValuesCount, out bool isFirstValueEmpty)
        {
            // Without the report model nothing can be checked: the series counts as not empty, and
            // the first values are not treated as empty.
            isFirstValueEmpty = false;
            var reportChart = ReportChart;
            if (reportChart == null)
                return false;

            // Single-figure charts check only their own series; other types check every series of
            // the chart, so one short point anywhere skips the series.
            return IsEmpty(IsThisOneFigureChart && chartSeriesData != null
                ? new PageReportModel.ChartSeriesCollection { chartSeriesData }
                : reportChart.ChartData, requiredValuesCount, out isFirstValueEmpty);
        }
        /// <summary>
        /// It has been determined that values in values in each Value array (one dimensional data) are missing,
        /// so in that case we don't need parse data.
        /// </summary>
        /// <returns>index category is empty</returns>
        private static bool IsEmpty(PageReportModel.ChartSeriesCollection seriesToCheck, int requiredValuesCount, out bool isFirstValueEmpty)
        {
            bool ret = false;
            // Starts true and stays true only while every checked point has an empty first value.
            // An empty collection leaves it true and returns false.
            isFirstValueEmpty = true;
            foreach (PageReportModel.ChartSeries series in seriesToCheck)
                foreach (PageReportModel.DataPoint point in series.DataPoints)
                {
                    if (point.DataValues.Count < requiredValuesCount)
                    {
                        ret = true;
                        // The break leaves only the current series' points; later series are still
                        // scanned for empty first values.
                        break;
                    }
                    // Once a non-empty first value is found, the remaining points only need the
                    // count check.
                    if (!isFirstValueEmpty)
                        continue;

                    // check values to assert whether first value is empty
                    if (!point.DataValues[0].Value.IsEmptyString)
                        isFirstValueEmpty = false;
                }

            return ret;
        }

        #region Check chart properties
        public bool Is3DChart
        {
            get
            {
                return Chart.ThreeDProperties.Enabled;
            }
        }

        private bool IsScatterOrBubbleChart
        {
            get
            {
                switch (ChartType)
                {
                    case Extensibility.Rendering.Components.Chart.ChartType.Scatter:
                    case Extensibility.Rendering.Components.Chart.ChartType.Bubble:
                        return true;
                    default:
                        return false;
                }
            }
        }

        private bool IsPieChart
        {
            get
            {
                // Pie and doughnut charts; used to flip rotation and light and to drop feet in the
                // plot area.
                return ChartExtensions2.IsPieDoughnutChart(ChartType);
            }
        }

        public bool IsThisOneFigureChart
        {
            // Used to hide walls and axes, force perspective without inclination and fix depth at
            // 1.
            get { return ChartExtensions2.IsReversedDataChart(ChartType); }
        }

        private bool IsClusteredChart
        {
            get { return IsClusteredChartType(ChartType); }
        }

        /// <summary>
        /// Column, bar and dot plot are laid out in clusters; they get reference lines, half-width
        /// axis padding and cluster slot numbering.
        /// </summary>
        private static bool IsClusteredChartType(ChartType type)
        {
            switch (type)
            {
                case Extensibility.Rendering.Components.Chart.ChartType.Column:
                case Extensibility.Rendering.Components.Chart.ChartType.Bar:
                case Extensibility.Rendering.Components.Chart.ChartType.DotPlot:
                    return true;
                default:
                    return false;
            }
        }

        public bool IsPlainScatterChart
        {
            get { return ChartType == Extensibility.Rendering.Components.Chart.ChartType.Scatter && Chart.Subtype == ChartSubtype.Plain; }
        }

        public bool IsDotPlotChart
        {
            get { return ChartType == Extensibility.Rendering.Components.Chart.ChartType.DotPlot; }
        }

        /// <summary>Returns the relative width of a bar.</summary>
        private float PointWidth => CalculatePointWidth(Chart);

        internal static float CalculatePointWidth(IChart chartDefinition)
        {
            // PointWidth is a percentage: 80 gives 0.8 of a category. Null or 0 falls back to 0.9
            // for three-line break and 0.55 otherwise.
            float width = (float)(chartDefinition.PointWidth ?? 0) / 100.0f;

            if (width == 0.0f)
            {
                if (chartDefinition.Type == Extensibility.Rendering.Components.Chart.ChartType.ThreeLineBreak)
                    width = 0.9f;
                else
                    width = 0.55f;
            }

            // limit the width
            return Math.Min(Math.Max(0.0f, width), 20f);
        }
        #endregion Check chart properties

        #region Create instances
        /// <summary>
        /// Create instance of Backdrop with style
        /// </summary>
        /// <param name="style"></param>
        /// <returns>object of Backdrop</returns>
        public virtual BackdropElement CreateBackdrop(IStyle style)
        {
            Backdrop2 bd = ChartStyleMapper.CreateBackdrop(Services, style, _drawingCanvas);
            // A null mapper result yields no backdrop element, which leaves the item without one.
            if (bd != null)
                return new BackdropElement(bd);

            return null;
        }

        /// <summary>
        /// Create text style from IStyle
        /// </summary>
        /// <param name="styleEvaluator">The IStyle which used to create the text style.</param>
        /// <returns>A TextStyle2 instance.</returns>
        public virtual TextStyle2 CreateGraphicsTextStyle(IStyle styleEvaluator)
        {
            TextStyle2 gts = new TextStyle2();
            Color constantColor = styleEvaluator.Color.ToColor();
            // An empty color leaves TextStyle2's own default color in place.
            if (constantColor != Color.Empty)
            {
                gts.Color = constantColor;
            }
            // Font size is converted to points; family, style, weight and decoration are copied
            // from the style.
            gts.Font = new FontInfo(styleEvaluator.FontFamily, styleEvaluator.FontSize.ToPoints(), styleEvaluator.FontStyle, styleEvaluator.FontWeight, styleEvaluator.TextDecoration);
            gts.WritingMode = styleEvaluator.WritingMode;
            gts.Direction = styleEvaluator.Direction;
            return gts;
        }
        /// <summary>Computes chart alignment on page based on style</summary>
        protected virtual Alignment AlignmentFromStyle(IStyle style)
        {
            // Combines the horizontal and vertical alignments of the style into one of nine
            // positions: Far and Near give TopRight, and Center with any other vertical value
            // gives Center.
            switch (style.GetHorizontalAlignment())
            {
                case StringAlignmentEx.Near:
                    switch ((StringAlignmentEx)style.GetVerticalAlignment())
                    {
                        case StringAlignmentEx.Near:
                            return Alignment.TopLeft;
                        case StringAlignmentEx.Far:
                            return Alignment.BottomLeft;
                        default:
                            return Alignment.Left;
                    }
                case StringAlignmentEx.Center:
                    switch ((StringAlignmentEx)style.GetVerticalAlignment())
                    {
                        case StringAlignmentEx.Near:
                            return Alignment.Top;
                        case StringAlignmentEx.Far:
                            return Alignment.Bottom;
                        default:
                            return Alignment.Center;
                    }
                case StringAlignmentEx.Far:
                    switch ((StringAlignmentEx)style.GetVerticalAlignment())
                    {
                        case StringAlignmentEx.Near:
                            return Alignment.TopRight;
                        case StringAlignmentEx.Far:
                            return Alignment.BottomRight;
                        default:
                            return Alignment.Right;
                    }
                default:
                    // An unknown horizontal alignment gives Auto, whatever the vertical alignment
                    // is.
                    return Alignment.Auto;
            }
        }
        #endregion Create instances
    }
}
