namespace GrapeCity.QuaveRen.Design.Resources {
    /// <summary>
    /// Images and texts shared by the smart panels and wizards of the section and page designers.
    /// The table itself is not in the sources: it is read by this name like the other designer tables.
    /// </summary>
    internal class CommonSmartPanel {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal CommonSmartPanel() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel", typeof(CommonSmartPanel).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static global::System.Drawing.Bitmap Action_16 {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Action_16", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Data_Output_16 {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Data_Output_16", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Data_Output_32 {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Data_Output_32", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Filters_16 {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Filters_16", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Filters_32 {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Filters_32", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Home {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Home", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Sorting_16 {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Sorting_16", resourceCulture);
            }
        }

        internal static string ActionCaption {
            get {
                return ResourceManager.GetString("ActionCaption", resourceCulture);
            }
        }

        internal static string ActionEditor_ActionTypeLabel {
            get {
                return ResourceManager.GetString("ActionEditor_ActionTypeLabel", resourceCulture);
            }
        }

        internal static string ActionEditor_BookmarkLabel {
            get {
                return ResourceManager.GetString("ActionEditor_BookmarkLabel", resourceCulture);
            }
        }

        internal static string ActionEditor_HyperlinkLabel {
            get {
                return ResourceManager.GetString("ActionEditor_HyperlinkLabel", resourceCulture);
            }
        }

        internal static string ActionEditor_ReportLabel {
            get {
                return ResourceManager.GetString("ActionEditor_ReportLabel", resourceCulture);
            }
        }

        internal static string ConsumeWhiteSpace {
            get {
                return ResourceManager.GetString("ConsumeWhiteSpace", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Add {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Add", resourceCulture);
            }
        }

        internal static string AddButtonText {
            get {
                return ResourceManager.GetString("AddButtonText", resourceCulture);
            }
        }

        internal static string AddInteractiveSort {
            get {
                return ResourceManager.GetString("AddInteractiveSort", resourceCulture);
            }
        }

        internal static string AlignmentGroupHeadingLabel {
            get {
                return ResourceManager.GetString("AlignmentGroupHeadingLabel", resourceCulture);
            }
        }

        internal static string AllowBlankValue {
            get {
                return ResourceManager.GetString("AllowBlankValue", resourceCulture);
            }
        }

        internal static string AllowNullValue {
            get {
                return ResourceManager.GetString("AllowNullValue", resourceCulture);
            }
        }

        internal static string ApplyParametersAction {
            get {
                return ResourceManager.GetString("ApplyParametersAction", resourceCulture);
            }
        }

        internal static string ApplyParametersActionEditor_ParameterName {
            get {
                return ResourceManager.GetString("ApplyParametersActionEditor_ParameterName", resourceCulture);
            }
        }

        internal static string ApplyParametersActionEditor_ParameterType {
            get {
                return ResourceManager.GetString("ApplyParametersActionEditor_ParameterType", resourceCulture);
            }
        }

        internal static string ApplyParametersActionEditor_ParameterValue {
            get {
                return ResourceManager.GetString("ApplyParametersActionEditor_ParameterValue", resourceCulture);
            }
        }

        internal static string ApplyParametersActionEditor_ParametersTitle {
            get {
                return ResourceManager.GetString("ApplyParametersActionEditor_ParametersTitle", resourceCulture);
            }
        }

        internal static string Attribute {
            get {
                return ResourceManager.GetString("Attribute", resourceCulture);
            }
        }

        internal static string Auto {
            get {
                return ResourceManager.GetString("Auto", resourceCulture);
            }
        }

        internal static string AvailableValues {
            get {
                return ResourceManager.GetString("AvailableValues", resourceCulture);
            }
        }

        internal static string BackgroundColorLabel {
            get {
                return ResourceManager.GetString("BackgroundColorLabel", resourceCulture);
            }
        }

        internal static string BackgroundDesignSection {
            get {
                return ResourceManager.GetString("BackgroundDesignSection", resourceCulture);
            }
        }

        internal static string BackgroundFillColorCaption {
            get {
                return ResourceManager.GetString("BackgroundFillColorCaption", resourceCulture);
            }
        }

        internal static string BackgroundFillGradientEndColorLabel {
            get {
                return ResourceManager.GetString("BackgroundFillGradientEndColorLabel", resourceCulture);
            }
        }

        internal static string BackgroundFillGradientLabel {
            get {
                return ResourceManager.GetString("BackgroundFillGradientLabel", resourceCulture);
            }
        }

        internal static string BackgroundImageLabel {
            get {
                return ResourceManager.GetString("BackgroundImageLabel", resourceCulture);
            }
        }

        internal static string BackgroundLabel {
            get {
                return ResourceManager.GetString("BackgroundLabel", resourceCulture);
            }
        }

        internal static string BackgroundRepeatLabel {
            get {
                return ResourceManager.GetString("BackgroundRepeatLabel", resourceCulture);
            }
        }

        internal static string BookmarkId {
            get {
                return ResourceManager.GetString("BookmarkId", resourceCulture);
            }
        }

        internal static string Border {
            get {
                return ResourceManager.GetString("Border", resourceCulture);
            }
        }

        internal static string BorderColorLabel {
            get {
                return ResourceManager.GetString("BorderColorLabel", resourceCulture);
            }
        }

        internal static string BorderStyleLabel {
            get {
                return ResourceManager.GetString("BorderStyleLabel", resourceCulture);
            }
        }

        internal static string BorderWidthLabel {
            get {
                return ResourceManager.GetString("BorderWidthLabel", resourceCulture);
            }
        }

        internal static string BringToFrontButtonName {
            get {
                return ResourceManager.GetString("BringToFrontButtonName", resourceCulture);
            }
        }

        internal static string CanDescreaseToAccommodateContents {
            get {
                return ResourceManager.GetString("CanDescreaseToAccommodateContents", resourceCulture);
            }
        }

        internal static string CanIncreaseToAccommodateContents {
            get {
                return ResourceManager.GetString("CanIncreaseToAccommodateContents", resourceCulture);
            }
        }

        internal static string CancelButtonCaption {
            get {
                return ResourceManager.GetString("CancelButtonCaption", resourceCulture);
            }
        }

        internal static string Collapsed {
            get {
                return ResourceManager.GetString("Collapsed", resourceCulture);
            }
        }

        internal static string Collection {
            get {
                return ResourceManager.GetString("Collection", resourceCulture);
            }
        }

        internal static string ContentsOnly {
            get {
                return ResourceManager.GetString("ContentsOnly", resourceCulture);
            }
        }

        internal static string CurrentScope {
            get {
                return ResourceManager.GetString("CurrentScope", resourceCulture);
            }
        }

        internal static string DataFieldLabel {
            get {
                return ResourceManager.GetString("DataFieldLabel", resourceCulture);
            }
        }

        internal static string DataType {
            get {
                return ResourceManager.GetString("DataType", resourceCulture);
            }
        }

        internal static string DefaultCredentialsPrompt {
            get {
                return ResourceManager.GetString("DefaultCredentialsPrompt", resourceCulture);
            }
        }

        internal static string DefaultValues {
            get {
                return ResourceManager.GetString("DefaultValues", resourceCulture);
            }
        }

        internal static string DesignTimeBackgroundRendering {
            get {
                return ResourceManager.GetString("DesignTimeBackgroundRendering", resourceCulture);
            }
        }

        internal static string DirectionColumnHeaderText {
            get {
                return ResourceManager.GetString("DirectionColumnHeaderText", resourceCulture);
            }
        }

        internal static string DllFilesFilter {
            get {
                return ResourceManager.GetString("DllFilesFilter", resourceCulture);
            }
        }

        internal static string DocumentMapLabel {
            get {
                return ResourceManager.GetString("DocumentMapLabel", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Down {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Down", resourceCulture);
            }
        }

        internal static string DownButtonText {
            get {
                return ResourceManager.GetString("DownButtonText", resourceCulture);
            }
        }

        internal static string Element {
            get {
                return ResourceManager.GetString("Element", resourceCulture);
            }
        }

        internal static string ElementLabel {
            get {
                return ResourceManager.GetString("ElementLabel", resourceCulture);
            }
        }

        internal static string ElementName {
            get {
                return ResourceManager.GetString("ElementName", resourceCulture);
            }
        }

        internal static string EmptyParameterPromptMessage {
            get {
                return ResourceManager.GetString("EmptyParameterPromptMessage", resourceCulture);
            }
        }

        internal static string EnabledText {
            get {
                return ResourceManager.GetString("EnabledText", resourceCulture);
            }
        }

        internal static string Expanded {
            get {
                return ResourceManager.GetString("Expanded", resourceCulture);
            }
        }

        internal static string Expression {
            get {
                return ResourceManager.GetString("Expression", resourceCulture);
            }
        }

        internal static string ExpressionColumnHeaderText {
            get {
                return ResourceManager.GetString("ExpressionColumnHeaderText", resourceCulture);
            }
        }

        internal static string FilterFromat {
            get {
                return ResourceManager.GetString("FilterFromat", resourceCulture);
            }
        }

        internal static string FixedPageSmartPanelDataOutputPageTitle {
            get {
                return ResourceManager.GetString("FixedPageSmartPanelDataOutputPageTitle", resourceCulture);
            }
        }

        internal static string FixedPageSmartPanelDataOutputTitle {
            get {
                return ResourceManager.GetString("FixedPageSmartPanelDataOutputTitle", resourceCulture);
            }
        }

        internal static string FixedPageSmartPanelDetailGroupingFiltersPageTitle {
            get {
                return ResourceManager.GetString("FixedPageSmartPanelDetailGroupingFiltersPageTitle", resourceCulture);
            }
        }

        internal static string FixedPageSmartPanelFiltersPageTitle {
            get {
                return ResourceManager.GetString("FixedPageSmartPanelFiltersPageTitle", resourceCulture);
            }
        }

        internal static string FixedPageSmartPanelFiltersTitle {
            get {
                return ResourceManager.GetString("FixedPageSmartPanelFiltersTitle", resourceCulture);
            }
        }

        internal static string FixedPageSmartPanelGeneralPageTitle {
            get {
                return ResourceManager.GetString("FixedPageSmartPanelGeneralPageTitle", resourceCulture);
            }
        }

        internal static string FixedPageSmartPanelGeneralTitle {
            get {
                return ResourceManager.GetString("FixedPageSmartPanelGeneralTitle", resourceCulture);
            }
        }

        internal static string FixedPageSmartPanelGroupingDataOutputPageTitle {
            get {
                return ResourceManager.GetString("FixedPageSmartPanelGroupingDataOutputPageTitle", resourceCulture);
            }
        }

        internal static string FixedPageSmartPanelGroupingGeneralPageTitle {
            get {
                return ResourceManager.GetString("FixedPageSmartPanelGroupingGeneralPageTitle", resourceCulture);
            }
        }

        internal static string FixedPageSmartPanelGroupingLayoutPageTitle {
            get {
                return ResourceManager.GetString("FixedPageSmartPanelGroupingLayoutPageTitle", resourceCulture);
            }
        }

        internal static string FixedPageSmartPanelGroupingMainName {
            get {
                return ResourceManager.GetString("FixedPageSmartPanelGroupingMainName", resourceCulture);
            }
        }

        internal static string FixedPageSmartPanelGroupingMainPageTitle {
            get {
                return ResourceManager.GetString("FixedPageSmartPanelGroupingMainPageTitle", resourceCulture);
            }
        }

        internal static string FixedPageSmartPanelSortingPageTitle {
            get {
                return ResourceManager.GetString("FixedPageSmartPanelSortingPageTitle", resourceCulture);
            }
        }

        internal static string FixedPageSmartPanelSortingTitle {
            get {
                return ResourceManager.GetString("FixedPageSmartPanelSortingTitle", resourceCulture);
            }
        }

        internal static string Font {
            get {
                return ResourceManager.GetString("Font", resourceCulture);
            }
        }

        internal static string FontColor {
            get {
                return ResourceManager.GetString("FontColor", resourceCulture);
            }
        }

        internal static string FontDecoration {
            get {
                return ResourceManager.GetString("FontDecoration", resourceCulture);
            }
        }

        internal static string FontFamily {
            get {
                return ResourceManager.GetString("FontFamily", resourceCulture);
            }
        }

        internal static string FontSize {
            get {
                return ResourceManager.GetString("FontSize", resourceCulture);
            }
        }

        internal static string FontStyle {
            get {
                return ResourceManager.GetString("FontStyle", resourceCulture);
            }
        }

        internal static string FontUnderline {
            get {
                return ResourceManager.GetString("FontUnderline", resourceCulture);
            }
        }

        internal static string FontWeight {
            get {
                return ResourceManager.GetString("FontWeight", resourceCulture);
            }
        }

        internal static string FormatCustomLabel {
            get {
                return ResourceManager.GetString("FormatCustomLabel", resourceCulture);
            }
        }

        internal static string FormatLabel {
            get {
                return ResourceManager.GetString("FormatLabel", resourceCulture);
            }
        }

        internal static string FormatMinimumNumberOfDigit {
            get {
                return ResourceManager.GetString("FormatMinimumNumberOfDigit", resourceCulture);
            }
        }

        internal static string FormatNumberOfDecimalPlaces {
            get {
                return ResourceManager.GetString("FormatNumberOfDecimalPlaces", resourceCulture);
            }
        }

        internal static string FormatPreviewLabel {
            get {
                return ResourceManager.GetString("FormatPreviewLabel", resourceCulture);
            }
        }

        internal static string FormatTotalNumberOfDigits {
            get {
                return ResourceManager.GetString("FormatTotalNumberOfDigits", resourceCulture);
            }
        }

        internal static string FromQuery {
            get {
                return ResourceManager.GetString("FromQuery", resourceCulture);
            }
        }

        internal static string GdiCharset {
            get {
                return ResourceManager.GetString("GdiCharset", resourceCulture);
            }
        }

        internal static string GdiVertical {
            get {
                return ResourceManager.GetString("GdiVertical", resourceCulture);
            }
        }

        internal static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }

        internal static string GetInvalidAssemblyFileError {
            get {
                return ResourceManager.GetString("GetInvalidAssemblyFileError", resourceCulture);
            }
        }

        internal static string GroupOn {
            get {
                return ResourceManager.GetString("GroupOn", resourceCulture);
            }
        }

        internal static string Height {
            get {
                return ResourceManager.GetString("Height", resourceCulture);
            }
        }

        internal static string Hidden {
            get {
                return ResourceManager.GetString("Hidden", resourceCulture);
            }
        }

        internal static string HiddenParameter {
            get {
                return ResourceManager.GetString("HiddenParameter", resourceCulture);
            }
        }

        internal static string HorizontalAlignmentLabel {
            get {
                return ResourceManager.GetString("HorizontalAlignmentLabel", resourceCulture);
            }
        }

        internal static string HyperLinkLabel {
            get {
                return ResourceManager.GetString("HyperLinkLabel", resourceCulture);
            }
        }

        internal static string InitialToggleImage {
            get {
                return ResourceManager.GetString("InitialToggleImage", resourceCulture);
            }
        }

        internal static string InitialVisibility {
            get {
                return ResourceManager.GetString("InitialVisibility", resourceCulture);
            }
        }

        internal static string InteractiveSortChoice {
            get {
                return ResourceManager.GetString("InteractiveSortChoice", resourceCulture);
            }
        }

        internal static string InvalidGrouping {
            get {
                return ResourceManager.GetString("InvalidGrouping", resourceCulture);
            }
        }

        internal static string InvalidReportParameterNameMessage {
            get {
                return ResourceManager.GetString("InvalidReportParameterNameMessage", resourceCulture);
            }
        }

        internal static string InvalidReportSlicerNameMessage {
            get {
                return ResourceManager.GetString("InvalidReportSlicerNameMessage", resourceCulture);
            }
        }

        internal static string InvalidTableGroupName {
            get {
                return ResourceManager.GetString("InvalidTableGroupName", resourceCulture);
            }
        }

        internal static string JumpToBookmark {
            get {
                return ResourceManager.GetString("JumpToBookmark", resourceCulture);
            }
        }

        internal static string JumpToReport {
            get {
                return ResourceManager.GetString("JumpToReport", resourceCulture);
            }
        }

        internal static string JumpToUrl {
            get {
                return ResourceManager.GetString("JumpToUrl", resourceCulture);
            }
        }

        internal static string JustifyMethodLabel {
            get {
                return ResourceManager.GetString("JustifyMethodLabel", resourceCulture);
            }
        }

        internal static string KeepTogether {
            get {
                return ResourceManager.GetString("KeepTogether", resourceCulture);
            }
        }

        internal static string Label {
            get {
                return ResourceManager.GetString("Label", resourceCulture);
            }
        }

        internal static string LabelField {
            get {
                return ResourceManager.GetString("LabelField", resourceCulture);
            }
        }

        internal static string Landscape {
            get {
                return ResourceManager.GetString("Landscape", resourceCulture);
            }
        }

        internal static string LineBorder {
            get {
                return ResourceManager.GetString("LineBorder", resourceCulture);
            }
        }

        internal static string LineColor {
            get {
                return ResourceManager.GetString("LineColor", resourceCulture);
            }
        }

        internal static string LineSpacing {
            get {
                return ResourceManager.GetString("LineSpacing", resourceCulture);
            }
        }

        internal static string LineStyle {
            get {
                return ResourceManager.GetString("LineStyle", resourceCulture);
            }
        }

        internal static string LineWeight {
            get {
                return ResourceManager.GetString("LineWeight", resourceCulture);
            }
        }

        internal static string Location {
            get {
                return ResourceManager.GetString("Location", resourceCulture);
            }
        }

        internal static string MissingCredentials {
            get {
                return ResourceManager.GetString("MissingCredentials", resourceCulture);
            }
        }

        internal static string Multiline {
            get {
                return ResourceManager.GetString("Multiline", resourceCulture);
            }
        }

        internal static string Multivalue {
            get {
                return ResourceManager.GetString("Multivalue", resourceCulture);
            }
        }

        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }

        internal static string NewButtonName {
            get {
                return ResourceManager.GetString("NewButtonName", resourceCulture);
            }
        }

        internal static string NewButtonText {
            get {
                return ResourceManager.GetString("NewButtonText", resourceCulture);
            }
        }

        internal static string NewPage {
            get {
                return ResourceManager.GetString("NewPage", resourceCulture);
            }
        }

        internal static string NewSection {
            get {
                return ResourceManager.GetString("NewSection", resourceCulture);
            }
        }

        internal static string NewSectionGeneralTab {
            get {
                return ResourceManager.GetString("NewSectionGeneralTab", resourceCulture);
            }
        }

        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }

        internal static string NonQueried {
            get {
                return ResourceManager.GetString("NonQueried", resourceCulture);
            }
        }

        internal static string NonUniqueAxisNameMessage {
            get {
                return ResourceManager.GetString("NonUniqueAxisNameMessage", resourceCulture);
            }
        }

        internal static string NonUniqueReportParameterNameMessage {
            get {
                return ResourceManager.GetString("NonUniqueReportParameterNameMessage", resourceCulture);
            }
        }

        internal static string NonUniqueReportSlicerNameMessage {
            get {
                return ResourceManager.GetString("NonUniqueReportSlicerNameMessage", resourceCulture);
            }
        }

        internal static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }

        internal static string NumericUpDownOutOfRangeMessageFormat {
            get {
                return ResourceManager.GetString("NumericUpDownOutOfRangeMessageFormat", resourceCulture);
            }
        }

        internal static string OKButtonCaption {
            get {
                return ResourceManager.GetString("OKButtonCaption", resourceCulture);
            }
        }

        internal static string Operator {
            get {
                return ResourceManager.GetString("Operator", resourceCulture);
            }
        }

        internal static string Orientation {
            get {
                return ResourceManager.GetString("Orientation", resourceCulture);
            }
        }

        internal static string Output {
            get {
                return ResourceManager.GetString("Output", resourceCulture);
            }
        }

        internal static string PaddingBottom {
            get {
                return ResourceManager.GetString("PaddingBottom", resourceCulture);
            }
        }

        internal static string PaddingGroupHeadingLabel {
            get {
                return ResourceManager.GetString("PaddingGroupHeadingLabel", resourceCulture);
            }
        }

        internal static string PaddingLeft {
            get {
                return ResourceManager.GetString("PaddingLeft", resourceCulture);
            }
        }

        internal static string PaddingRight {
            get {
                return ResourceManager.GetString("PaddingRight", resourceCulture);
            }
        }

        internal static string PaddingTop {
            get {
                return ResourceManager.GetString("PaddingTop", resourceCulture);
            }
        }

        internal static string PageBreakAtEnd {
            get {
                return ResourceManager.GetString("PageBreakAtEnd", resourceCulture);
            }
        }

        internal static string PageBreakAtStart {
            get {
                return ResourceManager.GetString("PageBreakAtStart", resourceCulture);
            }
        }

        internal static string PageBreaks {
            get {
                return ResourceManager.GetString("PageBreaks", resourceCulture);
            }
        }

        internal static string PaperSize {
            get {
                return ResourceManager.GetString("PaperSize", resourceCulture);
            }
        }

        internal static string ParameterNameColumnHeaderText {
            get {
                return ResourceManager.GetString("ParameterNameColumnHeaderText", resourceCulture);
            }
        }

        internal static string ParameterValueColumnHeaderText {
            get {
                return ResourceManager.GetString("ParameterValueColumnHeaderText", resourceCulture);
            }
        }

        internal static string Parameters {
            get {
                return ResourceManager.GetString("Parameters", resourceCulture);
            }
        }

        internal static string ParametersLabel {
            get {
                return ResourceManager.GetString("ParametersLabel", resourceCulture);
            }
        }

        internal static string ParentGroup {
            get {
                return ResourceManager.GetString("ParentGroup", resourceCulture);
            }
        }

        internal static string Portrait {
            get {
                return ResourceManager.GetString("Portrait", resourceCulture);
            }
        }

        internal static string PreventOrphanedFooter {
            get {
                return ResourceManager.GetString("PreventOrphanedFooter", resourceCulture);
            }
        }

        internal static string PreventOrphanedHeader {
            get {
                return ResourceManager.GetString("PreventOrphanedHeader", resourceCulture);
            }
        }

        internal static string Prompt {
            get {
                return ResourceManager.GetString("Prompt", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Remove {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Remove", resourceCulture);
            }
        }

        internal static string RemoveButtonName {
            get {
                return ResourceManager.GetString("RemoveButtonName", resourceCulture);
            }
        }

        internal static string RemoveButtonText {
            get {
                return ResourceManager.GetString("RemoveButtonText", resourceCulture);
            }
        }

        internal static string ReportItem {
            get {
                return ResourceManager.GetString("ReportItem", resourceCulture);
            }
        }

        internal static string ReportItemNameLabel {
            get {
                return ResourceManager.GetString("ReportItemNameLabel", resourceCulture);
            }
        }

        internal static string ReportParameterAddBtnAccessibleName {
            get {
                return ResourceManager.GetString("ReportParameterAddBtnAccessibleName", resourceCulture);
            }
        }

        internal static string ReportParameterRemoveBtnAccessibleName {
            get {
                return ResourceManager.GetString("ReportParameterRemoveBtnAccessibleName", resourceCulture);
            }
        }

        internal static string RoundedRectangle {
            get {
                return ResourceManager.GetString("RoundedRectangle", resourceCulture);
            }
        }

        internal static string SectionBasedBackgroundColor2Label {
            get {
                return ResourceManager.GetString("SectionBasedBackgroundColor2Label", resourceCulture);
            }
        }

        internal static string SectionBasedBackgroundColorLabel {
            get {
                return ResourceManager.GetString("SectionBasedBackgroundColorLabel", resourceCulture);
            }
        }

        internal static string SectionBasedBackgroundPatternLabel {
            get {
                return ResourceManager.GetString("SectionBasedBackgroundPatternLabel", resourceCulture);
            }
        }

        internal static string SectionBasedBackgroundStyleLabel {
            get {
                return ResourceManager.GetString("SectionBasedBackgroundStyleLabel", resourceCulture);
            }
        }

        internal static string SectionBasedGradientStyleLabel {
            get {
                return ResourceManager.GetString("SectionBasedGradientStyleLabel", resourceCulture);
            }
        }

        internal static string SectionKeepTogether {
            get {
                return ResourceManager.GetString("SectionKeepTogether", resourceCulture);
            }
        }

        internal static string SelectAllValue {
            get {
                return ResourceManager.GetString("SelectAllValue", resourceCulture);
            }
        }

        internal static string SendToBackButtonName {
            get {
                return ResourceManager.GetString("SendToBackButtonName", resourceCulture);
            }
        }

        internal static string SeriesLine {
            get {
                return ResourceManager.GetString("SeriesLine", resourceCulture);
            }
        }

        internal static string ShrinkToFit {
            get {
                return ResourceManager.GetString("ShrinkToFit", resourceCulture);
            }
        }

        internal static string SliceAction {
            get {
                return ResourceManager.GetString("SliceAction", resourceCulture);
            }
        }

        internal static string SliceActionEditor_SlicerName {
            get {
                return ResourceManager.GetString("SliceActionEditor_SlicerName", resourceCulture);
            }
        }

        internal static string SliceActionEditor_SlicerType {
            get {
                return ResourceManager.GetString("SliceActionEditor_SlicerType", resourceCulture);
            }
        }

        internal static string SliceActionEditor_SlicerValue {
            get {
                return ResourceManager.GetString("SliceActionEditor_SlicerValue", resourceCulture);
            }
        }

        internal static string SliceActionEditor_SlicersTitle {
            get {
                return ResourceManager.GetString("SliceActionEditor_SlicersTitle", resourceCulture);
            }
        }

        internal static string SortExpression {
            get {
                return ResourceManager.GetString("SortExpression", resourceCulture);
            }
        }

        internal static string SortExpressionScopeLabel {
            get {
                return ResourceManager.GetString("SortExpressionScopeLabel", resourceCulture);
            }
        }

        internal static string SortTargetLabel {
            get {
                return ResourceManager.GetString("SortTargetLabel", resourceCulture);
            }
        }

        internal static string Sorting {
            get {
                return ResourceManager.GetString("Sorting", resourceCulture);
            }
        }

        internal static string Strikeout {
            get {
                return ResourceManager.GetString("Strikeout", resourceCulture);
            }
        }

        internal static string StyleSheetSection {
            get {
                return ResourceManager.GetString("StyleSheetSection", resourceCulture);
            }
        }

        internal static string SubReportHeight {
            get {
                return ResourceManager.GetString("SubReportHeight", resourceCulture);
            }
        }

        internal static string Tag {
            get {
                return ResourceManager.GetString("Tag", resourceCulture);
            }
        }

        internal static string TextBoxHeight {
            get {
                return ResourceManager.GetString("TextBoxHeight", resourceCulture);
            }
        }

        internal static string TextDirection {
            get {
                return ResourceManager.GetString("TextDirection", resourceCulture);
            }
        }

        internal static string TextLabel {
            get {
                return ResourceManager.GetString("TextLabel", resourceCulture);
            }
        }

        internal static string ThemeFileFilter {
            get {
                return ResourceManager.GetString("ThemeFileFilter", resourceCulture);
            }
        }

        internal static string ToggleVisibilityLabel {
            get {
                return ResourceManager.GetString("ToggleVisibilityLabel", resourceCulture);
            }
        }

        internal static string ToolTip {
            get {
                return ResourceManager.GetString("ToolTip", resourceCulture);
            }
        }

        internal static string ToolbarName {
            get {
                return ResourceManager.GetString("ToolbarName", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Up {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Up", resourceCulture);
            }
        }

        internal static string UpButtonText {
            get {
                return ResourceManager.GetString("UpButtonText", resourceCulture);
            }
        }

        internal static string UseDifferentRadius {
            get {
                return ResourceManager.GetString("UseDifferentRadius", resourceCulture);
            }
        }

        internal static string UseSameRadius {
            get {
                return ResourceManager.GetString("UseSameRadius", resourceCulture);
            }
        }

        internal static string ValueField {
            get {
                return ResourceManager.GetString("ValueField", resourceCulture);
            }
        }

        internal static string ValueLabel {
            get {
                return ResourceManager.GetString("ValueLabel", resourceCulture);
            }
        }

        internal static string ValuesSeriesLabelLabel {
            get {
                return ResourceManager.GetString("ValuesSeriesLabelLabel", resourceCulture);
            }
        }

        internal static string VerticalAlignmentLabel {
            get {
                return ResourceManager.GetString("VerticalAlignmentLabel", resourceCulture);
            }
        }

        internal static string Visibility {
            get {
                return ResourceManager.GetString("Visibility", resourceCulture);
            }
        }

        internal static string Visible {
            get {
                return ResourceManager.GetString("Visible", resourceCulture);
            }
        }

        internal static string Width {
            get {
                return ResourceManager.GetString("Width", resourceCulture);
            }
        }

        internal static string WrapMode {
            get {
                return ResourceManager.GetString("WrapMode", resourceCulture);
            }
        }

        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
