namespace GrapeCity.QuaveRen.Design.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TextEditSmartPanel {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TextEditSmartPanel() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.TextEditSmartPanel", typeof(TextEditSmartPanel).Assembly);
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
        
        internal static System.Drawing.Bitmap Alignment_16 {
            get {
                object obj = ResourceManager.GetObject("Alignment_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Alignment_32 {
            get {
                object obj = ResourceManager.GetObject("Alignment_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string AngleLabel {
            get {
                return ResourceManager.GetString("AngleLabel", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Appearance_16 {
            get {
                object obj = ResourceManager.GetObject("Appearance_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Appearance_32 {
            get {
                object obj = ResourceManager.GetObject("Appearance_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string CharSpacingLabel {
            get {
                return ResourceManager.GetString("CharSpacingLabel", resourceCulture);
            }
        }
        
        internal static string CountNullValues {
            get {
                return ResourceManager.GetString("CountNullValues", resourceCulture);
            }
        }
        
        internal static string DistinctFieldLabel {
            get {
                return ResourceManager.GetString("DistinctFieldLabel", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Font_16 {
            get {
                object obj = ResourceManager.GetObject("Font_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Font_32 {
            get {
                object obj = ResourceManager.GetObject("Font_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Format_16 {
            get {
                object obj = ResourceManager.GetObject("Format_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Format_32 {
            get {
                object obj = ResourceManager.GetObject("Format_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap General_16 {
            get {
                object obj = ResourceManager.GetObject("General_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap General_32 {
            get {
                object obj = ResourceManager.GetObject("General_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string LabelSmartPanelAlignmentPageTitle {
            get {
                return ResourceManager.GetString("LabelSmartPanelAlignmentPageTitle", resourceCulture);
            }
        }
        
        internal static string LabelSmartPanelAppearancePageTitle {
            get {
                return ResourceManager.GetString("LabelSmartPanelAppearancePageTitle", resourceCulture);
            }
        }
        
        internal static string LabelSmartPanelFontPageTitle {
            get {
                return ResourceManager.GetString("LabelSmartPanelFontPageTitle", resourceCulture);
            }
        }
        
        internal static string LabelSmartPanelFormatPageTitle {
            get {
                return ResourceManager.GetString("LabelSmartPanelFormatPageTitle", resourceCulture);
            }
        }
        
        internal static string LabelSmartPanelGeneralPageTitle {
            get {
                return ResourceManager.GetString("LabelSmartPanelGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string LineSpacingLabel {
            get {
                return ResourceManager.GetString("LineSpacingLabel", resourceCulture);
            }
        }
        
        internal static string MinCondenseRateLabel {
            get {
                return ResourceManager.GetString("MinCondenseRateLabel", resourceCulture);
            }
        }
        
        internal static string OutputFormatLabel {
            get {
                return ResourceManager.GetString("OutputFormatLabel", resourceCulture);
            }
        }
        
        internal static string RightToLeftLabel {
            get {
                return ResourceManager.GetString("RightToLeftLabel", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Summary_16 {
            get {
                object obj = ResourceManager.GetObject("Summary_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Summary_32 {
            get {
                object obj = ResourceManager.GetObject("Summary_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string SummaryFuncLabel {
            get {
                return ResourceManager.GetString("SummaryFuncLabel", resourceCulture);
            }
        }
        
        internal static string SummaryGroupLabel {
            get {
                return ResourceManager.GetString("SummaryGroupLabel", resourceCulture);
            }
        }
        
        internal static string SummaryRunningLabel {
            get {
                return ResourceManager.GetString("SummaryRunningLabel", resourceCulture);
            }
        }
        
        internal static string SummaryTypeLabel {
            get {
                return ResourceManager.GetString("SummaryTypeLabel", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelAlignmentPageTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelAlignmentPageTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelAppearancePageTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelAppearancePageTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelFontPageTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelFontPageTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelFormatPageTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelFormatPageTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelGeneralPageTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelSummaryPageTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelSummaryPageTitle", resourceCulture);
            }
        }
        
        internal static string TextBoxSmartPanelSummaryTitle {
            get {
                return ResourceManager.GetString("TextBoxSmartPanelSummaryTitle", resourceCulture);
            }
        }
        
        internal static string TextEditSmartPanelAlignmentTitle {
            get {
                return ResourceManager.GetString("TextEditSmartPanelAlignmentTitle", resourceCulture);
            }
        }
        
        internal static string TextEditSmartPanelAppearanceTitle {
            get {
                return ResourceManager.GetString("TextEditSmartPanelAppearanceTitle", resourceCulture);
            }
        }
        
        internal static string TextEditSmartPanelFontTitle {
            get {
                return ResourceManager.GetString("TextEditSmartPanelFontTitle", resourceCulture);
            }
        }
        
        internal static string TextEditSmartPanelFormatTitle {
            get {
                return ResourceManager.GetString("TextEditSmartPanelFormatTitle", resourceCulture);
            }
        }
        
        internal static string TextEditSmartPanelGeneralTitle {
            get {
                return ResourceManager.GetString("TextEditSmartPanelGeneralTitle", resourceCulture);
            }
        }
        
        internal static string VerticalTextLabel {
            get {
                return ResourceManager.GetString("VerticalTextLabel", resourceCulture);
            }
        }
    }
}
