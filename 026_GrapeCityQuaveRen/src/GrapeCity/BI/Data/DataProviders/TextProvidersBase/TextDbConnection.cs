using System;
using System.Data;
using System.Data.Common;

namespace GrapeCity.BI.Data.DataProviders.TextProvidersBase
{
    /// <summary>
    /// Represents a base connection to a text data source.
    /// </summary>
    public abstract class TextDbConnection : DbConnection
    {
        #region DbConnection implementation

        /// <summary>
        /// State comes only from Open and Close; no source is checked on Open.
        /// </summary>
        private ConnectionState _connectionState;

        private string _connectionString;

        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        public override string ConnectionString
        {
            get { return _connectionString; }
            // Null is stored as an empty string, so ConnectionString is never null after
            // assignment.
            set { _connectionString = value ?? string.Empty; }
        }

        /// <summary>
        /// Opens the connection.
        /// </summary>
        public override void Open()
        {
            // Opening only flips the state flag; the connection string is not parsed or validated
            // here.
            _connectionState = ConnectionState.Open;
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        public override void Close()
        {
            _connectionState  = ConnectionState.Closed;
            // Close also disposes the connection, so reopening after Close relies on the derived
            // type's dispose behaviour.
            Dispose();
        }

        /// <summary>
        /// Gets the connection state.
        /// </summary>
        public override ConnectionState State { get { return _connectionState; } }

        /// <summary>
        /// Do not use this property, it always throws <see cref="System.NotImplementedException"/>.
        /// </summary>
        public override int ConnectionTimeout { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Do not use this property, it always throws <see cref="System.NotImplementedException"/>.
        /// </summary>
        public override string Database { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Do not use this property, it always throws <see cref="System.NotImplementedException"/>.
        /// </summary>
        public override string DataSource { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Do not use this method, it always throws <see cref="System.NotSupportedException"/>.
        /// </summary>
        /// <param name="isolationLevel"></param>
        /// <returns></returns>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Do not use this method, it always throws <see cref="System.NotSupportedException"/>.
        /// </summary>
        /// <param name="databaseName"></param>
        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Do not use this property, it always throws <see cref="NotImplementedException"/>.
        /// </summary>
        public override string ServerVersion { get { throw new NotImplementedException(); } }

        #endregion
    }
}
