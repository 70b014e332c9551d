namespace GrapeCity.QuaveRen.Design.Resources {
    internal partial class CommonResources {
        
        internal static string DataVisualizerFormDataBarMinimumLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormDataBarMinimumLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormDataBarValueLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormDataBarValueLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormDataBarZeroValueLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormDataBarZeroValueLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormGradientColor1Label {
            get {
                return ResourceManager.GetString("DataVisualizerFormGradientColor1Label", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormGradientColor2Label {
            get {
                return ResourceManager.GetString("DataVisualizerFormGradientColor2Label", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormGradientTypeLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormGradientTypeLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormHatchColor1Label {
            get {
                return ResourceManager.GetString("DataVisualizerFormHatchColor1Label", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormHatchColor2Label {
            get {
                return ResourceManager.GetString("DataVisualizerFormHatchColor2Label", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormHatchStyleLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormHatchStyleLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormHeadingLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormHeadingLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormIconSetLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormIconSetLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormIconSetValue1Label {
            get {
                return ResourceManager.GetString("DataVisualizerFormIconSetValue1Label", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormIconSetValue2Label {
            get {
                return ResourceManager.GetString("DataVisualizerFormIconSetValue2Label", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormIconSetValue3Label {
            get {
                return ResourceManager.GetString("DataVisualizerFormIconSetValue3Label", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormIconSetValue4Label {
            get {
                return ResourceManager.GetString("DataVisualizerFormIconSetValue4Label", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormIconSetValue5Label {
            get {
                return ResourceManager.GetString("DataVisualizerFormIconSetValue5Label", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormOKButtonText {
            get {
                return ResourceManager.GetString("DataVisualizerFormOKButtonText", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormRangeBarColorLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormRangeBarColorLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormRangeBarLengthLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormRangeBarLengthLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormRangeBarMaximumLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormRangeBarMaximumLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormRangeBarMinimumLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormRangeBarMinimumLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormRangeBarProgressColorLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormRangeBarProgressColorLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormRangeBarProgressLengthLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormRangeBarProgressLengthLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormRangeBarStartingValueLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormRangeBarStartingValueLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormTitle {
            get {
                return ResourceManager.GetString("DataVisualizerFormTitle", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormUseAlternateColorLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormUseAlternateColorLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormUseMiddleColorLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormUseMiddleColorLabel", resourceCulture);
            }
        }
        
        internal static string DataVisualizerFormUseProgressLabel {
            get {
                return ResourceManager.GetString("DataVisualizerFormUseProgressLabel", resourceCulture);
            }
        }
        
        internal static string DbField {
            get {
                return ResourceManager.GetString("DbField", resourceCulture);
            }
        }
        
        internal static string DDFormatException1 {
            get {
                return ResourceManager.GetString("DDFormatException1", resourceCulture);
            }
        }
        
        internal static string DDFormatException2 {
            get {
                return ResourceManager.GetString("DDFormatException2", resourceCulture);
            }
        }
        
        internal static string DDFormatException3 {
            get {
                return ResourceManager.GetString("DDFormatException3", resourceCulture);
            }
        }
        
        internal static string DDFormatException4 {
            get {
                return ResourceManager.GetString("DDFormatException4", resourceCulture);
            }
        }
        
        internal static string DDFormatException5 {
            get {
                return ResourceManager.GetString("DDFormatException5", resourceCulture);
            }
        }
        
        internal static string DdrExplorerModel_ShareSelectedDataSource_Shared_Data_Source_File_rdsx {
            get {
                return ResourceManager.GetString("DdrExplorerModel_ShareSelectedDataSource_Shared_Data_Source_File_rdsx", resourceCulture);
            }
        }
        
        internal static string DdrReportExplorerCommonValuesNode {
            get {
                return ResourceManager.GetString("DdrReportExplorerCommonValuesNode", resourceCulture);
            }
        }
        
        internal static string DdrReportExplorerDataSourcesNode {
            get {
                return ResourceManager.GetString("DdrReportExplorerDataSourcesNode", resourceCulture);
            }
        }
        
        internal static string DdrReportExplorerDocumentOutlineNode {
            get {
                return ResourceManager.GetString("DdrReportExplorerDocumentOutlineNode", resourceCulture);
            }
        }
        
        internal static string DdrReportExplorerEmbeddedImagesNode {
            get {
                return ResourceManager.GetString("DdrReportExplorerEmbeddedImagesNode", resourceCulture);
            }
        }
        
        internal static string DdrReportExplorerEmbeddedStyleSheetsNode {
            get {
                return ResourceManager.GetString("DdrReportExplorerEmbeddedStyleSheetsNode", resourceCulture);
            }
        }
        
        internal static string DdrReportExplorerReportNode {
            get {
                return ResourceManager.GetString("DdrReportExplorerReportNode", resourceCulture);
            }
        }
        
        internal static string DefaultBarcodeCodePage {
            get {
                return ResourceManager.GetString("DefaultBarcodeCodePage", resourceCulture);
            }
        }
        
        internal static string DefaultDetail {
            get {
                return ResourceManager.GetString("DefaultDetail", resourceCulture);
            }
        }
        
        internal static string DefaultFilter {
            get {
                return ResourceManager.GetString("DefaultFilter", resourceCulture);
            }
        }
        
        internal static string DefaultLayerCanNotBeRenamed {
            get {
                return ResourceManager.GetString("DefaultLayerCanNotBeRenamed", resourceCulture);
            }
        }
        
        internal static string DefaultPageFooter {
            get {
                return ResourceManager.GetString("DefaultPageFooter", resourceCulture);
            }
        }
        
        internal static string DefaultPageHeader {
            get {
                return ResourceManager.GetString("DefaultPageHeader", resourceCulture);
            }
        }
        
        internal static string DefaultReportDescription {
            get {
                return ResourceManager.GetString("DefaultReportDescription", resourceCulture);
            }
        }
        
        internal static string DefaultReportDescriptionOnModify {
            get {
                return ResourceManager.GetString("DefaultReportDescriptionOnModify", resourceCulture);
            }
        }
        
        internal static string DefaultReportParameterName {
            get {
                return ResourceManager.GetString("DefaultReportParameterName", resourceCulture);
            }
        }
        
        internal static string DefaultReportType {
            get {
                return ResourceManager.GetString("DefaultReportType", resourceCulture);
            }
        }
        
        internal static string DefaultSaveFilename {
            get {
                return ResourceManager.GetString("DefaultSaveFilename", resourceCulture);
            }
        }
        
        internal static string DefaultSectionReportDetailName {
            get {
                return ResourceManager.GetString("DefaultSectionReportDetailName", resourceCulture);
            }
        }
        
        internal static string DeleteControl {
            get {
                return ResourceManager.GetString("DeleteControl", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap DeleteDataElement {
            get {
                object obj = ResourceManager.GetObject("DeleteDataElement", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string DeleteFields {
            get {
                return ResourceManager.GetString("DeleteFields", resourceCulture);
            }
        }
        
        internal static string DeleteSection {
            get {
                return ResourceManager.GetString("DeleteSection", resourceCulture);
            }
        }
        
        internal static string DeletingControls {
            get {
                return ResourceManager.GetString("DeletingControls", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap desc {
            get {
                object obj = ResourceManager.GetObject("desc", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Desc_Barcode_QuietZone {
            get {
                return ResourceManager.GetString("Desc_Barcode_QuietZone", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_QuietZoneBottom {
            get {
                return ResourceManager.GetString("Desc_Barcode_QuietZoneBottom", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_QuietZoneLeft {
            get {
                return ResourceManager.GetString("Desc_Barcode_QuietZoneLeft", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_QuietZoneRight {
            get {
                return ResourceManager.GetString("Desc_Barcode_QuietZoneRight", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_QuietZoneTop {
            get {
                return ResourceManager.GetString("Desc_Barcode_QuietZoneTop", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_SupplementBarHeight {
            get {
                return ResourceManager.GetString("Desc_Barcode_SupplementBarHeight", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_SupplementCaptionPosition {
            get {
                return ResourceManager.GetString("Desc_Barcode_SupplementCaptionPosition", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_SupplementDataField {
            get {
                return ResourceManager.GetString("Desc_Barcode_SupplementDataField", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_SupplementOptions {
            get {
                return ResourceManager.GetString("Desc_Barcode_SupplementOptions", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_SupplementSpacing {
            get {
                return ResourceManager.GetString("Desc_Barcode_SupplementSpacing", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_SupplementText {
            get {
                return ResourceManager.GetString("Desc_Barcode_SupplementText", resourceCulture);
            }
        }
        
        internal static string Desc_Code128 {
            get {
                return ResourceManager.GetString("Desc_Code128", resourceCulture);
            }
        }
        
        internal static string Desc_Code128Options_BarAdjust {
            get {
                return ResourceManager.GetString("Desc_Code128Options_BarAdjust", resourceCulture);
            }
        }
        
        internal static string Desc_Code128Options_Dpi {
            get {
                return ResourceManager.GetString("Desc_Code128Options_Dpi", resourceCulture);
            }
        }
        
        internal static string Desc_Code49 {
            get {
                return ResourceManager.GetString("Desc_Code49", resourceCulture);
            }
        }
        
        internal static string Desc_Code49Options_Grouping {
            get {
                return ResourceManager.GetString("Desc_Code49Options_Grouping", resourceCulture);
            }
        }
        
        internal static string Desc_Code49Options_GroupNo {
            get {
                return ResourceManager.GetString("Desc_Code49Options_GroupNo", resourceCulture);
            }
        }
        
        internal static string Desc_DataMatrix {
            get {
                return ResourceManager.GetString("Desc_DataMatrix", resourceCulture);
            }
        }
        
        internal static string Desc_DataMatrix_Ecc000_140SymbolSize {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_Ecc000_140SymbolSize", resourceCulture);
            }
        }
        
        internal static string Desc_DataMatrix_Ecc200EncodingMode {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_Ecc200EncodingMode", resourceCulture);
            }
        }
        
        internal static string Desc_DataMatrix_Ecc200SymbolSize {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_Ecc200SymbolSize", resourceCulture);
            }
        }
        
        internal static string Desc_DataMatrix_EccMode {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_EccMode", resourceCulture);
            }
        }
        
        internal static string Desc_DataMatrix_Encoding {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_Encoding", resourceCulture);
            }
        }
        
        internal static string Desc_DataMatrix_FileIdentifier {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_FileIdentifier", resourceCulture);
            }
        }
        
        internal static string Desc_DataMatrix_StructuredAppend {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_StructuredAppend", resourceCulture);
            }
        }
        
        internal static string Desc_DataMatrix_StructureNumber {
            get {
                return ResourceManager.GetString("Desc_DataMatrix_StructureNumber", resourceCulture);
            }
        }
        
        internal static string Desc_Designer {
            get {
                return ResourceManager.GetString("Desc_Designer", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_ChartDataSourceClicked {
            get {
                return ResourceManager.GetString("Desc_Designer_ChartDataSourceClicked", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_ColorTheme {
            get {
                return ResourceManager.GetString("Desc_Designer_ColorTheme", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_ContextMenuOpen {
            get {
                return ResourceManager.GetString("Desc_Designer_ContextMenuOpen", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_DataSourceIconClick {
            get {
                return ResourceManager.GetString("Desc_Designer_DataSourceIconClick", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_DataSourceIconClicked {
            get {
                return ResourceManager.GetString("Desc_Designer_DataSourceIconClicked", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_DesignerTabChanged {
            get {
                return ResourceManager.GetString("Desc_Designer_DesignerTabChanged", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_DesignUnits {
            get {
                return ResourceManager.GetString("Desc_Designer_DesignUnits", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_DrawGrid {
            get {
                return ResourceManager.GetString("Desc_Designer_DrawGrid", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_EditModeEntering {
            get {
                return ResourceManager.GetString("Desc_Designer_EditModeEntering", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_EditModeLeaving {
            get {
                return ResourceManager.GetString("Desc_Designer_EditModeLeaving", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_EnableOleObject {
            get {
                return ResourceManager.GetString("Desc_Designer_EnableOleObject", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_EnablePreview {
            get {
                return ResourceManager.GetString("Desc_Designer_EnablePreview", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_EnableScripting {
            get {
                return ResourceManager.GetString("Desc_Designer_EnableScripting", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_GridX {
            get {
                return ResourceManager.GetString("Desc_Designer_GridX", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_GridY {
            get {
                return ResourceManager.GetString("Desc_Designer_GridY", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_IsDirty {
            get {
                return ResourceManager.GetString("Desc_Designer_IsDirty", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_LayoutChanged {
            get {
                return ResourceManager.GetString("Desc_Designer_LayoutChanged", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_LayoutChanging {
            get {
                return ResourceManager.GetString("Desc_Designer_LayoutChanging", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_LayoutMode {
            get {
                return ResourceManager.GetString("Desc_Designer_LayoutMode", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_LockControls {
            get {
                return ResourceManager.GetString("Desc_Designer_LockControls", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_PageReportDesignerActions {
            get {
                return ResourceManager.GetString("Desc_Designer_PageReportDesignerActions", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_PreviewPages {
            get {
                return ResourceManager.GetString("Desc_Designer_PreviewPages", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_PromptUser {
            get {
                return ResourceManager.GetString("Desc_Designer_PromptUser", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_PropertyGrid {
            get {
                return ResourceManager.GetString("Desc_Designer_PropertyGrid", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_Report {
            get {
                return ResourceManager.GetString("Desc_Designer_Report", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_ReportTabsVisible {
            get {
                return ResourceManager.GetString("Desc_Designer_ReportTabsVisible", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_ResourceLocator {
            get {
                return ResourceManager.GetString("Desc_Designer_ResourceLocator", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_ScriptChanged {
            get {
                return ResourceManager.GetString("Desc_Designer_ScriptChanged", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_Selection {
            get {
                return ResourceManager.GetString("Desc_Designer_Selection", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_SelectionChanged {
            get {
                return ResourceManager.GetString("Desc_Designer_SelectionChanged", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_ShowDataSourceIcon {
            get {
                return ResourceManager.GetString("Desc_Designer_ShowDataSourceIcon", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_SnapGrid {
            get {
                return ResourceManager.GetString("Desc_Designer_SnapGrid", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_StatusChanged {
            get {
                return ResourceManager.GetString("Desc_Designer_StatusChanged", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_Toolbox {
            get {
                return ResourceManager.GetString("Desc_Designer_Toolbox", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_ToolBoxItem {
            get {
                return ResourceManager.GetString("Desc_Designer_ToolBoxItem", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_ToolboxItemChanged {
            get {
                return ResourceManager.GetString("Desc_Designer_ToolboxItemChanged", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_ToolPanel {
            get {
                return ResourceManager.GetString("Desc_Designer_ToolPanel", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_UndoManager {
            get {
                return ResourceManager.GetString("Desc_Designer_UndoManager", resourceCulture);
            }
        }
        
        internal static string Desc_Designer_Zoom {
            get {
                return ResourceManager.GetString("Desc_Designer_Zoom", resourceCulture);
            }
        }
        
        internal static string Desc_GroupEditor {
            get {
                return ResourceManager.GetString("Desc_GroupEditor", resourceCulture);
            }
        }
        
        internal static string Desc_GS1Composite {
            get {
                return ResourceManager.GetString("Desc_GS1Composite", resourceCulture);
            }
        }
        
        internal static string Desc_GS1Composite_Type {
            get {
                return ResourceManager.GetString("Desc_GS1Composite_Type", resourceCulture);
            }
        }
        
        internal static string Desc_GS1Composite_Value {
            get {
                return ResourceManager.GetString("Desc_GS1Composite_Value", resourceCulture);
            }
        }
        
        internal static string Desc_LayerList {
            get {
                return ResourceManager.GetString("Desc_LayerList", resourceCulture);
            }
        }
        
        internal static string Desc_LayerList_ReportDesigner {
            get {
                return ResourceManager.GetString("Desc_LayerList_ReportDesigner", resourceCulture);
            }
        }
        
        internal static string Desc_MaxiCode {
            get {
                return ResourceManager.GetString("Desc_MaxiCode", resourceCulture);
            }
        }
        
        internal static string Desc_MaxiCode_Mode {
            get {
                return ResourceManager.GetString("Desc_MaxiCode_Mode", resourceCulture);
            }
        }
        
        internal static string Desc_MicroPDF417 {
            get {
                return ResourceManager.GetString("Desc_MicroPDF417", resourceCulture);
            }
        }
        
        internal static string Desc_MicroPDF417_CompactionMode {
            get {
                return ResourceManager.GetString("Desc_MicroPDF417_CompactionMode", resourceCulture);
            }
        }
        
        internal static string Desc_MicroPDF417_FileID {
            get {
                return ResourceManager.GetString("Desc_MicroPDF417_FileID", resourceCulture);
            }
        }
        
        internal static string Desc_MicroPDF417_SegmentCount {
            get {
                return ResourceManager.GetString("Desc_MicroPDF417_SegmentCount", resourceCulture);
            }
        }
        
        internal static string Desc_MicroPDF417_SegmentIndex {
            get {
                return ResourceManager.GetString("Desc_MicroPDF417_SegmentIndex", resourceCulture);
            }
        }
        
        internal static string Desc_MicroPDF417_SymbolVersion {
            get {
                return ResourceManager.GetString("Desc_MicroPDF417_SymbolVersion", resourceCulture);
            }
        }
        
        internal static string Desc_MicroQRCode {
            get {
                return ResourceManager.GetString("Desc_MicroQRCode", resourceCulture);
            }
        }
        
        internal static string Desc_microQRCodeOptions_Encoding {
            get {
                return ResourceManager.GetString("Desc_microQRCodeOptions_Encoding", resourceCulture);
            }
        }
        
        internal static string Desc_microQRCodeOptions_ErrorLevel {
            get {
                return ResourceManager.GetString("Desc_microQRCodeOptions_ErrorLevel", resourceCulture);
            }
        }
        
        internal static string Desc_microQRCodeOptions_Mask {
            get {
                return ResourceManager.GetString("Desc_microQRCodeOptions_Mask", resourceCulture);
            }
        }
        
        internal static string Desc_microQRCodeOptions_Version {
            get {
                return ResourceManager.GetString("Desc_microQRCodeOptions_Version", resourceCulture);
            }
        }
        
        internal static string Desc_NameExtenderProvider_GetName {
            get {
                return ResourceManager.GetString("Desc_NameExtenderProvider_GetName", resourceCulture);
            }
        }
        
        internal static string Desc_PDF417 {
            get {
                return ResourceManager.GetString("Desc_PDF417", resourceCulture);
            }
        }
        
        internal static string Desc_PDF417Options_Column {
            get {
                return ResourceManager.GetString("Desc_PDF417Options_Column", resourceCulture);
            }
        }
        
        internal static string Desc_PDF417Options_ErrorLevel {
            get {
                return ResourceManager.GetString("Desc_PDF417Options_ErrorLevel", resourceCulture);
            }
        }
        
        internal static string Desc_PDF417Options_Row {
            get {
                return ResourceManager.GetString("Desc_PDF417Options_Row", resourceCulture);
            }
        }
        
        internal static string Desc_PDF417Options_Type {
            get {
                return ResourceManager.GetString("Desc_PDF417Options_Type", resourceCulture);
            }
        }
        
        internal static string Desc_QRCode {
            get {
                return ResourceManager.GetString("Desc_QRCode", resourceCulture);
            }
        }
        
        internal static string Desc_QRCodeOptions_Connection {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Connection", resourceCulture);
            }
        }
        
        internal static string Desc_QRCodeOptions_ConnectionNumber {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_ConnectionNumber", resourceCulture);
            }
        }
        
        internal static string Desc_QRCodeOptions_Encoding {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Encoding", resourceCulture);
            }
        }
        
        internal static string Desc_QRCodeOptions_ErrorLevel {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_ErrorLevel", resourceCulture);
            }
        }
        
        internal static string Desc_QRCodeOptions_Mask {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Mask", resourceCulture);
            }
        }
        
        internal static string Desc_QRCodeOptions_Model {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Model", resourceCulture);
            }
        }
        
        internal static string Desc_QRCodeOptions_Version {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Version", resourceCulture);
            }
        }
        
        internal static string Desc_ReportExplorer {
            get {
                return ResourceManager.GetString("Desc_ReportExplorer", resourceCulture);
            }
        }
        
        internal static string Desc_ReportExplorer_ContentsVisible {
            get {
                return ResourceManager.GetString("Desc_ReportExplorer_ContentsVisible", resourceCulture);
            }
        }
        
        internal static string Desc_ReportExplorer_ModifyParameters {
            get {
                return ResourceManager.GetString("Desc_ReportExplorer_ModifyParameters", resourceCulture);
            }
        }
        
        internal static string Desc_ReportExplorer_Report {
            get {
                return ResourceManager.GetString("Desc_ReportExplorer_Report", resourceCulture);
            }
        }
        
        internal static string Desc_ReportExplorer_ReportDesigner {
            get {
                return ResourceManager.GetString("Desc_ReportExplorer_ReportDesigner", resourceCulture);
            }
        }
        
        internal static string Desc_ReportExplorer_VisibleNodes {
            get {
                return ResourceManager.GetString("Desc_ReportExplorer_VisibleNodes", resourceCulture);
            }
        }
        
        internal static string Desc_ReportsLibrary {
            get {
                return ResourceManager.GetString("Desc_ReportsLibrary", resourceCulture);
            }
        }
        
        internal static string Desc_ReportsLibrary_ReportDesigner {
            get {
                return ResourceManager.GetString("Desc_ReportsLibrary_ReportDesigner", resourceCulture);
            }
        }
        
        internal static string Desc_RssExpandedStacked {
            get {
                return ResourceManager.GetString("Desc_RssExpandedStacked", resourceCulture);
            }
        }
        
        internal static string Desc_RssExpandedStackedOptions_RowCount {
            get {
                return ResourceManager.GetString("Desc_RssExpandedStackedOptions_RowCount", resourceCulture);
            }
        }
        
        internal static string Desc_Toolbox {
            get {
                return ResourceManager.GetString("Desc_Toolbox", resourceCulture);
            }
        }
        
        internal static string Desc_ToolPanelButton_All {
            get {
                return ResourceManager.GetString("Desc_ToolPanelButton_All", resourceCulture);
            }
        }
        
        internal static string Desc_ToolPanelButton_DimensionLines {
            get {
                return ResourceManager.GetString("Desc_ToolPanelButton_DimensionLines", resourceCulture);
            }
        }
        
        internal static string Desc_ToolPanelButton_GridMode {
            get {
                return ResourceManager.GetString("Desc_ToolPanelButton_GridMode", resourceCulture);
            }
        }
        
        internal static string Desc_ToolPanelButton_MouseMode {
            get {
                return ResourceManager.GetString("Desc_ToolPanelButton_MouseMode", resourceCulture);
            }
        }
        
        internal static string Desc_ToolPanelButton_None {
            get {
                return ResourceManager.GetString("Desc_ToolPanelButton_None", resourceCulture);
            }
        }
        
        internal static string Desc_ToolPanelButton_SnapGrid {
            get {
                return ResourceManager.GetString("Desc_ToolPanelButton_SnapGrid", resourceCulture);
            }
        }
        
        internal static string Desc_ToolPanelButton_SnapLines {
            get {
                return ResourceManager.GetString("Desc_ToolPanelButton_SnapLines", resourceCulture);
            }
        }
        
        internal static string Desc_ToolPanelButton_ZoomSlider {
            get {
                return ResourceManager.GetString("Desc_ToolPanelButton_ZoomSlider", resourceCulture);
            }
        }
        
        internal static string Descending {
            get {
                return ResourceManager.GetString("Descending", resourceCulture);
            }
        }
        
        internal static string Designer_ScriptLanguageChanged_Caption {
            get {
                return ResourceManager.GetString("Designer_ScriptLanguageChanged_Caption", resourceCulture);
            }
        }
        
        internal static string Designer_ScriptLanguageChanged_Message {
            get {
                return ResourceManager.GetString("Designer_ScriptLanguageChanged_Message", resourceCulture);
            }
        }
        
        internal static string Designer_SectionNameChanged_Caption {
            get {
                return ResourceManager.GetString("Designer_SectionNameChanged_Caption", resourceCulture);
            }
        }
        
        internal static string Designer_SectionNameChanged_Message {
            get {
                return ResourceManager.GetString("Designer_SectionNameChanged_Message", resourceCulture);
            }
        }
        
        internal static string DesignerBottomQuietZoneDesc {
            get {
                return ResourceManager.GetString("DesignerBottomQuietZoneDesc", resourceCulture);
            }
        }
        
        internal static string DesignerCaption {
            get {
                return ResourceManager.GetString("DesignerCaption", resourceCulture);
            }
        }
        
        internal static string DesignerEvalBannerText {
            get {
                return ResourceManager.GetString("DesignerEvalBannerText", resourceCulture);
            }
        }
        
        internal static string DesignerHeightDesc {
            get {
                return ResourceManager.GetString("DesignerHeightDesc", resourceCulture);
            }
        }
        
        internal static string DesignerHost_CheckName_Components_must_have_a_name {
            get {
                return ResourceManager.GetString("DesignerHost_CheckName_Components_must_have_a_name", resourceCulture);
            }
        }
        
        internal static string DesignerHost_CheckName_We_already_have_a_component_named {
            get {
                return ResourceManager.GetString("DesignerHost_CheckName_We_already_have_a_component_named", resourceCulture);
            }
        }
        
        internal static string DesignerLeftQuietZoneDesc {
            get {
                return ResourceManager.GetString("DesignerLeftQuietZoneDesc", resourceCulture);
            }
        }
    }
}
