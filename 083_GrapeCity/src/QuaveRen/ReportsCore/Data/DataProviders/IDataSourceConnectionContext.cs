namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders
{
    /// <summary>
    /// What the host hands to a data provider factory that implements IDataSourceConnectionProvider
    /// (through the report's services) for the connections of a data source; a provider casts it to
    /// the services it needs.
    /// </summary>
    public interface IDataSourceConnectionContext
    {
    }
}
