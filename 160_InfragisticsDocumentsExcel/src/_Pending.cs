// TEMPORARY: types still to be written; each moves to its own file.
namespace Infragistics.Documents.Excel
{
	
	internal enum FormulaType { Array, DataTable, Shared, ArrayFormula, ConditionalFormatFormula, Excel97RGCE, ExternalName, ExternalNamedReferenceFormula, Formula, Name, NamedRef, NamedReferenceFormula, NonArrayFormula, Normal, R1C1, Reference, SharedFormula, StandardNamed }
	internal interface ILegacyShapeData { }
	internal partial class ImageData { }
	public enum ObjectDisplayStyle { ShowAll }
	public enum Orientation { Default, Portrait }
	public enum PageNumbering { Automatic, ContinueFromPreviousWorksheet, UseFirstPageNumber, UseStartPageNumber }
	public enum PaperSize { Letter }
	internal partial class PivotTableInfo { }
	public enum PrintErrors { PrintAsDisplayed }
	public enum PrintNotes { DontPrint }
	internal partial class RoundTripControlData { }
	public enum ScrollBars { Both }
	public enum SeriesChartTypeGroup { Area, AreaStacked, AreaStacked100, BarClustered, BarOfPie, BarStacked, BarStacked100, ColClustered, ColStacked, ColStacked100, Doughnut, Line, LineStacked, LineStacked100, Pie, PieOfPie, Radar, RadarFilled, ScatterSmooth, ScatterStraight, Unsupported }
	internal partial class TokenClass { }
	internal partial class WorkbookReferenceBase { }
}
namespace Infragistics.Documents.Excel.CalcEngine
{
}
namespace Infragistics.Documents.Excel.Charts
{
	public enum DisplayBlanksAs { Interpolated }
	internal enum ChartTypeContext { Default, Series }
	public enum AxisCrosses { Automatic, Custom, Maximum }
	public enum AxisGroup { Primary, Secondary }
	public enum AxisPosition { Automatic, Bottom, Left, Right, Top }
	public enum AxisType { Category, SeriesAxis, Value }
	public enum BarShape { Box, ConeToMax, Cylinder, PyramidToMax }
	public enum BorderLineStyle { Solid, RoundDot, SquareDot, Dash, DashDot, LongDash, LongDashDot, LongDashDotDot, None }
	public enum CategoryType { AutomaticScale }
	public enum ChartType { Area, Area3D, Area3DStacked, Area3DStacked100, AreaStacked, AreaStacked100, Bar3DClustered, Bar3DStacked, Bar3DStacked100, BarClustered, BarOfPie, BarStacked, BarStacked100, BoxAndWhisker, Bubble, Bubble3DEffect, Column3D, Column3DClustered, Column3DStacked, Column3DStacked100, ColumnClustered, ColumnStacked, ColumnStacked100, Combo, ConeBarClustered, ConeBarStacked, ConeBarStacked100, ConeCol, ConeColClustered, ConeColStacked, ConeColStacked100, CylinderBarClustered, CylinderBarStacked, CylinderBarStacked100, CylinderCol, CylinderColClustered, CylinderColStacked, CylinderColStacked100, Doughnut, DoughnutExploded, Funnel, Histogram, Line, Line3D, LineMarkers, LineMarkersStacked, LineMarkersStacked100, LineStacked, LineStacked100, Pareto, Pie, Pie2D, Pie3D, Pie3DExploded, PieExploded, PieOfPie, PyramidBarClustered, PyramidBarStacked, PyramidBarStacked100, PyramidCol, PyramidColClustered, PyramidColStacked, PyramidColStacked100, Radar, RadarFilled, RadarMarkers, RegionMap, StockHLC, StockOHLC, StockVHLC, StockVOHLC, Sunburst, Surface, SurfaceContour, SurfaceTopView, SurfaceTopViewWireframe, SurfaceWireframe, Treemap, Unknown, Waterfall, XYScatter, XYScatterLines, XYScatterLinesNoMarkers, XYScatterNoSmooth, XYScatterSmooth, XYScatterSmoothNoMarkers }
	public enum ChartsheetProtectionType { Contents, Objects }
	public enum DataLabelPosition { Above, Center, InsideBase }
	public enum DisplayUnit { None, Percentage }
	public enum ElementPosition { Automatic, Default, TopCenter }
	public enum EndStyleCap { NoCap }
	public enum ErrorBarDirection { Both, Minus, Plus }
	public enum ErrorValueType { FixedValue, Percent, StandardDeviation, StandardError }
	public enum GeographicMapLabels { None }
	public enum GeographicMapProjection { Mercator, Miller, Robinson, Albers }
	public enum GeographicMapSeriesColor { Sequential, Diverging }
	public enum GeographicMappingArea { DataOnly, PostalCode, County, State, CountryRegion, CountryRegionList, World }
	public enum GradientType { Linear, Radial, Rectangular, Path }
	public enum GridLineType { Major, Minor }
	public enum HorizontalTitleAlignment { Center }
	public enum IntervalClosedSide { Right }
	public enum LegendPosition { Default }
	public enum LineStyle { Solid, RoundDot, SquareDot, Dash, DashDot, LongDash, LongDashDot, LongDashDotDot, None }
	public enum MarkerStyle { Automatic, Circle, None }
	public enum ParentLabelLayout { Overlapping }
	public enum PictureType { Scale }
	public enum QuartileCalculation { ExclusiveMedian, InclusiveMedian }
	public enum ReadingOrder { Context }
	public enum ScaleType { Linear, Logarithmic }
	public enum SeriesType { Area, Bar, Bubble, Contour, Doughnut, HighLowClose, HighLowCloseVolume, Line, OpenCloseVolume, OpenHighLowClose, OpenHighLowCloseVolume, Pie, Radar, Scatter, Surface }
	public enum SeriesValuesColorBy { NumericalValue, SecondaryCategory }
	public enum SeriesValuesType { Numeric, String }
	public enum TextDirection { Horizontal }
	public enum TextHorizontalOverflow { Clip }
	public enum TextVerticalOverflow { Ellipsis }
	public enum TickLabelAlignment { Center }
	public enum TickLabelPosition { High, NextToAxis }
	public enum TickMark { Cross, Inside, None }
	public enum TimeUnit { Months }
	public enum TrendlinePolynomialOrder { Second }
	public enum TrendlineType { Linear, MovingAverage, Polynomial }
	public enum UpDownBarType { Down, Up }
	public enum VerticalTitleAlignment { Center }
	public enum WallType { All, Back, Floor, Side }
	public enum XValuesDataType { Number, Numeric, String, StringArray }
}
namespace Infragistics.Documents.Excel.ConditionalFormatting
{
	public enum ColorScaleCriterionThreshold { Maximum, Midpoint, Minimum }
	public enum ColorScaleType { ThreeColor, TwoColor }
	public enum DataBarAxisPosition { Automatic, Midpoint, None }
	public enum DataBarDirection { Context, LeftToRight, RightToLeft }
	public enum DataBarFillType { Gradient }
	public enum DataBarNegativeBarColorType { Color, SameAsPositive }
	public enum FormatConditionAboveBelow { AboveAverage, AboveStandardDeviation, BelowAverage, BelowStandardDeviation, EqualAboveAverage, EqualBelowAverage }
	public enum FormatConditionIcon { BlackCircle, BlackCircleWithBorder, CircleWithOneWhiteQuarter, CircleWithThreeWhiteQuarters, CircleWithTwoWhiteQuarters, FourBars, FourFilledBoxes, GoldStar, GrayCircle, GrayDownArrow, GrayDownInclineArrow, GraySideArrow, GrayUpArrow, GrayUpInclineArrow, GreenCheck, GreenCheckSymbol, GreenCircle, GreenFlag, GreenTrafficLight, GreenUpArrow, GreenUpTriangle, HalfGoldStar, NoCellIcon, OneBar, OneFilledBox, PinkCircle, RedCircle, RedCircleWithBorder, RedCross, RedCrossSymbol, RedDiamond, RedDownArrow, RedDownTriangle, RedFlag, RedTrafficLight, SilverStar, ThreeBars, ThreeFilledBoxes, TwoBars, TwoFilledBoxes, WhiteCircleAllWhiteQuarters, YellowCircle, YellowDash, YellowDownInclineArrow, YellowExclamation, YellowExclamationSymbol, YellowFlag, YellowSideArrow, YellowTrafficLight, YellowTriangle, YellowUpInclineArrow, ZeroBars, ZeroFilledBoxes }
	public enum FormatConditionIconSet { IconSet3Arrows, IconSet3ArrowsGray, IconSet3Flags, IconSet3Signs, IconSet3Stars, IconSet3Symbols, IconSet3Symbols2, IconSet3TrafficLights1, IconSet3TrafficLights2, IconSet3Triangles, IconSet4Arrows, IconSet4ArrowsGray, IconSet4Rating, IconSet4RedToBlack, IconSet4TrafficLights, IconSet5Arrows, IconSet5ArrowsGray, IconSet5Boxes, IconSet5Quarters, IconSet5Rating, IconSetNoIcon, Icons }
	public enum FormatConditionNotificationType { NoneRquired, WhenAnyCellChanges, WhenCellInRegionChanges }
	public enum FormatConditionOperator { Between, Equal, Greater, GreaterEqual, Less, LessEqual, NotBetween, NotEqual }
	public enum FormatConditionTextOperator { BeginsWith, Contains, DoesNotContain, EndsWith }
	public enum FormatConditionTimePeriod { LastMonth, LastSevenDays, LastWeek, NextMonth, NextWeek, ThisMonth, ThisWeek, Today, Tomorrow, Yesterday }
	public enum FormatConditionTopBottom { Bottom, Top }
	public enum FormatConditionType { Average, Blanks, CellValue, ColorScale, DataBar, DuplicateValues, Errors, Expression, IconSets, NoBlanks, NoErrors, Rank, TextString, TimePeriod, UniqueValues }
	public enum FormatConditionValueType { AutomaticMaximum, AutomaticMinimum, Formula, HighestValue, LowestValue, Number, Percentage, Percentile }
	public enum ThresholdComparison { GreaterThan, GreaterThanOrEqualTo }
}
namespace Infragistics.Documents.Excel.Sparklines
{
	public enum SparklineAxisMinMax { Custom }
	public enum SparklineDisplayBlanksAs { Gap, Zero, Span }
	public enum SparklineType { Line, Column, Stacked }
}
namespace Infragistics.Documents.OfficeOpenXml.Core
{
	public enum ShapeType { Diamond, Ellipse, Heart, HostControl, IrregularSeal1, IrregularSeal2, LightningBolt, Line, Pentagon, PictureFrame, Rectangle, RightTriangle, StraightConnector1 }
	public enum ST_ShapeType { diamond, ellipse, heart, irregularSeal1, irregularSeal2, lightningBolt, line, pentagon, rect, rtTriangle, straightConnector1 }
}
namespace Infragistics.Documents.OfficeOpenXml.Excel
{
	public enum ST_DynamicFilterType { ToDay, Tomorrow, Yesterday, lastMonth, lastQuarter, lastWeek, lastYear, nextMonth, nextQuarter, nextWeek, nextYear, thisMonth, thisQuarter, thisWeek, thisYear, yearToDate }
	public enum ST_IconSetType { _3Arrows, _3ArrowsGray, _3Flags, _3TrafficLights1, _3TrafficLights2, _3Signs, _3Symbols, _3Symbols2, _4Arrows, _4ArrowsGray, _4RedToBlack, _4Rating, _4TrafficLights, _5Arrows, _5ArrowsGray, _5Rating, _5Quarters, _3Stars, _3Triangles, _5Boxes, NoIcons }
}

namespace Infragistics.Documents.Core.Packaging { internal interface IPackageRelationship {} }
namespace Infragistics.Documents.Excel.Serialization.BIFF8.EscherRecords { internal interface IEscherRecord {} }
namespace Infragistics.Documents.Excel.Serialization.DXF { internal class _X {} }
namespace Infragistics.Documents.Core.Serialization.OpenXml { internal class _X {} }
