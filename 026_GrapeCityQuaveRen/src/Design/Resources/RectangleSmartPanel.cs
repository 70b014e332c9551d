/*
 * Serves the strings and bitmaps of a second embedded resource set through static properties, each
 * of which reads one key via a lazily created ResourceManager and the class-wide culture. Text
 * entries go through GetString, and images go through GetObject followed by a cast to Bitmap. A
 * lookup therefore only fails at the moment a property is read, not when the class loads. Several
 * keys here reuse names found in PictureSmartPanel, but each class resolves them against its own
 * resource set, so equal names do not imply equal values.
 */
namespace GrapeCity.QuaveRen.Design.Resources {
    /// <summary>
    /// Strongly typed accessor over the embedded
    /// "GrapeCity.QuaveRen.Design.Resources.RectangleSmartPanel" resources; it keeps its own
    /// manager and culture, so setting PictureSmartPanel.Culture does not change lookups here.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class RectangleSmartPanel {
        
        /// <summary>
        /// Holds the single manager for this class once created; nothing here resets it, so the
        /// base name fixed at creation stays in force for the life of the process.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null until Culture is assigned; while null, lookups follow the calling thread's current
        /// UI culture, so two threads with different UI cultures can get different text from the
        /// same property.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RectangleSmartPanel() {
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The check has no lock, so two threads reading a property for the first time at
                // once may each build a manager; the one stored last is kept, and both read the
                // same resources.
                if ((resourceMan == null)) {
                    // The name is a literal tied to the assembly that declares this class; moving
                    // the class to another assembly without its resources makes the first lookup
                    // throw MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.RectangleSmartPanel", typeof(RectangleSmartPanel).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Static and unsynchronized, so a value set by one caller applies to every later read by
        /// all callers of this class.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                // Any CultureInfo is accepted; if it has no satellite resources, ResourceManager
                // falls back through parent cultures to the neutral resources, and null restores
                // lookup by current UI culture.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// The four corner keys and DefaultRoundingRadius are separate entries; reading one never
        /// consults another, so a missing corner entry yields null instead of the default text.
        /// </summary>
        internal static string BottomLeftRoundingRadius {
            get {
                return ResourceManager.GetString("BottomLeftRoundingRadius", resourceCulture);
            }
        }
        
        internal static string BottomRightRoundingRadius {
            get {
                return ResourceManager.GetString("BottomRightRoundingRadius", resourceCulture);
            }
        }
        
        /// <summary>
        /// Plain string lookup; a key absent from the neutral resources and all fallback cultures
        /// returns null, which callers receive unchanged.
        /// </summary>
        internal static string ConsumeWhiteSpace {
            get {
                return ResourceManager.GetString("ConsumeWhiteSpace", resourceCulture);
            }
        }
        
        /// <summary>
        /// GetObject returns an object; the cast turns a null into a null Bitmap but throws
        /// InvalidCastException if the stored entry is some other type, such as a string.
        /// </summary>
        internal static global::System.Drawing.Bitmap DataOutput_16 {
            get {
                object obj = ResourceManager.GetObject("DataOutput_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap DataOutput_32 {
            get {
                object obj = ResourceManager.GetObject("DataOutput_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string DefaultRoundingRadius {
            get {
                return ResourceManager.GetString("DefaultRoundingRadius", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same key name as PictureSmartPanel.General_16, but resolved only from this class's
        /// resource set and culture, so the two images may differ.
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
        
        internal static string GrabHandleGlyphRadiusBounds {
            get {
                return ResourceManager.GetString("GrabHandleGlyphRadiusBounds", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from InsertPageBreakBeforeRectangle below; both are read on demand and neither
        /// is derived from the other.
        /// </summary>
        internal static string InsertPageBreakAfterRectangle {
            get {
                return ResourceManager.GetString("InsertPageBreakAfterRectangle", resourceCulture);
            }
        }
        
        internal static string InsertPageBreakBeforeRectangle {
            get {
                return ResourceManager.GetString("InsertPageBreakBeforeRectangle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Paired with Navigation_32 only by name; each is fetched and cast on its own, so one can
        /// be present while the other is null.
        /// </summary>
        internal static global::System.Drawing.Bitmap Navigation_16 {
            get {
                object obj = ResourceManager.GetObject("Navigation_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Navigation_32 {
            get {
                object obj = ResourceManager.GetObject("Navigation_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Distinct key from RectangleSmartPanelAppearancePageTitle below; the class does not check
        /// that keys with similar names hold consistent text.
        /// </summary>
        internal static string RectangleSmartAppearancePageTitle {
            get {
                return ResourceManager.GetString("RectangleSmartAppearancePageTitle", resourceCulture);
            }
        }
        
        internal static string RectangleSmartPanelAppearancePageTitle {
            get {
                return ResourceManager.GetString("RectangleSmartPanelAppearancePageTitle", resourceCulture);
            }
        }
        
        internal static string RectangleSmartPanelAppearanceSubTitle {
            get {
                return ResourceManager.GetString("RectangleSmartPanelAppearanceSubTitle", resourceCulture);
            }
        }
        
        internal static string RectangleSmartPanelAppearanceTitle {
            get {
                return ResourceManager.GetString("RectangleSmartPanelAppearanceTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Every read repeats the lookup through the manager rather than caching the string in a
        /// field here, so a Culture change takes effect on the very next read.
        /// </summary>
        internal static string RectangleSmartPanelDataOutputPageTitle {
            get {
                return ResourceManager.GetString("RectangleSmartPanelDataOutputPageTitle", resourceCulture);
            }
        }
        
        internal static string RectangleSmartPanelDataOutputSubTitle {
            get {
                return ResourceManager.GetString("RectangleSmartPanelDataOutputSubTitle", resourceCulture);
            }
        }
        
        internal static string RectangleSmartPanelDataOutputTitle {
            get {
                return ResourceManager.GetString("RectangleSmartPanelDataOutputTitle", resourceCulture);
            }
        }
        
        internal static string RectangleSmartPanelGeneralPageTitle {
            get {
                return ResourceManager.GetString("RectangleSmartPanelGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string RectangleSmartPanelGeneralSubTitle {
            get {
                return ResourceManager.GetString("RectangleSmartPanelGeneralSubTitle", resourceCulture);
            }
        }
        
        internal static string RectangleSmartPanelGeneralTitle {
            get {
                return ResourceManager.GetString("RectangleSmartPanelGeneralTitle", resourceCulture);
            }
        }
        
        internal static string RectangleSmartPanelHomePageTitle {
            get {
                return ResourceManager.GetString("RectangleSmartPanelHomePageTitle", resourceCulture);
            }
        }
        
        internal static string RectangleSmartPanelNavigationPageTitle {
            get {
                return ResourceManager.GetString("RectangleSmartPanelNavigationPageTitle", resourceCulture);
            }
        }
        
        internal static string RectangleSmartPanelNavigationSubTitle {
            get {
                return ResourceManager.GetString("RectangleSmartPanelNavigationSubTitle", resourceCulture);
            }
        }
        
        internal static string RectangleSmartPanelNavigationTitle {
            get {
                return ResourceManager.GetString("RectangleSmartPanelNavigationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is matched by its exact spelling, so renaming it in the resources without
        /// renaming it here yields null.
        /// </summary>
        internal static string RectangleSmartPanelPageBreaksLabel {
            get {
                return ResourceManager.GetString("RectangleSmartPanelPageBreaksLabel", resourceCulture);
            }
        }
        
        internal static string RectangleSmartPanelRoundingRadiusLabel {
            get {
                return ResourceManager.GetString("RectangleSmartPanelRoundingRadiusLabel", resourceCulture);
            }
        }
        
        internal static string RectangleSmartPanelVisibilityPageTitle {
            get {
                return ResourceManager.GetString("RectangleSmartPanelVisibilityPageTitle", resourceCulture);
            }
        }
        
        internal static string RectangleSmartPanelVisibilitySubTitle {
            get {
                return ResourceManager.GetString("RectangleSmartPanelVisibilitySubTitle", resourceCulture);
            }
        }
        
        internal static string RectangleSmartPanelVisibilityTitle {
            get {
                return ResourceManager.GetString("RectangleSmartPanelVisibilityTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys named for a shape panel are stored in this same resource set and share its manager
        /// and culture.
        /// </summary>
        internal static string ShapeSmartPanelAppearancePageTitle {
            get {
                return ResourceManager.GetString("ShapeSmartPanelAppearancePageTitle", resourceCulture);
            }
        }
        
        internal static string ShapeSmartPanelDataOutputPageTitle {
            get {
                return ResourceManager.GetString("ShapeSmartPanelDataOutputPageTitle", resourceCulture);
            }
        }
        
        internal static string ShapeSmartPanelGeneralPageTitle {
            get {
                return ResourceManager.GetString("ShapeSmartPanelGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string ShapeSmartPanelNavigationPageTitle {
            get {
                return ResourceManager.GetString("ShapeSmartPanelNavigationPageTitle", resourceCulture);
            }
        }
        
        internal static string ShapeSmartPanelVisibilityPageTitle {
            get {
                return ResourceManager.GetString("ShapeSmartPanelVisibilityPageTitle", resourceCulture);
            }
        }
        
        internal static string TopLeftRoundingRadius {
            get {
                return ResourceManager.GetString("TopLeftRoundingRadius", resourceCulture);
            }
        }
        
        internal static string TopRightRoundingRadius {
            get {
                return ResourceManager.GetString("TopRightRoundingRadius", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like the other images, its cast lets a null through but rejects any non-Bitmap entry.
        /// </summary>
        internal static global::System.Drawing.Bitmap Visibility_16 {
            get {
                object obj = ResourceManager.GetObject("Visibility_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Fetched independently of Visibility_16; a missing entry here yields null even if the _16
        /// key exists.
        /// </summary>
        internal static global::System.Drawing.Bitmap Visibility_32 {
            get {
                object obj = ResourceManager.GetObject("Visibility_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
