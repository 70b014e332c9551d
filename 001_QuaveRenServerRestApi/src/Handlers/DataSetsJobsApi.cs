/*
 * Runs the shared data set query operations as asynchronous jobs under api/datasets/jobs:
 * validating a query, executing it with a row limit, and listing stored procedure parameters. Each
 * POST route passes the EnsureAdminUser gate and then calls an internal Impl method. That method
 * checks the query and parameter JSON, builds a task carrying the credentials, URL template and
 * the caller's user context, and hands it to StartJob with the caller's timeout. Each GET route
 * that takes a requestId goes to WaitForJob, so a client first posts a request and then fetches
 * the outcome by id.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Journal;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Exceptions;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.RestApi.Servicing;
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
    /// Shares the api/datasets prefix with DataSetsLegacyApi but uses the jobs/ subpaths; job
    /// creation and waiting go through StartJob and WaitForJob, with the IJobFacade handed to the
    /// base constructor.
    /// </summary>
    [RoutePrefix("api/datasets")]
    internal class DataSetsJobsApi : BaseJobApi
    {
        /// <summary>
        /// Row limit that ExecuteQueryImpl uses when the caller sends a limit of 0.
        /// </summary>
        private const int DefaultQueryLimit = 20;

        public DataSetsJobsApi(IOwinContext owinContext, IJobFacade jobFacade)
            : base(owinContext, jobFacade)
        {

        }

        [Route("jobs/validate"), HttpPost]
        public async Task ValidateQuery(string query, string parameters, string userName, string password, int? timeout)
        {
            // The admin gate runs before any validation or job start, as it does in every public
            // route of this class.
            EnsureAdminUser();
            await ValidateQueryImpl(query, parameters, userName, password, timeout);
        }

        [Route("jobs/validate/{requestId}")]
        public async Task GetValidateQueryResult(Guid requestId, int? timeout)
        {
            EnsureAdminUser();
            // The requestId identifies a job started by the matching POST route; every result
            // route here passes the same false flag.
            await WaitForJob(requestId, timeout, false);
        }

        [Route("jobs/execute"), HttpPost]
        public async Task ExecuteQuery(string query, string parameters, string userName, string password, int limit, int? timeout)
        {
            EnsureAdminUser();
            await ExecuteQueryImpl(query, parameters, userName, password, limit, timeout);
        }

        [Route("jobs/execute/{requestId}")]
        public async Task GetExecuteQueryResult(Guid requestId, int? timeout)
        {
            EnsureAdminUser();
            await WaitForJob(requestId, timeout, false);
        }

        [Route("jobs/storedprocedureparameters"), HttpPost]
        public async Task StoredProcedureParameters(string query, string userName, string password, int? timeout)
        {
            EnsureAdminUser();
            await StoredProcedureParametersImpl(query, userName, password, timeout);
        }

        [Route("jobs/storedprocedureparameters/{requestId}")]
        public async Task GetStoredParametersResult(Guid requestId, int? timeout)
        {
            EnsureAdminUser();
            await WaitForJob(requestId, timeout, false);
        }

        #region Actual Handlers

        /// <summary>
        /// Validates the query and parameter JSON before anything is started, so a malformed
        /// request fails without creating a job.
        /// </summary>
        internal async Task ValidateQueryImpl(string query, string parameters, string userName, string password, int? timeout)
        {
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
            // Immediate is set and the audit action marks this as a validate request; the timeout
            // is passed through unchanged, null included.
            await StartJob(task, new JobOptions { Timeout = timeout, Immediate = true, AuditAction = AuditActionType.ValidateDataSetQuery });
        }

        internal async Task ExecuteQueryImpl(string query, string parameters, string userName, string password, int limit, int? timeout)
        {
            ValidateQuery(query);
            ValidateParameters(parameters);

            // Only exactly 0 is replaced: a limit of 0 becomes 20, a limit of 5 stays 5, and any
            // other value passes through as given.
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
            await StartJob(task, new JobOptions { Timeout = timeout, Immediate = true, AuditAction = AuditActionType.ExecuteDataSetQuery });
        }

        /// <summary>
        /// Uses the same checks and job options as validation, but builds a schema task that is
        /// audited as GetDataSetQuerySchema.
        /// </summary>
        internal async Task GetQuerySchemaImpl(string query, string parameters, string userName, string password, int? timeout)
        {
            ValidateQuery(query);
            ValidateParameters(parameters);

            var userInfo = OwinContext.GetUserInfo();
            var task = new GetDataSetQuerySchemaTask
            {
                Query = query,
                Parameters = parameters,
                UserName = userName,
                Password = password,
                UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
                UserContext = userInfo.UserContext
            };
            await StartJob(task, new JobOptions { Timeout = timeout, Immediate = true, AuditAction = AuditActionType.GetDataSetQuerySchema });
        }

        /// <summary>
        /// Passes the query straight into the task without the JSON checks, and starts the job with
        /// only Timeout and Immediate set.
        /// </summary>
        internal async Task StoredProcedureParametersImpl(string query, string userName, string password, int? timeout)
        {
            var userInfo = OwinContext.GetUserInfo();
            var task = new StoredProcedureParametersTask
            {
                Query = query,
                UserName = userName,
                Password = password,
                UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
                UserContext = userInfo.UserContext
            };
            await StartJob(task, new JobOptions { Timeout = timeout, Immediate = true });
        }

        /// <summary>
        /// Waits on an existing job by id, with the same arguments as the GET result routes.
        /// </summary>
        internal async Task GetJobresult(Guid requestId, int? timeout)
        {
            await WaitForJob(requestId, timeout, false);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Requires a JSON object with a non-blank DataSourceName and CommandText that names a
        /// stored shared data source. For example, {"DataSourceName":"Sales","CommandText":"select
        /// 1"} passes only if a shared data source named Sales exists.
        /// </summary>
        private void ValidateQuery(string queryJson)
        {
            try
            {
                // Properties absent from the JSON come back null or empty, and the blank checks
                // below reject them.
                var query = JsonConvert.DeserializeAnonymousType(queryJson, new { DataSourceName = "", CommandText = "" });
                if (string.IsNullOrWhiteSpace(query.DataSourceName))
                {
                    throw new InvalidRequestException(SR.SharedDataSet_DataSourceEmpty);
                }
                if (string.IsNullOrWhiteSpace(query.CommandText))
                {
                    throw new InvalidRequestException(SR.SharedDataSet_CommandTextEmpty);
                }
                // Looks the name up among the shared data sources inside a document session; a
                // miss throws DocumentNotFoundException out of the callback.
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
                // Only JsonSerializationException is turned into an argument error naming query.
                throw new RestArgumentException("query");
            }
        }

        private static void ValidateParameters(string parametersJson)
        {
            // Parameters are optional, so null, empty or whitespace text skips the check entirely.
            if (string.IsNullOrWhiteSpace(parametersJson))
            {
                return;
            }
            try
            {
                // Only the shape is checked: an array of objects with Name and Value, such as
                // [{"Name":"Year","Value":"5"}]. The deserialized result is discarded.
                JsonConvert.DeserializeAnonymousType(parametersJson, new[] { new { Name = "", Value = "" } });
            }
            catch (JsonSerializationException)
            {
                throw new RestArgumentException("parameters");
            }
        }

        #endregion
    }
}
