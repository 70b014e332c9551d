/*
 * Reads reports, data models, model drafts, themes, styles, resources, shared policy templates,
 * schedules, users, roles and their permissions from three SQLite databases and streams them as
 * one JSON document. The output is a single object whose "content" member holds one array per
 * collection. Export drives the run in a fixed order. It first loads every permission row into
 * in-memory lookups, then writes roles and users, then loads the resource-link table, and only
 * then writes the collections that read those links and permissions. Each collection writer runs
 * one query and turns every row into a record through CreateRecord, so all collections share the
 * same envelope around a collection-specific "Value" object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;

namespace Custom.DocStoreMigration
{
    /// <summary>
    /// Owns three open SQLite connections until Dispose. The permission and link lookups are
    /// rebuilt on each Export call, so Export must run them before any writer that reads them.
    /// </summary>
    sealed class SqLiteExporter : IDisposable
    {
        /// <summary>
        /// Written as "ContentType" for every stored item except resources, which carry their own
        /// MIME type.
        /// </summary>
        const string ContentTypeXml = "application/xml";
        /// <summary>
        /// Prefix that turns a user name into that user's personal role name, e.g. "u1" becomes
        /// "user$u1". The same prefix is used for role export, user role lists and owner
        /// permissions, so they have to stay equal for the names to match.
        /// </summary>
        const string UserRolePrefix = "user$";

        private readonly SQLiteConnection _storage;
        private readonly SQLiteConnection _securityDb;
        private readonly SQLiteConnection _scheduleDb;
        /// <summary>
        /// Links grouped by the Id of the object they start from. Filled by ReadResourceLinks and
        /// read by GetSubreports and GetAssemblyResourceId.
        /// </summary>
        private MultiDictionary<int, Link> _resourceLinks;
        /// <summary>
        /// Per-report role permissions parsed from "Report:&lt;int&gt;" resources. Keys are ints,
        /// so ids that don't parse never reach this map.
        /// </summary>
        private MultiDictionary<int, JObject> _reportPermissions;
        /// <summary>
        /// Per-model permissions keyed by the text after "Model:". The comparer ignores case.
        /// </summary>
        private MultiDictionary<string, JObject> _modelPermissions;
        private MultiDictionary<int, JObject> _sharedPolicyTemplatePermissions;
        /// <summary>
        /// Keyed by the text after "Schedule:". Matching ignores case, so GUID text in either case
        /// finds the schedule id produced in ExportReportSchedules.
        /// </summary>
        private MultiDictionary<string, JObject> _reportSchedulePermissions;
        /// <summary>
        /// Role-level permissions keyed by role name, case-insensitive. They come from the special
        /// fake resources and from any resource type not handled by the switch in ReadPermissions,
        /// and ExportRoles reads them.
        /// </summary>
        private MultiDictionary<string, JObject> _customPermissions;
        /// <summary>
        /// Sink for diagnostic text. The only caller is the user-data error handler in ExportUsers.
        /// </summary>
        private readonly Action<string> Log;

        /// <summary>
        /// All three connections are opened right away, so a bad connection string fails here, not
        /// during Export.
        /// </summary>
        public SqLiteExporter(string storageConnectionString, string securityDbConnectionString, string scheduleDbConnectionString, Action<string> log)
        {
            Log = log;
            _storage = new SQLiteConnection(storageConnectionString);
            _storage.Open();
            _securityDb = new SQLiteConnection(securityDbConnectionString);
            _securityDb.Open();
            _scheduleDb = new SQLiteConnection(scheduleDbConnectionString);
            _scheduleDb.Open();
        }

        /// <summary>
        /// Writes {"content": { ... }} to output. Call order matters: ReadPermissions must come
        /// before ExportRoles and the permission-carrying collections, and ReadResourceLinks must
        /// come before ExportReports, because both fill fields those writers read.
        /// </summary>
        public void Export(Stream output)
        {
            JsonWriter writer = new JsonTextWriter(new StreamWriter(output));
            writer.WriteStartObject();
            writer.WritePropertyName("content");
            writer.WriteStartObject();

            // Fills the permission lookups from the security database. ExportRoles needs
            // _customPermissions, and reports, models, templates and schedules need their maps.
            ReadPermissions();

            // The "$roles" array holds both named roles and one personal "user$" role per user
            // (see ExportRoles).
            ExportCollection(writer, "$roles", ExportRoles);
            ExportCollection(writer, "users", ExportUsers);

            // Must come before ExportReports. GetSubreports and GetAssemblyResourceId read
            // _resourceLinks and would fail on a null field otherwise.
            ReadResourceLinks();

            ExportCollection(writer, "resources", ExportResources);
            ExportCollection(writer, "themes", ExportThemes);
            ExportCollection(writer, "reportstyles", ExportStyles);
            ExportCollection(writer, "reports", ExportReports);
            ExportCollection(writer, "models", ExportModels);
            ExportCollection(writer, "modeldrafts", ExportModelDrafts);
            ExportCollection(writer, "sharedpolicytemplates", ExportSharedPolicyTemplates);
            ExportCollection(writer, "reportschedules", ExportReportSchedules);

            writer.WriteEndObject();
            writer.WriteEndObject();

            // Flush pushes the buffered text into output. The writers are not closed here, so
            // output stays open for the caller.
            writer.Flush();
        }

        /// <summary>
        /// Wraps one collection writer so it emits "name": [ ... ]. The exporter must write only
        /// whole array elements.
        /// </summary>
        private static void ExportCollection(JsonWriter writer, string collectionName, Action<JsonWriter> exporter)
        {
            writer.WritePropertyName(collectionName);
            writer.WriteStartArray();
            exporter(writer);
            writer.WriteEndArray();
        }

        /// <summary>
        /// The DBVersion table picks the path: above 11, reports are read through ReportVersion and
        /// ReportData and get one record per version; otherwise each Report row becomes one record
        /// with version 1.
        /// </summary>
        private void ExportReports(JsonWriter writer)
        {
            int dbVersion = ReadDbVersion();
            if (dbVersion > 11)
            {
                ExportReportsVersioned(writer);
                return;
            }

            ExportReportsNoVersions(writer);
        }

        /// <summary>
        /// Older schema: the report body sits in the Report row itself, so each report yields
        /// exactly one record with an empty comment.
        /// </summary>
        private void ExportReportsNoVersions(JsonWriter writer)
        {
            DoQuery(
                @"SELECT [Id], [Type], [Name], [Description], [CreationDate], [CreatedBy], [ModifiedDate], [ModifiedBy], 
					[ModelId], [ModelVersion], [IsParametrized], [ThemeId], [Report]
				FROM [Report]",
                reader =>
            {
                int reportId = reader.GetInt32(0);
                int reportType = reader.GetIntSafe(1);
                string reportName = reader.GetStringSafe(2);
                string reportDescription = reader.GetStringSafe(3);
                DateTime created = reader.GetDateTimeSafe(4);
                string createdBy = reader.GetStringSafe(5);
                DateTime modified = reader.GetDateTimeSafe(6);
                string modifiedBy = reader.GetStringSafe(7);
                string modelId = reader.GetStringSafe(8);
                int modelVersion = reader.GetIntSafe(9);
                bool isParametrized = reader.GetBoolSafe(10);
                int themeId = reader.GetIntSafe(11);
                byte[] reportData = ReadBytes(reader, 12);
                // ThemeId is always given the "$" prefix, e.g. 3 becomes "$3". The owner
                // permission is added for the report's CreatedBy unless GetPermissions skips it.
                JObject record = CreateRecord(
                    id: FormatId(reportId),
                    version: 1,
                    created: created,
                    createdBy: createdBy,
                    modified: modified,
                    modifiedBy: modifiedBy,
                    comment: "",
                    value: new JObject(
                        new JProperty("Name", reportName),
                        new JProperty("Description", reportDescription),
                        new JProperty("Type", ConvertReportType(reportType)),
                        new JProperty("ThemeId", FormatId(themeId)),
                        new JProperty("IsParametrized", isParametrized),
                        new JProperty("ModelId", modelId),
                        new JProperty("ModelVersion", modelVersion),
                        new JProperty("SubreportIds", GetSubreports(reportId)),
                        new JProperty("AssemblyResourceId", GetAssemblyResourceId(reportId)),
                        new JProperty("ContentType", ContentTypeXml),
                        new JProperty("$data", reportData)),
                    permissions: GetPermissions(_reportPermissions, reportId, createdBy).ToJArray()
                );
                record.WriteTo(writer);
            });
        }

        /// <summary>
        /// Emits one record per report version. Rows must arrive sorted by report id and version,
        /// because the lambda detects a new report only when the id changes from the previous row.
        /// </summary>
        private void ExportReportsVersioned(JsonWriter writer)
        {
            // State carried across rows of the lambda: the current report id, the first version's
            // creation date and creator, and a running version counter.
            int reportId = 0;
            DateTime reportCreated = default(DateTime);
            string reportCreatedBy = "";
            int version = 0;
            DoQuery(
                @"SELECT [Report].[Id], [Type], [Name], [Description], [Version], [Comment], 
					[CreationDate], [CreatedBy], [ModelId], [ModelVersion], [IsParametrized], [ThemeId], [ReportData].[Data] 
				FROM [Report] JOIN [ReportVersion] on [Report].[Id] = [ReportVersion].[ReportId]
				JOIN [ReportData] on [ReportVersion].[Data] = [ReportData].[Id]
				ORDER BY [Report].[Id], [Version] ASC",
                reader =>
            {
                int id = reader.GetInt32(0);
                int type = reader.GetIntSafe(1);
                string name = reader.GetStringSafe(2);
                string description = reader.GetStringSafe(3);
                string comment = reader.GetStringSafe(5);
                DateTime date = reader.GetDateTimeSafe(6);
                string createdBy = reader.GetStringSafe(7);
                string modelId = reader.GetStringSafe(8);
                int modelVersion = reader.GetIntSafe(9);
                bool isParametrized = reader.GetBoolSafe(10);
                int themeId = reader.GetIntSafe(11);
                byte[] data = ReadBytes(reader, 12);
                // Worked trace for rows (5,v1), (5,v2), (7,v1). Row 1: counter 0→1, id changes,
                // counter reset to 1. Row 2: counter 2, same id. Row 3: counter 3, id changes,
                // reset to 1. The numbering comes from row order, not from the [Version] column,
                // which is not read.
                version++;

                // On a new report, the creation date and creator of its first version become
                // Created and CreatedBy for all of its later versions. Modified and ModifiedBy
                // always come from the current row.
                if (reportId != id)
                {
                    reportId = id;
                    reportCreated = date;
                    reportCreatedBy = createdBy;
                    version = 1;
                }
                JObject record = CreateRecord(
                    id: FormatId(reportId),
                    version: version,
                    created: reportCreated,
                    createdBy: reportCreatedBy,
                    modified: date,
                    modifiedBy: createdBy,
                    comment: comment,
                    value: new JObject(
                        new JProperty("Name", name),
                        new JProperty("Description", description),
                        new JProperty("Type", ConvertReportType(type)),
                        new JProperty("ThemeId", FormatId(themeId)),
                        new JProperty("IsParametrized", isParametrized),
                        new JProperty("ModelId", modelId),
                        new JProperty("ModelVersion", modelVersion),
                        new JProperty("SubreportIds", GetSubreports(id)),
                        new JProperty("AssemblyResourceId", GetAssemblyResourceId(id)),
                        new JProperty("ContentType", ContentTypeXml),
                        new JProperty("$data", data)),
                    permissions: GetPermissions(_reportPermissions, id, reportCreatedBy).ToJArray()
                );
                record.WriteTo(writer);
            });
        }

        /// <summary>
        /// Returns the stored permissions for id, plus "user$&lt;owner&gt;" with "All" when owner
        /// is non-empty and differs from one fixed name. Concat builds a new sequence, so the
        /// stored list is never changed. Get yields an empty sequence for ids with no rows.
        /// </summary>
        private static IEnumerable<JObject> GetPermissions<TId>(MultiDictionary<TId, JObject> permissionsDict, TId id, string owner)
        {
            var permissions = permissionsDict.Get(id);
            if (!string.IsNullOrEmpty(owner) && owner != "GrapeCity Inc.")
            {
                var ownerPermission = JPermission(UserRolePrefix + owner, "All");
                permissions = permissions.Concat(new[] { ownerPermission });
            }

            return permissions;
        }

        /// <summary>
        /// Returns the first link from report id to a Resource named "assembly", or null when there
        /// is none. A null becomes a JSON null value for "AssemblyResourceId".
        /// </summary>
        private int? GetAssemblyResourceId(int id)
        {
            // The Type check is needed because _resourceLinks is keyed only by numeric Id, so
            // links from other object types with the same number share the key.
            int? assemblyResourceId = _resourceLinks.Get(id).Where(x => x.Type == LinkType.Report && x.LinkName == "assembly" && x.RelatedType == LinkType.Resource).Select(x => (int?)x.RelatedId).FirstOrDefault();
            return assemblyResourceId;
        }

        /// <summary>
        /// Collects "subreport" links from report id to other reports as "$"-prefixed ids, e.g.
        /// links to 8 and 9 give ["$8","$9"]. With no links it gives an empty array.
        /// </summary>
        private JArray GetSubreports(int id)
        {
            var subreports = _resourceLinks.Get(id).Where(x => x.Type == LinkType.Report && x.LinkName == "subreport" && x.RelatedType == LinkType.Report).Select(x => FormatId(x.RelatedId)).Cast<object>().ToArray();
            return new JArray(subreports);
        }

        /// <summary>
        /// Same grouping as ExportReportsVersioned, keyed by the string model id. The first state
        /// value is "", so a model whose id is empty would not trigger a reset on its first row.
        /// The counter still reaches 1 in that case, because it starts at 0.
        /// </summary>
        private void ExportModels(JsonWriter writer)
        {
            string modelId = "";
            DateTime modelCreated = default(DateTime);
            string modelCreatedBy = "";
            int version = 0;
            DoQuery(
            @"SELECT [ModelVersion].[Id], [Version], [Name], [Comment], [Date], [CreatedBy], [ModelData].[Data]
				FROM [ModelVersion] JOIN [ModelData] on [ModelVersion].[Data] = [ModelData].[Id]
				ORDER BY [ModelVersion].[Id], [Version] ASC",
                reader =>
                {
                    string id = reader.GetStringSafe(0);
                    string name = reader.GetStringSafe(2);
                    string comment = reader.GetStringSafe(3);
                    DateTime date = reader.GetDateTimeSafe(4);
                    string createdBy = reader.GetStringSafe(5);
                    byte[] data = ReadBytes(reader, 6);
                    version++;

                    if (modelId != id)
                    {
                        modelId = id;
                        modelCreated = date;
                        modelCreatedBy = createdBy;
                        version = 1;
                    }
                    // Top-level Id is "$"+id, while Value.Id keeps the raw model id. Permissions
                    // are looked up by the raw id, which must match the text after "Model:" in the
                    // security database, ignoring case.
                    JObject record = CreateRecord(
                        id: FormatId(modelId),
                        version: version,
                        created: modelCreated,
                        createdBy: modelCreatedBy,
                        modified: date,
                        modifiedBy: createdBy,
                        comment: comment,
                        value: new JObject(
                            new JProperty("Id", modelId), 
                            new JProperty("Name", name),
                            new JProperty("ContentType", ContentTypeXml),
                            new JProperty("$data", data)),
                        permissions: GetPermissions(_modelPermissions, modelId, modelCreatedBy).ToJArray()
                    );
                    record.WriteTo(writer);
                });
        }

        /// <summary>
        /// Drafts get an empty id, so CreateRecord leaves out the top-level Id. The draft id is
        /// kept only in Value.Id. No permissions are attached.
        /// </summary>
        private void ExportModelDrafts(JsonWriter writer)
        {
            DoQuery(
                @"SELECT [Id], [User], [Name], [CreationDate], [ModifiedDate], [Model] FROM [ModelDraft]",
                reader =>
                {
                    string id = reader.GetStringSafe(0);
                    string user = reader.GetStringSafe(1);
                    string nam = reader.GetStringSafe(2);
                    DateTime created = reader.GetDateTimeSafe(3);
                    DateTime modified = reader.GetDateTimeSafe(4);
                    byte[] data = ReadBytes(reader, 5);
                    JObject record = CreateRecord(
                        id: "",
                        version: 1,
                        created: created,
                        createdBy: user,
                        modified: modified,
                        modifiedBy: user,
                        comment: "",
                        value: new JObject(
                            new JProperty("Id", id),
                            new JProperty("Name", nam),
                            new JProperty("User", user),
                            new JProperty("ContentType", ContentTypeXml),
                            new JProperty("$data", data))
                    );
                    record.WriteTo(writer);
                });
        }

        /// <summary>
        /// Colours come out as ints and font settings as strings, straight from the Theme row. The
        /// XML body goes out as "$data".
        /// </summary>
        private void ExportThemes(JsonWriter writer)
        {
            DoQuery(
                                @"SELECT [id], [Name], [Theme], [CreationDate], [CreatedBy], [ModifiedDate], [ModifiedBy], 
					[Dark1], [Light1], 
					[Dark2], [Light2], 
					[Accent1], [Accent2], [Accent3], [Accent4], [Accent5],[Accent6],
					[MajorFontFamily], [MajorFontSize], [MajorFontStyle], [MajorFontWeight], 
					[MinorFontFamily], [MinorFontSize], [MinorFontStyle], [MinorFontWeight], 
					[IsDefault]
				FROM [Theme]",
            reader =>
            {
                int id = reader.GetInt32(0);
                string name = reader.GetStringSafe(1);
                byte[] themeDef = ReadBytes(reader, 2);
                DateTime created = reader.GetDateTimeSafe(3);
                string createdBy = reader.GetStringSafe(4);
                DateTime modified = reader.GetDateTimeSafe(5);
                string modifiedBy = reader.GetStringSafe(6);
                int dark1 = reader.GetIntSafe(7);
                int light1 = reader.GetIntSafe(8);
                int dark2 = reader.GetIntSafe(9);
                int light2 = reader.GetIntSafe(10);
                int accent1 = reader.GetIntSafe(11);
                int accent2 = reader.GetIntSafe(12);
                int accent3 = reader.GetIntSafe(13);
                int accent4 = reader.GetIntSafe(14);
                int accent5 = reader.GetIntSafe(15);
                int accent6 = reader.GetIntSafe(16);
                string majorFontFamily = reader.GetStringSafe(17);
                string majorFontSize = reader.GetStringSafe(18);
                string majorFontStyle = reader.GetStringSafe(19);
                string majorFontWeight = reader.GetStringSafe(20);
                string minorFontFamily = reader.GetStringSafe(21);
                string minorFontSize = reader.GetStringSafe(22);
                string minorFontStyle = reader.GetStringSafe(23);
                string minorFontWeight = reader.GetStringSafe(24);
                bool isDefault = reader.GetBoolean(25);
                JObject record = CreateRecord(
                    id: FormatId(id),
                    version: 1,
                    created: created,
                    createdBy: createdBy,
                    modified: modified,
                    modifiedBy: modifiedBy,
                    comment: "",
                    value: new JObject(
                        new JProperty("Name", name),
                        new JProperty("Dark1", dark1),
                        new JProperty("Light1", light1),
                        new JProperty("Dark2", dark2),
                        new JProperty("Light2", light2),
                        new JProperty("Accent1", accent1),
                        new JProperty("Accent2", accent2),
                        new JProperty("Accent3", accent3),
                        new JProperty("Accent4", accent4),
                        new JProperty("Accent5", accent5),
                        new JProperty("Accent6", accent6),
                        new JProperty("MajorFontFamily", majorFontFamily),
                        new JProperty("MajorFontSize", majorFontSize),
                        new JProperty("MajorFontStyle", majorFontStyle),
                        new JProperty("MajorFontWeight", majorFontWeight),
                        new JProperty("MinorFontFamily", minorFontFamily),
                        new JProperty("MinorFontSize", minorFontSize),
                        new JProperty("MinorFontStyle", minorFontStyle),
                        new JProperty("MinorFontWeight", minorFontWeight),
                        new JProperty("IsDefault", isDefault),
                        new JProperty("ContentType", ContentTypeXml),
                        new JProperty("$data", themeDef))
                );
                record.WriteTo(writer);
            });
        }

        /// <summary>
        /// Styles carry only name and body. The body is read the same way as theme bodies.
        /// </summary>
        private void ExportStyles(JsonWriter writer)
        {
            DoQuery(
                                @"SELECT [id], [Name], [Style], [CreationDate], [CreatedBy], [ModifiedDate], [ModifiedBy] FROM [Style]",
            reader =>
            {
                int id = reader.GetInt32(0);
                string name = reader.GetStringSafe(1);
                byte[] themeDef = ReadBytes(reader, 2);
                DateTime created = reader.GetDateTimeSafe(3);
                string createdBy = reader.GetStringSafe(4);
                DateTime modified = reader.GetDateTimeSafe(5);
                string modifiedBy = reader.GetStringSafe(6);
                JObject record = CreateRecord(
                    id: FormatId(id),
                    version: 1,
                    created: created,
                    createdBy: createdBy,
                    modified: modified,
                    modifiedBy: modifiedBy,
                    comment: "",
                    value: new JObject(
                        new JProperty("Name", name),
                        new JProperty("ContentType", ContentTypeXml),
                        new JProperty("$data", themeDef))
                );
                record.WriteTo(writer);
            });
        }

        /// <summary>
        /// Unlike the other collections, the body here comes from GetValue cast to byte[], not from
        /// ReadBytes. That needs the provider to return a byte array for this column.
        /// </summary>
        private void ExportSharedPolicyTemplates(JsonWriter writer)
        {
            DoQuery(
                @"SELECT [Id], [Name], [Description], [CreationDate], [CreatedBy], [ModifiedDate], [ModifiedBy], [Data] FROM [SharedPolicyTemplate]",
            reader =>
            {
                int id = reader.GetInt32(0);
                string name = reader.GetStringSafe(1);
                string description = reader.GetStringSafe(2);
                DateTime created = reader.GetDateTimeSafe(3);
                string createdBy = reader.GetStringSafe(4);
                DateTime modified = reader.GetDateTimeSafe(5);
                string modifiedBy = reader.GetStringSafe(6);
                byte[] data = (byte[])reader.GetValue(7);
                JObject record = CreateRecord(
                    id: FormatId(id),
                    version: 1,
                    created: created,
                    createdBy: createdBy,
                    modified: modified,
                    modifiedBy: modifiedBy,
                    comment: "",
                    value: new JObject(
                        new JProperty("Name", name),
                        new JProperty("Description", description),
                        new JProperty("ContentType", ContentTypeXml),
                        new JProperty("$data", data)),
                    permissions: GetSharedPolicyTemplatePermissions(id, createdBy)
                );
                record.WriteTo(writer);
            });
        }

        /// <summary>
        /// Adds "Everyone" with "Read" unless some permission already names the role "Everyone",
        /// compared ignoring case. For example, stored [Admins/Modify] with creator "u1" gives
        /// Admins/Modify, user$u1/All and Everyone/Read.
        /// </summary>
        private JArray GetSharedPolicyTemplatePermissions(int id, string createdBy)
        {
            // ToList materialises the lazy sequence from GetPermissions so it can be checked and
            // extended.
            var permissions = GetPermissions(_sharedPolicyTemplatePermissions, id, createdBy).ToList();

            var hasRolePermissions = permissions.Any(perm => string.Equals(perm.Value<string>("Role"), "Everyone", StringComparison.OrdinalIgnoreCase));

            if (!hasRolePermissions)
            {
                permissions.Add(JPermission("Everyone", "Read"));
            }
            return permissions.ToJArray();
        }

        /// <summary>
        /// Reads schedule policies with [Type] = 0 from the schedule database. Every value except
        /// Id is written into Value as well as the envelope.
        /// </summary>
        private void ExportReportSchedules(JsonWriter writer)
        {
            DoScheduleDbQuery(
                @"SELECT [Policy].[Id], [Name], [CreationDate], [CreatedBy], [ModifiedDate], [ModifiedBy], [TargetId], [SharedPolicyTemplateId], [Enabled]
					FROM [Policy] JOIN [Schedule] on [Policy].[ScheduleId] = [Schedule].[Id]
					WHERE [Type] = 0",
            reader =>
            {
                Guid idGuid = reader.GetGuid(0);
                // The "D" format is 32 hex digits in 8-4-4-4-12 groups with hyphens. This string
                // is both the record id and the permission lookup key.
                string id = idGuid.ToString("D");
                string name = reader.GetStringSafe(1);
                DateTime created = reader.GetDateTimeSafe(2);
                string createdBy = reader.GetStringSafe(3);
                DateTime modified = reader.GetDateTimeSafe(4);
                string modifiedBy = reader.GetStringSafe(5);
                string targetId = reader.GetStringSafe(6);
                string sharedPolicyTemplateId = reader.GetStringSafe(7);
                // Enabled is true only when the column equals exactly 1. Any other number, 2 for
                // instance, counts as false.
                bool enabled = reader.GetIntSafe(8) == 1;
                // A policy without a shared template is skipped. The return ends only this row's
                // handler, and the query goes on with the next row.
                if (string.IsNullOrEmpty(sharedPolicyTemplateId))
                {
                    return;
                }
                JObject record = CreateRecord(
                    id: FormatId(id),
                    version: 1,
                    created: created,
                    createdBy: createdBy,
                    modified: modified,
                    modifiedBy: modifiedBy,
                    comment: "",
                    value: new JObject(
                        new JProperty("Id", id),
                        new JProperty("TemplateId", FormatId(sharedPolicyTemplateId)),
                        new JProperty("Name", name),
                        new JProperty("ReportId", FormatId(targetId)),
                        new JProperty("Modified", modified),
                        new JProperty("ModifiedBy", modifiedBy),
                        new JProperty("Created", created),
                        new JProperty("CreatedBy", createdBy),
                        new JProperty("Enabled", enabled)),
                    permissions : GetPermissions(_reportSchedulePermissions, id, createdBy).ToJArray()
                );
                record.WriteTo(writer);
            });
        }

        /// <summary>
        /// MimeType is written twice, as "MimeType" and as "ContentType". Resources get no
        /// permissions.
        /// </summary>
        private void ExportResources(JsonWriter writer)
        {
            DoQuery(
                @"SELECT [Id], [Name], [CreationDate], [CreatedBy], [ModifiedDate], [ModifiedBy], [MIMEType], [Resource] FROM [Resource]",
            reader =>
            {
                int id = reader.GetInt32(0);
                string name = reader.GetStringSafe(1);
                DateTime created = reader.GetDateTimeSafe(2);
                string createdBy = reader.GetStringSafe(3);
                DateTime modified = reader.GetDateTimeSafe(4);
                string modifiedBy = reader.GetStringSafe(5);
                string mimeType = reader.GetStringSafe(6);
                byte[] content = ReadBytes(reader, 7);
                JObject record = CreateRecord(
                    id: FormatId(id),
                    version: 1,
                    created: created,
                    createdBy: createdBy,
                    modified: modified,
                    modifiedBy: modifiedBy,
                    comment: "",
                    value: new JObject(
                        new JProperty("Name", name),
                        new JProperty("MimeType", mimeType),
                        new JProperty("ContentType", mimeType),
                        new JProperty("$data", content))
                );
                record.WriteTo(writer);
            });
        }

        /// <summary>
        /// Builds every permission lookup from the [Permissions] table. Resource strings have the
        /// form "Type:Id": "Report:12" goes to _reportPermissions[12], and "Schedule:&lt;guid&gt;"
        /// to _reportSchedulePermissions. Rows with other types become role-level entries. The maps
        /// are created fresh each call, so a second Export call does not duplicate entries.
        /// </summary>
        private void ReadPermissions()
        {
            _reportPermissions = new MultiDictionary<int, JObject>();
            _modelPermissions = new MultiDictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
            _sharedPolicyTemplatePermissions = new MultiDictionary<int, JObject>();
            _reportSchedulePermissions = new MultiDictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
            _customPermissions = new MultiDictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
            DoSecurityDbQuery(
                @"SELECT [Resource], [Rolename], [Permission] FROM [Permissions]",
            reader =>
            {
                string resource = reader.GetStringSafe(0);
                string role = reader.GetStringSafe(1);
                // ToArray materialises the iterator once, because the array is read again by
                // Contains and by the Select helpers.
                var resolvedPermission = ConvertPermission(reader.GetIntSafe(2)).ToArray();
                if (string.IsNullOrEmpty(resource)) return;

                // This special resource does not belong to one object. It becomes a role-level
                // "reportschedules" right: "Create" when the mask includes Read, else "None". For
                // example, mask 1 gives Create and mask 2 gives None.
                if (resource == "Report:FakeScheduleId")
                {
                    bool hasReadPermission = resolvedPermission.Contains("Read");
                    _customPermissions.Add(role, JRolePermission("reportschedules", hasReadPermission ? "Create" : "None"));
                    return;
                }
                // Either special model resource grants or denies creation of both "reports" and
                // "temporarydocuments" for the role. When both rows exist for one role, both pairs
                // are added.
                if (resource == "Model:ARFakeModelId" || resource == "Model:DDRFakeModel")
                {
                    bool hasReadPermission = resolvedPermission.Contains("Read");
                    _customPermissions.Add(role, JRolePermission("reports", hasReadPermission ? "Create" : "None"));
                    _customPermissions.Add(role, JRolePermission("temporarydocuments", hasReadPermission ? "Create" : "None"));
                    return;
                }
                // Only the first two parts count: "Model:a:b" gives id "a". A resource with no
                // colon keeps its whole text as the type and gets an empty id.
                string[] tokens = resource.Split(':');
                string type = tokens[0];
                string id = tokens.Length > 1 ? tokens[1] : string.Empty;
                switch (type)
                {
                    case "Report":
                        int reportId;
                        // Report and template ids must parse as int. A row like "Report:abc" is
                        // dropped without a message.
                        if (!int.TryParse(id, out reportId)) return;
                        _reportPermissions.AddRange(reportId, PermissionsJObjects(role, resolvedPermission));
                        break;
                    case "Model":
                        _modelPermissions.AddRange(id, PermissionsJObjects(role, resolvedPermission));
                        break;
                    case "SharedPolicyTemplate":
                        int templateId;
                        if (!int.TryParse(id, out templateId)) return;
                        _sharedPolicyTemplatePermissions.AddRange(templateId, PermissionsJObjects(role, resolvedPermission));
                        break;
                    case "Schedule":
                        _reportSchedulePermissions.AddRange(id, PermissionsJObjects(role, resolvedPermission));
                        break;
                    default:
                        // Unknown types keep the full resource string as "Object", with one entry
                        // per operation name.
                        _customPermissions.AddRange(role, RolePermissions(resource, resolvedPermission));
                        break;
                }
            });
        }

        /// <summary>
        /// One {"Object","Ops"} entry per operation, e.g. ("X",["Read","Modify"]) gives two
        /// entries.
        /// </summary>
        private static IEnumerable<JObject> RolePermissions(string resource, IEnumerable<string> operations)
        {
            return operations.Select(operation => JRolePermission(resource, operation));
        }

        private static JObject JRolePermission(string resource, string operations)
        {
            return new JObject(new JProperty("Object", resource), new JProperty("Ops", operations));
        }

        /// <summary>
        /// One {"Role","Operations"} entry per operation name for the given role.
        /// </summary>
        private static IEnumerable<JObject> PermissionsJObjects(string role, IEnumerable<string> permissions)
        {
            return permissions.Select(p => JPermission(role, p));
        }

        private static JObject JPermission(string role, string operations)
        {
            return new JObject(new JProperty("Role", role), new JProperty("Operations", operations));
        }

        /// <summary>
        /// Decodes the low three bits of the mask. 7 (or any value whose low bits are 7, such as
        /// 15) gives only "All". 3 gives "Modify","Read". 5 gives "Read","ChangePermission". 0
        /// gives nothing, so such a row adds no permissions.
        /// </summary>
        private static IEnumerable<string> ConvertPermission(int permission)
        {
            // Full combines all three bits, so this test passes only when all three are set.
            // Partial masks fall through to the single-bit checks.
            if ((byte)Permissions.Full == (permission & (byte)Permissions.Full))
            {
                yield return "All";
            }
            else
            {
                if ((byte)Permissions.Modify == (permission & (byte)Permissions.Modify))
                {
                    yield return "Modify";
                }
                if ((byte)Permissions.Read == (permission & (byte)Permissions.Read))
                {
                    yield return "Read";
                }
                if ((byte)Permissions.ChangePermission == (permission & (byte)Permissions.ChangePermission))
                {
                    yield return "ChangePermission";
                }
            }
        }

        /// <summary>
        /// Writes two kinds of role into the same "$roles" array. First come named roles with their
        /// role-level permissions. Then comes one "UserRole" per user, named "user$"+username, with
        /// an empty permission list.
        /// </summary>
        private void ExportRoles(JsonWriter writer)
        {
            DoSecurityDbQuery(
                @"SELECT [Rolename] FROM [Roles]",
                reader =>
                {
                    string name = reader.GetStringSafe(0);
                    // The lookup ignores case because _customPermissions was built with
                    // OrdinalIgnoreCase. A role with no entries gets an empty array.
                    var customPermissions = _customPermissions.Get(name);
                    JObject record = new JObject(
                        new JProperty("Value",
                            new JObject(
                                new JProperty("Name", name),
                                new JProperty("Type", "Role"),
                                new JProperty("Permissions", customPermissions.Cast<object>().ToArray()))));
                    record.WriteTo(writer);
                });
            DoSecurityDbQuery(
                @"SELECT [Username] FROM [Users]",
                reader =>
                {
                    string name = reader.GetStringSafe(0);
                    JObject record = new JObject(
                        new JProperty("Value",
                            new JObject(
                                new JProperty("Name", UserRolePrefix + name),
                                new JProperty("Type", "UserRole"),
                                new JProperty("Permissions", new JArray()))));
                    record.WriteTo(writer);
                });
        }

        /// <summary>
        /// Writes one record per user with no Id and no permissions. Roles are the user's
        /// memberships plus the personal "user$" role, which matches the names ExportRoles writes.
        /// </summary>
        private void ExportUsers(JsonWriter writer)
        {
            MultiDictionary<string, string> userRoles = ReadUserRoles();
            DoSecurityDbQuery(
                @"SELECT [Username], [Email], [Comment], [Password],
					[IsApproved], [LastLoginDate], [CreationDate], [IsLockedOut], [LastLockedOutDate],
					[FailedPasswordAttemptCount], [FailedPasswordAttemptWindowStart]
					FROM [Users]",
                reader =>
                {
                    string userName = reader.GetStringSafe(0);
                    string email = reader.GetStringSafe(1);
                    string comment = reader.GetStringSafe(2);
                    string password = reader.GetStringSafe(3);
                    bool isApproved = reader.GetBoolSafe(4);
                    DateTime lastLogin = reader.GetDateTimeSafe(5);
                    DateTime creationDate = reader.GetDateTimeSafe(6);
                    bool isLockedOut = reader.GetBoolSafe(7);
                    DateTime lastLockout = reader.GetDateTimeSafe(8);
                    int failedPasswordAttempts = reader.GetIntSafe(9);
                    DateTime failedPasswordAttemptWindowStart = reader.GetDateTimeSafe(10);
                    // Lookup by user name is case-sensitive, because ReadUserRoles uses the
                    // default comparer.
                    var roles = userRoles.Get(userName).Concat(new[] { UserRolePrefix + userName });
                    JObject userData = new JObject();
                    // Failures while reading user data are logged and not rethrown. The user is
                    // still written, with whatever keys were collected before the error.
                    try
                    {
                        // Only the rows of this user are taken. For duplicate keys, the first row
                        // read wins.
                        DoSecurityDbQuery(
                            @"SELECT [Key], [Data], [Username] FROM [UserData]",
                            r =>
                            {
                                string name = r.GetStringSafe(0);
                                if (string.IsNullOrEmpty(name) || r.GetStringSafe(2) != userName || userData.Cast<JProperty>().Any(p => p.Name == name))
                                    return;

                                userData.Add(new JProperty(name, r.GetValue(1)));
                            });
                    }
                    catch (Exception ex)
                    {
                        Log(string.Format("Inner exception reading user data: {0}", ex.Message));
                        Log(ex.StackTrace);
                    }
                    // Both Created and Modified take the account creation date, and the creator
                    // fields are empty.
                    JObject record = CreateRecord(
                        id: "",
                        version: 1,
                        created: creationDate,
                        createdBy: "",
                        modified: creationDate,
                        modifiedBy: "",
                        comment: "",
                        value: new JObject(
                            new JProperty("Name", userName),
                            new JProperty("Email", email),
                            new JProperty("Roles", roles.Cast<object>().ToArray()),
                            new JProperty("Comment", comment),
                            new JProperty("Password", password),
                            new JProperty("IsApproved", isApproved),
                            new JProperty("IsLockedOut", isLockedOut),
                            new JProperty("LastLoginTime", lastLogin),
                            new JProperty("LastLockedOutTime", lastLockout),
                            new JProperty("FailedPasswordAttempts", failedPasswordAttempts),
                            new JProperty("FailedPasswordAttemptWindowStart", failedPasswordAttemptWindowStart),
                            new JProperty("UserData", userData))
                    );
                    record.WriteTo(writer);
                });
        }

        /// <summary>
        /// Maps user name to role names, case-sensitive. A user listed twice with the same role
        /// gets that role twice.
        /// </summary>
        private MultiDictionary<string, string> ReadUserRoles()
        {
            MultiDictionary<string, string> userRoles = new MultiDictionary<string, string>();
            DoSecurityDbQuery(
                @"SELECT [Username], [Rolename] FROM [UsersInRoles]",
                reader =>
                {
                    string userName = reader.GetStringSafe(0);
                    string role = reader.GetStringSafe(1);
                    userRoles.Add(userName, role);
                });
            return userRoles;
        }

        /// <summary>
        /// Loads every ResourceLink row keyed by its source Id. The link types come from integer
        /// columns cast straight to LinkType.
        /// </summary>
        private void ReadResourceLinks()
        {
            _resourceLinks = new MultiDictionary<int, Link>();
            DoQuery(
                @"SELECT [Id], [Type], [RelatedId], [RelatedType], [LinkName] FROM [ResourceLink]",
                reader =>
                {
                    var link = new Link {
                        Id = reader.GetInt32(0),
                        Type = (LinkType)reader.GetInt32(1),
                        RelatedId = reader.GetInt32(2),
                        RelatedType = (LinkType)reader.GetInt32(3),
                        LinkName = reader.GetStringSafe(4)
                    };
                    _resourceLinks.Add(link.Id, link);
                });
        }

        /// <summary>
        /// ExecuteScalar returns the first column of the first row. An empty table gives null,
        /// Convert.ToInt32 turns that into 0, and 0 selects the unversioned report path.
        /// </summary>
        int ReadDbVersion()
        {
            using( SQLiteCommand command = new SQLiteCommand(@"SELECT [Version] FROM [DBVersion]", _storage))
            {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        private void DoQuery(string query, Action<IDataReader> rowHandler)
        {
            DoQuery(_storage, query, rowHandler);
        }

        private void DoSecurityDbQuery(string query, Action<IDataReader> rowHandler)
        {
            DoQuery(_securityDb, query, rowHandler);
        }

        private void DoScheduleDbQuery(string query, Action<IDataReader> rowHandler)
        {
            DoQuery(_scheduleDb, query, rowHandler);
        }

        /// <summary>
        /// Runs one query and calls rowHandler once per row. The command and reader are disposed
        /// afterwards, so handlers must copy out any values they need and not keep the reader.
        /// </summary>
        private void DoQuery(SQLiteConnection db, string query, Action<IDataReader> rowHandler)
        {
            using (SQLiteCommand command = new SQLiteCommand(query, db))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    rowHandler(reader);
                }
            }
        }

        /// <summary>
        /// Builds the shared envelope in this order: Id, Version, Created, CreatedBy, Modified,
        /// ModifiedBy, Comment, Permissions, Value. Id is left out when empty or null, and
        /// Permissions is left out when null, as it is for users, drafts, themes, styles and
        /// resources.
        /// </summary>
        private static JObject CreateRecord(string id, int version, DateTime created, string createdBy, DateTime modified, string modifiedBy, string comment, JObject value, JArray permissions = null)
        {
            JObject mainObj = new JObject();
            if (!string.IsNullOrEmpty(id))
            {
                mainObj["Id"] = id;
            }
            mainObj["Version"] = version;
            mainObj["Created"] = created;
            mainObj["CreatedBy"] = createdBy;
            mainObj["Modified"] = modified;
            mainObj["ModifiedBy"] = modifiedBy;
            mainObj["Comment"] = comment;
            if (permissions != null)
            {
                mainObj["Permissions"] = permissions;
            }
            mainObj["Value"] = value;
            return mainObj;
        }

        /// <summary>
        /// Prefixes "$" using invariant formatting, e.g. 42 gives "$42" and "abc" gives "$abc". A
        /// null id gives just "$".
        /// </summary>
        private static string FormatId(object id)
        {
            return string.Format(CultureInfo.InvariantCulture, "${0}", id);
        }

        /// <summary>
        /// Maps the stored type code to a name. Any code outside 1 to 4, 0 included, becomes
        /// "Unknown".
        /// </summary>
        private static string ConvertReportType(int reportType)
        {
            switch (reportType)
            {
                case 1: return "SemanticReport";
                case 2: return "SectionReport";
                case 3: return "PageReport";
                case 4: return "CodeBasedSectionReport";
                default: return "Unknown";
            }
        }

        /// <summary>
        /// Copies a blob column through a fixed buffer into memory. For a 10000-byte value,
        /// GetBytes returns 4096, 4096, 1808 and then 0, which ends the loop. The offset moves
        /// forward by each count returned.
        /// </summary>
        private static byte[] ReadBytes(IDataReader reader, int ordinal)
        {
            //Read in 4KB chunks
            int bufferSize = 4 * 1024;
            byte[] buffer = new byte[bufferSize];
            using (MemoryStream output = new MemoryStream())
            {

                long dataIndex = 0;
                long read;
                while ((read = reader.GetBytes(ordinal, /* column */
                    dataIndex,
                    buffer, /* buffer */
                    0, /* start index in buffer */
                    bufferSize /* number of bytes to read */)) > 0)
                {
                    output.Write(buffer, 0, (int)read);
                    dataIndex += read;
                }
                return output.ToArray();
            }
        }
        /// <summary>
        /// Closes the three connections opened in the constructor. Export can't be used after this.
        /// </summary>
        public void Dispose()
        {
            _storage.Dispose();
            _securityDb.Dispose();
            _scheduleDb.Dispose();
        }
        /// <summary>
        /// One ResourceLink row: a named link from (Id, Type) to (RelatedId, RelatedType).
        /// </summary>
        private class Link
        {
            public int Id { get; set; }
            public int RelatedId { get; set; }
            public LinkType Type { get; set; }
            public LinkType RelatedType { get; set; }
            public string LinkName { get; set; }
        }

        /// <summary>
        /// Maps a key to a list of values, creating the list on first use. Get returns the stored
        /// list itself, not a copy, or an empty sequence for keys never added.
        /// </summary>
        private class MultiDictionary<TKey, TValue>
        {
            private readonly Dictionary<TKey, List<TValue>> _data;

            public MultiDictionary()
            {
                _data = new Dictionary<TKey, List<TValue>>();
            }

            public MultiDictionary(IEqualityComparer<TKey> comparer)
            {
                _data = new Dictionary<TKey, List<TValue>>(comparer);
            }

            public void Add(TKey k, TValue v)
            {
                List<TValue> list;
                if (!_data.TryGetValue(k, out list))
                {
                    list = new List<TValue>();
                    _data.Add(k, list);
                }
                list.Add(v);
            }

            /// <summary>
            /// Even an empty values sequence creates the key's list.
            /// </summary>
            public void AddRange(TKey k, IEnumerable<TValue> values)
            {
                List<TValue> list;
                if (!_data.TryGetValue(k, out list))
                {
                    list = new List<TValue>();
                    _data.Add(k, list);
                }
                list.AddRange(values);
            }

            public IEnumerable<TValue> Get(TKey key)
            {
                List<TValue> list;
                return _data.TryGetValue(key, out list) ? list : Enumerable.Empty<TValue>();
            }
        }

        /// <summary>
        /// Values are numbered by position from 0 (Report is 2, Resource is 5) and are cast from
        /// stored integers. Reordering or inserting members would change how links are read.
        /// </summary>
        enum LinkType
        {
            Smdl,
            ModelDraft,
            Report,
            Theme,
            Style,
            Resource,
            UploadedFile,
            SharedPolicyTemplate,
            ModelVersion,
            ReportVersion
        }

        /// <summary>
        /// Bit flags for the stored permission mask. Full is 7, all three bits together.
        /// </summary>
        [Flags]
        public enum Permissions : byte
        {
            None = 0,
            Read = 1,
            Modify = 2,
            ChangePermission = 4,
            Full = Read | Modify | ChangePermission
        }
    }
}
