using System;
using System.Data;

namespace GrapeCity.QuaveRen.Data.CSV
{
	/// <summary>
	/// Represents an object that interacts with the CsvDataSource and provides a bridge between the
	/// <see cref="CsvDataSource" /> and the <see cref="DataLayer" />: its commands read the data
	/// source's file (<see cref="CsvCommand"/>).
	/// </summary>
	internal class CsvConnection : IDbConnection
	{
		private readonly CsvDataSource _source;

		public CsvConnection(CsvDataSource source)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			_source = source;
		}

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
			return new CsvCommand(_source) { Connection = this };
		}

		public void Open()
		{ /*This method is not supported.*/ }

		/// <summary>The data source's connection string (file path, separators, columns).</summary>
		public string ConnectionString
		{
			get { return _source.ConnectionString; }
			set { /*This property is not supported.*/ }
		}

		public int ConnectionTimeout
		{
			get { return 0; }
		}

		public string Database
		{
			get { return _source.FilePath; }
		}

		public ConnectionState State
		{
			get { return ConnectionState.Open; }
		}

		public void Dispose()
		{ /*This method is not supported.*/ }
	}
}
