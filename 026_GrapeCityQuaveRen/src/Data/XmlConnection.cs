using System;
using System.Data;

namespace GrapeCity.QuaveRen.Data
{
	/// <summary>
	/// Represents an object interacts with the XmlDataSource and provides a bridge between the <see cref="QuaveRen.XmlDataSource" /> and the <see cref="DataLayer" />.
	/// </summary>
	internal class XmlConnection : IDbConnection
	{
		#region Fields

		private readonly XMLDataSource _source;

		#endregion

		/// <summary>
		/// Initializes a new instance of XmlConnection with data source.
		/// </summary>
		/// <param name="source">The data soure object.</param>
		public XmlConnection(XMLDataSource source)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			_source = source;
		}

		#region IDbConnection Members

		public IDbTransaction BeginTransaction()
		{
			return null;
		}

		public IDbTransaction BeginTransaction(IsolationLevel il)
		{
			return null;
		}
		public void Close()
		{ /*This method is not supported.*/ }

		public void ChangeDatabase(string databaseName)
		{ /*This method is not supported.*/ }

		public IDbCommand CreateCommand()
		{
			// Each call gives a new command over the same source.
			return new XmlCommand(_source);
		}

		public void Open()
		{ /*This method is not supported.*/ }

		#endregion

		#region Public Properties

		public string ConnectionString
		{
			get { return string.Empty; }
			set { /*This property is not supported.*/ }
		}

		public int ConnectionTimeout
		{
			get { return 0; }
		}

		public string Database
		{
			// The file URL of the source is reported as the database name.
			get { return _source.FileURL; }
		}

		public ConnectionState State
		{
			// Always reported as Open, since Open and Close do nothing.
			get { return ConnectionState.Open; }
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{ /*This method is not supported.*/ }

		#endregion
	}
}
