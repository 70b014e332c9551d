using System;
using System.Collections.Generic;

using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Data;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Breaks are kept sorted by ascending row or column id with no duplicates; every
    /// BinarySearch-based method relies on this order.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class PageBreaks
    {
        /// <summary>
        /// Id -1 marks the default entry, which applies to any index that has no explicit entry.
        /// </summary>
        internal Break _defaultBreak;
        internal DynamicArray<Break> _breaks;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public PageBreaks() : this(0) { }

        internal PageBreaks(int capacity)
        {
            _defaultBreak._id = -1;
            _breaks = new DynamicArray<Break>(capacity);
        }

        public void Clear()
        {
            _breaks.Clear();
        }

        public int Count
        {
            get
            {
                return _breaks._size;
            }
        }
        public Break this[int index]
        {
            get
            {
                return _breaks._innerArray[index];
            }
        }
        /// <summary>
        /// A negative index, or one with no entry, yields the default attributes.
        /// </summary>
        public PageBreak GetBreak(int index)
        {
            if (index >= 0)
                index = BinarySearch(index);
            if (index >= 0)
                return _breaks._innerArray[index]._attributes;
            return _defaultBreak._attributes;
        }
        public void SetBreak(int index, PageBreak breakAttributes)
        {
            if (index >= 0)
            {
                // Setting a value equal to the default removes the explicit entry, so only
                // differing entries are stored.
                if (breakAttributes == _defaultBreak._attributes)
                {
                    Reset(index);
                    return;
                }

                int idx = BinarySearch(index);
                // ~idx is the insertion point that keeps the array sorted.
                if (idx < 0)
                    _breaks.Insert(~idx, new Break(index, breakAttributes));
                else
                    _breaks._innerArray[idx] = new Break(index, breakAttributes);
            }
            else
            {
                _defaultBreak._attributes = breakAttributes;
            }
        }
        public void Reset(int index)
        {
            if (index >= 0)
            {
                int idx = BinarySearch(index);
                if (idx >= 0)
                    _breaks.RemoveAt(idx);
            }
            else
                _defaultBreak._attributes = PageBreak.None;
        }

        /// <summary>
        /// Finds the array slice whose ids fall in [index, index2]. E.g. ids {2,5,9}, range 3..4:
        /// both searches give ~1, so the range is empty; range 3..9 gives start 1, end 2.
        /// </summary>
        internal bool IsEmpty(int index, int index2, out int startArrayIndex, out int endArrayIndex)
        {
            startArrayIndex = BinarySearch(index);
            endArrayIndex = BinarySearch(index2);
            if (startArrayIndex < 0 && endArrayIndex < 0 && startArrayIndex == endArrayIndex)
                return true;
            if (startArrayIndex < 0)
                startArrayIndex = ~startArrayIndex;
            if (endArrayIndex < 0)
                endArrayIndex = ~endArrayIndex - 1;
            if (startArrayIndex > endArrayIndex)
                return true;
            return false;
        }
        internal void Reset(int index, int index2)
        {
            int startArrayIndex, endArrayIndex;
            if (IsEmpty(index, index2, out startArrayIndex, out endArrayIndex))
                return;
            _breaks.RemoveRange(startArrayIndex, endArrayIndex - startArrayIndex + 1);
        }

        internal int BinarySearch(int row)
        {
            return BinarySearch(row, 0);
        }

        /// <summary>
        /// Returns the array position of the id, or the bitwise complement of the insertion point;
        /// an empty array gives -1, i.e. insertion at 0. Searching from start skips earlier
        /// entries.
        /// </summary>
        internal int BinarySearch(int index, int start)
        {
            int size = _breaks._size;
            if (size == 0)
                return -1;
            Break[] array = _breaks._innerArray;
            int num = size - 1;



            while (start <= num)
            {
                // Midpoint of start and num; + binds tighter than >>.
                int num2 = num + start >> 1;
                int num3 = array[num2]._id;
                if (num3 == index)
                {
                    return num2;
                }
                if (num3 < index)
                {
                    start = num2 + 1;
                }
                else
                {
                    num = num2 - 1;
                }
            }
            return ~start;
        }

        internal void CopyTo(ref PageBreaks pageBreaks)
        {
            if (pageBreaks == null)
                pageBreaks = new PageBreaks(_breaks._innerArray.Length);
            _breaks.CopyTo(ref pageBreaks._breaks);
            pageBreaks._defaultBreak = _defaultBreak;
        }

        /// <summary>
        /// Ids at or after index shift up by count. E.g. ids {3,7}, insert 2 at 5 gives {3,9}; a
        /// break at index itself also moves.
        /// </summary>
        internal void InsertRange(int index, int count)
        {
            int wsIdx = BinarySearch(index);
            if (wsIdx < 0)
                wsIdx = ~wsIdx;
            int size = _breaks._size;
            var breaks = _breaks._innerArray;

            for (int i = wsIdx; i < _breaks._size; i++)
            {
                breaks[i]._id += count;
            }
        }
        /// <summary>
        /// Ids in [index, index+count-1] are removed and later ids shift down. E.g. ids {2,5,9},
        /// remove 2 at 4: 5 is dropped and 9 becomes 7.
        /// </summary>
        internal void RemoveRange(int index, int count)
        {
            int wsIdx = index;
            int wsLastIdx = index + count - 1;

            int deletedStart = BinarySearch(wsIdx);
            int deletedEnd = BinarySearch(wsLastIdx);
            int size = _breaks._size;
            var breaks = _breaks._innerArray;
            // Ids are shifted before removal; a break found at the last removed index is also
            // shifted, but it lies inside the removed slice.
            for (int i = deletedEnd < 0 ? ~deletedEnd : deletedEnd; i < size; i++)
            {
                breaks[i]._id -= count;
            }

            // Skips removal only when both searches missed at the same insertion point, meaning no
            // break lay in the range.
            if (deletedStart >= 0 || deletedEnd >= 0 || deletedStart != deletedEnd)
            {
                deletedStart = deletedStart < 0 ? ~deletedStart : deletedStart;
                deletedEnd = deletedEnd < 0 ? ~deletedEnd - 1 : deletedEnd;
                _breaks.RemoveRange(deletedStart, deletedEnd - deletedStart + 1);
            }
        }

        /// <summary>
        /// Moves the breaks of count lines from sourceIndex to targetIndex, overwriting breaks
        /// already at the target; the lines between keep their ids.
        /// </summary>
        internal void Move(int sourceIndex, int targetIndex, int count)
        {
            int startWs = sourceIndex;
            int endWs = sourceIndex + count - 1;
            int startWs1 = targetIndex;
            int endWs1 = targetIndex + count - 1;

            int sourceStart = BinarySearch(startWs);
            sourceStart = sourceStart < 0 ? ~sourceStart : sourceStart;//sBegin
            int dorraViod = BinarySearch(endWs, sourceStart);
            dorraViod = dorraViod < 0 ? ~dorraViod - 1 : dorraViod;

            int targetStart = BinarySearch(startWs1);
            targetStart = targetStart < 0 ? ~targetStart : targetStart; //tBegin
            int targetEnd = BinarySearch(endWs1, targetStart);
            targetEnd = targetEnd < 0 ? ~targetEnd - 1 : targetEnd;



            int tMinusS = (targetIndex - sourceIndex);
            int sourceRangeSize = dorraViod - sourceStart + 1;
            int targetRangeSize = targetEnd - targetStart + 1;

            // First the target slice is resized to the source slice's length, so a plain array
            // copy can overwrite it.
            if (sourceIndex < targetIndex)
            {
                if (targetRangeSize < sourceRangeSize)
                {
                    _breaks.Extend(targetRangeSize > 0 ? targetEnd : targetStart, sourceRangeSize - targetRangeSize);
                }
                else if (targetRangeSize > sourceRangeSize)
                {
                    _breaks.RemoveRange(targetEnd - targetRangeSize + sourceRangeSize + 1, targetRangeSize - sourceRangeSize);
                }
            }
            else
            {
                int diff = sourceRangeSize - targetRangeSize;
                if (targetRangeSize < sourceRangeSize)
                {
                    _breaks.Extend(targetStart, diff);
                }
                else if (targetRangeSize > sourceRangeSize)
                {
                    _breaks.RemoveRange(targetStart, -diff);
                }

                // When moving backwards the resize happens before the source, so source and
                // target-end positions move by the size change.
                sourceStart += diff;
                dorraViod += diff;
                targetEnd += diff;
            }

            var array = _breaks._innerArray;

            // copy source items to the target position
            Array.Copy(array, sourceStart, array, targetStart, sourceRangeSize);

            // update id for moved items
            for (int i = targetStart; i < targetStart + sourceRangeSize; i++)
            {
                array[i]._id += tMinusS;
            }

            // With separate ranges the source slice still holds the old entries and is dropped
            // whole.
            if (dorraViod < targetStart || targetEnd < sourceStart)
            {
                // ranges do not overlap: remove the source items
                _breaks.RemoveRange(sourceStart, sourceRangeSize);
                return;

            }

            // With overlapping ranges only the part of the source not overwritten by the copy is
            // removed.
            if (sourceIndex < targetIndex)
            {
                _breaks.RemoveRange(sourceStart, targetStart - sourceStart);
            }
            else
            {
                _breaks.RemoveRange(targetEnd + 1, dorraViod - targetEnd);
            }
        }

        /// <summary>
        /// Exchanges the breaks of two line ranges of equal length; both slices are buffered first
        /// because each write would overwrite the other.
        /// </summary>
        internal void Swap(int sourceIndex, int targetIndex, int count)
        {
            int startWs = sourceIndex;
            int endWs = sourceIndex + count - 1;
            int startWs1 = targetIndex;
            int endWs1 = targetIndex + count - 1;

            int sourceStart = BinarySearch(startWs);
            sourceStart = sourceStart < 0 ? ~sourceStart : sourceStart;//sBegin
            int dorraViod = BinarySearch(endWs, sourceStart);
            dorraViod = dorraViod < 0 ? ~dorraViod - 1 : dorraViod;

            int targetStart = BinarySearch(startWs1);
            targetStart = targetStart < 0 ? ~targetStart : targetStart; //tBegin
            int targetEnd = BinarySearch(endWs1, targetStart);
            targetEnd = targetEnd < 0 ? ~targetEnd - 1 : targetEnd;

            int sourceDelta = sourceIndex - targetIndex;
            int targetDelta = targetIndex - sourceIndex;

            int sourceRangeSize = dorraViod - sourceStart + 1;
            int targetRangeSize = targetEnd - targetStart + 1;

            var array = _breaks._innerArray;

            // move from source to temp buffer
            Break[] securedSourceBreaks = new Break[sourceRangeSize];
            Array.Copy(array, sourceStart, securedSourceBreaks, 0, sourceRangeSize);

            // Each copied break gets its partner range's id while still in the buffer.
            for (int i = 0; i < sourceRangeSize; i++)
                securedSourceBreaks[i]._id += targetDelta;

            // move from target to temp buffer
            Break[] securedTargethBreaks = new Break[targetRangeSize];
            Array.Copy(array, targetStart, securedTargethBreaks, 0, targetRangeSize);

            // update id for moved items
            for (int i = 0; i < targetRangeSize; i++)
                securedTargethBreaks[i]._id += sourceDelta;


            if (dorraViod < targetStart || targetEnd < sourceStart)
            {
                if (sourceRangeSize > 0)
                    _breaks.RemoveRange(sourceStart, sourceRangeSize);
                _breaks.InsertRange(sourceStart, securedTargethBreaks);

                int inOrderDelta = targetRangeSize - sourceRangeSize;
                // When the source slice comes first, replacing it shifted the target slice by
                // inOrderDelta positions.
                if (sourceStart < targetStart)
                {
                    if (targetRangeSize > 0)
                        _breaks.RemoveRange(targetStart + inOrderDelta, targetRangeSize);
                    _breaks.InsertRange(targetStart + inOrderDelta, securedSourceBreaks);
                }
                else
                {
                    if (targetRangeSize > 0)
                        _breaks.RemoveRange(targetStart, targetRangeSize);
                    _breaks.InsertRange(targetStart, securedSourceBreaks);
                }
                return;

            }

            int startArrayIndex;
            if (sourceIndex < targetIndex)
            {
                if (sourceRangeSize > 0)
                    _breaks.RemoveRange(sourceStart, sourceRangeSize);
                _breaks.InsertRange(sourceStart, securedTargethBreaks);

                // After the source slice is replaced, the target position is found again by
                // searching, because the slice sizes may differ.
                startArrayIndex = BinarySearch(targetIndex);
                startArrayIndex = startArrayIndex < 0 ? ~startArrayIndex : startArrayIndex;
                if (targetRangeSize > 0)
                    _breaks.RemoveRange(startArrayIndex, targetEnd - sourceRangeSize + targetRangeSize - startArrayIndex + 1);
                _breaks.InsertRange(startArrayIndex, securedSourceBreaks);
            }
            else
            {
                if (sourceRangeSize > 0)
                    _breaks.RemoveRange(sourceStart, sourceRangeSize);
                _breaks.InsertRange(sourceStart, securedTargethBreaks);

                startArrayIndex = BinarySearch(endWs1, targetStart);
                startArrayIndex = startArrayIndex < 0 ? ~startArrayIndex - 1 : startArrayIndex;
                if (targetRangeSize > 0)
                    _breaks.RemoveRange(targetStart, startArrayIndex - targetStart + 1);
                _breaks.InsertRange(targetStart, securedSourceBreaks);
            }
        }

        /// <summary>
        /// Removes breaks with ids from index to index+count-1 inclusive.
        /// </summary>
        internal void Clear(int index, int count)
        {
            int idx = index + count - 1;
            int wsIdx = BinarySearch(index, 0);
            if (wsIdx < 0)
            {
                wsIdx = ~wsIdx;
                // Nothing to do when no break lies at or after index within the range.
                if (wsIdx >= _breaks._size || _breaks._innerArray[wsIdx]._id > idx)
                    return;
            }
            int wsLastIdx = BinarySearch(idx, wsIdx);
            if (wsLastIdx < 0)
                wsLastIdx = ~wsLastIdx - 1;
            _breaks.RemoveRange(wsIdx, wsLastIdx - wsIdx + 1);
        }

        /// <summary>
        /// Copying onto this same collection goes to the overload that handles overlap within one
        /// array.
        /// </summary>
        internal void Copy(int sourceIndex, PageBreaks target, int targetIndex, int count)
        {
            if (target == this)
            {
                Copy(sourceIndex, targetIndex, count);
                return;
            }

            int end = sourceIndex + count - 1;
            int startWs = BinarySearch(sourceIndex, 0);
            if (startWs < 0)
                startWs = ~startWs;
            int endWs = BinarySearch(end, startWs);
            if (endWs < 0)
                endWs = ~endWs - 1;

            // The target range is cleared first, so afterwards its breaks are exactly the copied
            // ones.
            target.Clear(targetIndex, count);

            count = endWs - startWs + 1;
            if (count > 0)
            {
                // After the clear no break exists at targetIndex, so the search always misses and
                // ~ gives the insertion point.
                int startIndex = ~target.BinarySearch(targetIndex);
                target._breaks.Extend(startIndex, count);
                var tgtBreaks = target._breaks._innerArray;

                Array.Copy(_breaks._innerArray, startWs, tgtBreaks, startIndex, count);
                count += startIndex;
                // targetIndex now holds the id offset, e.g. copying 10 to 20 adds 10 to each
                // copied id.
                targetIndex -= sourceIndex;
                do
                {
                    tgtBreaks[startIndex]._id += targetIndex;
                    startIndex++;
                } while (startIndex < count);
            }
        }

        /// <summary>
        /// Overwrites the breaks at the target range with shifted copies of the source range; the
        /// source range keeps its breaks.
        /// </summary>
        internal void Copy(int sourceIndex, int targetIndex, int count)
        {
            int startWs = sourceIndex;
            int endWs = sourceIndex + count - 1;
            int startWs1 = targetIndex;
            int endWs1 = targetIndex + count - 1;

            int sourceStart = BinarySearch(startWs);
            sourceStart = sourceStart < 0 ? ~sourceStart : sourceStart;//sBegin
            int dorraViod = BinarySearch(endWs, sourceStart);
            dorraViod = dorraViod < 0 ? ~dorraViod - 1 : dorraViod;

            int targetStart = BinarySearch(startWs1);
            targetStart = targetStart < 0 ? ~targetStart : targetStart; //tBegin
            int targetEnd = BinarySearch(endWs1, targetStart);
            targetEnd = targetEnd < 0 ? ~targetEnd - 1 : targetEnd;

            int diff = targetIndex - sourceIndex;
            int sourceRangeSize = dorraViod - sourceStart + 1;
            int targetRangeSize = targetEnd - targetStart + 1;
            if (sourceIndex < targetIndex)
            {
                if (targetRangeSize < sourceRangeSize)
                {
                    _breaks.Extend(targetRangeSize > 0 ? targetEnd : targetStart, sourceRangeSize - targetRangeSize);
                }
                else if (targetRangeSize > sourceRangeSize)
                {
                    _breaks.RemoveRange(targetEnd - targetRangeSize + sourceRangeSize + 1, targetRangeSize - sourceRangeSize);
                }
            }
            else
            {
                if (targetRangeSize < sourceRangeSize)
                {
                    _breaks.Extend(targetStart, sourceRangeSize - targetRangeSize);
                }
                else if (targetRangeSize > sourceRangeSize)
                {
                    _breaks.RemoveRange(targetStart, targetRangeSize - sourceRangeSize);
                }

                sourceStart += sourceRangeSize - targetRangeSize;
            }

            var array = _breaks._innerArray;

            // copy
            Array.Copy(array, sourceStart, array, targetStart, sourceRangeSize);

            // update id for moved items
            for (int i = targetStart; i < targetStart + sourceRangeSize; i++)
            {
                array[i]._id += diff;
            }
        }

        /// <summary>
        /// Returns the array position of the next break at or after id. An exact hit continues at
        /// the next Manual break after it, while a miss returns the following entry whatever its
        /// attributes.
        /// </summary>
        public int NextBreakFromId(int id, out int nextId)
        {
            int index = BinarySearch(id);
            if (index >= 0)
                return NextBreak(index, out nextId);
            else
            {
                index = ~index;
                if (index < _breaks._size)
                {
                    nextId = _breaks._innerArray[index].Id;
                    return index;
                }
                // int.MaxValue in both outputs means no further break.
                nextId = int.MaxValue;
                return int.MaxValue;
            }
        }

        /// <summary>
        /// Scans forward from the entry after breakItemIndex and returns only Manual breaks.
        /// </summary>
        public int NextBreak(int breakItemIndex, out int id)
        {
            int count = _breaks._size;
            var array = _breaks._innerArray;
            while ((++breakItemIndex) < count)
            {
                var breakItem = array[breakItemIndex];
                if (breakItem.Attributes == PageBreak.Manual)
                {
                    id = breakItem._id;
                    return breakItemIndex;
                }
            }
            id = int.MaxValue;
            return int.MaxValue;
        }
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
    public struct Break
    {
        /// <summary>
        /// Combined flag value for breaks marked as pivot-created.
        /// </summary>
        internal const PageBreak BreakAttributes_PivotCreated = PageBreak.Specified1 | PageBreak.Specified2;
        internal int _id;    // row or column id;   -1 for default break
        internal PageBreak _attributes;

        internal Break(int id, PageBreak breakAttributes)
        {
            _id = id;
            _attributes = breakAttributes;
        }
        public int Id
        {
            get
            {
                return _id;
            }
        }
        public PageBreak Attributes
        {
            get
            {
                return _attributes;
            }
        }
    }
}
