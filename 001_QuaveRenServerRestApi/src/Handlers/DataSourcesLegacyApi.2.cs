/*
 * Exposes REST endpoints under api/datasources that test data source connections and read data
 * source schemas by queuing background jobs and letting clients poll for their results. A
 * connection test starts either from a stored data source id or from a posted definition, queues
 * one test job per agent, and returns one request id per agent. The client then polls with a
 * request id, and the call waits up to 30 seconds for the journal entry to finish before
 * answering. Schema reads are limited to admin users: one high-priority job is queued and audited,
 * and its result is polled through the controller. All calls share the controller, journal,
 * journal watcher, job queue and service provider passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Journal;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.Serialization;
using QuaveRen.Server.Storage;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Server;
using TeslaDb.Server.Tools;
using CommonExtensions = QuaveRen.Server.RestApi.Extensions.CommonExtensions;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/datasources")]
    internal class DataSourcesLegacyApi : BaseApi
    {
        /// <summary>
        /// Format serialization setting for this service.
        /// </summary>
        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

        /// <summary>
        /// These services are set only in the constructor and are never null afterwards, so the
        /// endpoints use them without checks.
        /// </summary>
        public IControllerService Controller { get; private set; }
        public IJournalWatcher JournalWatcher { get; private set; }
        public IJournal Journal { get; private set; }
        public IJobQueue JobQueue { get; private set; }
        public IServiceProvider ServiceProvider { get; private set; }

        /// <summary>
        /// The wait in milliseconds (30 seconds) that GetTestConnectionResult allows before it
        /// reports the job as still in progress.
        /// </summary>
        private const int TaskDefaultTimeout = 30000;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourcesLegacyApi"/> class.
        /// </summary>
        /// <param name="owinContext">The OWIN context.</param>
        /// <param name="controller">The controller.</param>
        /// <param name="journalWatcher">The journal watcher.</param>
        /// <param name="journal">The journal.</param>
        /// <param name="serviceProvider">The service provider.</param>
        /// <param name="jobQueue">The job queue.</param>
        /// <exception cref="System.ArgumentNullException">controller
        /// or
        /// journalWatcher
        /// or
        /// journal
        /// or
        /// serviceProvider
        /// or
        /// jobQueue</exception>
        public DataSourcesLegacyApi(IOwinContext owinContext,
                                    IControllerService controller,
                                    IJournalWatcher journalWatcher,
                                    IJournal journal,
                                    IServiceProvider serviceProvider,
                                    IJobQueue jobQueue)
            : base(owinContext)
        {
            // Each dependency is checked before any assignment, so a null one fails construction
            // with ArgumentNullException and leaves no half-built handler.
            if (controller == null) throw new ArgumentNullException("controller");
            if (journalWatcher == null) throw new ArgumentNullException("journalWatcher");
            if (journal == null) throw new ArgumentNullException("journal");
            if (serviceProvider == null) throw new ArgumentNullException("serviceProvider");
            if (jobQueue == null) throw new ArgumentNullException("jobQueue");

            Controller = controller;
            JournalWatcher = journalWatcher;
            Journal = journal;
            ServiceProvider = serviceProvider;
            JobQueue = jobQueue;
        }

        #region Connection test

        /// <summary>
        /// Represents result of connection test request for single agent
        /// </summary>
        public class ConnectionTestRequest
        {
            /// <summary>
            /// Gets or sets id of the agent.
            /// </summary>
            public string AgentId { get; set; }
            /// <summary>
            /// Gets or sets agent host name, used for UI purposes - to distinguish between different agends with same names.
            /// </summary>
            public string AgentHost { get; set; }
            /// <summary>
            /// Gets or sets test request id, for tracking status of request.
            /// </summary>
            public string RequestId { get; set; }
        }

        /// <summary>
        /// Test a connection to a specific data source.
        /// </summary>
        /// <param name="id">Id of the data source.</param>
        /// <returns>Test connection status</returns>
        [Route("/{id}/testconnection"), HttpPost]
        public ConnectionTestRequest[] TestConnection(string id)
        {
            // StartTestConnectionJob is a lazy iterator, so ToArray is what actually enqueues the
            // jobs during this call; without it, nothing would be queued until the response was
            // enumerated.
            return StartTestConnectionJob(id).ToArray();
        }

        /// <summary>
        /// Test connetion for a specific data source definition.
        /// </summary>
        /// <param name="dataSource">The data source.</param>
        /// <returns>Test connection status</returns>
        [HttpPost, Route("/testconnection")]
        public ConnectionTestRequest[] TestConnection([MapJson]DataSource dataSource)
        {
            // A posted definition must carry connection properties with a non-empty connect
            // string, and otherwise it is rejected before any job is queued.
            if (dataSource == null || dataSource.ConnectionProperties == null || string.IsNullOrEmpty(dataSource.ConnectionProperties.ConnectString))
            {
                throw new InvalidRequestException("Invalid data source");
            }

            return StartTestConnectionJob(dataSource).ToArray();
        }


        /// <summary>
        /// Gets the status of test connection call.
        /// </summary>
        /// <param name="requestId">Id of the test request.</param>
        [Route("/testconnection/{requestId}")]
        public async Task<JobResultInfo> GetTestConnectionResult(Guid requestId)
        {
            return await CheckTestConnectionResult(requestId, TimeSpan.FromMilliseconds(TaskDefaultTimeout));
        }

        private async Task<JobResultInfo> CheckTestConnectionResult(Guid requestId, TimeSpan timeout)
        {
            // Waits for the journal to report that the job has finished, but gives up after the
            // timeout and returns a wrapper whose IsTimeout or Value tells which happened.
            var requestInfoTask = await JobExtensions.WaitForJobFinish(JournalWatcher, Journal, requestId).WaitWithTimeout(timeout);

            // A timeout is not an error: the client gets 202 with InProgress and is expected to
            // poll again.
            if (requestInfoTask.IsTimeout)
            {
                SetStatusCode(HttpStatusCode.Accepted);
                return new JobResultInfo { Status = JournalEntryStatus.InProgress };
            }

            var requestInfo = requestInfoTask.Value;
            
            // An entry with an empty RequestId is treated as an unknown request id.
            if (string.IsNullOrEmpty(requestInfo.RequestId))
            {
                throw new DocumentNotFoundException("Cannot find request with id {0}.".Fmt(requestId));
            }

            switch (requestInfo.State)
            {
                // Succeeded only means the task ran, and the test outcome comes from the
                // TaskResultBool stored in the journal. For example, if the agent ran the task but
                // could not connect, OperationResult is false and the response becomes Failed with
                // that error message.
                case JournalEntryStatus.Succeeded:
                    var resultBool = Journal.Select(new JournalEntryResultQuery(requestId)) as TaskResultBool;
                    if (resultBool == null)
                    {
                        // Any stored result that is not a TaskResultBool is reported as a generic
                        // exception.
                        throw new Exception("Invalid task result");
                    }
                    return resultBool.OperationResult ?
                        new JobResultInfo { Status = JournalEntryStatus.Succeeded, Error = resultBool.ErrorMessage} :
                        new JobResultInfo { Status = JournalEntryStatus.Failed, Error = resultBool.ErrorMessage };
                case JournalEntryStatus.Failed:
                    // A failed job reports the message of the journal entry's exception as its
                    // error text.
                    return new JobResultInfo { Status = JournalEntryStatus.Failed, Error = requestInfo.Exception.IfNotNull(a => a.Message) };
                case JournalEntryStatus.Removed:
                    return new JobResultInfo { Status = JournalEntryStatus.Removed };
                // Any other state after the wait is treated as unexpected and throws.
                default:
                    throw new Exception("Unexpected task result state: " + requestInfo.State);
            }
        }

        /// <summary>
        /// The id is resolved through GetSharedDataSource, which can carry a version, and the
        /// loaded document is passed through Decrypt before it goes into the tasks.
        /// </summary>
        private IEnumerable<ConnectionTestRequest> StartTestConnectionJob(string dataSourceId)
        {
            var dataSource = GetSharedDataSource(dataSourceId);
            if (dataSource == null)
            {
                throw new DocumentNotFoundException("Cannot find data source with id {0}.".Fmt(dataSourceId));
            }
            return StartTestConnectionJob(dataSource.Decrypt());
        }
        private IEnumerable<ConnectionTestRequest> StartTestConnectionJob(DataSource dataSource)
        {
            // When an AgentDataSource service is registered, only agents that are activated and
            // whose ConnectionStatus is "Connected" are tested. Otherwise every agent from the
            // controller is used without filtering. For example, with three registered agents and
            // one of them disconnected, two requests come back.
            var agentService = ServiceProvider.GetService(typeof(AgentDataSource)) as AgentDataSource;
            var agents = agentService != null 
                ? from a in agentService.AsAgentContract()
                  where a.Activated && a.ConnectionStatus == "Connected"
                  select a
                :
                  Controller.Agents;
            // The caller's user info is read once, and its UserContext is passed to every Enqueue
            // call.
            var user = OwinContext.GetUserInfo();
            // Builds one single-task job per agent, each with a fresh Guid string id. The query is
            // lazy, so each Enqueue runs only as the loop below pulls that agent. If there are no
            // agents, nothing is queued and the result is empty.
            var jobs = from a in agents
                       let testConnection = new TestConnectionTask { UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(), DataSource = dataSource, AgentId = a.Id }
                       let entry = new JobEntry(Guid.NewGuid().ToString(), JobEntryPriority.Normal, defaultPolicy, DateTime.Now,
                           new Job(new[] { testConnection }), null)
                       let handle = JobQueue.Enqueue(entry, user.UserContext)
                       select new
                       {
                           AgentId = a.Id,
                           AgentHost = a.Server,
                           RequestId = handle.Id
                       };

            // Maps each queued job to the public contract, turning the queue's Guid handle id into
            // a string.
            foreach (var job in jobs)
            {
                yield return new ConnectionTestRequest
                {
                    AgentHost = job.AgentHost,
                    AgentId = job.AgentId,
                    RequestId = job.RequestId.ToString()
                };
            }
        }

        /// <summary>
        /// Cancels a test connection job.
        /// </summary>
        /// <param name="requestIds">Guids of tasks to cancel.</param>
        [Route("/testconnection/{requestIds}"), HttpDelete]
        public void CancelTestConnection(Guid[] requestIds)
        {
            foreach (var id in requestIds)
            {
                // Each request's journal entry is deleted with an empty accession code, one id at
                // a time in the given order.
                Controller.DeleteJournalEntry(new JournalEntryHandle { Id = id, AccessionCode = string.Empty });
            }
            // 204 is set only after every listed entry has been deleted.
            SetStatusCode(HttpStatusCode.NoContent);
        }

        #endregion

        #region Get schema

        #region Post / GetDataSourceSchema

        /// <summary>
        /// Starts a job that reads the schema of a data source
        /// </summary>
        /// <param name="dataSourceId">Id of the data source</param>
        /// <param name="userName">User name</param>
        /// <param name="password">Password</param>
        /// <returns>Id of the started request</returns>
        [HttpPost, Route("/getSchema")]
        public NewJobResponse GetSchema(string dataSourceId, string userName, string password)
        {
            // The admin check runs before the data source lookup, so non-admins learn nothing
            // about which ids exist.
            EnsureAdminUser();

            // The lookup only confirms that the shared data source exists, with a null version
            // argument. The task carries just the id, not the loaded document.
            var dataSource = OwinContext.OpenDocumentSession(session => session.SharedDataSources()
                                                                                       .Get((DocumentId)dataSourceId, null));
            if (dataSource == null)
            {
                throw new DocumentNotFoundException("Data source with id {0} not found".Fmt(dataSourceId));
            }

            var userInfo = OwinContext.GetUserInfo();

            // The supplied user name and password travel inside the task, together with the
            // caller's user context.
            var task = new GetDataSourceSchemaTask
                       {
                           DataSourceId = dataSourceId,
                           UserName = userName,
                           Password = password,
                           UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
                           UserContext = userInfo.UserContext
                       };

            // The job is queued at high priority with MergePolicy.NoMerge, so each schema request
            // is queued as its own job.
            var entry = new JobEntry(Guid.NewGuid().ToString(), JobEntryPriority.High, MergePolicy.NoMerge,
                                     DateTime.Now, new Job(new[] { task }));

            string accessionCode;
            // Enqueue returns the request id and also gives an accession code, which is used only
            // for the audit record below.
            Guid requestId = JobQueue.Enqueue(entry, out accessionCode);

            AuditImpl.AuditAction(OwinContext, accessionCode, AuditActionType.GenerateConnectionSchema);

            // 202 signals that the schema is produced in the background and must be fetched from
            // /getSchema/{requestId}.
            SetStatusCode(HttpStatusCode.Accepted);

            return new NewJobResponse { RequestId = requestId };
        }

        /// <summary>
        /// Get schema request status by RequestId
        /// </summary>
        /// <param name="requestId">Id of the request</param>
        /// <returns>Schema request status</returns>
        [Route("/getSchema/{requestId}")]
        public JobResultInfo GetSchemaResult(Guid requestId)
        {
            // Polling is admin-only as well, matching the endpoint that starts the job.
            this.EnsureAdminUser();
            var jobResult = Controller.GetJobResult(requestId, Journal);
            // While the job is still accepted and unfinished, the status becomes 202, but the
            // current job result is returned either way.
            if (jobResult.JobIsAccepted())
            {
                SetStatusCode(HttpStatusCode.Accepted);
            }
            return jobResult;
        }

        #endregion
        #endregion

        #region Private methods

        private DataSource GetSharedDataSource(string idVersion)
        {
            // The id string is parsed into a document id and a version, and that exact version is
            // loaded in a document session.
            var version = idVersion.ParseVersion(false);
            return OwinContext.OpenDocumentSession(session => session.Load<DataSource>(version.DocumentId, version.Version));
        }

        #endregion
    }
}
