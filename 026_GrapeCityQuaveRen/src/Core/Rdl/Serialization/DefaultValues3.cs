/*
 * Holds fixed values for report, page, layer, section, data region, chart, input, image, line,
 * barcode and band properties, as public members of a static class with no methods. Simple values
 * such as bools, ints, strings and some enums are declared const. The rest, including every
 * ExpressionInfo, are static read-only fields that are assigned once when the type is initialized.
 * Lengths are kept as text with a unit suffix rather than as numbers. Expression defaults are
 * built either by ExpressionInfo.Parse or by casting a string to ExpressionInfo.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Because the class is static and internal, it cannot be instantiated and is visible only
    /// inside its assembly and any friend assemblies. A const here is copied into each place that
    /// uses it at compile time, so a changed const value only takes effect where that code is
    /// rebuilt.
    /// </summary>
    internal static class DefaultValues3
    {
        /// <summary>
        /// default(...) gives the zero value of each enum. These three fields therefore follow
        /// whichever member is numbered 0 in SortByDirection, DataElementOutput and BreakLocation,
        /// and renumbering those enums changes these values.
        /// </summary>
        public static readonly SortByDirection SortByDirection = default(SortByDirection);

        public static readonly DataElementOutput DataElementOutput = default(DataElementOutput);

        public static readonly BreakLocation PageBreak = default(BreakLocation);

        public const bool KeepTogether = false;

        public const string LayerName = "default";

        public const string ReportDataElementName = "Report";

        public static readonly DataElementStyle ReportDataElementStyle = DataElementStyle.AttributeNormal;

        /// <summary>
        /// Sizes are strings in inches. The figures fit together: the 8.5in PageWidth less two 1in
        /// margins leaves 6.5in, which is the ReportWidth value.
        /// </summary>
        public const string ReportWidth = "6.5in";

        public const string PageWidth = "8.5in";

        public const string PageHeight = "11in";

        public const string Margin = "1in";

        public const string ColumnSpacing = "0.5in";

        /// <summary>
        /// PaperOrientation can be const because it is an enum. CollateBy, also an enum, is static
        /// read-only instead, so it is read at run time rather than inlined into callers.
        /// </summary>
        public const PaperOrientation PageOrientation = PaperOrientation.Portrait;

        public static readonly CollateBy CollateBy = CollateBy.Simple;

        public const bool LayerDesignerLock = false;

        public const float LayerDesignerTransparency = 0f;

        public const bool LayerDesignerVisible = true;

        public const TargetDevices LayerTargetDevice = TargetDevices.All;

        public const string PageSectionHeight = "0.25in";

        public const bool PrintOnFirstPage = true;

        public const bool PrintOnLastPage = true;

        public const string BodySectionHeight = "2in";

        public const bool NewSection = false;

        /// <summary>
        /// Omit, PageBreakDisabled, InitialToggleState and Checked each call
        /// ExpressionInfo.Parse("false") on their own. Readonly only stops a field from being
        /// reassigned. Whether the parsed object itself can be altered depends on ExpressionInfo,
        /// and any such change would be seen by every reader of the field.
        /// </summary>
        public static readonly ExpressionInfo Omit = ExpressionInfo.Parse("false");

        public static readonly DataElementOutput GroupingDataElementOutput = DataElementOutput.Output;

        public static readonly ExpressionInfo PageBreakDisabled = ExpressionInfo.Parse("false");

        public const bool PrintFooterAtBottom = false;

        public static readonly FilterOperator Operator = FilterOperator.Equal;

        public const bool CanGrow = false;

        public const bool CanShrink = false;

        public static readonly DataElementStyle DataElementStyle = DataElementStyle.Auto;

        public static readonly ExpressionInfo InitialToggleState = ExpressionInfo.Parse("false");

        public static readonly ExpressionInfo Checked = ExpressionInfo.Parse("false");

        public static readonly CheckAlignment CheckAlignment = CheckAlignment.MiddleLeft;

        public static readonly CheckStyle CheckStyle = CheckStyle.Check;

        /// <summary>
        /// CheckSize and the two axis tick sizes are made by casting a string literal to
        /// ExpressionInfo instead of calling Parse, so they go through that type's conversion
        /// operator.
        /// </summary>
        public static readonly ExpressionInfo CheckSize = (ExpressionInfo)"10pt";

        public static readonly InputType InputType = InputType.Text;

        /// <summary>
        /// From Multiline to SpellCheck the flags are static read-only bools rather than const like
        /// the earlier flags, so their values are read at run time and are not compiled into
        /// callers.
        /// </summary>
        public static readonly bool Multiline = false;

        public static readonly bool Password = false;

        public static readonly bool Readonly = false;

        public static readonly bool Required = false;

        public static readonly bool SpellCheck = false;

        public const bool ThrowIfPlaceHoldersEmpty = false;

        public static readonly double ChartBarNeckHeight = 1.0;

        public static readonly double ChartBarOverlap = 0.0;

        public static readonly double ChartBarWidth = 0.55;

        public static readonly bool ChartLegendHidden = false;

        /// <summary>
        /// The chart legend and the plot legend have separate orientation and position fields that
        /// hold the same values, Horizontal and Right. Changing one leaves the other as it is.
        /// </summary>
        public static readonly Orientation ChartLegendOrientation = Orientation.Horizontal;

        public static readonly Position ChartLegendPosition = Position.Right;

        public static readonly bool ChartLegendWrapping = true;

        public static readonly ChartPalette ChartPalette = ChartPalette.Office;

        public static readonly bool ChartAxisAxisLine = true;

        public static readonly int ChartAxisLabelAngle = 0;

        public static readonly bool ChartAxisLabels = true;

        public static readonly double ChartAxisLogBase = 10.0;

        public static readonly bool ChartAxisMajorGrid = false;

        public static readonly TickMark ChartAxisMajorTicks = TickMark.None;

        public static readonly ExpressionInfo ChartAxisMajorTicksSize = (ExpressionInfo)"4pt";

        public static readonly bool ChartAxisMinorGrid = false;

        public static readonly TickMark ChartAxisMinorTicks = TickMark.None;

        public static readonly ExpressionInfo ChartAxisMinorTicksSize = (ExpressionInfo)"2pt";

        public static readonly AxisOverlappingLabels ChartAxisOverlappingLabels = AxisOverlappingLabels.Auto;

        public static readonly AxisPosition ChartAxisPosition = AxisPosition.Near;

        public static readonly bool ChartAxisReversed = false;

        public static readonly ValueScaleType ChartAxisScale = ValueScaleType.Linear;

        public static readonly AxisType ChartAxisType = AxisType.X;

        public static readonly bool ChartPlotLegendHidden = false;

        public static readonly Orientation ChartPlotLegendOrientation = Orientation.Horizontal;

        public static readonly Position ChartPlotLegendPosition = Position.Right;

        public static readonly LegendType ChartPlotLegendType = LegendType.Color;

        public static readonly bool ChartPlotConfigBarLines = false;

        public static readonly ClippingMode ChartPlotConfigClippingMode = ClippingMode.Clip;

        public static readonly double ChartPlotConfigOffset = 0.0;

        public static readonly double ChartPlotConfigInnerRadius = 0.0;

        public static readonly LineAspect ChartPlotConfigLineAspect = LineAspect.Default;

        public static readonly bool ChartPlotConfigRadial = false;

        public static readonly ShowNulls ChartPlotConfigShowNulls = ShowNulls.Gaps;

        /// <summary>
        /// StartAngle and Sweep are ints, so a fractional angle or sweep cannot be given as a
        /// default here.
        /// </summary>
        public static readonly int ChartPlotConfigStartAngle = 0;

        public static readonly bool ChartPlotConfigSwapAxes = false;

        public static readonly int ChartPlotConfigSweep = 360;

        public static readonly bool ChartPlotConfigSymbols = false;

        public static readonly SymbolShape ChartPlotConfigSymbolShape = SymbolShape.Auto;

        /// <summary>
        /// Opacity is declared as an int with value 1, unlike the double offsets around it.
        /// </summary>
        public static readonly int ChartPlotConfigOpacity = 1;

        public static readonly LinePosition ChartPlotConfigTextLinePosition = LinePosition.Auto;

        public static readonly double ChartPlotConfigTextOffset = 0.0;

        public static readonly OverlappingLabels ChartPlotConfigTextOverlappingLabels = OverlappingLabels.Auto;

        public static readonly TextPosition ChartPlotConfigTextPosition = TextPosition.Auto;

        public static readonly string ChartPlotConfigTextTemplate = string.Empty;

        public static readonly string ChartPlotConfigTooltipTemplate = string.Empty;

        public static readonly AggregateType ChartPlotEncodingAggregate = AggregateType.None;

        public static readonly bool ChartPlotEncodingExcludeNulls = false;

        public static readonly DetailEncoding.GroupType ChartPlotEncodingGroup = DetailEncoding.GroupType.None;

        public static readonly SortType ChartPlotEncodingSort = SortType.None;

        /// <summary>
        /// The sorting field default is an ExpressionInfo taken from ExpressionInfo.EmptyString. It
        /// is not a plain string like the two template fields before it, so code comparing against
        /// it needs an ExpressionInfo.
        /// </summary>
        public static readonly ExpressionInfo ChartPlotEncodingSortingField = ExpressionInfo.EmptyString;

        public static readonly string ChartPlotName = "Plot";

        public static readonly ChartType ChartPlotType = ChartType.Bar;

        public static readonly PlotChartType PlotChartType = PlotChartType.Custom;

        public static readonly PlotChartSubtype PlotChartSubtype = PlotChartSubtype.Plain;

        public static readonly DataElementOutput DataInstanceElementOutput = DataElementOutput.Output;

        /// <summary>
        /// RowSpan, ColSpan, LevelCount and BodyCount start at 1, while GroupsBeforeRowHeaders,
        /// FrozenRows and FrozenColumns start at 0.
        /// </summary>
        public const int RowSpan = 1;

        public const int ColSpan = 1;

        public const string RowHeight = "0.25in";

        public const int LevelCount = 1;

        public const int BodyCount = 1;

        public static readonly KeepWithGroup KeepWithGroup = KeepWithGroup.None;

        public const bool RepeatToFill = false;

        public const bool RepeatOnNewPage = false;

        public const bool RepeatColumnHeaders = false;

        public const bool RepeatRowHeaders = false;

        public const int GroupsBeforeRowHeaders = 0;

        public static readonly LayoutDirection LayoutDirection = LayoutDirection.Ltr;

        public const int FrozenRows = 0;

        public const int FrozenColumns = 0;

        public const MergePolicy AutoMergeMode = MergePolicy.Never;

        /// <summary>
        /// The alignment, shape and line defaults are parsed from literal text during type
        /// initialization. If any Parse call throws, initialization fails, and every later access
        /// to any member of this class throws TypeInitializationException.
        /// </summary>
        public static readonly ExpressionInfo HorizontalAlignment = ExpressionInfo.Parse("Left");

        public static readonly ExpressionInfo VerticalAlignment = ExpressionInfo.Parse("Top");

        public static readonly ImageSizing Sizing = ImageSizing.AutoSize;

        public static readonly ImageSource Source = ImageSource.External;

        public static readonly ExpressionInfo ShapeStyle = ExpressionInfo.Parse("Rectangle");

        public static readonly bool SparklineMarkerVisibility = true;

        public static readonly bool BulletShowLabels = true;

        public static readonly bool EncodeMailMergeFields = true;

        public static readonly ExpressionInfo LineWidth = ExpressionInfo.Parse("1pt");

        public static readonly ExpressionInfo LineStyle = ExpressionInfo.Parse("Solid");

        public static readonly ExpressionInfo LineColor = ExpressionInfo.Parse("Black");

        /// <summary>
        /// The same enum has two defaults here: NumberingStyle is None, while LevelNumberingStyle
        /// is Decimal. Picking the wrong field changes the result.
        /// </summary>
        public static readonly NumberingStyle NumberingStyle = NumberingStyle.None;

        public static readonly NumberingStyle LevelNumberingStyle = NumberingStyle.Decimal;

        public static readonly DocumentMapSource DocumentMapSource = DocumentMapSource.Labels;

        public static readonly bool ConsumeWhiteSpace = false;

        public static readonly string LinkToChild = string.Empty;

        public static readonly bool Checksum = true;

        public static readonly bool CaptionGrouping = true;

        public static readonly bool Code49OptionsGrouping = false;

        public static readonly bool DataMatrixOptionsStructuredAppend = false;

        public static readonly bool QRCodeOptionsConnection = false;

        public static readonly bool InheritStyleSheet = true;

        public static readonly bool MergeTransactions = false;

        public static readonly bool SubstituteThemeOnSubreport = false;

        public static readonly bool FillPage = false;

        /// <summary>
        /// PreventOrphanedFooter is true, while BandedListPreventOrphanedFooter is false. These are
        /// separate settings, so code must use the one that matches the element it handles.
        /// </summary>
        public static readonly bool PreventOrphanedFooter = true;

        public static readonly bool FixedHeader = false;

        public static readonly bool PrintAtBottom = false;

        public static readonly bool BandedListPreventOrphanedHeader = false;

        public static readonly bool BandedListPreventOrphanedFooter = false;

        public static readonly bool PageBreakAtStart = false;

        public static readonly bool PageBreakAtEnd = false;

        /// <summary>
        /// Band defaults differ from the general ones. BandCanGrow and BandKeepTogether are true,
        /// while CanGrow and KeepTogether are false, and both BandCanShrink and CanShrink are
        /// false.
        /// </summary>
        public static readonly bool BandCanGrow = true;

        public static readonly bool BandCanShrink = false;

        public static readonly bool BandKeepTogether = true;
    }
}
