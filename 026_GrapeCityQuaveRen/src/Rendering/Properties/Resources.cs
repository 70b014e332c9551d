/*
 * Exposes localized strings from this assembly's embedded resource table as static read-only
 * properties. Each property returns ResourceManager.GetString for a key equal to its own name. The
 * ResourceManager property creates the manager on first read and caches it in a static field.
 * Culture, when set, is passed to every lookup. The constructor does nothing and every member is
 * static, so the class is used only through its properties.
 */
namespace GrapeCity.QuaveRen.Rendering.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources {
        
        /// <summary>
        /// Null until ResourceManager is first read; after that it holds the cached manager.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null by default. Passing null to GetString makes the manager use the current thread's
        /// CurrentUICulture on each call.
        /// </summary>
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
                // Only the first read builds the manager; later reads return the cached one.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the name of the embedded .resources in this
                    // assembly. If it does not, GetString throws MissingManifestResourceException
                    // instead of returning a string.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Rendering.Properties.Resources", typeof(Resources).Assembly);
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
            // The field is static, so a value set here applies to every later lookup through this
            // class, from any thread.
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ArVersion {
            get {
                // The lookup runs on every read; nothing is cached per string, so a change to
                // Culture shows up on the next read. A missing culture-specific entry falls back
                // to the neutral resources.
                return ResourceManager.GetString("ArVersion", resourceCulture);
            }
        }
        
        internal static string BingMapsKeyIsInvalid {
            get {
                // A key that is missing from every fallback resource set makes GetString return
                // null, not throw, so callers can receive null here.
                return ResourceManager.GetString("BingMapsKeyIsInvalid", resourceCulture);
            }
        }
        
        internal static string BingTileProvider_TileProviderCopyright {
            get {
                return ResourceManager.GetString("BingTileProvider_TileProviderCopyright", resourceCulture);
            }
        }
        
        internal static string BlankValueAssignedToNonBlankParameter {
            get {
                return ResourceManager.GetString("BlankValueAssignedToNonBlankParameter", resourceCulture);
            }
        }
        
        internal static string CloudMadeMapsKeyIsInvalid {
            get {
                return ResourceManager.GetString("CloudMadeMapsKeyIsInvalid", resourceCulture);
            }
        }
        
        internal static string CloudMadeTileProvider_TileProviderCopyright {
            get {
                return ResourceManager.GetString("CloudMadeTileProvider_TileProviderCopyright", resourceCulture);
            }
        }
        
        internal static string CreatedBy {
            get {
                // The property name and the literal key are kept identical. Renaming one without
                // the other leaves the property reading a different, possibly absent, entry.
                return ResourceManager.GetString("CreatedBy", resourceCulture);
            }
        }
        
        internal static string CyclicParameter {
            get {
                return ResourceManager.GetString("CyclicParameter", resourceCulture);
            }
        }
        
        internal static string DataProviderNotFound {
            get {
                return ResourceManager.GetString("DataProviderNotFound", resourceCulture);
            }
        }
        
        internal static string DataProviderNotSpecified {
            get {
                return ResourceManager.GetString("DataProviderNotSpecified", resourceCulture);
            }
        }
        
        internal static string DataVisualizerResourceNotFound {
            get {
                return ResourceManager.GetString("DataVisualizerResourceNotFound", resourceCulture);
            }
        }
        
        internal static string ErrBarcodeFit {
            get {
                return ResourceManager.GetString("ErrBarcodeFit", resourceCulture);
            }
        }
        
        internal static string EvaluationNotice {
            get {
                return ResourceManager.GetString("EvaluationNotice", resourceCulture);
            }
        }
        
        internal static string EvaluationNoticePro {
            get {
                return ResourceManager.GetString("EvaluationNoticePro", resourceCulture);
            }
        }
        
        internal static string FormattedTextDefaultFontFamily {
            get {
                return ResourceManager.GetString("FormattedTextDefaultFontFamily", resourceCulture);
            }
        }
        
        internal static string FplSubreportInvalidSize {
            get {
                return ResourceManager.GetString("FplSubreportInvalidSize", resourceCulture);
            }
        }
        
        internal static string GoogleMapsTileProvider_TileProviderCopyright {
            get {
                return ResourceManager.GetString("GoogleMapsTileProvider_TileProviderCopyright", resourceCulture);
            }
        }
        
        internal static string HtmlBodyNodeNotFound {
            get {
                return ResourceManager.GetString("HtmlBodyNodeNotFound", resourceCulture);
            }
        }
        
        internal static string InfinitePages {
            get {
                return ResourceManager.GetString("InfinitePages", resourceCulture);
            }
        }
        
        internal static string InvalidColumnSpacing {
            get {
                return ResourceManager.GetString("InvalidColumnSpacing", resourceCulture);
            }
        }
        
        internal static string InvalidDataTypeForParameter {
            get {
                return ResourceManager.GetString("InvalidDataTypeForParameter", resourceCulture);
            }
        }
        
        internal static string InvalidHTML {
            get {
                return ResourceManager.GetString("InvalidHTML", resourceCulture);
            }
        }
        
        internal static string InvalidReportLanguageFormat {
            get {
                return ResourceManager.GetString("InvalidReportLanguageFormat", resourceCulture);
            }
        }
        
        internal static string LastPageLessStartPage {
            get {
                return ResourceManager.GetString("LastPageLessStartPage", resourceCulture);
            }
        }
        
        internal static string MapLicenseBanner {
            get {
                return ResourceManager.GetString("MapLicenseBanner", resourceCulture);
            }
        }
        
        internal static string MapMaxElementsLimitReached {
            get {
                return ResourceManager.GetString("MapMaxElementsLimitReached", resourceCulture);
            }
        }
        
        internal static string MapMaxPointsLimitReached {
            get {
                return ResourceManager.GetString("MapMaxPointsLimitReached", resourceCulture);
            }
        }
        
        internal static string MapQuestMapsKeyIsInvalid {
            get {
                return ResourceManager.GetString("MapQuestMapsKeyIsInvalid", resourceCulture);
            }
        }
        
        internal static string MapQuestTileProvider_TileProviderCopyright {
            get {
                return ResourceManager.GetString("MapQuestTileProvider_TileProviderCopyright", resourceCulture);
            }
        }
        
        internal static string MapTileProviderProxyRequiresAuthenticationError {
            get {
                return ResourceManager.GetString("MapTileProviderProxyRequiresAuthenticationError", resourceCulture);
            }
        }
        
        internal static string NullValueAssignedToNonNullableParameter {
            get {
                return ResourceManager.GetString("NullValueAssignedToNonNullableParameter", resourceCulture);
            }
        }
        
        internal static string OpenStreetMapTileProvider_TileProviderCopyright {
            get {
                return ResourceManager.GetString("OpenStreetMapTileProvider_TileProviderCopyright", resourceCulture);
            }
        }
        
        internal static string ParameterNotValidated {
            get {
                return ResourceManager.GetString("ParameterNotValidated", resourceCulture);
            }
        }
        
        internal static string ParameterValueIsNotValid {
            get {
                return ResourceManager.GetString("ParameterValueIsNotValid", resourceCulture);
            }
        }
        
        internal static string SemanticSubreportNotSupported {
            get {
                return ResourceManager.GetString("SemanticSubreportNotSupported", resourceCulture);
            }
        }
        
        internal static string SharedDataSourceNotLoaded {
            get {
                return ResourceManager.GetString("SharedDataSourceNotLoaded", resourceCulture);
            }
        }
        
        internal static string SubreportErrorMessage {
            get {
                return ResourceManager.GetString("SubreportErrorMessage", resourceCulture);
            }
        }
        
        internal static string SubreportTooSmall {
            get {
                return ResourceManager.GetString("SubreportTooSmall", resourceCulture);
            }
        }
        
        internal static string TileProviderTimeoutException {
            get {
                return ResourceManager.GetString("TileProviderTimeoutException", resourceCulture);
            }
        }
        
        internal static string TocLicenseBanner {
            get {
                return ResourceManager.GetString("TocLicenseBanner", resourceCulture);
            }
        }
        
        internal static string UnableToReadGeoDatasetData {
            get {
                return ResourceManager.GetString("UnableToReadGeoDatasetData", resourceCulture);
            }
        }
    }
}
