/*
 * Builds the drawable chart item tree from a chart definition and its evaluated data: title,
 * legend, plot area with axes, walls and reference lines, data layers, and the 3D projection. The
 * tree is built lazily on the first read of CoreChart, which runs the private initializers in a
 * fixed order: title, legend, plot area, layout, series, projection. Derived builders supply data,
 * labels and styles through the abstract factory methods, which the axis and series code call per
 * series and value slot. The value-axis map filled while building the plot area is read later to
 * attach each data layer to its y axis, so the plot area has to be built before the series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using ChartSeries = GrapeCity.QuaveRen.PageReportModel.ChartSeries;
using ChartSeriesCollection = GrapeCity.QuaveRen.PageReportModel.ChartSeriesCollection;
using DataPoint = GrapeCity.QuaveRen.PageReportModel.DataPoint;
using DataValue = GrapeCity.QuaveRen.PageReportModel.DataValue;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using Legend = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Legend;
using PlotArea = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.PlotArea;
using ReferenceLine = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.ReferenceLine;
using Title = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Title;
using ChartType = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType;
using ChartSubtype = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype;
using LegendPosition = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendPosition;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	/// <summary>
	/// Derived builders supply the data, label and style providers, and this base turns them into
	/// one cached CoreChart.
	/// </summary>
	internal abstract class CoreChartBuilderBase
	{
		readonly IChart _chart;

		readonly IServiceProvider _services;

		readonly IChartData _chartData;

		/// <summary>
		/// Built lazily by the CoreChart getter and cleared by ResetCoreChart.
		/// </summary>
		CoreChart _coreChart;

		readonly IDrawingCanvas _canvas;

		/// <summary>
		/// Maps each value-axis definition to the numerical axis built for it. InitializePlotArea
		/// refills it and InitializeChartSeries reads it to pick each layer's y axis, so every
		/// series' ValueAxis must be one of its keys for the indexer lookup there.
		/// </summary>
		Dictionary<IAxis, Items.Axis> _yaxes = new Dictionary<IAxis, Items.Axis>();

		/// <summary>
		/// chart, services and chartData must be non-null. canvas is stored without a check and is
		/// only passed on to backdrop creation.
		/// </summary>
		protected CoreChartBuilderBase(IChart chart, IServiceProvider services, IChartData chartData, IDrawingCanvas canvas)
		{
			if (chart == null)
			{
				throw new ArgumentNullException(nameof(chart));
			}
			if (services == null)
			{
				throw new ArgumentNullException(nameof(services));
			}
			if (chartData == null)
			{
				throw new ArgumentNullException(nameof(chartData));
			}
			_chart = chart;
			_services = services;
			_chartData = chartData;
			_canvas = canvas;
		}

		internal IChart Chart => _chart;

		ChartType ChartType => Chart.Type;

		/// <summary>
		/// Resolved through the chart's service provider on every read and may be null;
		/// IsIncompleteData and InitializeChartSeries check for that before use.
		/// </summary>
		PageReportModel.Chart ChartDefinition => Chart.GetService(typeof(PageReportModel.Chart)) as PageReportModel.Chart;

		internal IServiceProvider ServiceProvider => _services;

		internal IChartData ChartData => _chartData;

		public Items.CoreChart CoreChart
		{
			get
			{
				// The first read builds and initializes the tree, and later reads return the same
				// instance until ResetCoreChart clears it. The field is assigned before
				// initialization runs.
				if (_coreChart == null)
				{
					_coreChart = new Items.CoreChart(Chart, ServiceProvider);
					InitializeCoreChart(_coreChart);
				}
				return _coreChart;
			}
		}

		public IPalette Palette => Chart.Palette;

		/// <summary>
		/// Supplies the x values for Renko and scalar category axes. Its IsDateTime decides whether
		/// the axis may be logarithmic, and for Renko whether min and max are forced to auto-scale.
		/// </summary>
		protected abstract ISeriesDataProvider CreateAxisXDataProvider();

		/// <summary>
		/// Called once per value slot j of plain series i, with j from 0 to the renderer's slot
		/// count minus one. Price-change charts use slot 0, and point-and-figure also uses slot 1.
		/// </summary>
		protected abstract ISeriesDataProvider CreateSeriesDataProvider(int seriesIndex, int valueIndex);

		/// <summary>
		/// Receives the plain series index and the slot that the renderer reports as holding the Y
		/// value.
		/// </summary>
		protected abstract IDataPointNameProvider CreateDataPointLabelProvider(int plainSeriesIndex, int dataValueIndexY);

		/// <summary>
		/// Gets the category axis format string, or an empty string when no category axis is
		/// defined.
		/// </summary>
		protected abstract ILabelProvider CreateCategoryLabelProvider(string labelFormat);

		/// <summary>
		/// Called once per plain series. Its DefaultStyle becomes the series default, and it is
		/// attached as a per-point override only when HasPerPointStyles is true.
		/// </summary>
		protected abstract SeriesPointStyleProviderBase CreateSeriesPointStyleProvider(ChartType chartType, ChartSubtype plotSubType, int plainSeriesIndex);

		/// <summary>
		/// Drops the cached tree so that the next CoreChart read rebuilds it from the current
		/// definition and data.
		/// </summary>
		public void ResetCoreChart()
		{
			_coreChart = null;
		}

		/// <summary>
		/// Order matters here. The legend is created before the plot area because reference lines
		/// add custom legend items to it. Layout runs before series are added, and projection comes
		/// last because its Z depth uses the number of layers that series setup created.
		/// </summary>
		void InitializeCoreChart(Items.CoreChart chart)
		{
			// Starts as the chart itself; when there is a title, the legend and plot area go into
			// a nested region instead.
			Items.Region chartContainer = chart;
			var title = InitializeTitle();
			Legend legend = InitializeLegend();
			PlotArea plotArea = InitializePlotArea(chart, legend);
			if (title != null)
			{
				var titleContainer = new Items.Region();
				// With a title, the chart is split vertically: the title goes at the top, followed
				// by the container for the legend and plot area. If a no-rows message is set, that
				// container is not added to the root layout, so only the title is placed there.
				var rootLayout = LayoutMgr.CreateLayout(chartContainer, LayoutMgr.Orientation.Vertical);
				rootLayout.AddComponent(title, LayoutMgr.Alignment.Near);
				if (String.IsNullOrEmpty(ChartData.NoRowsMessage))
				{
					rootLayout.AddComponent(titleContainer, LayoutMgr.Alignment.Near);
				}
				chartContainer = titleContainer;
			}
			LayoutChartItems(chartContainer, plotArea, legend);
			InitializeChartSeries(plotArea, legend);
			InitializeProjection(plotArea);
		}

		/// <summary>
		/// Returns null when the caption is empty, which makes InitializeCoreChart skip the title
		/// layout entirely. When a no-rows message is present, the title follows the chart style's
		/// alignment instead of being centered.
		/// </summary>
		Title InitializeTitle()
		{
			Title title = null;
			string titleCaption = Chart.Title.Caption;
			if (!string.IsNullOrEmpty(titleCaption))
			{
				title = new Title();
				title.Text = titleCaption;
				title.IsVertical = false;
				title.Visible = true;
				if (!string.IsNullOrEmpty(ChartData.NoRowsMessage))
				{
					title.Alignment = AlignmentFromStyle(Chart.Style);
				}
				else
				{
					title.Alignment = Alignment.Center;
				}
				// Backdrop, border and font are taken from the title style only when that style
				// exists; otherwise Title keeps its own defaults.
				if (Chart.Title.Style != null)
				{
					FillRegionStyle(title, Chart.Title.Style);
					title.Font = CreateGraphicsTextStyle(Chart.Title.Style);
				}
			}
			return title;
		}

		/// <summary>
		/// Returns null when the chart defines no legend. Later code treats a null legend as having
		/// no place to add series or custom items.
		/// </summary>
		Legend InitializeLegend()
		{
			var chartLegend = Chart.Legend;
			if (chartLegend == null)
			{
				return null;
			}
			var legend = new Legend();
			legend.Visible = chartLegend.Visible;
			FillRegionStyle(legend, chartLegend.Style);
			legend.Font = CreateGraphicsTextStyle(chartLegend.Style);
			LegendDefaultsInfo.LegendDefault smart = LegendDefaultsInfo.Items[ChartType];
			LegendLayout layout = chartLegend.Layout;
			// Smart defaults for the chart type replace the defined layout only when the legend is
			// visible and uses smart settings.
			if (chartLegend.UseSmartSettings && chartLegend.Visible)
			{
				layout = smart.Layout;
			}
			switch (layout)
			{
				// Column and Row layouts limit the legend to one item per column or row; any other
				// layout value falls through to a table.
				case LegendLayout.Column:
					{
						legend.InnerLayout = Items.Legend.ItemsLayout.Column;
						legend.MaxItemsPerColRow = 1;
						break;
					}
				case LegendLayout.Row:
					{
						legend.InnerLayout = Items.Legend.ItemsLayout.Row;
						legend.MaxItemsPerColRow = 1;
						break;
					}
				default:
					{
						legend.InnerLayout = Items.Legend.ItemsLayout.Table;
						break;
					}
			}
			return legend;
		}

		PlotArea InitializePlotArea(Items.CoreChart chart, Legend legend)
		{
			var plotArea = new PlotArea(chart);
			FillRegionStyle(plotArea, Chart.PlotArea.Style);
			Items.AxisDirection xDirection = Items.AxisDirection.X, yDirection = Items.AxisDirection.Y;
			// Bar, Gantt and dot plot charts swap the directions so that categories run vertically
			// and values run horizontally.
			switch (ChartType)
			{
				case ChartType.Bar:
				case ChartType.Gantt:
				case ChartType.DotPlot:
					xDirection = Items.AxisDirection.Y;
					yDirection = Items.AxisDirection.X;
					break;
			}
			IAxis categoryAxisDefinition = Chart.CategoryAxis;
			Items.Axis xaxis;
			// Scatter and bubble charts plot numbers on X, so their category axis becomes a
			// numerical axis that takes its log-scale setting from the category axis definition.
			if (IsXyChartType)
			{
				xaxis = new Items.NumericalAxis(plotArea, xDirection);
				(xaxis as Items.NumericalAxis).IsLogarithmic = (categoryAxisDefinition != null && categoryAxisDefinition.LogScale);
				ApplyAxisAutoScale(xaxis, categoryAxisDefinition, false);
			}
			else if (ChartType == ChartType.Renko)
			{
				// Renko gets its own axis, fed by the X data provider. Date-time X data forces
				// auto-scaling of min and max.
				var seriesProvider = CreateAxisXDataProvider();
				xaxis = new RenkoAxis(plotArea, xDirection, seriesProvider);
				ApplyAxisAutoScale(xaxis, categoryAxisDefinition, seriesProvider.IsDateTime);
			}
			else if (categoryAxisDefinition != null && categoryAxisDefinition.Scalar)
			{
				// A scalar category axis positions points by their X values. Log scale is applied
				// only to X data that is not date-time.
				var seriesProvider = CreateAxisXDataProvider();
				xaxis = new ScalarCategoryAxis(plotArea, xDirection, seriesProvider);
				if (!seriesProvider.IsDateTime)
				{
					((ScalarCategoryAxis)xaxis).IsLogarithmic = categoryAxisDefinition.LogScale;
				}
				ApplyAxisAutoScale(xaxis, categoryAxisDefinition, false);
			}
			else
			{
				// On a plain categorical axis, categories sit at integer positions 0..count-1.
				// When the definition gives no interval, major ticks default to every category and
				// minor ticks to 0.2.
				string labelFormat = String.Empty;
				if (categoryAxisDefinition != null)
				{
					labelFormat = categoryAxisDefinition.Style.Format;
				}
				xaxis = new CategoricalAxis(plotArea, xDirection);
				xaxis.LabelProvider = CreateCategoryLabelProvider(labelFormat);
				xaxis.MajorTick.Step = categoryAxisDefinition != null && categoryAxisDefinition.MajorInterval.HasValue ? categoryAxisDefinition.MajorInterval.Value : 1d;
				const double defaultMinorStep = 0.2f;
				xaxis.MinorTick.Step = categoryAxisDefinition != null && categoryAxisDefinition.MinorInterval.HasValue ? categoryAxisDefinition.MinorInterval.Value : defaultMinorStep;
				var margin = categoryAxisDefinition != null && categoryAxisDefinition.Margin;
				// Math.Max keeps the range at 0..0 instead of 0..-1 when there are no categories.
				AdjustCategoryAxisRange(xaxis, 0, Math.Max(0, ChartData.PlainCategoryMembersCount - 1), margin);
				xaxis.HasMargins = margin;
			}
			FillAxisStyle(xaxis, categoryAxisDefinition);
			plotArea.AxisX = xaxis;

			// Cleared because the plot area is rebuilt after ResetCoreChart, and the map must hold
			// only the current axes.
			_yaxes.Clear();
			foreach (var yAxisDef in Chart.ChartValueAxes.Where(x => x != null))
			{
				var yaxis = CreateNumericalAxis(plotArea, yDirection, yAxisDef);
				_yaxes.Add(yAxisDef, yaxis);
				plotArea.AxesY.Add(yaxis);
				// One reference line is created per value axis, and only for bar, column, dot plot
				// and line charts.
				if (IsBarColumnChart || Chart.Type == ChartType.Line)
				{
					var refLine = CreateReferenceLine(legend, yAxisDef.ReferenceLine, yaxis);
					plotArea.ReferenceLines.Add(refLine);
				}
			}

			var yaxisDefinition = Chart.ChartValueAxes.FirstOrDefault();
			var firstPlotYAxis = plotArea.AxesY.First();

			// The crossing points are cross-assigned. The first value axis's CrossAt sets where
			// the X axis sits, and the category axis's CrossAt sets where the first Y axis sits;
			// NaN marks an unset position. Example: a value CrossAt of 50 places the X axis at Y =
			// 50 and also becomes the first Y axis's HoleValue.
			double crossAtLocation = yaxisDefinition != null && yaxisDefinition.CrossAt.HasValue
				? yaxisDefinition.CrossAt.Value
				: Double.NaN;

			double holeYLocation = categoryAxisDefinition != null && categoryAxisDefinition.CrossAt.HasValue
				? categoryAxisDefinition.CrossAt.Value
				: Double.NaN;

			xaxis.Position = crossAtLocation;
			firstPlotYAxis.Position = holeYLocation;
			firstPlotYAxis.HoleValue = crossAtLocation;
			xaxis.HoleValue = holeYLocation;

			// One-figure chart types hide their walls and axes, and pie and doughnut types also
			// set NoFeetWorld. The XY wall is still created when a Y axis exists.
			if (IsThisOneFigureChart)
			{
				plotArea.HideWallsAndAxes = true;
				plotArea.NoFeetWorld = IsThisPieDoughnutChart;
				FillRegionStyle(plotArea, Chart.PlotArea.Style);
				Items.Axis firstYaxis = plotArea.AxesY.FirstOrDefault();
				if (firstYaxis != null)
					plotArea.WallXY = new Wall(plotArea.AxisX, firstYaxis);
			}
			else if (plotArea.AxesY.Any())
			{
				var firstYaxis = plotArea.AxesY.First();
				var plotStyle = Chart.PlotArea.Style;

				// The XY wall uses the plot area style. In 3D, the ZX and YZ walls get the same
				// backdrop and border.
				var wallXY = new Wall(plotArea.AxisX, firstYaxis);
				wallXY.Backdrop = CreateBackdrop(plotStyle);
				wallXY.Border = RenderUtil.CreateBorderItem(plotStyle);
				plotArea.WallXY = wallXY;

				if (Is3DChart)
				{
					var wallZX = new Wall(plotArea.AxisZ, plotArea.AxisX);
					var wallYZ = new Wall(firstYaxis, plotArea.AxisZ);
					wallZX.Backdrop = CreateBackdrop(plotStyle);
					wallZX.Border = RenderUtil.CreateBorderItem(plotStyle);
					wallYZ.Backdrop = CreateBackdrop(plotStyle);
					wallYZ.Border = RenderUtil.CreateBorderItem(plotStyle);

					if (Chart.ThreeDProperties.WallThickness.HasValue)
					{
						// WallThickness is a percentage of the maximum wall thickness converted to
						// twips. A value of 50 gives half of CMAX_WALL_THICKNESS, applied to all
						// three walls.
						wallZX.Width = wallXY.Width = wallYZ.Width = Constants.CMAX_WALL_THICKNESS.ToTwips() * Chart.ThreeDProperties.WallThickness.Value / 100.0f;
					}

					plotArea.WallZX = wallZX;
					plotArea.WallYZ = wallYZ;
				}
			}
			return plotArea;
		}

		ReferenceLine CreateReferenceLine(Legend legend, IReferenceLine referenceLineDefinition, Items.Axis axis)
		{
			// A definition that is not visible still yields a line that is added to the plot area,
			// but hidden.
			var region = new ReferenceLine(axis);
			if (referenceLineDefinition.Visible)
			{
				IStyle style = referenceLineDefinition.Style;
				region.Line = RenderUtil.CreateGraphicsLine(style);
				region.Value = referenceLineDefinition.Value;
				// A line without a value (NaN) is hidden at run time but stays visible in the
				// design environment.
				if (Double.IsNaN(region.Value) && !_chartData.IsDesignTimeEnvironment)
				{
					region.Visible = false;
				}
				if (legend != null && region.Visible && !string.IsNullOrEmpty(referenceLineDefinition.LegendLabel))
				{
					var customLegendItem = new CustomLegendItem();
					customLegendItem.Text = referenceLineDefinition.LegendLabel;
					customLegendItem.Style = StdLegendMarkers.Line;
					customLegendItem.Line = region.Line;
					// A legend item is added only when the chart has a legend.
					if (legend.CustomLegendItems == null)
					{
						legend.CustomLegendItems = new CustomLegendItemCollection();
					}
					legend.CustomLegendItems.Add(customLegendItem);
				}
			}
			else
			{
				region.Visible = false;
			}
			return region;
		}

		Items.Axis CreateNumericalAxis(PlotArea plotArea, AxisDirection directionAxisY, IAxis axisDef)
		{
			// Axes at AxisLocation.Right go to the opposite side; every other location stays on
			// the normal side.
			bool opposite = axisDef.Location == AxisLocation.Right;
			// Offsets stack per side: each new axis adds its own offset to that of the last axis
			// on the same side. Example: an earlier right axis at 720 twips and a new offset of
			// 360 twips place the new axis at 1080.
			var lastAxis = plotArea.AxesY.LastOrDefault(x => x.Opposite == opposite);

			var yaxis = new Items.NumericalAxis(plotArea, directionAxisY)
			{
				IsLogarithmic = axisDef.LogScale,
				Offset = (lastAxis != null ? lastAxis.Offset : 0) + axisDef.Offset.ToTwips(),
				Opposite = opposite
			};

			FillAxisStyle(yaxis, axisDef);
			ApplyAxisAutoScale(yaxis, axisDef, false);
			return yaxis;
		}

		/// <summary>
		/// Places the legend relative to the plot area inside chartArea. A legend set inside the
		/// plot area floats over it, unless smart settings are on and the legend is visible; in
		/// that case it is laid out beside the plot area like an outside legend.
		/// </summary>
		void LayoutChartItems(Items.Region chartArea, PlotArea plotArea, Legend legend)
		{
			IChart definition = Chart;
			ILegend chartLegend = definition.Legend;
			Items.Region superArea = null;
			LayoutMgr.Orientation layoutOrientation = LayoutMgr.Orientation.Vertical;
			AlignmentDef superAlignment = new AlignmentDef(LayoutMgr.Alignment.Near);
			bool textsBeforePlotArea = false;

			if (chartLegend != null)
			{
				if (chartLegend.InsidePlotArea && (!chartLegend.UseSmartSettings || !chartLegend.Visible))
				{
					superArea = legend;
					superAlignment.IsFloating = true;
					// The floating legend keeps the default legend margin from both edges and is
					// anchored at the mapped legend position.
					PageReportModel.Length length = Constants.CDEF_LEGENDMARGIN;
					superAlignment.MarginX = superAlignment.MarginY = (int)length.ToTwips();
					superAlignment.FloatingAlignment = RenderUtil.MapFloatingLegendPosition(chartLegend.Position);
				}
				else
				{
					LegendPosition lp = chartLegend.Position;
					// legend is non-null here because InitializeLegend returns an item whenever
					// the chart defines a legend.
					bool visible = legend.Visible;
					// Smart settings replace both visibility and position. The legend shows only
					// when there is more than one data-point series (for types whose smart
					// defaults use series) or more than one category (for the other types).
					if (chartLegend.UseSmartSettings && chartLegend.Visible)
					{
						LegendDefaultsInfo.LegendDefault smart = LegendDefaultsInfo.Items[ChartType];
						visible = ((ChartData.DataPointSeriesCount > 1) && smart.UseDataPointSeries) || ((ChartData.DataPointCategoryCount > 1) && !smart.UseDataPointSeries);
						lp = smart.Position;
					}

					// Top and bottom positions stack the legend and plot vertically, while left
					// and right positions put them side by side; top and left put the legend
					// first. Example: BottomLeft gives a vertical root with the plot first, then a
					// horizontal legend row with an elastic spacer before the legend.
					bool horizontal = lp == LegendPosition.TopCenter || lp == LegendPosition.TopLeft || lp == LegendPosition.TopRight;
					bool wrapLeft = lp == LegendPosition.LeftTop || lp == LegendPosition.BottomLeft;
					bool wrapRight = lp == LegendPosition.RightTop || lp == LegendPosition.BottomRight;
					bool bottom = lp == LegendPosition.BottomCenter || lp == LegendPosition.BottomLeft || lp == LegendPosition.BottomRight;
					bool verticalLeft = lp == LegendPosition.LeftBottom || lp == LegendPosition.LeftCenter || lp == LegendPosition.LeftTop;
					layoutOrientation = horizontal || bottom ? LayoutMgr.Orientation.Vertical : LayoutMgr.Orientation.Horizontal;
					textsBeforePlotArea = horizontal || verticalLeft;
					legend.IsHorizontal = horizontal || bottom;

					superArea = new Items.Region();
					LayoutMgr.Orientation legendOrientation = horizontal || bottom ? LayoutMgr.Orientation.Horizontal : LayoutMgr.Orientation.Vertical;
					LayoutMgr.CreateLayout(superArea, legendOrientation);
					if (wrapLeft)
					{
						superArea.Layout.AddComponent(new SimpleElasticRegion(50));
					}
					superArea.Layout.AddComponent(legend);
					if (wrapRight)
					{
						superArea.Layout.AddComponent(new SimpleElasticRegion(50));
					}
					superArea.Visible = visible;
					// The legend container may take at most one third of the chart area.
					superAlignment.MaxWidthRatio = 1.0f / 3;
				}
			}

			// The root layout of chartArea receives either the plot area alone, or the plot area
			// and the legend container in the order chosen above.
			LayoutMgr rootLayout = LayoutMgr.CreateLayout(chartArea, layoutOrientation);
			if (superArea == null)
			{
				rootLayout.AddComponent(plotArea);
			}
			else if (textsBeforePlotArea)
			{
				rootLayout.AddComponent(superArea, superAlignment).AddComponent(plotArea);
			}
			else
			{
				rootLayout.AddComponent(plotArea).AddComponent(superArea, superAlignment);
			}
			chartArea.Layout.AddComponent(plotArea, LayoutMgr.Alignment.Near);
		}

		/// <summary>
		/// Converts the 3D settings into plot area projection parameters. When 3D is disabled, the
		/// identity projection is set and nothing else changes.
		/// </summary>
		void InitializeProjection(PlotArea plotArea)
		{
			IThreeDProperties threeD = Chart.ThreeDProperties;
			if (!threeD.Enabled)
			{
				plotArea.Projection = ProjectionType.Identical;
				return;
			}

			// A missing rotation, inclination or perspective counts as 0. One-figure charts ignore
			// inclination and perspective, and pie and doughnut charts rotate in the opposite
			// direction.
			var alpha = (float)(threeD.Rotation ?? 0);
			var beta = (float)(threeD.Inclination ?? 0);
			var gamma = (float)(threeD.Perspective ?? 0);
			if (IsThisOneFigureChart)
				beta = gamma = 0;
			if (IsThisPieDoughnutChart)
				alpha = -alpha;

			// Perspective mode, which one-figure charts always use, converts the angles from
			// degrees to radians and maps the perspective percentage to a ratio: 30 gives 0.6.
			if (threeD.ProjectionMode == ThreeDProjectionMode.Perspective || IsThisOneFigureChart)
			{
				plotArea.Projection = ProjectionType.Perspective;
				plotArea.OrthoDX = plotArea.OrthoDY = 0;
				plotArea.RotationAngleX = alpha * (float)(Math.PI / 180.0);
				plotArea.RotationAngleY = beta * (float)(Math.PI / 180.0);
				plotArea.PerspectiveRatio = 2.0f * gamma / 100.0f;
			}
			else
			{
				// Orthogonal mode skews instead of rotating: an inclination of 45 gives OrthoDX 1,
				// and a rotation of 45 gives OrthoDY 0.5.
				plotArea.Projection = ProjectionType.Orthogonal;
				plotArea.RotationAngleX = plotArea.RotationAngleY = 0;
				plotArea.OrthoDX = beta / 45.0f;
				plotArea.OrthoDY = alpha / 90.0f;
			}
			// Depth grows by 0.25 per layer, so three layers give 0.75; one-figure charts always
			// use 1.
			plotArea.ZDepthRatio = IsThisOneFigureChart ? 1 : 0.25f * plotArea.Layers.Count;
			plotArea.InfiniteLightSource = true;
			// Without shading, the directional light ratio is 0 and the light points along the X
			// axis. Otherwise half of the light is directional, and its Y component is negative
			// for pie and doughnut charts.
			if (threeD.Shading == ThreeDShadingType.None)
			{
				plotArea.DirectionalLightRatio = 0;
				plotArea.LightSource = Vector3d.OrtX;
			}
			else
			{
				plotArea.DirectionalLightRatio = 0.5f;
				plotArea.LightSource = new Vector3d(-20, IsThisPieDoughnutChart ? -10 : 10, 40);
			}
		}

		protected void AdjustCategoryAxisRange(Items.Axis axisX, int min, int max, bool margin)
		{
			// Fixes the axis range to [min, max] with autoscaling turned off, then widens it for a
			// margin or for bar width.
			axisX.AutoScale = AutoScaleType.None;
			axisX.ActualMin = min;
			axisX.ActualMax = max;
			// With a margin, each end moves by 1 - 0.1/10 = 0.99, so categories 0..4 become
			// -0.99..4.99.
			if (margin)
			{
				axisX.ActualMin -= 1 - 0.1f / 10;
				axisX.ActualMax += 1 - 0.1f / 10;
			}
			else
			{
				ChartType type = ChartType;
				// Without a margin, bar-like, Gantt and three-line-break charts widen by half the
				// point width (with the 0.55 default, 0..4 becomes -0.275..4.275), and
				// point-and-figure widens by a full point width. Other types keep the exact range.
				if (IsBarColumnChart || type == ChartType.Gantt || type == ChartType.ThreeLineBreak)
				{
					float pointWidth = ValidatedPointWidth;
					axisX.ActualMin -= pointWidth / 2;
					axisX.ActualMax += pointWidth / 2;
				}
				else if (type == ChartType.PointAndFigure)
				{
					float pointWidth = ValidatedPointWidth;
					axisX.ActualMin -= pointWidth;
					axisX.ActualMax += pointWidth;
				}
			}
			// TickOffset shifts ticks back onto the category positions; with an ActualMin of
			// -0.275 it is 0.275.
			axisX.TickOffset = -axisX.ActualMin;
		}

		void FillAxisStyle(Items.Axis axis, IAxis axisDefinition)
		{
			// A null definition leaves the axis as created, with no line, title or label style
			// applied.
			if (axisDefinition == null)
			{
				return;
			}
			IStyle style = axisDefinition.Style;
			axis.Line = RenderUtil.CreateGraphicsLine(style);
			axis.Visible = true;
			if (axisDefinition.Title != null)
			{
				// A literal backslash followed by n in the caption becomes a real line break.
				axis.Title = axisDefinition.Title.Caption.Replace("\\n", "\n");
				axis.TitleFont = CreateGraphicsTextStyle(axisDefinition.Title.Style);
				axis.TitleFont.Alignment = RenderUtil.MapTitlePosition(axisDefinition.Title.Position);
				axis.FontAngle = axisDefinition.Title.TextOrientation;
				axis.VerticalTitle = axisDefinition.Title.Vertical;
			}
			axis.LabelFont = CreateGraphicsTextStyle(style);
			IStyle gridLineStyle = axisDefinition.MajorGridStyle;
			axis.MajorTick.Line = RenderUtil.CreateGraphicsLine(gridLineStyle);
			axis.MajorTick.ShowGridlines = axisDefinition.ShowMajorGridLines;
			axis.MajorTick.TickLength = Constants.CMAJOR_TICK_LENGTH.ToTwips();
			axis.MajorTick.TickStyle = RenderUtil.MapTickmark(axisDefinition.MajorTickMarks);
			gridLineStyle = axisDefinition.MinorGridStyle;
			axis.MinorTick.Line = RenderUtil.CreateGraphicsLine(gridLineStyle);
			axis.MinorTick.ShowGridlines = axisDefinition.ShowMinorGridLines;
			axis.MinorTick.TickLength = Constants.CMINOR_TICK_LENGTH.ToTwips();
			axis.MinorTick.TickStyle = RenderUtil.MapTickmark(axisDefinition.MinorTickMarks);
			axis.Interlaced = axisDefinition.Interlaced;
			axis.Reversed = axisDefinition.Reverse;
			// An axis definition marked invisible is not hidden here; it only drops the label gap
			// to 0.
			axis.LabelsGap = (axisDefinition.Visible ? 1 : 0);
			// Only an exact, case-sensitive match with the arrow end-cap constant draws a
			// triangle; any other value draws no arrow.
			if (String.Compare(axisDefinition.EndCap, Constants.AXIS_ENDCAP_ARROW, false, System.Globalization.CultureInfo.InvariantCulture) == 0)
			{
				axis.ArrowType = ArrowType.Triangle;
			}
			else
			{
				axis.ArrowType = ArrowType.None;
			}
			axis.LabelFormat = style.Format;
			axis.LabelsFontAngle = axisDefinition.LabelsTextOrientation;
		}

		/// <summary>
		/// Turns the user's min, max and intervals into fixed values plus AutoScale flags. Without
		/// a definition, everything is auto-scaled.
		/// </summary>
		static void ApplyAxisAutoScale(Items.Axis axis, IAxis axisDefinition, bool forceAutoScale)
		{
			if (axisDefinition == null)
			{
				axis.AutoScale = AutoScaleType.Full;
				return;
			}

			double? userMin = axisDefinition.Min;
			double? userMax = axisDefinition.Max;
			double? majorInterval = axisDefinition.MajorInterval;
			double? minorInterval = axisDefinition.MinorInterval;

			NumericalAxis numericalAxis = axis as NumericalAxis;

			// Min is automatic when it is unset, and also when it is 0 on a logarithmic numerical
			// axis, since the logarithm of 0 is undefined.
			bool isMinAutoScale = userMin.HasValue
				? (numericalAxis != null && numericalAxis.IsLogarithmic && userMin.Value == 0)
				: true;
			bool isMaxAutoScale = !userMax.HasValue;

			axis.ActualMin = (isMinAutoScale ? 0 : userMin.Value);
			axis.ActualMax = (isMaxAutoScale ? 0 : userMax.Value);

			// A fixed range with min >= max is overridden by auto-scaling both ends, although the
			// user values remain in ActualMin and ActualMax. Example: min 10 and max 5 add both
			// the Min and Max flags.
			if (!isMinAutoScale && !isMaxAutoScale && axis.ActualMin >= axis.ActualMax)
				forceAutoScale = true;

			// The label format is auto-detected only when the axis style has no format string.
			axis.AutoScale =
				AutoScaleType.None
				| (String.IsNullOrEmpty(axisDefinition.Style.Format) ? AutoScaleType.Format : AutoScaleType.None)
				| ((forceAutoScale || isMinAutoScale) ? AutoScaleType.Min : AutoScaleType.None)
				| ((forceAutoScale || isMaxAutoScale) ? AutoScaleType.Max : AutoScaleType.None);

			// A missing interval leaves the step at 0 and sets the matching tick autoscale flag.
			if (majorInterval.HasValue)
			{
				axis.MajorTick.Step = majorInterval.Value;
			}
			else
			{
				axis.MajorTick.Step = 0;
				axis.AutoScale |= AutoScaleType.MajorTick;
			}

			if (minorInterval.HasValue)
			{
				axis.MinorTick.Step = minorInterval.Value;
			}
			else
			{
				axis.MinorTick.Step = 0;
				axis.AutoScale |= AutoScaleType.MinorTick;
			}
		}

		void FillRegionStyle(Items.Region region, IStyle style)
		{
			// A null style leaves backdrop and border unchanged.
			if (style != null)
			{
				region.Backdrop = CreateBackdrop(style);
				region.Border = RenderUtil.CreateBorderItem(style);
			}
		}

		UInt32 GetSeriesKey(IChartSeries series, int layerCounter)
		{
			// Packs a layer grouping key: series type in the low byte, subtype in bits 8 to 15,
			// the position of the series' value axis in ChartValueAxes from bit 16, and the layer
			// counter from bit 24. Without a series, only the counter is used. Series that share
			// type, subtype, value axis and counter get the same key.
			UInt32 key = series != null ? ((UInt32)series.Type |
				((UInt32)series.Subtype << 8) |
				((UInt32)Array.IndexOf(Chart.ChartValueAxes, series.ValueAxis) << 16) |
				(UInt32)layerCounter << 24)
				: (UInt32)layerCounter << 24;

			return key;
		}

		/// <summary>
		/// Creates chart layers that group compatible series and one series view per plain series,
		/// then links the bar renderers and assigns the Z order. Nothing is added when there are no
		/// categories.
		/// </summary>
		void InitializeChartSeries(PlotArea plotArea, Legend legend)
		{
			if (ChartData.PlainCategoryMembersCount == 0)
			{
				return;
			}
			bool plotAreaReady = false;
			Dictionary<UInt32, ChartLayer> layersDictionary = new Dictionary<UInt32, ChartLayer>();
			Dictionary<ChartType, int> layerCounters = new Dictionary<ChartType, int>();
			var barRenderers = new List<BarBase>();
			var axisNums = new List<Items.Axis>();
			// The loop ends early once a price-change series (three line break, Kagi or
			// point-and-figure) has been set up, because plotAreaReady is set at that point.
			for (int i = 0; i < ChartData.PlainSeriesMembersCount && !plotAreaReady; i++)
			{
				int definitionIndex = ChartData.GetSeriesPointMemberIndex(i);
				ChartSeries seriesData = null;
				PageReportModel.Chart chartDefinition = ChartDefinition;
				// Data members beyond the defined series are skipped at run time; in the design
				// environment they are kept without series data.
				if (definitionIndex >= Chart.DefinitionSeriesCount)
				{
					if (!ChartData.IsDesignTimeEnvironment)
					{
						continue;
					}
				}
				else if (chartDefinition != null)
				{
					seriesData = chartDefinition.ChartData[definitionIndex];
				}
				IChartSeries seriesDefinition = ChartData.GetSeries(definitionIndex);
				if (seriesDefinition != null && seriesDefinition.ValueAxis == null)
				{
					//for design env when there is no defined series for plain members.
					continue;
				}

				ChartType chartType = seriesDefinition != null ? seriesDefinition.Type : Chart.Type;
				UInt32 key = 0;
				if (seriesDefinition != null)
				{
					// Existing layers are looked up under a layer counter of 0, while a newly
					// created layer is stored under the counter computed below.
					key = GetSeriesKey(seriesDefinition, 0);
				}
				ChartType seriesType = seriesDefinition != null ? seriesDefinition.Type : Chart.Type;
				ChartSubtype seriesSubtype = seriesDefinition != null ? seriesDefinition.Subtype : Chart.Subtype;
				ChartLayer chartLayer = null;
				if (!IsBarColumnChartType(seriesType) || !Is3DChart || !Chart.ThreeDProperties.Clustered) // for 3D clustered bars every series has own ChartLayer
				{
					if (layersDictionary.ContainsKey(key))
					{
						chartLayer = layersDictionary[key];
					}
				}
				bool newChartLayer = chartLayer == null;
				if (newChartLayer)
				{
					// Counts layers per chart type: the first layer of a type gets counter 0, the
					// next 1, and so on. That counter becomes part of the stored key.
					int layerCounter = 0;
					if (!layerCounters.ContainsKey(chartType))
					{
						layerCounters.Add(chartType, 1);
					}
					else
					{
						layerCounter = layerCounters[chartType];
						layerCounters[chartType] = layerCounter + 1;
					}
					key = GetSeriesKey(seriesDefinition, layerCounter);
					// A series without a definition uses the first value axis built in
					// InitializePlotArea.
					var yaxis = seriesDefinition != null ? _yaxes[seriesDefinition.ValueAxis] : _yaxes.First().Value;
					chartLayer = new ChartLayer(plotArea.AxisX, yaxis, Single.NaN);
					chartLayer.Renderer = SeriesPointStyleProviderBase.CreateDataRenderer(seriesType, seriesSubtype, Chart);
					// In 2D, bar-like layers are numbered by distinct Y axis, so bars on different
					// value axes start at different series numbers; these numbers are adjusted
					// after the loop.
					if ((IsBarColumnChartType(seriesType)) && !Is3DChart)
					{
						if (!axisNums.Contains(yaxis))
						{
							axisNums.Add(yaxis);
						}
						BarBase bar = chartLayer.Renderer as BarBase;
						if (bar != null)
						{
							bar.InitSeriesNo = axisNums.IndexOf(yaxis);
							barRenderers.Add(bar);
						}
					}
				}
				SeriesView seriesView = new SeriesView(i);
				// The renderer reports how many value slots each point needs and which slot holds
				// the Y value. Both numbers drive the validation, the provider loop and the
				// date-time check below.
				int seriesSetLength = chartLayer.Renderer.SeriesIndex(SeriesIndexes.Count);
				int yDataIndex = chartLayer.Renderer.SeriesIndex(SeriesIndexes.Value);

				bool singleFirstElement;
				// A series is skipped when any checked data point has fewer values than the
				// renderer needs. The out flag reports whether no checked point had a non-empty
				// first value.
				if (IsIncompleteData(seriesData, seriesSetLength, out singleFirstElement))
				{
					continue;
				}

				//graphics related initializations
				var styleProvider = CreateSeriesPointStyleProvider(seriesType, seriesSubtype, i);
				seriesView.Point.Default = styleProvider.DefaultStyle;
				if (styleProvider.HasPerPointStyles)
				{
					seriesView.Point.PerPointStyleOverrides = styleProvider;
				}
				seriesView.PointLabelProvider = CreateDataPointLabelProvider(i, yDataIndex);
				seriesView.SeriesSet.Clear();

				// Price-change charts do not plot the source values directly. An adapter derives
				// the plotted values from them, and the category range and axis labels are rebuilt
				// from that derived data.
				if (chartType == ChartType.ThreeLineBreak || chartType == ChartType.Kagi || chartType == ChartType.PointAndFigure)
				{
					//extract values and labels
					var seriesProvider = CreateSeriesDataProvider(i, 0);
					ISeriesDataProvider highSeriesProvider = null;
					PriceChangeChartDataAdapter renderingData;
					switch (chartType)
					{
						case ChartType.ThreeLineBreak:
							var style = seriesView.Style as SeriesStyleThreeLineBreak;
							// The new-line-break count defaults to 3 when the series style is not
							// a three-line-break style.
							renderingData = new ThreeLineBreakDataAdapter(style != null ? style.NewLineBreak : 3, chartLayer.AxisX.LabelProvider, seriesProvider);
							break;
						case ChartType.Kagi:
							renderingData = new KagiDataAdapter(seriesView.Style as SeriesStyleKagi, chartLayer.AxisX.LabelProvider, seriesProvider);
							break;
						case ChartType.PointAndFigure:
							// Point-and-figure reads value slot 1 as a second input and exposes
							// the resulting high series, which is added ahead of the main data.
							renderingData = new PointAndFigureDataAdapter(seriesView.Style as SeriesStylePointAndFigure, chartLayer.AxisX.LabelProvider, CreateSeriesDataProvider(i, 1), seriesProvider);
							highSeriesProvider = ((PointAndFigureDataAdapter)renderingData).HighSeriesData;
							break;
						default:
							renderingData = null;
							break;
					}
					var margin = Chart.CategoryAxis != null && Chart.CategoryAxis.Margin;
					//empty first bar is actually correct for ThreeLine break
					if (chartType == ChartType.ThreeLineBreak)
						AdjustCategoryAxisRange(chartLayer.AxisX, 1, renderingData.SeriesData.Count - 1, margin);
					else
						AdjustCategoryAxisRange(chartLayer.AxisX, 0, renderingData.SeriesData.Count - 1, margin);
					if (!(chartLayer.AxisX.LabelProvider is PriceChangeChartDataAdapter)) // can be set already in Renko chart
						chartLayer.AxisX.LabelProvider = renderingData.LabelData;
					if (highSeriesProvider != null)
					{
						// The SeriesSet order is fixed: the optional high series, then the derived
						// values, then the indexes into the source data.
						seriesView.SeriesSet.Add(new SeriesDataProxy(highSeriesProvider));
					}
					seriesView.SeriesSet.Add(new SeriesDataProxy(renderingData.SeriesData));
					seriesView.SeriesSet.Add(new SeriesDataProxy(renderingData.SourceDataIndexProvider));
					plotAreaReady = true;
				}
				else
				{
					for (int j = 0; j < seriesSetLength; j++)
					{
						// For scatter and bubble charts whose first values are all empty, the X
						// values are replaced by category positions 0.5, 1.5, and so on up to
						// count - 0.5.
						if (j == 0 && IsXyChartType && singleFirstElement)
						{
							seriesView.SeriesSet.Add(new SeriesDataProxy(new SequenceDataProvider(0.5d, ChartData.DataPointCategoryCount - 0.5d)));
							continue;
						}
						ISeriesDataProvider sdp = CreateSeriesDataProvider(i, j);
						seriesView.SeriesSet.Add(new SeriesDataProxy(sdp));
					}
				}
				// The Y axis becomes date-time as soon as one series' Y slot holds date-time data,
				// and later series do not switch it back. The cast relies on every axis in _yaxes
				// being numerical.
				var yAxis = ((NumericalAxis)chartLayer.AxisY);
				if (!yAxis.IsDateTime && seriesView.SeriesSet[yDataIndex].IsDateTime)
					yAxis.IsDateTime = true;

				bool emptySeries = false;
				for (int i1 = 0; i1 < seriesView.SeriesSet.Count; i1++)
				{
					for (int j = 0; j < seriesView.SeriesSet[i1].Count; j++)
					{
						emptySeries = seriesView.SeriesSet[i1].IsEmpty(j);
						if (!emptySeries)
							break;
					}
				}
				// Series found empty are left out of both the layer and the legend, but a newly
				// created layer is still registered.
				if (!emptySeries)
				{
					chartLayer.SeriesViews.Add(seriesView);
				}

				if (legend != null && !emptySeries)
				{
					legend.SeriesViews.Add(seriesView);
				}
				if (newChartLayer)
				{
					// The layer is registered only after its first series has been handled, so
					// later series with the same key join it.
					plotArea.Layers.Add(chartLayer);
					layersDictionary.Add(key, chartLayer);
				}

				// Links the Renko axis created in InitializePlotArea to this layer's Renko
				// renderer.
				if (chartType == ChartType.Renko)
				{
					var axis = chartLayer.AxisX as RenkoAxis;
					if (axis != null)
						axis.Renderer = (Renko)chartLayer.Renderer;
				}
			}

			// Links the 2D bar renderers that share the plot. Each learns the total series count
			// of the others, and its start number grows by SeriesCount - 1 for every earlier
			// renderer with more than one series. Example: renderers with 2, 3 and 1 series give
			// the last one 5 additional series and raise its start number by 1 + 2 = 3.
			foreach (var renderer in barRenderers)
			{
				var additionalRenderers = barRenderers.Except(new[] { renderer }).ToArray();
				foreach (var rend in additionalRenderers)
				{
					renderer.AdditionalSeriesCount += rend.SeriesCount;
				}
				var bars = barRenderers.TakeWhile(r => r != renderer).ToArray();
				foreach (var bar in bars)
				{
					if (bar.SeriesCount > 1)
						renderer.InitSeriesNo += bar.SeriesCount - 1;
				}
			}
			// Z positions are assigned only after all layers exist.
			plotArea.Layers.AutoLayoutZ();
		}

		/// <summary>
		/// Chooses which definition series to validate: only the current one for one-figure charts,
		/// otherwise every series of the chart. Without a chart definition, nothing counts as
		/// incomplete and the first-value flag is false.
		/// </summary>
		bool IsIncompleteData(ChartSeries chartSeriesData, int requiredValuesCount, out bool isFirstValueEmpty)
		{
			isFirstValueEmpty = false;

			PageReportModel.Chart chartDefinition = ChartDefinition;
			if (chartDefinition == null)
			{
				return false;
			}

			ChartSeriesCollection seriesToCheck;
			if (IsThisOneFigureChart && chartSeriesData != null)
			{
				seriesToCheck = new ChartSeriesCollection();
				seriesToCheck.Add(chartSeriesData);
			}
			else
			{
				seriesToCheck = chartDefinition.ChartData;
			}

			return IsIncompleteData(seriesToCheck, requiredValuesCount, out isFirstValueEmpty);
		}

		/// <summary>
		/// Returns true once any data point has fewer values than required; the break stops only
		/// the scan of that series. The flag starts true and is cleared by the first non-empty
		/// first value, so an empty collection reports true.
		/// </summary>
		static bool IsIncompleteData(ChartSeriesCollection seriesToCheck, int requiredValuesCount, out bool isFirstValueEmpty)
		{
			var incomplete = false;
			isFirstValueEmpty = true;
			foreach (ChartSeries series in seriesToCheck)
			{
				foreach (DataPoint dp in series.DataPoints)
				{
					if (dp.DataValues.Count < requiredValuesCount)
					{
						incomplete = true;
						break;
					}
					else if (isFirstValueEmpty && !dp.DataValues[0].Value.IsEmptyString)
					{
						isFirstValueEmpty = false;
					}
				}
			}
			return incomplete;
		}

		public bool Is3DChart => Chart.ThreeDProperties.Enabled;

		/// <summary>
		/// Scatter and bubble are the only types here that get a numerical X axis.
		/// </summary>
		bool IsXyChartType
		{
			get
			{
				switch (ChartType)
				{
					case ChartType.Scatter:
					case ChartType.Bubble:
						return true;
					default:
						return false;
				}
			}
		}

		bool IsThisPieDoughnutChart => ChartExtension.IsPieDoughnutChart(ChartType);

		public bool IsThisOneFigureChart => ChartExtension.IsOneFigureChart(ChartType);

		bool IsBarColumnChart => IsBarColumnChartType(ChartType);

		/// <summary>
		/// Dot plots count as bar-like here, so they share the bar range padding and reference
		/// lines.
		/// </summary>
		bool IsBarColumnChartType(ChartType type)
		{
			return (type == ChartType.Column || type == ChartType.Bar || type == ChartType.DotPlot);
		}

		bool IsStackedChart
		{
			get
			{
				ChartType chartType = ChartType;
				ChartSubtype subtype = Chart.Subtype;
				return (chartType == ChartType.Area || chartType == ChartType.Bar)
					&& (subtype == ChartSubtype.Stacked || subtype == ChartSubtype.PercentStacked);
			}
		}

		public bool IsPlainScatterChart
		{
			get { return ChartType == ChartType.Scatter && Chart.Subtype == ChartSubtype.Plain; }
		}

		public bool IsDotPlotChart => ChartType == ChartType.DotPlot;

		float ValidatedPointWidth => GetValidatedPointWidth(Chart);

		/// <summary>
		/// PointWidth is a percentage, so 80 gives 0.8. An unset or 0 value falls back to 0.9 for
		/// three line break and 0.55 otherwise. The result is clamped to 0..20, so -10 gives 0 and
		/// 5000 gives 20.
		/// </summary>
		internal static float GetValidatedPointWidth(IChart chartDefinition)
		{
			float pointWidth = (float)(chartDefinition.PointWidth ?? 0) / 100.0f;
			if (pointWidth == 0)
			{
				if (chartDefinition.Type == ChartType.ThreeLineBreak)
					pointWidth = 0.9f;
				else
					pointWidth = 0.55f;
			}
			pointWidth = Math.Min(Math.Max(0, pointWidth), 20); // Clipping to avoid incorrectly high values processing (it may result in a full color view)
			return pointWidth;
		}

		// These two methods are here solely because it's hard to test CoreChartBuilderBase as long as it contains item creation/initialization code
		public virtual Items.Backdrop CreateBackdrop(IStyle style)
		{
			// Returns null when the style yields no backdrop, and callers assign that null
			// unchanged.
			GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop backdrop = RenderUtil.CreateBackdrop(ServiceProvider, style, _canvas);
			return backdrop != null ? new Items.Backdrop(backdrop) : null;
		}

		public virtual TextStyle CreateGraphicsTextStyle(IStyle styleEvaluator)
		{
			// Color is set only when the style resolves to a non-empty color; the font size is
			// converted to points.
			var textStyle = new TextStyle();
			System.Drawing.Color color = styleEvaluator.Color.ToColor();
			if (color != System.Drawing.Color.Empty)
			{
				textStyle.Color = color;
			}
			textStyle.Font =
				new FontInfo(
					styleEvaluator.FontFamily,
					styleEvaluator.FontSize.ToPoints(),
					styleEvaluator.FontStyle,
					styleEvaluator.FontWeight,
					styleEvaluator.TextDecoration);
			textStyle.WritingMode = styleEvaluator.WritingMode;
			textStyle.Direction = styleEvaluator.Direction;
			return textStyle;
		}

		/// <summary>
		/// Maps the style's horizontal and vertical alignment onto one of nine positions. An
		/// unknown horizontal value gives Auto, and a vertical value that is neither Near nor Far
		/// falls to the middle row. Example: Far horizontal with Near vertical gives TopRight.
		/// </summary>
		protected virtual Alignment AlignmentFromStyle(IStyle style)
		{
			StringAlignmentEx horizontal = style.GetHorizontalAlignment();
			StringLineAlignmentEx vertical = style.GetVerticalAlignment();

			if (horizontal == StringAlignmentEx.Near)
			{
				if (vertical == StringLineAlignmentEx.Near)
				{
					return Alignment.TopLeft;
				}
				else if (vertical == StringLineAlignmentEx.Far)
				{
					return Alignment.BottomLeft;
				}
				else
				{
					return Alignment.Left;
				}
			}
			else if (horizontal == StringAlignmentEx.Center)
			{
				if (vertical == StringLineAlignmentEx.Near)
				{
					return Alignment.Top;
				}
				else if (vertical == StringLineAlignmentEx.Far)
				{
					return Alignment.Bottom;
				}
				else
				{
					return Alignment.Center;
				}
			}
			else if (horizontal == StringAlignmentEx.Far)
			{
				if (vertical == StringLineAlignmentEx.Near)
				{
					return Alignment.TopRight;
				}
				else if (vertical == StringLineAlignmentEx.Far)
				{
					return Alignment.BottomRight;
				}
				else
				{
					return Alignment.Right;
				}
			}

			return Alignment.Auto;
		}
	}
}
