/*
 * Exposes admin-only REST endpoints that list registered data providers, test a connection string,
 * list the tables behind it and start a background job that generates a model from it. A posted
 * request body is validated and turned into a GenerateModelTask, which is handed to the base
 * class's job machinery; the caller then polls with the request id it gets back. The table listing
 * and the connection test share one helper that opens a connection from the injected generator
 * factory, reads the table schema and closes the connection again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Owin;
using Owin.Routing;
using Newtonsoft.Json;
using TeslaDb.Common;
using TeslaDb.Server;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.Errors;
using QuaveRen.DataModel.SemanticModeling.Data;
using QuaveRen.DataModel.SemanticModeling.RelationalModel;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;

namespace QuaveRen.Server.RestApi.Handlers
{
	/// <summary>
	/// Request body of the generate endpoint, bound from JSON; only Name and ConnectionString are
	/// required, and the rest are optional.
	/// </summary>
	internal class GenerateModelParameters
    {
		public string Name { get; set; }
        public string ConnectionString { get; set; }
        public bool FindRelations { get; set; }
        public string[] Units { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Copied into the generated task, while Timeout below goes to the job options instead.
        /// </summary>
        public int? CommandTimeout { get; set; }
        public int? Timeout { get; set; }
    }

    [RoutePrefix("api/models")]
    internal class ModelGeneratorApi : BaseJobApi
    {
        private const string RestParamModelName = "name";
        private const string RestParamConnectionString = "connectionString";

        private readonly IGeneratorFactory _generatorFactory;

        public ModelGeneratorApi(IOwinContext owinContext, IJobFacade jobFacade, IGeneratorFactory generatorFactory)
            : base(owinContext, jobFacade)
        {
            if (generatorFactory == null)
            {
                throw new ArgumentNullException(nameof(generatorFactory));
            }
            _generatorFactory = generatorFactory;
        }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

        [Route("jobs/generate")]
        [HttpPost]
        public async Task GenerateNewModel([MapJson] GenerateModelParameters settings)
        {
            EnsureAdminUser();
            // The admin check comes before any validation, so a non-admin caller gets no feedback
            // about bad parameters. Timeout is passed as the job option, and a finished job
            // reports only { Success = true }.
            await StartJob(CreateGenerateModelTask(settings, CurrentUser), result => new { Success = true },
                new JobOptions { AuditAction = AuditActionType.ModelCreated, Timeout = settings.Timeout });
        }

        /// <summary>
        /// Checks the name first, then the connection string, then whether the string names a
        /// provider, and throws RestArgumentException naming the first bad parameter.
        /// </summary>
        internal static GenerateModelTask CreateGenerateModelTask(GenerateModelParameters settings, IUser author)
        {
            if (string.IsNullOrWhiteSpace(settings.Name))
            {
                throw new RestArgumentException(RestParamModelName);
            }
            if (string.IsNullOrWhiteSpace(settings.ConnectionString))
            {
                throw new RestArgumentException(RestParamConnectionString);
            }

            var provider = DbConnectionFactory.ParseProvider(settings.ConnectionString);
            // The provider name is compared without regard to case, so "unknown" is rejected the
            // same as "Unknown".
            if (string.Compare(provider, "Unknown", StringComparison.OrdinalIgnoreCase) == 0)
            {
                throw new RestArgumentException(RestParamConnectionString, SR.ConnectionString_ProviderMissing);
            }

            var testTask = new GenerateModelTask
            {
                Name = settings.Name,
                Author = author.IfNotNull(u => u.Name) ?? string.Empty,
                Comment = settings.Comment,
                Provider = provider,
                ConnectionString = settings.ConnectionString,
                CommandTimeout = settings.CommandTimeout,
                FindRelations = settings.FindRelations
            };
            // A null Units array adds no units. For example, ["dbo.Orders", "dbo.Items"] adds two
            // Unit entries, in that order.
            if (settings.Units != null)
            {
                testTask.Units.AddRange(settings.Units.Select(x => new Unit(x)));
            }
            return testTask;
        }

        [Route("jobs/generate/{requestId}")]
        public async Task GetTaskStatus(Guid requestId, int? timeout)
        {
            EnsureAdminUser();
            // Waits up to the optional timeout for the job with this id; when the job completes,
            // the response is { Completed = true }.
            await WaitForJob(requestId, timeout, result => new { Completed = true });
        }

        [Route("generator/datasource/units")]
        [HttpPost]
        public DatabaseUnitsResponse GetDbUnits(string connectionString)
        {
            EnsureAdminUser();
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new RestArgumentException(RestParamConnectionString);
            }

            // The argument check stays outside this try, so a missing connection string keeps its
            // RestArgumentException instead of being rewrapped.
            try
            {
                var tables = GetTables(connectionString).Select(i => i.ToString()).ToArray();

                return new DatabaseUnitsResponse { Units = tables };
            }
            catch (Exception e)
            {
                // Any failure, including the InvalidRequestException from CreateDbConnection, is
                // turned into an InvalidRequestException that keeps only the message.
                throw new InvalidRequestException(e.Message);
            }
        }

        [Route("generator/datasource/availableProviders")]
        public string[] GetAvailableProviders()
        {
            EnsureAdminUser();
            // Returns the keys of the registered provider factories, not the factories themselves.
            return DataProviderRegistry.GetRegisteredProviderFactories().Select(x => x.Key).ToArray();
        }

        [Route("generator/datasource/testconnection")]
        [HttpPost]
        public TestConnectionResult TestDbConnection(string connectionString)
        {
            EnsureAdminUser();
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                // This endpoint rejects a missing string with an ArsException coded
                // "MissedConnectionString", not with the RestArgumentException the other endpoints
                // use.
                throw new ArsException("MissedConnectionString", "The connection string is missed.");
            }

            var isSuccess = false;
            string error = null;
            string errorCode = null;
            // A failure is reported in the result rather than thrown. An ArsException also
            // supplies an error code; other exceptions leave ErrorCode null, and a null ErrorCode
            // is left out of the JSON.
            try
            {
                GetTables(connectionString);
                isSuccess = true;
            }
            catch (ArsException exc)
            {
                error = exc.Message;
                errorCode = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                error = exc.Message;
            }
            return new TestConnectionResult() { IsSuccessful = isSuccess, Error = error, ErrorCode = errorCode };
        }

        /// <summary>
        /// Opens the connection, reads the table schema, keeps only TableItem entries and maps each
        /// one to its schema and name; the using block disposes the connection even if Open or the
        /// schema read throws.
        /// </summary>
        private IEnumerable<DbTableName> GetTables(string connectionString)
        {
            using (IDbConnection dbConnection = CreateDbConnection(connectionString))
            {
                dbConnection.Open();
                var items = dbConnection.GetDataSourceSchema(SchemaType.Tables).OfType<TableItem>();
                dbConnection.Close();

                return items.Select(t => new DbTableName(t.Schema, t.Name));
            }
        }
        private IDbConnection CreateDbConnection(string connectionString)
        {
            try
            {
                // A null second argument is passed along with the connection string on every call.
                return _generatorFactory.CreateDbConnectionFactory().Create(connectionString, null);
            }
            catch (InvalidOperationException ex)
            {
                throw new InvalidRequestException(ex.Message);
            }
        }

        public class TestConnectionResult
        {
            public bool IsSuccessful { get; set; }
            public string Error { get; set; }

            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public string ErrorCode { get; set; }
        }

        public class DatabaseUnitsResponse
        {
            public string[] Units { get; set; }

            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public string Error { get; set; }
        }
    }
}
