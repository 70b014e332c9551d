/*
 * Holds the assembly names, namespaces and type names that other code refers to by text, as
 * compile-time constants, plus three helpers that build assembly identity strings. Full display
 * names join a simple name with a fixed version, neutral culture and PublicKeyToken, while the
 * *Info constants and GetAssemblyInfo join a name with the full PublicKey instead. Nothing here
 * keeps state, and the methods are plain concatenations, so no call order matters. C# copies const
 * values into each caller at compile time, so an edit here reaches other assemblies only after
 * they are rebuilt.
 */
using System.Reflection;

static class AssemblyNames
{
	/// <summary>
	/// Short token form of the strong-name key, appended to every full display name in this class;
	/// a display name whose token does not match the assembly's key will not resolve to that
	/// assembly.
	/// </summary>
	public const string PublicKeyToken = "cc4967777c49a3ff";

	#region CS-only constants
	public const string BlendAssemblyName = "Blend";
	/// <summary>
	/// A token separate from PublicKeyToken, meant to go with BlendAssemblyName; nothing in this
	/// class joins the two into one string.
	/// </summary>
	public const string BlendAssemblyPublicToken = "31bf3856ad364e35";
	/// <summary>
	/// A complete display name with its own version and token, so it does not follow PublicKeyToken
	/// or the shared version and has to be edited on its own.
	/// </summary>
	public const string DocumentFormatOpenXml = "DocumentFormat.OpenXml, Version=2.8.1.0, Culture=neutral, PublicKeyToken=8fb06cb64d019a17";

	/// <summary>
	/// These read PublicKey, which is declared near the end of the class. C# resolves const
	/// references regardless of declaration order, so moving PublicKey is harmless as long as no
	/// constant comes to depend on itself. The result has the 'name, PublicKey=full key' shape that
	/// InternalsVisibleTo accepts for strong-named assemblies.
	/// </summary>
	public const string ViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Win, PublicKey=" + PublicKey;
	public const string DesignAssemblyInfo = "GrapeCity.QuaveRen.Design.Win, PublicKey=" + PublicKey;
	public const string WpfViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Wpf, PublicKey=" + PublicKey;
	public const string PdfAssemblyInfo = "GrapeCity.QuaveRen.Export.Pdf, PublicKey=" + PublicKey;
	public const string VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio, PublicKey=" + PublicKey;

	/// <summary>
	/// The version literal is written inline here, in the exe names and in the one-argument helper,
	/// so raising the version means editing every copy of it.
	/// </summary>
	public const string WinCoreAssembly = "GrapeCity.QuaveRen.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
	public const string ViewerAssembly = "GrapeCity.QuaveRen.Viewer.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
	public const string DesignAssembly = "GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
	public const string CodeDomAssembly = CodeDomAssemblyName + ", Version=15.0.3.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
	public const string InteropAssembly = InteropAssemblyName + ", Version=15.0.3.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;

	#endregion

	#region Assembly Simple Names
	/// <summary>
	/// Bare simple names with no version, culture or token; GetAssemblyFullName or GetAssemblyInfo
	/// turns one into a qualified form.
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
	public const string ViewerCommonAssemblyName = "GrapeCity.QuaveRen.Viewer.Common";
	public const string ChartAssemblyName = "GrapeCity.QuaveRen.Chart";
	public const string ChartWinAssemblyName = "GrapeCity.QuaveRen.Chart.Win";
	public const string InteropAssemblyName = "GrapeCity.QuaveRen.Interop";
	public const string CoreAssemblyName = "GrapeCity.QuaveRen";
	public const string WinCoreAssemblyName = "GrapeCity.QuaveRen.Win";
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

	/// <summary>
	/// This class builds no full-name constant for these Core names; GetAssemblyFullName can
	/// produce one.
	/// </summary>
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
	public const string ScriptingAssemblyName = "GrapeCity.QuaveRen.Core.Scripting";
	public const string CoreDocumentAssemblyName = "GrapeCity.QuaveRen.Core.Document";

	/// <summary>
	/// Despite the AssemblyName suffix, these four already hold complete display names, so passing
	/// one to GetAssemblyFullName would append a second version and token.
	/// </summary>
	public const string WpfViewerExeAssemblyName = "GrapeCity.QuaveRen.WpfViewer, Version=15.0.3.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
	public const string ViewerExeAssemblyName = "GrapeCity.QuaveRen.Viewer, Version=15.0.3.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
	public const string DesignerExeAssemblyName = "GrapeCity.QuaveRen.DesignerClassic, Version=15.0.3.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
	public const string AdvancedDesignerExeAssemblyName = "GrapeCity.QuaveRen.Designer, Version=15.0.3.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
	#endregion

	#region Namespaces, that are common for several assemblies      
	/// <summary>
	/// Assembly GrapeCity.QuaveRen
	///        GrapeCity.QuaveRen.Core.Document
	///        GrapeCity.QuaveRen.Win
	///        GrapeCity.QuaveRen.Document
	/// </summary>
	public const string CodeDomNs = "GrapeCity.QuaveRen.Serializer";

	/// <summary>
	/// Assembly GrapeCity.QuaveRen.Design.Win
	/// </summary>
	public const string DdrSortedEnumConverterNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Tools";

	/// <summary>
	/// Assembly GrapeCity.QuaveRen.Design.Win
	/// </summary>
	public const string DdrColorEditorsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor";

	/// <summary>
	/// Assembly GrapeCity.QuaveRen.Design.Win
	/// </summary>
	public const string ArDesignersNs = "GrapeCity.QuaveRen.Design.ArDesigner.Designers";

	/// <summary>
	/// Assembly GrapeCity.QuaveRen.Design.Win
	/// </summary>
	public const string ArTypeEditorsNs = "GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors";

	/// <summary>
	/// Assembly GrapeCity.QuaveRen.Design.Win
	/// </summary>
	public const string ArReportDesignerNs = "GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner";

	/// <summary>
	/// Assembly GrapeCity.QuaveRen.Win
	///        GrapeCity.QuaveRen.Document
	/// </summary>
	public const string SectionControlsNs = "GrapeCity.QuaveRen.SectionReportModel";
	#endregion

	#region Fully qualified type names
	/// <summary>
	/// Namespace-qualified type names with no assembly part. To resolve one by reflection from
	/// another assembly, append ', ' and a full name such as one from GetAssemblyFullName.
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

	#region Export Controls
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

	#endregion
	#endregion

	/// <summary>
	/// Full public key as hexadecimal text, used wherever a 'PublicKey=' string is built. The same
	/// assembly names carry both this key and PublicKeyToken (for example ViewerAssemblyInfo and
	/// ViewerAssembly), so a key change needs both updated.
	/// </summary>
	public const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

	/// <summary>
	/// Example: "GrapeCity.QuaveRen.Chart" gives "GrapeCity.QuaveRen.Chart, PublicKey="
	/// followed by the key. A null name concatenates as empty.
	/// </summary>
	public static string GetAssemblyInfo( string name )
	{
		// Appends the whole key rather than the token, because the friend-assembly form asks for
		// the full key.
		return name + ", PublicKey=" + PublicKey;
	}

	/// <summary>
	/// Qualifies a simple name with the fixed version, neutral culture and PublicKeyToken;
	/// ChartAssemblyName gives text shaped like WinCoreAssembly. A null name becomes empty, leaving
	/// a string that starts with a comma.
	/// </summary>
	public static string GetAssemblyFullName( string name )
	{
		return name + ", Version=15.0.3.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;
	}

	public static string GetAssemblyFullName( string name, string version )
	{
		return name + ", Version=" + version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
	}
}
