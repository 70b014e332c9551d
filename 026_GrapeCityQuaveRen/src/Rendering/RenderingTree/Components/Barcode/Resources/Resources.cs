/*
 * Exposes the barcode component's message strings as static properties. Each property calls
 * GetString with a key equal to its own name, on a manager created on first use and cached. This
 * class builds KeyResourceManager rather than the plain ResourceManager, and holds it through the
 * base type, so every property calls it the same way. Culture, when set, is passed to every
 * lookup.
 */
namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.Barcode.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources {
        
        /// <summary>
        /// Null until ResourceManager is first read; after that it holds the cached manager for all
        /// lookups.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Only the first read creates the manager; every later read reuses it.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The table's texts are not in the sources: each lookup gives its key.
                    global::System.Resources.ResourceManager temp = new GrapeCity.QuaveRen.Rdl.AssemblyResources.KeyResourceManager("GrapeCity.QuaveRen.Rendering.RenderingTree.Components.Barcode.Resources.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // The field is static, so a value set here applies to every later barcode-message
            // lookup from any caller.
            set {
                resourceCulture = value;
            }
        }
        
        internal static string BadValue {
            get {
                // With the key-returning manager, reading this property yields the text
                // "BadValue". The result follows the literal string, not the property name, so the
                // two must be renamed together to stay alike.
                return ResourceManager.GetString("BadValue", resourceCulture);
            }
        }
        
        internal static string Code128Selector {
            get {
                return ResourceManager.GetString("Code128Selector", resourceCulture);
            }
        }
        
        internal static string Code49GroupNo {
            get {
                return ResourceManager.GetString("Code49GroupNo", resourceCulture);
            }
        }
        
        internal static string DataMatrixFileIdentifier {
            get {
                return ResourceManager.GetString("DataMatrixFileIdentifier", resourceCulture);
            }
        }
        
        internal static string DataMatrixStructureNumber {
            get {
                return ResourceManager.GetString("DataMatrixStructureNumber", resourceCulture);
            }
        }
        
        internal static string HaveNoValue {
            get {
                return ResourceManager.GetString("HaveNoValue", resourceCulture);
            }
        }
        
        internal static string IncorrectValueLength {
            get {
                return ResourceManager.GetString("IncorrectValueLength", resourceCulture);
            }
        }
        
        internal static string MicroPDF417CompactionMode {
            get {
                return ResourceManager.GetString("MicroPDF417CompactionMode", resourceCulture);
            }
        }
        
        internal static string MicroPDF417FileID {
            get {
                return ResourceManager.GetString("MicroPDF417FileID", resourceCulture);
            }
        }
        
        internal static string MicroPDF417SegmentCount {
            get {
                return ResourceManager.GetString("MicroPDF417SegmentCount", resourceCulture);
            }
        }
        
        internal static string MicroPDF417SegmentIndex {
            get {
                return ResourceManager.GetString("MicroPDF417SegmentIndex", resourceCulture);
            }
        }
        
        internal static string MicroPDF417SegmentIndexCount {
            get {
                return ResourceManager.GetString("MicroPDF417SegmentIndexCount", resourceCulture);
            }
        }
        
        internal static string NoMoreConnection {
            get {
                return ResourceManager.GetString("NoMoreConnection", resourceCulture);
            }
        }
        
        internal static string NoMoreGroup {
            get {
                return ResourceManager.GetString("NoMoreGroup", resourceCulture);
            }
        }
        
        internal static string OverConnection {
            get {
                return ResourceManager.GetString("OverConnection", resourceCulture);
            }
        }
        
        internal static string ParameterError {
            get {
                return ResourceManager.GetString("ParameterError", resourceCulture);
            }
        }
        
        internal static string PDF417Col {
            get {
                return ResourceManager.GetString("PDF417Col", resourceCulture);
            }
        }
        
        internal static string PDF417ErrorLevel {
            get {
                return ResourceManager.GetString("PDF417ErrorLevel", resourceCulture);
            }
        }
        
        internal static string PDF417Row {
            get {
                return ResourceManager.GetString("PDF417Row", resourceCulture);
            }
        }
        
        internal static string QRCodeConnectionNo {
            get {
                return ResourceManager.GetString("QRCodeConnectionNo", resourceCulture);
            }
        }
        
        internal static string QRCodeModel1Version {
            get {
                return ResourceManager.GetString("QRCodeModel1Version", resourceCulture);
            }
        }
        
        internal static string QRCodeModel2Version {
            get {
                return ResourceManager.GetString("QRCodeModel2Version", resourceCulture);
            }
        }
        
        internal static string RSSExpandedStackedCount {
            get {
                return ResourceManager.GetString("RSSExpandedStackedCount", resourceCulture);
            }
        }
        
        internal static string TooBigValue {
            get {
                return ResourceManager.GetString("TooBigValue", resourceCulture);
            }
        }
    }
}
