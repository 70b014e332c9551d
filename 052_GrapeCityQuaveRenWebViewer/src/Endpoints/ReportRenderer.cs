/*
 * Turns a report definition into a rendered document context, then exports that context as a
 * streamed HTML view or as a downloadable file format. RenderDocument resolves the parameters and
 * fetches data through the configured data-source hooks. It returns a ReportRenderContext that
 * holds the data snapshot, a loader that reads the snapshot back from the stream buffer, and a
 * task that writes it there. RenderHtmlView and Export both take that context and call
 * BuildReport, which applies user sorting and lays out the report. Each then passes the result to
 * a format-specific renderer. Fonts come from the context and reach the renderers directly, and
 * they reach layout through FontsServiceProvider.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using GrapeCity.QuaveRen.Core.Export.Word;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Export.Image.Page;
using GrapeCity.QuaveRen.Export.Pdf.Page;
using GrapeCity.QuaveRen.Export.Svg.Page;
using GrapeCity.QuaveRen.Export.Text.Page;
using GrapeCity.QuaveRen.Export.Word.Page;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.DataProcessing;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Web.Viewer.Licensing;
using GrapeCity.Documents.Text;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using DataTreeBuilder = GrapeCity.QuaveRen.Rendering.DataTreeBuilder;
using IMetadataDictionary = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IMetadataDictionary;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    /// <summary>
    /// Its only state is the rendering configuration, which is read for parameter resolution,
    /// data-source location and credentials; each call otherwise builds its own objects.
    /// </summary>
    internal class ReportRenderer : IReportRenderer
    {
        /// <summary>
        /// Name of the buffer entry that ExportData writes and the snapshot loader in
        /// RenderDocument reads back; the two must match.
        /// </summary>
        private const string DataSnapshotFileName = ".data.json";

        private readonly RenderingConfiguration _config;
        
        public ReportRenderer(RenderingConfiguration config)
        {
            _config = config;
        }

        /// <summary>
        /// The document must be the ReportRenderContext returned by RenderDocument, otherwise the
        /// cast throws InvalidCastException.
        /// </summary>
        public void RenderHtmlView(object document,
                                   Func<HtmlStreamInfo, HtmlStream> getOutStreamFn,
                                   ExportRequest exportSettings,
                                   Action onPageReady)
        {
            var rdlDocument = (ReportRenderContext)document;
            // A context without its own fonts falls back to the shared default factory.
            var fonts = rdlDocument.Fonts ?? FontsFactory.Instance;
            var report = BuildReport(rdlDocument, exportSettings, fonts);

            // A null request means paginated mode.
            var galleyMode = exportSettings?.GalleyMode ?? false;
            var htmlRendering = new HtmlRendering(ReportServiceFactory.GetTextMetricsProvider(fonts),
                new SvgRenderersFactory(fonts, 
                ReportServiceFactory.GetRenderersFactory(fonts), true, 
                ReportServiceFactory.GetImageConverter()),
                new HtmlLinkProvider());

            // Only the presence of a non-null "RawHtml" value counts, so even "false" selects raw
            // mode.
            var useRawHtml = exportSettings?.Settings?.Get("RawHtml") != null;

            if (onPageReady != null)
            {
                // The rendered event's arguments are ignored; the callback fires once per rendered
                // page.
                htmlRendering.PageRendered += (sender, args) => onPageReady();
            }

            {
                // AddIfAbsent keeps values the caller already sent and only fills gaps. With a
                // null request the whole chain is skipped and HtmlSettings receives null.
                exportSettings?.Settings.AddIfAbsent("EmbedImages", "false")
                    .AddIfAbsent("IncludePageMargins", "true")
                    .AddIfAbsent("Target", "Screen")
                    .AddIfAbsent("StyleStream", "false")
                    .AddIfAbsent("Mode", galleyMode ? "Galley" : "Paginated");
            }

            // Raw mode switches the table of contents off. The streaming branch switches it on and
            // emits the bookmarks as a separate stream.
            if (useRawHtml)
            {
                exportSettings?.Settings.AddIfAbsent("OutputTOC", "false").AddIfAbsent("RenderTocTree", "false");
                var htmlSettings = new HtmlSettings(exportSettings?.Settings);
                htmlRendering.Render(report, getOutStreamFn, htmlSettings);
            } 
            else
            {
                exportSettings?.Settings.AddIfAbsent("OutputTOC", "true")
                    .AddIfAbsent("StreamingEnabled", "true")
                    .AddIfAbsent("WebViewer", "true");
                var htmlSettings = new HtmlSettings(exportSettings?.Settings);
                // The callback gets the document metadata after rendering. A ".toc.json" stream is
                // requested only when the bookmark tree has at least one top-level entry, so
                // reports without bookmarks produce no TOC file.
                htmlRendering.RenderInStreamingMode(report, getOutStreamFn, htmlSettings,
                    metadata =>
                    {
                        var bookmarks = BookmarkExtensions.ExtractBookmarks(metadata);
                        if (bookmarks.Kids.Count <= 0)
                            return;
                        // The using declarations dispose the writer before the stream, so the
                        // writer flushes its JSON into the stream before the stream closes.
                        using var outStream = getOutStreamFn(new HtmlStreamInfo(".toc.json", "application/json")).Stream;
                        using var jsonWriter = new Utf8JsonWriter(outStream);
                        JsonSerializer.Serialize(jsonWriter, bookmarks);
                    });
            }
        }

        /// <summary>
        /// Unlike the HTML path, this one needs a non-null request because ExportType and Settings
        /// are read directly. The type is upper-cased, so "pdf" and "Pdf" both reach the "PDF"
        /// case. The result carries the content type and file extension of what was written.
        /// </summary>
        public OutputFormat Export(object document, Stream originalStream, ExportRequest exportSettings, CancellationToken cancel)
        {
            var rdlDocument = (ReportRenderContext)document;
            var fonts = rdlDocument.Fonts ?? FontsFactory.Instance;

            var report = BuildReport(rdlDocument, exportSettings, fonts);
            var exportType = exportSettings.ExportType.ToUpperInvariant();
            // DOC and MHT are rendered by the helper before the switch; a non-null result means
            // the output is already written.
            var blockedExportType = this.HandleBlockedExports(exportType, report, originalStream, exportSettings);
            if (blockedExportType != null)
                return blockedExportType;
            switch (exportType)
            {
                case "PDF":
                    {
                        // The returned fonts may be null when the default factory is used without
                        // fallback fonts, and they go to PdfExport as they are.
                        var (pdfExportSettings, pdfFonts) = PrepareFontsForPdfExport(exportSettings.Settings, fonts);
                        // Output goes through the buffer returned by UseMemoryBuffer, which is
                        // disposed as soon as the export call returns.
                        using (var temp = originalStream.UseMemoryBuffer())
                            new PdfExport(pdfFonts, null, null).Export(report, temp, pdfExportSettings, cancel);
                        return new OutputFormat("application/pdf", ".pdf");
                    }
                case "XLS":
                    {
                        using (var temp = originalStream.UseMemoryBuffer())
                            fonts.GetExcelExport().Export(report, temp, CreateExcelExportSettings(report, exportSettings));
                        return new OutputFormat("application/vnd.ms-excel", ".xls");
                    }
                // XLS and XLSX run the same exporter with the same settings and differ only in the
                // content type and extension they report.
                case "XLSX":
                    using (var temp = originalStream.UseMemoryBuffer())
                        fonts.GetExcelExport().Export(report, temp, CreateExcelExportSettings(report, exportSettings));
                    return new OutputFormat("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", ".xlsx");
                case "DOCX":
                    // TryParse leaves false for a missing or unparsable value; true changes only
                    // the extension to ".docm", while the content type stays the same.
                    var docTOCAutoUpdate = false;
                    bool.TryParse(exportSettings.Settings.Get("TOCAutoUpdate"), out docTOCAutoUpdate);
                    var renderedDocument = originalStream.UseMemoryBuffer();
                    try
                    {
                        var wordExportsSettings = new WordExportSettings(exportSettings.Settings);
                        DocxRenderer.Render(report, renderedDocument, wordExportsSettings, fonts.GetRenderersFactory());
                        // Encryption runs on the rendered buffer before the finally block disposes
                        // it.
                        renderedDocument.EncryptDocx(wordExportsSettings.SecuritySettings);
                    }
                    finally
                    {
                        renderedDocument?.Dispose();
                    }
                    return new OutputFormat("application/word", docTOCAutoUpdate ? ".docm" : ".docx");
                case "CSV":
                    // Encoding.UTF8 writes a byte-order mark. Disposing the StreamWriter also
                    // closes originalStream, because it is not opened with leaveOpen.
                    using (var sw = new StreamWriter(originalStream, Encoding.UTF8))
                    {
                        var csvExportSettings = new CsvExportSettings();
                        exportSettings.Settings.ApplyTo(csvExportSettings, false, true);
                        CsvExport.Export(report, sw, csvExportSettings);
                    }
                    return new OutputFormat("text/csv", ".csv");
                case "JSON":
                    // This writer uses StreamWriter's default UTF-8 encoding, which has no
                    // byte-order mark, unlike the CSV case.
                    using (var sw = new StreamWriter(originalStream))
                    {
                        var jsonExportSettings = new JsonExportSettings();
                        exportSettings.Settings.ApplyTo(jsonExportSettings, false, true);
                        JsonExport.Export(report, sw, jsonExportSettings);
                    }
                    return new OutputFormat("application/json", ".json");
                case "XML":
                    {
                        // A blank or missing "Encoding" means UTF-8. An unknown encoding name
                        // makes Encoding.GetEncoding throw ArgumentException before anything is
                        // written.
                        var encoding = exportSettings.Settings.Get("Encoding");
                        using (var sw = new StreamWriter(originalStream,
                            string.IsNullOrWhiteSpace(encoding) ? Encoding.UTF8 : Encoding.GetEncoding(encoding)))
                        {
                            var xmlSettings = new XmlExportSettings();
                            exportSettings.Settings.ApplyTo(xmlSettings, false, true);
                            // Formatted is set after the caller's settings are applied, so it
                            // overrides any value they sent.
                            xmlSettings.Formatted = true;
                             XmlExport.Export(report, sw, xmlSettings);
                        }
                        return new OutputFormat("text/plain", ".xml");
                    }
                case "TIFF":
                    {
                        // The stream callback ignores the page index and returns the same buffer
                        // every time, so all pages go into one TIFF output.
                        var imageRendering = new ImageRendering(fonts, fonts.GetRenderersFactory());
                        using (var stream = originalStream.UseMemoryBuffer())
                            imageRendering.Render(report, idx => stream, CreateImageExportSettings(report, exportSettings),
                                    cancel);
                        return new OutputFormat("image/tiff", ".tiff");
                    }
                    
                default:
                    // The message repeats the type as the caller sent it, before upper-casing.
                    throw new InvalidOperationException("Unsupported export type: " + exportSettings.ExportType);
            }
        }

        /// <summary>
        /// Maps the request options first. A factory that is not a plain FontsFactory is wrapped so
        /// that EUDC fonts stay only when the export license allows them. A plain FontsFactory is
        /// replaced only when "FallbackFonts" is given, with names split on ';' or ','; for example
        /// "A;B,C" yields three names. Otherwise the returned factory is null.
        /// </summary>
        private (PdfSettings, IFontsFactory) PrepareFontsForPdfExport(NameValueCollection settings, IFontsFactory customFonts)
        {
            var mappedSettings = PdfExportOptionsMapper.MapPdfExportOptionsForRE(settings);
            var pdfExportSettings = new PdfSettings(mappedSettings);

            if (!(customFonts is FontsFactory))
            {
                return (pdfExportSettings,
                    new EudcFontsFactory(customFonts, License.IsExportProEnabled()));
            }

            FontsFactory fontsToUse = null;
            if (mappedSettings["FallbackFonts"] != null)
            {
                fontsToUse = new FontsFactory(License.IsExportProEnabled(),
                            mappedSettings["FallbackFonts"].Split(new[] { ';', ',' }));
            }

            return (pdfExportSettings, fontsToUse);
        }

        /// <summary>
        /// Accepts either a PageReport or a bare Report; any other object fails the cast to Report.
        /// </summary>
        public object RenderDocument(object reportObj, RenderSettings renderSettings, ResourceLocator resourceLocator,
            CancellationToken cancel, IStreamBuffer buffer)
        {
            // Default fonts, replaced only when a PageReport supplies its own FontResolver.
            IFontsFactory fonts = new FontsFactory(true);
            Report reportArg;
            
            var pageReport = reportObj as PageReport;
            if (pageReport != null)
            {
                reportArg = pageReport.Report;
                if (pageReport.FontResolver != null) 
                {
                    fonts = new FontResolverFontsFactory(pageReport.FontResolver);
                }
            }
            else
            {
                reportArg = (Report)reportObj;
            }

            var customExpressionsContext = ReportServiceFactory.GetRdlCustomContext();
            var documentParameters = reportArg.GetDocumentParameters(_config);
            documentParameters.ApplyParameters(renderSettings.Parameters);
            
            // The first parameter that is not HasValidValue stops rendering with its message. If
            // that parameter's ErrorMessage is null, nothing is thrown and rendering continues.
            var errorMessage = documentParameters.FirstOrDefault(p => p.State != ParameterState.HasValidValue)?.ErrorMessage;
            
            if (errorMessage != null)
                throw new Exception(errorMessage);

            // An empty value array becomes null. A multi-value parameter passes the whole array,
            // and a single-value one passes only its first element; for example [1,2] multi-value
            // stays [1,2], and [5] single-value becomes 5.
            var dataParameters = documentParameters.Select(x => new DataParameter(x.Name, x.ValuesArray.Length == 0
                    ? null
                    : x.MultiValue
                        ? (object[])x.ValuesArray
                        : ((object[])x.ValuesArray)[0]))
                .ToArray();

            // A locator is chosen in this order: the argument, then the report site's service,
            // then a DefaultResourceLocator.
            if (resourceLocator == null)
                resourceLocator = reportArg.Site?.GetService<ResourceLocator>() ?? new DefaultResourceLocator();

            var reportInformationService = reportArg.Site?.GetService<IReportInformationService>();
            var rs = new ReportStore(reportArg, resourceLocator);
            var documentBuldConfig = new DataTreeBuilderConfig
            {
                LocateDataSource = argsOld =>
                {
                    if (_config.LocateDataSourceEx != null)
                    {
                        var argsNew = new LocateDataSourceArgs(dataParameters, argsOld.Parameters, argsOld.Report,
                            argsOld.DataSet);
                        return _config.LocateDataSourceEx(argsNew);
                    }

                    if (_config.LocateDataSource != null)
                        return _config.LocateDataSource(argsOld);

                    return pageReport?.Document.LocateDataSourceFn?.Invoke(argsOld);
                },
                ResolveCredentials = _config.ResolveCredentials ?? pageReport?.Document.ResolveCredentialsFn,
                DataProviders = new ProviderFactoryResolver(_config.DataProviders) 
            };

            // Data is fetched synchronously here, so data-source and query errors surface from
            // this call rather than later during export.
            var dataSnapshot = DataTreeBuilder.BuildData(rs, cancel, config: documentBuldConfig,
                parameters: dataParameters, reportInfo: reportInformationService,
                customContext: customExpressionsContext?.Context);
            // The loader reads ".data.json" from the buffer, so it can only succeed after the
            // SaveToStreamBuffer task has run.
            var weakSnapshot = new WeakItem<ReportDataSnapshot>(dataSnapshot, () =>
                ReportDataSnapshot.Load(buffer.OpenRead(DataSnapshotFileName)));

            try
            {
                // SaveToStreamBuffer is created with new Task and is not started here; nothing is
                // written until whoever holds the context starts it.
                return new ReportRenderContext(rs, dataParameters, () => weakSnapshot, customExpressionsContext, fonts)
                {
                    SaveToStreamBuffer = ExportData(buffer, dataSnapshot, cancel),
                };
            }
            finally
            {
                (buffer as CompressingStreamBuffer)?.Dispose();
            }
        }

        /// <summary>
        /// Passes a null locator, so the report site's locator or the default one is used.
        /// </summary>
        public object RenderDocument(object reportObj, RenderSettings renderSettings,
                                            CancellationToken cancel, IStreamBuffer buffer)
        {
            return RenderDocument(reportObj, renderSettings, null, cancel, buffer);
        }

        /// <summary>
        /// Expects a bare Report, not a PageReport. Galley mode is offered only for reports that
        /// are not fixed-page. Each custom property is evaluated as a constant and converted to a
        /// string, and a null at any step yields null.
        /// </summary>
        public RenderingInfo GetReportInfo(object reportObj)
        {
            var report = (Report)reportObj;
            var parameters = report.ReportParameters.ConvertParameters(report.GetDocumentParameters(_config));
            var info = new RenderingInfo
            {
                GalleyModeAllowed = !report.IsFixedPageReport,
                Parameters = parameters.ToArray(),
                Name = report.Name,
                DisplayType = report.CustomProperties?["DisplayType"]?.Value?.EvalConst()?.ToString(),
                SizeType = report.CustomProperties?["SizeType"]?.Value?.EvalConst()?.ToString(),
                ParametersView = report.CustomProperties?["ParametersView"]?.Value?.EvalConst()?.ToString(),
                Type = report.IsFixedPageReport ? ReportKind.Page : ReportKind.Rdl,
                Exports = ReportServiceFactory.GetAvailableExports()
            };
            return info;
        }

        public object ParameterValues(object report, string[] parameters,
            Dictionary<string, object[]> parametersValues)
        {
            // Binding is delegated to ParameterBinder with this renderer's configuration.
            return ParameterBinder.ParameterValues(report, parameters, parametersValues, _config);
        }

        /// <summary>
        /// Margins always come from the report, converted to inches, and override the request.
        /// Orientation and paper size are filled from the report or culture only when the request
        /// leaves them at Default.
        /// </summary>
        private static ExcelExportSettings CreateExcelExportSettings(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport report,
            ExportRequest settings)
        {
            var result = new ExcelExportSettings(settings.Settings)
            {
                PageSettings =
                {
                    IncludeMargins = true,
                    BottomMarginIn = (double) report.BottomMargin.ToInches(),
                    TopMarginIn = (double) report.TopMargin.ToInches(),
                    LeftMarginIn = (double) report.LeftMargin.ToInches(),
                    RightMarginIn = (double) report.RightMargin.ToInches()
                }
            };

            if (result.PageSettings.Orientation == PageOrientation.Default)
                result.PageSettings.Orientation = report.PaperOrientation == PaperOrientation.Landscape
                    ? PageOrientation.Landscape
                    : PageOrientation.Portrait;

            if (result.PageSettings.PaperSize == PaperSizes.Default)
            {
                // A metric region gives A4 and any other gives Letter, so en-US yields Letter. If
                // RegionInfo cannot be built for the current culture, isMetric stays true and A4
                // is used.
                var isMetric = true;
                try
                {
                    isMetric = new RegionInfo(CultureInfo.CurrentCulture.LCID).IsMetric;
                }
                catch (Exception ex)
                {
                }
                result.PageSettings.PaperSize = isMetric ? PaperSizes.A4 : PaperSizes.Letter;
            }

            // Galley layout on a report that is not fixed-page forces a single worksheet.
            if (result.LayoutMode == LayoutMode.Galley && !GrapeCity.QuaveRen.Rendering.Components.LayoutAreaExtensionsPublic.IsFixedPage(report))
            {
                result.MultiSheet = false;
            }

            return result;
        }
        /// <summary>
        /// A "BackgroundColor" key in the request, matched case-insensitively, keeps the applied
        /// value. Otherwise the body's background is used, or white when it is empty. The output
        /// format is always TIFF.
        /// </summary>
        private static ImageRenderingSettings CreateImageExportSettings(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport report,
            ExportRequest settings)
        {
            var res = new ImageRenderingSettings();
            settings.Settings.ApplyTo(res, false, true);

            res.BackgroundColor = settings.Settings.AllKeys.Contains("BackgroundColor",
                StringComparer.InvariantCultureIgnoreCase)
                ? res.BackgroundColor
                : string.IsNullOrEmpty(report.Body.Style.BackgroundColor)
                    ? Color.White
                    : report.Body.Style.BackgroundColor.ToColor();
            res.OutputFormat = ImageFormats.Tiff;
            return res;
        }

        /// <summary>
        /// Shared by the HTML view and every export. A null request skips user sorting and uses the
        /// stored snapshot unchanged. Fonts reach the layout through FontsServiceProvider, which
        /// wraps the root report's site.
        /// </summary>
        public static IReport BuildReport(ReportRenderContext rdlDocument, ExportRequest exportSettings, IFontsFactory fonts)
        {
            var snapshot = exportSettings is null
                ? rdlDocument.Snapshot
                : rdlDocument.Snapshot.ApplyUserSort(rdlDocument.ReportStore, exportSettings.Interactivity, rdlDocument.Parameters, rdlDocument.CustomContext);

            var rs = rdlDocument.ReportStore;
            var ds = snapshot;
            var dataParameters = rdlDocument.Parameters;
            var buildConfig = new RenderingTreeBuilderConfig() { Services = new FontsServiceProvider(rdlDocument.ReportStore.RootReport.Site, fonts) };
            var customExpressionsContext = rdlDocument.CustomContext;

            return rs.BuildReport(ds, dataParameters, buildConfig, null, exportSettings?.Interactivity, customExpressionsContext);
        }

        /// <summary>
        /// Returns a task that has not been started. When it runs, it saves the snapshot under the
        /// file name that the loader in RenderDocument reads, and a token that is already cancelled
        /// keeps it from running.
        /// </summary>
        private static Task ExportData(IStreamBuffer buffer, ReportDataSnapshot snapshot, CancellationToken cancel)
        {
            return new Task(() =>
            {
                using (var stream = buffer.OpenWrite(DataSnapshotFileName))
                    snapshot.Save(stream, true);
            }, cancel);
        }

        /// <summary>
        /// DOC and MHT are written straight to the original stream through rendering extensions
        /// that take the raw settings collection. The null default tells Export to carry on with
        /// its own switch.
        /// </summary>
        private OutputFormat HandleBlockedExports(string exportType, IReport report, Stream originalStream, ExportRequest exportSettings)
        {
            string upperExport = exportType.ToUpperInvariant();

            switch (upperExport)
            {
                // Blocked doc (legacy )
                case "DOC":
                {
                    new WordRenderingExtension().Render(report, new SingleStreamProvider(originalStream), exportSettings.Settings);
                    return new OutputFormat("application/word", ".doc");
                }
                // Blocked mht
                case "MHT":
                    {
                        new HtmlRenderingExtension().Render(report, new SingleStreamProvider(originalStream), exportSettings.Settings);
                        return new OutputFormat("message/rfc822", ".mht");
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Delegates to the wrapped factory and, when EUDC is not allowed, clears those fonts from
        /// the collection it returns before handing it on.
        /// </summary>
        private sealed class EudcFontsFactory : GrapeCity.QuaveRen.Drawing.Core.IFontsFactory
        {
            private readonly GrapeCity.QuaveRen.Drawing.Core.IFontsFactory _fonts;
            private readonly bool _withEudc;

            public EudcFontsFactory(GrapeCity.QuaveRen.Drawing.Core.IFontsFactory fonts, bool withEudc)
            {
                _fonts = fonts;
                _withEudc = withEudc;
            }
            public FontCollection GetFonts(GrapeCity.QuaveRen.Drawing.FontInfo fontInfo)
            {
                var fontCollection = _fonts.GetFonts(fontInfo);
                if (!_withEudc)
                    fontCollection.ClearEudcFonts();
                return fontCollection;
            }
        }

        /// <summary>
        /// Translates font info into the resolver's family, bold and italic call. Any weight from
        /// SemiBold up counts as bold and anything lower as regular; only FontStyle.Italic sets
        /// italic.
        /// </summary>
        private sealed class FontResolverFontsFactory : GrapeCity.QuaveRen.Drawing.Core.IFontsFactory
        {
            private readonly IFontResolver _fontResolver;

            public FontResolverFontsFactory(IFontResolver fontResolver)
            {
                _fontResolver = fontResolver;
            }
            public FontCollection GetFonts(GrapeCity.QuaveRen.Drawing.FontInfo fontInfo)
            {
                return _fontResolver.GetFonts(fontInfo.Family, fontInfo.Weight >= GrapeCity.QuaveRen.Drawing.FontWeight.SemiBold, fontInfo.Style == GrapeCity.QuaveRen.Drawing.FontStyle.Italic);
            }
        }

        /// <summary>
        /// Answers requests for the fonts factory with the given fonts, and passes every other
        /// service type to the wrapped site. It returns null when there is no site.
        /// </summary>
        private sealed class FontsServiceProvider : IServiceProvider
        {
            private readonly IServiceProvider _services;
            private readonly GrapeCity.QuaveRen.Drawing.Core.IFontsFactory _fonts;

            public FontsServiceProvider(IServiceProvider services, GrapeCity.QuaveRen.Drawing.Core.IFontsFactory fonts)
            {
                _services = services;
                _fonts = fonts;
            }

            public object GetService(Type serviceType)
            {
                return serviceType == typeof(GrapeCity.QuaveRen.Drawing.Core.IFontsFactory)
                    ? _fonts
                    : _services?.GetService(serviceType);
            }
        }
    }
}
