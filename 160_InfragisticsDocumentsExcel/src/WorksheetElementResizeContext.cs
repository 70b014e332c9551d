using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
	/// <summary>A range of row or column indexes, both inclusive.</summary>
	internal struct IndexRange
	{
		internal readonly int FirstIndex;
		internal readonly int LastIndex;

		internal IndexRange(int firstIndex, int lastIndex)
		{
			this.FirstIndex = firstIndex;
			this.LastIndex = lastIndex;
		}
	}

	/// <summary>
	/// The extent (height in twips, or width in 256ths of a character) and visibility of a
	/// range of rows or columns, before or after a resize.
	/// </summary>
	internal sealed class WorksheetElementResizeState
	{
		internal WorksheetElementResizeState(int firstIndex, int lastIndex, int extent, bool isCustomExtent, bool isHidden)
		{
			this.FirstIndex = firstIndex;
			this.LastIndex = lastIndex;
			this.Extent = extent;
			this.IsCustomExtent = isCustomExtent;
			this.IsHidden = isHidden;
		}

		internal int FirstIndex { get; private set; }

		internal int LastIndex { get; private set; }

		internal int Extent { get; private set; }

		internal bool IsCustomExtent { get; private set; }

		internal bool IsHidden { get; private set; }
	}

	/// <summary>
	/// A resize or hide of rows or columns in progress. It keeps the ranges that change;
	/// closing it makes the worksheet measure the changed rows again, so shapes anchored to
	/// cells are placed by the new extents.
	/// </summary>
	internal sealed class WorksheetElementResizeContext
	{
		private readonly Worksheet _worksheet;
		private readonly bool _isRows;
		private readonly List<IndexRange> _changedRanges;

		private WorksheetElementResizeContext(Worksheet worksheet, bool isRows, List<IndexRange> changedRanges)
		{
			_worksheet = worksheet;
			_isRows = isRows;
			_changedRanges = changedRanges;
		}

		internal List<IndexRange> ChangedRanges { get { return _changedRanges; } }

		internal void Close()
		{
			if (_isRows)
				_worksheet.Rows.ResetHeightCache(false);
		}

		#region Contexts

		internal static WorksheetElementResizeContext CreateForMultiItemExtentChange(Worksheet worksheet, List<WorksheetElementResizeState> oldExtents, bool isRowResize, int newExtent)
		{
			List<IndexRange> ranges = new List<IndexRange>();
			foreach (WorksheetElementResizeState state in oldExtents)
				ranges.Add(new IndexRange(state.FirstIndex, state.LastIndex));

			return new WorksheetElementResizeContext(worksheet, isRowResize, ranges);
		}

		internal static WorksheetElementResizeContext CreateForMultiRowsVisibilityChange(Worksheet worksheet, int firstIndex, int lastIndex,
			bool? newIsHidden, bool shouldResetResolvedHeight = false, WorksheetRegionAddress? existingRegion = null)
		{
			List<IndexRange> ranges = newIsHidden.HasValue
				? GetChangeRangesForMultiRowsVisibilityChange(worksheet, firstIndex, lastIndex, newIsHidden.Value, shouldResetResolvedHeight)
				: new List<IndexRange> { new IndexRange(firstIndex, lastIndex) };

			return new WorksheetElementResizeContext(worksheet, true, ranges);
		}

		internal static WorksheetElementResizeContext CreateForMultiColumnsVisibilityChange(Worksheet worksheet, int firstIndex, int lastIndex, bool newIsHidden)
		{
			return new WorksheetElementResizeContext(worksheet, false, GetChangeRangesForMultiColumnsVisibilityChange(worksheet, firstIndex, lastIndex, newIsHidden));
		}

		#endregion // Contexts

		#region Change ranges

		/// <summary>
		/// The rows of the range whose visibility the change would change. Where the default
		/// hidden state flips, the rows that follow the default are all of the range.
		/// </summary>
		internal static List<IndexRange> GetChangeRangesForMultiRowsVisibilityChange(Worksheet worksheet, int firstIndex, int lastIndex, bool newIsHidden, bool flipsDefault)
		{
			if (flipsDefault || worksheet.DefaultRowHidden != newIsHidden)
				return new List<IndexRange> { new IndexRange(firstIndex, lastIndex) };

			List<int> indexes = new List<int>();
			foreach (WorksheetRow row in worksheet.Rows.GetItemsInRange(firstIndex, lastIndex))
			{
				if (row.Hidden != newIsHidden)
					indexes.Add(row.Index);
			}
			return ToRanges(indexes);
		}

		/// <summary>The columns of the range whose visibility the change would change.</summary>
		internal static List<IndexRange> GetChangeRangesForMultiColumnsVisibilityChange(Worksheet worksheet, int firstIndex, int lastIndex, bool newIsHidden)
		{
			List<IndexRange> ranges = new List<IndexRange>();
			foreach (WorksheetColumnBlock block in worksheet.ColumnBlocks)
			{
				if (block.Hidden == newIsHidden || block.LastColumnIndex < firstIndex || block.FirstColumnIndex > lastIndex)
					continue;

				ranges.Add(new IndexRange(Math.Max(firstIndex, block.FirstColumnIndex), Math.Min(lastIndex, block.LastColumnIndex)));
			}
			return ranges;
		}

		/// <summary>The widths of the columns of the range now, block by block.</summary>
		internal static List<WorksheetElementResizeState> GetChangeRangesForMultiColumnsWidthChange(Worksheet worksheet, int firstIndex, int lastIndex)
		{
			List<WorksheetElementResizeState> states = new List<WorksheetElementResizeState>();
			foreach (WorksheetColumnBlock block in worksheet.ColumnBlocks)
			{
				if (block.LastColumnIndex < firstIndex || block.FirstColumnIndex > lastIndex)
					continue;

				states.Add(new WorksheetElementResizeState(Math.Max(firstIndex, block.FirstColumnIndex), Math.Min(lastIndex, block.LastColumnIndex),
					block.Width, block.IsCustomWidth, block.Hidden));
			}
			return states;
		}

		/// <summary>The heights of the created rows of the range now; rows not created keep the default.</summary>
		internal static List<WorksheetElementResizeState> GetChangeRangesForMultiRowsHeightChange(Worksheet worksheet, int firstIndex, int lastIndex, int? newHeight)
		{
			List<WorksheetElementResizeState> states = new List<WorksheetElementResizeState>();
			foreach (WorksheetRow row in worksheet.Rows.GetItemsInRange(firstIndex, lastIndex))
				states.Add(new WorksheetElementResizeState(row.Index, row.Index, row.Height, row.HasCustomHeight, row.Hidden));
			return states;
		}

		/// <summary>The widths now of the columns the new extents change; isConsecutive tells whether they touch.</summary>
		internal static List<WorksheetElementResizeState> GetMultiColumnsWidthChanges(Worksheet worksheet, List<WorksheetElementResizeState> newExtents, out bool isConsecutive)
		{
			List<WorksheetElementResizeState> states = new List<WorksheetElementResizeState>();
			foreach (WorksheetElementResizeState extent in newExtents)
				states.AddRange(GetChangeRangesForMultiColumnsWidthChange(worksheet, extent.FirstIndex, extent.LastIndex));

			isConsecutive = AreConsecutive(newExtents);
			return states;
		}

		/// <summary>The heights now of the rows the new extents change, every row of them included.</summary>
		internal static List<WorksheetElementResizeState> GetMultiRowsHeightChanges(Worksheet worksheet, List<WorksheetElementResizeState> newExtents, out bool isConsecutive)
		{
			List<WorksheetElementResizeState> states = new List<WorksheetElementResizeState>();
			foreach (WorksheetElementResizeState extent in newExtents)
			{
				for (int index = extent.FirstIndex; index <= extent.LastIndex; index++)
				{
					WorksheetRow row = worksheet.Rows.GetIfCreated(index);
					states.Add(row != null
						? new WorksheetElementResizeState(index, index, row.Height, row.HasCustomHeight, row.Hidden)
						: new WorksheetElementResizeState(index, index, -1, false, worksheet.DefaultRowHidden));
				}
			}

			isConsecutive = AreConsecutive(newExtents);
			return states;
		}

		/// <summary>A new extent for each range: custom, visible, capped at the maximum.</summary>
		internal static List<WorksheetElementResizeState> CreateResizeChanges(List<IndexRange> ranges, int newExtent, int maxExtent)
		{
			int extent = Math.Max(0, Math.Min(newExtent, maxExtent));
			List<WorksheetElementResizeState> states = new List<WorksheetElementResizeState>();
			foreach (IndexRange range in ranges)
				states.Add(new WorksheetElementResizeState(range.FirstIndex, range.LastIndex, extent, true, false));
			return states;
		}

		private static bool AreConsecutive(List<WorksheetElementResizeState> extents)
		{
			for (int i = 1; i < extents.Count; i++)
			{
				if (extents[i].FirstIndex != extents[i - 1].LastIndex + 1)
					return false;
			}
			return true;
		}

		// Runs of neighbouring indexes as ranges.
		private static List<IndexRange> ToRanges(List<int> indexes)
		{
			List<IndexRange> ranges = new List<IndexRange>();
			int start = -1, previous = -1;
			foreach (int index in indexes)
			{
				if (start >= 0 && index == previous + 1)
				{
					previous = index;
					continue;
				}

				if (start >= 0)
					ranges.Add(new IndexRange(start, previous));
				start = previous = index;
			}

			if (start >= 0)
				ranges.Add(new IndexRange(start, previous));
			return ranges;
		}

		#endregion // Change ranges
	}

	/// <summary>A resize of rows or columns that is under way, so nested changes know they are part of it.</summary>
	internal sealed class WorksheetResizeInfo
	{
		private int _activeCount;

		internal bool IsActive { get { return _activeCount > 0; } }

		internal void OnStarting()
		{
			_activeCount++;
		}

		internal void OnEnded()
		{
			if (_activeCount > 0)
				_activeCount--;
		}
	}
}
