/*
 * Turns a command, data set, table or view into a DataView and reads one column from it by row
 * index, returning database nulls as null.
 */
using System;
using System.Data;
using System.Data.Common;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Wrap xml data source.
	/// </summary>
	public sealed class XmlDataProvider:GrapeCity.QuaveRen.Chart.Rendering.IIndexedCollection
	{
		private DataView _data;
		private string _colName;
		/// <summary>
		/// Create XmlDataProvider instance.
		/// </summary>
		/// <param name="dataSource">xml data source.</param>
		/// <param name="columnName">column name.</param>
		public XmlDataProvider(object dataSource,string columnName)
		{
			_data=GetDataView(dataSource);
			_colName=columnName;
		}
		private static DataView GetDataView(object data)
		{
			DataTable dt=null;
			if(data is IDbCommand)
			{
				IDbCommand command=(IDbCommand)data;
				if(command.Connection.State!=ConnectionState.Open)
					command.Connection.Open();
				// CloseConnection makes disposing the reader close the connection. Unlike in
				// DataSourceProvider, errors here reach the caller.
				using(IDataReader dr=command.ExecuteReader(CommandBehavior.CloseConnection))
				{
					using (Rendering.DataSourceProvider.DataTableFiller da=new GrapeCity.QuaveRen.Chart.Rendering.DataSourceProvider.DataTableFiller())
					{
						DataTable table=new DataTable();
						table.Locale=System.Globalization.CultureInfo.InvariantCulture;
						da.FillTable(table,dr);
						dt=table;
					}
				}
			}
			// Only the first table of a data set is used.
			if (data is DataSet) 
			{
				dt=((DataSet)data).Tables[0];
			}
			if (data is DataTable) 
			{
				dt=(DataTable)data;
			}
			// A view is returned as the same instance rather than wrapped in a new one.
			if (data is DataView) 
				return (DataView)data;
			if (dt != null) 
				return new DataView(dt);
            // Any other type, including an adapter, ends here.
            throw new ArgumentException("参数 dataSource 不是被支持的数据源。类型：" + data.GetType().ToString() + "。", "dataSource");
		}

		/// <summary>
		/// Get total count of data.
		/// </summary>
		public int Count
		{
			get{return _data.Count;}
		}

		/// <summary>
		/// Get data.
		/// </summary>
		public object this[int index]
		{
			get
			{
				object obj=_data[index][_colName];
				if (obj is DBNull) return null;
				return obj;
			}
		}
	}
}
