/*
 * Builds a reader over ADO.NET data taken from a DataSetConnection. When the connection supplied a
 * view, execution wraps that view as it is and ignores the command text. Otherwise the command
 * text is parsed into a table name plus optional sort and filter expressions. A table is then
 * chosen from the data set, or from the LocateDataSource callback when no data set was given. The
 * expressions are applied to that table's DefaultView before it is wrapped in an aml. Sources are
 * copied from the connection at construction, so later changes to the connection are not seen.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;
using GrapeCity.BI.Data.DataProviders;

namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
	internal sealed class DataSetCommand : TextDbCommand, IExDbCommand
	{
		public DataSetCommand(DataSetConnection a)
		{
			if (a == null)
			{
				throw new ArgumentNullException(ResourceStrings.rid(38575));
			}
			this.dataSet = a.SourceDataSet;
			this.dataView = a.SourceDataView;
			// hasDataView is fixed once here and decides for every execution whether parsing and
			// table lookup are bypassed.
			if (this.dataView != null)
			{
				this.hasDataView = true;
			}
		}

		public override string CommandText
		{
			get
			{
				return this.commandText;
			}
			set
			{
				// Null is stored as an empty string so that parsing and the Length checks never
				// meet null.
				this.commandText = ((value == null) ? "" : value);
			}
		}

		private void ParseCommandText(string a)
		{
			// Text before the opening marker is the table name, and text between the markers holds
			// options separated by ';'. With no opening marker, the whole text is the table name.
			int num2 = a.IndexOf(ResourceStrings.rid(38488));
			int num3 = a.IndexOf(ResourceStrings.rid(38490));
			if (num2 != -1)
			{
				// A missing closing marker gives -1, which is below any found opening index, so it
				// fails here just as a reversed pair does.
				if (num3 < num2)
				{
					throw new InvalidOperationException(ResourceStrings.rid(38492) + a + ResourceStrings.rid(38520));
				}
				this.tableName = a.Substring(0, num2);
				// Starts one character past the opening marker and stops just before the closing
				// one.
				string text = a.Substring(num2 + 1, num3 - (num2 + 1));
				string[] array = text.Split(new char[]
				{
					';'
				});
				if (array.Length == 0)
				{
					string lower = text.ToLower(CultureInfo.InvariantCulture);
					if (lower.IndexOf(ResourceStrings.rid(38522)) > -1)
					{
						this.ParseSort(text);
					}
					else if (lower.IndexOf(ResourceStrings.rid(38513)) > -1)
					{
						this.ParseFilter(text);
					}
				}
				else
				{
					this.ParseOptions(array);
				}
			}
			else
			{
				this.tableName = a;
			}
		}

		private void ParseSort(string a)
		{
			// Drops the first five characters of the segment and strips one resource text, leaving
			// the expression later given to DataView.Sort.
			this.sortExpression = a.Remove(0, 5).Replace(ResourceStrings.rid(38518), "");
		}

		private void ParseFilter(string a)
		{
			// Drops the first seven characters and strips one resource text, leaving the
			// expression later given to DataView.RowFilter.
			this.filterExpression = a.Remove(0, 7).Replace(ResourceStrings.rid(38504), "");
		}

		private void ParseOptions(string[] a)
		{
			for (int i = 0; i < a.Length; i++)
			{
				string text = a[i];
				string lower = text.ToLower(CultureInfo.InvariantCulture);
				if (lower.IndexOf(ResourceStrings.rid(38506)) > -1)
				{
					this.ParseSort(text);
				}
				else if (lower.IndexOf(ResourceStrings.rid(38497)) > -1)
				{
					this.ParseFilter(text);
				}
			}
		}

		private void ApplyToTable(DataTable a)
		{
			// DefaultView is the table's shared view, so the sort and filter set here stay on the
			// table for every other user of it.
			this.dataView = a.DefaultView;
			this.ApplyToView(this.dataView);
		}

		private void ApplyToView(DataView a)
		{
			// Empty expressions leave any Sort or RowFilter already on the view unchanged.
			int length = this.sortExpression.Length;
			if (length > 0)
			{
				a.Sort = this.sortExpression;
			}
			if (this.filterExpression.Length > 0)
			{
				a.RowFilter = this.filterExpression;
			}
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			if (this.disposed)
			{
				throw new InvalidOperationException(ResourceStrings.rid(38502));
			}
			if (this.hasDataView)
			{
				return new aml(this.dataView);
			}
			// Parsing runs only while no table name is set. Once a name has been parsed, later
			// CommandText changes are not reparsed, and sort or filter values from earlier runs
			// remain.
			if (string.IsNullOrEmpty(this.tableName))
			{
				this.ParseCommandText(this.commandText);
			}
			if (this.HasNoDataSet)
			{
				if (this.LocateDataSource == null)
				{
					throw new DataException(ResourceStrings.rid(38400));
				}
				object obj = this.LocateDataSource();
				if (obj == null)
				{
					throw new DataException(ResourceStrings.rid(38381));
				}
				if (obj is DataTable)
				{
					this.ApplyToTable(obj as DataTable);
					return new aml(this.dataView);
				}
				if (obj is DataView)
				{
					DataView dataView = obj as DataView;
					this.ApplyToView(dataView);
					return new aml(dataView);
				}
				if (obj is DataSet)
				{
					DataSet dataSet = obj as DataSet;
					// A located data set is accepted only with exactly one table; none or several
					// fall through to the exception below.
					if (dataSet.Tables.Count == 1)
					{
						DataTable a = dataSet.Tables[0];
						this.ApplyToTable(a);
						return new aml(this.dataView);
					}
				}
				throw new DataException(ResourceStrings.rid(38310));
			}
			if (this.dataSet.Tables.Count > 1 && this.tableName.Length == 0)
			{
				throw new NotSupportedException(ResourceStrings.rid(38207));
			}
			// With exactly one table the parsed name is ignored. With no tables, the Contains
			// check fails and an empty view is returned.
			if (this.dataSet.Tables.Count == 1)
			{
				this.ApplyToTable(this.dataSet.Tables[0]);
			}
			else if (!this.dataSet.Tables.Contains(this.tableName))
			{
				// An unknown table name is not an error: a warning is traced and an empty view
				// over a table with no columns is returned.
				Trace.TraceWarning(ResourceStrings.rid(38122) + this.tableName + ResourceStrings.rid(38114));
				return new aml(new DataView(new DataTable()));
			}
			else
			{
				this.ApplyToTable(this.dataSet.Tables[this.tableName]);
			}
			return new aml(this.dataView);
		}

		public string GetCommandText()
		{
			return this.commandText;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.disposed = true;
			}
			if (disposing)
			{
				this.dataSet = null;
			}
		}

		private bool HasNoDataSet
		{
			get
			{
				return this.dataSet == null;
			}
		}

		public Func<object> LocateDataSource
		{
			get
			{
				return this.locateDataSource;
			}
			set
			{
				this.locateDataSource = value;
			}
		}

		public bool CanBeCached
		{
			// Only commands built on a supplied data set report as cacheable; commands using a
			// located source, and disposed commands, do not.
			get
			{
				return !this.HasNoDataSet;
			}
		}

		private string commandText = "";

		private bool disposed;

		private string tableName = "";

		private string sortExpression = "";

		private string filterExpression = "";

		private DataSet dataSet;

		private DataView dataView;

		private bool hasDataView;

		private Func<object> locateDataSource;
	}
}
