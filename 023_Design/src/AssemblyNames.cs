/*
 * Provides the string constants that name this product's assemblies, namespaces and types in three
 * forms: bare simple names; full display names with a fixed version, neutral culture and
 * PublicKeyToken; and names paired with a full hex public key. GetAssemblyFullName and
 * GetAssemblyInfo build the second and third forms from a simple name at run time. The licx editor
 * in this document combines the class-name constants with GetAssemblyFullName to form license
 * lines. Because these are const fields, their values are copied into each assembly that reads
 * them when it is compiled, so a change takes effect there only after a rebuild.
 */
using System;

/// <summary>
/// Holds assembly names and corresponding public tokens.
/// </summary>
internal static class AssemblyNames
{
    /// <summary>
    /// Read by GetAssemblyFullName and also written out by hand inside every full display name
    /// constant below, so a new value here must be copied into those literals too or the two forms
    /// will disagree.
    /// </summary>
    public const string PublicKeyToken = "cc4967777c49a3ff";
    /// <summary>
    /// This name and the token on the next line form a separate pair: neither helper reads them,
    /// and the token differs from PublicKeyToken, so GetAssemblyFullName cannot produce names that
    /// carry it.
    /// </summary>
    public const string BlendAssemblyName = "Blend";
    public const string BlendAssemblyPublicToken = "31bf3856ad364e35";
    /// <summary>
    /// Each *AssemblyInfo constant pairs a simple assembly name with a full hex public key, in the
    /// 'name, PublicKey=key' shape that GetAssemblyInfo returns. They are spelled out as literals
    /// because a const may only be initialised with a compile-time constant and a method call is
    /// not one; the same holds for the full display names further down.
    /// </summary>
    public const string StrykerCoreAssemblyInfo = "DataDynamics.Reports, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string Ar6CoreAssemblyInfo = "QuaveRen6, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string StrykerDocumentTestsAssemblyInfo = "GrapeCity.QuaveRen.Export.Document.Tests, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    /// <summary>
    /// In every entry the text before the first comma is the assembly's simple name, and the text
    /// after ', PublicKey=' is a separate copy of a key, so replacing a key means editing each
    /// line.
    /// </summary>
    public const string WebDesignAssemblyInfo = "GrapeCity.QuaveRen.Web.Design.v10, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string ViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Win.v10, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string ViewerExeAssemblyInfo = "GrapeCity.QuaveRen.Viewer, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string DesignAssemblyInfo = "GrapeCity.QuaveRen.Design.Win.v10, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string DesignerExeAssemblyInfo = "GrapeCity.QuaveRen.Designer, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string WpfViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Wpf.v10, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string WpfViewerExeAssemblyInfo = "GrapeCity.QuaveRen.WpfViewer, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string PdfAssemblyInfo = "GrapeCity.QuaveRen.Export.Pdf.v10, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string WebAssemblyInfo = "GrapeCity.QuaveRen.Web.v10, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio.v10, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string CodeDomSerializerAssemblyInfo = "GrapeCity.QuaveRen.Serializer.v10, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// From here the *Assembly constants hold full display names, and each equals
    /// GetAssemblyFullName applied to the matching simple name: for DesignAssemblyName the call
    /// appends the fixed version, 'Culture=neutral' and PublicKeyToken, and the result is exactly
    /// DesignAssembly.
    /// </summary>
    public const string WebDesignAssembly = "GrapeCity.QuaveRen.Web.Design.v10, Version=10.2.8627.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string DesignAssembly = "GrapeCity.QuaveRen.Design.Win.v10, Version=10.2.8627.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string CodeDomSerializerAssembly = "GrapeCity.QuaveRen.Serializer.v10, Version=10.2.8627.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string CalendarAssembly = "GrapeCity.QuaveRen.Calendar.v10, Version=10.2.8627.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string DashboardAssembly = "GrapeCity.QuaveRen.Dashboard.v10, Version=10.2.8627.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string OracleClientAssembly = "GrapeCity.QuaveRen.OracleClient.v10, Version=10.2.8627.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    /// <summary>
    /// Simple names with no version, culture or key. This is the form AddLicxEntry compares with a
    /// project reference's Name after it cuts a full display name at its first comma.
    /// </summary>
    public const string DiagnosticsAssemblyName = "GrapeCity.QuaveRen.Diagnostics.v10";
    public const string VSPackageAssemblyName = "GrapeCity.QuaveRen.VisualStudio.v10";
    public const string CodeDomSerializerAssemblyName = "GrapeCity.QuaveRen.Serializer.v10";
    public const string ExtensibilityAssemblyName = "GrapeCity.QuaveRen.Extensibility.v10";
    public const string WebAssemblyName = "GrapeCity.QuaveRen.Web.v10";
    public const string WebDesignAssemblyName = "GrapeCity.QuaveRen.Web.Design.v10";
    public const string DesignAssemblyName = "GrapeCity.QuaveRen.Design.Win.v10";
    public const string WpfViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Wpf.v10";
    public const string ViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Win.v10";
    public const string ChartAssemblyName = "GrapeCity.QuaveRen.Chart.v10";
    public const string InteropAssemblyName = "GrapeCity.QuaveRen.Interop.v10";
    public const string Interop64AssemblyName = "GrapeCity.QuaveRen.Interop64.v10";
    public const string CoreAssemblyName = "GrapeCity.QuaveRen.v10";
    public const string SilverlightAssemblyName = "GrapeCity.QuaveRen.Viewer.Silverlight.v10";
    public const string DashboardAssemblyName = "GrapeCity.QuaveRen.Dashboard.v10";
    public const string CalendarAssemblyName = "GrapeCity.QuaveRen.Calendar.v10";
    public const string DocumentAssemblyName = "GrapeCity.QuaveRen.Document.v10";
    public const string OracleClientAssemblyName = "GrapeCity.QuaveRen.OracleClient.v10";
    public const string ExcelAssemblyName = "GrapeCity.QuaveRen.Export.Excel.v10";
    public const string WordAssemblyName = "GrapeCity.QuaveRen.Export.Word.v10";
    public const string HtmlAssemblyName = "GrapeCity.QuaveRen.Export.Html.v10";
    public const string XmlAssemblyName = "GrapeCity.QuaveRen.Export.Xml.v10";
    /// <summary>
    /// LicensesLicxEditor passes this, together with WebAssemblyName, to GetAssemblyFullName to
    /// build the assembly half of a licx line, so changing either one changes the lines that editor
    /// writes and looks for.
    /// </summary>
    public const string PdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf.v10";
    /// <summary>
    /// Holds the same text as ExportDocumentAssemblyName, so code may use either constant for that
    /// assembly.
    /// </summary>
    public const string DdfAssemblyName = "GrapeCity.QuaveRen.Export.Document.v10";
    public const string ImageAssemblyName = "GrapeCity.QuaveRen.Export.Image.v10";
    public const string ImageUnsafeAssemblyName = "GrapeCity.QuaveRen.Export.Image.Unsafe.v10";
    public const string RdfAssemblyName = "GrapeCity.QuaveRen.Export.Rdf.v10";
    public const string XamlAssemblyName = "GrapeCity.QuaveRen.Export.Xaml.v10";
    public const string ExportDocumentAssemblyName = "GrapeCity.QuaveRen.Export.Document.v10";
    /// <summary>
    /// These three *ExeAssemblyName constants hold full display names with version, culture and
    /// token, not bare simple names, so passing one to GetAssemblyFullName would repeat those
    /// parts.
    /// </summary>
    public const string WpfViewerExeAssemblyName = "GrapeCity.QuaveRen.WpfViewer, Version=10.2.8627.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string ViewerExeAssemblyName = "GrapeCity.QuaveRen.Viewer, Version=10.2.8627.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"; 
    public const string DesignerExeAssemblyName = "GrapeCity.QuaveRen.Designer, Version=10.2.8627.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    /// <summary>
    /// Namespace strings only, with no type or assembly part; SilverlightControlsNs and
    /// WpfControlsNs hold the same value.
    /// </summary>
    public const string DdrSortedEnumConverterNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Tools";
    public const string DdrColorEditorsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor";
    public const string ArDesignersNs = "GrapeCity.QuaveRen.Design.ArDesigner.Designers";
    public const string ArTypeEditorsNs = "GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors";
    public const string ArReportDesignerNs = "GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner";
    public const string WebViewerNs = "GrapeCity.QuaveRen.Web";
    public const string WebViewerDesignNs = "GrapeCity.QuaveRen.Web.Design";
    public const string WebHandlersNs = "GrapeCity.QuaveRen.Web.Handlers";
    public const string SilverlightControlsNs = "GrapeCity.QuaveRen.Controls";
    public const string WpfControlsNs = "GrapeCity.QuaveRen.Controls";
    public const string SectionControlsNs = "GrapeCity.QuaveRen.SectionReportModel";
    /// <summary>
    /// Namespace-qualified type names with no assembly part. LicensesLicxEditor pairs
    /// PdfExportClass and WebViewerControlClass with a full display name to form 'type, assembly'
    /// licx lines, and compares existing lines against that exact text.
    /// </summary>
    public const string ActiveReportClass = "GrapeCity.QuaveRen.SectionReport";
    public const string PageReportClass = "GrapeCity.QuaveRen.PageReport";
    public const string DesignSiteClass = "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite";
    public const string UOleObjectClass = "GrapeCity.QuaveRen.Interop.UOleObject";
    public const string ARControlClass = "GrapeCity.QuaveRen.SectionReportModel.ARControl";
    public const string DdrControlClass = "GrapeCity.QuaveRen.PageReportModel.ReportComponent";
    public const string ReportServiceClass = "GrapeCity.QuaveRen.Web.ReportService";
    public const string QuaveRenSettingsSectionClass = "GrapeCity.QuaveRen.Web.QuaveRenSettingsSection";
    public const string WebViewerHandlerClass = "GrapeCity.QuaveRen.Web.Handlers.ReportBinariesStreamer";
    public const string WebViewerControlClass = "GrapeCity.QuaveRen.Web.WebViewer";
    public const string EditorPaneClass = "GrapeCity.QuaveRen.VisualStudio.Editor.EditorPane";
    public const string WpfViewerClass = "GrapeCity.QuaveRen.Viewer.Wpf.Viewer";
    public const string ExcelExportClass = "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport";
    public const string WordExportClass = "GrapeCity.QuaveRen.Export.Word.Section.RtfExport";
    public const string HtmlExportClass = "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport";
    public const string XmlExportClass = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";
    public const string PdfExportClass = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";
    /// <summary>
    /// The names below point to rendering extensions and one transformation device, most under
    /// '.Page' namespaces with DdfREClass the exception, while the export classes above all sit
    /// under '.Section' namespaces.
    /// </summary>
    public const string ExcelTDClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelTransformationDevice";
    public const string ExcelREClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension";
    public const string WordREClass = "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension";
    public const string HtmlREClass = "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension";
    public const string XmlREClass = "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension";
    public const string PdfREClass = "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension";
    public const string DdfREClass = "GrapeCity.QuaveRen.Export.Document.DocumentRenderingExtension";
    public const string ImageREClass = "GrapeCity.QuaveRen.Export.Image.Page.ImageRenderingExtension";

    #region Assemblies

    /// <summary>
    /// Read only by GetAssemblyInfo; the *AssemblyInfo literals near the top carry their own copies
    /// of a key, so a change here does not reach them.
    /// </summary>
    public const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// Builds 'name, PublicKey=key' by plain concatenation with no checks. The name is used
    /// verbatim, and a null name contributes nothing because C# string concatenation treats null as
    /// empty, so the result then starts with ', PublicKey='. For example,
    /// GetAssemblyInfo(PdfAssemblyName) returns PdfAssemblyName followed by ', PublicKey=' and the
    /// key.
    /// </summary>
    public static string GetAssemblyInfo(string name)
    {
        return name + ", PublicKey=" + PublicKey;
    }

    /// <summary>
    /// Builds a full display name from a simple name: GetAssemblyFullName(WebAssemblyName) returns
    /// WebAssemblyName followed by ', Version=', the fixed version, ', Culture=neutral,
    /// PublicKeyToken=' and PublicKeyToken. The version is a literal here and in every full-name
    /// constant above, so a version change must be made in all of those places. Passing a name that
    /// already has these parts duplicates them.
    /// </summary>
    public static string GetAssemblyFullName(string name)
    {
        return name + ", Version=10.2.8627.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    }

    #endregion
}
