/*
 * Keeps cell ranges in insertion order and applies column and row insertions and deletions to each
 * of them. Each range decides for itself whether an edit touches it. The collection gathers the
 * rows hit by an insertion and drops ranges that a deletion reduces to nothing or to a single
 * cell.
 */
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
	internal class CellsRangeCollection<T> : IReadOnlyList<T>
		where T : ICellRange
	{
		private readonly IList<T> _list = new List<T>();

		#region IReadOnlyList<T>

		public IEnumerator<T> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int Count => _list.Count;

		public T this[int index] => _list[index];

		#endregion

		public void Add(T cellRange)
		{
			_list.Add(cellRange);
		}

		/// <summary>
		/// Returns every row spanned by a range that reported a change. For example, a changed
		/// range covering rows 2 to 4 adds 2, 3 and 4, and the set merges rows shared between
		/// ranges.
		/// </summary>
		public HashSet<int> InsertColumn(int columnNumber)
		{
			var affectedRows = new HashSet<int>();
			foreach (var cellRange in _list)
			{
				if (!cellRange.InsertColumn(columnNumber))
					continue;
				for (var rowNumber = cellRange.StartRowNumber; rowNumber <= cellRange.EndRowNumber; rowNumber++)
				{
					affectedRows.Add(rowNumber);
				}
			}

			return affectedRows;
		}

		public void DeleteColumn(int columnNumber)
		{
			// Walks backwards so that RemoveAt does not shift an unvisited item into the slot just
			// checked.
			for (var i = _list.Count - 1; i >= 0; i--)
			{
				var cellRange = _list[i];
				if (!cellRange.DeleteColumn(columnNumber))
					continue;
				// A range left with no column, or shrunk to a single cell, is dropped, since it no
				// longer merges anything.
				if (cellRange.StartColumnNumber > cellRange.EndColumnNumber
					|| (cellRange.StartColumnNumber == cellRange.EndColumnNumber && cellRange.StartRowNumber >= cellRange.EndRowNumber))
					_list.RemoveAt(i);
			}
		}

		public void DeleteRow(int rowNumber)
		{
			for (var i = _list.Count - 1; i >= 0; i--)
			{
				var cellRange = _list[i];
				if (!cellRange.DeleteRow(rowNumber))
					continue;
				// As with columns, a range left with no row, or reduced to a single cell, is removed.
				if (cellRange.StartRowNumber > cellRange.EndRowNumber
					|| (cellRange.StartRowNumber == cellRange.EndRowNumber && cellRange.StartColumnNumber >= cellRange.EndColumnNumber))
					_list.RemoveAt(i);
			}
		}

		/// <summary>
		/// Removes the ranges that match, again iterating from the end so that removals skip no
		/// item.
		/// </summary>
		public void RemoveIf(System.Func<T, bool> condition)
		{
			for (var i = _list.Count - 1; i >= 0; i--)
			{
				var cellRange = _list[i];
				if (condition(cellRange))
					_list.RemoveAt(i);
			}
		}
	}
}
