/*
 * Holds compile-time string constants that name related assemblies, namespaces and full type
 * names, plus three helpers that build assembly identity strings at run time. Three string shapes
 * appear: "Name, PublicKey=<hex>" strings, full display names with Version, Culture and
 * PublicKeyToken, and bare simple names built from the prefix constant. The helpers build the
 * first two shapes from a simple name, so GetAssemblyInfo(ViewerAssemblyName) gives the same text
 * as ViewerAssemblyInfo, and GetAssemblyFullName(CoreAssemblyName) the same as CoreAssembly.
 * Because these are const, each value is copied into the code that uses it at compile time, so an
 * edit takes effect only where that code is rebuilt.
 */
using System;
using System.Resources;

namespace GrapeCity.QuaveRen.Win.Internal
{
    /// <summary>
	/// Summary description for Constants.
	/// </summary>
	internal static class AssemblyNames
	{
		/// <summary>
		/// Public key token that also appears literally inside every full display name below and
		/// inside both GetAssemblyFullName overloads, so all copies must be changed together.
		/// </summary>
		public const string PublicKeyToken = "cc4967777c49a3ff";
		/// <summary>
		/// Simple name and public key token of a separately signed assembly; this token differs
		/// from PublicKeyToken above.
		/// </summary>
		public const string BlendAssemblyName = "Blend";
		public const string BlendAssemblyPublicToken = "31bf3856ad364e35";
        /// <summary>
        /// Complete display name of an external assembly, pinned to one version, culture and token,
        /// so a lookup by this string asks for that exact identity.
        /// </summary>
        public const string DocumentFormatOpenXml = "DocumentFormat.OpenXml, Version=3.0.1.0, Culture=neutral, PublicKeyToken=8fb06cb64d019a17";
        /// <summary>
        /// Each ...AssemblyInfo value has the "Name, PublicKey=&lt;full hex key&gt;" form, and its
        /// key text is identical to PublicKey below; for example, ViewerAssemblyInfo equals
        /// GetAssemblyInfo(ViewerAssemblyName).
        /// </summary>
        public const string ViewerAssemblyInfo ="GrapeCity.QuaveRen.Viewer.Win, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
        public const string DesignAssemblyInfo ="GrapeCity.QuaveRen.Design.Win, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
        public const string WpfViewerAssemblyInfo ="GrapeCity.QuaveRen.Viewer.Wpf, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
        public const string PdfAssemblyInfo="GrapeCity.QuaveRen.Export.Pdf, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
		public const string VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

        /// <summary>
        /// Full display names with a fixed version, neutral culture and the PublicKeyToken value;
        /// each equals GetAssemblyFullName applied to the matching ...AssemblyName constant, so
        /// CoreAssembly equals GetAssemblyFullName(CoreAssemblyName).
        /// </summary>
        public const string CoreAssembly = "GrapeCity.QuaveRen, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        public const string WinCoreAssembly = "GrapeCity.QuaveRen.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
		public const string WinPdfAssembly = "GrapeCity.QuaveRen.Export.Pdf.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
		public const string WinImageAssembly = "GrapeCity.QuaveRen.Export.Image.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
		public const string ViewerAssembly = "GrapeCity.QuaveRen.Viewer.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
		public const string DesignAssembly = "GrapeCity.QuaveRen.Design.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
		public const string CodeDomAssembly = "GrapeCity.QuaveRen.Serializer, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
		public const string InteropAssembly = "GrapeCity.QuaveRen.Interop, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

        /// <summary>
        /// Prefix for all assemblies.
        /// </summary>
        public const string prefix = "GrapeCity";
        /// <summary>
        /// Simple names are concatenated from prefix at compile time, so changing prefix renames
        /// all of them, while the literal full names and ...AssemblyInfo strings above keep their
        /// old text.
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
		public const string DesignAssemblyName = prefix + ".QuaveRen.Design.Win";
		public const string WpfViewerAssemblyName = prefix + ".QuaveRen.Viewer.Wpf";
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
		public const string CsvAssemblyName = prefix + ".QuaveRen.Export.Xml";
		public const string JsonAssemblyName = prefix + ".QuaveRen.Export.Xml";
		public const string TxtAssemblyName = prefix + ".QuaveRen.Export.Xml";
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
		/// Unlike the names around them, these four are complete display names written as literals
		/// rather than built from prefix, with the same version, culture and token as the full
		/// names above.
		/// </summary>
		public const string WpfViewerExeAssemblyName = "QuaveRen.WpfViewer, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
		public const string ViewerExeAssemblyName = "QuaveRen.Viewer, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
		public const string DesignerExeAssemblyName = "QuaveRen.DesignerClassic, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
		public const string AdvancedDesignerExeAssemblyName = "QuaveRen.Designer, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

		/// <summary>
		/// Namespace strings built from prefix; CodeDomNs has the same text as CodeDomAssemblyName,
		/// so the two constants differ only in what they name.
		/// </summary>
		public const string CodeDomNs = prefix + ".QuaveRen.Serializer";
		public const string DdrToolsNs = prefix + ".QuaveRen.Design.DdrDesigner.Tools";
		public const string DdrColorEditorsNs = prefix + ".QuaveRen.Design.DdrDesigner.Editors.ColorEditor";
		public const string ArDesignersNs = prefix + ".QuaveRen.Design.ArDesigner.Designers";
		public const string ArTypeEditorsNs = prefix + ".QuaveRen.Design.ArDesigner.TypeEditors";
		public const string ArReportDesignerNs = prefix + ".QuaveRen.Design.ArDesigner.ReportDesigner";
		public const string SectionControlsNs = prefix + ".QuaveRen.SectionReportModel";

		/// <summary>
		/// Namespace-qualified type names built from prefix; they carry no assembly part, so
		/// resolving one by name would also need an assembly name from the lists above.
		/// </summary>
		public const string ActiveReportClass = prefix + ".QuaveRen.SectionReport";
		public const string PageReportClass = prefix + ".QuaveRen.PageReport";
		public const string DesignSiteClass = prefix + ".QuaveRen.Design.DesignerHost.DesignSite";
		public const string UOleObjectClass = prefix + ".QuaveRen.Interop.UOleObject";
		public const string ARControlClass = prefix + ".QuaveRen.SectionReportModel.ARControl";
		public const string DdrControlClass = prefix + ".QuaveRen.PageReportModel.ReportComponent";
		public const string WinViewerClass = prefix + ".QuaveRen.Viewer.Win.Viewer";
		public const string WinDesignerClass = prefix + ".QuaveRen.Design.Designer";
		public const string WebViewerControlClass = prefix + ".QuaveRen.Web.WebViewer";
		public const string WebViewerClass = prefix + ".QuaveRen.Aspnet.WebViewer";
		public const string WebDesignerClass = prefix + ".QuaveRen.Aspnet.WebDesigner";
		public const string WpfViewerClass = prefix + ".QuaveRen.Viewer.Wpf.Viewer";
		public const string TiffExportClass = prefix + ".QuaveRen.Export.Image.Tiff.Section.TiffExport";
		public const string ExcelExportClass = prefix + ".QuaveRen.Export.Excel.Section.XlsExport";
		public const string WordExportClass = prefix + ".QuaveRen.Export.Word.Section.RtfExport";
		public const string HtmlExportClass = prefix + ".QuaveRen.Export.Html.Section.HtmlExport";
		public const string XmlExportClass = prefix + ".QuaveRen.Export.Xml.Section.TextExport";
		public const string PdfExportClass = prefix + ".QuaveRen.Export.Pdf.Section.PdfExport";
		/// <summary>
		/// Type names for page-report export end in RenderingExtension or TransformationDevice,
		/// while the section-report export types above end in Export.
		/// </summary>
		public const string ExcelTDClass = prefix + ".QuaveRen.Export.Excel.Page.ExcelTransformationDevice";
		public const string ExcelREClass = prefix + ".QuaveRen.Export.Excel.Page.ExcelRenderingExtension";
		public const string WordREClass = prefix + ".QuaveRen.Export.Word.Page.WordRenderingExtension";
		public const string HtmlREClass = prefix + ".QuaveRen.Export.Html.Page.HtmlRenderingExtension";
		public const string XmlREClass = prefix + ".QuaveRen.Export.Xml.Page.XmlRenderingExtension";
		public const string CsvREClass = prefix + ".QuaveRen.Export.Text.Page.CsvRenderingExtension";
		public const string JsonREClass = prefix + ".QuaveRen.Export.Text.Page.JsonRenderingExtension";
		public const string TxtREClass = prefix + ".QuaveRen.Export.Text.Page.TxtRenderingExtension";
		public const string PdfREClass = prefix + ".QuaveRen.Export.Pdf.Page.PdfRenderingExtension";
		public const string ImageREClass = prefix + ".QuaveRen.Export.Image.Page.ImageRenderingExtension";
		public const string RdfREClass = prefix + ".QuaveRen.Export.Rdf.RdfRenderingExtension";

		/// <summary>
		/// Full public key as hex text; the same text is repeated literally in every
		/// ...AssemblyInfo constant above, so those constants must be edited together with it.
		/// </summary>
		public const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

		/// <summary>
		/// Appends ", PublicKey=" and the key to any name; for "Foo" the result is "Foo,
		/// PublicKey=" followed by the hex of PublicKey. A null name gives a string that starts
		/// with the comma, because C# concatenation treats null as empty.
		/// </summary>
		public static string GetAssemblyInfo(string name)
		{
			return name + ", PublicKey=" + AssemblyNames.PublicKey;
		}

		/// <summary>
		/// Builds a full display name with the same fixed version, neutral culture and token as the
		/// literal constants above; it does not check that name is simple or non-empty.
		/// </summary>
		public static string GetAssemblyFullName(string name)
		{
			return name + ", Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
		}

		public static string GetAssemblyFullName(string name, string version)
		{
			return name + ", Version=" + version + ", Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
		}
	}
}
