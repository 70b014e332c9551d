using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// The ranges of a protected worksheet that can still be edited, each under its own title and,
	/// optionally, password. Titles are unique in a worksheet, ignoring case.
	/// </summary>
	[DebuggerDisplay("Count = {Count}")]
	public sealed class WorksheetProtectedRangeCollection : ICollection<WorksheetProtectedRange>
	{
		private readonly Worksheet worksheet;
		private readonly List<WorksheetProtectedRange> ranges = new List<WorksheetProtectedRange>();

		internal WorksheetProtectedRangeCollection(Worksheet worksheet)
		{
			this.worksheet = worksheet;
		}

		public int Count { get { return this.ranges.Count; } }

		public WorksheetProtectedRange this[int index] { get { return this.ranges[index]; } }

		bool ICollection<WorksheetProtectedRange>.IsReadOnly { get { return false; } }

		/// <summary>Adds the range to the worksheet.</summary>
		/// <exception cref="ArgumentNullException">The range is null.</exception>
		/// <exception cref="ArgumentException">
		/// The range belongs to another worksheet, or the worksheet has a range with its title.
		/// </exception>
		public void Add(WorksheetProtectedRange range)
		{
			if (range == null)
				throw new ArgumentNullException("range");

			if (range.Worksheet == this.worksheet && this.ranges.Contains(range))
				return;

			if (range.Worksheet != null)
				throw new ArgumentException(Utilities.GetString("LE_ArgumentException_WorksheetProtectedRangeInOtherWorksheet"), "range");

			if (this.Find(range.Title) != null)
				throw new ArgumentException(Utilities.GetString("LE_ArgumentException_DuplicateWorksheetProtectedRangeTitle", range.Title), "range");

			foreach (WorksheetRegion region in range.Ranges)
			{
				if (region.Worksheet != this.worksheet)
					throw new ArgumentException(Utilities.GetString("LE_ArgumentException_WorksheetProtectedRangeInOtherWorksheet"), "range");
			}

			range.Worksheet = this.worksheet;
			this.ranges.Add(range);
		}

		public void Clear()
		{
			foreach (WorksheetProtectedRange range in this.ranges)
				range.Worksheet = null;

			this.ranges.Clear();
		}

		public bool Contains(WorksheetProtectedRange range)
		{
			return this.ranges.Contains(range);
		}

		public void CopyTo(WorksheetProtectedRange[] array, int arrayIndex)
		{
			this.ranges.CopyTo(array, arrayIndex);
		}

		/// <summary>The range with the title, ignoring case; null when there is none.</summary>
		public WorksheetProtectedRange Find(string title)
		{
			foreach (WorksheetProtectedRange range in this.ranges)
			{
				if (string.Equals(range.Title, title, StringComparison.CurrentCultureIgnoreCase))
					return range;
			}

			return null;
		}

		public bool Remove(WorksheetProtectedRange range)
		{
			if (this.ranges.Remove(range) == false)
				return false;

			range.Worksheet = null;
			return true;
		}

		public IEnumerator<WorksheetProtectedRange> GetEnumerator()
		{
			return this.ranges.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
