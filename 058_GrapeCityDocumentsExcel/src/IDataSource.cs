/*
 * Exposes an underlying data source object.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface IDataSource
    {
        object DataSource { get; }
    }
}
