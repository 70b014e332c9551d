namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class PageSetupResources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PageSetupResources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews.PageSetupResources", typeof(PageSetupResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string CustomPrintDialog_AdvancedButtonText {
            get {
                return ResourceManager.GetString("CustomPrintDialog_AdvancedButtonText", resourceCulture);
            }
        }
        internal static string MarginsControl_MarginsControl_Bottom {
            get {
                return ResourceManager.GetString("MarginsControl_MarginsControl_Bottom", resourceCulture);
            }
        }
        internal static string MarginsControl_MarginsControl_Left {
            get {
                return ResourceManager.GetString("MarginsControl_MarginsControl_Left", resourceCulture);
            }
        }
        internal static string MarginsControl_MarginsControl_Right {
            get {
                return ResourceManager.GetString("MarginsControl_MarginsControl_Right", resourceCulture);
            }
        }
        internal static string MarginsControl_MarginsControl_Title {
            get {
                return ResourceManager.GetString("MarginsControl_MarginsControl_Title", resourceCulture);
            }
        }
        internal static string MarginsControl_MarginsControl_Top {
            get {
                return ResourceManager.GetString("MarginsControl_MarginsControl_Top", resourceCulture);
            }
        }
        internal static string PageHandlingControl_PageHandlingControl_AutoRotatePages {
            get {
                return ResourceManager.GetString("PageHandlingControl_PageHandlingControl_AutoRotatePages", resourceCulture);
            }
        }
        internal static string PageHandlingControl_PageHandlingControl_Page_Order {
            get {
                return ResourceManager.GetString("PageHandlingControl_PageHandlingControl_Page_Order", resourceCulture);
            }
        }
        internal static string PageHandlingControl_PageHandlingControl_PageScaling {
            get {
                return ResourceManager.GetString("PageHandlingControl_PageHandlingControl_PageScaling", resourceCulture);
            }
        }
        internal static string PageHandlingControl_PageHandlingControl_PagesPerSheet {
            get {
                return ResourceManager.GetString("PageHandlingControl_PageHandlingControl_PagesPerSheet", resourceCulture);
            }
        }
        internal static string PageHandlingControl_PageHandlingControl_PrintPageBorder {
            get {
                return ResourceManager.GetString("PageHandlingControl_PageHandlingControl_PrintPageBorder", resourceCulture);
            }
        }
        internal static string PageHandlingControl_PageHandlingControl_Title {
            get {
                return ResourceManager.GetString("PageHandlingControl_PageHandlingControl_Title", resourceCulture);
            }
        }
        internal static string PageHandlingControl_PageOrders_Horizontal {
            get {
                return ResourceManager.GetString("PageHandlingControl_PageOrders_Horizontal", resourceCulture);
            }
        }
        internal static string PageHandlingControl_PageOrders_ReversedHorizontal {
            get {
                return ResourceManager.GetString("PageHandlingControl_PageOrders_ReversedHorizontal", resourceCulture);
            }
        }
        internal static string PageHandlingControl_PageOrders_ReversedVertical {
            get {
                return ResourceManager.GetString("PageHandlingControl_PageOrders_ReversedVertical", resourceCulture);
            }
        }
        internal static string PageHandlingControl_PageOrders_Vertical {
            get {
                return ResourceManager.GetString("PageHandlingControl_PageOrders_Vertical", resourceCulture);
            }
        }
        internal static string PageHandlingControl_PageScalings_Booklet {
            get {
                return ResourceManager.GetString("PageHandlingControl_PageScalings_Booklet", resourceCulture);
            }
        }
        internal static string PageHandlingControl_PageScalings_FitToPrintableArea {
            get {
                return ResourceManager.GetString("PageHandlingControl_PageScalings_FitToPrintableArea", resourceCulture);
            }
        }
        internal static string PageHandlingControl_PageScalings_MultiplePages {
            get {
                return ResourceManager.GetString("PageHandlingControl_PageScalings_MultiplePages", resourceCulture);
            }
        }
        internal static string PageHandlingControl_PageScalings_None {
            get {
                return ResourceManager.GetString("PageHandlingControl_PageScalings_None", resourceCulture);
            }
        }
        internal static string PageHandlingControl_PageScalings_ShrinkToPrintableArea {
            get {
                return ResourceManager.GetString("PageHandlingControl_PageScalings_ShrinkToPrintableArea", resourceCulture);
            }
        }
        internal static string PageSetupControl_PageSetupControl_Layout {
            get {
                return ResourceManager.GetString("PageSetupControl_PageSetupControl_Layout", resourceCulture);
            }
        }
        internal static string PageSetupControl_PageSetupControl_Watermark {
            get {
                return ResourceManager.GetString("PageSetupControl_PageSetupControl_Watermark", resourceCulture);
            }
        }
        internal static string PageSetupForm_Title {
            get {
                return ResourceManager.GetString("PageSetupForm_Title", resourceCulture);
            }
        }
        internal static string PageSetupForm_btnCancel_Text {
            get {
                return ResourceManager.GetString("PageSetupForm_btnCancel_Text", resourceCulture);
            }
        }
        internal static string PageSetupForm_btnOk_Text {
            get {
                return ResourceManager.GetString("PageSetupForm_btnOk_Text", resourceCulture);
            }
        }
        internal static string PreviewControl_PreviewControl_Preview {
            get {
                return ResourceManager.GetString("PreviewControl_PreviewControl_Preview", resourceCulture);
            }
        }
        internal static string WatermarkControl_WatermarkControl_Angle {
            get {
                return ResourceManager.GetString("WatermarkControl_WatermarkControl_Angle", resourceCulture);
            }
        }
        internal static string WatermarkControl_WatermarkControl_Color {
            get {
                return ResourceManager.GetString("WatermarkControl_WatermarkControl_Color", resourceCulture);
            }
        }
        internal static string WatermarkControl_WatermarkControl_Font {
            get {
                return ResourceManager.GetString("WatermarkControl_WatermarkControl_Font", resourceCulture);
            }
        }
        internal static string WatermarkControl_WatermarkControl_Settings {
            get {
                return ResourceManager.GetString("WatermarkControl_WatermarkControl_Settings", resourceCulture);
            }
        }
        internal static string WatermarkControl_WatermarkControl_Size {
            get {
                return ResourceManager.GetString("WatermarkControl_WatermarkControl_Size", resourceCulture);
            }
        }
        internal static string WatermarkControl_WatermarkControl_Text {
            get {
                return ResourceManager.GetString("WatermarkControl_WatermarkControl_Text", resourceCulture);
            }
        }
    }
}
