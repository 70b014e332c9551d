/*
 * Stores a sparse sequence of T indexed by int position as sorted runs. Entry i says that
 * positions _startIndexes[i] through _endIndexes[i], inclusive, all hold _values[i]; positions
 * outside every run are empty and read as default(T). The three arrays are parallel and only the
 * first _elementCount slots are live, so every edit that inserts, splits or removes an entry must
 * shift or resize all three together, through EnsureCapacity, CopyIntervals or direct Array.Copy
 * calls. The indexer setter, Fill, SetValueWithEntryIndex and Append fold a write into a
 * neighbouring run with an equal value where they can, so a long stretch costs one entry. The
 * static Copy routine carries range transfer, and Move, Swap and CopyIgnoredEmpty build on it,
 * often through a temporary instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Runs are kept sorted by start and never overlap, which is what CheckIfValid asserts.
    /// Neighbouring runs with equal values are not always merged, because a merge that must shift
    /// many entries is skipped when there are many entries. The IList and ICollection members speak
    /// in positions, but Count is fixed and enumeration skips gaps.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class SegmentIntervalArray<T> : IntervalBitmap, IList<T>, IEquatable<SegmentIntervalArray<T>>, ICloneable
    {
        /// <summary>
        /// True when T's TypeCode is String or Object, which covers classes and interfaces and also
        /// structs without a primitive TypeCode. When true, writing null empties the position
        /// instead of storing a run, vacated value slots are cleared, and Fill(index, length)
        /// clears rather than storing defaults.
        /// </summary>
        private static bool IsReferenceType;

        /// <summary>
        /// Runs once per closed generic type, before the flag is first read.
        /// </summary>
        static SegmentIntervalArray()
        {
            var typeCode = Type.GetTypeCode(typeof(T));
            IsReferenceType = typeCode == TypeCode.String || typeCode == TypeCode.Object;
        }

        // 内部使用のためpublicでもよい
        internal T[] _values;

        /// <summary>
        /// Grows all three parallel arrays to one common length so that an entry index is valid in
        /// each of them; the size comes from ArrayHelper.GrowSize, given the requested minimum and
        /// the current length. Array.Resize replaces the arrays, so any reference a caller cached
        /// beforehand must be read again, as the setter does after calling this.
        /// </summary>
        internal sealed override void EnsureCapacity(int capacity)
        {
            var len = ArrayHelper.GrowSize(capacity, int.MaxValue, _startIndexes.Length);
            Array.Resize(ref _startIndexes, len);
            Array.Resize(ref _endIndexes, len);
            Array.Resize(ref _values, len);
        }

        /// <summary>
        /// Shifts length entries from slot from to slot to in all three arrays; it opens a gap when
        /// to &gt; from and closes one when to &lt; from. Slots vacated by a left shift are not
        /// cleared here.
        /// </summary>
        internal sealed override void CopyIntervals(int from, int to, int length)
        {
            // Exclusive end of the destination: for example, shifting 3 entries to slot 5 needs
            // room for 8 slots.
            var toMaxIndex = to + length;

            // NOTE: 拡張
            var oldStartIndexes = _startIndexes;
            // Past capacity, the base CopyAndResizeIntervals builds new arrays, so references
            // cached by callers go stale; otherwise Array.Copy copes with source and destination
            // overlapping in one array.
            if (toMaxIndex > oldStartIndexes.Length)
            {
                _startIndexes = CopyAndResizeIntervals(_startIndexes, from, to, length);
                _endIndexes = CopyAndResizeIntervals(_endIndexes, from, to, length);
                _values = CopyAndResizeIntervals(_values, from, to, length);
            }
            else
            {
                Array.Copy(oldStartIndexes, from, oldStartIndexes, to, length);
                Array.Copy(_endIndexes, from, _endIndexes, to, length);
                Array.Copy(_values, from, _values, to, length);
            }
        }

        /// <summary>
        /// The key is an entry slot, as the block walkers return, not a position; it is not checked
        /// against _elementCount.
        /// </summary>
        public T GetValueFromQuickAccessKey(int key) => _values[key];

        /// <summary>
        /// Writes straight into an entry without merging with its neighbours, so adjacent runs with
        /// equal values can result.
        /// </summary>
        internal void SetValueWithQuickAccessKey(int key, T value) => _values[key] = value;

        /// <summary>
        /// Walks the entries: pass -1 to get the first entry, then feed the returned slot back in.
        /// After the last entry it returns -1, with length 0 and a default value. blockLength
        /// counts positions, so a run 5..9 gives 5. Gaps between runs are skipped, because only
        /// stored runs have entries.
        /// </summary>
        internal int NextNonEmptyBlock(int blockIndex, out int blockLength, out T value)
        {
            blockIndex++;

            if (blockIndex < _elementCount)
            {
                blockLength = _endIndexes[blockIndex] - _startIndexes[blockIndex] + 1;
                value = _values[blockIndex];
                return blockIndex;
            }

            blockLength = 0;
            value = default(T);
            return -1;
        }

        /// <summary>
        /// The same walk as the overload above, but it reports the run's inclusive bounds instead
        /// of its length, and 0 for both bounds once the entries run out.
        /// </summary>
        internal int NextNonEmptyBlock(int blockIndex, out int startIndex, out int endIndex, out T value)
        {
            blockIndex++;
            if (blockIndex < _elementCount)
            {
                startIndex = _startIndexes[blockIndex];
                endIndex = _endIndexes[blockIndex];
                value = _values[blockIndex];
                return blockIndex;
            }
            startIndex = endIndex = 0;
            value = default(T);
            return -1;
        }


        /// <summary>
        /// Finds the first stored position after index. If index+1 lies inside a run, startIndex
        /// stays index+1 rather than the run's start: a run 3..8 with index 4 gives 5..8. Otherwise
        /// it reports the whole of the next run, or -1 for every output when no run follows.
        /// Passing sourceIndex-1 therefore yields the first stored position at or after
        /// sourceIndex.
        /// </summary>
        internal int NextNonEmptyBlockByIndex(int index, out int startIndex, out int endIndex, out T value)
        {
            startIndex = index + 1;
            var blockIndex = BinarySearch(startIndex);
            if (blockIndex >= 0)
            {
                endIndex = _endIndexes[blockIndex];
                value = _values[blockIndex];
                return blockIndex;
            }

            // A negative search result is the complement of the insertion slot, which is the first
            // entry that starts after the position.
            blockIndex = ~blockIndex;
            if (blockIndex >= _elementCount)
            {
                value = default(T);
                return startIndex = endIndex = blockIndex = -1;
            }

            startIndex = _startIndexes[blockIndex];
            endIndex = _endIndexes[blockIndex];
            value = _values[blockIndex];
            return blockIndex;
        }

        /// <summary>
        /// Mirror of NextNonEmptyBlockByIndex, looking back from index-1. If that position is
        /// stored, endIndex stays index-1 and only the run's start is taken: a run 3..8 with index
        /// 7 gives 3..6. Otherwise the run just before the gap is reported whole.
        /// </summary>
        internal int PreviousNonEmptyBlockByIndex(int index, out int startIndex, out int endIndex, out T value)
        {
            endIndex = index - 1;
            var blockIndex = BinarySearch(endIndex);
            if (blockIndex >= 0)
            {
                startIndex = _startIndexes[blockIndex];
                value = _values[blockIndex];
                return blockIndex;
            }

            // The entry before the insertion slot is the last run that ends before the position;
            // -1 means nothing precedes it.
            blockIndex = ~blockIndex - 1;
            if (blockIndex == -1 || blockIndex >= _elementCount)
            {
                value = default(T);
                return startIndex = endIndex = blockIndex = -1;
            }

            startIndex = _startIndexes[blockIndex];
            endIndex = _endIndexes[blockIndex];
            value = _values[blockIndex];
            return blockIndex;
        }

        /// <summary>
        /// Steps back one entry; passing _elementCount starts from the last run, and a blockIndex
        /// of 0 returns -1.
        /// </summary>
        internal int PreviousNonEmptyBlock(int blockIndex, out int startIndex, out int endIndex, out T value)
        {
            if (--blockIndex == -1 || blockIndex >= _elementCount)
            {
                value = default(T);
                return startIndex = endIndex = blockIndex = -1;
            }

            startIndex = _startIndexes[blockIndex];
            endIndex = _endIndexes[blockIndex];
            value = _values[blockIndex];
            return blockIndex;
        }

        /// <summary>
        /// Returns false for a gap, which separates an empty position from one that explicitly
        /// stores default(T); the indexer getter cannot tell these two apart.
        /// </summary>
        public bool TryGet(int index, out T value)
        {
            if (_elementCount == 0)
            {
                value = default(T);
                return false;
            }

            // index is reused to hold the entry slot.
            index = BinarySearch(index);
            if (index < 0)
            {
                value = default(T);
                return false;
            }

            value = _values[index];
            return true;
        }

        /// <summary>
        /// Reading a gap yields default(T). The setter edits the runs in place: a write may change
        /// a value, shorten, split, create or remove entries, and for reference-like T a null write
        /// removes the position.
        /// </summary>
        public T this[int index]
        {
            get
            {
                if (_elementCount == 0)
                {
                    return default(T);
                }

                index = BinarySearch(index);
                return index >= 0 ? _values[index] : default(T);
            }

            set
            {
                // The first write into an empty array creates a one-position run.
                if (_elementCount == 0)
                {
                    EnsureCapacity(1);
                    _endIndexes[0] = _startIndexes[0] = index;
                    _values[0] = value;
                    _elementCount = 1;
                    return;
                }

                // i >= 0 means the position already belongs to run i; otherwise ~i is the slot
                // where a new run for it would go.
                var i = BinarySearch(index);
                if (i >= 0)
                {
                    _lastFoundIndex = i;
                    // Erasing cuts the position out of run i, which has four shapes: the sole
                    // position drops the entry, the first position advances the start, the last
                    // position pulls the end back, and an interior position splits the run into
                    // two with the same value.
                    if (IsReferenceType && value == null)
                    {
                        var endIndexes = _endIndexes;
                        if (_startIndexes[i] == index)
                        {
                            if (endIndexes[i] == index)
                            {
                                // Dropping entry i shifts the entries after it down one slot.
                                var s1 = i + 1;
                                if (s1 < _elementCount)
                                {
                                    CopyIntervals(s1, i, _elementCount - s1);
                                }
                                _elementCount--;
                            }
                            else
                            {
                                _startIndexes[i]++;
                            }
                        }
                        else
                        {
                            if (endIndexes[i] == index)
                            {
                                endIndexes[i]--;
                            }
                            else
                            {
                                // An interior erase turns run s..e into s..index-1 plus a new
                                // entry index+1..e at slot i+1; erasing 5 from 3..8 yields 3..4
                                // and 6..8.
                                var n1 = i + 1;
                                if (n1 < _elementCount)
                                {
                                    CopyIntervals(n1, n1 + 1, _elementCount - n1);
                                    // CopyIntervals may have reallocated the arrays, so the local
                                    // reference is read again before writing.
                                    endIndexes = _endIndexes;
                                }
                                else if (_elementCount == _startIndexes.Length)
                                {
                                    // When i is the last entry and the arrays are full, room is
                                    // made for the extra entry.
                                    EnsureCapacity(_elementCount + 1);
                                    endIndexes = _endIndexes;
                                }
                                endIndexes[n1] = endIndexes[i];
                                endIndexes[i] = index - 1;
                                _startIndexes[n1] = index + 1;
                                var _values2 = _values;
                                _values2[n1] = _values2[i];

                                _elementCount++;
                            }
                        }
                        return;
                    }

                    // Writing the value a run already holds changes nothing; otherwise the
                    // position takes the new value and may join a neighbouring run that has it.
                    if (!value.Equals(_values[i]))
                    {
                        var _endIndexes2 = _endIndexes;
                        var _startIndexes2 = _startIndexes;
                        var _values2 = _values;

                        int beforeIndex, afterIndex, blastIndex;
                        if (_startIndexes[i] == index)
                        {
                            // The position forms a run by itself, so its entry can take the new
                            // value in place or be absorbed into a neighbour.
                            if (_endIndexes2[i] == index)
                            {
                                afterIndex = i + 1;
                                // Absorbing removes an entry and shifts everything after it, so it
                                // is tried only when there are at most 32 entries or i lies within
                                // the last 1/256 of them. With 1000 entries, 1000 >> 8 is 3, so
                                // only i >= 997 qualifies; otherwise equal neighbours stay
                                // separate.
                                if (i > 0)
                                {
                                    // 前の要素の末尾と、値も含め、同じであればマージする。
                                    if (_endIndexes2[beforeIndex = i - 1] + 1 == index)
                                    {
                                        // ベンチマークを調べて、十分な自身があるが確信が得られなかったので、固定値にしました。
                                        if (_elementCount <= 32 || _elementCount - i <= _elementCount >> 8) // 256
                                        {
                                            if (value.Equals(_values2[beforeIndex]))
                                            {
                                                // Both neighbours touch the position and hold the
                                                // new value, so three runs collapse into the
                                                // previous one.
                                                if (afterIndex < _elementCount && _startIndexes2[afterIndex] - 1 == index)
                                                {
                                                    // 前後の要素と、値も含めて一致しているのでマージする。し、最後に空いた要素の値をクリアする。
                                                    if (value.Equals(_values2[afterIndex]))
                                                    {
                                                        // Trace for runs 0..2 A, 3..3 B, 4..6 A with
                                                        // position 3 set to A: ends shift left by two, so
                                                        // entry i-1 takes entry i+1's end of 6. Starts and
                                                        // values from i+2 onward shift onto slot i, leaving
                                                        // one run 0..6 A and two fewer entries.
                                                        Array.Copy(_endIndexes2, afterIndex, _endIndexes2, beforeIndex, _elementCount - afterIndex);
                                                        if (++afterIndex < _elementCount)
                                                        {
                                                            Array.Copy(_startIndexes2, afterIndex, _startIndexes2, i, blastIndex = _elementCount - afterIndex);
                                                            Array.Copy(_values2, afterIndex, _values2, i, blastIndex);
                                                        }
                                                        _elementCount -= 2;
                                                        // Clearing the two vacated value slots drops the
                                                        // references they held beyond _elementCount.
                                                        if (IsReferenceType) Array.Clear(_values2, _elementCount, 2);
                                                        return;
                                                    }
                                                }
                                                // Only the previous run matches, so it is extended
                                                // over the position and entry i is removed.
                                                _endIndexes2[beforeIndex] = index;
                                                if (afterIndex < _elementCount)
                                                {
                                                    CopyIntervals(afterIndex, i, _elementCount - afterIndex);
                                                }
                                                _elementCount--;
                                                return;
                                            }
                                        }
                                    }
                                }
                                // The previous run did not absorb the position, so the following
                                // run is tried: it starts at index+1 and takes the position by
                                // moving its start back one, after which entry i is removed.
                                if (afterIndex < _elementCount && _startIndexes2[afterIndex] - 1 == index)
                                {
                                    if (_elementCount <= 32 || _elementCount - i <= _elementCount >> 8)
                                    {
                                        if (value.Equals(_values2[afterIndex]))
                                        {
                                            _startIndexes2[afterIndex]--;
                                            CopyIntervals(afterIndex, i, _elementCount - afterIndex);
                                            _elementCount--;
                                            return;
                                        }
                                    }
                                }
                                // With no equal neighbour, only the value of the one-position run
                                // changes.
                                _values2[i] = value;
                            }
                            else
                            {
                                // The position is the first of a longer run: the run shrinks from
                                // the left, and the position is inserted as its own entry at slot
                                // i, where SetValueWithEntryIndex may merge it into the previous
                                // run.
                                _startIndexes2[i]++;
                                SetValueWithEntryIndex(i, index, value);
                            }
                        }
                        else
                        {
                            if (_endIndexes2[i] == index)
                            {
                                // The position is the last of a longer run: the run shrinks from
                                // the right, and the position is inserted at i+1, where it may
                                // join the following run.
                                _endIndexes2[i]--;
                                SetValueWithEntryIndex(i + 1, index, value);
                            }
                            else
                            {
                                // An interior position splits the run into three entries: writing
                                // B at 5 in 3..8 A gives 3..4 A, 5..5 B and 6..8 A. The following
                                // entries first move up two slots.
                                var beforeIndex1 = i + 1;
                                if (beforeIndex1 < _elementCount)
                                {
                                    CopyIntervals(beforeIndex1, beforeIndex1 + 2, _elementCount - beforeIndex1);
                                    _endIndexes2 = _endIndexes;
                                    _startIndexes2 = _startIndexes;
                                    _values2 = _values;
                                }
                                else if (_elementCount + 2 > _startIndexes2.Length)
                                {
                                    // Adding at the end with full arrays needs room for two new
                                    // entries.
                                    EnsureCapacity(_elementCount + 2);
                                    _endIndexes2 = _endIndexes;
                                    _startIndexes2 = _startIndexes;
                                    _values2 = _values;
                                }

                                _endIndexes2[i + 2] = _endIndexes2[i];
                                _endIndexes2[i] = index - 1;
                                _endIndexes2[beforeIndex1] = index;
                                _startIndexes2[beforeIndex1] = index;
                                _startIndexes2[i + 2] = index + 1;
                                _values2[beforeIndex1] = value;
                                _values2[i + 2] = _values2[i];

                                _elementCount += 2;
                            }
                        }
                    }
                }
                else
                {
                    // A null write to a position that is already empty changes nothing.
                    if (IsReferenceType && value == null) return;
                    // Otherwise a one-position run is inserted at the insertion slot, merging with
                    // neighbours where the rules allow.
                    SetValueWithEntryIndex(~i, index, value);
                }
            }
        }

        /// <summary>
        /// 指定した範囲内に指定した値と等しいブロックのみを空にします。
        /// </summary>
        internal void ClearIfEquals(int start, int end, T rowStyleDataId)
        {
            // Walks forward from start one run at a time and empties each run, clipped to end,
            // whose value equals rowStyleDataId. It stops at the first run in the range whose
            // value differs, at the end of the range, or past the last run.
            while (true)
            {
                int foundIndex = BinarySearch(start);
                if (foundIndex < 0)
                {
                    // When start lies in a gap, the next run is used; the span then cleared begins
                    // in that gap, which holds nothing anyway.
                    foundIndex = ~foundIndex;
                    if (foundIndex >= _elementCount || _startIndexes[foundIndex] > end) return;
                }

                if (_values[foundIndex].Equals(rowStyleDataId))
                {
                    if (foundIndex + 1 < _elementCount)
                    {
                        // The next run's start is read before ClearInternal runs, because clearing
                        // can remove entries and renumber slots, while a position stays valid.
                        int nextStart = _startIndexes[foundIndex + 1];
                        ClearInternal(start, Math.Min(end, _endIndexes[foundIndex]) - start + 1);

                        if (nextStart > end) return;
                        else start = nextStart;
                    }
                    else
                    {
                        ClearInternal(start, Math.Min(end, _endIndexes[foundIndex]) - start + 1);
                        break;
                    }
                }
                else return;
            }
        }

        /// <summary>
        /// Inserts a one-position run for index at slot insertIndex. Precondition: no run covers
        /// index, and insertIndex is its insertion slot, so entry insertIndex-1 ends before index
        /// and entry insertIndex starts after it. Merging into the previous or the next run is
        /// tried first; entries are shifted only when neither applies.
        /// </summary>
        private void SetValueWithEntryIndex(int insertIndex, int index, T value)
        {
            // These locals cache the arrays and the count; after CopyIntervals or EnsureCapacity
            // the code writes through this.* instead, because the arrays may have been replaced.
            var _endIndexes = this._endIndexes;
            var _startIndexes = this._startIndexes;
            var _values = this._values;
            var _elementCount = this._elementCount;

            // ひとつ前の要素の、最終インデックスと連続する
            if (insertIndex != 0)
            {
                // Extending the previous run costs nothing and is always done. Bridging to the
                // next run as well requires a shift, so it is throttled by the same rule of 32
                // entries or the last 1/256 that the setter uses.
                var br = insertIndex - 1;
                {
                    if (_endIndexes[br] + 1 == index && value.Equals(_values[br]))
                    {
                        // ベンチマークを調べて、十分な自身があるが確信が得られなかったので、固定値にしました。
                        if (insertIndex < _elementCount && (_elementCount <= 32 || _elementCount - insertIndex <= _elementCount >> 8))//256
                        {
                            // ひとつ後の要素の、初期インデックスと連続する
                            if (index + 1 == _startIndexes[insertIndex] && value.Equals(_values[insertIndex]))
                            {
                                // For example, runs 0..2 A and 4..6 A with index 3 set to A become
                                // 0..6 A, and the emptied slot is closed by shifting the later
                                // entries down.
                                _endIndexes[br] = _endIndexes[insertIndex];
                                if (insertIndex < _elementCount)
                                {
                                    CopyIntervals(insertIndex + 1, insertIndex, _elementCount - insertIndex - 1);
                                }
                                this._elementCount--;
                                return;
                            }
                        }
                        _endIndexes[br] = index;
                        return;
                    }
                }
            }

            // ひとつ後の要素の、初期インデックスと連続する
            if (insertIndex < _elementCount)
            {
                // Moving the next run's start back requires no shift, so it is not throttled.
                if (_elementCount != 0 && _startIndexes[insertIndex] - 1 == index && value.Equals(_values[insertIndex]))
                {
                    _startIndexes[insertIndex] = index;
                    return;
                }
                // Opens slot insertIndex by shifting the tail up one.
                CopyIntervals(insertIndex, insertIndex + 1, _elementCount - insertIndex);
            }
            else if (_elementCount == _startIndexes.Length)
            {
                EnsureCapacity(_elementCount + 1);
            }
            this._endIndexes[insertIndex] = this._startIndexes[insertIndex] = index;
            this._values[insertIndex] = value;
            this._elementCount++;
        }

        /// <summary>
        /// Adds a run for position index at the end. It assumes index lies after every stored
        /// position and does not check this. A contiguous equal value extends the last run:
        /// appending 5 and then 6 with the same value leaves one run 5..6.
        /// </summary>
        internal void Append(int index, T value)
        {
            var _endIndexes = this._endIndexes;
            var _elementCount = this._elementCount;
            // 空
            if (_elementCount == 0)
            {
                // Sets both the field and the local count to 1 before sizing, so the arrays get at
                // least one slot.
                EnsureCapacity(_elementCount = this._elementCount = 1);
                this._startIndexes[0] = this._endIndexes[0] = index;
                _values[0] = value;
                return;
            }
            // 直前とマージする
            if (_endIndexes[_elementCount - 1] + 1 == index && value.Equals(_values[_elementCount - 1]))
            {
                // Contiguous with the last run and equal in value, so only that run's end moves.
                _endIndexes[_elementCount - 1]++;
                return;
            }
            // 後ろに追加要素必要
            if (_elementCount == _values.Length)
            {
                // _values.Length is the capacity shared by the three arrays.
                EnsureCapacity(this._elementCount = _elementCount + 1);
                _endIndexes = this._endIndexes;
            }
            else this._elementCount++;
            // The local _elementCount still holds the old count, which is exactly the slot of the
            // new entry.
            this._startIndexes[_elementCount] = _endIndexes[_elementCount] = index;
            _values[_elementCount] = value;
        }

        /// <summary>
        /// Starts with no entries; _values points at a shared empty array until the first write
        /// grows it.
        /// </summary>
        public SegmentIntervalArray()
        {
            _values = EmptyArray<T>.Instance;
        }

        /// <summary>
        /// Keeps the given values array as it is; it must run parallel to the start and end arrays,
        /// with elementCount live slots.
        /// </summary>
        internal SegmentIntervalArray(int[] startIndexes, int[] endIndexes, T[] values, int elementCount) : base(
            startIndexes, endIndexes, elementCount)
        {
            _values = values;
        }

                #region Implements IList<T>

        /// <summary>
        /// The result is a run entry index, not a position. Remove maps it to the run's first
        /// position before calling RemoveRange.
        /// </summary>
        public int IndexOf(T item)
        {
            // Only live slots are searched, and gaps never match, so searching for default(T)
            // finds only a default that was explicitly stored.
            return Array.IndexOf(_values, item, 0, _elementCount);
        }

        #endregion

        #region Implements ICollection<T>

        /// <summary>
        /// Drops the values together with the base's interval arrays, so no references stay held.
        /// </summary>
        public sealed override void Clear()
        {
            base.Clear();
            _values = EmptyArray<T>.Instance;
        }

        /// <summary>
        /// Gives the new piece created by splitting entry beforeIndex the same value as the
        /// original.
        /// </summary>
        internal sealed override void OnSplitted(int beforeIndex, int afterIndex)
        {
            _values[afterIndex] = _values[beforeIndex];
        }

        public bool Contains(T item)
        {
            // Only stored runs are tested, so a gap does not count as containing default(T).
            return Array.IndexOf(_values, item, 0, _elementCount) >= 0;
        }

        /// <summary>
        /// Expands the runs into a dense array from position 0: gaps are written as default(T), and
        /// each run's value is repeated over its positions, up to the last run's end. The array
        /// needs room for arrayIndex plus that end plus one. Runs 2..3 A and 5..5 B write d, d, A,
        /// A, d, B.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex)
        {
            var _startIndexes = this._startIndexes;
            var _endIndexes = this._endIndexes;
            var _values = this._values;
            // The next position not yet written.
            int targetMaxIndex = 0;
            for (int i = 0; i < _elementCount; i++)
            {
                var value = _values[i];
                var start = _startIndexes[i];
                var end = _endIndexes[i];

                if (targetMaxIndex < start)
                {
                    int length;
                    Array.Clear(array, arrayIndex, length = start - targetMaxIndex);
                    arrayIndex += length;
                }
                targetMaxIndex = end + 1;
                var nextLength = targetMaxIndex - start;
                for (var j = 0; j < nextLength; j++)
                {
                    array[arrayIndex++] = value;
                }
            }
        }

        /// <summary>
        /// Copies positions index..index+length-1 into array from arrayIndex, but only where runs
        /// exist; slots that fall under gaps keep their earlier contents, unlike the dense overload
        /// above.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex, int index, int length)
        {
            int _elementCount = this._elementCount;
            int[] _startIndexes = this._startIndexes;
            int[] _endIndexes = this._endIndexes;
            T[] _values = this._values;
            var maxIndex = index + length - 1;
            var i = BinarySearch(index);

            int start, end, last;
            T value;
            int j;

            // When index falls inside a run, that run's tail is written first, clipped at
            // maxIndex.
            if (i >= 0)
            {
                start = arrayIndex;
                last = Math.Min(_endIndexes[i], maxIndex);
                value = _values[i];
                for (j = index; j <= last; j++)
                {
                    array[start++] = value;
                }
                if (++i >= _elementCount) return;
            }
            else
            {
                i = ~i;
                if (i >= _elementCount) return;
            }

            // Here end holds each later run's start, and its offset from index gives the array
            // slot: with index 10, arrayIndex 0, length 8 and a run 14..20, slots 4..7 are
            // written.
            while (i < _elementCount && (end = _startIndexes[i]) <= maxIndex)
            {
                start = arrayIndex + (end - index);
                var lastF = Math.Min(_endIndexes[i], maxIndex);
                var valueF = _values[i];
                for (var jF = end; jF <= lastF; jF++)
                {
                    array[start++] = valueF;
                }
                i++;
            }
        }

        /// <summary>
        /// Yields each stored position's value once, in position order, and skips gaps, so the n-th
        /// item is not in general position n; the arrays are read lazily as it advances.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            var entryIndex = 0;
            T value;
            int i;
            int end;

            while (entryIndex < _elementCount)
            {
                value = _values[entryIndex];
                for (i = _startIndexes[entryIndex], end = _endIndexes[entryIndex]; i <= end; i++)
                {
                    yield return value;
                }
                entryIndex++;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Fixed at int.MaxValue, whatever is stored.
        /// </summary>
        int ICollection<T>.Count => int.MaxValue;

        bool ICollection<T>.IsReadOnly => false;

        /// <summary>
        /// Opens a position through the base InsertRange and then writes item through the indexer,
        /// so the setter's merge rules apply.
        /// </summary>
        void IList<T>.Insert(int index, T item)
        {
            InsertRange(index, 1);
            this[index] = item;
        }

        void IList<T>.RemoveAt(int index)
        {
            RemoveRange(index, 1);
        }

        void ICollection<T>.Add(T item)
        {
            // The item goes just after the last stored position.
            var lastIndex = LastNonEmptyIndex() + 1;
            InsertRange(lastIndex, 1);
            this[lastIndex] = item;
        }

        bool ICollection<T>.Remove(T item)
        {
            var index = IndexOf(item);
            if (index >= 0)
            {
                // IndexOf returns an entry slot, so the first position of that run is removed, one
                // position only.
                RemoveRange(_startIndexes[index], 1);
                return true;
            }
            return false;
        }

        internal sealed override bool CanMerge(int beforeIndex, int afterIndex)
        {
            var values = _values;
            // Equal values in the two entries are what allow the base to join them.
            return values[beforeIndex].Equals(values[afterIndex]);
        }

        internal sealed override void MoveIntervals(int fromIndex, int toIndex, int count)
        {
            // Only the values move here, in step with the entry moves the base makes.
            Array.Copy(this._values, fromIndex, this._values, toIndex, count);
        }

        #endregion

        /// <summary>
        /// 指定した配列と<paramref name="targetIndex"/>から<paramref name="length"/>番目までの要素をコピーします。
        /// ただし、配列が空の領域はコピーしません。
        /// </summary>
        public static void CopyIgnoredEmpty(
            SegmentIntervalArray<T> source, int sourceIndex,
            SegmentIntervalArray<T> target, int targetIndex, int length)
        {
            // Inclusive end of the source range.
            var maxIndex = sourceIndex + length - 1;
            // When copying within one array and the source range reaches the target start, the
            // source range is first snapshotted into a new instance at the same positions, so that
            // Fill writes into target cannot alter runs still to be read.
            if (source == target && maxIndex >= targetIndex)
            {
                source = new SegmentIntervalArray<T>();
                Copy(target, sourceIndex, source, sourceIndex, length);
            }
            var diff = targetIndex - sourceIndex;

            int bi, bi1, bi2;
            T value;

            // Starting from sourceIndex-1 makes the walker return the first stored position at or
            // after sourceIndex, already clipped to it.
            bi = source.NextNonEmptyBlockByIndex(sourceIndex - 1, out bi1, out bi2, out value);
            while (bi >= 0 && bi1 <= maxIndex)
            {
                // Each run is clipped at maxIndex and filled at its shifted position: run 3..7 A
                // with sourceIndex 5, length 10 and targetIndex 20 fills 20..22 with A. Target
                // positions under source gaps keep their values.
                if (bi2 > maxIndex) bi2 = maxIndex;
                target.Fill(bi1 + diff, bi2 - bi1 + 1, value);
                bi = source.NextNonEmptyBlock(bi, out bi1, out bi2, out value);
            }
        }

        /// <summary>
        /// Makes the target positions targetIndex..targetIndex+length-1 an exact image of the
        /// source range, gaps included. It trims leading and trailing source gaps by clearing the
        /// target, carves the destination out of the target's runs, merges the end source runs into
        /// equal adjacent target runs, resizes the entry list, then writes values and shifted
        /// bounds. Source runs 0..4 A and 6..9 B, copied over 2..7 into an empty target at 10, give
        /// 10..12 A and 14..15 B.
        /// </summary>
        public static void Copy(
            SegmentIntervalArray<T> source, int sourceIndex,
            SegmentIntervalArray<T> target, int targetIndex, int length)
        {
            var firstSourceIndex = source.BinarySearch(sourceIndex);
            var maxIndex = sourceIndex + length - 1;
            var lastSourceIndex = source.BinarySearch(maxIndex);
            // Both ends landing in the same gap means no run lies in the range, so the destination
            // simply becomes empty.
            if (lastSourceIndex == firstSourceIndex && lastSourceIndex < 0)
            {
                target.ClearInternal(targetIndex, length);
                return;
            }

            // When one array's source range reaches the destination, the copy goes through a
            // temporary instance at position 0, so runs are never read after being overwritten.
            if (target == source && sourceIndex + length > targetIndex)
            {
                var arr = new SegmentIntervalArray<T>();
                Copy(source, sourceIndex, arr, 0, length);
                Copy(arr, 0, source, targetIndex, length);
                return;
            }

            var s_StartIndexes = source._startIndexes;
            var s_EndIndexes = source._endIndexes;
            var s_Values = source._values;

            // The source starts in a gap, so that stretch of the destination is emptied and the
            // copy continues from the first run, with all three indices trimmed.
            if (firstSourceIndex < 0)
            {
                firstSourceIndex = ~firstSourceIndex;
                var clearLength = Math.Min(s_StartIndexes[firstSourceIndex] - sourceIndex, length);
                target.ClearInternal(targetIndex, clearLength);
                if (clearLength == length) return;
                sourceIndex += clearLength;
                targetIndex += clearLength;
                length -= clearLength;
            }
            // The source ends in a gap, so the matching tail of the destination is emptied and
            // length shortened; maxIndex is kept and still clips the last run.
            if (lastSourceIndex < 0)
            {
                lastSourceIndex = ~lastSourceIndex - 1;
                var clearLength = Math.Min(maxIndex - s_EndIndexes[lastSourceIndex], length);
                target.ClearInternal(targetIndex + length - clearLength, clearLength);
                if (clearLength == length) return;
                length -= clearLength;
            }
            // Number of source runs that meet the trimmed range.
            var sourceCount = lastSourceIndex - firstSourceIndex + 1;
            var targetEndIndex = targetIndex + length - 1;

            int lastTargetIndex = -1;
            var splitted = false;

            // TargetIndex用の要素を分割する
            int firstTargetIndex = target.BinarySearch(targetIndex);
            if (firstTargetIndex < 0)
            {
                // The destination start lies in a gap, so the first target entry that can be
                // replaced is the next one.
                firstTargetIndex = ~firstTargetIndex;
            }
            else if (target._startIndexes[firstTargetIndex] < targetIndex)
            {
                // The run covering targetIndex starts before it. If it also extends past
                // targetEndIndex, the whole destination sits inside it: a single source run with
                // the same value would change nothing, so the method returns; otherwise the run is
                // split so that both outer pieces survive.
                if (target._endIndexes[firstTargetIndex] > targetEndIndex)
                {
                    // 分割が必要
                    if (firstSourceIndex == lastSourceIndex && target._values[firstTargetIndex].Equals(s_Values[firstSourceIndex]))
                    {
                        return;
                    }
                    // The entry is duplicated by shifting: the left piece ends at targetIndex-1
                    // and the right piece starts at targetEndIndex+1, both keeping the old value.
                    var insertEntryIndex = firstTargetIndex + 1;
                    target.CopyIntervals(firstTargetIndex, insertEntryIndex, target._elementCount - firstTargetIndex);
                    ++target._elementCount;
                    target._startIndexes[insertEntryIndex] = targetEndIndex + 1;
                    target._endIndexes[insertEntryIndex] = target._endIndexes[firstTargetIndex];
                    target._values[insertEntryIndex] = target._values[firstTargetIndex];
                    target._endIndexes[firstTargetIndex] = targetIndex - 1;

                    // 挿入とかの関係で分割用の要素insertEntryIndexを
                    // 消してしまわないように、ここでlastTargetIndex求める
                    lastTargetIndex = firstTargetIndex;
                    // No target entry lies inside the destination now; lastTargetIndex is one
                    // below firstTargetIndex, which makes targetCount zero.
                    firstTargetIndex = firstTargetIndex + 1;
                    splitted = true;
                }
                else
                {
                    // TargetIndex用の要素をindex手前で終了させる
                    target._endIndexes[firstTargetIndex] = targetIndex - 1;
                    // The crossing run was cut short, so it is excluded from the entries to
                    // replace.
                    firstTargetIndex = firstTargetIndex + 1;
                }
            }

            // Finds the last target entry wholly inside the destination; a run crossing
            // targetEndIndex is trimmed to start after it and excluded.
            if (!splitted)
            {
                // TargetEndIndex用の要素を分割する
                lastTargetIndex = target.BinarySearch(targetEndIndex);
                if (lastTargetIndex < 0)
                {
                    lastTargetIndex = ~lastTargetIndex - 1;
                }
                else if (target._endIndexes[lastTargetIndex] > targetEndIndex)
                {
                    target._startIndexes[lastTargetIndex] = targetEndIndex + 1;
                    --lastTargetIndex;
                }
            }

            // Entries firstTargetIndex..lastTargetIndex lie wholly inside the destination and will
            // be overwritten or removed.
            int targetCount = lastTargetIndex - firstTargetIndex + 1;

            // Left merge: if the first source run reaches sourceIndex, and the target run just
            // before the destination ends at targetIndex-1 with the same value, that target run is
            // stretched over the first source run's mapped span, clipped to targetEndIndex, and
            // the source run is used up.
            if (firstTargetIndex > 0 &&
                s_StartIndexes[firstSourceIndex] <= sourceIndex &&
                targetIndex - 1 == target._endIndexes[firstTargetIndex - 1] &&
                s_Values[firstSourceIndex].Equals(target._values[firstTargetIndex - 1]))
            {
                target._endIndexes[firstTargetIndex - 1] = Math.Min(s_EndIndexes[firstSourceIndex] + targetIndex - sourceIndex, targetEndIndex);
                ++firstSourceIndex;
                --sourceCount;
            }

            if (sourceCount > 0)
            {
                // Right merge, the mirror case: the last source run reaches maxIndex and the
                // target run starting at targetEndIndex+1 holds an equal value, so that target
                // run's start moves back to the run's mapped start.
                if (lastTargetIndex + 1 < target._elementCount &&
                    s_EndIndexes[lastSourceIndex] >= maxIndex &&
                    targetEndIndex + 1 == target._startIndexes[lastTargetIndex + 1] &&
                    s_Values[lastSourceIndex].Equals(target._values[lastTargetIndex + 1]))
                {
                    target._startIndexes[lastTargetIndex + 1] = Math.Max(s_StartIndexes[lastSourceIndex], sourceIndex) + targetIndex - sourceIndex;
                    --lastSourceIndex;
                    --sourceCount;
                }

                if (sourceCount > 0)
                {
                    // Net change in the target's entry count: the source runs still to write minus
                    // the target entries replaced. Three runs over one replaced entry need two
                    // more slots; a negative value shrinks the list.
                    var extendLastIndex = sourceCount - targetCount;
                    int[] t_StartIndexes;
                    int[] t_EndIndexes;
                    if (extendLastIndex != 0)
                    {
                        var jc = target._elementCount + extendLastIndex;

                        if (jc > target._startIndexes.Length)
                        {
                            var capacity = ArrayHelper.GrowSize(jc, int.MaxValue, target._startIndexes.Length);
                            Array.Resize(ref target._startIndexes, capacity);
                            Array.Resize(ref target._endIndexes, capacity);
                            Array.Resize(ref target._values, capacity);
                        }

                        // Entries after the replaced block shift by extendLastIndex in either
                        // direction; Array.Copy handles the overlap.
                        var move = lastTargetIndex + 1;
                        var moveCount = target._elementCount - move;
                        if (moveCount > 0)
                        {
                            var toMove = move + extendLastIndex;
                            Array.Copy(target._startIndexes, move, target._startIndexes, toMove, moveCount);
                            Array.Copy(target._endIndexes, move, target._endIndexes, toMove, moveCount);
                            Array.Copy(target._values, move, target._values, toMove, moveCount);
                        }

                        // When the list is at most half its capacity and holds at least 16
                        // entries, the arrays are reallocated to the size GrowSize gives for jc.
                        if (jc >= 16 && jc << 1 <= target._startIndexes.Length)
                        {
                            var jc2 = ArrayHelper.GrowSize(jc, int.MaxValue, target._startIndexes.Length);
                            Array.Resize(ref target._startIndexes, jc2);
                            Array.Resize(ref target._endIndexes, jc2);
                            Array.Resize(ref target._values, jc2);
                        }
                        target._elementCount = jc;
                    }
                    // Values are copied as one block; the bounds follow, shifted by the offset
                    // between the ranges.
                    Array.Copy(s_Values, firstSourceIndex, target._values, firstTargetIndex, sourceCount);

                    t_StartIndexes = target._startIndexes;
                    t_EndIndexes = target._endIndexes;
                    if (targetIndex != sourceIndex)
                    {
                        var diff = targetIndex - sourceIndex;
                        var targetLast = firstTargetIndex + sourceCount;

                        // When the entry slots of the two ranges cannot collide, bounds are
                        // written directly: the first run's start is clipped to sourceIndex,
                        // middle runs are shifted, and the last run's end is clipped to maxIndex.
                        if (target != source || firstSourceIndex >= targetLast || firstTargetIndex >= firstSourceIndex + sourceCount)
                        {
                            t_StartIndexes[firstTargetIndex] = Math.Max(sourceIndex, s_StartIndexes[firstSourceIndex]) + diff;
                            t_EndIndexes[firstTargetIndex] = Math.Min(s_EndIndexes[firstSourceIndex], maxIndex) + diff;
                            ++firstSourceIndex;
                            ++firstTargetIndex;
                            targetLast--;
                            for (; firstTargetIndex < targetLast; ++firstTargetIndex)
                            {
                                t_StartIndexes[firstTargetIndex] = s_StartIndexes[firstSourceIndex] + diff;
                                t_EndIndexes[firstTargetIndex] = s_EndIndexes[firstSourceIndex] + diff;
                                ++firstSourceIndex;
                            }
                            if (firstTargetIndex == targetLast)
                            {
                                t_StartIndexes[firstTargetIndex] = s_StartIndexes[firstSourceIndex] + diff;
                                t_EndIndexes[firstTargetIndex] = Math.Min(s_EndIndexes[firstSourceIndex], maxIndex) + diff;
                            }
                        }
                        else
                        {
                            // ターゲットとソースの間で配列コピーが重複してしまう。
                            // そこで先に参照配列に展開してから書き込む。

                            var bufferStartIndexes = new int[sourceCount];
                            var bufferEndIndexes = new int[sourceCount];
                            for (int i = 0; i < sourceCount; i++)
                            {
                                bufferStartIndexes[i] = s_StartIndexes[firstSourceIndex] + diff;
                                bufferEndIndexes[i] = s_EndIndexes[firstSourceIndex] + diff;
                                ++firstSourceIndex;
                            }
                            Array.Copy(bufferStartIndexes, 0, t_StartIndexes, firstTargetIndex, sourceCount);
                            Array.Copy(bufferEndIndexes, 0, t_EndIndexes, firstTargetIndex, sourceCount);
                        }
                    }
                    else
                    {
                        // Equal positions on both sides, so the bounds copy across unchanged apart
                        // from clipping the first start and the last end.
                        t_StartIndexes[firstTargetIndex] = Math.Max(sourceIndex, s_StartIndexes[firstSourceIndex]);

                        // One run is clipped at both ends; with two, the first end and second
                        // start copy whole; with more, the middle runs copy in bulk.
                        switch (sourceCount)
                        {
                            case 1:
                                t_EndIndexes[firstTargetIndex] = Math.Min(s_EndIndexes[firstSourceIndex], maxIndex);
                                break;

                            case 2:
                                t_EndIndexes[firstTargetIndex] = s_EndIndexes[firstSourceIndex];
                                ++firstSourceIndex;
                                ++firstTargetIndex;
                                t_StartIndexes[firstTargetIndex] = s_StartIndexes[firstSourceIndex];
                                t_EndIndexes[firstTargetIndex] = Math.Min(s_EndIndexes[firstSourceIndex], maxIndex);
                                break;

                            default:
                                t_EndIndexes[firstTargetIndex] = s_EndIndexes[firstSourceIndex];
                                ++firstSourceIndex;
                                ++firstTargetIndex;
                                sourceCount -= 2;
                                Array.Copy(s_StartIndexes, firstSourceIndex, t_StartIndexes, firstTargetIndex, sourceCount);
                                Array.Copy(s_EndIndexes, firstSourceIndex, t_EndIndexes, firstTargetIndex, sourceCount);
                                firstSourceIndex += sourceCount;
                                firstTargetIndex += sourceCount;
                                t_StartIndexes[firstTargetIndex] = s_StartIndexes[firstSourceIndex];
                                t_EndIndexes[firstTargetIndex] = Math.Min(s_EndIndexes[firstSourceIndex], maxIndex);
                                break;
                        }
                    }
                    return;
                }
            }
            else if (lastTargetIndex + 1 < target._elementCount)
            {
                // Every source run was absorbed by the left merge; if the target run after the
                // destination now touches that merged run with the same value, the two join and
                // the later one is counted among the entries to remove.
                if (target._startIndexes[lastTargetIndex + 1] == target._endIndexes[firstTargetIndex - 1] + 1 &&
                    target._values[lastTargetIndex + 1].Equals(target._values[firstTargetIndex - 1]))
                {
                    target._endIndexes[firstTargetIndex - 1] = target._endIndexes[lastTargetIndex + 1];
                    ++targetCount;
                }
            }

            // Removes the target entries still lying inside the destination, which happens when
            // merges used up every source run, by shifting the tail down over them.
            if (targetCount > 0)
            {
                // 存在する要素をコピー元に置換える
                var entryIndex = firstTargetIndex + targetCount;
                var count = target._elementCount - entryIndex;
                Array.Copy(target._startIndexes, entryIndex, target._startIndexes, firstTargetIndex, count);
                Array.Copy(target._endIndexes, entryIndex, target._endIndexes, firstTargetIndex, count);
                Array.Copy(target._values, entryIndex, target._values, firstTargetIndex, count);
                target._elementCount -= targetCount;
            }
        }

        /// <summary>
        /// Debug-only check, whose calls the Conditional attribute drops from release builds:
        /// starts strictly increase, ends strictly increase, and each run ends before the next
        /// begins. Any breach throws InvalidOperationException.
        /// </summary>
        [Conditional("DEBUG")]
        private static void CheckIfValid(SegmentIntervalArray<T> source)
        {
            int length = source._elementCount;
            for (int i = 1; i < length; i++)
            {
                if (source._startIndexes[i - 1] >= source._startIndexes[i]) throw new InvalidOperationException();
                if (source._endIndexes[i - 1] >= source._endIndexes[i]) throw new InvalidOperationException();
                if (source._endIndexes[i - 1] >= source._startIndexes[i]) throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Writes value only into empty positions of index..index+length-1, leaves stored runs
        /// untouched, and returns how many positions it filled. With a run 5..6 X, FillIfEmpty(3,
        /// 6, V) fills 3..4, skips 5..6, fills 7..8 and returns 4.
        /// </summary>
        public int FillIfEmpty(int index, int length, T value)
        {
            // Exclusive end of the range.
            var maxIndex = index + length;
            var added = 0;
            int emptyIndex, emptyLength;
            do
            {
                var blockIndex = BinarySearch(index);
                if (blockIndex < 0)
                {
                    if ((blockIndex = ~blockIndex) >= _elementCount)
                    {
                        var emptyLength1 = maxIndex - index;
                        Fill(index, emptyLength1, value);
                        return added + emptyLength1;
                    }
                    if ((emptyIndex = _startIndexes[blockIndex]) >= maxIndex)
                    {
                        var emptyLength1 = maxIndex - index;
                        Fill(index, emptyLength1, value);
                        return added + emptyLength1;
                    }
                    // Before the gap is filled, every run contiguous with the next one is walked
                    // past, so nextIndex is the first gap position after them; it is held as a
                    // position, which the entry shifts done by Fill cannot invalidate.
                    int nextIndex;
                    do
                    {
                        nextIndex = _endIndexes[blockIndex] + 1;
                    } while (nextIndex < maxIndex && ++blockIndex < _elementCount && _startIndexes[blockIndex] == nextIndex);
                    emptyLength = emptyIndex - index;
                    Fill(index, emptyLength, value);
                    if (nextIndex < maxIndex)
                    {
                        added += emptyLength;
                        index = nextIndex;
                    }
                    else
                    {
                        return added + emptyLength;
                    }
                }
                else
                {
                    // Starting inside a run, it skips that run and any runs directly adjoining it.
                    do
                    {
                        index = _endIndexes[blockIndex] + 1;
                    } while (index < maxIndex && ++blockIndex < _elementCount && _startIndexes[blockIndex] == index);
                }
            } while (index < maxIndex);
            return added;
        }

        public override void Fill(int index, int length)
        {
            // For reference-like T the range is emptied; for other types default(T) is stored as
            // runs.
            if (IsReferenceType) ClearInternal(index, length);
            else Fill(index, length, default(T));
        }

        /// <summary>
        /// Sets positions index..index+length-1 to value. It reuses or extends neighbouring runs
        /// with the same value where possible, and otherwise clears the range and inserts one run.
        /// </summary>
        public void Fill(int index, int length, T value)
        {
            var maxIndex = index + length;
            var firstIndex = BinarySearch(index);
            var blockIndex = firstIndex;
            if (blockIndex >= 0)
            {
                // index is already in a run with the same value, so the rest of the range is
                // cleared and that run is stretched to maxIndex-1.
                if (value.Equals(_values[blockIndex]))
                {
                    if (_endIndexes[blockIndex] < maxIndex)
                    {
                        if (length > 1) ClearInternal(index + 1, length - 1);
                        _endIndexes[blockIndex] = maxIndex - 1;
                    }
                    return;
                }
            }
            else blockIndex = ~blockIndex;

            // The run before the insertion slot ends right at index-1 with the same value: the
            // range is cleared and that run extended, and a run starting at maxIndex with the same
            // value is folded in too. With runs 0..2 A and 5..8 B, Fill(3, 2, A) finds the run at
            // 5 holds B, so the first run becomes 0..4 A.
            if (blockIndex > 0 && blockIndex < _elementCount && _endIndexes[blockIndex - 1] == index - 1 &&
                value.Equals(_values[blockIndex - 1]))
            {
                ClearInternal(index, length);
                var startIndex = _startIndexes[blockIndex];
                if (startIndex == maxIndex)
                {
                    if (value.Equals(_values[blockIndex]))
                    {
                        var te = _endIndexes[blockIndex];
                        ClearInternal(startIndex, te - startIndex + 1);
                        _endIndexes[blockIndex - 1] = te;
                        return;
                    }
                }
                _endIndexes[blockIndex - 1] = maxIndex - 1;
                return;
            }

            // Looks up the range's last position; for a single position the first lookup is
            // reused.
            int lastIndex = length == 1 ? firstIndex : BinarySearch(maxIndex - 1);
            if (lastIndex >= 0)
            {
                if (_elementCount > lastIndex)
                {
                    if (lastIndex < _elementCount - 1)
                    {
                        // The next run starts at maxIndex with the same value, so the range is
                        // cleared and that run stretched back to index; its slot is searched again
                        // because clearing can shift entries.
                        if (value.Equals(_values[lastIndex + 1]) && maxIndex == _startIndexes[lastIndex + 1])
                        {
                            ClearInternal(index, length);
                            _startIndexes[BinarySearch(maxIndex)] = index;
                            return;
                        }
                    }
                    if (length == 1)
                    {
                        // A one-position write onto a run of exactly that position only replaces
                        // the value.
                        if (_startIndexes[lastIndex] == _endIndexes[lastIndex])
                        {
                            _values[lastIndex] = value;
                            return;
                        }
                    }
                    else if (value.Equals(_values[lastIndex]))
                    {
                        // The run holding the last position already has the value, so everything
                        // before it in the range is cleared and its start moved back to index.
                        ClearInternal(index, length - 1);
                        _startIndexes[BinarySearch(maxIndex - 1)] = index;
                        return;
                    }
                }
            }
            else
            {
                lastIndex = ~lastIndex;
                // The last position lies in a gap, but the next run starts at maxIndex with the
                // value, so it is stretched back in the same way.
                if (lastIndex < _elementCount && maxIndex == _startIndexes[lastIndex])
                {
                    if (value.Equals(_values[lastIndex]))
                    {
                        ClearInternal(index, length);
                        _startIndexes[BinarySearch(maxIndex)] = index;
                        return;
                    }
                }
            }

            // General case: ClearInternal empties the range and its result gives the insertion
            // slot; a one-position run is inserted with the usual merging, then stretched to cover
            // the range.
            if ((blockIndex = ClearInternal(index, length)) < 0) blockIndex = ~blockIndex;
            SetValueWithEntryIndex(blockIndex, index, value);
            if (length != 1)
            {
                _lastFoundIndex = blockIndex;
                _endIndexes[BinarySearch(index)] = maxIndex - 1;
            }
        }

        /// <summary>
        /// Copies the range with Copy, then empties the source positions the copy did not
        /// overwrite. Within one array, moving forward with source 2, target 5 and length 4 clears
        /// 2..4; moving back with source 5, target 2 and length 4 clears 6..8. Equal indices in one
        /// array change nothing.
        /// </summary>
        public static void Move(
            SegmentIntervalArray<T> source, int sourceIndex,
            SegmentIntervalArray<T> target, int targetIndex, int length)
        {
            if (source != target)
            {
                Copy(source, sourceIndex, target, targetIndex, length);
                source.ClearInternal(sourceIndex, length);
            }
            else if (sourceIndex < targetIndex)
            {
                Copy(source, sourceIndex, target, targetIndex, length);
                source.ClearInternal(sourceIndex, Math.Min(targetIndex - sourceIndex, length));
            }
            else if (sourceIndex > targetIndex)
            {
                Copy(source, sourceIndex, target, targetIndex, length);
                var dorraViodIndex = sourceIndex + length;
                var clearIndex = Math.Max(sourceIndex, targetIndex + length);
                source.ClearInternal(clearIndex, dorraViodIndex - clearIndex);
            }
        }

        /// <summary>
        /// Exchanges the contents of two ranges of equal length, gaps included, through a temporary
        /// instance.
        /// </summary>
        public static void Swap(
            SegmentIntervalArray<T> source, int sourceIndex,
            SegmentIntervalArray<T> target, int targetIndex, int length)
        {
            var tempArray = new SegmentIntervalArray<T>();
            var dorraViodIndex = sourceIndex + length - 1;
            var targetEndIndex = targetIndex + length - 1;

            // For separate arrays or ranges that do not overlap, three plain copies go through the
            // temporary, which keeps the source range's positions.
            if (source != target ||
                sourceIndex >= targetEndIndex ||
                targetIndex >= dorraViodIndex)
            {
                Copy(source, sourceIndex, tempArray, sourceIndex, length);
                Copy(target, targetIndex, source, sourceIndex, length);
                Copy(tempArray, sourceIndex, target, targetIndex, length);
            }
            else if (sourceIndex != targetIndex)
            {
                // Overlapping ranges in one array amount to rotating the joined span. Only the
                // part of the target range outside the source range is saved, the source range is
                // copied onto the target, and the saved part is restored into the freed end. With
                // source 0, target 2 and length 4, 4..5 is saved, 0..3 copied to 2..5, and the
                // saved values land at 0..1.
                var copyLength = 0;
                var tempIndex = 0;
                if (sourceIndex < targetIndex)
                {
                    copyLength = targetEndIndex - dorraViodIndex;
                    tempIndex = sourceIndex;
                }
                else
                {
                    // Backward case: with source 2, target 0 and length 4, copyLength is 2 and
                    // tempIndex 4, so 0..1 is saved, 2..5 copied to 0..3, and the saved values
                    // land at 4..5.
                    copyLength = sourceIndex - targetIndex;
                    tempIndex = dorraViodIndex - copyLength + 1;
                }
                Copy(target, sourceIndex < targetIndex ? dorraViodIndex + 1 : targetIndex, tempArray, tempIndex, copyLength);
                Copy(source, sourceIndex, target, targetIndex, length);
                Copy(tempArray, tempIndex, source, tempIndex, copyLength);
            }
        }

        bool IEquatable<SegmentIntervalArray<T>>.Equals(SegmentIntervalArray<T> other)
        {
            return this == other; // Referenceによる比較です。
        }

        /// <summary>
        /// インスタンスの複製を返します。
        /// </summary>
        /// <returns>インスタンスの複製</returns>
        public SegmentIntervalArray<T> Clone()
        {
            // The clone gets its own arrays, sized to the live entries by CopyTo below.
            var a = new SegmentIntervalArray<T>();
            CopyTo(a);
            return a;
        }

        object ICloneable.Clone() => Clone();

        /// <summary>
        /// Builds an instance from entries entryIndex..entryIndex2 inclusive, so 2 and 4 give three
        /// entries; positions stay as stored and are not shifted.
        /// </summary>
        internal SegmentIntervalArray<T> Clone(int entryIndex, int entryIndex2)
        {
            var a = new SegmentIntervalArray<T>();
            var count = entryIndex2 - entryIndex + 1;
            a._startIndexes = ArrayHelper.Clone(_startIndexes, entryIndex, count);
            a._endIndexes = ArrayHelper.Clone(_endIndexes, entryIndex, count);
            a._values = ArrayHelper.Clone(_values, entryIndex, count);
            return a;
        }

        /// <summary>
        /// Replaces clonedArray's arrays with copies trimmed to _elementCount and copies the count;
        /// whatever clonedArray held before is dropped.
        /// </summary>
        internal void CopyTo(SegmentIntervalArray<T> clonedArray)
        {
            var count = _elementCount;
            clonedArray._startIndexes = ArrayHelper.Clone(_startIndexes, count);
            clonedArray._endIndexes = ArrayHelper.Clone(_endIndexes, count);
            clonedArray._values = ArrayHelper.Clone(_values, count);
            clonedArray._elementCount = count;
        }
    }
}
