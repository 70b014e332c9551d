/*
 * Turns RdlDocument page reports into viewer HTML and downloadable files for the ASP.NET Core
 * viewer. RenderDocument creates the RdlDocument from a Report through BaseRenderingService, with
 * a custom-code context. Export and RenderHtmlView then rebuild an IReport from that document with
 * BuildReport and pass it to a format-specific renderer. Every output goes through the caller's
 * getOutStreamFn, which receives the MIME type and file name of each stream it must supply. The
 * injected RdlRenderingConfig is the only state, and it is passed to the shared rendering,
 * report-info and parameter-value calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using GrapeCity.QuaveRen.Core.Export.Excel;
using GrapeCity.QuaveRen.Core.Export.Word;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Expressions.Remote;
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Export.Html.Page;
using GrapeCity.QuaveRen.Export.Image.Page;
using GrapeCity.QuaveRen.Export.Pdf.Page;
using GrapeCity.QuaveRen.Export.Svg.Page;
using GrapeCity.QuaveRen.Export.Text.Page;
using GrapeCity.QuaveRen.Export.Word.Page;
using GrapeCity.QuaveRen.Export.Xml.Page;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.ReportsCore;
using GrapeCity.QuaveRen.Rendering.IO;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal class RdlRenderingService
    {
        /// <summary>
        /// Passed unchanged to BaseRenderingService for rendering, report info and parameter
        /// values.
        /// </summary>
        private readonly RdlRenderingConfig _config;

        public RdlRenderingService(RdlRenderingConfig config)
        {
            _config = config;
        }

        public void Export(
            string exportType,
            RdlDocument document,
            Func<StreamSettings, Stream> getOutStreamFn,
            ExportSettings exportSettings)
        {
            var report = BaseRenderingService.BuildReport(document, exportSettings);
            // Falls back to "report" when the root report has no name. This name only feeds the
            // default file name.
            var reportName = document.ReportStore.RootReport.Name ?? "report";
            this.Export(exportType, report, reportName, getOutStreamFn, exportSettings);
        }

        public void RenderHtmlView(
            RdlDocument document,
            Func<StreamSettings, Stream> getOutStreamFn,
            ExportSettings exportSettings,
            Action onPageReady)
        {
            var report = BaseRenderingService.BuildReport(document, exportSettings);
            // Viewer HTML uses SVG renderers with EmbeddedImage enabled. The onPageReady callback
            // is forwarded to ExportHtml.
            BaseRenderingService.ExportHtml(
                report,
                getOutStreamFn,
                new TextMetricsProvider(),
                new SvgRenderersFactory { EmbeddedImage = true },
                exportSettings.Settings,
                onPageReady);
        }

        private void Export(
            string exportType,
            IReport report,
            string reportName,
            Func<StreamSettings, Stream> getOutStreamFn,
            ExportSettings exportSettings)
        {
            // Helper shared by every case. The file name is exportSettings.FileName when set;
            // otherwise it is the report name without its extension plus ext. Example:
            // "Sales.rdlx" with ".pdf" gives "Sales.pdf", but a FileName of "out" is used as is,
            // with no extension added.
            Stream GetNamedExportStream(string mime, string ext) => getOutStreamFn(
                new StreamSettings(mime,
                    exportSettings.FileName ?? Path.GetFileNameWithoutExtension(reportName) + ext));

            // Matching ignores case, so "PDF" and "pdf" choose the same branch. Any type not
            // listed throws.
            switch (exportType.ToLowerInvariant())
            {
                case "doc":
                    var wordRenderingExtension = new WordRenderingExtension();
                    // Rendering extensions ask for streams through BufferedStreamProvider. The
                    // MIME type comes from the extension's request, while the file extension is
                    // fixed here.
                    var outputStreamDoc = new BufferedStreamProvider(ss => GetNamedExportStream(ss.MimeType, ".doc"));
                    wordRenderingExtension.Render(report, outputStreamDoc, exportSettings.Settings);
                    break;
                case "docx":
                    // Docx writes to a single named stream with a fixed MIME type, wrapped by
                    // UseMemoryBuffer and disposed when DocxRenderer returns.
                    using (var stream = GetNamedExportStream("application/word", ".docx").UseMemoryBuffer())
                    {
                        var docxSettings = new WordExportSettings(exportSettings.Settings);
                        var rendererFactory = new Rendering.GdiRenderersFactory();
                        DocxRenderer.Render(report, stream, docxSettings, rendererFactory);
                    }
                    break;
                case "pdf":
                    var pdfRenderingExtension = new PdfRenderingExtension();
                    var outputStreamPdf = new BufferedStreamProvider(ss => GetNamedExportStream(ss.MimeType, ".pdf"));
                    pdfRenderingExtension.Render(report, outputStreamPdf, exportSettings.Settings);
                    break;
                case "xlsx":
                    // For Excel, CSV and JSON, BaseRenderingService supplies both the MIME type
                    // and the extension to the naming helper.
                    BaseRenderingService.ExportExcel(
                        report,
                        (mime, ext) => GetNamedExportStream(mime, ext),
                        new TextMetricsProvider(),
                        new Rendering.GdiRenderersFactory(),
                        exportSettings
                    );
                    break;
                case "csv":
                    BaseRenderingService.ExportCsv(
                        report,
                        (mime, ext) => GetNamedExportStream(mime, ext),
                        exportSettings.Settings
                        );
                    break;
                case "json":
                    BaseRenderingService.ExportJson(
                        report,
                        (mime, ext) => GetNamedExportStream(mime, ext),
                        exportSettings.Settings
                    );
                    break;
                case "xml":
                    var xmlRenderingExtension = new XmlRenderingExtension();
                    var outputStreamXml = new BufferedStreamProvider(ss => GetNamedExportStream(ss.MimeType, ".xml"));
                    xmlRenderingExtension.Render(report, outputStreamXml, exportSettings.Settings);
                    break;
                case "tiff":
                    // TIFF pages go through the image rendering extension, with the same
                    // buffered-provider pattern as doc, pdf and xml.
                    var imageRenderingExtension = new ImageRenderingExtension();
                    var outputStreamTiff = new BufferedStreamProvider(ss => GetNamedExportStream(ss.MimeType, ".tiff"));
                    imageRenderingExtension.Render(report, outputStreamTiff, exportSettings.Settings);
                    break;
                default:
                    throw new InvalidOperationException("Unsupported export type: " + exportType);
            }
        }

        public RdlDocument RenderDocument(
            Report report,
            RenderSettings renderSettings,
            System.Threading.CancellationToken cancel,
            IStreamBuffer buffer)
        {
            // A single builder is captured by both delegates: the "Code" factory builds custom
            // code with it, and the cleanup delegate passed to CustomContext releases its app
            // domain.
            var appDomainBuilder = new DefaultAppDomainBuilder();
            // Only the "Code" key is registered. It builds the report's custom code with no
            // instance factory, and wraps the parameters in a Lazy so m.Parameters is read only
            // when that value is first requested.
            var instanceFactory = new CustomContext(new Dictionary<string, Func<CustomContextArgs, object>>
            {
                {
                    "Code", m => ReportCustomCodeBuilder.Build(
                        m.Report,
                        (IInstanceFactory) null,
                        appDomainBuilder,
                        new Lazy<Expressions.Remote.GlobalDataTypes.Parameters>(() => m.Parameters))
                }
            }, () => { appDomainBuilder.ReleaseAppDomain(); });
            return BaseRenderingService.RenderDocument(
                report, renderSettings, cancel, _config, buffer,
                instanceFactory);
        }

        /// <summary>
        /// Report metadata comes from the shared service, with this service's config.
        /// </summary>
        public ReportInfo GetReportInfo(Report report) => BaseRenderingService.GetReportInfo(report, _config);

        /// <summary>
        /// Parameter values are resolved by the shared service for the named parameters, given the
        /// values already chosen.
        /// </summary>
        public object ParameterValues(Report report, string[] parameters,
            Dictionary<string, object[]> parametersValues) =>
            BaseRenderingService.ParameterValues(report, parameters, parametersValues, _config);
    }
}
