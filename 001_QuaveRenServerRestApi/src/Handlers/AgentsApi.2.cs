/*
 * Serves admin-only REST endpoints under api/agents for listing agents, querying workers, reading
 * or switching activation, and deleting an agent. Every public endpoint calls EnsureAdminUser
 * before doing any work. Agent reads and activation changes go through an AgentDataSource built
 * from the service provider. The workers request is sent as a message to an actor, and deletion is
 * delegated to the controller service.
 */
using System;
using System.Linq;
using System.Net;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.Servicing;
using Akka.Actor;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin;
using Owin.Routing;
using TeslaDb.Common;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;
using AgentStatus = QuaveRen.Server.RestApi.DataContracts.AgentStatus;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/agents")]
    internal class AgentsApi : BaseApi
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly ISelsaLorFacility _selsaLorFacility;
        private readonly IControllerService _controller;

        public AgentsApi(IOwinContext owinContext, IServiceProvider serviceProvider, ISelsaLorFacility selsaLorFacility, IControllerService controller) : base(owinContext)
        {
            if (serviceProvider == null) throw new ArgumentNullException("serviceProvider");
            if (selsaLorFacility == null) throw new ArgumentNullException("selsaLorFacility");
            if (controller == null) throw new ArgumentNullException("controller");
            _serviceProvider = serviceProvider;
            _selsaLorFacility = selsaLorFacility;
            _controller = controller;
        }
        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

        [Route("/")]
        public AgentContract[] GetAgents()
        {
            EnsureAdminUser();
            return AgentsDataSource.Select().ToArray();
        }

        [Route("/workers")]
        public async System.Threading.Tasks.Task<object> GetWorkers()
        {
            EnsureAdminUser();

            // Asks the agent watcher actor for worker information and fails if it does not reply
            // within 5 seconds.
            return await ArsActors.SelectAgentWatcher(_selsaLorFacility.ActorSystem)
                .Ask(new WorkersInfoRequest(), TimeSpan.FromSeconds(5));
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

            return new AgentStatus
            {
                Activated = GetAgentById(AgentsDataSource, id).Activated
            };
        }

        [Route("/{id}/activated")]
        public void UpdateAgentStatus(string id, [MapJson] AgentStatus status)
        {
            EnsureAdminUser();
            // The lookup runs first, so an unknown id raises not-found before any activation
            // change is made.
            var agent = GetAgentById(AgentsDataSource, id);

            if (status.Activated)
            {
                AgentsDataSource.Activate(agent.Id);
            }
            else
            {
                AgentsDataSource.Deactivate(agent.Id);
            }
            SetStatusCode(HttpStatusCode.NoContent);
        }

        /// <summary>
        /// Each access builds a new data source, so UpdateAgentStatus works with two separate
        /// instances.
        /// </summary>
        private AgentDataSource AgentsDataSource => new AgentDataSource(_serviceProvider);

        [Route("/{id}"), HttpDelete]
        public void DeleteAgent(string id)
        {
            EnsureAdminUser();
            // The id must parse as a GUID, or the Guid constructor throws. The agent is
            // unregistered with state Disposed, and the id is not checked against the data source
            // first.
            _controller.Unregister(new AgentRegistration { Id = id }, new AgentState(new Guid(id), QuaveRen.Server.Execution.AgentStatus.Disposed));
            SetStatusCode(HttpStatusCode.NoContent);
        }

        /// <summary>
        /// Does a linear search over all agents with an exact, case-sensitive id match, and throws
        /// DocumentNotFoundException when nothing matches.
        /// </summary>
        private static AgentContract GetAgentById(AgentDataSource agentsSource, string agentId)
        {
            var agent = agentsSource.Select().FirstOrDefault(a => a.Id == agentId);
            if (agent == null)
                throw new DocumentNotFoundException("agents", (DocumentId)agentId);
            return agent;
        }
    }
}
