using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	/// <summary>
	/// Ordered list of merged ranges that shifts or drops entries as columns and rows are inserted
	/// or deleted.
	/// </summary>
	internal class CellRangeCollection<T> : IReadOnlyList<T> where T : IMergeRange
	{
		private readonly IList<T> _ranges = new List<T>();

		public IEnumerator<T> GetEnumerator() => _ranges.GetEnumerator();
		
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
		
		public int Count => _ranges.Count;
		
		public T this[int index] => _ranges[index];

		public void Add(T cellRange) => _ranges.Add(cellRange);

		/// <summary>
		/// Returns every row covered by a range that widened, so callers can revisit those rows;
		/// ranges that only moved are not included.
		/// </summary>
		public HashSet<int> InsertColumn(int columnNumber)
		{
			var affectedRows = new HashSet<int>();
			foreach (var cellRange in _ranges)
			{
				if (!cellRange.InsertColumn(columnNumber))
				{
					continue;
				}
				for (var rowNumber = cellRange.StartRowNumber; rowNumber <= cellRange.EndRowNumber; rowNumber++)
				{
					affectedRows.Add(rowNumber);
				}
			}
			return affectedRows;
		}

		public void DeleteColumn(int columnNumber)
		{
			// Walks backwards so RemoveAt does not skip the element after a removed one.
			for (var i = _ranges.Count - 1; i >= 0; i--)
			{
				var range = _ranges[i];
				// A range left with no column, or shrunk to a single cell, is no longer a merge and is
				// dropped.
				if (range.DeleteColumn(columnNumber) && (range.StartColumnNumber > range.EndColumnNumber
					|| (range.StartColumnNumber == range.EndColumnNumber && range.StartRowNumber >= range.EndRowNumber)))
				{
					_ranges.RemoveAt(i);
				}
			}
		}

		public void DeleteRow(int rowNumber)
		{
			for (var i = _ranges.Count - 1; i >= 0; i--)
			{
				var range = _ranges[i];
				// Same rule for rows: a range left with no row, or reduced to a single cell, is removed.
				if (range.DeleteRow(rowNumber) && (range.StartRowNumber > range.EndRowNumber
					|| (range.StartRowNumber == range.EndRowNumber && range.StartColumnNumber >= range.EndColumnNumber)))
				{
					_ranges.RemoveAt(i);
				}
			}
		}

		public void RemoveIf(Func<T, bool> condition)
		{
			for (var i = _ranges.Count - 1; i >= 0; i--)
			{
				var range = _ranges[i];
				if (condition(range))
				{
					_ranges.RemoveAt(i);
				}
			}
		}
	}
}
