/*
 * Serves the admin-only auditing settings endpoints under api/settings/auditing, reading and
 * changing one lazily built AuditConfiguration per handler instance. Reading maps that
 * configuration straight to AuditSettingsContract. Enabling checks the license and the retention
 * days, then validates the audit database schema and may create it. If the connection string
 * changed, it regenerates the audit semantic model and deploys the built-in reports. Only then
 * does it store the new values, re-insert the cleanup policy, save, and log the switch. Disabling
 * logs first, then turns auditing off, removes the cleanup policy and saves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using QuaveRen.DataModel.RelationalProvider.Data;
using QuaveRen.DataModel.SemanticModeling;
using QuaveRen.DataModel.SemanticModeling.Data;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Configuration;
using QuaveRen.Server.Documents;
using DataSource = QuaveRen.DataModel.SemanticModeling.Definition.DataSource;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Security;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.Share;
using static QuaveRen.Server.Share.AuditDatabaseSchema;
using QuaveRen.Server.Storage;
using QuaveRen.Server.Validation.Describe;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;
using QuaveRen.Server.Remoting.Controller;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/settings/auditing")]
    internal partial class AuditingApi : BaseApi
    {
        private const string AuditDatabaseName = "Audit";

        private AuditConfiguration _auditSettings;

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings
        {
            get { return BaseJsonSettings; }
        }

        public IConfiguration Configuration { get; private set; }
        public IServiceProvider ServiceProvider { get; private set; }
        public ISecurityProvider SecurityProvider { get; private set; }
        public IControllerService Controller { get; private set; }
        public IAuditingService AuditingService { get; private set; }

        public AuditingApi(IOwinContext owinContext, IConfiguration configuration, IServiceProvider serviceProvider,
            ISecurityProvider securityProvider, IControllerService controller, IAuditingService auditingService)
            : base(owinContext)
        {
            // Every dependency is required, and each null argument is rejected with
            // ArgumentNullException naming that parameter.
            if (configuration == null)
                throw new ArgumentNullException("configuration");

            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");

            if (securityProvider == null)
                throw new ArgumentNullException("securityProvider");

            if (controller == null)
                throw new ArgumentNullException("controller");

            if (auditingService == null)
                throw new ArgumentNullException("auditingService");

            Configuration = configuration;
            ServiceProvider = serviceProvider;
            SecurityProvider = securityProvider;
            Controller = controller;
            AuditingService = auditingService;
        }

        /// <summary>
        /// Built on first use and cached in _auditSettings, so every read and write in one request
        /// touches the same object until Save is called.
        /// </summary>
        private AuditConfiguration AuditSettings
        {
            get { return _auditSettings ?? (_auditSettings = new AuditConfiguration(Configuration)); }
        }

        [Route("/")]
        public AuditSettingsContract GetAuditSettings()
        {
            EnsureAdminUser();

            return new AuditSettingsContract
            {
                Enabled = AuditSettings.IsTurnedOn,
                Provider = AuditSettings.DataProvider,
                ConnectionString = AuditSettings.ConnectionString,
                DaysToStoreData = AuditSettings.ExpiresAfter,
            };
        }
        /// <summary>
        /// Returns 204 with no body on success. A 400 returns either { hasNoSchema = true } or a
        /// JSON list of schema errors; in both cases nothing is saved.
        /// </summary>
        [Route("/")]
        public object UpdateAuditSettings([MapJson] AuditSettingsContract newSettings,
            [FromUri(null)] bool createSchema)
        {
            EnsureAdminUser();

            var auditConfig = AuditSettings;

            if (newSettings.Enabled)
            {
                Controller.CheckLicense();

                // Checked only when enabling. For example, 0 or -5 is rejected, 1 is accepted.
                if (newSettings.DaysToStoreData <= 0)
                {
                    throw new InvalidRequestException("DaysToStoreData must be positive number");
                }

                // Compared against the stored value before it is overwritten below, so it tells
                // whether model generation and report deployment must run.
                var connectionStringChanged = newSettings.ConnectionString != auditConfig.ConnectionString;
                var validationError = EnableAuditing(newSettings.Provider, newSettings.ConnectionString, createSchema);

                // The Length check is needed because All on an empty array is true. Without it, a
                // fully valid schema would be reported as having no schema.
                if (validationError.Length > 0 &&
                    validationError.All(x => x is MissingTableValidationError))
                {
                    SetStatusCode(HttpStatusCode.BadRequest);
                    return new { hasNoSchema = true };
                }

                // Any other mix of errors, such as a missing column or a size mismatch, is written
                // out with a formatted message for each error.
                if (validationError.Length > 0)
                {
                    SetStatusCode(HttpStatusCode.BadRequest);
                    return OwinContext.WriteJson(new { errors = validationError.Select(error => ValidationResult(error)).ToArray() }, null);
                }

                // When the connection string is unchanged, the existing model and reports are left
                // as they are, even if auditing was off until now.
                if (connectionStringChanged)
                {
                    // Generate or update Audit Semantic Model
                    OwinContext.OpenDocumentSession(session =>
                    {
                        var model = GenerateModel(
                            session,
                            new RelationalDataSource("audit", newSettings.Provider,
                                newSettings.ConnectionString));

                        DeployReports(session, model);
                    });
                }

                // True when auditing is being switched from off to on. It is captured before
                // IsTurnedOn is set so the switch can be logged only on that transition.
                var wasTurnedOn = !auditConfig.IsTurnedOn;

                auditConfig.IsTurnedOn = true;
                auditConfig.ExpiresAfter = newSettings.DaysToStoreData;
                auditConfig.DataProvider = newSettings.Provider;
                auditConfig.ConnectionString = newSettings.ConnectionString;

                // re-inserting cleanup policy to reflect new number of days to purge
                InsertCleanupPolicy(auditConfig);

                // save audit config
                auditConfig.Save();

                // LogAuditToggle itself returns early unless IsTurnedOn is true, and here it has
                // just been set true.
                if (wasTurnedOn)
                {
                    LogAuditToggle(auditConfig, true);
                }
            }
            else
            {
                // Logged before IsTurnedOn is cleared, because LogAuditToggle does nothing once
                // auditing is off. If auditing was already off, no record is written.
                LogAuditToggle(auditConfig, false);

                // disable audit
                auditConfig.IsTurnedOn = false;

                RemoveCleanupPolicy(auditConfig);

                // save audit config
                auditConfig.Save();
            }

            SetStatusCode(HttpStatusCode.NoContent);

            return null;
        }

        /// <summary>
        /// Writes one AuditSwitch record whose details read "Turned ON" or "Turned OFF". The user
        /// name is null when there is no current user.
        /// </summary>
        private void LogAuditToggle(AuditConfiguration auditConfig, bool enable)
        {
            if (!auditConfig.IsTurnedOn)
                return;

            AuditingService.Log(new AuditRecord
            {
                Id = Guid.NewGuid().ToString(),
                OperationContext = new ServiceOperationContext
                {
                    ActionType = AuditActionType.AuditSwitch,
                    Details = string.Format("Turned {0}", enable ? "ON" : "OFF"),
                    RequestSource = AuditRequestSource.AdminConsole,
                    User = CurrentUser.IfNotNull(u => u.Name)
                }
            });
        }

        /// <summary>
        /// Opens a connection to the given database and validates the provider's audit schema. The
        /// schema is applied only when every error is a missing table and createSchema is set. Any
        /// other result returns the errors unchanged.
        /// </summary>
        private static AuditSchemaValidationError[] EnableAuditing(string provider, string connectionString,
            bool createSchema)
        {
            var auditSchema = AuditDatabaseSchemaFactory.CreateSchema(provider);
            using (var connection = new RelationalDataSource("audit", provider, connectionString).CreateConnection())
            {
                connection.Open();

                var errors = auditSchema.Validate(connection).ToArray();

                // An empty error list also satisfies All, so with createSchema set Apply runs
                // against a schema that already validated. With createSchema unset, an empty list
                // leaves through the else branch as an empty array.
                if (errors.All(x => x is MissingTableValidationError)
                    && createSchema)
                {
                    // try create schema if no schema and createSchema flag is specified
                    auditSchema.Apply(connection);
                }
                else
                {
                    // return validation errors
                    return errors;
                }

                // Reached only after Apply. The using block disposes the connection on the early
                // return path.
                connection.Close();
            }

            // An empty array tells the caller that the schema is usable.
            return new AuditSchemaValidationError[0];
        }

        /// <summary>
        /// Serializes the error's own properties and adds its runtime type name under "type" and a
        /// localized text under "message".
        /// </summary>
        private static JObject ValidationResult(AuditSchemaValidationError validationError)
        {
            var result = JObject.FromObject(validationError);
            result["type"] = validationError.GetType().Name;

            // The type checks are independent, so the last matching one sets the message. An error
            // of any other type keeps the empty message.
            var message = "";
            var missingTable = validationError as MissingTableValidationError;
            if (missingTable != null)
            {
                message = string.Format(SR.AuditDatabaseSchema_MissingTableError, missingTable.TableName);
            }

            var missingColumn = validationError as MissingColumnValidationError;
            if (missingColumn != null)
            {
                message = string.Format(SR.AuditDatabaseSchema_MissingColumnError, missingColumn.ColumnName,
                    missingColumn.TableName);
            }

            var columnDataTypeMistmatch = validationError as ColumnDataTypeMistmatchValidationError;
            if (columnDataTypeMistmatch != null)
            {
                message = string.Format(SR.AuditDatabaseSchema_ColumnDataTypeMistmatchError, columnDataTypeMistmatch.ColumnName,
                    columnDataTypeMistmatch.TableName, columnDataTypeMistmatch.ExpectedType,
                    columnDataTypeMistmatch.ActualType);
            }

            var columnSizeMistmatch = validationError as ColumnSizeMistmatchValidationError;
            if (columnSizeMistmatch != null)
            {
                message = string.Format(SR.AuditDatabaseSchema_ColumnSizeMistmatchError, columnSizeMistmatch.ColumnName,
                    columnSizeMistmatch.TableName, columnSizeMistmatch.ExpectedSize, columnSizeMistmatch.ActualSize);
            }

            result["message"] = message;
            return result;
        }

        /// <summary>
        /// Generates the audit semantic model under the fixed AuditConfiguration.SemanticModelId
        /// and returns it as bytes. ToArray copies the whole buffer whatever the stream position
        /// is.
        /// </summary>
        private static byte[] GenerateAuditModelContent(DataSource dataSource, IServiceProvider serviceProvider)
        {
            var builder = new AuditSemanticModelGenerator(serviceProvider, AuditConfiguration.SemanticModelId);
            var model = new SemanticModelDefinition(builder.Generate(dataSource));

            using (var stream = new MemoryStream())
            {
                model.Save(stream);
                stream.Position = 0;

                return stream.ToArray();
            }
        }
        
        /// <summary>
        /// Deploys each built-in report in turn against the given model, each through its own
        /// lookup by name.
        /// </summary>
        private static void DeployReports(IDocumentSession session, IDocumentEnvelope<Model> model)
        {
            var reports = BuiltinReports;

            foreach (var report in reports)
            {
                DeployReport(session, model, report);
            }
        }

        /// <summary>
        /// Looks for an existing report by exact name. If one is found, only its model version is
        /// updated and the change is applied immediately. Otherwise the embedded report content is
        /// described, renamed, patched against the session, added, and then unshared by its new
        /// document id.
        /// </summary>
        private static void DeployReport(IDocumentSession session, IDocumentEnvelope<Model> model, Tuple<string, byte[]> reportInfo)
        {
            var reportName = reportInfo.Item1;
            var reportContent = reportInfo.Item2;
            var report = session.Reports().Find(r => r.Name == reportName).FirstOrDefault();

            if (report != null)
            {
                // The update message is the AuditReportModelVersionUpdated format string filled
                // with the new model version.
                var message = string.Format(AuditReports.AuditReportModelVersionUpdated, model.Version);

                report.Value.ModelVersion = model.Version;
                session.Update(report.Id, report.Value, message, true);
                session.ApplyChanges();

                return;
            }

            var newReport = DescribeImpl.DescribeReport(reportContent, null);

            newReport.Name = reportName;

            var patcher = new ReportPatcher(newReport.Type, reportContent, null, null);

            patcher.PatchReport(session);

            // The committed patched bytes, not the original content, are what get written into the
            // new report document.
            var newContent = patcher.CommitChanges();
            var documentId = session.Reports().Add(newReport, stream =>
            {
                stream.Write(newContent, 0, newContent.Length);
            });

            session.Unshare<Report>(documentId);
        }

        /// <summary>
        /// A lazy iterator that yields the activity summary report and then the access summary
        /// report, each paired with its embedded content. Every enumeration builds new tuples.
        /// </summary>
        private static IEnumerable<Tuple<string, byte[]>> BuiltinReports
        {
            get
            {
                yield return new Tuple<string, byte[]>(AuditReports.AuditingActivitySummaryReportName, AuditReports.Auditing_Activity_Summary);
                yield return new Tuple<string, byte[]>(AuditReports.AuditingAccessSummaryReportName, AuditReports.Auditing_Access_Summary);
            }
        }

        /// <summary>
        /// Does nothing when no policy id is stored. Otherwise it deletes the policy through the
        /// controller and clears the id so the following Save persists no policy. The stored id
        /// must parse as a Guid, or the Guid constructor throws.
        /// </summary>
        private void RemoveCleanupPolicy(AuditConfiguration auditConfig)
        {
            if (string.IsNullOrEmpty(auditConfig.CleanupPolicyId))
                return;

            Controller.DeletePolicy(AuthToken, new Guid(auditConfig.CleanupPolicyId));
            auditConfig.CleanupPolicyId = null;
        }

        /// <summary>
        /// JSON shape exchanged by both endpoints. DaysToStoreData is stored as the configuration's
        /// ExpiresAfter.
        /// </summary>
        public class AuditSettingsContract
        {

            public bool Enabled { get; set; }
            public string Provider { get; set; }
            public string ConnectionString { get; set; }
            public int DaysToStoreData { get; set; }
        }

    }
}
