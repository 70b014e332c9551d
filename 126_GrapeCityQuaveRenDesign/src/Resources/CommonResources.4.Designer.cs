namespace GrapeCity.QuaveRen.Design.Resources {
    internal partial class CommonResources {
        
        internal static string MenuOpenStyleSheetFromFile {
            get {
                return ResourceManager.GetString("MenuOpenStyleSheetFromFile", resourceCulture);
            }
        }
        
        internal static string menuPaste {
            get {
                return ResourceManager.GetString("menuPaste", resourceCulture);
            }
        }
        
        internal static string menuProperties {
            get {
                return ResourceManager.GetString("menuProperties", resourceCulture);
            }
        }
        
        internal static string menuReorderGroups {
            get {
                return ResourceManager.GetString("menuReorderGroups", resourceCulture);
            }
        }
        
        internal static string MenuSaveStyleSheetToEmbedded {
            get {
                return ResourceManager.GetString("MenuSaveStyleSheetToEmbedded", resourceCulture);
            }
        }
        
        internal static string MenuSaveStyleSheetToFile {
            get {
                return ResourceManager.GetString("MenuSaveStyleSheetToFile", resourceCulture);
            }
        }
        
        internal static string menuSelectAll {
            get {
                return ResourceManager.GetString("menuSelectAll", resourceCulture);
            }
        }
        
        internal static string menuSendToBack {
            get {
                return ResourceManager.GetString("menuSendToBack", resourceCulture);
            }
        }
        
        internal static string menuShowLargeIcons {
            get {
                return ResourceManager.GetString("menuShowLargeIcons", resourceCulture);
            }
        }
        
        internal static string menuViewCode {
            get {
                return ResourceManager.GetString("menuViewCode", resourceCulture);
            }
        }
        
        internal static string MicroPDF417FileIDOutOfRange {
            get {
                return ResourceManager.GetString("MicroPDF417FileIDOutOfRange", resourceCulture);
            }
        }
        
        internal static string MicroPDF417SegmentCountOutOfRange {
            get {
                return ResourceManager.GetString("MicroPDF417SegmentCountOutOfRange", resourceCulture);
            }
        }
        
        internal static string MicroPDF417SegmentIndexOutOfRange {
            get {
                return ResourceManager.GetString("MicroPDF417SegmentIndexOutOfRange", resourceCulture);
            }
        }
        
        internal static string MiniPagePreviewGutterError {
            get {
                return ResourceManager.GetString("MiniPagePreviewGutterError", resourceCulture);
            }
        }
        
        internal static string MiniPagePreviewGutterError2 {
            get {
                return ResourceManager.GetString("MiniPagePreviewGutterError2", resourceCulture);
            }
        }
        
        internal static string MiniPagePreviewPageHeightError {
            get {
                return ResourceManager.GetString("MiniPagePreviewPageHeightError", resourceCulture);
            }
        }
        
        internal static string MiniPagePreviewPageWidthError {
            get {
                return ResourceManager.GetString("MiniPagePreviewPageWidthError", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Minus {
            get {
                object obj = ResourceManager.GetObject("Minus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string MoreColors {
            get {
                return ResourceManager.GetString("MoreColors", resourceCulture);
            }
        }
        
        internal static string MovingControls {
            get {
                return ResourceManager.GetString("MovingControls", resourceCulture);
            }
        }
        
        internal static string NameAlreadyExists {
            get {
                return ResourceManager.GetString("NameAlreadyExists", resourceCulture);
            }
        }
        
        internal static string NameCreationService_ValidateName_Name_property_can_t_be_empty {
            get {
                return ResourceManager.GetString("NameCreationService_ValidateName_Name_property_can_t_be_empty", resourceCulture);
            }
        }
        
        internal static string New {
            get {
                return ResourceManager.GetString("New", resourceCulture);
            }
        }
        
        internal static string NewMasterReportDialogText {
            get {
                return ResourceManager.GetString("NewMasterReportDialogText", resourceCulture);
            }
        }
        
        internal static string NewPage {
            get {
                return ResourceManager.GetString("NewPage", resourceCulture);
            }
        }
        
        internal static string NewReportDefaultPageReportExtension {
            get {
                return ResourceManager.GetString("NewReportDefaultPageReportExtension", resourceCulture);
            }
        }
        
        internal static string NewReportDefaultSectionReportExtension {
            get {
                return ResourceManager.GetString("NewReportDefaultSectionReportExtension", resourceCulture);
            }
        }
        
        internal static string NewReportName {
            get {
                return ResourceManager.GetString("NewReportName", resourceCulture);
            }
        }
        
        internal static string NewReportPageReportTemplateDescription {
            get {
                return ResourceManager.GetString("NewReportPageReportTemplateDescription", resourceCulture);
            }
        }
        
        internal static string NewReportPageReportTemplateName {
            get {
                return ResourceManager.GetString("NewReportPageReportTemplateName", resourceCulture);
            }
        }
        
        internal static string NewReportRdlDashboardReportTemplateDescription {
            get {
                return ResourceManager.GetString("NewReportRdlDashboardReportTemplateDescription", resourceCulture);
            }
        }
        
        internal static string NewReportRdlDashboardReportTemplateName {
            get {
                return ResourceManager.GetString("NewReportRdlDashboardReportTemplateName", resourceCulture);
            }
        }
        
        internal static string NewReportRdlMultiSectionReportTemplateDescription {
            get {
                return ResourceManager.GetString("NewReportRdlMultiSectionReportTemplateDescription", resourceCulture);
            }
        }
        
        internal static string NewReportRdlMultiSectionReportTemplateName {
            get {
                return ResourceManager.GetString("NewReportRdlMultiSectionReportTemplateName", resourceCulture);
            }
        }
        
        internal static string NewReportTemplates {
            get {
                return ResourceManager.GetString("NewReportTemplates", resourceCulture);
            }
        }
        
        internal static string NewReportTitle {
            get {
                return ResourceManager.GetString("NewReportTitle", resourceCulture);
            }
        }
        
        internal static string NewStyleDialogTitle {
            get {
                return ResourceManager.GetString("NewStyleDialogTitle", resourceCulture);
            }
        }
        
        internal static string NewValueAction {
            get {
                return ResourceManager.GetString("NewValueAction", resourceCulture);
            }
        }
        
        internal static string NoDataNoLocateDataSource {
            get {
                return ResourceManager.GetString("NoDataNoLocateDataSource", resourceCulture);
            }
        }
        
        internal static string NODATASOURCE {
            get {
                return ResourceManager.GetString("NODATASOURCE", resourceCulture);
            }
        }
        
        internal static string none {
            get {
                return ResourceManager.GetString("none", resourceCulture);
            }
        }
        
        internal static string NonPositiveExpressionLength {
            get {
                return ResourceManager.GetString("NonPositiveExpressionLength", resourceCulture);
            }
        }
        
        internal static string NoSchemaProvider {
            get {
                return ResourceManager.GetString("NoSchemaProvider", resourceCulture);
            }
        }
        
        internal static string NWRatioOutOfRange {
            get {
                return ResourceManager.GetString("NWRatioOutOfRange", resourceCulture);
            }
        }
        
        internal static string ObjectName {
            get {
                return ResourceManager.GetString("ObjectName", resourceCulture);
            }
        }
        
        internal static string OdbcDataSource {
            get {
                return ResourceManager.GetString("OdbcDataSource", resourceCulture);
            }
        }
        
        internal static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesAsyncDelayDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesAsyncDelayDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesCompactReclaimedSpaceAmountDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesCompactReclaimedSpaceAmountDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesConnectionControlDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesConnectionControlDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesCreateSystemDatabaseDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesCreateSystemDatabaseDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesDatabaseLockingModeDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesDatabaseLockingModeDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesDatabasePasswordDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesDatabasePasswordDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesDontCopyLocateOnCompactDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesDontCopyLocateOnCompactDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesEncryptDatabaseDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesEncryptDatabaseDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesEngineTypeDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesEngineTypeDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesGlobalBulkTransactionDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesGlobalBulkTransactionDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesGlobalPartialBulkOnDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesGlobalPartialBulkOnDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesImplicitCommitSyncDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesImplicitCommitSyncDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesLockDelayDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesLockDelayDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesLockRetryDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesLockRetryDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesMaxBufferSizeDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesMaxBufferSizeDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesMaxLockPerFileDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesMaxLockPerFileDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesNewDatabasePasswordDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesNewDatabasePasswordDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesOdbcCommandTimeoutDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesOdbcCommandTimeoutDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesPageLocksToTableLockDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesPageLocksToTableLockDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesPageTimeoutDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesPageTimeoutDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesRecycleLongValuesPagesDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesRecycleLongValuesPagesDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesRegistryPathDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesRegistryPathDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesResetISAMStatsDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesResetISAMStatsDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesSharedAsyncPathDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesSharedAsyncPathDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesSystemDatabaseDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesSystemDatabaseDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesTransactionCommitModeDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesTransactionCommitModeDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesTransactionTimeoutDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesTransactionTimeoutDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesUserCommitSyncDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesUserCommitSyncDescription", resourceCulture);
            }
        }
        
        internal static string OleDBDataSource {
            get {
                return ResourceManager.GetString("OleDBDataSource", resourceCulture);
            }
        }
        
        internal static string One {
            get {
                return ResourceManager.GetString("One", resourceCulture);
            }
        }
        
        internal static string OneAndHalf {
            get {
                return ResourceManager.GetString("OneAndHalf", resourceCulture);
            }
        }
        
        internal static string OneHalf {
            get {
                return ResourceManager.GetString("OneHalf", resourceCulture);
            }
        }
        
        internal static string OneQuarter {
            get {
                return ResourceManager.GetString("OneQuarter", resourceCulture);
            }
        }
        
        internal static string Op_Between {
            get {
                return ResourceManager.GetString("Op_Between", resourceCulture);
            }
        }
        
        internal static string Op_BottomN {
            get {
                return ResourceManager.GetString("Op_BottomN", resourceCulture);
            }
        }
        
        internal static string Op_BottomPercent {
            get {
                return ResourceManager.GetString("Op_BottomPercent", resourceCulture);
            }
        }
        
        internal static string Op_Equal {
            get {
                return ResourceManager.GetString("Op_Equal", resourceCulture);
            }
        }
        
        internal static string Op_GreaterThan {
            get {
                return ResourceManager.GetString("Op_GreaterThan", resourceCulture);
            }
        }
        
        internal static string Op_GreaterThanOrEqual {
            get {
                return ResourceManager.GetString("Op_GreaterThanOrEqual", resourceCulture);
            }
        }
        
        internal static string Op_In {
            get {
                return ResourceManager.GetString("Op_In", resourceCulture);
            }
        }
        
        internal static string Op_LessThan {
            get {
                return ResourceManager.GetString("Op_LessThan", resourceCulture);
            }
        }
        
        internal static string Op_LessThanOrEqual {
            get {
                return ResourceManager.GetString("Op_LessThanOrEqual", resourceCulture);
            }
        }
        
        internal static string Op_Like {
            get {
                return ResourceManager.GetString("Op_Like", resourceCulture);
            }
        }
        
        internal static string Op_NotEqual {
            get {
                return ResourceManager.GetString("Op_NotEqual", resourceCulture);
            }
        }
        
        internal static string Op_TopN {
            get {
                return ResourceManager.GetString("Op_TopN", resourceCulture);
            }
        }
        
        internal static string Op_TopPercent {
            get {
                return ResourceManager.GetString("Op_TopPercent", resourceCulture);
            }
        }
        
        internal static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        internal static string OpenAsLibrary {
            get {
                return ResourceManager.GetString("OpenAsLibrary", resourceCulture);
            }
        }
        
        internal static string OpenDataSourceDialogFilter {
            get {
                return ResourceManager.GetString("OpenDataSourceDialogFilter", resourceCulture);
            }
        }
        
        internal static string OpenFileEditorAction {
            get {
                return ResourceManager.GetString("OpenFileEditorAction", resourceCulture);
            }
        }
        
        internal static string OpenHighLowClose {
            get {
                return ResourceManager.GetString("OpenHighLowClose", resourceCulture);
            }
        }
        
        internal static string OpenImageFromFileDialogTitle {
            get {
                return ResourceManager.GetString("OpenImageFromFileDialogTitle", resourceCulture);
            }
        }
        
        internal static string OpenReportDialogFilter {
            get {
                return ResourceManager.GetString("OpenReportDialogFilter", resourceCulture);
            }
        }
        
        internal static string OpenSmartPanelLinkText {
            get {
                return ResourceManager.GetString("OpenSmartPanelLinkText", resourceCulture);
            }
        }
        
        internal static string OpenSubreportDialogFilter {
            get {
                return ResourceManager.GetString("OpenSubreportDialogFilter", resourceCulture);
            }
        }
        
        internal static string OpenSubreportFromFileCaption {
            get {
                return ResourceManager.GetString("OpenSubreportFromFileCaption", resourceCulture);
            }
        }
        
        internal static string OutOfRangeExpressionLength {
            get {
                return ResourceManager.GetString("OutOfRangeExpressionLength", resourceCulture);
            }
        }
        
        internal static string OutputFormatDialogGetCurrencySymbolCaptionError {
            get {
                return ResourceManager.GetString("OutputFormatDialogGetCurrencySymbolCaptionError", resourceCulture);
            }
        }
        
        internal static string OutputFormatDialogSettings {
            get {
                return ResourceManager.GetString("OutputFormatDialogSettings", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap OverflowPlaceHolderToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("OverflowPlaceHolderToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string PageBasedReport {
            get {
                return ResourceManager.GetString("PageBasedReport", resourceCulture);
            }
        }
        
        internal static string PageBreakDisabledDescription {
            get {
                return ResourceManager.GetString("PageBreakDisabledDescription", resourceCulture);
            }
        }
        
        internal static string PageBreaksIgnored {
            get {
                return ResourceManager.GetString("PageBreaksIgnored", resourceCulture);
            }
        }
        
        internal static string PageNameFormat {
            get {
                return ResourceManager.GetString("PageNameFormat", resourceCulture);
            }
        }
        
        internal static string PageNumberFakeSymbol {
            get {
                return ResourceManager.GetString("PageNumberFakeSymbol", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap PageReport {
            get {
                object obj = ResourceManager.GetObject("PageReport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string PageReportDefaultExt {
            get {
                return ResourceManager.GetString("PageReportDefaultExt", resourceCulture);
            }
        }
        
        internal static string PageReportDefaultTitle {
            get {
                return ResourceManager.GetString("PageReportDefaultTitle", resourceCulture);
            }
        }
        
        internal static string PageReportLoadFilter {
            get {
                return ResourceManager.GetString("PageReportLoadFilter", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap PageSettings {
            get {
                object obj = ResourceManager.GetObject("PageSettings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string PageSetup {
            get {
                return ResourceManager.GetString("PageSetup", resourceCulture);
            }
        }
        
        internal static string PanMouseMode {
            get {
                return ResourceManager.GetString("PanMouseMode", resourceCulture);
            }
        }
        
        internal static string ParameterCountMismatch {
            get {
                return ResourceManager.GetString("ParameterCountMismatch", resourceCulture);
            }
        }
        
        internal static string ParameterEditor_RebindGrid_Name {
            get {
                return ResourceManager.GetString("ParameterEditor_RebindGrid_Name", resourceCulture);
            }
        }
        
        internal static string ParameterEditor_RebindGrid_Omit {
            get {
                return ResourceManager.GetString("ParameterEditor_RebindGrid_Omit", resourceCulture);
            }
        }
        
        internal static string ParameterEditor_RebindGrid_Value {
            get {
                return ResourceManager.GetString("ParameterEditor_RebindGrid_Value", resourceCulture);
            }
        }
        
        internal static string Parameters {
            get {
                return ResourceManager.GetString("Parameters", resourceCulture);
            }
        }
        
        internal static string ParentLabel {
            get {
                return ResourceManager.GetString("ParentLabel", resourceCulture);
            }
        }
        
        internal static string ParseConnectionString {
            get {
                return ResourceManager.GetString("ParseConnectionString", resourceCulture);
            }
        }
        
        internal static string PartItemText {
            get {
                return ResourceManager.GetString("PartItemText", resourceCulture);
            }
        }
        
        internal static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }
        
        internal static string PastingControls {
            get {
                return ResourceManager.GetString("PastingControls", resourceCulture);
            }
        }
        
        internal static string PDF417ColOutOfRange {
            get {
                return ResourceManager.GetString("PDF417ColOutOfRange", resourceCulture);
            }
        }
        
        internal static string PDF417ErrorLevelOutOfRange {
            get {
                return ResourceManager.GetString("PDF417ErrorLevelOutOfRange", resourceCulture);
            }
        }
        
        internal static string PDF417RowOutOfRange {
            get {
                return ResourceManager.GetString("PDF417RowOutOfRange", resourceCulture);
            }
        }
        
        internal static string PercentStacked {
            get {
                return ResourceManager.GetString("PercentStacked", resourceCulture);
            }
        }
        
        internal static string Pie {
            get {
                return ResourceManager.GetString("Pie", resourceCulture);
            }
        }
        
        internal static byte[] PkgCmd {
            get {
                object obj = ResourceManager.GetObject("PkgCmd", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static string Plain {
            get {
                return ResourceManager.GetString("Plain", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Plus {
            get {
                object obj = ResourceManager.GetObject("Plus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string PointAndFigure {
            get {
                return ResourceManager.GetString("PointAndFigure", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Pointer {
            get {
                object obj = ResourceManager.GetObject("Pointer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Polar {
            get {
                return ResourceManager.GetString("Polar", resourceCulture);
            }
        }
        
        internal static string PreferenceSchema {
            get {
                return ResourceManager.GetString("PreferenceSchema", resourceCulture);
            }
        }
        
        internal static string PreferencesTableToExtractIsNull {
            get {
                return ResourceManager.GetString("PreferencesTableToExtractIsNull", resourceCulture);
            }
        }
        
        internal static string PreferencesToSaveIsNullMessage {
            get {
                return ResourceManager.GetString("PreferencesToSaveIsNullMessage", resourceCulture);
            }
        }
        
        internal static string Preview {
            get {
                return ResourceManager.GetString("Preview", resourceCulture);
            }
        }
        
        internal static string PreviewPagesOutOfRangeMessage {
            get {
                return ResourceManager.GetString("PreviewPagesOutOfRangeMessage", resourceCulture);
            }
        }
        
        internal static string PreviewTabPage {
            get {
                return ResourceManager.GetString("PreviewTabPage", resourceCulture);
            }
        }
        
        internal static string PreviewTooltip {
            get {
                return ResourceManager.GetString("PreviewTooltip", resourceCulture);
            }
        }
        
        internal static string PRINTERDEFAULT {
            get {
                return ResourceManager.GetString("PRINTERDEFAULT", resourceCulture);
            }
        }
        
        internal static string PrinterSettings {
            get {
                return ResourceManager.GetString("PrinterSettings", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap PrinterSettings_image {
            get {
                object obj = ResourceManager.GetObject("PrinterSettings_image", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string PropertyAction {
            get {
                return ResourceManager.GetString("PropertyAction", resourceCulture);
            }
        }
        
        internal static string PropertyActionDescription {
            get {
                return ResourceManager.GetString("PropertyActionDescription", resourceCulture);
            }
        }
        
        internal static string PropertyAuthor {
            get {
                return ResourceManager.GetString("PropertyAuthor", resourceCulture);
            }
        }
        
        internal static string PropertyAuthorDescription {
            get {
                return ResourceManager.GetString("PropertyAuthorDescription", resourceCulture);
            }
        }
        
        internal static string PropertyAutoMergeMode {
            get {
                return ResourceManager.GetString("PropertyAutoMergeMode", resourceCulture);
            }
        }
        
        internal static string PropertyAutoMergeModeDescription {
            get {
                return ResourceManager.GetString("PropertyAutoMergeModeDescription", resourceCulture);
            }
        }
        
        internal static string PropertyAutoRefresh {
            get {
                return ResourceManager.GetString("PropertyAutoRefresh", resourceCulture);
            }
        }
        
        internal static string PropertyAutoRefreshDescription {
            get {
                return ResourceManager.GetString("PropertyAutoRefreshDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBackgroundColor {
            get {
                return ResourceManager.GetString("PropertyBackgroundColor", resourceCulture);
            }
        }
        
        internal static string PropertyBackgroundColorDescription {
            get {
                return ResourceManager.GetString("PropertyBackgroundColorDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBackgroundGradientEndColor {
            get {
                return ResourceManager.GetString("PropertyBackgroundGradientEndColor", resourceCulture);
            }
        }
        
        internal static string PropertyBackgroundGradientEndColorDescription {
            get {
                return ResourceManager.GetString("PropertyBackgroundGradientEndColorDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBackgroundGradientType {
            get {
                return ResourceManager.GetString("PropertyBackgroundGradientType", resourceCulture);
            }
        }
        
        internal static string PropertyBackgroundGradientTypeDescription {
            get {
                return ResourceManager.GetString("PropertyBackgroundGradientTypeDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBackgroundImage {
            get {
                return ResourceManager.GetString("PropertyBackgroundImage", resourceCulture);
            }
        }
        
        internal static string PropertyBackgroundImageDescription {
            get {
                return ResourceManager.GetString("PropertyBackgroundImageDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandCanGrow {
            get {
                return ResourceManager.GetString("PropertyBandCanGrow", resourceCulture);
            }
        }
        
        internal static string PropertyBandCanGrowDescription {
            get {
                return ResourceManager.GetString("PropertyBandCanGrowDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandCanShrink {
            get {
                return ResourceManager.GetString("PropertyBandCanShrink", resourceCulture);
            }
        }
        
        internal static string PropertyBandCanShrinkDescription {
            get {
                return ResourceManager.GetString("PropertyBandCanShrinkDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListDataSetName {
            get {
                return ResourceManager.GetString("PropertyBandedListDataSetName", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListDataSetNameDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListDataSetNameDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListDetail {
            get {
                return ResourceManager.GetString("PropertyBandedListDetail", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListDetailDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListDetailDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListFooter {
            get {
                return ResourceManager.GetString("PropertyBandedListFooter", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListFooterDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListFooterDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListGroups {
            get {
                return ResourceManager.GetString("PropertyBandedListGroups", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListGroupsDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListGroupsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListHeader {
            get {
                return ResourceManager.GetString("PropertyBandedListHeader", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListHeaderDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListHeaderDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListKeepTogether {
            get {
                return ResourceManager.GetString("PropertyBandedListKeepTogether", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListKeepTogetherDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListKeepTogetherDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListPageBreakAtEnd {
            get {
                return ResourceManager.GetString("PropertyBandedListPageBreakAtEnd", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListPageBreakAtEndDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListPageBreakAtEndDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListPageBreakAtStart {
            get {
                return ResourceManager.GetString("PropertyBandedListPageBreakAtStart", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListPageBreakAtStartDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListPageBreakAtStartDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandHeight {
            get {
                return ResourceManager.GetString("PropertyBandHeight", resourceCulture);
            }
        }
        
        internal static string PropertyBandHeightDescription {
            get {
                return ResourceManager.GetString("PropertyBandHeightDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandKeepTogether {
            get {
                return ResourceManager.GetString("PropertyBandKeepTogether", resourceCulture);
            }
        }
        
        internal static string PropertyBandKeepTogetherDescription {
            get {
                return ResourceManager.GetString("PropertyBandKeepTogetherDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandPageBreakAtEnd {
            get {
                return ResourceManager.GetString("PropertyBandPageBreakAtEnd", resourceCulture);
            }
        }
        
        internal static string PropertyBandPageBreakAtEndDescription {
            get {
                return ResourceManager.GetString("PropertyBandPageBreakAtEndDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandPageBreakAtStart {
            get {
                return ResourceManager.GetString("PropertyBandPageBreakAtStart", resourceCulture);
            }
        }
        
        internal static string PropertyBandPageBreakAtStartDescription {
            get {
                return ResourceManager.GetString("PropertyBandPageBreakAtStartDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandPrintAtBottom {
            get {
                return ResourceManager.GetString("PropertyBandPrintAtBottom", resourceCulture);
            }
        }
    }
}
