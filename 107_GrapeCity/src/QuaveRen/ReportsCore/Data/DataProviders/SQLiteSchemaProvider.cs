/*
 * Builds a data schema for a SQLite connection by running two catalog queries, one listing every
 * column of every table and view, the other listing foreign keys between differently named tables.
 * Column rows are grouped into tables first, and foreign key rows are then resolved against that
 * table list by name, so the list has to be complete before keys are built. Declared column types
 * become CLR types through a fixed, case-insensitive map. The connection is closed when the method
 * ends, whether it succeeds or throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using GrapeCity.QuaveRen.Internal;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders
{
    /// <summary>
    /// Provides SQLite database schema.
    /// </summary>
    public sealed class SQLiteSchemaProvider : GrapeCity.QuaveRen.Extensibility.Data.IDbSchemaProvider
    {
        /// <summary>
        /// Gets database schema.
        /// </summary>
        /// <param name="connection"><see cref="DbConnection"/> to DB.</param>
        /// <returns>DB schema.</returns>
        public GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.DataSchema GetSchema(DbConnection connection)
        {
            GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.DataSchema schema = null;

            DbCommand cmdSchemaTables = null;
            // Both commands run on the same connection and their readers stay open together until
            // the schema is built, so the connection has to allow two open readers at once.
            cmdSchemaTables = connection.CreateCommand();
            cmdSchemaTables.CommandText = TableSchemaQueries.Query;

            DbCommand cmdForeignKeysSchema = connection.CreateCommand();
            cmdForeignKeysSchema.CommandText = ForeignKeyQueries.Query;

            try
            {
                using (var reader = cmdSchemaTables.ExecuteReader())
                using (var reader2 = cmdForeignKeysSchema.ExecuteReader())
                {
                    // ToList reads the whole table query here, one entry per column row.
                    // Enum.Parse ignores case, so the catalog text 'table' or 'view' matches the
                    // TableType member of that name, and text with no matching member throws.
                    var columns = reader.ReadAll().Select(@record => new
                    {
                        TableType = (GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.TableType)Enum.Parse(typeof(GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.TableType), @record.GetString(TableSchemaQueries.Type), true),
                        Name = @record.GetString(TableSchemaQueries.Name),
                        Column = @record.GetString(TableSchemaQueries.ColumnName),
                        IsPrimary = @record.GetString(TableSchemaQueries.ConstraintType) != "0",
                        DataType = MapDataType(@record.GetString(TableSchemaQueries.DataType)),
                    }).ToList();

                    // Grouping keeps the order in which names first appear, which is name order
                    // from the query, and columns stay in cid order; each table's name and type
                    // come from its group's first row. For example, rows (a, id), (a, x), (b, id)
                    // give table a with id and x, then table b with id.
                    var tables = columns.GroupBy(i => i.Name)
                        .Select(g => new GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.Table(
                            new GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.DbName(g.First().Name, ""),
                            g.First().TableType,
                        g.Select(gg => new GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.Column(
                            gg.Column, gg.DataType, gg.IsPrimary)).ToList()))
                        .ToList();

                    // This query is materialized by the DataSchema constructor below, while the
                    // reader is still open. First throws when a key names a table or column missing
                    // from the table list.
                    var foreignKeys = reader2.ReadAll().Select(@record => new
                    {
                        FirstTableName = new GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.DbName(@record.GetString(ForeignKeyQueries.FirstTable), ""),
                        FirstColumn = @record.GetString(ForeignKeyQueries.FirstColumn),
                        SecondTableName = new GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.DbName(@record.GetString(ForeignKeyQueries.SecondTable), ""),
                        SecondColumn = @record.GetString(ForeignKeyQueries.SecondColumn)
                    }).Select(i => new GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.ForeignKey(
                        tables.First(t => t.Name.Equals(i.FirstTableName)),
                        tables.First(t => t.Name.Equals(i.SecondTableName)),
                        new[] { tables.First(t => t.Name.Equals(i.FirstTableName)).Columns.First(c => c.Name == i.FirstColumn) },
                        new[] { tables.First(t => t.Name.Equals(i.SecondTableName)).Columns.First(c => c.Name == i.SecondColumn) }));

                    schema = new GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.DataSchema(tables, foreignKeys);
                }

            }
            finally
            {
                // This runs even when a query or a lookup throws, so the caller gets the
                // connection back closed either way.
                connection.Close();
            }

            return schema;
        }

        /// <summary>
        /// Keys are SQLite's storage class names, matched without regard to case; a declared type
        /// such as VARCHAR(20) or INT has no entry.
        /// </summary>
        private static readonly Dictionary<string, Type> DataTypeMap = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            { "NULL", typeof(object) },
            { "BLOB", typeof(byte[]) },
            { "INTEGER", typeof(int) },
            { "REAL", typeof(float) },
            { "TEXT", typeof(string) }
        };

        /// <summary>
        /// Empty or unmatched declared types fall back to object: 'integer' gives int, while
        /// 'BIGINT' gives object.
        /// </summary>
        private static Type MapDataType(string dataType)
        {
            if (string.IsNullOrEmpty(dataType))
            {
                return typeof(object);
            }
            if (DataTypeMap.TryGetValue(dataType, out Type type))
            {
                return type;
            }
            return typeof(object);
        }

        private static class TableSchemaQueries
        {
            /// <summary>
            /// The pk value is the column's position in the primary key, starting at 1, or 0 when
            /// not part of it. Any value other than "0" counts as primary, so every column of a
            /// composite key is marked.
            /// </summary>
            public const string Query = @"SELECT m.name as table_name, m.type as tableType, p.name as column_name, p.type, p.pk 
					FROM sqlite_master AS m JOIN pragma_table_info(m.name) AS p WHERE m.type = 'table' or m.type = 'view' 
					ORDER BY m.name, p.cid";
            /// <summary>
            /// Column aliases from Query, read by name through GetString.
            /// </summary>
            public const string Name = "table_name";
            public const string Type = "tableType";
            public const string ColumnName = "column_name";
            public const string DataType = "type";
            public const string ConstraintType = "pk";
        }

        private static class ForeignKeyQueries
        {
            /// <summary>
            /// Yields one row per referencing column of each foreign key; the join condition drops
            /// keys whose target has the same name as the source table. A two-column key therefore
            /// becomes two rows and two single-column ForeignKey objects.
            /// </summary>
            public const string Query = @"SELECT 
					m.name as KeySourceTable,
					p.""from"" as KeySourceColumn,
					p.""table"" as KeyDestinationTable,
					p.""to"" as KeyDestinationColumn
				FROM
					sqlite_master m
					JOIN pragma_foreign_key_list(m.name) p ON m.name != p.""table""
				WHERE m.type = 'table' or m.type = 'view'
				ORDER BY m.name";

            public const string FirstTable = "KeySourceTable";
            public const string FirstColumn = "KeySourceColumn";
            public const string SecondTable = "KeyDestinationTable";
            public const string SecondColumn = "KeyDestinationColumn";
        }
    }
}
