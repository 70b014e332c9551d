/*
 * Holds the string constants used to name the product's assemblies, namespaces and types, plus
 * three helpers that build assembly identity strings from a simple name. Identities come in two
 * shapes: display names with Version, Culture and PublicKeyToken, and "name, PublicKey=..."
 * strings that carry the full key and no version. The helpers only concatenate text and never
 * check their input. Being const, every value is copied into each consuming assembly when it
 * compiles, so an edit here takes effect only after those assemblies are rebuilt.
 */
using System;
using System.Linq;

// This internal class holds assembly strongly-names used by our various tools
// to resolve dependencies.
internal static class AssemblyNames
{
    #region Strongly-name assembly references

    /// <summary>
    /// GetAssemblyFullName appends this token. The literal full names further down repeat the same
    /// token as plain text rather than referring to this constant, so changing it means editing
    /// those strings too.
    /// </summary>
    public const string PublicKeyToken = "cc4967777c49a3ff";

    /// <summary>
    /// Blend's name and token are kept apart because its token differs from PublicKeyToken, so
    /// GetAssemblyFullName, which always appends PublicKeyToken, cannot build its identity.
    /// </summary>
    public const string BlendAssemblyName = "Blend";
    public const string BlendAssemblyPublicToken = "31bf3856ad364e35";

    /// <summary>
    /// A complete display name with its own version and token, independent of the helpers below.
    /// </summary>
    public const string DocumentFormatOpenXml = "DocumentFormat.OpenXml, Version=2.8.1.0, Culture=neutral, PublicKeyToken=8fb06cb64d019a17";

    //ViewerAssemblyInfo and DesignAssemblyInfo should contain public key because they are used for visual component.
    //They are inserted into the toolbox and deserialized to the report fro this description. 
    //So they should contain the public key.
    //Other assembly versions should be updated with every release.
    public const string ViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Win, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    /// <summary>
    /// Same text as GetAssemblyInfo(DesignAssemblyName). Because no Version part is present, the
    /// reference does not pin a release, but the embedded key must stay identical to PublicKey.
    /// </summary>
    public const string DesignAssemblyInfo = "GrapeCity.QuaveRen.Design.Win, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string WpfViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Wpf, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    public const string PdfAssemblyInfo = "GrapeCity.QuaveRen.Export.Pdf, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// Same pattern as the entries above: equal to GetAssemblyInfo(VSPackageAssemblyName).
    /// </summary>
    public const string VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";


    /// <summary>
    /// Matches what GetAssemblyFullName(DesignAssemblyName) returns, so the version text here and
    /// in the helper must change together.
    /// </summary>
    public const string DesignAssembly = "GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

    public const string CodeDomAssembly = "GrapeCity.QuaveRen.Serializer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

    /// <summary>
    /// The prefix equals InteropAssemblyName, and the rest repeats the helper's version and token.
    /// </summary>
    public const string InteropAssembly = "GrapeCity.QuaveRen.Interop, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

    #endregion


    #region AssemblyName

    // Web
    public const string WebViewerCommonAssemblyName = "GrapeCity.QuaveRen.Web.Viewer";
    /// <summary>
    /// Simple names only; pass them to GetAssemblyFullName or GetAssemblyInfo when a strong
    /// reference is needed.
    /// </summary>
    public const string WebFormsViewerAssemblyName = "GrapeCity.QuaveRen.Web";
    public const string MVC5ViewerAssemblyName = "GrapeCity.QuaveRen.Aspnet.Viewer";
    public const string CoreMVCViewerAssemblyName = "GrapeCity.QuaveRen.Aspnetcore.Viewer";
    public const string MVC5DesignerAssemblyName = "GrapeCity.QuaveRen.Aspnet.Designer";
    public const string CoreMVCDesignerAssemblyName = "GrapeCity.QuaveRen.Aspnetcore.Designer";

    // VS package
    public const string VSPackageAssemblyName = "GrapeCity.QuaveRen.VisualStudio";

    public const string WebFormsViewerDesignAssemblyName = "GrapeCity.QuaveRen.Web.Design";
    public const string DesignAssemblyName = "GrapeCity.QuaveRen.Design.Win";
    public const string WpfViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Wpf";
    public const string ViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Win";
    public const string ChartAssemblyName = "GrapeCity.QuaveRen.Chart";
    public const string InteropAssemblyName = "GrapeCity.QuaveRen.Interop";
    /// <summary>
    /// This is the shortest name and a prefix of every other product name, so prefix or StartsWith
    /// matching against it also hits all the others.
    /// </summary>
    public const string CoreAssemblyName = "GrapeCity.QuaveRen";
    public const string DocumentAssemblyName = "GrapeCity.QuaveRen.Document";
    public const string CodeDomAssemblyName = "GrapeCity.QuaveRen.Serializer";


    // Exports
    public const string ExcelAssemblyName = "GrapeCity.QuaveRen.Export.Excel";
    public const string WordAssemblyName = "GrapeCity.QuaveRen.Export.Word";
    public const string HtmlAssemblyName = "GrapeCity.QuaveRen.Export.Html";
    public const string XmlAssemblyName = "GrapeCity.QuaveRen.Export.Xml";
    // AR export also uses this assembly to export CSV and JSON
    public const string CsvAssemblyName = XmlAssemblyName;
    /// <summary>
    /// CSV and JSON alias the Xml export name, so a set or dictionary keyed by these values holds
    /// one entry for all three formats.
    /// </summary>
    public const string JsonAssemblyName = XmlAssemblyName;
    /// <summary>
    /// PdfAssemblyInfo is this name in its PublicKey form.
    /// </summary>
    public const string PdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf";
    public const string ImageAssemblyName = "GrapeCity.QuaveRen.Export.Image";
    public const string RdfAssemblyName = "GrapeCity.QuaveRen.Export.Rdf";
    // RDL core assemblies
    public const string DataProvidersCoreAssemblyName = "GrapeCity.QuaveRen.Core.DataProviders";
    /// <summary>
    /// The "Core." segment separates these from the export names above, e.g. ExcelAssemblyName ends
    /// "Export.Excel" while ExcelCoreAssemblyName ends "Core.Export.Excel.Page".
    /// </summary>
    public const string RdlCoreAssemblyName = "GrapeCity.QuaveRen.Core.Rdl";
    public const string RenderingCoreAssemblyName = "GrapeCity.QuaveRen.Core.Rendering";
    public const string DrawingGdiCoreAssemblyName = "GrapeCity.QuaveRen.Core.Drawing.Gdi";
    public const string DrawingGcCoreAssemblyName = "GrapeCity.QuaveRen.Core.Drawing.Gc";
    public const string ExcelCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Excel.Page";
    public const string WordCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Word.Page";
    public const string HtmlCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Html.Page";
    public const string TextCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Text.Page";
    public const string PdfCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Pdf.Page";
    public const string ImageCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Image.Page";
    public const string SvgCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Svg.Page";


    // Executables
    public const string WpfViewerExeAssemblyName = "GrapeCity.QuaveRen.WpfViewer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    /// <summary>
    /// Executable names differ from the library names: this one is "GrapeCity.QuaveRen.Viewer",
    /// whereas ViewerAssemblyName is "GrapeCity.QuaveRen.Viewer.Win".
    /// </summary>
    public const string ViewerExeAssemblyName = "GrapeCity.QuaveRen.Viewer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string DesignerExeAssemblyName = "GrapeCity.QuaveRen.DesignerClassic, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string AdvancedDesignerExeAssemblyName = "GrapeCity.QuaveRen.Designer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";


    #endregion // AssemblyName


    #region Some locations

    // For deserialization from xml a fully-qualified type name should contain assembly name info too.


    public const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// Has the same text as CodeDomAssemblyName but names a namespace; the two are separate
    /// constants so either can change alone.
    /// </summary>
    public const string CodeDomNs = "GrapeCity.QuaveRen.Serializer";

    public const string DdrSortedEnumConverterNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Tools";
    public const string DdrColorEditorsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor";
    public const string ArDesignersNs = "GrapeCity.QuaveRen.Design.ArDesigner.Designers";
    public const string ArTypeEditorsNs = "GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors";
    public const string ArReportDesignerNs = "GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner";
    public const string SectionControlsNs = "GrapeCity.QuaveRen.SectionReportModel";

    /// <summary>
    /// Namespace-qualified type names with no assembly part. Type.GetType searches only the calling
    /// assembly and the core library for such a name, so other assemblies need ", " plus an
    /// identity appended, e.g. ActiveReportClass + ", " + GetAssemblyFullName(CoreAssemblyName).
    /// </summary>
    public const string ActiveReportClass = "GrapeCity.QuaveRen.SectionReport";
    public const string PageReportClass = "GrapeCity.QuaveRen.PageReport";
    public const string DesignSiteClass = "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite";
    public const string UOleObjectClass = "GrapeCity.QuaveRen.Interop.UOleObject";
    public const string ARControlClass = "GrapeCity.QuaveRen.SectionReportModel.ARControl";
    public const string DdrControlClass = "GrapeCity.QuaveRen.PageReportModel.ReportComponent";
    public const string WinViewerClass = "GrapeCity.QuaveRen.Viewer.Win.Viewer";
    public const string WinDesignerClass = "GrapeCity.QuaveRen.Design.Designer";
    public const string WebViewerControlClass = "GrapeCity.QuaveRen.Web.WebViewer";
    public const string WpfViewerClass = "GrapeCity.QuaveRen.Viewer.Wpf.Viewer";
    public const string ExcelExportClass = "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport";
    public const string WordExportClass = "GrapeCity.QuaveRen.Export.Word.Section.RtfExport";
    public const string HtmlExportClass = "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport";
    public const string XmlExportClass = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";
    public const string PdfExportClass = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";
    /// <summary>
    /// The Excel transformation device and rendering extension share the Export.Excel.Page
    /// namespace.
    /// </summary>
    public const string ExcelTDClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelTransformationDevice";
    public const string ExcelREClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension";
    public const string WordREClass = "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension";
    public const string HtmlREClass = "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension";
    public const string XmlREClass = "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension";
    /// <summary>
    /// CSV and JSON rendering extensions live in an Export.Text.Page namespace, while
    /// CsvAssemblyName and JsonAssemblyName point at the Xml export assembly; the namespace alone
    /// does not tell which assembly to load.
    /// </summary>
    public const string CsvREClass = "GrapeCity.QuaveRen.Export.Text.Page.CsvRenderingExtension";
    public const string JsonREClass = "GrapeCity.QuaveRen.Export.Text.Page.JsonRenderingExtension";
    public const string PdfREClass = "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension";
    public const string ImageREClass = "GrapeCity.QuaveRen.Export.Image.Page.ImageRenderingExtension";


    /// <summary>
    /// Returns name and info about the assembly
    /// </summary>
    /// <param name="name">Name of the assembly</param>
    /// <returns>Name and info</returns>
    public static string GetAssemblyInfo(string name)
    {
        // For example, GetAssemblyInfo(PdfAssemblyName) yields exactly PdfAssemblyInfo. A null
        // name concatenates as empty text, giving a string that starts with ", PublicKey=".
        return name + ", PublicKey=" + PublicKey;
    }

    /// <summary>
    /// Returns the full assembly name
    /// </summary>
    /// <param name="name">Name of the assembly</param>
    /// <returns>Strongly-name assembly reference</returns>
    public static string GetAssemblyFullName(string name)
    {
        // The version here is a literal that must match the one repeated in DesignAssembly,
        // CodeDomAssembly, InteropAssembly and the executable names.
        // GetAssemblyFullName(InteropAssemblyName) returns InteropAssembly exactly.
        return name + ", Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    }

    ///<summary>
    ///Returns the full assembly name specified by version string.
    ///</summary>
    ///<param name="name">Name of the assembly.</param>
    ///<param name="version">AssemblyVersion.</param>
    ///<returns>Strongly-name assembly reference.</returns>
    public static string GetAssemblyFullName(string name, string version)
    {
        // The version is inserted verbatim; a null version yields "Version=," with nothing after
        // the equals sign, and no format check is made.
        return name + ", Version=" + version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    }

    #endregion // Some locations
}
