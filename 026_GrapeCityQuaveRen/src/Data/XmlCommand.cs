using System;
using System.Data;

namespace GrapeCity.QuaveRen.Data
{
	/// <summary>
	/// Represents an object interacts with the XmlDataSource and provides a bridge between the <see cref="QuaveRen.XmlDataSource" /> and the <see cref="DataLayer" />.
	/// </summary>
	internal class XmlCommand : IDbCommand
	{
		#region Fields

		private readonly XMLDataSource _source;
		private IDbConnection _connection;

		#endregion

		/// <summary>
		/// Initializes a new instance of XmlCommand with XmlDataSource.
		/// </summary>
		/// <param name="source">The datasouce object.</param>
		public XmlCommand(XMLDataSource source)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			_source = source;
		}

		#region Public Properties

		/// <summary>
		/// Gets the source of this Command.
		/// </summary>
		public XMLDataSource Source => _source;
		#endregion

		#region IDbCommand Implementation

		public void Prepare()
		{ /*This method is not supported.*/ }

		public void Cancel()
		{ /*This method is not supported.*/ }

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
			return ExecuteReader(CommandBehavior.CloseConnection);
		}

		/// <summary>
		/// The behavior argument is ignored; each call makes a new reader over the same source.
		/// </summary>
		public IDataReader ExecuteReader(CommandBehavior behavior)
		{
			return new XmlDataReader(_source);
		}

		public object ExecuteScalar()
		{
			return null;
		}

		/// <summary>
		/// Stored but not used by this command.
		/// </summary>
		public IDbConnection Connection
		{
			get
			{
				return _connection;
			}
			set
			{
				_connection = value;
			}
		}

		/// <summary>
		/// Transactions are not supported: the getter always returns null and the setter discards
		/// the value.
		/// </summary>
		public IDbTransaction Transaction
		{
			get
			{
				return null;
			}
			set
			{
				/*This member is not supported*/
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
			// The XML source supplies its own records; text set here is discarded.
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
			get
			{
				return UpdateRowSource.None;
			}
			set
			{ /*This property is not supported*/ }
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Nothing is released here; the source belongs to its owner.
		/// </summary>
		public void Dispose()
		{ /*This method is not supported.*/ }

		#endregion
	}
}
