/*
 * Implements IDbCommand over an XMLDataSource, where the only real work is ExecuteReader: each
 * call returns a new XmlDataReader over the same source. Command text, type, timeout, transaction
 * and update settings return fixed values and ignore writes, while parameters and scalar or
 * non-query execution return null or zero. Connection is only stored and returned, and Prepare,
 * Cancel and Dispose do nothing.
 */
using System;
using System.Data;

namespace GrapeCity.QuaveRen.Data
{
    internal class XmlCommand : IDbCommand
    {
        private readonly XMLDataSource _source;

        public XmlCommand(XMLDataSource source)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            _source = source;
        }

        /// <summary>
        /// Gets the parent <see cref="XMLDataSource"/>.
        /// </summary>
        public XMLDataSource Source
        {
            get { return _source; }
        }

        #region IDbCommand members

        public void Prepare()
        {
        }

        public void Cancel()
        {
        }

        public IDbDataParameter CreateParameter()
        {
            return null;
        }

        public int ExecuteNonQuery()
        {
            return 0;
        }

        public IDataReader ExecuteReader()
        {
            // CloseConnection is passed on, but the behavior argument is not used.
            return ExecuteReader(CommandBehavior.CloseConnection);
        }

        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            // The new reader's constructor parses the source's nodes again to build its column
            // list.
            return new XmlDataReader(_source);
        }

        public object ExecuteScalar()
        {
            return null;
        }

        public IDbConnection Connection
        {
            get
            {
                return _connection;
            }
            set { _connection = value; }
        }

        public IDbTransaction Transaction
        {
            get { return null; }
            set { }
        }

        public string CommandText
        {
            get { return string.Empty; }
            set { }
        }

        public int CommandTimeout
        {
            get { return 0; }
            set { }
        }

        public CommandType CommandType
        {
            get { return CommandType.Text; }
            set { }
        }

        public IDataParameterCollection Parameters
        {
            get { return null; }
        }

        public UpdateRowSource UpdatedRowSource
        {
            get { return UpdateRowSource.None; }
            set { }
        }

        #endregion

        #region IDisposable members

        public void Dispose()
        {
        }

        #endregion

        private IDbConnection _connection;
    }
}
