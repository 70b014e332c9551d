/*
 * Serves the admin-only REST endpoints under api/models for generating a semantic model from a
 * database and for probing data sources. A generate request is validated and turned into a
 * GenerateModelTask by the static CreateGenerateModelTask, which the legacy handler also calls.
 * The task is then started as a job, and callers poll it with GetTaskStatus. The data-source
 * endpoints share GetTables, which opens a connection built through the injected generator factory
 * and reads the table schema. GetDbUnits returns the table names, while TestDbConnection only
 * reports whether that read threw. Every endpoint calls EnsureAdminUser before doing anything
 * else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.RestApi.Dispatching;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.Validation;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin.Routing;
using TeslaDb.Common;
using QuaveRen.Server.Errors;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.SemanticModeling.RelationalModel;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/models")]
    class ModelGeneratorApi : BaseJobApi
    {
        /// <summary>
        /// Source of the connection factory used by CreateDbConnection; the constructor rejects
        /// null.
        /// </summary>
        private readonly IGeneratorFactory _generatorFactory;
        /// <summary>
        /// Parameter names reported in RestArgumentException when validation of the request fails.
        /// </summary>
        private const string RestParamModelName = "name";
        private const string RestParamConnectionString = "connectionString";
        public ModelGeneratorApi(IOwinContext owinContext, IJobFacade jobFacade, IGeneratorFactory generatorFactory) : base(owinContext, jobFacade)
        {
            if (generatorFactory == null)
                throw new ArgumentNullException("generatorFactory");
            _generatorFactory = generatorFactory;
        }

        /// <summary>
        /// Marked as the serializer settings for this handler's responses; it reuses the base
        /// settings unchanged.
        /// </summary>
        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings
        {
            get { return BaseJsonSettings; }
        }

        [Route("jobs/generate")]
        [HttpPost]
        public async Task GenerateNewModel([MapJson] GenerateModelParameters settings)
        {
            // Runs before the task is built, so request validation happens only after the admin
            // check.
            EnsureAdminUser();
            var task = CreateGenerateModelTask(settings, CurrentUser);
            // settings.Timeout applies to the job options, while CommandTimeout travels inside the
            // task itself.
            var options = new JobOptions { AuditAction = AuditActionType.Start, Timeout = settings.Timeout };
            // On completion the job result is discarded and the client gets { success = true }.
            await StartJob(task, result => new { success = true }, options);
        }

        /// <summary>
        /// Validates the request and maps it onto a GenerateModelTask. It is static and internal so
        /// ModelGeneratorLegacyApi builds identical tasks, and it throws RestArgumentException
        /// naming the offending parameter.
        /// </summary>
        internal static GenerateModelTask CreateGenerateModelTask(GenerateModelParameters settings, IUser author)
        {
            if (string.IsNullOrWhiteSpace(settings.Name))
                throw new RestArgumentException(RestParamModelName);
            if (string.IsNullOrWhiteSpace(settings.ConnectionString))
                throw new RestArgumentException(RestParamConnectionString);
            // The provider is inferred from the connection string. A result of "Unknown", in any
            // letter case, means no provider was recognised, and the request is rejected.
            var provider = DbConnectionFactory.ParseProvider(settings.ConnectionString);
            if(string.Compare(provider, "Unknown", StringComparison.OrdinalIgnoreCase) == 0)
				throw new RestArgumentException(RestParamConnectionString, SR.ConnectionString_ProviderMissing);
            // A null author yields an empty Author string, not null.
            var task = new GenerateModelTask
            {
                Name = settings.Name,
                Author = author.IfNotNull(u => u.Name) ?? string.Empty,
                Comment = settings.Comment,
                Provider = provider,
                ConnectionString = settings.ConnectionString,
                CommandTimeout = settings.CommandTimeout,
                FindRelations = settings.FindRelations
            };
            // A null Units array leaves the task's unit list as it was created; otherwise each
            // given string becomes one Unit.
            if (settings.Units != null)
                task.Units.AddRange(settings.Units.Select(x => new Unit(x)));
            return task;
        }

        [Route("jobs/generate/{requestId}")]
        public async Task GetTaskStatus(Guid requestId, int? timeout)
        {
            EnsureAdminUser();
            // Waits for the job identified by requestId, up to the optional timeout, and maps its
            // result to the same success body as GenerateNewModel.
            await WaitForJob(requestId, timeout, result => new { success = true });
        }

        [Route("generator/datasource/units")]
        [HttpPost]
        public DatabaseUnitsResponse GetDbUnits(string connectionString)
        {
            EnsureAdminUser();
            if (string.IsNullOrWhiteSpace(connectionString))
                throw new RestArgumentException(RestParamConnectionString);
            // Any failure while reading tables, including an InvalidRequestException from
            // CreateDbConnection, is rethrown as InvalidRequestException carrying only the
            // original message.
            try
            {
                // ToArray forces the lazy table sequence while still inside the try, so errors
                // raised during enumeration are caught too.
                var units = GetTables(connectionString).Select(i => i.ToString()).ToArray();
                return new DatabaseUnitsResponse
                {
                    Units = units,
                };
            }
            catch (Exception ex)
            {
                throw new InvalidRequestException(ex.Message);
            }
        }

        [Route("generator/datasource/availableProviders")]
        public string[] GetAvailableProviders()
        {
            EnsureAdminUser();
            // Returns the keys under which provider factories are registered.
            return DataProviderRegistry.GetRegisteredProviderFactories().Select(x => x.Key).ToArray();
        }

        [Route("generator/datasource/testconnection")]
        [HttpPost]
        public TestConnectionResult TestDbConnection(string connectionString)
        {
            EnsureAdminUser();
            // Unlike GetDbUnits, a blank connection string here throws ArsException with the code
            // MissedConnectionString rather than RestArgumentException.
            if (string.IsNullOrWhiteSpace(connectionString))
                throw new ArsException("MissedConnectionString", "The connection string is missed." );
            bool isSuccessful = false;
            string error = null;
            string errorCode = null;
            try
            {
                // The returned tables are not used; reaching the next line only means that
                // creating, opening and querying the connection did not throw.
                GetTables(connectionString);
                isSuccessful = true;
            }
            catch(ArsException ex)
            {
                // ArsException supplies an error code, while other exceptions leave ErrorCode
                // null.
                error = ex.Message;
                errorCode = ex.ErrorCode;
            }
            catch(Exception ex)
            {
                error = ex.Message;
            }
            // Failures are reported in the response body instead of being thrown.
            return new TestConnectionResult
            {
                IsSuccessful = isSuccessful,
                Error = error,
                ErrorCode = errorCode
            };
        }

        /// <summary>
        /// Opens a connection, fetches the Tables schema, keeps only TableItem entries and maps
        /// each one to its schema and name.
        /// </summary>
        private IEnumerable<DbTableName> GetTables(string connectionString)
        {
            using (var connection = CreateDbConnection(connectionString))
            {
                connection.Open();
                var tableSchemas = connection.GetDataSourceSchema(QuaveRen.DataModel.SemanticModeling.Data.SchemaType.Tables).OfType<TableItem>();
                connection.Close();
                return tableSchemas.Select(t => new DbTableName(t.Schema, t.Name));
            }
        }

        /// <summary>
        /// An InvalidOperationException from the factory becomes an InvalidRequestException with
        /// the same message.
        /// </summary>
        private QuaveRen.DataModel.SemanticModeling.Data.IDbConnection CreateDbConnection(string connectionString)
        {
            try
			{
                return _generatorFactory.CreateDbConnectionFactory().Create(connectionString, null);
			}
			catch(InvalidOperationException ex)
			{
                throw new InvalidRequestException(ex.Message);
			}
        }

        /// <summary>
        /// Body returned by the testconnection endpoint.
        /// </summary>
        public class TestConnectionResult
        {
            public bool IsSuccessful { get; set; }

            public string Error { get; set; }

            /// <summary>
            /// Written to JSON even when null, so clients always see the key.
            /// </summary>
            [JsonProperty(NullValueHandling = NullValueHandling.Include)]
            public string ErrorCode { get; set; }
        }

        public class DatabaseUnitsResponse
        {
            /// <summary>
            /// Table names as produced by DbTableName.ToString.
            /// </summary>
            public string[] Units { get; set; }

            [JsonProperty(NullValueHandling = NullValueHandling.Include)]
            public string Error { get; set; }
        }
    }
}
