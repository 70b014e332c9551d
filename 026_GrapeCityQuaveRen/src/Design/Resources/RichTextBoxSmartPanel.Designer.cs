namespace GrapeCity.QuaveRen.Design.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class RichTextBoxSmartPanel {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RichTextBoxSmartPanel() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.RichTextBoxSmartPanel", typeof(RichTextBoxSmartPanel).Assembly);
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
        
        internal static string AutoReplaceFieldsText {
            get {
                return ResourceManager.GetString("AutoReplaceFieldsText", resourceCulture);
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
        
        internal static string MaxLengthLabel {
            get {
                return ResourceManager.GetString("MaxLengthLabel", resourceCulture);
            }
        }
        
        internal static string RichTextBoxSmartPanelAppearancePageTitle {
            get {
                return ResourceManager.GetString("RichTextBoxSmartPanelAppearancePageTitle", resourceCulture);
            }
        }
        
        internal static string RichTextBoxSmartPanelAppearanceTitle {
            get {
                return ResourceManager.GetString("RichTextBoxSmartPanelAppearanceTitle", resourceCulture);
            }
        }
        
        internal static string RichTextBoxSmartPanelFormatPageTitle {
            get {
                return ResourceManager.GetString("RichTextBoxSmartPanelFormatPageTitle", resourceCulture);
            }
        }
        
        internal static string RichTextBoxSmartPanelFormatTitle {
            get {
                return ResourceManager.GetString("RichTextBoxSmartPanelFormatTitle", resourceCulture);
            }
        }
        
        internal static string RichTextBoxSmartPanelGeneralPageTitle {
            get {
                return ResourceManager.GetString("RichTextBoxSmartPanelGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string RichTextBoxSmartPanelGeneralTitle {
            get {
                return ResourceManager.GetString("RichTextBoxSmartPanelGeneralTitle", resourceCulture);
            }
        }
        
        internal static string RichTextBoxTextHeightGroupHeading {
            get {
                return ResourceManager.GetString("RichTextBoxTextHeightGroupHeading", resourceCulture);
            }
        }
    }
}
