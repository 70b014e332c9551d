/*
 * Stores a set of non-negative integer indexes split into 65536-wide containers. index >> 16 picks
 * an entry of _containers, and the low 16 bits are the offset inside that container. Each
 * Container2 holds its offsets in one of four forms: Empty, Filled (every offset set, no array), a
 * sorted ushort list of at most 4096 entries, or a 65536-bit bitmap stored in 4096 ushorts. Its
 * set, clear, fill, union and intersect methods switch between these forms as the count crosses
 * those limits. The IndexBitmap methods split an absolute range at container boundaries into a
 * partial first container, whole middle containers and a partial last container, and they grow or
 * trim _containers and _containerCount to match. Copy, Insert, Remove, Move and Swap build their
 * result in a temporary IndexBitmap, clear the destination range, and fold the temporary's
 * containers back in through MergeContainer; set indexes can also be streamed in ascending order
 * into an IntervalBitmap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace GrapeCity.Spreadsheet
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed partial class IndexBitmap
    {
        /// <summary>
        /// Shared instance with no containers, built by the static constructor over the shared
        /// empty container array.
        /// </summary>
        internal static IndexBitmap EmptyInternal;
        /// <summary>
        /// Container forms. ModeIndexes keeps a sorted, duplicate-free list of offsets in
        /// Values[0.._count-1]. ModeBitmap keeps one bit per offset in a 4096-entry ushort array,
        /// with _count set bits. ModeFilled means all 65536 offsets are set and Values is null.
        /// ModeEmpty (0, which is also the default of a new struct) means no offset is set.
        /// </summary>
        const byte ModeIndexes = 3;
        const byte ModeBitmap = 2;
        const byte ModeFilled = 1;
        const byte ModeEmpty = 0;
        /// <summary>
        /// Each container covers 65536 consecutive indexes, so index &gt;&gt; 16 is the container
        /// number and index &amp; MaxOffset (65535) is the offset inside it.
        /// </summary>
        const int ContainerSize = 1 << 16;
        const int MaxOffset = ContainerSize - 1;
        /// <summary>
        /// MaxIndexCount is 65536 &gt;&gt; 4 = 4096, the most entries a list container holds;
        /// adding a 4097th distinct entry through Set turns the list into a bitmap.
        /// </summary>
        const int MaxIndexCount = ContainerSize >> 4;
        /// <summary>
        /// 4096 ushorts of 16 bits each give exactly one bit for each of the 65536 offsets.
        /// </summary>
        const int BitmapLength = MaxIndexCount;
        /// <summary>
        /// BlockCount is 256. The unrolled loops handle four ulongs (256 bits) per pass, so 256
        /// passes cover the whole bitmap, and the range loops also use it as the number of bits one
        /// four-word pass consumes.
        /// </summary>
        const int BlockCount = MaxIndexCount >> 4;
        /// <summary>
        /// The bitmap viewed as 1024 ulong words of 64 bits.
        /// </summary>
        const int BitmapWordCount = BitmapLength >> 2;

        private partial struct Container2
        {
            /// <summary>
            /// One of the four Mode constants; it decides how Values and _count are read.
            /// </summary>
            public byte Mode;
            /// <summary>
            /// Number of set offsets for the list and bitmap forms; GetItemCount ignores it for
            /// Empty and Filled and answers from Mode instead.
            /// </summary>
            internal int _count;
            /// <summary>
            /// Sorted offsets in list form, possibly with spare capacity past _count, or the
            /// 4096-ushort bitmap; null for Empty and Filled. Copying the struct copies only this
            /// reference, so both copies share one array.
            /// </summary>
            public ushort[] Values;

            /// <summary>
            /// Returns true when no offset in a..b (inclusive, a &lt;= b) is set. The bitmap case
            /// reads Values as ulongs: offset n is bit n &amp; 63 of word n &gt;&gt; 6, which
            /// matches the ushort view (bit n &amp; 15 of element n &gt;&gt; 4) and the uint view
            /// (bit n &amp; 31 of word n &gt;&gt; 5) under little-endian byte order, the layout
            /// every pointer cast in this struct depends on.
            /// </summary>
            [SecuritySafeCritical]
            public unsafe bool ContainsNoneInRange(ushort a, ushort b)
            {
                switch (this.Mode)
                {
                    case ModeBitmap:
                        // startOffset and endOffset are the 64-bit words holding a and b;
                        // startOffset2 and endOffset2 are the bit positions inside those words.
                        // For example, a = 70 and b = 200 give words 1 and 3 and bits 6 and 8.
                        var startOffset = a >> 6;
                        var endOffset = b >> 6;
                        var startOffset2 = a & 63;
                        var endOffset2 = b & 63;

                        // fixed pins Values so the ulong pointer stays valid during the scan.
                        fixed (ushort* p = this.Values)
                        {
                            var p2 = (ulong*)p + startOffset;
                            if (startOffset == endOffset)
                            {
                                // Same word: shifting left by 63 - endBit drops bits above b, then
                                // shifting right by startBit + 63 - endBit drops bits below a. For
                                // a = 3, b = 5 the word goes left by 58 and right by 61, leaving
                                // only bits 3..5 to test.
                                endOffset2 = 63 - endOffset2;
                                if (((*p2 << endOffset2) >> (startOffset2 + endOffset2)) != 0)
                                    return false;
                            }
                            else
                            {
                                // A first word that starts mid-word is tested on its own: (w >> s)
                                // << s clears the bits below a. The pointer then moves on, and
                                // startOffset follows so that the loop length below stays correct.
                                if (startOffset2 != 0)
                                {
                                    if (((*p2 >> startOffset2) << startOffset2) != 0)
                                        return false;
                                    p2++;
                                    startOffset++;
                                }
                                // Every word strictly between the first and last must be zero; p4
                                // stops the loop at the last word, which is handled after it.
                                for (var p4 = p2 + (endOffset - startOffset); p2 != p4; p2++)
                                {
                                    if (*p2 != 0)
                                        return false;
                                }
                                // When b is bit 63 the last word counts in full; otherwise
                                // shifting left and then right by 63 - endBit keeps only bits
                                // 0..endBit.
                                if (endOffset2 == 63)
                                {
                                    if (*p2 != 0)
                                        return false;
                                }
                                else
                                {
                                    endOffset2 = 63 - endOffset2;
                                    if (((*p2 << endOffset2) >> endOffset2) != 0)
                                        return false;
                                }
                            }
                        }
                        return true;

                    // FindRange reports a found value as its position and a missing one as the
                    // complement of its insertion point. The range is empty only when neither end
                    // is present and both would be inserted at the same slot, so no list entry
                    // falls between a and b.
                    case ModeIndexes:
                        int startIndex, endIndex;
                        FindRange(this.Values, this._count, a, b, out startIndex, out endIndex);
                        return (startIndex < 0 && endIndex < 0 && startIndex == endIndex);

                    // A Filled container has the whole range set; Empty falls out of the switch
                    // and reports nothing set.
                    case ModeFilled:
                        return false;
                }
                return true;
            }

            /// <summary>
            /// Returns true when every offset in a..b is set; Empty falls out of the switch and
            /// returns false.
            /// </summary>
            [SecuritySafeCritical]
            public unsafe bool ContainsAllInRange(ushort a, ushort b)
            {
                switch (this.Mode)
                {
                    case ModeFilled:
                        return true;
                    case ModeIndexes:
                        var count = this._count;
                        // List case: entries are sorted and unique, so a..b are all present
                        // exactly when a is found at i and the entry b - a places later equals b.
                        // For list [10,11,12] with a = 10 and b = 12, i = 0 and slot 2 holds 12.
                        int i = Array.BinarySearch(this.Values, 0, count, a);
                        if (i < 0) return false;

                        i += b - a;
                        return i < count && this.Values[i] == b;
                    case ModeBitmap:
                        int startOffset = a >> 6;
                        int endOffset = b >> 6;
                        int startOffset2 = a & 63;
                        int endOffset2 = b & 63;

                        fixed (ushort* p = this.Values)
                        {
                            var p2 = (ulong*)p + startOffset;
                            if (startOffset == endOffset)
                            {
                                endOffset2 = 63 - endOffset2;
                                // Mask of bits startBit..endBit in one word: all ones shifted left
                                // by 63 - endBit, right by startBit + 63 - endBit, and back left
                                // by startBit. For a = 3 and b = 5 this is 0b111000, and the word
                                // must contain all of it.
                                var v = ulong.MaxValue << endOffset2 >> (startOffset2 + endOffset2) << startOffset2;
                                if ((*p2 & v) != v)
                                    return false;
                            }
                            else
                            {
                                if (startOffset2 != 0)
                                {
                                    // Mask of the first word from a's bit to the top of the word;
                                    // every bit under it must be set.
                                    var v = ulong.MaxValue >> startOffset2 << startOffset2;
                                    if ((*p2 & v) != v)
                                        return false;
                                    p2++;
                                    startOffset++;
                                }
                                // Whole middle words must equal all ones; endPointer is the last
                                // word, which is checked separately.
                                var endPointer = p2 + (endOffset - startOffset);
                                for (; p2 < endPointer; p2++)
                                {
                                    if (*p2 != ulong.MaxValue)
                                        return false;
                                }
                                // Last word: bits 0..endBit must be set, or the whole word when
                                // endBit is 63.
                                if (endOffset2 == 63)
                                {
                                    if (*p2 != ulong.MaxValue)
                                        return false;
                                }
                                else
                                {
                                    endOffset2 = 63 - endOffset2;
                                    var v = ulong.MaxValue << endOffset2 >> endOffset2;
                                    if ((*p2 & v) != v)
                                        return false;
                                }
                            }
                        }
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Binary search over only the first _count entries, because Values may carry unused
            /// capacity after them.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            internal bool ContainsUncompressedIndexes(ushort index)
            {
                return Array.BinarySearch(this.Values, 0, this._count, index) >= 0;
            }

            /// <summary>
            /// Tests bit index &amp; 15 of ushort element index &gt;&gt; 4.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            internal bool ContainsUncompressedBitmap(ushort index)
            {
                return (this.Values[index >> 4] & (1 << (index & 15))) != 0;
            }

            /// <summary>
            /// Runs two binary searches over the sorted list a[0..b-1]. e receives the position of
            /// c and f the position of d, each as a plain index when found or as the bitwise
            /// complement of the insertion point, the convention of Array.BinarySearch. Callers
            /// pass c &lt;= d. With b = 0 both loops are skipped and e = f = ~0 = -1.
            /// </summary>
            private void FindRange(ushort[] a, int b, ushort c, ushort d, out int e, out int f)
            {
                int startIndex1 = 0, startIndex2 = 0;
                int endIndex1 = b - 1, endIndex2 = endIndex1;
                int first = 0;
                bool found = false;
                while (startIndex1 <= endIndex1)
                {
                    int middle = (startIndex1 + endIndex1) >> 1;
                    var value = a[middle];
                    if (value == c)
                    {
                        startIndex2 = first = middle;
                        found = true;
                        break;
                    }
                    // Probes above c also bound the later search for d: a value >= d puts d at or
                    // before middle (endIndex2), and a smaller value puts it after middle
                    // (startIndex2).
                    if (value < c)
                        startIndex1 = middle + 1;
                    else
                    {
                        endIndex1 = middle - 1;
                        if (value >= d)
                            endIndex2 = middle;
                        else
                            startIndex2 = middle;
                    }
                }
                // c absent: its insertion point is startIndex1, and d, being at least c, cannot
                // lie before that point, so the second search starts there at the earliest.
                if (!found)
                {
                    first = ~startIndex1;
                    if (startIndex2 < startIndex1)
                        startIndex2 = startIndex1;
                }
                e = first;

                // Ordinary binary search for d inside the window narrowed by the first search.
                while (startIndex2 <= endIndex2)
                {
                    int middle = (startIndex2 + endIndex2) >> 1;
                    var value = a[middle];
                    if (value == d)
                    {
                        f = middle;
                        return;
                    }
                    if (value < d)
                        startIndex2 = middle + 1;
                    else
                        endIndex2 = middle - 1;
                }

                // d absent: the complement of the slot where d would be inserted.
                f = ~startIndex2;
            }

            /// <summary>
            /// Adds index to a list container; an index already present leaves it unchanged. At
            /// 4096 entries a new index converts the container to a bitmap holding 4097 bits
            /// instead.
            /// </summary>
            internal void SetUncompressedIndexes(ushort index)
            {
                var array = this.Values;
                var num = this._count;
                int index2 = Array.BinarySearch(array, 0, num, index);
                if (index2 < 0)
                {
                    if (num == MaxIndexCount)
                    {
                        // Full list: rebuild it as a bitmap, then set the new bit in ushort
                        // element index >> 4.
                        var array2 = IndexesToBitmap(array, num);
                        this.Values = array2;
                        array2[index >> 4] |= (ushort)((ushort)1 << (index & 15));
                        this._count = num + 1;
                        this.Mode = ModeBitmap;
                        return;
                    }
                    // Turns the failed search result into the insertion point.
                    index2 = ~index2;
                    if (num == array.Length)
                    {
                        // Array full: grow to at least 4 slots and at most MaxIndexCount, from
                        // min(NextLargestPowerOf2(num), 2 * num). The prefix and suffix are copied
                        // around the gap at index2, and the new value fills the gap.
                        var array3 = new ushort[Math.Max(4, Math.Min(MaxIndexCount, Math.Min(MathHelper.NextLargestPowerOf2(num), num << 1)))];
                        if (index2 != 0)
                            Array.Copy(array, array3, index2);

                        if (index2 != num)
                            Array.Copy(array, index2, array3, index2 + 1, num - index2);

                        array3[index2] = index;
                        this.Values = array3;
                    }
                    else
                    {
                        // Spare capacity: move the entries from index2 up by one in place
                        // (Array.Copy copes with the overlap), then write the new value.
                        if (index2 != num)
                            Array.Copy(array, index2, array, index2 + 1, num - index2);

                        array[index2] = index;
                    }

                    this._count = num + 1;
                }
            }

            /// <summary>
            /// Sets index in a bitmap container. A bit that is already set changes nothing. Setting
            /// the 65536th bit (when the count is already MaxOffset = 65535) switches the container
            /// to Filled and drops the array instead of writing the bit.
            /// </summary>
            internal void SetUncompressedBitmap(ushort index)
            {
                // The mask is taken before index is reduced to its ushort element number, because
                // the same variable is reused.
                var mask = (ushort)((ushort)1 << (index & 15));
                index = (ushort)(index >> 4);

                var array = this.Values;
                if ((array[index] & mask) != 0)
                    return;

                int num = this._count;
                if (num == MaxOffset)
                {
                    this.Values = null;
                    this.Mode = ModeFilled;
                    return;
                }
                array[index] |= mask;
                this._count = num + 1;
            }

            /// <summary>
            /// First entry of an Empty container: a list with capacity 4 and one used slot, so the
            /// next three Sets insert without reallocating.
            /// </summary>
            internal void SetEmptyMode(ushort index)
            {
                this.Values = new ushort[4] { index, 0, 0, 0 };
                this._count = 1;
                this.Mode = ModeIndexes;
            }

            /// <summary>
            /// Clearing one offset of a Filled container: build an all-ones bitmap with 1024 ulong
            /// writes, clear the one bit, and record a count of 65535.
            /// </summary>
            [SecuritySafeCritical]
            internal unsafe void ClearFilledMode(ushort index)
            {
                var array = new ushort[BitmapLength];
                fixed (ushort* p1 = array)
                {
                    ulong* p2 = (ulong*)p1;
                    for (int i = 0; i < BitmapWordCount; i++)
                    {
                        p2[i] = ulong.MaxValue;
                    }
                }
                array[index >> 4] &= (ushort)~(1 << (index & 15));
                this.Values = array;
                this._count = MaxOffset;
                this.Mode = ModeBitmap;
            }

            /// <summary>
            /// Removes index from a list. It returns true only when index was the only entry, and
            /// in that case the list and _count are left untouched; the caller must empty the
            /// container (IndexBitmap.Clear(int) does so through ClearContainer). A missing index
            /// changes nothing and returns false.
            /// </summary>
            internal bool ClearUncompressedIndexes(ushort index)
            {
                var array = this.Values;
                var num = this._count;
                var index2 = Array.BinarySearch(array, 0, num, index);
                if (index2 >= 0)
                {
                    if (num == 1)
                    {
                        return true;
                    }
                    num--;
                    // Closes the gap by moving later entries down one slot; this is skipped when
                    // the removed entry was the last.
                    if (index2 != num)
                        Array.Copy(array, index2 + 1, array, index2, num - index2);

                    this._count = num;
                }
                return false;
            }

            /// <summary>
            /// Clears index in a bitmap; a bit that is already clear changes nothing.
            /// </summary>
            internal void ClearUncompressedBitmap(ushort index)
            {
                var mask = (ushort)(1 << (index & 15));
                index = (ushort)(index >> 4);

                var array = this.Values;
                if ((array[index] & mask) == 0)
                    return;

                int num = this._count;
                array[index] &= (ushort)~mask;
                // When the count before clearing is 4095, the 4094 remaining bits move into a list
                // sized exactly 4094, because BitmapToIndexes is given the count. At any other
                // count the container stays a bitmap and only _count drops.
                if (num == 4095)
                {
                    num--;
                    var array2 = BitmapToIndexes(array, ref num);
                    this.Values = array2;

                    this.Mode = ModeIndexes;
                    this._count = num;
                    return;
                }
                this._count = num - 1;
            }

            /// <summary>
            /// In-place union this |= a. A Filled this is left as it is (default branch), and an
            /// Empty this becomes a copy of a unless a is Empty too. A bitmap this absorbs a list a
            /// without changing a.
            /// </summary>
            [SecuritySafeCritical]
            public unsafe void UnionWith(ref Container2 a)
            {
                int count;
                switch (this.Mode)
                {
                    case ModeBitmap:
                        switch (a.Mode)
                        {
                            case ModeBitmap:
                                // Bitmap with bitmap: OR all 1024 words four at a time and count
                                // the set bits of the results as they are written, so no second
                                // pass is needed.
                                count = 0;

                                fixed (ushort* src = a.Values)
                                fixed (ushort* dest = this.Values)
                                {
                                    var containerWord_left = (ulong*)dest;
                                    var containerWord_right = (ulong*)src;

                                    for (int i = 0; i < BlockCount; i++)
                                    {
                                        var v1 = *containerWord_left | *containerWord_right;
                                        var v2 = containerWord_left[1] | containerWord_right[1];
                                        var v3 = containerWord_left[2] | containerWord_right[2];
                                        var v4 = containerWord_left[3] | containerWord_right[3];
                                        count += MathHelper.PopCnt(v1) + MathHelper.PopCnt(v2) + MathHelper.PopCnt(v3) + MathHelper.PopCnt(v4);

                                        *containerWord_left = v1;
                                        containerWord_left[1] = v2;
                                        containerWord_left[2] = v3;
                                        containerWord_left[3] = v4;
                                        containerWord_left += 4;
                                        containerWord_right += 4;
                                    }
                                }

                                // 65536 set bits means every offset is set, so the container
                                // becomes Filled and frees its array.
                                if (count == ContainerSize)
                                {
                                    this.ToFilledMode();
                                    return;
                                }

                                this._count = count;
                                return;

                            case ModeIndexes:
                                count = this._count;
                                // List into bitmap: set each listed bit in this bitmap, with
                                // AddIndexesToBitmap updating the count.
                                AddIndexesToBitmap(this.Values, ref count, a.Values, a._count);

                                if (count == ContainerSize)
                                {
                                    this.ToFilledMode();
                                    return;
                                }
                                this._count = count;
                                return;

                            case ModeFilled:
                                this.ToFilledMode();
                                return;
                        }
                        return;

                    case ModeIndexes:
                        switch (a.Mode)
                        {
                            case ModeBitmap:
                                // List this, bitmap a: start from a copy of a's bitmap so that a
                                // is not changed, add this list's entries, and switch this to
                                // bitmap form.
                                count = a._count;

                                var array = GrapeCity.CalcEngine.ArrayHelper.Clone(a.Values, 0, BitmapLength);
                                AddIndexesToBitmap(array, ref count, this.Values, this._count);
                                this.Values = array;
                                this._count = count;
                                this.Mode = ModeBitmap;
                                return;
                            case ModeIndexes:
                                int newArrayLength;
                                // Two lists: merge them into a new sorted array. If the union has
                                // at most MaxIndexCount entries it stays a list. The merge buffer
                                // is sized to both inputs, so when that buffer is longer than
                                // MaxIndexCount it is cut to the exact length, keeping list
                                // capacity within the limit.
                                var array2 = MergeIndexes(this.Values, this._count, a.Values, 0, a._count, out newArrayLength);
                                if (newArrayLength <= MaxIndexCount)
                                {
                                    if (array2.Length <= MaxIndexCount)
                                        this.Values = array2;
                                    else
                                        this.Values = GrapeCity.CalcEngine.ArrayHelper.Clone(array2, 0, newArrayLength);

                                    this._count = newArrayLength;
                                    return;
                                }

                                // More than 4096 entries: build a bitmap from the merged list.
                                this.Values = this.IndexesToBitmap(array2, newArrayLength);
                                this._count = newArrayLength;
                                this.Mode = ModeBitmap;
                                return;
                            case ModeFilled:
                                this.ToFilledMode();
                                return;
                        }
                        return;

                    case ModeEmpty:
                        break;

                    default:
                        return;
                }

                // Reached only when this is Empty; an Empty a leaves it Empty.
                if (a.Mode != ModeEmpty)
                    a.CopyTo(ref this);
            }

            /// <summary>
            /// Unions only offsets b..c (b &lt;= c) of a into this; offsets outside the range keep
            /// this container's own state. The dispatch has the same shape as UnionWith.
            /// </summary>
            [SecuritySafeCritical]
            public unsafe void UnionRangeWith(ref Container2 a, ushort b, ushort c)
            {
                switch (this.Mode)
                {
                    case ModeBitmap:
                        switch (a.Mode)
                        {
                            case ModeBitmap:
                            {
                                // num is the range length in bits. For ranges of at least half a
                                // container (32768 bits) the words are ORed and the whole bitmap
                                // is recounted once. Shorter ranges instead count this bitmap's
                                // bits in the range before and after the OR and adjust _count by
                                // the difference.
                                int num = c - b + 1;

                                if (num >= (ContainerSize >> 1))
                                {
                                    fixed (ushort* src = a.Values)
                                    fixed (ushort* dest = this.Values)
                                    {
                                        // Both pointers start at the word holding b, because
                                        // source and destination use the same offsets.
                                        int startOffset = b >> 6;
                                        var containerWord_right = (ulong*)src + startOffset;
                                        var containerWord_left = (ulong*)dest + startOffset;

                                        int startOffset2 = b & 63;
                                        // The range starts mid-word; rightLength is the number of
                                        // bits from b to the top of that word.
                                        if (startOffset2 != 0)
                                        {
                                            int rightLength = 64 - startOffset2;
                                            // The range ends inside the first word. leftLength is
                                            // the number of bits above c, and the shifts keep only
                                            // bits b..c of a's word. For b = 3 and c = 5: num = 3
                                            // and leftLength = 58, so bits 3..5 are kept.
                                            if (num < rightLength)
                                            {
                                                int leftLength = 64 - (startOffset2 + num);
                                                var v = *containerWord_right << leftLength >> (leftLength + startOffset2) << startOffset2;
                                                *containerWord_left |= v;
                                                return;
                                            }
                                            // Otherwise take a's bits from b to the top of the
                                            // word and move on; num now counts the bits still to
                                            // copy.
                                            var v0 = *containerWord_right >> startOffset2 << startOffset2;
                                            num -= rightLength;
                                            *containerWord_left |= v0;
                                            containerWord_left++;
                                            containerWord_right++;
                                        }

                                        // Four whole words (BlockCount = 256 bits) per pass while
                                        // that many bits remain.
                                        while (num >= BlockCount)
                                        {
                                            var v1 = *containerWord_left | *containerWord_right;
                                            var v2 = containerWord_left[1] | containerWord_right[1];
                                            var v3 = containerWord_left[2] | containerWord_right[2];
                                            var v4 = containerWord_left[3] | containerWord_right[3];

                                            *containerWord_left = v1;
                                            containerWord_left[1] = v2;
                                            containerWord_left[2] = v3;
                                            containerWord_left[3] = v4;
                                            containerWord_left += 4;
                                            containerWord_right += 4;
                                            num -= BlockCount;
                                        }

                                        // Then single whole words of 64 bits.
                                        while (num >= 64)
                                        {
                                            var v = *containerWord_left | *containerWord_right;
                                            *containerWord_left = v;

                                            containerWord_left++;
                                            containerWord_right++;
                                            num -= 64;
                                        }

                                        // The remaining 1..63 bits are the low bits of the next
                                        // word: shifting left and then right by 64 - num keeps
                                        // bits 0..num-1. For num = 5 that is bits 0..4.
                                        if (num != 0)
                                        {
                                            int shiftCount = 64 - num;
                                            var v = *containerWord_right << shiftCount >> shiftCount;
                                            *containerWord_left |= v;
                                        }

                                        // Full recount of all 1024 words after a large-range OR.
                                        this._count = this.PopCnt(dest);
                                    }
                                    return;
                                }

                                // Bits of this bitmap already set within b..c. They are subtracted
                                // below so that _count grows only by newly set bits.
                                var numOfItems2 = this.CountBits(this.Values, b, c);
                                int numOfItems;
                                fixed (ushort* src = a.Values)
                                fixed (ushort* dest = this.Values)
                                {
                                    int startOffset = b >> 6;
                                    var containerWord_right = (ulong*)src + startOffset;
                                    var containerWord_left = (ulong*)dest + startOffset;

                                    int startOffset2 = b & 63;
                                    if (startOffset2 != 0)
                                    {
                                        int rightLength = 64 - startOffset2;
                                        if (num < rightLength)
                                        {
                                            int leftLength = 64 - (startOffset2 + num);
                                            var v = *containerWord_right << leftLength >> (leftLength + startOffset2) << startOffset2;
                                            var current = *containerWord_left | v;
                                            *containerWord_left = current;
                                            // numOfItems counts the result's set bits inside the
                                            // range only, using the same shifts that built the
                                            // extraction mask.
                                            numOfItems = MathHelper.PopCnt(current << leftLength >> (leftLength + startOffset2) << startOffset2);
                                            this._count += numOfItems - numOfItems2;
                                            return;
                                        }
                                        var v0 = *containerWord_right >> startOffset2 << startOffset2;
                                        num -= rightLength;
                                        var current0 = *containerWord_left | v0;
                                        *containerWord_left = current0;
                                        numOfItems = MathHelper.PopCnt(current0 >> startOffset2 << startOffset2);
                                        containerWord_left++;
                                        containerWord_right++;
                                    }
                                    else
                                    {
                                        numOfItems = 0;
                                    }

                                    while (num >= BlockCount)
                                    {
                                        var current = *containerWord_left | *containerWord_right;
                                        var current2 = containerWord_left[1] | containerWord_right[1];
                                        var current3 = containerWord_left[2] | containerWord_right[2];
                                        var current4 = containerWord_left[3] | containerWord_right[3];

                                        *containerWord_left = current;
                                        containerWord_left[1] = current2;
                                        containerWord_left[2] = current3;
                                        containerWord_left[3] = current4;

                                        // The running count covers only whole words inside the
                                        // range, which lie entirely within b..c.
                                        numOfItems += MathHelper.PopCnt(current)
                                            + MathHelper.PopCnt(current2)
                                            + MathHelper.PopCnt(current3)
                                            + MathHelper.PopCnt(current4);
                                        containerWord_left += 4;
                                        containerWord_right += 4;
                                        num -= BlockCount;
                                    }

                                    while (num >= 64)
                                    {
                                        var current5 = *containerWord_left | *containerWord_right;
                                        *containerWord_left = current5;
                                        numOfItems += MathHelper.PopCnt(current5);
                                        containerWord_left++;
                                        containerWord_right++;
                                        num -= 64;
                                    }

                                    if (num != 0)
                                    {
                                        int num5 = 64 - num;
                                        var v = *containerWord_right << num5 >> num5;
                                        var current5 = *containerWord_left | v;
                                        *containerWord_left = current5;
                                        // The final partial word is counted only in its low num
                                        // bits, the part that belongs to the range.
                                        numOfItems += MathHelper.PopCnt(current5 << num5 >> num5);
                                    }
                                }
                                // New count = old count - bits previously in the range + bits now
                                // in the range.
                                this._count += numOfItems - numOfItems2;
                                return;
                            }

                            case ModeIndexes:
                            {
                                int num2, num3;
                                var array = a.Values;
                                var count = a._count;
                                // List a: turn FindRange's results into the first entry >= b
                                // (num2) and the last entry <= c (num3); a miss on c makes its
                                // insertion point minus one the last entry below c. If num2 >
                                // num3, no entry of a lies in the range. For a = [2,7,9], b = 3
                                // and c = 8: num2 = 1 and num3 = 1, so only 7 is added.
                                FindRange(array, count, b, c, out num2, out num3);
                                if (num2 < 0)
                                    num2 = ~num2;

                                if (num3 < 0)
                                    num3 = ~num3 - 1;

                                if (num2 > num3)
                                    return;

                                var num4 = this._count;
                                // Sets a's entries num2..num3 in this bitmap and updates the count
                                // through num4.
                                this.AddIndexRangeToBitmap(this.Values, ref num4, array, num2, num3);
                                this._count = num4;
                                return;
                            }
                            case ModeFilled:
                                this.ToFilledMode();
                                return;
                        }
                        return;

                    case ModeIndexes:
                        switch (a.Mode)
                        {
                            case ModeBitmap:
                            {
                                // List this, bitmap a: a fresh bitmap receives a's bits b..c at
                                // the same offsets, this list's entries are added on top, and the
                                // container switches to bitmap form.
                                var array = new ushort[BitmapLength];
                                this.CopyBitRange(a.Values, b, array, b, c - b + 1);

                                // Count of the copied bits, which AddIndexesToBitmap then
                                // increases for each new list entry.
                                int rightLength2 = this.CountBits(array, b, c);
                                this.AddIndexesToBitmap(array, ref rightLength2, this.Values, this._count);

                                this.Values = array;
                                this._count = rightLength2;
                                this.Mode = ModeBitmap;
                                return;
                            }
                            case ModeIndexes:
                            {
                                var array2 = a.Values;
                                int count = a._count;
                                int num;
                                int num2;
                                // Two lists: locate a's slice inside b..c as above and merge only
                                // that slice (num..num2, length num2 - num + 1) with this list,
                                // using the same size limits as UnionWith.
                                this.FindRange(array2, count, b, c, out num, out num2);
                                if (num < 0)
                                    num = ~num;

                                if (num2 < 0)
                                    num2 = ~num2 - 1;

                                if (num > num2)
                                    return;

                                int newArrayLength;
                                var array3 = MergeIndexes(this.Values, this._count, a.Values, num, num2 - num + 1, out newArrayLength);
                                if (newArrayLength <= MaxIndexCount)
                                {
                                    if (array3.Length <= MaxIndexCount)
                                        this.Values = array3;
                                    else
                                        this.Values = GrapeCity.CalcEngine.ArrayHelper.Clone(array3, 0, newArrayLength);

                                    this._count = newArrayLength;
                                    return;
                                }

                                this.Values = this.IndexesToBitmap(array3, newArrayLength);
                                this._count = newArrayLength;
                                this.Mode = ModeBitmap;
                                return;
                            }
                            case ModeFilled:
                                this.ToFilledMode();
                                return;
                        }
                        return;

                    case ModeEmpty:
                        break;

                    default:
                        return;
                }

                // An Empty this takes a's entries b..c through the CopyTo overload called with
                // source offset b, target offset b and length c - b + 1.
                if (a.Mode != ModeEmpty)
                    a.CopyTo(ref this, b, b, c - b + 1);
            }

            /// <summary>
            /// Sets this to the union of a and b without changing either; operator | calls it on
            /// new default containers. Both inputs Empty leaves this as it was. A Filled a or b, or
            /// a full bitmap union, makes this Filled.
            /// </summary>
            [SecuritySafeCritical]
            public unsafe void AssignUnion(ref Container2 a, ref Container2 b)
            {
                switch (a.Mode)
                {
                    case ModeBitmap:
                        switch (b.Mode)
                        {
                            case ModeBitmap:
                            {
                                var num = 0;
                                var array = new ushort[BitmapLength];
                                fixed (ushort* dest = array)
                                fixed (ushort* src2 = b.Values)
                                fixed (ushort* src = a.Values)
                                {
                                    var containerWord_left = (ulong*)dest;
                                    var containerWord_right = (ulong*)src;
                                    var containerWord_right2 = (ulong*)src2;
                                    // ptr marks the end of a's 1024 words. Each pass writes four
                                    // ORed words and stops once a's pointer reaches ptr, which
                                    // happens after 256 passes.
                                    var ptr = containerWord_right + BitmapWordCount;

                                    while (true)
                                    {
                                        var current = *containerWord_right | *containerWord_right2;
                                        var current2 = containerWord_right[1] | containerWord_right2[1];
                                        var current3 = containerWord_right[2] | containerWord_right2[2];
                                        var current4 = containerWord_right[3] | containerWord_right2[3];

                                        *containerWord_left = current;
                                        containerWord_left[1] = current2;
                                        containerWord_left[2] = current3;
                                        containerWord_left[3] = current4;

                                        num += MathHelper.PopCnt(current)
                                            + MathHelper.PopCnt(current2)
                                            + MathHelper.PopCnt(current3)
                                            + MathHelper.PopCnt(current4);

                                        containerWord_right += 4;
                                        if (containerWord_right == ptr)
                                            break;
                                        containerWord_right2 += 4;
                                        containerWord_left += 4;
                                    }
                                }

                                // 65536 bits in the union means every offset is set.
                                if (num == ContainerSize)
                                {
                                    this.Mode = ModeFilled;
                                    return;
                                }
                                this.Values = array;
                                this._count = num;
                                this.Mode = ModeBitmap;
                                return;
                            }
                            case ModeIndexes:
                            {
                                var num = a._count;
                                // ArrayHelper.Clone with BitmapLength yields a copy of a's bitmap,
                                // so adding b's list does not touch a.
                                this.Values = GrapeCity.CalcEngine.ArrayHelper.Clone(a.Values, BitmapLength);
                                this.AddIndexesToBitmap(this.Values, ref num, b.Values, b._count);
                                this._count = num;
                                this.Mode = ModeBitmap;
                                return;
                            }
                            case ModeFilled:
                                this.ToFilledMode();
                                return;
                            // b is Empty, so the union equals a.
                            default:
                                a.CopyTo(ref this);
                                return;
                        }

                    case ModeIndexes:
                        switch (b.Mode)
                        {
                            case ModeBitmap:
                            {
                                var count = b._count;
                                // Same as the case above with the roles swapped: b's bitmap is
                                // copied and a's list is added to the copy.
                                var storageArray = GrapeCity.CalcEngine.ArrayHelper.Clone(b.Values, BitmapLength);
                                this.AddIndexesToBitmap(storageArray, ref count, a.Values, a._count);

                                this.Values = storageArray;
                                this._count = count;
                                this.Mode = ModeBitmap;
                                return;
                            }
                            case ModeIndexes:
                            {
                                int newArrayLength;
                                // Two lists are merged as in UnionWith. Mode is also set here
                                // because this starts in some other state.
                                var array = this.MergeIndexes(a.Values, a._count, b.Values, 0, b._count, out newArrayLength);
                                if (newArrayLength <= MaxIndexCount)
                                {
                                    if (array.Length <= MaxIndexCount)
                                        this.Values = array;
                                    else
                                        this.Values = GrapeCity.CalcEngine.ArrayHelper.Clone(array, 0, newArrayLength);

                                    this._count = newArrayLength;
                                    this.Mode = ModeIndexes;
                                    return;
                                }

                                this.Values = this.IndexesToBitmap(array, newArrayLength);
                                this._count = newArrayLength;
                                this.Mode = ModeBitmap;
                                return;
                            }
                            case ModeFilled:
                                this.ToFilledMode();
                                return;

                            default:
                                a.CopyTo(ref this);
                                return;
                        }

                    case ModeEmpty:
                        if (b.Mode != ModeEmpty)
                        {
                            b.CopyTo(ref this);
                            return;
                        }
                        break;

                    // a Filled: the union is Filled whatever b holds.
                    default:
                        this.Mode = ModeFilled;
                        break;
                }
            }

            /// <summary>
            /// ANDs bitmap b into bitmap a in place over all 1024 words and returns how many bits
            /// remain set in a.
            /// </summary>
            [SecuritySafeCritical]
            private unsafe int AndBitmapsInPlace(ushort[] a, ushort[] b)
            {
                var num = 0;
                fixed (ushort* src2 = b)
                fixed (ushort* src = a)
                {
                    var containerWord_left = (ulong*)src;
                    var containerWord_right = (ulong*)src2;
                    var ptr = containerWord_left + BitmapWordCount;

                    while (true)
                    {
                        var current = *containerWord_left & *containerWord_right;
                        var current2 = containerWord_left[1] & containerWord_right[1];
                        var current3 = containerWord_left[2] & containerWord_right[2];
                        var current4 = containerWord_left[3] & containerWord_right[3];

                        *containerWord_left = current;
                        containerWord_left[1] = current2;
                        containerWord_left[2] = current3;
                        containerWord_left[3] = current4;

                        num += MathHelper.PopCnt(current)
                            + MathHelper.PopCnt(current2)
                            + MathHelper.PopCnt(current3)
                            + MathHelper.PopCnt(current4);

                        containerWord_left += 4;
                        if (containerWord_left == ptr)
                            break;
                        containerWord_right += 4;
                    }
                }
                return num;
            }

            /// <summary>
            /// Returns a new bitmap equal to a &amp; b without changing either input; c receives
            /// its number of set bits.
            /// </summary>
            [SecuritySafeCritical]
            private unsafe ushort[] AndBitmaps(ushort[] a, ushort[] b, out int c)
            {
                var num = 0;
                var array = new ushort[BitmapLength];
                fixed (ushort* dest = array)
                fixed (ushort* src = b)
                fixed (ushort* src2 = a)
                {
                    var containerWord_left = (ulong*)dest;
                    var containerWord_right = (ulong*)src;
                    var containerWord_right2 = (ulong*)src2;
                    var ptr = containerWord_right2 + BitmapWordCount;

                    while (true)
                    {
                        var current = *containerWord_right2 & *containerWord_right;
                        var current2 = containerWord_right2[1] & containerWord_right[1];
                        var current3 = containerWord_right2[2] & containerWord_right[2];
                        var current4 = containerWord_right2[3] & containerWord_right[3];

                        *containerWord_left = current;
                        containerWord_left[1] = current2;
                        containerWord_left[2] = current3;
                        containerWord_left[3] = current4;

                        num += MathHelper.PopCnt(current)
                            + MathHelper.PopCnt(current2)
                            + MathHelper.PopCnt(current3)
                            + MathHelper.PopCnt(current4);

                        containerWord_right2 += 4;
                        if (containerWord_right2 == ptr)
                            break;
                        containerWord_right += 4;
                        containerWord_left += 4;
                    }
                }

                c = num;
                return array;
            }

            /// <summary>
            /// Keeps the list entries b[0..c-1] whose bits are set in bitmap a, writing the d
            /// survivors in order into a new array. It returns null when none survive. The array is
            /// cut to d only when d is at most half of c, so its length may exceed d: with c = 10,
            /// d = 3 gives length 3, but d = 6 keeps length 10.
            /// </summary>
            private ushort[] IntersectBitmapWithIndexes(ushort[] a, ushort[] b, int c, out int d)
            {
                d = 0;
                var array = new ushort[c];
                for (int i = 0; i < c; i++)
                {
                    var num = b[i];
                    if ((a[num >> 4] & (1 << (num & 15))) != 0)
                        array[d++] = num;
                }

                if (d == 0) return null;

                if (d << 1 <= c)
                    Array.Resize(ref array, d);

                return array;
            }

            /// <summary>
            /// Sets the bits of entries c[0..d-1] in bitmap a (uint view, bit v &amp; 31 of word v
            /// &gt;&gt; 5) and updates its set-bit count b.
            /// </summary>
            [SecuritySafeCritical]
            private unsafe void AddIndexesToBitmap(ushort[] a, ref int b, ushort[] c, int d)
            {
                fixed (ushort* src = a)
                {
                    var containerWord = (uint*)src;
                    // With fewer than 256 entries each bit is tested before it is set, so b grows
                    // by one per newly set bit. With more entries the bits are set without
                    // testing, and b is recomputed by counting all 1024 words once.
                    if (d < BlockCount)
                    {
                        var num = b;
                        for (int i = 0; i < d; i++)
                        {
                            int index = c[i];
                            var mask = 1U << (index & 31);
                            if ((containerWord[index >> 5] & mask) == 0U)
                            {
                                containerWord[index >> 5] |= mask;
                                num++;
                            }
                        }
                        b = num;
                        return;
                    }
                    for (int i = 0; i < d; i++)
                    {
                        int index = c[i];
                        containerWord[index >> 5] |= 1U << (index & 31);
                    }
                    b = this.PopCnt(src);
                }
            }

            /// <summary>
            /// Same as AddIndexesToBitmap, but for the inclusive slice c[d..e] of a sorted list.
            /// </summary>
            [SecuritySafeCritical]
            private unsafe void AddIndexRangeToBitmap(ushort[] a, ref int b, ushort[] c, int d, int e)
            {
                fixed (ushort* src = a)
                {
                    var containerWord = (uint*)src;
                    var num2 = e - d + 1;
                    if (num2 < BlockCount)
                    {
                        var num = b;
                        for (int i = d; i <= e; i++)
                        {
                            int index = c[i];
                            var mask = 1U << (index & 31);
                            if ((containerWord[index >> 5] & mask) == 0U)
                            {
                                containerWord[index >> 5] |= mask;
                                num++;
                            }
                        }
                        b = num;
                        return;
                    }
                    for (int i = d; i <= e; i++)
                    {
                        int index = c[i];
                        containerWord[index >> 5] |= 1U << (index & 31);
                    }
                    b = this.PopCnt(src);
                }
            }

            /// <summary>
            /// Merges the sorted unique list a[0..b-1] with the slice c[d..d+e-1] into a new array
            /// of length b + e, writing each value once; f receives how many values were written.
            /// Both inputs must be non-empty, because the loop reads their first entries before any
            /// check. For a = [1,3] and c = [2,3,5], the loop emits 1, 2 and 3, a runs out, and 5
            /// is block-copied, giving f = 4.
            /// </summary>
            private ushort[] MergeIndexes(ushort[] a, int b, ushort[] c, int d, int e, out int f)
            {
                var array = new ushort[b + e];
                var startIndex1 = 0;
                var startIndex2 = d;
                var endIndex1 = b;
                var endIndex2 = d + e;
                var num = 0;
                while (true)
                {
                    var current = a[startIndex1];
                    var current2 = c[startIndex2];
                    if (current < current2)
                    {
                        array[num++] = current;
                        if (++startIndex1 == endIndex1)
                            break;
                    }
                    else if (current == current2)
                    {
                        array[num++] = current;
                        startIndex1++;
                        startIndex2++;
                        // Equal values are written once and advance both sides; either side
                        // running out ends the loop.
                        if (startIndex1 == endIndex1 || startIndex2 == endIndex2)
                            break;
                    }
                    else
                    {
                        array[num++] = current2;
                        if (++startIndex2 == endIndex2)
                            break;
                    }
                }

                // At most one side has entries left. BlockCopy counts bytes, hence the shifts by
                // one for 2-byte ushorts.
                if (startIndex1 != endIndex1)
                {
                    int arrayLength = b - startIndex1;
                    Buffer.BlockCopy(a, startIndex1 << 1, array, num << 1, arrayLength << 1);
                    f = num + arrayLength;
                    return array;
                }

                // Both sides ran out together, so nothing remains to copy.
                if (startIndex2 == endIndex2)
                {
                    f = num;
                    return array;
                }

                int otherArrayLength = endIndex2 - startIndex2;
                Buffer.BlockCopy(c, startIndex2 << 1, array, num << 1, otherArrayLength << 1);
                f = num + otherArrayLength;
                return array;
            }

            [SecuritySafeCritical]
            private unsafe ushort[] IntersectIndexes(ushort[] a, int b, ushort[] c, int d, out int e)
            {
                // The intersection can hold at most as many entries as the shorter list.
                var array = new ushort[Math.Min(b, d)];

                e = 0;
                fixed (ushort* src = array)
                {
                    fixed (ushort* src2 = a)
                    {
                        var ptr = src2 + b;
                        fixed (ushort* src3 = c)
                        {
                            var ptr2 = src3 + d;
                            var ptr3 = src2;
                            var ptr4 = src3;
                            // Two-pointer walk: the pointer at the smaller value advances, and
                            // equal values are written once while both pointers advance.
                            while (ptr3 != ptr && ptr4 != ptr2)
                            {
                                if (*ptr3 < *ptr4)
                                {
                                    ptr3++;
                                }
                                else if (*ptr3 == *ptr4)
                                {
                                    src[e++] = *ptr3;
                                    ptr3++;
                                    ptr4++;
                                }
                                else
                                {
                                    ptr4++;
                                }
                            }
                        }
                    }
                }

                return array;
            }

            /// <summary>
            /// Builds a bitmap from the sorted list a[0..b-1]. The list is read two ushorts at a
            /// time through a uint pointer: the low 16 bits are the earlier entry and the high 16
            /// bits the later one, under little-endian order. Each entry v sets bit v &amp; 31 of
            /// uint word v &gt;&gt; 5.
            /// </summary>
            [SecuritySafeCritical]
            private unsafe ushort[] IndexesToBitmap(ushort[] a, int b)
            {
                var array = new ushort[BitmapLength];
                fixed (ushort* src = array)
                {
                    var num = (uint*)src;
                    fixed (ushort* src2 = a)
                    {
                        var ptr = (uint*)src2;
                        var ptr2 = ptr + (b >> 1);
                        for (var ptr3 = ptr; ptr3 < ptr2; ptr3++)
                        {
                            var num2 = *ptr3;
                            num[(num2 & 65535U) >> 5] |= 1U << (int)(num2 & 31U);
                            num2 >>= 16;
                            num[num2 >> 5] |= 1U << (int)(num2 & 31U);
                        }

                        // With an odd count, the last entry sits right after the paired reads, at
                        // ptr2 read as a ushort.
                        if ((b & 1) != 0)
                        {
                            int num3 = *(ushort*)ptr2;
                            num[(num3 & MaxOffset) >> 5] |= 1U << (num3 & 31);
                        }
                    }
                }
                return array;
            }

            /// <summary>
            /// Lists the set bits of bitmap a as ascending offsets. b is either the known number of
            /// set bits, which sizes the result exactly, or -1. With -1 a 4096-entry array is
            /// filled and b receives the count, so the set bits must then number at most 4096.
            /// </summary>
            [SecuritySafeCritical]
            private unsafe ushort[] BitmapToIndexes(ushort[] a, ref int b)
            {
                fixed (ushort* src = a)
                {
                    var num = (uint*)src;
                    int num2 = 0;
                    // Skips leading zero uint words; an all-zero bitmap returns the shared empty
                    // array with b = 0.
                    while (num2 != (BitmapLength >> 1) && num[num2] == 0U)
                    {
                        num2++;
                    }

                    if (num2 == (BitmapLength >> 1))
                    {
                        b = 0;
                        return GrapeCity.CalcEngine.EmptyArray<ushort>.Instance;
                    }

                    // num3 is the offset of bit 0 of the current uint word and advances by 32 per
                    // word.
                    var num3 = (ushort)(num2 << 5);
                    var array = new ushort[b == -1 ? BitmapLength : b];
                    fixed (ushort* src2 = array)
                    {
                        ushort* ptr2 = src2;
                        for (; num2 < (BitmapLength >> 1); num2++)
                        {
                            var num4 = num[num2];
                            if (num4 != 0)
                            {
                                for (int bit = 0; bit < 32; bit++)
                                {
                                    if ((num4 & (1U << bit)) != 0)
                                        *ptr2++ = (ushort)(num3 + bit);
                                }
                            }
                            num3 += 32;
                        }

                        if (b == -1)
                        {
                            num3 = (ushort)(ptr2 - src2);
                            // With an unknown count, the array is cut to its used length when that
                            // is at most 2048, half of its 4096 slots.
                            if (num3 <= (BitmapLength >> 1))
                                Array.Resize(ref array, num3);

                            b = num3;
                        }
                    }
                    return array;
                }
            }

            /// <summary>
            /// Drops the array and resets the count; the container then reads as having no entries.
            /// </summary>
            internal void ToEmptyMode()
            {
                this.Mode = ModeEmpty;
                this._count = 0;
                this.Values = null;
            }

            /// <summary>
            /// All 65536 offsets set, which needs no array.
            /// </summary>
            internal void ToFilledMode()
            {
                this.Mode = ModeFilled;
                this._count = 0;
                this.Values = null;
            }

            /// <summary>
            /// Sets offsets index..index2 (index &lt;= index2) in one container by form; a Filled
            /// container needs nothing.
            /// </summary>
            internal void Fill(ushort index, ushort index2)
            {
                switch (this.Mode)
                {
                    case ModeIndexes:
                        this.FillUncompressedIndexes(index, index2);
                        return;
                    case ModeBitmap:
                        this.FillUncompressedBitmap(index, index2);
                        return;
                    case ModeEmpty:
                        this.FillEmptyMode(index, index2);
                        break;
                }
            }

            /// <summary>
            /// Empty container: a range of 4096 or more offsets becomes a bitmap, or Filled for the
            /// full 0..65535 range. A shorter range becomes a list of consecutive values; for
            /// example 10..12 gives [10,11,12] with count 3.
            /// </summary>
            internal void FillEmptyMode(ushort index, ushort index2)
            {
                int num = index2 - index + 1;
                if (num >= MaxIndexCount)
                {
                    if (index == 0 && index2 == MaxOffset)
                    {
                        this.Mode = ModeFilled;
                        return;
                    }
                    var array = new ushort[BitmapLength];
                    this.FillBitmapRange(array, index, index2);
                    this.Values = array;
                    this._count = num;
                    this.Mode = ModeBitmap;
                    return;
                }
                else
                {
                    var array2 = new ushort[num];
                    for (int i = 0; i < array2.Length; i++)
                    {
                        array2[i] = index++;
                    }
                    this.Values = array2;
                    this._count = num;
                    this.Mode = ModeIndexes;
                }
            }

            /// <summary>
            /// Sets bits b..c (inclusive) of bitmap a through its ulong view and leaves all other
            /// bits unchanged.
            /// </summary>
            [SecuritySafeCritical]
            private unsafe void FillBitmapRange(ushort[] a, ushort b, ushort c)
            {
                fixed (ushort* src = a)
                {
                    var containerWord = (ulong*)src;
                    int startOffset = b >> 6;
                    int endOffset = c >> 6;
                    int startOffset2 = b & 63;

                    if (startOffset == endOffset)
                    {
                        var endOffset2 = 63 - (c & 63);
                        // One-word mask: shifting left by startBit clears the bits below b, and
                        // shifting left and back right by 63 - endBit clears the bits above c. For
                        // b = 3 and c = 5 this sets bits 3..5.
                        var v = ulong.MaxValue << startOffset2 << endOffset2 >> endOffset2;
                        containerWord[startOffset] |= v;
                        return;
                    }

                    // A start in mid-word sets the bits from b to the top of that word.
                    if (startOffset2 != 0)
                    {
                        containerWord[startOffset] |= ulong.MaxValue << startOffset2;
                        startOffset++;
                    }

                    // Whole words between the first and last are set to all ones.
                    if (startOffset != endOffset)
                    {
                        int num3 = endOffset - startOffset;
                        var ptr2 = &containerWord[startOffset];
                        for (int i = 0; i < num3; i++)
                        {
                            ptr2[i] = ulong.MaxValue;
                        }
                    }

                    // The last word gets bits 0..endBit, by shifting all ones right by 63 -
                    // endBit.
                    var v2 = ulong.MaxValue >> (63 - (c & 63));
                    containerWord[endOffset] |= v2;
                }
            }

            /// <summary>
            /// Clears bits b..c of bitmap a through its ushort view. MaxOffset serves as the 16-bit
            /// all-ones mask; the int shifts may carry bits past bit 15, and the (ushort) casts
            /// drop them.
            /// </summary>
            private void ClearBitmapRange(ushort[] a, ushort b, ushort c)
            {
                var startOffset = b >> 4;
                var endOffset = c >> 4;
                if (startOffset == endOffset)
                {
                    // Same element: ones from b's bit upward ANDed with ones up to c's bit.
                    a[startOffset] &= (ushort)~((MaxOffset << (b & 15)) & (MaxOffset >> (15 - (c & 15))));
                    return;
                }
                int num = b & 15;
                if (num != 0)
                {
                    a[startOffset] &= (ushort)~(MaxOffset << num);
                    startOffset++;
                }
                // A last element that ends at bit 15 is cleared whole, by moving endOffset past it
                // so Array.Clear covers it.
                num = c & 15;
                if (num != 15)
                    a[endOffset] &= (ushort)~(MaxOffset >> (15 - num));
                else
                    endOffset++;

                if (startOffset < endOffset)
                {
                    Array.Clear(a, startOffset, endOffset - startOffset);
                }
            }

            /// <summary>
            /// Sets every offset index..index2 in a list container while keeping it sorted and
            /// unique. Existing entries inside the range are overwritten by the run of consecutive
            /// values, so the new count is old count - entries in range + range length.
            /// </summary>
            internal void FillUncompressedIndexes(ushort index, ushort index2)
            {
                var array = this.Values;
                var oldArrayLength = this._count;

                int index3, num3, index4;
                // num3 and index4 come back as found positions or as complements of insertion
                // points.
                this.FindRange(array, oldArrayLength, index, index2, out num3, out index4);

                int newArrayHasLength;
                int filledLength;
                if (num3 < 0)
                {
                    // index3 becomes the first slot at or above index, and index4 becomes the slot
                    // just past the last entry <= index2; their difference is how many existing
                    // entries lie in the range.
                    index3 = ~num3;
                    if (index4 < 0)
                    {
                        index4 = ~index4;
                        newArrayHasLength = index4 - index3;
                    }
                    else
                    {
                        index4++;
                        newArrayHasLength = index4 - index3;
                        // A negative difference means no entry lies inside the range, so the count
                        // is taken as zero and both slots are made equal.
                        if (newArrayHasLength < 0)
                        {
                            newArrayHasLength = 0;
                            index4 = index3;
                        }
                    }
                    filledLength = index2 - (int)index + 1;
                }
                else
                {
                    index3 = num3;
                    if (index4 < 0)
                        index4 = ~index4;
                    else
                    {
                        // Both ends present and the number of entries between them equals the
                        // range length: every offset is already set and nothing changes.
                        filledLength = index2 - (int)index + 1;
                        if ((index4 - num3) + 1 == filledLength)
                            return;

                        index4++;
                    }
                    newArrayHasLength = index4 - index3;
                    filledLength = index2 - (int)index + 1;
                }

                // num2 is the resulting count. For list [2,5,9] filled with 4..6: index3 = 1,
                // index4 = 2, one entry (5) lies in range, the range length is 3, num2 = 3 - 1 + 3
                // = 5, and the result is [2,4,5,6,9].
                var num2 = oldArrayLength - newArrayHasLength + filledLength;
                ushort[] storageArray;
                // 4096 or more entries: if that is all 65536 the container becomes Filled;
                // otherwise the old list becomes a bitmap and the range is set in it.
                if (num2 >= MaxIndexCount)
                {
                    if (num2 == ContainerSize)
                    {
                        this.ToFilledMode();
                        return;
                    }
                    storageArray = this.IndexesToBitmap(array, oldArrayLength);
                    this.FillBitmapRange(storageArray, index, index2);
                    this.Values = storageArray;
                    this._count = oldArrayLength - newArrayHasLength + filledLength;
                    this.Mode = ModeBitmap;
                    return;
                }

                // index5 is the slot where the entries after the range resume.
                int index5 = index3 + filledLength;
                if (num2 > array.Length)
                {
                    // Growing: the new capacity is at least num2, and otherwise twice the old
                    // length capped at MaxIndexCount. The prefix and tail are copied around the
                    // range before the range values are written. In the example above, a list of
                    // capacity 4 grows to 8.
                    storageArray = new ushort[Math.Max(num2, Math.Min(MaxIndexCount, array.Length << 1))];
                    if (index3 > 0)
                        Array.Copy(array, storageArray, index3);

                    if (index4 < oldArrayLength)
                        Array.Copy(array, index4, storageArray, index5, oldArrayLength - index4);

                    do
                    {
                        storageArray[index3] = index++;
                        index3++;
                    }
                    while (index3 != index5);
                    this.Values = storageArray;
                }
                else
                {
                    // In place: the tail moves to index5 first (Array.Copy copes with the
                    // overlap), then the range values are written over the freed slots.
                    if (index4 < oldArrayLength)
                        Array.Copy(array, index4, array, index5, oldArrayLength - index4);

                    do
                    {
                        array[index3] = index++;
                        index3++;
                    }
                    while (index3 != index5);
                }

                this._count = num2;
            }

            /// <summary>
            /// Clears index..index2 from this list and returns true when nothing remains.
            /// </summary>
            internal bool ClearUncompressedIndexes(ushort index, ushort index2)
            {
                this._count = this.ClearUncompressedIndexes(this.Values, this._count, index, index2);
                return this._count == 0;
            }

            /// <summary>
            /// Removes the entries in index..index2 from the sorted list indexes[0..arrayLength-1]
            /// by moving the tail down over them, and returns the new length. For [2,4,5,6,9]
            /// cleared over 4..6: index3 = 1, num2 = 4, the 9 moves to slot 1, and the result is 2.
            /// </summary>
            internal int ClearUncompressedIndexes(ushort[] indexes, int arrayLength, ushort index, ushort index2)
            {
                int index3;
                int num2;
                this.FindRange(indexes, arrayLength, index, index2, out index3, out num2);

                if (index3 < 0)
                    index3 = ~index3;

                // num2 becomes the exclusive end of the entries inside the range: the insertion
                // point on a miss, or the found position plus one on a hit.
                if (num2 < 0)
                    num2 = ~num2;
                else
                    num2++;

                if (num2 != arrayLength)
                    Array.Copy(indexes, num2, indexes, index3, arrayLength - num2);
                else
                {
                    // With no tail and nothing before the range, the whole list was inside the
                    // range.
                    if (index3 == 0)
                        return 0;
                }

                return arrayLength - (num2 - index3);
            }

            /// <summary>
            /// Clears index..index2 in a bitmap container and returns true when no bit would
            /// remain, leaving the caller to empty the container. Otherwise the container may
            /// switch to list form.
            /// </summary>
            internal bool ClearUncompressedBitmap(ushort index, ushort index2)
            {
                var array = this.Values;
                int num;
                // A range longer than 61441 offsets leaves at most 4094 bits outside it. After
                // clearing, BitmapToIndexes with an unknown count (-1) therefore fits them in its
                // 4096-entry buffer and reports how many there are.
                if ((int)index2 - (int)index > 61440)
                {
                    this.ClearBitmapRange(array, index, index2);
                    num = -1;
                    var array2 = this.BitmapToIndexes(array, ref num);
                    this.Values = array2;
                    if (num == 0) return true;

                    this.Mode = ModeIndexes;
                    this._count = num;
                    return false;
                }

                // Shorter ranges: the bits to be cleared are counted first. A remainder of zero or
                // less means the range held every set bit, and the bitmap is left untouched.
                var num2 = this.CountBits(array, index, index2);
                var num3 = this._count - num2;
                if (num3 <= 0) return true;

                this.ClearBitmapRange(array, index, index2);
                // 4096 or more remaining bits stay a bitmap; fewer become a list sized from the
                // known count.
                if (num3 >= MaxIndexCount)
                    this._count = num3;
                else
                {
                    this.Values = this.BitmapToIndexes(array, ref num3);
                    this.Mode = ModeIndexes;
                    this._count = num3;
                }
                return false;
            }

            /// <summary>
            /// Clears index..index2 in a Filled container and returns true when the range is the
            /// whole container. Otherwise the offsets outside the range remain. They become a list
            /// when the remaining count is below MaxIndexCount and so is its NextLargestPowerOf2
            /// value; otherwise they become a bitmap with 0..index-1 and index2+1..65535 set.
            /// </summary>
            internal bool ClearFilledMode(ushort index, ushort index2)
            {
                int num = ContainerSize - (index2 - index + 1);
                if (num == 0)
                    return true;

                if ((num < MaxIndexCount) && MathHelper.NextLargestPowerOf2(num) < MaxIndexCount)
                {
                    var array = new ushort[num];

                    ushort num2 = 0;
                    // First writes 0..index-1, then every offset after index2 up to 65535;
                    // together the two loops write exactly num entries.
                    while (num2 < index)
                    {
                        array[(int)num2] = num2;
                        num2++;
                    }
                    while (index2 != MaxOffset)
                    {
                        index2++;
                        array[(int)num2] = index2;
                        num2++;
                    }

                    this._count = num;
                    this.Values = array;
                    this.Mode = ModeIndexes;
                }
                else
                {
                    var array2 = new ushort[BitmapLength];

                    if (index != 0)
                        this.FillBitmapRange(array2, 0, (ushort)(index - 1));

                    if (index2 != MaxOffset)
                        this.FillBitmapRange(array2, (ushort)(index2 + 1), MaxOffset);

                    this._count = num;
                    this.Values = array2;
                    this.Mode = ModeBitmap;
                }
                return false;
            }

            /// <summary>
            /// Sets index..index2 in a bitmap. The new count adds only the range offsets not
            /// already set; reaching 65536 makes the container Filled instead of writing the range.
            /// </summary>
            internal void FillUncompressedBitmap(ushort index, ushort index2)
            {
                var array = this.Values;
                var num = this.CountBits(array, index, index2);
                var num2 = this._count + ((index2 - index + 1) - num);
                if (num2 == ContainerSize)
                {
                    this.ToFilledMode();
                    return;
                }
                this.FillBitmapRange(array, index, index2);
                this._count = num2;
            }

            /// <summary>
            /// Counts set bits at offsets b..c (inclusive) of bitmap a.
            /// </summary>
            [SecuritySafeCritical]
            private unsafe int CountBits(ushort[] a, ushort b, ushort c)
            {
                fixed (ushort* src = a)
                {
                    return this.CountBits(src, b, c);
                }
            }

            /// <summary>
            /// Works on the uint view. Bits of the first and last uint words that lie outside the
            /// range are masked off, and the whole words between them are counted, paired two at a
            /// time as longs where possible.
            /// </summary>
            [SecuritySafeCritical]
            private unsafe int CountBits(ushort* a, ushort b, ushort c)
            {
                var num = (uint*)a;
                int offset = b >> 5;
                int endOffset = c >> 5;
                if (offset == endOffset)
                {
                    // Single uint word: a mask from b's bit upward ANDed with a mask up to c's
                    // bit. The (long) cast zero-extends the uint, so no sign bits are counted.
                    return MathHelper.PopCnt((long)(num[offset] & (uint.MaxValue << (b & 31)) & (uint.MaxValue >> (31 - (c & 31)))));
                }

                int num3;
                int num2 = b & 31;
                if (num2 != 0)
                {
                    num3 = MathHelper.PopCnt((long)(num[offset] & (uint.MaxValue << num2)));
                    offset++;
                }
                else
                    num3 = 0;

                num2 = c & 31;
                // A last word that ends at bit 31 is counted whole along with the middle words, by
                // moving endOffset past it.
                if (num2 != 31)
                    num3 += MathHelper.PopCnt((long)(num[endOffset] & (uint.MaxValue >> (31 - num2))));
                else
                    endOffset++;

                if (offset != endOffset)
                {
                    var num4 = endOffset - offset;
                    // num4 whole middle words are counted with 64-bit reads where two uints pair
                    // up; small counts have their own cases.
                    switch (num4)
                    {
                        case 1:
                            num3 += MathHelper.PopCnt((long)num[offset]);
                            break;
                        case 2:
                            num3 += MathHelper.PopCnt(*(long*)(num + offset));
                            break;
                        case 3:
                            num3 += MathHelper.PopCnt(*(long*)(num + offset)) + MathHelper.PopCnt((long)num[offset + 2]);
                            break;
                        case 4:
                            {
                                var vs = (long*)(num + offset);
                                num3 += MathHelper.PopCnt(*vs) + MathHelper.PopCnt(vs[1]);
                                break;
                            }
                        default:
                            {
                                var vs = (long*)(num + offset);
                                // Default case: groups of four uints read as two longs, then 1 to
                                // 3 leftover uints. For num4 = 7 there is one group of four and a
                                // remainder of three, read as one long plus one uint.
                                for (int i = 0, c1 = num4 >> 2; i < c1; i++)
                                {
                                    num3 += MathHelper.PopCnt(*vs) + MathHelper.PopCnt(vs[1]);
                                    vs += 2;
                                }

                                switch (num4 & 3)
                                {
                                    case 1:
                                        num3 += MathHelper.PopCnt((long)(*(uint*)vs));
                                        break;
                                    case 2:
                                        num3 += MathHelper.PopCnt(*vs);
                                        break;
                                    case 3:
                                        num3 += MathHelper.PopCnt(*vs) + MathHelper.PopCnt((long)(*((uint*)vs + 2)));
                                        break;
                                }
                                break;
                            }
                    }
                }
                return num3;
            }

            /// <summary>
            /// Number of set bits in a whole bitmap.
            /// </summary>
            [SecuritySafeCritical]
            internal unsafe int PopCnt(ushort[] bitArray)
            {
                fixed (ushort* src = bitArray)
                {
                    return this.PopCnt(src);
                }
            }

            /// <summary>
            /// 256 passes of four ulongs each, covering all 1024 words.
            /// </summary>
            [SecuritySafeCritical]
            internal unsafe int PopCnt(ushort* pBitArrayOrigin)
            {
                int num = 0;
                var containerWord_left = (ulong*)pBitArrayOrigin;
                for (int i = 0; i < BlockCount; i++)
                {
                    num += MathHelper.PopCnt(*containerWord_left) + MathHelper.PopCnt(containerWord_left[1]) + MathHelper.PopCnt(containerWord_left[2]) + MathHelper.PopCnt(containerWord_left[3]);
                    containerWord_left += 4;
                }
                return num;
            }

            /// <summary>
            /// Appends the set offsets index..index2 of this container to intervalBitmap in
            /// ascending order, each shifted by containerOffset, the absolute index of offset 0.
            /// Filled containers and all-ones words are appended as one range; other bits are
            /// appended one at a time.
            /// </summary>
            internal unsafe void AppendTo(IntervalBitmap intervalBitmap, int containerOffset, ushort index, ushort index2)
            {
                switch (this.Mode)
                {
                    case ModeFilled:
                        intervalBitmap.Append(containerOffset + index, containerOffset + index2);
                        return;
                    case ModeIndexes:
                    {
                        int index3, index5;
                        var array = this.Values;
                        // A request for the whole container skips the searches and walks every
                        // entry.
                        if (index == 0 && index2 == MaxOffset)
                        {
                            index3 = 0;
                            index5 = this._count - 1;
                        }
                        else
                        {
                            // Same conversion as elsewhere: first entry >= index and last entry <=
                            // index2. An empty slice leaves index3 > index5 and appends nothing.
                            this.FindRange(array, this._count, index, index2, out index3, out index5);
                            if (index3 < 0)
                                index3 = ~index3;

                            if (index5 < 0)
                                index5 = ~index5 - 1;
                        }
                        while (index3 <= index5)
                        {
                            intervalBitmap.Append(containerOffset + array[index3++]);
                        }
                        return;
                    }
                    case ModeBitmap:
                        fixed (ushort* src = this.Values)
                        {
                            int num = index >> 6;
                            var ptr2 = (ulong*)src + num;
                            // The walk covers whole 64-bit words, from the word holding index to
                            // the word holding index2; bits of the first and last words outside
                            // the range are masked off.
                            int num2 = containerOffset + ((index2 >> 6) << 6) + 64;
                            // From here containerOffset is the absolute index of bit 0 of the
                            // current word; num4 remembers the first word so its low bits can be
                            // masked.
                            containerOffset += num << 6;
                            int num4 = containerOffset;

                            do
                            {
                                var num3 = *ptr2;
                                if (containerOffset == num4)
                                    num3 &= ulong.MaxValue << (index & 63);
                                if (containerOffset == num2 - 64)
                                    num3 &= ulong.MaxValue >> (63 - (index2 & 63));
                                if (num3 != 0UL)
                                {
                                    if (num3 == ulong.MaxValue)
                                    {
                                        // A fully set word becomes one range of 64 indexes, ending
                                        // at its base | 63.
                                        intervalBitmap.Append(containerOffset, containerOffset | 63);
                                    }
                                    else
                                    {
                                        for (int bit = 0; bit < 64; bit++)
                                        {
                                            if ((num3 & (1UL << bit)) != 0UL)
                                                intervalBitmap.Append(containerOffset + bit);
                                        }
                                    }
                                }
                                ptr2++;
                                containerOffset += 64;
                            }
                            while (containerOffset != num2);
                        }
                        return;
                }
            }

            /// <summary>
            /// Copies e bits of bitmap a starting at bit b into bitmap c starting at bit d, and
            /// leaves the rest of c unchanged. num is the read position inside the current source
            /// word and num2 the number of source bits left in that word. The code fills a partial
            /// first destination word, then whole destination words, then the tail.
            /// </summary>
            [SecuritySafeCritical]
            private unsafe void CopyBitRange(ushort[] a, ushort b, ushort[] c, ushort d, int e)
            {
                fixed (ushort* src = a)
                fixed (ushort* src2 = c)
                {
                    var ptr = (ulong*)src + (b >> 6);
                    var ptr2 = (ulong*)src2 + (d >> 6);
                    int num = b & 63;
                    int num2 = 64 - num;
                    int num3 = d & 63;
                    // The destination starts mid-word; rightLength is the room left in that word.
                    if (num3 != 0)
                    {
                        int rightLength = 64 - num3;
                        // The whole copy fits in the first destination word. mask clears
                        // destination bits d..d+e-1, and the source bits are shifted into their
                        // place.
                        if (rightLength >= e)
                        {
                            if (num2 >= e)
                            {
                                int num4 = rightLength - e;
                                int num5 = num2 - e;
                                var mask = ~(ulong.MaxValue << num4 >> (num4 + num3) << num3);
                                *ptr2 = (*ptr2 & mask) | (*ptr << num5 >> (num5 + num) << num3);
                            }
                            return;
                        }

                        // v keeps the destination's own bits below d, of which there are num3.
                        var v = ulong.MaxValue << rightLength >> rightLength;
                        if (num2 >= rightLength)
                        {
                            // Equal offsets: the rest of the source word fills the destination
                            // word exactly, and reading continues at bit 0 of the next source
                            // word.
                            if (num2 == rightLength)
                            {
                                *ptr2 = (*ptr2 & v) | (*ptr & (ulong.MaxValue >> num << num));
                                num2 = num = 0;
                                ptr++;
                            }
                            else
                            {
                                // Source starts lower (num < num3): its bits are shifted left by
                                // num3 - num. num2 becomes the number of source bits left over,
                                // and num the next source bit.
                                num2 -= rightLength;
                                *ptr2 = (*ptr2 & v) | ((*ptr & (ulong.MaxValue >> num << num)) << num2);
                                num = 64 - num2;
                            }
                        }
                        else
                        {
                            // Source starts higher: the rest of the source word is shifted down by
                            // num - num3, and the top of the destination word is filled with low
                            // bits of the next source word. Afterwards num is how many of those
                            // bits were used.
                            var v2 = ulong.MaxValue >> num << num;
                            int num6 = num - num3;
                            num = rightLength - num2;
                            num2 = 64 - num;
                            *ptr2 = (*ptr2 & v) | ((*ptr & v2) >> num6) | (ptr[1] << num2);
                            ptr++;
                        }
                        ptr2++;
                        if (e <= rightLength)
                            return;

                        e -= rightLength;
                    }

                    // Whole 64-bit destination words. When the source position is a multiple of 8
                    // bits they are block-copied by bytes. This also covers num = 0, which the
                    // shift path cannot handle: C# masks a ulong shift count to six bits, so next
                    // << 64 would not be zero.
                    int num7 = e >> 6;
                    if (num7 != 0)
                    {
                        if ((num & 7) == 0)
                        {
                            // Byte offsets: eight bytes per ulong, plus num / 8 bytes inside the
                            // current source word.
                            int num8 = ((int)(ptr - (ulong*)src) << 3) + (num >> 3);
                            int num9 = (int)(ptr2 - (ulong*)src2) << 3;
                            Buffer.BlockCopy(a, num8, c, num9, num7 << 3);
                            ptr += num7;
                            ptr2 += num7;
                        }
                        else
                        {
                            // Otherwise each destination word joins the upper part of one source
                            // word with the lower part of the next.
                            var current = *ptr;
                            do
                            {
                                ptr++;
                                var next = *ptr;
                                *ptr2 = (current >> num) | (next << num2);
                                current = next;
                                ptr2++;
                            }
                            while (--num7 != 0);
                        }
                    }

                    // The tail of 1..63 bits goes into the low bits of the next destination word,
                    // whose higher bits are kept.
                    if ((e &= 63) != 0)
                    {
                        // num2 is 0 only after the equal-offset case, where reading sits at bit 0
                        // of a fresh source word.
                        if (num2 == 0)
                        {
                            num2 = 64 - e;
                            *ptr2 = (*ptr2 >> e << e) | (*ptr << num2 >> num2);
                        }
                        else
                        {
                            int num10 = 64 - e;
                            // If the current source word still holds e bits, the tail comes from
                            // it alone. Otherwise its remaining num2 bits are joined with low bits
                            // of the next source word, masked to e bits.
                            if (num2 >= e)
                                *ptr2 = (*ptr2 >> e << e) | (*ptr >> num << num10 >> num10);
                            else
                                *ptr2 = (*ptr2 >> e << e) | (*ptr >> num) | (ptr[1] << num2 << num10 >> num10);
                        }
                    }
                }
            }

            /// <summary>
            /// Makes container an independent copy of this. A bitmap array already in container is
            /// overwritten in place, and a list array already there is reused when it can hold
            /// _count entries; otherwise a new array is allocated.
            /// </summary>
            internal void CopyTo(ref Container2 container)
            {
                switch (this.Mode)
                {
                    case ModeBitmap:
                    {
                        ushort[] array;
                        if (container.Mode == ModeBitmap)
                        {
                            array = container.Values;
                        }
                        else
                        {
                            array = new ushort[BitmapLength];
                            container.Values = array;
                            container.Mode = ModeBitmap;
                        }
                        // BitmapLength << 1 because BlockCopy counts bytes: 8192 of them.
                        Buffer.BlockCopy(this.Values, 0, array, 0, BitmapLength << 1);
                        container._count = this._count;
                        return;
                    }
                    case ModeIndexes:
                    {
                        ushort[] array;
                        int count = this._count;
                        if (container.Mode != ModeIndexes || (array = container.Values).Length < count)
                            array = new ushort[count];

                        Buffer.BlockCopy(this.Values, 0, array, 0, count << 1);
                        container._count = count;
                        container.Values = array;
                        container.Mode = this.Mode;
                        return;
                    }
                    case ModeFilled:
                        container.ToFilledMode();
                        return;
                }
                // An Empty source empties the target.
                container.ToEmptyMode();
            }

            /// <summary>
            /// Intersects this with otherContainer in place without changing otherContainer. A
            /// Filled this becomes a copy of it. Returns true only when this call made this Empty;
            /// a this that is already Empty returns false.
            /// </summary>
            [SecuritySafeCritical]
            internal bool And(ref Container2 otherContainer)
            {
                int num;
                ushort[] array;
                switch (this.Mode)
                {
                    case ModeBitmap:
                        switch (otherContainer.Mode)
                        {
                            case ModeFilled:
                                break;

                            case ModeBitmap:
                                num = this.AndBitmapsInPlace(this.Values, otherContainer.Values);
                                if (num == 0)
                                {
                                    this.ToEmptyMode();
                                    return true;
                                }

                                // Fewer than 4096 remaining bits turn the bitmap into a list sized
                                // exactly from the count.
                                if (num < MaxIndexCount)
                                {
                                    this.Values = this.BitmapToIndexes(this.Values, ref num);
                                    this.Mode = ModeIndexes;
                                    this._count = num;
                                }
                                else
                                {
                                    this._count = num;
                                }
                                break;

                            case ModeIndexes:
                                // The result is the subset of the other container's list whose
                                // bits are set in this bitmap, so this becomes a list.
                                array = this.IntersectBitmapWithIndexes(this.Values, otherContainer.Values, otherContainer._count, out num);
                                if (num == 0)
                                {
                                    this.ToEmptyMode();
                                    return true;
                                }
                                this.Values = array;
                                this._count = num;
                                this.Mode = ModeIndexes;
                                break;

                            default:
                                this.ToEmptyMode();
                                return true;
                        }
                        break;

                    case ModeIndexes:
                        switch (otherContainer.Mode)
                        {
                            case ModeBitmap:
                                // A list this keeps only its entries whose bits are set in the
                                // other container's bitmap.
                                array = this.IntersectBitmapWithIndexes(otherContainer.Values, this.Values, this._count, out num);
                                if (num == 0)
                                {
                                    this.ToEmptyMode();
                                    return true;
                                }
                                this.Values = array;
                                this._count = num;
                                break;

                            case ModeIndexes:
                                array = this.IntersectIndexes(this.Values, this._count, otherContainer.Values, otherContainer._count, out num);
                                if (num == 0)
                                {
                                    this.ToEmptyMode();
                                    return true;
                                }
                                // The intersection array is sized to the shorter list and is cut
                                // to its used length when at most half of it is in use.
                                if (num << 1 <= array.Length)
                                {
                                    Array.Resize(ref array, num);
                                }
                                this.Values = array;
                                this._count = num;
                                break;

                            case ModeEmpty:
                                this.ToEmptyMode();
                                return true;
                        }
                        break;

                    // Filled ∩ other = other.
                    case ModeFilled:
                        otherContainer.CopyTo(ref this);
                        break;
                }

                return false;
            }

            /// <summary>
            /// Sets this to container ∩ otherContainer without changing either. Branches that break
            /// without writing leave this as it was; operator &amp; calls this on a new default
            /// container, which is Empty.
            /// </summary>
            [SecuritySafeCritical]
            internal void And(ref Container2 container, ref Container2 otherContainer)
            {
                int count;
                ushort[] array;
                switch (container.Mode)
                {
                    case ModeBitmap:
                        switch (otherContainer.Mode)
                        {
                            case ModeBitmap:
                                // AndBitmaps allocates a new array, so the result shares no array
                                // with either input.
                                this.Values = this.AndBitmaps(container.Values, otherContainer.Values, out count);
                                if (count == 0)
                                {
                                    this.Values = null;
                                    this.Mode = ModeEmpty;
                                    return;
                                }
                                // Under 4096 bits the result is stored as a list sized from the
                                // count.
                                if (count < MaxIndexCount)
                                {
                                    this.Values = this.BitmapToIndexes(this.Values, ref count);
                                    this.Mode = ModeIndexes;
                                    this._count = count;
                                    return;
                                }
                                this._count = count;
                                this.Mode = ModeBitmap;
                                return;
                            case ModeIndexes:
                                array = this.IntersectBitmapWithIndexes(container.Values, otherContainer.Values, otherContainer._count, out count);
                                if (count != 0)
                                {
                                    this.Values = array;
                                    this._count = count;
                                    this.Mode = ModeIndexes;
                                    return;
                                }
                                break;
                            case ModeFilled:
                                container.CopyTo(ref this);
                                return;
                        }
                        break;

                    case ModeIndexes:
                        switch (otherContainer.Mode)
                        {
                            case ModeBitmap:
                                array = this.IntersectBitmapWithIndexes(otherContainer.Values, container.Values, container._count, out count);
                                if (count != 0)
                                {
                                    this.Values = array;
                                    this._count = count;
                                    this.Mode = ModeIndexes;
                                    return;
                                }
                                break;
                            case ModeIndexes:
                                array = this.IntersectIndexes(container.Values, container._count, otherContainer.Values, otherContainer._count, out count);
                                if (count != 0)
                                {
                                    if (count << 1 <= array.Length)
                                    {
                                        Array.Resize(ref array, count);
                                    }
                                    this.Values = array;
                                    this._count = count;
                                    this.Mode = ModeIndexes;
                                    return;
                                }
                                break;
                            case ModeFilled:
                                container.CopyTo(ref this);
                                return;
                        }
                        break;

                    case ModeFilled:
                        otherContainer.CopyTo(ref this);
                        break;
                }
            }

            /// <summary>
            /// Number of set offsets; a Filled container counts 65536 without an array.
            /// </summary>
            internal int GetItemCount()
            {
                switch (this.Mode)
                {
                    case ModeEmpty:
                        return 0;
                    case ModeFilled:
                        return ContainerSize;
                    default:
                        return this._count;
                }
            }

            /// <summary>
            /// Number of set offsets within index..index2. The list case subtracts the first slot
            /// at or above index from the slot after the last entry &lt;= index2. A Filled
            /// container counts the whole range.
            /// </summary>
            internal int GetItemCount(ushort index, ushort index2)
            {
                switch (this.Mode)
                {
                    case ModeBitmap:
                        return this.CountBits(this.Values, index, index2);

                    case ModeIndexes:
                        int index3, num2;
                        this.FindRange(this.Values, this._count, index, index2, out index3, out num2);
                        if (index3 < 0)
                            index3 = ~index3;

                        if (num2 < 0)
                            num2 = ~num2;
                        else
                            num2++;

                        return num2 - index3;

                    case ModeFilled:
                        return (index2 - index) + 1;

                    default:
                        return 0;
                }
            }

            /// <summary>
            /// Debug-only check, compiled away in other builds by [Conditional("DEBUG")]. A
            /// bitmap's _count must match its bits and stay below 65536, a list must be strictly
            /// ascending, and Empty and Filled must hold no array.
            /// </summary>
            [Conditional("DEBUG")]
            public void ValidateContainer()
            {
                switch (this.Mode)
                {
                    case ModeBitmap:
                        if (this._count >= ContainerSize || this._count != this.PopCnt(this.Values))
                            throw new InvalidOperationException();
                        break;

                    case ModeIndexes:
                        {
                            int index = this._count - 1;
                            var array = this.Values;
                            while (index != 0)
                            {
                                if (array[index] <= array[index - 1])
                                    throw new InvalidOperationException();

                                index--;
                            }
                        }
                        break;

                    case ModeEmpty:
                    case ModeFilled:
                        if (this.Values != null)
                            throw new InvalidOperationException();
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }

            /// <summary>
            /// List form: true unless every offset in offset..offset2 is present, by the same
            /// sorted-unique argument as ContainsAllInRange.
            /// </summary>
            internal bool IsUncompressedContainerContainsUnset(ushort offset, ushort offset2)
            {
                var array = this.Values;
                int num2 = this._count;

                int index = Array.BinarySearch(array, 0, num2, offset);

                if (index < 0)
                    return true;

                var endIndex = index + (offset2 - offset);
                return !(endIndex < num2) || !(array[endIndex] == offset2);
            }

            /// <summary>
            /// Bitmap form: true when some offset in offset..offset2 is clear. The first word is
            /// checked by counting bits up to its end (offset | 63), whole words must be all ones,
            /// and a partial last word is counted.
            /// </summary>
            [SecuritySafeCritical]
            internal unsafe bool IsBitmapContainerContainsUnset(ushort offset, ushort offset2)
            {
                fixed (ushort* src = this.Values)
                {
                    var offset01 = offset >> 6;
                    var offset02 = offset2 >> 6;
                    if (offset01 == offset02)
                        return this.CountBits(src, offset, offset2) != (offset2 - offset + 1);

                    if (this.CountBits(src, offset, (ushort)(offset | 63)) != (((ushort)(offset | 63)) - offset + 1))
                        return true;

                    offset01++;
                    var containerWord = (ulong*)src;
                    // If offset2 is not the last bit of its word, the last word is partial and is
                    // counted from its aligned start (offset2 & ~63). Otherwise every remaining
                    // word up to and including offset2's word must be all ones.
                    if ((offset2 & 63) != 63)
                    {
                        for (; offset01 < offset02; offset01++)
                        {
                            if (containerWord[offset01] != ulong.MaxValue)
                                return true;
                        }
                        var offset3 = (ushort)(offset2 & ~63);
                        return this.CountBits(src, offset3, offset2) != (offset2 - offset3 + 1);
                    }

                    do
                    {
                        if (containerWord[offset01] != ulong.MaxValue)
                            return true;

                        offset01++;
                    }
                    while (offset01 <= offset02);
                    return false;
                }
            }
        }

        /// <summary>
        /// Holds the container array so that ContainsUnsetAt can take it by reference.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct ContainerList
        {
            public Container2[] Containers;
        }

        /// <summary>
        /// EmptyInternal gets zero containers over the shared empty array.
        /// </summary>
        static IndexBitmap()
        {
            EmptyInternal = new IndexBitmap(GrapeCity.CalcEngine.EmptyArray<Container2>.Instance, 0);
        }

        /// <summary>
        /// A new bitmap starts on the shared empty array; the first Set or Fill replaces it with
        /// its own array.
        /// </summary>
        public IndexBitmap()
        {
            this._containers = GrapeCity.CalcEngine.EmptyArray<Container2>.Instance;
        }

        private IndexBitmap(Container2[] a, int b)
        {
            this._containers = a;
            this._containerCount = b;
        }

        /// <summary>
        /// Containers in index order: container i holds indexes i * 65536 through i * 65536 +
        /// 65535. Only the first _containerCount are in use, and the rest of the array is spare
        /// capacity.
        /// </summary>
        private Container2[] _containers;
        /// <summary>
        /// Number of containers in use; indexes in containers at or past this number read as clear.
        /// </summary>
        private int _containerCount;

        /// <summary>
        /// Debug-only consistency check over every slot of the array, including slots past the
        /// count. Bitmaps need a count in 0..65535 that matches their bits, lists a count in
        /// 1..4096, and the other forms no array.
        /// </summary>
        [Conditional("DEBUG")]
        public void Validate()
        {
            if (this._containerCount > this._containers.Length)
            {
                throw new InvalidOperationException();
            }
            var array = this._containers;
            for (int i = 0; i < array.Length; i++)
            {
                switch (array[i].Mode)
                {
                    case ModeBitmap:
                        if (array[i]._count < 0 || array[i]._count >= ContainerSize || array[i]._count != array[i].PopCnt(array[i].Values))
                        {
                            throw new InvalidOperationException();
                        }
                        continue;
                    case ModeIndexes:
                        if (array[i]._count == 0 || array[i]._count > MaxIndexCount)
                        {
                            throw new InvalidOperationException();
                        }
                        continue;
                }
                if (array[i].Values != null)
                {
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// One past the highest set index, or 0 when there are no containers. Bitmap example: last
        /// container 1 whose highest set bit is bit 5 of word 3 gives 65536 + 3 * 64 + 5 + 1 =
        /// 65734. An Empty last container yields only its base.
        /// </summary>
        public unsafe int DataLength
        {
            [SecuritySafeCritical]
            get
            {
                var num = this._containerCount - 1;

                if (num == -1)
                    return 0;

                var container = this._containers[num];

                switch (container.Mode)
                {
                    case ModeIndexes:
                        // The last list entry is the highest value in the container. This returns
                        // that position plus one, like the bitmap and Filled cases.
                        return ((num << 16) | container.Values[container._count - 1]) + 1;

                    case ModeBitmap:
                        fixed (ushort* p = container.Values)
                        {
                            // Scans from the last 64-bit word down to the highest non-zero word,
                            // then from bit 63 down to that word's highest set bit.
                            var start = (ulong*)p;
                            var p2 = start + (BitmapWordCount - 1);
                            do
                            {
                                if (*p2 != 0UL)
                                    break;
                                p2--;
                            }
                            while (p2 != start);

                            var v = *p2;
                            // num becomes the absolute index of bit 0 of the word found: the
                            // container base plus 64 per word below it.
                            num = (num << 16) + ((int)(p2 - start) << 6);
                            int num2 = 63;
                            while ((v & (1UL << num2)) == 0UL)
                            {
                                num2--;
                            }
                            return num + num2 + 1;
                        }

                    case ModeFilled:
                        return (num + 1) << 16;

                    default:
                        return num << 16;
                }
            }
        }

        /// <summary>
        /// Upper bound on the last set index. It is exact for a list, the container's last offset
        /// for Filled and bitmap containers, and 0 when there are no containers or the last one is
        /// Empty.
        /// </summary>
        internal int LastDataIndex
        {
            get
            {
                var num = this._containerCount;
                if (num == 0)
                    return 0;

                var array = this._containers;
                switch (array[--num].Mode)
                {
                    case ModeFilled:
                    case ModeBitmap:
                        return (num << 16) | MaxOffset;
                    case ModeIndexes:
                        return (num << 16) | array[num].Values[array[num]._count - 1];
                }
                return 0;
            }
        }

        /// <summary>
        /// True only when no container is in use.
        /// </summary>
        public bool IsEmpty()
        {
            return this._containerCount == 0;
        }

        /// <summary>
        /// Returns the set indexes in start..start+count-1 as an ascending int array; containers
        /// past the last one in use are skipped.
        /// </summary>
        internal unsafe int[] ToArray(int start, int count)
        {
            var list = new GrapeCity.CalcEngine.DynamicArray<int>(count <= 32 ? count : 0);
            var end = start + count - 1;
            var endIndex = Math.Min(end >> 16, this._containerCount - 1);
            var array = this._containers;
            for (int i = start >> 16; i <= endIndex; i++)
            {
                var num5 = i << 16;
                // start2 and end2 are the range's offsets inside container i, clamped to 0..65535.
                var start2 = Math.Max(num5, start) - num5;
                var end2 = Math.Min(end - num5, MaxOffset);
                switch (array[i].Mode)
                {
                    case ModeFilled:
                        for (int m = start2; m <= end2; m++)
                            list.Add(m + num5);
                        break;
                    case ModeIndexes:
                    {
                        var array2 = array[i].Values;
                        // Lists: first entry >= start2 and last entry <= end2; an empty slice is
                        // skipped.
                        int num13 = Array.BinarySearch(array2, 0, array[i]._count, (ushort)start2);
                        if (num13 < 0)
                            num13 = ~num13;

                        int num14 = Array.BinarySearch(array2, 0, array[i]._count, (ushort)end2);
                        if (num14 < 0)
                            num14 = ~num14 - 1;

                        if (num13 > num14) continue;

                        for (int n = num13; n <= num14; n++)
                            list.Add(array2[n] + num5);
                        break;
                    }
                    case ModeBitmap:
                    {
                        var num8 = start2 >> 6;
                        var num9 = end2 >> 6;
                        var num10 = start2 & 63;
                        var num11 = end2 & 63;
                        // An end at bit 63 lets the whole-word loop include the last word, so the
                        // partial-end step is skipped.
                        if (num11 == 63) num9++;
                        fixed (ushort* p2 = array[i].Values)
                        {
                            var p = (ulong*)p2;
                            num5 += num8 << 6;
                            // Partial first word from bit num10, stopping at num11 if it is also
                            // the last word. For start2 = 3 and end2 = 10: bits 3..10 of word 0
                            // are scanned, num8 becomes 1, which is past num9 = 0, so neither
                            // later loop runs.
                            if (num10 != 0)
                            {
                                var num6 = p[num8];
                                for (int num12 = num10; num12 <= (num8 == num9 ? num11 : 63); num12++)
                                {
                                    if ((num6 & (1UL << num12)) != 0UL)
                                        list.Add(num12 + num5);
                                }
                                num8++;
                                num5 += 64;
                            }

                            for (int j = num8; j < num9; j++)
                            {
                                var num7 = p[j];
                                // An all-ones word adds all 64 indexes without testing bits.
                                if (num7 == ulong.MaxValue)
                                {
                                    for (int k = 0; k < (1 << 6); k++)
                                        list.Add(k + num5);
                                }
                                else
                                {
                                    for (int k = 0; k < (1 << 6); k++)
                                    {
                                        if ((num7 & (1UL << k)) != 0UL)
                                            list.Add(k + num5);
                                    }
                                }
                                num5 += 64;
                            }

                            // The num8 <= num9 test keeps a word already handled as the partial
                            // first word from being scanned again.
                            if (num11 != 63 && num8 <= num9)
                            {
                                var num7 = p[num9];
                                for (int num12 = 0; num12 <= num11; num12++)
                                {
                                    if ((num7 & (1UL << num12)) != 0UL)
                                        list.Add(num12 + num5);
                                }
                            }
                        }
                        break;
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// True when no index in index..index2 is set, with containers at or past _containerCount
        /// counting as empty. The switch selects on the number of containers spanned minus one: -1
        /// for one container, 0 for two adjacent ones, and otherwise a partial first, a partial
        /// last and whole middle containers.
        /// </summary>
        public bool IsEmpty(int index, int index2)
        {
            var offset01 = index >> 16;
            var offset02 = index2 >> 16;
            var capacity = this._containerCount;
            var array = this._containers;
            switch (offset02 - offset01 - 1)
            {
                case -1:
                    if (offset01 < capacity)
                    {
                        return array[offset01].ContainsNoneInRange((ushort)index, (ushort)index2);
                    }
                    return true;

                case 0:
                    if (offset01 < capacity)
                    {
                        if (offset02 < capacity)
                        {
                            return array[offset01].ContainsNoneInRange((ushort)index, MaxOffset) && array[offset02].ContainsNoneInRange(0, (ushort)index2);
                        }
                        return array[offset01].ContainsNoneInRange((ushort)index, MaxOffset);
                    }
                    return true;

                default:
                    if (offset01 >= capacity)
                    {
                        return true;
                    }
                    if (!array[offset01].ContainsNoneInRange((ushort)index, MaxOffset))
                    {
                        return false;
                    }
                    offset01++;
                    // A range that runs past the last container is clamped to that container's
                    // end.
                    if (offset02 >= capacity)
                    {
                        offset02 = capacity - 1;
                        index2 = MaxOffset;
                    }
                    if (offset02 < offset01)
                    {
                        return true;
                    }
                    if (!array[offset02].ContainsNoneInRange(0, (ushort)index2))
                    {
                        return false;
                    }
                    offset02--;
                    while (offset01 <= offset02)
                    {
                        if (!array[offset01].ContainsNoneInRange(0, MaxOffset))
                        {
                            return false;
                        }
                        offset01++;
                    }
                    return true;
            }
        }

        /// <summary>
        /// Whether index is set; (ushort)index keeps only its offset within the container.
        /// </summary>
        public bool Get(int index)
        {
            var num = index >> 16;
            if (num >= this._containerCount)
                return false;

            var array = this._containers;
            switch (array[num].Mode)
            {
                case ModeFilled:
                    return true;
                case ModeIndexes:
                    return array[num].ContainsUncompressedIndexes((ushort)index);
                case ModeBitmap:
                    return array[num].ContainsUncompressedBitmap((ushort)index);
            }
            return false;
        }

        /// <summary>
        /// Sets index. When its container lies past the count, the array grows to at least double
        /// its length and the count rises; new slots are Empty.
        /// </summary>
        public void Set(int index)
        {
            var capacity = this._containerCount;
            var array = this._containers;
            int num = index >> 16;
            if (num >= capacity)
            {
                capacity = num + 1;
                if (num >= array.Length)
                {
                    Array.Resize(ref array, Math.Max((array.Length << 1), capacity));
                    this._containers = array;
                }
                this._containerCount = capacity;
            }
            switch (array[num].Mode)
            {
                case ModeIndexes:
                    array[num].SetUncompressedIndexes((ushort)index);
                    break;
                case ModeBitmap:
                    array[num].SetUncompressedBitmap((ushort)index);
                    break;
                // An Empty container becomes a one-entry list.
                case ModeEmpty:
                    array[num].SetEmptyMode((ushort)index);
                    break;
                case ModeFilled:
                    break;
            }
        }

        /// <summary>
        /// Drops all containers by going back to the shared empty array.
        /// </summary>
        public void Clear()
        {
            this._containers = GrapeCity.CalcEngine.EmptyArray<Container2>.Instance;
            this._containerCount = 0;
        }

        /// <summary>
        /// Clears one index. A Filled container becomes a bitmap, and a list that loses its last
        /// entry is emptied through ClearContainer, which also trims trailing empty containers.
        /// </summary>
        public void Clear(int index)
        {
            var capacity = this._containerCount;
            var i = index >> 16;
            if (i >= capacity)
            {
                return;
            }
            var array = this._containers;
            switch (array[i].Mode)
            {
                case ModeEmpty:
                    break;
                case ModeIndexes:
                    if (array[i].ClearUncompressedIndexes((ushort)index))
                    {
                        this.ClearContainer(i);
                    }
                    break;
                case ModeBitmap:
                    array[i].ClearUncompressedBitmap((ushort)index);
                    break;
                case ModeFilled:
                    array[i].ClearFilledMode((ushort)index);
                    break;
            }
        }

        /// <summary>
        /// Clears index..index2, with the end clamped to the last container in use. Each form's
        /// range helper returns true when its container has nothing left.
        /// </summary>
        public void Clear(int index, int index2)
        {
            int num = this._containerCount;
            int i = index >> 16;
            if (i >= num)
            {
                return;
            }
            var num2 = index2 >> 16;
            if (num2 >= num)
            {
                num2 = num - 1;
                // index2 becomes the last offset of the last container in use.
                index2 = (num2 << 16) | MaxOffset;
            }
            var array = this._containers;

            if (i == num2)
            {
                switch (array[i].Mode)
                {
                    case ModeIndexes:
                        if (array[i].ClearUncompressedIndexes((ushort)index, (ushort)index2))
                            this.ClearContainer(i);
                        break;

                    case ModeBitmap:
                        if (array[i].ClearUncompressedBitmap((ushort)index, (ushort)index2))
                            this.ClearContainer(i);
                        break;

                    case ModeFilled:
                        if (array[i].ClearFilledMode((ushort)index, (ushort)index2))
                            this.ClearContainer(i);
                        break;
                }
                return;
            }

            // The first container is cleared from index to its end. It is only marked Empty here,
            // because the range continues into later containers.
            switch (array[i].Mode)
            {
                case ModeIndexes:
                    if (array[i].ClearUncompressedIndexes((ushort)index, MaxOffset))
                    {
                        array[i].ToEmptyMode();
                    }
                    break;
                case ModeBitmap:
                    if (array[i].ClearUncompressedBitmap((ushort)index, MaxOffset))
                    {
                        array[i].ToEmptyMode();
                    }
                    break;
                case ModeFilled:
                    if (array[i].ClearFilledMode((ushort)index, MaxOffset))
                    {
                        array[i].ToEmptyMode();
                    }
                    break;
            }

            // Containers wholly inside the range are emptied.
            while (++i != num2)
            {
                array[i].ToEmptyMode();
            }

            // The last container is cleared from 0 to index2; if it was the last in use,
            // ClearContainer trims trailing empty containers.
            switch (array[num2].Mode)
            {
                case ModeIndexes:
                    if (array[num2].ClearUncompressedIndexes(0, (ushort)index2))
                        this.ClearContainer(num2);
                    break;
                case ModeBitmap:
                    if (array[num2].ClearUncompressedBitmap(0, (ushort)index2))
                        this.ClearContainer(num2);
                    break;
                case ModeFilled:
                    if (array[num2].ClearFilledMode(0, (ushort)index2))
                        this.ClearContainer(num2);
                    break;
            }
        }

        /// <summary>
        /// Makes target's indexes targetIndex..targetIndex+length-1 match source's range starting
        /// at sourceIndex. Target's bits in that range are cleared first, then source's bits are
        /// ORed in. The two ranges generally sit at different offsets within their containers, so
        /// one target container can receive bits from two source containers.
        /// </summary>
        public static void Copy(IndexBitmap source, int sourceIndex, IndexBitmap target, int targetIndex, int length)
        {
            if (length == 0) return;

            var capacity = source._containerCount;
            if (capacity == 0)
            {
                // An empty source only clears the target range.
                target.Clear(targetIndex, targetIndex + length - 1);
                return;
            }

            int endIndex = targetIndex + length - 1;
            int offset01 = targetIndex >> 16;
            // Same bitmap: copy through a temporary so that overlapping ranges read their old
            // bits, clear the destination range, then merge the temporary's containers back
            // starting at the first destination container.
            if (ReferenceEquals(source, target))
            {
                if (sourceIndex == targetIndex) return;

                var bitmap1 = new IndexBitmap();
                IndexBitmap.Copy(source, sourceIndex, bitmap1, targetIndex, length);

                source.Clear(targetIndex, endIndex);
                var array = source._containers;
                capacity = source._containerCount;
                var array2 = bitmap1._containers;
                for (int j = bitmap1._containerCount, i = offset01; i < j; i++)
                {
                    IndexBitmap.MergeContainer(ref array, ref capacity, i, ref array2[i]);
                }
                source._containers = array;
                if (source._containerCount < capacity)
                    source._containerCount = capacity;

                return;
            }

            // Clears the destination range and makes sure the target array reaches the container
            // of its last index.
            target.Clear(targetIndex, endIndex);

            var array_source = source._containers;

            var array_target = target._containers;
            var capacity_target = target._containerCount;
            IndexBitmap.EnsureCapacity(ref array_target, ref capacity_target, endIndex >> 16);

            int offset3 = sourceIndex >> 16;
            // Both ranges each fit in one container: a source range past the last source
            // container, or an Empty source container, leaves the cleared range as it is, and a
            // Filled one fills the target range directly.
            if (offset01 == (endIndex >> 16) && offset3 == ((sourceIndex + length - 1) >> 16))
            {
                if (capacity <= offset3)
                    return;

                switch (array_source[offset3].Mode)
                {
                    case ModeEmpty:
                        return;
                    case ModeFilled:
                        target.Fill(targetIndex, endIndex);
                        return;
                }
            }

            int num7 = sourceIndex & MaxOffset;
            int num8 = targetIndex & MaxOffset;
            var rightOffset = (ushort)num7;
            // Equal offsets: each source container lines up with exactly one target container.
            if (num7 == num8)
            {
                bool finished = false;
                if (rightOffset != 0)
                {
                    int length2 = ContainerSize - rightOffset;
                    if (length2 > length)
                        length2 = length;

                    var container2 = default(Container2);
                    // A partial first container is copied into a temporary container and ORed into
                    // the target, because target bits outside the range stay.
                    array_source[offset3].CopyTo(ref container2, rightOffset, rightOffset, length2);
                    IndexBitmap.MergeContainer(ref array_target, ref capacity_target, offset01, ref container2);

                    if (++offset3 == capacity)
                    {
                        finished = true;
                    }
                    else
                    {
                        offset01++;
                        length -= length2;
                    }
                }
                else
                {
                    IndexBitmap.EnsureCapacity(ref array_target, ref capacity_target, (sourceIndex + length - 1) >> 16);
                }

                if (!finished)
                {
                    // Whole containers are copied over the target container directly.
                    while (length >= ContainerSize)
                    {
                        array_source[offset3].CopyTo(ref array_target[offset01]);
                        if (++offset3 == capacity)
                        {
                            finished = true;
                            break;
                        }
                        length -= ContainerSize;
                        offset01++;
                    }

                    if (!finished && length != 0)
                    {
                        var container3 = default(Container2);
                        array_source[offset3].CopyTo(ref container3, rightOffset, rightOffset, length);
                        IndexBitmap.MergeContainer(ref array_target, ref capacity_target, offset01, ref container3);
                    }
                }
            }
            else
            {
                // Offsets differ. rightOffset is the read position in the current source
                // container, and offset2 the write position in the target container.
                int num9;
                var offset2 = (ushort)num8;
                // Source offset lower: the target container's tail (ContainerSize - offset2 bits)
                // comes from one source container, and reading continues later in that same source
                // container.
                if (rightOffset < offset2)
                {
                    num9 = ContainerSize - offset2;
                    if (num9 > length)
                        num9 = length;

                    var container5 = default(Container2);
                    array_source[offset3].CopyTo(ref container5, rightOffset, offset2, num9);
                    IndexBitmap.MergeContainer(ref array_target, ref capacity_target, offset01, ref container5);
                    offset01++;

                    rightOffset += (ushort)num9;
                    length -= num9;
                }
                else
                {
                    // Source offset higher: the source container's tail fills the target from
                    // offset2, then the start of the next source container fills the rest, and
                    // rightOffset becomes the read position there. Example: sourceIndex 10,
                    // targetIndex 5, long length: source offsets 10..65535 land at target
                    // 5..65530, the next container's 0..4 land at 65531..65535, and rightOffset =
                    // 5.
                    num9 = ContainerSize - rightOffset;
                    if (num9 > length)
                        num9 = length;

                    var container4 = default(Container2);
                    array_source[offset3].CopyTo(ref container4, rightOffset, offset2, num9);
                    if ((length -= num9) != 0)
                    {
                        if (++offset3 == capacity)
                        {
                            length = 0;
                        }
                        else
                        {
                            offset2 += (ushort)num9;
                            int length3 = ContainerSize - offset2;
                            if (length3 > length)
                                length3 = length;

                            array_source[offset3].CopyTo(ref container4, (ushort)0, offset2, length3);
                            rightOffset = (ushort)length3;
                            length -= length3;
                        }
                    }

                    IndexBitmap.MergeContainer(ref array_target, ref capacity_target, offset01, ref container4);
                    offset01++;
                }

                // Steady state: each target container takes num9 = 65536 - rightOffset bits from
                // the current source container at target offset 0, then rightOffset bits from the
                // next source container starting at target offset num9.
                if (length != 0)
                {
                    num9 = ContainerSize - rightOffset;
                    offset2 = (ushort)num9;
                    while (length >= ContainerSize)
                    {
                        var container7 = default(Container2);
                        array_source[offset3].CopyTo(ref container7, rightOffset, (ushort)0, num9);
                        // Running out of source containers ends the copy, and the rest of the
                        // target range stays clear.
                        if (++offset3 == capacity)
                        {
                            length = 0;
                        }
                        else
                        {
                            array_source[offset3].CopyTo(ref container7, (ushort)0, offset2, (int)rightOffset);
                            length -= ContainerSize;
                        }

                        IndexBitmap.MergeContainer(ref array_target, ref capacity_target, offset01, ref container7);
                        offset01++;
                    }

                    // Final partial target container, again built from up to two source
                    // containers.
                    if (length != 0)
                    {
                        var container8 = default(Container2);

                        if (num9 > length)
                            num9 = length;

                        array_source[offset3].CopyTo(ref container8, rightOffset, (ushort)0, num9);
                        if ((length -= num9) > 0 && ++offset3 != capacity)
                            array_source[offset3].CopyTo(ref container8, (ushort)0, offset2, length);

                        IndexBitmap.MergeContainer(ref array_target, ref capacity_target, offset01, ref container8);
                    }
                }
            }

            // The possibly regrown array and count are stored back on target.
            target._containers = array_target;
            target._containerCount = capacity_target;
        }

        /// <summary>
        /// Makes array a hold index c. It grows to max(c + 1, twice its length), or to exactly c +
        /// 1 from empty, and the count b rises to c + 1 if it was lower; new slots are Empty.
        /// </summary>
        private static void EnsureCapacity(ref Container2[] a, ref int b, int c)
        {
            int num = c + 1;
            int num2 = a.Length;
            if (num > num2)
            {
                if (num2 == 0)
                {
                    a = new Container2[num];
                }
                else
                {
                    Array.Resize(ref a, Math.Max(num, num2 << 1));
                }
            }

            if (b < num)
                b = num;
        }

        /// <summary>
        /// ORs container d into a[c], growing a and the count b when c lies past the count. A list
        /// or bitmap d is stored by plain assignment when the slot is new or Empty, so the slot
        /// then shares d's array. An Empty d changes nothing, and a Filled slot stays Filled.
        /// </summary>
        private static void MergeContainer(ref Container2[] a, ref int b, int c, ref Container2 d)
        {
            switch (d.Mode)
            {
                case ModeFilled:
                    if (c >= b)
                    {
                        IndexBitmap.EnsureCapacity(ref a, ref b, c);
                    }
                    a[c].ToFilledMode();
                    return;

                case ModeIndexes:
                    if (c >= b)
                    {
                        IndexBitmap.EnsureCapacity(ref a, ref b, c);
                        a[c] = d;
                        return;
                    }
                    switch (a[c].Mode)
                    {
                        case ModeEmpty:
                            a[c] = d;
                            return;
                        case ModeBitmap:
                        case ModeIndexes:
                            a[c].UnionWith(ref d);
                            return;
                    }
                    return;

                case ModeBitmap:
                    if (c >= b)
                    {
                        IndexBitmap.EnsureCapacity(ref a, ref b, c);
                        a[c] = d;
                        return;
                    }
                    switch (a[c].Mode)
                    {
                        case ModeEmpty:
                            a[c] = d;
                            return;
                        case ModeIndexes:
                            // The slot holds a list: the list is ORed into d's bitmap, which
                            // modifies d's array, and d then replaces the slot.
                            d.UnionWith(ref a[c]);
                            a[c] = d;
                            return;
                        case ModeBitmap:
                            a[c].UnionWith(ref d);
                            return;
                    }
                    return;
            }
        }

        /// <summary>
        /// Appends every set index to intervalBitmap in ascending order. Filled containers and
        /// all-ones words go in as ranges; other bits go in one at a time.
        /// </summary>
        internal unsafe void CopyTo(IntervalBitmap intervalBitmap)
        {
            var array = this._containers;
            var num = this._containerCount;
            for (int i = 0; i < num; i++)
            {
                int num2 = i << 16;

                switch (array[i].Mode)
                {
                    case ModeFilled:
                        intervalBitmap.Append(num2, num2 | MaxOffset);
                        break;

                    case ModeIndexes:
                        var array2 = array[i].Values;
                        var count = array[i]._count;
                        for (var j = 0; j < count; j++)
                            intervalBitmap.Append(num2 + array2[j]);
                        break;

                    case ModeBitmap:
                        fixed (ushort* src = array[i].Values)
                        {
                            var containerWord_left = (ulong*)src;
                            var end = containerWord_left + BitmapWordCount;

                            do
                            {
                                ulong num3 = *containerWord_left;
                                if (num3 != 0UL)
                                {
                                    if (num3 == ulong.MaxValue)
                                        intervalBitmap.Append(num2, num2 | 63);
                                    else
                                    {
                                        for (int bit = 0; bit < 64; bit++)
                                        {
                                            if ((num3 & (1UL << bit)) != 0UL)
                                                intervalBitmap.Append(num2 + bit);
                                        }
                                    }
                                }

                                num2 += 1 << 6;
                                containerWord_left++;
                            }
                            while (containerWord_left != end);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Replaces the range index..index2 of originIntervalBitmap with this bitmap's set indexes.
        /// The range is cleared there first, then the new intervals are either appended directly or
        /// spliced into the start and end arrays.
        /// </summary>
        internal void CopyTo(IntervalBitmap originIntervalBitmap, int index, int index2)
        {
            originIntervalBitmap.ClearInternal(index, (index2 - index) + 1);

            var array = this._containers;
            int capacity = this._containerCount;
            if (capacity == 0)
                return;

            int offset01 = index >> 16;
            if (offset01 >= capacity)
                return;

            var offset2 = index2 >> 16;
            if (offset2 >= capacity)
            {
                offset2 = capacity - 1;
                index2 = (offset2 << 16) | MaxOffset;
            }

            IntervalBitmap intervalBitmap2;
            var elementCount = originIntervalBitmap._elementCount;
            // If originIntervalBitmap holds nothing at or after index, appending keeps it in order
            // and it receives the intervals directly. Otherwise they are collected in a new
            // IntervalBitmap and spliced in below.
            if (elementCount == 0 || originIntervalBitmap._endIndexes[elementCount - 1] < index)
            {
                intervalBitmap2 = originIntervalBitmap;
            }
            else
            {
                intervalBitmap2 = new IntervalBitmap();
            }

            int offset3 = (offset01 << 16);
            if (offset01 == offset2)
            {
                array[offset01].AppendTo(intervalBitmap2, offset3, (ushort)index, (ushort)index2);
            }
            else
            {
                array[offset01].AppendTo(intervalBitmap2, offset3, (ushort)index, MaxOffset);
                offset3 += ContainerSize;
                offset01++;

                while (offset01 < offset2)
                {
                    array[offset01++].AppendTo(intervalBitmap2, offset3, 0, MaxOffset);
                    offset3 += ContainerSize;
                }
                array[offset01].AppendTo(intervalBitmap2, offset3, 0, (ushort)index2);
            }

            if (!ReferenceEquals(intervalBitmap2, originIntervalBitmap)
                    && (elementCount = intervalBitmap2._elementCount) != 0)
            {
                var array2 = intervalBitmap2._startIndexes;
                var array3 = intervalBitmap2._endIndexes;
                var num16 = originIntervalBitmap._startIndexes;
                var num14 = originIntervalBitmap._endIndexes;

                var num12 = originIntervalBitmap._elementCount;
                var num13 = array2[0];
                // offset01 is the bitwise complement of the search result for the first new start,
                // used as the slot where the new intervals go.
                offset01 = ~originIntervalBitmap.BinarySearch(num13);
                int startIndex;
                // If the interval just before that slot ends right before the first new start, it
                // is extended to the first new interval's end instead of adding an interval.
                if (offset01 > 0 && (num14[offset01 - 1] == (num13 - 1)))
                {
                    num14[offset01 - 1] = array3[0];
                    if (elementCount == 1) return;

                    startIndex = 1;
                }
                else
                    startIndex = 0;

                int endIndex = elementCount - 1;
                // If the interval at the slot starts inside the last new interval or right after
                // it, its start moves back to the last new start and that new interval is dropped.
                // Example: old [0..9],[30..40], new [10..12],[20..29], slot 1: [0..9] grows to
                // [0..12], [30..40] becomes [20..40], and nothing is inserted.
                if (offset01 < num12 && num16[offset01] <= (array3[endIndex] + 1) && num16[offset01] >= array2[endIndex])
                {
                    num16[offset01] = array2[endIndex];
                    endIndex--;
                }

                if (startIndex <= endIndex)
                {
                    int num18 = endIndex - startIndex + 1;
                    int num19 = num18 + num12;
                    int index4 = offset01 + num18;
                    int num20 = num12 - offset01;
                    // The remaining new intervals are inserted at the slot, and arrays that are
                    // too small are replaced by new ones of exactly the needed size.
                    if (num19 > num16.Length)
                    {
                        int[] numArray3 = new int[num19];
                        int[] numArray5 = new int[num19];
                        if (offset01 != 0)
                        {
                            Array.Copy(num16, 0, numArray3, 0, offset01);
                            Array.Copy(num14, 0, numArray5, 0, offset01);
                        }
                        if (num20 != 0)
                        {
                            Array.Copy(num16, offset01, numArray3, index4, num20);
                            Array.Copy(num14, offset01, numArray5, index4, num20);
                        }
                        originIntervalBitmap._startIndexes = num16 = numArray3;
                        originIntervalBitmap._endIndexes = num14 = numArray5;
                    }
                    else if (num20 != 0)
                    {
                        Array.Copy(num16, offset01, num16, index4, num20);
                        Array.Copy(num14, offset01, num14, index4, num20);
                    }
                    Array.Copy(array2, startIndex, num16, offset01, num18);
                    Array.Copy(array3, startIndex, num14, offset01, num18);
                    originIntervalBitmap._elementCount = num12 + num18;
                }
            }
        }

        /// <summary>
        /// True when some index in index..index2 is clear; a range reaching a container at or past
        /// _containerCount is always true.
        /// </summary>
        public bool ContainsUnset(int index, int index2)
        {
            var num = this._containerCount;

            var num2 = index >> 16;
            if (num2 >= num)
                return true;

            var num3 = index2 >> 16;
            if (num3 >= num)
                return true;

            ContainerList list;
            list.Containers = this._containers;

            if (num2 == num3)
                return IndexBitmap.ContainsUnsetAt(num2, (ushort)(index & MaxOffset), (ushort)(index2 & MaxOffset), ref list);

            var offset = index & MaxOffset;
            if (offset != 0)
            {
                if (IndexBitmap.ContainsUnsetAt(num2, (ushort)offset, MaxOffset, ref list)) return true;
                num2++;
            }

            var offset2 = index2 & MaxOffset;
            if (offset2 != MaxOffset)
            {
                if (IndexBitmap.ContainsUnsetAt(num3, 0, (ushort)offset2, ref list))
                    return true;
                num3--;
            }

            // Middle containers must be Filled. Any other form has a clear offset, under the rule
            // checked in Validate that a bitmap stays below 65536 bits.
            while (num2 <= num3)
            {
                if (list.Containers[num2].Mode != ModeFilled)
                    return true;
                num2++;
            }
            return false;
        }

        /// <summary>
        /// Makes bitmap an independent copy of this, reusing its per-container arrays where CopyTo
        /// can. Slots past the new count keep their old contents but are no longer in use.
        /// </summary>
        public void CopyTo(IndexBitmap bitmap)
        {
            var num = this._containerCount;
            var array = bitmap._containers;
            if (array.Length < num)
            {
                Array.Resize(ref array, num);
                bitmap._containers = array;
            }
            var array2 = this._containers;
            for (int i = 0; i < num; i++)
            {
                array2[i].CopyTo(ref array[i]);
            }
            bitmap._containerCount = num;
        }

        /// <summary>
        /// Copies index..index2 to the same positions in bitmap through Copy.
        /// </summary>
        public void CopyTo(IndexBitmap bitmap, int index, int index2)
        {
            Copy(this, index, bitmap, index, (index2 - index) + 1);
        }

        /// <summary>
        /// Sets every index in index..index2, growing the container array when index2's container
        /// lies past the count.
        /// </summary>
        public void Fill(int index, int index2)
        {
            var array = this._containers;
            var num = index >> 16;
            var num2 = index2 >> 16;
            if (num2 >= this._containerCount)
            {
                // Arguments evaluate left to right, so the count becomes num2 + 1 first and the
                // second argument doubles that new value. Filling up to index 200000 (container 3)
                // gives count 4 and an 8-slot array.
                Array.Resize(ref array, Math.Max((this._containerCount = num2 + 1), (this._containerCount << 1)));
                this._containers = array;
            }
            if (num == num2)
            {
                array[num].Fill((ushort)index, (ushort)index2);
                return;
            }
            // Partial first container, Filled middle containers, partial last container.
            array[num].Fill((ushort)index, MaxOffset);
            while ((num = num + 1) != num2)
            {
                array[num].ToFilledMode();
            }
            array[num2].Fill(0, (ushort)index2);
        }

        /// <summary>
        /// Shifts every set index at or above index up by length and leaves index..index+length-1
        /// clear. Nothing happens when LastDataIndex lies below index.
        /// </summary>
        public void Insert(int index, int length)
        {
            if (length == 0) return;

            var lastIndex = LastDataIndex;
            if (lastIndex < index) return;

            int num2 = index + length;
            var bitmap = new IndexBitmap();
            // The tail is copied to a temporary at its shifted position, cleared here, and merged
            // back container by container.
            Copy(this, index, bitmap, num2, (lastIndex + 1) - index);

            this.Clear(index, lastIndex);

            var array = this._containers;
            int capacity = this._containerCount;
            var array2 = bitmap._containers;
            for (int j = bitmap._containerCount, i = num2 >> 16; i < j; i++)
            {
                IndexBitmap.MergeContainer(ref array, ref capacity, i, ref array2[i]);
            }
            this._containers = array;
            this._containerCount = capacity;
        }

        /// <summary>
        /// Deletes index..index+length-1 and shifts later set indexes down by length.
        /// </summary>
        public void Remove(int index, int length)
        {
            if (length == 0) return;

            int newLength = index + length;
            var lastIndex = LastDataIndex;
            // Nothing lies beyond the removed range, so clearing is enough.
            if (lastIndex < newLength)
            {
                Clear(index, newLength);
                return;
            }

            var temp = new IndexBitmap();
            int length2 = (lastIndex + 1) - newLength;
            // length2 covers the positions from the end of the removed range through the last data
            // index. They are copied down to index, then everything from index on is cleared.
            Copy(this, newLength, temp, index, length2);

            Clear(index, lastIndex);

            Container2[] array1, array2;
            int capacity1, capacity2, i;

            // One bitmap is merged into the other. When index exceeds length2, the temporary is
            // merged into this from index's container. Otherwise this is merged into the temporary
            // from container 0, and the temporary's array is adopted.
            if (index > length2)
            {
                array1 = this._containers;
                capacity1 = this._containerCount;
                array2 = temp._containers;
                capacity2 = temp._containerCount;
                i = index >> 16;
            }
            else
            {
                array1 = temp._containers;
                capacity1 = temp._containerCount;
                array2 = this._containers;
                capacity2 = this._containerCount;
                i = 0;
            }

            while (i < capacity2)
            {
                IndexBitmap.MergeContainer(ref array1, ref capacity1, i, ref array2[i]);
                i++;
            }

            // Trailing Empty containers are dropped; with none left, the bitmap goes back to the
            // shared empty array.
            while (capacity1 != 0 && (array1[capacity1 - 1].Mode == ModeEmpty))
                capacity1--;

            if (capacity1 == 0)
            {
                this._containers = GrapeCity.CalcEngine.EmptyArray<Container2>.Instance;
                this._containerCount = 0;
                return;
            }
            this._containers = array1;
            this._containerCount = capacity1;
        }

        /// <summary>
        /// Moves count indexes from fromIndex in sourceBitmap to toIndex in targetBitmap. The
        /// source bits are captured in a temporary first, so the clears that follow cannot lose
        /// them, even when both bitmaps are the same object. Both ranges are then cleared and the
        /// temporary is merged in.
        /// </summary>
        public static void Move(IndexBitmap sourceBitmap, int fromIndex, IndexBitmap targetBitmap, int toIndex, int count)
        {
            var temp = new IndexBitmap();
            IndexBitmap.Copy(sourceBitmap, fromIndex, temp, toIndex, count);
            sourceBitmap.Clear(fromIndex, (fromIndex + count) - 1);
            targetBitmap.Clear(toIndex, (toIndex + count) - 1);

            var array = targetBitmap._containers;
            int capacity = targetBitmap._containerCount;
            var array2 = temp._containers;
            for (int j = temp._containerCount, i = toIndex >> 16; i < j; i++)
            {
                IndexBitmap.MergeContainer(ref array, ref capacity, i, ref array2[i]);
            }
            targetBitmap._containers = array;
            targetBitmap._containerCount = capacity;
        }

        /// <summary>
        /// Exchanges count indexes at fromIndex in sourceBitmap with count indexes at toIndex in
        /// targetBitmap; temp holds the source range placed at toIndex.
        /// </summary>
        public static void Swap(IndexBitmap sourceBitmap, int fromIndex, IndexBitmap targetBitmap, int toIndex, int count)
        {
            IndexBitmap temp = new IndexBitmap();
            Copy(sourceBitmap, fromIndex, temp, toIndex, count);

            Container2[] baseArray;
            int capacity;
            if (ReferenceEquals(sourceBitmap, targetBitmap))
            {
                var bitmapTo = new IndexBitmap();
                if (fromIndex <= toIndex)
                {
                    // Same bitmap, overlapping ranges with fromIndex first: only the part of the
                    // to-range outside the from-range (toIndex - fromIndex indexes) is copied to
                    // fromIndex. The union of both ranges is cleared, and both temporaries merge
                    // back.
                    var dorraViodIndex = fromIndex + count;
                    if (dorraViodIndex > toIndex)
                    {
                        Copy(sourceBitmap, toIndex, bitmapTo, fromIndex, count - (dorraViodIndex - toIndex));
                        sourceBitmap.Clear(fromIndex, (toIndex + count) - 1);
                    }
                    else
                    {
                        Copy(sourceBitmap, toIndex, bitmapTo, fromIndex, count);
                        sourceBitmap.Clear(fromIndex, (fromIndex + count) - 1);
                        sourceBitmap.Clear(toIndex, (toIndex + count) - 1);
                    }
                }
                else
                {
                    // Same bitmap, overlapping ranges with toIndex first: num3 is the overlap. The
                    // to-range bits past it are copied to fromIndex + num3, and the span from
                    // toIndex to the end of the from-range is cleared.
                    var num2 = toIndex + count;
                    if (num2 > fromIndex)
                    {
                        int num3 = num2 - fromIndex;
                        Copy(sourceBitmap, toIndex + num3, bitmapTo, fromIndex + num3, count - num3);
                        sourceBitmap.Clear(toIndex, (fromIndex + count) - 1);
                    }
                    else
                    {
                        Copy(sourceBitmap, toIndex, bitmapTo, fromIndex, count);
                        sourceBitmap.Clear(fromIndex, (fromIndex + count) - 1);
                        sourceBitmap.Clear(toIndex, (toIndex + count) - 1);
                    }
                }
                baseArray = sourceBitmap._containers;
                capacity = sourceBitmap._containerCount;

                var array3 = bitmapTo._containers;
                for (int j = bitmapTo._containerCount, i = fromIndex >> 16; i < j; i++)
                {
                    IndexBitmap.MergeContainer(ref baseArray, ref capacity, i, ref array3[i]);
                }

                array3 = temp._containers;
                for (int j = temp._containerCount, i = toIndex >> 16; i < j; i++)
                {
                    IndexBitmap.MergeContainer(ref baseArray, ref capacity, i, ref array3[i]);
                }

                sourceBitmap._containers = baseArray;
                sourceBitmap._containerCount = capacity;
            }
            else
            {
                // Different bitmaps: target's range is copied straight into source at fromIndex,
                // replacing the source range. Then target's range is cleared and temp is merged
                // into it.
                sourceBitmap.Clear(fromIndex, (fromIndex + count) - 1);
                IndexBitmap.Copy(targetBitmap, toIndex, sourceBitmap, fromIndex, count);
                targetBitmap.Clear(toIndex, (toIndex + count) - 1);

                baseArray = targetBitmap._containers;
                capacity = targetBitmap._containerCount;
                var array3 = temp._containers;
                for (int j = temp._containerCount, i = toIndex >> 16; i < j; i++)
                {
                    IndexBitmap.MergeContainer(ref baseArray, ref capacity, i, ref array3[i]);
                }
            }
            targetBitmap._containers = baseArray;
            targetBitmap._containerCount = capacity;
        }

        /// <summary>
        /// Empties container a. If it was the last in use, trailing Empty containers are dropped as
        /// well; with none left, the bitmap goes back to the shared empty array.
        /// </summary>
        private void ClearContainer(int a)
        {
            int capacity = this._containerCount;
            var array = this._containers;

            array[a].ToEmptyMode();
            if (a != (capacity - 1))
            {
                return;
            }

            do
            {
                a--;
            }
            while (a != -1 && array[a].Mode == ModeEmpty);

            capacity = a + 1;
            if (capacity == 0)
            {
                this._containers = GrapeCity.CalcEngine.EmptyArray<Container2>.Instance;
                this._containerCount = 0;
                return;
            }
            if (capacity <= (array.Length << 1))
                Array.Resize(ref this._containers, MathHelper.NextLargestPowerOf2(capacity - 1));
            this._containerCount = capacity;
        }

        /// <summary>
        /// Deep copy: each container in use is copied into a new array sized to the count, so the
        /// clone shares no arrays with this.
        /// </summary>
        public IndexBitmap Clone()
        {
            int num = this._containerCount;
            Container2[] numArray = new Container2[num];
            var array = this._containers;
            for (int i = 0; i < num; i++)
            {
                array[i].CopyTo(ref numArray[i]);
            }
            return new IndexBitmap(numArray, num);
        }

        /// <summary>
        /// Union into a new bitmap, leaving both operands unchanged. Containers present in both are
        /// combined by AssignUnion, and the rest are copied from the longer operand.
        /// </summary>
        public static IndexBitmap operator |(IndexBitmap bitmap, IndexBitmap otherBitmap)
        {
            if (bitmap.IsEmpty())
                return otherBitmap.Clone();

            if (otherBitmap.IsEmpty())
                return bitmap.Clone();

            var bitmapArray = bitmap._containers;
            int num = bitmap._containerCount;
            var array = otherBitmap._containers;
            int num2 = otherBitmap._containerCount;
            var maxCapacity = Math.Max(num, num2);

            var array3 = new Container2[maxCapacity];
            int i = 0;
            if (num > num2)
            {
                while (i < num2)
                {
                    array3[i].AssignUnion(ref bitmapArray[i], ref array[i]);
                    i++;
                }
                while (i < num)
                {
                    bitmapArray[i].CopyTo(ref array3[i]);
                    i++;
                }
            }
            else
            {
                while (i < num)
                {
                    array3[i].AssignUnion(ref bitmapArray[i], ref array[i]);
                    i++;
                }
                while (i < num2)
                {
                    array[i].CopyTo(ref array3[i]);
                    i++;
                }
            }
            return new IndexBitmap(array3, maxCapacity);
        }

        /// <summary>
        /// Intersection into a new bitmap over the containers both operands have. Trailing Empty
        /// results are dropped, and the array shrinks when at most half of it is in use.
        /// </summary>
        public static IndexBitmap operator &(IndexBitmap bitmap, IndexBitmap otherBitmap)
        {
            var bitmapArray = bitmap._containers;
            int num = bitmap._containerCount;
            var array = otherBitmap._containers;
            int num2 = otherBitmap._containerCount;

            var minCapacity = Math.Min(num, num2);
            if (minCapacity == 0)
            {
                return new IndexBitmap();
            }
            var containers = new Container2[minCapacity];
            for (int i = 0; i < containers.Length; i++)
            {
                containers[i].And(ref bitmapArray[i], ref array[i]);
            }

            int endIndex = minCapacity - 1;
            while (endIndex != -1)
            {
                bool isEmpty = (containers[endIndex].Mode == ModeEmpty);
                if (!isEmpty)
                    break;
                endIndex--;
            }
            bool zeroCountContainers = endIndex == -1;
            if (zeroCountContainers)
            {
                return new IndexBitmap();
            }
            num = endIndex + 1;
            if (num <= (minCapacity >> 1))
                Array.Resize(ref containers, num);
            return new IndexBitmap(containers, num);
        }

        /// <summary>
        /// True when every index in index..index2 is set. Containers at or past _containerCount
        /// have nothing set, so any range reaching them is false, and middle containers must be
        /// Filled.
        /// </summary>
        [SecuritySafeCritical]
        public bool IsFilled(int index, int index2)
        {
            var array = this._containers;
            var nUM = this._containerCount;
            var num = index >> 16;
            var num2 = index2 >> 16;
            var num3 = num2 - num - 1;
            if (num3 == -1)
            {
                if (num < nUM)
                {
                    return array[num].ContainsAllInRange((ushort)index, (ushort)index2);
                }
                return false;
            }

            if (num3 == 0)
            {
                if (num2 < nUM)
                {
                    return array[num].ContainsAllInRange((ushort)index, MaxOffset) && array[num2].ContainsAllInRange(0, (ushort)index2);
                }
                return false;
            }

            if (num2 >= nUM)
            {
                return false;
            }
            for (int i = num + 1; i < num2; i++)
            {
                if (array[i].Mode != ModeFilled)
                {
                    return false;
                }
            }
            return array[num].ContainsAllInRange((ushort)index, MaxOffset) && array[num2].ContainsAllInRange(0, (ushort)index2);
        }

        /// <summary>
        /// Number of set indexes in index..index2. endIndex is the current container, starting at
        /// index's container. offset01 ends up as the exclusive end container once a partial last
        /// container has been counted up front.
        /// </summary>
        public int GetItemCount(int index, int index2)
        {
            var array = this._containers;
            var nUM = this._containerCount;
            var endIndex = index >> 16;

            if (endIndex >= nUM)
                return 0;

            int num3;
            int offset01 = index2 >> 16;
            // The end lies past the containers in use, so counting runs through the last one.
            if (offset01 >= nUM)
            {
                num3 = 0;
                offset01 = nUM;
            }
            else
            {
                var endOffset = index2 & MaxOffset;
                if (endOffset != MaxOffset)
                {
                    num3 = array[offset01].GetItemCount(0, (ushort)endOffset);
                }
                else
                {
                    num3 = 0;
                    offset01++;
                }

                // Start and end in the same container with a partial end: the range is counted
                // there directly, and num3 is not used.
                if (endIndex == offset01)
                    return array[endIndex].GetItemCount((ushort)(index & MaxOffset), (ushort)(index2 & MaxOffset));
            }

            var offset02 = index & MaxOffset;
            // Partial first container, then whole containers through GetItemCount().
            if (offset02 != 0)
            {
                num3 += array[endIndex].GetItemCount((ushort)offset02, MaxOffset);
                endIndex++;
            }

            while (endIndex < offset01)
            {
                num3 += array[endIndex].GetItemCount();
                endIndex++;
            }
            return num3;
        }

        /// <summary>
        /// ORs otherBitmap's bits in index..index2 into this. The range is clamped to the other
        /// bitmap's containers, then narrowed past its Empty containers at both ends; this bitmap
        /// grows to hold the last container touched.
        /// </summary>
        public void Or(IndexBitmap otherBitmap, int index, int index2)
        {
            var capacity = otherBitmap._containerCount;
            var startIndex1 = index >> 16;
            if (startIndex1 >= capacity)
                return;

            var startIndex2 = index2 >> 16;
            if (startIndex2 >= capacity)
            {
                startIndex2 = capacity - 1;
                index2 = MaxOffset;
            }

            var num3 = startIndex1;
            var num4 = startIndex2;
            var array = otherBitmap._containers;
            while (startIndex2 >= 0 && (array[startIndex2].Mode == ModeEmpty))
            {
                startIndex2--;
            }
            while (startIndex1 < capacity && (array[startIndex1].Mode == ModeEmpty))
            {
                startIndex1++;
            }
            if (startIndex1 > startIndex2)
                return;

            var array2 = this._containers;
            var num5 = this._containerCount;
            if (num5 <= startIndex2)
            {
                IndexBitmap.EnsureCapacity(ref array2, ref num5, startIndex2);
                this._containers = array2;
                this._containerCount = num5;
            }

            // The range's own start and end offsets apply only where the end containers were not
            // skipped; a container reached by skipping is used from offset 0 or up to 65535.
            ushort startOffset = startIndex1 == num3 ? (ushort)index : (ushort)0;
            ushort endOffset = startIndex2 == num4 ? (ushort)index2 : (ushort)MaxOffset;

            if (startIndex1 == startIndex2)
            {
                array2[startIndex1].UnionRangeWith(ref array[startIndex1], startOffset, endOffset);
                return;
            }

            if (startOffset != 0)
            {
                array2[startIndex1].UnionRangeWith(ref array[startIndex1], startOffset, MaxOffset);
                startIndex1++;
            }

            while (startIndex1 != startIndex2)
            {
                array2[startIndex1].UnionWith(ref array[startIndex1]);
                startIndex1++;
            }

            // Last container: a range ending at 65535 becomes a whole-container union.
            if (endOffset != MaxOffset)
                array2[startIndex1].UnionRangeWith(ref array[startIndex1], 0, endOffset);
            else
                array2[startIndex1].UnionWith(ref array[startIndex1]);
        }

        /// <summary>
        /// ORs all of otherBitmap into this. Shared containers go through UnionWith, and containers
        /// only the other bitmap has are copied, growing this array to max(other's count, double
        /// its length).
        /// </summary>
        public void Or(IndexBitmap otherBitmap)
        {
            var array = this._containers;
            var array2 = otherBitmap._containers;
            int num = this._containerCount;
            int num2 = otherBitmap._containerCount;
            int num3 = Math.Min(num, num2);
            int i = 0;
            while (i < num3)
            {
                array[i].UnionWith(ref array2[i]);
                i++;
            }
            if (num < num2)
            {
                if (array.Length < num2)
                {
                    Array.Resize(ref array, Math.Max(num2, array.Length << 1));
                    this._containers = array;
                }
                do
                {
                    array2[i].CopyTo(ref array[i]);
                    i++;
                }
                while (i < num2);
                this._containerCount = num2;
            }
        }

        /// <summary>
        /// Intersects this with otherBitmap in place. Containers the other bitmap lacks are
        /// emptied, trailing empties are dropped, and the array shrinks to the count when at most
        /// half of it is in use.
        /// </summary>
        public void And(IndexBitmap otherBitmap)
        {
            var array = this._containers;
            var array2 = otherBitmap._containers;
            int num = this._containerCount;
            int num2 = otherBitmap._containerCount;
            int num3 = Math.Min(num, num2);
            int i = 0;
            while (i < num3)
            {
                array[i].And(ref array2[i]);
                i++;
            }
            if (num > num3)
            {
                do
                {
                    array[i].ToEmptyMode();
                    i++;
                }
                while (i < num);
            }

            i = num3 - 1;
            while (i != -1)
            {
                bool isEmpty = (array[i].Mode == ModeEmpty);
                if (!isEmpty)
                    break;
                i--;
            }
            this._containerCount = num3 = i + 1;
            if (num3 <= (array.Length >> 1))
                Array.Resize(ref this._containers, num3);
        }

        /// <summary>
        /// ContainsUnset for one container, by form; an Empty container has every offset clear.
        /// </summary>
        private static bool ContainsUnsetAt(int containerIndex, ushort offset, ushort offset2, ref ContainerList a)
        {
            switch (a.Containers[containerIndex].Mode)
            {
                case ModeFilled:
                    return false;

                case ModeIndexes:
                    return a.Containers[containerIndex].IsUncompressedContainerContainsUnset(offset, offset2);

                case ModeBitmap:
                    return a.Containers[containerIndex].IsBitmapContainerContainsUnset(offset, offset2);
            }
            return true;
        }
    }
}
