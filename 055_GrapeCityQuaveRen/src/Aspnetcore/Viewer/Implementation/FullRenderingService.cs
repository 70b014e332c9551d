/*
 * Single rendering entry point that routes each call by the runtime type of its argument: page
 * report models and RdlDocument go to RdlRenderingService, section reports and SectionDocument go
 * to RpxRenderingService. Anything else, null included, reaches the default case and throws
 * InvalidOperationException. The RDL service is built from the configuration passed in; the RPX
 * one takes none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using GrapeCity.QuaveRen.Document;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal class FullRenderingService : IRenderingService
    {
        private readonly RdlRenderingService _rdlRendering;
        private readonly RpxRenderingService _rpxRendering = new RpxRenderingService();
        /// <summary>
        /// Export names reported for every page report, replacing whatever the RDL service put in
        /// ReportInfo.Exports.
        /// </summary>
        private static string[] RdlAvailableExports = { "Doc", "Docx", "Pdf", "Xlsx", "Csv", "Json", "Xml", "Tiff"};

        public FullRenderingService(RdlRenderingConfig rdlConfig)
        {
            _rdlRendering = new RdlRenderingService(rdlConfig);
        }
        
        /// <summary>
        /// onPageReady is handed unchanged to the chosen service.
        /// </summary>
        public void RenderHtmlView(object document, Func<StreamSettings, Stream> getOutStream, ExportSettings settings, Action onPageReady)
        {
            // The licence check and settings adjustment run before dispatch for HTML views and
            // exports; RenderDocument, GetReportInfo and ParameterValues skip both.
            License.CheckLicense();
            BaseRenderingService.AdjustSettings(settings);
            switch (document)
            {
                case RdlDocument rdlDoc:
                    _rdlRendering.RenderHtmlView(rdlDoc, getOutStream, settings, onPageReady);
                    break;
                case SectionDocument rpxDoc:
                    _rpxRendering.RenderHtmlView(rpxDoc, getOutStream, settings, onPageReady);
                    break;
                default:
                    throw new InvalidOperationException("Unknown document type.");
            }
        }

        public void Export(object document, Func<StreamSettings, Stream> getOutStream, ExportSettings settings)
        {
            License.CheckLicense();

            BaseRenderingService.AdjustSettings(settings);
            switch (document)
            {
                case RdlDocument rdlDoc:
                    // The export type is passed both as its own argument and inside settings.
                    _rdlRendering.Export(settings.ExportType, rdlDoc, getOutStream, settings);
                    break;
                case SectionDocument rpxDoc:
                    _rpxRendering.Export(settings.ExportType, rpxDoc, getOutStream, settings);
                    break;
                default:
                    throw new InvalidOperationException("Unknown document type.");
            }
        }

        public object RenderDocument(object report, RenderSettings renderSettings, CancellationToken cancel, IStreamBuffer buffer)
        {
            switch (report)
            {
                case PageReportModel.Report rdlReport:
                    return _rdlRendering.RenderDocument(rdlReport, renderSettings, cancel, buffer);
                case SectionReport rpxReport:
                    // Section reports are rendered without the cancellation token or the stream
                    // buffer.
                    return _rpxRendering.RenderDocument(rpxReport, renderSettings);
                default:
                    throw new InvalidOperationException("Unknown report type.");
            }
        }

        public ReportInfo GetReportInfo(object report)
        {
            switch (report)
            {
                case PageReportModel.Report rdlReport:
                    var result = _rdlRendering.GetReportInfo(rdlReport);
                    result.Exports = RdlAvailableExports;
                    return result;
                case SectionReport rpxReport:
                    // Section report info keeps whatever exports its own service sets.
                    return _rpxRendering.GetReportInfo(rpxReport);
                default:
                    throw new InvalidOperationException("Unknown report type.");
            }
        }

        public object ParameterValues(object report, string[] parameters, Dictionary<string, object[]> parametersValues)
        {
            switch (report)
            {
                case PageReportModel.Report rdlReport:
                    return _rdlRendering.ParameterValues(rdlReport, parameters, parametersValues);

                case SectionReport rpxReport:
                    return _rpxRendering.ParameterValues(rpxReport, parameters, parametersValues);

                default:
                    throw new InvalidOperationException("Unknown report type.");
            }
        }
    }
}
