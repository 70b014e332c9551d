/*
 * Presents a base data source through a permutation of row positions that can be sorted by columns
 * and binary-searched, without reordering the base rows. Sort records the key columns in sortedBy
 * and sorts the index array. Lookup must come after Sort and expects its key values in the same
 * column order. Indexed access goes through the permutation, while GetValue, RowCount and
 * GetEnumerator go straight to the base source in its own order.
 */
using System;
using System.Collections;
namespace GrapeCity.SharpCells.Templates
{
	internal class SortProxy : RandomAccessDataSource
	{
		private readonly RandomAccessDataSource baseSource;
		/// <summary>
		/// Position i holds the base row shown at i; it starts as the identity 0 to RowCount - 1.
		/// </summary>
		private int[] index;
		private ArrayList sortedBy = new ArrayList();

		public SortProxy(RandomAccessDataSource baseSource) : base(baseSource.Name)
		{
			this.baseSource = baseSource;
			this.index = new int[baseSource.RowCount];
			this.columnTypes = baseSource.ColumnTypes;
			this.columnNames = baseSource.ColumnNames;
			this.RelatedColumns = baseSource.RelatedColumns;
			this.Index = baseSource.Index;
			for (int i = 0; i < index.Length; i++)
			{
				this.index[i] = i;
			}
		}

		public override object GetValue(object row, int columnIndex)
		{
			return this.baseSource.GetValue(row, columnIndex);
		}

		public override object this[int rowIndex]
		{
			get
			{
				return this.baseSource[this.index[rowIndex]];
			}
		}

		public override int RowCount
		{
			get
			{
				return this.baseSource.RowCount;
			}
		}

		public void Sort(ArrayList columnIndices)
		{
			// Each entry is a column index, negated for descending order. The list is cloned so
			// later changes by the caller do not alter the recorded key.
			this.sortedBy = (ArrayList)columnIndices.Clone();
			IComparer cmp = new FieldComparer((int[])this.sortedBy.ToArray(typeof(int)), this);
			Array.Sort(this.index, 0, this.index.Length, cmp);
		}

		public ArrayList SortedBy
		{
			get
			{
				return this.sortedBy;
			}
		}

		public override IEnumerator GetEnumerator()
		{
			return this.baseSource.GetEnumerator();
		}

		public int Lookup(object[] columnValues)
		{
			IComparer cmp = new ValueComparer((int[])this.sortedBy.ToArray(typeof(int)), this);
			// BinarySearch may land on any of several equal rows, and the loop walks back to the
			// first one. For example, with keys [1,3,3,3,5] a search for 3 may hit 2, step back to
			// 0, stop there and return 1.
			int res = Array.BinarySearch(this.index, columnValues, cmp);
			if (res >= 0)
			{
				while (res >= 0)
				{
					if (cmp.Compare(this.index[res], columnValues) == 0)
					{
						--res;
					}
					else
					{
						break;
					}
				}
				++res;
			}
			else
			{
				// When nothing is found, the complement gives the insertion point; for example,
				// searching for 4 in [1,3,3,3,5] returns 4.
				res = ~res;
			}
			return res;
		}
		private class ValueComparer : System.Collections.IComparer
		{
			private readonly SortProxy source;
			private readonly int[] sortBy;

			public ValueComparer(int[] sortBy, SortProxy source)
			{
				this.source = source;
				this.sortBy = sortBy;
			}

			public int Compare(object x, object y)
			{
				// x is an entry of the index array and y holds the key values being searched. Only
				// as many sort columns as there are key values are compared, so a prefix of the
				// sort key can be looked up.
				int rx = (int)x;
				var cols = (object[])y;
				var col = this.source.baseSource[rx];

				for (int i = 0; i < cols.Length; i++)
				{
					var dir = true;
					var colIndex = this.sortBy[i];
					if (colIndex < 0)
					{
						dir = false;
						colIndex = -colIndex;
					}

					var itemx = this.source.GetValue(col, colIndex);
					var itemy = cols[i];
					// A descending column flips the sign of the default comparison, matching
					// FieldComparer so that search order agrees with sort order.
					int result = Comparer.Default.Compare(itemx, itemy) * (dir ? 1 : -1);
					if (result != 0)
					{
						return result;
					}
				}
				return 0;
			}
		}

		private class FieldComparer : System.Collections.IComparer
		{
			private readonly SortProxy source;
			private int[] sortBy;

			public FieldComparer(int[] sortBy, SortProxy source)
			{
				this.source = source;
				this.sortBy = sortBy;
			}

			public int Compare(object x, object y)
			{
				// Compares two base rows column by column in sortBy order, and the first non-zero
				// result decides.
				int rx = (int)x;
				int ry = (int)y;
				var rowx = this.source.baseSource[rx];
				var rowy = this.source.baseSource[ry];

				for (int i = 0; i < this.sortBy.Length; i++)
				{
					var dir = true;
					var colIndex = this.sortBy[i];
					if (colIndex < 0)
					{
						dir = false;
						colIndex = -colIndex;
					}

					var itemx = this.source.GetValue(rowx, colIndex);
					var itemy = this.source.GetValue(rowy, colIndex);
					int result = Comparer.Default.Compare(itemx, itemy) * (dir ? 1 : -1);

					if (result != 0)
					{
						return result;
					}
				}
				return 0;
			}
		}
	}
}
