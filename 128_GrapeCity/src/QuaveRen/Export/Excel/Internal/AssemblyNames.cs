using System;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
	/// <summary/>
	internal static class AssemblyNames
	{
	/// <summary/>
		public static string GetAssemblyInfo(string name)
		{
			// Builds a display name that carries the full public key rather than the token. For
			// example, GetAssemblyInfo("GrapeCity.QuaveRen.Export.Pdf") yields the same text
			// as PdfAssemblyInfo, because both join the name and PublicKey with ", PublicKey=". If
			// PublicKey changes, the hand-written *AssemblyInfo constants must change with it.
			return $"{name}, PublicKey={PublicKey}";
		}

		/// <summary/>
		public static string GetAssemblyFullName(string name)
		{
			return $"{name}, Version=18.1.1.0, Culture=neutral, PublicKeyToken={PublicKeyToken}";
		}

		/// <summary/>
		public static string GetAssemblyFullName(string name, string version)
		{
			// Same shape as the overload above, but the caller supplies the version text. It is
			// inserted unchecked, so a null or empty version gives "Version=," in the result.
			return $"{name}, Version={version}, Culture=neutral, PublicKeyToken={PublicKeyToken}";
		}

		/// <summary>
		/// Each Product including prefix need to have unique value to avoid conflict.
		/// </summary>
		public const string PublicKeyToken = "cc4967777c49a3ff";

		/// <summary/>
		public const string BlendAssemblyName = "Blend";

		/// <summary/>
		public const string BlendAssemblyPublicToken = "31bf3856ad364e35";

		/// <summary/>
		public const string DocumentFormatOpenXml = "DocumentFormat.OpenXml, Version=3.0.1.0, Culture=neutral, PublicKeyToken=8fb06cb64d019a17";

		// Assembly info
		/// <summary/>
		public const string ViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Win, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

		/// <summary/>
		public const string DesignAssemblyInfo = "GrapeCity.QuaveRen.Design.Win, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

		/// <summary/>
		public const string WpfViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Wpf, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

		/// <summary/>
		public const string PdfAssemblyInfo = "GrapeCity.QuaveRen.Export.Pdf, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

		/// <summary/>
		public const string VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

		// Full names
		/// <summary/>
		public const string CoreAssembly = "GrapeCity.QuaveRen, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

		/// <summary/>
		public const string WinCoreAssembly = "GrapeCity.QuaveRen.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

		/// <summary/>
		public const string WinPdfAssembly = "GrapeCity.QuaveRen.Export.Pdf.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

		/// <summary/>
		public const string WinImageAssembly = "GrapeCity.QuaveRen.Export.Image.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

		/// <summary/>
		public const string ViewerAssembly = "GrapeCity.QuaveRen.Viewer.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

		/// <summary/>
		public const string DesignAssembly = "GrapeCity.QuaveRen.Design.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

		/// <summary/>
		public const string CodeDomAssembly = "GrapeCity.QuaveRen.Serializer, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

		/// <summary/>
		public const string InteropAssembly = "GrapeCity.QuaveRen.Interop, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

		/// <summary>
		/// Name prefix of Data Viz product.
		/// </summary>
		public const string prefix = "GrapeCity";

		#region Business-Intelligence-Tools

		/// <summary/>
		public const string WebViewerCommonAssemblyName = "GrapeCity.QuaveRen.Web.Viewer";

		/// <summary/>
		public const string WebFormsViewerAssemblyName = "GrapeCity.QuaveRen.Web";

		/// <summary/>
		public const string MVC5ViewerAssemblyName = "GrapeCity.QuaveRen.Aspnet.Viewer";

		/// <summary/>
		public const string CoreMVCViewerAssemblyName = "GrapeCity.QuaveRen.Aspnetcore.Viewer";

		/// <summary/>
		public const string MVC5DesignerAssemblyName = "GrapeCity.QuaveRen.Aspnet.Designer";

		/// <summary/>
		public const string CoreMVCDesignerAssemblyName = "GrapeCity.QuaveRen.Aspnetcore.Designer";

		/// <summary/>
		public const string BlazorViewerAssemblyName = "GrapeCity.QuaveRen.Blazor.Viewer";

		/// <summary/>
		public const string BlazorDesignerAssemblyName = "GrapeCity.QuaveRen.Blazor.Designer";

		#endregion Business-Intelligence-Tools

		/// <summary/>
		public const string VSPackageAssemblyName = "GrapeCity.QuaveRen.VisualStudio";

		/// <summary/>
		public const string WebFormsViewerDesignAssemblyName = "GrapeCity.QuaveRen.Web.Design";

		/// <summary/>
		public const string DesignAssemblyName = "GrapeCity.QuaveRen.Design.Win";

		/// <summary/>
		public const string WpfViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Wpf";

		/// <summary/>
		public const string ViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Win";

		/// <summary/>
		public const string ViewerCommonAssemblyName = "GrapeCity.QuaveRen.Viewer.Common";

		/// <summary/>
		public const string ChartAssemblyName = "GrapeCity.QuaveRen.Chart";

		/// <summary/>
		public const string ChartWinAssemblyName = "GrapeCity.QuaveRen.Chart.Win";

		/// <summary/>
		public const string InteropAssemblyName = "GrapeCity.QuaveRen.Interop";

		/// <summary/>
		public const string CoreAssemblyName = "GrapeCity.QuaveRen";

		/// <summary/>
		public const string WinCoreAssemblyName = "GrapeCity.QuaveRen.Win";

		/// <summary/>
		public const string WinPdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf.Win";

		/// <summary/>
		public const string WinImageAssemblyName = "GrapeCity.QuaveRen.Export.Image.Win";

		/// <summary/>
		public const string CodeDomAssemblyName = "GrapeCity.QuaveRen.Serializer";

		/// <summary/>
		public const string ExcelAssemblyName = "GrapeCity.QuaveRen.Export.Excel";

		/// <summary/>
		public const string SpreadBuilderAssemblyName = "GrapeCity.QuaveRen.SpreadBuilder";

		/// <summary/>
		public const string WordAssemblyName = "GrapeCity.QuaveRen.Export.Word";

		/// <summary/>
		public const string HtmlAssemblyName = "GrapeCity.QuaveRen.Export.Html";

		/// <summary/>
		public const string XmlAssemblyName = "GrapeCity.QuaveRen.Export.Xml";

		/// <summary/>
		public const string CsvAssemblyName = "GrapeCity.QuaveRen.Export.Xml";

		/// <summary/>
		public const string JsonAssemblyName = "GrapeCity.QuaveRen.Export.Xml";

		/// <summary/>
		public const string TxtAssemblyName = "GrapeCity.QuaveRen.Export.Xml";

		/// <summary/>
		public const string PdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf";

		/// <summary/>
		public const string ImageAssemblyName = "GrapeCity.QuaveRen.Export.Image";

		/// <summary/>
		public const string RdfAssemblyName = "GrapeCity.QuaveRen.Export.Rdf";

		/// <summary/>
		public const string VQDAssemblyName = "GrapeCity.QuaveRen.QueryDesigner";

		/// <summary/>
		public const string DataProvidersCoreAssemblyName = "GrapeCity.QuaveRen.Core.DataProviders";

		/// <summary/>
		public const string DataProvidersExcelCoreAssemblyName = "GrapeCity.QuaveRen.Core.DataProviders.Excel";

		/// <summary/>
		public const string RdlCoreAssemblyName = "GrapeCity.QuaveRen.Core.Rdl";

		/// <summary/>
		public const string RenderingCoreAssemblyName = "GrapeCity.QuaveRen.Core.Rendering";

		/// <summary/>
		public const string DrawingGdiCoreAssemblyName = "GrapeCity.QuaveRen.Core.Drawing.Gdi";

		/// <summary/>
		public const string DocumentDrawingGdiAssemblyName = "GrapeCity.QuaveRen.Core.Document.Drawing.Gdi";

		/// <summary/>
		public const string DrawingGcCoreAssemblyName = "GrapeCity.QuaveRen.Core.Drawing.Gc";

		/// <summary/>
		public const string ExcelCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Excel.Page";

		/// <summary/>
		public const string WordCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Word.Page";

		/// <summary/>
		public const string HtmlCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Html.Page";

		/// <summary/>
		public const string TextCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Text.Page";

		/// <summary/>
		public const string PdfCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Pdf.Page";

		/// <summary/>
		public const string ImageCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Image.Page";

		/// <summary/>
		public const string SvgCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Svg.Page";

		/// <summary/>
		public const string ScriptingAssemblyName = "GrapeCity.QuaveRen.Core.Scripting";

		/// <summary/>
		public const string CoreDocumentAssemblyName = "GrapeCity.QuaveRen.Core.Document";

		/// <summary/>
		public const string WpfViewerExeAssemblyName = "QuaveRen.WpfViewer, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

		/// <summary/>
		public const string ViewerExeAssemblyName = "QuaveRen.Viewer, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

		/// <summary/>
		public const string DesignerExeAssemblyName = "QuaveRen.DesignerClassic, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

		/// <summary/>
		public const string AdvancedDesignerExeAssemblyName = "QuaveRen.Designer, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

		/// <summary>
		/// CodeDom namespace to which serialization of report is performed.
		/// </summary>
		public const string CodeDomNs = "GrapeCity.QuaveRen.Serializer";

		/// <summary>
		/// Namespace containing DDR Tool implementation.
		/// </summary>
		public const string DdrToolsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Tools";

		/// <summary>
		/// Namespace containing color editor implementations for DDR report items.
		/// </summary>
		public const string DdrColorEditorsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor";

		/// <summary>
		/// Namespace containing AR report component designers.
		/// </summary>
		public const string ArDesignersNs = "GrapeCity.QuaveRen.Design.ArDesigner.Designers";

		/// <summary>
		/// Namespace containing AR report component property editors.
		/// </summary>
		public const string ArTypeEditorsNs = "GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors";

		/// <summary>
		/// Namespace with the class containing the (legacy) Ar Designer UI.
		/// </summary>
		public const string ArReportDesignerNs = "GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner";

		// We use section controls namespace as a prefix for names of controls shared between DDR and Ar Design
		// This is done to avoid other engineers getting confused about locations of these components
		/// <summary>
		/// Namespace encapsulating all section controls.
		/// </summary>
		public const string SectionControlsNs = "GrapeCity.QuaveRen.SectionReportModel";

		/// <summary>
		/// Class encapsulating active report logic.
		/// </summary>
		public const string ActiveReportClass = "GrapeCity.QuaveRen.SectionReport";

		/// <summary>
		/// Class encapsulating page report logic.
		/// </summary>
		public const string PageReportClass = "GrapeCity.QuaveRen.PageReport";

		/// <summary>
		/// Class encapsulating design-time / designer host site for DDR controls.
		/// </summary>
		public const string DesignSiteClass = "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite";

		//AR
		/// <summary>
		/// Class used for user interface for adding OLE objects to section report.
		/// </summary>
		public const string UOleObjectClass = "GrapeCity.QuaveRen.Interop.UOleObject";

		//AR
		/// <summary>
		/// Class used for controls in section reports (except for 2 layout controls).
		/// </summary>
		public const string ARControlClass = "GrapeCity.QuaveRen.SectionReportModel.ARControl";

		/// <summary>
		/// Class used for DDR component on page report and page sections.
		/// </summary>
		public const string DdrControlClass = "GrapeCity.QuaveRen.PageReportModel.ReportComponent";

		/// <summary>
		/// Class encapsulating WinForms Viewer.
		/// </summary>
		public const string WinViewerClass = "GrapeCity.QuaveRen.Viewer.Win.Viewer";

		/// <summary>
		/// Class encapsulating WinForms Designer.
		/// </summary>
		public const string WinDesignerClass = "GrapeCity.QuaveRen.Design.Designer";

		/// <summary>
		/// Class encapsulating update logic for WebForms Viewer.
		/// </summary>
		public const string WebViewerControlClass = "GrapeCity.QuaveRen.Web.WebViewer";

		/// <summary>
		/// Class encapsulating update logic for MVC Viewer.
		/// </summary>
		public const string WebViewerClass = "GrapeCity.QuaveRen.Aspnet.WebViewer";

		/// <summary>
		/// Class encapsulating update logic for MVC Designer.
		/// </summary>
		public const string WebDesignerClass = "GrapeCity.QuaveRen.Aspnet.WebDesigner";

		/// <summary>
		/// Class encapsulating update logic for WPF Viewer.
		/// </summary>
		public const string WpfViewerClass = "GrapeCity.QuaveRen.Viewer.Wpf.Viewer";

		/// <summary>
		/// Class encapsulating logic for AR TIFF export.
		/// </summary>
		public const string TiffExportClass = "GrapeCity.QuaveRen.Export.Image.Tiff.Section.TiffExport";

		/// <summary>
		/// Class encapsulating logic for AR EXCEL export.
		/// </summary>
		public const string ExcelExportClass = "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport";

		/// <summary>
		/// Class encapsulating logic for AR WORD export.
		/// </summary>
		public const string WordExportClass = "GrapeCity.QuaveRen.Export.Word.Section.RtfExport";

		/// <summary>
		/// Class encapsulating logic for AR HTML export.
		/// </summary>
		public const string HtmlExportClass = "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport";

		/// <summary>
		/// Class encapsulating logic for AR XML and CSV export.
		/// </summary>
		public const string XmlExportClass = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";

		/// <summary>
		/// Class encapsulating logic for AR PDF export.
		/// </summary>
		public const string PdfExportClass = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";

		/// <summary>
		/// Class encapsulating logic for DDR EXCEL export.
		/// </summary>
		public const string ExcelTDClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelTransformationDevice";

		/// <summary>
		/// Class encapsulating logic for DDR EXCEL export.
		/// </summary>
		public const string ExcelREClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension";

		/// <summary>
		/// Class encapsulating logic for DDR WORD export.
		/// </summary>
		public const string WordREClass = "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension";

		/// <summary>
		/// Class encapsulating logic for DDR HTML export.
		/// </summary>
		public const string HtmlREClass = "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension";

		/// <summary>
		/// Class encapsulating logic for DDR XML export.
		/// </summary>
		public const string XmlREClass = "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension";

		/// <summary>
		/// Class encapsulating logic for DDR CSV export.
		/// </summary>
		public const string CsvREClass = "GrapeCity.QuaveRen.Export.Text.Page.CsvRenderingExtension";

		/// <summary>
		/// Class encapsulating logic for DDR JSON export.
		/// </summary>
		public const string JsonREClass = "GrapeCity.QuaveRen.Export.Text.Page.JsonRenderingExtension";

		/// <summary>
		/// Class encapsulating logic for DDR TXT export.
		/// </summary>
		public const string TxtREClass = "GrapeCity.QuaveRen.Export.Text.Page.TxtRenderingExtension";

		/// <summary>
		/// Class encapsulating logic for DDR PDF export.
		/// </summary>
		public const string PdfREClass = "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension";

		/// <summary>
		/// Class encapsulating logic for DDR Image (Tiff, Gif, Jpeg, Bmp, Png) export.
		/// </summary>
		public const string ImageREClass = "GrapeCity.QuaveRen.Export.Image.Page.ImageRenderingExtension";

		/// <summary>
		/// Class encapsulating logic for DDR RDF export.
		/// </summary>
		public const string RdfREClass = "GrapeCity.QuaveRen.Export.Rdf.RdfRenderingExtension";

		/// <summary>
		/// Public key.
		/// </summary>
		public const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
	}
}
