/*
 * Holds assembly, namespace and type names as compile-time string constants, plus three helpers
 * that build the same shapes for any name. The constants are built by joining a shared prefix, a
 * fixed version, and either the public key token or the full public key. Every member is const or
 * a pure static method, so the class has no state and needs no call order. A change to the version
 * or token must be made in each hard-coded full name and in GetAssemblyFullName(string), because
 * they repeat the version text rather than sharing one constant.
 */
using System;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal
{
    internal static class k
    {
        /// <summary>
        /// Token text appended after "PublicKeyToken=" in every versioned full name below and in
        /// both GetAssemblyFullName overloads.
        /// </summary>
        public const string PublicKeyToken = "cc4967777c49a3ff";
        /// <summary>
        /// This bare name and the token on the next line are kept apart and are not combined into a
        /// full name here.
        /// </summary>
        public const string BlendAssemblyName = "Blend";
        public const string BlendAssemblyPublicToken = "31bf3856ad364e35";
        /// <summary>
        /// A complete display name for DocumentFormat.OpenXml with its own version and token, so
        /// unlike its neighbours it does not use PublicKeyToken.
        /// </summary>
        public const string DocumentFormatOpenXml = "DocumentFormat.OpenXml, Version=3.0.1.0, Culture=neutral, PublicKeyToken=8fb06cb64d019a17";
        /// <summary>
        /// The "Name, PublicKey=" form carries the whole key and no version. It is the shape
        /// InternalsVisibleToAttribute expects for a strong-named friend assembly, and it is the
        /// same text GetAssemblyInfo builds.
        /// </summary>
        public const string ViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Win, PublicKey=" + PublicKey;
        public const string DesignAssemblyInfo = "GrapeCity.QuaveRen.Design.Win, PublicKey=" + PublicKey;
        public const string WpfViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Wpf, PublicKey=" + PublicKey;
        public const string PdfAssemblyInfo = "GrapeCity.QuaveRen.Export.Pdf, PublicKey=" + PublicKey;
        public const string VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio, PublicKey=" + PublicKey;
        public const string CoreAssembly = "GrapeCity.QuaveRen, Version=18.1.1.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
        public const string WinCoreAssembly = "GrapeCity.QuaveRen.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
        public const string WinPdfAssembly = "GrapeCity.QuaveRen.Export.Pdf.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
        public const string WinImageAssembly = "GrapeCity.QuaveRen.Export.Image.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
        public const string ViewerAssembly = "GrapeCity.QuaveRen.Viewer.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
        public const string DesignAssembly = "GrapeCity.QuaveRen.Design.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
        public const string CodeDomAssembly = "GrapeCity.QuaveRen.Serializer, Version=18.1.1.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
        public const string InteropAssembly = "GrapeCity.QuaveRen.Interop, Version=18.1.1.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
        /// <summary>
        /// Shared first segment of most names below. Changing it renames all of them at once, but
        /// not the lines that spell "GrapeCity" literally.
        /// </summary>
        public const string prefix = "GrapeCity";
        /// <summary>
        /// Simple names with no version, culture or key. For example, prefix + ".QuaveRen.Web"
        /// gives "GrapeCity.QuaveRen.Web".
        /// </summary>
        public const string WebViewerCommonAssemblyName = prefix + ".QuaveRen.Web.Viewer";
        public const string WebFormsViewerAssemblyName = prefix + ".QuaveRen.Web";
        public const string MVC5ViewerAssemblyName = prefix + ".QuaveRen.Aspnet.Viewer";
        public const string CoreMVCViewerAssemblyName = prefix + ".QuaveRen.Aspnetcore.Viewer";
        public const string MVC5DesignerAssemblyName = prefix + ".QuaveRen.Aspnet.Designer";
        public const string CoreMVCDesignerAssemblyName = prefix + ".QuaveRen.Aspnetcore.Designer";
        public const string BlazorViewerAssemblyName = prefix + ".QuaveRen.Blazor.Viewer";
        public const string BlazorDesignerAssemblyName = prefix + ".QuaveRen.Blazor.Designer";
        public const string VSPackageAssemblyName = prefix + ".QuaveRen.VisualStudio";
        public const string WebFormsViewerDesignAssemblyName = prefix + ".QuaveRen.Web.Design";
        /// <summary>
        /// Spelled as a literal rather than built from prefix, yet equal to prefix +
        /// ".QuaveRen.Design.Win"; the same holds for WpfViewerAssemblyName on the next line.
        /// </summary>
        public const string DesignAssemblyName = "GrapeCity.QuaveRen.Design.Win";
        public const string WpfViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Wpf";
        public const string ViewerAssemblyName = prefix + ".QuaveRen.Viewer.Win";
        public const string ViewerCommonAssemblyName = prefix + ".QuaveRen.Viewer.Common";
        public const string ChartAssemblyName = prefix + ".QuaveRen.Chart";
        public const string ChartWinAssemblyName = prefix + ".QuaveRen.Chart.Win";
        public const string InteropAssemblyName = prefix + ".QuaveRen.Interop";
        public const string CoreAssemblyName = prefix + ".QuaveRen";
        public const string WinCoreAssemblyName = prefix + ".QuaveRen.Win";
        public const string WinPdfAssemblyName = prefix + ".QuaveRen.Export.Pdf.Win";
        public const string WinImageAssemblyName = prefix + ".QuaveRen.Export.Image.Win";
        public const string CodeDomAssemblyName = prefix + ".QuaveRen.Serializer";
        public const string ExcelAssemblyName = prefix + ".QuaveRen.Export.Excel";
        public const string SpreadBuilderAssemblyName = prefix + ".QuaveRen.SpreadBuilder";
        public const string WordAssemblyName = prefix + ".QuaveRen.Export.Word";
        public const string HtmlAssemblyName = prefix + ".QuaveRen.Export.Html";
        public const string XmlAssemblyName = prefix + ".QuaveRen.Export.Xml";
        /// <summary>
        /// CSV, JSON and TXT reuse the Xml export assembly name, so all four constants hold the
        /// same string, and one change to XmlAssemblyName moves all of them.
        /// </summary>
        public const string CsvAssemblyName = XmlAssemblyName;
        public const string JsonAssemblyName = XmlAssemblyName;
        public const string TxtAssemblyName = XmlAssemblyName;
        public const string PdfAssemblyName = prefix + ".QuaveRen.Export.Pdf";
        public const string ImageAssemblyName = prefix + ".QuaveRen.Export.Image";
        public const string RdfAssemblyName = prefix + ".QuaveRen.Export.Rdf";
        public const string VQDAssemblyName = prefix + ".QuaveRen.QueryDesigner";
        public const string DataProvidersCoreAssemblyName = prefix + ".QuaveRen.Core.DataProviders";
        public const string DataProvidersExcelCoreAssemblyName = prefix + ".QuaveRen.Core.DataProviders.Excel";
        public const string RdlCoreAssemblyName = prefix + ".QuaveRen.Core.Rdl";
        public const string RenderingCoreAssemblyName = prefix + ".QuaveRen.Core.Rendering";
        public const string DrawingGdiCoreAssemblyName = prefix + ".QuaveRen.Core.Drawing.Gdi";
        public const string DocumentDrawingGdiAssemblyName = prefix + ".QuaveRen.Core.Document.Drawing.Gdi";
        public const string DrawingGcCoreAssemblyName = prefix + ".QuaveRen.Core.Drawing.Gc";
        public const string ExcelCoreAssemblyName = prefix + ".QuaveRen.Core.Export.Excel.Page";
        public const string WordCoreAssemblyName = prefix + ".QuaveRen.Core.Export.Word.Page";
        public const string HtmlCoreAssemblyName = prefix + ".QuaveRen.Core.Export.Html.Page";
        public const string TextCoreAssemblyName = prefix + ".QuaveRen.Core.Export.Text.Page";
        public const string PdfCoreAssemblyName = prefix + ".QuaveRen.Core.Export.Pdf.Page";
        public const string ImageCoreAssemblyName = prefix + ".QuaveRen.Core.Export.Image.Page";
        public const string SvgCoreAssemblyName = prefix + ".QuaveRen.Core.Export.Svg.Page";
        public const string ScriptingAssemblyName = prefix + ".QuaveRen.Core.Scripting";
        public const string CoreDocumentAssemblyName = prefix + ".QuaveRen.Core.Document";
        /// <summary>
        /// These executables carry the same version and token as the libraries, but their simple
        /// names start with "QuaveRen." and not with the prefix.
        /// </summary>
        public const string WpfViewerExeAssemblyName = "QuaveRen.WpfViewer, Version=18.1.1.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
        public const string ViewerExeAssemblyName = "QuaveRen.Viewer, Version=18.1.1.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
        public const string DesignerExeAssemblyName = "QuaveRen.DesignerClassic, Version=18.1.1.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
        public const string AdvancedDesignerExeAssemblyName = "QuaveRen.Designer, Version=18.1.1.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
        /// <summary>
        /// Equal to the serializer's simple assembly name. The constants below likewise build
        /// namespaces and full type names on top of assembly names, so renaming an assembly
        /// constant also moves every type name built from it.
        /// </summary>
        public const string CodeDomNs = CodeDomAssemblyName;
        public const string DdrToolsNs = CoreAssemblyName + ".Design.DdrDesigner.Tools";
        public const string DdrColorEditorsNs = CoreAssemblyName + ".Design.DdrDesigner.Editors.ColorEditor";
        public const string ArDesignersNs = CoreAssemblyName + ".Design.ArDesigner.Designers";
        public const string ArTypeEditorsNs = CoreAssemblyName + ".Design.ArDesigner.TypeEditors";
        public const string ArReportDesignerNs = CoreAssemblyName + ".Design.ArDesigner.ReportDesigner";
        public const string SectionControlsNs = CoreAssemblyName + ".SectionReportModel";
        public const string ActiveReportClass = CoreAssemblyName + ".SectionReport";
        public const string PageReportClass = CoreAssemblyName + ".PageReport";
        public const string DesignSiteClass = CoreAssemblyName + ".Design.DesignerHost.DesignSite";
        public const string UOleObjectClass = InteropAssemblyName + ".UOleObject";
        /// <summary>
        /// Built from another derived constant, giving
        /// "GrapeCity.QuaveRen.SectionReportModel.ARControl". The compiler resolves const chains,
        /// so this value depends on every link in the chain.
        /// </summary>
        public const string ARControlClass = SectionControlsNs + ".ARControl";
        public const string DdrControlClass = CoreAssemblyName + ".PageReportModel.ReportComponent";
        public const string WinViewerClass = ViewerAssemblyName + ".Viewer";
        public const string WinDesignerClass = CoreAssemblyName + ".Design.Designer";
        public const string WebViewerControlClass = WebFormsViewerAssemblyName + ".WebViewer";
        public const string WebViewerClass = CoreAssemblyName + ".Aspnet.WebViewer";
        public const string WebDesignerClass = CoreAssemblyName + ".Aspnet.WebDesigner";
        public const string WpfViewerClass = WpfViewerAssemblyName + ".Viewer";
        /// <summary>
        /// Section exports take the form assembly name + ".Section." + class, for example
        /// "GrapeCity.QuaveRen.Export.Image.Tiff.Section.TiffExport".
        /// </summary>
        public const string TiffExportClass = ImageAssemblyName + ".Tiff.Section.TiffExport";
        public const string ExcelExportClass = ExcelAssemblyName + ".Section.XlsExport";
        public const string WordExportClass = WordAssemblyName + ".Section.RtfExport";
        public const string HtmlExportClass = HtmlAssemblyName + ".Section.HtmlExport";
        public const string XmlExportClass = XmlAssemblyName + ".Section.TextExport";
        public const string PdfExportClass = PdfAssemblyName + ".Section.PdfExport";
        /// <summary>
        /// Page classes follow assembly name + ".Page." + class in the same way; RdfREClass below
        /// has no ".Page." segment.
        /// </summary>
        public const string ExcelTDClass = ExcelAssemblyName + ".Page.ExcelTransformationDevice";
        public const string ExcelREClass = ExcelAssemblyName + ".Page.ExcelRenderingExtension";
        public const string WordREClass = WordAssemblyName + ".Page.WordRenderingExtension";
        public const string HtmlREClass = HtmlAssemblyName + ".Page.HtmlRenderingExtension";
        public const string XmlREClass = XmlAssemblyName + ".Page.XmlRenderingExtension";
        /// <summary>
        /// These three start from CoreAssemblyName, not from CsvAssemblyName, JsonAssemblyName or
        /// TxtAssemblyName, giving "GrapeCity.QuaveRen.Export.Text.Page.CsvRenderingExtension".
        /// </summary>
        public const string CsvREClass = CoreAssemblyName + ".Export.Text.Page.CsvRenderingExtension";
        public const string JsonREClass = CoreAssemblyName + ".Export.Text.Page.JsonRenderingExtension";
        public const string TxtREClass = CoreAssemblyName + ".Export.Text.Page.TxtRenderingExtension";
        public const string PdfREClass = PdfAssemblyName + ".Page.PdfRenderingExtension";
        public const string ImageREClass = ImageAssemblyName + ".Page.ImageRenderingExtension";
        public const string RdfREClass = RdfAssemblyName + ".RdfRenderingExtension";
        /// <summary>
        /// Hex text of the full public key used by the PublicKey= names above. Constants may refer
        /// to one declared later because the compiler evaluates them by dependency, not by
        /// position.
        /// </summary>
        public const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

        /// <summary>
        /// Builds the friend-assembly form for any name: GetAssemblyInfo("X") gives "X, PublicKey="
        /// followed by the key, matching ViewerAssemblyInfo for the viewer's name. A null name
        /// concatenates as an empty string.
        /// </summary>
        public static string GetAssemblyInfo(string name)
        {
            return name + ", PublicKey=" + PublicKey;
        }
        public static string GetAssemblyFullName(string name)
        {
            return name + ", Version=18.1.1.0, Culture=neutral, PublicKeyToken=" +
                   PublicKeyToken;
        }

        /// <summary>
        /// Inserts the caller's version verbatim without checking its format, so a version V gives
        /// "X, Version=V, Culture=neutral, PublicKeyToken=" followed by the token.
        /// </summary>
        public static string GetAssemblyFullName(string name, string version)
        {
            return name + ", Version=" + version + ", Culture=neutral, PublicKeyToken=" +
                   PublicKeyToken;
        }
    }
}
