/*
 * Holds the strings this code base uses for its assembly names, namespaces and type names. Most
 * are joined by const concatenation, so each combined value is fixed at compile time. Full display
 * names join a simple name with a version, neutral culture and PublicKeyToken. The *AssemblyInfo
 * strings instead join a simple name with the full PublicKey, which is the form InternalsVisibleTo
 * accepts. GetAssemblyInfo and GetAssemblyFullName build the same two forms at run time for any
 * name, while AssemblyInfo reads the executing assembly's major version to build a registry-style
 * key path.
 */
using System;
using System.Reflection;

internal static class AssemblyNames
{
    /// <summary>
    /// Token appended to the full display name of each of the product's own assemblies below and by
    /// both GetAssemblyFullName overloads; the other two tokens in this class are separate values.
    /// </summary>
    public const string PublicKeyToken = "cc4967777c49a3ff";
    public const string BlendAssemblyName = "Blend";
    /// <summary>
    /// Kept apart from PublicKeyToken; nothing in this class combines it with BlendAssemblyName or
    /// any other name.
    /// </summary>
    public const string BlendAssemblyPublicToken = "31bf3856ad364e35";
    /// <summary>
    /// A complete display name with its own version and token written inline, so it does not follow
    /// PublicKeyToken or the version used elsewhere in this class.
    /// </summary>
    public const string DocumentFormatOpenXml = "DocumentFormat.OpenXml, Version=3.0.1.0, Culture=neutral, PublicKeyToken=8fb06cb64d019a17";
    /// <summary>
    /// Refers to PublicKey, declared further down; constants may refer forward because the compiler
    /// resolves them regardless of order, as long as they form no cycle.
    /// GetAssemblyInfo(ViewerAssemblyName) returns the same string.
    /// </summary>
    public const string ViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Win, PublicKey=" + PublicKey;
    public const string DesignAssemblyInfo = "GrapeCity.QuaveRen.Design.Win, PublicKey=" + PublicKey;
    public const string WpfViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Wpf, PublicKey=" + PublicKey;
    public const string PdfAssemblyInfo = "GrapeCity.QuaveRen.Export.Pdf, PublicKey=" + PublicKey;
    public const string VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio, PublicKey=" + PublicKey;


    /// <summary>
    /// Each of these repeats the version literal that GetAssemblyFullName(string) also uses, so
    /// GetAssemblyFullName(CoreAssemblyName) equals CoreAssembly; a version change must be made in
    /// every copy to keep them equal.
    /// </summary>
    public const string CoreAssembly = CoreAssemblyName + ", Version=17.3.0.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    public const string WinCoreAssembly = WinCoreAssemblyName + ", Version=17.3.0.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    public const string WinPdfAssembly = WinPdfAssemblyName + ", Version=17.3.0.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    public const string WinImageAssembly = WinImageAssemblyName + ", Version=17.3.0.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    public const string ViewerAssembly = ViewerAssemblyName + ", Version=17.3.0.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    public const string DesignAssembly = DesignAssemblyName + ", Version=17.3.0.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    public const string CodeDomAssembly = CodeDomAssemblyName + ", Version=17.3.0.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    /// <summary>
    /// Qualifying PublicKeyToken with the class name gives the same constant as the unqualified
    /// references above.
    /// </summary>
    public const string InteropAssembly = InteropAssemblyName + ", Version=17.3.0.0, Culture=neutral, PublicKeyToken=" + AssemblyNames.PublicKeyToken;

    // AR assemblies
    // Web Viewer
    public const string WebViewerCommonAssemblyName = "GrapeCity.QuaveRen.Web.Viewer";
    /// <summary>
    /// Simple names without version, culture or token; the versioned constants and the runtime
    /// builders take these as input.
    /// </summary>
    public const string WebFormsViewerAssemblyName = "GrapeCity.QuaveRen.Web";
    public const string MVC5ViewerAssemblyName = "GrapeCity.QuaveRen.Aspnet.Viewer";
    public const string CoreMVCViewerAssemblyName = "GrapeCity.QuaveRen.Aspnetcore.Viewer";
    public const string MVC5DesignerAssemblyName = "GrapeCity.QuaveRen.Aspnet.Designer";
    public const string CoreMVCDesignerAssemblyName = "GrapeCity.QuaveRen.Aspnetcore.Designer";
    public const string VSPackageAssemblyName = "GrapeCity.QuaveRen.VisualStudio";
    public const string WebFormsViewerDesignAssemblyName = "GrapeCity.QuaveRen.Web.Design";
    /// <summary>
    /// DesignAssembly is built from this name, but DesignAssemblyInfo spells the same text out
    /// again, so a rename must touch both.
    /// </summary>
    public const string DesignAssemblyName = "GrapeCity.QuaveRen.Design.Win";
    public const string WpfViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Wpf";

    /// <summary>
    /// The name of WinForms viewer assembly, which is <c>GrapeCity.QuaveRen.Viewer.Win</c>.
    /// </summary>
    public const string ViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Win";
    public const string ViewerCommonAssemblyName = "GrapeCity.QuaveRen.Viewer.Common";
    public const string ChartAssemblyName = "GrapeCity.QuaveRen.Chart";
    public const string ChartWinAssemblyName = "GrapeCity.QuaveRen.Chart.Win";
    public const string InteropAssemblyName = "GrapeCity.QuaveRen.Interop";
    /// <summary>
    /// Most other names here begin with this text, but each spells the prefix out rather than
    /// building on this constant.
    /// </summary>
    public const string CoreAssemblyName = "GrapeCity.QuaveRen";
    public const string WinCoreAssemblyName = "GrapeCity.QuaveRen.Win";
    public const string WinPdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf.Win";
    public const string WinImageAssemblyName = "GrapeCity.QuaveRen.Export.Image.Win";
    public const string CodeDomAssemblyName = "GrapeCity.QuaveRen.Serializer";

    public const string ExcelAssemblyName = "GrapeCity.QuaveRen.Export.Excel";
    public const string SpreadBuilderAssemblyName = "GrapeCity.QuaveRen.SpreadBuilder";
    public const string WordAssemblyName = "GrapeCity.QuaveRen.Export.Word";
    public const string HtmlAssemblyName = "GrapeCity.QuaveRen.Export.Html";
    public const string XmlAssemblyName = "GrapeCity.QuaveRen.Export.Xml";
    /// <summary>
    /// Csv, Json and Txt all alias the Xml export assembly name, so the four formats resolve to one
    /// assembly and changing XmlAssemblyName moves all four; their rendering extension classes
    /// below sit in an Export.Text.Page namespace instead.
    /// </summary>
    public const string CsvAssemblyName = XmlAssemblyName;
    public const string JsonAssemblyName = XmlAssemblyName;
    public const string TxtAssemblyName = XmlAssemblyName;
    public const string PdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf";
    public const string ImageAssemblyName = "GrapeCity.QuaveRen.Export.Image";
    public const string RdfAssemblyName = "GrapeCity.QuaveRen.Export.Rdf";
    /// <summary>
    /// These differ from similarly named ones above by a Core segment and, for exports, a trailing
    /// Page segment, e.g. PdfAssemblyName against PdfCoreAssemblyName.
    /// </summary>
    public const string DataProvidersCoreAssemblyName = "GrapeCity.QuaveRen.Core.DataProviders";
    public const string RdlCoreAssemblyName = "GrapeCity.QuaveRen.Core.Rdl";
    public const string RenderingCoreAssemblyName = "GrapeCity.QuaveRen.Core.Rendering";
    public const string DrawingGdiCoreAssemblyName = "GrapeCity.QuaveRen.Core.Drawing.Gdi";
    public const string DocumentDrawingGdiAssemblyName = "GrapeCity.QuaveRen.Core.Document.Drawing.Gdi";
    public const string DrawingGcCoreAssemblyName = "GrapeCity.QuaveRen.Core.Drawing.Gc";
    public const string ExcelCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Excel.Page";
    public const string WordCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Word.Page";
    public const string HtmlCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Html.Page";
    public const string TextCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Text.Page";
    public const string PdfCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Pdf.Page";
    public const string ImageCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Image.Page";
    public const string SvgCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Svg.Page";
    public const string ScriptingAssemblyName = "GrapeCity.QuaveRen.Core.Scripting";
    public const string CoreDocumentAssemblyName = "GrapeCity.QuaveRen.Core.Document";
    // AR EXE names
    public const string WpfViewerExeAssemblyName = "GrapeCity.QuaveRen.WpfViewer, Version=17.3.0.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    /// <summary>
    /// Executable names are written inline with version and PublicKeyToken rather than built from a
    /// separate simple-name constant.
    /// </summary>
    public const string ViewerExeAssemblyName = "GrapeCity.QuaveRen.Viewer, Version=17.3.0.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    /// <summary>
    /// Name of the AR2/3 DDR designer's executable, which is <c>GrapeCity.QuaveRen.DesignerClassic</c>.
    /// </summary>
    public const string DesignerExeAssemblyName = "GrapeCity.QuaveRen.DesignerClassic, Version=17.3.0.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    /// <summary>
    /// Name of the AR4's DDR designer's executable, which is <c>GrapeCity.QuaveRen.Designer</c>.
    /// </summary>
    public const string AdvancedDesignerExeAssemblyName = "GrapeCity.QuaveRen.Designer, Version=17.3.0.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    /// <summary>
    /// CodeDomNs holds the same text as CodeDomAssemblyName but as an independent literal, so
    /// changing one does not change the other.
    /// </summary>
    public const string CodeDomNs = "GrapeCity.QuaveRen.Serializer";
    public const string DdrToolsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Tools";
    public const string DdrColorEditorsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor";
    public const string ArDesignersNs = "GrapeCity.QuaveRen.Design.ArDesigner.Designers";
    public const string ArTypeEditorsNs = "GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors";
    public const string ArReportDesignerNs = "GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner";
    public const string SectionControlsNs = "GrapeCity.QuaveRen.SectionReportModel";
    /// <summary>
    /// Full type names; joined by a comma with an assembly full name they form an
    /// assembly-qualified name.
    /// </summary>
    public const string ActiveReportClass = "GrapeCity.QuaveRen.SectionReport";
    public const string PageReportClass = "GrapeCity.QuaveRen.PageReport";
    public const string DesignSiteClass = "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite";
    public const string UOleObjectClass = "GrapeCity.QuaveRen.Interop.UOleObject";
    /// <summary>
    /// AR3 Section Report report item base class.
    /// </summary>
    public const string ARControlClass = "GrapeCity.QuaveRen.SectionReportModel.ARControl";
    /// <summary>
    /// Managed PageReport report item base class.
    /// </summary>
    public const string DdrControlClass = "GrapeCity.QuaveRen.PageReportModel.ReportComponent";
    public const string WinViewerClass = "GrapeCity.QuaveRen.Viewer.Win.Viewer";
    public const string WinDesignerClass = "GrapeCity.QuaveRen.Design.Designer";
    public const string WebViewerControlClass = "GrapeCity.QuaveRen.Web.WebViewer";
    public const string WpfViewerClass = "GrapeCity.QuaveRen.Viewer.Wpf.Viewer";

    /// <summary>
    /// Those under a Section namespace form one set, and the RenderingExtension types under Page
    /// namespaces another; XmlExportClass names a type called TextExport.
    /// </summary>
    public const string TiffExportClass = "GrapeCity.QuaveRen.Export.Image.Tiff.Section.TiffExport";
    public const string ExcelExportClass = "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport";
    public const string WordExportClass = "GrapeCity.QuaveRen.Export.Word.Section.RtfExport";
    public const string HtmlExportClass = "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport";
    public const string XmlExportClass = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";
    public const string PdfExportClass = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";
    /// <summary>
    /// Excel has two page-side types, a transformation device and a rendering extension, in the
    /// same namespace.
    /// </summary>
    public const string ExcelTDClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelTransformationDevice";
    public const string ExcelREClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension";
    public const string WordREClass = "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension";
    public const string HtmlREClass = "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension";
    public const string XmlREClass = "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension";
    public const string CsvREClass = "GrapeCity.QuaveRen.Export.Text.Page.CsvRenderingExtension";
    public const string JsonREClass = "GrapeCity.QuaveRen.Export.Text.Page.JsonRenderingExtension";
    public const string TxtREClass = "GrapeCity.QuaveRen.Export.Text.Page.TxtRenderingExtension";
    public const string PdfREClass = "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension";
    public const string ImageREClass = "GrapeCity.QuaveRen.Export.Image.Page.ImageRenderingExtension";
    /// <summary>
    /// RdfREClass sits directly under Export.Rdf with no Page segment, and RdfAssemblyName has no
    /// Core counterpart.
    /// </summary>
    public const string RdfREClass = "GrapeCity.QuaveRen.Export.Rdf.RdfRenderingExtension";

    /// <summary>
    /// Full public key in hex, appended after "PublicKey=" by GetAssemblyInfo and the *AssemblyInfo
    /// constants; PublicKeyToken is a separate constant and is not derived from this string in
    /// code.
    /// </summary>
    public const string PublicKey =
        "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// Runtime form of the *AssemblyInfo constants. A null name concatenates as an empty string,
    /// giving a value that starts with ", PublicKey=".
    /// </summary>
    public static string GetAssemblyInfo(string name)
    {
        return name + ", PublicKey=" + PublicKey;
    }

    /// <summary>
    /// Runtime form of the versioned constants above, using the same version literal.
    /// </summary>
    public static string GetAssemblyFullName(string name)
    {
        return name + ", Version=17.3.0.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    }

    /// <summary>
    /// The version is inserted verbatim with no format check; e.g. name "X" and version "1.2" give
    /// "X, Version=1.2, Culture=neutral, PublicKeyToken=" followed by the token.
    /// </summary>
    public static string GetAssemblyFullName(string name, string version)
    {
        return name + ", Version=" + version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
    }
}

/// <summary>
/// Unlike AssemblyNames, two members here are computed when the type initializes rather than at
/// compile time.
/// </summary>
internal static class AssemblyInfo
{
    /// <summary>
    /// Read once at type initialization from the assembly containing this code, not from the
    /// caller's or entry assembly. The field is not readonly, yet assigning it later does not
    /// update QuaveRenKey.
    /// </summary>
    public static int MajorVersion = Assembly.GetExecutingAssembly().GetName().Version.Major;

    public const string ProductName = "QuaveRen";
    public const string CompanyName = "GrapeCity";
    public const string CopyrightYear = "2023";

    /// <summary>
    /// Both prefixes end in a backslash so a relative key such as QuaveRenKey can be appended
    /// directly; the Wow6432Node path is where 32-bit programs' SOFTWARE keys appear on 64-bit
    /// Windows.
    /// </summary>
    public const string SoftwareKeyPrefix = "SOFTWARE\\";
    public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";

    /// <summary>
    /// Static initializers run in textual order, so MajorVersion is already set here; moving this
    /// line above it would build the key with 0. With major version 17 the result is CompanyName, a
    /// backslash, ProductName, a backslash and v17.
    /// </summary>
    public static string QuaveRenKey = CompanyName + @"\" + ProductName + @"\v" + MajorVersion;
}
