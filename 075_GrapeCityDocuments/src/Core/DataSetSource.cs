/*
 * Exposes a DataSet as a value source that resolves "Table.Column" names to cells. Each table's
 * lookup is delegated to a DataTableSource, created on first use and cached by table name. The
 * index-list overload parses the key and finds the table's row by binary search. It then rebuilds
 * the dotted name for the per-index overload. Row counts across all tables are computed once, at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Data;
namespace GrapeCity.Documents.Core
{
	internal class DataSetSource : ValueSourceBase
	{
		public int MaxRowCount
		{
			get
			{
				return this.maxRowCount;
			}
			private set
			{
				this.maxRowCount = value;
			}
		}

		public int MinRowCount
		{
			get
			{
				return this.minRowCount;
			}
			private set
			{
				this.minRowCount = value;
			}
		}

		public DataSet DataSet
		{
			get
			{
				return this.dataSet;
			}
		}

		public DataSetSource(DataSet dataSet)
		{
			this.dataSet = dataSet;
			base.Value = dataSet;
			// Counts reflect the tables as they are now; rows added later do not change
			// MinRowCount or MaxRowCount.
			this.ComputeRowCounts();
		}

		/// <summary>
		/// Returns the cached source for the named table, creating it on first request; an unknown
		/// name returns null and is not cached, so later requests scan the tables again.
		/// </summary>
		public DataTableSource GetTableSource(string name)
		{
			bool flag = this.tableSources == null;
			if (flag)
			{
				this.tableSources = new Dictionary<string, DataTableSource>();
			}
			DataTableSource tableSource;
			bool flag2 = !this.tableSources.TryGetValue(name, out tableSource);
			if (flag2)
			{
				for (int i = 0; i < this.dataSet.Tables.Count; i++)
				{
					DataTable dataTable = this.dataSet.Tables[i];
					bool flag3 = dataTable.TableName == name;
					if (flag3)
					{
						tableSource = new DataTableSource(dataTable);
						this.tableSources.Add(name, tableSource);
						break;
					}
				}
			}
			return tableSource;
		}

		public override object GetValue(string name, int index)
		{
			// Only names with exactly one dot are accepted: "Orders.Amount" gives table "Orders"
			// and column "Amount", while "Amount" or "a.b.c" throw ArgumentException.
			string[] array = name.Split(new char[]
			{
				'.'
			});
			bool flag = array.Length != 2;
			if (flag)
			{
				throw new ArgumentException(ErrorMessages.Format(string.Format(LocalizedMessages.Label013, name)));
			}
			string text = array[0];
			string columnName = array[1];
			bool flag2 = this.tableSources == null;
			if (flag2)
			{
				this.tableSources = new Dictionary<string, DataTableSource>();
			}
			DataTableSource tableSource;
			bool flag3 = !this.tableSources.TryGetValue(text, out tableSource);
			if (flag3)
			{
				for (int i = 0; i < this.dataSet.Tables.Count; i++)
				{
					DataTable dataTable = this.dataSet.Tables[i];
					bool flag4 = dataTable.TableName == text;
					if (flag4)
					{
						tableSource = new DataTableSource(dataTable);
						this.tableSources.Add(text, tableSource);
						break;
					}
				}
			}
			bool flag5 = tableSource != null;
			object result;
			if (flag5)
			{
				result = tableSource.GetValue(columnName, index);
			}
			else
			{
				throw new ArgumentException(ErrorMessages.Format(string.Format(LocalizedMessages.Label008, text)));
			}
			return result;
		}

		private void ComputeRowCounts()
		{
			// Min starts at int.MaxValue so the first table sets it; tables of 3 and 7 rows give
			// Min 3 and Max 7, and no tables at all give 0 and 0.
			int num = int.MaxValue;
			int num2 = 0;
			for (int i = 0; i < this.dataSet.Tables.Count; i++)
			{
				int count = this.dataSet.Tables[i].Rows.Count;
				bool flag = num > count;
				if (flag)
				{
					num = count;
				}
				bool flag2 = num2 < count;
				if (flag2)
				{
					num2 = count;
				}
			}
			bool flag3 = num == int.MaxValue;
			if (flag3)
			{
				num = 0;
			}
			this.MinRowCount = num;
			this.MaxRowCount = num2;
		}

		public override object GetValue(string name, List<ValueTuple<string, int>> indexes)
		{
			ValueTuple<string, string, string> valueTuple = ValueSourceBase.ParseKey(name, FieldKind.Page);
			string tableName = valueTuple.Item2;
			string fieldName = valueTuple.Item3;
			// indexes must be sorted by table name under Comparer for BinarySearch; a table with
			// no entry gives a negative position, and the indexer then throws.
			return this.GetValue(tableName + "." + fieldName, indexes[indexes.BinarySearch(new ValueTuple<string, int>(tableName, 0), this.Comparer)].Item2);
		}

		public override int? GetCount(string name, List<ValueTuple<string, int>> indexes)
		{
			return new int?(1);
		}

		private readonly DataSet dataSet;

		private Dictionary<string, DataTableSource> tableSources;

		private int maxRowCount;

		private int minRowCount;
	}
}
