namespace Infragistics.Documents.Excel.Charts
{
	/// <summary>Where an axis crosses the other axis.</summary>
	public enum AxisCrosses { Automatic, Custom, Maximum, Minimum }

	/// <summary>The set of axes a series is plotted on.</summary>
	public enum AxisGroup { Primary, Secondary }

	/// <summary>The side of the plot area an axis is drawn on.</summary>
	public enum AxisPosition { Automatic, Bottom, Left, Right, Top }

	/// <summary>The kind of an axis.</summary>
	public enum AxisType { Category, Value, SeriesAxis }

	/// <summary>The shape of the bars or columns of a 3-D chart.</summary>
	public enum BarShape { Box, PyramidToPoint, PyramidToMax, Cylinder, ConeToPoint, ConeToMax }

	/// <summary>The dash pattern of a border; None draws no border.</summary>
	public enum BorderLineStyle { Solid, RoundDot, SquareDot, Dash, DashDot, LongDash, LongDashDot, LongDashDotDot, None }

	/// <summary>How a category axis reads its categories.</summary>
	public enum CategoryType { AutomaticScale, CategoryScale, TimeScale }

	/// <summary>The kinds of chart.</summary>
	public enum ChartType
	{
		Area, Area3D, Area3DStacked, Area3DStacked100, AreaStacked, AreaStacked100,
		Bar3DClustered, Bar3DStacked, Bar3DStacked100, BarClustered, BarOfPie, BarStacked, BarStacked100,
		BoxAndWhisker, Bubble, Bubble3DEffect,
		Column3D, Column3DClustered, Column3DStacked, Column3DStacked100, ColumnClustered, ColumnStacked, ColumnStacked100,
		Combo,
		ConeBarClustered, ConeBarStacked, ConeBarStacked100, ConeCol, ConeColClustered, ConeColStacked, ConeColStacked100,
		CylinderBarClustered, CylinderBarStacked, CylinderBarStacked100, CylinderCol, CylinderColClustered, CylinderColStacked, CylinderColStacked100,
		Doughnut, DoughnutExploded, Funnel, Histogram,
		Line, Line3D, LineMarkers, LineMarkersStacked, LineMarkersStacked100, LineStacked, LineStacked100,
		Pareto, Pie, Pie3D, Pie3DExploded, PieExploded, PieOfPie,
		PyramidBarClustered, PyramidBarStacked, PyramidBarStacked100, PyramidCol, PyramidColClustered, PyramidColStacked, PyramidColStacked100,
		Radar, RadarFilled, RadarMarkers, RegionMap,
		StockHLC, StockOHLC, StockVHLC, StockVOHLC, Sunburst,
		Surface, SurfaceTopView, SurfaceTopViewWireframe, SurfaceWireframe,
		Treemap, Unknown, Waterfall,
		XYScatter, XYScatterLines, XYScatterLinesNoMarkers, XYScatterSmooth, XYScatterSmoothNoMarkers,
	}

	/// <summary>How a chart type is asked about: for the whole chart or for one series.</summary>
	internal enum ChartTypeContext { Default, Series }

	/// <summary>What may still be edited on a protected chart sheet; one bit each.</summary>
	[System.Flags]
	public enum ChartsheetProtectionType { None = 0, Contents = 1, Objects = 2 }

	/// <summary>Where a data label sits relative to its data point.</summary>
	public enum DataLabelPosition { Default, BestFit, Center, InsideBase, InsideEnd, OutsideEnd, Left, Right, Above, Below }

	/// <summary>How empty cells are plotted.</summary>
	public enum DisplayBlanksAs { NotPlotted, Zero, Interpolated }

	/// <summary>The unit the values of a value axis are shown in.</summary>
	public enum DisplayUnit { None, Hundreds, Thousands, TenThousands, HundredThousands, Millions, TenMillions, HundredMillions, Billions, Trillions, Custom, Percentage }

	/// <summary>How a chart element is placed.</summary>
	public enum ElementPosition { Automatic, Custom, Default, TopLeft, TopCenter, TopRight, BottomLeft, BottomCenter, BottomRight }

	/// <summary>Whether error bars end with a cap.</summary>
	public enum EndStyleCap { Cap, NoCap }

	/// <summary>Which way error bars extend from the data point.</summary>
	public enum ErrorBarDirection { Both, Minus, Plus }

	/// <summary>What the size of error bars is.</summary>
	public enum ErrorValueType { FixedValue, Percent, StandardDeviation, StandardError, Custom }

	/// <summary>Which labels a region map shows.</summary>
	public enum GeographicMapLabels { None, BestFit, ShowAll }

	/// <summary>The projection a region map is drawn in.</summary>
	public enum GeographicMapProjection { Mercator, Miller, Robinson, Albers }

	/// <summary>How the regions of a region map are colored.</summary>
	public enum GeographicMapSeriesColor { Sequential, Diverging }

	/// <summary>The area a region map shows.</summary>
	public enum GeographicMappingArea { DataOnly, PostalCode, County, State, CountryRegion, CountryRegionList, World }

	/// <summary>The shape of a gradient fill.</summary>
	public enum GradientType { Linear, Radial, Rectangular, Path }

	/// <summary>The major or minor gridlines of an axis.</summary>
	public enum GridLineType { Major, Minor }

	/// <summary>The horizontal alignment of a title.</summary>
	public enum HorizontalTitleAlignment { Left, Center, Right, Justify, Distributed }

	/// <summary>Which end of the bins of a histogram is inclusive.</summary>
	public enum IntervalClosedSide { Left, Right }

	/// <summary>Where the legend is placed.</summary>
	public enum LegendPosition { Default, Bottom, Corner, Left, Right, Top, Custom }

	/// <summary>The dash pattern of a line; None draws no line.</summary>
	public enum LineStyle { Solid, RoundDot, SquareDot, Dash, DashDot, LongDash, LongDashDot, LongDashDotDot, None }

	/// <summary>The marker drawn at a data point.</summary>
	public enum MarkerStyle { Automatic, None, Circle, Dash, Diamond, Dot, Picture, Plus, Square, Star, Triangle, X }

	/// <summary>How the labels of parent categories of a treemap are laid out.</summary>
	public enum ParentLabelLayout { None, Banner, Overlapping }

	/// <summary>How a picture fills a bar or an area.</summary>
	public enum PictureType { Stretch, Stack, Scale }

	/// <summary>How the quartiles of a box and whisker chart are calculated.</summary>
	public enum QuartileCalculation { ExclusiveMedian, InclusiveMedian }

	/// <summary>The reading order of text.</summary>
	public enum ReadingOrder { Context, LeftToRight, RightToLeft }

	/// <summary>The scale of a value axis.</summary>
	public enum ScaleType { Linear, Logarithmic }

	/// <summary>The kind of chart group a series belongs to.</summary>
	public enum SeriesType
	{
		Area, Bar, Bubble, Contour, Doughnut, HighLowClose, HighLowCloseVolume, Line, OpenCloseVolume,
		OpenHighLowClose, OpenHighLowCloseVolume, Pie, Radar, Scatter, Surface,
	}

	/// <summary>What the colors of a region map follow.</summary>
	public enum SeriesValuesColorBy { NumericalValue, SecondaryCategory }

	/// <summary>The kind of values a series holds.</summary>
	public enum SeriesValuesType { Numeric, String }

	/// <summary>The direction text runs in.</summary>
	public enum TextDirection { Horizontal, Rotated90, Rotated270, Stacked }

	/// <summary>What happens to text wider than its box.</summary>
	public enum TextHorizontalOverflow { Overflow, Clip }

	/// <summary>What happens to text taller than its box.</summary>
	public enum TextVerticalOverflow { Overflow, Ellipsis, Clip }

	/// <summary>The alignment of the labels of a category axis.</summary>
	public enum TickLabelAlignment { Center, Left, Right }

	/// <summary>Where the tick labels of an axis are drawn.</summary>
	public enum TickLabelPosition { NextToAxis, High, Low, None }

	/// <summary>The tick marks of an axis.</summary>
	public enum TickMark { None, Inside, Outside, Cross }

	/// <summary>The unit of a time-scale category axis.</summary>
	public enum TimeUnit { Days, Months, Years }

	/// <summary>The order of a polynomial trendline.</summary>
	public enum TrendlinePolynomialOrder { Second = 2, Third = 3, Fourth = 4, Fifth = 5, Sixth = 6 }

	/// <summary>The kind of a trendline.</summary>
	public enum TrendlineType { Exponential, Linear, Logarithmic, MovingAverage, Polynomial, Power }

	/// <summary>The up or down bars of a line or stock chart.</summary>
	public enum UpDownBarType { Up, Down }

	/// <summary>The vertical alignment of a title.</summary>
	public enum VerticalTitleAlignment { Top, Center, Bottom, Justify, Distributed }

	/// <summary>The walls and floor of a 3-D chart.</summary>
	public enum WallType { All, Back, Side, Floor }

	/// <summary>The kind of the X values of a series.</summary>
	public enum XValuesDataType { Number, String, StringArray }
}
