/*
 * Reads three SQLite databases (a content store, a security store and a schedule store) and
 * streams their contents as a single JSON document of named record arrays. Export drives the whole
 * run: it loads every permission row into per-artifact lookup tables, writes roles and users, then
 * loads resource links and writes each content collection in turn. Because of that order, the
 * cached tables are always filled before the exporters that read them. Each content row becomes a
 * record envelope with a version, audit fields, optional permissions and a Value object, and
 * binary columns are copied out in chunks. Query helpers send each SQL statement to the right open
 * connection and pass every row to a per-collection callback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Custom.DocStoreMigration
{
    /// <summary>
    /// Holds three connections that the constructor opens and Dispose closes. The permission and
    /// link tables are built during Export and read by the collection exporters that run after
    /// them.
    /// </summary>
    internal sealed class SqLiteExporter : IDisposable
    {
        /// <summary>
        /// Content type stamped on report, model, draft, theme, style and policy template records;
        /// resources carry their own MIME type instead.
        /// </summary>
        private const string ContentTypeXml = "application/xml";
        /// <summary>
        /// Prefix for the personal role each user gets. The same prefix builds owner grants,
        /// per-user role records and each user's role list, so all three stay consistent only while
        /// they share this constant.
        /// </summary>
        private const string UserRolePrefix = "user$";

        private readonly SQLiteConnection _storage, _securityDb, _scheduleDb;
        /// <summary>
        /// Keyed by the source artifact id of each link row; the report exporters look up assembly
        /// and subreport links here.
        /// </summary>
        private MultiDictionary<int, Link> _resourceLinks;
        /// <summary>
        /// Filled by ReadPermissions. Report and template keys are parsed integers, while model and
        /// schedule keys are the raw text after the colon and compare ignoring case.
        /// </summary>
        private MultiDictionary<int, JObject> _reportPermissions;
        private MultiDictionary<string, JObject> _modelPermissions;
        private MultiDictionary<int, JObject> _sharedPolicyTemplatePermissions;
        private MultiDictionary<string, JObject> _reportSchedulePermissions;
        /// <summary>
        /// Role-level grants keyed by role name and read by ExportRoles. It holds both the special
        /// global grants and every resource whose prefix is not one of the known artifact kinds.
        /// </summary>
        private MultiDictionary<string, JObject> _customPermissions;

        /// <summary>
        /// Used only to report failures while reading user data.
        /// </summary>
        private readonly Action<string> Log;

        /// <summary>
        /// Opens all three connections at once, so a bad connection string fails here rather than
        /// partway through Export.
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

        public void Export(Stream output)
        {
            // The writer is flushed but never closed, so the caller's stream stays open and
            // remains the caller's to dispose.
            var writer = new JsonTextWriter(new StreamWriter(output));

            // Resulting shape: an outer object with one "content" property whose value maps each
            // collection name to an array of records.
            writer.WriteStartObject();
            writer.WritePropertyName("content");
            writer.WriteStartObject();

            // Permissions must be loaded before roles are written, because role records read the
            // custom permission table. They also feed every later collection that attaches
            // per-item permissions.
            ReadPermissions();
            ExportCollection(writer, "$roles", ExportRoles);
            ExportCollection(writer, "users", ExportUsers);

            // Links are needed only by the report exporters, which resolve subreport and assembly
            // references through them.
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

            // Pushes the buffered JSON through to the stream; without it the tail of the document
            // could stay in the writer buffers.
            writer.Flush();
        }

        /// <summary>
        /// Writes the property name and the array brackets. The callback must emit whole JSON
        /// values, one per element, and nothing else.
        /// </summary>
        private static void ExportCollection(JsonWriter writer, string collectionName, Action<JsonWriter> exporter)
        {
            writer.WritePropertyName(collectionName);
            writer.WriteStartArray();
            exporter(writer);
            writer.WriteEndArray();
        }

        private void ExportReports(JsonWriter writer)
        {
            // Schemas newer than version 11 keep reports in separate version and data tables,
            // while older ones hold one report blob per row, so each layout needs its own query.
            var storageDbVersion = ReadDbVersion();
            if (storageDbVersion > 11)
            {
                ExportReportsVersioned(writer);
            }
            else
            {
                ExportReportsNoVersions(writer);
            }
        }

        /// <summary>
        /// Each report becomes exactly one record at version 1 with an empty comment. The creator
        /// gets full rights on top of any stored permissions.
        /// </summary>
        private void ExportReportsNoVersions(JsonWriter writer)
        {
            DoQuery(@"SELECT [Id], [Type], [Name], [Description], [CreationDate], [CreatedBy], [ModifiedDate], [ModifiedBy], 
					[ModelId], [ModelVersion], [IsParametrized], [ThemeId], [Report]
				FROM [Report]", reader =>
            {
                var id = reader.GetInt32(0);
                var reportType = reader.GetIntSafe(1);
                var name = reader.GetStringSafe(2);
                var description = reader.GetStringSafe(3);
                var created = reader.GetDateTimeSafe(4);
                var createdBy = reader.GetStringSafe(5);
                var modified = reader.GetDateTimeSafe(6);
                var modifiedBy = reader.GetStringSafe(7);
                var modelId = reader.GetStringSafe(8);
                var modelVersion = reader.GetIntSafe(9);
                var isParametrized = reader.GetBoolSafe(10);
                var themeId = reader.GetIntSafe(11);

                // Report XML blob; Json.NET writes a byte array as a base64 string.
                var data = ReadBytes(reader, 12);

                // FormatId prefixes the numeric id with "$" (42 becomes "$42"), and the theme id
                // gets the same prefix.
                var record = CreateRecord(FormatId(id), 1, created, createdBy, modified, modifiedBy, "",
                    new JObject(
                        new JProperty("Name", name),
                        new JProperty("Description", description),
                        new JProperty("Type", ConvertReportType(reportType)),
                        new JProperty("ThemeId", FormatId(themeId)),
                        new JProperty("IsParametrized", isParametrized),
                        new JProperty("ModelId", modelId),
                        new JProperty("ModelVersion", modelVersion),
                        new JProperty("SubreportIds", GetSubreports(id)),
                        new JProperty("AssemblyResourceId", GetAssemblyResourceId(id)),
                        new JProperty("ContentType", ContentTypeXml),
                        new JProperty("$data", data)
                    ),
                    GetPermissions(_reportPermissions, id, createdBy).ToJArray()
                );
                record.WriteTo(writer);
            });
        }

        /// <summary>
        /// Emits one record per stored report version. The state below lives outside the row
        /// callback so it carries across rows, which relies on the ORDER BY keeping all versions of
        /// a report together in ascending order.
        /// </summary>
        private void ExportReportsVersioned(JsonWriter writer)
        {
            int reportId = 0;
            var reportCreated = default(DateTime);
            var reportCreatedBy = "";
            int version = 0;
            DoQuery(@"SELECT [Report].[Id], [Type], [Name], [Description], [Version], [Comment], 
					[CreationDate], [CreatedBy], [ModelId], [ModelVersion], [IsParametrized], [ThemeId], [ReportData].[Data] 
				FROM [Report] JOIN [ReportVersion] on [Report].[Id] = [ReportVersion].[ReportId]
				JOIN [ReportData] on [ReportVersion].[Data] = [ReportData].[Id]
				ORDER BY [Report].[Id], [Version] ASC", reader =>
            {
                var id = reader.GetInt32(0);
                var reportType = reader.GetIntSafe(1);
                var name = reader.GetStringSafe(2);
                var description = reader.GetStringSafe(3);
                var versionComment = reader.GetStringSafe(5);
                var created = reader.GetDateTimeSafe(6);
                var createdBy = reader.GetStringSafe(7);
                var modelId = reader.GetStringSafe(8);
                var modelVersion = reader.GetIntSafe(9);
                var isParametrized = reader.GetBoolSafe(10);
                var themeId = reader.GetIntSafe(11);

                var data = ReadBytes(reader, 12);

                // The counter restarts at 1 on a new report id and otherwise increments. For
                // report 5 with two versions followed by report 8, versions come out as 1, 2, then
                // 1. The stored Version column is not read, so gaps in stored numbers close up.
                version++;
                if (reportId != id)
                {
                    // Created and CreatedBy of a report's first row are kept for all its versions,
                    // while each version's own date and author become Modified and ModifiedBy.
                    reportId = id;
                    reportCreated = created;
                    reportCreatedBy = createdBy;
                    version = 1;
                }

                var record = CreateRecord(FormatId(reportId), version, reportCreated, reportCreatedBy, created, createdBy,
                    versionComment,
                    new JObject(
                        new JProperty("Name", name),
                        new JProperty("Description", description),
                        new JProperty("Type", ConvertReportType(reportType)),
                        new JProperty("ThemeId", FormatId(themeId)),
                        new JProperty("IsParametrized", isParametrized),
                        new JProperty("ModelId", modelId),
                        new JProperty("ModelVersion", modelVersion),
                        new JProperty("SubreportIds", GetSubreports(id)),
                        new JProperty("AssemblyResourceId", GetAssemblyResourceId(id)),
                        new JProperty("ContentType", ContentTypeXml),
                        new JProperty("$data", data)
                    ),
                    GetPermissions(_reportPermissions, id, reportCreatedBy).ToJArray()
                );
                record.WriteTo(writer);
            });
        }

        /// <summary>
        /// Returns the stored entries for the id. When the owner is non-empty and differs from one
        /// fixed name, it adds an "All" grant for the owner's personal role. For example, owner
        /// "ann" adds Role "user$ann" with Operations "All". Concat builds a new lazy sequence, so
        /// the list held in the dictionary is never changed.
        /// </summary>
        private static IEnumerable<JObject> GetPermissions<TId>(
            MultiDictionary<TId, JObject> permissionsDict, TId id, string owner)
        {
            var artifactDefinedPermissions = permissionsDict.Get(id);

            if (!String.IsNullOrEmpty(owner) && owner != "GrapeCity Inc.")
            {
                var adminPermissions = JPermission(UserRolePrefix + owner, "All");
                artifactDefinedPermissions = artifactDefinedPermissions.Concat(new[] { adminPermissions });
            }
            return artifactDefinedPermissions;
        }

        /// <summary>
        /// Returns the target id of the first link from this report named "assembly" that points at
        /// a resource. With no match, FirstOrDefault on int? gives null, which becomes a JSON null.
        /// </summary>
        private int? GetAssemblyResourceId(int id)
        {
            return _resourceLinks.Get(id)
                .Where(
                    x =>
                        x.Type == LinkType.Report && x.LinkName == "assembly" &&
                        x.RelatedType == LinkType.Resource)
                .Select(x => (int?)x.RelatedId)
                .FirstOrDefault();
        }

        /// <summary>
        /// Collects the targets of "subreport" links from this report to other reports as
        /// "$"-prefixed ids. Links to 7 and 9 give ["$7","$9"], and a report with no such links
        /// gets an empty array.
        /// </summary>
        private JArray GetSubreports(int id)
        {
            return
                new JArray(
                    _resourceLinks.Get(id)
                        .Where(
                            x => x.Type == LinkType.Report && x.LinkName == "subreport" &&
                                 x.RelatedType == LinkType.Report)
                        .Select(x => FormatId(x.RelatedId))
                        .ToArray()
                        .Cast<object>()
                    );
        }

        /// <summary>
        /// Uses the same grouping as versioned reports: rows are ordered by model id and version,
        /// the counter resets when the id changes, and the first row supplies the Created fields.
        /// Column 0, read into name, is the model id. It becomes both the record id with a "$"
        /// prefix and the Value Id without one. The change test here is case-sensitive, but the
        /// permission lookup ignores case.
        /// </summary>
        private void ExportModels(JsonWriter writer)
        {
            string modelId = "";
            var modelCreated = default(DateTime);
            var modelCreatedBy = "";
            int version = 0;
            DoQuery(@"SELECT [ModelVersion].[Id], [Version], [Name], [Comment], [Date], [CreatedBy], [ModelData].[Data]
				FROM [ModelVersion] JOIN [ModelData] on [ModelVersion].[Data] = [ModelData].[Id]
				ORDER BY [ModelVersion].[Id], [Version] ASC", reader =>
            {
                var name = reader.GetStringSafe(0);
                var modelName = reader.GetStringSafe(2);
                var comment = reader.GetStringSafe(3);
                var date = reader.GetDateTimeSafe(4);
                var createdBy = reader.GetStringSafe(5);

                var data = ReadBytes(reader, 6);

                version++;
                if (modelId != name)
                {
                    modelId = name;
                    modelCreated = date;
                    modelCreatedBy = createdBy;
                    version = 1;
                }

                var record = CreateRecord(FormatId(modelId), version, modelCreated, modelCreatedBy, date, createdBy, comment,
                    new JObject(
                        new JProperty("Id", modelId),
                        new JProperty("Name", modelName),
                        new JProperty("ContentType", ContentTypeXml),
                        new JProperty("$data", data)
                    ),
                    GetPermissions(_modelPermissions, modelId, modelCreatedBy).ToJArray()
                );
                record.WriteTo(writer);
            });
        }

        /// <summary>
        /// Drafts get no record Id, because CreateRecord skips an empty id, and no Permissions
        /// property. The draft id and owning user go inside Value, and the user fills both audit
        /// author fields.
        /// </summary>
        private void ExportModelDrafts(JsonWriter writer)
        {
            DoQuery(@"SELECT [Id], [User], [Name], [CreationDate], [ModifiedDate], [Model] FROM [ModelDraft]", reader =>
            {
                var id = reader.GetStringSafe(0);
                var user = reader.GetStringSafe(1);
                var name = reader.GetStringSafe(2);
                var creationDate = reader.GetDateTimeSafe(3);
                var modifiedDate = reader.GetDateTimeSafe(4);

                var data = ReadBytes(reader, 5);

                var record = CreateRecord("", 1, creationDate, user, modifiedDate, user, "",
                    new JObject(
                        new JProperty("Id", id),
                        new JProperty("Name", name),
                        new JProperty("User", user),
                        new JProperty("ContentType", ContentTypeXml),
                        new JProperty("$data", data)
                    )
                );
                record.WriteTo(writer);
            });
        }

        /// <summary>
        /// Columns are read by position, so the ordinals below must track the SELECT list. The
        /// theme XML in column 2 goes into $data, while the colour and font columns become separate
        /// Value properties.
        /// </summary>
        private void ExportThemes(JsonWriter writer)
        {
            DoQuery(@"SELECT [id], [Name], [Theme], [CreationDate], [CreatedBy], [ModifiedDate], [ModifiedBy], 
					[Dark1], [Light1], 
					[Dark2], [Light2], 
					[Accent1], [Accent2], [Accent3], [Accent4], [Accent5],[Accent6],
					[MajorFontFamily], [MajorFontSize], [MajorFontStyle], [MajorFontWeight], 
					[MinorFontFamily], [MinorFontSize], [MinorFontStyle], [MinorFontWeight], 
					[IsDefault]
				FROM [Theme]", reader =>
            {
                var id = reader.GetInt32(0);
                var name = reader.GetStringSafe(1);
                var dark1 = reader.GetIntSafe(7);
                var light1 = reader.GetIntSafe(8);
                var dark2 = reader.GetIntSafe(9);
                var light2 = reader.GetIntSafe(10);
                var accent1 = reader.GetIntSafe(11);
                var accent2 = reader.GetIntSafe(12);
                var accent3 = reader.GetIntSafe(13);
                var accent4 = reader.GetIntSafe(14);
                var accent5 = reader.GetIntSafe(15);
                var accent6 = reader.GetIntSafe(16);
                var majorFontFamily = reader.GetStringSafe(17);
                var majorFontSize = reader.GetStringSafe(18);
                var majorFontStyle = reader.GetStringSafe(19);
                var majorFontWeight = reader.GetStringSafe(20);
                var minorFontFamily = reader.GetStringSafe(21);
                var minorFontSize = reader.GetStringSafe(22);
                var minorFontStyle = reader.GetStringSafe(23);
                var minorFontWeight = reader.GetStringSafe(24);
                var isDefault = reader.GetBoolean(25);

                var createdBy = reader.GetStringSafe(4);
                var created = reader.GetDateTimeSafe(3);
                var modified = reader.GetDateTimeSafe(5);
                var modifiedBy = reader.GetStringSafe(6);
                var data = ReadBytes(reader, 2);

                var record = CreateRecord(FormatId(id), 1, created, createdBy, modified, modifiedBy, "",
                    new JObject(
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
                        new JProperty("$data", data)
                    )
                );
                record.WriteTo(writer);
            });
        }

        /// <summary>
        /// Style records carry only a name and the XML. The audit fields are read out of column
        /// order, each matched to the SELECT list by ordinal.
        /// </summary>
        private void ExportStyles(JsonWriter writer)
        {
            DoQuery(@"SELECT [id], [Name], [Style], [CreationDate], [CreatedBy], [ModifiedDate], [ModifiedBy] FROM [Style]", reader =>
            {
                var id = reader.GetInt32(0);
                var name = reader.GetStringSafe(1);
                var createdBy = reader.GetStringSafe(4);
                var created = reader.GetDateTimeSafe(3);
                var modified = reader.GetDateTimeSafe(5);
                var modifiedBy = reader.GetStringSafe(6);
                var data = ReadBytes(reader, 2);

                var record = CreateRecord(FormatId(id), 1, created, createdBy, modified, modifiedBy, "",
                    new JObject(
                        new JProperty("Name", name),
                        new JProperty("ContentType", ContentTypeXml),
                        new JProperty("$data", data)
                    )
                );
                record.WriteTo(writer);
            });
        }

        /// <summary>
        /// Template bytes come straight from GetValue as one array. Permissions are built by a
        /// helper that also ensures an Everyone entry exists.
        /// </summary>
        private void ExportSharedPolicyTemplates(JsonWriter writer)
        {
            DoQuery(@"SELECT [Id], [Name], [Description], [CreationDate], [CreatedBy], [ModifiedDate], [ModifiedBy], [Data] FROM [SharedPolicyTemplate]",
                reader =>
                {
                    var id = reader.GetInt32(0);
                    var name = reader.GetStringSafe(1);
                    var description = reader.GetStringSafe(2);
                    var created = reader.GetDateTimeSafe(3);
                    var createdBy = reader.GetStringSafe(4);
                    var modified = reader.GetDateTimeSafe(5);
                    var modifiedBy = reader.GetStringSafe(6);
                    var data = (byte[])reader.GetValue(7);

                    var record = CreateRecord(FormatId(id), 1, created, createdBy, modified, modifiedBy, "",
                        new JObject(
                            new JProperty("Name", name),
                            new JProperty("Description", description),
                            new JProperty("ContentType", ContentTypeXml),
                            new JProperty("$data", data)
                        ),
                        GetSharedPolicyTemplatePermissions(id, createdBy)
                    );
                    record.WriteTo(writer);
                });
        }

        /// <summary>
        /// Starts from the stored entries plus the owner grant, then adds Everyone with Read only
        /// when no entry's Role equals "Everyone" ignoring case. A stored "everyone" Modify entry
        /// leaves the list unchanged, while a template with only owner rights gains a Read entry
        /// for Everyone.
        /// </summary>
        private JArray GetSharedPolicyTemplatePermissions(int id, string createdBy)
        {
            var permissions = GetPermissions(_sharedPolicyTemplatePermissions, id, createdBy).ToList();

            if (
                    !permissions.Any(p => String.Equals(p.Value<string>("Role"), "Everyone", StringComparison.OrdinalIgnoreCase)))
            {
                permissions.Add(JPermission("Everyone", "Read"));
            }

            return permissions.ToJArray();
        }

        /// <summary>
        /// Reads the schedule database, taking only policies whose Type is 0 and joining each one
        /// to its schedule row.
        /// </summary>
        private void ExportReportSchedules(JsonWriter writer)
        {
            DoScheduleDbQuery(@"SELECT [Policy].[Id], [Name], [CreationDate], [CreatedBy], [ModifiedDate], [ModifiedBy], [TargetId], [SharedPolicyTemplateId], [Enabled]
					FROM [Policy] JOIN [Schedule] on [Policy].[ScheduleId] = [Schedule].[Id]
					WHERE [Type] = 0"
                , reader =>
                {
                    // Format "D" gives hyphenated lowercase hex. The schedule permission table
                    // compares keys ignoring case, so ids stored in upper case in the security
                    // database still match.
                    var id = reader.GetGuid(0).ToString("D");
                    var name = reader.GetStringSafe(1);
                    var created = reader.GetDateTimeSafe(2);
                    var createdBy = reader.GetStringSafe(3);
                    var modified = reader.GetDateTimeSafe(4);
                    var modifiedBy = reader.GetStringSafe(5);
                    var reportId = reader.GetStringSafe(6);
                    var templateId = reader.GetStringSafe(7);
                    // Only the integer 1 counts as enabled; 0, 2 or any other value gives false.
                    var enabled = reader.GetIntSafe(8) == 1;
                    // Policies without a shared template are left out of the export entirely.
                    if (string.IsNullOrEmpty(templateId)) return;

                    // The record id, template id and report id get the "$" prefix. The raw GUID
                    // also goes into Value Id, and the audit fields are repeated inside Value.
                    var record = CreateRecord(FormatId(id), 1, created, createdBy, modified, modifiedBy, "",
                        new JObject(
                            new JProperty("Id", id),
                            new JProperty("TemplateId", FormatId(templateId)),
                            new JProperty("Name", name),
                            new JProperty("ReportId", FormatId(reportId)),
                            new JProperty("Modified", modified),
                            new JProperty("ModifiedBy", modifiedBy),
                            new JProperty("Created", created),
                            new JProperty("CreatedBy", createdBy),
                            new JProperty("Enabled", enabled)
                        ),
                        GetPermissions(_reportSchedulePermissions, id, createdBy).ToJArray()
                    );
                    record.WriteTo(writer);
                });
        }

        /// <summary>
        /// Resources use their own MIME type for both MimeType and ContentType instead of the XML
        /// constant, and they get no permissions.
        /// </summary>
        private void ExportResources(JsonWriter writer)
        {
            DoQuery(@"SELECT [Id], [Name], [CreationDate], [CreatedBy], [ModifiedDate], [ModifiedBy], [MIMEType], [Resource] FROM [Resource]",
                reader =>
                {
                    var id = reader.GetInt32(0);
                    var name = reader.GetStringSafe(1);
                    var created = reader.GetDateTimeSafe(2);
                    var createdBy = reader.GetStringSafe(3);
                    var modified = reader.GetDateTimeSafe(4);
                    var modifiedBy = reader.GetStringSafe(5);
                    var mimeType = reader.GetStringSafe(6);
                    var data = ReadBytes(reader, 7);

                    var record = CreateRecord(FormatId(id), 1, created, createdBy, modified, modifiedBy, "",
                        new JObject(
                            new JProperty("Name", name),
                            new JProperty("MimeType", mimeType),
                            new JProperty("ContentType", mimeType),
                            new JProperty("$data", data)
                        )
                    );
                    record.WriteTo(writer);
                });
        }

        /// <summary>
        /// Rebuilds every permission table from scratch on each call, so repeated Export calls do
        /// not pile up entries. Each row's bit mask is converted to operation names before the
        /// resource text is examined.
        /// </summary>
        private void ReadPermissions()
        {
            _reportPermissions = new MultiDictionary<int, JObject>();
            _modelPermissions = new MultiDictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
            _sharedPolicyTemplatePermissions = new MultiDictionary<int, JObject>();
            _reportSchedulePermissions = new MultiDictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
            _customPermissions = new MultiDictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);

            DoSecurityDbQuery(@"SELECT [Resource], [Rolename], [Permission] FROM [Permissions]", reader =>
            {
                var resource = reader.GetStringSafe(0);
                var role = reader.GetStringSafe(1);
                // ToArray materialises the lazy conversion because the names are checked with
                // Contains and then enumerated again below.
                var permissions = ConvertPermission(reader.GetIntSafe(2)).ToArray();

                // Rows with no resource text are skipped.
                if (string.IsNullOrEmpty(resource)) return;


                if (resource == "Report:FakeScheduleId")
                {
                    // Create special permission on global level to enable creation of report schedules for HDA
                    var create = permissions.Contains("Read");
                    // Contains("Read") tests the converted names. A mask of 1 or 3 therefore gives
                    // Create, while the full mask 7 converts to "All" alone and gives None.
                    _customPermissions.Add(role, JRolePermission("reportschedules", create ? "Create" : "None"));
                    return;
                }

                if (resource == "Model:ARFakeModelId" || resource == "Model:DDRFakeModel")
                {
                    // Create special permission on global level to enable creation of report and document on HDA
                    var create = permissions.Contains("Read");
                    // Both model markers write the same pair, so reports and temporary documents
                    // always share one setting for a role.
                    _customPermissions.Add(role, JRolePermission("reports", create ? "Create" : "None"));
                    _customPermissions.Add(role, JRolePermission("temporarydocuments", create ? "Create" : "None"));
                    return;
                }


                // Splits "Report:12" into artifact "Report" and id "12". Text without a colon gets
                // an empty id, and anything after a second colon is ignored.
                var tokens = resource.Split(':');
                string artifact = tokens[0];
                string id = tokens.Length > 1 ? tokens[1] : string.Empty;

                switch (artifact)
                {
                    case "Report":
                        int reportId;
                        // Non-numeric ids such as "Report:abc" are dropped without notice; the
                        // template case below behaves the same way.
                        if (int.TryParse(id, out reportId))
                            _reportPermissions.AddRange(reportId, PermissionsJObjects(role, permissions));

                        break;
                    case "Model":
                        // Model and schedule ids are stored as text, an empty one included.
                        _modelPermissions.AddRange(id, PermissionsJObjects(role, permissions));

                        break;
                    case "SharedPolicyTemplate":
                        int templateId;
                        if (int.TryParse(id, out templateId))
                            _sharedPolicyTemplatePermissions.AddRange(templateId, PermissionsJObjects(role, permissions));

                        break;
                    case "Schedule":
                        _reportSchedulePermissions.AddRange(id, PermissionsJObjects(role, permissions));

                        break;
                    default:
                        // Unknown prefixes become role-level grants with the whole resource text
                        // as Object, one grant per operation name.
                        _customPermissions.AddRange(role, RolePermissions(resource, permissions));

                        break;
                }
            });
        }

        /// <summary>
        /// Gives one Object/Ops pair per operation; resource "X" with Modify and Read gives two
        /// objects.
        /// </summary>
        private static IEnumerable<JObject> RolePermissions(string resource, IEnumerable<string> operations)
        {
            return operations.Select(operation => JRolePermission(resource, operation));
        }

        /// <summary>
        /// Shape used in the Permissions arrays of role records.
        /// </summary>
        private static JObject JRolePermission(string resource, string operations)
        {
            return new JObject(
                new JProperty("Object", resource),
                new JProperty("Ops", operations)
                );
        }

        private static IEnumerable<JObject> PermissionsJObjects(string role, IEnumerable<string> permissions)
        {
            return permissions.Select(p => JPermission(role, p));
        }

        /// <summary>
        /// Shape used in record Permissions arrays. Role is either a stored role name or a personal
        /// role built with the user prefix.
        /// </summary>
        private static JObject JPermission(string role, string operations)
        {
            return new JObject(
                new JProperty("Role", role),
                new JProperty("Operations", operations));
        }

        /// <summary>
        /// A mask holding all three bits yields only "All". Otherwise each present bit yields its
        /// name in the fixed order Modify, Read, ChangePermission. So 3 gives Modify then Read, 5
        /// gives Read then ChangePermission, and 0 gives nothing; bits above the low three are
        /// ignored.
        /// </summary>
        private static IEnumerable<string> ConvertPermission(int permission)
        {
            // The int is masked with the flag's byte value and must contain every bit of that
            // flag.
            Func<Permissions, bool> hasPermissions = requested => (permission & (byte)requested) == (byte)requested;

            if (hasPermissions(Permissions.Full))
            {
                yield return "All";
                yield break;
            }

            if (hasPermissions(Permissions.Modify))
            {
                yield return "Modify";
            }

            if (hasPermissions(Permissions.Read))
            {
                yield return "Read";
            }

            if (hasPermissions(Permissions.ChangePermission))
            {
                yield return "ChangePermission";
            }
        }

        /// <summary>
        /// Full is the union of the three single bits, value 7.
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

        /// <summary>
        /// Writes the stored roles with their role-level grants first, then one personal role per
        /// user under the same prefix used in owner grants. Role names hit the custom table
        /// ignoring case, and a role with no grants gets an empty array.
        /// </summary>
        private void ExportRoles(JsonWriter writer)
        {
            DoSecurityDbQuery(@"SELECT [Rolename] FROM [Roles]", reader =>
            {
                var role = reader.GetStringSafe(0);
                var permissions = _customPermissions.Get(role);
                var record = new JObject(new JProperty("Value", new JObject(
                    new JProperty("Name", role),
                    new JProperty("Type", "Role"),
                    new JProperty("Permissions", permissions.Cast<object>().ToArray()))));
                record.WriteTo(writer);
            });

            DoSecurityDbQuery(@"SELECT [Username] FROM [Users]", reader =>
            {
                var user = reader.GetStringSafe(0);
                var record = new JObject(new JProperty("Value", new JObject(
                    new JProperty("Name", UserRolePrefix + user),
                    new JProperty("Type", "UserRole"),
                    new JProperty("Permissions", new JArray())))); // Can't find any deeply customized permissions for users
                record.WriteTo(writer);
            });
        }

        /// <summary>
        /// Role membership is loaded once up front. Each user then gets its memberships plus its
        /// personal role, and a UserData object built by a nested query on the same security
        /// connection.
        /// </summary>
        private void ExportUsers(JsonWriter writer)
        {
            var userRoles = ReadUserRoles();

            DoSecurityDbQuery(@"SELECT [Username], [Email], [Comment], [Password],
					[IsApproved], [LastLoginDate], [CreationDate], [IsLockedOut], [LastLockedOutDate],
					[FailedPasswordAttemptCount], [FailedPasswordAttemptWindowStart]
					FROM [Users]", reader =>
            {
                var userName = reader.GetStringSafe(0);
                var email = reader.GetStringSafe(1);
                var comment = reader.GetStringSafe(2);
                var password = reader.GetStringSafe(3);
                var isApproved = reader.GetBoolSafe(4);
                var lastLoginDate = reader.GetDateTimeSafe(5);
                var created = reader.GetDateTimeSafe(6);
                var isLockedOut = reader.GetBoolSafe(7);
                var lastLockedOutDate = reader.GetDateTimeSafe(8);
                var failedPasswordAttemptCount = reader.GetIntSafe(9);
                var failedPasswordAttemptWindowStart = reader.GetDateTimeSafe(10);

                // The membership lookup uses the default comparer, so user names must match in
                // exact case.
                var roles = userRoles.Get(userName).Concat(new[] {UserRolePrefix + userName});

                JObject userData = new JObject();
                // A failure while reading user data is logged, and the user is still written with
                // whatever keys were collected before the failure.
                try
                {
                    DoSecurityDbQuery(@"SELECT [Key], [Data], [Username] FROM [UserData]",
                        r =>
                        {
                            string name = r.GetStringSafe(0);
                            // Rows with an empty key or of another user are skipped, and for a
                            // repeated key only the first row is kept.
                            if (string.IsNullOrEmpty(name) || r.GetStringSafe(2) != userName || userData.Cast<JProperty>().Any(p => p.Name == name)) return;

                            userData.Add(new JProperty(name, r.GetValue(1)));
                        });
                }
                catch (Exception ex)
                {
                    Log($"Inner exception reading user data: {ex.Message}");
                    Log(ex.StackTrace);
                }

                // User records have no Id and no permissions. The creation date fills both Created
                // and Modified, and both author fields are empty.
                var record = CreateRecord("", 1, created, "", created, "", "",
                    new JObject(
                        new JProperty("Name", userName),
                        new JProperty("Email", email),
                        new JProperty("Roles", roles.Cast<object>().ToArray()),
                        new JProperty("Comment", comment),
                        new JProperty("Password", password),
                        new JProperty("IsApproved", isApproved),
                        new JProperty("IsLockedOut", isLockedOut),
                        new JProperty("LastLoginTime", lastLoginDate),
                        new JProperty("LastLockedOutTime", lastLockedOutDate),
                        new JProperty("FailedPasswordAttempts", failedPasswordAttemptCount),
                        new JProperty("FailedPasswordAttemptWindowStart", failedPasswordAttemptWindowStart),
                        new JProperty("UserData", userData))
                    );
                record.WriteTo(writer);
            });
        }

        /// <summary>
        /// Builds a lookup from user name to role names; duplicate rows give duplicate role
        /// entries.
        /// </summary>
        private MultiDictionary<string, string> ReadUserRoles()
        {
            var userRoles = new MultiDictionary<string, string>();
            DoSecurityDbQuery(@"SELECT [Username], [Rolename] FROM [UsersInRoles]", reader =>
            {
                var user = reader.GetStringSafe(0);
                var role = reader.GetStringSafe(1);
                userRoles.Add(user, role);
            });
            return userRoles;
        }

        /// <summary>
        /// Maps each key to a list of values in insertion order. Keys compare with the comparer
        /// given to the constructor, or with the default comparer.
        /// </summary>
        private class MultiDictionary<TKey, TValue>
        {
            readonly Dictionary<TKey, List<TValue>> _data;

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
            /// An empty values sequence still creates an empty list for the key.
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

            /// <summary>
            /// Returns the stored list itself, not a copy, so callers must not change it. A missing
            /// key gives an empty sequence rather than null.
            /// </summary>
            public IEnumerable<TValue> Get(TKey key)
            {
                List<TValue> list;
                if (_data.TryGetValue(key, out list))
                    return list;

                return Enumerable.Empty<TValue>();
            }
        }

        /// <summary>
        /// Values come from integer casts in ReadResourceLinks, so member order must match the
        /// stored numbers: Report is 2 and Resource is 5. A number with no member still casts and
        /// simply matches no filter.
        /// </summary>
        private enum LinkType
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
        /// One ResourceLink row: a typed source artifact, a typed target and a link name such as
        /// "assembly" or "subreport".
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
        /// Indexes links by source Id, and one source can have many links.
        /// </summary>
        private void ReadResourceLinks()
        {
            _resourceLinks = new MultiDictionary<int, Link>();
            DoQuery(@"SELECT [Id], [Type], [RelatedId], [RelatedType], [LinkName] FROM [ResourceLink]", reader =>
            {
                var newLink = new Link
                {
                    Id = reader.GetInt32(0),
                    Type = (LinkType)reader.GetInt32(1),
                    RelatedId = reader.GetInt32(2),
                    RelatedType = (LinkType)reader.GetInt32(3),
                    LinkName = reader.GetStringSafe(4)
                };
                _resourceLinks.Add(newLink.Id, newLink);
            });
        }

        /// <summary>
        /// ExecuteScalar returns the first column of the first row. With no rows it gives null,
        /// which Convert.ToInt32 turns into 0, selecting the unversioned report path.
        /// </summary>
        private int ReadDbVersion()
        {
            using (var command = new SQLiteCommand(@"SELECT [Version] FROM [DBVersion]", _storage))
            {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// Content storage queries go through here; the next two helpers target the security and
        /// schedule databases.
        /// </summary>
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
        /// Disposes the reader and command even when the handler throws, so a failing row stops its
        /// whole collection. The handler must take what it needs during the call and not keep the
        /// reader.
        /// </summary>
        private void DoQuery(SQLiteConnection db, string query, Action<IDataReader> rowHandler)
        {
            using (var command = new SQLiteCommand(query, db))
            {
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        rowHandler(reader);
                    }
                }
            }
        }

        /// <summary>
        /// Invariant culture keeps the output independent of the machine culture. For example, 42
        /// gives "$42", and a GUID string gets a single leading "$".
        /// </summary>
        private static string FormatId(object id)
        {
            return string.Format(CultureInfo.InvariantCulture, "${0}", id);
        }

        /// <summary>
        /// Property order is Id, Version, Created, CreatedBy, Modified, ModifiedBy, Comment,
        /// Permissions, Value. An empty id omits Id, and a null array omits Permissions, as with
        /// drafts, themes, styles, resources and users.
        /// </summary>
        private static JObject CreateRecord(string id, int version, DateTime created, string createdBy, DateTime modified,
            string modifiedBy, string comment, JObject value, JArray permissions = null)
        {
            var record = new JObject();

            if (!string.IsNullOrEmpty(id))
                record["Id"] = id;

            record["Version"] = version;
            record["Created"] = created;
            record["CreatedBy"] = createdBy;
            record["Modified"] = modified;
            record["ModifiedBy"] = modifiedBy;
            record["Comment"] = comment;
            if (permissions != null)
            {
                record["Permissions"] = permissions;
            }
            record["Value"] = value;
            return record;
        }

        /// <summary>
        /// Report kinds 1 to 4 map to names; any other value, 0 included, gives "Unknown".
        /// </summary>
        private static string ConvertReportType(int reportType)
        {
            switch (reportType)
            {
                case 1:
                    return "SemanticReport";
                case 2:
                    return "SectionReport";
                case 3:
                    return "PageReport";
                case 4:
                    return "CodeBasedSectionReport";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Copies a blob in 4096-byte chunks until GetBytes returns 0. A 10000-byte blob is read as
        /// 4096, 4096 and 1808 bytes, then 0 at offset 10000. An empty blob yields an empty array.
        /// </summary>
        private static byte[] ReadBytes(IDataReader reader, int ordinal)
        {
            int bufferSize = 4096;
            var buffer = new byte[bufferSize];

            using (var ms = new MemoryStream())
            {
                long offset = 0;
                long received;
                while (0 < (received = reader.GetBytes(ordinal, offset, buffer, 0, buffer.Length)))
                {
                    ms.Write(buffer, 0, (int)received);
                    offset += received;
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Closes the connections in the order they were opened; Export cannot run after this.
        /// </summary>
        public void Dispose()
        {
            _storage.Dispose();
            _securityDb.Dispose();
            _scheduleDb.Dispose();
        }
    }
}
