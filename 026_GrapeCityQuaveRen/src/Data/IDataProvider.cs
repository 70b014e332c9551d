namespace GrapeCity.QuaveRen.Data
{
    /// <summary>
    /// Provides a method to create the IDbConnection interface for a data provider.
    /// </summary>
    internal interface IDataProvider
    {
        /// <summary>
        /// Creates an instance of a data connection.
        /// </summary>
        System.Data.IDbConnection CreateConnection();
        /// <summary>
        /// Gets or sets the connection string for the current connection. This should
        /// be set by the user before binding or calling other methods which require
        /// access to the data source.
        /// </summary>
        string ConnectionString { get; set; }
        /// <summary>
        /// Gets or sets the text that should be used when requesting data.
        /// This varies from provider to provider but will generally be an SQL
        /// query or comma delimited path.
        /// </summary>
        string CommandText { get; set; }
        /// <summary>
        /// Gets or sets the number of seconds to wait before giving up on trying
        /// to get data.
        /// </summary>
        int CommandTimeout { get; set; }
        /// <summary>
        /// Combines a connection string with a user name and password, and returns the resulting
        /// string.
        /// </summary>
        string SetCredentials(string connectionString, string userName, string password);
    }
}
