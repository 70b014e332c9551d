/*
 * Implements IReportRenderer by dispatching on the runtime type of the report or document. Page
 * report models go to a ReportRenderer built from the given configuration, while section reports
 * and section documents go to a ReportRenderer2. RenderHtmlView and Export accept only a
 * ReportRenderContext or a SectionDocument. Any unsupported type ends in InvalidOperationException
 * in every method.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;

using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Document;

using Report = GrapeCity.QuaveRen.PageReportModel.Report;
using Action = System.Action;
using GrapeCity.QuaveRen.Core.Export.Excel.Page;
using GrapeCity.QuaveRen.Core.Export.Word.Page;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;
using GrapeCity.QuaveRen.Core.Scripting;
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Export.Image.Page;
using GrapeCity.QuaveRen.Export.Svg.Page;
using GrapeCity.QuaveRen.Export.Word.Page;
using GrapeCity.QuaveRen.Export.Word.Section;
using GrapeCity.QuaveRen.Export.Xml.Section;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal class ReportRenderingService: IReportRenderer
	{
        readonly ReportRenderer pageReportRunner;
        /// <summary>
        /// Needs no configuration, so it is created inline. The page runner depends on the
        /// RenderingConfiguration and is built in the constructor.
        /// </summary>
        readonly ReportRenderer2 sectionReportRunner = new ReportRenderer2();
        
        public ReportRenderingService(RenderingConfiguration rdlConfig)
        {
            this.pageReportRunner = new ReportRenderer(rdlConfig);
        }
        
        public void RenderHtmlView(object document, Func<HtmlStreamInfo, HtmlStream> getOutStream, ExportRequest settings, Action onPageReady)
        {
            switch (document)
            {
                case ReportRenderContext d:
                    pageReportRunner.RenderHtmlView(d, getOutStream, settings, onPageReady);
                    break;
                case SectionDocument doc:
                    sectionReportRunner.RenderHtmlView(doc, getOutStream, settings, onPageReady);
                    break;
                default:
                    throw new InvalidOperationException("Unknown document type.");
            }
        }
        
        /// <summary>
        /// Returns the OutputFormat reported by whichever runner handled the document.
        /// </summary>
        public OutputFormat Export(object document, Stream stream, ExportRequest settings, CancellationToken cancel)
        {
            switch (document)
            {
                case ReportRenderContext d:
                    return pageReportRunner.Export(d, stream, settings, cancel);
                case SectionDocument doc:
                    // The section path takes the export type as a separate argument and receives
                    // no cancellation token.
                    return sectionReportRunner.Export(settings.ExportType, doc, stream, settings);
                default:
                    throw new InvalidOperationException("Unknown document type.");
            }
        }

        public object RenderDocument(object report, RenderSettings renderSettings, CancellationToken cancel, IStreamBuffer buffer)
        {
            switch (report)
            {
                case PageReport pageReport:
                    // A PageReport is rendered together with its own ResourceLocator; a bare
                    // Report uses the overload without one.
                    return pageReportRunner.RenderDocument(pageReport, renderSettings, pageReport.ResourceLocator, cancel, buffer);
                case Report r:
                    return pageReportRunner.RenderDocument(r, renderSettings, cancel, buffer);
                case SectionReport sectionReport:
                    return sectionReportRunner.RenderDocument(sectionReport, renderSettings);
                // An already rendered section document is returned unchanged, so it can go
                // straight to RenderHtmlView or Export.
                case SectionDocument doc:
                    return doc;
                default:
                    throw new InvalidOperationException("Unknown report type.");
            }
        }

		public RenderingInfo GetReportInfo(object report)
		{
            switch (report)
            {
                case PageReport pageReport:
                    // Page report info comes from the wrapped Report model, the same path used for
                    // a bare Report.
                    return pageReportRunner.GetReportInfo(pageReport.Report);
				case Report r:
                    return pageReportRunner.GetReportInfo(r);
                case SectionReport sectionReport:
                    return sectionReportRunner.GetReportInfo(sectionReport);
                case SectionDocument doc:
                    return sectionReportRunner.GetReportInfo(doc);
                default:
                    throw new InvalidOperationException("Unknown report type.");
            }
		}

		/// <summary>
		/// A SectionDocument has no case here and ends in the exception, unlike in GetReportInfo.
		/// </summary>
		public object ParameterValues(object report, string[] parameters, Dictionary<string, object[]> parametersValues)
		{
            switch (report)
            {
                case PageReport pageReport:
                    return pageReportRunner.ParameterValues(pageReport.Report, parameters, parametersValues);
                case Report r:
                    return pageReportRunner.ParameterValues(r, parameters, parametersValues);
                case SectionReport sectionReport:
                    return sectionReportRunner.ParameterValues(sectionReport, parameters, parametersValues);
                default:
                    throw new InvalidOperationException("Unknown report type.");
            }
        }
	}
}
