/*
 * Stores a set of integers as a list of disjoint, inclusive ranges kept in ascending order, so a
 * long run of consecutive values takes a single entry. Lookups go through a binary search that
 * returns either the index of the range holding a value or the bitwise complement of where such a
 * range would be inserted, and adding, removing and membership tests all branch on that sign.
 * Adding merges the new span with ranges it overlaps or touches, while removing trims or splits
 * ranges. The total item count is cached, marked dirty by each change and summed again on the next
 * read.
 */
namespace Infragistics.Documents.Excel
{
	using System;
    using System.Collections.Generic;	

	internal class SortedIntRangeList
	{
		#region Constructor

		internal SortedIntRangeList()
		{
			_ranges = new List<IntRange>();
			// Starts dirty rather than at 0, so the first ItemCount read sums the empty list and
			// caches 0.
			_itemCount = SortedIntRangeList.DirtyItemCount;
		}

		#endregion Constructor

		#region Constants

		/// <summary>
		/// -1 can never be a real count, so it marks that ItemCount must be recomputed.
		/// </summary>
		private const int DirtyItemCount = -1;

		#endregion Constants

		#region Methods

		#region Add

		internal void Add(int itemIndex)
		{
			this.AddRange(itemIndex, itemIndex);
		}

		internal void AddRange(int startItemIndex, int endItemIndex)
		{
			// Searching one below the start and one above the end makes a range that merely
			// touches the new span count as a hit. With [1-3] and [7-9], adding 4 to 6 gives
			// indexes 0 and 1, so range 0 becomes [1-9] and range 1 is removed.
			int startRangeIndex = this.FindRangeIndex(startItemIndex - 1);
			int endRangeIndex = this.FindRangeIndex(endItemIndex + 1);

			if (startRangeIndex == endRangeIndex)
			{
				if (startRangeIndex < 0)
				{
					// The item falls between two ranges. Add a new range.
					int index = ~startRangeIndex;
					// Both neighbours fall in the same gap, so nothing touches the new span.
					// Inserting at the complemented index keeps the order: adding 10 to [1-3]
					// inserts at index 1.
					_ranges.Insert(index, new IntRange(startItemIndex, endItemIndex));
				}
				else
				{
					// The item falls within an existing range do nothing.
				}
			}
			else
			{
				if (startRangeIndex < 0)
				{
					// the item falls between two ranges, so just use the range following it
					startRangeIndex = ~startRangeIndex;
				}
				else
				{
					// The item falls within the range, so use the range's start position.
					startItemIndex = _ranges[startRangeIndex].Start;
				}
				if (endRangeIndex < 0)
				{
					// the item falls between two ranges, so just use the range preceding it.
					endRangeIndex = ~endRangeIndex - 1;
				}
				else
				{
					// The item falls within the range, so use the range's end position.
					endItemIndex = _ranges[endRangeIndex].End;
				}

				// The span lies past every existing range, so it is appended.
				if (startRangeIndex == _ranges.Count)
				{
					_ranges.Add(new IntRange(startItemIndex, endItemIndex));
				}
				else
				{
					// Update the first range to be a large range encompassing
					// everything and delete all ranges between this one and the last
					// one.
					IntRange range = _ranges[startRangeIndex];
					range.Start = startItemIndex;
					range.End = endItemIndex;
					_ranges[startRangeIndex] = range;
					// Deleting from the highest index down keeps the lower indexes valid while the
					// absorbed ranges are removed.
					for (int i = endRangeIndex; i > startRangeIndex; i--)
						_ranges.RemoveAt(i);
				}
			}
			_itemCount = SortedIntRangeList.DirtyItemCount;
		}

		#endregion Add

		#region Clear

		internal void Clear()
		{
			_ranges.Clear();
			_itemCount = 0;
		}

		#endregion Clear

		#region Contains

		internal bool Contains(int itemIndex)
		{
			return this.FindRangeIndex(itemIndex) >= 0;
		}

		#endregion Contains

		#region FindRangeIndex

		/// <summary>
		/// Binary search over the sorted, disjoint ranges: a hit returns the range index, a miss
		/// returns ~start, a negative number whose complement is the insertion index. With [1-3]
		/// and [7-9], searching 5 ends with start 1 and returns -2.
		/// </summary>
		private int FindRangeIndex(int itemIndex)
		{
			List<IntRange> ranges = _ranges;
			int start = 0;
			int end = ranges.Count - 1;
			int current = 0;

			while (start <= end)
			{
				current = (start + end) / 2;

				IntRange range = ranges[current];

				if (range.Start > itemIndex)
				{
					end = current - 1;
				}
				else if (range.End < itemIndex)
				{
					start = current + 1;
				}
				else
				{
					return current;
				}
			}

			// not found
			return ~start;
		}

		#endregion FindRangeIndex

		#region GetItemAt

		/// <summary>
		/// Finds the item at a zero-based position in ascending order by skipping whole ranges.
		/// With [1-3] and [7-9], offset 4 passes the first range, leaving offset 1, and yields 8;
		/// an offset of ItemCount or more returns null.
		/// </summary>
		internal int? GetItemAt(int offset)
		{
			int count = _ranges.Count;
			for (int i = 0; i < count; i++)
			{
				IntRange range = _ranges[i];
				if (range.Count > offset)
					return range.Start + offset;
				offset -= range.Count;
			}

			return null;
		}

		#endregion GetItemAt

		#region GetRangeStart


		internal int GetRangeStart(int rangeIndex)
		{
			return _ranges[rangeIndex].Start;
		}

		#endregion GetRangeStart

		#region GetRangeEnd

		internal int GetRangeEnd(int rangeIndex)
		{
			return _ranges[rangeIndex].End;
		}

		#endregion GetRangeEnd

		#region GetItems

		internal IEnumerable<int> GetItems()
		{
			foreach (IntRange range in _ranges)
			{
				// count holds the inclusive end, so Start through End are yielded. Changing the
				// list during enumeration makes the underlying List enumerator throw on its next
				// step.
				int count = range.End;

				for (int i = range.Start; i <= count; i++)
				{
					yield return i;
				}
			}
		}

		#endregion GetItems

		#region Remove

		internal bool Remove(int itemIndex)
		{
			int rangeIndex = FindRangeIndex(itemIndex);

			if (rangeIndex < 0)
			{
				return false;
			}
			else
			{
				_itemCount = SortedIntRangeList.DirtyItemCount;

				IntRange range = _ranges[rangeIndex];

				if (range.Count == 1)
				{
					_ranges.RemoveAt(rangeIndex);
				}
				else
				{
					if (range.Start == itemIndex)
					{
						range.Start++;
					}
					else if (range.End == itemIndex)
					{
						range.End--;
					}
					else
					{
						// In this case, we're splitting and the new one has to go after.
						int oldEnd = range.End;
						// Removing 5 from [1-9] shortens this range to [1-4] and inserts [6-9]
						// right after it, keeping the list sorted.
						range.End = itemIndex - 1;
						_ranges.Insert(rangeIndex + 1, new IntRange(itemIndex + 1, oldEnd));
					}
					// IntRange is a struct, so the indexer returned a copy; without this
					// write-back the change would be lost.
					_ranges[rangeIndex] = range;
				}
				return true;
			}
		}

		/// <summary>
		/// itemOffset is a position, not a value; an offset past the last item leaves the list
		/// unchanged.
		/// </summary>
		internal void RemoveAt(int itemOffset)
		{
			int? value = this.GetItemAt(itemOffset);
			if (value != null)
				this.Remove(value.Value);
		}

		internal void RemoveRange(int startItemIndex, int endItemIndex)
		{
			// Reversed bounds are swapped, so RemoveRange(9, 3) acts like RemoveRange(3, 9).
			if (endItemIndex < startItemIndex)
			{
				int temp = endItemIndex;
				endItemIndex = startItemIndex;
				startItemIndex = temp;
			}

			int startRangeIndex = this.FindRangeIndex(startItemIndex);
			int endRangeIndex = this.FindRangeIndex(endItemIndex);

			// Equal results mean both ends lie in one range or in one gap, and a gap holds no
			// items. Removing 3-5 from [1-9] inserts [6-9] and cuts the first range to [1-2].
			if (startRangeIndex == endRangeIndex)
			{
				// if the range is in the middle of a range, we need to split it up
				if (startRangeIndex < 0)
					return;

				IntRange range = _ranges[startRangeIndex];

				if (range.Start < startItemIndex)
				{
					if (endItemIndex < range.End)
					{
						_ranges.Insert(startRangeIndex + 1, new IntRange(endItemIndex + 1, range.End));
					}

					range.End = startItemIndex - 1;
					_ranges[startRangeIndex] = range;
				}
				else if (endItemIndex == range.End)
				{
					_ranges.RemoveAt(startRangeIndex);
				}
				else
				{
					range.Start = endItemIndex + 1;
					_ranges[startRangeIndex] = range;
				}
			}
			else
			{
				// A partly covered first range is trimmed and kept, so deletion starts after it.
				// Removing 2-10 from [1-3], [5-7], [9-12] trims to [1-1] and [11-12] and deletes
				// [5-7].
				if (startRangeIndex >= 0 && _ranges[startRangeIndex].Start < startItemIndex)
				{
					IntRange range = _ranges[startRangeIndex];
					range.End = startItemIndex - 1;
					_ranges[startRangeIndex] = range;
					startRangeIndex++;
				}
				else if (startRangeIndex < 0)
				{
					startRangeIndex = ~startRangeIndex;
				}

				if (endRangeIndex >= 0 && _ranges[endRangeIndex].End > endItemIndex)
				{
					IntRange range = _ranges[endRangeIndex];
					range.Start = endItemIndex + 1;
					_ranges[endRangeIndex] = range;
					endRangeIndex--;
				}
				else if (endRangeIndex < 0)
				{
					endRangeIndex = ~endRangeIndex - 1;
				}

				// If trimming left no whole range between the ends, start passes end and nothing
				// is deleted.
				if (startRangeIndex <= endRangeIndex)
				{
					_ranges.RemoveRange(startRangeIndex, endRangeIndex - startRangeIndex + 1);
				}
			}
			_itemCount = SortedIntRangeList.DirtyItemCount;
		}

		#endregion Remove

		#endregion Methods

		#region Struct IntRange

		private struct IntRange
		{
			#region Constructor

			internal IntRange(int start, int end)
			{
				this.Start = start;
				this.End = end;
			}

			#endregion Constructor	
    
			#region Properties

			/// <summary>
			/// Bounds are inclusive, so the range 4-4 counts one item.
			/// </summary>
			internal int Count { get { return this.End - this.Start + 1; } }

			#endregion Properties

			#region Methods

			/// <summary>
			/// Overrides <see cref="Object.ToString()"/>
			/// </summary>
			/// <returns>String representation of the object.</returns>
			public override string ToString()
			{
				return string.Format("{0}-{1}", this.Start, this.End);
			}

			#endregion Methods

			#region Member Variables

			internal int Start;
			internal int End;
			#endregion Member Variables
		}

		#endregion Struct IntRange

		#region Properties

		#region ItemCount

		internal int ItemCount
		{
			get
			{
				// Recomputed only after a change; repeated reads reuse the cached total.
				if (_itemCount == SortedIntRangeList.DirtyItemCount)
				{
					_itemCount = 0;
					for (int i = 0; i < _ranges.Count; i++)
						_itemCount += _ranges[i].Count;
				}

				return _itemCount;
			}
		}

		#endregion ItemCount

		#region RangeCount

		internal int RangeCount
		{
			get
			{
				return _ranges.Count;
			}
		}

		#endregion RangeCount

		#endregion Properties
	
		#region Member Variables

		private int _itemCount;
		private List<IntRange> _ranges;

		#endregion Member Variables
	}
}
