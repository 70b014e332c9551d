/// <summary>
/// Central table of compile-time string constants naming the product's assemblies, namespaces and
/// types, plus three helpers that build the same name formats at run time. Two formats appear. The
/// first is "Name, PublicKey=&lt;full key&gt;", built from PublicKey. The second is a full display
/// name "Name, Version=…, Culture=neutral, PublicKeyToken=&lt;token&gt;", built from
/// PublicKeyToken. Composite constants are concatenations of the short name constants, so renaming
/// a short name changes every string derived from it in the same build.
/// </summary>
internal static class AssemblyNames
{
	/// <summary>
	/// Token appended after "PublicKeyToken=" in every full display name built here, both in the
	/// constants below and in GetAssemblyFullName.
	/// </summary>
	public const string PublicKeyToken = "cc4967777c49a3ff";
	public const string BlendAssemblyName = "Blend";
	public const string BlendAssemblyPublicToken = "31bf3856ad364e35";
	public const string DocumentFormatOpenXml = "DocumentFormat.OpenXml, Version=2.8.1.0, Culture=neutral, PublicKeyToken=8fb06cb64d019a17";

	/// <summary>
	/// Full public key appended after "PublicKey=" by the *AssemblyInfo constants and by
	/// GetAssemblyInfo; that "Name, PublicKey=&lt;key&gt;" shape is the one
	/// InternalsVisibleToAttribute accepts for strong-named assemblies.
	/// </summary>
	public const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

	/// <summary>
	/// These constants refer to name constants declared further down; C# resolves constant
	/// dependencies regardless of declaration order, as long as no cycle exists.
	/// </summary>
	public const string ViewerAssemblyInfo = ViewerAssemblyName + ", PublicKey=" + PublicKey;
	public const string DesignAssemblyInfo = DesignAssemblyName + ", PublicKey=" + PublicKey;
	public const string WpfViewerAssemblyInfo = WpfViewerAssemblyName + ", PublicKey=" + PublicKey;
	public const string PdfAssemblyInfo = PdfAssemblyName + ", PublicKey=" + PublicKey;
	public const string VSPackageAssemblyInfo = VSPackageAssemblyName + ", PublicKey=" + PublicKey;

	/// <summary>
	/// Full display names with the version string written inline; GetAssemblyFullName(name) must
	/// use the same version string to produce identical results.
	/// </summary>
	public const string DesignAssembly = DesignAssemblyName + ", Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
	public const string CodeDomAssembly = CodeDomAssemblyName + ", Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
	public const string InteropAssembly = InteropAssemblyName + ", Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;

	/// <summary>
	/// Short assembly names without version, culture or key, used as the building blocks of the
	/// composite strings above and below.
	/// </summary>
	public const string WebViewerCommonAssemblyName = "GrapeCity.QuaveRen.Web.Viewer";
	public const string WebFormsViewerAssemblyName = "GrapeCity.QuaveRen.Web";
	public const string MVC5ViewerAssemblyName = "GrapeCity.QuaveRen.Aspnet.Viewer";
	public const string CoreMVCViewerAssemblyName = "GrapeCity.QuaveRen.Aspnetcore.Viewer";
	public const string MVC5DesignerAssemblyName = "GrapeCity.QuaveRen.Aspnet.Designer";
	public const string CoreMVCDesignerAssemblyName = "GrapeCity.QuaveRen.Aspnetcore.Designer";
	public const string VSPackageAssemblyName = "GrapeCity.QuaveRen.VisualStudio";
	public const string WebFormsViewerDesignAssemblyName = "GrapeCity.QuaveRen.Web.Design";
	public const string DesignAssemblyName = "GrapeCity.QuaveRen.Design.Win";
	public const string WpfViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Wpf";
	public const string ViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Win";
	public const string ChartAssemblyName = "GrapeCity.QuaveRen.Chart";
	public const string InteropAssemblyName = "GrapeCity.QuaveRen.Interop";
	public const string CoreAssemblyName = "GrapeCity.QuaveRen";
	public const string DocumentAssemblyName = "GrapeCity.QuaveRen.Document";
	public const string CodeDomAssemblyName = "GrapeCity.QuaveRen.Serializer";
	public const string ExcelAssemblyName = "GrapeCity.QuaveRen.Export.Excel";
	public const string WordAssemblyName = "GrapeCity.QuaveRen.Export.Word";
	public const string HtmlAssemblyName = "GrapeCity.QuaveRen.Export.Html";
	public const string XmlAssemblyName = "GrapeCity.QuaveRen.Export.Xml";
	public const string CsvAssemblyName = "GrapeCity.QuaveRen.Export.Xml";
	public const string JsonAssemblyName = "GrapeCity.QuaveRen.Export.Xml";
	public const string PdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf";
	public const string ImageAssemblyName = "GrapeCity.QuaveRen.Export.Image";
	public const string RdfAssemblyName = "GrapeCity.QuaveRen.Export.Rdf";
	public const string DataProvidersCoreAssemblyName = "GrapeCity.QuaveRen.Core.DataProviders";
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

	/// <summary>
	/// Executable names spell out the assembly name inline instead of concatenating a name
	/// constant, so they change only when edited here.
	/// </summary>
	public const string WpfViewerExeAssemblyName = "GrapeCity.QuaveRen.WpfViewer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
	public const string ViewerExeAssemblyName = "GrapeCity.QuaveRen.Viewer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
	public const string DesignerExeAssemblyName = "GrapeCity.QuaveRen.DesignerClassic, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
	public const string AdvancedDesignerExeAssemblyName = "GrapeCity.QuaveRen.Designer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;

	/// <summary>
	/// Namespace strings; CodeDomNs has the same text as CodeDomAssemblyName, but the two are
	/// separate constants, so each can be changed without affecting the other.
	/// </summary>
	public const string CodeDomNs = "GrapeCity.QuaveRen.Serializer";
	public const string DdrSortedEnumConverterNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Tools";
	public const string DdrColorEditorsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor";
	public const string ArDesignersNs = "GrapeCity.QuaveRen.Design.ArDesigner.Designers";
	public const string ArTypeEditorsNs = "GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors";
	public const string ArReportDesignerNs = "GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner";
	public const string SectionControlsNs = "GrapeCity.QuaveRen.SectionReportModel";

	/// <summary>
	/// Namespace-qualified type names with no assembly part attached.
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
	public const string ExcelTDClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelTransformationDevice";
	public const string ExcelREClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension";
	public const string WordREClass = "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension";
	public const string HtmlREClass = "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension";
	public const string XmlREClass = "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension";
	public const string CsvREClass = "GrapeCity.QuaveRen.Export.Text.Page.CsvRenderingExtension";
	public const string JsonREClass = "GrapeCity.QuaveRen.Export.Text.Page.JsonRenderingExtension";
	public const string PdfREClass = "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension";
	public const string ImageREClass = "GrapeCity.QuaveRen.Export.Image.Page.ImageRenderingExtension";

	/// <summary>
	/// Run-time counterpart of the *AssemblyInfo constants for any name, e.g.
	/// GetAssemblyInfo(ChartAssemblyName) returns ChartAssemblyName + ", PublicKey=" + PublicKey.
	/// </summary>
	public static string GetAssemblyInfo(string name)
	{
		return name + ", PublicKey=" + PublicKey;
	}

	/// <summary>
	/// Uses the same default version string that the constant display names carry.
	/// </summary>
	public static string GetAssemblyFullName(string name)
	{
		return GetAssemblyFullName(name, "14.2.20743.0");
	}

	/// <summary>
	/// Plain concatenation with no validation; a null name concatenates as empty, yielding a string
	/// that starts with ", Version=".
	/// </summary>
	public static string GetAssemblyFullName(string name, string version)
	{
		return name + ", Version=" + version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
	}
}
