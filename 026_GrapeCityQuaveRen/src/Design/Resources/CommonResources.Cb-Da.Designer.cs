namespace GrapeCity.QuaveRen.Design.Resources {
    internal partial class CommonResources {
        
        internal static string cbLayoutToolbarSizeToControlWidth {
            get {
                return ResourceManager.GetString("cbLayoutToolbarSizeToControlWidth", resourceCulture);
            }
        }
        
        internal static string cbLayoutToolbarVertSpaceConcatenate {
            get {
                return ResourceManager.GetString("cbLayoutToolbarVertSpaceConcatenate", resourceCulture);
            }
        }
        
        internal static string cbLayoutToolbarVertSpaceDecrease {
            get {
                return ResourceManager.GetString("cbLayoutToolbarVertSpaceDecrease", resourceCulture);
            }
        }
        
        internal static string cbLayoutToolbarVertSpaceIncrease {
            get {
                return ResourceManager.GetString("cbLayoutToolbarVertSpaceIncrease", resourceCulture);
            }
        }
        
        internal static string cbLayoutToolbarVertSpaceMakeEqual {
            get {
                return ResourceManager.GetString("cbLayoutToolbarVertSpaceMakeEqual", resourceCulture);
            }
        }
        
        internal static string cbNew {
            get {
                return ResourceManager.GetString("cbNew", resourceCulture);
            }
        }
        
        internal static string cbOpen {
            get {
                return ResourceManager.GetString("cbOpen", resourceCulture);
            }
        }
        
        internal static string cboSymbol_DrawItemError {
            get {
                return ResourceManager.GetString("cboSymbol_DrawItemError", resourceCulture);
            }
        }
        
        internal static string cbOutdent {
            get {
                return ResourceManager.GetString("cbOutdent", resourceCulture);
            }
        }
        
        internal static string cbPaste {
            get {
                return ResourceManager.GetString("cbPaste", resourceCulture);
            }
        }
        
        internal static string cbRedo {
            get {
                return ResourceManager.GetString("cbRedo", resourceCulture);
            }
        }
        
        internal static string cbSave {
            get {
                return ResourceManager.GetString("cbSave", resourceCulture);
            }
        }
        
        internal static string cbSaveAs {
            get {
                return ResourceManager.GetString("cbSaveAs", resourceCulture);
            }
        }
        
        internal static string cbSelectAll {
            get {
                return ResourceManager.GetString("cbSelectAll", resourceCulture);
            }
        }
        
        internal static string cbSendToBack {
            get {
                return ResourceManager.GetString("cbSendToBack", resourceCulture);
            }
        }
        
        internal static string cbSizeToGrid {
            get {
                return ResourceManager.GetString("cbSizeToGrid", resourceCulture);
            }
        }
        
        internal static string cbStyleNamesCombo {
            get {
                return ResourceManager.GetString("cbStyleNamesCombo", resourceCulture);
            }
        }
        
        internal static string cbUnderline {
            get {
                return ResourceManager.GetString("cbUnderline", resourceCulture);
            }
        }
        
        internal static string cbUndo {
            get {
                return ResourceManager.GetString("cbUndo", resourceCulture);
            }
        }
        
        internal static string cbZoomCombo {
            get {
                return ResourceManager.GetString("cbZoomCombo", resourceCulture);
            }
        }
        
        internal static string ChangeMasterReportDialogCaption {
            get {
                return ResourceManager.GetString("ChangeMasterReportDialogCaption", resourceCulture);
            }
        }
        
        internal static string ChangeMasterReportDialogText {
            get {
                return ResourceManager.GetString("ChangeMasterReportDialogText", resourceCulture);
            }
        }
        
        internal static string ChartAppearanceLinkText {
            get {
                return ResourceManager.GetString("ChartAppearanceLinkText", resourceCulture);
            }
        }
        
        internal static string ChartCategoriesText {
            get {
                return ResourceManager.GetString("ChartCategoriesText", resourceCulture);
            }
        }
        
        internal static string ChartDataLinkText {
            get {
                return ResourceManager.GetString("ChartDataLinkText", resourceCulture);
            }
        }
        
        internal static string CHARTDATASOURCETITLE {
            get {
                return ResourceManager.GetString("CHARTDATASOURCETITLE", resourceCulture);
            }
        }
        
        internal static string ChartDataText {
            get {
                return ResourceManager.GetString("ChartDataText", resourceCulture);
            }
        }
        
        internal static string ChartInternalError {
            get {
                return ResourceManager.GetString("ChartInternalError", resourceCulture);
            }
        }
        
        internal static string ChartLegendLinkText {
            get {
                return ResourceManager.GetString("ChartLegendLinkText", resourceCulture);
            }
        }
        
        internal static string ChartSelectorBar {
            get {
                return ResourceManager.GetString("ChartSelectorBar", resourceCulture);
            }
        }
        
        internal static string ChartSelectorColumn {
            get {
                return ResourceManager.GetString("ChartSelectorColumn", resourceCulture);
            }
        }
        
        internal static string ChartSelectorDotPlot {
            get {
                return ResourceManager.GetString("ChartSelectorDotPlot", resourceCulture);
            }
        }
        
        internal static string ChartSelectorLine {
            get {
                return ResourceManager.GetString("ChartSelectorLine", resourceCulture);
            }
        }
        
        internal static string ChartSelectorScatter {
            get {
                return ResourceManager.GetString("ChartSelectorScatter", resourceCulture);
            }
        }
        
        internal static string ChartSelectorTitle {
            get {
                return ResourceManager.GetString("ChartSelectorTitle", resourceCulture);
            }
        }
        
        internal static string ChartSeriesText {
            get {
                return ResourceManager.GetString("ChartSeriesText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized object similar to System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ChartToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("ChartToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string CHARTVERBCLEARCHART {
            get {
                return ResourceManager.GetString("CHARTVERBCLEARCHART", resourceCulture);
            }
        }
        
        internal static string CHARTVERBCUSTOMIZE {
            get {
                return ResourceManager.GetString("CHARTVERBCUSTOMIZE", resourceCulture);
            }
        }
        
        internal static string CHARTVERBDATASOURCE {
            get {
                return ResourceManager.GetString("CHARTVERBDATASOURCE", resourceCulture);
            }
        }
        
        internal static string CHARTVERBIZARD {
            get {
                return ResourceManager.GetString("CHARTVERBIZARD", resourceCulture);
            }
        }
        
        internal static string CHARTVERBLOAD {
            get {
                return ResourceManager.GetString("CHARTVERBLOAD", resourceCulture);
            }
        }
        
        internal static string CHARTVERBSAVEAS {
            get {
                return ResourceManager.GetString("CHARTVERBSAVEAS", resourceCulture);
            }
        }
        
        internal static string CHARTVERBWIZARD {
            get {
                return ResourceManager.GetString("CHARTVERBWIZARD", resourceCulture);
            }
        }
        
        internal static string ChartXAxisLinkText {
            get {
                return ResourceManager.GetString("ChartXAxisLinkText", resourceCulture);
            }
        }
        
        internal static string ChartYAxisLinkText {
            get {
                return ResourceManager.GetString("ChartYAxisLinkText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized object similar to System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap CheckBoxToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("CheckBoxToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string CLEARCHARTCAPTION {
            get {
                return ResourceManager.GetString("CLEARCHARTCAPTION", resourceCulture);
            }
        }
        
        internal static string CLEARCHARTMESSAGEBOX {
            get {
                return ResourceManager.GetString("CLEARCHARTMESSAGEBOX", resourceCulture);
            }
        }
        
        internal static string ClearLibraryReports {
            get {
                return ResourceManager.GetString("ClearLibraryReports", resourceCulture);
            }
        }
        
        internal static string Code49GroupNoOutOfRange {
            get {
                return ResourceManager.GetString("Code49GroupNoOutOfRange", resourceCulture);
            }
        }
        
        internal static string CollationAlbanian {
            get {
                return ResourceManager.GetString("CollationAlbanian", resourceCulture);
            }
        }
        
        internal static string CollationArabic {
            get {
                return ResourceManager.GetString("CollationArabic", resourceCulture);
            }
        }
        
        internal static string CollationChinese_PRC {
            get {
                return ResourceManager.GetString("CollationChinese_PRC", resourceCulture);
            }
        }
        
        internal static string CollationChinese_PRC_Stroke {
            get {
                return ResourceManager.GetString("CollationChinese_PRC_Stroke", resourceCulture);
            }
        }
        
        internal static string CollationChinese_Taiwan_Bopomofo {
            get {
                return ResourceManager.GetString("CollationChinese_Taiwan_Bopomofo", resourceCulture);
            }
        }
        
        internal static string CollationChinese_Taiwan_Stroke {
            get {
                return ResourceManager.GetString("CollationChinese_Taiwan_Stroke", resourceCulture);
            }
        }
        
        internal static string CollationCroatian {
            get {
                return ResourceManager.GetString("CollationCroatian", resourceCulture);
            }
        }
        
        internal static string CollationCyrillic_General {
            get {
                return ResourceManager.GetString("CollationCyrillic_General", resourceCulture);
            }
        }
        
        internal static string CollationCzech {
            get {
                return ResourceManager.GetString("CollationCzech", resourceCulture);
            }
        }
        
        internal static string CollationDanish_Norwegian {
            get {
                return ResourceManager.GetString("CollationDanish_Norwegian", resourceCulture);
            }
        }
        
        internal static string CollationDefault {
            get {
                return ResourceManager.GetString("CollationDefault", resourceCulture);
            }
        }
        
        internal static string CollationEstonian {
            get {
                return ResourceManager.GetString("CollationEstonian", resourceCulture);
            }
        }
        
        internal static string CollationFinish_Swedish {
            get {
                return ResourceManager.GetString("CollationFinish_Swedish", resourceCulture);
            }
        }
        
        internal static string CollationFrench {
            get {
                return ResourceManager.GetString("CollationFrench", resourceCulture);
            }
        }
        
        internal static string CollationFYRO_Macedonian {
            get {
                return ResourceManager.GetString("CollationFYRO_Macedonian", resourceCulture);
            }
        }
        
        internal static string CollationGeorgian_Modern_Sort {
            get {
                return ResourceManager.GetString("CollationGeorgian_Modern_Sort", resourceCulture);
            }
        }
        
        internal static string CollationGerman_PhoneBook {
            get {
                return ResourceManager.GetString("CollationGerman_PhoneBook", resourceCulture);
            }
        }
        
        internal static string CollationGreek {
            get {
                return ResourceManager.GetString("CollationGreek", resourceCulture);
            }
        }
        
        internal static string CollationGroatian {
            get {
                return ResourceManager.GetString("CollationGroatian", resourceCulture);
            }
        }
        
        internal static string CollationHebrew {
            get {
                return ResourceManager.GetString("CollationHebrew", resourceCulture);
            }
        }
        
        internal static string CollationHindi {
            get {
                return ResourceManager.GetString("CollationHindi", resourceCulture);
            }
        }
        
        internal static string CollationHungarian {
            get {
                return ResourceManager.GetString("CollationHungarian", resourceCulture);
            }
        }
        
        internal static string CollationHungarian_Technical {
            get {
                return ResourceManager.GetString("CollationHungarian_Technical", resourceCulture);
            }
        }
        
        internal static string CollationIcelandic {
            get {
                return ResourceManager.GetString("CollationIcelandic", resourceCulture);
            }
        }
        
        internal static string CollationJapanese {
            get {
                return ResourceManager.GetString("CollationJapanese", resourceCulture);
            }
        }
        
        internal static string CollationJapanese_Unicode {
            get {
                return ResourceManager.GetString("CollationJapanese_Unicode", resourceCulture);
            }
        }
        
        internal static string CollationKorean_Wansung {
            get {
                return ResourceManager.GetString("CollationKorean_Wansung", resourceCulture);
            }
        }
        
        internal static string CollationKorean_Wansung_Unicode {
            get {
                return ResourceManager.GetString("CollationKorean_Wansung_Unicode", resourceCulture);
            }
        }
        
        internal static string CollationLatin1_General {
            get {
                return ResourceManager.GetString("CollationLatin1_General", resourceCulture);
            }
        }
        
        internal static string CollationLatvian {
            get {
                return ResourceManager.GetString("CollationLatvian", resourceCulture);
            }
        }
        
        internal static string CollationLithuanian {
            get {
                return ResourceManager.GetString("CollationLithuanian", resourceCulture);
            }
        }
        
        internal static string CollationLithuanian_Classic {
            get {
                return ResourceManager.GetString("CollationLithuanian_Classic", resourceCulture);
            }
        }
        
        internal static string CollationMexican_Trad_Spanish {
            get {
                return ResourceManager.GetString("CollationMexican_Trad_Spanish", resourceCulture);
            }
        }
        
        internal static string CollationModern_Spanish {
            get {
                return ResourceManager.GetString("CollationModern_Spanish", resourceCulture);
            }
        }
        
        internal static string CollationPolish {
            get {
                return ResourceManager.GetString("CollationPolish", resourceCulture);
            }
        }
        
        internal static string CollationRomanian {
            get {
                return ResourceManager.GetString("CollationRomanian", resourceCulture);
            }
        }
        
        internal static string CollationSlovak {
            get {
                return ResourceManager.GetString("CollationSlovak", resourceCulture);
            }
        }
        
        internal static string CollationSlovenian {
            get {
                return ResourceManager.GetString("CollationSlovenian", resourceCulture);
            }
        }
        
        internal static string CollationThai {
            get {
                return ResourceManager.GetString("CollationThai", resourceCulture);
            }
        }
        
        internal static string CollationTurkish {
            get {
                return ResourceManager.GetString("CollationTurkish", resourceCulture);
            }
        }
        
        internal static string CollationUkrainian {
            get {
                return ResourceManager.GetString("CollationUkrainian", resourceCulture);
            }
        }
        
        internal static string CollationVietnamese {
            get {
                return ResourceManager.GetString("CollationVietnamese", resourceCulture);
            }
        }
        
        internal static string ColorDialogButtonCancel {
            get {
                return ResourceManager.GetString("ColorDialogButtonCancel", resourceCulture);
            }
        }
        
        internal static string ColorDialogButtonOk {
            get {
                return ResourceManager.GetString("ColorDialogButtonOk", resourceCulture);
            }
        }
        
        internal static string ColorDialogTabCustom {
            get {
                return ResourceManager.GetString("ColorDialogTabCustom", resourceCulture);
            }
        }
        
        internal static string ColorDialogTabTheme {
            get {
                return ResourceManager.GetString("ColorDialogTabTheme", resourceCulture);
            }
        }
        
        internal static string ColorDialogTabWeb {
            get {
                return ResourceManager.GetString("ColorDialogTabWeb", resourceCulture);
            }
        }
        
        internal static string ColorDialogTitle {
            get {
                return ResourceManager.GetString("ColorDialogTitle", resourceCulture);
            }
        }
        
        internal static string Column {
            get {
                return ResourceManager.GetString("Column", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized object similar to System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ColumnChartSelector {
            get {
                object obj = ResourceManager.GetObject("ColumnChartSelector", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized object similar to System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ComboDown {
            get {
                object obj = ResourceManager.GetObject("ComboDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized object similar to System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap CommandBar {
            get {
                object obj = ResourceManager.GetObject("CommandBar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string CommandSetCutMultiple {
            get {
                return ResourceManager.GetString("CommandSetCutMultiple", resourceCulture);
            }
        }
        
        internal static string COMPONENTDESIGNERCRASH {
            get {
                return ResourceManager.GetString("COMPONENTDESIGNERCRASH", resourceCulture);
            }
        }
        
        internal static string ConnectionStringCannotBeParsed {
            get {
                return ResourceManager.GetString("ConnectionStringCannotBeParsed", resourceCulture);
            }
        }
        
        internal static string ConnectionStringIsDynamic {
            get {
                return ResourceManager.GetString("ConnectionStringIsDynamic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized object similar to System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ContainerToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("ContainerToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized object similar to System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ContentPlaceHolderDesignerToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("ContentPlaceHolderDesignerToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ContentPlaceHolderText {
            get {
                return ResourceManager.GetString("ContentPlaceHolderText", resourceCulture);
            }
        }
        
        internal static string ControlResized {
            get {
                return ResourceManager.GetString("ControlResized", resourceCulture);
            }
        }
        
        internal static string CONVERTERNORPXFILES {
            get {
                return ResourceManager.GetString("CONVERTERNORPXFILES", resourceCulture);
            }
        }
        
        internal static string CONVERTERNOSOLUTION {
            get {
                return ResourceManager.GetString("CONVERTERNOSOLUTION", resourceCulture);
            }
        }
        
        internal static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized object similar to System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap CoreDataExplorerDataSource {
            get {
                object obj = ResourceManager.GetObject("CoreDataExplorerDataSource", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string CouldNotCastToCorrectType {
            get {
                return ResourceManager.GetString("CouldNotCastToCorrectType", resourceCulture);
            }
        }
        
        internal static string CplToMaster {
            get {
                return ResourceManager.GetString("CplToMaster", resourceCulture);
            }
        }
        
        internal static string CreateNewReport {
            get {
                return ResourceManager.GetString("CreateNewReport", resourceCulture);
            }
        }
        
        internal static string CredentialsDialog_btnCancelText {
            get {
                return ResourceManager.GetString("CredentialsDialog_btnCancelText", resourceCulture);
            }
        }
        
        internal static string CredentialsDialog_btnOKText {
            get {
                return ResourceManager.GetString("CredentialsDialog_btnOKText", resourceCulture);
            }
        }
        
        internal static string CredentialsDialog_lblPasswordText {
            get {
                return ResourceManager.GetString("CredentialsDialog_lblPasswordText", resourceCulture);
            }
        }
        
        internal static string CredentialsDialog_lblUserText {
            get {
                return ResourceManager.GetString("CredentialsDialog_lblUserText", resourceCulture);
            }
        }
        
        internal static string CredentialsDialog_Text {
            get {
                return ResourceManager.GetString("CredentialsDialog_Text", resourceCulture);
            }
        }
        
        internal static string CsvColumnSeparators_Comma {
            get {
                return ResourceManager.GetString("CsvColumnSeparators_Comma", resourceCulture);
            }
        }
        
        internal static string CsvColumnSeparators_Semicolon {
            get {
                return ResourceManager.GetString("CsvColumnSeparators_Semicolon", resourceCulture);
            }
        }
        
        internal static string CsvColumnSeparators_Space {
            get {
                return ResourceManager.GetString("CsvColumnSeparators_Space", resourceCulture);
            }
        }
        
        internal static string CsvColumnSeparators_Tab {
            get {
                return ResourceManager.GetString("CsvColumnSeparators_Tab", resourceCulture);
            }
        }
        
        internal static string CsvDataSource {
            get {
                return ResourceManager.GetString("CsvDataSource", resourceCulture);
            }
        }
        
        internal static string CsvDataType_Delimited {
            get {
                return ResourceManager.GetString("CsvDataType_Delimited", resourceCulture);
            }
        }
        
        internal static string CsvDataType_Fixed {
            get {
                return ResourceManager.GetString("CsvDataType_Fixed", resourceCulture);
            }
        }
        
        internal static string CsvFileTypeEditor_Filter {
            get {
                return ResourceManager.GetString("CsvFileTypeEditor_Filter", resourceCulture);
            }
        }
        
        internal static string CsvFileTypeEditor_OpenFileTitle {
            get {
                return ResourceManager.GetString("CsvFileTypeEditor_OpenFileTitle", resourceCulture);
            }
        }
        
        internal static string CsvRowSeparator_CR {
            get {
                return ResourceManager.GetString("CsvRowSeparator_CR", resourceCulture);
            }
        }
        
        internal static string CsvRowSeparator_CRLF {
            get {
                return ResourceManager.GetString("CsvRowSeparator_CRLF", resourceCulture);
            }
        }
        
        internal static string CsvRowSeparator_LF {
            get {
                return ResourceManager.GetString("CsvRowSeparator_LF", resourceCulture);
            }
        }
        
        internal static string CsvTextQualifiers_Quotes {
            get {
                return ResourceManager.GetString("CsvTextQualifiers_Quotes", resourceCulture);
            }
        }
        
        internal static string CsvTextQualifiers_SingleQuotes {
            get {
                return ResourceManager.GetString("CsvTextQualifiers_SingleQuotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized object similar to System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap custom {
            get {
                object obj = ResourceManager.GetObject("custom", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized object similar to System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Custom_Colors {
            get {
                object obj = ResourceManager.GetObject("Custom_Colors", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string CustomColorHeader {
            get {
                return ResourceManager.GetString("CustomColorHeader", resourceCulture);
            }
        }
        
        internal static string CustomPageSize {
            get {
                return ResourceManager.GetString("CustomPageSize", resourceCulture);
            }
        }
        
        internal static string CUSTOMPAPER {
            get {
                return ResourceManager.GetString("CUSTOMPAPER", resourceCulture);
            }
        }
        
        internal static string CustomReportItemPropertyCustomProperties {
            get {
                return ResourceManager.GetString("CustomReportItemPropertyCustomProperties", resourceCulture);
            }
        }
        
        internal static string CustomReportItemPropertyCustomPropertiesDescription {
            get {
                return ResourceManager.GetString("CustomReportItemPropertyCustomPropertiesDescription", resourceCulture);
            }
        }
        
        internal static string CustomTitle {
            get {
                return ResourceManager.GetString("CustomTitle", resourceCulture);
            }
        }
        
        internal static string Cut {
            get {
                return ResourceManager.GetString("Cut", resourceCulture);
            }
        }
        
        internal static string DataDynamicsDataSources {
            get {
                return ResourceManager.GetString("DataDynamicsDataSources", resourceCulture);
            }
        }
        
        internal static string DataDynamicsReportsTabName {
            get {
                return ResourceManager.GetString("DataDynamicsReportsTabName", resourceCulture);
            }
        }
        
        internal static string DataDynamicsReportsTabNameEud {
            get {
                return ResourceManager.GetString("DataDynamicsReportsTabNameEud", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized object similar to System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap dataExplorer {
            get {
                object obj = ResourceManager.GetObject("dataExplorer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string DataExplorerAdd {
            get {
                return ResourceManager.GetString("DataExplorerAdd", resourceCulture);
            }
        }
        
        internal static string DataExplorerAddDataSet {
            get {
                return ResourceManager.GetString("DataExplorerAddDataSet", resourceCulture);
            }
        }
        
        internal static string DataExplorerAddDataSet1 {
            get {
                return ResourceManager.GetString("DataExplorerAddDataSet1", resourceCulture);
            }
        }
        
        internal static string DataExplorerAddDataSource {
            get {
                return ResourceManager.GetString("DataExplorerAddDataSource", resourceCulture);
            }
        }
        
        internal static string DataExplorerAddDataSource1 {
            get {
                return ResourceManager.GetString("DataExplorerAddDataSource1", resourceCulture);
            }
        }
        
        internal static string DataExplorerAddEmbeddedImage {
            get {
                return ResourceManager.GetString("DataExplorerAddEmbeddedImage", resourceCulture);
            }
        }
        
        internal static string DataExplorerAddEmbeddedImage1 {
            get {
                return ResourceManager.GetString("DataExplorerAddEmbeddedImage1", resourceCulture);
            }
        }
        
        internal static string DataExplorerAddEmbeddedStyleSheet {
            get {
                return ResourceManager.GetString("DataExplorerAddEmbeddedStyleSheet", resourceCulture);
            }
        }
        
        internal static string DataExplorerAddParameter {
            get {
                return ResourceManager.GetString("DataExplorerAddParameter", resourceCulture);
            }
        }
        
        internal static string DataExplorerAddParameter1 {
            get {
                return ResourceManager.GetString("DataExplorerAddParameter1", resourceCulture);
            }
        }
        
        internal static string DataExplorerAddSharedDataSet {
            get {
                return ResourceManager.GetString("DataExplorerAddSharedDataSet", resourceCulture);
            }
        }
        
        internal static string DataExplorerCommonFunctionsTitle {
            get {
                return ResourceManager.GetString("DataExplorerCommonFunctionsTitle", resourceCulture);
            }
        }
        
        internal static string DataExplorerDataSourcesTitle {
            get {
                return ResourceManager.GetString("DataExplorerDataSourcesTitle", resourceCulture);
            }
        }
        
        internal static string DataExplorerEdit {
            get {
                return ResourceManager.GetString("DataExplorerEdit", resourceCulture);
            }
        }
        
        internal static string DataExplorerEdit1 {
            get {
                return ResourceManager.GetString("DataExplorerEdit1", resourceCulture);
            }
        }
        
        internal static string DataExplorerEditSharedDataSource {
            get {
                return ResourceManager.GetString("DataExplorerEditSharedDataSource", resourceCulture);
            }
        }
        
        internal static string DataExplorerEmbeddedImagesTitle {
            get {
                return ResourceManager.GetString("DataExplorerEmbeddedImagesTitle", resourceCulture);
            }
        }
        
        internal static string DataExplorerMenuAddDataSet {
            get {
                return ResourceManager.GetString("DataExplorerMenuAddDataSet", resourceCulture);
            }
        }
        
        internal static string DataExplorerMenuAddDataSource {
            get {
                return ResourceManager.GetString("DataExplorerMenuAddDataSource", resourceCulture);
            }
        }
        
        internal static string DataExplorerMenuAddEmbeddedImage {
            get {
                return ResourceManager.GetString("DataExplorerMenuAddEmbeddedImage", resourceCulture);
            }
        }
        
        internal static string DataExplorerMenuAddEmbeddedStyleSheet {
            get {
                return ResourceManager.GetString("DataExplorerMenuAddEmbeddedStyleSheet", resourceCulture);
            }
        }
        
        internal static string DataExplorerMenuAddParameter {
            get {
                return ResourceManager.GetString("DataExplorerMenuAddParameter", resourceCulture);
            }
        }
        
        internal static string DataExplorerMenuEdit {
            get {
                return ResourceManager.GetString("DataExplorerMenuEdit", resourceCulture);
            }
        }
        
        internal static string DataExplorerMenuRemove {
            get {
                return ResourceManager.GetString("DataExplorerMenuRemove", resourceCulture);
            }
        }
        
        internal static string DataExplorerMenuShareDataSource {
            get {
                return ResourceManager.GetString("DataExplorerMenuShareDataSource", resourceCulture);
            }
        }
        
        internal static string DataExplorerParametersTitle {
            get {
                return ResourceManager.GetString("DataExplorerParametersTitle", resourceCulture);
            }
        }
        
        internal static string DataExplorerRemove {
            get {
                return ResourceManager.GetString("DataExplorerRemove", resourceCulture);
            }
        }
        
        internal static string DataExplorerRemove1 {
            get {
                return ResourceManager.GetString("DataExplorerRemove1", resourceCulture);
            }
        }
        
        internal static string DataExplorerShareDataSource {
            get {
                return ResourceManager.GetString("DataExplorerShareDataSource", resourceCulture);
            }
        }
        
        internal static string DataMatrixFileIdentifierOutOfRange {
            get {
                return ResourceManager.GetString("DataMatrixFileIdentifierOutOfRange", resourceCulture);
            }
        }
        
        internal static string DataMatrixStructureNumberOutOfRange {
            get {
                return ResourceManager.GetString("DataMatrixStructureNumberOutOfRange", resourceCulture);
            }
        }
        
        internal static string DataRegionMustSpecifyDataSet {
            get {
                return ResourceManager.GetString("DataRegionMustSpecifyDataSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized object similar to System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap dataSet {
            get {
                object obj = ResourceManager.GetObject("dataSet", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string DataSetAlreadyExists {
            get {
                return ResourceManager.GetString("DataSetAlreadyExists", resourceCulture);
            }
        }
        
        internal static string DataSetFieldsRetrievingCaption {
            get {
                return ResourceManager.GetString("DataSetFieldsRetrievingCaption", resourceCulture);
            }
        }
        
        internal static string DataSetFieldsRetrievingHeader {
            get {
                return ResourceManager.GetString("DataSetFieldsRetrievingHeader", resourceCulture);
            }
        }
        
        internal static string DataSetFieldsRetrievingMessage {
            get {
                return ResourceManager.GetString("DataSetFieldsRetrievingMessage", resourceCulture);
            }
        }
        
        internal static string DataSets {
            get {
                return ResourceManager.GetString("DataSets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized object similar to System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon DataSource {
            get {
                object obj = ResourceManager.GetObject("DataSource", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string DataSourceDynamicExpression {
            get {
                return ResourceManager.GetString("DataSourceDynamicExpression", resourceCulture);
            }
        }
        
        internal static string DataSourcePromptUserIsNullMessage {
            get {
                return ResourceManager.GetString("DataSourcePromptUserIsNullMessage", resourceCulture);
            }
        }
        
        internal static string DataViews {
            get {
                return ResourceManager.GetString("DataViews", resourceCulture);
            }
        }
        
        internal static string DataVisualizerEditorAction {
            get {
                return ResourceManager.GetString("DataVisualizerEditorAction", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormCancelButtonText {
            get {
                return ResourceManager.GetString("DataVisualizerFormCancelButtonText", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormColorScaleMaximumColorLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormColorScaleMaximumColorLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormColorScaleMaximumLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormColorScaleMaximumLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormColorScaleMiddleColorLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormColorScaleMiddleColorLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormColorScaleMiddleLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormColorScaleMiddleLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormColorScaleMinimumColorLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormColorScaleMinimumColorLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormColorScaleMinimumLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormColorScaleMinimumLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormColorScaleValueLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormColorScaleValueLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormDataBarAlternateColorLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormDataBarAlternateColorLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormDataBarColorLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormDataBarColorLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormDataBarMaximumLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormDataBarMaximumLabel", resourceCulture);
            }
        }
    }
}
