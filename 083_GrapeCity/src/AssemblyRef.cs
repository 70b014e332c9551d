using System;

/// <summary>
/// Central list of the full names, bare names, namespaces and class names of the companion
/// components, so they can be loaded by name at run time without a compile-time reference. Entries
/// ending in "Info" pair a bare name with the full public key. Entries such as WebAssembly or
/// ViewerAssembly carry version, culture and public key token. Entries ending in "Name" hold the
/// bare name only. All of these are constants, so callers compile the text into themselves. After
/// any edit here, those callers must be rebuilt. Otherwise they keep the old text and may fail to
/// bind. Several names share one value, so changing one of them does not change the others.
/// </summary>
internal static class AssemblyRef
{
    /// <summary>
    /// Assembly public key token.
    /// </summary>
    public const string PublicKeyToken = "cc4967777c49a3ff";
    
    /// <summary>
    /// Blend shared assembly name.
    /// </summary>
    public const string BlendAssemblyName = "Blend";

    /// <summary>
    /// Blend shared assembly public token.
    /// </summary>
    public const string BlendAssemblyPublicToken = "31bf3856ad364e35";

    /// <summary>
    /// DocumentOpenXml shared assembly.
    /// </summary>
    public const string DocumentFormatOpenXml25 = "DocumentFormat.OpenXml, Version=2.5.5631.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35";

    /// <summary>
    /// Stryker Reports core assembly info using AR5/AR6 public key.
    /// </summary>
    public const string StrykerCoreAssemblyInfo = "DataDynamics.Reports, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// Stryker AR6 core assembly info using AR5/AR6 public key.
    /// </summary>
    public const string Ar6CoreAssemblyInfo = "QuaveRen6, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// Stryker Reports document tests assembly using public public key.
    /// </summary>
    public const string StrykerDocumentTestsAssemblyInfo = "GrapeCity.QuaveRen.Export.Document.Tests, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// Design-time web viewer assembly using public public key.
    /// </summary>
    public const string WebDesignAssemblyInfo = "GrapeCity.QuaveRen.Web.Design.v12, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// Viewer assembly using public public key.
    /// </summary>
    public const string ViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Win.v12, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    
    /// <summary>
    /// ViewerExeAssembly
    /// </summary>
    public const string ViewerExeAssemblyInfo = "GrapeCity.QuaveRen.Viewer, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// Design assembly using public public key.
    /// </summary>
    public const string DesignAssemblyInfo = "GrapeCity.QuaveRen.Design.Win.v12, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// DesignerExeAssembly
    /// </summary>
    public const string DesignerExeAssemblyInfo = "GrapeCity.QuaveRen.Designer, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// WpfViewerAssembly
    /// </summary>
    public const string WpfViewerAssemblyInfo = "GrapeCity.QuaveRen.Viewer.Wpf.v12, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// WpfViewerExeAssembly
    /// </summary>
    public const string WpfViewerExeAssemblyInfo = "GrapeCity.QuaveRen.WpfViewer, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// PdfAssembly
    /// </summary>
    public const string PdfAssemblyInfo = "GrapeCity.QuaveRen.Export.Pdf.v12, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// WebAssemblyInfo
    /// </summary>
    public const string WebAssemblyInfo = "GrapeCity.QuaveRen.Web.v12, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// VSPackageAssembly
    /// </summary>
    public const string VSPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio.v12, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// VSPackage2017Assembly
    /// </summary>
    public const string VSPackageAssemblyInfo2017 = "GrapeCity.QuaveRen.VisualStudio2017.v12, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    
    /// <summary>
    /// VSIXPackageAssembly
    /// </summary>
    public const string VSIXPackageAssemblyInfo = "GrapeCity.QuaveRen.VisualStudio.VSIX.v12, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// CodeDomSerializerAssemblyInfo
    /// </summary>
    public const string CodeDomSerializerAssemblyInfo = "GrapeCity.QuaveRen.Serializer.v12, PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    
    /// <summary>
    /// WebAssemblyName
    /// </summary>
    public const string WebAssembly = "GrapeCity.QuaveRen.Web.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

    /// <summary>
    /// WebDesignAssemblyName
    /// </summary>
    public const string WebDesignAssembly = "GrapeCity.QuaveRen.Web.Design.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

    /// <summary>
    /// ViewerAssemblyName
    /// </summary>
    public const string ViewerAssembly = "GrapeCity.QuaveRen.Viewer.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

    /// <summary>
    /// WpfViewerAssemblyName
    /// </summary>
    public const string WpfViewerAssembly = "GrapeCity.QuaveRen.Viewer.Wpf.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

    /// <summary>
    /// DesignAssemblyName
    /// </summary>
    public const string DesignAssembly = "GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

    /// <summary>
    /// CodeDomSerializerAssemblyName
    /// </summary>
    public const string CodeDomSerializerAssembly = "GrapeCity.QuaveRen.Serializer.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

    /// <summary>
    /// CalendarAssemblyName
    /// </summary>
    public const string CalendarAssembly = "GrapeCity.QuaveRen.Calendar.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

    /// <summary>
    /// DashboardAssemblyName
    /// </summary>
    public const string DashboardAssembly = "GrapeCity.QuaveRen.Dashboard.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

    /// <summary>
    /// OracleClientAssemblyName
    /// </summary>
    public const string OracleClientAssembly = "GrapeCity.QuaveRen.OracleClient.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

    /// <summary>
    /// Full name of the section report designer assembly (designers and type editors named by
    /// the section report's controls).
    /// </summary>
    public const string DesignWin = "GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=" + PublicKeyToken;

    /// <summary>
    /// Full name of the framework's System.Design assembly (its multiline string editor).
    /// </summary>
    public const string SystemDesign = "System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";

    /* ******************************* Assembly Names ***************************************** */

    /// <summary>
    /// DiagnosticsAssemblyName
    /// </summary>
    public const string DiagnosticsAssemblyName = "GrapeCity.QuaveRen.Diagnostics.v12";
    
    /// <summary>
    /// VSPackageAssemblyName
    /// </summary>
    public const string VSPackageAssemblyName = "GrapeCity.QuaveRen.VisualStudio.v12";

    /// <summary>
    /// VSPackage2017AssemblyName
    /// </summary>
    public const string VSPackageAssemblyName2017 = "GrapeCity.QuaveRen.VisualStudio2017.v12";

    /// <summary>
    /// VSIXPackageAssemblyName
    /// </summary>
    public const string VSIXPackageAssemblyName = "GrapeCity.QuaveRen.VisualStudio.VSIX.v12";

    /// <summary>
    /// CodeDomSerializerAssemblyName
    /// </summary>
    public const string CodeDomSerializerAssemblyName = "GrapeCity.QuaveRen.Serializer.v12";

    /// <summary>
    /// ExtensibilityAssemblyName
    /// </summary>
    public const string ExtensibilityAssemblyName = "GrapeCity.QuaveRen.Extensibility.v12";

    /// <summary>
    /// WebAssemblyName
    /// </summary>
    public const string WebAssemblyName = "GrapeCity.QuaveRen.Web.v12";

    /// <summary>
    /// WebDesignAssemblyName
    /// </summary>
    public const string WebDesignAssemblyName = "GrapeCity.QuaveRen.Web.Design.v12";

    /// <summary>
    /// DesignAssemblyName
    /// </summary>
    public const string DesignAssemblyName = "GrapeCity.QuaveRen.Design.Win.v12";

    /// <summary>
    /// WpfViewerAssemblyName
    /// </summary>
    public const string WpfViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Wpf.v12";

    /// <summary>
    /// ViewerAssemblyName
    /// </summary>
    public const string ViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Win.v12";

    /// <summary>
    /// ChartAssemblyName
    /// </summary>
    public const string ChartAssemblyName = "GrapeCity.QuaveRen.Chart.v12";

    /// <summary>
    /// InteropAssemblyName
    /// </summary>
    public const string InteropAssemblyName = "GrapeCity.QuaveRen.Interop.v12";

    /// <summary>
    /// Interop64AssemblyName
    /// </summary>
    public const string Interop64AssemblyName = "GrapeCity.QuaveRen.Interop64.v12";

    /// <summary>
    /// CoreAssemblyName
    /// </summary>
    public const string CoreAssemblyName = "GrapeCity.QuaveRen.v12";

    /// <summary>
    /// SilverlightAssemblyName
    /// </summary>
    public const string SilverlightAssemblyName = "GrapeCity.QuaveRen.Viewer.Silverlight.v12";

    /// <summary>
    /// DashboardAssemblyName
    /// </summary>
    public const string DashboardAssemblyName = "GrapeCity.QuaveRen.Dashboard.v12";

    /// <summary>
    /// CalendarAssemblyName
    /// </summary>
    public const string CalendarAssemblyName = "GrapeCity.QuaveRen.Calendar.v12";

    /// <summary>
    /// DocumentAssemblyName
    /// </summary>
    public const string DocumentAssemblyName = "GrapeCity.QuaveRen.Document.v12";

    /// <summary>
    /// OracleClientAssemblyName
    /// </summary>
    public const string OracleClientAssemblyName = "GrapeCity.QuaveRen.OracleClient.v12";

    /// <summary>
    /// ARSClientAssemblyName
    /// </summary>
    public const string ArsClientAssemblyName = "GrapeCity.QuaveRen.ArsClient.v12";

    /// <summary>
    /// ExcelAssemblyName
    /// </summary>
    public const string ExcelAssemblyName = "GrapeCity.QuaveRen.Export.Excel.v12";

    /// <summary>
    /// WordAssemblyName
    /// </summary>
    public const string WordAssemblyName = "GrapeCity.QuaveRen.Export.Word.v12";

    /// <summary>
    /// HtmlAssemblyName
    /// </summary>
    public const string HtmlAssemblyName = "GrapeCity.QuaveRen.Export.Html.v12";

    /// <summary>
    /// XmlAssemblyName
    /// </summary>
    public const string XmlAssemblyName = "GrapeCity.QuaveRen.Export.Xml.v12";

    /// <summary>
    /// CsvAssemblyName
    /// </summary>
    public const string CsvAssemblyName = "GrapeCity.QuaveRen.Export.Xml.v12";

    /// <summary>
    /// JsonAssemblyName
    /// </summary>
    public const string JsonAssemblyName = "GrapeCity.QuaveRen.Export.Xml.v12";

    /// <summary>
    /// PdfAssemblyName
    /// </summary>
    public const string PdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf.v12";

    /// <summary>
    /// DdfAssemblyName
    /// </summary>
    public const string DdfAssemblyName = "GrapeCity.QuaveRen.Export.Document.v12";

    /// <summary>
    /// ImageAssemblyName
    /// </summary>
    public const string ImageAssemblyName = "GrapeCity.QuaveRen.Export.Image.v12";

    /// <summary>
    /// ImageUnsafeAssemblyName
    /// </summary>
    public const string ImageUnsafeAssemblyName = "GrapeCity.QuaveRen.Export.Image.Unsafe.v12";

    /// <summary>
    /// RdfAssemblyName
    /// </summary>
    public const string RdfAssemblyName = "GrapeCity.QuaveRen.Export.Rdf.v12";

    /// <summary>
    /// SvgAssemblyName
    /// </summary>
    public const string SvgAssemblyName = "GrapeCity.QuaveRen.Export.Svg.v12";
    
    /// <summary>
    /// XamlAseemblyName
    /// </summary>
    public const string XamlAssemblyName = "GrapeCity.QuaveRen.Export.Xaml.v12";

    /// <summary>
    /// ExportDocumentAssemblyName
    /// </summary>
    public const string ExportDocumentAssemblyName = "GrapeCity.QuaveRen.Export.Document.v12";

    /// <summary>
    /// WpfViewerExeAssemblyName
    /// </summary>
    public const string WpfViewerExeAssemblyName = "GrapeCity.QuaveRen.WpfViewer, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

    /// <summary>
    /// ViewerExeAssemblyName
    /// </summary>
    public const string ViewerExeAssemblyName = "GrapeCity.QuaveRen.Viewer, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

    /// <summary>
    /// DesignerExeAssemblyName
    /// </summary>
    public const string DesignerExeAssemblyName = "GrapeCity.QuaveRen.Designer, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

    /* ******************************* Namespaces ***************************************** */

    /// <summary>
    /// DdrSortedEnumConverterNamespace
    /// </summary>
    public const string DdrSortedEnumConverterNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Tools";
    
    /// <summary>
    /// DdrColorEditorsNamespace
    /// </summary>
    public const string DdrColorEditorsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor";

    /// <summary>
    /// ArDesignersNamespace
    /// </summary>
    public const string ArDesignersNs = "GrapeCity.QuaveRen.Design.ArDesigner.Designers";

    /// <summary>
    /// ArTypeEditorsNamespace
    /// </summary>
    public const string ArTypeEditorsNs = "GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors";

    /// <summary>
    /// ArReportDesignerNamespace
    /// </summary>
    public const string ArReportDesignerNs = "GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner";

    /// <summary>
    /// WebViewerNamespace
    /// </summary>
    public const string WebViewerNs = "GrapeCity.QuaveRen.Web";
    
    /// <summary>
    /// WebViewerDesignNamespace
    /// </summary>
    public const string WebViewerDesignNs = "GrapeCity.QuaveRen.Web.Design";

    /// <summary>
    /// WebHandlersNamespace
    /// </summary>
    public const string WebHandlersNs = "GrapeCity.QuaveRen.Web.Handlers";

    /// <summary>
    /// SilverlightControlsNamespace
    /// </summary>
    public const string SilverlightControlsNs = "GrapeCity.QuaveRen.Controls";

    /// <summary>
    /// WpfControlsNamespace
    /// </summary>
    public const string WpfControlsNs = "GrapeCity.QuaveRen.Controls";

    /// <summary>
    /// SectionControlsNamespace
    /// </summary>
    public const string SectionControlsNs = "GrapeCity.QuaveRen.SectionReportModel";
    
    /* ******************************* Classes ***************************************** */

    /// <summary>
    /// ActiveReportClass
    /// </summary>
    public const string ActiveReportClass = "GrapeCity.QuaveRen.SectionReport";

    /// <summary>
    /// PageReportClass
    /// </summary>
    public const string PageReportClass = "GrapeCity.QuaveRen.PageReport";

    /// <summary>
    /// DesignSiteClass
    /// </summary>
    public const string DesignSiteClass = "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite";

    /// <summary>
    /// UOleObjectClass
    /// </summary>
    public const string UOleObjectClass = "GrapeCity.QuaveRen.Interop.UOleObject";

    /// <summary>
    /// ARControlClass
    /// </summary>
    public const string ARControlClass = "GrapeCity.QuaveRen.SectionReportModel.ARControl";

    /// <summary>
    /// DdrControlClass
    /// </summary>
    public const string DdrControlClass = "GrapeCity.QuaveRen.PageReportModel.ReportComponent";

    /// <summary>
    /// ReportServiceClass
    /// </summary>
    public const string ReportServiceClass = "GrapeCity.QuaveRen.Web.ReportService";
    
    /// <summary>
    /// QuaveRenSettingsSectionClass
    /// </summary>
    public const string QuaveRenSettingsSectionClass = "GrapeCity.QuaveRen.Web.QuaveRenSettingsSection";

    /// <summary>
    /// WebViewerHandlerClass
    /// </summary>
    public const string WebViewerHandlerClass = "GrapeCity.QuaveRen.Web.Handlers.ReportBinariesStreamer";

    /// <summary>
    /// WebViewerControlClass
    /// </summary>
    public const string WebViewerControlClass = "GrapeCity.QuaveRen.Web.WebViewer";

    /// <summary>
    /// EditorPaneClass
    /// </summary>
    public const string EditorPaneClass = "GrapeCity.QuaveRen.VisualStudio.Editor.EditorPane";

    /// <summary>
    /// WpfViewerClass
    /// </summary>
    public const string WpfViewerClass = "GrapeCity.QuaveRen.Viewer.Wpf.Viewer";

    /// <summary>
    /// Excel export class
    /// </summary>
    public const string ExcelExportClass = "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport";

    /// <summary>
    /// Word export class
    /// </summary>
    public const string WordExportClass = "GrapeCity.QuaveRen.Export.Word.Section.RtfExport";

    /// <summary>
    /// Html export class
    /// </summary>
    public const string HtmlExportClass = "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport";

    /// <summary>
    /// Xml export class
    /// </summary>
    public const string XmlExportClass = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";

    /// <summary>
    /// Csv export class
    /// </summary>
    public const string CsvExportClass = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";

    /// <summary>
    /// Pdf export class
    /// </summary>
    public const string PdfExportClass = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";

    /// <summary>
    /// ExcelTDClass
    /// </summary>
    public const string ExcelTDClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelTransformationDevice";

    /// <summary>
    /// ExcelREClass
    /// </summary>
    public const string ExcelREClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension";

    /// <summary>
    /// WordREClass
    /// </summary>
    public const string WordREClass = "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension";
    
    /// <summary>
    /// HtmlREClass
    /// </summary>
    public const string HtmlREClass = "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension";

    /// <summary>
    /// XmlREClass
    /// </summary>
    public const string XmlREClass = "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension";

    /// <summary>
    /// CsvExportClass
    /// </summary>
    public const string CsvREClass = "GrapeCity.QuaveRen.Export.Text.Page.CsvRenderingExtension";

    /// <summary>
    /// JsonExportClass
    /// </summary>
    public const string JsonREClass = "GrapeCity.QuaveRen.Export.Text.Page.JsonRenderingExtension";

    /// <summary>
    /// PdfREClass
    /// </summary>
    public const string PdfREClass = "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension";

    /// <summary>
    /// DdfREClass
    /// </summary>
    public const string DdfREClass = "GrapeCity.QuaveRen.Export.Document.DocumentRenderingExtension";

    /// <summary>
    /// ImageREClass
    /// </summary>
    public const string ImageREClass = "GrapeCity.QuaveRen.Export.Image.Page.ImageRenderingExtension";

    /// <summary>
    /// SvgREClass
    /// </summary>
    public const string SvgREClass = "GrapeCity.QuaveRen.Export.Svg.Page.SvgRenderingExtension";

    /* ******************************* Accessors ***************************************** */

    /// <summary>
    /// Public key of the signed assemblies.
    /// </summary>
    public const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

    /// <summary>
    /// Builds the form used where a full public key is needed rather than a token, for example when
    /// granting friend access. The key text must stay identical to PublicKey. For
    /// "GrapeCity.QuaveRen.v12" the result is "GrapeCity.QuaveRen.v12, PublicKey="
    /// followed by that key.
    /// </summary>
    public static string GetAssemblyInfo(string name)
    {
        // No check is made on name. A null name gives ", PublicKey=..." with nothing before the
        // comma. An empty name gives the same text. A name that already has attributes after a
        // comma ends up with a duplicated or conflicting attribute list.
        return name + ", " + "PublicKey=0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    }

    /// <summary>
    /// Builds a strong name that can be passed to Type.GetType or Assembly.Load. For
    /// "GrapeCity.QuaveRen.Chart.v12" the result is that name followed by ",
    /// Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff".
    /// </summary>
    public static string GetAssemblyFullName(string name)
    {
        // The version and token here must match the versioned constants above. If they drift
        // apart, loads made through this method and loads made through those constants ask for
        // different assemblies.
        return name + ", " + "Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
    }
}
