internal static class AssemblyInfo
{
    public const string MajorVersion = "8";
    public const string ProductName = "QuaveRen";
    public const string CompanyName = "GrapeCity";
    public const string Manufacturer = "GrapeCity, Inc.";
    public const string Copyright = "Copyright © 2015 GrapeCity, Inc. All rights reserved.";
    public const string Trademark = "QuaveRen and QuaveRen logo are registered trademarks of GrapeCity, Inc. All other trademarks are property of their respective owners.";

    public const string QuaveRenKey = @"GrapeCity\QuaveRen\v8";
    public const string SoftwareKeyPrefix = @"SOFTWARE\";
    public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";

}

internal static class AssemblyNames
{
    public const string PublicKeyToken = "cc4967777c49a3ff";

    public const string BlendAssemblyName = "Blend";
    public const string BlendAssemblyPublicToken = "31bf3856ad364e35";

    public const string DesignAssemblyInfo = "GrapeCity.QuaveRen.Design.Win.v8, " +
                                             "PublicKey=" + PublicKey;

    public const string VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio.v8, " +
                                                "PublicKey=" + PublicKey;

    public const string WebAssemblyInfo = "GrapeCity.QuaveRen.Web.v8, " +
                                          "PublicKey=" + PublicKey;

    public const string WebDesignAssemblyInfo = "GrapeCity.QuaveRen.Web.Design.v8, " +
                                                "PublicKey=" + PublicKey;

    public const string DocumentAssemblyInfo = "GrapeCity.QuaveRen.Document.v8, " +
                                               "PublicKey=" + PublicKey;

    public const string CoreAssemblyInfo = "GrapeCity.QuaveRen.v8, " +
                                            "PublicKey=" + PublicKey;

    public const string StrykerCoreAssemblyInfo = "DataDynamics.Reports, " +
                                            "PublicKey=" + PublicKey;

    public const string Ar6CoreAssemblyInfo = "QuaveRen6, " +
                                           "PublicKey=" + PublicKey;

    public const string ViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Win.v8, " +
                                            "PublicKey=" + PublicKey;

    public const string WpfViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Wpf.v8, " +
                                                   "PublicKey=" + PublicKey;

    public const string PdfAssemblyInfo = "GrapeCity.QuaveRen.Export.Pdf.v8, " + "PublicKey=" + PublicKey;

    public const string ExtensibilityAssembly = "GrapeCity.QuaveRen.Extensibility.v8, " +
                                                "Version=" + VersionInfo.Version + ", " +
                                                "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string CoreAssembly = "GrapeCity.QuaveRen.v8, " +
                                            "Version=" + VersionInfo.Version + ", " +
                                            "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string ChartAssembly = "GrapeCity.QuaveRen.Chart.v8, " +
                                               "Version=" + VersionInfo.Version + ", " +
                                               "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string DiagnosticsAssembly = "GrapeCity.QuaveRen.Diagnostics.v8, " +
                                               "Version=" + VersionInfo.Version + ", " +
                                               "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string DesignAssembly = "GrapeCity.QuaveRen.Design.Win.v8, " +
                                              "Version=" + VersionInfo.Version + ", " +
                                              "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string CodeDomSerializerAssembly = "GrapeCity.QuaveRen.Serializer.v8, " +
                                              "Version=" + VersionInfo.Version + ", " +
                                              "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string WebAssembly = "GrapeCity.QuaveRen.Web.v8, " +
                                           "Version=" + VersionInfo.Version + ", " +
                                           "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string WebDesignAssembly = "GrapeCity.QuaveRen.Web.Design.v8, " +
                                                 "Version=" + VersionInfo.Version + ", " +
                                                 "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string DocumentAssembly = "GrapeCity.QuaveRen.Document.v8, " +
                                                 "Version=" + VersionInfo.Version + ", " +
                                                 "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string ViewerAssembly = "GrapeCity.QuaveRen.Viewer.Win.v8, " +
                                                   "Version=" + VersionInfo.Version + ", " +
                                                   "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string VSPackageAssembly = "GrapeCity.QuaveRen.VisualStudio.v8, " +
                                                      "Version=" + VersionInfo.Version + ", " +
                                                      "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string CalendarAssembly = "GrapeCity.QuaveRen.Calendar.v8, " +
                                             "Version=" + VersionInfo.Version + ", " +
                                             "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string DashboardAssembly = "GrapeCity.QuaveRen.Dashboard.v8, " +
                                              "Version=" + VersionInfo.Version + ", " +
                                              "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string OracleClientAssembly = "GrapeCity.QuaveRen.OracleClient.v8, " +
                                           "Version=" + VersionInfo.Version + ", " +
                                           "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string WpfViewerAssembly = "GrapeCity.QuaveRen.Viewer.Wpf.v8, " +
                                            "Version=" + VersionInfo.Version + ", " +
                                            "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string ExcelAssembly = "GrapeCity.QuaveRen.Export.Excel.v8, " +
                                            "Version=" + VersionInfo.Version + ", " +
                                            "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string HtmlAssembly = "GrapeCity.QuaveRen.Export.Html.v8, " +
                                             "Version=" + VersionInfo.Version + ", " +
                                             "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string PdfAssembly = "GrapeCity.QuaveRen.Export.Pdf.v8, " +
                                            "Version=" + VersionInfo.Version + ", " +
                                            "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string ImageAssembly = "GrapeCity.QuaveRen.Export.Image.v8, " +
                                             "Version=" + VersionInfo.Version + ", " +
                                             "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string ImageUnsafeAssembly = "GrapeCity.QuaveRen.Export.Image.Unsafe.v8, " +
                                                 "Version=" + VersionInfo.Version + ", " +
                                                 "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string WpfViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Wpf.v8";

    public const string ViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Win.v8";

    public const string ChartAssemblyName = "GrapeCity.QuaveRen.Chart.v8";

    public const string InteropAssemblyName = "GrapeCity.QuaveRen.Interop.v8";

    public const string Interop64AssemblyName = "GrapeCity.QuaveRen.Interop64.v8";

    public const string CoreAssemblyName = "GrapeCity.QuaveRen.v8";

    public const string SilverlightAssemblyName = "GrapeCity.QuaveRen.Viewer.Silverlight.v8";

    public const string DashboardAssemblyName = "GrapeCity.QuaveRen.Dashboard.v8";

    public const string CalendarAssemblyName = "GrapeCity.QuaveRen.Calendar.v8";

    public const string DocumentAssemblyName = "GrapeCity.QuaveRen.Document.v8";

    public const string ExcelAssemblyName = "GrapeCity.QuaveRen.Export.Excel.v8";

    public const string WordAssemblyName = "GrapeCity.QuaveRen.Export.Word.v8";

    public const string HtmlAssemblyName = "GrapeCity.QuaveRen.Export.Html.v8";

    public const string XmlAssemblyName = "GrapeCity.QuaveRen.Export.Xml.v8";

    public const string PdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf.v8";

    public const string DdfAssemblyName = "GrapeCity.QuaveRen.Export.Document.v8";

    public const string WpfViewerExeAssemblyName = "GrapeCity.QuaveRen.WpfViewer, " +
                                                   "Version=" + VersionInfo.Version + ", " +
                                                   "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string ViewerExeAssemblyName = "GrapeCity.QuaveRen.Viewer, " +
                                                   "Version=" + VersionInfo.Version + ", " +
                                                   "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string DesignerExeAssemblyName = "GrapeCity.QuaveRen.Designer, " +
                                                   "Version=" + VersionInfo.Version + ", " +
                                                   "Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    public const string DdrSortedEnumConverterNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Tools";

    public const string DdrColorEditorsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor";

    public const string ArDesignersNs = "GrapeCity.QuaveRen.Design.ArDesigner.Designers";

    public const string ArTypeEditorsNs = "GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors";

    public const string ArReportDesignerNs = "GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner";

    public const string WebViewerNs = "GrapeCity.QuaveRen.Web";

    public const string WebViewerDesignNs = "GrapeCity.QuaveRen.Web.Design";

    public const string WebHandlersNs = "GrapeCity.QuaveRen.Web.Handlers";

    public const string SilverlightControlsNs = "GrapeCity.QuaveRen.Controls";

    public const string WpfControlsNs = "GrapeCity.QuaveRen.Controls";

    public const string ActiveReportName = "GrapeCity.QuaveRen.SectionReport";

    public const string PageReportName = "GrapeCity.QuaveRen.PageReport";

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

    public const string PdfExportClass = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";

    public const string ExcelREClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelTransformationDevice";

    public const string WordREClass = "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension";

    public const string HtmlREClass = "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension";

    public const string XmlREClass = "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension";

    public const string PdfREClass = "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension";

    public const string DdfREClass = "GrapeCity.QuaveRen.Export.Document.DocumentRenderingExtension";

    public const string PublicKey =
        "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7E" +
        "AC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B6575810" +
        "67C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE6" +
        "75679164F313329A8B96E0DB5";

}
