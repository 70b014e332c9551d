/*
 * Serves the admin-only auditing settings endpoints under api/settings/auditing: reading the
 * current audit configuration and enabling or disabling auditing. Enabling checks the license and
 * validates the retention days, then validates the audit database schema, creating missing tables
 * on request. If the connection string changed, it builds the audit model and deploys the built-in
 * reports in a document session. Only then are the settings written, a cleanup policy registered,
 * the configuration saved and a toggle record logged. Disabling logs first, while auditing is
 * still on, then turns auditing off, removes the cleanup policy and saves. Both endpoints share
 * one lazily created AuditConfiguration per API instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Configuration;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Journal;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Remoting.Extensions;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Security;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.Share;
using QuaveRen.Server.Share.AuditDatabaseSchema;
using Microsoft.Owin;
using Newtonsoft.Json.Linq;
using Owin.Routing;
using System.IO;
using QuaveRen.DataModel.RelationalProvider.Data;
using QuaveRen.DataModel.SemanticModeling.Data;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling;
using QuaveRen.Server.Remoting;
using QuaveRen.Server.Scheduling;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Storage;
using QuaveRen.Server.Validation.Describe;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;
namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>Provides a REST API for managing audit settings.</summary>
    [RoutePrefix("api/settings/auditing")]
    internal partial class AuditingApi : BaseApi
    {
        private const string AuditDatabaseName = "Audit";

        /// <summary>
        /// Null until AuditSettings is first read, then holds the cached configuration object.
        /// </summary>
        private AuditConfiguration _auditSettings;

        /// <summary>
        /// Each of the five services is required; a null one throws ArgumentNullException before
        /// any property is assigned.
        /// </summary>
        public AuditingApi(IOwinContext owinContext, IConfiguration configuration, Servicing.IServiceProvider serviceProvider, ISecurityProvider securityProvider, IControllerService controller, IAuditingService auditingService) : base(owinContext)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            if (serviceProvider == null)
            {
                throw new ArgumentNullException(nameof(serviceProvider));
            }

            if (securityProvider == null)
            {
                throw new ArgumentNullException(nameof(securityProvider));
            }

            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            if (auditingService == null)
            {
                throw new ArgumentNullException(nameof(auditingService));
            }

            Configuration = configuration;
            ServiceProvider = serviceProvider;
            SecurityProvider = securityProvider;
            Controller = controller;
            AuditingService = auditingService;
        }

      /// <summary>
      /// Exposes the shared BaseJsonSettings through the ResponseSerializerSettings attribute.
      /// </summary>
      [ResponseSerializerSettings]
        public static Newtonsoft.Json.JsonSerializerSettings JsonSettings => BaseJsonSettings;

        public IConfiguration Configuration { get; private set; }

        public Servicing.IServiceProvider ServiceProvider { get; private set; }

        public ISecurityProvider SecurityProvider { get; private set; }

        public IControllerService Controller { get; private set; }

        public IAuditingService AuditingService { get; private set; }

        /// <summary>
        /// Builds the AuditConfiguration from Configuration on first access and reuses it
        /// afterwards, so the GET and update paths of one instance read and mutate the same object.
        /// </summary>
        private AuditConfiguration AuditSettings => _auditSettings ?? (_auditSettings = new AuditConfiguration(Configuration));

        /// <summary>
        /// Gets auditing settings.
        /// </summary>
        [Route("/")]
        public AuditSettingsContract GetAuditSettings()
        {
            // The admin check runs before any setting, including the connection string, is read.
            EnsureAdminUser();

            // IsTurnedOn maps to Enabled, DataProvider to Provider and ExpiresAfter to
            // DaysToStoreData.
            return new AuditSettingsContract()
            {
                Enabled = AuditSettings.IsTurnedOn,
                Provider = AuditSettings.DataProvider,
                ConnectionString = AuditSettings.ConnectionString,
                DaysToStoreData = AuditSettings.ExpiresAfter
            };
        }

        /// <summary>
        /// Updates auditing settings.
        /// </summary>
        /// <param name="newSettings">New auditing settings.</param>
        /// <param name="createSchema">Create auditing database.</param>
        [Route("/")]
        public object UpdateAuditSettings([MapJson] AuditSettingsContract newSettings, [FromUri] bool createSchema)
        {
            EnsureAdminUser();

            // Changes below mutate the cached settings object and are persisted only by Save.
            var auditConfig = AuditSettings;

            if (newSettings.Enabled)
            {
                // The license is checked only when enabling; a disable request skips it.
                Controller.CheckLicense();

                // Zero or negative retention is rejected before any database connection is opened;
                // for example, 0 fails here.
                if (newSettings.DaysToStoreData <= 0)
                {
                    throw new InvalidRequestException("DaysToStoreData must be positive number");
                }

                // Compared before the configuration is overwritten; this is plain string equality,
                // so any textual difference counts as a change and triggers report deployment.
                var connectionChanged = newSettings.ConnectionString != auditConfig.ConnectionString;
                // Returns an empty array when the schema is valid or was created; otherwise
                // returns the schema errors.
                var validationErrors = EnableAuditing(newSettings.Provider, newSettings.ConnectionString, createSchema);
                // The Length check is needed because All returns true on an empty array; a
                // non-empty array of only missing-table errors happens only when createSchema was
                // false.
                var onlyMissingTables = validationErrors.Length > 0 && validationErrors.All(x => x is MissingTableValidationError);
                if (onlyMissingTables)
                {
                    /*only tables are missing and schema creation was not requested*/
                    SetStatusCode(HttpStatusCode.BadRequest);
                    // Nothing is saved; the client can resend with createSchema set to have the
                    // tables created.
                    return new { missingTables = true };
                }

                if (validationErrors.Length > 0)
                {
                    SetStatusCode(HttpStatusCode.BadRequest);
                    // Each error becomes a JSON object with its type and a localized message,
                    // written straight to the response with status 400; settings stay unsaved.
                    return OwinContext.WriteJson(new { errors = validationErrors.Select(error => ValidationResult(error)).ToArray() }, null);
                }

                if (connectionChanged)
                {
                    // Runs only for a changed connection: it generates the audit model from the
                    // new data source and deploys the built-in reports against it before the
                    // settings are saved.
                    OwinContext.OpenDocumentSession(session =>
                    {
                        var dataSource = new RelationalDataSource("audit", newSettings.Provider, newSettings.ConnectionString);
                        var auditModel = GenerateModel(session, dataSource);
                        DeployReports(session, auditModel);
                    });
                }

                // Captured before IsTurnedOn is overwritten, so an ON record is logged only for an
                // off-to-on transition; re-saving already enabled settings logs nothing.
                var auditingWasEnabledEarlier = auditConfig.IsTurnedOn;
                auditConfig.IsTurnedOn = true;
                auditConfig.ExpiresAfter = newSettings.DaysToStoreData;
                auditConfig.DataProvider = newSettings.Provider;
                auditConfig.ConnectionString = newSettings.ConnectionString;
                // Registered before Save so any change the policy setup makes to auditConfig is
                // persisted along with the other settings.
                InsertCleanupPolicy(auditConfig);
                auditConfig.Save();

                if (!auditingWasEnabledEarlier)
                {
                    // IsTurnedOn is already true here, so LogAuditToggle writes the record.
                    LogAuditToggle(auditConfig, true);
                }
            }
            else
            {
                // Must run before IsTurnedOn is cleared, because LogAuditToggle skips logging when
                // auditing is off; disabling while already off logs nothing.
                LogAuditToggle(auditConfig, false);

                auditConfig.IsTurnedOn = false;
                RemoveCleanupPolicy(auditConfig);
                auditConfig.Save();
            }

            // Both branches succeed with 204 and no body.
            SetStatusCode(HttpStatusCode.NoContent);
            return null;
        }

        /// <summary>
        /// Writes a Switched record with details "Turned ON" or "Turned OFF" and a new GUID id, but
        /// only while the configuration says auditing is on.
        /// </summary>
        private void LogAuditToggle(AuditConfiguration auditConfig, bool enable)
        {
            if (!auditConfig.IsTurnedOn)
            {
                return;
            }

            var record = new AuditRecord {
              Id = Guid.NewGuid().ToString(),
              OperationContext = new ServiceOperationContext {
                ActionType = AuditActionType.Switched,
                Details = string.Format("Turned {0}", enable ? "ON" : "OFF"),
                RequestSource = AuditRequestSource.System,
                User = CurrentUser.IfNotNull(u => u.Name)
              }
            };
            // The record is handed to the auditing service.
            AuditingService.Log(record);
        }

        /// <summary>Enables auditing.</summary>
        /// <returns>errors occured on audit database schema validation</returns>
        private static AuditSchemaValidationError[] EnableAuditing(string provider, string connectionString, bool createSchema)
        {
            // The expected schema is chosen by the provider name.
            var auditSchema = AuditDatabaseSchemaFactory.CreateSchema(provider);

            var dataSource = new RelationalDataSource("audit", provider, connectionString);
            // The using block disposes the connection on both return paths.
            using (var dataConnection = dataSource.CreateConnection())
            {
                dataConnection.Open();

                // Materialized once so the errors can be both tested and returned without
                // validating again.
                var validationErrors = auditSchema.Validate(dataConnection).ToArray();
                // Apply runs when createSchema is set and every error is a missing table; since
                // All is true on an empty array, it also runs when createSchema is set and there
                // are no errors at all.
                if (validationErrors.All(x => x is MissingTableValidationError) && createSchema)
                {
                    auditSchema.Apply(dataConnection);
                }
                else
                {
                    // Reached for mixed errors, for missing tables without createSchema, or for no
                    // errors with createSchema false, where the empty array is returned.
                    return validationErrors;
                }

                // Closed explicitly only on the path that applied the schema.
                dataConnection.Close();
            }

            // An empty result tells the caller the audit database is usable.
            return new AuditSchemaValidationError[0];
        }

        private static JObject ValidationResult(AuditSchemaValidationError validationError)
        {
            // Starts from the error's serialized properties, then adds "type", the class name such
            // as MissingTableValidationError, and "message".
            var result = JObject.FromObject(validationError);
            result["type"] = validationError.GetType().Name;

            // Error types not matched below keep an empty message.
            var message = "";
            
            // The checks are not exclusive; if more than one matched, the last one would set the
            // message.
            if (validationError is MissingTableValidationError missingTableError)
            {
                message = string.Format(SR.AuditDatabaseSchema_MissingTableError, missingTableError.TableName);
            }

            if (validationError is MissingColumnValidationError missingColumnError)
            {
                message = string.Format(SR.AuditDatabaseSchema_MissingColumnError, missingColumnError.ColumnName, missingColumnError.TableName);
            }

            if (validationError is ColumnDataTypeMistmatchValidationError columnDataTypeMistmatchError)
            {
                message = string.Format(SR.AuditDatabaseSchema_ColumnDataTypeMistmatchError,
                    columnDataTypeMistmatchError.ColumnName, columnDataTypeMistmatchError.TableName,
                    columnDataTypeMistmatchError.ExpectedType, columnDataTypeMistmatchError.ActualType);
            }

            if (validationError is ColumnSizeMistmatchValidationError columnSizeMistmatchError)
            {
                message = string.Format(SR.AuditDatabaseSchema_ColumnSizeMistmatchError, columnSizeMistmatchError.ColumnName,
                    columnSizeMistmatchError.TableName, columnSizeMistmatchError.ExpectedSize, columnSizeMistmatchError.ActualSize);
            }

            result["message"] = message;

            return result;
        }

        /// <summary>Generates the audit model content.</summary>
        /// <param name="dataSource">The data source.</param>
        /// <param name="serviceProvider">The serviceProvider</param>
        /// <returns>The model content.</returns>
        private static byte[] GenerateAuditModelContent(DataSource dataSource, Servicing.IServiceProvider serviceProvider)
        {
            // The generator is tied to the fixed AuditConfiguration.SemanticModelId.
            var semanticModelGenerator = new AuditSemanticModelGenerator(serviceProvider, AuditConfiguration.SemanticModelId);
            var semanticModel = semanticModelGenerator.Generate(dataSource);

            var semanticModelDefinition = new SemanticModelDefinition(semanticModel);

            using (var stream = new MemoryStream())
            {
                semanticModelDefinition.Save(stream);

                stream.Position = 0;

                // ToArray returns the saved model definition as a byte array.
                return stream.ToArray();
            }
        }

        private static void DeployReports(IDocumentSession session, IDocumentEnvelope<Model> model)
        {
            // Reports are deployed one at a time, in the order BuiltinReports yields them.
            foreach (var reportInfo in BuiltinReports)
                DeployReport(session, model, reportInfo);
        }

        private static void DeployReport(IDocumentSession session,
                                         IDocumentEnvelope<Model> model,
                                         Tuple<string,byte[]> reportInfo)
        {
            // Item1 is the report name used for lookup; Item2 is the report content in bytes.
            var reportName = reportInfo.Item1;
            var reportData = reportInfo.Item2;

            // Looks up an existing report by exact name and takes the first match.
            var report = session.Reports().Find(r => r.Name == reportName).FirstOrDefault();
            if (report != null)
            {
                // For an existing report only its model version is updated and saved with a
                // comment naming that version; its content is left as is.
                var comment = string.Format(AuditReports.AuditReportModelVersionUpdated, model.Version);

                report.Value.ModelVersion = model.Version;

                session.Update(report.Id, report.Value, comment, true);
                session.ApplyChanges();

                return;
            }

            // A new report document is described from the bytes and given the built-in name, so a
            // later deployment finds it by name and takes the update path.
            var reportDocument = DescribeImpl.DescribeReport(reportData, null);
            reportDocument.Name = reportName;

            // The patcher adjusts the report against the session, and the patched content from
            // CommitChanges, not the raw reportData, is what gets stored.
            var reportPatcher = new ReportPatcher(reportDocument.Type, reportData, null, null);

            reportPatcher.PatchReport(session);

            var reportContent = reportPatcher.CommitChanges();

            // The content is written to the stream the collection provides, and the new document
            // id is returned.
            var id = session.Reports().Add(reportDocument, stream =>
            {
                stream.Write(reportContent, 0, reportContent.Length);
            });
            session.Unshare(id);
        }

        /// <summary>
        /// Each enumeration yields the same two name and content pairs as new tuples.
        /// </summary>
        private static IEnumerable<Tuple<string,byte[]>> BuiltinReports
        {
            get
            {
                yield return new Tuple<string,byte[]>(AuditReports.AuditingActivitySummaryReportName, AuditReports.Auditing_Activity_Summary);
                yield return new Tuple<string,byte[]>(AuditReports.AuditingAccessSummaryReportName, AuditReports.Auditing_Access_Summary);
            }
        }


        private void RemoveCleanupPolicy(AuditConfiguration auditConfig)
        {
            // Nothing to delete when no policy id is stored.
            if (string.IsNullOrEmpty(auditConfig.CleanupPolicyId))
                return;

            // The stored id must parse as a GUID, otherwise the Guid constructor throws; the id is
            // cleared only after deletion, so a failed deletion keeps it.
            Controller.DeletePolicy(AuthToken, new Guid(auditConfig.CleanupPolicyId));
            auditConfig.CleanupPolicyId = null;
        }

        #region Nested classes

        /// <summary>
        /// The shape returned by GetAuditSettings and read from the request body by
        /// UpdateAuditSettings.
        /// </summary>
        public class AuditSettingsContract
        {
            public bool Enabled { get; set; }
            public string Provider { get; set; }
            public string ConnectionString { get; set; }
            /// <summary>
            /// Must be positive when Enabled is true; it is not checked when disabling.
            /// </summary>
            public int DaysToStoreData { get; set; } 
        }

        #endregion
    }
}
