/// <summary>
/// Holds the string constants that identify the product's assemblies and types by name: bare simple
/// names, full display names with version, culture and public key token, friend-assembly strings
/// that carry the full public key, and namespace and type full names. The full names and friend
/// strings follow the two formats that GetAssemblyInfo and GetAssemblyFullName build at run time.
/// The constants can be used where only compile-time values are allowed, such as attribute
/// arguments. The helpers return ordinary strings and cannot be used there. The token, the version
/// and the key are repeated across the literals, so a change to one must be copied to every string
/// that embeds it.
/// </summary>
public static class AssemblyNames
{
    #region Repository

    #region PublicKeyToken
    /// <summary>
    /// Appended by GetAssemblyFullName, and also typed by hand into each full-name literal below.
    /// Changing it here does not update those literals.
    /// </summary>
    public const string PublicKeyToken = "cc4967777c49a3ff";
    public const string BlendAssemblyName = "Blend";
    /// <summary>
    /// A separate token for the assembly named just above. It is distinct from the product token,
    /// so it must not be swapped for PublicKeyToken.
    /// </summary>
    public const string BlendAssemblyPublicToken = "31bf3856ad364e35";
    #endregion PublicKeyToken

    #region Libraries
    /// <summary>
    /// A complete display name for an outside library. It carries its own version and token, which
    /// are independent of the product values used elsewhere in this class.
    /// </summary>
    public const string DocumentFormatOpenXml = "DocumentFormat.OpenXml, Version=2.8.1.0, Culture=neutral, PublicKeyToken=8fb06cb64d019a17";
    #endregion Libraries

    #region TestingAssemblyInfo
    /// <summary>
    /// Each of these is "simple name, PublicKey=" plus the full key, which is the form a
    /// friend-assembly reference to a strong-named assembly needs. The full key is used here, not
    /// the token. Concatenating with the const PublicKey still yields a constant even though
    /// PublicKey is declared further down, because the compiler resolves consts regardless of
    /// order.
    /// </summary>
    public const string AREngineTestAssemblyInfo = "QuaveRen.Engine.Tests, PublicKey=" + PublicKey;
    public const string ARCoreTestAssemblyInfo = "GrapeCity.QuaveRen.Tests, PublicKey=" + PublicKey;
    public const string ChartTestAssemblyInfo = "GrapeCity.QuaveRen.Chart.Tests, PublicKey=" + PublicKey;
    public const string DocumentTestAssemblyInfo = "GrapeCity.QuaveRen.Document.Tests, PublicKey=" + PublicKey;
    public const string StrykerCoreAssemblyInfo = "DataDynamics.Reports, PublicKey=" + PublicKey;
    public const string Ar6CoreAssemblyInfo = "QuaveRen6, PublicKey=" + PublicKey;
    public const string WebDesignAssemblyInfo = "GrapeCity.QuaveRen.Web.Design, PublicKey=" + PublicKey;
    public const string ViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Win, PublicKey=" + PublicKey;
    public const string ViewerExeAssemblyInfo = "GrapeCity.QuaveRen.Viewer, PublicKey=" + PublicKey;
    public const string DesignAssemblyInfo = "GrapeCity.QuaveRen.Design.Win, PublicKey=" + PublicKey;
    public const string AdvancedDesignerExeAssemblyInfo = "GrapeCity.QuaveRen.AdvancedDesigner, PublicKey=" + PublicKey;
    public const string DesignerExeAssemblyInfo = "GrapeCity.QuaveRen.Designer, PublicKey=" + PublicKey;
    public const string WpfViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Wpf, PublicKey=" + PublicKey;
    public const string WpfViewerExeAssemblyInfo = "GrapeCity.QuaveRen.WpfViewer, PublicKey=" + PublicKey;
    public const string PdfAssemblyInfo = "GrapeCity.QuaveRen.Export.Pdf, PublicKey=" + PublicKey;
    public const string WebAssemblyInfo = "GrapeCity.QuaveRen.Web, PublicKey=" + PublicKey;
    public const string VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio, PublicKey=" + PublicKey;
    public const string CodeDomSerializerAssemblyInfo = "GrapeCity.QuaveRen.Serializer, PublicKey=" + PublicKey;
    public const string DataDynamicsTestAssemblyInfo = "DataDynamics.Reports.Tests, PublicKey=" + PublicKey;
    #endregion TestingAssemblyInfo

    #region FullName assemblies
    /// <summary>
    /// These literals are the same text GetAssemblyFullName would produce for the matching simple
    /// names in the Assemblies region. They stay constants so attributes can use them, which means
    /// the version and token here must be edited by hand.
    /// </summary>
    public const string WebAssembly = "GrapeCity.QuaveRen.Web, Version=13.3.18800.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string WebDesignAssembly = "GrapeCity.QuaveRen.Web.Design, Version=13.3.18800.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string ViewerAssembly = "GrapeCity.QuaveRen.Viewer.Win, Version=13.3.18800.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string WpfViewerAssembly = "GrapeCity.QuaveRen.Viewer.Wpf, Version=13.3.18800.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string DesignAssembly = "GrapeCity.QuaveRen.Design.Win, Version=13.3.18800.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string CodeDomSerializerAssembly = "GrapeCity.QuaveRen.Serializer, Version=13.3.18800.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"; 
    #endregion FullName assemblies

    #region Non Public
    /// <summary>
    /// Bare simple names with no version, culture or token. They identify an assembly by name
    /// alone.
    /// </summary>
    public const string NewtonsoftJsonAssemblyName = "Newtonsoft.Json";
    public const string ReportDataAssemblyName = "GrapeCity.QuaveRen.ReportData";
    #endregion Non Public

    #endregion Repository

    #region Products

    #region Assemblies
    /// <summary>
    /// Simple names only. Passing one to GetAssemblyFullName gives the versioned, token-qualified
    /// form, and passing one to GetAssemblyInfo gives the friend form.
    /// </summary>
    public const string VSPackageAssemblyName = "GrapeCity.QuaveRen.VisualStudio";
    public const string CodeDomSerializerAssemblyName = "GrapeCity.QuaveRen.Serializer";
    public const string WebAssemblyName = "GrapeCity.QuaveRen.Web";
    public const string WebDesignAssemblyName = "GrapeCity.QuaveRen.Web.Design";
    public const string DesignAssemblyName = "GrapeCity.QuaveRen.Design.Win";
    public const string WpfViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Wpf";
    public const string ViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Win";
    public const string JSViewerAssemblyName = "GrapeCity.QuaveRen.Aspnet.Viewer";
    public const string WebDesignerAssemblyName = "GrapeCity.QuaveRen.Aspnet.Designer";
    public const string ChartAssemblyName = "GrapeCity.QuaveRen.Chart";
    public const string InteropAssemblyName = "GrapeCity.QuaveRen.Interop";
    public const string Interop64AssemblyName = "GrapeCity.QuaveRen.Interop64";
    public const string CoreAssemblyName = "GrapeCity.QuaveRen";
    public const string DocumentAssemblyName = "GrapeCity.QuaveRen.Document";
    public const string ExcelAssemblyName = "GrapeCity.QuaveRen.Export.Excel";
    public const string WordAssemblyName = "GrapeCity.QuaveRen.Export.Word";
    public const string HtmlAssemblyName = "GrapeCity.QuaveRen.Export.Html";
    public const string XmlAssemblyName = "GrapeCity.QuaveRen.Export.Xml";
    public const string CsvAssemblyName = "GrapeCity.QuaveRen.Export.Xml";
    public const string JsonAssemblyName = "GrapeCity.QuaveRen.Export.Xml";
    public const string PdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf";
    public const string ImageAssemblyName = "GrapeCity.QuaveRen.Export.Image";
    public const string RdfAssemblyName = "GrapeCity.QuaveRen.Export.Rdf";
    public const string SvgAssemblyName = "GrapeCity.QuaveRen.Export.Svg"; 
    #endregion Assemblies

    #region FullName assemblies
    /// <summary>
    /// Written-out full names in the same format as GetAssemblyFullName. The version and token are
    /// literals, so they must be kept in step with the values in that method and with
    /// PublicKeyToken.
    /// </summary>
    public const string WpfViewerExeAssemblyName = "GrapeCity.QuaveRen.WpfViewer, Version=13.3.18800.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string ViewerExeAssemblyName = "GrapeCity.QuaveRen.Viewer, Version=13.3.18800.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string DesignerExeAssemblyName = "GrapeCity.QuaveRen.Designer, Version=13.3.18800.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string AdvancedDesignerAssemblyName = "GrapeCity.QuaveRen.AdvancedDesigner, Version=13.3.18800.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    public const string AdvancedDesignerExeAssemblyName = "GrapeCity.QuaveRen.AdvancedDesigner, Version=13.3.18800.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    #endregion FullName assemblies

    #region Namespaces
    /// <summary>
    /// Namespace names only. They carry no type and no assembly part, so they are joined with a
    /// type name wherever a full type name is needed.
    /// </summary>
    public const string DdrSortedEnumConverterNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Tools";
    public const string DdrColorEditorsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor";
    public const string ArDesignersNs = "GrapeCity.QuaveRen.Design.ArDesigner.Designers";
    public const string ArTypeEditorsNs = "GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors";
    public const string ArReportDesignerNs = "GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner";
    public const string WebViewerNs = "GrapeCity.QuaveRen.Web";
    public const string WebViewerDesignNs = "GrapeCity.QuaveRen.Web.Design";
    public const string WebHandlersNs = "GrapeCity.QuaveRen.Web.Handlers";
    public const string WpfControlsNs = "GrapeCity.QuaveRen.Controls";
    public const string SectionControlsNs = "GrapeCity.QuaveRen.SectionReportModel";
	#endregion Namespaces

    #region Namespace classes
    /// <summary>
    /// Namespace-qualified type names with no assembly part. To be resolved outside their own
    /// assembly, they need an assembly name from the Assemblies region attached.
    /// </summary>
    public const string ActiveReportClass = "GrapeCity.QuaveRen.SectionReport";
    public const string PageReportClass = "GrapeCity.QuaveRen.PageReport";
    public const string DesignSiteClass = "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite";
    public const string UOleObjectClass = "GrapeCity.QuaveRen.Interop.UOleObject";
    public const string ARControlClass = "GrapeCity.QuaveRen.SectionReportModel.ARControl";
    public const string DdrControlClass = "GrapeCity.QuaveRen.PageReportModel.ReportComponent";
    public const string ReportServiceClass = "GrapeCity.QuaveRen.Web.ReportService";
    public const string QuaveRenSettingsSectionClass = "GrapeCity.QuaveRen.Web.QuaveRenSettingsSection";
    public const string WebViewerHandlerClass = "GrapeCity.QuaveRen.Web.Handlers.ReportBinariesStreamer";
    public const string WebViewerControlClass = "GrapeCity.QuaveRen.Web.WebViewer";
    public const string EditorPaneClass = "GrapeCity.QuaveRen.VisualStudio.Editor.EditorPane";
    public const string WpfViewerClass = "GrapeCity.QuaveRen.Viewer.Wpf.Viewer";
    public const string ExcelExportClass = "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport";
    public const string WordExportClass = "GrapeCity.QuaveRen.Export.Word.Section.RtfExport";
    public const string HtmlExportClass = "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport";
    public const string XmlExportClass = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";
    public const string CsvExportClass = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";
    public const string PdfExportClass = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";
    #endregion Namespace classes

    #region Page Render Extension classes
    /// <summary>
    /// Full type names for the page-report rendering extensions and the one transformation device.
    /// Each keeps the same namespace prefix as its export assembly in the Assemblies region.
    /// </summary>
    public const string ExcelTDClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelTransformationDevice";
    public const string ExcelREClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension";
    public const string WordREClass = "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension";
    public const string HtmlREClass = "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension";
    public const string XmlREClass = "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension";
    public const string CsvREClass = "GrapeCity.QuaveRen.Export.Text.Page.CsvRenderingExtension";
    public const string JsonREClass = "GrapeCity.QuaveRen.Export.Text.Page.JsonRenderingExtension";
    public const string PdfREClass = "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension";
    public const string ImageREClass = "GrapeCity.QuaveRen.Export.Image.Page.ImageRenderingExtension";
    public const string SvgREClass = "GrapeCity.QuaveRen.Export.Svg.Page.SvgRenderingExtension";
    #endregion Page Render Extension classes

    #endregion Products

    /// <summary>
    /// The full public key, split into literal pieces that the compiler joins into one constant.
    /// The pieces have no separators between them, so a stray space or line break inside a piece
    /// would corrupt the key. It feeds every friend string above and GetAssemblyInfo.
    /// </summary>
    public const string PublicKey =
        "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E" +
        "6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFD" +
        "ADD863860C455CE675679164F313329A8B96E0DB5";

    public static string GetAssemblyInfo(string name)
    {
        // Builds the friend-assembly form at run time. For example, a name of "Foo" gives "Foo,
        // PublicKey=" followed by the whole key. A null name interpolates as empty and yields a
        // string that starts with ", PublicKey=". No check is made on the name.
        return $"{name}, PublicKey={PublicKey}";
    }

    public static string GetAssemblyFullName(string name)
    {
        // Builds a full display name from a simple name. For example, "Foo" gives "Foo,
        // Version=13.3.18800.0, Culture=neutral, PublicKeyToken=" followed by the token. The token
        // comes from the constant, but the version is written inline, so a version change must be
        // made here as well as in the full-name literals. A null name produces a string that
        // starts with a comma.
        return $"{name}, Version=13.3.18800.0, Culture=neutral, PublicKeyToken={PublicKeyToken}";
    }
}
