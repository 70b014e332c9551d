/*
 * Exposes printing endpoints under api/printing: one queries printer options on chosen agents, one
 * queues a print job for a stored report, and one polls for that job's outcome. The options and
 * print requests validate input first and resolve agents through an AgentDataSource built from the
 * injected ServiceProvider. They then hand a task definition to the job facade. PrintReport
 * returns a requestId at once, and a client passes that id to GetPrintResult, which waits up to
 * DefaultTimeout and reports Processing or Finished. CreatePrinterOptionsResult shapes each
 * agent's printer-option result into a LegacyPrinterOptionsResult.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Owin.Routing;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Journal;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Scheduling;
using QuaveRen.Server.Security;
using QuaveRen.Server.Errors;
using QuaveRen.Server.RestApi.DataContracts;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/printing")]
    internal class PrintingLegacyApi : BaseJobApi
    {
        /// <summary>
        /// GetPrinterOptions and GetAllowedAgents build an AgentDataSource from the service
        /// provider, so a null one is rejected here rather than failing later during a request.
        /// </summary>
        public PrintingLegacyApi(IOwinContext owinContext, IJobFacade jobFacade, IServiceProvider serviceProvider)
            : base(owinContext, jobFacade)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            ServiceProvider = serviceProvider;
        }

        public IServiceProvider ServiceProvider { get; set; }

        [Route("/printer/options"), HttpPost]
        public async Task GetPrinterOptions(string printer, Guid[] agentIds)
        {
            // Validation runs before any agent lookup, so a malformed request never reaches the
            // agent store.
            if (string.IsNullOrWhiteSpace(printer))
            {
                throw new ArsException("InvalidRequest", "Printer name can not be empty.");
            }

            if (agentIds == null || !agentIds.Any())
            {
                throw new ArsException("InvalidRequest", "Agents not specified.");
            }

            var agentDataSource = new AgentDataSource(ServiceProvider);
            var agents = agentDataSource.Select();
            // Only agents that are activated and report the exact status string "Connected" count;
            // every requested agent must be among them, and the job targets the caller's
            // agentIds in their given order.
            var connectedAgents = agents.Where(agent => agent.Activated == true && agent.ConnectionStatus == "Connected")
                                        .Select(x => new Guid(x.Id)).ToArray();
            // Any requested agent outside the connected set fails the whole request. For example,
            // asking for agents A and B when only A is connected raises NoActivateAgent.
            if (connectedAgents.Length == 0 || agentIds.Any(id => !connectedAgents.Contains(id)))
            {
                throw new ArsException("NoActivateAgent", "Activated agent(s) not found");
            }

            // The task is passed as a factory, so StartJob decides when to create it.
            Func<ITaskDefinition> createTask = () => new GetPrinterOptionsTask
            {
                PrinterName = printer,
                UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
            };
            // Results are matched to agents by position: result i is labelled with agentIds[i] in
            // "D" form (hyphenated, no braces). This relies on StartJob returning results in the
            // order of the ids passed to it.
            Func<JobResult[], object> createResult = (results) => results.Select((result, i) => CreatePrinterOptionsResult(result, agentIds[i].ToString("D")));
            // Immediate with InfiniteTimeout keeps the request open until every agent has
            // answered, and createResult then builds the response body.
            await StartJob(agentIds, createTask, createResult, new JobOptions { Timeout = InfiniteTimeout, Immediate = true });
        }

        /// <summary>
        /// Unlike GetPrinterOptions, this endpoint does not wait for printing. It queues the job
        /// and answers 201 Created with the job id, which GetPrintResult later polls.
        /// </summary>
        [Route("/{reportId}/print"), HttpPost]
        public object PrintReport(string reportId, [MapJson]ReportPrintingSettings printingSettings, int? timeout)
        {
            // printingSettings is dereferenced before any check, so the request body must be
            // present; only its PrintingOptions and PrinterId are validated.
            var printingOptions = printingSettings.PrintingOptions;
            var parameters = printingSettings.Parameters;

            if (printingOptions == null)
            {
                throw new ArsException("InvalidRequest", "Printing options can not be empty.");
            }

            if (string.IsNullOrEmpty(printingOptions.PrinterId))
            {
                throw new ArsException("InvalidRequest", "Printer id can not be empty.");
            }

            if (reportId == null)
            {
                throw new ArsException("InvalidRequest", "Report Id can not be empty.");
            }

            // Both the report and the printer must exist as stored documents; a missing one raises
            // DocumentNotFoundException naming its collection and id.
            var report = OwinContext.GetDocument<Report>(reportId);
            if (report == null)
            {
                throw new TeslaDb.Common.DocumentNotFoundException(TeslaDb.Common.Conventions.GetCollectionName<Report>(), reportId);
            }

            var printer = OwinContext.GetDocument<Printer>(printingOptions.PrinterId);
            if (printer == null)
            {
                throw new TeslaDb.Common.DocumentNotFoundException(TeslaDb.Common.Conventions.GetCollectionName<Printer>(), printingOptions.PrinterId);
            }

            // The task carries the report's name and its type converted to a renderer type, and
            // uses the temporary-resource URL rather than the regular template used for printer
            // options.
            var task = new PrintReportTask
            {
                Name = report.Name,
                ReportId = reportId,
                PrinterOptions = printingOptions,
                UrlTemplate = ResourceUrlBuilder.GetTemporaryResourceUrl(),
                ReportType = report.Type.ToRendererType()
            };

            // Parameters are copied only when some were supplied; otherwise the task keeps its own
            // list as created.
            if (parameters != null && parameters.Any())
            {
                task.Parameters.AddRange(parameters);
            }

            var allowedAgents = GetAllowedAgents(printingSettings, printer);
            foreach (var agent in allowedAgents)
            {
                task.AllowedAgents.Add(agent);
            }

            // Caching is off so each request really prints, and the job is queued at user
            // priority.
            var job = JobFacade.StartJob(task, useCache: false, jobEntryPriority: JobEntryPriority.UserPriority);
            SetStatusCode(HttpStatusCode.Created);

            return new { requestId = job.Id };
        }

        [Route("/{requestId}/print")]
        public async Task<object> GetPrintResult(Guid requestId)
        {
            // Waits at most DefaultTimeout milliseconds. On timeout the reply is 202 Accepted with
            // status Processing so the client can poll again; otherwise it is Finished. Both echo
            // the id in "D" format.
            var requestResult = await JobFacade.WaitForJobResult(requestId, TimeSpan.FromMilliseconds(DefaultTimeout));
            if (requestResult.Timeout == true)
            {
                SetStatusCode(HttpStatusCode.Accepted);
                return new { status = JournalEntryStatus.Processing.ToString(), id = requestId.ToString("D") };
            }

            return new { status = JournalEntryStatus.Finished.ToString(), id = requestId.ToString("D") };
        }

        private static LegacyPrinterOptionsResult CreatePrinterOptionsResult(JobResult result, string agentId)
        {
            // A TaskFault from the agent becomes a Failed entry carrying the fault message;
            // otherwise the options are expected as JSON in the cached result stream.
            var taskFault = result.TaskResult as TaskFault;
            if (taskFault != null)
            {
                return new LegacyPrinterOptionsResult { Status = JournalEntryStatus.Failed, AgentId = agentId, Error = taskFault.Message };
            }

            // The IfNotNull chain covers a missing CacheValue or Value; either case yields a
            // Failed entry with a fixed message.
            var stream = result.IfNotNull(a => a.CacheValue).IfNotNull(a => a.Value);
            if (stream == null)
            {
                return new LegacyPrinterOptionsResult { Status = JournalEntryStatus.Failed, AgentId = agentId, Error = "Failed to obtain printer options" };
            }

            var json = new StreamReader(stream).ReadToEnd();

            // The stream is read to the end as text and must hold a JSON object; JObject.Parse
            // throws otherwise, and nothing here catches it.
            var printerOptions = JObject.Parse(json).ToObject<PrinterOptions>();

            return new LegacyPrinterOptionsResult { Status = JournalEntryStatus.Finished, AgentId = agentId, Result = printerOptions };
        }

        private Guid[] GetAllowedAgents(ReportPrintingSettings taskOptions, Printer printer)
        {
            // A non-empty AgentId pins the job to that single agent, which must exist, be
            // activated and, when the printer lists agents, appear in that list. It is compared as
            // AgentId.ToString(), the lowercase hyphenated form. For example, a printer listing
            // agents a and b rejects agent c, while a printer with no list accepts any activated
            // agent.
            if (taskOptions.AgentId != default(Guid))
            {
                var agentDataSource = new AgentDataSource(ServiceProvider);
                var agents = agentDataSource.Select();
                if (!agents.Any(agent => agent.Activated == true && new Guid(agent.Id) == taskOptions.AgentId))
                {
                    throw new ArsException("InvalidRequest", "No agents found with specified id.");
                }

                if (printer.AgentIds != null)
                {
                    if (!printer.AgentIds.Contains(taskOptions.AgentId.ToString()))
                    {
                        throw new ArsException("InvalidRequest", "The specified printer is not supported by the selected agent.");
                    }
                }

                return new[] { taskOptions.AgentId };
            }

            // Without a chosen agent, the printer's agent list becomes the allowed set; a printer
            // with no list yields an empty array, so the task gets no allowed agents.
            return printer.AgentIds != null
                ? printer.AgentIds.Select(a => new Guid(a)).ToArray()
                : new Guid[0];
        }

        /// <summary>
        /// Response item for each agent in GetPrinterOptions. Status is serialized as its enum
        /// name, and Result or Error is set depending on the outcome.
        /// </summary>
        internal class LegacyPrinterOptionsResult
        {
            [JsonConverter(typeof(StringEnumConverter))]
            public JournalEntryStatus Status { get; set; }
            public string AgentId { get; set; }
            public PrinterOptions Result { get; set; }
            public string Error { get; set; }
        }
    }
}
