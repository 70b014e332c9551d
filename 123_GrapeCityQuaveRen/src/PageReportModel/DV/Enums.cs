namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	// The values of the data visualization chart's enumerated properties, stored by name in the
	// report definition; the first value is the default.

	public enum PlotChartType
	{
		None, Custom, Column, Bar, Line, Area, Scatter, Bubble, Pie, Funnel, Pyramid, Gantt, Candlestick, HighLowOpenClose,
		StockHighLow, StockOpenHighLowClose, HighLowClose, Boxplot, Violin, PolarColumn, PolarBar, RadarArea, RadarBubble, RadarLine, RadarScatter,
		// the financial and range plots the designer's overlay field list names (126 DdrDesigner/Tools/DesignTimeConverters.cs)
		DateFinancial, Financial, XBar, Range, RangeBar, RangeArea, WindArrow
	}

	public enum PlotChartSubtype { None, Plain, Clustered, Stacked }

	public enum AggregateType
	{
		None, Sum, Count, CountDistinct, Average, Min, Max, First, List, StandardDeviation, PopulationStandardDeviation, Variance,
		PopulationVariance
	}

	public enum SortType { None, Auto, Ascending, Descending }

	public enum AxisType { X, Y, Category, Value }

	public enum AxisPosition { None, Near, Far, Left, Right }

	public enum AxisMode { Cartesian, Radial, Combine, Separate, Ordinal, Quantitative }

	public enum AxisOverlappingLabels { Auto, None, Rotate45 }

	public enum AxisDateMode { Default }

	public enum ValueScaleType { Linear, Logarithmic, Ordinal, Percentage }

	public enum LegendType { Color, Shape, Size }

	public enum Orientation { Horizontal, Vertical }

	public enum HAlign { Left, Center, Right }

	public enum VAlign { Middle, Top, Bottom }

	public enum SymbolShape { Auto, Default, None, Box, Diamond, Triangle, X, Dot }

	public enum LineAspect { Default, Line, Linear, Polyline, Smooth, Smoothed, Spline, Height }

	public enum LinePosition { Auto, End }

	public enum ClippingMode { None, Clip, Off }

	public enum OverlappingLabels { Auto, None }

	public enum TextPosition { Auto, Inside, Outside }

	public enum TextEncodingTarget { Label }

	public enum ShowNulls { Gaps, None, Zeros }

	public enum TargetProperty { BackgroundColor }

	public enum OverlayType { FourierTrendline }

	public enum DisplayType { Front }

	public enum DetailLevel { Total }

	public enum ReferenceLineAggregateType { Average }

}
