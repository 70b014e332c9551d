/*
 * Turns command text into a DataSetDataReader over a DataView. The view comes from the
 * connection's DataView, from a table of its DataSet, or from whatever LocateDataSource returns.
 * The text names a table and may add a braced part such as Orders{sort=Name DESC;filter=Age > 3}.
 * AnalyzeCommand splits this into table name, sort and filter, and setPropertyForDataView applies
 * them to the view. The DataSet and DataView are captured from the connection at construction, and
 * disposing the command stops any later execution.
 */
using System;
using System.Data;
using System.Data.Common;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.DataSet;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
	internal sealed class DataSetCommand : TextDbCommand, IExDbCommand
	{
		/// <summary>
		/// Set only by Dispose; once true, ExecuteDbDataReader throws.
		/// </summary>
		private bool m_replaceToEmptyDataReader;
		private DataSet m_dataset;
		private DataView m_dataview;
		/// <summary>
		/// True when the connection supplied a DataView. In that case, command text, sort and
		/// filter are ignored.
		/// </summary>
		private bool m_useDataView;
		private string myCmd = "";
		private string m_tableName = "";
		private string m_sort = "";
		private string m_filter = "";
		private Func<object> m_locateDataSource;

		/// <summary>
		/// The connection's DataSet and DataView are copied here, so later changes on the
		/// connection do not reach this command.
		/// </summary>
		public DataSetCommand(DataSetConnection conn)
		{
			if (conn == null)
			{
				throw new ArgumentNullException("conn");
			}
			m_dataset = conn.DataSet;
			m_dataview = conn.DataView;
			if (m_dataview != null)
			{
				m_useDataView = true;
			}
		}

		/// <summary>Specifies the text command to run against the data source.</summary>
		/// <returns>The text command to execute. The default value is an empty string ("").The text command to execute. The default value is an empty string.</returns>
		public override string CommandText
		{
			get
			{
				return myCmd;
			}
			set
			{
				if (value == null)
				{
					value = "";
				}
				myCmd = value;
			}
		}

		/// <summary>
		/// For "Orders{sort=Name DESC;filter=Age &gt; 3}", the table is "Orders" and the braced
		/// text splits on ';' into "sort=Name DESC" and "filter=Age &gt; 3".
		/// </summary>
		private void AnalyzeCommand(string cmd)
		{
			if (cmd.IndexOf("{") == -1)
			{
				m_tableName = cmd;
			}
			int num = cmd.IndexOf("{");
			int num2 = cmd.IndexOf("}");
			if (num == -1)
			{
				m_tableName = cmd;
				return;
			}
			// IndexOf returns -1 when there is no "}", so a missing closing brace also lands in
			// this check.
			if (num2 < num)
			{
				throw new InvalidOperationException(string.Format("SQL Error in {0}. Unmatched {{ found.", cmd));
			}
			m_tableName = cmd.Substring(0, num);
			string text = cmd.Substring(num + 1, num2 - (num + 1));
			string[] array = text.Split(new char[1]
			{
				';'
			});
			SetParameterValues(array);
		}

		private void SortExpression(string sort)
		{
			// Drops the first five characters on the assumption that they are "sort=", so
			// "sort=Name DESC" becomes "Name DESC".
			m_sort = sort.Remove(0, 5).Replace("]", "");
		}

		private void FilterExpression(string filter)
		{
			// Drops the first seven characters, so "filter=Age > 3" becomes "Age > 3".
			m_filter = filter.Remove(0, 7).Replace("}", "");
		}

		private void SetParameterValues(string[] varBindings)
		{
			for (int i = 0; i < varBindings.Length; i++)
			{
				string text = varBindings[i];
				// The keyword match is a case-insensitive substring search, and sort is tested
				// before filter. A part containing both words is therefore treated as a sort.
				if (text.ToLower(System.Globalization.CultureInfo.InvariantCulture).IndexOf("sort") > -1)
				{
					SortExpression(text);
				}
				else if (text.ToLower(System.Globalization.CultureInfo.InvariantCulture).IndexOf("filter") > -1)
				{
					FilterExpression(text);
				}
			}
		}

		private void executeDataViewSelect(DataTable dataTable)
		{
			// DefaultView is the table's single shared view, so the sort and filter set here
			// remain on the table for its other users.
			m_dataview = dataTable.DefaultView;
			setPropertyForDataView(m_dataview);
		}

		private void setPropertyForDataView(DataView dataView)
		{
			if (m_sort.Length > 0)
			{
				dataView.Sort = m_sort;
			}
			if (m_filter.Length > 0)
			{
				dataView.RowFilter = m_filter;
			}
		}

		/// <summary>Constructs a data reader for this command.</summary>
		/// <returns>A data reader object.</returns>
		/// <param name="behavior">Determines to close the associated Connection object when the reader is closed. Set to CloseConnection. </param>
		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			if (m_replaceToEmptyDataReader)
			{
				throw new InvalidOperationException("There is already an open DataReader associated with this Command which must be closed first");
			}
			// A connection-supplied view is read exactly as given.
			if (m_useDataView)
			{
				return new DataSetDataReader(m_dataview);
			}
			// Parsing happens only while no table name is known. Once a name is set, later changes
			// to CommandText do not re-parse it.
			if (string.IsNullOrEmpty(m_tableName))
			{
				AnalyzeCommand(myCmd);
			}
			if (m_dataset != null)
			{
				// With one table, that table is read whatever name was given. With several tables,
				// a name is required, and an unknown name yields an empty reader plus a trace
				// warning.
				if (m_dataset.Tables.Count > 1 && m_tableName.Length == 0)
				{
					throw DataSetProviderException.DataSetProviderNotSpecifiedMainTable;
				}
				if (m_dataset.Tables.Count == 1)
				{
					executeDataViewSelect(m_dataset.Tables[0]);
					return new DataSetDataReader(m_dataview);
				}
				if (m_dataset.Tables.Contains(m_tableName))
				{
					executeDataViewSelect(m_dataset.Tables[m_tableName]);
					return new DataSetDataReader(m_dataview);
				}
				System.Diagnostics.Trace.TraceWarning("Table " + m_tableName + " was not found in DataSet");
				return new DataSetDataReader(new DataView(new DataTable()));
			}
			// Without a DataSet, data comes from the callback. A DataTable is read through its
			// DefaultView, a DataView has sort and filter applied directly, and a DataSet is
			// accepted only if it has exactly one table. Anything else, including null, throws
			// DataSetProviderNoData.
			if (LocateDataSource == null)
			{
				throw DataSetProviderException.DataSetProviderNoDataNoLocateDataSource;
			}
			object obj = LocateDataSource();
			if (obj is DataTable)
			{
				executeDataViewSelect((DataTable)obj);
				return new DataSetDataReader(m_dataview);
			}
			if (obj is DataView)
			{
				DataView dataView = (DataView)obj;
				setPropertyForDataView(dataView);
				return new DataSetDataReader(dataView);
			}
			if (obj is DataSet)
			{
				DataSet dataSet = (DataSet)obj;
				if (dataSet.Tables.Count == 1)
				{
					executeDataViewSelect(dataSet.Tables[0]);
					return new DataSetDataReader(m_dataview);
				}
			}
			throw DataSetProviderException.DataSetProviderNoData;
		}

		/// <summary>Returns the command text.</summary>
		/// <returns>The command text.</returns>
		public string GetCommandText()
		{
			return myCmd;
		}

		/// <summary>
		/// The command only drops its DataSet reference; disposing the DataSet is left to
		/// DataSetConnection.Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_replaceToEmptyDataReader = true;
				m_dataset = null;
			}
		}

		public Func<object> LocateDataSource
		{
			get
			{
				return m_locateDataSource;
			}
			set
			{
				m_locateDataSource = value;
			}
		}

		/// <summary>Returns 'true' if the command reads from an attached DataSet. Otherwise returns 'false'.</summary>
		public bool CanBeCached => m_dataset != null;
	}
}
