using System;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
    using System;

    /// <summary>
    /// Represents a connection to a database.
    /// </summary>
    public interface IDbConnection : IExtension, IDisposable
    {
        /// <summary>
        /// Gets or sets data provider service. It is used to get information about connection being defined.
        /// </summary>
        /// <returns>Data provider service object.</returns>
        IDataProviderService DataProviderService { get; set; }
        /// <summary>
        /// Gets or sets the string used to open a database.
        /// </summary>
        string ConnectionString { get; set; }
        /// <summary>
        /// Returns the time to wait while trying to establish a connection
        /// before terminating the attempt and generating an error.
        /// </summary>
        int ConnectionTimeout { get; }
        /// <summary>
        /// Starts a database transaction. 
        /// </summary>
        /// <returns>An object representing the new transaction.</returns>
        IDbTransaction BeginTransaction();
        /// <summary>
        /// Opens a database connection with the settings specified by the
        /// ConnectionString property 
        /// </summary>
        void Open();
        /// <summary>
        /// Closes the connection to the database. This is the preferred method of closing any open connection.
        /// </summary>
        void Close();

        /// <summary>
        /// Creates and returns a <see cref="IDbCommand"/> object associated with the current connection.
        /// </summary>
        /// <returns>A <see cref="IDbCommand"/> object.</returns>
        IDbCommand CreateCommand();
    }
}
