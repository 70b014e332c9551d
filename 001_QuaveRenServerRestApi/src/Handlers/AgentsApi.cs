/*
 * Serves admin-only REST endpoints under api/agents for listing agents, reading and switching one
 * agent's activated flag, querying worker information from an actor, and unregistering an agent.
 * Every handler calls EnsureAdminUser before doing any work. Reads and status changes go through
 * an AgentDataSource that is built fresh from the service provider on each property access.
 * Lookups by id scan the whole agent list and raise DocumentNotFoundException when nothing
 * matches, while deletion goes straight to the controller service.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Json;
using QuaveRen.Server.Servicing;
using SelsaLor.Facade.Messages;
using Akka.Actor;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin.Routing;
using TeslaDb.Common;
using AgentStatus = QuaveRen.Server.RestApi.DataContracts.AgentStatus;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/agents")]
    internal class AgentsApi : BaseApi
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly ISelsaLorFacility _selsaLorFacility;
        private readonly IControllerService _controller;

        public AgentsApi(IOwinContext owinContext, IServiceProvider serviceProvider, ISelsaLorFacility selsaLorFacility,
            IControllerService controller)
            : base(owinContext)
        {
            // The dependencies are checked here so a missing one fails when the handler is built,
            // not later inside a request.
            if (serviceProvider == null) throw new ArgumentNullException("serviceProvider");
            if (selsaLorFacility == null) throw new ArgumentNullException("selsaLorFacility");
            if (controller == null) throw new ArgumentNullException("controller");

            _serviceProvider = serviceProvider;
            _selsaLorFacility = selsaLorFacility;
            _controller = controller;
        }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings
        {
            get { return BaseJsonSettings; }
        }

        [Route("/")]
        public AgentContract[] GetAgents()
        {
            EnsureAdminUser();

            return AgentsDataSource.Select().ToArray();
        }

        [Route("/workers")]
        public async Task<object> GetWorkers()
        {
            EnsureAdminUser();

            // The worker list comes from the agent watcher actor, not from the data source.
            var agentWatcherActor = _selsaLorFacility.ActorSystem.SelectAgentWatcher();
            // Ask waits at most 5 seconds for a reply and throws if none arrives in time. The
            // reply is returned as an untyped object and serialized as it is.
            return await agentWatcherActor.Ask(new WorkersInfoRequest(), TimeSpan.FromSeconds(5));
        }

        [Route("/{id}")]
        public AgentContract GetById(string id)
        {
            EnsureAdminUser();

            return GetAgentById(AgentsDataSource, id);
        }

        [Route("/{id}/activated")]
        public AgentStatus GetAgentStatus(string id)
        {
            EnsureAdminUser();

            // The agent is resolved first so an unknown id gives not-found; only the Activated
            // flag is exposed.
            var agent = GetAgentById(AgentsDataSource, id);
            return new AgentStatus { Activated = agent.Activated };
        }

        [Route("/{id}/activated")]
        public void UpdateAgentStatus(string id, [MapJson] AgentStatus status)
        {
            EnsureAdminUser();

            // The lookup runs before the toggle so an unknown id throws DocumentNotFoundException
            // before Activate or Deactivate is called.
            var agent = GetAgentById(AgentsDataSource, id);

            if (status.Activated)
            {
                AgentsDataSource.Activate(agent.Id);
            }
            else
            {
                AgentsDataSource.Deactivate(agent.Id);
            }

            // 204 means the change has no response body.
            SetStatusCode(HttpStatusCode.NoContent);
        }

        private AgentDataSource AgentsDataSource
        {
            // Each read of this property creates a new AgentDataSource, so UpdateAgentStatus works
            // on two separate instances: one for the lookup and one for the change.
            get { return new AgentDataSource(_serviceProvider); }
        }

        [Route("/{id}")]
        [HttpDelete]
        public void DeleteAgent(string id)
        {
            EnsureAdminUser();

            // Unlike the other endpoints, this one does not look the agent up first. The id must
            // be a valid GUID string, because new Guid(id) throws FormatException on anything
            // else.
            _controller.Unregister(new AgentRegistration
            {
                Id = id
            },
                new AgentState(new Guid(id), QuaveRen.Server.Execution.AgentStatus.Disabled));
            SetStatusCode(HttpStatusCode.NoContent);
        }

        private static AgentContract GetAgentById(AgentDataSource agentsSource, string agentId)
        {
            // The match uses plain string equality, so it is case-sensitive and needs the exact
            // stored id.
            var agent = agentsSource.Select().FirstOrDefault(a => a.Id == agentId);
            if (agent == null)
                throw new DocumentNotFoundException("agents", agentId);

            return agent;
        }
    }
}
