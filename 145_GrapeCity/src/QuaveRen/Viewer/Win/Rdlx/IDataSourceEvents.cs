namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    /// <summary>
    /// Represents an object which raises data source location events.
    /// </summary>
    public interface IDataSourceEvents
    {
        /// <summary>
        /// Occurs when the report's datasource locates.
        /// </summary>
        event LocateDataSourceEventHandler LocateDataSource;

        /// <summary>
        /// Occurs after report datasource connection string parsed and report ready to run.
        /// </summary>
        event LocateCredentialsEventHandler LocateCredentials;
    }
}
