/*
 * Wraps a database source as an indexed list of one column's values. Adapters, commands, data
 * sets, tables or views become a DataView at construction, and the indexer then reads from it row
 * by row.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Globalization;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class DataSourceProvider : IIndexedCollection
	{
		private DataView _data;
		private string _colName;

		private DataSourceProvider()
		{
		}

		public DataSourceProvider(object dataSource, string columnName)
		{
			_data = GetDataView(dataSource);
			_colName = columnName;
		}

		private DataView GetDataView(object dataSource)
		{
			object data = dataSource;
			// An adapter is reduced to its select command so that it follows the command path
			// below.
			if (data is OleDbDataAdapter)
				data = ((OleDbDataAdapter)data).SelectCommand;
			else if (data is OdbcDataAdapter)
				data = ((OdbcDataAdapter)data).SelectCommand;
			else if (data is SqlDataAdapter)
				data = ((SqlDataAdapter)data).SelectCommand;

			if (data is IDbCommand)
			{
				IDbCommand command = null;
				IDataReader reader = null;
				// The command's results are copied into a new invariant-culture table. If opening
				// or reading throws, the exception is swallowed and data stays a command, which
				// then ends in the ArgumentException below.
				try
				{
					command = (IDbCommand)data;
					if (command.Connection.State != ConnectionState.Open)
						command.Connection.Open();
					reader = command.ExecuteReader();
					DataTableFiller filler = new DataTableFiller();
					DataTable table = new DataTable();
					table.Locale = CultureInfo.InvariantCulture;
					filler.FillTable(table, reader);
					data = table;
				}
				catch (Exception)
				{
				}
				finally
				{
					// The reader and the command's connection are closed here whatever happened
					// above, and errors during this cleanup are ignored.
					try
					{
						if (reader != null)
							reader.Close();
						if (command != null)
							command.Connection.Close();
					}
					catch
					{
					}
				}
			}

			// A data set contributes only its first table.
			if (data is DataSet)
				data = ((DataSet)data).Tables[0];
			if (data is DataTable)
				return new DataView((DataTable)data);
			if (data is DataView)
				return (DataView)data;
			throw new ArgumentException(StringTable.GetString(33635) + dataSource.GetType().ToString() + StringTable.GetString(33655), StringTable.GetString(33925));
		}

		public int Count
		{
			get{return _data.Count;}
		}

		public object this[int index]
		{
			get
			{
				object obj = _data[index][_colName];
				// Database nulls come back as null.
				if (obj is DBNull) return null;
				return obj;
			}
		}

		/// <summary>
		/// Exposes DbDataAdapter's protected Fill(DataTable, IDataReader) so that a reader can be
		/// loaded into a table. The row-update hooks return null or do nothing because this class
		/// only fills.
		/// </summary>
		internal sealed class DataTableFiller : DbDataAdapter
		{
			public int FillTable(DataTable dataTable, IDataReader dataReader)
			{
				return Fill(dataTable, dataReader);
			}

			protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
			{
				return null;
			}

			protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
			{
				return null;
			}

			protected override void OnRowUpdated(RowUpdatedEventArgs value)
			{
			}

			protected override void OnRowUpdating(RowUpdatingEventArgs value)
			{
			}
		}
	}
}
