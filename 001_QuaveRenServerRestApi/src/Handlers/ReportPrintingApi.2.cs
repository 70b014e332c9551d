/*
 * Serves report printing under api/reports. A POST validates the request and loads the report and
 * printer documents. It then starts a job whose PrintReportTask carries the report name and type,
 * the printer options, any parameters and the allowed agents. A second route waits on an earlier
 * request by its id. Both routes shape their reply with the same builder. The file also declares
 * the per-agent reply of the printer options endpoint and the print request body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Owin;

using QuaveRen.Server.Auditing;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Scheduling;
using QuaveRen.Server.Security;
using QuaveRen.Server.Security.Implementation;
using QuaveRen.Server.Servicing;

using Owin.Routing;
using QuaveRen.Server.Journal;

using TeslaDb;
using TeslaDb.Common;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Diagnostics;

using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/reports")]
    class ReportPrintingApi : BaseJobApi
    {
        public ReportPrintingApi(IOwinContext owinContext, IServiceProvider serviceProvider, IJobFacade jobFacade)
            : base(owinContext, jobFacade)
        {
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");

            ServiceProvider = serviceProvider;
        }

        public IServiceProvider ServiceProvider { get; set; }

        [HttpPost, Route("{reportId}/jobs/print")]
        public async Task PrintReport(string reportId, [MapJson]ReportPrintingSettings printingSettings, int? timeout)
        {
            // A missing body and a body without printing options both end in the same
            // InvalidRequest error, since the null-conditional reads give null.
            var options = printingSettings?.PrintingOptions;
            var parameters = printingSettings?.Parameters;
            if (options == null)
            {
                throw new ArsException("InvalidRequest", "Printing options can not be empty.");
            }

            if (string.IsNullOrEmpty(options.PrinterId))
            {
                throw new ArsException("InvalidRequest", "Printer id can not be empty.");
            }

            // Only null is rejected here; an empty id goes on to the document lookup.
            if (reportId == null)
            {
                throw new ArsException("InvalidRequest", "Report Id can not be empty.");
            }

            var report = OwinContext.GetDocument<Report>(reportId);
            if (report == null)
                throw new DocumentNotFoundException(Conventions.GetCollectionName<Report>(), reportId);

            var printer = OwinContext.GetDocument<Printer>(options.PrinterId);
            if (printer == null)
                throw new DocumentNotFoundException(Conventions.GetCollectionName<Printer>(), options.PrinterId);

            var task = new PrintReportTask
            {
                Name = report.Name,
                ReportId = reportId,
                PrinterOptions = options,
                UrlTemplate = ResourceUrlBuilder.GetTemporaryResourceUrl(),
                ReportType = report.Type.ToRendererType()
            };

            // Parameters are appended only when at least one was sent.
            if (parameters != null && parameters.Any())
            {
                task.Parameters.AddRange(parameters);
            }

            var allowedAgents = GetAllowedAgents(printingSettings, printer);

            // When GetAllowedAgents returns an empty array, no agent is added to the task.
            foreach (var agent in allowedAgents)
            {
                task.AllowedAgents.Add(agent);
            }

            // The caller's timeout, possibly null, goes straight into the job options, and the job
            // is audited as a report print.
            await StartJob(task,
                GetPrintReportResult,
                new JobOptions
                {
                    Timeout = timeout,
                    AuditAction = AuditActionType.ReportPrint
                });
        }

        /// <summary>
        /// Waits on a print job started earlier, identified by its request id, and replies in the
        /// same shape as PrintReport.
        /// </summary>
        [Route("jobs/print/{requestId}")]
        public async Task GetPrintResult(Guid requestId, int? timeout)
        {
            await WaitForJob(requestId, timeout, GetPrintReportResult);
        }

        private static object GetPrintReportResult(JobResult r)
        {
            // The job result is ignored, and every reply reports Completed.
            return new { result = JournalEntryStatus.Completed.ToString() };
        }

        /// <summary>
        /// With an explicit AgentId, that agent must exist and be activated. When the printer lists
        /// agent ids, it must also be among them, and it is then the only agent returned. Otherwise
        /// the printer's agent ids are used, or an empty array when it has none. For example, a
        /// printer with AgentIds [X, Y] and no AgentId in the request gives [X, Y].
        /// </summary>
        private Guid[] GetAllowedAgents(ReportPrintingSettings settings, Printer printer)
        {
            if (settings.AgentId != default(Guid))
            {
                // agent id was passed, check if printer is supported and if it is supported, print on specified agent only
                var agentsDataSource = new AgentDataSource(this.ServiceProvider);
                var agents = agentsDataSource.Select();
                // Unlike the printer options lookup, this check does not require the agent to be
                // connected.
                var agent = agents.Any(ag => ag.Activated && new Guid(ag.Id) == settings.AgentId);
                if (!agent)
                {
                    throw new ArsException("InvalidRequest", "No agents found with specified id.");
                }

                if (printer.AgentIds != null)
                {
                    // The match uses the Guid's default lowercase hyphenated text, so only stored
                    // ids written in that form match.
                    if (!printer.AgentIds.Contains(settings.AgentId.ToString()))
                    {
                        throw new ArsException("InvalidRequest", "The specified printer is not supported by the selected agent.");
                    }
                }
                return new[] { settings.AgentId };
            }

            if (printer.AgentIds != null)
            {
                return printer.AgentIds.Select(id => new Guid(id)).ToArray();
            }

            return new Guid[0];
        }
    }

    /// <summary>
    /// One agent's reply to the printer options request. Options is set on success, Error on
    /// failure.
    /// </summary>
    class OptionsResult
    {
        public string AgentId { get; set; }

        public string AgentHost { get; set; }

        public PrinterOptions Options { get; set; }

        public string Error { get; set; }
    }

    /// <summary>
    /// Request body for PrintReport. An AgentId left at its default means no agent was chosen.
    /// </summary>
    class ReportPrintingSettings
    {
        public Guid AgentId { get; set; }

        public PrintingOptions PrintingOptions { get; set; }

        public ReportParameter[] Parameters { get; set; }
    }
}
