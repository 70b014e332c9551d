/*
 * Builds a DataSchema from a connection's ADO.NET metadata collections. FillSchemaPrototype reads
 * the "Tables" collection, then queries "Columns" once per table, then reads "Foreign Keys" as
 * plain string rows. GetSchema indexes the tables by name and resolves each foreign-key row's
 * source and target against that index, so every table must be loaded before any key is built.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;

namespace GrapeCity.QuaveRen.Internal
{
    internal class GenericDbSchemaProvider : IDbSchemaProvider
    {
        public DataSchema GetSchema(DbConnection connection)
        {
            var (tableList, keyList) = FillSchemaPrototype(connection);
            // ToDictionary throws if two tables produce equal DbName keys.
            var tables = tableList.ToDictionary(x => x.Name);
            // Grouping by source table and column keeps only the first row for each pair, so two
            // rows for Orders.CustomerId pointing at different targets yield one key to the first
            // target. The query is lazy: a row naming a table absent from the dictionary throws
            // KeyNotFoundException only when the sequence is enumerated.
            var keys = keyList
                .GroupBy(fk => new { fk.Source, fk.ColumnName })
                .Select(g => g.First())
                .Select(k => new
                {
                    Key = k,
                    Value = new
                    {
                        source = tables[new DbName(k.Source)],
                        target = tables[new DbName(k.Target)]
                    }
                })
                .Select(a => new ForeignKey(
                    a.Value.source,
                    a.Value.target,
                    a.Value.source.Columns.Where(x => x.Name == a.Key.ColumnName),
                    Array.Empty<Column>()));

            return new DataSchema(tables.Values, keys);
        }

        private Tuple<List<Table>, List<ForeignKeyRow>> FillSchemaPrototype(DbConnection connection)
        {
            var tables = new List<Table>();
            foreach (System.Data.DataRow tableRow in connection.GetSchema( "Tables").Rows)
            {
                var tableName = tableRow["table_name"].ToString();
                // The table name is passed as the first restriction value to limit the "Columns"
                // collection. A data_type of IDataReader is mapped to typeof(Table) to mark a
                // nested table. The casts throw if data_type does not hold a Type.
                var columns = connection.GetSchema("Columns", new[] { tableName })
                    .Rows.OfType<System.Data.DataRow>()
                    .Select(column => new Column(
                        column["column_name"].ToString(),
                        (Type)column["data_type"] == typeof(System.Data.IDataReader) ? typeof(Table) : (Type)column["data_type"],
                        false
                    )).ToList();
                tables.Add(new Table(new DbName(tableName), TableType.Table, columns));
            }

            // Expects the provider's "Foreign Keys" collection to expose table_from, table_to and
            // column_name fields; a missing field throws.
            var foreignKeys = connection.GetSchema("Foreign Keys").Rows.OfType<System.Data.DataRow>()
                .Select(keyRow => new ForeignKeyRow(
                    keyRow["table_from"].ToString(),
                    keyRow["table_to"].ToString(),
                    keyRow["column_name"].ToString()))
                .ToList();
            
            return Tuple.Create(tables, foreignKeys);
        }

        /// <summary>
        /// Holds one raw foreign-key row as strings until GetSchema resolves the table names to
        /// Table objects.
        /// </summary>
        private class ForeignKeyRow
        {
            public ForeignKeyRow(string source, string target, string column)
            {
                Source = source;
                Target = target;
                ColumnName = column;
            }

            public string Source { get; }

            public string Target { get; }

            public string ColumnName { get; }
        }
    }
}
