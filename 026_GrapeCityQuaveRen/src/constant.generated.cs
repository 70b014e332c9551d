/*
 * Central table of assembly names, namespaces and type names held as compile-time string
 * constants, plus helpers that build strong names from a simple assembly name. Values come in
 * three shapes: a bare simple name, a name followed by Version, Culture and PublicKeyToken, or a
 * name followed by a full PublicKey. Because every value is const, it can appear in attribute
 * arguments and switch labels, and it is inlined at each use when that code is compiled, so a
 * changed value only reaches code that is rebuilt. The helpers add the same suffixes at run time
 * to whatever name is passed in.
 */
using System;

internal static class AssemblyNames3
{
	#region Constants
	/// <summary>
	/// Mixes a bare token, bare names and full identities: the entries ending in AssemblyInfo pair
	/// a simple name with a complete public key, the form an InternalsVisibleTo attribute takes,
	/// while the entries ending in Assembly carry version, culture and token, the form
	/// Assembly.Load accepts.
	/// </summary>
	public const string
		PublicKeyToken = "cc4967777c49a3ff", BlendAssemblyName = "Blend", BlendAssemblyPublicToken = "31bf3856ad364e35",
		DocumentFormatOpenXml = "DocumentFormat.OpenXml, Version=2.8.1.0, Culture=neutral, PublicKeyToken=8fb06cb64d019a17",
		ViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Win, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5",
		DesignAssemblyInfo = "GrapeCity.QuaveRen.Design.Win, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5",
		WpfViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Wpf, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5",
		PdfAssemblyInfo = "GrapeCity.QuaveRen.Export.Pdf, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5",
		VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5",
		DesignAssembly = "GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
		CodeDomAssembly = "GrapeCity.QuaveRen.Serializer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
		InteropAssembly = "GrapeCity.QuaveRen.Interop, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
	/// <summary>
	/// Mostly bare simple names with no version or key, suited as input to GetAssemblyFullName or
	/// GetAssemblyInfo; the four Exe entries at the end are already full names, so passing one
	/// through those helpers would append a second suffix.
	/// </summary>
	public const string
		WebViewerCommonAssemblyName = "GrapeCity.QuaveRen.Web.Viewer",
		WebFormsViewerAssemblyName = "GrapeCity.QuaveRen.Web",
		MVC5ViewerAssemblyName = "GrapeCity.QuaveRen.Aspnet.Viewer",
		CoreMVCViewerAssemblyName = "GrapeCity.QuaveRen.Aspnetcore.Viewer",
		MVC5DesignerAssemblyName = "GrapeCity.QuaveRen.Aspnet.Designer",
		CoreMVCDesignerAssemblyName = "GrapeCity.QuaveRen.Aspnetcore.Designer",
		VSPackageAssemblyName = "GrapeCity.QuaveRen.VisualStudio",
		WebFormsViewerDesignAssemblyName = "GrapeCity.QuaveRen.Web.Design",
		DesignAssemblyName = "GrapeCity.QuaveRen.Design.Win",
		WpfViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Wpf",
		ViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Win",
		ChartAssemblyName = "GrapeCity.QuaveRen.Chart",
		InteropAssemblyName = "GrapeCity.QuaveRen.Interop",
		CoreAssemblyName = "GrapeCity.QuaveRen",
		DocumentAssemblyName = "GrapeCity.QuaveRen.Document",
		CodeDomAssemblyName = "GrapeCity.QuaveRen.Serializer",
		ExcelAssemblyName = "GrapeCity.QuaveRen.Export.Excel",
		WordAssemblyName = "GrapeCity.QuaveRen.Export.Word",
		HtmlAssemblyName = "GrapeCity.QuaveRen.Export.Html",
		XmlAssemblyName = "GrapeCity.QuaveRen.Export.Xml",
		CsvAssemblyName = "GrapeCity.QuaveRen.Export.Xml",
		JsonAssemblyName = "GrapeCity.QuaveRen.Export.Xml",
		PdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf",
		ImageAssemblyName = "GrapeCity.QuaveRen.Export.Image",
		RdfAssemblyName = "GrapeCity.QuaveRen.Export.Rdf",
		DataProvidersCoreAssemblyName = "GrapeCity.QuaveRen.Core.DataProviders",
		RdlCoreAssemblyName = "GrapeCity.QuaveRen.Core.Rdl",
		RenderingCoreAssemblyName = "GrapeCity.QuaveRen.Core.Rendering",
		DrawingGdiCoreAssemblyName = "GrapeCity.QuaveRen.Core.Drawing.Gdi",
		DrawingGcCoreAssemblyName = "GrapeCity.QuaveRen.Core.Drawing.Gc",
		ExcelCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Excel.Page",
		WordCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Word.Page",
		HtmlCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Html.Page",
		TextCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Text.Page",
		PdfCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Pdf.Page",
		ImageCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Image.Page",
		SvgCoreAssemblyName = "GrapeCity.QuaveRen.Core.Export.Svg.Page",
		WpfViewerExeAssemblyName = "GrapeCity.QuaveRen.WpfViewer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
		ViewerExeAssemblyName = "GrapeCity.QuaveRen.Viewer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
		DesignerExeAssemblyName = "GrapeCity.QuaveRen.DesignerClassic, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
		AdvancedDesignerExeAssemblyName = "GrapeCity.QuaveRen.Designer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
	/// <summary>
	/// Namespaces only, stored without a trailing dot.
	/// </summary>
	public const string
		CodeDomNs = "GrapeCity.QuaveRen.Serializer",
		DdrSortedEnumConverterNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Tools",
		DdrColorEditorsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor",
		ArDesignersNs = "GrapeCity.QuaveRen.Design.ArDesigner.Designers",
		ArTypeEditorsNs = "GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors",
		ArReportDesignerNs = "GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner",
		SectionControlsNs = "GrapeCity.QuaveRen.SectionReportModel";
	/// <summary>
	/// Fully qualified type names with no assembly part; Type.GetType given such a bare name looks
	/// only in the calling assembly and the core library, so loading one from elsewhere needs an
	/// assembly name appended.
	/// </summary>
	public const string
		ActiveReportClass = "GrapeCity.QuaveRen.SectionReport",
		PageReportClass = "GrapeCity.QuaveRen.PageReport";
	public const string
		DesignSiteClass = "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite",
		UOleObjectClass = "GrapeCity.QuaveRen.Interop.UOleObject";
	public const string
		ARControlClass = "GrapeCity.QuaveRen.SectionReportModel.ARControl",
		DdrControlClass = "GrapeCity.QuaveRen.PageReportModel.ReportComponent";
	public const string
		WinViewerClass = "GrapeCity.QuaveRen.Viewer.Win.Viewer",
		WinDesignerClass = "GrapeCity.QuaveRen.Design.Designer",
		WebViewerControlClass = "GrapeCity.QuaveRen.Web.WebViewer",
		WpfViewerClass = "GrapeCity.QuaveRen.Viewer.Wpf.Viewer";
	/// <summary>
	/// Type names only; which assembly each type lives in is not recorded with it, so any lookup
	/// has to pair it with a name from the lists above.
	/// </summary>
	public const string
		ExcelExportClass = "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport",
		WordExportClass = "GrapeCity.QuaveRen.Export.Word.Section.RtfExport",
		HtmlExportClass = "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport",
		XmlExportClass = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport",
		PdfExportClass = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";
	/// <summary>
	/// Like the group above, these hold namespace and type only, with no version, culture or key,
	/// so they resolve only when combined with an assembly identity.
	/// </summary>
	public const string
		ExcelTDClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelTransformationDevice",
		ExcelREClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension",
		WordREClass = "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension",
		HtmlREClass = "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension",
		XmlREClass = "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension",
		CsvREClass = "GrapeCity.QuaveRen.Export.Text.Page.CsvRenderingExtension",
		JsonREClass = "GrapeCity.QuaveRen.Export.Text.Page.JsonRenderingExtension",
		PdfREClass = "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension",
		ImageREClass = "GrapeCity.QuaveRen.Export.Image.Page.ImageRenderingExtension";
	/// <summary>
	/// The full key, not its token; GetAssemblyInfo appends this constant, while the AssemblyInfo
	/// constants above repeat a key as literal text instead of referring to it, so a key change has
	/// to be made in each place.
	/// </summary>
	public const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
	#endregion

	#region Helpers
	/// <summary>
	/// Builds name, then ", PublicKey=" and the key, with no checks; a null name yields a string
	/// starting with the comma, since C# concatenation treats null as empty.
	/// </summary>
	public static string GetAssemblyInfo(string name) { return name + ", PublicKey=" + PublicKey; }
	/// <summary>
	/// Adds this file's fixed version, culture and token to a simple name, e.g.
	/// "GrapeCity.QuaveRen.Chart" becomes "GrapeCity.QuaveRen.Chart,
	/// Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff".
	/// </summary>
	public static string GetAssemblyFullName(string name)
	{
		// Version, culture and token are written as literals rather than taken from
		// PublicKeyToken, so editing that constant leaves this result unchanged.
		return name + ", Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
	}
	public static string GetAssemblyFullName(string name, string version)
	{
		return name + ", Version=" + version + ", Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
	}
	#endregion
}
