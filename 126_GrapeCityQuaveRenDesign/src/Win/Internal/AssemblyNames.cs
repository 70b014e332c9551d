namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    /// <summary>
    /// Names used to find product, third-party and exporter assemblies and types by string. Every
    /// member is const, so each value is copied into the code that uses it at compile time, and
    /// changing one needs those callers rebuilt.
    /// </summary>
    static class AssemblyNames
    {
        /// <summary>
        /// Short key token used by the versioned full names and by GetAssemblyFullName. The
        /// versioned constants repeat it as literal text, so a new key means editing those strings
        /// as well.
        /// </summary>
        public const string PublicKeyToken = "cc4967777c49a3ff";

        /// <summary>
        /// Blend assembly name.
        /// </summary>
        public const string BlendAssemblyName = "Blend";

        /// <summary>
        /// Blend assembly public token
        /// </summary>
        public const string BlendAssemblyPublicToken = "31bf3856ad364e35";

        /// <summary>
        /// Carries its own version and key token rather than the product's; both have to follow the
        /// package this name refers to.
        /// </summary>
        public const string DocumentFormatOpenXml = "DocumentFormat.OpenXml, Version=3.0.1.0, Culture=neutral, PublicKeyToken=8fb06cb64d019a17";

        #region Product Assembly Info

        /// <summary>
        /// Names the assembly by its full public key instead of a token and carries no version, so
        /// these five names do not change when the version does. PublicKey is declared near the end
        /// of the class; a const may refer to one declared later.
        /// </summary>
        public const string ViewerAssemblyInfo
            = "GrapeCity.QuaveRen.Viewer.Win, PublicKey="
            + PublicKey;

        public const string DesignAssemblyInfo
            = "GrapeCity.QuaveRen.Design.Win, PublicKey="
            + PublicKey;

        public const string WpfViewerAssemblyInfo
            = "GrapeCity.QuaveRen.Viewer.Wpf, PublicKey="
            + PublicKey;

        public const string PdfAssemblyInfo
            = "GrapeCity.QuaveRen.Export.Pdf, PublicKey="
            + PublicKey;

        public const string VSPackageAssemblyInfo
            = "GrapeCity.QuaveRen.VisualStudio, PublicKey="
            + PublicKey;
        #endregion

        #region Versioned Assemblies
        /// <summary>
        /// Versioned full names. The version and token are typed out in each string rather than
        /// built from PublicKeyToken, so they must match the literal in GetAssemblyFullName and the
        /// executable names below. If they differ, lookups by these constants and by that method
        /// ask for different versions.
        /// </summary>
        public const string CoreAssembly = @"GrapeCity.QuaveRen, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        public const string WinCoreAssembly = @"GrapeCity.QuaveRen.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        public const string WinPdfAssembly = @"GrapeCity.QuaveRen.Export.Pdf.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        public const string WinImageAssembly = @"GrapeCity.QuaveRen.Export.Image.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        public const string ViewerAssembly = @"GrapeCity.QuaveRen.Viewer.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        public const string DesignAssembly = @"GrapeCity.QuaveRen.Design.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        public const string CodeDomAssembly = @"GrapeCity.QuaveRen.Serializer, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        public const string InteropAssembly = @"GrapeCity.QuaveRen.Interop, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        #endregion

        /// <summary>
        /// Not every name in this class starts with this prefix: the executable names and the
        /// third-party names do not.
        /// </summary>
        public const string prefix = "GrapeCity";

        /// <summary>
        /// Simple names with no version, culture or key, unlike the versioned names above.
        /// </summary>
        public const string WebViewerCommonAssemblyName = "GrapeCity.QuaveRen.Web.Viewer";

        public const string WebFormsViewerAssemblyName = "GrapeCity.QuaveRen.Web";

        public const string MVC5ViewerAssemblyName = "GrapeCity.QuaveRen.Aspnet.Viewer";

        public const string CoreMVCViewerAssemblyName = "GrapeCity.QuaveRen.Aspnetcore.Viewer";

        public const string MVC5DesignerAssemblyName = "GrapeCity.QuaveRen.Aspnet.Designer";

        public const string CoreMVCDesignerAssemblyName = "GrapeCity.QuaveRen.Aspnetcore.Designer";

        public const string BlazorViewerAssemblyName = "GrapeCity.QuaveRen.Blazor.Viewer";

        public const string BlazorDesignerAssemblyName = "GrapeCity.QuaveRen.Blazor.Designer";

        public const string VSPackageAssemblyName = "GrapeCity.QuaveRen.VisualStudio";

        public const string WebFormsViewerDesignAssemblyName = "GrapeCity.QuaveRen.Web.Design";

        public const string DesignAssemblyName = "GrapeCity.QuaveRen.Design.Win";

        public const string WpfViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Wpf";

        public const string ViewerAssemblyName = "GrapeCity.QuaveRen.Viewer.Win";

        public const string ViewerCommonAssemblyName = "GrapeCity.QuaveRen.Viewer.Common";

        /// <summary>
        /// Web chart Control Assembly name.
        /// </summary>
        public const string ChartAssemblyName = "GrapeCity.QuaveRen.Chart";

        /// <summary>
        /// Winform Chart Control Assembly name.
        /// </summary>
        public const string ChartWinAssemblyName = "GrapeCity.QuaveRen.Chart.Win";

        /// <summary>
        /// Winform Interop Assembly name.
        /// </summary>
        public const string InteropAssemblyName = "GrapeCity.QuaveRen.Interop";

        /// <summary>
        /// Core Assembly name.
        /// </summary>
        public const string CoreAssemblyName = "GrapeCity.QuaveRen";

        /// <summary>
        /// Core Windows Assembly name.
        /// </summary>
        public const string WinCoreAssemblyName = "GrapeCity.QuaveRen.Win";

        /// <summary>
        /// Core Windows Pdf Assembly name.
        /// </summary>
        public const string WinPdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf.Win";

        /// <summary>
        /// Core Windows Image Assembly name.
        /// </summary>
        public const string WinImageAssemblyName = "GrapeCity.QuaveRen.Export.Image.Win";

        /// <summary>
        /// Report CodeDom Library Assembly name.
        /// </summary>
        public const string CodeDomAssemblyName = "GrapeCity.QuaveRen.Serializer";

        /// <summary>
        /// Excel Exporter Assembly name.
        /// </summary>
        public const string ExcelAssemblyName = "GrapeCity.QuaveRen.Export.Excel";

        /// <summary>
        /// Excel Workbook Builder Assembly name.
        /// </summary>
        public const string SpreadBuilderAssemblyName = "GrapeCity.QuaveRen.SpreadBuilder";

        /// <summary>
        /// Word Exporter Assembly name.
        /// </summary>
        public const string WordAssemblyName = "GrapeCity.QuaveRen.Export.Word";

        /// <summary>
        /// Html Exporter Assembly name.
        /// </summary>
        public const string HtmlAssemblyName = "GrapeCity.QuaveRen.Export.Html";

        /// <summary>
        /// Xml Exporter Assembly name.
        /// </summary>
        public const string XmlAssemblyName = "GrapeCity.QuaveRen.Export.Xml";

        /// <summary>
        /// Csv Exporter Assembly name.
        /// </summary>
        public const string CsvAssemblyName = "GrapeCity.QuaveRen.Export.Xml";

        /// <summary>
        /// Json Exporter Assembly name.
        /// </summary>
        public const string JsonAssemblyName = "GrapeCity.QuaveRen.Export.Xml";
        
        /// <summary>
        /// Txt Exporter Assembly name.
        /// </summary>
        public const string TxtAssemblyName = "GrapeCity.QuaveRen.Export.Xml";
        
        /// <summary>
        /// Pdf Exporter Assembly name.
        /// </summary>
        public const string PdfAssemblyName = "GrapeCity.QuaveRen.Export.Pdf";

        /// <summary>
        /// Image Exporter Assembly name.
        /// </summary>
        public const string ImageAssemblyName = "GrapeCity.QuaveRen.Export.Image";

        /// <summary>
        /// Rdf Exporter Assembly name.
        /// </summary>
        public const string RdfAssemblyName = "GrapeCity.QuaveRen.Export.Rdf";

        /// <summary>
        /// VQD Assembly name.
        /// </summary>
        public const string VQDAssemblyName = "GrapeCity.QuaveRen.QueryDesigner";

        /// <summary>
        /// These keep Core right after the product prefix. CoreAssemblyName and the export names
        /// above lack that segment, so they do not match these.
        /// </summary>
        public const string DataProvidersCoreAssemblyName = "GrapeCity.QuaveRen.Core.DataProviders";

        public const string DataProvidersExcelCoreAssemblyName = "GrapeCity.QuaveRen.Core.DataProviders.Excel";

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
        /// Executables, versioned like the library names above, whose simple names start with
        /// QuaveRen rather than the GrapeCity prefix.
        /// </summary>
        public const string WpfViewerExeAssemblyName = @"QuaveRen.WpfViewer, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

        public const string ViewerExeAssemblyName = @"QuaveRen.Viewer, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

        public const string DesignerExeAssemblyName = @"QuaveRen.DesignerClassic, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

        public const string AdvancedDesignerExeAssemblyName = @"QuaveRen.Designer, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

        #region Type Namespace Definitions
        /// <summary>
        /// CodeDom Library Assembly Type Namespace Definition.
        /// </summary>
        public const string CodeDomNs = "GrapeCity.QuaveRen.Serializer";

        /// <summary>
        /// The namespace of the DDR designer tools.
        /// </summary>
        public const string DdrToolsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Tools";

        public const string DdrColorEditorsNs = "GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor";

        /// <summary>
        /// The namespace of the AR designers.
        /// </summary>
        public const string ArDesignersNs = "GrapeCity.QuaveRen.Design.ArDesigner.Designers";

        /// <summary>
        /// The namespace of the AR type editors.
        /// </summary>
        public const string ArTypeEditorsNs = "GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors";

        /// <summary>
        /// The namespace of the Report Designer in use.
        /// </summary>
        public const string ArReportDesignerNs = "GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner";

        /// <summary>
        /// Namespace of the Universal Section Report and its controls.
        /// </summary>
        public const string SectionControlsNs = "GrapeCity.QuaveRen.SectionReportModel";

        /// <summary>
        /// Section Report Assembly Type Fully Qualified Name.
        /// </summary>
        public const string ActiveReportClass = "GrapeCity.QuaveRen.SectionReport";

        /// <summary>
        /// PageReport Assembly Type Fully Qualified Name.
        /// </summary>
        public const string PageReportClass = "GrapeCity.QuaveRen.PageReport";

        /// <summary>
        /// Design Site Assembly Type Fully Qualified Name.
        /// </summary>
        public const string DesignSiteClass = "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite";

        /// <summary>
        /// Universal Ole Object Assembly Type Fully Qualified Name.
        /// </summary>
        public const string UOleObjectClass = "GrapeCity.QuaveRen.Interop.UOleObject";

        /// <summary>
        /// The Fully Qualified name of the AR control classes (ARControl).
        /// </summary>
        public const string ARControlClass = "GrapeCity.QuaveRen.SectionReportModel.ARControl";

        /// <summary>
        /// The Fully Qualified name of the DDR control classes (ReportComponent).
        /// </summary>
        public const string DdrControlClass = "GrapeCity.QuaveRen.PageReportModel.ReportComponent";

        /// <summary>
        /// Win Viewer Fully Qualified Name.
        /// </summary>
        public const string WinViewerClass = "GrapeCity.QuaveRen.Viewer.Win.Viewer";

        /// <summary>
        /// Win Designer Fully Qualified Name.
        /// </summary>
        public const string WinDesignerClass = "GrapeCity.QuaveRen.Design.Designer";

        /// <summary>
        /// WebFormInterop WebViewer Control Fully Qualified Name.
        /// </summary>
        public const string WebViewerControlClass = "GrapeCity.QuaveRen.Web.WebViewer";

        /// <summary>
        /// WebFormInterop WebFormInterop Viewer Fully Qualified Name.
        /// </summary>
        public const string WebViewerClass = "GrapeCity.QuaveRen.Aspnet.WebViewer";

        /// <summary>
        /// WebFormInterop Web Designer Fully Qualified Name.
        /// </summary>
        public const string WebDesignerClass = "GrapeCity.QuaveRen.Aspnet.WebDesigner";

        /// <summary>
        /// WPF Viewer Fully Qualified Name.
        /// </summary>
        public const string WpfViewerClass = "GrapeCity.QuaveRen.Viewer.Wpf.Viewer";

        /// <summary>
        /// Tiff Export Fully Qualified Name.
        /// </summary>
        public const string TiffExportClass = "GrapeCity.QuaveRen.Export.Image.Tiff.Section.TiffExport";

        /// <summary>
        /// Excel Export Fully Qualified Name.
        /// </summary>
        public const string ExcelExportClass = "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport";

        /// <summary>
        /// Word Export Fully Qualified Name.
        /// </summary>
        public const string WordExportClass = "GrapeCity.QuaveRen.Export.Word.Section.RtfExport";

        /// <summary>
        /// Html Export Fully Qualified Name.
        /// </summary>
        public const string HtmlExportClass = "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport";

        /// <summary>
        /// Xml Export Fully Qualified Name.
        /// </summary>
        public const string XmlExportClass = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";

        /// <summary>
        /// Pdf Export Fully Qualified Name.
        /// </summary>
        public const string PdfExportClass = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";

        /// <summary>
        /// Page-report export types, whose namespaces carry a Page segment where the section-report
        /// export names above carry Section. The Rdf name has neither.
        /// </summary>
        public const string ExcelTDClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelTransformationDevice";

        public const string ExcelREClass = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension";

        public const string WordREClass = "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension";

        public const string HtmlREClass = "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension";

        public const string XmlREClass = "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension";

        public const string CsvREClass = "GrapeCity.QuaveRen.Export.Text.Page.CsvRenderingExtension";

        public const string JsonREClass = "GrapeCity.QuaveRen.Export.Text.Page.JsonRenderingExtension";

        public const string TxtREClass = "GrapeCity.QuaveRen.Export.Text.Page.TxtRenderingExtension";

        public const string PdfREClass = "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension";

        public const string ImageREClass = "GrapeCity.QuaveRen.Export.Image.Page.ImageRenderingExtension";

        public const string RdfREClass = "GrapeCity.QuaveRen.Export.Rdf.RdfRenderingExtension";
        #endregion

        #region Host-specific code
        #region PublicKey
        /// <summary>
        /// Full public key in hex, used only by the PublicKey= names and GetAssemblyInfo. The
        /// versioned names use PublicKeyToken instead, so changing the key means changing both.
        /// </summary>
        public const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
        #endregion

        /// <summary>
        /// Example: "A" gives "A, PublicKey=" followed by the key. A null name interpolates as
        /// empty text, so the result then starts with a comma.
        /// </summary>
        public static string GetAssemblyInfo(string name)
        {
            return $"{name}, PublicKey={PublicKey}";
        }

        public static string GetAssemblyFullName(string name)
        {
            return $"{name}, Version=18.1.1.0, Culture=neutral, PublicKeyToken={PublicKeyToken}";
        }

        /// <summary>
        /// The version text is put in unchecked, so a malformed value only fails wherever the full
        /// name is later parsed.
        /// </summary>
        public static string GetAssemblyFullName(string name, string version)
        {
            return $"{name}, Version={version}, Culture=neutral, PublicKeyToken={PublicKeyToken}";
        }
        #endregion
    }

}
