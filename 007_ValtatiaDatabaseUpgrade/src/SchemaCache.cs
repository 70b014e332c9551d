/*
 * Reads the target database's schema metadata once, in the constructor, and holds it as lists and
 * as lookups keyed by lower-cased table or view name, so later decisions run in memory. The
 * constructor calls each loader in turn on the same connection and transaction, with the same
 * command timeout. The loaders here close their reader before returning, so the next command can
 * open its own. GetIndexes joins two result sets in memory, PKConstraint.LoadAllForDatabase groups
 * consecutive rows per table, and IdxCol.Load returns raw index-column rows without grouping.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Valtatia.DatabaseUpgrade
{
    /// <summary>
    /// Caches all schema metadata for a target database in a single snapshot, so the upgrade process can make decisions
    /// without round-tripping to SQL Server for every table/view/column lookup.
    /// </summary>
    class SchemaCache
    {
        public readonly List<string> TableNames;
        /// <summary>
        /// Keys are table names passed through ToLower. Indexing a Lookup with a key it lacks
        /// yields an empty sequence rather than throwing, so callers can ask for any table.
        /// </summary>
        public readonly Lookup<string, Column> ColumnsByTableLower;
        public readonly Lookup<string, modDatabase.IndexDesc> IndexesByTableLower;
        public readonly Lookup<string, ForeignKey> ForeignKeysByTableLower;
        public readonly Lookup<string, PKConstraint> PrimaryKeyByTableLower;
        /// <summary>
        /// Holds a bool per table row, true when the table is listed in sys.change_tracking_tables.
        /// A key can carry several values when tables share a name.
        /// </summary>
        public readonly Lookup<string, bool> ChangeTrackingByTableLower;
        public readonly Lookup<string, bool> ChangeDataCaptureByTableLower;
        public readonly List<string> ViewNames;
        public readonly Lookup<string, View> ViewSqlByViewLower;

        /// <summary>
        /// Runs the loads one after another, each blocking until its query finishes. A failure or
        /// timeout in any of them throws out of the constructor, so no partly filled cache is
        /// returned.
        /// </summary>
        public SchemaCache(SqlConnection conn, SqlTransaction trans, int timeoutSecs)
        {
            this.TableNames = modDatabase.GetListOfTables(conn, trans, timeoutSecs);
            this.ColumnsByTableLower = Column.LoadAllForDatabase(conn, trans, timeoutSecs);
            this.IndexesByTableLower = GetIndexes(conn, trans, timeoutSecs);
            this.ForeignKeysByTableLower = ForeignKey.LoadAllForDatabase(conn, trans, timeoutSecs);
            this.PrimaryKeyByTableLower = PKConstraint.LoadAllForDatabase(conn, trans, timeoutSecs);
            // GetChangeTracking and GetChangeDataCapture are declared to return ILookup, so their
            // results are cast to the concrete Lookup type the fields use.
            this.ChangeTrackingByTableLower = (Lookup<string, bool>)GetChangeTracking(conn, trans, timeoutSecs);
            this.ChangeDataCaptureByTableLower = (Lookup<string, bool>)GetChangeDataCapture(conn, trans, timeoutSecs);
            this.ViewNames = modDatabase.GetListOfViews(conn, trans, timeoutSecs);
            this.ViewSqlByViewLower = View.LoadAllForDatabase(conn, trans, timeoutSecs);
        }

        private static Lookup<string, modDatabase.IndexDesc> GetIndexes(SqlConnection conn, SqlTransaction trans, int timeoutSecs)
        {
            List<modDatabase.IndexDesc> indexes = new List<modDatabase.IndexDesc>();
            string sql;

            // Selects nonclustered indexes (type 2) on user tables that are not shipped with SQL
            // Server and are not primary keys. index_id > 0 leaves out heaps. Schema is not
            // filtered, and t.[name] has no schema prefix.
            sql = "SELECT t.[name], t.[object_id], i.[index_id], i.[name], i.is_unique" + Environment.NewLine +
                "FROM sys.objects t" + Environment.NewLine +
                "INNER JOIN sys.indexes i ON i.[object_id] = t.[object_id]" + Environment.NewLine +
                "WHERE t.[is_ms_shipped] <> 1" + Environment.NewLine +
                "AND i.[index_id] > 0" + Environment.NewLine +
                "AND i.[is_primary_key] = 0" + Environment.NewLine +
                "AND t.[type] = 'U'" + Environment.NewLine +
                "AND i.[type] = 2" + Environment.NewLine +
                "ORDER BY i.[index_id]";

            using (SqlCommand cmd = new SqlCommand(sql, conn, trans))
            {
                cmd.CommandTimeout = timeoutSecs;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            indexes.Add(new modDatabase.IndexDesc() { TableName = Convert.ToString(reader[0]), TableID = Convert.ToInt32(reader[1]), IndexID = Convert.ToInt32(reader[2]), Name = Convert.ToString(reader[3]), IsUnique = Convert.ToBoolean(reader[4]) });
                        }
                    }
                    finally
                    {
                        // Closing here frees the connection for the second command below, since a
                        // connection without multiple active result sets allows only one open
                        // reader.
                        reader.Close();
                    }
                }
            }

            // Second query: pull the columns for each index, matching back by table+index.
            sql = "SELECT c.[object_id], ic.[index_id], c.[name]" + Environment.NewLine +
                "FROM sys.columns c" + Environment.NewLine +
                "INNER JOIN sys.index_columns ic ON ic.[column_id] = c.[column_id] AND ic.[object_id] = c.[object_id]" + Environment.NewLine +
                "WHERE ic.[is_included_column] = 0" + Environment.NewLine +
                "ORDER BY c.[object_id], ic.[key_ordinal]";

            // This query returns the key columns of every index in the database, including
            // clustered, primary-key and system ones. Rows whose index was not collected above
            // find no match and are dropped.
            using (SqlCommand cmd = new SqlCommand(sql, conn, trans))
            {
                cmd.CommandTimeout = timeoutSecs;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    try
                    {
                        // current caches the last matched index, so consecutive rows of one index
                        // skip the linear search. Rows are ordered by object_id then key_ordinal,
                        // not by index_id, so indexes of one table interleave. For table 100 with
                        // index 2 on (A,B) and index 3 on (C), rows (100,2,A), (100,3,C),
                        // (100,2,B) each switch current, yet index 2 still receives A then B in
                        // key order.
                        modDatabase.IndexDesc current = null;
                        while (reader.Read())
                        {
                            // Both sides go through Convert.ToInt64 so the boxed reader value is
                            // compared by value with the stored int IDs.
                            if (current == null || Convert.ToInt64(current.TableID) != Convert.ToInt64(reader[0]) || Convert.ToInt64(current.IndexID) != Convert.ToInt64(reader[1]))
                            {
                                // New index found, look it up in the list
                                current = null;
                                // current was reset just before, so a row that matches no
                                // collected index leaves it null instead of appending to the
                                // previous index. The next row then searches again.
                                foreach (modDatabase.IndexDesc index in indexes)
                                {
                                    if (Convert.ToInt64(index.TableID) == Convert.ToInt64(reader[0]) && Convert.ToInt64(index.IndexID) == Convert.ToInt64(reader[1]))
                                    {
                                        current = index;
                                        break;
                                    }
                                }
                            }
                            // Skips column rows of indexes the first query excluded, such as
                            // clustered, primary-key or system-table indexes.
                            if (current != null)
                                current.Columns.Add(Convert.ToString(reader[2]));
                        }
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }

            // Groups indexes by lower-cased table name. Same-named tables in different schemas,
            // and names differing only in case, share a key, and their indexes merge under it.
            // Tables with no qualifying index get no entry.
            return (Lookup<string, modDatabase.IndexDesc>)(from x in indexes
                    select x).ToLookup(x => x.TableName.ToLower());
        }

        private static ILookup<string, bool> GetChangeTracking(SqlConnection conn, SqlTransaction trans, int timeoutSecs)
        {
            List<KeyValuePair<string, bool>> dict = new List<KeyValuePair<string, bool>>();
            // The LEFT JOIN keeps every user table and yields 1 only where a row exists in
            // sys.change_tracking_tables, so each table gets a value whether tracking is on or
            // off.
            string sql = "SELECT t.[name], CASE WHEN ct.object_id IS NOT NULL THEN 1 ELSE 0 END" + Environment.NewLine +
                "FROM sys.tables t" + Environment.NewLine +
                "LEFT JOIN sys.change_tracking_tables ct ON ct.object_id = t.object_id" + Environment.NewLine +
                "WHERE t.[is_ms_shipped] <> 1" + Environment.NewLine +
                "AND t.[type] = 'U'";
            using (SqlCommand cmd = new SqlCommand(sql, conn, trans))
            {
                cmd.CommandTimeout = timeoutSecs;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            // Same-named tables in two schemas each add an entry, because
                            // sys.tables is not filtered by schema here; the lookup keeps both.
                            dict.Add(new KeyValuePair<string, bool>(Convert.ToString(reader[0]), Convert.ToBoolean(reader[1])));
                        }
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
            // Keys are lower-cased after the list is built, so names that differ only in
            // case end up as several values under one key.
            return dict.ToLookup(x => x.Key.ToLower(), x => x.Value);
        }

        private static ILookup<string, bool> GetChangeDataCapture(SqlConnection conn, SqlTransaction trans, int timeoutSecs)
        {
            List<KeyValuePair<string, bool>> dict = new List<KeyValuePair<string, bool>>();
            // is_tracked_by_cdc is a bit column, turned into bool below. No join is needed because
            // sys.tables carries the flag itself.
            string sql = "SELECT t.[name], t.is_tracked_by_cdc" + Environment.NewLine +
                "FROM sys.tables t" + Environment.NewLine +
                "WHERE t.[is_ms_shipped] <> 1" + Environment.NewLine +
                "AND t.[type] = 'U'";
            using (SqlCommand cmd = new SqlCommand(sql, conn, trans))
            {
                cmd.CommandTimeout = timeoutSecs;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            // Same duplicate-name rule as for change tracking: same-named tables
                            // in two schemas each add an entry.
                            dict.Add(new KeyValuePair<string, bool>(Convert.ToString(reader[0]), Convert.ToBoolean(reader[1])));
                        }
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
            return dict.ToLookup(x => x.Key.ToLower(), x => x.Value);
        }

        /// <summary>
        /// Represents primary key constraints for a given table
        /// </summary>
        public class PKConstraint
        {
            private string _TableName;
            /// <summary>
            /// The table name the constraint applies to
            /// </summary>
            public string TableName
            {
                get
                {
                    return _TableName;
                }
            }

            private string _Name;
            /// <summary>
            /// The name of the constraint
            /// </summary>
            public string Name
            {
                get
                {
                    return _Name;
                }
            }

            private List<string> _Columns;
            /// <summary>
            /// Lists of column names the primary key constraint is associated with
            /// </summary>
            public List<string> Columns
            {
                get
                {
                    return _Columns;
                }
            }


            /// <summary>
            /// Initializes a new instance of the <see cref="PKConstraint"/> class.
            /// </summary>
            /// <param name="tableName">The name of the constraint's table.</param>
            /// <param name="name">The name of the constraint.</param>
            public PKConstraint(string tableName, string name)
            {
                // Columns starts empty so the loader can append key columns row by row through the
                // Columns getter.
                _Columns = new List<string>();
                _TableName = tableName;
                _Name = name;
            }


            /// <summary>
            /// Loads the database primary key constraints
            /// </summary>
            public static Lookup<string, PKConstraint> LoadAllForDatabase(SqlConnection conn, SqlTransaction trans, int timeoutSecs)
            {
                // Only PRIMARY KEY constraints in the dbo schema are read, so tables in other
                // schemas get no entry in the result.
                List<PKConstraint> pks = new List<PKConstraint>();
                // Fetch the columns
                string sql = "SELECT tc.[TABLE_NAME], tc.[CONSTRAINT_NAME], ccu.[COLUMN_NAME]" + Environment.NewLine +
                    "FROM information_schema.table_constraints tc" + Environment.NewLine +
                    "INNER JOIN information_schema.constraint_column_usage ccu ON ccu.[CONSTRAINT_NAME] = tc.[CONSTRAINT_NAME] AND ccu.[TABLE_NAME] = tc.[TABLE_NAME] AND ccu.[TABLE_SCHEMA] = tc.[TABLE_SCHEMA]" + Environment.NewLine +
                    "WHERE tc.[CONSTRAINT_TYPE] = 'PRIMARY KEY' AND tc.[TABLE_SCHEMA] = 'dbo'";

                using (SqlCommand cmd = new SqlCommand(sql, conn, trans))
                {
                    cmd.CommandTimeout = timeoutSecs;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        try
                        {
                            // A new PKConstraint starts whenever the table name differs from the
                            // previous row, compared ordinally and case-sensitively. The query has
                            // no ORDER BY, so grouping depends on one table's rows arriving
                            // together. If they are split, that table gets a second PKConstraint,
                            // and the lookup holds both under one key.
                            PKConstraint currentPK = null;
                            while (reader.Read())
                            {
                                if (currentPK == null || Convert.ToString(currentPK.TableName) != Convert.ToString(reader[0]))
                                {
                                    currentPK = new PKConstraint(Convert.ToString(reader[0]), Convert.ToString(reader[1]));
                                    pks.Add(currentPK);
                                }
                                // Columns are appended in the order the rows arrive.
                                currentPK.Columns.Add(Convert.ToString(reader[2]));
                            }
                        }
                        finally
                        {
                            reader.Close();
                        }
                    }
                }

                // Keys the constraints by lower-cased table name, with one PKConstraint per run of
                // rows.
                return (Lookup<string, PKConstraint>)(from x in pks
                        select x).ToLookup(x => x.TableName.ToLower());
            }

        }

        /// <summary>
        /// Represents an entry in the [sys.index_columns] table within SQL Server
        /// </summary>
        public class IdxCol
        {
            private long _TableID;
            /// <summary>
            /// The [object_id] column of the [sys.index_columns]
            /// </summary>
            public long TableID
            {
                get
                {
                    return _TableID;
                }
            }

            private long _IndexID;
            /// <summary>
            /// The [index_id] column of the [sys.indexes] or/and [sys.index_columns] table within SQL Server
            /// </summary>
            public long IndexID
            {
                get
                {
                    return _IndexID;
                }
            }

            private string _Name;
            /// <summary>
            /// The [name] column of the [sys.columns] table within SQL Server
            /// </summary>
            public string Name
            {
                get
                {
                    return _Name;
                }
            }

            /// <summary>
            /// Reads the row by position, so it depends on Load's SELECT listing object_id,
            /// index_id and name in that order. Being private, it can only be called from inside
            /// IdxCol, as Load does.
            /// </summary>
            private IdxCol(SqlDataReader reader)
            {
                this._TableID = Convert.ToInt64(reader[0]);
                this._IndexID = Convert.ToInt64(reader[1]);
                this._Name = Convert.ToString(reader[2]);
            }

            /// <summary>
            /// Returns one entry per column of every index in the database, including included
            /// columns and system objects, with no grouping by index.
            /// </summary>
            public static List<IdxCol> Load(SqlConnection conn, SqlTransaction trans, int timeoutSecs)
            {
                List<IdxCol> items = new List<IdxCol>();
                // Ordering only by key_ordinal interleaves rows from all indexes. Included columns
                // have key_ordinal 0 and so come first, and the order among rows with equal
                // ordinals is left to the server.
                string sql = "SELECT c.[object_id], ic.[index_id], c.[name]" + Environment.NewLine +
                    "FROM sys.columns c" + Environment.NewLine +
                    "INNER JOIN sys.index_columns ic ON ic.[object_id] = c.[object_id] AND ic.[column_id] = c.[column_id]" + Environment.NewLine +
                    "ORDER BY ic.[key_ordinal]";

                using (SqlCommand cmd = new SqlCommand(sql, conn, trans))
                {
                    cmd.CommandTimeout = timeoutSecs;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        try
                        {
                            while (reader.Read())
                            {
                                items.Add(new IdxCol(reader));
                            }
                        }
                        finally
                        {
                            reader.Close();
                        }
                    }
                }

                return items;
            }
        }
    }
}
