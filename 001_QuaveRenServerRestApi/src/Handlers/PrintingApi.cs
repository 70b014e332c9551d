/*
 * Asks one or more agents for a named printer's options and returns one result per agent.
 * GetPrinterOptions rejects a blank printer name or empty id list. It then resolves every
 * requested id to an activated, connected agent and starts a single immediate job with no timeout
 * across those agents. Each job result is paired by position with the agent at the same index and
 * turned into an OptionsResult carrying either parsed options or an error text. GetAgents fails
 * the whole request, listing the missing ids, if any id has no matching agent.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Scheduling;
using QuaveRen.Server.Servicing;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

using Newtonsoft.Json.Linq;
using Owin.Routing;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/printers")]
    internal class PrintingApi : BaseJobApi
    {
        public PrintingApi(Microsoft.Owin.IOwinContext owinContext, IServiceProvider serviceProvider, IJobFacade jobFacade)
            : base(owinContext, jobFacade)
        {
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");

            ServiceProvider = serviceProvider;
        }

        public IServiceProvider ServiceProvider { get; set; }

        [Route("jobs/options")]
        [HttpPost]
        public async Task GetPrinterOptions(string printer, Guid[] agentIds)
        {
            if (string.IsNullOrWhiteSpace(printer))
                throw new ArsException("InvalidRequest", "Printer name can't be empty.");

            if (agentIds == null || !agentIds.Any())
                throw new ArsException("InvalidRequest", "Agents not specified.");

            var agents = GetAgents(agentIds);

            if (agents.Length == 0)
                throw new ArsException(ErrorCodes.NoAgentsAvailable, "No activated agents found");

            // The result selector pairs result i with agents[i], so it relies on results arriving
            // in the same order as the agent ids passed to StartJob; the task factory gives every
            // agent the same printer name and URL template.
            await StartJob(
                agents.Select(a => new Guid(a.Id)).ToArray(),
                () => new GetPrinterOptionsTask {PrinterName = printer, UrlTemplate = ResourceUrlBuilder.GetUrlTemplate()},
                results => results.Select((result, i) => CreateOptionsResult(result, agents[i])),
                new JobOptions { Timeout = InfiniteTimeout, Immediate = true});
        }

        /// <summary>
        /// Yields one of three shapes: a task fault gives its message, a missing cached value gives
        /// a fixed error, and otherwise the cached stream is read fully and parsed as
        /// PrinterOptions.
        /// </summary>
        private static OptionsResult CreateOptionsResult(JobResult result, AgentContract agent)
        {
            var taskFault = result.TaskResult as TaskFault;
            if (taskFault != null)
                return new OptionsResult
                    {
                        AgentId = agent.Id, 
                        AgentHost = agent.Host,
                        Error = taskFault.Message
                    };

            // Walks from the job result to its cache value and then to that value's stream through
            // IfNotNull.
            var value = result.IfNotNull(j => j.CacheValue)
                              .IfNotNull(v => v.Value);
            if (value == null)
                return new OptionsResult
                {
                    AgentId = agent.Id,
                    AgentHost = agent.Host,
                    Error = "Failed to obtain printer options"
                };

            var content = new System.IO.StreamReader(value).ReadToEnd();
            // JObject.Parse throws if the content is not a JSON object, so malformed agent output
            // fails the request rather than producing an error entry.
            var options = JObject.Parse(content).ToObject<PrinterOptions>();

            return new OptionsResult
                {
                    AgentId = agent.Id,
                    AgentHost = agent.Host,
                    Options = options
                };
        }

        /// <summary>
        /// Keeps only agents that are Activated and whose ConnectionStatus is exactly "Connected".
        /// It then maps each requested id, in request order, to the first matching agent, so the
        /// result lines up index for index with agentIds and a repeated id yields the same agent
        /// twice. Guid.Parse throws on an agent whose Id is not a valid GUID.
        /// </summary>
        private AgentContract[] GetAgents(Guid[] agentIds)
        {
            var installedAgents = new AgentDataSource(ServiceProvider).Select()
                                                                      .Where(agent => agent.Activated && agent.ConnectionStatus == "Connected")
                                                                      .ToArray();
            var requestedAgents = agentIds.Select(id => installedAgents.FirstOrDefault(agent => Guid.Parse(agent.Id) == id)).ToArray();
            if (requestedAgents.Any(agent => agent == null))
            {
                // For a request of [A, B] where only A is connected, the message reads "Specified
                // agent ids were not found: B", and the same list is passed as the third argument.
                var notFound = string.Join(", ", agentIds.Where(id => installedAgents.All(agent => Guid.Parse(agent.Id) != id)));
                throw new ArsException("AgentIdsNotFound", 
                                      $"Specified agent ids were not found: {notFound}", notFound);
            }

            return requestedAgents;
        }
    }
}
