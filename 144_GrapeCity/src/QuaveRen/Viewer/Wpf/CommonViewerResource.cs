namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    using System.Reflection;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCodeAttribute]
    internal class CommonViewerResource {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        /// <summary>
        ///   Initializes a new instance of the <see cref="CommonViewerResource"/> class.
        /// </summary>
        internal CommonViewerResource() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new ResourceManager("GrapeCity.QuaveRen.Viewer.Wpf.CommonViewerResource", typeof(CommonViewerResource).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid report description. Looks like there is a missing data file.. 
        /// </summary>
        internal static string ArsInvalidReportDescription {
            get {
                return ResourceManager.GetString("ArsInvalidReportDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The specified report and its file cannot be found on the server..
        /// </summary>
        internal static string ArsReportNotFound {
            get {
                return ResourceManager.GetString("ArsReportNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Failed to upload temporary report.. 
        /// </summary>
        internal static string ArsTemporaryReportUploadFailed {
            get {
                return ResourceManager.GetString("ArsTemporaryReportUploadFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No dynamic values. 
        /// </summary>
        internal static string ParameterDynamicValuesUnavailable {
            get {
                return ResourceManager.GetString("ParameterDynamicValuesUnavailable", resourceCulture);
            }
        }
                
        /// <summary>
        ///   Looks up a localized string similar to Expect a value.. 
        /// </summary>
        internal static string ParameterExpectValue {
            get {
                return ResourceManager.GetString("ParameterExpectValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to There are outstanding dependencies.. 
        /// </summary>
        internal static string ParameterHasOutstandingDependencies {
            get {
                return ResourceManager.GetString("ParameterHasOutstandingDependencies", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A server timeout occurred while processing... The server did not respond within the maximum time allowed to generate the response. 
        /// </summary>
        internal static string RemoteReportTimeoutException {
            get {
                return ResourceManager.GetString("RemoteReportTimeoutException", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The report can't be displayed because the ReportFilePath, ReportInstanceId and DocumentContent properties are not set..
        /// </summary>
        internal static string ReportHasNoRequiredProperties {
            get {
                return ResourceManager.GetString("ReportHasNoRequiredProperties", resourceCulture);
            }
        }
    }
}
