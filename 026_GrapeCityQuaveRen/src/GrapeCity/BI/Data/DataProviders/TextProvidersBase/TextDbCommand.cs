using System;
using System.Data;
using System.Data.Common;

namespace GrapeCity.BI.Data.DataProviders.TextProvidersBase
{
    /// <summary>
    /// Represents a command object that is used by <see cref="TextDbConnection"/>.
    /// </summary>
    public abstract class TextDbCommand : DbCommand
    {
        #region DbCommand implementation

        /// <summary>
        /// Starts empty and the setter maps null to empty, so CommandText is never null.
        /// </summary>
        private string _commandText = string.Empty;
        private CommandType _commandType;
        private DbConnection _connection;
        private UpdateRowSource _updateRowSource;
        private bool _designTimeVisible;
        /// <summary>
        /// Constructs <see cref="TextDbCommand"/>.
        /// </summary>
        public TextDbCommand()
        {
            // Text is the only command type set by default; nothing here reads the type back.
            CommandType = CommandType.Text;
        }

        /// <summary>
        /// Do not call this method, it always throws <see cref="System.NotImplementedException"/>.
        /// </summary>
        /// <returns></returns>
        public override object ExecuteScalar()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Do not call this method, it always throws <see cref="System.NotImplementedException"/>.
        /// </summary>
        public override void Prepare()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets or sets the command text.
        /// </summary>
        public override string CommandText
        {
            get { return _commandText; }
            // Null is stored as empty, so derived readers can read the text without a null check.
            set { _commandText = value ?? string.Empty; }
        }

        /// <summary>
        /// Does not work, always returns zero.
        /// </summary>
        public override int CommandTimeout
        {
            // Timeouts are ignored: assignments are dropped and zero is always read.
            get { return 0; }
            // ReSharper disable once ValueParameterNotUsed
            set {  }
        }

        /// <summary>
        /// Gets or sets the command type.
        /// </summary>
        public override CommandType CommandType
        {
            get { return _commandType; }
            set { _commandType = value; }
        }

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set { _connection = value; }
        }

        /// <summary>
        /// Always throws <see cref="NotSupportedException"/>.
        /// </summary>
        protected override DbParameterCollection DbParameterCollection
        {
            // No parameters exist; touching Parameters throws rather than returning an empty
            // collection.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Always throws <see cref="NotSupportedException"/>.
        /// </summary>
        // ReSharper disable once ValueParameterNotUsed
        protected override DbTransaction DbTransaction
        {
            // Transactions are unsupported in both directions, including assigning null.
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets or sets the <see cref="DbCommand.UpdatedRowSource"/>.
        /// </summary>
        public override UpdateRowSource UpdatedRowSource
        {
            get { return _updateRowSource; }
            set { _updateRowSource = value; }
        }

        /// <summary>
        /// Always throws <see cref="System.NotSupportedException"/>.
        /// </summary>
        /// <returns></returns>
        protected override DbParameter CreateDbParameter()
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Always throws <see cref="NotSupportedException"/>.
        /// </summary>
        /// <returns>The number of rows affected.</returns>
        public override int ExecuteNonQuery()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Cancel does nothing, as execution here is not interruptible.
        /// </summary>
        public override void Cancel(){ }

        public override bool DesignTimeVisible
        {
            get { return _designTimeVisible; }
            set { _designTimeVisible = value; }
        }

        #endregion
    }
}
