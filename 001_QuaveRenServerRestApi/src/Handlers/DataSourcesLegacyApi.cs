/*
 * Serves an older set of routes for the same data source tasks, using the controller service, the
 * journal and the job queue directly instead of a job facade. A connection test writes one journal
 * entry per activated, connected agent, pins each entry to its agent, and returns the agent and
 * request ids as a list. The client then polls each request id; each poll waits at most 30 seconds
 * and answers 202 with an in-progress status on timeout. A schema request is put on the job queue
 * with high priority and audited under its accession code. Its result is read through the
 * controller, and a job that is still accepted is answered with 202.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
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
using QuaveRen.Server.Remoting.Controller;
using Job = QuaveRen.Server.Implementation.Job;
using QuaveRen.Server.Remoting.Extensions;
using TeslaDb.Common;
using TeslaDb.Server;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;
using ApiJobExtension = QuaveRen.Server.RestApi.Extensions.JobExtensions;

namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>
    /// Request the data source schema from the agent.
    /// </summary>
    [RoutePrefix("api/datasources")]
    internal class DataSourcesLegacyApi : BaseApi
    {
        /// <summary>
        /// Given in milliseconds, so each result poll waits at most 30 seconds.
        /// </summary>
        private const int TaskDefaultTimeout = 30000;

        public DataSourcesLegacyApi(IOwinContext owinContext,
            IControllerService controller,
            IJournalWatcher journalWatcher,
            IJournal journal,
            IServiceProvider serviceProvider,
            IJobQueue jobQueue) : base(owinContext)
        {
            // All five services are required; any null argument fails construction.
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            if (journalWatcher == null)
            {
                throw new ArgumentNullException(nameof(journalWatcher));
            }

            if (journal == null)
            {
                throw new ArgumentNullException(nameof(journal));
            }

            if (serviceProvider == null)
            {
                throw new ArgumentNullException(nameof(serviceProvider));
            }

            if (jobQueue == null)
            {
                throw new ArgumentNullException(nameof(jobQueue));
            }

            Controller = controller;
            JournalWatcher = journalWatcher;
            Journal = journal;
            ServiceProvider = serviceProvider;
            JobQueue = jobQueue;
        }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

        public IControllerService Controller { get; private set; }

        public IJournalWatcher JournalWatcher { get; private set; }

        public IJournal Journal { get; private set; }

        public IJobQueue JobQueue { get; private set; }

        public IServiceProvider ServiceProvider { get; private set; }

        [Route("/{id}/testconnection"), HttpPost]
        public ConnectionTestRequest[] TestConnection(string id)
        {
            // ToArray forces the lazy iterator, so the journal entries are written during this
            // request and not when the response is serialized.
            return StartTestConnectionJob(id).ToArray();
        }

        [Route("/testconnection"), HttpPost]
        public ConnectionTestRequest[] TestConnection([MapJson]DataSource dataSource)
        {
            // Rejects a body that has no connection properties or an empty connect string before
            // any agent is touched.
            if (dataSource == null || dataSource.ConnectionProperties == null ||
                String.IsNullOrEmpty(dataSource.ConnectionProperties.ConnectString))
            {
                throw new InvalidRequestException("Invalid data source");
            }

            // Unlike the job-based API, this returns an empty array when no agent is connected,
            // instead of an error.
            return StartTestConnectionJob(dataSource).ToArray();
        }

        /// <summary>
        /// Check the task result.
        /// </summary>
        [Route("/testconnection/{requestId}")]
        public async Task<JobResultInfo> GetTestConnectionResult(Guid requestId)
        {
            // The wait time is fixed and cannot be changed by the caller.
            var timeout = TimeSpan.FromMilliseconds(TaskDefaultTimeout);

            var result = await CheckTestConnectionResult(requestId, timeout);

            return result;
        }

        [Route("/testconnection/{requestIds}")]
        [HttpDelete]
        public void CancelTestConnection(Guid[] requestIds)
        {
            foreach (var id in requestIds)
            {
                // The empty accession code matches the entries written by StartTestConnectionJob,
                // which always use an empty accession code.
                Controller.DeleteJournalEntry(new JournalEntryHandle { Id = id, AccessionCode = string.Empty });
            }
            SetStatusCode(HttpStatusCode.NoContent);
        }

        [Route("/getSchema")]
        [HttpPost]
        public NewJobResponse GetSchema(string dataSourceId,
            string userName,
            string password)
        {
            EnsureAdminUser();

            IDocumentEnvelope<DataSource> dataSource = OwinContext.OpenDocumentSession(session =>
                ArsDocumentCollections.SharedDataSources(session).Get(dataSourceId));

            if (dataSource == null)
            {
                throw new DocumentNotFoundException($"Data source with id {dataSourceId} not found");
            }

            var userInfo = OwinContext.GetUserInfo();
            var task = new GetDataSourceSchemaTask
            {
                DataSourceId = dataSourceId,
                UserName = userName,
                Password = password,
                UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
                UserContext = userInfo.UserContext
            };
            // A new GUID string serves as the accession code, and the job is scheduled for now at
            // high priority with no merging.
            var jobEntry = new JobEntry(Guid.NewGuid().ToString(),
                JobEntryPriority.High,
                MergePolicy.None,
                DateTime.Now,
                new Job(new[] { task }));

            // Enqueue returns the request id and outputs the accession code, and the audit record
            // is keyed by that accession code.
            var requestId = JobQueue.Enqueue(jobEntry, out var accession);
            AuditImpl.AuditAction(OwinContext, accession, AuditActionType.GetDataSourceSchema);

            // 202 tells the client the job is queued and must be polled through GetSchemaResult.
            SetStatusCode(HttpStatusCode.Accepted);

            return new NewJobResponse { RequestId = requestId };
        }

        /// <summary>
        /// Get schema task result
        /// </summary>
        [Route("/getSchema/{requestId}")]
        public JobResultInfo GetSchemaResult(Guid requestId)
        {
            EnsureAdminUser();

            JobResultInfo result = Controller.GetJobResult(requestId, Journal);
            // A job the queue has accepted but not yet finished is answered with 202, so the
            // client polls again.
            if (result.JobIsAccepted())
            {
                SetStatusCode(HttpStatusCode.Accepted);
            }
            return result;
        }

        private IEnumerable<ConnectionTestRequest> StartTestConnectionJob(string dataSourceId)
        {
            DataSource dataSource = GetSharedDataSource(dataSourceId);

            if (dataSource == null)
            {
                throw new DocumentNotFoundException($"Cannot find data source with id {dataSourceId}.");
            }

            // The null check runs at once because this method is not an iterator; only the
            // overload it calls is lazy.
            return StartTestConnectionJob(dataSource.Decrypt());
        }

        private IEnumerable<ConnectionTestRequest> StartTestConnectionJob(DataSource dataSource)
        {
            // Uses the same agent filter as the job-based API.
            var agents = new AgentDataSource(ServiceProvider).Select()
                .Where(agent => agent.Activated && agent.ConnectionStatus == "Connected");

            foreach (var agent in agents)
            {
                var userInfo = OwinContext.GetUserInfo();
                var task = new TestConnectionTask
                {
                    DataProvider = dataSource.ConnectionProperties.DataProvider,
                    ConnectionString = dataSource.ConnectionProperties.ConnectString,
                    IntegratedSecurity = dataSource.ConnectionProperties.IntegratedSecurity,
                    UserContext = userInfo.UserContext
                };

                // Limits the task to this one agent, so each agent tests the connection on its own
                // and reports under its own request id.
                task.AllowedAgents.Add(Guid.Parse(agent.Id));

                var jobEntry = new JobEntry(
                    accessionCode: string.Empty,
                    priority: JobEntryPriority.High,
                    mergePolicy: MergePolicy.None,
                    scheduledTime: DateTime.Now,
                    job: new Job(tasks: new[] { task }));

                // The new journal entry id becomes the request id the client polls or cancels.
                var handle = Controller.InsertJournalEntry(new JournalEntry
                {
                    Id = Guid.NewGuid(),
                    AccessionCode = jobEntry.AccessionCode,
                    Priority = jobEntry.Priority.ToDataContract(),
                    MergePolicy = jobEntry.MergePolicy,
                    ScheduledTime = jobEntry.ScheduledTime,
                    Job = jobEntry.GetJob().ToDataContract()
                });

                yield return new ConnectionTestRequest
                {
                    AgentId = agent.Id,
                    AgentHost = agent.Host,
                    RequestId = handle.Id.ToString()
                };
            }
        }

        private async Task<JobResultInfo> CheckTestConnectionResult(Guid requestId, TimeSpan timeout)
        {
            // Waits for the journal to report the job finished, but no longer than the timeout.
            var resultOrTimeout = await ApiJobExtension.WaitForJobFinish(JournalWatcher, Journal, requestId)
                .WaitWithTimeout(timeout);
            if (resultOrTimeout.IsTimeout)
            {
                SetStatusCode(HttpStatusCode.Accepted);
                return new JobResultInfo {Status = JournalEntryStatus.InProgress};
            }

            var jobState = resultOrTimeout.Value;
            // An empty RequestId in the returned state means the request is unknown, which is
            // reported as not found.
            if (string.IsNullOrEmpty(jobState.RequestId))
            {
                throw new DocumentNotFoundException($"Cannot find request with id {requestId}.");
            }

            switch (jobState.State)
            {
                case JournalEntryStatus.Completed:
                    // A completed job may still have failed the test: an OperationResult of false
                    // maps to Failed, with the agent's error message.
                    var postResult = Journal.Select(new JournalEntryResultQuery(requestId)) as TaskResultBool;
                    if (postResult == null)
                    {
                        throw new Exception("Invalid task result");
                    }

                    return new JobResultInfo
                    {
                        Status = postResult.OperationResult ? JournalEntryStatus.Completed : JournalEntryStatus.Failed,
                        Error = postResult.ErrorMessage
                    };

                case JournalEntryStatus.Failed:
                    return new JobResultInfo
                    {
                        Status = JournalEntryStatus.Failed, 
                        Error = jobState.Exception.IfNotNull(a => a.Message)
                    };

                case JournalEntryStatus.Cancelled:
                    return new JobResultInfo {Status = JournalEntryStatus.Cancelled};

                default:
                    // Any other state, such as one still queued, is treated as an error.
                    throw new Exception($"Unexpected task result state: {jobState.State}");
            }
        }


        /// <summary>
        /// One element is returned per agent that received a test, linking that agent's id and host
        /// to its request id.
        /// </summary>
        public class ConnectionTestRequest
        {
            public string AgentId { get; set; }
            public string AgentHost { get; set; }
            public string RequestId { get; set; }
        }

        private DataSource GetSharedDataSource(string idVersion)
        {
            // Splits the id string into a document id and a version, which Load then uses
            // together.
            TeslaDb.Server.Tools.DocumentVersion version = TeslaDb.Server.Tools.ParseVersion(idVersion, false);
            return OwinContext.OpenDocumentSession<DataSource>(session => session.Load<DataSource>(version.DocumentId, version.Version));
        }
    }
}
