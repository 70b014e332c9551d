using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// Enumerates the elements of a worksheet (its columns, say) with indexes in a range, in either
	/// direction. The indexes to look at come from a callback, so an owner can give a sparse set;
	/// indexes outside the range end the enumeration, and indexes without an element are skipped.
	/// </summary>
	internal sealed class WorksheetSheetElementEnumerator<T> : IEnumerable<T>
		where T : class
	{
		private readonly Worksheet worksheet;
		private readonly int rangeStart;
		private readonly int rangeEnd;
		private readonly Func<WorksheetSheetElementEnumerator<T>, int, T> getItem;
		private readonly Func<WorksheetSheetElementEnumerator<T>, IEnumerable<int>> getIndexes;
		private readonly bool enumerateForwards;
		private readonly bool empty;

		/// <param name="worksheet">The worksheet the elements are in.</param>
		/// <param name="rangeStart">The first index of the range.</param>
		/// <param name="rangeEnd">The last index of the range.</param>
		/// <param name="getItem">Returns the element at an index, or null where there is none.</param>
		/// <param name="getIndexes">Returns the indexes to look at, in enumeration order.</param>
		/// <param name="enumerateForwards">True to go from the first index to the last.</param>
		/// <param name="empty">True for an enumeration that gives nothing.</param>
		internal WorksheetSheetElementEnumerator(Worksheet worksheet, int rangeStart, int rangeEnd,
			Func<WorksheetSheetElementEnumerator<T>, int, T> getItem,
			Func<WorksheetSheetElementEnumerator<T>, IEnumerable<int>> getIndexes,
			bool enumerateForwards, bool empty)
		{
			this.worksheet = worksheet;
			this.rangeStart = rangeStart;
			this.rangeEnd = rangeEnd;
			this.getItem = getItem;
			this.getIndexes = getIndexes;
			this.enumerateForwards = enumerateForwards;
			this.empty = empty;
		}

		internal bool EnumerateForwards { get { return this.enumerateForwards; } }

		internal int RangeEnd { get { return this.rangeEnd; } }

		internal int RangeStart { get { return this.rangeStart; } }

		internal Worksheet Worksheet { get { return this.worksheet; } }

		public IEnumerator<T> GetEnumerator()
		{
			if (this.empty || this.rangeEnd < this.rangeStart)
				yield break;

			foreach (int index in this.getIndexes(this))
			{
				if (index < this.rangeStart || this.rangeEnd < index)
					yield break;

				T item = this.getItem(this, index);
				if (item != null)
					yield return item;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
