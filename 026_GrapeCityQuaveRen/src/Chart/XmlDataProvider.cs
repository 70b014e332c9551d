using System;

namespace GrapeCity.QuaveRen.Chart {
	/// <summary>
	/// Data provider reading one column of an ADO.NET data source.
	/// </summary>
	public sealed class XmlDataProvider : DataProvider {

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="dataSource">A data source which must be System.Data.IDbCommand, System.Data.DataSet, System.Data.DataTable or System.Data.DataView</param>
		/// <param name="columnName">Column name.</param>
		public XmlDataProvider(object dataSource, string columnName) {
			// The source is turned into a DataView once, here; an unsupported type throws
			// ArgumentException, and a null source gives a NullReferenceException before the
			// instance exists.
			_dataSource = PrepareDataSource(dataSource);
			_columnName = columnName;
		}

		private static System.Data.DataView PrepareDataSource(object source) {
			System.Data.DataTable dataTable = null;
			// case 1 : System.Data.IDbCommand
			if(source is System.Data.IDbCommand) {
				System.Data.IDbCommand sourceCommand = (System.Data.IDbCommand)source;
				// The connection is opened only when it is not already open. CloseConnection on
				// the reader then closes it when the reader is disposed, including a connection
				// the caller left open.
				if(sourceCommand.Connection.State != System.Data.ConnectionState.Open) {
					sourceCommand.Connection.Open();
				}
				using(System.Data.IDataReader reader = sourceCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection)) {
					using(AdoDataProvider.SimpleAdapter adapter = new AdoDataProvider.SimpleAdapter()) {
						System.Data.DataTable source2 = new System.Data.DataTable();
						source2.Locale = System.Globalization.CultureInfo.InvariantCulture;
						adapter.FillFromReader(source2, reader);
						dataTable = source2;
					}
				}
			}
			// case 2 : System.Data.DataSet
			if(source is System.Data.DataSet) {
				// Only the first table of a DataSet is read. A DataSet with no tables throws here.
				dataTable = ((System.Data.DataSet)source).Tables[0];
			}
			// case 3 : System.Data.DataTable
			if(source is System.Data.DataTable) {
				dataTable = (System.Data.DataTable)source;
			}
			// case 4 : System.Data.DataView
			if(source is System.Data.DataView) {
				// A DataView is returned as given, so its current filter and sort decide Count and
				// row order.
				return (System.Data.DataView)source;
			}
			if(dataTable != null) {
				return new System.Data.DataView(dataTable);
			}
			throw new ArgumentException("DataSource of type " + source.GetType() + " is not supported", "genericDataSource");
		}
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
				// A column name that the view lacks throws at this point, not in the constructor.
				object result = _dataSource[index][_columnName];
				// DBNull is turned into null, so callers only need to check for null.
				if(result is DBNull) {
					result = null;
				}
				return result;
			}
		}

		#region Fields

		private System.Data.DataView _dataSource;
		private string _columnName;

		#endregion
	}
}
