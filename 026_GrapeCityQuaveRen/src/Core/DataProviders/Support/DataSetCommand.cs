/*
 * Serves an in-memory DataSet, DataTable or DataView as a forward-only reader, choosing the table
 * from the command text and optionally applying a sort and row filter to it. The constructor
 * captures the DataSet and DataView held by the connection when the command is made. A connection
 * DataView short-circuits everything else. A null DataSet switches the command to a callback that
 * supplies the source at execute time. Parsing of the command text is deferred to
 * ExecuteDbDataReader and runs only while no table name has been stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	internal sealed class DataSetCommand : TextDbCommand, IExDbCommand
	{
		private bool disposed;
		private string commandText = "";
		private string tableName = "";
		private string sortExpression = "";
		private string filterExpression = "";
		private DataSet dataSet;
		private DataView dataView;
		private bool hasDataView;
		private Func<object> locateDataSource;
		public DataSetCommand(DataSetConnection connection)
		{
			if (connection == null)
			{
				// Both the DataSet and the DataView are copied now, so later changes to the
				// connection do not reach an existing command.
				throw new ArgumentNullException((ResourceStrings.GetString(1323)));
			}
			dataSet = connection.DataSet;
			dataView = connection.DataView;
			if (dataView != null)
				hasDataView = true;
		}
		public override string CommandText
		{
			get
			{
				return commandText;
			}
			set
			{
				if (value == null)
					value = ("");
				commandText = value;
			}
		}
		private void ParseCommandText(string text)
		{
			// The text before the open marker is the table name, and the text between the markers
			// holds options separated by ';'. With no open marker, the whole text is the table
			// name, for example "Orders" gives table "Orders" and no options.
			int openIndex = text.IndexOf((ResourceStrings.GetString(1332)));
			int closeIndex = text.IndexOf((ResourceStrings.GetString(1334)));
			if (openIndex == -1)
			{
				tableName = text;
				return;
			}
			// A missing close marker gives closeIndex -1, which is below any found openIndex, so
			// unterminated options throw here.
			if (closeIndex < openIndex)
				throw new InvalidOperationException((ResourceStrings.GetString(1336)) + text + (ResourceStrings.GetString(1236)));
			tableName = text.Substring(0, openIndex);
			string options = text.Substring(openIndex + 1, closeIndex - (openIndex + 1));
			string[] array = options.Split(new char[1] { ';' });
			if (array.Length != 0)
			{
				ParseOptions(array);
				return;
			}
			if (options.ToLower(CultureInfo.InvariantCulture).IndexOf((ResourceStrings.GetString(1238))) > -1)
			{
				SetSort(options);
				return;
			}
			if (options.ToLower(CultureInfo.InvariantCulture).IndexOf((ResourceStrings.GetString(1245))) > -1)
				SetFilter(options);
		}
		private void SetSort(string option)
		{
			// Drops the first five characters of the option, which is the keyword prefix, and
			// strips the resource string from the remainder to form the DataView.Sort expression.
			sortExpression = option.Remove(0, 5).Replace(ResourceStrings.GetString(1250), "");
		}
		private void SetFilter(string option)
		{
			// Same as SetSort, but seven leading characters are dropped and the result becomes
			// DataView.RowFilter.
			filterExpression = option.Remove(0, 7).Replace(ResourceStrings.GetString(1252), "");
		}
		private void ParseOptions(string[] options)
		{
			for (int i = 0; i < options.Length; i++)
			{
				string text = options[i];
				// The match is a case-insensitive substring test, so the keyword may appear
				// anywhere in the option. When an option repeats, the later one overwrites the
				// earlier expression.
				if (text.ToLower(CultureInfo.InvariantCulture).IndexOf((ResourceStrings.GetString(1254))) > -1)
					SetSort(text);
				else if (text.ToLower(CultureInfo.InvariantCulture).IndexOf((ResourceStrings.GetString(1261))) > -1)
					SetFilter(text);
			}
		}
		private void ApplyTable(DataTable table)
		{
			// DefaultView belongs to the table, so the sort and filter set here stay on that
			// table's shared view after the reader is done.
			dataView = table.DefaultView;
			ApplyView(dataView);
		}
		private void ApplyView(DataView view)
		{
			// Empty expressions leave any existing Sort or RowFilter on the view untouched rather
			// than clearing it.
			if (sortExpression.Length > 0)
				view.Sort = sortExpression;
			if (filterExpression.Length > 0)
				view.RowFilter = filterExpression;
		}
		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			if (disposed)
				throw new InvalidOperationException(ResourceStrings.GetString(1266));
			// A DataView supplied by the connection is returned as is: the table name, sort and
			// filter from the command text are not applied to it.
			if (hasDataView)
				return new DataViewReader(dataView);
			if (string.IsNullOrEmpty(tableName))
				ParseCommandText(commandText);
			// External mode requires the callback to return a DataTable, a DataView, or a DataSet
			// with exactly one table. Any other result, including a multi-table DataSet, ends in
			// the DataException below.
			if (UsesExternalSource)
			{
				if (LocateDataSource == null)
				{
					throw new DataException((ResourceStrings.GetString(1164)));
				}
				object obj = LocateDataSource();
				if (obj == null)
				{
					throw new DataException((ResourceStrings.GetString(1129)));
				}
				if (obj is DataTable)
				{
					ApplyTable(obj as DataTable);
					return new DataViewReader(dataView);
				}
				if (obj is DataView)
				{
					DataView view = obj as DataView;
					ApplyView(view);
					return new DataViewReader(view);
				}
				if (obj is DataSet)
				{
					DataSet source = obj as DataSet;
					if (source.Tables.Count == 1)
					{
						DataTable table = source.Tables[0];
						ApplyTable(table);
						return new DataViewReader(dataView);
					}
				}
				throw new DataException((ResourceStrings.GetString(1074)));
			}
			// With the connection's own DataSet, a single table is used whatever name was given.
			// Several tables require a name, and an unknown name logs a trace warning and yields
			// an empty reader instead of throwing.
			if (dataSet.Tables.Count > 1 && tableName.Length == 0)
			{
				throw new NotSupportedException((ResourceStrings.GetString(1947)));
			}
			if (dataSet.Tables.Count == 1)
			{
				ApplyTable(dataSet.Tables[0]);
				return new DataViewReader(dataView);
			}
			if (!dataSet.Tables.Contains(tableName))
			{
				string text = ResourceStrings.GetString(1894) + tableName + (ResourceStrings.GetString(1902));
				Trace.TraceWarning(text);
				return new DataViewReader((new DataView(new DataTable())));
			}
			ApplyTable(dataSet.Tables[tableName]);
			return new DataViewReader(dataView);
		}
		public string GetRawCommandText()
		{
			return commandText;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Marks the command unusable so ExecuteDbDataReader throws. The DataSet is only
				// released, not disposed, because the connection holds it.
				disposed = true;
				dataSet = null;
			}
		}
		private bool UsesExternalSource
		{
			get
			{
				return dataSet == null;
			}
		}
		public Func<object> LocateDataSource
		{
			get
			{
				return locateDataSource;
			}
			set
			{
				locateDataSource = value;
			}
		}
		/// <summary>
		/// Only commands backed by the connection's own DataSet report cacheable. Callback-supplied
		/// sources may differ on each execution.
		/// </summary>
		public bool CanBeCached
		{
			get
			{
				return !UsesExternalSource;
			}
		}
	}
}
