using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// The default values of RdlObject Properties that should be serialized only if they are not default.
    /// </summary>
    internal static class ReportDefaults2
    {
        /// <summary>
        /// Default value for ColumnGroupings KeepTogether.
        /// </summary>
        public const bool KeepTogether = false;

        /// <summary>
        /// Default value for Layer Name.
        /// </summary>
        public const string LayerName = "default";

        /// <summary>
        /// Default value for ReportDataElementName.
        /// </summary>
        public const string ReportDataElementName = "Report";

        /// <summary>
        /// Default value for Report Width.
        /// </summary>
        public const string ReportWidth = "6.5in";

        /// <summary>
        /// Default value for ReportDataElementStyle.
        /// </summary>
        public static readonly DataElementStyle ReportDataElementStyle = DataElementStyle.AttributeNormal;

        /// <summary>
        /// Default value for SortByDirection.
        /// </summary>
        public static readonly SortByDirection SortByDirection = SortByDirection.Ascending;

        /// <summary>
        /// Default value for Report.DataElementOutput.
        /// </summary>
        public static readonly DataElementOutput DataElementOutput = DataElementOutput.Auto;

        /// <summary>
        /// Default value for Report PageWidth.
        /// </summary>
        public const string PageWidth = "8.5in";

        /// <summary>
        /// Default value for Report PageHeight.
        /// </summary>
        public const string PageHeight = "11in";

        /// <summary>
        /// Default value for Report Page Margin.
        /// </summary>
        public const string Margin = "0in";

        /// <summary>
        /// Default value for Report.ColumnSpacing.
        /// </summary>
        public const string ColumnSpacing = "0.5in";

        /// <summary>
        /// Default value for Report.PageOrientation.
        /// </summary>
        public const PaperOrientation PageOrientation = PaperOrientation.Portrait;

        /// <summary>
        /// Default value for Layer.Design.Lock.
        /// </summary>
        public const bool LayerDesignerLock = false;

        /// <summary>
        /// Default value for Layer.Design.Transparency.
        /// </summary>
        public const float LayerDesignerTransparency = 0f;

        /// <summary>
        /// Default value for Layer.Design.Visible.
        /// </summary>
        public const bool LayerDesignerVisible = true;

        /// <summary>
        /// Default value for Layer.Design.DataFieldVisible.
        /// </summary>
        public const bool LayerDesignerDataFieldVisible = true;

        /// <summary>
        /// Default value for Layer.TargetDevice.
        /// </summary>
        public const TargetDevices LayerTargetDevice = TargetDevices.All;

        /// <summary>
        /// Default value for Page.Section HeaderHeight/FooterHeight.
        /// </summary>
        public const string PageSectionHeight = "0.25in";

        /// <summary>
        /// Default value for Page.Section.PrintOnFirstPage.
        /// </summary>
        public const bool PrintOnFirstPage = true;

        /// <summary>
        /// Default value for Page.Section.PrintOnLastPage.
        /// </summary>
        public const bool PrintOnLastPage = true;

        /// <summary>
        /// Default value for Body.Section.Height.
        /// </summary>
        public const string BodySectionHeight = "2in";

        /// <summary>
        /// Default value for Body.Section.NewSection.
        /// </summary>
        public const bool NewSection = false;

        /// <summary>
        /// Default value for Section.ThrowIfPlaceHoldersEmpty.
        /// </summary>
        public const bool ThrowIfPlaceHoldersEmpty = false;

        /// <summary>
        /// Default value for Section.PrintFooterAtBottom.
        /// </summary>
        public const bool PrintFooterAtBottom = false;

        /// <summary>
        /// Default value for ElementList.Item.CanGrow.
        /// </summary>
        public const bool CanGrow = false;

        /// <summary>
        /// Default value for ElementList.Item.CanShrink.
        /// </summary>
        public const bool CanShrink = false;

        /// <summary>
        /// Default value for ElementList.RowSpan.
        /// </summary>
        public const int RowSpan = 1;

        /// <summary>
        /// Default value for ElementList.ColSpan.
        /// </summary>
        public const int ColSpan = 1;

        /// <summary>
        /// Default value for ElementList.RowHeight.
        /// </summary>
        public const string RowHeight = "0.25in";

        /// <summary>
        /// Default value for ElementList.LevelCount.
        /// </summary>
        public const int LevelCount = 1;

        /// <summary>
        /// Default value for ElementList.BodyCount.
        /// </summary>
        public const int BodyCount = 1;

        /// <summary>
        /// Default value for BandedList.RepeatToFill.
        /// </summary>
        public const bool RepeatToFill = false;

        /// <summary>
        /// Default value for BandedList.RepeatOnNewPage.
        /// </summary>
        public const bool RepeatOnNewPage = false;

        /// <summary>
        /// Default value for BandedList.RepeatColumnHeaders.
        /// </summary>
        public const bool RepeatColumnHeaders = false;

        /// <summary>
        /// Default value for BandedList.RepeatRowHeaders.
        /// </summary>
        public const bool RepeatRowHeaders = false;

        /// <summary>
        /// Default value for BandedList.GroupsBeforeRowHeaders.
        /// </summary>
        public const int GroupsBeforeRowHeaders = 0;
        /// <summary>
        /// Default value for List.FrozenRows
        /// </summary>
        public const int FrozenRows = 0;
        /// <summary>
        /// Default value for List.FrozenColumns
        /// </summary>
        public const int FrozenColumns = 0;
        /// <summary>
        /// Default value for List.AutoMergeMode
        /// </summary>
        public const MergePolicy AutoMergeMode = MergePolicy.Never;

        /// <summary>
        /// Default value for Omit.
        /// </summary>
        public static readonly ExpressionInfo Omit = ExpressionInfo.Parse("false");

        /// <summary>
        /// Default value for Grouping.DataElementOutput.
        /// </summary>
        public static readonly DataElementOutput GroupingDataElementOutput = DataElementOutput.Output;

        /// <summary>
        /// Default value for PageBreakDisabled.
        /// </summary>
        public static readonly ExpressionInfo PageBreakDisabled = ExpressionInfo.Parse("false");

        /// <summary>
        /// Default value for PageBreak.
        /// </summary>
        public static readonly BreakLocation PageBreak = BreakLocation.None;

        /// <summary>
        /// Default Operator for Filter.
        /// </summary>
        public static readonly FilterOperator Operator = FilterOperator.Equal;
        /// <summary>
        /// Default value for CollateBy;
        /// </summary>
        public static readonly CollateBy CollateBy = CollateBy.Simple;

        /// <summary>
        /// Default value for DataElementStyle
        /// </summary>
        public static readonly DataElementStyle DataElementStyle = DataElementStyle.Auto;

        /// <summary>
        /// Default value for Visibility.InitialToggleState
        /// </summary>
        public static readonly ExpressionInfo InitialToggleState = ExpressionInfo.Parse("false");

        /// <summary>
        /// Default value for Check.Checked.
        /// </summary>
        public static readonly ExpressionInfo Checked = ExpressionInfo.Parse("false");

        /// <summary>
        /// Default value for CheckAlignment.
        /// </summary>
        public static readonly CheckAlignment CheckAlignment = CheckAlignment.MiddleLeft;

        /// <summary>
        /// Default value for CheckStyle.
        /// </summary>
        public static readonly CheckStyle CheckStyle = CheckStyle.Check;

        /// <summary>
        /// Default value for CheckSize.
        /// </summary>
        public static readonly ExpressionInfo CheckSize = "10pt";

        /// <summary>
        /// Default value for InputType.
        /// </summary>
        public static readonly InputType InputType = InputType.Text;

        /// <summary>
        /// Default value for TabIndex.
        /// </summary>
        public static readonly int TabIndex = 0;

        /// <summary>
        /// Default value for Multiline.
        /// </summary>
        public static readonly bool Multiline = false;

        /// <summary>
        /// Default value for Password.
        /// </summary>
        public static readonly bool Password = false;

        /// <summary>
        /// Default value for Readonly.
        /// </summary>
        public static readonly bool Readonly = false;

        /// <summary>
        /// Default value for Required.
        /// </summary>
        public static readonly bool Required = false;

        /// <summary>
        /// Default value for SpellCheck.
        /// </summary>
        public static readonly bool SpellCheck = false;

        /// <summary>
        /// Default value for MaxWidthHeight.
        /// </summary>
        public static readonly double MaxWidthHeight = 1;

        /// <summary>
        /// Default value for ChartBarNeckHeight.
        /// </summary>
        public static readonly double ChartBarNeckHeight = 1;

        /// <summary>
        /// Default value for ChartBarOverlap.
        /// </summary>
        public static readonly double ChartBarOverlap = 0;

        /// <summary>
        /// Default value for ChartBarWidth.
        /// </summary>
        public static readonly double ChartBarWidth = 0.55;

        /// <summary>
        /// Default value for ChartBarBottomWidth.
        /// </summary>
        public static readonly double ChartBarBottomWidth = 0.55;

        /// <summary>
        /// Default value for ChartBarTopWidth.
        /// </summary>
        public static readonly double ChartBarTopWidth = 0.55;

        /// <summary>
        /// Default value for ChartLegend.Hidden.
        /// </summary>
        public static readonly bool ChartLegendHidden = false;

        /// <summary>
        /// Default value for ChartPalette.
        /// </summary>
        public static readonly ChartPalette ChartPalette = ChartPalette.Office;

        /// <summary>
        /// Default value for ChartLegend.Orientation.
        /// </summary>
        public static readonly Orientation ChartLegendOrientation = Orientation.Horizontal;

        /// <summary>
        /// Default value for ChartLegend.Position.
        /// </summary>
        public static readonly Position ChartLegendPosition = Position.Right;

        /// <summary>
        /// Default value for ChartLegend.Wrapping.
        /// </summary>
        public static readonly bool ChartLegendWrapping = true;

        /// <summary>
        /// Default value for ChartAxis.AxisLine.
        /// </summary>
        public static readonly bool ChartAxisAxisLine = true;

        /// <summary>
        /// Default value for ChartAxis.LabelAngle.
        /// </summary>
        public static readonly int ChartAxisLabelAngle = 0;

        /// <summary>
        /// Default value for ChartAxis.LabelsRowCount.
        /// </summary>
        public static readonly int ChartAxisLabelRowCount = 1;

        /// <summary>
        /// Default value for ChartAxis.Labels.
        /// </summary>
        public static readonly bool ChartAxisLabels = true;

        /// <summary>
        /// Default value for ChartAxis.LogBase.
        /// </summary>
        public static readonly double ChartAxisLogBase = 10;

        /// <summary>
        /// Default value for ChartAxis.MajorGrid.
        /// </summary>
        public static readonly bool ChartAxisMajorGrid = false;

        /// <summary>
        /// Default value for ChartAxis.MajorTicks.
        /// </summary>
        public static readonly TickMark ChartAxisMajorTicks = TickMark.None;

        /// <summary>
        /// Default value for ChartAxis.MajorTicksSize.
        /// </summary>
        public static readonly ExpressionInfo ChartAxisMajorTicksSize = "4pt";

        /// <summary>
        /// Default value for ChartAxis.MinorGrid.
        /// </summary>
        public static readonly bool ChartAxisMinorGrid = false;

        /// <summary>
        /// Default value for ChartAxis.MinorTicks.
        /// </summary>
        public static readonly TickMark ChartAxisMinorTicks = TickMark.None;

        /// <summary>
        /// Default value for ChartAxis.MinorTicksSize.
        /// </summary>
        public static readonly ExpressionInfo ChartAxisMinorTicksSize = "2pt";

        /// <summary>
        /// Default value for ChartAxis.OverlappingLabels.
        /// </summary>
        public static readonly AxisOverlappingLabels ChartAxisOverlappingLabels = AxisOverlappingLabels.Auto;

        /// <summary>
        /// Default value for ChartAxis.Position.
        /// </summary>
        public static readonly AxisPosition ChartAxisPosition = AxisPosition.Near;

        /// <summary>
        /// Default value for ChartAxis.Reversed.
        /// </summary>
        public static readonly bool ChartAxisReversed = false;

        /// <summary>
        /// Default value for ChartAxis.Scale.
        /// </summary>
        public static readonly ValueScaleType ChartAxisScale = ValueScaleType.Linear;

        /// <summary>
        /// Default value for Axis.Type.
        /// </summary>
        public static readonly AxisType ChartAxisType = AxisType.X;

        /// <summary>
        /// Default value for ChartPlotLegend.Hidden.
        /// </summary>
        public static readonly bool ChartPlotLegendHidden = false;

        /// <summary>
        /// Default value for ChartPlotLegend.Orientation.
        /// </summary>
        public static readonly Orientation ChartPlotLegendOrientation = Orientation.Horizontal;

        /// <summary>
        /// Default value for ChartPlotLegend.Position.
        /// </summary>
        public static readonly Position ChartPlotLegendPosition = Position.Right;

        /// <summary>
        /// Default value for Plot -> Legend -> IconColor.
        /// </summary>
        public static readonly ExpressionInfo ChartPlotLegendIconColor = ExpressionInfo.Parse("Black");

        /// <summary>
        /// Default value for Plot -> Legend -> Type.
        /// </summary>
        public static readonly LegendType ChartPlotLegendType = LegendType.Color;

        /// <summary>
        ///  Default value for BarLines.
        /// </summary>
        public static readonly bool ChartPlotConfigBarLines = false;

        /// <summary>
        ///  Default value for Plot -> Config -> ClippingMode.
        /// </summary>
        public static readonly ClippingMode ChartPlotConfigClippingMode = ClippingMode.Clip;

        /// <summary>
        /// Default value for Plot -> Config -> Offset.
        /// </summary>
        public static readonly double ChartPlotConfigOffset = 0;

        /// <summary>
        /// Default value for Plot -> Config -> Inner Radius.
        /// </summary>
        public static readonly double ChartPlotConfigInnerRadius = 0;

        /// <summary>
        /// Default value for Plot -> Config -> LineAspect.
        /// </summary>
        public static readonly LineAspect ChartPlotConfigLineAspect = LineAspect.Default;

        /// <summary>
        /// Default value for Plot -> Config -> AxisMode.
        /// </summary>
        public static readonly AxisMode ChartPlotConfigAxisMode = AxisMode.Cartesian;

        /// <summary>
        /// Default value for Plot -> Config -> ShowNulls.
        /// </summary>
        public static readonly ShowNulls ChartPlotConfigShowNulls = ShowNulls.Gaps;

        /// <summary>
        ///  Default value for Plot -> Config -> StartAngle.
        /// </summary>
        public static readonly int ChartPlotConfigStartAngle = 0;

        /// <summary>
        ///  Default value for Plot -> Config -> SwapAxes.
        /// </summary>
        public static readonly bool ChartPlotConfigSwapAxes = false;

        /// <summary>
        /// Default value for Plot -> Config -> Sweep.
        /// </summary>
        public static readonly int ChartPlotConfigSweep = 360;

        /// <summary>
        /// Default value for Plot -> Config -> Symbols.
        /// </summary>
        public static readonly bool ChartPlotConfigSymbols = false;

        /// <summary>
        /// Default value for Plot -> Config -> SymbolShape.
        /// </summary>
        public static readonly SymbolShape ChartPlotConfigSymbolShape = SymbolShape.Auto;

        /// <summary>
        /// Default value for Plot -> Config -> Opacity.
        /// </summary>
        public static readonly int ChartPlotConfigOpacity = 1;

        /// <summary>
        /// Default value for Plot -> Config -> Symbols -> Symbol Size.
        /// </summary>
        public static readonly int ChartPlotConfigSymbolSize = 10;

        /// <summary>
        /// Default value for Plot -> Config -> Rule -> Condition.
        /// </summary>
        public static readonly ExpressionInfo ChartPlotConfigRuleCondition = ExpressionInfo.EmptyString;

        /// <summary>
        /// Default value for Plot -> Config -> Rule -> Property Target.
        /// </summary>
        public static readonly TargetProperty ChartPlotConfigRulePropertyTarget = TargetProperty.BackgroundColor;

        /// <summary>
        /// Default value for Plot -> Config -> Rule -> Property Value.
        /// </summary>
        public static readonly ExpressionInfo ChartPlotConfigRulePropertyValue = ExpressionInfo.EmptyString;

        /// <summary>
        /// Default value for Plot -> Text -> LinePosition.
        /// </summary>
        public static readonly LinePosition ChartPlotConfigTextLinePosition = LinePosition.Auto;

        /// <summary>
        /// Default value for Plot -> Text -> Offset.
        /// </summary>
        public static readonly double ChartPlotConfigTextOffset = 0.0;

        /// <summary>
        /// Default value for Plot -> Text -> OverlappingLabels.
        /// </summary>
        public static readonly OverlappingLabels ChartPlotConfigTextOverlappingLabels = OverlappingLabels.Auto;

        /// <summary>
        /// Default value for Plot -> Text -> TextPosition.
        /// </summary>
        public static readonly TextPosition ChartPlotConfigTextPosition = TextPosition.Auto;

        /// <summary>
        /// Default value for Plot -> Text -> Label.
        /// </summary>
        public static readonly string ChartPlotConfigTextTemplate = string.Empty;

        /// <summary>
        /// Default Tooltip Template value.
        /// </summary>
        public static readonly string ChartPlotConfigTooltipTemplate = string.Empty;

        /// <summary>
        /// Default value for Plot -> Encoding.Aggregate.
        /// </summary>
        public static readonly AggregateType ChartPlotEncodingAggregate = AggregateType.None;

        /// <summary>
        /// Default value for Plot -> Encoding.ExcludeNulls.
        /// </summary>
        public static readonly bool ChartPlotEncodingExcludeNulls = false;

        /// <summary>
        /// Default value for Plot -> Encoding.Group.
        /// </summary>
        public static readonly ValueAggregateEncoding.DetailEncoding.GroupType ChartPlotEncodingGroup = ValueAggregateEncoding.DetailEncoding.GroupType.None;

        /// <summary>
        /// Default value for Plot -> Encoding.Sort.
        /// </summary>
        public static readonly SortType ChartPlotEncodingSort = SortType.None;

        /// <summary>
        /// Default value for Plot -> Encoding.SortingField.
        /// </summary>
        public static readonly ExpressionInfo ChartPlotEncodingSortingField = ExpressionInfo.EmptyString;

        /// <summary>
        /// Default value for Plot.Name.
        /// </summary>
        public static readonly string ChartPlotName = "Plot";

        /// <summary>
        /// Default value for Plot.Type.
        /// </summary>
        public static readonly ChartType ChartPlotType = ChartType.Bar;

        /// <summary>
        /// Default value for Chart.PlotChartType.
        /// </summary>
        public static readonly PlotChartType PlotChartType = PlotChartType.Custom;

        /// <summary>
        /// Default value for Chart.PlotChartSubtype.
        /// </summary>
        public static readonly PlotChartSubtype PlotChartSubtype = PlotChartSubtype.Plain;

        /// <summary>
        /// Default value for Instance.DataElementOutput.
        /// </summary>
        public static readonly DataElementOutput DataInstanceElementOutput = DataElementOutput.Output;

        /// <summary>
        /// Default value for KeepWithGroup.
        /// </summary>
        public static readonly KeepWithGroup KeepWithGroup = KeepWithGroup.None;

        /// <summary>
        /// Default value for LayoutDirection.
        /// </summary>
        public static readonly LayoutDirection LayoutDirection = LayoutDirection.LTR;

        /// <summary>
        /// Default value for HorizontalAlignment.
        /// </summary>
        public static readonly ExpressionInfo HorizontalAlignment = ExpressionInfo.Parse("Left");

        /// <summary>
        /// Default value for VerticalAlignment.
        /// </summary>
        public static readonly ExpressionInfo VerticalAlignment = ExpressionInfo.Parse("Top");

        /// <summary>
        /// Default value for ImageSizing.
        /// </summary>
        public static readonly ImageSizing Sizing = ImageSizing.AutoSize;

        /// <summary>
        /// Default value for ImageSource.
        /// </summary>
        public static readonly ImageSource Source = ImageSource.External;

        /// <summary>
        /// Default value for ShapeStyle.
        /// </summary>
        public static readonly ExpressionInfo ShapeStyle = ExpressionInfo.Parse("Rectangle");

        /// <summary>
        /// Default value for SparklineMarkerVisibility.
        /// </summary>
        public static readonly bool SparklineMarkerVisibility = true;

        /// <summary>
        /// Default value for SparklineRangeVisibility.
        /// </summary>
        public static readonly bool SparklineRangeVisibility = false;

        /// <summary>
        /// Default value for BulletShowLabels.
        /// </summary>
        public static readonly bool BulletShowLabels = true;

        /// <summary>
        /// Default value for MetadataEncodeFields.
        /// </summary>
        public static readonly bool EncodeMailMergeFields = true;

        /// <summary>
        /// Default Data Text Box LineWidth
        /// </summary>
        public static readonly ExpressionInfo LineWidth = ExpressionInfo.Parse("1pt");

        /// <summary>
        /// Default Data Text Box LineStyle
        /// </summary>
        public static readonly ExpressionInfo LineStyle = ExpressionInfo.Parse("Solid");

        /// <summary>
        /// Default Data Text Box Line Color
        /// </summary>
        public static readonly ExpressionInfo LineColor = ExpressionInfo.Parse("Black");

        /// <summary>
        /// Default value for NumberingStyle.
        /// </summary>
        public static readonly NumberingStyle NumberingStyle = NumberingStyle.None;

        /// <summary>
        /// Default value for TOCNumberingStyle.
        /// </summary>
        public static readonly NumberingStyle LevelNumberingStyle = NumberingStyle.Decimal;

        /// <summary>
        /// Default value for DocumentMapSource.
        /// </summary>
        public static readonly DocumentMapSource DocumentMapSource = DocumentMapSource.All;

        /// <summary>
        /// Default value of ConsumeWhitespace property
        /// </summary>
        public static readonly bool ConsumeWhiteSpace = false;

        /// <summary>
        /// Default value of LinkToChild property
        /// </summary>
        public static readonly string LinkToChild = string.Empty;


        /// <summary>
        /// Default value for Pdf417Options.Checksum
        /// </summary>
        public static readonly bool Checksum = true;

        /// <summary>
        /// Default value for Pdf417Options.CaptionGrouping
        /// </summary>
        public static readonly bool CaptionGrouping = true;

        /// <summary>
        /// Default value for Code49Options.Grouping
        /// </summary>
        public static readonly bool Code49OptionsGrouping = false;

        /// <summary>
        /// Default value for DataMatrixOptions.StructuredAppend
        /// </summary>
        public static readonly bool DataMatrixOptionsStructuredAppend = false;

        /// <summary>
        /// Default value for QRCodeOptions.Connection
        /// </summary>
        public static readonly bool QRCodeOptionsConnection = false;

        /// <summary>
        /// Default value for Subreport.InheritStyleSheet
        /// </summary>
        public static readonly bool InheritStyleSheet = true;

        /// <summary>
        /// Default value for Subreport.MergeTransactions
        /// </summary>
        public static readonly bool MergeTransactions = false;

        /// <summary>
        /// Default value for Subreport.SubstituteThemeOnSubreport
        /// </summary>
        public static readonly bool SubstituteThemeOnSubreport = false;

        /// <summary>
        /// Default value for Subreport.FillPage
        /// </summary>
        public static readonly bool FillPage = false;

        /// <summary>
        /// Default value for ListItem.Header.PreventOrphanedFooter
        /// </summary>
        public static readonly bool PreventOrphanedFooter = true;

        /// <summary>
        /// Default value for ListItem.Header.PreventOrphanedHeader
        /// </summary>
        public static readonly bool PreventOrphanedHeader = false;

        /// <summary>
        /// Default value for List.Header.
        /// </summary>
        public static readonly bool FixedHeader = false;

        /// <summary>
        /// Default value for List.Footer.
        /// </summary>
        public static readonly bool PrintAtBottom = false;

        /// <summary>
        /// Default value for AutoWidth.
        /// </summary>
        public static readonly AutoWidth AutoWidth = AutoWidth.None;

        /// <summary>
        /// Default value for List.Header (Band).
        /// </summary>
        public static readonly bool BandedListPreventOrphanedHeader = false;

        /// <summary>
        /// Default value for List.Footer (Band).
        /// </summary>
        public static readonly bool BandedListPreventOrphanedFooter = false;

        /// <summary>
        /// Default value for Band.PageBreakAtStart.
        /// </summary>
        public static readonly bool PageBreakAtStart = false;

        /// <summary>
        /// Default value for Band.PageBreakAtEnd.
        /// </summary>
        public static readonly bool PageBreakAtEnd = false;

        /// <summary>
        /// Default value for Band.CanGrow.
        /// </summary>
        public static readonly bool BandCanGrow = true;

        /// <summary>
        /// Default value for Band.CanShrink.
        /// </summary>
        public static readonly bool BandCanShrink = false;

        /// <summary>
        /// Default value for Band.KeepTogether.
        /// </summary>
        public static readonly bool BandKeepTogether = true;
    }
}
