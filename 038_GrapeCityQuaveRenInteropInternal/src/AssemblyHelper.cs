namespace GrapeCity.QuaveRen.Interop.Internal {
	/// <summary>
	/// Provides assembly identity information
	/// </summary>
	internal static class AssemblyConstants {

		/// <summary>
		/// Company's PublicKeyToken.
		/// </summary>
 		public const string PublicKeyToken = "cc4967777c49a3ff";

		#region DEPENDENT ASSEMBLIES
		/// <summary>
		/// Blend Interactivity assembly
		/// </summary>
		public const string BlendAssemblyName = "Blend";
		/// <summary>
		/// Blend Assembly Public Token
		/// </summary>
		public const string BlendAssemblyPublicToken = "31bf3856ad364e35";

		/// <summary>
		/// OpenXml reference
		/// </summary>
		public const string DocumentFormatOpenXml = "DocumentFormat.OpenXml, Version=2.12.1.0, Culture=neutral, PublicKeyToken=8fb06cb64d019a17";
		/// <summary>
		/// Each *AssemblyInfo value pairs a simple name with the full hex public key rather than a
		/// token, the form used where a strong name must be given with its whole key, such as a
		/// friend-assembly declaration. The key text is repeated literally in every one of these
		/// lines and in PublicKey below, so changing the signing key means editing all of them
		/// together.
		/// </summary>
		public const string ViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Win, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
		public const string DesignAssemblyInfo = "GrapeCity.QuaveRen.Design.Win, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
		public const string WpfViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Wpf, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
		public const string PdfAssemblyInfo = "GrapeCity.QuaveRen.Export.Pdf, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
		public const string VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

		public const string CoreAssembly = "GrapeCity.QuaveRen" + ", Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
		public const string WinCoreAssembly = "GrapeCity.QuaveRen.Win" + ", Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
		public const string WinPdfAssembly = "GrapeCity.QuaveRen.Export.Pdf.Win" + ", Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
		public const string WinImageAssembly = "GrapeCity.QuaveRen.Export.Image.Win" + ", Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
		public const string ViewerAssembly = "GrapeCity.QuaveRen.Viewer.Win" + ", Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
		public const string DesignAssembly = "GrapeCity.QuaveRen.Design.Win" + ", Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
		public const string CodeDomAssembly = "GrapeCity.QuaveRen.Serializer" + ", Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
		public const string InteropAssembly = "GrapeCity.QuaveRen.Interop" + ", Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;

		/// <summary>
		/// These are simple names only, without version, culture or token. Use GetAssemblyFullName
		/// when a fully qualified name is required.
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
		public const string WinPdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf.Win";
		public const string WinImageAssemblyName = "GrapeCity.QuaveRen.Export.Image.Win";
		public const string CodeDomAssemblyName = "GrapeCity.QuaveRen.Serializer";
		public const string ExcelAssemblyName = "GrapeCity.QuaveRen.Export.Excel";
		public const string SpreadBuilderAssemblyName = "GrapeCity.QuaveRen.SpreadBuilder";
		public const string WordAssemblyName = "GrapeCity.QuaveRen.Export.Word";
		public const string HtmlAssemblyName = "GrapeCity.QuaveRen.Export.Html";
		public const string XmlAssemblyName = "GrapeCity.QuaveRen.Export.Xml";
		/// <summary>
		/// Csv, Json and Txt share the same simple name as Xml, so a lookup through any of these
		/// four names resolves to a single assembly.
		/// </summary>
		public const string CsvAssemblyName = "GrapeCity.QuaveRen.Export.Xml";
		public const string JsonAssemblyName = "GrapeCity.QuaveRen.Export.Xml";
		public const string TxtAssemblyName = "GrapeCity.QuaveRen.Export.Xml";
		public const string PdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf";
		public const string ImageAssemblyName = "GrapeCity.QuaveRen.Export.Image";
		public const string RdfAssemblyName = "GrapeCity.QuaveRen.Export.Rdf";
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

		/// <summary>
		/// The executable full names use the same version and token as the library full names, so a
		/// version change affects them as well.
		/// </summary>
		public const string WpfViewerExeAssemblyName = "GrapeCity.QuaveRen.WpfViewer" + ", Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
		public const string ViewerExeAssemblyName = "GrapeCity.QuaveRen.Viewer" + ", Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
		public const string DesignerExeAssemblyName = "GrapeCity.QuaveRen.DesignerClassic" + ", Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
		public const string AdvancedDesignerExeAssemblyName = "GrapeCity.QuaveRen.Designer" + ", Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
		#endregion

		#region NAMESPACES
		/// <summary>
		/// CodeDom reference
		/// </summary>
		public const string CodeDomNs = "GrapeCity.QuaveRen.Serializer";
		/// <summary>
		/// Control tools for the DDR2
		/// </summary>
		public const string DdrToolsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Tools";
		/// <summary>
		/// Color editor for the DDR2
		/// </summary>
		public const string DdrColorEditorsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor";
		/// <summary>
		/// Control designers for the ARDesigner.
		/// </summary>
		public const string ArDesignersNs = "GrapeCity.QuaveRen.Design.ArDesigner.Designers";
		/// <summary>
		/// Property TypeEditors for the ARDesigner
		/// </summary>
		public const string ArTypeEditorsNs = "GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors";
		/// <summary>
		/// ARDesigner namespace
		/// </summary>
		public const string ArReportDesignerNs = "GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner";
		///<summary>
		/// Section control model Ns
		///</summary>
		public const string SectionControlsNs = "GrapeCity.QuaveRen.SectionReportModel";

		#endregion

		#region CLASSES

		/// <summary>
		/// Section report class.
		/// </summary>
		public const string ActiveReportClass = "GrapeCity.QuaveRen.SectionReport";
		/// <summary>
		/// Page report class.
		/// </summary>
		public const string PageReportClass = "GrapeCity.QuaveRen.PageReport";
		/// <summary>
		/// Design Site class.
		/// </summary>
		public const string DesignSiteClass = "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite";
		/// <summary>
		/// Active Report Ole object class.
		/// </summary>
		public const string UOleObjectClass = "GrapeCity.QuaveRen.Interop.UOleObject";
		/// <summary>
		/// Active Report control class.
		/// </summary>
		public const string ARControlClass = "GrapeCity.QuaveRen.SectionReportModel.ARControl";
		/// <summary>
		/// DDR control class.
		/// </summary>
		public const string DdrControlClass = "GrapeCity.QuaveRen.PageReportModel.ReportComponent";

		/// <summary>
		/// Win viewer control class.
		/// </summary>
		public const string WinViewerClass = "GrapeCity.QuaveRen.Viewer.Win.Viewer";
		/// <summary>
		/// Win part of the designer class.
		/// </summary>
		public const string WinDesignerClass = "GrapeCity.QuaveRen.Design.Designer";
		/// <summary>
		/// Web viewer control class.
		/// </summary>
		public const string WebViewerControlClass = "GrapeCity.QuaveRen.Web.WebViewer";
		/// <summary>
		/// WPF viewer control class.
		/// </summary>
		public const string WpfViewerClass = "GrapeCity.QuaveRen.Viewer.Wpf.Viewer";
		/// <summary>
		/// Tiff image exporter.
		/// </summary>
		public const string TiffExportClass = "GrapeCity.QuaveRen.Export.Image.Tiff.Section.TiffExport";
		/// <summary>
		/// Excel speadsheet exporter.
		/// </summary>
		public const string ExcelExportClass = "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport";
		/// <summary>
		/// Microsoft Word RTF exporter.
		/// </summary>
		public const string WordExportClass = "GrapeCity.QuaveRen.Export.Word.Section.RtfExport";
		/// <summary>
		/// HTML exporter.
		/// </summary>
		public const string HtmlExportClass = "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport";
		/// <summary>
		/// ADODataset/Xml (text/html) exporter.
		/// </summary>
		public const string XmlExportClass = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";
		/// <summary>
		/// PDF exporter.
		/// </summary>
		public const string PdfExportClass = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";

		/// <summary>
		/// Excel export extension Transformation device class.
		/// </summary>
		public const string ExcelTDClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelTransformationDevice";
		/// <summary>
		/// Excel export extension RenderingExtension class.
		/// </summary>
		public const string ExcelREClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension";
		/// <summary>
		/// Word export extension RenderingExtension class.
		/// </summary>
		public const string WordREClass = "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension";
		/// <summary>
		/// Html export extension RenderingExtension class.
		/// </summary>
		public const string HtmlREClass = "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension";
		/// <summary>
		/// Xml export extension RenderingExtension class.
		/// </summary>
		public const string XmlREClass = "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension";
		/// <summary>
		/// Csv export extension RenderingExtension class.
		/// </summary>
		public const string CsvREClass = "GrapeCity.QuaveRen.Export.Text.Page.CsvRenderingExtension";
		/// <summary>
		/// Json export extension RenderingExtension class.
		/// </summary>
		public const string JsonREClass = "GrapeCity.QuaveRen.Export.Text.Page.JsonRenderingExtension";
		/// <summary>
		/// Txt export extension RenderingExtension class.
		/// </summary>
		public const string TxtREClass = "GrapeCity.QuaveRen.Export.Text.Page.TxtRenderingExtension";
		/// <summary>
		/// Pdf export extension RenderingExtension class.
		/// </summary>
		public const string PdfREClass = "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension";
		/// <summary>
		/// Image export extension RenderingExtension class.
		/// </summary>
		public const string ImageREClass = "GrapeCity.QuaveRen.Export.Image.Page.ImageRenderingExtension";
		/// <summary>
		/// Rdf export extension RenderingExtension class.
		/// </summary>
		public const string RdfREClass = "GrapeCity.QuaveRen.Export.Rdf.RdfRenderingExtension";
		#endregion

		#region PublicKey
		/// <summary>
		/// This is the complete hex public key used by GetAssemblyInfo. It is a different value
		/// from PublicKeyToken, and the two are not interchangeable in a name string.
		/// </summary>
		public const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
		#endregion

		#region METHODS
		/// <summary>
		/// Helper method to construct scripting assembly info
		/// </summary>
		/// <param name="name">Assembly name</param>
		/// <returns>Assembly info</returns>
		public static string GetAssemblyInfo(string name)
		{
			// This produces "name, PublicKey=<hex key>" with no version or culture, the shape
			// taken by friend-assembly references. A null name concatenates as empty, giving a
			// string that starts with the comma.
			return name + ", PublicKey=" + PublicKey;
		}
		/// <summary>
		/// Helper method to construct scripting assembly full name
		/// </summary>
		/// <param name="name">Assembly name</param>
		/// <returns>Assembly info</returns>
		public static string GetAssemblyFullName(string name)
		{
			return name + ", Version=" + VersionInfo.Version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
		}
		/// <summary>
		/// Use this overload when binding to a version other than VersionInfo.Version. The version
		/// text is inserted as passed, with no validation, so a badly formed value only fails later
		/// when the name is parsed.
		/// </summary>
		public static string GetAssemblyFullName(string name, string version)
		{
			return name + ", Version=" + version + ", Culture=neutral, PublicKeyToken=" + PublicKeyToken;
		}
		#endregion
	}
	/// <summary>
	/// Provides product information
	/// </summary>
	internal static class ProductInfo {
		/// <summary>
		/// These values are joined into QuaveRenKey, so renaming either one moves the registry
		/// location that is read or written.
		/// </summary>
		public const string ProductName = "QuaveRen";
		public const string CompanyName = "GrapeCity";
		public const string CopyrightYear = "2023";
		/// <summary>
		/// The two prefixes select the native and the 32-bit redirected views of the registry. They
		/// end with a backslash so that QuaveRenKey can be appended directly, for example
		/// "SOFTWARE\Wow6432Node\GrapeCity\QuaveRen\v17".
		/// </summary>
		public const string SoftwareKeyPrefix = @"SOFTWARE\";
		public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";

		public static int MajorVersion
			= System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major;
		/// <summary>
		/// Static fields initialise in text order, so MajorVersion must stay above this line. If it
		/// were moved below, this line would read 0 and produce "...\v0". For major version 17 the
		/// value is "GrapeCity\QuaveRen\v17".
		/// </summary>
		public static string QuaveRenKey = ProductInfo.CompanyName + @"\" +
			  ProductInfo.ProductName + @"\v" + MajorVersion.ToString();
	}
}
