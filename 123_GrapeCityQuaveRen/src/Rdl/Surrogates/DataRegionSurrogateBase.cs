namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	/// <summary>Names shared by the data region surrogates.</summary>
	internal static class DataRegionSurrogateBase
	{
		/// <summary>
		/// The element names read and written by the chart surrogate (<see cref="DVChartSurrogate"/>).
		/// Each constant is the element's own name, as the writer spells it out.
		/// </summary>
		internal static class Elements
		{
			public const string Action = "Action";
			public const string Aggregate = "Aggregate";
			public const string AggregateType = "AggregateType";
			public const string Axes = "Axes";
			public const string Axis = "Axis";
			public const string AxisLine = "AxisLine";
			public const string AxisMode = "AxisMode";
			public const string BackwardForecastPeriod = "BackwardForecastPeriod";
			public const string Bar = "Bar";
			public const string BarLineStyle = "BarLineStyle";
			public const string BarLines = "BarLines";
			public const string BottomWidth = "BottomWidth";
			public const string Caption = "Caption";
			public const string Category = "Category";
			public const string ClippingMode = "ClippingMode";
			public const string Color = "Color";
			public const string Condition = "Condition";
			public const string ConnectingLine = "ConnectingLine";
			public const string CustomLabel = "CustomLabel";
			public const string CustomLabels = "CustomLabels";
			public const string CustomPalette = "CustomPalette";
			public const string DVChart = "DVChart";
			public const string DateMode = "DateMode";
			public const string Detail = "Detail";
			public const string DetailLevel = "DetailLevel";
			public const string Details = "Details";
			public const string Display = "Display";
			public const string End = "End";
			public const string ExcludeNulls = "ExcludeNulls";
			public const string Field = "Field";
			public const string Filters = "Filters";
			public const string Format = "Format";
			public const string ForwardForecastPeriod = "ForwardForecastPeriod";
			public const string Group = "Group";
			public const string Height = "Height";
			public const string Hidden = "Hidden";
			public const string IconColor = "IconColor";
			public const string InnerRadius = "InnerRadius";
			public const string Intercept = "Intercept";
			public const string LabelAngle = "LabelAngle";
			public const string LabelField = "LabelField";
			public const string Labels = "Labels";
			public const string Legend = "Legend";
			public const string LegendRangeOptions = "LegendRangeOptions";
			public const string LegendText = "LegendText";
			public const string Legends = "Legends";
			public const string LineAspect = "LineAspect";
			public const string LinePosition = "LinePosition";
			public const string LogBase = "LogBase";
			public const string MajorGrid = "MajorGrid";
			public const string MajorTicks = "MajorTicks";
			public const string MajorUnit = "MajorUnit";
			public const string Max = "Max";
			public const string MaxHeight = "MaxHeight";
			public const string MaxWidth = "MaxWidth";
			public const string Min = "Min";
			public const string MinorGrid = "MinorGrid";
			public const string MinorTicks = "MinorTicks";
			public const string MinorUnit = "MinorUnit";
			public const string Name = "Name";
			public const string NeckHeight = "NeckHeight";
			public const string NeedlePinWidth = "NeedlePinWidth";
			public const string NeedleWidth = "NeedleWidth";
			public const string Offset = "Offset";
			public const string OffsetX = "OffsetX";
			public const string OffsetY = "OffsetY";
			public const string Opacity = "Opacity";
			public const string Order = "Order";
			public const string Orientation = "Orientation";
			public const string Origin = "Origin";
			public const string Overlap = "Overlap";
			public const string OverlappingLabels = "OverlappingLabels";
			public const string Overlay = "Overlay";
			public const string Overlays = "Overlays";
			public const string Period = "Period";
			public const string Plot = "Plot";
			public const string Plots = "Plots";
			public const string Pointer = "Pointer";
			public const string Pointers = "Pointers";
			public const string Position = "Position";
			public const string Radial = "Radial";
			public const string Reversed = "Reversed";
			public const string Rule = "Rule";
			public const string RuleProperties = "RuleProperties";
			public const string RuleProperty = "RuleProperty";
			public const string Rules = "Rules";
			public const string Scale = "Scale";
			public const string Shape = "Shape";
			public const string ShowNulls = "ShowNulls";
			public const string Size = "Size";
			public const string Sort = "Sort";
			public const string SortingAggregate = "SortingAggregate";
			public const string SortingField = "SortingField";
			public const string Start = "Start";
			public const string StartAngle = "StartAngle";
			public const string Style = "Style";
			public const string Subfield = "Subfield";
			public const string Subfields = "Subfields";
			public const string SwapAxes = "SwapAxes";
			public const string Sweep = "Sweep";
			public const string SymbolOpacity = "SymbolOpacity";
			public const string Symbols = "Symbols";
			public const string Target = "Target";
			public const string TargetProperty = "TargetProperty";
			public const string Template = "Template";
			public const string Text = "Text";
			public const string TextPosition = "TextPosition";
			public const string Texts = "Texts";
			public const string TickMark = "TickMark";
			public const string Title = "Title";
			public const string To = "To";
			public const string Tooltip = "Tooltip";
			public const string TopWidth = "TopWidth";
			public const string Type = "Type";
			public const string UnpivotData = "UnpivotData";
			public const string Value = "Value";
			public const string Values = "Values";
			public const string Visible = "Visible";
			public const string Width = "Width";
		}
	}
}
