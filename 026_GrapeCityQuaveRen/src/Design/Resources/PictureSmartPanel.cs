/*
 * Exposes the text and bitmaps of one embedded resource set as static properties, each reading a
 * single key through one shared ResourceManager. The manager is created on the first property
 * read. Every read passes the class-wide culture, so assigning Culture redirects all later lookups
 * at once. String properties return GetString directly, while bitmap properties call GetObject and
 * cast the result. A key holding a non-Bitmap value therefore throws InvalidCastException at read
 * time, while a missing key yields null from either kind.
 */
namespace GrapeCity.QuaveRen.Design.Resources {
    /// <summary>
    /// Strongly typed accessor over the embedded
    /// "GrapeCity.QuaveRen.Design.Resources.PictureSmartPanel" resources; every member is
    /// static, so the instance constructor only exists to satisfy the generator.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class PictureSmartPanel {
        
        /// <summary>
        /// Stays null until the ResourceManager getter first runs; after that it holds the one
        /// manager all properties share.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null by default; a null culture makes ResourceManager look up resources for the calling
        /// thread's current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PictureSmartPanel() {
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Nothing is loaded until some property is read, and later reads reuse the stored
                // manager instead of building another.
                if ((resourceMan == null)) {
                    // The base name must equal the embedded resource's full name in the assembly
                    // that declares this class; if they drift apart, the first lookup throws
                    // MissingManifestResourceException, not this constructor.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.PictureSmartPanel", typeof(PictureSmartPanel).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Shared by every caller because it is static; there is no per-thread or per-instance
        /// override here.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                // No validation is done. Assigning null goes back to the current UI culture, and a
                // culture with no satellite resources falls back through its parent cultures to
                // the neutral set.
                resourceCulture = value;
            }
        }
        
        internal static string AllImageFilesFilter {
            get {
                return ResourceManager.GetString("AllImageFilesFilter", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap Appearance_16 {
            get {
                // GetObject returns null for an absent key, and the cast below lets that null
                // through instead of failing.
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
        
        internal static string BitmapFilesFilter {
            get {
                return ResourceManager.GetString("BitmapFilesFilter", resourceCulture);
            }
        }
        
        internal static string DescriptionLabel {
            get {
                return ResourceManager.GetString("DescriptionLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key name also appears in RectangleSmartPanel, but this read is resolved only
        /// against this class's resource set.
        /// </summary>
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
        
        internal static string HyperLinkLabel {
            get {
                return ResourceManager.GetString("HyperLinkLabel", resourceCulture);
            }
        }
        
        internal static string ImageButtonText {
            get {
                return ResourceManager.GetString("ImageButtonText", resourceCulture);
            }
        }
        
        internal static string MetafilesFilter {
            get {
                return ResourceManager.GetString("MetafilesFilter", resourceCulture);
            }
        }
        
        internal static string PictureAlignmentLabel {
            get {
                return ResourceManager.GetString("PictureAlignmentLabel", resourceCulture);
            }
        }
        
        internal static string PictureAppearancePageTitle {
            get {
                return ResourceManager.GetString("PictureAppearancePageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct key from PictureAppearancePageTitle; each is read separately and neither falls
        /// back to the other.
        /// </summary>
        internal static string PictureAppearanceTitle {
            get {
                return ResourceManager.GetString("PictureAppearanceTitle", resourceCulture);
            }
        }
        
        internal static string PictureGeneralPageTitle {
            get {
                return ResourceManager.GetString("PictureGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string PictureGeneralTitle {
            get {
                return ResourceManager.GetString("PictureGeneralTitle", resourceCulture);
            }
        }
        
        internal static string SizeModeLabel {
            get {
                return ResourceManager.GetString("SizeModeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like the others, a key absent from every culture in the fallback chain yields null
        /// rather than an exception, as long as the neutral resources exist.
        /// </summary>
        internal static string TitleLabel {
            get {
                return ResourceManager.GetString("TitleLabel", resourceCulture);
            }
        }
    }
}
