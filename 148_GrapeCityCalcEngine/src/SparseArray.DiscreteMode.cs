/*
 * Stores one fixed-size block of a SparseArray<T> in one of two layouts and switches between them
 * as the contents change. In sequence mode v_items is indexed by slot (absolute index minus
 * v_offset), and v_count is one past the highest used slot. In discrete mode v_arrayIndices holds
 * the absolute indices of the stored entries in ascending order, v_items holds their values at the
 * same positions, and v_count is the entry count. Writes, fills, deletes and block-to-block copies
 * estimate byte cost with ShouldConvertToSequenceMode and ShouldConvertToDiscreteMode, then call
 * ToSequenceArray or ToDiscreteArray when the other layout is cheaper; a conversion into discrete
 * mode requires v_offset > 0. FindArrayIndex underlies every discrete lookup and caches its last
 * hit, so walks over neighbouring indices avoid a full binary search.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace GrapeCity.CalcEngine
{
    partial class SparseArray<T>
    {
        /// <summary>
        /// <para>Continuous Array Block</para>
        /// <list type="bullet">
        /// <item>Sequence Mode: v_arrayIndices == null</item>
        /// <item>Discrete Mode: v_arrayIndices != null</item>
        /// </list>
        /// <para>In Sequence mode, the value of an index is stored at array slot "index & (DATA_LENGTH - 1)".</para>
        /// <para>In Discrete mode, only stored values occupy slots, and the index of the value at slot "i" is "v_arrayIndices[i]".</para>
        /// </summary>
        [DebuggerDisplay("Mode: {IsDiscreteMode?\"Discrete\":\"Sequence\", nq}, Block: {BlockIndex} Length: {Length}")]
        sealed class SparseArrayBlock
        {
            #region Instance Fields

            /// <summary>
            /// Index of the first item of this block.
            /// </summary>
            public int v_offset;

            /// <summary>
            /// Number of used array slots.
            /// </summary>
            public int v_count;

            /// <summary>
            /// The array which store index of data in v_items. It is null in sequence mode.
            /// </summary>
            public int[] v_arrayIndices;

            /// <summary>
            /// Array to Store Data.
            /// </summary>
            public T[] v_items;

            #region Quick Access Key Info

            /// <summary>
            /// Position in v_arrayIndices that FindArrayIndex last found. A value of -1, or any
            /// value outside [0, v_count), makes the next lookup fall back to a full binary search.
            /// ToDiscreteArray resets it to -1 after compacting.
            /// </summary>
            [NonSerialized]
            private int v_lastReturnedIndex;    // buffer for lookups

            #endregion

            #endregion

            #region Constructors

            /// <summary>
            /// Used only by Clone, which sets every field it needs itself.
            /// </summary>
            private SparseArrayBlock()
            {
            }

            /// <summary>
            /// Starts an empty block whose first absolute index is offset. In discrete mode the
            /// shared empty index array marks the mode (v_arrayIndices non-null) without allocating
            /// anything, and the lookup cache starts invalid.
            /// </summary>
            public SparseArrayBlock(int offset, bool discreteMode)
            {
                v_items = EmptyItems;
                this.v_offset = offset;
                if (discreteMode)
                {
                    this.v_arrayIndices = EmptyArray<int>.Instance;
                    this.v_lastReturnedIndex = -1;
                }
            }

            /// <summary>
            /// Starts an empty sequence-mode block; v_arrayIndices stays null.
            /// </summary>
            public SparseArrayBlock(int offset)
            {
                v_items = EmptyItems;
                this.v_offset = offset;
            }

            #endregion

            #region Simple Properties

            /// <summary>
            /// The number of non-empty items.
            /// </summary>
            public int NonEmptyCount
            {
                // Discrete mode returns the entry count directly. Sequence mode scans the v_count
                // used slots and counts the non-null ones; for a non-nullable value type T the
                // null test never fails, so every used slot counts.
                get
                {
                    if (IsDiscreteMode)
                    {
                        return v_count;
                    }

                    var vobj = v_items;
                    int result = 0;
                    for (int i = 0, count = v_count; i < count; i++)
                    {
                        if (vobj[i] != null)
                        {
                            result++;
                        }
                    }
                    return result;
                }
            }

            /// <summary>
            /// The mode is carried entirely by whether v_arrayIndices is null; no separate flag
            /// exists.
            /// </summary>
            internal bool IsDiscreteMode
            {
                get
                {
                    return this.v_arrayIndices != null;
                }
            }

            #endregion

            #region Discrete Mode Methods

            /// <summary>
            /// Finds absolute index arrayIndex in v_arrayIndices and returns its position, or the
            /// bitwise complement of the insertion point when it is absent, as Array.BinarySearch
            /// does. It first probes the cached position and the entry just after or before it, so
            /// stepping through neighbouring indices costs constant time; otherwise it binary
            /// searches only the side of the cache that can hold the index. Example: entries {10,
            /// 20, 30}, cache 1: 30 returns 2, 25 returns ~2, and 5 returns -1, which is ~0.
            /// </summary>
            public int FindArrayIndex(int arrayIndex)
            {
                var array = v_arrayIndices;
                // No usable cache (for example after entries were removed): plain binary search
                // over the used entries.
                if (v_lastReturnedIndex < 0 || v_lastReturnedIndex >= v_count)
                {
                    int result = Array.BinarySearch<int>(array, 0, v_count, arrayIndex);
                    if (result >= 0)
                    {
                        // Only successful lookups move the cache; a miss leaves it at the last
                        // hit.
                        v_lastReturnedIndex = result;
                    }
                    return result;
                }

                // try the cached index and its neighbours first.
                if (array[v_lastReturnedIndex] < arrayIndex)
                {
                    // find next in array in case caller is enumerating.
                    int next = v_lastReturnedIndex + 1;
                    if (next < v_count)
                    {
                        if (array[next] == arrayIndex)
                        {
                            v_lastReturnedIndex = next;
                            return next;
                        }
                        else if (array[next] < arrayIndex)
                        {
                            // The next entry is also smaller, so the index can only lie beyond it;
                            // search from next + 1 to the end.
                            next++;
                            int result = Array.BinarySearch<int>(array, next, v_count - next, arrayIndex);
                            if (result >= 0)
                            {
                                v_lastReturnedIndex = result;
                            }
                            return result;
                        }
                    }
                    // Either the cached entry is the last one or the next entry is larger, so the
                    // insertion point is next.
                    return ~next;
                }

                if (array[v_lastReturnedIndex] == arrayIndex)
                {
                    return v_lastReturnedIndex;
                }

                if (v_lastReturnedIndex > 0)
                {
                    int prev = v_lastReturnedIndex - 1;
                    if (array[prev] == arrayIndex)
                    {
                        v_lastReturnedIndex = prev;
                        return prev;
                    }
                    else if (array[prev] > arrayIndex)
                    {
                        // Both the cached entry and the one before it are larger, so only [0,
                        // prev) is searched.
                        if (prev > 0)
                        {
                            int result = Array.BinarySearch<int>(array, 0, prev, arrayIndex);
                            if (result >= 0)
                            {
                                v_lastReturnedIndex = result;
                            }
                            return result;
                        }
                        // prev is 0 and array[0] is already larger, so the insertion point is 0
                        // (~0 is -1).
                        return -1;
                    }
                    // array[prev] < arrayIndex < array[cache], so the insertion point is the
                    // cached position.
                    return ~v_lastReturnedIndex;
                }
                // The cache is at position 0 and its entry is larger than arrayIndex, so the
                // insertion point is 0.
                return -1;
            }

            #endregion

            public T this[int arrayIndex]
            {
                // arrayIndex is absolute in both modes. Sequence mode uses only its low bits as
                // the slot and reads slots at or past v_count as default(T). Discrete mode returns
                // default(T) when the index has no entry.
                get
                {
                    if (v_arrayIndices == null)
                    {
                        int index = arrayIndex & (DATA_LENGTH - 1);
                        if (index >= v_count)
                        {
                            return default(T);
                        }
                        return v_items[index];
                    }
                    else
                    {
                        int index = v_count == 0 ? -1 : FindArrayIndex(arrayIndex);
                        if (index < 0)
                        {
                            return default(T);
                        }
                        return v_items[index];
                    }
                }

                // Emptiness is decided by Object.Equals(value, null): a null reference clears the
                // index, and a non-nullable value type is never treated as empty.
                set
                {
                    SetValue(arrayIndex, Object.Equals(value, null), value);
                }
            }

            /// <summary>
            /// Returns a reference to the stored slot, so callers can read or update in place
            /// without a second lookup. When nothing is stored, available is false and the
            /// reference points at the shared SparseArray&lt;T&gt;.v_default, so a write through it
            /// would change that shared field, not this block.
            /// </summary>
            internal ref T GetItemRef(int arrayIndex, out bool available)
            {
                if (v_arrayIndices == null)
                {
                    int index = arrayIndex & (DATA_LENGTH - 1);
                    if (index < v_count)
                    {
                        available = true;
                        return ref v_items[index];
                    }

                    available = false;
                    return ref SparseArray<T>.v_default;
                }
                else
                {
                    int index = v_count == 0 ? -1 : FindArrayIndex(arrayIndex);
                    if (index >= 0)
                    {
                        available = true;
                        return ref v_items[index];
                    }

                    available = false;
                    return ref SparseArray<T>.v_default;
                }
            }

            /// <summary>
            /// Writes or clears absolute index arrayIndex; isEmptyValue comes from the caller and
            /// chooses between storing and removing. Either branch can change the layout: a far
            /// write in sequence mode may convert to discrete and recurse, and shrinking or growing
            /// in discrete mode may convert to sequence.
            /// </summary>
            internal void SetValue(int arrayIndex, bool isEmptyValue, T value)
            {
                if (v_arrayIndices == null)
                {
                    #region Sequence Mode
                    int index = arrayIndex & (DATA_LENGTH - 1);
                    if (isEmptyValue)
                    {
                        // Clearing a slot at or past v_count needs no work, because it already
                        // reads as empty.
                        if (index < v_count)
                        {
                            // Clearing the last used slot lowers v_count past it and past any
                            // empty slots just before it, so v_count stays one past the last
                            // non-empty slot. Example: slots [a, null, null, b], clearing slot 3
                            // leaves v_count 1.
                            if (index + 1 == v_count)
                            {
                                if (IsReferenceType)
                                {
                                    int old = v_count; v_count--;
                                    while (v_count > 0 && v_items[v_count - 1] == null)
                                    {
                                        v_count--;
                                    }
                                    // The trimmed range includes the cleared slot, which still
                                    // holds its old value, so nulling it keeps no stale objects in
                                    // the array.
                                    Array.Clear(v_items, v_count, old - v_count);
                                }
                                else
                                {
                                    v_count--;
                                    while (v_count > 0 && Object.Equals(v_items[v_count - 1], null))
                                    {
                                        v_count--;
                                    }
                                }
                                // Shrink once at most a quarter of the array is used and at least
                                // 16 slots remain in use; ArrayHelper.GrowSize gets twice the
                                // count as the requested size.
                                if (v_count >= 16 && (v_count << 2) <= v_items.Length)
                                {
                                    Array.Resize(ref v_items, ArrayHelper.GrowSize(v_count << 1, DATA_LENGTH, v_items.Length));
                                }
                                return;
                            }

                            // Clearing an interior slot just stores the empty value; v_count does
                            // not change.
                            v_items[index] = value;
                            return;
                        }
                    }
                    else
                    {
                        // The slot is past the array's capacity, so the array either grows or the
                        // block switches layout.
                        if (index >= v_items.Length)
                        {
                            // discretize when the indexed item cannot combine with the array (interval between last item and indexed item is too long).
                            if (index > 3 &&
                                v_offset > 0 &&
                                ShouldConvertToDiscreteMode(index + 1, v_count + 1)
                            )
                            {
                                // Converts with the used-slot count plus the new entry as its
                                // capacity estimate, then repeats the write, which now takes the
                                // discrete branch. Example with DATA_SIZE 8: v_count 2 and a write
                                // at slot 100 give 5 * 3 * 12 = 180 <= 4 * 101 * 8 = 3232, so the
                                // block turns discrete.
                                ToDiscreteArray(v_count + 1, 0, 0);
                                SetValue(arrayIndex, isEmptyValue, value);
                                return;
                            }

                            Array.Resize(ref v_items, ArrayHelper.GrowSize(index + 1, DATA_LENGTH, v_items.Length));
                        }

                        v_items[index] = value;
                        // A write past v_count extends the used range to cover the slot.
                        if (index >= v_count)
                        {
                            v_count = index + 1;
                        }
                    }

                    #endregion
                }
                else
                {
                    #region Discrete Mode

                    // Discrete mode: locate arrayIndex among the entries. With v_count 0 the
                    // search is skipped, and -1 acts as insertion point 0.
                    int index = v_count == 0 ? -1 : FindArrayIndex(arrayIndex);
                    if (index >= 0)
                    {
                        if (isEmptyValue)
                        {
                            // Removing the last entry also drops any empty entries just before it,
                            // so the final entry stays non-empty.
                            if (index + 1 == v_count)
                            {
                                if (IsReferenceType)
                                {
                                    while (index != 0 && v_items[index - 1] == null)
                                    {
                                        index--;
                                    }
                                }
                                else
                                {
                                    while (index != 0 && Object.Equals(v_items[index - 1], null))
                                    {
                                        index--;
                                    }
                                }

                                // v_count can reach 0 here. The block then stays discrete and
                                // empty, and SparseArray<T>.SetValue drops blocks whose count is
                                // 0.
                                v_count = index;
                                if (v_count > 0)
                                {
                                    // arrayLength is the slot span from v_offset to the last
                                    // remaining entry. The first block (v_offset 0) always returns
                                    // to sequence mode; other blocks return to it when the size
                                    // test favours it.
                                    int arrayLength = v_arrayIndices[v_count - 1] - v_offset + 1;
                                    if (ShouldConvertToSequenceMode(arrayLength, v_count) ||
                                        v_offset == 0)
                                    {
                                        ToSequenceArray(arrayLength);
                                        return;
                                    }
                                    // Otherwise release space once at most half of the arrays is
                                    // used, keeping both arrays the same length.
                                    if ((v_count << 1) <= v_items.Length)
                                    {
                                        int chunkSize = ArrayHelper.GrowSize(v_count, DATA_LENGTH, v_items.Length);
                                        Array.Resize(ref v_items, chunkSize);
                                        Array.Resize(ref v_arrayIndices, chunkSize);
                                    }
                                }
                            }
                            else
                            {
                                // Clearing an interior entry stores the empty value in place; the
                                // entry stays in v_arrayIndices and in v_count.
                                v_items[index] = value;
                            }
                        }
                        else
                        {
                            // An existing entry is overwritten in place.
                            v_items[index] = value;
                        }
                    }
                    else if (!isEmptyValue)
                    {
                        // Not found: ~index is the insertion point that keeps v_arrayIndices
                        // ascending. Clearing an index that has no entry skips this whole branch
                        // and does nothing.
                        index = ~index;
                        // The arrays are full, so the block either converts to sequence mode or
                        // reallocates with a gap at the insertion point.
                        if (v_count == v_items.Length)
                        {
                            if (v_count > 0)
                            {
                                // The span after insertion ends at the current last entry when the
                                // new index goes before it, otherwise at arrayIndex itself.
                                int arrayIndexRangeEnd = index < v_count ? v_arrayIndices[v_count - 1] : arrayIndex;
                                int arrayIndexRange = arrayIndexRangeEnd - v_offset + 1;
                                if (ShouldConvertToSequenceMode(arrayIndexRange, v_count + 1) ||
                                    v_offset == 0
                                    )
                                {
                                    // ToSequenceArray places each entry at its slot and sets
                                    // v_count to the span, which already covers arrayIndex, so the
                                    // value can be written straight into its slot.
                                    ToSequenceArray(arrayIndexRange);
                                    v_items[arrayIndex - v_offset] = value;
                                    return;
                                }
                            }

                            // Grow to at least v_count + 1, passing DISCRETE_APPEND_EXTENT to
                            // ArrayHelper.GrowSize. The prefix and suffix are copied around an
                            // empty position at index in the same pass.
                            var newChunkSize = ArrayHelper.GrowSize(v_count + 1, DISCRETE_APPEND_EXTENT, v_items.Length);
                            var arrayIndices = new int[newChunkSize];
                            T[] items = new T[newChunkSize];

                            if (index > 0)
                            {
                                Array.Copy(v_arrayIndices, 0, arrayIndices, 0, index);
                                Array.Copy(v_items, 0, items, 0, index);
                            }
                            if (index < v_count)
                            {
                                var moveCount = v_count - index;
                                Array.Copy(v_arrayIndices, index, arrayIndices, index + 1, moveCount);
                                Array.Copy(v_items, index, items, index + 1, moveCount);
                            }

                            v_arrayIndices = arrayIndices;
                            v_items = items;
                        }
                        else
                        {
                            // Room remains, so the suffix shifts right by one inside the same
                            // arrays; Array.Copy handles the overlap.
                            if (index < v_count)
                            {
                                var moveCount = v_count - index;
                                Array.Copy(v_arrayIndices, index, v_arrayIndices, index + 1, moveCount);
                                Array.Copy(v_items, index, v_items, index + 1, moveCount);
                            }
                        }

                        // Both arrays are written at the same position, so v_items[i] stays paired
                        // with v_arrayIndices[i].
                        v_arrayIndices[index] = arrayIndex;
                        v_items[index] = value;

                        // v_lastReturnedIndex is not adjusted for the shift. FindArrayIndex only
                        // uses it as a starting probe and checks the entries it reads, so any
                        // position below v_count still gives correct results.
                        v_count++;
                    }

                    #endregion
                }
            }

            /// <summary>
            /// Compares byte estimates: arrayCount slots of DATA_SIZE bytes in sequence mode
            /// against nonEmptyElementCount entries of DISCRETE_ITEM_SIZE bytes in discrete mode.
            /// Returns true when discrete would cost at least four fifths of sequence (5 * discrete
            /// &gt;= 4 * sequence); spans of 8 slots or fewer are always sequence. Example with
            /// DATA_SIZE 8: span 100 gives 4 * 800 = 3200, so 54 entries (5 * 648 = 3240) convert
            /// and 53 (3180) do not.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            internal static bool ShouldConvertToSequenceMode(int arrayCount, int nonEmptyElementCount)
            {
                if (arrayCount <= 8)
                {
                    return true;
                }

                int sequenceSpace = arrayCount * DATA_SIZE;
                int discreteSpace = nonEmptyElementCount * DISCRETE_ITEM_SIZE;

                return (discreteSpace << 2) + discreteSpace >= (sequenceSpace << 2);
            }

            /// <summary>
            /// Mirror of ShouldConvertToSequenceMode: true when 5 * discrete &lt;= 4 * sequence,
            /// and never for spans of 8 slots or fewer. Example with DATA_SIZE 4 (item size 8):
            /// span 20 with 10 entries gives 5 * 80 = 400 &gt; 4 * 80 = 320, so the block stays in
            /// sequence mode.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private static bool ShouldConvertToDiscreteMode(int arrayCount, int nonEmptyElementCount)
            {
                if (arrayCount <= 8)
                {
                    return false;
                }

                int sequenceSpace = arrayCount * DATA_SIZE;
                int discreteSpace = nonEmptyElementCount * DISCRETE_ITEM_SIZE;

                return (discreteSpace << 2) + discreteSpace <= (sequenceSpace << 2);
            }

            /// <summary>
            /// Fill a range with the same value.
            /// </summary>
            /// <param name="index">Start index</param>
            /// <param name="length">Range length</param>
            /// <param name="value">The value</param>
            public void FillRange(int index, int length, T value)
            {
                // index is absolute, while offset and endOffset are slots within this block;
                // SparseArray<T>.Fill splits its range so each call stays inside one block.
                int offset = index & (DATA_LENGTH - 1);
                int endOffset = offset + length;
                // In discrete mode, first decide whether the fill makes sequence mode cheaper and
                // convert if so.
                if (v_arrayIndices != null)
                {
                    // A fill that starts at slot 0 and reaches past the last entry covers the
                    // whole used span, so the block converts to sequence mode with the larger of
                    // the fill end and the last entry's span.
                    if (offset == 0 && (v_count == 0 || v_arrayIndices[v_count - 1] < (index + length)))
                    {
                        ToSequenceArray(v_count == 0 ? endOffset : Math.Max(endOffset, v_arrayIndices[v_count - 1] - v_offset + 1));
                    }
                    else
                    {
                        // Otherwise estimate the entry count and span after the fill, and convert
                        // only when ShouldConvertToSequenceMode favours it.
                        int arrayCount = length;
                        if (v_count != 0)
                        {
                            if (index > v_arrayIndices[0] || endOffset <= (v_arrayIndices[v_count - 1] + 1))
                            {
                                arrayCount += v_count;
                            }
                            endOffset = Math.Max(endOffset, v_arrayIndices[v_count - 1] + 1);
                        }
                        if (ShouldConvertToSequenceMode(endOffset, arrayCount))
                        {
                            ToSequenceArray(endOffset);
                        }
                    }
                }

                // Sequence mode, possibly just converted: grow the array if needed, write every
                // slot of the range and extend v_count.
                if (v_arrayIndices == null)
                {
                    if (v_items.Length < endOffset)
                    {
                        Array.Resize(ref v_items, ArrayHelper.GrowSize(endOffset, DATA_LENGTH, v_items.Length));
                    }

                    for (int i = (index & (DATA_LENGTH - 1)); i < endOffset; i++)
                    {
                        v_items[i] = value;
                    }

                    if (endOffset > v_count)
                    {
                        v_count = endOffset;
                    }
                }
                else
                {
                    // Still discrete: each index goes through SetValue, which re-checks the layout
                    // on every call, so a conversion part way through is handled by the later
                    // calls.
                    endOffset = index + length;
                    for (int i = index; i < endOffset; i++)
                    {
                        this.SetValue(i, false, value);
                    }
                }
            }

            /// <summary>
            /// Delete range.
            /// </summary>
            /// <param name="index"> Start index</param>
            /// <param name="length"> Delete range length</param>
            public void DeleteRange(int index, int length)
            {
                // An empty block has nothing to delete.
                if (v_count == 0)
                {
                    return;
                }

                if (v_arrayIndices == null)
                {
                    #region Sequence Mode
                    // Sequence mode works with slots relative to v_offset.
                    index -= v_offset;

                    if (index < v_count)
                    {
                        int popCount = Math.Min(length, v_count - index);
                        // The range reaches the end of the used slots, so deleting it just lowers
                        // v_count. Reference-like types are also nulled and walked back over
                        // earlier nulls, so v_count ends after the last non-null slot; value types
                        // keep their old values past v_count. ResizeDiscrete may then shrink the
                        // array.
                        if (index + length >= v_count)
                        {
                            if (IsReferenceType)
                            {
                                Array.Clear(v_items, index, popCount);
                                while (index > 0 && v_items[index - 1] == null)
                                {
                                    index--;
                                }
                            }

                            v_count = index;
                            ResizeDiscrete();
                            return;
                        }
                        else if (v_offset > 0 &&
                            ShouldConvertToDiscreteMode(v_items.Length, v_count - length)
                        )
                        {
                            // An interior delete in a non-first block can leave the block sparse
                            // enough for discrete mode. ToDiscreteArray compacts the remaining
                            // non-empty slots and skips the cut range in the same pass, using
                            // v_count - length as its capacity estimate.
                            ToDiscreteArray(v_count - length, index, length);
                            return;
                        }

                        // Otherwise the slots are reset to default(T) in place, and v_count is
                        // unchanged.
                        Array.Clear(v_items, index, popCount);
                    }
                    #endregion
                }
                else
                {
                    #region Discrete Mode
                    // Discrete mode: [startIndex, endIndex) becomes the run of entries whose
                    // indices fall inside the range, using insertion points where the ends miss.
                    // Example: entries {3, 5, 9} and a delete of 4..8 give start ~1 -> 1 and end
                    // ~2 -> 2, so only the entry at 5 goes.
                    int startIndex = FindArrayIndex(index);
                    if (startIndex < 0)
                    {
                        startIndex = ~startIndex;
                    }
                    int endIndex = FindArrayIndex(index + length - 1);
                    if (endIndex < 0)
                    {
                        endIndex = ~endIndex;
                    }
                    else
                    {
                        endIndex++;
                    }
                    if (endIndex > startIndex)
                    {
                        int shiftLength = v_count - endIndex;
                        if (shiftLength > 0)
                        {
                            // Close the gap by shifting later entries down in both arrays.
                            Array.Copy(v_arrayIndices, endIndex, v_arrayIndices, startIndex, shiftLength);
                            Array.Copy(v_items, endIndex, v_items, startIndex, shiftLength);
                        }
                        int removeCount = endIndex - startIndex;
                        v_count = v_count - removeCount;
                        if (v_count > 0)
                        {
                            // Recheck the layout with the remaining span; the first block always
                            // goes back to sequence mode.
                            int arrayLength = v_arrayIndices[v_count - 1] - v_offset + 1;
                            if (v_offset == 0 ||
                                ShouldConvertToSequenceMode(arrayLength, v_count))
                            {
                                ToSequenceArray(arrayLength);
                                return;
                            }
                            if (IsReferenceType)
                            {
                                // Null the freed tail so no references remain past v_count.
                                Array.Clear(v_items, v_count, removeCount);
                            }
                            ResizeDiscrete();
                        }
                        else
                        {
                            // No entries remain, so the block becomes an empty sequence-mode
                            // block, which SparseArray<T> drops once it sees v_count 0.
                            v_arrayIndices = null;
                            v_items = EmptyItems;
                        }
                    }
                    #endregion
                }
            }

            /// <summary>
            /// Trims storage to v_count. An empty block gets the shared empty arrays and keeps its
            /// mode. Otherwise, when more than 4 slots exist and fewer than half are used, both
            /// arrays shrink: to 4 slots for up to 4 items, else to a size from
            /// ArrayHelper.GrowSize. v_items and v_arrayIndices stay the same length.
            /// </summary>
            public void ResizeDiscrete()
            {
                if (v_count == 0)
                {
                    if (v_arrayIndices != null)
                    {
                        v_arrayIndices = EmptyArray<int>.Instance;
                    }
                    v_items = EmptyItems;
                }
                else
                {
                    if (v_items.Length > 4 && (v_count << 1) < v_items.Length)
                    {
                        int arrayLength = v_count <= 4 ? 4 : ArrayHelper.GrowSize(v_count, DATA_LENGTH, v_items.Length);
                        Array.Resize(ref v_items, arrayLength);
                        if (v_arrayIndices != null)
                        {
                            Array.Resize(ref v_arrayIndices, arrayLength);
                        }
                    }
                }
            }

            /// <summary>
            /// Writes this block into array as a dense run of length positions starting at
            /// array[index], with empty positions cleared. Sequence mode copies the used slots and
            /// clears the rest. Discrete mode clears the whole run, then scatters each entry to its
            /// offset within the block, stopping at entries past the run.
            /// </summary>
            public void CopyTo(T[] array, int index, int length)
            {
                if (v_arrayIndices == null)
                {
                    int copyLength = Math.Min(length, v_count);
                    Array.Copy(v_items, 0, array, index, copyLength);
                    if (copyLength < length)
                    {
                        Array.Clear(array, index + v_count, length - copyLength);
                    }
                }
                else
                {
                    Array.Clear(array, index, length);
                    // Subtracting v_offset up front lets the loop add the absolute entry index
                    // directly. Example: v_offset 8192 and index 0 put entry 8195 at array[3].
                    index -= v_offset;
                    for (int i = 0; i < v_count && v_arrayIndices[i] - v_offset < length; i++)
                    {
                        array[index + v_arrayIndices[i]] = v_items[i];
                    }
                }
            }

            /// <summary>
            /// Copy a range of this block into the target block, switching the mode of the target where it saves space.
            /// </summary>
            public void CopyRange(SparseArrayBlock target, int sourceIndex, int targetIndex, int length)
            {
                // Copies length indices from absolute sourceIndex in this block to absolute
                // targetIndex in target, which may be this same block; target indices with no
                // source item end up empty. The outer loop branches on this block's layout and the
                // inner loops on the target's. canConvert lets the target change layout at most
                // once per call; the code then restarts against the new layout.
                bool canConvert = true;
                while (true)
                {
                    if (v_arrayIndices == null)
                    {
                        #region Sequence source
                        // The source slot offset. A range starting at or past v_count holds
                        // nothing, so the whole target range is emptied.
                        int sourceOffset = sourceIndex - v_offset;
                        if (sourceOffset >= v_count)
                        {
                            target.DeleteRange(targetIndex, length);
                            return;
                        }

                        while (true)
                        {
                            if (target.v_arrayIndices == null)
                            {
                                // Sequence target: work with the target slot offset.
                                targetIndex -= target.v_offset;
                                // Writing starts past the target's used slots and leaves a gap. If
                                // the target is not the first block and discrete mode is cheaper
                                // for the combined count, it converts; newCount adds at most
                                // min(length, v_count) incoming slots.
                                if (canConvert && targetIndex > target.v_count)
                                {
                                    int newCount = target.v_count + Math.Min(length, v_count);
                                    if (target.v_offset > 0 &&
                                        ShouldConvertToDiscreteMode(targetIndex + length, newCount))
                                    {
                                        target.ToDiscreteArray(newCount, 0, 0);
                                        // Undo the slot conversion, so the discrete-target code
                                        // sees an absolute index.
                                        targetIndex += target.v_offset;
                                        canConvert = false;
                                        // Different blocks: retry the inner loop against the
                                        // now-discrete target.
                                        if (!object.ReferenceEquals(this, target))
                                        {
                                            continue;
                                        }
                                        // Same block: converting the target also converted this
                                        // block, so the sequence-source code no longer applies. An
                                        // emptied block has nothing to copy; otherwise the outer
                                        // loop restarts in the discrete-source branch.
                                        if (target.v_count == 0)
                                        {
                                            return;
                                        }
                                        // this block became discrete too, start over.
                                        break;
                                    }
                                }

                                // Copy only what the source actually holds. The target array grows
                                // to end rounded up to a multiple of 4; for example, end 13 gives
                                // (13 + 3) & ~3 = 16.
                                int copyLength = Math.Min(length, v_count - sourceOffset);
                                int end = targetIndex + copyLength;
                                if (end > target.v_items.Length)
                                {
                                    Array.Resize(ref target.v_items, (end + 3) & ~3);
                                }
                                // Array.Copy handles overlapping ranges when source and target are
                                // the same block.
                                Array.Copy(v_items, sourceOffset, target.v_items, targetIndex, copyLength);

                                // When the copy extends past the target's used slots, nothing lies
                                // beyond it to clear.
                                if (target.v_count < end)
                                {
                                    target.v_count = end;
                                    return;
                                }

                                // The source ran out before length while the target still has used
                                // slots after end. Up to length - copyLength of them are cleared,
                                // limited by the array size, so target positions without a source
                                // item become empty.
                                if (copyLength < length && target.v_count > end)
                                {
                                    int clearLength = length - copyLength;
                                    if (end + clearLength > target.v_items.Length)
                                    {
                                        clearLength = target.v_items.Length - end;
                                        if (clearLength > 0)
                                        {
                                            Array.Clear(target.v_items, end, clearLength);
                                        }
                                    }
                                    else
                                    {
                                        Array.Clear(target.v_items, end, clearLength);
                                    }
                                }
                                return;
                            }

                            int startIndex, endIndex;
                            // Discrete target: [startIndex, endIndex) is the run of target entries
                            // inside the target range, which the copy replaces.
                            if (target.v_count > 0)
                            {
                                startIndex = target.FindArrayIndex(targetIndex);
                                if (startIndex < 0)
                                {
                                    startIndex = ~startIndex;
                                }
                                endIndex = target.FindArrayIndex(targetIndex + length - 1);
                                if (endIndex >= 0)
                                {
                                    endIndex++;
                                }
                                else
                                {
                                    endIndex = ~endIndex;
                                }
                            }
                            else
                            {
                                startIndex = 0;
                                endIndex = 0;
                            }

                            // arrayLength is the target's slot span after the copy, reaching the
                            // larger of its last entry and the range end. remainCount is the
                            // number of target entries outside the range.
                            int arrayLength = target.v_count == 0 ?
                                targetIndex + length - target.v_offset :
                                Math.Max(target.v_arrayIndices[target.v_count - 1], targetIndex + length - 1) - target.v_offset + 1;
                            int remainCount = target.v_count - (endIndex - startIndex);
                            // First a cheap test that assumes every copied slot is non-empty
                            // (remainCount + length); if sequence mode already wins, convert
                            // without scanning the source.
                            if (canConvert &&
                                (target.v_offset == 0 || arrayLength == 0 || arrayLength > 0 && ShouldConvertToSequenceMode(arrayLength, remainCount + length)))
                            {
                                target.ToSequenceArray(arrayLength);
                                canConvert = false;
                                continue;
                            }

                            // Collect the source slots that hold items; for value types every slot
                            // in range counts.
                            var nonEmptyIndices = new List<int>();
                            int copyEnd = Math.Min(sourceOffset + length, v_count);
                            if (IsReferenceType)
                            {
                                for (int i = sourceOffset; i < copyEnd; i++)
                                {
                                    if (v_items[i] != null)
                                    {
                                        nonEmptyIndices.Add(i);
                                    }
                                }
                            }
                            else
                            {
                                for (int i = sourceOffset; i < copyEnd; i++)
                                {
                                    if (!Object.Equals(v_items[i], null))
                                    {
                                        nonEmptyIndices.Add(i);
                                    }
                                }
                            }

                            int count = nonEmptyIndices.Count;
                            // Second test, this time with the exact count of items to copy.
                            if (canConvert &&
                                (target.v_offset == 0 || arrayLength > 0 && ShouldConvertToSequenceMode(arrayLength, remainCount + count)))
                            {
                                target.ToSequenceArray(arrayLength);
                                canConvert = false;
                                continue;
                            }

                            // Resize the replaced run to exactly count entries, then write the
                            // collected items with rebased indices; shift maps a source slot to an
                            // absolute target index. Example: sourceOffset 5 and targetIndex 1000
                            // give shift 995, so non-empty slot 7 is stored at index 1002.
                            ResizeDiscrete(target, startIndex, endIndex, count);
                            int shift = targetIndex - sourceOffset;
                            for (int i = 0; i < count; i++)
                            {
                                int itemIndex = nonEmptyIndices[i];
                                target.v_arrayIndices[startIndex] = itemIndex + shift;
                                target.v_items[startIndex] = v_items[itemIndex];
                                startIndex++;
                            }
                            return;
                        }
                        #endregion
                    }
                    else
                    {
                        #region Discrete source
                        // Discrete source: [startItem, endItem) becomes the run of source entries
                        // inside the source range. When both ends miss with the same insertion
                        // point, no entry lies in the range, and the target range is just emptied.
                        int startItem = FindArrayIndex(sourceIndex);
                        int endItem = FindArrayIndex(sourceIndex + length - 1);
                        if (startItem < 0)
                        {
                            if (endItem == startItem)
                            {
                                // nothing to copy in the range
                                if (target.v_count > 0)
                                {
                                    target.DeleteRange(targetIndex, length);
                                }
                                return;
                            }
                            startItem = ~startItem;
                        }
                        if (endItem >= 0)
                        {
                            endItem++;
                        }
                        else
                        {
                            endItem = ~endItem;
                        }

                        // Inside this do-while, continue jumps to the loop test. When the target
                        // is this block the loop then ends and the outer loop restarts with this
                        // block's new layout; for another block, the loop runs again against the
                        // converted target.
                        do
                        {
                            if (target.v_arrayIndices == null)
                            {
                                // Sequence target: an empty target, or one that would get a gap,
                                // may first become discrete. If it does, execution falls through
                                // to the discrete-target code in the same pass.
                                int targetOffset = targetIndex - target.v_offset;
                                bool converted = false;
                                if (canConvert && (target.v_count == 0 || targetOffset > target.v_count))
                                {
                                    int newCount = target.v_count + endItem - startItem;
                                    if (target.v_offset > 0 &&
                                        ShouldConvertToDiscreteMode(targetOffset + length, newCount))
                                    {
                                        target.ToDiscreteArray(newCount, 0, 0);
                                        canConvert = false;
                                        converted = true;
                                    }
                                }

                                if (!converted)
                                {
                                    // shift maps an absolute source index to a target slot, and
                                    // newLength is the slot after the last copied entry. The
                                    // target range is cleared first so source gaps become empty.
                                    // Example: sourceIndex 8200, targetIndex 16400 and target
                                    // offset 16384 give shift -8184, so source entry 8203 lands in
                                    // slot 19.
                                    int shift = targetIndex - sourceIndex - target.v_offset;
                                    int newLength = v_arrayIndices[endItem - 1] + shift + 1;
                                    if (targetOffset < target.v_items.Length)
                                    {
                                        Array.Clear(target.v_items, targetOffset, Math.Min(length, target.v_items.Length - targetOffset));
                                    }
                                    if (target.v_items.Length < newLength)
                                    {
                                        Array.Resize(ref target.v_items, ArrayHelper.GrowSize(newLength, DATA_LENGTH, target.v_items.Length));
                                    }
                                    for (int i = startItem; i < endItem; i++)
                                    {
                                        target.v_items[v_arrayIndices[i] + shift] = v_items[i];
                                    }
                                    if (target.v_count < newLength)
                                    {
                                        target.v_count = newLength;
                                    }
                                    return;
                                }
                            }

                            // Discrete target: [targetStart, targetEnd) is the run of target
                            // entries the copy replaces.
                            int targetStart, targetEnd;
                            if (target.v_count > 0)
                            {
                                targetStart = target.FindArrayIndex(targetIndex);
                                if (targetStart < 0)
                                {
                                    targetStart = ~targetStart;
                                }
                                targetEnd = target.FindArrayIndex(targetIndex + length - 1);
                                if (targetEnd >= 0)
                                {
                                    targetEnd++;
                                }
                                else
                                {
                                    targetEnd = ~targetEnd;
                                }
                            }
                            else
                            {
                                targetStart = 0;
                                targetEnd = 0;
                            }

                            // lastIndex becomes the highest absolute index the target would hold:
                            // the last copied index, or a surviving target entry beyond it.
                            int indexShift = targetIndex - sourceIndex;
                            int copyCount = endItem - startItem;
                            if (canConvert && copyCount > 0)
                            {
                                int lastIndex = v_arrayIndices[endItem - 1] + indexShift;
                                if (targetEnd >= target.v_count)
                                {
                                    if (targetStart > 0 && lastIndex < target.v_arrayIndices[targetStart - 1])
                                    {
                                        lastIndex = target.v_arrayIndices[targetStart - 1];
                                    }
                                }
                                else if (lastIndex < target.v_arrayIndices[target.v_count - 1])
                                {
                                    lastIndex = target.v_arrayIndices[target.v_count - 1];
                                }

                                // newLength is the span from target.v_offset to lastIndex, and
                                // targetLength is the current span. The target converts when it is
                                // the first block or sequence mode is cheaper, except when it is
                                // this block and its current span is longer than newLength.
                                if (lastIndex > 0)
                                {
                                    int newLength = lastIndex - (target.v_offset - 1);
                                    int targetLength = target.v_count == 0 ? 0 : target.v_arrayIndices[target.v_count - 1] - target.v_offset + 1;
                                    int remainCount = target.v_count - (targetEnd - targetStart);
                                    if ((target.v_offset == 0 || ShouldConvertToSequenceMode(newLength, remainCount + copyCount)) &&
                                        !(object.ReferenceEquals(target, this) && targetLength > newLength))
                                    {
                                        // The larger span is used, so no existing entry falls
                                        // outside the new array.
                                        target.ToSequenceArray(Math.Max(targetLength, newLength));
                                        canConvert = false;
                                        continue;
                                    }
                                }
                            }

                            int removeCount = targetEnd - targetStart;
                            // Copy directly when the target is another block, or when it is this
                            // block with data moving to lower indices and an equal number of
                            // entries removed and added. In that case no resize shifts the source
                            // entries, and since targetStart <= startItem each write lands at or
                            // before the entry it reads.
                            if (!object.ReferenceEquals(target, this) || (sourceIndex > targetIndex && removeCount == copyCount))
                            {
                                if (removeCount != copyCount)
                                {
                                    // Open or close room so that exactly copyCount positions start
                                    // at targetStart.
                                    ResizeDiscrete(target, targetStart, targetEnd, copyCount);
                                }
                                Array.Copy(v_items, startItem, target.v_items, targetStart, copyCount);
                                for (int i = startItem; i < endItem; i++)
                                {
                                    target.v_arrayIndices[targetStart++] = v_arrayIndices[i] + indexShift;
                                }
                                return;
                            }

                            // Otherwise, for the same block, snapshot the source run first,
                            // because ResizeDiscrete moves entries inside these same arrays.
                            int[] indicesCopy = new int[copyCount];
                            Array.Copy(v_arrayIndices, startItem, indicesCopy, 0, copyCount);
                            T[] itemsCopy = new T[copyCount];
                            Array.Copy(v_items, startItem, itemsCopy, 0, copyCount);

                            if (removeCount != copyCount)
                            {
                                ResizeDiscrete(target, targetStart, targetEnd, copyCount);
                            }

                            Array.Copy(itemsCopy, 0, target.v_items, targetStart, copyCount);
                            for (int i = 0; i < copyCount; i++)
                            {
                                target.v_arrayIndices[targetStart++] = indicesCopy[i] + indexShift;
                            }
                            return;
                        } while (!object.ReferenceEquals(this, target));
                        #endregion
                    }
                }
            }

            /// <summary>
            /// Makes the run [startDataIndex, endDataIndex) of array's entries exactly length
            /// positions long, moving later entries in both arrays and updating v_count; the caller
            /// then fills the run. Growing reallocates both arrays to the same length when needed,
            /// and freed tail positions are not cleared. Example: count 6, run [2, 5) and length 1
            /// move entry 5 to position 3, and the count becomes 4.
            /// </summary>
            private static void ResizeDiscrete(SparseArrayBlock array, int startDataIndex, int endDataIndex, int length)
            {
                int delta = endDataIndex - startDataIndex;
                if (length < delta)
                {
                    int removeCount = delta - length;
                    if (endDataIndex < array.v_count)
                    {
                        int moveLength = array.v_count - endDataIndex;
                        Array.Copy(array.v_arrayIndices, endDataIndex, array.v_arrayIndices, startDataIndex + length, moveLength);
                        Array.Copy(array.v_items, endDataIndex, array.v_items, startDataIndex + length, moveLength);
                    }
                    array.v_count -= removeCount;
                }
                else if (length > delta)
                {
                    int addCount = length - delta;
                    int elementCount = array.v_count + addCount;
                    if (array.v_arrayIndices.Length < elementCount)
                    {
                        Array.Resize(ref array.v_arrayIndices, ArrayHelper.GrowSize(elementCount, DATA_LENGTH, array.v_arrayIndices.Length));
                        Array.Resize(ref array.v_items, array.v_arrayIndices.Length);
                    }
                    if (endDataIndex < array.v_count)
                    {
                        int moveLength = array.v_count - endDataIndex;
                        Array.Copy(array.v_arrayIndices, endDataIndex, array.v_arrayIndices, endDataIndex + addCount, moveLength);
                        Array.Copy(array.v_items, endDataIndex, array.v_items, endDataIndex + addCount, moveLength);
                    }
                    array.v_count = elementCount;
                }
            }

            /// <summary>
            /// Switches to sequence mode with newArrayLength used slots, where newArrayLength must
            /// reach past the last entry's slot. An empty block just drops its index array.
            /// </summary>
            public void ToSequenceArray(int newArrayLength)
            {
                if (v_count == 0)
                {
                    this.v_arrayIndices = null;
                    return;
                }

                // When the span equals the entry count, the ascending distinct entries fill slots
                // 0..count-1 exactly, so v_items is already laid out by slot and only the index
                // array is dropped. The array is then halved while it holds at least twice the
                // count, and rounded up to a multiple of 4. Example: length 64 and count 10 go 64
                // -> 32 -> 16.
                if (newArrayLength == this.v_count)
                {
                    this.v_arrayIndices = null;
                    if (this.v_items.Length >= (newArrayLength << 1))
                    {
                        newArrayLength = this.v_items.Length;
                        do
                        {
                            newArrayLength = newArrayLength >> 1;
                        } while (newArrayLength >= (this.v_count << 1));
                        // round up to a multiple of 4 for array resize easily.
                        newArrayLength = (newArrayLength + 3) & ~3;
                        Array.Resize(ref this.v_items, newArrayLength);
                    }
                }
                else
                {
                    // Otherwise allocate a zeroed array rounded up to a multiple of 4 and place
                    // each entry at slot (index - v_offset); slots that get no entry stay
                    // default(T). Example: span 10 with entries 8192 and 8201 at v_offset 8192
                    // fill slots 0 and 9 of a 12-slot array.
                    var size = (newArrayLength + 3) & ~3;
                    var items = new T[size];
                    var offset = this.v_offset;
                    for (int i = 0; i < v_count; i++)
                    {
                        items[v_arrayIndices[i] - offset] = this.v_items[i];
                    }

                    this.v_arrayIndices = null;
                    this.v_items = items;
                    this.v_count = newArrayLength;
                }
            }

            /// <summary>
            /// Compacts a sequence-mode block into discrete mode in place, skipping slots
            /// [cutStart, cutStart + cutLength) so a delete and the conversion happen in one pass.
            /// arrayLength is an expected entry count that sizes the index array. Entries move down
            /// to position i within v_items, and i never overtakes the slot being read, so no
            /// second items array is needed.
            /// </summary>
            public void ToDiscreteArray(int arrayLength, int cutStart, int cutLength)
            {
                if (this.v_count == 0)
                {
                    this.v_arrayIndices = EmptyArray<int>.Instance;
                    return;
                }

                // Initial index capacity is 4 below 57, otherwise an eighth of arrayLength rounded
                // up; 100 gives (100 + 7) >> 3 = 13. The capacity grows later as needed.
                this.v_arrayIndices = new int[arrayLength < 57 ? 4 : (arrayLength + 7) >> 3];
                // A cut at slot 0 makes scanning start after it, and max bounds the first pass at
                // the cut start, or at v_count when there is no cut. Example: cutStart 0 and
                // cutLength 5 give startIndex 5 and max 0, so the first pass is empty and the
                // second resumes at 5.
                var startIndex = cutStart == 0 ? cutStart + cutLength : 0;
                int i = 0;
                int arrayIndex = startIndex;
                int max = cutLength == 0 ? this.v_count : cutStart;
                // In the leading run of non-empty slots only the indices are recorded. The first
                // empty slot is stepped over, and compaction continues after it.
                if (startIndex == 0)
                {
                    // leading items already stay at their slots
                    while (arrayIndex < max)
                    {
                        if (Object.Equals(v_items[arrayIndex], null))
                        {
                            arrayIndex++;
                            break;
                        }
                        if (i >= this.v_arrayIndices.Length)
                        {
                            var size = ArrayHelper.GrowSize(i + 1, DATA_LENGTH, this.v_arrayIndices.Length);
                            // When twice the proposed capacity would exceed v_items.Length, the
                            // capacity becomes v_items.Length instead.
                            if ((size << 1) > this.v_items.Length)
                            {
                                size = this.v_items.Length;
                            }
                            Array.Resize(ref this.v_arrayIndices, size);
                        }
                        this.v_arrayIndices[i++] = arrayIndex + v_offset;
                        arrayIndex++;
                    }
                }

                // Compact each remaining non-empty slot to position i, then jump over the cut
                // range and repeat up to v_count.
                while (true)
                {
                    while (arrayIndex < max)
                    {
                        if (!Object.Equals(v_items[arrayIndex], null))
                        {
                            if (i >= this.v_arrayIndices.Length)
                            {
                                var size = ArrayHelper.GrowSize(i + 1, DATA_LENGTH, this.v_arrayIndices.Length);
                                if ((size << 1) > this.v_items.Length)
                                {
                                    size = this.v_items.Length;
                                }
                                Array.Resize(ref this.v_arrayIndices, size);
                            }
                            this.v_arrayIndices[i] = arrayIndex + v_offset;
                            this.v_items[i] = this.v_items[arrayIndex];
                            i++;
                        }
                        arrayIndex++;
                    }

                    if (max >= this.v_count)
                    {
                        break;
                    }

                    // skip the cut range
                    arrayIndex = cutStart + cutLength;
                    max = this.v_count;
                }

                // Keep v_items the same length as v_arrayIndices, which the discrete code assumes
                // when it compares v_count with v_items.Length.
                if (this.v_arrayIndices.Length != this.v_items.Length)
                {
                    Array.Resize(ref this.v_items, this.v_arrayIndices.Length);
                }

                // Null leftover positions past the compacted entries so no references stay
                // reachable.
                if (IsReferenceType && this.v_items.Length > i)
                {
                    Array.Clear(this.v_items, i, this.v_items.Length - i);
                }
                this.v_count = i;
                // Positions have changed, so the lookup cache is invalidated.
                v_lastReturnedIndex = -1;
            }

            /// <summary>
            /// Copies this block rebased to start at offset. In discrete mode each entry index
            /// moves by (offset - v_offset); sequence slots are relative and need no change. Items
            /// go through ArrayHelper.Clone with v_count as the count. The clone's lookup cache
            /// starts at 0, which FindArrayIndex only uses while it is below v_count.
            /// </summary>
            internal SparseArrayBlock Clone(int offset)
            {
                SparseArrayBlock clone = new SparseArrayBlock();
                clone.v_offset = offset;
                clone.v_count = this.v_count;
                bool discreteMode = this.v_arrayIndices != null;
                if (discreteMode)
                {
                    int newOffset = offset - v_offset;
                    if (newOffset == 0)
                    {
                        clone.v_arrayIndices = ArrayHelper.Clone<int>(this.v_arrayIndices, this.v_count);
                    }
                    else
                    {
                        var clonedArray = new int[this.v_arrayIndices.Length];
                        for (int i = 0; i < this.v_count; i++)
                        {
                            clonedArray[i] = this.v_arrayIndices[i] + newOffset;
                        }
                        clone.v_arrayIndices = clonedArray;
                    }
                }
                clone.v_items = ArrayHelper.Clone<T>(this.v_items, this.v_count);
                return clone;
            }

            /// <summary>
            /// Shared by every empty block. It has no slots, so each write path replaces it with a
            /// larger array before storing a value.
            /// </summary>
            private static readonly T[] EmptyItems = new T[0];
        }
    }
}
