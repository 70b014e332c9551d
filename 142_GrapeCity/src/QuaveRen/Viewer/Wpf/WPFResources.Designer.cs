namespace GrapeCity.QuaveRen.Viewer.Wpf {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class WpfResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal WpfResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Viewer.Wpf.WpfResources", typeof(WpfResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AllImageFilesFilter {
            get {
                return ResourceManager.GetString("AllImageFilesFilter", resourceCulture);
            }
        }
        
        public static string AnnotationsWindow_Title {
            get {
                return ResourceManager.GetString("AnnotationsWindow_Title", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream Attention {
            get {
                return ResourceManager.GetStream("Attention", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream Bookmarpanel {
            get {
                return ResourceManager.GetStream("Bookmarpanel", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream Close {
            get {
                return ResourceManager.GetStream("Close", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream closeerror {
            get {
                return ResourceManager.GetStream("closeerror", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_Annotation {
            get {
                return ResourceManager.GetStream("CmdIcon_Annotation", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_Annotation_Arrow {
            get {
                return ResourceManager.GetStream("CmdIcon_Annotation_Arrow", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_Annotation_Balloon {
            get {
                return ResourceManager.GetStream("CmdIcon_Annotation_Balloon", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_Annotation_Circle {
            get {
                return ResourceManager.GetStream("CmdIcon_Annotation_Circle", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_Annotation_Image {
            get {
                return ResourceManager.GetStream("CmdIcon_Annotation_Image", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_Annotation_Line {
            get {
                return ResourceManager.GetStream("CmdIcon_Annotation_Line", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_Annotation_Square {
            get {
                return ResourceManager.GetStream("CmdIcon_Annotation_Square", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_Annotation_Text {
            get {
                return ResourceManager.GetStream("CmdIcon_Annotation_Text", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_BackToParent {
            get {
                return ResourceManager.GetStream("CmdIcon_BackToParent", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_Backward {
            get {
                return ResourceManager.GetStream("CmdIcon_Backward", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_Continuous {
            get {
                return ResourceManager.GetStream("CmdIcon_Continuous", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_Copy {
            get {
                return ResourceManager.GetStream("CmdIcon_Copy", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_firstpage {
            get {
                return ResourceManager.GetStream("CmdIcon_firstpage", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_fitPage {
            get {
                return ResourceManager.GetStream("CmdIcon_fitPage", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_fitWidth {
            get {
                return ResourceManager.GetStream("CmdIcon_fitWidth", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_forward {
            get {
                return ResourceManager.GetStream("CmdIcon_forward", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_GalleyMode {
            get {
                return ResourceManager.GetStream("CmdIcon_GalleyMode", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_lastpage {
            get {
                return ResourceManager.GetStream("CmdIcon_lastpage", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_MouseModeCopySelect {
            get {
                return ResourceManager.GetStream("CmdIcon_MouseModeCopySelect", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_MouseModeDefault {
            get {
                return ResourceManager.GetStream("CmdIcon_MouseModeDefault", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_MouseModePan {
            get {
                return ResourceManager.GetStream("CmdIcon_MouseModePan", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_MouseModeSnapshot {
            get {
                return ResourceManager.GetStream("CmdIcon_MouseModeSnapshot", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_multipage {
            get {
                return ResourceManager.GetStream("CmdIcon_multipage", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_nextpage {
            get {
                return ResourceManager.GetStream("CmdIcon_nextpage", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_pageSetup {
            get {
                return ResourceManager.GetStream("CmdIcon_pageSetup", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_previouspage {
            get {
                return ResourceManager.GetStream("CmdIcon_previouspage", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_print {
            get {
                return ResourceManager.GetStream("CmdIcon_print", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_Refresh {
            get {
                return ResourceManager.GetStream("CmdIcon_Refresh", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_search {
            get {
                return ResourceManager.GetStream("CmdIcon_search", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_singlepage {
            get {
                return ResourceManager.GetStream("CmdIcon_singlepage", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_toc {
            get {
                return ResourceManager.GetStream("CmdIcon_toc", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_zoomin {
            get {
                return ResourceManager.GetStream("CmdIcon_zoomin", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream CmdIcon_zoomout {
            get {
                return ResourceManager.GetStream("CmdIcon_zoomout", resourceCulture);
            }
        }
        
        public static string CustomPrintDialog_AdvancedButtonText {
            get {
                return ResourceManager.GetString("CustomPrintDialog_AdvancedButtonText", resourceCulture);
            }
        }
        
        public static string Desc_Annotation_Alpha {
            get {
                return ResourceManager.GetString("Desc_Annotation_Alpha", resourceCulture);
            }
        }
        
        public static string Desc_PrintingSettings_None {
            get {
                return ResourceManager.GetString("Desc_PrintingSettings_None", resourceCulture);
            }
        }
        
        public static string Desc_PrintingSettings_ShowPrintDialog {
            get {
                return ResourceManager.GetString("Desc_PrintingSettings_ShowPrintDialog", resourceCulture);
            }
        }
        
        public static string Desc_PrintingSettings_ShowPrintProgressDialog {
            get {
                return ResourceManager.GetString("Desc_PrintingSettings_ShowPrintProgressDialog", resourceCulture);
            }
        }
        
        public static string Desc_PrintingSettings_UsePrintingThread {
            get {
                return ResourceManager.GetString("Desc_PrintingSettings_UsePrintingThread", resourceCulture);
            }
        }
        
        public static string Desc_PrintingSettings_UseStandardDialog {
            get {
                return ResourceManager.GetString("Desc_PrintingSettings_UseStandardDialog", resourceCulture);
            }
        }
        
        public static string Desc_Viewer {
            get {
                return ResourceManager.GetString("Desc_Viewer", resourceCulture);
            }
        }
        
        public static string DocumentMapPanel_Title {
            get {
                return ResourceManager.GetString("DocumentMapPanel_Title", resourceCulture);
            }
        }
        
        public static string DocumentMapPanel_ToolTip {
            get {
                return ResourceManager.GetString("DocumentMapPanel_ToolTip", resourceCulture);
            }
        }
        
        public static string DrillThroughAction_Information {
            get {
                return ResourceManager.GetString("DrillThroughAction_Information", resourceCulture);
            }
        }
        
        public static string DrillThroughAction_MessageHeader {
            get {
                return ResourceManager.GetString("DrillThroughAction_MessageHeader", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream Error {
            get {
                return ResourceManager.GetStream("Error", resourceCulture);
            }
        }
        
        public static string Error_AnnotationBounds {
            get {
                return ResourceManager.GetString("Error_AnnotationBounds", resourceCulture);
            }
        }
        
        public static string Error_AnnotationHeight {
            get {
                return ResourceManager.GetString("Error_AnnotationHeight", resourceCulture);
            }
        }
        
        public static string Error_AnnotationWidth {
            get {
                return ResourceManager.GetString("Error_AnnotationWidth", resourceCulture);
            }
        }
        
        public static string Error_AnnotationX {
            get {
                return ResourceManager.GetString("Error_AnnotationX", resourceCulture);
            }
        }
        
        public static string Error_AnnotationY {
            get {
                return ResourceManager.GetString("Error_AnnotationY", resourceCulture);
            }
        }
        
        public static string Error_FailedToProcessAction {
            get {
                return ResourceManager.GetString("Error_FailedToProcessAction", resourceCulture);
            }
        }
        
        public static string ErrorPanel_ClearAllButton {
            get {
                return ResourceManager.GetString("ErrorPanel_ClearAllButton", resourceCulture);
            }
        }
        
        public static string ErrorPanel_CopyButton {
            get {
                return ResourceManager.GetString("ErrorPanel_CopyButton", resourceCulture);
            }
        }
        
        public static string ErrorPanel_HideDetailsButton {
            get {
                return ResourceManager.GetString("ErrorPanel_HideDetailsButton", resourceCulture);
            }
        }
        
        public static string ErrorPanel_ShowDetailsButton {
            get {
                return ResourceManager.GetString("ErrorPanel_ShowDetailsButton", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream FindResultsPanel {
            get {
                return ResourceManager.GetStream("FindResultsPanel", resourceCulture);
            }
        }
        
        public static string FullPage {
            get {
                return ResourceManager.GetString("FullPage", resourceCulture);
            }
        }
        
        public static byte[] Hand1 {
            get {
                object obj = ResourceManager.GetObject("Hand1", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] Hand2 {
            get {
                object obj = ResourceManager.GetObject("Hand2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream Info {
            get {
                return ResourceManager.GetStream("Info", resourceCulture);
            }
        }
        
        public static string Menu_PanMode {
            get {
                return ResourceManager.GetString("Menu_PanMode", resourceCulture);
            }
        }
        
        public static string Menu_SelectionMode {
            get {
                return ResourceManager.GetString("Menu_SelectionMode", resourceCulture);
            }
        }
        
        public static string Menu_SnapshotMode {
            get {
                return ResourceManager.GetString("Menu_SnapshotMode", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream Options {
            get {
                return ResourceManager.GetStream("Options", resourceCulture);
            }
        }
        
        public static string PageWidth {
            get {
                return ResourceManager.GetString("PageWidth", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream ParameterPanel {
            get {
                return ResourceManager.GetStream("ParameterPanel", resourceCulture);
            }
        }
        
        public static string ParametersPanel_False {
            get {
                return ResourceManager.GetString("ParametersPanel_False", resourceCulture);
            }
        }
        
        public static string ParametersPanel_Null {
            get {
                return ResourceManager.GetString("ParametersPanel_Null", resourceCulture);
            }
        }
        
        public static string ParametersPanel_Title {
            get {
                return ResourceManager.GetString("ParametersPanel_Title", resourceCulture);
            }
        }
        
        public static string ParametersPanel_ToolTip {
            get {
                return ResourceManager.GetString("ParametersPanel_ToolTip", resourceCulture);
            }
        }
        
        public static string ParametersPanel_True {
            get {
                return ResourceManager.GetString("ParametersPanel_True", resourceCulture);
            }
        }
        
        public static string ParametersPanel_ViewReport {
            get {
                return ResourceManager.GetString("ParametersPanel_ViewReport", resourceCulture);
            }
        }
        
        public static string PrintInvalidOperation {
            get {
                return ResourceManager.GetString("PrintInvalidOperation", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream Remove {
            get {
                return ResourceManager.GetStream("Remove", resourceCulture);
            }
        }
        
        public static string SearchPane_NothingFound {
            get {
                return ResourceManager.GetString("SearchPane_NothingFound", resourceCulture);
            }
        }
        
        public static string SearchPanel_AdditionalCriteria {
            get {
                return ResourceManager.GetString("SearchPanel_AdditionalCriteria", resourceCulture);
            }
        }
        
        public static string SearchPanel_ClearButton {
            get {
                return ResourceManager.GetString("SearchPanel_ClearButton", resourceCulture);
            }
        }
        
        public static string SearchPanel_FindResults {
            get {
                return ResourceManager.GetString("SearchPanel_FindResults", resourceCulture);
            }
        }
        
        public static string SearchPanel_MatchCase {
            get {
                return ResourceManager.GetString("SearchPanel_MatchCase", resourceCulture);
            }
        }
        
        public static string SearchPanel_SearchButton {
            get {
                return ResourceManager.GetString("SearchPanel_SearchButton", resourceCulture);
            }
        }
        
        public static string SearchPanel_SearchQuestion {
            get {
                return ResourceManager.GetString("SearchPanel_SearchQuestion", resourceCulture);
            }
        }
        
        public static string SearchPanel_Title {
            get {
                return ResourceManager.GetString("SearchPanel_Title", resourceCulture);
            }
        }
        
        public static string SearchPanel_ToolTip {
            get {
                return ResourceManager.GetString("SearchPanel_ToolTip", resourceCulture);
            }
        }
        
        public static string SearchPanel_WhileWord {
            get {
                return ResourceManager.GetString("SearchPanel_WhileWord", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream ThumbnailsPanel {
            get {
                return ResourceManager.GetStream("ThumbnailsPanel", resourceCulture);
            }
        }
        
        public static string ThumbnailsPanel_Title {
            get {
                return ResourceManager.GetString("ThumbnailsPanel_Title", resourceCulture);
            }
        }
        
        public static string ThumbnailsPanel_ToolTip {
            get {
                return ResourceManager.GetString("ThumbnailsPanel_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_Annotation_Arrow {
            get {
                return ResourceManager.GetString("ToolbarTooltip_Annotation_Arrow", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_Annotation_Balloon {
            get {
                return ResourceManager.GetString("ToolbarTooltip_Annotation_Balloon", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_Annotation_Circle {
            get {
                return ResourceManager.GetString("ToolbarTooltip_Annotation_Circle", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_Annotation_Image {
            get {
                return ResourceManager.GetString("ToolbarTooltip_Annotation_Image", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_Annotation_Line {
            get {
                return ResourceManager.GetString("ToolbarTooltip_Annotation_Line", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_Annotation_Square {
            get {
                return ResourceManager.GetString("ToolbarTooltip_Annotation_Square", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_Annotation_Text {
            get {
                return ResourceManager.GetString("ToolbarTooltip_Annotation_Text", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_Annotations {
            get {
                return ResourceManager.GetString("ToolbarTooltip_Annotations", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_BackToParentReport {
            get {
                return ResourceManager.GetString("ToolbarTooltip_BackToParentReport", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_Backward {
            get {
                return ResourceManager.GetString("ToolbarTooltip_Backward", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_Cancel {
            get {
                return ResourceManager.GetString("ToolbarTooltip_Cancel", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_ContinuousView {
            get {
                return ResourceManager.GetString("ToolbarTooltip_ContinuousView", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_Copy {
            get {
                return ResourceManager.GetString("ToolbarTooltip_Copy", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_CurrentPageNumber {
            get {
                return ResourceManager.GetString("ToolbarTooltip_CurrentPageNumber", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_ExportFormat {
            get {
                return ResourceManager.GetString("ToolbarTooltip_ExportFormat", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_ExportReport {
            get {
                return ResourceManager.GetString("ToolbarTooltip_ExportReport", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_Find {
            get {
                return ResourceManager.GetString("ToolbarTooltip_Find", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_FirstPage {
            get {
                return ResourceManager.GetString("ToolbarTooltip_FirstPage", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_FitPageWidth {
            get {
                return ResourceManager.GetString("ToolbarTooltip_FitPageWidth", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_FitWholePage {
            get {
                return ResourceManager.GetString("ToolbarTooltip_FitWholePage", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_Forward {
            get {
                return ResourceManager.GetString("ToolbarTooltip_Forward", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_GalleyMode {
            get {
                return ResourceManager.GetString("ToolbarTooltip_GalleyMode", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_LastPage {
            get {
                return ResourceManager.GetString("ToolbarTooltip_LastPage", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_MultipageView {
            get {
                return ResourceManager.GetString("ToolbarTooltip_MultipageView", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_NextPage {
            get {
                return ResourceManager.GetString("ToolbarTooltip_NextPage", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_PanMode {
            get {
                return ResourceManager.GetString("ToolbarTooltip_PanMode", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_PreviousPage {
            get {
                return ResourceManager.GetString("ToolbarTooltip_PreviousPage", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_Print {
            get {
                return ResourceManager.GetString("ToolbarTooltip_Print", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_Refresh {
            get {
                return ResourceManager.GetString("ToolbarTooltip_Refresh", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_SelectionMode {
            get {
                return ResourceManager.GetString("ToolbarTooltip_SelectionMode", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_SinglePageView {
            get {
                return ResourceManager.GetString("ToolbarTooltip_SinglePageView", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_SnapshotMode {
            get {
                return ResourceManager.GetString("ToolbarTooltip_SnapshotMode", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_ToggleSidebar {
            get {
                return ResourceManager.GetString("ToolbarTooltip_ToggleSidebar", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_ZoomIn {
            get {
                return ResourceManager.GetString("ToolbarTooltip_ZoomIn", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_ZoomOut {
            get {
                return ResourceManager.GetString("ToolbarTooltip_ZoomOut", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_ZoomReset {
            get {
                return ResourceManager.GetString("ToolbarTooltip_ZoomReset", resourceCulture);
            }
        }
        
        public static string ToolbarTooltip_ZoomValue {
            get {
                return ResourceManager.GetString("ToolbarTooltip_ZoomValue", resourceCulture);
            }
        }
        
        public static global::System.IO.UnmanagedMemoryStream WaitNotification {
            get {
                return ResourceManager.GetStream("WaitNotification", resourceCulture);
            }
        }
    }
}
