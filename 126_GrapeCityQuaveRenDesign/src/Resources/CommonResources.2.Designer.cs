namespace GrapeCity.QuaveRen.Design.Resources {
    using System;
    
    
    internal partial class CommonResources {
        
        /// <summary>
        ///   Looks up a localized string similar to The MicroQRCode barcode. It is scalable, two-dimensional barcode which can be used to represent text, web/email URL, SMS, vCard or iCal minimizing the presented width..
        /// </summary>
        internal static string Desc_MicroQRCode {
            get {
                return ResourceManager.GetString("Desc_MicroQRCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets character encoding used for QR Codes..
        /// </summary>
        internal static string Desc_microQRCodeOptions_Encoding {
            get {
                return ResourceManager.GetString("Desc_microQRCodeOptions_Encoding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets error correction mode for QR Codes..
        /// </summary>
        internal static string Desc_microQRCodeOptions_ErrorLevel {
            get {
                return ResourceManager.GetString("Desc_microQRCodeOptions_ErrorLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets mask used to generated QR Codes..
        /// </summary>
        internal static string Desc_microQRCodeOptions_Mask {
            get {
                return ResourceManager.GetString("Desc_microQRCodeOptions_Mask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets specific version of QR Codes..
        /// </summary>
        internal static string Desc_microQRCodeOptions_Version {
            get {
                return ResourceManager.GetString("Desc_microQRCodeOptions_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Returns the name of the report item within a section..
        /// </summary>
        internal static string Desc_NameExtenderProvider_GetName {
            get {
                return ResourceManager.GetString("Desc_NameExtenderProvider_GetName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The PDF417 barcode. It is highly secured, two-dimensional barcode that can store a large amount of data..
        /// </summary>
        internal static string Desc_PDF417 {
            get {
                return ResourceManager.GetString("Desc_PDF417", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets the number of data columns in the symbol..
        /// </summary>
        internal static string Desc_PDF417Options_Column {
            get {
                return ResourceManager.GetString("Desc_PDF417Options_Column", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets forward error correction level between 0 and 8..
        /// </summary>
        internal static string Desc_PDF417Options_ErrorLevel {
            get {
                return ResourceManager.GetString("Desc_PDF417Options_ErrorLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets the number of rows in the symbol..
        /// </summary>
        internal static string Desc_PDF417Options_Row {
            get {
                return ResourceManager.GetString("Desc_PDF417Options_Row", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets the PDF format..
        /// </summary>
        internal static string Desc_PDF417Options_Type {
            get {
                return ResourceManager.GetString("Desc_PDF417Options_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The QR code barcode. This is two-dimensional matrix barcode with more storage capacity than other barcode styles, and can represent text as well as bit stream..
        /// </summary>
        internal static string Desc_QRCode {
            get {
                return ResourceManager.GetString("Desc_QRCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets character encoding used for QR Codes..
        /// </summary>
        internal static string Desc_QRCodeOptions_Connection {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Connection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets character encoding used for QR Codes..
        /// </summary>
        internal static string Desc_QRCodeOptions_ConnectionNumber {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_ConnectionNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets character encoding used for QR Codes..
        /// </summary>
        internal static string Desc_QRCodeOptions_Encoding {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Encoding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets error correction mode for QR Codes..
        /// </summary>
        internal static string Desc_QRCodeOptions_ErrorLevel {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_ErrorLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets mask used to generated QR Codes..
        /// </summary>
        internal static string Desc_QRCodeOptions_Mask {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Mask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets model of QR codes to generate..
        /// </summary>
        internal static string Desc_QRCodeOptions_Model {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Model", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets specific version of QR Codes..
        /// </summary>
        internal static string Desc_QRCodeOptions_Version {
            get {
                return ResourceManager.GetString("Desc_QRCodeOptions_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provides a hierarchical view of items that can be selected for preview in the Report Viewer control or for exporting to another file format..
        /// </summary>
        internal static string Desc_ReportExplorer {
            get {
                return ResourceManager.GetString("Desc_ReportExplorer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sets whether content nodes are visible directly or nested within the document or page nodes..
        /// </summary>
        internal static string Desc_ReportExplorer_ContentsVisible {
            get {
                return ResourceManager.GetString("Desc_ReportExplorer_ContentsVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Represents a collection of all the nodes (User Interface Options) that are enabled..
        /// </summary>
        internal static string Desc_ReportExplorer_EnabledNodes {
            get {
                return ResourceManager.GetString("Desc_ReportExplorer_EnabledNodes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets the report to be displayed in the report explorer..
        /// </summary>
        internal static string Desc_ReportExplorer_Report {
            get {
                return ResourceManager.GetString("Desc_ReportExplorer_Report", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets an instance of the ReportDesigner control to populate the report explorer..
        /// </summary>
        internal static string Desc_ReportExplorer_ReportDesigner {
            get {
                return ResourceManager.GetString("Desc_ReportExplorer_ReportDesigner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Represents a collection of all the nodes (User Interface Options) that are visible..
        /// </summary>
        internal static string Desc_ReportExplorer_VisibleNodes {
            get {
                return ResourceManager.GetString("Desc_ReportExplorer_VisibleNodes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manages report snippets.
        /// </summary>
        internal static string Desc_ReportsLibrary {
            get {
                return ResourceManager.GetString("Desc_ReportsLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets the report designer..
        /// </summary>
        internal static string Desc_ReportsLibrary_ReportDesigner {
            get {
                return ResourceManager.GetString("Desc_ReportsLibrary_ReportDesigner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The RSS Expanded Stacked barcode. This is high-capacity stacked barcode with conventional security options..
        /// </summary>
        internal static string Desc_RssExpandedStacked {
            get {
                return ResourceManager.GetString("Desc_RssExpandedStacked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets specific row count for RSS Expanded Staked barcode..
        /// </summary>
        internal static string Desc_RssExpandedStackedOptions_RowCount {
            get {
                return ResourceManager.GetString("Desc_RssExpandedStackedOptions_RowCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provides a container for a set of toolbox items..
        /// </summary>
        internal static string Desc_Toolbox {
            get {
                return ResourceManager.GetString("Desc_Toolbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sets all Designer Page Helpers on..
        /// </summary>
        internal static string Desc_ToolPanelButton_All {
            get {
                return ResourceManager.GetString("Desc_ToolPanelButton_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shows dimension lines..
        /// </summary>
        internal static string Desc_ToolPanelButton_DimensionLines {
            get {
                return ResourceManager.GetString("Desc_ToolPanelButton_DimensionLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Grid style report mode.
        /// </summary>
        internal static string Desc_ToolPanelButton_GridMode {
            get {
                return ResourceManager.GetString("Desc_ToolPanelButton_GridMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allows Report Designer to be used with mouse..
        /// </summary>
        internal static string Desc_ToolPanelButton_MouseMode {
            get {
                return ResourceManager.GetString("Desc_ToolPanelButton_MouseMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sets all Designer Page Helpers off..
        /// </summary>
        internal static string Desc_ToolPanelButton_None {
            get {
                return ResourceManager.GetString("Desc_ToolPanelButton_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shows Snap grid..
        /// </summary>
        internal static string Desc_ToolPanelButton_SnapGrid {
            get {
                return ResourceManager.GetString("Desc_ToolPanelButton_SnapGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shows snap lines..
        /// </summary>
        internal static string Desc_ToolPanelButton_SnapLines {
            get {
                return ResourceManager.GetString("Desc_ToolPanelButton_SnapLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allows you to navigate the report pages at the specific zoom level..
        /// </summary>
        internal static string Desc_ToolPanelButton_ZoomSlider {
            get {
                return ResourceManager.GetString("Desc_ToolPanelButton_ZoomSlider", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Descending.
        /// </summary>
        internal static string Descending {
            get {
                return ResourceManager.GetString("Descending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm Script Language Change.
        /// </summary>
        internal static string Designer_ScriptLanguageChanged_Caption {
            get {
                return ResourceManager.GetString("Designer_ScriptLanguageChanged_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This property value will be updated on every rendering of the report. Changing this property will cause conflict in the report. Are you sure you want to change this property?.
        /// </summary>
        internal static string Designer_ScriptLanguageChanged_Message {
            get {
                return ResourceManager.GetString("Designer_ScriptLanguageChanged_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning.
        /// </summary>
        internal static string Designer_SectionNameChanged_Caption {
            get {
                return ResourceManager.GetString("Designer_SectionNameChanged_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please be aware that renaming these sections to any other than the original SectionReport&apos;s section name will produce an unusable report..
        /// </summary>
        internal static string Designer_SectionNameChanged_Message {
            get {
                return ResourceManager.GetString("Designer_SectionNameChanged_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is the size of the black-colored bottom area around the barcode. This setting can be used to prepare the printed barcode for barcode scanner. It can also cause problem with printing, hence the default option is zero..
        /// </summary>
        internal static string DesignerBottomQuietZoneDesc {
            get {
                return ResourceManager.GetString("DesignerBottomQuietZoneDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1.
        /// </summary>
        internal static string DesignerCaption {
            get {
                return ResourceManager.GetString("DesignerCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The evaluation banner visibility cannot be changed for this product..
        /// </summary>
        internal static string DesignerEvalBannerText {
            get {
                return ResourceManager.GetString("DesignerEvalBannerText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets the barcode&apos;s height.
        /// </summary>
        internal static string DesignerHeightDesc {
            get {
                return ResourceManager.GetString("DesignerHeightDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Components must have a name to be added to a designer. Set a name before adding the component..
        /// </summary>
        internal static string DesignerHost_CheckName_Components_must_have_a_name {
            get {
                return ResourceManager.GetString("DesignerHost_CheckName_Components_must_have_a_name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We already have a component named .
        /// </summary>
        internal static string DesignerHost_CheckName_We_already_have_a_component_named {
            get {
                return ResourceManager.GetString("DesignerHost_CheckName_We_already_have_a_component_named", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is the size of the black-colored left area around the barcode. This setting can be used to prepare the printed barcode for barcode scanner. It can also cause problem with printing, hence the default option is zero..
        /// </summary>
        internal static string DesignerLeftQuietZoneDesc {
            get {
                return ResourceManager.GetString("DesignerLeftQuietZoneDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is the size of the black-colored right area around the barcode. This setting can be used to prepare the printed barcode for barcode scanner. It can also cause problem with printing, hence the default option is zero..
        /// </summary>
        internal static string DesignerRightQuietZoneDesc {
            get {
                return ResourceManager.GetString("DesignerRightQuietZoneDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Design.
        /// </summary>
        internal static string DesignerTabPage {
            get {
                return ResourceManager.GetString("DesignerTabPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is the size of the black-colored top area around the barcode. This setting can be used to prepare the printed barcode for barcode scanner. It can also cause problem with printing, hence the default option is zero..
        /// </summary>
        internal static string DesignerTopQuietZoneDesc {
            get {
                return ResourceManager.GetString("DesignerTopQuietZoneDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets the barcode&apos;s width.
        /// </summary>
        internal static string DesignerWidthDesc {
            get {
                return ResourceManager.GetString("DesignerWidthDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets the barcode&apos;s X&apos; coordinate.
        /// </summary>
        internal static string DesignerXDesc {
            get {
                return ResourceManager.GetString("DesignerXDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets the barcode&apos;s Y&apos; coordinate.
        /// </summary>
        internal static string DesignerYDesc {
            get {
                return ResourceManager.GetString("DesignerYDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom value should be between 0.2 and 5, inclusive..
        /// </summary>
        internal static string DesignerZoomValueException {
            get {
                return ResourceManager.GetString("DesignerZoomValueException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (none).
        /// </summary>
        internal static string DESIGNNONE {
            get {
                return ResourceManager.GetString("DESIGNNONE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position of detail section with configured &apos;New page&apos; value for the RepeatToFill property cannot be lower than position of group section with configured GroupReportSection.RepeatToFillNewPage property..
        /// </summary>
        internal static string Detail_RepeatToFill_NewPage_Exception {
            get {
                return ResourceManager.GetString("Detail_RepeatToFill_NewPage_Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position of detail section with configured &apos;Page break&apos; value for the RepeatToFill property cannot be lower than position of group section with configured GroupReportSection.RepeatToFillPageBreaks property..
        /// </summary>
        internal static string Detail_RepeatToFill_PageBreak_Exception {
            get {
                return ResourceManager.GetString("Detail_RepeatToFill_PageBreak_Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DimensionLines {
            get {
                object obj = ResourceManager.GetObject("DimensionLines", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DocumentEditIcon {
            get {
                object obj = ResourceManager.GetObject("DocumentEditIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DocumentNewIcon {
            get {
                object obj = ResourceManager.GetObject("DocumentNewIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document.
        /// </summary>
        internal static string DocumentViewText {
            get {
                return ResourceManager.GetString("DocumentViewText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default action.
        /// </summary>
        internal static string DoDefaultActionTransAction {
            get {
                return ResourceManager.GetString("DoDefaultActionTransAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dot Plot.
        /// </summary>
        internal static string DotPlot {
            get {
                return ResourceManager.GetString("DotPlot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DotPlotChartSelector {
            get {
                object obj = ResourceManager.GetObject("DotPlotChartSelector", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Doughnut.
        /// </summary>
        internal static string Doughnut {
            get {
                return ResourceManager.GetString("Doughnut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] DragDropCopy {
            get {
                object obj = ResourceManager.GetObject("DragDropCopy", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] DragEffectCopy {
            get {
                object obj = ResourceManager.GetObject("DragEffectCopy", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] DragEffectMove {
            get {
                object obj = ResourceManager.GetObject("DragEffectMove", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Two or more data fields have conflicting names..
        /// </summary>
        internal static string DuplicatedFieldsError {
            get {
                return ResourceManager.GetString("DuplicatedFieldsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartArea {
            get {
                object obj = ResourceManager.GetObject("DvChartArea", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartAreaPercentStacked {
            get {
                object obj = ResourceManager.GetObject("DvChartAreaPercentStacked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartAreaStacked {
            get {
                object obj = ResourceManager.GetObject("DvChartAreaStacked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Axis.
        /// </summary>
        internal static string DvChartAxis {
            get {
                return ResourceManager.GetString("DvChartAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DVChartAxisIcon {
            get {
                object obj = ResourceManager.GetObject("DVChartAxisIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartBar {
            get {
                object obj = ResourceManager.GetObject("DvChartBar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartBarPercentStacked {
            get {
                object obj = ResourceManager.GetObject("DvChartBarPercentStacked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartBarStacked {
            get {
                object obj = ResourceManager.GetObject("DvChartBarStacked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartBubble {
            get {
                object obj = ResourceManager.GetObject("DvChartBubble", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartCandlestick {
            get {
                object obj = ResourceManager.GetObject("DvChartCandlestick", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartCategory {
            get {
                object obj = ResourceManager.GetObject("DvChartCategory", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartColumn {
            get {
                object obj = ResourceManager.GetObject("DvChartColumn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartColumnPercentStacked {
            get {
                object obj = ResourceManager.GetObject("DvChartColumnPercentStacked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartColumnStacked {
            get {
                object obj = ResourceManager.GetObject("DvChartColumnStacked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartDoughnut {
            get {
                object obj = ResourceManager.GetObject("DvChartDoughnut", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartEncodings {
            get {
                object obj = ResourceManager.GetObject("DvChartEncodings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Footer.
        /// </summary>
        internal static string DvChartFooter {
            get {
                return ResourceManager.GetString("DvChartFooter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DVChartFooterIcon {
            get {
                object obj = ResourceManager.GetObject("DVChartFooterIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartFunnel {
            get {
                object obj = ResourceManager.GetObject("DvChartFunnel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartGantt {
            get {
                object obj = ResourceManager.GetObject("DvChartGantt", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartGauge {
            get {
                object obj = ResourceManager.GetObject("DvChartGauge", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Global legend.
        /// </summary>
        internal static string DvChartGlobalLegend {
            get {
                return ResourceManager.GetString("DvChartGlobalLegend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Header.
        /// </summary>
        internal static string DvChartHeader {
            get {
                return ResourceManager.GetString("DvChartHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DVChartHeaderIcon {
            get {
                object obj = ResourceManager.GetObject("DVChartHeaderIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartHighLowClose {
            get {
                object obj = ResourceManager.GetObject("DvChartHighLowClose", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartHighLowOpenClose {
            get {
                object obj = ResourceManager.GetObject("DvChartHighLowOpenClose", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Legend.
        /// </summary>
        internal static string DvChartLegend {
            get {
                return ResourceManager.GetString("DvChartLegend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DVChartLegendIcon {
            get {
                object obj = ResourceManager.GetObject("DVChartLegendIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartLine {
            get {
                object obj = ResourceManager.GetObject("DvChartLine", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartLineSmooth {
            get {
                object obj = ResourceManager.GetObject("DvChartLineSmooth", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartPie {
            get {
                object obj = ResourceManager.GetObject("DvChartPie", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plot.
        /// </summary>
        internal static string DvChartPlot {
            get {
                return ResourceManager.GetString("DvChartPlot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plot area.
        /// </summary>
        internal static string DvChartPlotArea {
            get {
                return ResourceManager.GetString("DvChartPlotArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DVChartPlotAreaIcon {
            get {
                object obj = ResourceManager.GetObject("DVChartPlotAreaIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DVChartPlotIcon {
            get {
                object obj = ResourceManager.GetObject("DVChartPlotIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartPolar {
            get {
                object obj = ResourceManager.GetObject("DvChartPolar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartPolarPercentStacked {
            get {
                object obj = ResourceManager.GetObject("DvChartPolarPercentStacked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartPolarStacked {
            get {
                object obj = ResourceManager.GetObject("DvChartPolarStacked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartPyramid {
            get {
                object obj = ResourceManager.GetObject("DvChartPyramid", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartRadarArea {
            get {
                object obj = ResourceManager.GetObject("DvChartRadarArea", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartRadarBubble {
            get {
                object obj = ResourceManager.GetObject("DvChartRadarBubble", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartRadarLine {
            get {
                object obj = ResourceManager.GetObject("DvChartRadarLine", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartRadarScatter {
            get {
                object obj = ResourceManager.GetObject("DvChartRadarScatter", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartRangeArea {
            get {
                object obj = ResourceManager.GetObject("DvChartRangeArea", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartRangeBar {
            get {
                object obj = ResourceManager.GetObject("DvChartRangeBar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartRangeColumn {
            get {
                object obj = ResourceManager.GetObject("DvChartRangeColumn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartScatter {
            get {
                object obj = ResourceManager.GetObject("DvChartScatter", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartSpiral {
            get {
                object obj = ResourceManager.GetObject("DvChartSpiral", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartSpiralPercentStacked {
            get {
                object obj = ResourceManager.GetObject("DvChartSpiralPercentStacked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartSpiralStacked {
            get {
                object obj = ResourceManager.GetObject("DvChartSpiralStacked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DVChartToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("DVChartToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DvChartValues {
            get {
                object obj = ResourceManager.GetObject("DvChartValues", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit.
        /// </summary>
        internal static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap EditDataElement {
            get {
                object obj = ResourceManager.GetObject("EditDataElement", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit DataSource....
        /// </summary>
        internal static string editDataSource {
            get {
                return ResourceManager.GetString("editDataSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Paste.
        /// </summary>
        internal static string EditPaste {
            get {
                return ResourceManager.GetString("EditPaste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap EditSharedDataSource {
            get {
                object obj = ResourceManager.GetObject("EditSharedDataSource", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Shared Data Source.
        /// </summary>
        internal static string EditSharedDataSourceTitle {
            get {
                return ResourceManager.GetString("EditSharedDataSourceTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        internal static System.Drawing.Icon EmbeddedImage {
            get {
                object obj = ResourceManager.GetObject("EmbeddedImage", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap EmbeddedStyleSheet {
            get {
                object obj = ResourceManager.GetObject("EmbeddedStyleSheet", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap EmbeddedStyleSheets {
            get {
                object obj = ResourceManager.GetObject("EmbeddedStyleSheets", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Changing the mode of the report will enable working with any number of fields from one query. Are you sure you want to change report mode?.
        /// </summary>
        internal static string EnableMultiDatasetsMode {
            get {
                return ResourceManager.GetString("EnableMultiDatasetsMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Argument for EncodingTypeConverter should implement IExtendedEncoding..
        /// </summary>
        internal static string EncodingTypeConverterArgumentError {
            get {
                return ResourceManager.GetString("EncodingTypeConverterArgumentError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provided value is not valid value for enum {0}..
        /// </summary>
        internal static string EnumConverterException {
            get {
                return ResourceManager.GetString("EnumConverterException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to fit present data. Try changing values of barcode properties..
        /// </summary>
        internal static string ErrBarcodeFit {
            get {
                return ResourceManager.GetString("ErrBarcodeFit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap error {
            get {
                object obj = ResourceManager.GetObject("error", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current Thread CurrentCulture should not be null or InvariantCulture..
        /// </summary>
        internal static string ERROR_INVALID_CULTURE {
            get {
                return ResourceManager.GetString("ERROR_INVALID_CULTURE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value for key {0} is not a valid C# or Basic identifier. The valid characters are alphabets or underscore for the first character and alphabets, numbers or underscore for the subsequent characters..
        /// </summary>
        internal static string Error_InvalidIdentifier {
            get {
                return ResourceManager.GetString("Error_InvalidIdentifier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value for key {0} is not a positive integer..
        /// </summary>
        internal static string Error_MustBePositiveInteger {
            get {
                return ResourceManager.GetString("Error_MustBePositiveInteger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value for key {0} is null or empty. A valid value should be a non-blank value. The valid characters are alphabets or underscore for the first character and alphabets, numbers or underscore for the subsequent characters..
        /// </summary>
        internal static string Error_NullOrEmptyIdentifier {
            get {
                return ResourceManager.GetString("Error_NullOrEmptyIdentifier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occured while adding a report..
        /// </summary>
        internal static string ErrorAddNewReport {
            get {
                return ResourceManager.GetString("ErrorAddNewReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string ErrorCaption {
            get {
                return ResourceManager.GetString("ErrorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duplicated image name..
        /// </summary>
        internal static string ErrorDublicateImageName {
            get {
                return ResourceManager.GetString("ErrorDublicateImageName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duplicate dataset name found..
        /// </summary>
        internal static string ErrorDuplicateDataSetName {
            get {
                return ResourceManager.GetString("ErrorDuplicateDataSetName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duplicate DataSource name found..
        /// </summary>
        internal static string ErrorDuplicateDataSourceName {
            get {
                return ResourceManager.GetString("ErrorDuplicateDataSourceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duplicate field name found..
        /// </summary>
        internal static string ErrorDuplicateFieldName {
            get {
                return ResourceManager.GetString("ErrorDuplicateFieldName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duplicated mailmerge field name..
        /// </summary>
        internal static string ErrorDuplicateMailMergeName {
            get {
                return ResourceManager.GetString("ErrorDuplicateMailMergeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duplicate name found. Please note that the grouping and section name cannot be same..
        /// </summary>
        internal static string ErrorDuplicateName {
            get {
                return ResourceManager.GetString("ErrorDuplicateName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred when executing the query..
        /// </summary>
        internal static string ErrorExecutingQueryMessage {
            get {
                return ResourceManager.GetString("ErrorExecutingQueryMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter the whole file path..
        /// </summary>
        internal static string ErrorFileNotFound {
            get {
                return ResourceManager.GetString("ErrorFileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to please enter a valid BooleanExpression..
        /// </summary>
        internal static string ErrorInvalidBooleanExpressionValue {
            get {
                return ResourceManager.GetString("ErrorInvalidBooleanExpressionValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Component item name!.
        /// </summary>
        internal static string ErrorInvalidComponentItemName {
            get {
                return ResourceManager.GetString("ErrorInvalidComponentItemName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid dataset name..
        /// </summary>
        internal static string ErrorInvalidDataSetName {
            get {
                return ResourceManager.GetString("ErrorInvalidDataSetName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid data source name..
        /// </summary>
        internal static string ErrorInvalidDataSourceName {
            get {
                return ResourceManager.GetString("ErrorInvalidDataSourceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter a valid grid spacing value. Example: 0.1 cm or 1in or 12pt or 1mm.
        /// </summary>
        internal static string ErrorInvalidGridSpacingFormat {
            get {
                return ResourceManager.GetString("ErrorInvalidGridSpacingFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid identifier {0}.
        /// </summary>
        internal static string ErrorInvalidIdentifier {
            get {
                return ResourceManager.GetString("ErrorInvalidIdentifier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Properties cannot be changed for this style..
        /// </summary>
        internal static string ErrorInvalidName {
            get {
                return ResourceManager.GetString("ErrorInvalidName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter a positive integer..
        /// </summary>
        internal static string ErrorInvalidPreviewPagesValue {
            get {
                return ResourceManager.GetString("ErrorInvalidPreviewPagesValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid ReportItem name!.
        /// </summary>
        internal static string ErrorInvalidReportItemName {
            get {
                return ResourceManager.GetString("ErrorInvalidReportItemName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This version of the report does not support shared data source..
        /// </summary>
        internal static string ErrorInvalidSharedDataSource {
            get {
                return ResourceManager.GetString("ErrorInvalidSharedDataSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter positive integer value ..
        /// </summary>
        internal static string ErrorInvalidTransparency {
            get {
                return ResourceManager.GetString("ErrorInvalidTransparency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error loading report.
        /// </summary>
        internal static string ErrorLoadReport {
            get {
                return ResourceManager.GetString("ErrorLoadReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred when opening the data connection..
        /// </summary>
        internal static string ErrorOpeningConnectionMessage {
            get {
                return ResourceManager.GetString("ErrorOpeningConnectionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error parsing connection string.
        /// </summary>
        internal static string ErrorParsingConnectionMessage {
            get {
                return ResourceManager.GetString("ErrorParsingConnectionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field name Resource is a reserved mailmerge field name..
        /// </summary>
        internal static string ErrorReservedMailMergeFieldName {
            get {
                return ResourceManager.GetString("ErrorReservedMailMergeFieldName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred when getting query information..
        /// </summary>
        internal static string ErrorRetrievingSchemaMessage {
            get {
                return ResourceManager.GetString("ErrorRetrievingSchemaMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XML for shared DataSource is not valid. XPath {0} {1}.
        /// </summary>
        internal static string ErrorSharedDataSourceInvalidXml {
            get {
                return ResourceManager.GetString("ErrorSharedDataSourceInvalidXml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Missing shared DataSource element; XPath {0} {1}.
        /// </summary>
        internal static string ErrorSharedDataSourceMissingElement {
            get {
                return ResourceManager.GetString("ErrorSharedDataSourceMissingElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot find shared DataSource; XPath {0} {1}.
        /// </summary>
        internal static string ErrorSharedDataSourceNotFound {
            get {
                return ResourceManager.GetString("ErrorSharedDataSourceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to shared DataSourceReference is null or empty; XPath {0} {1}.
        /// </summary>
        internal static string ErrorSharedDataSourceReferenceEmpty {
            get {
                return ResourceManager.GetString("ErrorSharedDataSourceReferenceEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string ErrorString {
            get {
                return ResourceManager.GetString("ErrorString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        internal static string ErrorTooltipForm_CloseButtonText {
            get {
                return ResourceManager.GetString("ErrorTooltipForm_CloseButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error occurred!.
        /// </summary>
        internal static string ErrorTooltipForm_InitializeComponent_TooltipWindow {
            get {
                return ResourceManager.GetString("ErrorTooltipForm_InitializeComponent_TooltipWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while modifying the DataSet. See aditional information in the browser dialog..
        /// </summary>
        internal static string ErrorUpdateDataSet {
            get {
                return ResourceManager.GetString("ErrorUpdateDataSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error updating report.
        /// </summary>
        internal static string ErrorUpdateReport {
            get {
                return ResourceManager.GetString("ErrorUpdateReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred when validating the query..
        /// </summary>
        internal static string ErrorValidateQuery {
            get {
                return ResourceManager.GetString("ErrorValidateQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show or hide the end-user report designer Data dataExplorer.
        /// </summary>
        internal static string EudDataExplorerTabTooltip {
            get {
                return ResourceManager.GetString("EudDataExplorerTabTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data.
        /// </summary>
        internal static string EudDataTab {
            get {
                return ResourceManager.GetString("EudDataTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The report contains list controls, charts, or text boxes. You can drag the fields below to these data-bound items..
        /// </summary>
        internal static string EudHasDataSourcesInfo {
            get {
                return ResourceManager.GetString("EudHasDataSourcesInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Data....
        /// </summary>
        internal static string EudHasDataSourcesLink {
            get {
                return ResourceManager.GetString("EudHasDataSourcesLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To use data in the report, add a list control, such as a table or matrix to the report, set its DataSet property to the data sources below..
        /// </summary>
        internal static string EudNoDataSourcesInfo {
            get {
                return ResourceManager.GetString("EudNoDataSourcesInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Data....
        /// </summary>
        internal static string EudNoDataSourcesLink {
            get {
                return ResourceManager.GetString("EudNoDataSourcesLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show or hide the end-user report designer Toolbox.
        /// </summary>
        internal static string EudToolboxTabTooltip {
            get {
                return ResourceManager.GetString("EudToolboxTabTooltip", resourceCulture);
            }
        }
    }
}
