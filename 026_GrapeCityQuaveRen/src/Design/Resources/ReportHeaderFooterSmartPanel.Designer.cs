namespace GrapeCity.QuaveRen.Design.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ReportHeaderFooterSmartPanel {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ReportHeaderFooterSmartPanel() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.ReportHeaderFooterSmartPanel", typeof(ReportHeaderFooterSmartPanel).Assembly);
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
        
        internal static global::System.Drawing.Bitmap Layout_16 {
            get {
                object obj = ResourceManager.GetObject("Layout_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Layout_32 {
            get {
                object obj = ResourceManager.GetObject("Layout_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string PrintAtBottomText {
            get {
                return ResourceManager.GetString("PrintAtBottomText", resourceCulture);
            }
        }
        
        internal static string ReportFooterAppearancePageTitle {
            get {
                return ResourceManager.GetString("ReportFooterAppearancePageTitle", resourceCulture);
            }
        }
        
        internal static string ReportFooterAppearanceTitle {
            get {
                return ResourceManager.GetString("ReportFooterAppearanceTitle", resourceCulture);
            }
        }
        
        internal static string ReportFooterGeneralPageTitle {
            get {
                return ResourceManager.GetString("ReportFooterGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string ReportFooterGeneralTitle {
            get {
                return ResourceManager.GetString("ReportFooterGeneralTitle", resourceCulture);
            }
        }
        
        internal static string ReportFooterLayoutPageTitle {
            get {
                return ResourceManager.GetString("ReportFooterLayoutPageTitle", resourceCulture);
            }
        }
        
        internal static string ReportFooterLayoutTitle {
            get {
                return ResourceManager.GetString("ReportFooterLayoutTitle", resourceCulture);
            }
        }
        
        internal static string ReportHeaderAppearancePageTitle {
            get {
                return ResourceManager.GetString("ReportHeaderAppearancePageTitle", resourceCulture);
            }
        }
        
        internal static string ReportHeaderAppearanceTitle {
            get {
                return ResourceManager.GetString("ReportHeaderAppearanceTitle", resourceCulture);
            }
        }
        
        internal static string ReportHeaderGeneralPageTitle {
            get {
                return ResourceManager.GetString("ReportHeaderGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string ReportHeaderGeneralTitle {
            get {
                return ResourceManager.GetString("ReportHeaderGeneralTitle", resourceCulture);
            }
        }
        
        internal static string ReportHeaderLayoutPageTitle {
            get {
                return ResourceManager.GetString("ReportHeaderLayoutPageTitle", resourceCulture);
            }
        }
        
        internal static string ReportHeaderLayoutTitle {
            get {
                return ResourceManager.GetString("ReportHeaderLayoutTitle", resourceCulture);
            }
        }
    }
}
