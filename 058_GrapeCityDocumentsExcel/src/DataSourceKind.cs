/*
 * Classifies a data source: table, set, variable, JSON, any, or None (0).
 */
namespace GrapeCity.Documents.Excel
{
    internal enum DataSourceKind
    {
        None,
        DataTable,
        DataSet,
        Variable,
        Json,
        Any,
        TableDataSource,
    }
}
