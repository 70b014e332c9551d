using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;

/// <summary>
/// Fixed names, keys and class names of the product's assemblies, kept as strings so the package
/// can build references and load types by name without linking to those assemblies at compile time.
/// Constants are baked into callers at compile time, so changing one needs every user rebuilt.
/// </summary>
internal static class AssemblyConstants2
{
	///<summary>
	/// assembly public key token
	///</summary>
	public const string PublicKeyToken = "cc4967777c49a3ff";

	#region Blend-related
	///<summary>
	/// assembly name blend assembly references
	///</summary>
	public const string BlendAssemblyName = "Blend";
	///<summary>
	/// public key of blend assembly
	///</summary>
	public const string BlendAssemblyPublicToken = "31bf3856ad364e35";
	///<summary>
	///  DocumentFormat.OpenXml
	///</summary>
	public const string DocumentFormatOpenXml = "DocumentFormat.OpenXml, Version=2.8.1.0, Culture=neutral, PublicKeyToken=8fb06cb64d019a17";
	#endregion

	#region Assemblies' names
	///<summary>
	/// display name for WinForms viewer assembly
	///</summary>
	public const string ViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Win, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
	///<summary>
	/// display name for Designer assembly
	///</summary>
	public const string DesignAssemblyInfo = "GrapeCity.QuaveRen.Design.Win, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
	///<summary>
	/// display name for WPF viewer assembly
	///</summary>
	public const string WpfViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Wpf, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
	///<summary>
	/// display name for Pdf Export assembly
	///</summary>
	public const string PdfAssemblyInfo = "GrapeCity.QuaveRen.Export.Pdf, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
	///<summary>
	/// display name for VS package assembly
	///</summary>
	public const string VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
	///<summary>
	/// public key of the product assemblies
	///</summary>
	public const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
	///<summary>
	/// display name for Designer assembly
	///</summary>
	public const string DesignAssembly = "GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + AssemblyConstants2.PublicKeyToken;
	///<summary>
	/// display name for CodeDom assembly
	///</summary>
	public const string CodeDomAssembly = "GrapeCity.QuaveRen.Serializer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + AssemblyConstants2.PublicKeyToken;
	///<summary>
	/// display name for Interop assembly
	///</summary>
	public const string InteropAssembly = "GrapeCity.QuaveRen.Interop, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + AssemblyConstants2.PublicKeyToken;
	///<summary>
	/// assembly name for common web viewer assembly
	///</summary>
	public const string WebViewerCommonAssemblyName = "GrapeCity.QuaveRen.Web.Viewer";
	///<summary>
	/// assembly name for WebFormsViewer assembly
	///</summary>
	public const string WebFormsViewerAssemblyName = "GrapeCity.QuaveRen.Web";
	///<summary>
	/// assembly name for MVC5Viewer assembly
	///</summary>
	public const string MVC5ViewerAssemblyName = "GrapeCity.QuaveRen.Aspnet.Viewer";
	///<summary>
	/// assembly name for CoreMVCViewer assembly
	///</summary>
	public const string CoreMVCViewerAssemblyName = "GrapeCity.QuaveRen.Aspnetcore.Viewer";
	///<summary>
	/// assembly name for MVC5Designer assembly
	///</summary>
	public const string MVC5DesignerAssemblyName = "GrapeCity.QuaveRen.Aspnet.Designer";
	///<summary>
	/// assembly name for CoreMVCDesigner assembly
	///</summary>
	public const string CoreMVCDesignerAssemblyName = "GrapeCity.QuaveRen.Aspnetcore.Designer";
	///<summary>
	/// assembly name for VSPackage assembly
	///</summary>
	public const string VSPackageAssemblyName = "GrapeCity.QuaveRen.VisualStudio";
	///<summary>
	/// assembly name for WebFormsViewerDesign assembly
	///</summary>
	public const string WebFormsViewerDesignAssemblyName = "GrapeCity.QuaveRen.Web.Design";
	///<summary>
	/// assembly name for Designer assembly
	///</summary>
	public const string DesignAssemblyName = "GrapeCity.QuaveRen.Design.Win";
	///<summary>
	/// assembly name for WPFViewer assembly
	///</summary>
	public const string WpfViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Wpf";
	///<summary>
	/// assembly name for Viewer assembly
	///</summary>
	public const string ViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Win";
	///<summary>
	/// assembly name for Chart assembly
	///</summary>
	public const string ChartAssemblyName = "GrapeCity.QuaveRen.Chart";
	///<summary>
	/// assembly name for Interop assembly
	///</summary>
	public const string InteropAssemblyName = "GrapeCity.QuaveRen.Interop";
	///<summary>
	/// assembly name for Core assembly
	///</summary>
	public const string CoreAssemblyName = "GrapeCity.QuaveRen";
	///<summary>
	/// assembly name for Document (GrapeCity.QuaveRen.Document*dll) assembly
	///</summary>
	public const string DocumentAssemblyName = "GrapeCity.QuaveRen.Document";
	///<summary>
	/// assembly name for CodeDom assembly
	///</summary>
	public const string CodeDomAssemblyName = "GrapeCity.QuaveRen.Serializer";
	///<summary>
	/// assembly name for Excel export assembly
	///</summary>
	public const string ExcelAssemblyName = "GrapeCity.QuaveRen.Export.Excel";
	///<summary>
	/// assembly name for Word export assembly
	///</summary>
	public const string WordAssemblyName = "GrapeCity.QuaveRen.Export.Word";
	///<summary>
	/// assembly name for Html export assembly
	///</summary>
	public const string HtmlAssemblyName = "GrapeCity.QuaveRen.Export.Html";
	///<summary>
	/// assembly name for Xml export assembly
	///</summary>
	public const string XmlAssemblyName = "GrapeCity.QuaveRen.Export.Xml";
	///<summary>
	/// assembly name for Csv export assembly
	///</summary>
	public const string CsvAssemblyName = "GrapeCity.QuaveRen.Export.Xml"; // this assembly is used to call rendering extensions  for Xml, Text 
	///<summary>
	/// assembly name for Json export assembly
	///</summary>
	public const string JsonAssemblyName = "GrapeCity.QuaveRen.Export.Xml"; // this assembly is used to call rendering extensions  for Xml, Text 
	///<summary>
	/// assembly name for Pdf export assembly
	///</summary>
	public const string PdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf";
	///<summary>
	/// assembly name for Image export assembly (to call rendering extensions for Tiff, Gif, PNG, Bmp etc.)
	///</summary>
	public const string ImageAssemblyName = "GrapeCity.QuaveRen.Export.Image";
	///<summary>
	/// assembly name for Rdf export assembly
	///</summary>
	public const string RdfAssemblyName = "GrapeCity.QuaveRen.Export.Rdf";
	///<summary>
	/// assembly name for Core.DataProviders assembly
	///</summary>
	public const string DataProvidersCoreAssemblyName = "GrapeCity.QuaveRen.Core.DataProviders";
	///<summary>
	/// assembly name for Core.Rdl assembly
	///</summary>
	public const string RdlCoreAssemblyName = "GrapeCity.QuaveRen.Core.Rdl";
	///<summary>
	/// assembly name for Core.Rendering assembly
	///</summary>
	public const string RenderingCoreAssemblyName = "GrapeCity.QuaveRen.Core.Rendering";
	///<summary>
	/// assembly name for Core.Drawing.Gdi assembly
	///</summary>
	public const string DrawingGdiCoreAssemblyName = "GrapeCity.QuaveRen.Core.Drawing.Gdi";
	///<summary>
	/// assembly name for Core.Drawing.Gc assembly
	///</summary>
	public const string DrawingGcCoreAssemblyName = "GrapeCity.QuaveRen.Core.Drawing.Gc";
	///<summary>
	/// assembly name for Core.Export.Excel.Page assembly
	///</summary>
	public const string ExcelCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Excel.Page";
	///<summary>
	/// assembly name for Core.Export.Word.Page assembly
	///</summary>
	public const string WordCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Word.Page";
	///<summary>
	/// assembly name for Core.Export.Html.Page assembly
	///</summary>
	public const string HtmlCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Html.Page";
	///<summary>
	/// assembly name for Core.Export.Text.Page assembly
	///</summary>
	public const string TextCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Text.Page";
	///<summary>
	/// assembly name for Core.Export.Pdf.Page assembly
	///</summary>
	public const string PdfCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Pdf.Page";
	///<summary>
	/// assembly name for Core.Export.Image.Page assembly
	///</summary>
	public const string ImageCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Image.Page";
	///<summary>
	/// assembly name for Core.Export.Svg.Page assembly
	///</summary>
	public const string SvgCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Svg.Page";

	///<summary>
	/// assembly name for WpfViewer.exe application
	///</summary>
	public const string WpfViewerExeAssemblyName = "GrapeCity.QuaveRen.WpfViewer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + AssemblyConstants2.PublicKeyToken;
	///<summary>
	/// assembly name for View.exe application
	///</summary>
	public const string ViewerExeAssemblyName = "GrapeCity.QuaveRen.Viewer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + AssemblyConstants2.PublicKeyToken;
	///<summary>
	/// assembly name for Designer.exe application
	///</summary>
	public const string DesignerExeAssemblyName = "GrapeCity.QuaveRen.DesignerClassic, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + AssemblyConstants2.PublicKeyToken;
	///<summary>
	/// assembly name for Designer.exe application
	///</summary>
	public const string AdvancedDesignerExeAssemblyName = "GrapeCity.QuaveRen.Designer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + AssemblyConstants2.PublicKeyToken;
	///<summary>
	/// name space for CodeDom classes
	///</summary>
	public const string CodeDomNs = "GrapeCity.QuaveRen.Serializer";
	///<summary>
	/// name space for Sorted enum converter class
	///</summary>
	public const string DdrSortedEnumConverterNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Tools";
	///<summary>
	/// name space for Designer color choose editor classes
	///</summary>
	public const string DdrColorEditorsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor";

	///<summary>
	/// name space for Designers classes of QuaveRen
	///</summary>
	public const string ArDesignersNs = "GrapeCity.QuaveRen.Design.ArDesigner.Designers";
	///<summary>
	/// name space for typeeditors'classes of QuaveRen
	///</summary>
	public const string ArTypeEditorsNs = "GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors";
	///<summary>
	///  name space for QuaveRen report designer class
	///</summary>
	public const string ArReportDesignerNs = "GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner";

	///<summary>
	///  name space for QuaveRen section controls classes
	///</summary>
	public const string SectionControlsNs = "GrapeCity.QuaveRen.SectionReportModel";
	///<summary>
	///  full name for active report base class
	///</summary>
	public const string ActiveReportClass = "GrapeCity.QuaveRen.SectionReport";
	///<summary>
	///  full name for page report base class
	///</summary>
	public const string PageReportClass = "GrapeCity.QuaveRen.PageReport";

	///<summary>
	///  full name of DesignSite class
	///</summary>
	public const string DesignSiteClass = "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite";
	///<summary>
	///  full name of Ole Object class <c>GrapeCity.QuaveRen.Interop.UOleObject</c>
	///</summary>
	public const string UOleObjectClass = "GrapeCity.QuaveRen.Interop.UOleObject";
	///<summary>
	///  full name of ARControl class
	///</summary>
	public const string ARControlClass = "GrapeCity.QuaveRen.SectionReportModel.ARControl";
	///<summary>
	///  full name of DdrControl class
	///</summary>
	public const string DdrControlClass = "GrapeCity.QuaveRen.PageReportModel.ReportComponent";

	///<summary>
	///  full name of Viewer class
	///</summary>
	public const string WinViewerClass = "GrapeCity.QuaveRen.Viewer.Win.Viewer";
	///<summary>
	///  full name of Designer class
	///</summary>
	public const string WinDesignerClass = "GrapeCity.QuaveRen.Design.Designer";
	///<summary>
	///  full name of WebViewer class
	///</summary>
	public const string WebViewerControlClass = "GrapeCity.QuaveRen.Web.WebViewer";
	///<summary>
	///  full name of Viewer class
	///</summary>
	public const string WpfViewerClass = "GrapeCity.QuaveRen.Viewer.Wpf.Viewer";
	///<summary>
	///  full name of Excel export class
	///</summary>
	public const string ExcelExportClass = "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport";
	///<summary>
	///  full name of Word export class
	///</summary>
	public const string WordExportClass = "GrapeCity.QuaveRen.Export.Word.Section.RtfExport";
	///<summary>
	///  full name of HTML export class
	///</summary>
	public const string HtmlExportClass = "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport";
	///<summary>
	///  full name of Xml export class
	///</summary>
	public const string XmlExportClass = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";
	///<summary>
	///  full name of Pdf export class
	///</summary>
	public const string PdfExportClass = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";
	
	///<summary>
	///  full name of Excel TransformationDevice class
	///</summary>
	public const string ExcelTDClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelTransformationDevice";
	///<summary>
	///  full name of Excel Rendering extension class
	///</summary>
	public const string ExcelREClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension";
	///<summary>
	///  full name of Word Rendering extension class
	///</summary>
	public const string WordREClass = "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension";
	///<summary>
	///  full name of Html Rendering extension class
	///</summary>
	public const string HtmlREClass = "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension";
	///<summary>
	///  full name of Xml Rendering extension class
	///</summary>
	public const string XmlREClass = "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension";
	///<summary>
	///  full name of Csv Rendering extension class
	///</summary>
	public const string CsvREClass = "GrapeCity.QuaveRen.Export.Text.Page.CsvRenderingExtension";
	///<summary>
	///  full name of Json Rendering extension class
	///</summary>
	public const string JsonREClass = "GrapeCity.QuaveRen.Export.Text.Page.JsonRenderingExtension";
	///<summary>
	///  full name of Pdf Rendering extension class
	///</summary>
	public const string PdfREClass = "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension";
	///<summary>
	///  full name of Image Rendering extension class
	///</summary>
	public const string ImageREClass = "GrapeCity.QuaveRen.Export.Image.Page.ImageRenderingExtension";

	#endregion

	/// <summary>
	/// Builds a "Name, PublicKey=..." string in the same form as the ViewerAssemblyInfo,
	/// DesignAssemblyInfo and PdfAssemblyInfo constants, using the full public key and no version
	/// or culture. For "GrapeCity.QuaveRen.Chart" the result is
	/// "GrapeCity.QuaveRen.Chart, PublicKey=0024...0DB5". The name is not checked, so a null
	/// name gives ", PublicKey=...".
	/// </summary>
	public static string GetAssemblyInfo(string name)
	{
		// The full key is used here, not the short token, so this string stays independent of the
		// assembly version.
		return name + ", PublicKey=" + AssemblyConstants2.PublicKey;
	}

	/// <summary>
	/// Builds a strong assembly name with the same fixed version, neutral culture and product token
	/// as DesignAssembly, CodeDomAssembly and the other full-name constants. For
	/// "GrapeCity.QuaveRen.Chart" this gives "GrapeCity.QuaveRen.Chart,
	/// Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff". The version literal
	/// is repeated in those constants and must be changed in all of them together.
	/// </summary>
	public static string GetAssemblyFullName(string name)
	{
		// The order of the parts matches the usual .NET display-name form: name, Version, Culture,
		// PublicKeyToken.
		return name + ", Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + AssemblyConstants2.PublicKeyToken;
	}

	public static string GetAssemblyFullName(string name, string version)
	{
		// Culture and token stay fixed here, so this can only name assemblies signed with the
		// product key.
		return name + ", Version=" + version + ", Culture=neutral, PublicKeyToken=" + AssemblyConstants2.PublicKeyToken;
	}
}
