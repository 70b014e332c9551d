/*
 * Supplies the fallback values the mappers substitute when a designer-side property arrives as
 * null, as in CheckBoxMapper and ImageMapper, which write expressions like checkBox.Checked ??
 * Defaults.Checked. Some fields are const, so their values are copied into each using site at
 * compile time. The ExpressionInfo fields have to be static readonly because they are objects
 * built at type initialization, and each one is a single instance handed to every model object
 * assigned from it. Lengths are kept as unit-suffixed strings such as "0.25in" or as
 * ExpressionInfo values, so callers pass them on without converting units.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.Expressions;
using System;

namespace GrapeCity.QuaveRen.Rdl.Json
{
	/// <summary>
	/// Static class with no methods: every field is const or readonly, so no value changes after
	/// type initialization.
	/// </summary>
	internal static class Defaults
	{
		public const bool KeepTogether = false;
		public const string LayerName = "default";
		public const string ReportDataElementName = "Report";
		/// <summary>
		/// These sizes are independent strings. With an 8.5in page width and 0in margins, the 6.5in
		/// report width leaves 2in of horizontal room, and changing one of them does not adjust the
		/// others.
		/// </summary>
		public const string ReportWidth = "6.5in";
		public const string PageWidth = "8.5in";
		public const string PageHeight = "11in";
		public const string Margin = "0in";
		public const string ColumnSpacing = "0.5in";

		/// <summary>
		/// Enum values can be const because enums are constant types, unlike the ExpressionInfo
		/// defaults further down.
		/// </summary>
		public const PaperOrientation PageOrientation = PaperOrientation.Portrait;

		/// <summary>
		/// Layer designer defaults: unlocked, zero transparency, visible, data fields shown, and
		/// all target devices.
		/// </summary>
		public const bool LayerDesignerLock = false;
		public const float LayerDesignerTransparency = 0f;
		public const bool LayerDesignerVisible = true;
		public const bool LayerDesignerDataFieldVisible = true;
		public const TargetDevices LayerTargetDevice = TargetDevices.All;

		/// <summary>
		/// Page header and footer sections start 0.25in tall and print on both the first and the
		/// last page.
		/// </summary>
		public const string PageSectionHeight = "0.25in";
		public const bool PrintOnFirstPage = true;
		public const bool PrintOnLastPage = true;

		public const string BodySectionHeight = "2in";
		public const bool NewSection = false;
		public const bool ThrowIfPlaceHoldersEmpty = false;
		public const bool PrintFooterAtBottom = false;

		/// <summary>
		/// Plain report items neither grow nor shrink by default; the band defaults at the end of
		/// the class differ for growing and keep-together.
		/// </summary>
		public const bool CanGrow = false;
		public const bool CanShrink = false;
		/// <summary>
		/// A span of 1 covers only the cell's own row or column, and one level and one body are the
		/// starting counts.
		/// </summary>
		public const int RowSpan = 1;
		public const int ColSpan = 1;
		public const string RowHeight = "0.25in";
		public const int LevelCount = 1;
		public const int BodyCount = 1;
		public const bool RepeatToFill = false;
		public const bool RepeatOnNewPage = false;
		public const bool RepeatColumnHeaders = false;
		public const bool RepeatRowHeaders = false;
		/// <summary>
		/// Zero groups before row headers and zero frozen rows and columns leave nothing pinned by
		/// default.
		/// </summary>
		public const int GroupsBeforeRowHeaders = 0;
		public const int FrozenRows = 0;
		public const int FrozenColumns = 0;

		public static readonly SortByDirection SortByDirection = SortByDirection.Ascending;
		/// <summary>
		/// General data element output is Auto, but groupings and data instances below default to
		/// Output instead.
		/// </summary>
		public static readonly DataElementOutput DataElementOutput = DataElementOutput.Auto;
		public static readonly BreakLocation PageBreak = BreakLocation.None;
		public static readonly DataElementStyle ReportDataElementStyle = DataElementStyle.AttributeNormal;
		public static readonly CollateBy CollateBy = CollateBy.Simple;
		/// <summary>
		/// Parsed once when the class is first touched. If any Parse here threw, that first access
		/// to any Defaults field would fail with a TypeInitializationException.
		/// </summary>
		public static readonly ExpressionInfo Omit = ExpressionInfo.Parse("false");
		public static readonly DataElementOutput GroupingDataElementOutput = DataElementOutput.Output;
		public static readonly ExpressionInfo PageBreakDisabled = ExpressionInfo.Parse("false");
		public static readonly FilterOperator Operator = FilterOperator.Equal;
		public const MergePolicy AutoMergeMode = MergePolicy.Never;


		// ActionInfo
		public static readonly DataElementStyle DataElementStyle = DataElementStyle.Auto;

		// Chart
		public static readonly ExpressionInfo InitialToggleState = ExpressionInfo.Parse("false");

		// CheckBox
		public static readonly ExpressionInfo Checked = ExpressionInfo.Parse("false");
		public static readonly CheckAlignment CheckAlignment = CheckAlignment.MiddleLeft;
		public static readonly Design.CheckStyle CheckStyle = Design.CheckStyle.Check;
		/// <summary>
		/// Built through ExpressionInfo's string conversion operator rather than Parse, as are the
		/// tick sizes further down.
		/// </summary>
		public static readonly ExpressionInfo CheckSize = (ExpressionInfo)"10pt";

		public static readonly double MaxWidthHeight = 1;

		/// <summary>
		/// Input field defaults: Text input type, tab index 0, and every flag (multiline, password,
		/// read-only, required, spell check) off.
		/// </summary>
		public static readonly Design.InputType InputType = Design.InputType.Text;
		public static readonly int TabIndex = 0;
		public static readonly bool Multiline = false;
		public static readonly bool Password = false;
		public static readonly bool Readonly = false;
		public static readonly bool Required = false;
		public static readonly bool SpellCheck = false;


		/// <summary>
		/// The bottom and top widths equal the bar width at 0.55, so a default bar has the same
		/// width at both ends.
		/// </summary>
		public static readonly double ChartBarNeckHeight = 1;
		public static readonly double ChartBarOverlap = 0;
		public static readonly double ChartBarWidth = 0.55;
		public static readonly double ChartBarBottomWidth = 0.55;
		public static readonly double ChartBarTopWidth = 0.55;

		/// <summary>
		/// The chart legend defaults to visible, horizontal, placed on the right, with wrapping on.
		/// </summary>
		public static readonly bool ChartLegendHidden = false;
		public static readonly Orientation ChartLegendOrientation = Orientation.Horizontal;
		public static readonly Position ChartLegendPosition = Position.Right;
		public static readonly bool ChartLegendWrapping = true;

		/// <summary>
		/// Axis defaults: axis line and labels shown, a 0 label angle, no grids, no ticks, and a
		/// linear scale on the X axis.
		/// </summary>
		public static readonly ChartPalette ChartPalette = ChartPalette.Office;
		public static readonly bool ChartAxisAxisLine = true;
		public static readonly int ChartAxisLabelAngle = 0;
		public static readonly bool ChartAxisLabels = true;
		public static readonly double ChartAxisLogBase = 10;
		public static readonly bool ChartAxisMajorGrid = false;
		public static readonly TickMark ChartAxisMajorTicks = TickMark.None;
		/// <summary>
		/// Major ticks are 4pt and minor ticks are 2pt, half the size, even though both tick kinds
		/// default to None.
		/// </summary>
		public static readonly ExpressionInfo ChartAxisMajorTicksSize = (ExpressionInfo)"4pt";
		public static readonly bool ChartAxisMinorGrid = false;
		public static readonly TickMark ChartAxisMinorTicks = TickMark.None;
		public static readonly ExpressionInfo ChartAxisMinorTicksSize = (ExpressionInfo)"2pt";
		public static readonly AxisOverlappingLabels ChartAxisOverlappingLabels = AxisOverlappingLabels.Auto;
		public static readonly AxisPosition ChartAxisPosition = AxisPosition.Near;
		public static readonly bool ChartAxisReversed = false;
		public static readonly ValueScaleType ChartAxisScale = ValueScaleType.Linear;
		public static readonly AxisType ChartAxisType = AxisType.X;

		/// <summary>
		/// The plot legend uses the same hidden, orientation and position values as the chart
		/// legend above, plus a black color-type icon.
		/// </summary>
		public static readonly bool ChartPlotLegendHidden = false;
		public static readonly Orientation ChartPlotLegendOrientation = Orientation.Horizontal;
		public static readonly Position ChartPlotLegendPosition = Position.Right;
		public static readonly ExpressionInfo ChartPlotLegendIconColor = ExpressionInfo.Parse("Black");
		public static readonly LegendType ChartPlotLegendType = LegendType.Color;

		public static readonly bool ChartPlotConfigBarLines = false;
		public static readonly ClippingMode ChartPlotConfigClippingMode = ClippingMode.Clip;
		public static readonly double ChartPlotConfigOffset = 0;
		public static readonly double ChartPlotConfigInnerRadius = 0;
		public static readonly LineAspect ChartPlotConfigLineAspect = LineAspect.Default;
		public static readonly AxisMode ChartPlotConfigAxisMode = AxisMode.Cartesian;
		public static readonly ShowNulls ChartPlotConfigShowNulls = ShowNulls.Gaps;
		public static readonly int ChartPlotConfigStartAngle = 0;
		public static readonly bool ChartPlotConfigSwapAxes = false;
		/// <summary>
		/// A start angle of 0 with a sweep of 360 covers a full circle from angle 0; a sweep of 180
		/// with the same start would cover half.
		/// </summary>
		public static readonly int ChartPlotConfigSweep = 360;
		public static readonly bool ChartPlotConfigSymbols = false;
		public static readonly SymbolShape ChartPlotConfigSymbolShape = SymbolShape.Auto;
		public static readonly int ChartPlotConfigOpacity = 1;
		/// <summary>
		/// Rule condition and value both use ExpressionInfo.EmptyString, paired with
		/// BackgroundColor as the target property.
		/// </summary>
		public static readonly ExpressionInfo ChartPlotConfigRuleCondition = ExpressionInfo.EmptyString;
		public static readonly TargetProperty ChartPlotConfigRulePropertyTarget = TargetProperty.BackgroundColor;
		public static readonly ExpressionInfo ChartPlotConfigRulePropertyValue = ExpressionInfo.EmptyString;
		public static readonly LinePosition ChartPlotConfigTextLinePosition = LinePosition.Auto;
		public static readonly double ChartPlotConfigTextOffset = 0;
		public static readonly OverlappingLabels ChartPlotConfigTextOverlappingLabels = OverlappingLabels.Auto;
		public static readonly TextPosition ChartPlotConfigTextPosition = TextPosition.Auto;
		/// <summary>
		/// Text and tooltip templates default to string.Empty rather than null.
		/// </summary>
		public static readonly string ChartPlotConfigTextTemplate = string.Empty;
		public static readonly string ChartPlotConfigTooltipTemplate = string.Empty;
		/// <summary>
		/// Encoding defaults apply no aggregate, no grouping and no sorting, and keep nulls.
		/// </summary>
		public static readonly AggregateType ChartPlotEncodingAggregate = AggregateType.None;
		public static readonly bool ChartPlotEncodingExcludeNulls = false;
		public static readonly ValueAggregateEncoding.DetailEncoding.GroupType ChartPlotEncodingGroup = ValueAggregateEncoding.DetailEncoding.GroupType.None;
		public static readonly SortType ChartPlotEncodingSort = SortType.None;
		public static readonly ExpressionInfo ChartPlotEncodingSortingField = ExpressionInfo.EmptyString;
		/// <summary>
		/// The default plot is named "Plot" and uses the Bar chart type.
		/// </summary>
		public static readonly string ChartPlotName = "Plot";
		public static readonly ChartType ChartPlotType = ChartType.Bar;

		/// <summary>
		/// Plot chart type and subtype defaults, Custom and Plain.
		/// </summary>
		public static readonly PlotChartType PlotChartType = PlotChartType.Custom;
		public static readonly PlotChartSubtype PlotChartSubtype = PlotChartSubtype.Plain;

		public static readonly DataElementOutput DataInstanceElementOutput = DataElementOutput.Output;

		// DataRegion
		public static readonly KeepWithGroup KeepWithGroup = KeepWithGroup.None;

		// Document
		public static readonly LayoutDirection LayoutDirection = LayoutDirection.LTR;

		// ExpressionInfo
		public static readonly ExpressionInfo HorizontalAlignment = ExpressionInfo.Parse("Left");
		/// <summary>
		/// ImageMapper falls back to these two expressions, Left and Top, when a designer image has
		/// no alignment.
		/// </summary>
		public static readonly ExpressionInfo VerticalAlignment = ExpressionInfo.Parse("Top");

		// Image
		public static readonly ImageSizing Sizing = ImageSizing.AutoSize;
		/// <summary>
		/// ImageMapper uses these when a designer image has null Sizing or Source, which yields
		/// AutoSize and External.
		/// </summary>
		public static readonly ImageSource Source = ImageSource.External;

		// Shape
		public static readonly ExpressionInfo ShapeStyle = ExpressionInfo.Parse("Rectangle");

		// Sparkline
		public static readonly bool SparklineMarkerVisibility = true;
		public static readonly bool SparklineRangeVisibility = false;

		// Bullet
		public static readonly bool BulletShowLabels = true;

		// Interactivity
		public static readonly bool EncodeMailMergeFields = true;

		// Line
		public static readonly ExpressionInfo LineWidth = ExpressionInfo.Parse("1pt");
		/// <summary>
		/// A default line is 1pt wide, solid and black, each value held as a parsed expression.
		/// </summary>
		public static readonly ExpressionInfo LineStyle = ExpressionInfo.Parse("Solid");
		public static readonly ExpressionInfo LineColor = ExpressionInfo.Parse("Black");

		// List
		public static readonly NumberingStyle NumberingStyle = NumberingStyle.None;
		/// <summary>
		/// Two separate numbering defaults: the list itself is None, while each level is Decimal.
		/// </summary>
		public static readonly NumberingStyle LevelNumberingStyle = NumberingStyle.Decimal;

		// Report
		public static readonly DocumentMapSource DocumentMapSource = DocumentMapSource.Labels;

		//RichTextBox
		public static readonly bool ConsumeWhiteSpace = false;

		// ReportItem
		public static readonly string LinkToChild = string.Empty;

		// GS1 128
		public static readonly bool Checksum = true;
		// Code93
		public static readonly bool CaptionGrouping = true;
		// Code49
		public static readonly bool Code49OptionsGrouping = false;
		// DataMatrix
		public static readonly bool DataMatrixOptionsStructuredAppend = false;
		// QRCode
		public static readonly bool QRCodeOptionsConnection = false;

		/// <summary>
		/// Subreport and banded-list flags: inherit the style sheet, prevent an orphaned footer,
		/// and leave every other page-break and header option off.
		/// </summary>
		public static readonly bool InheritStyleSheet = true;
		public static readonly bool MergeTransactions = false;
		public static readonly bool SubstituteThemeOnSubreport = false;
		public static readonly bool FillPage = false;
		public static readonly bool PreventOrphanedFooter = true;
		public static readonly bool FixedHeader = false;
		public static readonly bool PrintAtBottom = false;
		public static readonly AutoWidth AutoWidth = AutoWidth.None;
		public static readonly bool BandedListPreventOrphanedHeader = false;
		public static readonly bool BandedListPreventOrphanedFooter = false;
		public static readonly bool PageBreakAtStart = false;
		public static readonly bool PageBreakAtEnd = false;
		/// <summary>
		/// Bands grow and keep together by default, the opposite of the plain CanGrow and
		/// KeepTogether defaults above; both bands and plain items keep CanShrink false.
		/// </summary>
		public static readonly bool BandCanGrow = true;
		public static readonly bool BandCanShrink = false;
		public static readonly bool BandKeepTogether = true;
	}
}
