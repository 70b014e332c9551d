/*
 * Lets admin users start background jobs for shared data set queries and then collect their
 * results by request id, all under the api/datasets route. Each POST endpoint runs the admin check
 * and then an Impl method. The Impl method validates the JSON inputs and builds a task with the
 * query, credentials, URL template and the caller's user context. It then hands the task to
 * StartJob. Each result endpoint passes the request id and optional timeout to WaitForJob.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.RestApi.Context;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Storage;
using QuaveRen.Server.Storage.Validation;
using QuaveRen.Server.Utility;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
  [RoutePrefix("api/datasets")]
  internal class DataSetsJobsApi : BaseJobApi
  {
    /// <summary>
    /// Row limit used when the caller sends a limit of 0.
    /// </summary>
    private const int DefaultQueryLimit = 20;

    public DataSetsJobsApi(IOwinContext owinContext, IJobFacade jobFacade)
      : base(owinContext, jobFacade)
    {
    }

    #region DataSets.JobsApi.cs REST methods

    [HttpPost, Route("jobs/validate")]
    public async Task ValidateQuery(string query, string parameters, string userName, string password, int? timeout)
    {
      // The admin check runs first, so validation and job start happen only after it has been
      // called.
      EnsureAdminUser();
      await ValidateQueryImpl(query, parameters, userName, password, timeout);
    }

    [Route("jobs/validate/{requestId}")]
    public async Task GetValidateQueryResult(Guid requestId, int? timeout)
    {
      EnsureAdminUser();
      await WaitForJob(requestId, timeout, false);
    }

    [Route("jobs/execute")]
    [HttpPost]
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

    [Route("jobs/storedprocedureparameters")]
    [HttpPost]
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
    #endregion

    #region DataSets.JobsApi.Impl.cs REST methods

    internal async Task ValidateQueryImpl(string query, string parameters, string userName, string password, int? timeout)
    {
      // Validation happens before any task is built, so rejected input never reaches StartJob.
      ValidateQuery(query);
      ValidateParameters(parameters);
      var userInfo = OwinContext.GetUserInfo();
      // The task carries the caller's user context and the current URL template along with the raw
      // query and parameter JSON strings.
      var task = new ValidateDataSetQueryTask
      {
        Query = query,
        Parameters = parameters,
        UserName = userName,
        Password = password,
        UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
        UserContext = userInfo.UserContext,
      };
      // The job is started with Immediate set and the given timeout, and it is tagged with its own
      // audit action.
      await StartJob(task, new JobOptions { Timeout = timeout, Immediate = true, AuditAction = AuditActionType.ValidateDataSetQueryStarted });
    }

    internal async Task ExecuteQueryImpl(string query, string parameters, string userName, string password, int limit, int? timeout)
    {
      ValidateQuery(query);
      ValidateParameters(parameters);

      // Limit is a plain int, so an absent value binds as 0 and becomes 20. Any other value passes
      // through unchanged, including negative values.
      if (limit == default(int))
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
        UserContext = userInfo.UserContext,
      };
      await StartJob(task, new JobOptions { Timeout = timeout, Immediate = true, AuditAction = AuditActionType.ExecuteDataSetQueryStarted });
    }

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
        UserContext = userInfo.UserContext,
      };
      await StartJob(task, new JobOptions { Timeout = timeout, Immediate = true, AuditAction = AuditActionType.GetDataSetQueryColumnsStarted });
    }

    internal async Task StoredProcedureParametersImpl(string query, string userName, string password, int? timeout)
    {
      // Unlike the other Impl methods, this one runs neither ValidateQuery nor ValidateParameters
      // on its inputs.
      var userInfo = OwinContext.GetUserInfo();
      var task = new StoredProcedureParametersTask
      {
        Query = query,
        UserName = userName,
        Password = password,
        UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
        UserContext = userInfo.UserContext,
      };
      // No AuditAction is set here, unlike the three other job starts.
      await StartJob(task, new JobOptions { Timeout = timeout, Immediate = true });
    }

    /// <summary>
    /// Waits on any job by request id, using the same call as the result endpoints.
    /// </summary>
    internal async Task GetJobresult(Guid requestId, int? timeout)
    {
      await WaitForJob(requestId, timeout, false);
    }

    #endregion

    #region Validation

    /// <summary>
    /// Expects a JSON object with DataSourceName and CommandText, and requires a shared data source
    /// with that name to exist.
    /// </summary>
    private void ValidateQuery(string queryJson)
    {
      try
      {
        // The anonymous template fixes the expected shape. Properties missing from the JSON stay
        // null and are then caught by the blank checks below.
        var query = JsonConvert.DeserializeAnonymousType(queryJson, new {DataSourceName = "", CommandText = ""});
        if (string.IsNullOrWhiteSpace(query.DataSourceName))
        {
          throw new InvalidRequestException(SR.SharedDataSet_DataSourceEmpty);
        }
        if (string.IsNullOrWhiteSpace(query.CommandText))
        {
          throw new InvalidRequestException(SR.SharedDataSet_CommandTextEmpty);
        }
        // The lookup runs inside a document session opened from the OWIN context.
        OwinContext.OpenDocumentSession(session =>
                  {
                    // The name must match exactly, and the first matching shared data source is
                    // taken.
                    DataSource dataSource = ArsDocumentCollections.SharedDataSources(session).Where(ds => ds.Name == query.DataSourceName).FirstOrDefault();
                    if(dataSource == null)
                      throw new DocumentNotFoundException(string.Format("DataSource with name {0} not found.", query.DataSourceName));
                  });
      }
      catch (JsonSerializationException)
      {
        // Shape errors during deserialization are reported as an argument error on "query".
        throw new RestArgumentException("query");
      }
    }
    /// <summary>
    /// Accepts a JSON array of Name/Value objects, such as [{"Name":"id","Value":"5"}], or no
    /// parameters at all.
    /// </summary>
    private static void ValidateParameters(string parametersJson)
    {
      // Null, empty or whitespace input means there are no parameters and counts as valid.
      if (string.IsNullOrWhiteSpace(parametersJson))
      {
        return;
      }

      try
      {
        // The result is discarded. The call serves only to check that the JSON fits the array
        // shape.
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
