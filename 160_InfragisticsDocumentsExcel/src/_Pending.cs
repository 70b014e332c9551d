// TEMPORARY: types still to be written; each moves to its own file.
namespace Infragistics.Documents.Core
{
	internal partial class BinaryData { }
}
namespace Infragistics.Documents.Excel
{
	internal partial class ArrayFormula { }
	
	public partial class CellFill { }
	public enum CellFormatValue { Alignment, BottomBorderColorInfo, BottomBorderStyle, LeftBorderColorInfo, LeftBorderStyle, RightBorderColorInfo, RightBorderStyle, TopBorderColorInfo, TopBorderStyle, _EndValue }
	internal partial class CellShiftOperation { }
	internal partial class CustomView { }
	internal partial class DataValidationRule { }
	public partial class DataValidationRuleCollection { }
	public abstract partial class DisplayOptions : DisplayOptionsBase { }
	public enum FontUnderlineStyle { Default, Double, DoubleAccounting, None, Single, SingleAccounting }
	internal partial class FormatLimitErrors { }
	public partial class FormattedString { }
	public enum FormulaType { ArrayFormula, ConditionalFormatFormula, Excel97RGCE, ExternalName, ExternalNamedReferenceFormula, Formula, Name, NamedRef, NamedReferenceFormula, NonArrayFormula, Normal, R1C1, Reference, SharedFormula, StandardNamed }
	internal partial class GenericCachedCollection<T0> { }
	internal partial class GenericCachedCollectionEx<T0> { }
	internal partial class HiddenColumnCollection { }
	internal partial class HiddenRowCollection { }
	internal interface ILegacyShapeData { }
	internal interface ISortable { }
	public interface IWorkbookFont { }
	public interface IWorksheetCellFormat { }
	internal partial class ImageData { }
	internal partial class IndexRange { }
	public partial class NamedReference { }
	public enum ObjectDisplayStyle { ShowAll }
	public enum Orientation { Default, Portrait }
	public enum PageNumbering { Automatic, ContinueFromPreviousWorksheet, UseFirstPageNumber, UseStartPageNumber }
	public enum PaneLocation { TopLeft }
	public enum PaperSize { Letter }
	internal partial class PivotTableInfo { }
	public enum PrintErrors { PrintAsDisplayed }
	public enum PrintNotes { DontPrint }
	public partial class PrintOptions { }
	internal partial class RegionLookupTable<T0> { }
	internal partial class RoundTripControlData { }
	public enum ScrollBars { Both }
	public enum SeriesChartTypeGroup { Area, AreaStacked, AreaStacked100, BarClustered, BarOfPie, BarStacked, BarStacked100, ColClustered, ColStacked, ColStacked100, Doughnut, Line, LineStacked, LineStacked100, Pie, PieOfPie, Radar, RadarFilled, ScatterSmooth, ScatterStraight, Unsupported }
	public abstract partial class SheetProtection { }
	internal abstract partial class SingleTargetFormula : Formula { internal SingleTargetFormula():base(null){} }
	public enum StyleCategory { Custom }
	internal partial class TokenClass { }
	public partial class WorkbookColorInfo { }
	internal partial class WorkbookFontData { }
	internal partial class WorkbookFontProxy { internal enum PropertyIds {} }
	internal partial class WorkbookReferenceBase { }
	public enum WorkbookThemeColorType { Accent1, Accent2, Accent3, Accent4, Accent5, Accent6, Dark1, Dark2, FollowedHyperlink, Hyperlink, Light1, Light2 }
	internal partial class WorksheetCellComment { }
	internal partial class WorksheetCellFormatData { }
	public enum WorksheetCellFormatOptions { ApplyAlignmentFormatting, ApplyBorderFormatting, ApplyFillFormatting, ApplyFontFormatting, ApplyNumberFormatting, ApplyProtectionFormatting, None }
	internal abstract partial class WorksheetCellFormatProxy { public virtual void AfterSet(GenericCachedCollection<WorksheetCellFormatData> c){} public virtual GenericCachedCollection<WorksheetCellFormatData> BeforeSet(bool w){throw null;} protected abstract ChangeInfo[] ChangeInfos{get;} protected internal abstract ExcelChangeAction ChangeType{get;} public virtual WorksheetCellFormatData Element{get{throw null;}} protected internal abstract Worksheet Worksheet{get;} }
	public partial class WorksheetColumn : RowColumnBase { internal WorksheetColumn(Worksheet w, short i):base(w,i){} public override bool Hidden{get;set;} }
	internal partial class WorksheetColumnBlock { }
	public partial class WorksheetDataTableCollection { }
	public partial class WorksheetDisplayOptions { }
	internal partial class WorksheetElementResizeState { }
	internal partial class WorksheetMergedCellsRegion { }
	public partial class WorksheetMergedCellsRegionCollection { }
	public partial class WorksheetProtection { }
	internal partial class WorksheetReferenceCollection { }
	public partial class WorksheetRegion { }
	internal partial class WorksheetResizeInfo { }
	public partial class WorksheetShapeCollection { }
	public abstract partial class WorksheetShapeGroupBase : WorksheetShape { }
	public abstract partial class WorksheetShapeWithText : WorksheetShape { internal WorksheetShapeWithText(){} internal WorksheetShapeWithText(bool b):base(b){} }
	internal partial class WorksheetTable { }
	public partial class WorksheetTableCollection { }
}
namespace Infragistics.Documents.Excel.CalcEngine
{
	internal partial class ValueFormatter { }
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
	public enum BorderLineStyle { None }
	public enum CategoryType { AutomaticScale }
	public enum ChartType { Area, Area3D, Area3DStacked, Area3DStacked100, AreaStacked, AreaStacked100, Bar3DClustered, Bar3DStacked, Bar3DStacked100, BarClustered, BarOfPie, BarStacked, BarStacked100, BoxAndWhisker, Bubble, Bubble3DEffect, Column3D, Column3DClustered, Column3DStacked, Column3DStacked100, ColumnClustered, ColumnStacked, ColumnStacked100, Combo, ConeBarClustered, ConeBarStacked, ConeBarStacked100, ConeCol, ConeColClustered, ConeColStacked, ConeColStacked100, CylinderBarClustered, CylinderBarStacked, CylinderBarStacked100, CylinderCol, CylinderColClustered, CylinderColStacked, CylinderColStacked100, Doughnut, DoughnutExploded, Funnel, Histogram, Line, Line3D, LineMarkers, LineMarkersStacked, LineMarkersStacked100, LineStacked, LineStacked100, Pareto, Pie, Pie2D, Pie3D, Pie3DExploded, PieExploded, PieOfPie, PyramidBarClustered, PyramidBarStacked, PyramidBarStacked100, PyramidCol, PyramidColClustered, PyramidColStacked, PyramidColStacked100, Radar, RadarFilled, RadarMarkers, RegionMap, StockHLC, StockOHLC, StockVHLC, StockVOHLC, Sunburst, Surface, SurfaceContour, SurfaceTopView, SurfaceTopViewWireframe, SurfaceWireframe, Treemap, Unknown, Waterfall, XYScatter, XYScatterLines, XYScatterLinesNoMarkers, XYScatterNoSmooth, XYScatterSmooth, XYScatterSmoothNoMarkers }
	public enum ChartsheetProtectionType { Contents, Objects }
	public enum DataLabelPosition { Above, Center, InsideBase }
	public enum DisplayUnit { None, Percentage }
	public enum ElementPosition { Automatic, Default, TopCenter }
	public enum EndStyleCap { NoCap }
	public partial class ErrorBarDirection { }
	public enum ErrorValueType { FixedValue, Percent, StandardDeviation, StandardError }
	public enum GeographicMapLabels { None }
	public partial class GeographicMapProjection { }
	public partial class GeographicMapSeriesColor { }
	public partial class GeographicMappingArea { }
	public partial class GradientType { }
	public enum GridLineType { Major, Minor }
	public enum HorizontalTitleAlignment { Center }
	public enum IntervalClosedSide { Right }
	public enum LegendPosition { Default }
	public partial class LineStyle { }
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
	public partial class DataBarDirection { }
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
	public partial class ThresholdComparison { }
}
namespace Infragistics.Documents.Excel.Filtering
{
	public partial class AverageFilter { }
	public enum AverageFilterType { AboveAverage }
	public enum CalendarType { Gregorian }
	public enum ConditionalOperator { And, Or }
	public partial class CustomFilter { }
	public partial class CustomFilterCondition { }
	public partial class DatePeriodFilter { }
	public partial class DatePeriodFilterType { }
	public abstract partial class DateRangeFilter : Filter { internal DateRangeFilter(IFilterable o):base(o){} internal DateRangeFilter(IFilterable o, System.DateTime s, System.DateTime e):base(o){} internal virtual void ReinitializeRangeHelper(out System.DateTime s, out System.DateTime e){throw null;} internal virtual Infragistics.Documents.OfficeOpenXml.Excel.ST_DynamicFilterType Type2007{get{throw null;}} }
	public partial class FillFilter { }
	public abstract partial class Filter { internal Filter(IFilterable o){} internal abstract Filter Clone(IFilterable o); internal virtual bool HasSameData(Filter f){throw null;} internal virtual bool MeetsCriteria(Worksheet w, WorksheetRow r, int ri, short c){throw null;} }
	public partial class FixedDateGroup { }
	public partial class FixedValuesFilter { }
	public partial class FontColorFilter { }
	public enum RelativeDateRangeDuration { Day, Month, Quarter, Week, Year }
	public enum RelativeDateRangeOffset { Current, Next, Previous, ThisYear, Tomorrow, Yesterday }
	public partial class TopOrBottomFilter { }
	public enum TopOrBottomFilterType { TopValues }
}
namespace Infragistics.Documents.Excel.FormulaUtilities.CalcEngine
{
	internal interface IExcelCalcReference { }
	internal interface IExcelCalcReferenceCollectionEx { }
	internal abstract partial class RefBase { public virtual bool CanOwnFormula{get{throw null;}} public virtual short ColumnIndex{get{throw null;}} public virtual object Context{get{throw null;}} public virtual string ElementName{get{throw null;}} public virtual SingleTargetFormula Formula{get{throw null;}} public virtual System.Collections.Generic.IList<WorksheetRegion> GetRegionGroup(){throw null;} public virtual bool IntersectsWith(Worksheet w, WorksheetRegionAddress a){throw null;} public virtual IExcelCalcReferenceCollectionEx Predecessors{get{throw null;}} public virtual WorksheetRow Row{get{throw null;}} protected virtual void SetFormula(SingleTargetFormula f){} protected virtual void SetValue(Infragistics.Documents.Excel.CalcEngine.ExcelCalcValue v){} protected virtual Infragistics.Documents.Excel.CalcEngine.ExcelCalcValue ValueInternal{get{throw null;}} public virtual Workbook Workbook{get{throw null;}} public virtual void AddSuccessor(RefBase s){} public virtual bool ContainsReference(IExcelCalcReference r){throw null;} protected virtual bool EqualsReferenceHelper(IExcelCalcReference r){throw null;} public virtual bool IsSubsetReference(IExcelCalcReference r){throw null;} protected virtual bool ShouldAddFormulaToCalcNetwork{get{throw null;}} }
}
namespace Infragistics.Documents.Excel.Sorting
{
	public abstract partial class SortSettings<T0> { internal virtual void OnSortSettingsModified(){} protected virtual void InitializeRegion(){} internal virtual WorksheetSortType SortTypeInternal{get{throw null;}} }
}
namespace Infragistics.Documents.Excel.Sparklines
{
	public enum SparklineAxisMinMax { Custom }
	public partial class SparklineDisplayBlanksAs { }
	public partial class SparklineType { }
}
namespace Infragistics.Documents.OfficeOpenXml.Core
{
	public enum ShapeType { Diamond, Ellipse, Heart, HostControl, IrregularSeal1, IrregularSeal2, LightningBolt, Line, Pentagon, PictureFrame, Rectangle, RightTriangle, StraightConnector1 }
	public enum ST_ShapeType { diamond, ellipse, heart, irregularSeal1, irregularSeal2, lightningBolt, line, pentagon, rect, rtTriangle, straightConnector1 }
}
namespace Infragistics.Documents.OfficeOpenXml.Excel
{
	public enum ST_DynamicFilterType { ToDay, Tomorrow, Yesterday, lastMonth, lastQuarter, lastWeek, lastYear, nextMonth, nextQuarter, nextWeek, nextYear, thisMonth, thisQuarter, thisWeek, thisYear, yearToDate }
	public enum ST_IconSetType { NoIcons, ThreeArrows, TrafficLights, _3TrafficLights1 }
}
namespace Infragistics.Imaging
{
	public enum ImageFormat { Bmp, BmpGuid, Dib, DibGuid, Emf, EmfGuid, Gif, GifGuid, Jpeg, JpegGuid, MemoryBmp, Png, PngGuid, Tiff, TiffGuid, Wmf, WmfGuid }
}

namespace Infragistics.Documents.Excel { public enum PositioningOptions { None } }
namespace Infragistics.Documents.Core.Packaging { internal interface IPackageRelationship {} }
namespace Infragistics.Documents.Excel.Serialization { internal enum BiffSheetType {} internal class WorkbookLoadManager {} internal class WorkbookSaveManager {} }
namespace Infragistics.Documents.Excel { public partial class WorksheetShape { internal WorksheetShape(){} internal WorksheetShape(bool b){} internal virtual TResult Accept<TArg,TResult>(IWorksheetShapeVisitor<TArg,TResult> v, TArg a = default(TArg)){throw null;} internal virtual bool IsConnector{get{throw null;}} internal virtual Infragistics.Documents.OfficeOpenXml.Core.ShapeType? Type2003{get{throw null;}} internal virtual Infragistics.Documents.OfficeOpenXml.Core.ST_ShapeType? Type2007{get{throw null;}} internal virtual bool HasFillAndOutlineInitially{get{throw null;}} public virtual void ClearUnknownData(){} internal virtual bool CanBeAddedToShapesCollection{get{throw null;}} internal virtual void InitializeDefaults(){} internal virtual void VerifyOrientationChange(){} public virtual Sheet Sheet{get{throw null;}} public Workbook Workbook{get{throw null;}} } }
namespace Infragistics.Documents.Excel.Serialization.BIFF8.EscherRecords { internal interface IEscherRecord {} }
