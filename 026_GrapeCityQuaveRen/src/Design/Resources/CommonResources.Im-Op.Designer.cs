#pragma warning disable 1591

namespace GrapeCity.QuaveRen.Design.Resources {
    
    
    internal partial class CommonResources {
        
        internal static System.Drawing.Bitmap ImagesTabControl {
            get {
                object obj = ResourceManager.GetObject("ImagesTabControl", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ImageToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("ImageToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] IncrementalSearch {
            get {
                object obj = ResourceManager.GetObject("IncrementalSearch", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static string IndexOutOfRange {
            get {
                return ResourceManager.GetString("IndexOutOfRange", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap InertButton {
            get {
                object obj = ResourceManager.GetObject("InertButton", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string InputFieldMaxLengthError {
            get {
                return ResourceManager.GetString("InputFieldMaxLengthError", resourceCulture);
            }
        }
        
        internal static string InsertStyleDialogFilter {
            get {
                return ResourceManager.GetString("InsertStyleDialogFilter", resourceCulture);
            }
        }
        
        internal static string InsertStyleText {
            get {
                return ResourceManager.GetString("InsertStyleText", resourceCulture);
            }
        }
        
        internal static string InternalError {
            get {
                return ResourceManager.GetString("InternalError", resourceCulture);
            }
        }

        internal static string Invalid_Grid_Value_Exception {
            get {
                return ResourceManager.GetString("Invalid_Grid_Value_Exception", resourceCulture);
            }
        }

        internal static string InvalidBorderColor {
            get {
                return ResourceManager.GetString("InvalidBorderColor", resourceCulture);
            }
        }
        
        internal static string InvalidBorderStyle {
            get {
                return ResourceManager.GetString("InvalidBorderStyle", resourceCulture);
            }
        }
        
        internal static string InvalidBorderWidth {
            get {
                return ResourceManager.GetString("InvalidBorderWidth", resourceCulture);
            }
        }
        
        internal static string InvalidDataMember {
            get {
                return ResourceManager.GetString("InvalidDataMember", resourceCulture);
            }
        }
        
        internal static string InvalidDataSetName {
            get {
                return ResourceManager.GetString("InvalidDataSetName", resourceCulture);
            }
        }
        
        internal static string InvalidExpressionBoolean {
            get {
                return ResourceManager.GetString("InvalidExpressionBoolean", resourceCulture);
            }
        }
        
        internal static string InvalidExpressionColor {
            get {
                return ResourceManager.GetString("InvalidExpressionColor", resourceCulture);
            }
        }
        
        internal static string InvalidExpressionDouble {
            get {
                return ResourceManager.GetString("InvalidExpressionDouble", resourceCulture);
            }
        }
        
        internal static string InvalidExpressionEnumerator {
            get {
                return ResourceManager.GetString("InvalidExpressionEnumerator", resourceCulture);
            }
        }
        
        internal static string InvalidExpressionFormat {
            get {
                return ResourceManager.GetString("InvalidExpressionFormat", resourceCulture);
            }
        }
        
        internal static string InvalidExpressionInConnectionString {
            get {
                return ResourceManager.GetString("InvalidExpressionInConnectionString", resourceCulture);
            }
        }
        
        internal static string InvalidExpressionInteger {
            get {
                return ResourceManager.GetString("InvalidExpressionInteger", resourceCulture);
            }
        }
        
        internal static string InvalidExpressionLanguage {
            get {
                return ResourceManager.GetString("InvalidExpressionLanguage", resourceCulture);
            }
        }
        
        internal static string InvalidExpressionLength {
            get {
                return ResourceManager.GetString("InvalidExpressionLength", resourceCulture);
            }
        }
        
        internal static string NonPositiveExpressionLength {
            get {
                return ResourceManager.GetString("NonPositiveExpressionLength", resourceCulture);
            }
        }
        
        internal static string InvalidExpressionNumeralVariant {
            get {
                return ResourceManager.GetString("InvalidExpressionNumeralVariant", resourceCulture);
            }
        }
        
        internal static string InvalidExpressionString {
            get {
                return ResourceManager.GetString("InvalidExpressionString", resourceCulture);
            }
        }
        
        internal static string InvalidHTML {
            get {
                return ResourceManager.GetString("InvalidHTML", resourceCulture);
            }
        }
        
        internal static string InvalidIntegerRange {
            get {
                return ResourceManager.GetString("InvalidIntegerRange", resourceCulture);
            }
        }
        
        internal static string InvalidJsonSchemaAction {
            get {
                return ResourceManager.GetString("InvalidJsonSchemaAction", resourceCulture);
            }
        }
        
        internal static string InvalidJsonSchemaReason {
            get {
                return ResourceManager.GetString("InvalidJsonSchemaReason", resourceCulture);
            }
        }
        
        internal static string InvalidLengthArgument {
            get {
                return ResourceManager.GetString("InvalidLengthArgument", resourceCulture);
            }
        }
        
        internal static string InvalidLengthUnit {
            get {
                return ResourceManager.GetString("InvalidLengthUnit", resourceCulture);
            }
        }
        
        internal static string InvalidLengthUnitRange {
            get {
                return ResourceManager.GetString("InvalidLengthUnitRange", resourceCulture);
            }
        }
        
        internal static string InvalidMasterReportDialogCaption {
            get {
                return ResourceManager.GetString("InvalidMasterReportDialogCaption", resourceCulture);
            }
        }
        
        internal static string InvalidMasterReportDialogText {
            get {
                return ResourceManager.GetString("InvalidMasterReportDialogText", resourceCulture);
            }
        }
        
        internal static string InvalidNullableInteger {
            get {
                return ResourceManager.GetString("InvalidNullableInteger", resourceCulture);
            }
        }
        
        internal static string InvalidReportNoSections {
            get {
                return ResourceManager.GetString("InvalidReportNoSections", resourceCulture);
            }
        }
        
        internal static string InvalidThemeFileCaption {
            get {
                return ResourceManager.GetString("InvalidThemeFileCaption", resourceCulture);
            }
        }
        
        internal static string InvalidThemeFileText {
            get {
                return ResourceManager.GetString("InvalidThemeFileText", resourceCulture);
            }
        }
        
        internal static string InvalidUsingPageNumberReference {
            get {
                return ResourceManager.GetString("InvalidUsingPageNumberReference", resourceCulture);
            }
        }
        
        internal static string InvalidXmlAction {
            get {
                return ResourceManager.GetString("InvalidXmlAction", resourceCulture);
            }
        }
        
        internal static string InvalidXmlReason {
            get {
                return ResourceManager.GetString("InvalidXmlReason", resourceCulture);
            }
        }
        
        internal static string InvalidZoomValue {
            get {
                return ResourceManager.GetString("InvalidZoomValue", resourceCulture);
            }
        }
        
        internal static string JsonFileTypeEditor_Filter {
            get {
                return ResourceManager.GetString("JsonFileTypeEditor_Filter", resourceCulture);
            }
        }
        
        internal static string JsonFileTypeEditor_OpenFileTitle {
            get {
                return ResourceManager.GetString("JsonFileTypeEditor_OpenFileTitle", resourceCulture);
            }
        }
        
        internal static string JsonSchemaHelpMessage {
            get {
                return ResourceManager.GetString("JsonSchemaHelpMessage", resourceCulture);
            }
        }
        
        internal static string JsonSchemaHelpMessageLinkPart {
            get {
                return ResourceManager.GetString("JsonSchemaHelpMessageLinkPart", resourceCulture);
            }
        }
        
        internal static string Kagi {
            get {
                return ResourceManager.GetString("Kagi", resourceCulture);
            }
        }
        
        internal static string LabelAccentSensitivity {
            get {
                return ResourceManager.GetString("LabelAccentSensitivity", resourceCulture);
            }
        }
        
        internal static string LabelCaseSensitivity {
            get {
                return ResourceManager.GetString("LabelCaseSensitivity", resourceCulture);
            }
        }
        
        internal static string LabelCollation {
            get {
                return ResourceManager.GetString("LabelCollation", resourceCulture);
            }
        }
        
        internal static string LabelCommandType {
            get {
                return ResourceManager.GetString("LabelCommandType", resourceCulture);
            }
        }
        
        internal static string LabelConnectionString {
            get {
                return ResourceManager.GetString("LabelConnectionString", resourceCulture);
            }
        }
        
        internal static string LabelCredentials {
            get {
                return ResourceManager.GetString("LabelCredentials", resourceCulture);
            }
        }
        
        internal static string LabelDataOptions {
            get {
                return ResourceManager.GetString("LabelDataOptions", resourceCulture);
            }
        }
        
        internal static string LabelDataSource {
            get {
                return ResourceManager.GetString("LabelDataSource", resourceCulture);
            }
        }
        
        internal static string LabelDataSourceName {
            get {
                return ResourceManager.GetString("LabelDataSourceName", resourceCulture);
            }
        }
        
        internal static string LabelFields {
            get {
                return ResourceManager.GetString("LabelFields", resourceCulture);
            }
        }
        
        internal static string LabelFilters {
            get {
                return ResourceManager.GetString("LabelFilters", resourceCulture);
            }
        }
        
        internal static string LabelGeneral {
            get {
                return ResourceManager.GetString("LabelGeneral", resourceCulture);
            }
        }
        
        internal static string LabelKanatypeSensitivity {
            get {
                return ResourceManager.GetString("LabelKanatypeSensitivity", resourceCulture);
            }
        }
        
        internal static string LabelName {
            get {
                return ResourceManager.GetString("LabelName", resourceCulture);
            }
        }
        
        internal static string LabelNoCredentials {
            get {
                return ResourceManager.GetString("LabelNoCredentials", resourceCulture);
            }
        }
        
        internal static string LabelParameters {
            get {
                return ResourceManager.GetString("LabelParameters", resourceCulture);
            }
        }
        
        internal static string LabelPromptForCredentials {
            get {
                return ResourceManager.GetString("LabelPromptForCredentials", resourceCulture);
            }
        }
        
        internal static string LabelQuery {
            get {
                return ResourceManager.GetString("LabelQuery", resourceCulture);
            }
        }
        
        internal static string LabelQueryString {
            get {
                return ResourceManager.GetString("LabelQueryString", resourceCulture);
            }
        }
        
        internal static string labelReportContents {
            get {
                return ResourceManager.GetString("labelReportContents", resourceCulture);
            }
        }
        
        internal static string labelReportFields {
            get {
                return ResourceManager.GetString("labelReportFields", resourceCulture);
            }
        }
        
        internal static string LabelSharedDataSource {
            get {
                return ResourceManager.GetString("LabelSharedDataSource", resourceCulture);
            }
        }
        
        internal static string LabelSingleTransaction {
            get {
                return ResourceManager.GetString("LabelSingleTransaction", resourceCulture);
            }
        }
        
        internal static string LabelTimeout {
            get {
                return ResourceManager.GetString("LabelTimeout", resourceCulture);
            }
        }
        
        internal static string LabelType {
            get {
                return ResourceManager.GetString("LabelType", resourceCulture);
            }
        }
        
        internal static string LabelWidthSensitivity {
            get {
                return ResourceManager.GetString("LabelWidthSensitivity", resourceCulture);
            }
        }
        
        internal static string LabelWindowsAuthentication {
            get {
                return ResourceManager.GetString("LabelWindowsAuthentication", resourceCulture);
            }
        }
        
        internal static string LanguageDefault {
            get {
                return ResourceManager.GetString("LanguageDefault", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap LayerList {
            get {
                object obj = ResourceManager.GetObject("LayerList", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string LayerLockColumnHeader {
            get {
                return ResourceManager.GetString("LayerLockColumnHeader", resourceCulture);
            }
        }
        
        internal static string LayerNameCanNotBeEmpty {
            get {
                return ResourceManager.GetString("LayerNameCanNotBeEmpty", resourceCulture);
            }
        }
        
        internal static string LayerNameColumnHeader {
            get {
                return ResourceManager.GetString("LayerNameColumnHeader", resourceCulture);
            }
        }
        
        internal static string LayerVisibilityColumnHeader {
            get {
                return ResourceManager.GetString("LayerVisibilityColumnHeader", resourceCulture);
            }
        }
        
        internal static string LeafStaticMemberLabel {
            get {
                return ResourceManager.GetString("LeafStaticMemberLabel", resourceCulture);
            }
        }
        
        internal static byte[] LeftArrow {
            get {
                object obj = ResourceManager.GetObject("LeftArrow", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static string LibraryNodeName {
            get {
                return ResourceManager.GetString("LibraryNodeName", resourceCulture);
            }
        }
        
        internal static string Line {
            get {
                return ResourceManager.GetString("Line", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap LineChartSelector {
            get {
                object obj = ResourceManager.GetObject("LineChartSelector", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap LineToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("LineToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ListToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("ListToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string LoadLayoutError {
            get {
                return ResourceManager.GetString("LoadLayoutError", resourceCulture);
            }
        }
        
        internal static string LoadLayoutString {
            get {
                return ResourceManager.GetString("LoadLayoutString", resourceCulture);
            }
        }
        
        internal static string LoadLayoutString1 {
            get {
                return ResourceManager.GetString("LoadLayoutString1", resourceCulture);
            }
        }
        
        internal static string LoadLayoutString2 {
            get {
                return ResourceManager.GetString("LoadLayoutString2", resourceCulture);
            }
        }
        
        internal static string MainMenuReport {
            get {
                return ResourceManager.GetString("MainMenuReport", resourceCulture);
            }
        }
        
        internal static string MapDesigner_LayersAdornerLeftItemsLabel {
            get {
                return ResourceManager.GetString("MapDesigner_LayersAdornerLeftItemsLabel", resourceCulture);
            }
        }
        
        internal static string MapDesigner_LayersAdornerText {
            get {
                return ResourceManager.GetString("MapDesigner_LayersAdornerText", resourceCulture);
            }
        }
        
        internal static string MapFieldDefinitionExists {
            get {
                return ResourceManager.GetString("MapFieldDefinitionExists", resourceCulture);
            }
        }

        internal static string MapLicenseBanner {
            get {
                return ResourceManager.GetString("MapLicenseBanner", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap MapToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("MapToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap margin_horz {
            get {
                object obj = ResourceManager.GetObject("margin_horz", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap margin_vert {
            get {
                object obj = ResourceManager.GetObject("margin_vert", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string MasterFilesFilter {
            get {
                return ResourceManager.GetString("MasterFilesFilter", resourceCulture);
            }
        }
        
        internal static string MasterReportNotFoundDialogMessage {
            get {
                return ResourceManager.GetString("MasterReportNotFoundDialogMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap MatrixToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("MatrixToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string MemberHiddenDescription {
            get {
                return ResourceManager.GetString("MemberHiddenDescription", resourceCulture);
            }
        }
        
        internal static string MemberToggleItemDescription {
            get {
                return ResourceManager.GetString("MemberToggleItemDescription", resourceCulture);
            }
        }
        
        internal static string menuAlignToGrid {
            get {
                return ResourceManager.GetString("menuAlignToGrid", resourceCulture);
            }
        }
        
        internal static string menuBringtoFront {
            get {
                return ResourceManager.GetString("menuBringtoFront", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap MenuControl {
            get {
                object obj = ResourceManager.GetObject("MenuControl", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string menuCopy {
            get {
                return ResourceManager.GetString("menuCopy", resourceCulture);
            }
        }
        
        internal static string menuCut {
            get {
                return ResourceManager.GetString("menuCut", resourceCulture);
            }
        }
        
        internal static string menuDelete {
            get {
                return ResourceManager.GetString("menuDelete", resourceCulture);
            }
        }
        
        internal static string menuEdit {
            get {
                return ResourceManager.GetString("menuEdit", resourceCulture);
            }
        }
        
        internal static string menuFormatBorder {
            get {
                return ResourceManager.GetString("menuFormatBorder", resourceCulture);
            }
        }
        
        internal static string menuInsert {
            get {
                return ResourceManager.GetString("menuInsert", resourceCulture);
            }
        }
        
        internal static string menuInsertField {
            get {
                return ResourceManager.GetString("menuInsertField", resourceCulture);
            }
        }
        
        internal static string menuInsertGroupHeaderFooter {
            get {
                return ResourceManager.GetString("menuInsertGroupHeaderFooter", resourceCulture);
            }
        }
        
        internal static string menuInsertPageHeaderFooter {
            get {
                return ResourceManager.GetString("menuInsertPageHeaderFooter", resourceCulture);
            }
        }
        
        internal static string menuInsertReportHeaderFooter {
            get {
                return ResourceManager.GetString("menuInsertReportHeaderFooter", resourceCulture);
            }
        }
        
        internal static string menuLineUpIcons {
            get {
                return ResourceManager.GetString("menuLineUpIcons", resourceCulture);
            }
        }
        
        internal static string menuLockControls {
            get {
                return ResourceManager.GetString("menuLockControls", resourceCulture);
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
        
        internal static string NewReportRdlReportTemplateDescription {
            get {
                return ResourceManager.GetString("NewReportRdlReportTemplateDescription", resourceCulture);
            }
        }
        
        internal static string NewReportRdlReportTemplateName {
            get {
                return ResourceManager.GetString("NewReportRdlReportTemplateName", resourceCulture);
            }
        }
        
        internal static string NewReportSectionReportTemplateDescription {
            get {
                return ResourceManager.GetString("NewReportSectionReportTemplateDescription", resourceCulture);
            }
        }
        
        internal static string NewReportSectionReportTemplateName {
            get {
                return ResourceManager.GetString("NewReportSectionReportTemplateName", resourceCulture);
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
        
        internal static string NewValueAction {
            get {
                return ResourceManager.GetString("NewValueAction", resourceCulture);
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
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesCompactReclaimedSpaceAmountDescri" +
                        "ption", resourceCulture);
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
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesDontCopyLocateOnCompactDescripti" +
                        "on", resourceCulture);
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
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesPageLocksToTableLockDescription" +
                        "", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesPageTimeoutDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesPageTimeoutDescription", resourceCulture);
            }
        }
        
        internal static string OleDbConnectionAdvancedPropertiesRecycleLongValuesPagesDescription {
            get {
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesRecycleLongValuesPagesDescripti" +
                        "on", resourceCulture);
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
                return ResourceManager.GetString("OleDbConnectionAdvancedPropertiesTransactionCommitModeDescriptio" +
                        "n", resourceCulture);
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
    }
}
