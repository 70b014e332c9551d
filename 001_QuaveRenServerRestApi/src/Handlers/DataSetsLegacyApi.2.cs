/*
 * Exposes admin-only endpoints under api/datasets that turn three kinds of work into background
 * jobs: checking a dataset query, running a query, and looking up stored procedure parameters.
 * Each POST checks that the caller is an admin and, for the two query endpoints, checks the JSON
 * inputs. It then builds a task holding the query, the credentials, the URL template and the
 * caller's user context, wraps it in a single-task high-priority JobEntry, enqueues it and answers
 * 202 with a request id. Clients must POST first and then poll the matching GET route with that
 * id. The GET route reads the job state through the controller and journal and returns it as a
 * JobResultInfo.
 */
using System;
using System.Linq;
using System.Net;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Extensibility;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Journal;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.RestApi.Extensions;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Server;
using QuaveRen.Server.Security;
using QuaveRen.Server.Serialization;
using System.Data;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Storage;
using MergePolicy = QuaveRen.Server.Journal.MergePolicy;
using QuaveRen.Server.RestApi.DataContracts;
using TeslaDb.Linq;
using TeslaDb.Impl;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/datasets")]
    internal class DataSetsLegacyApi : BaseApi
    {
        /// <summary>
        /// Used by ExecuteQuery only when the client sends limit 0; for example, limit=0 produces a
        /// task with Limit 20.
        /// </summary>
        private const int DefaultQueryLimit = 20;
        private readonly IJobQueue _jobQueue;
        private readonly IControllerService _controller;
        private readonly IJournal _journal;

        /// <summary>
        /// All three dependencies are required, and a null one throws ArgumentNullException before
        /// any field is assigned.
        /// </summary>
        public DataSetsLegacyApi(IOwinContext owinContext,
            IJobQueue jobQueue,
            IControllerService controller,
            IJournal journal
            ) : base(owinContext)
        {
            if (controller == null)
                throw new ArgumentNullException("controller");

            if (journal == null)
                throw new ArgumentNullException("journal");

            if (jobQueue == null)
                throw new ArgumentNullException("jobQueue");

            _controller = controller;
            _journal = journal;
            _jobQueue = jobQueue;
        }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings
        {
            get { return BaseJsonSettings; }
        }

        [HttpPost]
        [Route("/validateQuery")]
        public NewJobResponse ValidateQuery(string query, string parameters, string userName, string password)
        {
            // The admin check comes first, so non-admin callers are rejected before any JSON
            // parsing or document session happens.
            EnsureAdminUser();
            ValidateQuery(query);
            ValidateParameters(parameters);

            var userInfo = OwinContext.GetUserInfo();

            // The URL template and user context are captured now, while the request context is
            // available, because the task only runs after it is dequeued.
            var validateQueryTask = new ValidateDataSetQueryTask
            {
                Query = query,
                Parameters = parameters,
                UserName = userName,
                Password = password,
                UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
                UserContext = userInfo.UserContext
            };

            // Each call gets a fresh GUID as its entry id, so repeated identical requests get
            // separate entries; all three endpoints use High priority and DontMerge.
            var jobEntry = new JobEntry(
                Guid.NewGuid().ToString(),
                JobEntryPriority.High,
                MergePolicy.DontMerge,
                DateTime.Now,
                new Job(new[] {validateQueryTask}));

            string operationId;

            // Enqueue returns the request id that clients poll with, and also outputs an operation
            // id that is used for the audit record.
            Guid requestId = _jobQueue.Enqueue(jobEntry, out operationId);
            AuditImpl.AuditAction(OwinContext, operationId, AuditActionType.JobManage);
            // 202 signals that the work was only queued; the body carries nothing but the id.
            SetStatusCode(HttpStatusCode.Accepted);
            return new NewJobResponse { RequestId = requestId };
        }

        [Route("/validateQuery/{requestId}")]
        public JobResultInfo GetValidateQueryResult(Guid requestId)
        {
            EnsureAdminUser();
            return GetJobResult(requestId);
        }

        [Route("/executeQuery")]
        [HttpPost]
        public NewJobResponse ExecuteQuery(string query, string parameters, string userName, string password, int limit)
        {
            EnsureAdminUser();
            ValidateQuery(query);
            ValidateParameters(parameters);

            // Only 0 is replaced by the default; any other value, including a negative one, goes
            // to the task unchanged.
            if (limit == 0)
            {
                limit = DefaultQueryLimit;
            }

            var userInfo = OwinContext.GetUserInfo();

            var executeQueryTask = new ExecuteDataSetQueryTask
            {
                Query = query,
                Parameters = parameters,
                Limit = limit,
                UserName = userName,
                Password = password,
                UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
                UserContext = userInfo.UserContext
            };

            var jobEntry = new JobEntry(
                Guid.NewGuid().ToString(),
                JobEntryPriority.High,
                MergePolicy.DontMerge,
                DateTime.Now,
                new Job(new[] {executeQueryTask}));

            string operationId;

            Guid requestId = _jobQueue.Enqueue(jobEntry, out operationId);
            // This action is audited as JobStart, while the validation endpoint records JobManage.
            AuditImpl.AuditAction(OwinContext, operationId, AuditActionType.JobStart);
            SetStatusCode(HttpStatusCode.Accepted);
            return new NewJobResponse { RequestId = requestId };
        }

        [Route("/executeQuery/{requestId}")]
        public JobResultInfo GetExecuteQueryResult(Guid requestId)
        {
            EnsureAdminUser();
            return GetJobResult(requestId);
        }

        [HttpPost]
        [Route("/storedprocedureparameters")]
        public NewJobResponse StoredProcedureParameters(string query, string userName, string password)
        {
            EnsureAdminUser();

            var userInfo = OwinContext.GetUserInfo();

            var getParamsTask = new StoredProcedureParametersTask
            {
                Query = query,
                UserName = userName,
                Password = password,
                UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
                UserContext = userInfo.UserContext
            };

            var jobEntry = new JobEntry(
                Guid.NewGuid().ToString(),
                JobEntryPriority.High,
                MergePolicy.DontMerge,
                DateTime.Now,
                new Job(new[] {getParamsTask}));

            string operationId;

            Guid requestId = _jobQueue.Enqueue(jobEntry, out operationId);

            SetStatusCode(HttpStatusCode.Accepted);
            return new NewJobResponse { RequestId = requestId };
        }

        [Route("/storedprocedureparameters/{requestId}")]
        public JobResultInfo GetEStoredParametersResult(Guid requestId)
        {
            EnsureAdminUser();
            return GetJobResult(requestId);
        }

        /// <summary>
        /// Parses the query JSON into DataSourceName and CommandText, requires both to be
        /// non-blank, and requires a shared data source with exactly that name (case-sensitive ==
        /// comparison). For example, {"DataSourceName":"Sales","CommandText":" "} fails with
        /// CommandTextEmpty before the store is opened. Only JsonSerializationException is mapped
        /// to RestArgumentException("query"); InvalidRequestException and DocumentNotFoundException
        /// propagate unchanged.
        /// </summary>
        private void ValidateQuery(string queryJson)
        {
            try
            {
                // The anonymous object only supplies the target shape; a missing property comes
                // back null or empty, and both cases are caught by IsNullOrWhiteSpace.
                var query = JsonConvert.DeserializeAnonymousType(
                    queryJson,
                    new { DataSourceName = "", CommandText = "" });

                if (string.IsNullOrWhiteSpace(query.DataSourceName))
                    throw new InvalidRequestException(SR.SharedDataSet_DataSourceEmpty);

                if (string.IsNullOrWhiteSpace(query.CommandText))
                    throw new InvalidRequestException(SR.SharedDataSet_CommandTextEmpty);

                OwinContext.OpenDocumentSession(session =>
                {
                    var dataSources = ArsDocumentCollections.SharedDataSources(session);
                    // If several data sources share the name, the first match is enough to pass.
                    var dataSource = dataSources.Where(ds => ds.Name == query.DataSourceName).FirstOrDefault();

                    if (dataSource == null)
                    {
                        throw new DocumentNotFoundException($"DataSource with name {query.DataSourceName} not found.");
                    }
                });
            }
            catch (JsonSerializationException)
            {
                throw new RestArgumentException("query");
            }
        }

        /// <summary>
        /// A blank parameters string means no parameters and is accepted. Otherwise the text must
        /// deserialize as an array of Name/Value objects, and the result is discarded because this
        /// is a shape check only. For example, [{"Name":"id","Value":"5"}] passes, but a lone
        /// object {"Name":"id"} throws JsonSerializationException, which becomes
        /// RestArgumentException("parameters").
        /// </summary>
        private static void ValidateParameters(string parametersJson)
        {
            if (string.IsNullOrWhiteSpace(parametersJson))
            {
                return;
            }
            try
            {
                JsonConvert.DeserializeAnonymousType(
                    parametersJson,
                    new[] {new {Name = "", Value = ""}});
            }
            catch (JsonSerializationException)
            {
                throw new RestArgumentException("parameters");
            }
        }

        /// <summary>
        /// Shared by all three polling routes. The lookup is delegated to JobExtensions with the
        /// controller and journal. Status 202 is set while the job is still accepted, so clients
        /// know to poll again; otherwise the default status stays. The result is returned in both
        /// cases.
        /// </summary>
        private JobResultInfo GetJobResult(Guid requestId)
        {
            JobResultInfo result = JobExtensions.GetJobResult(_controller, requestId, _journal);
            if (result.JobIsAccepted())
                SetStatusCode(HttpStatusCode.Accepted);
            return result;
        }
    }

    /// <summary>
    /// Polling response. Status is written as the enum member name rather than a number, and Error
    /// and Data are plain strings.
    /// </summary>
    internal class JobResultInfo
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public JournalEntryStatus Status { get; set; }

        public string Error { get; set; }
        public string Data { get; set; }
    }
}
