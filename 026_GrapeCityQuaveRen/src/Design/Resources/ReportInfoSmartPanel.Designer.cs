namespace GrapeCity.QuaveRen.Design.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ReportInfoSmartPanel {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ReportInfoSmartPanel() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.ReportInfoSmartPanel", typeof(ReportInfoSmartPanel).Assembly);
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

        internal static global::System.Drawing.Bitmap Alignment_16 {
            get {
                object obj = ResourceManager.GetObject("Alignment_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Alignment_32 {
            get {
                object obj = ResourceManager.GetObject("Alignment_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Appearance_16 {
            get {
                object obj = ResourceManager.GetObject("Appearance_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Appearance_32 {
            get {
                object obj = ResourceManager.GetObject("Appearance_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Font_16 {
            get {
                object obj = ResourceManager.GetObject("Font_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Font_32 {
            get {
                object obj = ResourceManager.GetObject("Font_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Format_16 {
            get {
                object obj = ResourceManager.GetObject("Format_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Format_32 {
            get {
                object obj = ResourceManager.GetObject("Format_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string FormatStringLabel {
            get {
                return ResourceManager.GetString("FormatStringLabel", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap General_16 {
            get {
                object obj = ResourceManager.GetObject("General_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap General_32 {
            get {
                object obj = ResourceManager.GetObject("General_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ReportInfoAlignmentPageTitle {
            get {
                return ResourceManager.GetString("ReportInfoAlignmentPageTitle", resourceCulture);
            }
        }
        
        internal static string ReportInfoAlignmentTitle {
            get {
                return ResourceManager.GetString("ReportInfoAlignmentTitle", resourceCulture);
            }
        }
        
        internal static string ReportInfoAppearancePageTitle {
            get {
                return ResourceManager.GetString("ReportInfoAppearancePageTitle", resourceCulture);
            }
        }
        
        internal static string ReportInfoAppearanceTitle {
            get {
                return ResourceManager.GetString("ReportInfoAppearanceTitle", resourceCulture);
            }
        }
        
        internal static string ReportInfoFontPageTitle {
            get {
                return ResourceManager.GetString("ReportInfoFontPageTitle", resourceCulture);
            }
        }
        
        internal static string ReportInfoFontTitle {
            get {
                return ResourceManager.GetString("ReportInfoFontTitle", resourceCulture);
            }
        }
        
        internal static string ReportInfoFormatPageTitle {
            get {
                return ResourceManager.GetString("ReportInfoFormatPageTitle", resourceCulture);
            }
        }
        
        internal static string ReportInfoFormatTitle {
            get {
                return ResourceManager.GetString("ReportInfoFormatTitle", resourceCulture);
            }
        }
        
        internal static string ReportInfoGeneralPageTitle {
            get {
                return ResourceManager.GetString("ReportInfoGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string ReportInfoGeneralTitle {
            get {
                return ResourceManager.GetString("ReportInfoGeneralTitle", resourceCulture);
            }
        }
        
        internal static string ReportInfoSummaryPageTitle {
            get {
                return ResourceManager.GetString("ReportInfoSummaryPageTitle", resourceCulture);
            }
        }
        
        internal static string ReportInfoSummaryTitle {
            get {
                return ResourceManager.GetString("ReportInfoSummaryTitle", resourceCulture);
            }
        }
        
        internal static string ReportInfoTextHeightGroupHeading {
            get {
                return ResourceManager.GetString("ReportInfoTextHeightGroupHeading", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap Summary_16 {
            get {
                object obj = ResourceManager.GetObject("Summary_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Summary_32 {
            get {
                object obj = ResourceManager.GetObject("Summary_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
