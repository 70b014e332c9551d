/*
 * Turns schema models into XML and back, reads a live SQL Server schema into a Database model,
 * merges two models, and hands script generation and schema adjustment to Upgrader. The
 * GenerateUpgradeScripts overloads that take a connection first snapshot the current schema
 * through BuildDatabase, then pass that snapshot and the desired schema to a new Upgrader. All
 * schema reads build a SchemaCache once per call and resolve every table and view against it. The
 * only shared state is the static BuildCommandTimeoutSeconds, set to 30 when the type initialises
 * and read by every cache and name-list query created afterwards.
 */
namespace Valtatia.DatabaseUpgrade
{
    using System.Data.SqlClient;
    using System.IO;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// Every member is static, and the private constructor below means no instance can be created.
    /// </summary>
    public sealed class Schema
    {
        private Schema()
        {
        }

        /// <summary>
        /// Command timeout, in seconds, used until a caller assigns BuildCommandTimeoutSeconds.
        /// </summary>
        public const int DEFAULT_BUILD_COMMAND_TIMEOUT_SECONDS = 30; 

        /// <summary>
        /// Static backing field, so one value applies process-wide to every schema read made
        /// through this class.
        /// </summary>
        private static int _BuildCommandTimeoutSeconds; 

        /// <summary>
        /// Runs before any static member is used, so the first schema read already sees the default
        /// of 30.
        /// </summary>
        static Schema()
        {
            BuildCommandTimeoutSeconds = DEFAULT_BUILD_COMMAND_TIMEOUT_SECONDS;
        }

        /// <summary>
        /// No range check is made; whatever value is assigned here is passed as-is to SchemaCache
        /// and to the modDatabase table and view list queries.
        /// </summary>
        public static int BuildCommandTimeoutSeconds
        {
            get { return _BuildCommandTimeoutSeconds; }
            set { _BuildCommandTimeoutSeconds = value; }
        }

        public static Database LoadSchema(XmlDocument schemaDocument)
        {
            return Database.Load(schemaDocument);
        }

        /// <summary>
        /// LoadXml parses the whole string first, so malformed XML throws before Database.Load is
        /// reached.
        /// </summary>
        public static Database LoadSchemaFromString(string schemaXml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(schemaXml);

            return Database.Load(xmlDoc);
        }

        /// <summary>
        /// The stream, reader and writer overloads in this class never dispose their argument; the
        /// caller keeps ownership and must close it.
        /// </summary>
        public static Database LoadSchema(Stream stream)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(stream);

            return Database.Load(xmlDoc);
        }

        public static Database LoadSchema(TextReader textReader)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(textReader);

            return Database.Load(xmlDoc);
        }

        public static Database LoadSchema(XmlReader xmlReader)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlReader);

            return Database.Load(xmlDoc);
        }

        /// <summary>
        /// XmlDocument.Load with a string treats it as a path or URI and reads the file itself.
        /// </summary>
        public static Database LoadSchemaFromFile(string filePath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(filePath);

            return Database.Load(xmlDoc);
        }

        public static XmlDocument SaveSchemaXmlDocument(Database database)
        {
            return database.Save();
        }

        /// <summary>
        /// The document is written to an in-memory buffer and the resulting bytes are decoded as
        /// UTF-8 to form the returned string.
        /// </summary>
        public static string SaveSchemaXmlString(Database database)
        {
            XmlDocument xmlDoc = database.Save();
            byte[] output; 

            // ToArray returns a copy of the buffer, so output stays usable after the using block
            // disposes the stream.
            using (MemoryStream memStream = new MemoryStream())
            {
                xmlDoc.Save(memStream);
                output = memStream.ToArray();
            }

            return System.Text.Encoding.UTF8.GetString(output);
        }

        /// <summary>
        /// Each SaveSchema overload calls database.Save() again, so it serialises the model as it
        /// stands at that moment.
        /// </summary>
        public static void SaveSchema(Database database, Stream stream)
        {
            database.Save().Save(stream);
        }

        public static void SaveSchema(Database database, TextWriter textWriter)
        {
            database.Save().Save(textWriter);
        }

        public static void SaveSchema(Database database, XmlWriter xmlWriter)
        {
            database.Save().Save(xmlWriter);
        }

        public static void SaveSchemaToFile(Database database, string filePath)
        {
            database.Save().Save(filePath);
        }

        /// <summary>
        /// Connection overloads capture the current schema under the given transaction before
        /// comparing; a new Upgrader is created for each call, so nothing carries over between
        /// calls.
        /// </summary>
        public static System.Collections.Generic.List<string> GenerateUpgradeScripts(SqlConnection conn, SqlTransaction trans, Database newSchema)
        {
            Upgrader upgrader = new Upgrader();
            // BuildDatabase takes its table and view names from the SchemaCache, not from the
            // modDatabase list queries used by GetDatabaseSchema.
            Database currentSchema = BuildDatabase(conn, trans);
            return upgrader.GenerateUpgradeScripts(currentSchema, newSchema); 
        }

        public static System.Collections.Generic.List<string> GenerateUpgradeScripts(SqlConnection conn, SqlTransaction trans, Database newSchema, UpgradeOptions options)
        {
            Upgrader upgrader = new Upgrader();
            Database currentSchema = BuildDatabase(conn, trans);
            return upgrader.GenerateUpgradeScripts(currentSchema, newSchema, options); 
        }

        /// <summary>
        /// Compares two in-memory models only; no server is contacted.
        /// </summary>
        public static System.Collections.Generic.List<string> GenerateUpgradeScripts(Database currentSchema, Database newSchema)
        {
            Upgrader upgrader = new Upgrader();
            return upgrader.GenerateUpgradeScripts(currentSchema, newSchema); 
        }

        public static System.Collections.Generic.List<string> GenerateUpgradeScripts(Database currentSchema, Database newSchema, UpgradeOptions options)
        {
            Upgrader upgrader = new Upgrader();
            return upgrader.GenerateUpgradeScripts(currentSchema, newSchema, options); 
        }

        /// <summary>
        /// The changeLog list is passed straight to Upgrader alongside the current and new schemas.
        /// </summary>
        public static System.Collections.Generic.List<string> GenerateUpgradeScripts(SqlConnection conn, SqlTransaction trans, Database newSchema, System.Collections.Generic.List<string> changeLog)
        {
            Upgrader upgrader = new Upgrader();
            Database currentSchema = BuildDatabase(conn, trans);
            return upgrader.GenerateUpgradeScripts(currentSchema, newSchema, changeLog);
        }

        public static System.Collections.Generic.List<string> GenerateUpgradeScripts(SqlConnection conn, SqlTransaction trans, Database newSchema, System.Collections.Generic.List<string> changeLog, UpgradeOptions options)
        {
            Upgrader upgrader = new Upgrader();
            Database currentSchema = BuildDatabase(conn, trans);
            return upgrader.GenerateUpgradeScripts(currentSchema, newSchema, changeLog, options);
        }

        public static System.Collections.Generic.List<string> GenerateUpgradeScripts(Database currentSchema, Database newSchema, System.Collections.Generic.List<string> changeLog)
        {
            Upgrader upgrader = new Upgrader();
            return upgrader.GenerateUpgradeScripts(currentSchema, newSchema, changeLog);
        }

        public static System.Collections.Generic.List<string> GenerateUpgradeScripts(Database currentSchema, Database newSchema, System.Collections.Generic.List<string> changeLog, UpgradeOptions options)
        {
            Upgrader upgrader = new Upgrader();
            return upgrader.GenerateUpgradeScripts(currentSchema, newSchema, changeLog, options);
        }

        /// <summary>
        /// gets the database schema structure for all tables
        /// and views on the SqlConnection provided
        /// </summary>
        /// <param name="conn"></param>
        public static Database GetDatabaseSchema(SqlConnection conn, SqlTransaction trans)
        {
            // Both lists are fetched explicitly and passed on, so the null fallback in the array
            // overload is not used on this path.
            System.Collections.Generic.List<string> tables = modDatabase.GetListOfTables(conn, trans, BuildCommandTimeoutSeconds); 
            System.Collections.Generic.List<string> views = modDatabase.GetListOfViews(conn, trans, BuildCommandTimeoutSeconds);

            return GetDatabaseSchema(conn, trans, tables.ToArray(), views.ToArray());
        }

        /// <summary>
        /// gets the database schema structure for all list of tables and views provided
        /// </summary>
        /// <param name="conn"></param>
        public static Database GetDatabaseSchema(SqlConnection conn, SqlTransaction trans, System.Collections.Generic.List<string> tableNames, System.Collections.Generic.List<string> viewNames)
        {
            // ToArray is called on both lists, so passing a null list throws here instead of
            // reaching the null fallback in the array overload.
            return GetDatabaseSchema(conn, trans, tableNames.ToArray(), viewNames.ToArray());
        }

        /// <summary>
        /// gets the database schema structure for all list of tables and views provided
        /// </summary>
        /// <param name="conn"></param>
        public static Database GetDatabaseSchema(SqlConnection conn, SqlTransaction trans, string[] tables, string[] views)
        {
            // One cache serves every BuildTable and BuildView call below. A null tables or views
            // array falls back to the full modDatabase list, while an empty array yields no tables
            // or views.
            SchemaCache schemaCache = new SchemaCache(conn, trans, Schema.BuildCommandTimeoutSeconds);

            //defaults empty database
            Database database = new Database();

            //process all active tables
            foreach (string tableName in ((System.Collections.Generic.IEnumerable<string>)tables ?? modDatabase.GetListOfTables(conn, trans, Schema.BuildCommandTimeoutSeconds)))
            {
                // BuildTable returns null for a name with no cached columns, such as a misspelled
                // or dropped table, and that name is skipped. A name listed twice is added twice.
                Table table = BuildTable(tableName, schemaCache);
                if (table != null)
                    database.Tables.Add(table);
            }

            //process all active views
            foreach (string viewName in ((System.Collections.Generic.IEnumerable<string>)views ?? modDatabase.GetListOfViews(conn, trans, Schema.BuildCommandTimeoutSeconds)))
            {
                // BuildView returns null when the cache holds no SQL for the name, so unknown
                // views are skipped.
                View view = BuildView(viewName, schemaCache);
                if (view != null)
                    database.Views.Add(view);
            }

            return database;
        }

        /// <summary>
        /// Merges the provided shared schema with the client's schema, to provide a combined deployment
        /// canidate, which must be subsequently upgraded (via script) on the client's database. this
        /// is useful when certain tables need to be shared across all clients, while also allowing
        /// customized tables that are not shared between client databases.
        /// </summary>
        /// <param name="existingDatabase"></param>
        /// <param name="schemaToApply"></param>
        /// <returns></returns>
        public static Database CombineSchema(Database existingDatabase, Database schemaToApply)
        {
            // Tables are matched by name ignoring case. The result lists the tables from
            // schemaToApply first, in their order, followed by tables found only in
            // existingDatabase.
            Database combinedDatabase = new Database();

            // MERGE TABLES
            var appliedTableNames = new System.Collections.Generic.List<string>(); // lower
            foreach (Table tableToApply in schemaToApply.Tables)
            {
                // The name is recorded in lower case so the append step below can skip tables
                // already handled here.
                appliedTableNames.Add(tableToApply.TableName.ToLower());
                bool tableApplied = false;
                foreach (Table existingTable in existingDatabase.Tables)
                {
                    if (existingTable.TableName.Equals(tableToApply.TableName, System.StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the first existing table with a matching name is merged, because
                        // the loop breaks after it.
                        combinedDatabase.Tables.Add(CombineTables(existingTable, tableToApply)); // combine
                        tableApplied = true;
                        break;
                    }
                }

                // Tables found only in schemaToApply are cloned, so the combined model holds no
                // table objects from either input.
                if (!tableApplied)
                    combinedDatabase.Tables.Add(tableToApply.Clone()); // only add to table list
            }

            // APPEND MISSING TABLES
            foreach (Table existingTable in existingDatabase.Tables)
            {
                // Example: existing {A, B} and applied {B, C} give {merged B, C, A}.
                if (!appliedTableNames.Contains(existingTable.TableName.ToLower()))
                    combinedDatabase.Tables.Add(existingTable.Clone());
            }

            // MERGE VIEWS
            var appliedViewNames = new System.Collections.Generic.List<string>(); // lower
            // Views are not merged: an applied view always replaces an existing view with the same
            // name, and views found only in the existing database are appended afterwards.
            foreach (View viewToApply in schemaToApply.Views)
            {
                appliedViewNames.Add(viewToApply.ViewName.ToLower());
                combinedDatabase.Views.Add(viewToApply.Clone());
            }

            // APPEND MISSING VIEWS
            foreach (View existingView in existingDatabase.Views)
            {
                if (!appliedViewNames.Contains(existingView.ViewName.ToLower()))
                    combinedDatabase.Views.Add(existingView.Clone());
            }

            // DONE
            return combinedDatabase;
        }

        /// <summary>
        /// The name and its casing come from the existing table, and the change-tracking and
        /// change-data-capture flags are ORed. Columns come only from tableToApply, so a column
        /// present only in the existing table is not carried over.
        /// </summary>
        private static Table CombineTables(Table existingTable, Table tableToApply)
        {
            Table combinedTable = new Table();
            combinedTable.TableName = existingTable.TableName;
            combinedTable.HasChangeTracking = (existingTable.HasChangeTracking || tableToApply.HasChangeTracking);
            combinedTable.HasChangeDataCapture = (existingTable.HasChangeDataCapture || tableToApply.HasChangeDataCapture);

            // COMBINE COLUMNS
            foreach (Column columnToApply in tableToApply.Columns)
            {
                bool columnApplied = false;
                foreach (Column existingColumn in existingTable.Columns)
                {
                    if (existingColumn.FieldName.Equals(columnToApply.FieldName, System.StringComparison.OrdinalIgnoreCase))
                    {
                        combinedTable.Columns.Add(CombineColumn(existingColumn, columnToApply)); // combine
                        columnApplied = true;
                        break;
                    }
                }

                if (!columnApplied)
                    combinedTable.Columns.Add(columnToApply.Clone()); // only add to column list
            }

            // Primary and foreign keys are taken solely from tableToApply; the existing table's
            // keys are not kept.
            combinedTable.PrimaryKeys.AddRange(tableToApply.PrimaryKeys);
            combinedTable.ForeignKeys.AddRange(tableToApply.ForeignKeys);

            // DONE
            return combinedTable;
        }

        /// <summary>
        /// Builds the merged column so that it accepts at least what either input allowed:
        /// nullability and identity are ORed, and sizes take the larger value.
        /// </summary>
        private static Column CombineColumn(Column existingColumn, Column columnToApply)
        {
            // The returned column is the starting point; every field set below overrides what
            // UpgradeFieldDataType produced.
            Column combinedColumn = DataType.UpgradeFieldDataType(existingColumn, columnToApply);
            combinedColumn.FieldName = columnToApply.FieldName;
            // Null coalescing means that when the applied column has no default, the existing
            // default (and its constraint name just below) is kept instead of erased.
            combinedColumn.DefaultValue = columnToApply.DefaultValue ?? existingColumn.DefaultValue;
            combinedColumn.DefaultValueConstraintName = columnToApply.DefaultValueConstraintName ?? existingColumn.DefaultValueConstraintName;
            if (existingColumn.IsNullable || columnToApply.IsNullable) combinedColumn.IsNullable = true; else combinedColumn.IsNullable = false;
            if (existingColumn.IsIdentity || columnToApply.IsIdentity) combinedColumn.IsIdentity = true; else combinedColumn.IsIdentity = false;

            // Naive implementation: treats a -1 param as max, otherwise the greater size wins
            if (columnToApply.FieldTypeParam1.HasValue && (existingColumn.FieldTypeParam1.HasValue && existingColumn.FieldTypeParam1.Value == -1))
                combinedColumn.FieldTypeParam1 = existingColumn.FieldTypeParam1.Value;
            else if (columnToApply.FieldTypeParam1.HasValue && columnToApply.FieldTypeParam1.Value == -1)
                combinedColumn.FieldTypeParam1 = columnToApply.FieldTypeParam1.Value;
            else if (columnToApply.FieldTypeParam1.HasValue && (existingColumn.FieldTypeParam1.HasValue && existingColumn.FieldTypeParam1.Value > columnToApply.FieldTypeParam1.Value))
                combinedColumn.FieldTypeParam1 = existingColumn.FieldTypeParam1.Value;
            else if (columnToApply.FieldTypeParam1.HasValue)
                combinedColumn.FieldTypeParam1 = columnToApply.FieldTypeParam1.Value;

            // In the size block above, -1 on either side wins: existing -1 with applied 50 gives
            // -1. Otherwise the larger value wins: existing 100 with applied 50 gives 100. When
            // the applied side has no value, the value from UpgradeFieldDataType stays. Param2
            // uses only the larger-value rule, with no -1 case: existing 4 with applied 2 gives 4.
            if (columnToApply.FieldTypeParam2.HasValue && (existingColumn.FieldTypeParam2.HasValue && existingColumn.FieldTypeParam2.Value > columnToApply.FieldTypeParam2.Value))
                combinedColumn.FieldTypeParam2 = existingColumn.FieldTypeParam2.Value;
            else if (columnToApply.FieldTypeParam2.HasValue)
                combinedColumn.FieldTypeParam2 = columnToApply.FieldTypeParam2.Value;

            return combinedColumn;
        }

        /// <summary>
        /// builds the database schema structure for all tables
        /// and views on the SqlConnection provided
        /// </summary>
        /// <param name="conn"></param>
        private static Database BuildDatabase(SqlConnection conn, SqlTransaction trans)
        {
            // Enumerates the names the cache itself loaded, so every existing table and view is
            // snapshotted under the given transaction.
            SchemaCache schemaCache = new SchemaCache(conn, trans, Schema.BuildCommandTimeoutSeconds);

            //defaults empty database
            Database database = new Database();

            //process all active tables
            foreach (string tableName in schemaCache.TableNames)
            {
                Table table = BuildTable(tableName, schemaCache);
                if (table != null)
                    database.Tables.Add(table);
            }

            //process all active views
            foreach (string viewName in schemaCache.ViewNames)
            {
                View view = BuildView(viewName, schemaCache);
                if (view != null)
                    database.Views.Add(view);
            }

            return database;
        }

        /// <summary>
        /// builds the table from sql schema
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns>null if the table doesn't exist</returns>
        private static Table BuildTable(string tableName, SchemaCache schemaCache)
        {
            // Every lookup uses the lowered name as its key. A table with no cached columns is
            // treated as absent, and the method returns null.
            if (schemaCache.ColumnsByTableLower[tableName.ToLower()].Count() == 0)
                return null;

            // FirstOrDefault gives false when the cache has no change-tracking or
            // change-data-capture entry for the table.
            Table table = new Table()
            {
                TableName = tableName,
                HasChangeTracking = schemaCache.ChangeTrackingByTableLower[tableName.ToLower()].FirstOrDefault(),
                HasChangeDataCapture = schemaCache.ChangeDataCaptureByTableLower[tableName.ToLower()].FirstOrDefault(),
                Columns = schemaCache.ColumnsByTableLower[tableName.ToLower()].ToList()
            };

            // pk is null when the table has no primary key in the cache.
            var pk = schemaCache.PrimaryKeyByTableLower[tableName.ToLower()].FirstOrDefault();

            if (pk != null)
            {
                table.PrimaryKeys = new System.Collections.Generic.List<string>(pk.Columns);
                table.PrimaryKeyConstraint = pk.Name;
            }
            else
            {
                // An empty list, not null, lets callers iterate keys without a check;
                // PrimaryKeyConstraint is left unset in this case.
                table.PrimaryKeys = new System.Collections.Generic.List<string>(); // empty list
            }

            foreach (var i in schemaCache.IndexesByTableLower[tableName.ToLower()])
            {
                // Each cached index is copied into a new Index with its own column list, so
                // editing the model does not alter the cached entries.
                Index index = new Index()
                {
                    IndexName = i.Name,
                    IsUnique = i.IsUnique,
                    Columns = new System.Collections.Generic.List<string>(i.Columns),
                };

                table.Indexes.Add(index);
            }

            table.ForeignKeys = schemaCache.ForeignKeysByTableLower[tableName.ToLower()].ToList();

            return table;
        }

        /// <summary>
        /// builds the view from sql schema
        /// </summary>
        /// <param name="viewName"></param>
        /// <returns>null if the view doesn't exist</returns>
        private static View BuildView(string viewName, SchemaCache schemaCache)
        {
            // The null-conditional operator yields null when the cache has no entry, and "is
            // object" is a null test, so views without SQL are reported as missing.
            string viewSql = schemaCache.ViewSqlByViewLower[viewName.ToLower()].FirstOrDefault()?.ViewSql;

            if (viewSql is object)
                return new View()
                {
                    ViewName = viewName,
                    ViewSql = viewSql
                };
            else
                return null;
        }

        /// <summary>
        /// compares two databases and adjusts the local version with what should be in the required database
        /// </summary>
        /// <param name="localDatabase"></param>
        /// <param name="requiredDatabase"></param>
        /// <returns></returns>
        public static Database AdjustDatabaseSchema(Database localDatabase, Database requiredDatabase)
        {
            // A fresh Upgrader is created, so no state is kept between adjustments.
            Upgrader upgrader = new Upgrader();
            return upgrader.AdjustDatabaseSchema(localDatabase, requiredDatabase); 
        }

        /// <summary>
        /// Removes every table whose name matches ignoring case; when none matches, the database is
        /// left unchanged.
        /// </summary>
        public static void RemoveTableIfExists(Database database, string tableName)
        {
            Table table;

            // Matches are collected first because removing inside the first loop would modify the
            // collection being enumerated.
            System.Collections.Generic.List<Table> tablesToRemove = new System.Collections.Generic.List<Table>();

            foreach (Table tbl in database.Tables)
            {
                table = tbl;
                if (table.TableName.Equals(tableName, System.StringComparison.OrdinalIgnoreCase))
                    tablesToRemove.Add(table);
            }

            foreach (Table tbl in tablesToRemove)
            {
                table = tbl;
                database.Tables.Remove(table);
            }
        }
    }
}
