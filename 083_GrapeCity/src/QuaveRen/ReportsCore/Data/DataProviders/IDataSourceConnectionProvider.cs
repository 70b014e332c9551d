/*
 * Holds a settable data source connection context for a data provider.
 */
namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders
{
    public interface IDataSourceConnectionProvider
    {
        IDataSourceConnectionContext DataSourceConnectionContext { get; set; }
    }
}
