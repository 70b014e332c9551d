namespace GrapeCity.QuaveRen.Design.Resources {
    using System;
    
    
    internal partial class CommonResources {
        
        internal static string SectionImageFilesFilter {
            get {
                return ResourceManager.GetString("SectionImageFilesFilter", resourceCulture);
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
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ShowDimensionLinesIcon {
            get {
                object obj = ResourceManager.GetObject("ShowDimensionLinesIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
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
        
        internal static string Slicers {
            get {
                return ResourceManager.GetString("Slicers", resourceCulture);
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
        
        internal static string StylesheetEditorTitle {
            get {
                return ResourceManager.GetString("StylesheetEditorTitle", resourceCulture);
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
        ///   Looks up a localized resource of type System.Drawing.Icon.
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
        
        internal static string TipEditWithExcelDesigner {
            get {
                return ResourceManager.GetString("TipEditWithExcelDesigner", resourceCulture);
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
        
        internal static string TooltipOpenStyleSheet {
            get {
                return ResourceManager.GetString("TooltipOpenStyleSheet", resourceCulture);
            }
        }
        
        internal static string ToolTipPanMode {
            get {
                return ResourceManager.GetString("ToolTipPanMode", resourceCulture);
            }
        }
        
        internal static string TooltipSaveStyleSheet {
            get {
                return ResourceManager.GetString("TooltipSaveStyleSheet", resourceCulture);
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
        
        internal static string UnexpectedEndOfJsonPath {
            get {
                return ResourceManager.GetString("UnexpectedEndOfJsonPath", resourceCulture);
            }
        }
        
        internal static string UnexpectedSymbolInJsonPath {
            get {
                return ResourceManager.GetString("UnexpectedSymbolInJsonPath", resourceCulture);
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
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap validate {
            get {
                object obj = ResourceManager.GetObject("validate", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ValidateQueryErrorTitle {
            get {
                return ResourceManager.GetString("ValidateQueryErrorTitle", resourceCulture);
            }
        }
        
        internal static string ValidationCaption {
            get {
                return ResourceManager.GetString("ValidationCaption", resourceCulture);
            }
        }
        
        internal static string ValidationErrorHeader {
            get {
                return ResourceManager.GetString("ValidationErrorHeader", resourceCulture);
            }
        }
        
        internal static string ValueBlank {
            get {
                return ResourceManager.GetString("ValueBlank", resourceCulture);
            }
        }
        
        internal static string ValueExpression {
            get {
                return ResourceManager.GetString("ValueExpression", resourceCulture);
            }
        }
        
        internal static string ViewportViewBindingField {
            get {
                return ResourceManager.GetString("ViewportViewBindingField", resourceCulture);
            }
        }
        
        internal static string ViewportViewBindingFieldTemplate {
            get {
                return ResourceManager.GetString("ViewportViewBindingFieldTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap wait {
            get {
                object obj = ResourceManager.GetObject("wait", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap WaitNotification {
            get {
                object obj = ResourceManager.GetObject("WaitNotification", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string WarningCaption {
            get {
                return ResourceManager.GetString("WarningCaption", resourceCulture);
            }
        }
        
        internal static string WarningReportIsNotOpen {
            get {
                return ResourceManager.GetString("WarningReportIsNotOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Web_Colors {
            get {
                object obj = ResourceManager.GetObject("Web_Colors", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap WizardControl {
            get {
                object obj = ResourceManager.GetObject("WizardControl", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap WizardPicture {
            get {
                object obj = ResourceManager.GetObject("WizardPicture", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string XMLDataSource {
            get {
                return ResourceManager.GetString("XMLDataSource", resourceCulture);
            }
        }
        
        internal static string XmlFileTypeEditor_Filter {
            get {
                return ResourceManager.GetString("XmlFileTypeEditor_Filter", resourceCulture);
            }
        }
        
        internal static string XmlFileTypeEditor_OpenFileTitle {
            get {
                return ResourceManager.GetString("XmlFileTypeEditor_OpenFileTitle", resourceCulture);
            }
        }
        
        internal static string XmlIsNotAccessibleReason {
            get {
                return ResourceManager.GetString("XmlIsNotAccessibleReason", resourceCulture);
            }
        }
        
        internal static string XmlIsNotAccissibleAction {
            get {
                return ResourceManager.GetString("XmlIsNotAccissibleAction", resourceCulture);
            }
        }
        
        internal static string XsltFileTypeEditor_Filter {
            get {
                return ResourceManager.GetString("XsltFileTypeEditor_Filter", resourceCulture);
            }
        }
        
        internal static string XsltFileTypeEditor_OpenFileTitle {
            get {
                return ResourceManager.GetString("XsltFileTypeEditor_OpenFileTitle", resourceCulture);
            }
        }
        
        internal static string Zoom {
            get {
                return ResourceManager.GetString("Zoom", resourceCulture);
            }
        }
        
        internal static string ZoomIn {
            get {
                return ResourceManager.GetString("ZoomIn", resourceCulture);
            }
        }
        
        internal static string ZoomOut {
            get {
                return ResourceManager.GetString("ZoomOut", resourceCulture);
            }
        }
    }
}
