using System;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Implements service allowing for connection to data sources.
    /// </summary>
    public interface IDataProviderService
    {
        /// <summary>
        /// Gets the listing of SQL and data browser data source types that this extension supports.
        /// </summary>
        /// <returns>Object that can be cast to sequence of DataSource
        /// structures that describes supported data source types.</returns>
        object LocateDataSource();

        /// <summary>
        /// Dataset name.
        /// </summary>
        string DataSetName { get; set; }

        /// <summary>
        /// Data source name.
        /// </summary>
        string DataSourceName { get; set; }
    }
}
