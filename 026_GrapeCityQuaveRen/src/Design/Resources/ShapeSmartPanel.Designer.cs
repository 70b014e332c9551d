namespace GrapeCity.QuaveRen.Design.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ShapeSmartPanel {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ShapeSmartPanel() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.ShapeSmartPanel", typeof(ShapeSmartPanel).Assembly);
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
        
        internal static string ShapeSmartPanelAppearancePageTitle {
            get {
                return ResourceManager.GetString("ShapeSmartPanelAppearancePageTitle", resourceCulture);
            }
        }
        
        internal static string ShapeSmartPanelAppearanceTitle {
            get {
                return ResourceManager.GetString("ShapeSmartPanelAppearanceTitle", resourceCulture);
            }
        }
        
        internal static string ShapeSmartPanelGeneralPageTitle {
            get {
                return ResourceManager.GetString("ShapeSmartPanelGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string ShapeSmartPanelGeneralTitle {
            get {
                return ResourceManager.GetString("ShapeSmartPanelGeneralTitle", resourceCulture);
            }
        }
        
        internal static string ShapeStyle {
            get {
                return ResourceManager.GetString("ShapeStyle", resourceCulture);
            }
        }
        
        internal static string ShapeType {
            get {
                return ResourceManager.GetString("ShapeType", resourceCulture);
            }
        }
    }
}
