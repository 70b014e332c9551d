/*
 * Prints a report through an agent-run job and lets clients wait for that job's outcome. It also
 * declares the per-agent options contract and the print request body. PrintReport checks the
 * printing options and printer id, loads the report and printer documents, and builds a
 * PrintReportTask with any parameters and the agents allowed to run it. It then starts the job
 * with the caller's timeout and a Print audit action. GetPrintResult waits on an existing request
 * id. Both endpoints map a finished job to the same fixed success object.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Journal;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Scheduling;
using QuaveRen.Server.Servicing;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;
using Owin.Routing;
using TeslaDb.Common;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/reports")]
    internal class ReportPrintingApi : BaseJobApi
    {
        public ReportPrintingApi(Microsoft.Owin.IOwinContext owinContext, IServiceProvider serviceProvider, IJobFacade jobFacade)
            : base(owinContext, jobFacade)
        {
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");

            ServiceProvider = serviceProvider;
        }

        public IServiceProvider ServiceProvider { get; set; }

        [Route("{reportId}/jobs/print")]
        [HttpPost]
        public async Task PrintReport(string reportId, [MapJson]ReportPrintingSettings printingSettings, int? timeout)
        {
            var options = printingSettings.PrintingOptions;
            var parameters = printingSettings.Parameters;

            if (options == null)
                throw new ArsException("InvalidRequest", "Printing options can not be empty.");
            if (string.IsNullOrEmpty(options.PrinterId))
                throw new ArsException("InvalidRequest", "Printer id can not be empty.");
            if (reportId == null)
                throw new ArsException("InvalidRequest", "Report Id can not be empty.");

            // Each missing document throws DocumentNotFoundException with its collection name and
            // the id that was requested.
            var report = OwinContext.GetDocument<Report>(reportId);
            if (report == null)
                throw new DocumentNotFoundException(Conventions.GetCollectionName<Report>(), reportId);

            var printer = OwinContext.GetDocument<Printer>(options.PrinterId);
            if (printer == null)
                throw new DocumentNotFoundException(Conventions.GetCollectionName<Printer>(), options.PrinterId);

            // The task takes its URL template from GetTemporaryResourceUrl, unlike the
            // printer-options task, and its report type from the stored report's Type.
            var printJob = new PrintReportTask
                              {
                                  Name = report.Name, 
                                  ReportId = reportId,
                                  PrinterOptions = options, 
                                  UrlTemplate = ResourceUrlBuilder.GetTemporaryResourceUrl(),
                                  ReportType = report.Type.ToRendererType()
                              };
            // Parameters are appended only when the request carries at least one, so the task's
            // own list is left untouched for null or empty input.
            if (parameters != null && parameters.Any())
            {
                printJob.Parameters.AddRange(parameters);
            }
            foreach (var allowed in GetAllowedAgents(printingSettings, printer))
            {
                printJob.AllowedAgents.Add(allowed);
            }

            // The caller's timeout is forwarded unchanged, including null.
            await StartJob(printJob, 
                GetPrintReportResult,
                new JobOptions
                    {
                        Timeout = timeout,
                        AuditAction = AuditActionType.Print
                    });
        }

        [Route("jobs/print/{requestId}")]
        public async Task GetPrintResult(Guid requestId, int? timeout)
        {
            await WaitForJob(requestId, timeout, GetPrintReportResult);
        }

        /// <summary>
        /// Ignores the job result and always returns {result: "Success"}.
        /// </summary>
        private static object GetPrintReportResult(JobResult r)
        {
            return new {result = JournalEntryStatus.Success.ToString()};
        }

        /// <summary>
        /// Three cases decide the agents. An explicit AgentId must belong to an activated agent
        /// and, if the printer lists agents, be one of them; it then becomes the only allowed
        /// agent. Otherwise the printer's own agent ids are converted to GUIDs. Otherwise the list
        /// is empty. The explicit case checks activation only, not connection status.
        /// </summary>
        private Guid[] GetAllowedAgents(ReportPrintingSettings settings, Printer printer)
        {
            if (settings.AgentId != default(Guid))
            {
                var dataSource = new AgentDataSource(ServiceProvider);
                if (!dataSource.Select().Any(agent => agent.Activated && new Guid(agent.Id) == settings.AgentId))
                    throw new ArsException("InvalidRequest", "No agents found with specified id.");

                // The printer's ids are matched as strings against Guid.ToString(), the lowercase
                // hyphenated form, so an id stored in another format does not match.
                if (printer.AgentIds != null && !printer.AgentIds.Contains(settings.AgentId.ToString()))
                    throw new ArsException("InvalidRequest", "The specified printer is not supported by the selected agent.");

                return new[] {settings.AgentId};
            }
            if (printer.AgentIds != null)
                return printer.AgentIds.Select(id => new Guid(id)).ToArray();
            return new Guid[0];
        }
    }

    /// <summary>
    /// Per-agent answer from the printer-options endpoint; CreateOptionsResult fills either Options
    /// or Error, never both.
    /// </summary>
    class OptionsResult
    {
        public string AgentId { get; set; }
        public string AgentHost { get; set; }
        public PrinterOptions Options { get; set; }
        public string Error { get; set; }
    }

    /// <summary>
    /// A print request body. AgentId left as the empty GUID means no agent was chosen, and
    /// GetAllowedAgents then falls back to the printer's agent list.
    /// </summary>
    class ReportPrintingSettings
    {
        public Guid AgentId { get; set; }
        public PrintingOptions PrintingOptions { get; set; }
        public ReportParameter[] Parameters { get; set; }
    }
}
