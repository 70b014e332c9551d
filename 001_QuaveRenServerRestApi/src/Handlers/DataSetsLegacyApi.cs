/*
 * Serves the older dataset routes under api/datasets: validate a query, execute it with a row
 * limit, and list stored procedure parameters. Each POST passes the admin gate and validates its
 * input where it applies. It then wraps a single task in a JobEntry and enqueues it on the
 * IJobQueue, which yields a request id and a session id. The session id feeds the audit record,
 * and the request id goes back to the client with 202 Accepted. The matching GET routes look the
 * job up through the controller service and journal, answering 202 while the job is still accepted
 * and returning a JobResultInfo.
 */
using System;
using System.Linq;
using System.Net;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Journal;
using QuaveRen.Server.Remoting.Controller;
using Job = QuaveRen.Server.Implementation.Job;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Exceptions;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Storage;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin;
using Owin.Routing;
using Owin.Routing.RoutingConstraints;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>
    /// Holds a job queue, controller service and journal injected per instance; results are read
    /// back through JobExtensions.GetJobResult instead of a job facade.
    /// </summary>
    [RoutePrefix("api/datasets")]
    internal class DataSetsLegacyApi : BaseApi
    {
        /// <summary>
        /// Row limit substituted when ExecuteQuery receives a limit of 0.
        /// </summary>
        private const int DefaultQueryLimit = 20;

        private readonly IJobQueue _jobQueue;
        private readonly IControllerService _controller;
        private readonly IJournal _journal;

        public DataSetsLegacyApi(IOwinContext owinContext, IJobQueue jobQueue, IControllerService controller, IJournal journal)
            : base(owinContext)
        {
            // Each dependency is checked in turn, so when several are null the exception names
            // controller first; owinContext is left to the base constructor.
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }

            if (journal == null)
            {
                throw new ArgumentNullException("journal");
            }

            if (jobQueue == null)
            {
                throw new ArgumentNullException("jobQueue");
            }
            _controller = controller;
            _journal = journal;
            _jobQueue = jobQueue;
        }

        /// <summary>
        /// Responses from this handler are serialized with the base class settings, exposed through
        /// this attribute-marked property.
        /// </summary>
        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings { get { return BaseJsonSettings; } }

        [Route("/validateQuery"), HttpPost]
        public NewJobResponse ValidateQuery(string query, string parameters, string userName, string password)
        {
            EnsureAdminUser();
            ValidateQuery(query);
            ValidateParameters(parameters);

            var userInfo = OwinContext.GetUserInfo();
            var task = new ValidateDataSetQueryTask
            {
                Query = query,
                Parameters = parameters,
                UserName = userName,
                Password = password,
                UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
                UserContext = userInfo.UserContext
            };
            // One task per job, with a fresh GUID string as its id, below-normal priority, no
            // merging with other entries, and the local time of submission.
            var job = new JobEntry(Guid.NewGuid().ToString(), JobEntryPriority.BelowNormal, MergePolicy.NoMerge, DateTime.Now, new Job(new[] { task }));
            string sessionId;

            // Enqueue returns the request id the client polls with and, through the out parameter,
            // the session id that this method uses for the audit call.
            var requestId = _jobQueue.Enqueue(job, out sessionId);
            AuditImpl.AuditAction(OwinContext, sessionId, AuditActionType.ValidateDataSetQuery);
            // A 202 status tells the client the job is queued but not finished; the body carries
            // the id to use with the GET route.
            SetStatusCode(HttpStatusCode.Accepted);
            return new NewJobResponse { RequestId = requestId };
        }

        [Route("/validateQuery/{requestId}")]
        public JobResultInfo GetValidateQueryResult(Guid requestId)
        {
            EnsureAdminUser();
            return GetJobResult(requestId);
        }

        [Route("/executeQuery"), HttpPost]
        public NewJobResponse ExecuteQuery(string query, string parameters, string userName, string password, int limit)
        {
            EnsureAdminUser();
            ValidateQuery(query);
            ValidateParameters(parameters);

            // Exactly 0 becomes 20; any other value, negative ones included, reaches the task
            // unchanged.
            if (limit == 0)
            {
                limit = DefaultQueryLimit;
            }
            var userInfo = OwinContext.GetUserInfo();
            var task = new ExecuteDataSetQueryTask
            {
                Query = query,
                Parameters = parameters,
                Limit = limit,
                UserName = userName,
                Password = password,
                UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
                UserContext = userInfo.UserContext
            };
            var job = new JobEntry(Guid.NewGuid().ToString(), JobEntryPriority.BelowNormal, MergePolicy.NoMerge, DateTime.Now, new Job(new[] { task }));
            string sessionId;

            var requestId = _jobQueue.Enqueue(job, out sessionId);
            AuditImpl.AuditAction(OwinContext, sessionId, AuditActionType.ExecuteDataSetQuery);
            SetStatusCode(HttpStatusCode.Accepted);
            return new NewJobResponse { RequestId = requestId };
        }

        [Route("/executeQuery/{requestId}")]
        public JobResultInfo GetExecuteQueryResult(Guid requestId)
        {
            EnsureAdminUser();
            return GetJobResult(requestId);
        }

        /// <summary>
        /// Enqueues the task without the query checks or an audit call made by the other two POST
        /// routes.
        /// </summary>
        [Route("/storedprocedureparameters"), HttpPost]
        public NewJobResponse StoredProcedureParameters(string query, string userName, string password)
        {
            EnsureAdminUser();
            var userInfo = OwinContext.GetUserInfo();
            var task = new StoredProcedureParametersTask
            {
                Query = query,
                UserName = userName,
                Password = password,
                UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
                UserContext = userInfo.UserContext
            };
            var job = new JobEntry(Guid.NewGuid().ToString(), JobEntryPriority.BelowNormal, MergePolicy.NoMerge, DateTime.Now, new Job(new[] { task }));
            string sessionId;

            var requestId = _jobQueue.Enqueue(job, out sessionId);
            SetStatusCode(HttpStatusCode.Accepted);
            return new NewJobResponse { RequestId = requestId };
        }

        [Route("/storedprocedureparameters/{requestId}")]
        public JobResultInfo GetEStoredParametersResult(Guid requestId)
        {
            EnsureAdminUser();
            return GetJobResult(requestId);
        }

        #region Helpers

        /// <summary>
        /// Applies the same rules as the jobs handler: DataSourceName and CommandText must be
        /// non-blank, and the data source must exist. A query naming a data source that is not
        /// stored throws DocumentNotFoundException with that name in the message.
        /// </summary>
        private void ValidateQuery(string queryJson)
        {
            try
            {
                var query = JsonConvert.DeserializeAnonymousType(queryJson, new { DataSourceName = "", CommandText = "" });
                if (string.IsNullOrWhiteSpace(query.DataSourceName))
                {
                    throw new InvalidRequestException(SR.SharedDataSet_DataSourceEmpty);
                }
                if (string.IsNullOrWhiteSpace(query.CommandText))
                {
                    throw new InvalidRequestException(SR.SharedDataSet_CommandTextEmpty);
                }
                OwinContext.OpenDocumentSession(session =>
                {
                    var dataSource = ArsDocumentCollections.SharedDataSources(session).Where(ds => ds.Name == query.DataSourceName).FirstOrDefault();
                    if (dataSource == null)
                    {
                        throw new DocumentNotFoundException(String.Format("DataSource with name {0} not found.", query.DataSourceName));
                    }
                });
            }
            catch (JsonSerializationException)
            {
                // A deserialization failure surfaces as an argument error naming query.
                throw new RestArgumentException("query");
            }
        }

        private static void ValidateParameters(string parametersJson)
        {
            // Blank parameter text is accepted and treated as no parameters.
            if (string.IsNullOrWhiteSpace(parametersJson))
            {
                return;
            }
            try
            {
                // Checks that the text deserializes as an array of Name/Value objects and discards
                // the result.
                JsonConvert.DeserializeAnonymousType(parametersJson, new[] { new { Name = "", Value = "" } });
            }
            catch (JsonSerializationException)
            {
                throw new RestArgumentException("parameters");
            }
        }

        /// <summary>
        /// Builds the result from the controller service and journal. While JobIsAccepted reports
        /// the job as still accepted, the response status is set to 202; otherwise it is left as
        /// set elsewhere. The body is returned in both cases.
        /// </summary>
        private JobResultInfo GetJobResult(Guid requestId)
        {
            var jobresult = JobExtensions.GetJobResult(_controller, requestId, _journal);
            if (jobresult.JobIsAccepted())
            {
                SetStatusCode(HttpStatusCode.Accepted);
            }
            return jobresult;
        }
        #endregion
    }

    /// <summary>
    /// Response body for the job result routes, holding the job status, the error text and the
    /// result data.
    /// </summary>
    internal class JobResultInfo
    {
        /// <summary>
        /// Status is written to JSON as the enum member name rather than its number.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public JournalEntryStatus Status { get; set; }
        public string Error { get; set; }
        public string Data { get; set; }
    }

}
