using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Data.Common;

namespace GrapeCity.QuaveRen.Chart {
	/// <summary>
	/// Data provider reading one column of an ADO.NET data source.
	/// </summary>
	internal sealed class AdoDataProvider : DataProvider {

		#region Constructors

		private AdoDataProvider() { }
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="dataSource">A data source which must be a data adapter, System.Data.IDbCommand, System.Data.DataSet, System.Data.DataTable or System.Data.DataView</param>
		/// <param name="columnName">Column name.</param>
		public AdoDataProvider(object dataSource, string columnName) {
			_dataSource = PrepareDataSource(dataSource);
			_columnName = columnName;
		}

		#endregion

		/// <summary>
		/// Prepares data source for processing.
		/// </summary>
		/// <param name="genericDataSource"></param>
		/// <returns>System.Data.DataView object.</returns>
		private DataView PrepareDataSource(object genericDataSource) {
			object dataSource = genericDataSource;

			// step 1 : converts DataAdapter to DbCommand
			if(dataSource is OleDbDataAdapter) {
				// Each adapter is reduced to its SelectCommand. A null SelectCommand falls through
				// to the final throw.
				dataSource = ((OleDbDataAdapter)dataSource).SelectCommand;
			} else if(dataSource is OdbcDataAdapter) {
				dataSource = ((OdbcDataAdapter)dataSource).SelectCommand;
			} else if(dataSource is SqlDataAdapter) {
				dataSource = ((SqlDataAdapter)dataSource).SelectCommand;
			}

			// step 2 : if System.Data.IDbCommand
			if(dataSource is IDbCommand) {
				IDbCommand sourceCommand = null;
				IDataReader reader = null;
				// Any failure while opening or reading is swallowed. dataSource then still holds
				// the command, so the method ends with the unsupported-type ArgumentException
				// instead of the real error.
				try {
					sourceCommand = (IDbCommand)dataSource;
					if(sourceCommand.Connection.State != ConnectionState.Open) {
						sourceCommand.Connection.Open();
					}
					reader = sourceCommand.ExecuteReader();

					SimpleAdapter adapter = new SimpleAdapter();
					DataTable source = new System.Data.DataTable();
					source.Locale = System.Globalization.CultureInfo.InvariantCulture;
					adapter.FillFromReader(source, reader);
					dataSource = source;
				} catch(System.Exception) {
				} finally {
					try {
						if(reader != null) {
							reader.Close();
						}
						// The connection is always closed, including one the caller had left open.
						// If the cast failed, sourceCommand is null, and the empty catch hides the
						// resulting exception.
						sourceCommand.Connection.Close();
					} catch {
					}
				}

			}

			// step 3  : if System.Data.DataSet
			if(dataSource is DataSet) {
				// Only the first table of a DataSet is used. With no tables, this throws.
				dataSource = ((DataSet)dataSource).Tables[0];
			}

			// step 4 : if System.Data.DataTable
			if(dataSource is DataTable) {
				// A DataTable is wrapped in a new DataView, so the table's DefaultView filter and
				// sort are not applied.
				return new DataView((DataTable)dataSource);
			}

			// step 5 : if System.Data.DataView
			if(dataSource is DataView) {
				return (DataView)dataSource;
			}

			throw new ArgumentException("DataSource of type " + genericDataSource.GetType() + " is not supported", "genericDataSource");
		}

		#region Overridden or Hided Methods

		/// <summary>
		/// A total number of data.
		/// </summary>
		public int Count {
			get {
				return _dataSource.Count;
			}
		}

		/// <summary>
		/// A data indexer.
		/// </summary>
		/// <param name="index">data index.</param>
		/// <returns>A data.</returns>
		public object this[int index] {
			get {
				object result = _dataSource[index][_columnName];
				if(result is DBNull) {
					result = null;
				}
				return result;
			}
		}

		#endregion

		#region Inner Classes

		/// <summary>
		/// Exists only to reach the protected DbDataAdapter.Fill(DataTable, IDataReader). The
		/// update hooks are stubbed because this adapter never updates.
		/// </summary>
		internal sealed class SimpleAdapter : DbDataAdapter {
			public int FillFromReader(DataTable dataTable, IDataReader dataReader) {
				return base.Fill(dataTable, dataReader);
			}
			//все остальное - не реализовываем
			protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
				return null;
			}

			protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
				return null;
			}

			protected override void OnRowUpdated(RowUpdatedEventArgs value) {
			}

			protected override void OnRowUpdating(RowUpdatingEventArgs value) {
			}
		}
		#endregion

		#region Fields

		private DataView _dataSource;
		private string _columnName;

		#endregion
	}
}
