namespace GrapeCity.QuaveRen.Imports.Excel {
    using GrapeCity.QuaveRen.Imports.Excel.Deflate;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(GrapeCity.QuaveRen.Imports.Excel.Deflate.ar.hi(27068), typeof(Strings).Assembly);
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

        internal static string ResourceString1 {
            get {
                return ResourceManager.GetString(GrapeCity.QuaveRen.Imports.Excel.Deflate.ar.hi(27248), resourceCulture);
            }
        }
        
        internal static string ResourceString2 {
            get {
                return ResourceManager.GetString(GrapeCity.QuaveRen.Imports.Excel.Deflate.ar.hi(27235), resourceCulture);
            }
        }
        
        internal static string ResourceString3 {
            get {
                return ResourceManager.GetString(GrapeCity.QuaveRen.Imports.Excel.Deflate.ar.hi(27246), resourceCulture);
            }
        }
        
        internal static string ResourceString4 {
            get {
                return ResourceManager.GetString(GrapeCity.QuaveRen.Imports.Excel.Deflate.ar.hi(27225), resourceCulture);
            }
        }
        
        internal static string ResourceString5 {
            get {
                return ResourceManager.GetString(GrapeCity.QuaveRen.Imports.Excel.Deflate.ar.hi(27214), resourceCulture);
            }
        }
        
        internal static string ResourceString6 {
            get {
                return ResourceManager.GetString(GrapeCity.QuaveRen.Imports.Excel.Deflate.ar.hi(27189), resourceCulture);
            }
        }
    }
}
