/// <summary>
/// Collects the string constants that name related assemblies, namespaces and types, in three
/// forms: bare simple names, display names carrying the full public key, and full names carrying
/// version, culture and public key token. Two helpers build the last two forms for any simple name,
/// so a caller can pass a name from the lists below and get a string shaped like the hard-coded
/// ones. Nothing here loads or checks anything. Each string is only useful if its text matches
/// exactly, so one wrong character leaves a lookup finding nothing.
/// </summary>
internal static class AssemblyNames
{
    /// <summary>
    /// Token form of the strong-name key. It appears again, written out, inside each full name
    /// below and inside GetAssemblyFullName, so changing the key means editing all of those strings
    /// as well.
    /// </summary>
    public const string PublicKeyToken = "cc4967777c49a3ff";

    /// <summary>
    /// Simple name of an assembly whose token differs from the shared one above.
    /// </summary>
    public const string BlendAssemblyName = "Blend";
    /// <summary>
    /// This token is not the one the helpers append, so this assembly's full name has to be built
    /// by hand.
    /// </summary>
    public const string BlendAssemblyPublicToken = "31bf3856ad364e35";

    /// <summary>
    /// Strings in this group have the form "name, PublicKey=" followed by a hex string that repeats
    /// PublicKey further down. GetAssemblyInfo builds the same shape, so each entry could be
    /// rebuilt from a simple name.
    /// </summary>
    public const string StrykerCoreAssemblyInfo = "DataDynamics.Reports, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string Ar6CoreAssemblyInfo = "QuaveRen6, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    /// <summary>
    /// A simple name followed by the full public key is the form that InternalsVisibleToAttribute
    /// accepts for a strong-named friend assembly.
    /// </summary>
    public const string StrykerDocumentTestsAssemblyInfo = "GrapeCity.QuaveRen.Export.Document.Tests, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string WebDesignAssemblyInfo = "GrapeCity.QuaveRen.Web.Design.v9, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string ViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Win.v9, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string WpfViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Wpf.v9, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string PdfAssemblyInfo = "GrapeCity.QuaveRen.Export.Pdf.v9, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string WebAssemblyInfo = "GrapeCity.QuaveRen.Web.v9, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio.v9, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string DesignAssemblyInfo = "GrapeCity.QuaveRen.Design.Win.v9, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string CodeDomSerializerAssemblyInfo = "GrapeCity.QuaveRen.Serializer.v9, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// Full display names in the shape GetAssemblyFullName produces: simple name, version, neutral
    /// culture, then the shared token. The version text here equals VersionInfo.Version, but it is
    /// written out rather than referenced, so the two are edited separately.
    /// </summary>
    public const string WebDesignAssembly = "GrapeCity.QuaveRen.Web.Design.v9, Version=9.5.7547.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string DesignAssembly = "GrapeCity.QuaveRen.Design.Win.v9, Version=9.5.7547.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string CodeDomSerializerAssembly = "GrapeCity.QuaveRen.Serializer.v9, Version=9.5.7547.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string CalendarAssembly = "GrapeCity.QuaveRen.Calendar.v9, Version=9.5.7547.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string DashboardAssembly = "GrapeCity.QuaveRen.Dashboard.v9, Version=9.5.7547.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string OracleClientAssembly = "GrapeCity.QuaveRen.OracleClient.v9, Version=9.5.7547.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

    // assembly names
    public const string DiagnosticsAssemblyName = "GrapeCity.QuaveRen.Diagnostics.v9";
    /// <summary>
    /// Bare simple names with no version or key. They are suitable as the name argument to
    /// GetAssemblyInfo or GetAssemblyFullName.
    /// </summary>
    public const string VSPackageAssemblyName = "GrapeCity.QuaveRen.VisualStudio.v9";
    public const string CodeDomSerializerAssemblyName = "GrapeCity.QuaveRen.Serializer.v9";
    public const string ExtensibilityAssemblyName = "GrapeCity.QuaveRen.Extensibility.v9";
    public const string WebAssemblyName = "GrapeCity.QuaveRen.Web.v9";
    public const string WebDesignAssemblyName = "GrapeCity.QuaveRen.Web.Design.v9";
    public const string DesignAssemblyName = "GrapeCity.QuaveRen.Design.Win.v9";
    public const string WpfViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Wpf.v9";
    public const string ViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Win.v9";
    public const string ChartAssemblyName = "GrapeCity.QuaveRen.Chart.v9";
    public const string InteropAssemblyName = "GrapeCity.QuaveRen.Interop.v9";
    public const string Interop64AssemblyName = "GrapeCity.QuaveRen.Interop64.v9";
    public const string CoreAssemblyName = "GrapeCity.QuaveRen.v9";
    public const string SilverlightAssemblyName = "GrapeCity.QuaveRen.Viewer.Silverlight.v9";
    public const string DashboardAssemblyName = "GrapeCity.QuaveRen.Dashboard.v9";
    public const string CalendarAssemblyName = "GrapeCity.QuaveRen.Calendar.v9";
    public const string DocumentAssemblyName = "GrapeCity.QuaveRen.Document.v9";
    public const string OracleClientAssemblyName = "GrapeCity.QuaveRen.OracleClient.v9";
    
    // export assemblies
    public const string ExcelAssemblyName = "GrapeCity.QuaveRen.Export.Excel.v9";
    public const string WordAssemblyName = "GrapeCity.QuaveRen.Export.Word.v9";
    public const string HtmlAssemblyName = "GrapeCity.QuaveRen.Export.Html.v9";
    public const string XmlAssemblyName = "GrapeCity.QuaveRen.Export.Xml.v9";
    public const string PdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf.v9";
    /// <summary>
    /// This holds the same string as ExportDocumentAssemblyName below, so comparisons against
    /// either constant match the same assembly.
    /// </summary>
    public const string DdfAssemblyName = "GrapeCity.QuaveRen.Export.Document.v9";
    public const string ImageAssemblyName = "GrapeCity.QuaveRen.Export.Image.v9";
    public const string ImageUnsafeAssemblyName = "GrapeCity.QuaveRen.Export.Image.Unsafe.v9";
    public const string RdfAssemblyName = "GrapeCity.QuaveRen.Export.Rdf.v9";
    public const string XamlAssemblyName = "GrapeCity.QuaveRen.Export.Xaml.v9";
    public const string ExportDocumentAssemblyName = "GrapeCity.QuaveRen.Export.Document.v9";
    /// <summary>
    /// Unlike the other entries in this group, these three hold full display names rather than
    /// simple names, and their simple names lack the suffix the rest use.
    /// </summary>
    public const string WpfViewerExeAssemblyName =
        "GrapeCity.QuaveRen.WpfViewer, Version=9.5.7547.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string ViewerExeAssemblyName =
        "GrapeCity.QuaveRen.Viewer, Version=9.5.7547.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string DesignerExeAssemblyName =
        "GrapeCity.QuaveRen.Designer, Version=9.5.7547.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";


    // namespaces
    public const string DdrSortedEnumConverterNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Tools";
    /// <summary>
    /// Namespace prefixes. A type name built from one resolves only if the text matches the type's
    /// namespace exactly, because type lookup by name is case-sensitive by default.
    /// </summary>
    public const string DdrColorEditorsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor";

    // namespaces + client
    public const string ArDesignersNs = "GrapeCity.QuaveRen.Design.ArDesigner.Designers";
    public const string ArTypeEditorsNs = "GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors";
    public const string ArReportDesignerNs = "GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner";
    public const string WebViewerNs = "GrapeCity.QuaveRen.Web";
    public const string WebViewerDesignNs = "GrapeCity.QuaveRen.Web.Design";
    public const string WebHandlersNs = "GrapeCity.QuaveRen.Web.Handlers";
    public const string SilverlightControlsNs = "GrapeCity.QuaveRen.Controls";
    /// <summary>
    /// WpfControlsNs and SilverlightControlsNs hold the same string, so code that tests for one
    /// also matches the other.
    /// </summary>
    public const string WpfControlsNs = "GrapeCity.QuaveRen.Controls";
    public const string SectionControlsNs = "GrapeCity.QuaveRen.SectionReportModel";

    // classes
    public const string ActiveReportClass = "GrapeCity.QuaveRen.SectionReport";
    /// <summary>
    /// Fully qualified type names with no assembly part. Resolving one by name also needs its
    /// assembly, for instance through one of the full names above.
    /// </summary>
    public const string PageReportClass = "GrapeCity.QuaveRen.PageReport";
    public const string DesignSiteClass = "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite";

    // classes + interop
    public const string UOleObjectClass = "GrapeCity.QuaveRen.Interop.UOleObject";

    // classes + client
    public const string ARControlClass = "GrapeCity.QuaveRen.SectionReportModel.ARControl";
    public const string DdrControlClass = "GrapeCity.QuaveRen.PageReportModel.ReportComponent";
    /// <summary>
    /// Type names for classes looked up by string. Each must match the namespace and class name of
    /// the compiled type exactly.
    /// </summary>
    public const string ReportServiceClass = "GrapeCity.QuaveRen.Web.ReportService";
    public const string QuaveRenSettingsSectionClass = "GrapeCity.QuaveRen.Web.QuaveRenSettingsSection";
    public const string WebViewerHandlerClass = "GrapeCity.QuaveRen.Web.Handlers.ReportBinariesStreamer";
    public const string WebViewerControlClass = "GrapeCity.QuaveRen.Web.WebViewer";
    public const string EditorPaneClass = "GrapeCity.QuaveRen.VisualStudio.Editor.EditorPane";
    public const string WpfViewerClass = "GrapeCity.QuaveRen.Viewer.Wpf.Viewer";

    /// <summary>
    /// Exporter types for section reports. Each namespace begins with the matching export assembly
    /// name above, minus its suffix, followed by a Section segment.
    /// </summary>
    public const string ExcelExportClass = "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport";
    public const string WordExportClass = "GrapeCity.QuaveRen.Export.Word.Section.RtfExport";
    public const string HtmlExportClass = "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport";
    public const string XmlExportClass = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";
    public const string PdfExportClass = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";

    /// <summary>
    /// ExcelTDClass names a transformation device, and the rest name rendering extensions under a
    /// Page segment. DdfREClass is the exception, with no Page segment in its namespace.
    /// </summary>
    public const string ExcelTDClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelTransformationDevice";
    public 
        const string ExcelREClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension";
    public const string WordREClass = "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension";
    public const string HtmlREClass = "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension";
    public const string XmlREClass = "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension";
    public const string PdfREClass = "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension";
    public const string DdfREClass = "GrapeCity.QuaveRen.Export.Document.DocumentRenderingExtension";
    public const string ImageREClass = "GrapeCity.QuaveRen.Export.Image.Page.ImageRenderingExtension";

    /// <summary>
    /// The full public key as hex, which is what GetAssemblyInfo appends. The shorter
    /// PublicKeyToken is derived from this key by the strong-name hashing rule, so the two change
    /// together.
    /// </summary>
    public const string PublicKey =
        "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// Builds a display name that carries the full key. For example, GetAssemblyInfo("Foo") returns
    /// "Foo, PublicKey=" followed by the whole PublicKey string. The name goes in unchecked:
    /// string.Concat treats a null element as empty, so a null name yields a string that starts
    /// with the comma.
    /// </summary>
    public static string GetAssemblyInfo(string name)
    {
        return string.Concat(
            new[]
                {
                    name,
                    ", PublicKey=",
                    PublicKey
                });
    }

    /// <summary>
    /// Appends a fixed version, neutral culture and the shared token to name. For example,
    /// GetAssemblyFullName(CalendarAssemblyName) returns exactly the CalendarAssembly constant
    /// above. The version is written into this literal and not read from VersionInfo.
    /// </summary>
    public static string GetAssemblyFullName(string name)
    {
        return string.Concat(
            new[]
                {
                    name,
                    ", Version=9.5.7547.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"
                });
    }
}
