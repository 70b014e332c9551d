/*
 * Exposes a DataTable as a value source through a dictionary-encoded copy, built on first access
 * to Columns or RowIndexes. Each column keeps its distinct values, and each row keeps, per column,
 * the position of its value. GetValue reads a cell through that encoding and turns DBNull into
 * null. GetCount reports the row count. Column lookups by name are cached after the first
 * successful search.
 */
using System;
using System.Collections.Generic;
using System.Data;
namespace GrapeCity.Documents.Core
{
	internal class DataTableSource : ValueSourceBase
	{
		public List<ColumnData> Columns
		{
			get
			{
				if (this.columnData == null)
				{
					this.BuildColumns();
				}
				return this.columnData;
			}
		}

		public List<List<int>> RowIndexes
		{
			get
			{
				if (this.rowIndexes == null)
				{
					this.BuildColumns();
				}
				return this.rowIndexes;
			}
		}

		public DataTableSource(DataTable table)
		{
			this.table = table;
			base.Value = table;
		}

		/// <summary>
		/// A null name returns null; a name with no matching column throws NullReferenceException
		/// and is not cached.
		/// </summary>
		public ColumnData GetColumn(string name)
		{
			if (name == null)
			{
				return null;
			}
			if (this.columnCache == null)
			{
				this.columnCache = new Dictionary<string, ColumnData>();
			}
			ColumnData column;
			if (!this.columnCache.TryGetValue(name, out column))
			{
				column = this.FindColumn(name);
				bool flag2 = column != null;
				if (flag2)
				{
					this.columnCache.Add(name, column);
				}
			}
			bool flag4 = column == null;
			if (flag4)
			{
				throw new NullReferenceException(ErrorMessages.Format(string.Format(LocalizedMessages.Label011, name)));
			}
			return column;
		}

		private ColumnData FindColumn(string name)
		{
			ColumnData result = null;
			foreach (ColumnData column in this.Columns)
			{
				bool flag2 = name == column.Name;
				if (flag2)
				{
					result = column;
					break;
				}
			}
			return result;
		}

		public int IndexOfColumn(string name)
		{
			int num = -1;
			foreach (ColumnData column in this.Columns)
			{
				num++;
				bool flag = column.Name == name;
				if (flag)
				{
					break;
				}
			}
			return num;
		}

		/// <summary>
		/// Example: a column holding "a", "b", "a" gets Values [a, b], and its slot in the three
		/// row lists records 0, 1, 0, so rowIndexes[row][col] is a position in Columns[col].Values.
		/// The row lists are created while the first column is scanned and are extended column by
		/// column, so each ends with one entry per column.
		/// </summary>
		private void BuildColumns()
		{
			this.columnData = new List<ColumnData>();
			this.rowIndexes = new List<List<int>>();
			DataTable dataTable = this.table;
			DataColumnCollection columns = dataTable.Columns;
			for (int i = 0; i < columns.Count; i++)
			{
				ColumnData column = new ColumnData(columns[i].ColumnName);
				DataRowCollection rows = dataTable.Rows;
				for (int j2 = 0; j2 < rows.Count; j2++)
				{
					object obj = rows[j2][i];
					List<int> list = null;
					bool flag = j2 < this.rowIndexes.Count;
					if (flag)
					{
						list = this.rowIndexes[j2];
					}
					else
					{
						list = new List<int>();
						this.rowIndexes.Add(list);
					}
					int num = -1;
					// DBNull is stored and deduplicated like any other value; GetValue maps it to
					// null.
					bool flag2 = !column.ValueIndexes.TryGetValue(obj, out num);
					if (flag2)
					{
						num = column.Values.Count;
						column.Values.Add(obj);
						column.ValueIndexes.Add(obj, num);
					}
					list.Add(num);
				}
				this.columnData.Add(column);
			}
		}

		public override object GetValue(string name, int index)
		{
			// An index at or past the row count yields an empty string instead of throwing.
			bool flag = this.RowIndexes.Count < index + 1;
			object obj;
			if (flag)
			{
				obj = string.Empty;
			}
			else
			{
				int arg = this.IndexOfColumn(name);
				int arg2 = this.RowIndexes[index][arg];
				object obj2 = this.GetColumn(name).Values[arg2];
				bool flag2 = !(obj2 is DBNull);
				if (flag2)
				{
					obj = obj2;
				}
				else
				{
					obj = null;
				}
			}
			return obj;
		}

		public override object GetValue(string name, List<ValueTuple<string, int>> indexes)
		{
			ValueTuple<string, string, string> valueTuple = ValueSourceBase.ParseKey(name, FieldKind.Date);
			string tableName = valueTuple.Item2;
			string columnName = valueTuple.Item3;
			// Only the column part addresses the cell; the table part just selects this table's
			// row from the sorted indexes list.
			return this.GetValue(columnName, indexes[indexes.BinarySearch(new ValueTuple<string, int>(tableName, 0), this.Comparer)].Item2);
		}

		public override int? GetCount(string name, List<ValueTuple<string, int>> indexes)
		{
			return new int?(this.RowIndexes.Count);
		}

		private readonly DataTable table;

		private Dictionary<string, ColumnData> columnCache;

		private List<ColumnData> columnData;

		private List<List<int>> rowIndexes;
	}
}
