/*
 * Holds fallback values for report, page, layer, chart, table, form-control, barcode and
 * banded-list properties, plus an empty marker attribute. Simple values are compile-time
 * constants. Enums, expressions and most booleans and numbers are static readonly fields filled in
 * by the static constructor, which the runtime runs once before the class is first used.
 * Measurements are kept as strings with units, such as "0.25in", not as numbers. Changing a const
 * reaches callers only after they are recompiled, because the compiler copies const values into
 * them; a change to a readonly field takes effect at run time.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Static and internal, so only code in the same assembly can read these values, and no
	/// readonly field here can be reassigned once the static constructor has finished.
	/// </summary>
	internal static class ReportDefaults
	{
		/// <summary>
		/// Declared without an initializer, like every readonly field below; its value comes from
		/// the static constructor, so a new readonly default needs a matching assignment there or
		/// it keeps the CLR zero value.
		/// </summary>
		public static readonly SortByDirection SortByDirection;

		public static readonly DataElementOutput DataElementOutput;

		public static readonly BreakLocation PageBreak;

		public const bool KeepTogether = false;

		public const string LayerName = "default";

		public const string ReportDataElementName = "Report";

		public static readonly DataElementStyle ReportDataElementStyle;

		/// <summary>
		/// Matches the page arithmetic of the defaults below: an 8.5in PageWidth minus two 1in
		/// Margin values leaves 6.5in.
		/// </summary>
		public const string ReportWidth = "6.5in";

		public const string PageWidth = "8.5in";

		public const string PageHeight = "11in";

		public const string Margin = "1in";

		public const string ColumnSpacing = "0.5in";

		public const PaperOrientation PageOrientation = PaperOrientation.Portrait;

		public static readonly CollateBy CollateBy;

		public const bool LayerDesignerLock = false;

		public const float LayerDesignerTransparency = 0f;

		public const bool LayerDesignerVisible = true;

		public const TargetDevices LayerTargetDevice = TargetDevices.All;

		public const string PageSectionHeight = "0.25in";

		public const bool PrintOnFirstPage = true;

		public const bool PrintOnLastPage = true;

		public const string BodySectionHeight = "2in";

		public const bool NewSection = false;

		public const bool ThrowIfPlaceHoldersEmpty = false;

		/// <summary>
		/// Omit, PageBreakDisabled, InitialToggleState and Checked are each parsed separately from
		/// the same "false" text in the static constructor.
		/// </summary>
		public static readonly ExpressionInfo Omit;

		public static readonly DataElementOutput GroupingDataElementOutput;

		public static readonly ExpressionInfo PageBreakDisabled;

		public const bool PrintFooterAtBottom = false;

		public static readonly FilterOperator Operator;

		public const bool CanGrow = false;

		public const bool CanShrink = false;

		public static readonly DataElementStyle DataElementStyle;

		public static readonly ExpressionInfo InitialToggleState;

		public static readonly ExpressionInfo Checked;

		public static readonly CheckAlignment CheckAlignment;

		public static readonly CheckStyle CheckStyle;

		public static readonly ExpressionInfo CheckSize;

		public static readonly InputType InputType;

		public static readonly bool Multiline;

		public static readonly bool Password;

		public static readonly bool Readonly;

		public static readonly bool Required;

		public static readonly bool SpellCheck;

		/// <summary>
		/// The five bar settings are plain doubles; bar, bottom and top widths all start at 0.55,
		/// the neck height at 1.0 and the overlap at 0.0.
		/// </summary>
		public static readonly double ChartBarNeckHeight;

		public static readonly double ChartBarOverlap;

		public static readonly double ChartBarWidth;

		public static readonly double ChartBarBottomWidth;

		public static readonly double ChartBarTopWidth;

		/// <summary>
		/// The plot-level legend fields further down start with the same values (not hidden,
		/// Horizontal, Right), but they are separate fields, so changing one set leaves the other
		/// as it is.
		/// </summary>
		public static readonly bool ChartLegendHidden;

		public static readonly Orientation ChartLegendOrientation;

		public static readonly Position ChartLegendPosition;

		public static readonly bool ChartLegendWrapping;

		public static readonly ChartPalette ChartPalette;

		public static readonly bool ChartAxisAxisLine;

		public static readonly int ChartAxisLabelAngle;

		public static readonly bool ChartAxisLabels;

		public static readonly double ChartAxisLogBase;

		public static readonly bool ChartAxisMajorGrid;

		public static readonly TickMark ChartAxisMajorTicks;

		public static readonly ExpressionInfo ChartAxisMajorTicksSize;

		public static readonly bool ChartAxisMinorGrid;

		public static readonly TickMark ChartAxisMinorTicks;

		public static readonly ExpressionInfo ChartAxisMinorTicksSize;

		public static readonly AxisOverlappingLabels ChartAxisOverlappingLabels;

		public static readonly AxisPosition ChartAxisPosition;

		public static readonly bool ChartAxisReversed;

		public static readonly ValueScaleType ChartAxisScale;

		public static readonly AxisType ChartAxisType;

		public static readonly bool ChartPlotLegendHidden;

		public static readonly Orientation ChartPlotLegendOrientation;

		public static readonly Position ChartPlotLegendPosition;

		public static readonly ExpressionInfo ChartPlotLegendIconColor;

		public static readonly LegendType ChartPlotLegendType;

		public static readonly bool ChartPlotConfigBarLines;

		public static readonly ClippingMode ChartPlotConfigClippingMode;

		public static readonly double ChartPlotConfigOffset;

		public static readonly double ChartPlotConfigInnerRadius;

		public static readonly LineAspect ChartPlotConfigLineAspect;

		public static readonly bool ChartPlotConfigRadial;

		public static readonly ShowNulls ChartPlotConfigShowNulls;

		public static readonly int ChartPlotConfigStartAngle;

		public static readonly bool ChartPlotConfigSwapAxes;

		public static readonly int ChartPlotConfigSweep;

		public static readonly bool ChartPlotConfigSymbols;

		public static readonly SymbolShape ChartPlotConfigSymbolShape;

		public static readonly int ChartPlotConfigOpacity;

		public static readonly LinePosition ChartPlotConfigTextLinePosition;

		public static readonly double ChartPlotConfigTextOffset;

		public static readonly OverlappingLabels ChartPlotConfigTextOverlappingLabels;

		public static readonly TextPosition ChartPlotConfigTextPosition;

		public static readonly string ChartPlotConfigTextTemplate;

		public static readonly string ChartPlotConfigTooltipTemplate;

		public static readonly AggregateType ChartPlotEncodingAggregate;

		public static readonly bool ChartPlotEncodingExcludeNulls;

		/// <summary>
		/// Typed through the GroupType enum nested in DetailEncoding, so the assignment needs the
		/// qualified DetailEncoding.GroupType.None.
		/// </summary>
		public static readonly DetailEncoding.GroupType ChartPlotEncodingGroup;

		public static readonly SortType ChartPlotEncodingSort;

		public static readonly ExpressionInfo ChartPlotEncodingSortingField;

		public static readonly string ChartPlotName;

		public static readonly ChartType ChartPlotType;

		public static readonly PlotChartType PlotChartType;

		public static readonly PlotChartSubtype PlotChartSubtype;

		public static readonly DataElementOutput DataInstanceElementOutput;

		/// <summary>
		/// RowSpan and ColSpan of 1 mean a new cell covers only its own row and column; LevelCount
		/// and BodyCount likewise start at a single entry.
		/// </summary>
		public const int RowSpan = 1;

		public const int ColSpan = 1;

		public const string RowHeight = "0.25in";

		public const int LevelCount = 1;

		public const int BodyCount = 1;

		public static readonly KeepWithGroup KeepWithGroup;

		public const bool RepeatToFill = false;

		public const bool RepeatOnNewPage = false;

		public const bool RepeatColumnHeaders = false;

		public const bool RepeatRowHeaders = false;

		public const int GroupsBeforeRowHeaders = 0;

		public static readonly LayoutDirection LayoutDirection;

		public const int FrozenRows = 0;

		public const int FrozenColumns = 0;

		/// <summary>
		/// An enum const like this one is also copied into callers at compile time, unlike the enum
		/// fields declared static readonly.
		/// </summary>
		public const MergePolicy AutoMergeMode = MergePolicy.Never;

		public static readonly ExpressionInfo HorizontalAlignment;

		public static readonly ExpressionInfo VerticalAlignment;

		public static readonly ImageSizing Sizing;

		public static readonly ImageSource Source;

		public static readonly ExpressionInfo ShapeStyle;

		public static readonly bool SparklineMarkerVisibility;

		public static readonly bool BulletShowLabels;

		public static readonly bool EncodeMailMergeFields;

		public static readonly ExpressionInfo LineWidth;

		public static readonly ExpressionInfo LineStyle;

		public static readonly ExpressionInfo LineColor;

		/// <summary>
		/// The two numbering defaults differ: NumberingStyle starts at None while
		/// LevelNumberingStyle starts at Decimal.
		/// </summary>
		public static readonly NumberingStyle NumberingStyle;

		public static readonly NumberingStyle LevelNumberingStyle;

		public static readonly DocumentMapSource DocumentMapSource;

		public static readonly bool ConsumeWhiteSpace;

		public static readonly string LinkToChild;

		public static readonly bool Checksum;

		public static readonly bool CaptionGrouping;

		public static readonly bool Code49OptionsGrouping;

		public static readonly bool DataMatrixOptionsStructuredAppend;

		public static readonly bool QRCodeOptionsConnection;

		public static readonly bool InheritStyleSheet;

		public static readonly bool MergeTransactions;

		public static readonly bool SubstituteThemeOnSubreport;

		public static readonly bool FillPage;

		public static readonly bool PreventOrphanedFooter;

		public static readonly bool FixedHeader;

		public static readonly bool PrintAtBottom;

		public static readonly bool BandedListPreventOrphanedHeader;

		public static readonly bool BandedListPreventOrphanedFooter;

		public static readonly bool PageBreakAtStart;

		public static readonly bool PageBreakAtEnd;

		public static readonly bool BandCanGrow;

		public static readonly bool BandCanShrink;

		public static readonly bool BandKeepTogether;

		/// <summary>
		/// Because the class declares an explicit static constructor, the runtime runs it right
		/// before the first access to a static field. Reading a const does not trigger it, because
		/// const values are compiled into the caller.
		/// </summary>
		static ReportDefaults()
		{
			SortByDirection = SortByDirection.Ascending;
			DataElementOutput = DataElementOutput.Auto;
			PageBreak = BreakLocation.None;
			ReportDataElementStyle = DataElementStyle.AttributeNormal;
			CollateBy = CollateBy.Simple;
			// An exception thrown from any Parse call here surfaces as a
			// TypeInitializationException, and ReportDefaults then stays unusable for the rest of
			// the process.
			Omit = ExpressionInfo.Parse("false");
			GroupingDataElementOutput = DataElementOutput.Output;
			PageBreakDisabled = ExpressionInfo.Parse("false");
			Operator = FilterOperator.Equal;
			DataElementStyle = DataElementStyle.Auto;
			InitialToggleState = ExpressionInfo.Parse("false");
			Checked = ExpressionInfo.Parse("false");
			CheckAlignment = CheckAlignment.MiddleLeft;
			CheckStyle = CheckStyle.Check;
			// A string is assigned straight to an ExpressionInfo field, which compiles only
			// through an implicit conversion from string; the two axis tick sizes below are set
			// the same way, while other expression defaults go through Parse.
			CheckSize = "10pt";
			InputType = InputType.Text;
			// Fields set here to false, 0 or 0.0 would hold those values even without the
			// assignment, but true and non-zero defaults such as ChartLegendWrapping,
			// ChartAxisLogBase or ChartPlotConfigSweep depend on their lines here.
			Multiline = false;
			Password = false;
			Readonly = false;
			Required = false;
			SpellCheck = false;
			ChartBarNeckHeight = 1.0;
			ChartBarOverlap = 0.0;
			ChartBarWidth = 0.55;
			ChartBarBottomWidth = 0.55;
			ChartBarTopWidth = 0.55;
			ChartLegendHidden = false;
			ChartLegendOrientation = Orientation.Horizontal;
			ChartLegendPosition = Position.Right;
			ChartLegendWrapping = true;
			ChartPalette = ChartPalette.Office;
			ChartAxisAxisLine = true;
			ChartAxisLabelAngle = 0;
			ChartAxisLabels = true;
			ChartAxisLogBase = 10.0;
			ChartAxisMajorGrid = false;
			ChartAxisMajorTicks = TickMark.None;
			ChartAxisMajorTicksSize = "4pt";
			ChartAxisMinorGrid = false;
			ChartAxisMinorTicks = TickMark.None;
			ChartAxisMinorTicksSize = "2pt";
			ChartAxisOverlappingLabels = AxisOverlappingLabels.Auto;
			ChartAxisPosition = AxisPosition.Near;
			ChartAxisReversed = false;
			ChartAxisScale = ValueScaleType.Linear;
			ChartAxisType = AxisType.X;
			ChartPlotLegendHidden = false;
			ChartPlotLegendOrientation = Orientation.Horizontal;
			ChartPlotLegendPosition = Position.Right;
			ChartPlotLegendIconColor = ExpressionInfo.Parse("Black");
			ChartPlotLegendType = LegendType.Color;
			ChartPlotConfigBarLines = false;
			ChartPlotConfigClippingMode = ClippingMode.Clip;
			ChartPlotConfigOffset = 0.0;
			ChartPlotConfigInnerRadius = 0.0;
			ChartPlotConfigLineAspect = LineAspect.Default;
			ChartPlotConfigRadial = false;
			ChartPlotConfigShowNulls = ShowNulls.Gaps;
			ChartPlotConfigStartAngle = 0;
			ChartPlotConfigSwapAxes = false;
			// Sweep 360 paired with StartAngle 0 and InnerRadius 0.0 are the starting plot
			// geometry values.
			ChartPlotConfigSweep = 360;
			ChartPlotConfigSymbols = false;
			ChartPlotConfigSymbolShape = SymbolShape.Auto;
			ChartPlotConfigOpacity = 1;
			ChartPlotConfigTextLinePosition = LinePosition.Auto;
			ChartPlotConfigTextOffset = 0.0;
			ChartPlotConfigTextOverlappingLabels = OverlappingLabels.Auto;
			ChartPlotConfigTextPosition = TextPosition.Auto;
			ChartPlotConfigTextTemplate = string.Empty;
			ChartPlotConfigTooltipTemplate = string.Empty;
			ChartPlotEncodingAggregate = AggregateType.None;
			ChartPlotEncodingExcludeNulls = false;
			ChartPlotEncodingGroup = DetailEncoding.GroupType.None;
			ChartPlotEncodingSort = SortType.None;
			// The sorting field uses the ready-made ExpressionInfo.EmptyString, not a parsed
			// expression.
			ChartPlotEncodingSortingField = ExpressionInfo.EmptyString;
			ChartPlotName = "Plot";
			ChartPlotType = ChartType.Bar;
			PlotChartType = PlotChartType.Custom;
			PlotChartSubtype = PlotChartSubtype.Plain;
			DataInstanceElementOutput = DataElementOutput.Output;
			KeepWithGroup = KeepWithGroup.None;
			LayoutDirection = LayoutDirection.Ltr;
			HorizontalAlignment = ExpressionInfo.Parse("Left");
			VerticalAlignment = ExpressionInfo.Parse("Top");
			Sizing = ImageSizing.AutoSize;
			Source = ImageSource.External;
			ShapeStyle = ExpressionInfo.Parse("Rectangle");
			SparklineMarkerVisibility = true;
			BulletShowLabels = true;
			EncodeMailMergeFields = true;
			LineWidth = ExpressionInfo.Parse("1pt");
			LineStyle = ExpressionInfo.Parse("Solid");
			LineColor = ExpressionInfo.Parse("Black");
			NumberingStyle = NumberingStyle.None;
			LevelNumberingStyle = NumberingStyle.Decimal;
			DocumentMapSource = DocumentMapSource.Labels;
			ConsumeWhiteSpace = false;
			LinkToChild = string.Empty;
			Checksum = true;
			CaptionGrouping = true;
			Code49OptionsGrouping = false;
			DataMatrixOptionsStructuredAppend = false;
			QRCodeOptionsConnection = false;
			InheritStyleSheet = true;
			MergeTransactions = false;
			SubstituteThemeOnSubreport = false;
			FillPage = false;
			PreventOrphanedFooter = true;
			FixedHeader = false;
			PrintAtBottom = false;
			BandedListPreventOrphanedHeader = false;
			BandedListPreventOrphanedFooter = false;
			PageBreakAtStart = false;
			PageBreakAtEnd = false;
			// The band defaults differ from the general const ones: BandCanGrow is true while
			// CanGrow is false, and BandKeepTogether is true while KeepTogether is false.
			BandCanGrow = true;
			BandCanShrink = false;
			BandKeepTogether = true;
		}
	}

	/// <summary>
	/// Sealed attribute with no properties, so applying it carries no data; with no AttributeUsage
	/// declared, the language defaults apply (any target, single use, inherited).
	/// </summary>
	internal sealed class MarkerAttribute : System.Attribute
	{
		public MarkerAttribute()
		{
		}
	}
}
