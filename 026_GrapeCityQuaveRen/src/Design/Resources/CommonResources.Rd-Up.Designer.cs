namespace GrapeCity.QuaveRen.Design.Resources {
    using System;
    
    
    internal partial class CommonResources {

        internal static string RdlReportsTabNameEud {
            get {
                return ResourceManager.GetString("RdlReportsTabNameEud", resourceCulture);
            }
        }

        internal static string RecordsetPatternIncorrect {
            get {
                return ResourceManager.GetString("RecordsetPatternIncorrect", resourceCulture);
            }
        }

        internal static string Redo {
            get {
                return ResourceManager.GetString("Redo", resourceCulture);
            }
        }

        internal static string REDOMOVECONTROL {
            get {
                return ResourceManager.GetString("REDOMOVECONTROL", resourceCulture);
            }
        }

        internal static string RemoveParameter {
            get {
                return ResourceManager.GetString("RemoveParameter", resourceCulture);
            }
        }

        internal static string REMOVEROOTCOMPONENTERROR {
            get {
                return ResourceManager.GetString("REMOVEROOTCOMPONENTERROR", resourceCulture);
            }
        }

        internal static string Renko {
            get {
                return ResourceManager.GetString("Renko", resourceCulture);
            }
        }

        internal static string REORDERDIALOGTITLE {
            get {
                return ResourceManager.GetString("REORDERDIALOGTITLE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        internal static System.Drawing.Icon ReorderGroups {
            get {
                object obj = ResourceManager.GetObject("ReorderGroups", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap report {
            get {
                object obj = ResourceManager.GetObject("report", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string ReportCustomCode {
            get {
                return ResourceManager.GetString("ReportCustomCode", resourceCulture);
            }
        }

        internal static string ReportCustomCodeDescription {
            get {
                return ResourceManager.GetString("ReportCustomCodeDescription", resourceCulture);
            }
        }

        internal static string REPORTDATASOURCETITLE {
            get {
                return ResourceManager.GetString("REPORTDATASOURCETITLE", resourceCulture);
            }
        }

        internal static string ReportExplorerCaption {
            get {
                return ResourceManager.GetString("ReportExplorerCaption", resourceCulture);
            }
        }

        internal static string ReportExplorerDeleteField {
            get {
                return ResourceManager.GetString("ReportExplorerDeleteField", resourceCulture);
            }
        }

        internal static string ReportExplorerDeleteParameter {
            get {
                return ResourceManager.GetString("ReportExplorerDeleteParameter", resourceCulture);
            }
        }

        internal static string ReportExplorerXmlDocument {
            get {
                return ResourceManager.GetString("ReportExplorerXmlDocument", resourceCulture);
            }
        }

        internal static string ReportMenuConvertToMaster {
            get {
                return ResourceManager.GetString("ReportMenuConvertToMaster", resourceCulture);
            }
        }

        internal static string ReportMenuFixedLayoutProperties {
            get {
                return ResourceManager.GetString("ReportMenuFixedLayoutProperties", resourceCulture);
            }
        }

        internal static string ReportMenuGenerateExcelTemplate {
            get {
                return ResourceManager.GetString("ReportMenuGenerateExcelTemplate", resourceCulture);
            }
        }

        internal static string ReportMenuPageFooter {
            get {
                return ResourceManager.GetString("ReportMenuPageFooter", resourceCulture);
            }
        }

        internal static string ReportMenuPageHeader {
            get {
                return ResourceManager.GetString("ReportMenuPageHeader", resourceCulture);
            }
        }

        internal static string ReportMenuReportImages {
            get {
                return ResourceManager.GetString("ReportMenuReportImages", resourceCulture);
            }
        }

        internal static string ReportMenuReportParams {
            get {
                return ResourceManager.GetString("ReportMenuReportParams", resourceCulture);
            }
        }

        internal static string ReportMenuReportProperties {
            get {
                return ResourceManager.GetString("ReportMenuReportProperties", resourceCulture);
            }
        }

        internal static string ReportMenuSetMasterReport {
            get {
                return ResourceManager.GetString("ReportMenuSetMasterReport", resourceCulture);
            }
        }

        internal static string ReportMenuSetMasterReportFromFile {
            get {
                return ResourceManager.GetString("ReportMenuSetMasterReportFromFile", resourceCulture);
            }
        }

        internal static string ReportMenuStyleSheetEditor {
            get {
                return ResourceManager.GetString("ReportMenuStyleSheetEditor", resourceCulture);
            }
        }

        internal static string ReportMenuView {
            get {
                return ResourceManager.GetString("ReportMenuView", resourceCulture);
            }
        }

        internal static string ReportRichEditDesigner_OpenFileFilter {
            get {
                return ResourceManager.GetString("ReportRichEditDesigner_OpenFileFilter", resourceCulture);
            }
        }

        internal static string ReportSettings {
            get {
                return ResourceManager.GetString("ReportSettings", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ReportsLibrary {
            get {
                object obj = ResourceManager.GetObject("ReportsLibrary", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ReportSmartPanelGeneralIconSmall {
            get {
                object obj = ResourceManager.GetObject("ReportSmartPanelGeneralIconSmall", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ReportSmartPanelParametersIconSmall {
            get {
                object obj = ResourceManager.GetObject("ReportSmartPanelParametersIconSmall", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ReportSmartPanelResourcesIconSmall {
            get {
                object obj = ResourceManager.GetObject("ReportSmartPanelResourcesIconSmall", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ReportsMenuIcons {
            get {
                object obj = ResourceManager.GetObject("ReportsMenuIcons", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string ReportTitle {
            get {
                return ResourceManager.GetString("ReportTitle", resourceCulture);
            }
        }

        internal static string RequireNonNegativeValue {
            get {
                return ResourceManager.GetString("RequireNonNegativeValue", resourceCulture);
            }
        }

        internal static string ResetPageNumberDescription {
            get {
                return ResourceManager.GetString("ResetPageNumberDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] ReverseIncrementalSearch {
            get {
                object obj = ResourceManager.GetObject("ReverseIncrementalSearch", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static string RoundingRadiusOutOfRange {
            get {
                return ResourceManager.GetString("RoundingRadiusOutOfRange", resourceCulture);
            }
        }

        internal static string RssExpandedStackedOutOfRange {
            get {
                return ResourceManager.GetString("RssExpandedStackedOutOfRange", resourceCulture);
            }
        }

        internal static string RTBInitialRTF {
            get {
                return ResourceManager.GetString("RTBInitialRTF", resourceCulture);
            }
        }

        internal static string RtfExportDesc {
            get {
                return ResourceManager.GetString("RtfExportDesc", resourceCulture);
            }
        }

        internal static string rtfLoadFile {
            get {
                return ResourceManager.GetString("rtfLoadFile", resourceCulture);
            }
        }

        internal static string SaveInNewLocation_NoDiscardsChanges {
            get {
                return ResourceManager.GetString("SaveInNewLocation_NoDiscardsChanges", resourceCulture);
            }
        }

        internal static string SAVELAYOUTNODETAIL {
            get {
                return ResourceManager.GetString("SAVELAYOUTNODETAIL", resourceCulture);
            }
        }

        internal static string SaveOfReadOnlyFileCaption {
            get {
                return ResourceManager.GetString("SaveOfReadOnlyFileCaption", resourceCulture);
            }
        }

        internal static string SaveOfReadOnlyFileText {
            get {
                return ResourceManager.GetString("SaveOfReadOnlyFileText", resourceCulture);
            }
        }

        internal static string SavePageReportFilter {
            get {
                return ResourceManager.GetString("SavePageReportFilter", resourceCulture);
            }
        }

        internal static string SaveRdlReportFilter {
            get {
                return ResourceManager.GetString("SaveRdlReportFilter", resourceCulture);
            }
        }

        internal static string SaveRdlReportMasterFilter {
            get {
                return ResourceManager.GetString("SaveRdlReportMasterFilter", resourceCulture);
            }
        }

        internal static string SaveReportErrorTitle {
            get {
                return ResourceManager.GetString("SaveReportErrorTitle", resourceCulture);
            }
        }

        internal static string SaveRpxFilter {
            get {
                return ResourceManager.GetString("SaveRpxFilter", resourceCulture);
            }
        }

        internal static string SaveTemplateTitle {
            get {
                return ResourceManager.GetString("SaveTemplateTitle", resourceCulture);
            }
        }

        internal static string Scatter {
            get {
                return ResourceManager.GetString("Scatter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ScatterChartSelector {
            get {
                object obj = ResourceManager.GetObject("ScatterChartSelector", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string ScriptEditor_ExceptionMessage {
            get {
                return ResourceManager.GetString("ScriptEditor_ExceptionMessage", resourceCulture);
            }
        }

        internal static string ScriptTabPage {
            get {
                return ResourceManager.GetString("ScriptTabPage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap section {
            get {
                object obj = ResourceManager.GetObject("section", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string SectionBasedReport {
            get {
                return ResourceManager.GetString("SectionBasedReport", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SectionReport {
            get {
                object obj = ResourceManager.GetObject("SectionReport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] SectionSelectionH {
            get {
                object obj = ResourceManager.GetObject("SectionSelectionH", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] SectionSelectionV {
            get {
                object obj = ResourceManager.GetObject("SectionSelectionV", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static string SelectionMouseMode {
            get {
                return ResourceManager.GetString("SelectionMouseMode", resourceCulture);
            }
        }

        internal static string SelectReportType {
            get {
                return ResourceManager.GetString("SelectReportType", resourceCulture);
            }
        }

        internal static string ServerReportNotSupported {
            get {
                return ResourceManager.GetString("ServerReportNotSupported", resourceCulture);
            }
        }

        internal static string SetMasterReprot_RenameDataSourcesQuestion {
            get {
                return ResourceManager.GetString("SetMasterReprot_RenameDataSourcesQuestion", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ShapeToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("ShapeToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string ShareDataSource {
            get {
                return ResourceManager.GetString("ShareDataSource", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SharedDataSource {
            get {
                object obj = ResourceManager.GetObject("SharedDataSource", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string SharedDataSourceFileDialogTitle {
            get {
                return ResourceManager.GetString("SharedDataSourceFileDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SharedDataSourceInvalid {
            get {
                object obj = ResourceManager.GetObject("SharedDataSourceInvalid", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string SharedDataSourceNotFound {
            get {
                return ResourceManager.GetString("SharedDataSourceNotFound", resourceCulture);
            }
        }

        internal static string Six {
            get {
                return ResourceManager.GetString("Six", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] SizeSection {
            get {
                object obj = ResourceManager.GetObject("SizeSection", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static string Smooth {
            get {
                return ResourceManager.GetString("Smooth", resourceCulture);
            }
        }

        internal static string SmoothLine {
            get {
                return ResourceManager.GetString("SmoothLine", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SnapToGrid {
            get {
                object obj = ResourceManager.GetObject("SnapToGrid", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SnapToLines {
            get {
                object obj = ResourceManager.GetObject("SnapToLines", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string SortingEditor_InitializeComponents_Ascending {
            get {
                return ResourceManager.GetString("SortingEditor_InitializeComponents_Ascending", resourceCulture);
            }
        }

        internal static string SortingEditor_InitializeComponents_Descending {
            get {
                return ResourceManager.GetString("SortingEditor_InitializeComponents_Descending", resourceCulture);
            }
        }

        internal static string SpaceCOntrols {
            get {
                return ResourceManager.GetString("SpaceCOntrols", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SpinDown {
            get {
                object obj = ResourceManager.GetObject("SpinDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SpinUp {
            get {
                object obj = ResourceManager.GetObject("SpinUp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string Spiral {
            get {
                return ResourceManager.GetString("Spiral", resourceCulture);
            }
        }

        internal static string SqlConnectionAdvancedPropertiesApplicationNameDescription {
            get {
                return ResourceManager.GetString("SqlConnectionAdvancedPropertiesApplicationNameDescription", resourceCulture);
            }
        }

        internal static string SqlConnectionAdvancedPropertiesAutoTranslateDescription {
            get {
                return ResourceManager.GetString("SqlConnectionAdvancedPropertiesAutoTranslateDescription", resourceCulture);
            }
        }

        internal static string SqlConnectionAdvancedPropertiesCurrentLanguageDescription {
            get {
                return ResourceManager.GetString("SqlConnectionAdvancedPropertiesCurrentLanguageDescription", resourceCulture);
            }
        }

        internal static string SqlConnectionAdvancedPropertiesNetworkAddressDescription {
            get {
                return ResourceManager.GetString("SqlConnectionAdvancedPropertiesNetworkAddressDescription", resourceCulture);
            }
        }

        internal static string SqlConnectionAdvancedPropertiesNetworkLibraryDescription {
            get {
                return ResourceManager.GetString("SqlConnectionAdvancedPropertiesNetworkLibraryDescription", resourceCulture);
            }
        }

        internal static string SqlConnectionAdvancedPropertiesPacketSizeDescription {
            get {
                return ResourceManager.GetString("SqlConnectionAdvancedPropertiesPacketSizeDescription", resourceCulture);
            }
        }

        internal static string SqlConnectionAdvancedPropertiesTrustedConnectionDescription {
            get {
                return ResourceManager.GetString("SqlConnectionAdvancedPropertiesTrustedConnectionDescription", resourceCulture);
            }
        }

        internal static string SqlConnectionAdvancedPropertiesUseProcedureDescription {
            get {
                return ResourceManager.GetString("SqlConnectionAdvancedPropertiesUseProcedureDescription", resourceCulture);
            }
        }

        internal static string SqlConnectionAdvancedPropertiesWorkstationIDDescription {
            get {
                return ResourceManager.GetString("SqlConnectionAdvancedPropertiesWorkstationIDDescription", resourceCulture);
            }
        }

        internal static string SqlDBDataSource {
            get {
                return ResourceManager.GetString("SqlDBDataSource", resourceCulture);
            }
        }

        internal static string Stacked {
            get {
                return ResourceManager.GetString("Stacked", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap StandardMenuIcons {
            get {
                object obj = ResourceManager.GetObject("StandardMenuIcons", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string StaticMemberLabel {
            get {
                return ResourceManager.GetString("StaticMemberLabel", resourceCulture);
            }
        }

        internal static string Stock {
            get {
                return ResourceManager.GetString("Stock", resourceCulture);
            }
        }

        internal static string Styles {
            get {
                return ResourceManager.GetString("Styles", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap StyleSettings {
            get {
                object obj = ResourceManager.GetObject("StyleSettings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SubreportToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("SubreportToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap TabbedGroups {
            get {
                object obj = ResourceManager.GetObject("TabbedGroups", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] TabbedInvalid {
            get {
                object obj = ResourceManager.GetObject("TabbedInvalid", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] TabbedValid {
            get {
                object obj = ResourceManager.GetObject("TabbedValid", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap TabControl {
            get {
                object obj = ResourceManager.GetObject("TabControl", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap tableDetails {
            get {
                object obj = ResourceManager.GetObject("tableDetails", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap tableFooter {
            get {
                object obj = ResourceManager.GetObject("tableFooter", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap tableHeader {
            get {
                object obj = ResourceManager.GetObject("tableHeader", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap TableOfContentsToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("TableOfContentsToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string TableOperationCaption {
            get {
                return ResourceManager.GetString("TableOperationCaption", resourceCulture);
            }
        }

        internal static string TableOperationRollbackMessage {
            get {
                return ResourceManager.GetString("TableOperationRollbackMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap TableToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("TableToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap TablixCommandStrip {
            get {
                object obj = ResourceManager.GetObject("TablixCommandStrip", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string TablixMemberKeepWithGroup {
            get {
                return ResourceManager.GetString("TablixMemberKeepWithGroup", resourceCulture);
            }
        }

        internal static string TablixMemberKeepWithGroupDescription {
            get {
                return ResourceManager.GetString("TablixMemberKeepWithGroupDescription", resourceCulture);
            }
        }

        internal static string TablixMemberRepeatOnNewPageDescription {
            get {
                return ResourceManager.GetString("TablixMemberRepeatOnNewPageDescription", resourceCulture);
            }
        }

        internal static string TablixOperationCaption {
            get {
                return ResourceManager.GetString("TablixOperationCaption", resourceCulture);
            }
        }

        internal static string TablixOperationRollbackMessage {
            get {
                return ResourceManager.GetString("TablixOperationRollbackMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap TablixToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("TablixToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string TestConnectionFail {
            get {
                return ResourceManager.GetString("TestConnectionFail", resourceCulture);
            }
        }

        internal static string TestConnectionResult {
            get {
                return ResourceManager.GetString("TestConnectionResult", resourceCulture);
            }
        }

        internal static string TestConnectionSuccess {
            get {
                return ResourceManager.GetString("TestConnectionSuccess", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap TextBoxToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("TextBoxToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string TextBoxValueErrorCaption {
            get {
                return ResourceManager.GetString("TextBoxValueErrorCaption", resourceCulture);
            }
        }

        internal static string TextBoxValueErrorMessageFormat {
            get {
                return ResourceManager.GetString("TextBoxValueErrorMessageFormat", resourceCulture);
            }
        }

        internal static string TextExportDesc {
            get {
                return ResourceManager.GetString("TextExportDesc", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Theme_Colors {
            get {
                object obj = ResourceManager.GetObject("Theme_Colors", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string ThemeEditorFormText {
            get {
                return ResourceManager.GetString("ThemeEditorFormText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        internal static System.Drawing.Icon ThemeImage {
            get {
                object obj = ResourceManager.GetObject("ThemeImage", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static string Themes {
            get {
                return ResourceManager.GetString("Themes", resourceCulture);
            }
        }

        internal static string Three {
            get {
                return ResourceManager.GetString("Three", resourceCulture);
            }
        }

        internal static string ThreeLineBreak {
            get {
                return ResourceManager.GetString("ThreeLineBreak", resourceCulture);
            }
        }

        internal static string ThreeQuarter {
            get {
                return ResourceManager.GetString("ThreeQuarter", resourceCulture);
            }
        }

        internal static string TiffExportDesc {
            get {
                return ResourceManager.GetString("TiffExportDesc", resourceCulture);
            }
        }

        internal static string TipEditWithJsonDesigner {
            get {
                return ResourceManager.GetString("TipEditWithJsonDesigner", resourceCulture);
            }
        }

        internal static string TipEditWithQueryDesigner {
            get {
                return ResourceManager.GetString("TipEditWithQueryDesigner", resourceCulture);
            }
        }

        internal static string TipEditWithXmlDesigner {
            get {
                return ResourceManager.GetString("TipEditWithXmlDesigner", resourceCulture);
            }
        }

        internal static string ToolBoxEmptyText {
            get {
                return ResourceManager.GetString("ToolBoxEmptyText", resourceCulture);
            }
        }

        internal static string ToolTipDimensionLines {
            get {
                return ResourceManager.GetString("ToolTipDimensionLines", resourceCulture);
            }
        }

        internal static string ToolTipDown {
            get {
                return ResourceManager.GetString("ToolTipDown", resourceCulture);
            }
        }

        internal static string ToolTipExressionEditor {
            get {
                return ResourceManager.GetString("ToolTipExressionEditor", resourceCulture);
            }
        }

        internal static string ToolTipGridDotsMode {
            get {
                return ResourceManager.GetString("ToolTipGridDotsMode", resourceCulture);
            }
        }

        internal static string ToolTipGridLinesMode {
            get {
                return ResourceManager.GetString("ToolTipGridLinesMode", resourceCulture);
            }
        }

        internal static string ToolTipHideGridMode {
            get {
                return ResourceManager.GetString("ToolTipHideGridMode", resourceCulture);
            }
        }

        internal static string ToolTipPanMode {
            get {
                return ResourceManager.GetString("ToolTipPanMode", resourceCulture);
            }
        }

        internal static string ToolTipSelectionMode {
            get {
                return ResourceManager.GetString("ToolTipSelectionMode", resourceCulture);
            }
        }

        internal static string ToolTipSnapToGrid {
            get {
                return ResourceManager.GetString("ToolTipSnapToGrid", resourceCulture);
            }
        }

        internal static string ToolTipSnapToLines {
            get {
                return ResourceManager.GetString("ToolTipSnapToLines", resourceCulture);
            }
        }

        internal static string ToolTipUp {
            get {
                return ResourceManager.GetString("ToolTipUp", resourceCulture);
            }
        }

        internal static string ToolTipValidateDataSet {
            get {
                return ResourceManager.GetString("ToolTipValidateDataSet", resourceCulture);
            }
        }

        internal static string ToolTipValidateDataSource {
            get {
                return ResourceManager.GetString("ToolTipValidateDataSource", resourceCulture);
            }
        }

        internal static string Transaction_AlignmentChange {
            get {
                return ResourceManager.GetString("Transaction_AlignmentChange", resourceCulture);
            }
        }

        internal static string Transaction_BackColorChange {
            get {
                return ResourceManager.GetString("Transaction_BackColorChange", resourceCulture);
            }
        }

        internal static string Transaction_ClassNameChange {
            get {
                return ResourceManager.GetString("Transaction_ClassNameChange", resourceCulture);
            }
        }

        internal static string Transaction_FontNameChange {
            get {
                return ResourceManager.GetString("Transaction_FontNameChange", resourceCulture);
            }
        }

        internal static string Transaction_FontSizeChange {
            get {
                return ResourceManager.GetString("Transaction_FontSizeChange", resourceCulture);
            }
        }

        internal static string Transaction_FontStyleChange {
            get {
                return ResourceManager.GetString("Transaction_FontStyleChange", resourceCulture);
            }
        }

        internal static string Transaction_ForeColorChange {
            get {
                return ResourceManager.GetString("Transaction_ForeColorChange", resourceCulture);
            }
        }

        internal static string TrayHeightDesc {
            get {
                return ResourceManager.GetString("TrayHeightDesc", resourceCulture);
            }
        }

        internal static string TrayLargeIconDesc {
            get {
                return ResourceManager.GetString("TrayLargeIconDesc", resourceCulture);
            }
        }

        internal static string True {
            get {
                return ResourceManager.GetString("True", resourceCulture);
            }
        }

        internal static string TwoAndQuarter {
            get {
                return ResourceManager.GetString("TwoAndQuarter", resourceCulture);
            }
        }

        internal static string TypeSelectorLabelsFont {
            get {
                return ResourceManager.GetString("TypeSelectorLabelsFont", resourceCulture);
            }
        }

        internal static string UnableLoadExcelRE {
            get {
                return ResourceManager.GetString("UnableLoadExcelRE", resourceCulture);
            }
        }

        internal static string UnableLoadTemplateGenerator {
            get {
                return ResourceManager.GetString("UnableLoadTemplateGenerator", resourceCulture);
            }
        }

        internal static string UnableOpenMasterReport {
            get {
                return ResourceManager.GetString("UnableOpenMasterReport", resourceCulture);
            }
        }

        internal static string UnboundDataSource {
            get {
                return ResourceManager.GetString("UnboundDataSource", resourceCulture);
            }
        }

        internal static string Undo {
            get {
                return ResourceManager.GetString("Undo", resourceCulture);
            }
        }

        internal static string UNDOADDCONTROL {
            get {
                return ResourceManager.GetString("UNDOADDCONTROL", resourceCulture);
            }
        }

        internal static string UNDOADDFIELD {
            get {
                return ResourceManager.GetString("UNDOADDFIELD", resourceCulture);
            }
        }

        internal static string UNDOADDPARAMETER {
            get {
                return ResourceManager.GetString("UNDOADDPARAMETER", resourceCulture);
            }
        }

        internal static string UNDOADDSELECTION {
            get {
                return ResourceManager.GetString("UNDOADDSELECTION", resourceCulture);
            }
        }

        internal static string UndoApplyReportSettings {
            get {
                return ResourceManager.GetString("UndoApplyReportSettings", resourceCulture);
            }
        }

        internal static string UNDOCHANGECONTROL {
            get {
                return ResourceManager.GetString("UNDOCHANGECONTROL", resourceCulture);
            }
        }

        internal static string UNDOCREATECONTROL {
            get {
                return ResourceManager.GetString("UNDOCREATECONTROL", resourceCulture);
            }
        }

        internal static string UNDODELETECONTROL {
            get {
                return ResourceManager.GetString("UNDODELETECONTROL", resourceCulture);
            }
        }

        internal static string UNDODELETEFIELD {
            get {
                return ResourceManager.GetString("UNDODELETEFIELD", resourceCulture);
            }
        }

        internal static string UNDODELETEOBJECT {
            get {
                return ResourceManager.GetString("UNDODELETEOBJECT", resourceCulture);
            }
        }

        internal static string UNDODELETEOBJECTS {
            get {
                return ResourceManager.GetString("UNDODELETEOBJECTS", resourceCulture);
            }
        }

        internal static string UNDODELETEPARAMWTER {
            get {
                return ResourceManager.GetString("UNDODELETEPARAMWTER", resourceCulture);
            }
        }

        internal static string UNDODELETESELECTION {
            get {
                return ResourceManager.GetString("UNDODELETESELECTION", resourceCulture);
            }
        }

        internal static string UNDOINSERTPAGEHEADERFOOTER {
            get {
                return ResourceManager.GetString("UNDOINSERTPAGEHEADERFOOTER", resourceCulture);
            }
        }

        internal static string UNDOINSERTREGROUPHEADERFOOTER {
            get {
                return ResourceManager.GetString("UNDOINSERTREGROUPHEADERFOOTER", resourceCulture);
            }
        }

        internal static string UNDOINSERTREPORTHEADERFOOTER {
            get {
                return ResourceManager.GetString("UNDOINSERTREPORTHEADERFOOTER", resourceCulture);
            }
        }

        internal static string UNDOLOADREPORTLAYOUT {
            get {
                return ResourceManager.GetString("UNDOLOADREPORTLAYOUT", resourceCulture);
            }
        }

        internal static string UNDOMOVECONTROL {
            get {
                return ResourceManager.GetString("UNDOMOVECONTROL", resourceCulture);
            }
        }

        internal static string UNDOMOVEOBJECT {
            get {
                return ResourceManager.GetString("UNDOMOVEOBJECT", resourceCulture);
            }
        }

        internal static string UNDOMOVEOBJECTS {
            get {
                return ResourceManager.GetString("UNDOMOVEOBJECTS", resourceCulture);
            }
        }

        internal static string UNDOPASTECONTROL {
            get {
                return ResourceManager.GetString("UNDOPASTECONTROL", resourceCulture);
            }
        }

        internal static string UNDOPASTECONTROLS {
            get {
                return ResourceManager.GetString("UNDOPASTECONTROLS", resourceCulture);
            }
        }

        internal static string UNDOPROPERTYCHANGED {
            get {
                return ResourceManager.GetString("UNDOPROPERTYCHANGED", resourceCulture);
            }
        }

        internal static string UNDOREMOVECONTROL {
            get {
                return ResourceManager.GetString("UNDOREMOVECONTROL", resourceCulture);
            }
        }

        internal static string UnexpectedVsVersion {
            get {
                return ResourceManager.GetString("UnexpectedVsVersion", resourceCulture);
            }
        }

        internal static string UnitCm {
            get {
                return ResourceManager.GetString("UnitCm", resourceCulture);
            }
        }

        internal static string UnitConverterArgumentError {
            get {
                return ResourceManager.GetString("UnitConverterArgumentError", resourceCulture);
            }
        }

        internal static string UnitIn {
            get {
                return ResourceManager.GetString("UnitIn", resourceCulture);
            }
        }

        internal static string UpdateDataSetErrorTitle {
            get {
                return ResourceManager.GetString("UpdateDataSetErrorTitle", resourceCulture);
            }
        }
    }
}
