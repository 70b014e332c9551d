using System.Data;

namespace GrapeCity.QuaveRen.Data.CSV
{
	/// <summary>
	/// Represents an object interacts with the CsvDataSource and provides a bridge between the <see cref="QuaveRen.CsvDataSource" /> and the <see cref="DataLayer" />.
	/// </summary>
	internal class CsvCommand : IDbCommand
	{
		#region Fields

		private readonly CsvDataSource _source;

		#endregion

		/// <summary>
		/// Initializes a new instance of CsvCommand with CsvDataSource.
		/// </summary>
		/// <param name="source">The data source object.</param>
		public CsvCommand(CsvDataSource source)
		{
			if (source == null)
				throw new System.ArgumentNullException("source");
			_source = source;
		}

		#region Public Properties

		/// <summary>
		/// Gets the source of this Command.
		/// </summary>
		public CsvDataSource Source => _source;

		#endregion

		#region IDbCommand Implementation

		/// <summary>
		/// The IDbCommand members that do nothing are implemented explicitly, so they are reachable
		/// only through the interface.
		/// </summary>
		void IDbCommand.Prepare()
		{ /*This method is not supported.*/ }

		void IDbCommand.Cancel()
		{ /*This method is not supported.*/ }

		IDbDataParameter IDbCommand.CreateParameter()
		{
			return null;
		}

		int IDbCommand.ExecuteNonQuery()
		{
			return 0;
		}

		IDataReader IDbCommand.ExecuteReader()
		{
			return ExecuteReader(CommandBehavior.CloseConnection);
		}

		/// <summary>
		/// The behavior argument is ignored; each call makes a new reader adapter over the source,
		/// with null as its second argument.
		/// </summary>
		public IDataReader ExecuteReader(CommandBehavior behavior)
		{
			return new CsvDataReaderAdapter(_source, null);
		}

		object IDbCommand.ExecuteScalar()
		{
			return null;
		}

		/// <summary>
		/// Stored but not read by this command.
		/// </summary>
		public IDbConnection Connection
		{
			get;
			set;
		}

		public IDbTransaction Transaction
		{
			get
			{
				return null;
			}
			// Transactions are not supported; a value set here is discarded.
			set
			{
			}
		}

		#endregion

		#region IDbCommand Not Implemented Members

		/// <summary>
		/// Gets or sets the query text that executes the command.
		/// </summary>
		/// <value>The command text. Always equals to string.Empty.</value>
		public string CommandText
		{
			get { return string.Empty; }
			set { /*This property is not supported*/ }
		}
		/// <summary>
		/// Gets or sets the wait time before terminating the attempt to execute a command.
		/// </summary>
		/// <value>The wait time before terminating the attempt to execute a command. The default value is zero.</value>
		public int CommandTimeout
		{
			get { return 0; }
			set { /*This property is not supported*/ }
		}
		/// <summary>
		/// Gets or sets how the System.Data.IDbCommand.CommandText property is interpreted.
		/// </summary>
		/// <value>A System.Data.CommandType value.The default value is CommandType.Text.</value>
		public CommandType CommandType
		{
			get { return CommandType.Text; }
			set { /*This property is not supported*/ }
		}

		/// <summary>
		/// Gets System.Data.IDataParameter collection. Always null
		/// </summary>
		public IDataParameterCollection Parameters
		{
			// Null, not an empty collection; callers must not enumerate it.
			get { return null; }
		}

		/// <summary>
		/// Gets or sets a value that indicates how changes made through a row update.
		/// </summary>
		/// <value>A System.Data.UpdateRowSource value.The default value is UpdateRowSource.None.</value>
		public UpdateRowSource UpdatedRowSource
		{
			get { return UpdateRowSource.None; }
			set
			{
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Nothing is released; the source is not disposed here.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion
	}
}
