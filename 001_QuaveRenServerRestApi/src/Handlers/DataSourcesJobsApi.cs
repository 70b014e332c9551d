/*
 * Exposes HTTP endpoints under api/datasources that run data source work on agents through the job
 * facade of the base class. The schema endpoints and the connection test endpoints each have a
 * start call and a result call; the connection tests also have a cancel call. Start calls build a
 * task and pass it to StartJob with immediate options. Result calls pass the request ids to
 * WaitForJob. A connection test is sent to every activated agent whose status is "Connected", and
 * GetTestConnectionResult merges the per-agent results into one response object.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Journal;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Serialization;
using QuaveRen.Server.Storage;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Server;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>
    /// Request the data source schema from the agent.
    /// </summary>
    [RoutePrefix("api/datasources")]
    internal class DataSourcesJobsApi : BaseJobApi
    {
        /// <summary>
        /// Used only to build the AgentDataSource that lists agents for connection tests.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;

        public DataSourcesJobsApi(IOwinContext owinContext,
            IJobFacade jobFacade,
            IServiceProvider serviceProvider) : base(owinContext, jobFacade)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException(nameof(serviceProvider));
            }

            _serviceProvider = serviceProvider;
        }

        [Route("{id}/jobs/schema"), HttpPost]
        public async Task GetSchema([FromRoute("id")] string dataSourceId, string userName, string password, int? timeout)
        {
            // Only the schema endpoints require an admin user; the connection test endpoints make
            // no such check.
            EnsureAdminUser();

            // Looks the id up in the shared data sources collection; a missing id yields null,
            // which is reported as a not-found error.
            IDocumentEnvelope<DataSource> dataSource = OwinContext.OpenDocumentSession(session =>
                ArsDocumentCollections.SharedDataSources(session).Get(dataSourceId));

            if (dataSource == null)
            {
                throw new DocumentNotFoundException($"Data source with id {dataSourceId} not found");
            }

            await GetSchemaImpl(dataSource, userName, password, timeout);
        }

        [Route("jobs/schema/{requestId}")]
        public async Task GetSchemaResult(Guid requestId, int? timeout)
        {
            EnsureAdminUser();

            await GetSchemaResultImpl(requestId, timeout);
        }

        [Route("jobs/connect"), HttpPost]
        public async Task TestConnection([MapJson]DataSource dataSource, int? timeout)
        {
            if (dataSource == null || dataSource.ConnectionProperties == null ||
                String.IsNullOrEmpty(dataSource.ConnectionProperties.ConnectString))
            {
                throw new InvalidRequestException("Invalid data source");
            }

            // Only agents with Activated set and a ConnectionStatus of exactly "Connected"
            // qualify; with none, the request fails with NoAgentsAvailable before any job starts.
            var agents = new AgentDataSource(_serviceProvider).Select()
                .Where(agent => agent.Activated && agent.ConnectionStatus == "Connected");

            if (!agents.Any())
            {
                throw new Errors.ArsException(ErrorCodes.NoAgentsAvailable, Resources.SR.NoAvailableAgents);
            }

            // Agent ids are stored as strings, so each must parse as a GUID or this throws.
            var agentIds = agents.Select(a => new Guid(a.Id)).ToArray();

            // StartJob receives the target agent ids, a factory that builds the task, and the
            // combiner used later to shape the result.
            await StartJob(agentIds, () => new TestConnectionTask
            {
                DataProvider = dataSource.ConnectionProperties.DataProvider,
                ConnectionString = dataSource.ConnectionProperties.ConnectString,
                IntegratedSecurity = dataSource.ConnectionProperties.IntegratedSecurity,
                UserContext = OwinContext.GetUserInfo().UserContext
            }, GetTestConnectionResult, new JobOptions { Immediate = true, Timeout = timeout });
        }

        [Route("{id}/jobs/connect"), HttpPost]
        public Task TestConnection(string id, [FromUri]int? timeout)
        {
            // The id may carry a version, which GetSharedDataSource splits off before loading.
            DataSource dataSource = GetSharedDataSource(id);
            if (dataSource == null)
            {
                throw new DocumentNotFoundException($"Cannot find data source with id {id}.");
            }
            // The stored document is decrypted and then passed through the JSON overload, so it
            // gets the same connect string validation and agent selection.
            return TestConnection(dataSource.Decrypt(), timeout);
        }

        [Route("jobs/connect/{requestIds}")]
        public async Task GetTestConnectionResult(Guid[] requestIds, int? timeout)
        {
            // Uses the same combiner as the start call, so both return the same response shape.
            await WaitForJob(requestIds, timeout, GetTestConnectionResult);
        }

        [Route("jobs/connect/{requestIds}")]
        [HttpDelete]
        public void CancelTestConnection(Guid[] requestIds)
        {
            // Each request id is cancelled separately, and the call returns 204 No Content
            // afterwards.
            foreach (var id in requestIds)
            {
                JobFacade.CancelJob(id);
            }
            SetStatusCode(HttpStatusCode.NoContent);
        }

        private DataSource GetSharedDataSource(string idVersion)
        {
            // Splits the id string into a document id and a version, which Load then uses
            // together.
            TeslaDb.Server.Tools.DocumentVersion version = TeslaDb.Server.Tools.ParseVersion(idVersion, false);
            return OwinContext.OpenDocumentSession<DataSource>(session => session.Load<DataSource>(version.DocumentId, version.Version));
        }

        /// <summary>
        /// Example: with two agents that return true and false("Login failed"), success is false
        /// and error is "Login failed". Fault messages from other agents are appended to the error
        /// text, and empty messages are dropped.
        /// </summary>
        private static object GetTestConnectionResult(JobResult[] results)
        {
            // if we know the task result, gather the errors from there
            var taskResults = results.Select(result => result.TaskResult).OfType<TaskResultBool>().ToArray();
            if (taskResults.Length != 0)
            {
                return new
                {
                    success = taskResults.All(a => a.OperationResult),
                    error = string.Join("\n",
                        taskResults.Select(a => a.ErrorMessage)
                            .Concat(results.Select(jr => jr.TaskResult).OfType<TaskFault>().Select(a => a.Message))
                            .Where(message => !string.IsNullOrEmpty(message)))
                };
            }
            else
            {
                // With no boolean result, only the first fault is reported, and an empty ErrorCode
                // is returned as "InternalServerError".
                var fault = results.Select(result => result.TaskResult).OfType<TaskFault>().FirstOrDefault();
                return new
                {
                    success = false,
                    message = fault.Message,
                    code = string.IsNullOrEmpty(fault.ErrorCode) ? "InternalServerError" : fault.ErrorCode,
                    details = fault.ErrorData
                };
            }
        }

        internal async Task GetSchemaImpl(IDocumentEnvelope<DataSource> dataSource, string userName, string password, int? timeout)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException(nameof(dataSource));
            }

            var userInfo = OwinContext.GetUserInfo();
            var task = new GetDataSourceSchemaTask
            {
                DataSourceId = (string)dataSource.Id,
                UserName = userName,
                Password = password,
                UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
                UserContext = userInfo.UserContext
            };

            // The job is tagged with the GetDataSourceSchema audit action; the client later polls
            // with the returned request id.
            await StartJob(task, new JobOptions()
            {
                Timeout = timeout,
                Immediate = true,
                AuditAction = AuditActionType.GetDataSourceSchema
            });
        }

        internal async Task GetSchemaResultImpl(Guid requestId, int? timeout)
        {
            await WaitForJob(requestId, timeout, false);
        }
    }
}
