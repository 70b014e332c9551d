using System;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Connection a data provider exposes; Open must precede CreateCommand and BeginTransaction,
    /// and Close or Dispose ends it.
    /// </summary>
    public interface IDbConnection : IDisposable, IExtension
    {
        /// <summary>
        /// Gets or sets a data provider service
        /// </summary>
        [Obsolete("This property is not used anymore")]
        IDataProviderService DataProviderService { get; set; }
        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        string ConnectionString { get; set; }
        /// <summary>
        /// Gets the connection timeout.
        /// </summary>
        int ConnectionTimeout { get; }

        /// <summary>
        /// Returns an IDbTransaction instance.
        /// </summary>
        IDbTransaction BeginTransaction();
        /// <summary>
        /// Opens a connection.
        /// </summary>
        void Open();
        /// <summary>
        /// Closes a connection.
        /// </summary>
        void Close();
        /// <summary>
        /// Creates a new DbCommand.
        /// </summary>
        IDbCommand CreateCommand();
    }

    /// <summary>
    /// Adds credential settings; UserName, Password and Impersonate are write-only, so a caller can
    /// set them but never read them back.
    /// </summary>
    public interface IDbConnectionExtension : IDbConnection
    {
        string Impersonate { set; }
        bool IntegratedSecurity { get; set; }
        string UserName { set; }
        string Password { set; }
    }
}
