/*
 * Stores a set of integers as a list of inclusive Range<int> blocks, so a long run such as 10..500
 * costs one entry. Adding goes through Coalesce and JoinRanges, which sort the list and merge
 * ranges that overlap or touch, so position lookups can walk the ranges in ascending order.
 * Removal replaces ranges in place with the pieces Range.Substract leaves. Shift and Shrink
 * renumber the stored values to open or close a gap of positions. OrderedSetEnumerator walks the
 * set by position through the indexer and Count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace C1.WPF.SpreadSheet
{
    public class C1OrderedSet : IOrderedSet<Int32>
    {
        /// <summary>
        /// Inclusive ranges of members; after every Add they are sorted and merged, and the
        /// indexer, Count and enumeration all read them in list order.
        /// </summary>
        List<Range<Int32>> ranges = null;

        #region ---constructors---
        public C1OrderedSet()
        {
            this.ranges = new List<Range<Int32>>();
        }

        /// <summary>
        /// Copies each range into a new Range instance, so the two sets never share range objects.
        /// </summary>
        public C1OrderedSet(C1OrderedSet set)
            : this()
        {
            foreach (Range<Int32> addedRange in set.ranges)
            {
                ranges.Add(new Range<int>(addedRange.LowerBound, addedRange.UpperBound));
            }
        }

        #endregion

        #region ---accessors---

        /// <summary>
        /// Returns the member at a zero-based position in ascending order by skipping whole ranges.
        /// With ranges 2..4 and 7..9, index 4 passes the first range (Length 3), then 3 + 3 &gt; 4
        /// selects 4 - 3 + 7 = 8. A position past the end yields -1.
        /// </summary>
        public Int32 this[int index]
        {
            get
            {
                // index -> n-th number index
                int passedNumbers = 0;
                foreach (Range<Int32> range in ranges)
                {
                    // number of Ints in range
                    int stepLength = range.Length;
                    if (passedNumbers + stepLength > index)
                    {
                        return (index - passedNumbers) + range.LowerBound;
                    }
                    passedNumbers += stepLength;
                }
                return -1;
            }
        }

        #endregion

        #region ---public methods---

        /// <summary>
        /// A single value is stored as a one-element range and merged with its neighbours, so
        /// adding 5 to a set holding 2..4 leaves the single range 2..5.
        /// </summary>
        public void Add(Int32 item)
        {
            Add(new Range<int>(item, item));
        }

        /// <summary>
        /// Appends, then Coalesce sorts and merges ranges that IsContiguousWith pairs, and
        /// JoinRanges merges those whose bounds are one apart, keeping the list sorted and
        /// non-overlapping for the indexer.
        /// </summary>
        internal void Add(Range<Int32> range)
        {
            ranges.Add(range);
            Coalesce();
            JoinRanges();
        }

        public void Add(C1OrderedSet set)
        {
            foreach (Range<Int32> range in set.ranges)
            {
                Add(range);
            }
        }

        /// <summary>
        /// Accepts the bounds in either order, so AddRange(9, 3) adds 3..9; JoinRanges then merges
        /// touching ranges and, through Coalesce, sorts the list.
        /// </summary>
        public void AddRange(int from, int to)
        {
            ranges.Add(from < to ? new Range<int>(from, to) : new Range<int>(to, from));
            JoinRanges();
        }

        public void Clear()
        {
            ranges.Clear();
        }

        /// <summary>
        /// Linear scan over the ranges, with both bounds inclusive.
        /// </summary>
        public bool Contains(Int32 item)
        {
            foreach (Range<Int32> range in ranges)
            {
                if (item.CompareTo(range.LowerBound) >= 0 && item.CompareTo(range.UpperBound) <= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes members in ascending order starting at arrayIndex and stops writing once the
        /// array is full; the remaining members are skipped without an exception.
        /// </summary>
        public void CopyTo(Int32[] array, int arrayIndex)
        {
            int allocatedArrayIndex = arrayIndex;
            foreach (Int32 item in this)
            {
                if (allocatedArrayIndex < array.Length)
                {
                    array[allocatedArrayIndex++] = item;
                }
            }
        }

        /// <summary>
        /// Sums the inclusive range sizes, so 2..4 and 7..9 give 6; each call walks the whole list.
        /// </summary>
        public int Count
        {
            get
            {
                int count = 0;
                foreach (Range<Int32> range in ranges)
                {
                    count += range.UpperBound - range.LowerBound + 1;
                }
                return count;
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(Int32 item)
        {
            return Remove(new Range<int>(item, item));
        }

        public bool RemoveRange(int from, int to)
        {
            return Remove(new Range<int>(from, to));
        }

        /// <summary>
        /// Replaces each stored range with the pieces Substract leaves after cutting out the given
        /// range, inserted at the same position; the two lambdas step an integer up or down for the
        /// piece bounds. idx advances only past inserted pieces, so a range removed entirely leaves
        /// idx on the next one. The result is true in every case.
        /// </summary>
        internal bool Remove(Range<int> addedRange)
        {
            for (int idx = 0; idx < ranges.Count; )
            {
                Range<int> range = ranges[idx];
                Range<int>[] allocatedRanges = range.Substract(addedRange, number => number + 1, number => number - 1).ToArray();
                ranges.RemoveAt(idx);
                foreach (Range<int> allocRange in allocatedRanges)
                {
                    ranges.Insert(idx, allocRange);
                    ++idx;
                }
            }
            return true;
        }

        /// <summary>
        /// Subtracts each range of the other set in turn and returns true whether or not anything
        /// was present.
        /// </summary>
        public bool Remove(C1OrderedSet removedItems)
        {
            if (removedItems.ranges.Count > 0)
            {
                foreach (Range<int> removedRange in removedItems.ranges)
                {
                    Remove(removedRange);
                }
            }
            return true;
        }

        /// <summary>
        /// Renumbers members to open a gap at from..to. Ranges wholly below from stay, ranges
        /// starting at or after from move up by the gap's Length, and a range straddling from is
        /// split. For 3..8 with Shift(5, 6) the pieces are 3..4 and 7..10, so the old values 5..8
        /// now start just after the gap.
        /// </summary>
        internal void Shift(int from, int to)
        {
            Range<int> addedRange = new Range<int>(from, to);
            for (int idx = 0; idx < ranges.Count; )
            {
                Range<int> range = ranges[idx];
                if (range.UpperBound >= addedRange.LowerBound)
                {
                    ranges.RemoveAt(idx);
                    Range<int>[] allocatedRanges = (range.LowerBound < addedRange.LowerBound) ?
                        new[] { new Range<int>(range.LowerBound, addedRange.LowerBound - 1), new Range<int>(addedRange.UpperBound + 1, addedRange.UpperBound + 1 + (range.UpperBound - addedRange.LowerBound)) } :
                        new[] { new Range<int>(range.LowerBound + addedRange.Length, range.UpperBound + addedRange.Length) };
                    foreach (Range<int> allocRange in allocatedRanges)
                    {
                        ranges.Insert(idx, allocRange);
                        ++idx;
                    }
                }
                else
                {
                    ++idx;
                }
            }
        }

        /// <summary>
        /// Reverses Shift by deleting positions from..to and moving later members down by the gap's
        /// Length. A range ending inside the gap is cut at from - 1. A range starting inside it
        /// keeps only its part past to, renumbered from from, so 5..10 with Shrink(4, 6) becomes
        /// 4..7. Ranges wholly inside the gap vanish, and JoinRanges merges pieces that the closure
        /// made adjacent.
        /// </summary>
        internal void Shrink(int from, int to)
        {
            Range<int> addedRange = new Range<int>(from, to);
            for (int idx = 0; idx < ranges.Count; )
            {
                Range<int> range = ranges[idx];
                if (range.UpperBound >= addedRange.LowerBound)
                {
                    ranges.RemoveAt(idx);
                    Range<int>[] allocatedRanges = null;

                    if (range.LowerBound < addedRange.LowerBound)
                    {
                        allocatedRanges = (range.UpperBound <= addedRange.UpperBound) ?
                            new[] { new Range<int>(range.LowerBound, addedRange.LowerBound - 1) } :
                            new[] { new Range<int>(range.LowerBound, range.UpperBound - addedRange.Length) };
                    }
                    else if (range.LowerBound <= addedRange.UpperBound)
                    {
                        allocatedRanges = (range.UpperBound <= addedRange.UpperBound) ?
                            new Range<int>[] { } :
                            new[] { new Range<int>(addedRange.LowerBound, addedRange.LowerBound + (range.UpperBound - addedRange.UpperBound - 1)) };
                    }
                    else
                    {
                        allocatedRanges = new[] { new Range<int>(range.LowerBound - addedRange.Length, range.UpperBound - addedRange.Length) };
                    }

                    foreach (Range<int> allocRange in allocatedRanges)
                    {
                        ranges.Insert(idx, allocRange);
                        ++idx;
                    }
                }
                else
                {
                    ++idx;
                }
            }
            JoinRanges();
        }

        #endregion

        #region ---IEnumerable Members---

        public IEnumerator<int> GetEnumerator()
        {
            return new OrderedSetEnumerator(this);
        }

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region ---private methods---

        /// <summary>
        /// Sorts the ranges, then walks a snapshot so removals do not disturb the loop, folding
        /// each range into the last kept one while IsContiguousWith holds; firstRange always tracks
        /// the merged range that later ones are compared against.
        /// </summary>
        private void Coalesce()
        {
            Range<Int32> firstRange = null;
            ranges.Sort();
            foreach (Range<Int32> currentRange in ranges.ToArray())
            {
                if (firstRange == null)
                {
                    firstRange = currentRange;
                }
                else
                {
                    if (firstRange.IsContiguousWith(currentRange))
                    {
                        Range<int> newRange = firstRange | currentRange;
                        int idx = ranges.IndexOf(firstRange);
                        ranges.Remove(firstRange);
                        ranges.Remove(currentRange);
                        ranges.Insert(idx, newRange);
                        firstRange = newRange;
                    }
                    else
                    {
                        firstRange = currentRange;
                    }
                }
            }
        }

        // join ranges if possible
        // correct joining -> range 1 and range 2 are joinable
        private static Range<int> Join(Range<int> range1, Range<int> range2)
        {
            // Assumes the two ranges touch. If range1 ends just before range2, the result spans
            // range1.Lower..range2.Upper; otherwise range2 is taken to end just before range1, so
            // 5..6 with 2..4 gives 2..6.
            if (range1.UpperBound + 1 == range2.LowerBound)
            {
                return new Range<int>(range1.LowerBound, range2.UpperBound);
            }
            else
            {
                return new Range<int>(range2.LowerBound, range1.UpperBound);
            }
        }

        /// <summary>
        /// True when either range ends exactly one below the other's start; overlapping ranges are
        /// left to Coalesce.
        /// </summary>
        private static bool IsJoinableWith(Range<int> range1, Range<int> range2)
        {
            return (range1.UpperBound + 1 == range2.LowerBound ||
                range2.UpperBound + 1 == range1.LowerBound);
        }

        /// <summary>
        /// Compares every pair and replaces touching ones with their join. The later index is
        /// removed first so idx1 stays valid. insideIndex is not advanced after a join because the
        /// next candidate has moved into its slot. Coalesce then re-sorts and merges any overlaps.
        /// </summary>
        private void JoinRanges()
        {
            for (int index = 0; index < ranges.Count; index++)
            {
                Range<int> range1 = ranges[index];

                for (int insideIndex = index + 1; insideIndex < ranges.Count; )
                {
                    Range<int> range2 = ranges[insideIndex];
                    if (IsJoinableWith(range1, range2))
                    {
                        int idx1 = ranges.IndexOf(range1);
                        int idx2 = ranges.IndexOf(range2);
                        Range<int> withRange = Join(range1, range2);
                        ranges.RemoveAt(idx2);
                        ranges.RemoveAt(idx1);
                        ranges.Insert(idx1, withRange);
                        range1 = withRange;
                    }
                    else
                    {
                        insideIndex++;
                    }
                }
            }
            Coalesce();
        }

        #endregion

        #region Object overrides

        /// <summary>
        /// Lists at most eleven members and appends ",..." when more follow, so a set 0..20 prints
        /// 0 through 10 and then the ellipsis.
        /// </summary>
        public override string ToString()
        {
            string setToString = "[";
            int index = 0;
            foreach (int number in this)
            {
                if (index > 0)
                    setToString += ",";
                if (index > 10)
                {
                    setToString += "...";
                    break;
                }
                setToString += number.ToString();
                index++;
            }
            setToString += "]";
            return setToString;
        }

        #endregion
    }

    /// <summary>
    /// Walks a set by position: _current is the index passed to the set's indexer, starting at -1
    /// before the first MoveNext, and Current reports -1 there. MoveNext re-reads Count on every
    /// call, so changes to the set during enumeration are seen rather than detected.
    /// </summary>
    internal class OrderedSetEnumerator : IEnumerator<int>
    {
        private C1OrderedSet _set;
        private int _current = -1;

        public OrderedSetEnumerator(C1OrderedSet set)
        {
            _set = set;
        }

        #region IEnumerator<int> Members

        public int Current
        {
            get
            {
                return _current < 0 ? -1 : _set[_current];
            }
        }

        #endregion IEnumerator<int> Members

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion IDisposable Members

        #region IEnumerator Members

        object IEnumerator.Current
        {
            get { return this.Current; }
        }

        public bool MoveNext()
        {
            // Advances while the next position is below Count; each read of Current then walks the
            // ranges again through the indexer.
            if (_current + 1 < _set.Count)
            {
                _current++;
                return true;
            }
            return false;
        }

        public void Reset()
        {
            _current = -1;
        }

        #endregion IEnumerator Members
    }
}
