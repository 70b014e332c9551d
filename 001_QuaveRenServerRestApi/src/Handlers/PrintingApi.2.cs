/*
 * Answers a POST under api/printers asking several agents for the options of one named printer.
 * The requested agent ids are matched against stored agents that are activated and connected. One
 * immediate job with no time limit then runs a GetPrinterOptionsTask on each of those agents. Each
 * job result becomes an OptionsResult for the agent at the same position, holding either options
 * parsed from cached JSON or an error message.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Owin;

using Newtonsoft.Json.Linq;

using QuaveRen.Server.Auditing;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Security;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.Storage;

using Owin.Routing;

using TeslaDb;
using TeslaDb.Common;

using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/printers")]
    class PrintingApi : BaseJobApi
    {
        /// <summary>
        /// A null service provider is rejected here because GetAgents builds its agent data source
        /// from it.
        /// </summary>
        public PrintingApi(IOwinContext owinContext, IServiceProvider serviceProvider, IJobFacade jobFacade)
            : base(owinContext, jobFacade)
        {
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");

            ServiceProvider = serviceProvider;
        }

        public IServiceProvider ServiceProvider { get; set; }

        [HttpPost, Route("jobs/options")]
        public async Task GetPrinterOptions(string printer, Guid[] agentIds)
        {
            if (string.IsNullOrWhiteSpace(printer))
            {
                throw new ArsException("InvalidRequest", "Printer name can't be empty.");
            }

            if (agentIds == null || !agentIds.Any())
            {
                throw new ArsException("InvalidRequest", "Agents not specified.");
            }

            // Throws AgentIdsNotFound if any id is unknown, so the array has one entry per
            // requested id, in request order.
            AgentContract[] agents = GetAgents(agentIds);

            if (agents.Length == 0)
            {
                throw new ArsException(ErrorCodes.NoAgentsAvailable, "No activated agents found");
            }

            var allAgents = agents.Select(a => new Guid(a.Id)).ToArray();

            var options = new JobOptions { Timeout = InfiniteTimeout, Immediate = true };

            await StartJob(
                allAgents,
                () => new GetPrinterOptionsTask
                {
                    PrinterName = printer,
                    UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
                },
                (results =>
                {
                    // The index i pairs each result with agents[i], because allAgents was built
                    // from agents in the same order.
                    return results.Select((result, i) => CreateOptionsResult(result, agents[i]));
                }),
                options);
        }

        private static OptionsResult CreateOptionsResult(JobResult result, AgentContract agent)
        {
            // A faulted task yields an entry carrying only the fault message.
            var fault = result.TaskResult as TaskFault;
            if (fault != null)
            {
                return new OptionsResult
                {
                    AgentId = agent.Id,
                    AgentHost = agent.Host,
                    Error = fault.Message
                };
            }

            var stream = result.CacheValue.IfNotNull(a => a.Value);
            // When the cache value gives no stream, the agent gets a generic error entry instead
            // of options.
            if (stream == null)
            {
                return new OptionsResult
                {
                    AgentId = agent.Id,
                    AgentHost = agent.Host,
                    Error = "Failed to obtain printer options",
                };
            }

            // The whole stream is read as text and mapped onto PrinterOptions. JObject.Parse
            // throws if the text is not a JSON object.
            var streamReader = new StreamReader(stream);
            var jsonString = streamReader.ReadToEnd();
            var parsedOptions = JObject.Parse(jsonString);
            var options = parsedOptions.ToObject<PrinterOptions>();

            return new OptionsResult
            {
                AgentId = agent.Id,
                AgentHost = agent.Host,
                Options = options
            };
        }

        private AgentContract[] GetAgents(Guid[] agentIds)
        {
            var agentDataSource = new AgentDataSource(ServiceProvider);
            // Only agents that are activated and whose status is exactly "Connected" count as
            // available.
            var installedAgents = agentDataSource.Select()
                .Where(agent => agent.Activated && agent.ConnectionStatus == "Connected")
                .ToArray();

            // Each requested id maps to the first matching available agent, or to null. For ids
            // [A, B] where only A is connected, this gives [agentA, null].
            var agents = agentIds.Select(id => installedAgents.FirstOrDefault(agent => Guid.Parse(agent.Id) == id))
                .ToArray();

            if (agents.Any(agent => agent == null))
            {
                // Lists only the ids with no available agent, such as B in the example above, and
                // also passes them as extra data on the error.
                var missedids = string.Join(", ", agentIds.Where(id => installedAgents.All(agent => Guid.Parse(agent.Id) != id)));
                throw new ArsException("AgentIdsNotFound", $"Specified agent ids were not found: {missedids}", missedids);
            }

            return agents;
        }

    }
}
