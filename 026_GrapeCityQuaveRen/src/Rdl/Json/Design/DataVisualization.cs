/*
 * Design-time shape of a data-visualization chart, built as a tree. The chart region holds a
 * header, footer, global legend, palette settings, a plot area with axes and legends, and an array
 * of plots. Each plot pairs its encodings (values, category, details, color, shape, size) with a
 * config object of drawing options. All encodings describe their data through one field shape: a
 * field type, an expression array and keyed subfields. DVChart derives from DataRegion, so it also
 * carries the data set name, filters and parameters. No class here has a constructor, so every
 * array and nested object starts null.
 */
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Json.Design
{
	sealed class DVBar
	{
		public double? BottomWidth { get; set; }
		public double? NeckHeight { get; set; }
		public double? Overlap { get; set; }
		public double? TopWidth { get; set; }
		public double? Width { get; set; }
	}

	/// <summary>
	/// Hidden is the only property in this file with an initializer: it starts as false, not null,
	/// while DVLegend.Hidden starts null.
	/// </summary>
	sealed class DVGlobalLegend
	{
		public PageReportModel.DV.Orientation? Orientation { get; set; }
		public PageReportModel.DV.Position? Position { get; set; }
		public PageReportModel.Style Style { get; set; }
		public PageReportModel.Style TextStyle { get; set; }
		public PageReportModel.Style TitleStyle { get; set; }
		public bool? Wrapping { get; set; }
		public bool? Hidden { get; set; } = false;
	}

	/// <summary>
	/// Bounds, units, tick sizes, origin and format are expressions, while tick kinds, scale,
	/// position and axis type are enum values. Plots is a plain string array that nothing here
	/// checks against the chart's plot names.
	/// </summary>
	sealed class DVAxis
	{
		public string Type => "dvchartaxis";
		public bool? AxisLine { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Format { get; set; }
		public int? LabelAngle { get; set; }
		public PageReportModel.Style LabelStyle { get; set; }
		public bool? Labels { get; set; }
		public PageReportModel.Style LineStyle { get; set; }
		public double? LogBase { get; set; }
		public bool? MajorGrid { get; set; }
		public PageReportModel.Style MajorGridStyle { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo MajorTickSize { get; set; }
		public PageReportModel.Style MajorTickStyle { get; set; }
		public PageReportModel.DV.TickMark? MajorTicks { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo MajorUnit { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Max { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Min { get; set; }
		public bool? MinorGrid { get; set; }
		public PageReportModel.Style MinorGridStyle { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo MinorTickSize { get; set; }
		public PageReportModel.Style MinorTickStyle { get; set; }
		public PageReportModel.DV.TickMark? MinorTicks { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo MinorUnit { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Origin { get; set; }
		public PageReportModel.DV.AxisOverlappingLabels? OverlappingLabels { get; set; }
		public string[] Plots { get; set; }
		public PageReportModel.DV.AxisPosition? Position { get; set; }
		public bool? Reversed { get; set; }
		public PageReportModel.DV.ValueScaleType? Scale { get; set; }
		public PageReportModel.Style Style { get; set; }
		public PageReportModel.Style TextStyle { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Title { get; set; }
		public PageReportModel.Style TitleStyle { get; set; }
		public PageReportModel.DV.AxisType? AxisType { get; set; }
	}

	sealed class DVLegend
	{
		public string Type => "dvchartlegend";
		public bool? Hidden { get; set; }
		public PageReportModel.DV.Orientation? Orientation { get; set; }
		public PageReportModel.DV.Position? Position { get; set; }
		public PageReportModel.Style Style { get; set; }
		public PageReportModel.Style TextStyle { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Title { get; set; }
		public PageReportModel.Style TitleStyle { get; set; }
		public PageReportModel.DV.LegendType? LegendType { get; set; }
	}

	sealed class DVPlotArea
	{
		public string Type => "dvchartplotarea";
		public DVAxis[] Axes { get; set; }
		public DVLegend[] Legends { get; set; }
		public PageReportModel.Style Style { get; set; }
	}

	/// <summary>
	/// A keyed subfield: a string key with an expression value.
	/// </summary>
	sealed class DVSubfield
	{
		public string Key { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Value { get; set; }
	}

	/// <summary>
	/// Value is an array of expressions rather than a single one, and Subfields adds keyed extras;
	/// all three parts are optional.
	/// </summary>
	sealed class DVEncodingField
	{
		public PageReportModel.DV.EncodingField.FieldType? FieldType { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo[] Value { get; set; }
		public DVSubfield[] Subfields { get; set; }
	}

	/// <summary>
	/// Non-sealed base for the aggregate, detail and category encodings, each of which adds its own
	/// fixed Type and options to the shared Field.
	/// </summary>
	class DVEncoding
	{
		public DVEncodingField Field { get; set; }
	}

	sealed class DVAggregateEncoding : DVEncoding
	{
		public string Type => "dvchartaggregateencoding";
		public PageReportModel.DV.AggregateType? Aggregate { get; set; }
	}

	/// <summary>
	/// This class does not derive from DVEncoding but repeats the same Field and Aggregate shape as
	/// DVAggregateEncoding under a different Type string, so a property added to DVEncoding does
	/// not reach it.
	/// </summary>
	sealed class DVValueAggregateEncoding
	{
		public string Type => "dvchartvalueaggregateencoding";
		public DVEncodingField Field { get; set; }
		public PageReportModel.DV.AggregateType? Aggregate { get; set; }
	}

	/// <summary>
	/// Adds null exclusion, a grouping kind, and sorting given as a sort type, a sorting field
	/// expression and an aggregate; each of these is optional.
	/// </summary>
	sealed class DVDetailEncoding : DVEncoding
	{
		public string Type => "dvchartdetailencoding";
		public bool? ExcludeNulls { get; set; }
		public PageReportModel.DV.DetailEncoding.GroupType? Group { get; set; }
		public PageReportModel.DV.SortType? Sort { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo SortingField { get; set; }
		public PageReportModel.DV.AggregateType? SortingAggregate { get; set; }
	}

	sealed class DVCategoryEncoding : DVEncoding
	{
		public string Type => "dvchartcategoryencoding";
		public PageReportModel.DV.SortType? Sort { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo SortingField { get; set; }
	}

	/// <summary>
	/// Values and Details are arrays, so a plot may have several of each. Category, color, shape
	/// and size are single encodings, and the last three share DVAggregateEncoding.
	/// </summary>
	sealed class DVPlotEncodings
	{
		public DVValueAggregateEncoding[] Values { get; set; }
		public DVCategoryEncoding Category { get; set; }
		public DVDetailEncoding[] Details { get; set; }
		public DVAggregateEncoding Color { get; set; }
		public DVAggregateEncoding Shape { get; set; }
		public DVAggregateEncoding Size { get; set; }
	}

	/// <summary>
	/// Template is a plain string rather than an expression.
	/// </summary>
	sealed class DVTextConfig
	{
		public PageReportModel.Style ConnectingLine { get; set; }
		public PageReportModel.DV.LinePosition? LinePosition { get; set; }
		public double? Offset { get; set; }
		public PageReportModel.DV.OverlappingLabels? OverlappingLabels { get; set; }
		public PageReportModel.Style Style { get; set; }
		public PageReportModel.DV.TextPosition? TextPosition { get; set; }
		public string Template { get; set; }
	}

	sealed class DVTooltipConfig
	{
		public string Template { get; set; }
	}

	sealed class DVLineStyle
	{
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Color { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Style { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Width { get; set; }
	}

	/// <summary>
	/// StartAngle and Sweep are integers while Offset, InnerRadius and both opacities are doubles,
	/// and no ranges are enforced here. Action is the same type report items carry.
	/// </summary>
	sealed class DVPlotConfig
	{
		public Action Action { get; set; }
		public bool? BarLines { get; set; }
		public PageReportModel.DV.ClippingMode? ClippingMode { get; set; }
		public double? Offset { get; set; }
		public PageReportModel.DV.ShowNulls? ShowNulls { get; set; }
		public bool? Radial { get; set; }
		public int? StartAngle { get; set; }
		public int? Sweep { get; set; }
		public double? InnerRadius { get; set; }
		public DVLineStyle LineStyle { get; set; }
		public PageReportModel.Style Style { get; set; }
		public bool? SwapAxes { get; set; }
		public bool? Symbols { get; set; }
		public PageReportModel.DV.SymbolShape? SymbolShape { get; set; }
		public PageReportModel.Style SymbolStyle { get; set; }
		public PageReportModel.DV.LineAspect? LineAspect { get; set; }
		public DVTextConfig Text { get; set; }
		public DVTooltipConfig Tooltip { get; set; }
		public double? Opacity { get; set; }
		public double? SymbolOpacity { get; set; }
	}

	/// <summary>
	/// A plot records its chart type three ways, PlotChartType, PlotChartSubtype and PlotType, each
	/// optional and none checked against the others.
	/// </summary>
	sealed class DVPlot
	{
		public string Type => "dvchartplot";
		public PageReportModel.DV.PlotChartType? PlotChartType { get; set; }
		public PageReportModel.DV.PlotChartSubtype? PlotChartSubtype { get; set; }
		public PageReportModel.DV.ChartType? PlotType { get; set; }
		public string PlotName { get; set; }
		public DVPlotEncodings Encodings { get; set; }
		public DVPlotConfig Config { get; set; }
	}

	/// <summary>
	/// Non-sealed base shared by the chart header and footer, which differ only in their fixed Type
	/// string.
	/// </summary>
	class DVHeaderFooter
	{
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Title { get; set; }
		public PageReportModel.Style Style { get; set; }
		public PageReportModel.Style TextStyle { get; set; }
		public double? Height { get; set; }
		public PageReportModel.DV.HAlign? HAlign { get; set; }
		public PageReportModel.DV.VAlign? VAlign { get; set; }
	}

	sealed class DVHeader : DVHeaderFooter
	{
		public string Type => "dvchartheader";
	}

	sealed class DVFooter : DVHeaderFooter
	{
		public string Type => "dvchartfooter";
	}

	/// <summary>
	/// Palette selects a model palette, CustomPalette lists color expressions, and
	/// CustomPaletteInfo holds an id and name with empty-string defaults; nothing here decides
	/// which one takes precedence.
	/// </summary>
	sealed class DVChart : DataRegion
	{
		public override string Type => "dvchart";
		public DVBar Bar { get; set; }
		public DVFooter Footer { get; set; }
		public DVHeader Header { get; set; }
		public DVGlobalLegend Legend { get; set; }
		public PageReportModel.DV.ChartPalette? Palette { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo[] CustomPalette { get; set; }
		public DVPlotArea PlotArea { get; set; }
		public DVPlot[] Plots { get; set; }
		public CustomPaletteInfo CustomPaletteInfo { get; set; }
	}
}
