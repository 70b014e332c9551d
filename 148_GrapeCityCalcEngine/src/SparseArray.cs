/*
 * Implements a sparse IList<T> of logical length _length whose items live in blocks of DATA_LENGTH
 * indices: an index maps to block index >> DATA_LENGTH_LOG and to slot index & DATA_MASK, and a
 * null or missing entry in v_data means that block holds nothing. The static constructor sizes
 * blocks from the byte size of T, and each SparseArrayBlock picks its own dense or discrete
 * layout. v_dataLength caches one past the last stored index, with -1 meaning stale, and mutators
 * update or invalidate it. Quick-access keys pack a block index into the high 32 bits and a
 * position in that block's arrays into the low bits, so callers can revisit or step through items
 * without searching while the layout stays unchanged. Copy, Move, Swap, InsertRange and
 * RemoveRange all go through CopyBlocks, which clones whole blocks when the ranges are aligned and
 * otherwise assembles target blocks piece by piece, ordering the work so overlapping ranges are
 * read before they are overwritten.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace GrapeCity.CalcEngine
{
    [DebuggerDisplay("Length: {Length.ToString(\"#,0\"),nq}; Data Length: {DataLength.ToString(\"#,0\"),nq}")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class SparseArray<T> : IList<T>, IEquatable<SparseArray<T>>, ICloneable where T : IEquatable<T>
    {
        #region Static fields

        /// <summary>
        /// Returned by the quick-access lookups when no stored item matches. A valid key has a
        /// non-negative block index and position, so it is never -1.
        /// </summary>
        internal const long INVALID_QUICK_ACCESS_KEY = -1;

        /// <summary>
        /// Bit shift from an item index to the index of its array block.
        /// </summary>
        private static int DATA_LENGTH_LOG;

        /// <summary>
        /// Size in bytes of one stored item.
        /// </summary>
        private static int DATA_SIZE;

        /// <summary>
        /// Size in bytes of one item in discrete mode: the item and its index.
        /// </summary>
        private static int DISCRETE_ITEM_SIZE;

        /// <summary>
        /// DATA_LENGTH - 1; index &amp; DATA_MASK is the slot within a block.
        /// </summary>
        private static int DATA_MASK;

        /// <summary>
        /// Array length extent when append new item to discrete array block.
        /// </summary>
        private static int DISCRETE_APPEND_EXTENT;

        /// <summary>
        /// Number of blocks needed to cover every non-negative int index. SetLength compares
        /// against it because shifting that many blocks left would overflow int.
        /// </summary>
        private static int BLOCK_COUNT;

        /// <summary>
        /// The same count computed by division; CopyBlocks passes it as the growth limit for
        /// v_data. With DATA_LENGTH 8192 it is int.MaxValue / 8192 + 1 = 262144.
        /// </summary>
        private static int MAX_BLOCK_COUNT;

        /// <summary>
        /// True when T's TypeCode is String or Object. TypeCode.Object also covers value types
        /// outside the primitive set, so this flag selects the null-test code paths rather than
        /// strictly reference types.
        /// </summary>
        internal static bool IsReferenceType;

        /// <summary>
        /// Length of data array in SparseArrayBlock.
        /// </summary>
        private static int DATA_LENGTH;

        /// <summary>
        /// Shared default(T). GetItemRef returns a reference to it when nothing is stored, and
        /// SetNullWithQuickAccessKey writes it into slots it clears.
        /// </summary>
        private static T v_default;

        #endregion

        #region Instance Fields

        /// <summary>
        /// Blocks by block index. Null entries, and block indices past the end of this array, hold
        /// no items, so v_data can be shorter than _length requires.
        /// </summary>
        SparseArrayBlock[] v_data;
        /// <summary>
        /// Logical length reported by Length and ICollection.Count, independent of how many items
        /// are stored.
        /// </summary>
        internal int _length;

        /// <summary>
        /// Cached DataLength; -1 means it is recomputed on the next read by scanning for the last
        /// present block.
        /// </summary>
        [NonSerialized]
        private int v_dataLength = -1;

        #endregion

        #region Constructors

        static SparseArray()
        {
            // DATA_SIZE drives the other constants: block length, the per-entry cost in discrete
            // mode and the append extent.
            DATA_SIZE = GetDataSize();
            DISCRETE_ITEM_SIZE = DATA_SIZE + 4;  // one int index stores 4 bytes
            // Example: DATA_SIZE 8 gives DATA_LENGTH_LOG 13, so DATA_LENGTH is 8192 and DATA_MASK
            // is 8191.
            DATA_LENGTH_LOG = GetDataLengthLog(DATA_SIZE);
            DATA_LENGTH = 1 << DATA_LENGTH_LOG;
            DATA_MASK = DATA_LENGTH - 1;

            var code = Type.GetTypeCode(typeof(T));
            IsReferenceType = code == TypeCode.String || code == TypeCode.Object;

            // Example: DISCRETE_ITEM_SIZE 12 gives 65536 / 12 = 5461.
            DISCRETE_APPEND_EXTENT = 65536 / DISCRETE_ITEM_SIZE;
            MAX_BLOCK_COUNT = int.MaxValue / DATA_LENGTH + 1;
            BLOCK_COUNT = (int.MaxValue >> DATA_LENGTH_LOG) + 1;
            v_default = default(T);
        }

        /// <summary>
        /// Records the logical length without allocating; v_data starts as the shared empty block
        /// array.
        /// </summary>
        public SparseArray(int length)
        {
            v_data = EmptyArray<SparseArrayBlock>.Instance;
            _length = length;
        }

        /// <summary>
        /// Internal instances default to the largest int length.
        /// </summary>
        internal SparseArray() : this(int.MaxValue)
        {
        }

        #endregion

        #region Hard Code Related ...

        /// <summary>
        /// Returns the largest k with dataSize &lt;&lt; k &lt;= 65536 by doubling until the product
        /// passes that bound. Example: dataSize 8 doubles 14 times to 131072, giving 13 (8 &lt;&lt;
        /// 13 = 65536); dataSize 12 gives 12 (12 &lt;&lt; 12 = 49152).
        /// </summary>
        private static int GetDataLengthLog(int dataSize)
        {
            int step = 0;
            do
            {
                dataSize = dataSize << 1;
                step++;
            } while (dataSize <= 16 * 16 * 16 * 16);
            return step - 1;
        }

        /// <summary>
        /// Maps T's TypeCode to its storage size in bytes; other types count as one pointer,
        /// IntPtr.Size.
        /// </summary>
        private static int GetDataSize()
        {
            Type type = typeof(T);

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                case TypeCode.SByte:
                case TypeCode.Byte:
                    return 1;
                case TypeCode.Char:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                    return 2;
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Single:
                    return 4;
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Double:
                case TypeCode.DateTime:
                    return 8;
                case TypeCode.Decimal:
                    return 16;
                default: // Reference Type
                    if (typeof(ISizeMeasurable).IsAssignableFrom(type))
                    {
                        return ((ISizeMeasurable)null).GetInstanceSize();
                    }
                    else
                    {
                        return IntPtr.Size;
                    }
            }
        }

        #endregion

        /// <summary>
        /// Appends each stored item of this array from index column through column2 to array, along
        /// with CellReference(row, index). It walks with quick-access keys, so each step continues
        /// from the previous position instead of searching.
        /// </summary>
        internal void GetNonEmptyItems(int row, int column, int column2, ref DynamicArray<T> array, ref DynamicArray<CellReference> locationArray)
        {
            T value;
            int index;
            // The search excludes the index it is given, so starting from column - 1 includes
            // column itself.
            long key = NextNonEmptyQuickAccessKey(column - 1, out value, out index);
            while (key != INVALID_QUICK_ACCESS_KEY && index <= column2)
            {
                array.Add(value);
                locationArray.Add(new CellReference(row, index));
                key = NextNonEmptyQuickAccessKey(key, out value, out index);
            }
        }

        #region Private methods

        /// <summary>
        /// Returns the block holding index, or null when it is missing and remove_emptyDataBlock is
        /// false. With the flag true, a missing block is created and v_data grows if needed. The
        /// new block is discrete when it is not block 0 and index lands at slot 4 or beyond;
        /// otherwise it is sequence. Example with DATA_LENGTH 8192: index 8200 creates block 1 in
        /// discrete mode, and index 8194 creates it in sequence mode.
        /// </summary>
        SparseArrayBlock AssureData(int index, bool remove_emptyDataBlock = false)
        {
            int dataIndex = index >> DATA_LENGTH_LOG;
            SparseArrayBlock data = v_data.Length <= dataIndex ? null : v_data[dataIndex];
            if (remove_emptyDataBlock && data == null)
            {
                if (dataIndex >= v_data.Length)
                {
                    Array.Resize(ref v_data, ArrayHelper.GrowSize(dataIndex + 1, int.MaxValue, v_data.Length));
                }
                data = new SparseArrayBlock(dataIndex << DATA_LENGTH_LOG,
                    dataIndex > 0 && !((index & DATA_MASK) < 4));
                v_data[dataIndex] = data;
            }
            return data;
        }

        #endregion

        #region Internal Quick Access Methods

        /// <summary>
        /// Builds the key for the item at index: the block index in the high 32 bits and, in the
        /// low bits, the entry position (discrete) or the slot (sequence). Example: block 3, slot 5
        /// gives (3L &lt;&lt; 32) | 5. Returns INVALID_QUICK_ACCESS_KEY for a missing block, an
        /// index with no entry, a slot at or past v_count, or a null slot when IsReferenceType is
        /// set.
        /// </summary>
        internal long GetQuickAccessKey(int index)
        {
            int dataBlockIndex = index >> DATA_LENGTH_LOG;
            SparseArrayBlock block;
            if (dataBlockIndex >= v_data.Length || (block = v_data[dataBlockIndex]) == null)
            {
                return INVALID_QUICK_ACCESS_KEY;
            }

            if (block.v_arrayIndices != null)
            {
                index = block.FindArrayIndex(index);
                if (index < 0)
                {
                    return INVALID_QUICK_ACCESS_KEY;
                }
                else
                {
                    return (((long)dataBlockIndex) << 32) | index;
                }
            }
            else
            {
                index = index & DATA_MASK;
                if (index >= block.v_count ||
                    (IsReferenceType && v_data[dataBlockIndex].v_items[index] == null))
                {
                    return INVALID_QUICK_ACCESS_KEY;
                }
                return (((long)dataBlockIndex) << 32) | index;
            }
        }

        /// <summary>
        /// Reads by key without checks. The key must come from this array, with no layout change or
        /// entry shift since it was made, or it can address a different item.
        /// </summary>
        internal T GetValueFromQuickAccessKey(long key)
        {
            return v_data[(int)(key >> 32)].v_items[(int)key];
        }

        /// <summary>
        /// Empties the item a key addresses by writing v_default into its position. If that was the
        /// block's last used position, v_count drops back past preceding null positions, and the
        /// block is removed when none remain before it. The cached data length is invalidated when
        /// the cleared index was the last one.
        /// </summary>
        internal void SetNullWithQuickAccessKey(long key)
        {
            int dataBlockIndex = (int)(key >> 32);
            int itemIndex = (int)key;
            var block = v_data[dataBlockIndex];
            int blockOffset = dataBlockIndex << DATA_LENGTH_LOG;
            int index;
            int dataIndex;
            if (block.v_arrayIndices != null)
            {
                index = block.v_arrayIndices[itemIndex];
                dataIndex = itemIndex;
            }
            else
            {
                index = itemIndex;
                dataIndex = index;
            }
            // In discrete mode index is already absolute, and ORing in the block offset leaves it
            // unchanged; in sequence mode it turns a slot into an absolute index. Example: block 2
            // of 8192 slots, slot 7 gives 16384 | 7 = 16391.
            index = blockOffset | index;
            block.v_items[dataIndex] = v_default;
            int count = block.v_count;
            if (count == dataIndex + 1)
            {
                var items = block.v_items;
                while (dataIndex != 0 && items[dataIndex - 1] == null)
                {
                    dataIndex--;
                }
                // Every position before the cleared one is null, so the block holds nothing.
                if (dataIndex == 0)
                {
                    v_data[dataBlockIndex] = null;
                }
                else
                {
                    block.v_count = dataIndex;
                }
            }
            if (v_dataLength != -1 && index + 1 == v_dataLength)
            {
                v_dataLength = -1;
            }
        }

        /// <summary>
        /// Overwrites the item at a key's position in place; a null value goes through
        /// SetNullWithQuickAccessKey instead. The cached data length grows when the written index
        /// lies past it.
        /// </summary>
        internal void SetValueWithQuickAccessKey(long key, T value)
        {
            if (value == null)
            {
                SetNullWithQuickAccessKey(key);
                return;
            }
            int dataBlockIndex = (int)(key >> 32);
            int itemIndex = (int)key;
            var block = v_data[dataBlockIndex];
            int blockOffset = dataBlockIndex << DATA_LENGTH_LOG;
            int index;
            int dataIndex;
            if (block.v_arrayIndices != null)
            {
                index = block.v_arrayIndices[itemIndex];
                dataIndex = itemIndex;
            }
            else
            {
                index = itemIndex;
                dataIndex = index;
            }
            index = blockOffset | index;
            block.v_items[dataIndex] = value;
            if (v_dataLength != -1 && index >= v_dataLength)
            {
                v_dataLength = index + 1;
            }
        }

        #endregion

        #region Item Access

        public T this[int index]
        {
            // A missing block reads as default(T); otherwise the block resolves the index in its
            // own layout.
            get
            {
                int blockIndex = index >> DATA_LENGTH_LOG;
                SparseArrayBlock block;
                if (blockIndex >= v_data.Length || (block = v_data[blockIndex]) == null)
                {
                    return default(T);
                }
                return block[index];
            }

            // Object.Equals(value, null) decides emptiness: null clears the index, and anything
            // else is stored.
            set
            {
                SetValue(index, value, Object.Equals(value, null));
            }
        }

        /// <summary>
        /// A missing block yields a reference to the shared v_default with available set to false.
        /// </summary>
        internal ref T GetItemRef(int index, out bool available)
        {
            int blockIndex = index >> DATA_LENGTH_LOG;
            SparseArrayBlock block;
            if (blockIndex >= v_data.Length || (block = v_data[blockIndex]) == null)
            {
                available = false;
                return ref v_default;
            }

            return ref block.GetItemRef(index, out available);
        }

        /// <summary>
        /// Only a non-empty write creates a missing block, so clearing an index in a missing block
        /// does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetValue(int index, T value, bool isEmpty)
        {
            SparseArrayBlock data = AssureData(index, !isEmpty);
            if (data != null)
            {
                data.SetValue(index, isEmpty, value);
                if (isEmpty)
                {
                    // A block left with no items is dropped, so a null entry in v_data keeps
                    // meaning empty.
                    if (data.v_count == 0)
                    {
                        v_data[index >> DATA_LENGTH_LOG] = null;
                    }

                    // Clearing the last stored index moves the data end back by an unknown amount,
                    // so the cache is invalidated; a write past the cached end extends it instead.
                    // A cache of -1 is left for DataLength to recompute.
                    if (v_dataLength != -1 && index + 1 == v_dataLength)
                    {
                        v_dataLength = -1;
                    }
                }
                else if (v_dataLength != -1 && index >= v_dataLength)
                {
                    v_dataLength = index + 1;
                }
            }
        }

        #endregion

        #region ISparseArray Members

        /// <summary>
        /// Changes the logical length. Zero drops every block. Shrinking nulls the blocks wholly
        /// past the new length and empties the tail of the new last block through Clear; growing
        /// only records the value. _length is assigned last, so Clear still sees the old Length.
        /// Example with DATA_LENGTH 8192, 20000 -&gt; 10000: old blocks (19999 &gt;&gt; 13) + 1 =
        /// 3, new blocks 2, block 2 is nulled, then Clear(10000, 10000) empties the rest.
        /// </summary>
        private void SetLength(int length)
        {
            if (length == 0)
            {
                v_data = EmptyArray<SparseArrayBlock>.Instance;
                v_dataLength = 0;
            }
            else if (_length > length)
            {
                int oldChunkCount = ((_length - 1) >> DATA_LENGTH_LOG) + 1;
                int newChunkCount = ((length - 1) >> DATA_LENGTH_LOG) + 1;
                // Every block past the new last block is removed here.
                int startRemoveIndex = newChunkCount;
                if (oldChunkCount != newChunkCount && startRemoveIndex < v_data.Length)
                {
                    Array.Clear(v_data, startRemoveIndex, Math.Min(oldChunkCount - newChunkCount, v_data.Length - startRemoveIndex));
                }
                // When length ends exactly on a block boundary, no partial tail needs
                // clearing.
                if ((length & DATA_MASK) != 0)
                {
                    // (newChunkCount << DATA_LENGTH_LOG) + DATA_MASK would overflow int when
                    // newChunkCount equals BLOCK_COUNT, so that case uses the plain length
                    // difference.
                    Clear(length, (newChunkCount == BLOCK_COUNT ? _length - length : Math.Min((newChunkCount << DATA_LENGTH_LOG) + DATA_MASK, _length - length)));
                }
                v_dataLength = -1;
            }
            _length = length;
        }

        /// <summary>
        /// Remove specified range of data.
        /// </summary>
        public void Clear(int index, int length)
        {
            // easy cases ...
            if (index == 0 && length >= this.Length)
            {
                Clear();
                return;
            }

            // endIndex is exclusive and endItemIndex inclusive. The range splits into a partial
            // first block, a partial last block, and whole blocks between them, which are simply
            // nulled.
            int startChunkIndex = index >> DATA_LENGTH_LOG;
            int endIndex = index + length;
            int endItemIndex = endIndex - 1;
            int endChunkIndex = endItemIndex >> DATA_LENGTH_LOG;

            SparseArrayBlock data;

            // remove first chunk if required
            if ((index & (DATA_LENGTH - 1)) != 0)
            {
                data = (v_data.Length <= startChunkIndex) ? null : v_data[startChunkIndex];
                if (data != null)
                {
                    // Partial first block: delete through its end, or only the range when it ends
                    // in the same block. A block left empty is dropped.
                    data.DeleteRange(index, startChunkIndex == endChunkIndex ? Math.Min(_length, length) : Math.Min(_length, DATA_LENGTH - (index & (DATA_LENGTH - 1))));
                    if (data.v_count == 0)
                    {
                        v_data[startChunkIndex] = null;
                    }
                }
                // Whole blocks start after the partial first one.
                startChunkIndex++;
            }

            if (endChunkIndex >= startChunkIndex)
            {
                // remove last chunk if required
                if ((endItemIndex & (DATA_LENGTH - 1)) != (DATA_LENGTH - 1))
                {
                    // The range ends inside a block, before its last slot: delete from that
                    // block's start to endIndex.
                    data = (v_data.Length <= endChunkIndex) ? null : v_data[endChunkIndex];
                    if (data != null)
                    {
                        int start = endChunkIndex << DATA_LENGTH_LOG;
                        data.DeleteRange(start, endIndex - start);
                        if (data.v_count == 0)
                        {
                            v_data[endChunkIndex] = null;
                        }
                    }
                }
                else
                {
                    // The range ends on a block's last slot, so that block is whole and joins the
                    // bulk clear.
                    endChunkIndex++;
                }

                // remove complete chunks
                if (endChunkIndex > startChunkIndex &&
                    startChunkIndex < v_data.Length)
                {
                    // Blocks past v_data's end hold nothing, so the clear stops there.
                    int removeCount = Math.Min(endChunkIndex - startChunkIndex, v_data.Length - startChunkIndex);
                    Array.Clear(v_data, startChunkIndex, removeCount);
                }
            }

            // The cache changes only when the cleared range covers the current data end.
            if ((v_dataLength >= 0) &&
                (index < v_dataLength) &&
                (endIndex >= v_dataLength
            ))
            {
                v_dataLength = -1;
            }
        }

        /// <summary>
        /// Drops every block and sets the data length to 0; the logical length is unchanged.
        /// </summary>
        public void Clear()
        {
            v_data = EmptyArray<SparseArrayBlock>.Instance;
            v_dataLength = 0;
        }

        /// <summary>
        /// Creates an array of the same logical length and copies the blocks into it; deeply
        /// decides whether items are cloned as well.
        /// </summary>
        public SparseArray<T> Clone(bool deeply = false)
        {
            SparseArray<T> clonedArray = new SparseArray<T>(_length);
            CopyTo(clonedArray, deeply);
            return clonedArray;
        }

        /// <summary>
        /// ICloneable callers always get the deep variant.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone(true);
        }

        /// <summary>
        /// Replaces clonedArray's blocks with copies of this array's blocks and copies the cached
        /// data length. In a deep copy, items implementing ICloneable&lt;T&gt; are cloned through
        /// its typed Clone, and other ICloneable items through Clone plus a cast. Strings, and
        /// types with neither interface, are copied as in a shallow copy.
        /// </summary>
        internal void CopyTo(SparseArray<T> clonedArray, bool deeply = false)
        {
            if (v_data.Length != 0)
            {
                bool cloneableItem;
                if (deeply)
                {
                    if (typeof(string) == typeof(T))
                    {
                        deeply = false;
                        cloneableItem = false;
                    }
                    else if (typeof(ICloneable<T>).IsAssignableFrom(typeof(T)))
                    {
                        cloneableItem = true;
                    }
                    else if (typeof(ICloneable).IsAssignableFrom(typeof(T)))
                    {
                        cloneableItem = false;
                    }
                    else
                    {
                        deeply = false;
                        cloneableItem = false;
                    }
                }
                else
                {
                    cloneableItem = false;
                }

                // Each block is rebuilt at the same offset and layout, with arrays sized to
                // v_count, so the copies carry no spare capacity.
                SparseArrayBlock[] cloneData = new SparseArrayBlock[v_data.Length];
                for (int i = 0; i < v_data.Length; i++)
                {
                    var data = v_data[i];
                    if (data != null)
                    {
                        bool discreteMode = data.v_arrayIndices != null;
                        var cloneItem = new SparseArrayBlock(data.v_offset, discreteMode)
                        {
                            v_count = data.v_count
                        };
                        int count = data.v_count;
                        if (discreteMode)
                        {
                            cloneItem.v_arrayIndices = new int[count];
                            Array.Copy(data.v_arrayIndices, 0, cloneItem.v_arrayIndices, 0, count);
                        }
                        if (deeply)
                        {
                            var items = data.v_items;
                            var cloneItems = new T[count];
                            for (int j = 0; j < cloneItems.Length; j++)
                            {
                                if (items[j] != null)
                                {
                                    if (cloneableItem)
                                    {
                                        cloneItems[j] = ((ICloneable<T>)items[j]).Clone();
                                    }
                                    else
                                    {
                                        cloneItems[j] = (T)((ICloneable)items[j]).Clone();
                                    }
                                }
                            }
                            cloneItem.v_items = cloneItems;
                        }
                        else
                        {
                            cloneItem.v_items = new T[count];
                            Array.Copy(data.v_items, 0, cloneItem.v_items, 0, count);
                        }
                        cloneData[i] = cloneItem;
                    }
                }
                clonedArray.v_data = cloneData;
            }

            clonedArray.v_dataLength = v_dataLength;
        }

        /// <summary>
        /// Setting a different value goes through SetLength, which empties any data cut off by
        /// shrinking.
        /// </summary>
        public int Length
        {
            get
            {
                return _length;
            }
            set
            {
                if (_length != value)
                {
                    SetLength(value);
                }
            }
        }

        /// <summary>
        /// (_length &gt;&gt; DATA_LENGTH_LOG) + 1; with DATA_LENGTH 8192, length 8191 gives 1 and
        /// length 8192 gives 2. IndexOf uses it to bound its block scan.
        /// </summary>
        private int DataBlockCount
        {
            get
            {
                return (_length >> DATA_LENGTH_LOG) + 1;
            }
        }

        /// <summary>
        /// Sums NonEmptyCount over the present blocks, which rescans every sequence block on each
        /// call.
        /// </summary>
        internal int ElementCount
        {
            get
            {
                var data = v_data;
                int count = 0;
                for (int i = 0; i < data.Length; i++)
                {
                    var dataBlock = data[i];
                    if (dataBlock != null)
                    {
                        count += dataBlock.NonEmptyCount;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Treats the stored items as one list in block order and finds the item at rank index,
        /// returning it and its absolute index in column. Discrete blocks count every entry, and
        /// sequence blocks count only non-null slots. index is consumed as blocks are skipped, so
        /// on failure it holds the remainder and column is -1. Example: a 3-entry discrete block,
        /// then a sequence block with non-null slots 0 and 4: index 4 becomes 1 and lands on slot
        /// 4.
        /// </summary>
        internal bool GetFlattenIndex(ref int index, ref T value, out int column)
        {
            foreach (var dataBlock in v_data)
            {
                if (dataBlock != null)
                {
                    if (dataBlock.IsDiscreteMode)
                    {
                        int count = dataBlock.v_count;
                        if (index >= count)
                        {
                            index -= count;
                        }
                        else
                        {
                            value = dataBlock.v_items[index];
                            column = dataBlock.v_arrayIndices[index];
                            return true;
                        }
                    }
                    else
                    {
                        var items = dataBlock.v_items;
                        for (int i = 0, count = dataBlock.v_count; i < count; i++)
                        {
                            if (items[i] != null)
                            {
                                if (index == 0)
                                {
                                    value = items[i];
                                    column = dataBlock.v_offset + i;
                                    return true;
                                }
                                index--;
                            }
                        }
                    }
                }
            }
            column = -1;
            return false;
        }

        /// <summary>
        /// Recomputed lazily. Starting at the block holding Length - 1, or at v_data's last block,
        /// it walks down to the first present block and takes one past its last entry (discrete) or
        /// v_offset + v_count (sequence). With no present block the result is 0.
        /// </summary>
        public int DataLength
        {
            get
            {
                if (v_dataLength < 0)
                {
                    var data = this.v_data;
                    if (data.Length != 0)
                    {
                        int dataIndex;
                        if ((dataIndex = ((Length - 1) >> DATA_LENGTH_LOG)) >= data.Length)
                        {
                            dataIndex = data.Length - 1;
                        }
                        SparseArrayBlock lastChunk = null;
                        while (dataIndex >= 0 && (lastChunk = data[dataIndex]) == null)
                        {
                            dataIndex--;
                        }

                        if (dataIndex >= 0)
                        {
                            if (lastChunk.v_arrayIndices != null)
                            {
                                v_dataLength = lastChunk.v_arrayIndices[lastChunk.v_count - 1] + 1;
                            }
                            else
                            {
                                v_dataLength = lastChunk.v_offset + lastChunk.v_count;
                            }
                        }
                        else
                        {
                            v_dataLength = 0;
                        }
                    }
                    else
                    {
                        v_dataLength = 0;
                    }
                }
                return v_dataLength;
            }
        }

        /// <summary>
        /// Calls to this method are compiled only where the VERIFY symbol is defined; an empty
        /// array then throws.
        /// </summary>
        [Conditional("VERIFY")]
        public void CheckIfEmpty()
        {
            if (this.DataLength == 0)
            {
                throw new InvalidOperationException("SparseArray in SparseMatrix should not be empty at all. Re-check this case.");
            }
        }

        /// <summary>
        /// Reports the logical length, not the number of stored items.
        /// </summary>
        int ICollection<T>.Count
        {
            get
            {
                return _length;
            }
        }

        bool ICollection<T>.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes count positions at index and moves later items down by count. When the range
        /// reaches past the stored data, clearing is enough; otherwise Copy moves the tail down,
        /// trimmed internally to the stored data. Example: length 100 with items at 10 and 50:
        /// RemoveRange(20, 5) moves the item at 50 to 45, and the length becomes 95.
        /// </summary>
        public void RemoveRange(int index, int count)
        {
            if (index < this.DataLength)
            {
                int endIndex = index + count;
                if (endIndex >= this.DataLength)
                {
                    Clear(index, count);
                }
                else
                {
                    Copy(this, endIndex, this, index, _length - endIndex);
                }
            }
            // This runs even when index lies past the data, so the length shrinks by count in
            // every case, and SetLength empties the cut-off end.
            Length -= count;
        }

        /// <summary>
        /// Opens count empty positions at index. The length grows first so the shifted data stays
        /// inside it; then items from index onward move up by count, and the opened range is
        /// cleared. Inserting at or past the data end only grows the length.
        /// </summary>
        public void InsertRange(int index, int count)
        {
            int oldLength = _length;
            Length += count;
            if (index < this.DataLength)
            {
                // With sourceIndex < targetIndex in the same array, Copy works from the high end
                // down, so the overlap is read before it is overwritten.
                Copy(this, index, this, index + count, oldLength - index);
                Clear(index, count);
            }
        }

        /// <summary>
        /// Returns the first index holding item, scanning present blocks in order up to
        /// DataBlockCount. For an empty item it returns the first empty index: the start of a
        /// missing block, a gap before a discrete entry, an entry holding the empty value, or the
        /// position after a block's stored data when the block has room and the position is within
        /// _length. Otherwise Array.IndexOf searches each block's used positions.
        /// </summary>
        public int IndexOf(T item)
        {
            bool emptyValue = Object.Equals(item, null);
            for (int i = 0, count = Math.Min(v_data.Length, DataBlockCount); i < count; i++)
            {
                var data = v_data[i];
                if (data == null)
                {
                    if (emptyValue)
                    {
                        return i << DATA_LENGTH_LOG;
                    }
                    continue;
                }

                if (data.v_arrayIndices != null)
                {
                    if (emptyValue)
                    {
                        int baseIndex = i << DATA_LENGTH_LOG;
                        for (int j = 0; j < data.v_count; j++)
                        {
                            // Indices between stored entries are empty, so the first gap wins.
                            // Example: block 0 with entries {0, 1, 5} returns 2.
                            if (baseIndex < data.v_arrayIndices[j])
                            {
                                return baseIndex;
                            }
                            if (Object.Equals(data.v_items[j], null))
                            {
                                return data.v_arrayIndices[j];
                            }
                            baseIndex = data.v_arrayIndices[j] + 1;
                        }
                        // No gap before the last entry: the index after it is empty if the block
                        // is not full and the index is below _length.
                        if (data.v_count < DATA_LENGTH && baseIndex < _length)
                        {
                            return baseIndex;
                        }
                        continue;
                    }

                    // A match's position in the discrete arrays maps back to its absolute index
                    // through v_arrayIndices.
                    int index = Array.IndexOf(data.v_items, item, 0, data.v_count);
                    if (index >= 0)
                    {
                        return data.v_arrayIndices[index];
                    }
                    continue;
                }

                int result = Array.IndexOf(data.v_items, item, 0, data.v_count);
                if (result >= 0)
                {
                    return (i << DATA_LENGTH_LOG) + result;
                }
                else if (emptyValue && data.v_count < DATA_LENGTH)
                {
                    // Sequence block: slots from v_count on are empty, so the first of them is
                    // returned for an empty item when it is within _length.
                    result = (i << DATA_LENGTH_LOG) + data.v_count;
                    if (result < _length)
                    {
                        return result;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Stores value at every index of [index, index + length); an empty value turns into Clear.
        /// v_data grows to the block holding the last index. The range splits into a partial first
        /// block (FillRange), whole blocks built directly as full sequence blocks, and a partial
        /// last block (FillRange). Example with DATA_LENGTH 8192: Fill(8000, 20000, v) fills 192
        /// slots of block 0, whole blocks 1 and 2, and the first 3424 slots of block 3.
        /// </summary>
        public void Fill(int index, int length, T value)
        {
            if (Object.Equals(value, null))
            {
                Clear(index, length);
                return;
            }

            int endIndex = index + length;
            SparseArrayBlock data;
            int endDataIndex = ((index + length - 1) >> DATA_LENGTH_LOG) + 1;
            if (endDataIndex > v_data.Length)
            {
                Array.Resize(ref v_data, ArrayHelper.GrowSize(endDataIndex, int.MaxValue, v_data.Length));
            }

            // A known data end moves out to endIndex when the fill passes it; a cache of -1 stays
            // for DataLength to recompute.
            if (v_dataLength >= 0 && v_dataLength < endIndex)
            {
                v_dataLength = endIndex;
            }

            int startDataIndex = index & (DATA_LENGTH - 1);
            if (startDataIndex > 0)
            {
                startDataIndex = Math.Min(DATA_LENGTH - startDataIndex, length);
                data = this.AssureData(index, true);
                data.FillRange(index, startDataIndex, value);
                length -= startDataIndex;
                if (length == 0)
                {
                    return;
                }
                index += startDataIndex;
            }

            if (length >= DATA_LENGTH)
            {
                // endIndex is reused here as a block index.
                endIndex = index >> DATA_LENGTH_LOG;
                // Whole blocks replace whatever was there. Later ones copy the first block's items
                // into their own arrays, so no two blocks share storage.
                data = new SparseArrayBlock(index, false);
                data.v_items = new T[DATA_LENGTH];
                data.v_count = DATA_LENGTH;
                for (int i = 0; i < DATA_LENGTH; i++)
                {
                    data.v_items[i] = value;
                }
                v_data[endIndex] = data;
                length -= DATA_LENGTH;
                index += DATA_LENGTH;

                while (length >= DATA_LENGTH)
                {
                    endIndex++;
                    var newData = new SparseArrayBlock(index, false);
                    newData.v_items = new T[DATA_LENGTH];
                    newData.v_count = DATA_LENGTH;
                    Array.Copy(data.v_items, 0, newData.v_items, 0, DATA_LENGTH);
                    v_data[endIndex] = newData;
                    length -= DATA_LENGTH;
                    index += DATA_LENGTH;
                }
            }

            if (length > 0)
            {
                data = AssureData(index, true);
                data.FillRange(index, length, value);
            }
        }

        /// <summary>
        /// Copies length positions from source at sourceIndex to target at targetIndex; positions
        /// with no source item become empty. For the same array, the length is first trimmed to
        /// what the stored data can affect, and CopyBlocks picks an order that reads overlapping
        /// positions before overwriting them. The target's cached data length is invalidated when
        /// the target range reaches it.
        /// </summary>
        public static void Copy(SparseArray<T> source, int sourceIndex, SparseArray<T> target, int targetIndex, int length)
        {
            // The copy direction matters when source and target are the same array.
            int endIndex = targetIndex + length;
            int sourceLength = source.DataLength;
            if (source == target)
            {
                if (sourceIndex == targetIndex)
                {
                    return;
                }

                if (sourceIndex < targetIndex)
                {
                    // sourceIndex < targetIndex ... copy: backward => forward
                    int tEndOffset = targetIndex + length;
                    // Moving up: target positions past the data end already hold nothing and would
                    // receive nothing, so copying stops where the source data ends. Example: data
                    // length 50 and Copy(10 -> 20, length 60) copy only 40 positions.
                    if (tEndOffset > sourceLength)
                    {
                        int count = sourceLength - sourceIndex;
                        if (count <= 0)
                        {
                            return;
                        }
                        if (count < length)
                        {
                            length = count;
                        }
                    }
                }
                else
                {
                    // sourceIndex > targetIndex ... copy: forward => backward
                    int sEndOffset = sourceIndex + length;
                    // Moving down: only target positions up to the data end can hold items that
                    // must be replaced, so the copy covers targetIndex through the data end.
                    // Example: data length 50 and Copy(30 -> 10, length 60) copy 40 positions.
                    if (sEndOffset > sourceLength)
                    {
                        int count = sourceLength - targetIndex;
                        if (count <= 0)
                        {
                            return;
                        }
                        if (count < length)
                        {
                            length = count;
                        }
                    }
                }
            }

            // if sourceIndex is beyond source data it must be cleared at target.
            if (sourceIndex >= sourceLength)
            {
                target.Clear(targetIndex, length);
                return;
            }

            CopyBlocks(source, sourceIndex, target, targetIndex, length, sourceLength);

            if (target.v_dataLength >= 0 &&
                endIndex >= target.v_dataLength)
            {
                target.v_dataLength = -1;
            }
        }

        /// <summary>
        /// Copies block by block. forwardChange is false only when an array copies onto itself
        /// toward higher indices; the work then runs from the high end down so no source position
        /// is overwritten before it is read. When source and target share the same slot offset,
        /// whole blocks are cloned or nulled and only the ends go through CopyRange. Otherwise each
        /// whole target block is assembled from two neighbouring source blocks by
        /// CopyRangeDiscrete.
        /// </summary>
        private static void CopyBlocks(SparseArray<T> source, int sourceIndex, SparseArray<T> target, int targetIndex, int length, int sourceLength)
        {
            int dataLength = DATA_LENGTH;
            int mask = DATA_MASK;
            int log = DATA_LENGTH_LOG;
            int sdOffset = sourceIndex & mask;
            int tdOffset = targetIndex & mask;

            bool forwardChange = sourceIndex >= targetIndex || source != target;

            // sdOffset and tdOffset are the same
            // 1. copy data at DataBlock boundaries by "forwardChange"
            // 2. copy data blocks as whole directly by "forwardChange"
            if (sdOffset == tdOffset)
            {
                // Aligned case: c is what remains of the first block. Low-to-high copies, or a
                // range within one block, handle the head first; a head starting on a block
                // boundary is skipped here and covered by the whole-block loop or the final
                // CopyRange. High-to-low copies handle the partial tail first.
                int c = Math.Min(length, dataLength - sdOffset);
                if (forwardChange || length == c)
                {
                    if (!forwardChange || sdOffset > 0)
                    {
                        CopyRange(source, sourceIndex, target, targetIndex, c);
                        if (length == c)
                        {
                            return;
                        }
                        targetIndex += c;
                        sourceIndex += c;
                        length -= c;
                    }
                }
                else
                {
                    // c is how far the range reaches into its last block. Example with DATA_LENGTH
                    // 8192: sourceIndex 100 and length 20000 give 20100 & 8191 = 3716 positions,
                    // copied first.
                    c = (sourceIndex + length) & mask;
                    if (c > 0)
                    {
                        int i = length - c;
                        CopyRange(source, sourceIndex + i, target, targetIndex + i, c);
                        length -= c;
                    }
                }

                if (forwardChange)
                {
                    // Whole blocks, low to high: each target block becomes a clone of the source
                    // block rebased to the target offset, or null when the source block is
                    // missing.
                    int sourceBlockIndex = sourceIndex >> log;
                    int targetBlockIndex = targetIndex >> log;
                    while (length >= dataLength)
                    {
                        var sourceDataBlock = source.v_data.Length <= sourceBlockIndex ?
                            null : source.v_data[sourceBlockIndex];
                        sourceBlockIndex++;
                        if (sourceDataBlock == null)
                        {
                            if (target.v_data.Length > targetBlockIndex)
                            {
                                target.v_data[targetBlockIndex] = null;
                            }
                        }
                        else
                        {
                            if (target.v_data.Length <= targetBlockIndex)
                            {
                                Array.Resize(ref target.v_data, ArrayHelper.GrowSize(targetBlockIndex + 1, int.MaxValue, target.v_data.Length));
                            }

                            target.v_data[targetBlockIndex] = sourceDataBlock.Clone(targetBlockIndex << DATA_LENGTH_LOG);
                        }
                        targetBlockIndex++;
                        length -= dataLength;
                        sourceIndex += dataLength;
                        targetIndex += dataLength;
                    }
                }
                else
                {
                    // Whole blocks, high to low, starting from the last whole block. sourceIndex
                    // and targetIndex stay at the range start for the head that remains.
                    int sourceBlockIndex = (sourceIndex + length - 1) >> DATA_LENGTH_LOG;
                    int targetBlockIndex = (targetIndex + length - 1) >> DATA_LENGTH_LOG;
                    while (length >= dataLength)
                    {
                        var sourceDataBlock = source.v_data.Length <= sourceBlockIndex ?
                            null : source.v_data[sourceBlockIndex];
                        sourceBlockIndex--;
                        if (sourceDataBlock == null)
                        {
                            if (targetBlockIndex < target.v_data.Length)
                            {
                                target.v_data[targetBlockIndex] = null;
                            }
                        }
                        else
                        {
                            if (targetBlockIndex >= target.v_data.Length)
                            {
                                Array.Resize(ref target.v_data, ArrayHelper.GrowSize(targetBlockIndex + 1, int.MaxValue, target.v_data.Length));
                            }

                            target.v_data[targetBlockIndex] = sourceDataBlock.Clone(targetBlockIndex << DATA_LENGTH_LOG);
                        }
                        targetBlockIndex--;
                        length -= dataLength;
                    }
                }

                // What remains is shorter than a block: the tail for low-to-high copies, the head
                // for high-to-low.
                if (length > 0)
                {
                    CopyRange(source, sourceIndex, target, targetIndex, length);
                }
                return;
            }

            // Handle sdOffset and tdOffset not equals in below
            // copy blocks one by one from source to target

            if (forwardChange)
            {
                // Misaligned, low to high. If the source block ends first, copy up to its end,
                // then copy up to the end of the target block. Each piece lies inside one source
                // block and one target block, as the block-level CopyRange requires, since it
                // reads from a single source block.
                if (sdOffset > tdOffset)
                {
                    // first copy left count of elements in the data block of source
                    int count = Math.Min(length, dataLength - sdOffset);
                    CopyRange(source, sourceIndex, target, targetIndex, count);
                    if (length == count)
                    {
                        return;
                    }
                    targetIndex += count;
                    sourceIndex += count;
                    tdOffset = targetIndex & mask;
                    length -= count;
                }

                // then copy left count of elements in the data block of target
                var c = Math.Min(length, dataLength - tdOffset);
                CopyRange(source, sourceIndex, target, targetIndex, c);
                if (length == c)
                {
                    return;
                }
                targetIndex += c;
                sourceIndex += c;
                length -= c;

                // the rest steps are copying number of dataLength each loop.
                int tcBlockIndex = targetIndex >> log;
                // The target is now block-aligned, so whole target blocks are filled from pairs of
                // source blocks while the source still has data.
                int tcArrayLength = target.v_data.Length;
                while (length >= dataLength && sourceIndex < sourceLength)
                {
                    if (tcBlockIndex >= tcArrayLength)
                    {
                        Array.Resize(ref target.v_data, ArrayHelper.GrowSize(tcBlockIndex + 1, MAX_BLOCK_COUNT, tcArrayLength));
                    }

                    CopyRangeDiscrete(source, sourceIndex, ref target.v_data[tcBlockIndex], tcBlockIndex << DATA_LENGTH_LOG, true);
                    tcBlockIndex++;
                    sourceIndex += dataLength;
                    targetIndex += dataLength;
                    length -= dataLength;
                }

                // Once the source data is used up, the rest of the target range only needs
                // clearing.
                if (sourceIndex < sourceLength)
                {
                    if (length > 0)
                    {
                        CopyRange(source, sourceIndex, target, targetIndex, length);
                    }
                }
                else
                {
                    target.Clear(targetIndex, length);
                }
            }
            else
            {
                // Misaligned, high to low, walking the exclusive range ends down. If the source
                // end sits lower in its block than the target end, the source's partial tail goes
                // first; then the copy runs to the target block start so the target end becomes
                // aligned.
                int sdOffset2 = sourceIndex + length;
                int tdOffset2 = targetIndex + length;
                sdOffset = sdOffset2 & mask;
                tdOffset = tdOffset2 & mask;

                if (tdOffset > 0)
                {
                    if (sdOffset > 0 && sdOffset < tdOffset)
                    {
                        var n = Math.Min(length, sdOffset);
                        CopyRange(source, sdOffset2 - n, target, tdOffset2 - n, n);
                        if (length == n)
                        {
                            return;
                        }
                        sdOffset2 -= n;
                        tdOffset2 -= n;
                        tdOffset = tdOffset2 & mask;
                        length -= n;
                    }

                    if (tdOffset > 0)
                    {
                        var n = Math.Min(length, tdOffset);
                        CopyRange(source, sdOffset2 - n, target, tdOffset2 - n, n);
                        if (length == n)
                        {
                            return;
                        }
                        sdOffset2 -= n;
                        tdOffset2 -= n;
                        length -= n;
                    }
                }

                // tcBlockIndex is the last whole target block below the aligned end. Blocks are
                // built high to low, and a new block is added to v_data only if the source pair
                // yields items.
                int tcBlockIndex = (tdOffset2 >> DATA_LENGTH_LOG) - 1;
                while (length >= dataLength)
                {
                    if (tcBlockIndex < target.v_data.Length)
                    {
                        CopyRangeDiscrete(source, sdOffset2 - dataLength, ref target.v_data[tcBlockIndex], tcBlockIndex << DATA_LENGTH_LOG, false);
                    }
                    else
                    {
                        SparseArrayBlock newData = null;
                        CopyRangeDiscrete(source, sdOffset2 - dataLength, ref newData, tcBlockIndex << DATA_LENGTH_LOG, false);
                        if (newData != null)
                        {
                            Array.Resize(ref target.v_data, ArrayHelper.GrowSize(tcBlockIndex + 1, int.MaxValue, target.v_data.Length));
                            target.v_data[tcBlockIndex] = newData;
                        }
                    }

                    tcBlockIndex--;
                    sdOffset2 -= dataLength;
                    length -= dataLength;
                }

                // The remaining head is shorter than a block and starts at the original indices.
                if (length > 0)
                {
                    CopyRange(source, sourceIndex, target, targetIndex, length);
                }
            }
        }

        /// <summary>
        /// Fills the whole target block at targetOffset from DATA_LENGTH source positions starting
        /// at sourceIndex. They span the tail of source block b (oLength positions from slot
        /// soffset) and the head of block b + 1 (soffset positions). A missing source block means
        /// its share of the target is deleted, and when both are missing the target becomes null.
        /// forwardChange orders the two halves by copy direction, so where the target block is also
        /// a source block, a half is read before being overwritten.
        /// </summary>
        static void CopyRangeDiscrete(SparseArray<T> sourceArray, int sourceIndex, ref SparseArrayBlock targetBlock, int targetOffset, bool forwardChange)
        {
            int bIndex = sourceIndex >> DATA_LENGTH_LOG;
            var sourceb = bIndex < sourceArray.v_data.Length ? sourceArray.v_data[bIndex] : null;
            bIndex++;
            var sourceb1 = bIndex < sourceArray.v_data.Length ? sourceArray.v_data[bIndex] : null;

            if (sourceb == null)
            {
                // null null
                if (sourceb1 == null)
                {
                    targetBlock = null;
                    return;
                }

                // null [^null]
                var solength = sourceIndex & DATA_MASK;
                // solength is how many head positions come from block b + 1, and oeIndex is how
                // many leading target positions have no source data. Example with DATA_LENGTH 8192
                // and sourceIndex 8200: solength is 8 and oeIndex 8184, so target slots 0..8183
                // are emptied and slots 8184..8191 take slots 0..7 of the next block.
                var oeIndex = DATA_LENGTH - solength;

                if (forwardChange)
                {
                    if (targetBlock != null)
                    {
                        targetBlock.DeleteRange(targetOffset, oeIndex);
                    }
                    else
                    {
                        targetBlock = new SparseArrayBlock(targetOffset);
                    }
                    sourceb1.CopyRange(targetBlock, sourceIndex + oeIndex, targetOffset + oeIndex, solength);
                }
                else
                {
                    if (targetBlock != null)
                    {
                        sourceb1.CopyRange(targetBlock, sourceIndex + oeIndex, targetOffset + oeIndex, solength);
                        // The delete runs only if the copy left items, because an empty target is
                        // dropped at the end anyway.
                        if (targetBlock.v_count > 0)
                        {
                            targetBlock.DeleteRange(targetOffset, oeIndex);
                        }
                    }
                    else
                    {
                        targetBlock = new SparseArrayBlock(targetOffset);
                        sourceb1.CopyRange(targetBlock, sourceIndex + oeIndex, targetOffset + oeIndex, solength);
                    }
                }
            }
            else
            {
                // oLength positions come from the tail of block b, and the remaining soffset from
                // block b + 1.
                var soffset = sourceIndex & DATA_MASK;
                var oLength = DATA_LENGTH - soffset;
                // [^null] null
                if (sourceb1 == null)
                {
                    if (targetBlock == null)
                    {
                        targetBlock = new SparseArrayBlock(targetOffset);
                        sourceb.CopyRange(targetBlock, sourceIndex, targetOffset, oLength);
                    }
                    else if (forwardChange)
                    {
                        sourceb.CopyRange(targetBlock, sourceIndex, targetOffset, oLength);
                        if (targetBlock.v_count > 0)
                        {
                            targetBlock.DeleteRange(targetOffset + oLength, soffset);
                        }
                    }
                    else
                    {
                        targetBlock.DeleteRange(targetOffset + oLength, soffset);
                        sourceb.CopyRange(targetBlock, sourceIndex, targetOffset, oLength);
                    }
                }
                // [^null] [^null]
                else
                {
                    if (targetBlock == null)
                    {
                        targetBlock = new SparseArrayBlock(targetOffset);
                    }
                    if (forwardChange)
                    {
                        sourceb.CopyRange(targetBlock, sourceIndex, targetOffset, oLength);
                        // The head of block b + 1 starts at its own v_offset.
                        sourceb1.CopyRange(targetBlock, sourceb1.v_offset, targetOffset + oLength, soffset);
                    }
                    else
                    {
                        sourceb1.CopyRange(targetBlock, sourceb1.v_offset, targetOffset + oLength, soffset);
                        sourceb.CopyRange(targetBlock, sourceIndex, targetOffset, oLength);
                    }
                }
            }

            // A target block with no items comes back as null, so v_data keeps null for empty
            // blocks.
            if (targetBlock.v_count == 0)
            {
                targetBlock = null;
            }
        }

        /// <summary>
        /// Copies a range that lies inside one source block and one target block. A present source
        /// block copies into the target block, created if needed; a missing source block only
        /// empties the target range. Target blocks left with no items are removed.
        /// </summary>
        static void CopyRange(SparseArray<T> sourceArray, int sourceIndex, SparseArray<T> targetArray, int targetIndex, int length)
        {
            int cData_index = targetIndex >> DATA_LENGTH_LOG;
            var sourceBlock = sourceArray.AssureData(sourceIndex);
            if (sourceBlock != null)
            {
                var targetBlock = targetArray.AssureData(targetIndex, true);
                sourceBlock.CopyRange(targetBlock, sourceIndex, targetIndex, length);
                if (targetBlock.v_count == 0)
                {
                    targetArray.v_data[cData_index] = null;
                }
            }
            else
            {
                var targetBlock = targetArray.AssureData(targetIndex);
                if (targetBlock != null)
                {
                    targetBlock.DeleteRange(targetIndex, length);
                    if (targetBlock.v_count == 0)
                    {
                        targetArray.v_data[cData_index] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Move range. 
        /// </summary>
        /// <param name="source"></param>
        /// <param name="sourceIndex"></param>
        /// <param name="target"></param>
        /// <param name="targetIndex"></param>
        /// <param name="length"></param>
        public static void Move(SparseArray<T> source, int sourceIndex, SparseArray<T> target, int targetIndex, int length)
        {
            // Copies, then clears the part of the source range the copy did not overwrite. Between
            // different arrays the whole source range is cleared. Moving within the same array to
            // the same index does nothing.
            if (source != target)
            {
                Copy(source, sourceIndex, target, targetIndex, length);
                source.Clear(sourceIndex, length);
            }
            else if (sourceIndex < targetIndex)
            {
                // Example: Move(10 -> 15, 10) copies [10, 20) to [15, 25) and clears [10, 15).
                Copy(source, sourceIndex, target, targetIndex, length);
                source.Clear(sourceIndex, Math.Min(length, targetIndex - sourceIndex));
            }
            else if (sourceIndex > targetIndex)
            {
                // Example: Move(15 -> 10, 10) copies [15, 25) to [10, 20), then start = max(20,
                // 15) = 20, so [20, 25) is cleared.
                Copy(source, sourceIndex, target, targetIndex, length);

                int sd_endIndex = sourceIndex + length;
                int td_endIndex = targetIndex + length;
                int start = Math.Max(td_endIndex, sourceIndex);
                source.Clear(start, sd_endIndex - start);
            }
        }

        /// <summary>
        /// Exchanges two ranges of the given length through a temporary array. Ranges in different
        /// arrays, or ranges that do not overlap, swap with three copies; equal indices in one
        /// array do nothing.
        /// </summary>
        public static void Swap(SparseArray<T> source, int sourceIndex, SparseArray<T> target, int targetIndex, int length)
        {
            SparseArray<T> temp = new SparseArray<T>(length);

            int endIndex = sourceIndex + length;
            int endIndex1 = targetIndex + length;
            if (source != target || sourceIndex >= endIndex1 || targetIndex >= endIndex)
            {
                Copy(source, sourceIndex, temp, 0, length);
                Copy(target, targetIndex, source, sourceIndex, length);
                Copy(temp, 0, target, targetIndex, length);
                return;
            }
            else if (sourceIndex < targetIndex)
            {
                // Overlap with the source range lower: dl is the distance between the ranges. The
                // last dl source positions are saved, the target range is copied onto the source
                // range, and the saved part goes to the end of the target range. Example: [0, 5)
                // and [3, 8): save [2, 5), copy [3, 8) onto [0, 5), write the saved items to [5,
                // 8).
                int dl = endIndex1 - endIndex;
                Copy(source, endIndex - dl, temp, 0, dl);
                Copy(target, targetIndex, source, sourceIndex, length);
                Copy(temp, 0, target, endIndex1 - dl, dl);
                return;
            }
            else if (sourceIndex > targetIndex)
            {
                // Overlap with the target range lower: the first dl source positions are saved,
                // the target range moves onto the source range, and the saved part goes to the
                // start of the target range. Example: source [3, 8), target [0, 5): save [3, 6),
                // copy [0, 5) onto [3, 8), write the saved items to [0, 3).
                int dl = sourceIndex - targetIndex;
                Copy(source, sourceIndex, temp, 0, dl);
                Copy(target, targetIndex, source, sourceIndex, length);
                Copy(temp, 0, target, targetIndex, dl);
                return;
            }
        }

        #endregion

        #region Interface IList

        /// <summary>
        /// Opens one position, then stores the item there.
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

        /// <summary>
        /// Growing needs no cleanup, so _length is raised directly and the item is written at the
        /// new last index.
        /// </summary>
        void ICollection<T>.Add(T item)
        {
            _length++;
            this[_length - 1] = item;
        }

        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        /// <summary>
        /// Copies the whole logical length from index 0, so array must have _length positions from
        /// arrayIndex.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex)
        {
            CopyTo(array, arrayIndex, _length, 0);
        }

        public void CopyTo(T[] array, int arrayIndex, int length)
        {
            CopyTo(array, arrayIndex, length, 0);
        }

        /// <summary>
        /// Writes length consecutive positions starting at startCopyingIndex into array at
        /// arrayIndex, with empty positions set to default(T). A partial first block is read item
        /// by item through the block indexer, whole blocks use SparseArrayBlock.CopyTo or are
        /// cleared when missing, and the partial last block follows. An array of length 0 writes
        /// nothing.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex, int length, int startCopyingIndex)
        {
            if (_length > 0)
            {
                int blockIndex = startCopyingIndex >> DATA_LENGTH_LOG;
                if ((startCopyingIndex & (DATA_LENGTH - 1)) != 0)
                {
                    // count runs to the end of the first block or the end of the range, whichever
                    // comes first. Example with DATA_LENGTH 8192: start 8190 and length 10 give
                    // min(8200, 8192) - 8190 = 2.
                    int count = Math.Min((startCopyingIndex & (DATA_LENGTH - 1)) + length, DATA_LENGTH) - (startCopyingIndex & (DATA_LENGTH - 1));
                    if (blockIndex < v_data.Length && v_data[blockIndex] != null)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            array[arrayIndex + i] = v_data[blockIndex][startCopyingIndex + i];
                        }
                    }
                    else
                    {
                        Array.Clear(array, arrayIndex, count);
                    }
                    arrayIndex += count;
                    length -= count;
                    blockIndex++;
                }
                if (length != 0)
                {
                    // length >> DATA_LENGTH_LOG whole blocks follow; those past v_data's end are
                    // cleared in one call.
                    int endBlockIndex = blockIndex + (length >> DATA_LENGTH_LOG);
                    int count = SparseArray<T>.DATA_LENGTH;
                    int min = Math.Min(this.v_data.Length, endBlockIndex);
                    for (int i = blockIndex; i < min; i++)
                    {
                        var data = this.v_data[i];
                        if (data != null)
                        {
                            data.CopyTo(array, arrayIndex, count);
                        }
                        else
                        {
                            Array.Clear(array, arrayIndex, count);
                        }
                        arrayIndex += count;
                    }
                    if (min < endBlockIndex)
                    {
                        int c = (endBlockIndex - min) * count;
                        Array.Clear(array, arrayIndex, c);
                        arrayIndex += c;
                    }
                    // What remains is shorter than a block and starts at endBlockIndex.
                    length &= (SparseArray<T>.DATA_LENGTH - 1);
                    if (length != 0)
                    {
                        var data = (endBlockIndex < this.v_data.Length) ? this.v_data[endBlockIndex] : null;
                        if (data != null)
                        {
                            data.CopyTo(array, arrayIndex, length);
                        }
                        else
                        {
                            Array.Clear(array, arrayIndex, length);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the first occurrence and moves later items down; returns false when IndexOf
        /// finds nothing.
        /// </summary>
        bool ICollection<T>.Remove(T item)
        {
            var index = this.IndexOf(item);
            if (index >= 0)
            {
                this.RemoveRange(index, 1);
                return true;
            }
            return false;
        }

        #endregion

        #region IEnumerator implementation
        /// <summary>
        /// Enumerates the non-empty items from index 0 through DataLength - 1; empty positions are
        /// skipped, so the number of items differs from Count.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return new SparseArrayEnumerator(this, 0, DataLength - 1);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new SparseArrayEnumerator(this, 0, DataLength - 1);
        }
        #endregion

        #region Find Next/Previous
        public int NextNonEmptyIndex(int excludeIndex)
        {
            T value;
            return NextNonEmptyIndex(excludeIndex, out value);
        }

        /// <summary>
        /// Returns the first index after excludeIndex that holds a non-null item, with that item,
        /// or -1 and default(T). In the first block the scan starts at the position FindArrayIndex
        /// gives (discrete) or at the slot (sequence); later blocks start at position 0. The scan
        /// stops at the block holding _length - 1, and passing -1 starts it at index 0.
        /// </summary>
        public int NextNonEmptyIndex(int excludeIndex, out T value)
        {
            int shift = DATA_LENGTH_LOG;
            excludeIndex++;
            int blockIndex = excludeIndex >> shift;
            if (blockIndex >= v_data.Length)
            {
                value = default(T);
                return -1;
            }

            int lastBlockIndex = ((_length - 1) >> shift);
            int itemIndex;
            var block = v_data[blockIndex];
            if (block == null)
            {
                itemIndex = 0;
                blockIndex++;
            }
            else
            {
                if (block.v_arrayIndices != null)
                {
                    itemIndex = block.FindArrayIndex(excludeIndex);
                    if (itemIndex < 0)
                    {
                        itemIndex = ~itemIndex;
                    }
                }
                else
                {
                    itemIndex = (excludeIndex & (DATA_LENGTH - 1));
                }
            }

            for (int i = blockIndex, toBlockIndex = Math.Min(v_data.Length - 1, lastBlockIndex); i <= toBlockIndex; i++)
            {
                block = v_data[i];
                if (block != null)
                {
                    var items = block.v_items;
                    if (block.v_arrayIndices != null)
                    {
                        while (itemIndex < block.v_count)
                        {
                            // For a non-nullable value type T every stored position passes this
                            // test.
                            if (items[itemIndex] != null)
                            {
                                value = items[itemIndex];
                                return block.v_arrayIndices[itemIndex];
                            }
                            itemIndex++;
                        }
                    }
                    else
                    {
                        while (itemIndex < block.v_count)
                        {
                            if (items[itemIndex] != null)
                            {
                                value = items[itemIndex];
                                return (i << shift) + itemIndex;
                            }
                            itemIndex++;
                        }
                    }
                }
                itemIndex = 0;
            }
            value = default(T);
            return -1;
        }

        /// <summary>
        /// Same search as NextNonEmptyIndex, returning a quick-access key for the found item
        /// instead of its index.
        /// </summary>
        public long NextNonEmptyQuickAccessKey(int excludeIndex, out T value)
        {
            int shift = DATA_LENGTH_LOG;
            excludeIndex++;
            int blockIndex = excludeIndex >> shift;
            if (blockIndex >= v_data.Length)
            {
                value = default(T);
                return INVALID_QUICK_ACCESS_KEY;
            }

            int lastBlockIndex = ((_length - 1) >> shift);
            int itemIndex;
            var block = v_data[blockIndex];
            if (block == null)
            {
                itemIndex = 0;
                blockIndex++;
            }
            else
            {
                if (block.v_arrayIndices != null)
                {
                    itemIndex = block.FindArrayIndex(excludeIndex);
                    if (itemIndex < 0)
                    {
                        itemIndex = ~itemIndex;
                    }
                }
                else
                {
                    itemIndex = (excludeIndex & (DATA_LENGTH - 1));
                }
            }

            for (int i = blockIndex, toBlockIndex = Math.Min(v_data.Length - 1, lastBlockIndex); i <= toBlockIndex; i++)
            {
                block = v_data[i];
                if (block != null)
                {
                    var items = block.v_items;
                    if (block.v_arrayIndices != null)
                    {
                        while (itemIndex < block.v_count)
                        {
                            if (items[itemIndex] != null)
                            {
                                value = items[itemIndex];
                                return ((long)i << 32) | itemIndex;
                            }
                            itemIndex++;
                        }
                    }
                    else
                    {
                        while (itemIndex < block.v_count)
                        {
                            if (items[itemIndex] != null)
                            {
                                value = items[itemIndex];
                                return ((long)i << 32) | itemIndex;
                            }
                            itemIndex++;
                        }
                    }
                }
                itemIndex = 0;
            }
            value = default(T);
            return INVALID_QUICK_ACCESS_KEY;
        }

        /// <summary>
        /// Continues after the position a key addresses; the key must still match the current
        /// layout. A key at its block's last used position moves straight to the next block.
        /// </summary>
        internal long NextNonEmptyQuickAccessKey(long key, out T value)
        {
            int blockIndex = (int)(key >> 32);
            int itemIndex = (int)key + 1;
            SparseArrayBlock block = v_data[blockIndex];
            if (itemIndex == block.v_count)
            {
                itemIndex = 0;
                blockIndex++;
            }

            int shift = DATA_LENGTH_LOG;
            int lastBlockIndex = ((_length - 1) >> shift);
            for (int i = blockIndex, toBlockIndex = Math.Min(v_data.Length - 1, lastBlockIndex); i <= toBlockIndex; i++)
            {
                block = v_data[i];
                if (block != null)
                {
                    var items = block.v_items;
                    if (block.v_arrayIndices != null)
                    {
                        while (itemIndex < block.v_count)
                        {
                            if (items[itemIndex] != null)
                            {
                                value = items[itemIndex];
                                return ((long)i << 32) | itemIndex;
                            }
                            itemIndex++;
                        }
                    }
                    else
                    {
                        while (itemIndex < block.v_count)
                        {
                            if (items[itemIndex] != null)
                            {
                                value = items[itemIndex];
                                return ((long)i << 32) | itemIndex;
                            }
                            itemIndex++;
                        }
                    }
                }
                itemIndex = 0;
            }
            value = default(T);
            return INVALID_QUICK_ACCESS_KEY;
        }

        /// <summary>
        /// Variant that also returns the found item's absolute index in nonEmptyIndex, or -1 when
        /// nothing is found.
        /// </summary>
        internal long NextNonEmptyQuickAccessKey(int excludeIndex, out T value, out int nonEmptyIndex)
        {
            int shift = DATA_LENGTH_LOG;
            excludeIndex++;
            int blockIndex = excludeIndex >> shift;
            if (blockIndex >= v_data.Length)
            {
                value = default(T);
                nonEmptyIndex = -1;
                return INVALID_QUICK_ACCESS_KEY;
            }

            int lastBlockIndex = ((_length - 1) >> shift);
            int itemIndex;
            SparseArrayBlock block = v_data[blockIndex];
            if (block == null)
            {
                itemIndex = 0;
                blockIndex++;
            }
            else
            {
                if (block.v_arrayIndices != null)
                {
                    itemIndex = block.FindArrayIndex(excludeIndex);
                    if (itemIndex < 0)
                    {
                        itemIndex = ~itemIndex;
                    }
                }
                else
                {
                    itemIndex = (excludeIndex & (DATA_LENGTH - 1));
                }
            }

            for (int i = blockIndex, toBlockIndex = Math.Min(v_data.Length - 1, lastBlockIndex); i <= toBlockIndex; i++)
            {
                block = v_data[i];
                if (block != null)
                {
                    var items = block.v_items;
                    if (block.v_arrayIndices != null)
                    {
                        while (itemIndex < block.v_count)
                        {
                            if (items[itemIndex] != null)
                            {
                                value = items[itemIndex];
                                nonEmptyIndex = block.v_arrayIndices[itemIndex];
                                return ((long)i << 32) | itemIndex;
                            }
                            itemIndex++;
                        }
                    }
                    else
                    {
                        while (itemIndex < block.v_count)
                        {
                            if (items[itemIndex] != null)
                            {
                                value = items[itemIndex];
                                nonEmptyIndex = (i << shift) + itemIndex;
                                return ((long)i << 32) | itemIndex;
                            }
                            itemIndex++;
                        }
                    }
                }
                itemIndex = 0;
            }
            value = default(T);
            nonEmptyIndex = -1;
            return INVALID_QUICK_ACCESS_KEY;
        }

        /// <summary>
        /// Key-based variant that also returns the found item's absolute index in index.
        /// </summary>
        internal long NextNonEmptyQuickAccessKey(long key, out T value, out int index)
        {
            int blockIndex = (int)(key >> 32);
            int itemIndex = (int)key + 1;
            SparseArrayBlock block = v_data[blockIndex];
            if (itemIndex == block.v_count)
            {
                itemIndex = 0;
                blockIndex++;
            }

            int shift = DATA_LENGTH_LOG;
            int lastBlockIndex = ((_length - 1) >> shift);
            for (int i = blockIndex, toBlockIndex = Math.Min(v_data.Length - 1, lastBlockIndex); i <= toBlockIndex; i++)
            {
                block = v_data[i];
                if (block != null)
                {
                    var items = block.v_items;
                    if (block.v_arrayIndices != null)
                    {
                        while (itemIndex < block.v_count)
                        {
                            if (items[itemIndex] != null)
                            {
                                value = items[itemIndex];
                                index = block.v_arrayIndices[itemIndex];
                                return ((long)i << 32) | itemIndex;
                            }
                            itemIndex++;
                        }
                    }
                    else
                    {
                        while (itemIndex < block.v_count)
                        {
                            if (items[itemIndex] != null)
                            {
                                value = items[itemIndex];
                                index = (i << shift) + itemIndex;
                                return ((long)i << 32) | itemIndex;
                            }
                            itemIndex++;
                        }
                    }
                }
                itemIndex = 0;
            }
            value = default(T);
            index = -1;
            return INVALID_QUICK_ACCESS_KEY;
        }

        public int PreviousNonEmptyIndex(int excludeIndex)
        {
            T value;
            return PreviousNonEmptyIndex(excludeIndex, out value);
        }

        /// <summary>
        /// Returns the last index before excludeIndex that holds a non-null item, or -1.
        /// excludeIndex 0 has nothing before it, and a negative value searches from _length - 1
        /// inclusive. A start past v_data moves to the last slot of v_data's last block.
        /// </summary>
        public int PreviousNonEmptyIndex(int excludeIndex, out T value)
        {
            if (excludeIndex == 0)
            {
                value = default(T);
                return -1;
            }
            int shift = DATA_LENGTH_LOG;
            if (excludeIndex < 0)
            {
                excludeIndex = _length - 1;
            }
            else
            {
                excludeIndex--;
            }
            int blockIndex = excludeIndex >> shift;
            if (blockIndex >= v_data.Length)
            {
                if (v_data.Length == 0)
                {
                    value = default(T);
                    return -1;
                }
                blockIndex = v_data.Length - 1;
                excludeIndex = ((blockIndex + 1) << shift) - 1;
            }
            int itemIndex;
            var block = v_data[blockIndex];
            if (block == null)
            {
                itemIndex = 0;
            }
            else
            {
                if (block.v_arrayIndices != null)
                {
                    // For a missing index in discrete mode, insertion point minus one is the
                    // nearest smaller entry. Insertion point 0 means no entry below it in this
                    // block, so the scan starts at the end of the previous block.
                    itemIndex = block.FindArrayIndex(excludeIndex);
                    if (itemIndex < 0)
                    {
                        itemIndex = ~itemIndex;
                        if (itemIndex == 0)
                        {
                            blockIndex--;
                            itemIndex = DATA_LENGTH - 1;
                        }
                        else
                        {
                            itemIndex = itemIndex - 1;
                        }
                    }
                }
                else
                {
                    itemIndex = (excludeIndex & (DATA_LENGTH - 1));
                }
            }

            for (int i = blockIndex; i >= 0; i--)
            {
                block = v_data[i];
                if (block != null)
                {
                    var items = block.v_items;
                    // Positions past v_count hold nothing, so the scan starts at the last used
                    // one.
                    if (itemIndex >= block.v_count)
                    {
                        itemIndex = block.v_count - 1;
                    }
                    if (block.v_arrayIndices != null)
                    {
                        while (itemIndex >= 0)
                        {
                            if (items[itemIndex] != null)
                            {
                                value = items[itemIndex];
                                return block.v_arrayIndices[itemIndex];
                            }
                            itemIndex--;
                        }
                    }
                    else
                    {
                        while (itemIndex >= 0)
                        {
                            if (items[itemIndex] != null)
                            {
                                value = items[itemIndex];
                                return (i << shift) + itemIndex;
                            }
                            itemIndex--;
                        }
                    }
                }
                // Earlier blocks are scanned from their last slot, clamped to v_count - 1 above.
                itemIndex = DATA_LENGTH - 1;
            }

            value = default(T);
            return -1;
        }

        /// <summary>
        /// Variant returning a quick-access key and the found item's absolute index in
        /// nonEmptyIndex.
        /// </summary>
        internal long PreviousNonEmptyQuickAccessKey(int excludeIndex, out T value, out int nonEmptyIndex)
        {
            if (excludeIndex == 0)
            {
                value = default(T);
                nonEmptyIndex = -1;
                return INVALID_QUICK_ACCESS_KEY;
            }
            int shift = DATA_LENGTH_LOG;
            if (excludeIndex < 0)
            {
                excludeIndex = _length - 1;
            }
            else
            {
                excludeIndex--;
            }
            int blockIndex = excludeIndex >> shift;
            if (blockIndex >= v_data.Length)
            {
                if (v_data.Length == 0)
                {
                    value = default(T);
                    nonEmptyIndex = -1;
                    return INVALID_QUICK_ACCESS_KEY;
                }
                blockIndex = v_data.Length - 1;
                excludeIndex = ((blockIndex + 1) << shift) - 1;
            }
            int itemIndex;
            var block = v_data[blockIndex];
            if (block == null)
            {
                itemIndex = 0;
            }
            else
            {
                if (block.v_arrayIndices != null)
                {
                    itemIndex = block.FindArrayIndex(excludeIndex);
                    if (itemIndex < 0)
                    {
                        itemIndex = ~itemIndex;
                        if (itemIndex == 0)
                        {
                            blockIndex--;
                            itemIndex = DATA_LENGTH - 1;
                        }
                        else
                        {
                            itemIndex = itemIndex - 1;
                        }
                    }
                }
                else
                {
                    itemIndex = (excludeIndex & (DATA_LENGTH - 1));
                }
            }

            for (int i = blockIndex; i >= 0; i--)
            {
                block = v_data[i];
                if (block != null)
                {
                    var items = block.v_items;
                    if (itemIndex >= block.v_count)
                    {
                        itemIndex = block.v_count - 1;
                    }
                    if (block.v_arrayIndices != null)
                    {
                        while (itemIndex >= 0)
                        {
                            if (items[itemIndex] != null)
                            {
                                value = items[itemIndex];
                                nonEmptyIndex = block.v_arrayIndices[itemIndex];
                                return ((long)i << 32) | itemIndex;
                            }
                            itemIndex--;
                        }
                    }
                    else
                    {
                        while (itemIndex >= 0)
                        {
                            if (items[itemIndex] != null)
                            {
                                value = items[itemIndex];
                                nonEmptyIndex = (i << shift) + itemIndex;
                                return ((long)i << 32) | itemIndex;
                            }
                            itemIndex--;
                        }
                    }
                }
                itemIndex = DATA_LENGTH - 1;
            }

            value = default(T);
            nonEmptyIndex = -1;
            return INVALID_QUICK_ACCESS_KEY;
        }

        /// <summary>
        /// Steps back from the position a key addresses; position 0 continues at the end of the
        /// previous block.
        /// </summary>
        internal long PreviousNonEmptyQuickAccessKey(long key, out T value, out int index)
        {
            int shift = DATA_LENGTH_LOG;
            int blockIndex = (int)(key >> 32);
            if (blockIndex >= v_data.Length)
            {
                blockIndex = v_data.Length - 1;
                index = ((blockIndex + 1) << shift) - 1;
            }
            int itemIndex;
            var block = v_data[blockIndex];
            itemIndex = (int)key;
            if (itemIndex != 0)
            {
                itemIndex = itemIndex - 1;
            }
            else
            {
                blockIndex--;
                itemIndex = DATA_LENGTH - 1;
            }

            for (int i = blockIndex; i >= 0; i--)
            {
                block = v_data[i];
                if (block != null)
                {
                    var items = block.v_items;
                    if (itemIndex >= block.v_count)
                    {
                        itemIndex = block.v_count - 1;
                    }
                    if (block.v_arrayIndices != null)
                    {
                        while (itemIndex >= 0)
                        {
                            if (items[itemIndex] != null)
                            {
                                value = items[itemIndex];
                                index = block.v_arrayIndices[itemIndex];
                                return ((long)i << 32) | itemIndex;
                            }
                            itemIndex--;
                        }
                    }
                    else
                    {
                        while (itemIndex >= 0)
                        {
                            if (items[itemIndex] != null)
                            {
                                value = items[itemIndex];
                                index = (i << shift) + itemIndex;
                                return ((long)i << 32) | itemIndex;
                            }
                            itemIndex--;
                        }
                    }
                }
                itemIndex = DATA_LENGTH - 1;
            }

            value = default(T);
            index = -1;
            return INVALID_QUICK_ACCESS_KEY;
        }
        #endregion

        /// <summary>
        /// Delegates to ==, so the result is whatever that operator gives for two
        /// SparseArray&lt;T&gt; references.
        /// </summary>
        public bool Equals(SparseArray<T> other)
        {
            return this == other;
        }
    }
}
