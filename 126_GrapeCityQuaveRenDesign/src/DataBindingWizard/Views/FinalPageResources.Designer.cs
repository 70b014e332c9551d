namespace GrapeCity.QuaveRen.Design.DataBindingWizard.Views {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class FinalPageResources {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FinalPageResources() {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.DataBindingWizard.Views.FinalPageResources", typeof(FinalPageResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string CodeBased {
            get {
                return ResourceManager.GetString("CodeBased", resourceCulture);
            }
        }

        internal static string CustomizeReportHeader {
            get {
                return ResourceManager.GetString("CustomizeReportHeader", resourceCulture);
            }
        }

        internal static string CustomizeReportText {
            get {
                return ResourceManager.GetString("CustomizeReportText", resourceCulture);
            }
        }

        internal static string CustomizeReportTextLink0Label {
            get {
                return ResourceManager.GetString("CustomizeReportTextLink0Label", resourceCulture);
            }
        }

        internal static string CustomizeReportTextLink0URL {
            get {
                return ResourceManager.GetString("CustomizeReportTextLink0URL", resourceCulture);
            }
        }

        internal static string DataSourceHeader {
            get {
                return ResourceManager.GetString("DataSourceHeader", resourceCulture);
            }
        }

        internal static string DataSourceText {
            get {
                return ResourceManager.GetString("DataSourceText", resourceCulture);
            }
        }

        internal static string DataSourceType_CSV {
            get {
                return ResourceManager.GetString("DataSourceType_CSV", resourceCulture);
            }
        }

        internal static string DataSourceType_Json {
            get {
                return ResourceManager.GetString("DataSourceType_Json", resourceCulture);
            }
        }

        internal static string DataSourceType_JsonAPI {
            get {
                return ResourceManager.GetString("DataSourceType_JsonAPI", resourceCulture);
            }
        }

        internal static string DataSourceType_MSSQLServer {
            get {
                return ResourceManager.GetString("DataSourceType_MSSQLServer", resourceCulture);
            }
        }

        internal static string DataSourceType_MySQL {
            get {
                return ResourceManager.GetString("DataSourceType_MySQL", resourceCulture);
            }
        }

        internal static string DataSourceType_PostgreSQL {
            get {
                return ResourceManager.GetString("DataSourceType_PostgreSQL", resourceCulture);
            }
        }

        internal static string DataSourceType_SQLite {
            get {
                return ResourceManager.GetString("DataSourceType_SQLite", resourceCulture);
            }
        }

        internal static string DataSourceType_XLS {
            get {
                return ResourceManager.GetString("DataSourceType_XLS", resourceCulture);
            }
        }

        internal static string DataSourceType_XML {
            get {
                return ResourceManager.GetString("DataSourceType_XML", resourceCulture);
            }
        }

        internal static string DefaultParameterValuesHeader {
            get {
                return ResourceManager.GetString("DefaultParameterValuesHeader", resourceCulture);
            }
        }

        internal static string DefaultParameterValuesLinkLabel {
            get {
                return ResourceManager.GetString("DefaultParameterValuesLinkLabel", resourceCulture);
            }
        }

        internal static string DefaultParameterValuesLinkURL {
            get {
                return ResourceManager.GetString("DefaultParameterValuesLinkURL", resourceCulture);
            }
        }

        internal static string DefaultParameterValuesText {
            get {
                return ResourceManager.GetString("DefaultParameterValuesText", resourceCulture);
            }
        }

        internal static string FinalActionHeader {
            get {
                return ResourceManager.GetString("FinalActionHeader", resourceCulture);
            }
        }

        internal static string FinalActionProjectText {
            get {
                return ResourceManager.GetString("FinalActionProjectText", resourceCulture);
            }
        }

        internal static string FinalActionText {
            get {
                return ResourceManager.GetString("FinalActionText", resourceCulture);
            }
        }

        internal static string IncludeDataSets {
            get {
                return ResourceManager.GetString("IncludeDataSets", resourceCulture);
            }
        }

        internal static string InteractiveParametersFooter {
            get {
                return ResourceManager.GetString("InteractiveParametersFooter", resourceCulture);
            }
        }

        internal static string InteractiveParametersFooterLink0Label {
            get {
                return ResourceManager.GetString("InteractiveParametersFooterLink0Label", resourceCulture);
            }
        }

        internal static string InteractiveParametersFooterLink0URL {
            get {
                return ResourceManager.GetString("InteractiveParametersFooterLink0URL", resourceCulture);
            }
        }

        internal static string InteractiveParametersFooterLink1Label {
            get {
                return ResourceManager.GetString("InteractiveParametersFooterLink1Label", resourceCulture);
            }
        }

        internal static string InteractiveParametersFooterLink1URL {
            get {
                return ResourceManager.GetString("InteractiveParametersFooterLink1URL", resourceCulture);
            }
        }

        internal static string InteractiveParametersHeader {
            get {
                return ResourceManager.GetString("InteractiveParametersHeader", resourceCulture);
            }
        }

        internal static string InteractiveParametersText {
            get {
                return ResourceManager.GetString("InteractiveParametersText", resourceCulture);
            }
        }

        internal static string ListItemMarker {
            get {
                return ResourceManager.GetString("ListItemMarker", resourceCulture);
            }
        }

        internal static string MySQLNugetLink {
            get {
                return ResourceManager.GetString("MySQLNugetLink", resourceCulture);
            }
        }

        internal static string MySQLNugetLinkLabel {
            get {
                return ResourceManager.GetString("MySQLNugetLinkLabel", resourceCulture);
            }
        }

        internal static string NonInteractiveParametersFooter {
            get {
                return ResourceManager.GetString("NonInteractiveParametersFooter", resourceCulture);
            }
        }

        internal static string NonInteractiveParametersHeader {
            get {
                return ResourceManager.GetString("NonInteractiveParametersHeader", resourceCulture);
            }
        }

        internal static string NonInteractiveParametersText {
            get {
                return ResourceManager.GetString("NonInteractiveParametersText", resourceCulture);
            }
        }

        internal static string NugetPackageNote {
            get {
                return ResourceManager.GetString("NugetPackageNote", resourceCulture);
            }
        }

        internal static string ObjectDataSourceText {
            get {
                return ResourceManager.GetString("ObjectDataSourceText", resourceCulture);
            }
        }

        internal static string ObjectDataSourceTextLink0Label {
            get {
                return ResourceManager.GetString("ObjectDataSourceTextLink0Label", resourceCulture);
            }
        }

        internal static string ObjectDataSourceTextLink0Url {
            get {
                return ResourceManager.GetString("ObjectDataSourceTextLink0Url", resourceCulture);
            }
        }

        internal static string Page {
            get {
                return ResourceManager.GetString("Page", resourceCulture);
            }
        }

        internal static string PageHeader {
            get {
                return ResourceManager.GetString("PageHeader", resourceCulture);
            }
        }

        internal static string PostgreSQLNugetLink {
            get {
                return ResourceManager.GetString("PostgreSQLNugetLink", resourceCulture);
            }
        }

        internal static string PostgreSQLNugetLinkLabel {
            get {
                return ResourceManager.GetString("PostgreSQLNugetLinkLabel", resourceCulture);
            }
        }

        internal static string RdlDashboard {
            get {
                return ResourceManager.GetString("RdlDashboard", resourceCulture);
            }
        }

        internal static string RdlMultiSection {
            get {
                return ResourceManager.GetString("RdlMultiSection", resourceCulture);
            }
        }

        internal static string Section {
            get {
                return ResourceManager.GetString("Section", resourceCulture);
            }
        }

        internal static string SQLiteNugetLink {
            get {
                return ResourceManager.GetString("SQLiteNugetLink", resourceCulture);
            }
        }

        internal static string SQLiteNugetLinkLabel {
            get {
                return ResourceManager.GetString("SQLiteNugetLinkLabel", resourceCulture);
            }
        }

        internal static string XLSNugetLink {
            get {
                return ResourceManager.GetString("XLSNugetLink", resourceCulture);
            }
        }

        internal static string XLSNugetLinkLabel {
            get {
                return ResourceManager.GetString("XLSNugetLinkLabel", resourceCulture);
            }
        }
    }
}
