/*
 * Builds a schema from the connection's default GetSchema() collection. Each row's second field is
 * treated as a table name and its first field as a column name. Rows are grouped into tables,
 * every column is typed as string, and no foreign keys are produced.
 */
using System.Data.Common;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders
{
    public class ExcelSchemaProvider : IDbSchemaProvider
    {
        public DataSchema GetSchema(DbConnection connection)
        {
            var tables = connection.GetSchema()
                .Rows.Cast<System.Data.DataRow>()
                .GroupBy(row => row[1].ToString())
                .Select(r =>
                    new Table(new DbName(r.Key), TableType.Table,
                        r.ToList().Select(c => new Column(c[0].ToString(), typeof(string), false))));

            return new DataSchema(tables, Enumerable.Empty<ForeignKey>());
        }
    }
}
