/*
 * A minimal DbConnection that carries an arbitrary object in DataObject for ObjectDataCommand to
 * read; Open does nothing, and Close or Dispose clears that object. Database, State, DataSource
 * and ServerVersion read readonly fields that are never assigned, so they return null or
 * ConnectionState.Closed. Transactions and database changes throw NotSupportedException.
 */
using System;
using System.Data;
using System.Data.Common;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	internal sealed class ObjectDbConnection : DbConnection
	{
		private string connectionString = string.Empty;
		private object dataObject;
		private readonly string database;
		private readonly ConnectionState state;
		private readonly string dataSource;
		private readonly string serverVersion;

		public ObjectDbConnection() {}
		public object DataObject { get { return dataObject; } set { dataObject = value; } }
		/// <summary>
		/// A null assignment is stored as an empty string, so the getter never returns null.
		/// </summary>
		public override string ConnectionString { get { return connectionString; } set { connectionString = value ?? string.Empty; } }
		public override void Open() {}
		/// <summary>
		/// Close goes through Dispose, so a closed connection loses its DataObject.
		/// </summary>
		public override void Close() { Dispose(); }
		public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }
		/// <summary>
		/// Each command copies DataObject when it is created, so set DataObject before calling
		/// CreateCommand.
		/// </summary>
		protected override DbCommand CreateDbCommand() { return new ObjectDataCommand(this); }
		public override int ConnectionTimeout { get { return 0; } }
		public override string Database { get { return database; } }
		public override ConnectionState State { get { return state; } }
		public override string DataSource { get { return dataSource; } }
		public override string ServerVersion { get { return serverVersion; } }
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { throw new NotSupportedException(); }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DataObject = null;
			}
		}
	}
}
