/*
 * Stores a long, mostly empty sequence of T items in blocks sized so each block's element data
 * fits 64 KB. An index maps to a block by index >> ShiftSize and to a position inside it by index
 * & Mask. Each SegmentBlock keeps items in sequence mode (Values by position) or discrete mode
 * (sorted absolute Indexes paired with Values), and switches between them by size heuristics.
 * Blocks appear on the first non-empty write and become null once empty, and range operations
 * split their work at block boundaries. Quick access keys (block index in the high 32 bits, slot
 * in the low 32) stay valid only until the array changes, and most mutating methods update or
 * reset _cachedDataLength.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Contains long array items.
    /// Items access through 'array[index]' is sentitive to all blocks.
    /// Items access through 'array.Blocks[blockIndex][localIndex]' may bypass recalculating or updating caches.
    /// </summary>
    [DebuggerDisplay("Length: {Length.ToString(\"#,0\"),nq}; Data Length: {DataLength.ToString(\"#,0\"),nq}"), EditorBrowsable(EditorBrowsableState.Never)]
    internal class SegmentArray<T> : IList<T>, IEquatable<SegmentArray<T>>, ICloneable
    {
        /// <summary>
        /// Value returned for absent items, equal to default(T). It is a mutable static field
        /// because GetItemRef returns it by ref when the requested slot is not stored, and a ref
        /// cannot be taken to a constant.
        /// </summary>
        private static T INVALID_VALUE = default(T);
        /// <summary>
        /// Number of index bits that address a position inside a block; index &gt;&gt; ShiftSize is
        /// the block index. For T = int it is 14, so blocks hold 16,384 items (64 KB of 4-byte
        /// values).
        /// </summary>
        private static int ShiftSize;
        /// <summary>
        /// The size of array element. Has same meaning with 'sizeof(T)' or Marshal.SizeOf()
        /// </summary>
        private static readonly int InstanceSize;
        /// <summary>
        /// An integer index (4 Bytes) is packed with each value, so plus 4 Bytes
        /// </summary>
        private static readonly int PackedInstanceSize;
        /// <summary>
        /// Low-bit mask for the position inside a block, BlockMaximumItemCount - 1 (16,383 for
        /// int); index &amp; Mask gives the local position, and a result of zero means the index is
        /// on a block boundary.
        /// </summary>
        private static int Mask;
        /// <summary>
        /// Cap on entries in a discrete block, chosen so Indexes plus Values fit 64 KB: 65,536 /
        /// PackedInstanceSize, e.g. 65,536 / 8 = 8,192 for int. Only the discrete buffer growth in
        /// SegmentBlock.SetValue uses it.
        /// </summary>
        private static int BlockMaximumDiscreteItemCount;
        /// <summary>
        /// Block index one past the highest block any non-negative int index can fall in:
        /// (Int32.MaxValue &gt;&gt; ShiftSize) + 1, which is 131,072 for int. Resize compares
        /// against it so it does not shift that block index back into an index, which would
        /// overflow.
        /// </summary>
        private static readonly int OutOfRangeBlockIndex;
        /// <summary>
        /// Number of blocks needed to cover every int index, Int32.MaxValue / BlockMaximumItemCount
        /// + 1 (131,072 for int); one growth path in Copy uses it as the capacity limit for
        /// target._blocks.
        /// </summary>
        private static readonly int MaximumBlockCount;
        /// <summary>
        /// True when T's type code is String or Object, which covers classes and also structs
        /// without a primitive type code. For non-nullable value types, null comparisons on T are
        /// always false, so any slot inside a block's Length counts as stored even if it holds
        /// default(T); only missing blocks and slots past Length are empty.
        /// </summary>
        internal static readonly bool IsReferenceType;
        /// <summary>
        /// Items per block, 1 &lt;&lt; ShiftSize.
        /// </summary>
        private static int BlockMaximumItemCount;
        /// <summary>
        /// reference to each block
        /// </summary>
        private SegmentBlock[] _blocks;
        /// <summary>
        /// Key value meaning "no item". Valid keys carry a non-negative block index in the high 32
        /// bits, so they can never equal -1.
        /// </summary>
        internal const long INVALID_QUICK_ACCESS_KEY = -1L;
        /// <summary>
        /// representing the Length of array
        /// Value.Length.
        /// </summary>
        internal int _length;
        /// <summary>
        /// The length exclusing empty items in the tail.
        /// </summary>
        [NonSerialized]
        private int _cachedDataLength = -1;

        /// <summary>
        /// Appends every stored item with index from column through column2 to array, pairing it
        /// with CellReference(row, index) in locationArray. The first search excludes column - 1,
        /// so column itself is included; the loop then steps from key to key and stops at the first
        /// index past column2 or at the end of data. Example: stored items at 3, 7 and 12 with
        /// column 4 and column2 10 yield only index 7.
        /// </summary>
        internal void GetNonEmptyItems(int row, int column, int column2, ref DynamicArray<T> array, ref DynamicArray<CellReference> locationArray)
        {
            long key = NextNonEmptyQuickAccessKey(column - 1, out var value, out var nonEmptyIndex);
            while (key != INVALID_QUICK_ACCESS_KEY && nonEmptyIndex <= column2)
            {
                array.Add(value);
                locationArray.Add(new CellReference(row, nonEmptyIndex));
                key = NextNonEmptyQuickAccessKey(key, out value, out nonEmptyIndex);
            }
        }

        /// <summary>
        /// Derives block geometry from the element size once per T. For T = int: InstanceSize 4,
        /// PackedInstanceSize 8, ShiftSize 14, BlockMaximumItemCount 16,384, Mask 16,383,
        /// BlockMaximumDiscreteItemCount 8,192, and both MaximumBlockCount and OutOfRangeBlockIndex
        /// 131,072.
        /// </summary>
        static SegmentArray()
        {
            InstanceSize = GetArrayElementSize();
            PackedInstanceSize = InstanceSize + 4; // plus Int32 integer.
            ShiftSize = GetShiftSizeToFit64KBlock(InstanceSize);
            BlockMaximumItemCount = 1 << ShiftSize;
            Mask = BlockMaximumItemCount - 1;
            var typeCode = Type.GetTypeCode(typeof(T));
            IsReferenceType = typeCode == TypeCode.String || typeCode == TypeCode.Object;
            BlockMaximumDiscreteItemCount = (64 << 10) / PackedInstanceSize;
            MaximumBlockCount = Int32.MaxValue / BlockMaximumItemCount + 1;
            OutOfRangeBlockIndex = (Int32.MaxValue >> ShiftSize) + 1;
            INVALID_VALUE = default;
        }

        /// <summary>
        /// Creates an array of the given logical length with no blocks, so every position reads as
        /// INVALID_VALUE until written; nothing is allocated up front regardless of length.
        /// </summary>
        public SegmentArray(int length)
        {
            _blocks = EmptyArray<SegmentBlock>.Instance;
            _length = length;
        }

        /// <summary>
        /// The parameterless form uses Int32.MaxValue, so the array is effectively unbounded and
        /// DataLength, not Length, gives the extent of stored items.
        /// </summary>
        internal SegmentArray() : this(Int32.MaxValue)
        {
        }

        /// <summary>
        /// Calculate the shift size to fit 64KB Block.
        /// </summary>
        /// <returns></returns>
        private static int GetShiftSizeToFit64KBlock(int instanceSize)
        {
            // Doubles the element size until it exceeds 64 KB; i counts the doublings, so i - 1 is
            // the largest shift whose block still fits. Example: a 16-byte decimal passes 65,536
            // after 13 doublings, giving 12 (4,096 items per block). A size above 64 KB returns 0,
            // one item per block; a size of 0 never exceeds the limit, so instanceSize must be
            // positive.
            var i = 0;
            do
            {
                instanceSize <<= 1;
                i++;
            } while (instanceSize <= (64 << 10));
            return i - 1;
        }

        private static int GetArrayElementSize()
        {
            var type = typeof(T);
            // Maps primitive type codes to their byte size; for example DateTime counts as 8 bytes
            // and Decimal as 16.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                case TypeCode.Byte:
                case TypeCode.SByte:
                    return 1;
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Char:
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
                default:
                    // Other types implementing ISizeMeasurable provide their size through
                    // GetInstanceSize.
                    if (typeof(ISizeMeasurable).IsAssignableFrom(type))
                    {
                        return ((ISizeMeasurable)null).GetInstanceSize();
                    }
                    // Remaining types, including strings and classes, count as one pointer:
                    // IntPtr.Size, 4 bytes in a 32-bit process and 8 in a 64-bit one.
                    return IntPtr.Size; // (sizeof(T));
            }
        }

        /// <summary>
        /// Returns the block covering index, or null when none exists and create is false. With
        /// create true it grows _blocks as needed and allocates an empty block with Offset =
        /// blockIndex &lt;&lt; ShiftSize.
        /// </summary>
        private SegmentBlock GetBlock(int index, bool create = false)
        {
            var blockIndex = index >> ShiftSize;
            var block = _blocks.Length <= blockIndex ? null : _blocks[blockIndex];
            if (create && block == null)
            {
                #region [Update blocks array]
                // Growth goes through ArrayHelper.GrowSize with blockIndex + 1 as the needed size,
                // so the table may end up larger than that.
                if (blockIndex >= _blocks.Length)
                {
                    //Increase the reference pointer array size, copy the existing references into the new array.
                    Array.Resize(ref _blocks, ArrayHelper.GrowSize(blockIndex + 1, Int32.MaxValue, _blocks.Length));
                }
                #endregion
                #region [Create new block]
                //In dynamically insert/delete row(or column) operating, (index & Mask) reprensents offset in new block
                //We don not know whether current block is second block(blockIndex reprensents) or not,
                //so we use (blockIndex>0) for condition of discreteMode
                block = new SegmentBlock(blockIndex << ShiftSize, (blockIndex > 0) && (index & Mask) >= 4);

                _blocks[blockIndex] = block;  //  Assign new block.
                #endregion
            }
            return block;
        }

        #region [Quick access methods as strong references]
        /// <summary>
        /// Gets the quick access key.
        /// =>GetQuickAccessKey
        /// Get Int64 key for comprasion, therefore faster.
        /// 
        /// Implements the access to the collection through "for" Int64 index. Continuously access the items value using this approach
        /// is significantly faster than using an index reader because "for" index access avoid a lot of comparisons and 
        /// function calls.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        internal long GetQuickAccessKey(int index)
        {
            //Get int32 Block index.
            int blockIndex = index >> ShiftSize;
            SegmentBlock block;
            //Get block
            if ((blockIndex >= _blocks.Length) || ((block = _blocks[blockIndex]) == null))
            {
                return INVALID_QUICK_ACCESS_KEY;
            }
            // In discrete mode the slot comes from SearchIndex on the absolute index, and a
            // negative result means the item is not stored. Example: index 16,390 found at slot 2
            // of block 1 gives key (1 << 32) | 2 = 4,294,967,298.
            if (block.Indexes != null)
            {
                index = block.SearchIndex(index);
                if (index < 0)
                {
                    return INVALID_QUICK_ACCESS_KEY;
                }
                // Casting the slot to uint before OR-ing keeps sign extension from filling the
                // block-index half of the key.
                return (((long)blockIndex) << 32) | (uint)index;
            }
            // In sequence mode the slot is simply the local position; positions past Length and
            // null references have no key, but for value types any position below Length gets one.
            index &= Mask;
            if ((index >= block.Length) || (IsReferenceType && (_blocks[blockIndex].Values[index] == null)))
            {
                return INVALID_QUICK_ACCESS_KEY;
            }
            return (((long)blockIndex) << 32) | (uint)index;
        }

        /// <summary>
        /// Used to find right Value by key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        internal T GetValueFromQuickAccessKey(long key)
        {
            // No checks: the key must come from this array's GetQuickAccessKey or
            // NextNonEmpty/PreviousNonEmpty methods with no change in between, since (int)(key >>
            // 32) picks the block and (int)key the slot in Values.
            return _blocks[(int)(key >> 32)].Values[(int)key];
        }

        /// <summary>
        /// Clears the item a key points to and trims the block. For a discrete block Indexes holds
        /// the absolute index, while for a sequence block the slot is the local position; OR-ing
        /// with the block offset yields the absolute index in both cases, because an absolute index
        /// inside that block already carries those high bits.
        /// </summary>
        internal void SetNullWithQuickAccessKey(long key)
        {
            int blockIndex, localIndex;

            var block = _blocks[blockIndex = (int)(key >> 32)];
            int block_Offset = blockIndex << ShiftSize;
            int index;
            if (block.Indexes != null)
            {
                index = block.Indexes[localIndex = (int)key];
            }
            else
            {
                index = (int)key;
                localIndex = index;
            }
            int fullIndex = block_Offset | index;
            block.Values[localIndex] = INVALID_VALUE;
            var blockLength = block.Length;
            // Only clearing the last slot shortens the block: Length drops past trailing null
            // slots, and the block is released when none remain. Example: Length 5, slot 4
            // cleared, slots 3 and 2 null, slot 1 set gives Length 2. For value types the null
            // test is false, so only the cleared slot is dropped. Unlike SegmentBlock.SetValue, no
            // mode switch or buffer shrink happens here.
            if (blockLength == localIndex + 1)
            {
                var bkValues = block.Values;
                while (localIndex != 0 && null == bkValues[localIndex - 1])
                {
                    localIndex--;
                }
                if (localIndex == 0)
                {
                    _blocks[blockIndex] = null;
                }
                else
                {
                    block.Length = localIndex;
                }
            }
            // Only the item at _cachedDataLength - 1 defines the data end, so only clearing that
            // one invalidates the cache.
            if (_cachedDataLength != -1 && fullIndex + 1 == _cachedDataLength)
            {
                _cachedDataLength = -1;
            }
        }

        /// <summary>
        /// Overwrites the slot a key points to; it cannot add an item, since a key only exists for
        /// a stored slot. A null value is routed to SetNullWithQuickAccessKey so trimming and the
        /// cache reset still happen.
        /// </summary>
        internal void SetValueWithQuickAccessKey(long key, T value)
        {
            if (null == value)
            {
                SetNullWithQuickAccessKey(key);
                return;
            }
            int blockIndex, localIndex;

            var block = _blocks[blockIndex = (int)(key >> 32)];
            int block_Offset = blockIndex << ShiftSize;
            int index;
            if (block.Indexes != null)
            {
                index = block.Indexes[localIndex = (int)key];
            }
            else
            {
                index = (int)key;
                localIndex = index;
            }
            int fullIndex = block_Offset | index;
            //Only need to assign a value.
            block.Values[localIndex] = value;

            // Raises the cached data length when the written item lies at or beyond it; a cache of
            // -1 stays unknown.
            if (_cachedDataLength != -1 && fullIndex >= _cachedDataLength)
            {
                _cachedDataLength = fullIndex + 1;
            }
        }
        #endregion
        #region [long integer/positive indexer access]
        /// <summary>
        /// Array item value indexer.
        /// Please note if array has been updated, of the cachedQuickAccessKeys would be old.
        /// Hence we need to capture collection updates before reading the value.
        /// </summary>
        /// <value>
        /// The <see cref="T" />.
        /// </value>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public T this[int index]
        {
            // Missing blocks read as INVALID_VALUE without allocating; otherwise the block
            // resolves the position according to its own mode.
            get
            {
                #region [为获取Block内容做准备工作]
                //获取block在_blocks中的索引位置
                var blockIndex = index >> ShiftSize;
                SegmentBlock block;
                if ((blockIndex >= _blocks.Length) || ((block = _blocks[blockIndex]) == null))
                {
                    //index not available, or block empty, return null
                    return INVALID_VALUE;
                }
                else
                {
                    return block[index];
                }

                #endregion
            }
            set
            {
                // Emptiness is judged with Equals(value, null), so for non-nullable value types
                // every write, including default(T), stores an item and may allocate a block.
                SetValue(index, value, Equals(value, null));
            }
        }
        #endregion

        #region [ref indexer access]
        /// <summary>
        /// Gets a T value in by specified index by reference.
        /// </summary>
        internal ref T GetItemRef(int index, out bool available)
        {	//获取块在_blocks中的索引位置
            // Gives a writable reference to the stored slot, so callers can update in place
            // without a second lookup. When available is false the reference points at the shared
            // INVALID_VALUE field rather than array storage, so writing through it stores nothing
            // in the array.
            var blockIndex = index >> ShiftSize;
            SegmentBlock block;
            if ((blockIndex >= _blocks.Length) || ((block = _blocks[blockIndex]) == null))
            {
                //index not available, or block is empty, return null
                available = false;
                return ref INVALID_VALUE;
            }
            return ref block.GetItemRef(index, out available);
        }
        #endregion

        /// <summary>
        /// 向数组中插入、替换或者删除指定项
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        /// <param name="isEmpty"></param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetValue(int index, T value, bool isEmpty)
        {
            // A block is created only for non-empty writes, so clearing a position in a missing
            // block does nothing.
            var block = GetBlock(index, !isEmpty);
            if (block != null)
            {
                block.SetValue(index, isEmpty, value);
                if (isEmpty)
                {
                    //The block may be empty if there is no item left, then release this block
                    if (block.Length == 0)
                    {
                        // Releases the block from the table once its last item is gone, so later
                        // reads and searches skip it.
                        _blocks[index >> ShiftSize] = null;
                    }
                    // Clearing the item right at the data end invalidates the cache; clearing
                    // anything earlier leaves it correct.
                    if (_cachedDataLength != -1 && index + 1 == _cachedDataLength)
                    {
                        _cachedDataLength = -1;
                    }
                }
                else if (_cachedDataLength != -1 && index >= _cachedDataLength)
                {
                    // Writing at or past the data end moves it to index + 1; e.g. a cache of 10
                    // and a write at 15 give 16.
                    _cachedDataLength = index + 1;
                }
            }
        }

        #region [Resize & Clear]
        /// <summary>
        /// Changes the logical length; growing only records it, while shrinking discards stored
        /// items at or beyond the new length. A length of 0 drops every block.
        /// </summary>
        private void Resize(int length)
        {
            if (length == 0)
            {
                _blocks = EmptyArray<SegmentBlock>.Instance;
            }
            else if (_length > length)
            {
                // Both values are block counts (last covered block + 1). Example for int,
                // shrinking 40,000 to 20,000: they are 3 and 2, so table entry 2 is cleared whole,
                // and the partial range from 20,000 is then cleared through Clear(20000, 20000).
                var blockIndex = ((_length - 1) >> ShiftSize) + 1;//last block index included
                var newBlockIndex = ((length - 1) >> ShiftSize) + 1;//new last block index included
                var minIndex = newBlockIndex;
                if ((blockIndex != newBlockIndex) && (minIndex < _blocks.Length))
                {
                    //Clear the unwanted block reference including the block itself.
                    Array.Clear(_blocks, minIndex, Math.Min(blockIndex - newBlockIndex, _blocks.Length - minIndex));
                }
                // When the new length ends exactly on a block boundary, no partial tail has to be
                // cleared.
                if ((length & Mask) != 0)
                {
                    Clear(length, (newBlockIndex == OutOfRangeBlockIndex) ? _length - length : Math.Min((newBlockIndex << ShiftSize) + Mask, _length - length));
                }
                // The data end may have been inside the discarded range, so it is recomputed on
                // the next read.
                _cachedDataLength = -1;
            }
            _length = length;
        }
        /// <summary>
        /// Empties the positions [index, index + length) without changing Length. The range is
        /// split into a partial first block, a partial last block, and whole blocks in between,
        /// which are simply dropped from the table.
        /// </summary>
        public void Clear(int index, int length)
        {
            // Clearing from 0 across the whole length is handled by Clear(), which also sets the
            // data length to 0.
            if (index == 0 && length >= Length)
            {
                Clear();
                return;
            }
            int firstBlockIndex = index >> ShiftSize;
            int index2 = index + length;
            int lastArrayIndex = index2 - 1;
            int lastBlockIndex = lastArrayIndex >> ShiftSize;
            SegmentBlock block;
            // A start not on a block boundary needs an in-block clear of the head; firstBlockIndex
            // then moves past that block so it is not dropped later.
            if ((index & Mask) != 0)
            {
                block = _blocks.Length <= firstBlockIndex ? null : _blocks[firstBlockIndex];
                if (block != null)
                {
                    //Clear in the first block
                    block.Clear(index, (firstBlockIndex == lastBlockIndex) ? Math.Min(_length, length) : Math.Min(_length, BlockMaximumItemCount - (index & Mask)));
                    //Release block if no items left.
                    if (block.Length == 0)
                    {
                        _blocks[firstBlockIndex] = null;
                    }
                }
                firstBlockIndex++;
            }
            if (lastBlockIndex >= firstBlockIndex)
            {
                // An end not on a block boundary needs an in-block clear of the tail; when the
                // range ends at a block's last position, that block joins the whole-block drop
                // instead. Example for int, Clear(100, 40000): block 0 is cleared from 100, block
                // 2 over its first 7,332 positions, and block 1 is dropped.
                if ((lastArrayIndex & Mask) != Mask)
                {
                    block = _blocks.Length <= lastBlockIndex ? null : _blocks[lastBlockIndex];
                    if (block != null)
                    {
                        //Clear in the last block
                        int lastBlockOffset = lastBlockIndex << ShiftSize;
                        block.Clear(lastBlockOffset, index2 - lastBlockOffset);
                        if (block.Length == 0)
                        {
                            _blocks[lastBlockIndex] = null;
                        }
                    }
                }
                else
                {
                    lastBlockIndex++;
                }
                if ((lastBlockIndex > firstBlockIndex) && (firstBlockIndex < _blocks.Length))
                {
                    int count = Math.Min(lastBlockIndex - firstBlockIndex, _blocks.Length - firstBlockIndex);
                    Array.Clear(_blocks, firstBlockIndex, count);
                }
            }
            // Resets the cache only when the cleared range covers the current data end; cleared
            // items before it cannot move it.
            if ((_cachedDataLength >= 0) && (index < _cachedDataLength) && (index2 >= _cachedDataLength))
            {
                _cachedDataLength = -1;
            }
        }
        public void Clear()
        {
            // Drops every block and records the data length as 0, while Length keeps its value.
            _blocks = EmptyArray<SegmentBlock>.Instance;
            _cachedDataLength = 0;
        }
        #endregion

        #region [Clone methods]
        /// <summary>
        /// Copies into a new array of the same logical length; deeply asks for value cloning as
        /// CopyTo(SegmentArray, bool) decides it.
        /// </summary>
        public SegmentArray<T> Clone(bool deeply = false)
        {
            SegmentArray<T> clonedArray = new SegmentArray<T>(_length);
            this.CopyTo(clonedArray, deeply);
            return clonedArray;
        }

        /// <summary>
        /// The non-generic ICloneable path always asks for a deep copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone(true);
        }

        /// <summary>
        /// Copies the block structure of this array into clonedArray, replacing its table; each
        /// block keeps its Offset and mode, and its buffers are cut to the used Length. When this
        /// array has no blocks, clonedArray's blocks stay as they are and only the cached data
        /// length is copied.
        /// </summary>
        internal void CopyTo(SegmentArray<T> clonedArray, bool deeply = false)
        {
            if (_blocks.Length != 0)
            {
                bool deeplyClone;
                // Items are cloned only for element types that can clone themselves: ICloneable<T>
                // uses the typed Clone, plain ICloneable the object Clone with a cast; strings and
                // other types are copied as they are.
                if (deeply)
                {
                    if (typeof(string) == typeof(T))
                    {
                        deeply = false;
                        deeplyClone = false;
                    }
                    else if (typeof(ICloneable<T>).IsAssignableFrom(typeof(T)))
                    {
                        deeplyClone = true;
                    }
                    else if (typeof(ICloneable).IsAssignableFrom(typeof(T)))
                    {
                        deeplyClone = false;
                    }
                    else
                    //std primitives
                    {
                        deeply = false;
                        deeplyClone = false;
                    }
                }
                else
                {
                    deeplyClone = false;
                }

                //Copy block by block
                var newBlocks = new SegmentBlock[_blocks.Length];
                for (int i = 0; i < _blocks.Length; ++i)
                {
                    #region [Copy Values and Indexes for each non-empty block]
                    var block = _blocks[i];
                    if (block != null)
                    {
                        var discreteMode = block.Indexes != null;
                        var newBlock = new SegmentBlock(block.Offset, discreteMode);

                        var blockLength = block.Length;
                        newBlock.Length = blockLength;
                        if (discreteMode)
                        {
                            newBlock.Indexes = new int[blockLength];
                            Array.Copy(block.Indexes, 0, newBlock.Indexes, 0, blockLength);  // Memory clone.
                        }

                        if (deeply) // Deeply clone values 
                        {
                            T[] sourceBlockValues = block.Values;
                            T[] targetValues = new T[blockLength];
                            for (int j = 0; j < targetValues.Length; j++)
                            {
                                // Null entries stay default in the new buffer; non-null entries
                                // are cloned one by one.
                                if (sourceBlockValues[j] != null)
                                {
                                    //T implements ICloneable<T>
                                    if (deeplyClone)
                                    {
                                        targetValues[j] = ((ICloneable<T>)sourceBlockValues[j]).Clone();
                                    }
                                    else//T implements IClenable
                                    {
                                        targetValues[j] = (T)((ICloneable)sourceBlockValues[j]).Clone();
                                    }
                                }
                            }
                            newBlock.Values = targetValues;
                        }
                        else // Shadow clone values.
                        {
                            newBlock.Values = new T[blockLength];
                            Array.Copy(block.Values, 0, newBlock.Values, 0, blockLength); // Memory clone.
                        }
                        newBlocks[i] = newBlock;
                    }
                    #endregion
                }

                clonedArray._blocks = newBlocks;
            }
            clonedArray._cachedDataLength = this._cachedDataLength;
        }
        #endregion

        #region [Length，MaxBlockLength, ElementCount,DataLength, GetItemIndex ]
        /// <summary>
        /// Setting a different value resizes: shrinking discards stored items past the new end,
        /// growing allocates nothing.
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
                    Resize(value);
                }
            }
        }

        /// <summary>
        /// Upper bound on table entries that can hold positions below _length: (_length &gt;&gt;
        /// ShiftSize) + 1, which is one more than needed when _length is an exact multiple of the
        /// block size.
        /// </summary>
        private int MaxBlockLength => (_length >> ShiftSize) + 1;

        /// <summary>
        /// Counts stored items across all blocks: a discrete block counts its entries, a sequence
        /// block its non-null slots (for non-nullable value types, every slot below Length).
        /// </summary>
        internal int ElementCount
        {
            get
            {
                var blocks = _blocks;
                var count = 0;
                for (int blockIndex = 0; blockIndex < blocks.Length; blockIndex++)
                {
                    var block = blocks[blockIndex];
                    //search from first block
                    if (block != null)
                    {
                        count += block.ElementCount;
                    }
                }
                return count;
            }
        }

        #endregion
        #region [GetFlattenIndex & DataLength]
        /// <summary>
        /// Get flatten items range with index offset
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        internal bool GetFlattenIndex(ref int index, ref T value, out int column)
        {
            // Finds the item at a given rank among stored items, scanning blocks in order and
            // subtracting what each block holds from index. On success value and column hold the
            // item and its absolute position; on failure column is -1 and index is left reduced by
            // every item counted. Example: a sequence block 0 with items at 0 and 3 and index 1:
            // slot 0 uses up the rank and slot 3 is returned with column 3.
            foreach (var block in _blocks)
            {
                if (block != null)
                {
                    if (block.IsDiscreteMode)
                    {
                        var count = block.Length;
                        if (index >= count)
                        {
                            index -= count;
                        }
                        else
                        {
                            value = block.Values[index];
                            column = block.Indexes[index];
                            return true;
                        }
                    }
                    else
                    {
                        var packedValues = block.Values;
                        for (int localIndex = 0, blockLength = block.Length; localIndex < blockLength; localIndex++)
                        {
                            if (packedValues[localIndex] != null)
                            {
                                if (index == 0)
                                {
                                    value = packedValues[localIndex];
                                    column = block.Offset + localIndex;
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
        /// Length of trimmed empty items at tail.
        /// </summary>
        public int DataLength
        {
            // Rescans only when the cache is negative. It starts at the block that would hold
            // _length - 1 (or the last table entry if the table is shorter), walks back to the
            // first non-null block, and takes one past its last item: the last absolute index + 1
            // for a discrete block, Offset + Length for a sequence block. Example for int: a last
            // sequence block at offset 32,768 with Length 10 gives 32,778.
            get
            {
                if (_cachedDataLength < 0)
                {
                    var blocks = _blocks;
                    if (blocks.Length != 0)
                    {
                        int blockIndex;
                        if ((blockIndex = ((_length - 1) >> ShiftSize)) >= blocks.Length)
                        {
                            blockIndex = blocks.Length - 1;
                        }

                        SegmentBlock lastBlock = null;
                        while ((blockIndex >= 0) && ((lastBlock = blocks[blockIndex]) == null))
                        {
                            blockIndex--;
                        }
                        if (blockIndex >= 0)
                        {
                            if (lastBlock.Indexes != null)
                            {
                                _cachedDataLength = lastBlock.Indexes[lastBlock.Length - 1] + 1;
                            }
                            else
                            {
                                _cachedDataLength = lastBlock.Offset + lastBlock.Length;
                            }
                        }
                        else
                        {
                            _cachedDataLength = 0;
                        }
                    }
                    else
                    {
                        _cachedDataLength = 0;
                    }
                }
                return _cachedDataLength;
            }
        }
        /// <summary>
        /// Checks the value of the DataLength and throws an exception if it's 0.
        /// </summary>
        [Conditional("VERIFY")]
        public void CheckIfEmpty()
        {
            // Runs only where the VERIFY compilation symbol is defined; elsewhere calls to it are
            // removed by the Conditional attribute.
            if (DataLength == 0)
            {
                throw new InvalidOperationException("SegmentArray in SegmentMatrix should not be empty at all. Re-check this case.");
            }
        }
        #endregion

        #region [IList<T> Members]
        /// <summary>
        /// Count reports the logical length, not the number of stored items; ElementCount gives
        /// that.
        /// </summary>
        int ICollection<T>.Count => _length;

        bool ICollection<T>.IsReadOnly => false;
        /// <summary>
        /// 删除对应的数组元素
        /// Removes the items in the specified range and shortens the array.
        /// </summary>
        public void RemoveRange(int index, int count)
        {
            // Deletes positions [index, index + count) and shifts later items left. If the range
            // reaches the data end, clearing is enough; otherwise the tail from index + count is
            // copied onto index. Length then drops by count, and Resize discards anything left
            // past the new end. A start at or past the data end only shortens Length.
            if (index < DataLength)
            {
                var i2 = index + count;
                if (i2 >= DataLength)
                {
                    Clear(index, count);
                }
                else
                {
                    Copy(this, i2, this, index, _length - i2);
                }
            }
            Length -= count;
        }

        //insert additional Number empty items into array.
        public void InsertRange(int index, int count)
        {
            // Length grows first so the shifted items stay inside it; then, when index lies inside
            // the data, items from index onward move right by count and the opened gap is cleared.
            // Example: items at 5..9 and InsertRange(6, 2) leave items at 5 and 8..11, with 6 and
            // 7 empty.
            int length = _length;
            Length += count;
            if (index < DataLength)
            {
                Copy(this, index, this, index + count, length - index);
                Clear(index, count);
            }
        }
        /// <summary>
        /// Returns the first position holding item or, for a null item, the first empty position
        /// below _length, scanning blocks in order up to MaxBlockLength. A missing block means its
        /// first position is empty.
        /// </summary>
        public int IndexOf(T item)
        {
            bool isNull = Equals(item, null);
            for (int blockIndex = 0, iMax = Math.Min(_blocks.Length, MaxBlockLength); blockIndex < iMax; blockIndex++)
            {
                var block = _blocks[blockIndex];
                if (block == null)
                {
                    if (isNull)
                    {
                        return (blockIndex << ShiftSize);
                    }
                    continue;
                }
                // In a discrete block the first empty position is the first gap in Indexes or an
                // entry holding null. Example: Indexes [16384, 16386] give 16,385.
                if (block.Indexes != null)
                {
                    if (isNull)
                    {
                        int nextIndex = blockIndex << ShiftSize;
                        for (int i = 0; i < block.Length; i++)
                        {
                            if (nextIndex < block.Indexes[i])
                            {
                                return nextIndex;
                            }
                            if (Equals(block.Values[i], null))
                            {
                                return block.Indexes[i];
                            }
                            nextIndex = block.Indexes[i] + 1;
                        }
                        // After the last entry, the next position is empty if the block is not
                        // full and that position is still below _length.
                        if ((block.Length < BlockMaximumItemCount) && (nextIndex < _length))
                        {
                            return nextIndex;
                        }
                        continue;
                    }
                    // Array.IndexOf uses the default equality comparer for T and looks only at the
                    // used part of Values.
                    int index = Array.IndexOf(block.Values, item, 0, block.Length);
                    if (index >= 0)
                    {
                        return block.Indexes[index];
                    }
                }
                else
                {
                    int foundIndex = Array.IndexOf(block.Values, item, 0, block.Length);
                    if (foundIndex >= 0)
                    {
                        return (blockIndex << ShiftSize) + foundIndex;
                    }
                    // A sequence block has an empty position right after its Length when it is not
                    // full.
                    if (isNull && (block.Length < BlockMaximumItemCount))
                    {
                        foundIndex = (blockIndex << ShiftSize) + block.Length;
                        if (foundIndex < _length)
                        {
                            return foundIndex;
                        }
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Fills the specified value by a range.
        /// </summary>
        public void Fill(int index, int length, T value)
        {
            // Writes value into [index, index + length); a null value clears the range instead.
            // The head up to the next block boundary and any tail go through SegmentBlock.Fill,
            // and each whole block in between is replaced by a new full sequence block.
            if (Equals(value, null))
            {
                Clear(index, length);
                return;
            }
            #region [Ensure block references enough]
            int index2 = index + length;
            // Makes sure the table has an entry for the block holding the last filled position.
            int blocksCount = ((index + length - 1) >> ShiftSize) + 1; // blocksCount
            if (blocksCount > _blocks.Length)
            {
                Array.Resize(ref _blocks, ArrayHelper.GrowSize(blocksCount, Int32.MaxValue, _blocks.Length));
            }
            #endregion

            // The data end after the fill is at least index + length; a cache of -1 stays unknown.
            if ((_cachedDataLength >= 0) && (_cachedDataLength < index2))
            {
                _cachedDataLength = index2;
            }
            //the array mask
            int offset = index & Mask;
            SegmentBlock block;
            // Example for int, Fill(16000, 40000, v): 384 positions go to block 0, blocks 1 and 2
            // are rebuilt whole, and the last 6,848 go into block 3.
            if (offset > 0)
            {
                offset = Math.Min(BlockMaximumItemCount - offset, length);
                block = GetBlock(index, true);
                //fill offset-length in the first block.
                block.Fill(index, offset, value);
                length -= offset;
                if (length == 0)
                {
                    return;
                }
                index += offset;
            }
            #region [If more than a block]
            if (length >= BlockMaximumItemCount)
            {
                // blocksCount is reused here as the index of the block being written.
                blocksCount = index >> ShiftSize;
                // Whole blocks replace whatever was in those table entries; the first one is
                // filled item by item.
                block = new SegmentBlock(index, false)
                {
                    //Set Values of block.
                    Values = new T[BlockMaximumItemCount],
                    //Set Length of block.
                    Length = BlockMaximumItemCount
                };
                //Assign current value for values of the block.
                for (int i = 0; i < BlockMaximumItemCount; i++)
                {
                    block.Values[i] = value;
                }
                //Assign current firstBlock to current blockIndex.
                _blocks[blocksCount] = block;

                //Why minus BlockMaximumItemCount first.
                //Easy to read while loop condition route to block length >= BlockMaximumItemCount
                length -= BlockMaximumItemCount;
                index += BlockMaximumItemCount;
                /*while loop*/
                while (length >= BlockMaximumItemCount)
                {
                    blocksCount++;
                    var newBlock = new SegmentBlock(index, false)
                    {
                        Values = new T[BlockMaximumItemCount],
                        Length = BlockMaximumItemCount
                    };
                    // Later blocks copy the first block's buffer, so for reference types every
                    // rebuilt block holds the same object references.
                    Array.Copy(block.Values, 0, newBlock.Values, 0, BlockMaximumItemCount);
                    _blocks[blocksCount] = newBlock;

                    length -= BlockMaximumItemCount;
                    index += BlockMaximumItemCount;
                }
            }
            #endregion

            if (length > 0)
            {
                block = GetBlock(index, true);
                block.Fill(index, length, value);
            }
        }

        #endregion

        #region [Copy & CopyOneBlock & CopyBlock & Move & Swap]
        /// <summary>
        /// Copies length positions from source at sourceIndex to target at targetIndex, empty
        /// positions included, so target items in the range are overwritten or removed. Inside one
        /// array the direction depends on which index is larger. Ranges with the same position
        /// inside a block clone whole blocks; other ranges rebuild target blocks from two source
        /// blocks with CopyOneBlock.
        /// </summary>
        public static void Copy(SegmentArray<T> source, int sourceIndex, SegmentArray<T> target, int targetIndex, int length)
        {
            #region [Check a special case]
            int targetIndex2 = targetIndex + length;
            int dataLength = source.DataLength;

            // Inside one array, the part of the range past the data end holds nothing to move, so
            // length is cut to what can still carry data. Example: data length 50 and Copy(a, 10,
            // a, 20, 100) copy only positions 10..49 onto 20..59.
            if (ReferenceEquals(source, target))
            {
                //one empty grid without template, copy to empty grid. do nothing
                if (sourceIndex == targetIndex)
                {
                    return;
                }
                if (sourceIndex < targetIndex)
                {
                    //if target contains not empty data which need to overwrite.
                    int tgtEnd = targetIndex + length;
                    if (tgtEnd > dataLength)
                    {
                        int tgtLengthToTail = dataLength - sourceIndex;
                        if (tgtLengthToTail <= 0)
                        {
                            return;
                        }
                        if (tgtLengthToTail < length)
                        {
                            length = tgtLengthToTail;
                        }
                    }
                }
                else if (sourceIndex > targetIndex)
                {
                    int srcEnd = sourceIndex + length;
                    if (srcEnd > dataLength)
                    {
                        int lengthToTail = dataLength - targetIndex;
                        if (lengthToTail <= 0)
                        {
                            return;
                        }
                        if (lengthToTail < length)
                        {
                            length = lengthToTail;
                        }
                    }
                }
            }
            //over maximum data length, no need to copy.
            if (sourceIndex >= dataLength)
            {
                target.Clear(targetIndex, length);
                return;
            }
            #endregion

            int blockItemCount = BlockMaximumItemCount;
            int blockMask = Mask;
            int blockShiftSize = ShiftSize;
            int offset = sourceIndex & blockMask;
            int offset3 = targetIndex & blockMask;
            //Check Reverse reading.
            bool reverseReading = (sourceIndex >= targetIndex) || (!ReferenceEquals(source, target));

            // Same position inside a block on both sides: after at most one partial block, whole
            // blocks line up and can be cloned.
            if (offset == offset3)
            {
                int len = Math.Min(length, blockItemCount - offset);
                // Front to back, a misaligned head is copied first to reach a boundary; a range
                // that fits inside that head is copied whole in either direction.
                if (reverseReading || length == len)
                {
                    if (!reverseReading || offset > 0)
                    {
                        CopyBlock(source, sourceIndex, target, targetIndex, len);
                        //When the copy is done, length becomes 0 and nothing is left to copy.
                        targetIndex += len;
                        sourceIndex += len;
                        length -= len;
                    }
                }
                else
                {
                    // Back to front, the partial tail past the last boundary is copied first; the
                    // head left over after the whole blocks is copied at the end from the
                    // unchanged sourceIndex and targetIndex.
                    len = ((sourceIndex + length) & blockMask);
                    if (len > 0)
                    {
                        int headLength = length - len;
                        CopyBlock(source, sourceIndex + headLength, target, targetIndex + headLength, len);
                        length -= len;
                    }
                }
                if (reverseReading)
                {
                    #region [if reading from source start]
                    int sBlockIndex = sourceIndex >> blockShiftSize;
                    int tBlockIndex = targetIndex >> blockShiftSize;
                    while (length >= blockItemCount)
                    {
                        // Missing source blocks clear the matching target entry; present ones are
                        // cloned with the target's offset, replacing the target block.
                        var block = (source._blocks.Length <= sBlockIndex) ? null : source._blocks[sBlockIndex];
                        ++sBlockIndex;
                        if (block == null)
                        {
                            if (target._blocks.Length > tBlockIndex)
                            {
                                target._blocks[tBlockIndex] = null;
                            }
                        }
                        else
                        {
                            if (target._blocks.Length <= tBlockIndex)
                            {
                                //Find maximum capacity.
                                Array.Resize(ref target._blocks, ArrayHelper.GrowSize(tBlockIndex + 1, Int32.MaxValue, target._blocks.Length));
                            }
                            //Clone current block to target blocks
                            target._blocks[tBlockIndex] = block.Clone(tBlockIndex << blockShiftSize);
                        }
                        ++tBlockIndex;
                        length -= blockItemCount;
                        sourceIndex += blockItemCount;
                        targetIndex += blockItemCount;
                    }
                    #endregion
                }
                else
                {
                    #region [if reading from source end]
                    // Starts from the last whole block of the range and moves down.
                    int lvBlockIndex = ((sourceIndex + length - 1) >> blockShiftSize);
                    int tgtIndexOfCurrBlock = ((targetIndex + length - 1) >> blockShiftSize);

                    while(length >= blockItemCount)
                    {
                        var block = (source._blocks.Length <= lvBlockIndex) ? null : source._blocks[lvBlockIndex];
                        --lvBlockIndex;
                        if (block == null)
                        {
                            if (tgtIndexOfCurrBlock < target._blocks.Length)
                            {
                                target._blocks[tgtIndexOfCurrBlock] = null;
                            }
                        }
                        else
                        {
                            if (tgtIndexOfCurrBlock >= target._blocks.Length)
                            {
                                //Find maximum capacity.
                                Array.Resize(ref target._blocks, ArrayHelper.GrowSize(tgtIndexOfCurrBlock + 1, Int32.MaxValue, target._blocks.Length));
                            }
                            //Clone current block to target blocks
                            target._blocks[tgtIndexOfCurrBlock] = block.Clone(tgtIndexOfCurrBlock << blockShiftSize);
                        }
                        --tgtIndexOfCurrBlock;
                        length -= blockItemCount;
                    }
                    #endregion
                }
                //Finally, if there is remained items, copy them.
                if (length > 0)
                {
                    CopyBlock(source, sourceIndex, target, targetIndex, length);
                    targetIndex += length;
                }
            }
            #region [offset != offset3 and reverseReading true]
            else if (reverseReading)
            {
                var finished = false;
                if (offset > offset3)
                {
                    int len = Math.Min(length, blockItemCount - offset);
                    CopyBlock(source, sourceIndex, target, targetIndex, len);
                    finished = length == len;
                    targetIndex += len;
                    sourceIndex += len;
                    offset3 = targetIndex & blockMask;
                    length -= len;
                }
                if (!finished)
                {
                    int firstLength = Math.Min(length, blockItemCount - offset3);
                    CopyBlock(source, sourceIndex, target, targetIndex, firstLength);
                    if (length != firstLength)
                    {
                        targetIndex += firstLength;
                        sourceIndex += firstLength;
                        offset = sourceIndex & blockMask;
                        length -= firstLength;
                        int targetBlockIndex = targetIndex >> blockShiftSize;
                        int targetBlockCount = target._blocks.Length;
                        // Whole-block copying stops once the source passes its data end; the rest
                        // of the target range is then cleared.
                        while ((length >= blockItemCount) && (sourceIndex < dataLength))
                        {
                            if (targetBlockIndex >= targetBlockCount)
                            {
                                // Growth here is capped at MaximumBlockCount.
                                Array.Resize(ref target._blocks, ArrayHelper.GrowSize(targetBlockIndex + 1, MaximumBlockCount, targetBlockCount));
                            }
                            CopyOneBlock(source, sourceIndex, ref target._blocks[targetBlockIndex], targetBlockIndex << blockShiftSize, true);
                            targetBlockIndex++;
                            length -= blockItemCount;
                            sourceIndex += blockItemCount;
                            targetIndex += blockItemCount;
                        }
                        if (sourceIndex < dataLength)
                        {
                            if (length > 0)
                            {
                                CopyBlock(source, sourceIndex, target, targetIndex, length);
                            }
                        }
                        else
                        {
                            target.Clear(targetIndex, length);
                        }
                    }
                }
            }
            #endregion
            #region [offset != offset3 and reverseReading false]
            //reverse reading
            else
            {
                // Different positions inside a block, back to front: works from the range end,
                // aligning the source and then the target end to a boundary, building whole target
                // blocks downward, and finally copying the leftover head from the original start.
                int srcIndex2 = sourceIndex + length;
                int tgtIndex2 = targetIndex + length;
                offset = srcIndex2 & blockMask;
                offset3 = tgtIndex2 & blockMask;
                var finished = false;
                if (offset3 > 0)
                {
                    if (offset > 0 && offset < offset3)
                    {
                        int len = Math.Min(length, offset);
                        CopyBlock(source, srcIndex2 - len, target, tgtIndex2 - len, len);
                        finished = length == len;
                        srcIndex2 -= len;
                        tgtIndex2 -= len;
                        offset3 = tgtIndex2 & blockMask;
                        length -= len;
                    }
                    if (!finished && offset3 > 0)
                    {
                        int len = Math.Min(length, offset3);
                        CopyBlock(source, srcIndex2 - len, target, tgtIndex2 - len, len);
                        srcIndex2 -= len;
                        tgtIndex2 -= len;
                        length -= len;
                    }
                }
                int targetBlockIndex = (tgtIndex2 >> blockShiftSize) - 1;
                while (length >= blockItemCount)
                {
                    if (targetBlockIndex < target._blocks.Length)
                    {
                        CopyOneBlock(source, srcIndex2 - blockItemCount, ref target._blocks[targetBlockIndex], targetBlockIndex << blockShiftSize, false);
                    }
                    else
                    {
                        // A target table too short for this block is grown only when the rebuilt
                        // block holds items.
                        SegmentBlock tgtBlock = null;
                        CopyOneBlock(source, srcIndex2 - blockItemCount, ref tgtBlock, targetBlockIndex << blockShiftSize, false);
                        if (tgtBlock != null)
                        {
                            Array.Resize(ref target._blocks, ArrayHelper.GrowSize(targetBlockIndex + 1, Int32.MaxValue, target._blocks.Length));
                            target._blocks[targetBlockIndex] = tgtBlock;
                        }
                    }
                    targetBlockIndex -= 1;
                    srcIndex2 -= blockItemCount;
                    tgtIndex2 -= blockItemCount;
                    length -= blockItemCount;
                }
                if (length > 0)
                {
                    CopyBlock(source, sourceIndex, target, targetIndex, length);
                }
                targetIndex += length;
            }
            #endregion

            // The target's data end is recomputed later whenever the copied range reaches it.
            if ((target._cachedDataLength >= 0) && (targetIndex2 >= target._cachedDataLength))
            {
                target._cachedDataLength = -1;
            }
        }

        /// <summary>
        /// Rebuilds one full target block at offset from the block-sized source window starting at
        /// index, which is the tail of one source block followed by the head of the next. The
        /// result is returned through block and set to null when it holds nothing, so no empty
        /// block is stored. isRightToLeft sets whether the target is cleared before or after the
        /// source parts are copied.
        /// </summary>
        private static void CopyOneBlock(SegmentArray<T> array, int index, ref SegmentBlock block, int offset, bool isRightToLeft)
        {
            var firstOriginalBlockIndex = index >> ShiftSize;
            var firstBlock = firstOriginalBlockIndex < array._blocks.Length ? array._blocks[firstOriginalBlockIndex] : null;
            firstOriginalBlockIndex++;
            var secondBlock = firstOriginalBlockIndex < array._blocks.Length ? array._blocks[firstOriginalBlockIndex] : null;

            if (firstBlock == null)
            {
                if (secondBlock == null)
                {
                    block = null;
                    return;
                }
                else
                {
                    // With the first source block missing, only the second one contributes. For
                    // int and index 16,434, targetBlockOffset is 50 and blockLength 16,334: target
                    // positions 0..16,333 stay empty and the last 50 take the second block's first
                    // 50 items.
                    var targetBlockOffset = index & Mask;
                    var blockLength = BlockMaximumItemCount - targetBlockOffset;
                    if (isRightToLeft)
                    {
                        if (block != null)
                        {
                            block.Clear(offset, blockLength);
                        }
                        else
                        {
                            block = new SegmentBlock(offset);
                        }
                        secondBlock.CopyTo(block, index + blockLength, offset + blockLength, targetBlockOffset);
                    }
                    else
                    {
                        if (block != null)
                        {
                            secondBlock.CopyTo(block, index + blockLength, offset + blockLength, targetBlockOffset);
                            if (block.Length > 0)
                            {
                                block.Clear(offset, blockLength);
                            }
                        }
                        else
                        {
                            block = new SegmentBlock(offset);
                            secondBlock.CopyTo(block, index + blockLength, offset + blockLength, targetBlockOffset);
                        }
                    }
                }
            }
            else
            {
                // The first source block supplies blockCount items to the start of the target; the
                // second, when present, supplies the remaining sourceBlockOffset items.
                var sourceBlockOffset = index & Mask;
                var blockCount = BlockMaximumItemCount - sourceBlockOffset;
                if (secondBlock == null)
                {
                    if (block == null)
                    {
                        block = new SegmentBlock(offset);
                        firstBlock.CopyTo(block, index, offset, blockCount);
                    }
                    else
                    {
                        if (isRightToLeft)
                        {
                            firstBlock.CopyTo(block, index, offset, blockCount);
                            if (block.Length > 0)
                            {
                                // Without a second source block, the target's last
                                // sourceBlockOffset positions must end up empty.
                                block.Clear(offset + blockCount, sourceBlockOffset);
                            }
                        }
                        else
                        {
                            block.Clear(offset + blockCount, sourceBlockOffset);
                            firstBlock.CopyTo(block, index, offset, blockCount);
                        }
                    }
                }
                else
                {
                    if (block == null)
                    {
                        block = new SegmentBlock(offset);
                    }
                    if (isRightToLeft)
                    {
                        firstBlock.CopyTo(block, index, offset, blockCount);
                        secondBlock.CopyTo(block, secondBlock.Offset, offset + blockCount, sourceBlockOffset);
                    }
                    else
                    {
                        secondBlock.CopyTo(block, secondBlock.Offset, offset + blockCount, sourceBlockOffset);
                        firstBlock.CopyTo(block, index, offset, blockCount);
                    }
                }
            }
            if (block.Length == 0)
            {
                block = null;
            }
        }

        private static void CopyBlock(SegmentArray<T> source, int sourceIndex, SegmentArray<T> target, int targetIndex, int length)
        {
            #region [Copy Block Detail]
            // Copies length positions from the source block at sourceIndex into the target block
            // at targetIndex through SegmentBlock.CopyTo. A missing source block clears the target
            // range; a target block is created only when the source has one, and released if it
            // ends up empty.
            var srcBlock = source.GetBlock(sourceIndex, false);
            if (srcBlock != null)
            {
                var tgtBlock = target.GetBlock(targetIndex, true);
                srcBlock.CopyTo(tgtBlock, sourceIndex, targetIndex, length);
                if (tgtBlock.Length == 0)
                {
                    target._blocks[targetIndex >> ShiftSize] = null;
                }
            }
            else
            {
                var tgtBlock = target.GetBlock(targetIndex, false);
                if (tgtBlock != null)
                {
                    tgtBlock.Clear(targetIndex, length);
                    if (tgtBlock.Length == 0)
                    {
                        target._blocks[targetIndex >> ShiftSize] = null;
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Copies the range and then clears the part of the source range that the copy did not
        /// overwrite. Example inside one array with 10 items: moving from 10 to 15 clears 10..14;
        /// moving from 20 to 15 clears 25..29; equal indexes do nothing.
        /// </summary>
        public static void Move(SegmentArray<T> source, int sourceIndex, SegmentArray<T> target, int targetIndex, int length)
        {
            if (!ReferenceEquals(source, target))
            {
                Copy(source, sourceIndex, target, targetIndex, length);
                source.Clear(sourceIndex, length);
            }
            else if (sourceIndex < targetIndex)
            {
                Copy(source, sourceIndex, target, targetIndex, length);
                source.Clear(sourceIndex, Math.Min(length, targetIndex - sourceIndex));
            }
            else if (sourceIndex > targetIndex)
            {
                Copy(source, sourceIndex, target, targetIndex, length);
                var index2 = sourceIndex + length;
                var index = Math.Max(targetIndex + length, sourceIndex);
                source.Clear(index, index2 - index);
            }
        }
        public static void Swap(SegmentArray<T> source, int sourceIndex, SegmentArray<T> target, int targetIndex, int length)
        {
            // Exchanges two ranges through a temporary array of length positions; for different
            // arrays or non-overlapping ranges this is a three-way copy through the temporary.
            var newArray = new SegmentArray<T>(length);
            int sourceIndex2 = sourceIndex + length;
            int targetIndex2 = targetIndex + length;
            if (!ReferenceEquals(source, target) || (sourceIndex >= targetIndex2) || (targetIndex >= sourceIndex2))
            {
                Copy(source, sourceIndex, newArray, 0, length);
                Copy(target, targetIndex, source, sourceIndex, length);
                Copy(newArray, 0, target, targetIndex, length);
            }
            else if (sourceIndex < targetIndex)
            {
                // With overlapping ranges and the source first, the last tailCount positions of
                // the source range are saved, the target range is copied onto the source range,
                // and the saved items are written at the end of the target range. Example: source
                // 0..9 and target 5..14 save 5..9 and write them to 10..14.
                int tailCount = targetIndex2 - sourceIndex2;
                Copy(source, sourceIndex2 - tailCount, newArray, 0, tailCount);
                Copy(target, targetIndex, source, sourceIndex, length);
                Copy(newArray, 0, target, targetIndex2 - tailCount, tailCount);
            }
            else if (sourceIndex > targetIndex)
            {
                // With overlapping ranges and the target first, the first headCount positions of
                // the source range are saved, the target range is copied onto the source range,
                // and the saved items are written at the start of the target range.
                int headCount = sourceIndex - targetIndex;
                Copy(source, sourceIndex, newArray, 0, headCount);
                Copy(target, targetIndex, source, sourceIndex, length);
                Copy(newArray, 0, target, targetIndex, headCount);
            }
        }
        #endregion

        #region [Other simple method implementations.]
        void IList<T>.Insert(int index, T item)
        {
            // Opens one empty position at index and writes the item there.
            InsertRange(index, 1);
            this[index] = item;
        }

        void IList<T>.RemoveAt(int index)
        {
            RemoveRange(index, 1);
        }

        void ICollection<T>.Add(T item)
        {
            // Appends at position _length, after the logical end rather than after DataLength.
            ++_length;
            this[_length - 1] = item;
        }

        public bool Contains(T item)
        {
            return (IndexOf(item) >= 0);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            // Uses the logical length, so array must have room for Length items from arrayIndex.
            CopyTo(array, arrayIndex, _length, 0);
        }

        public void CopyTo(T[] array, int arrayIndex, int length)
        {
            CopyTo(array, arrayIndex, length, 0);
        }

        /// <summary>
        /// Writes length positions starting at startCopyingIndex into array from arrayIndex, with
        /// default values for positions not stored. A partial first block is copied item by item
        /// through the block indexer, whole blocks through SegmentBlock.CopyTo, and the remainder
        /// from the last block's start.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex, int length, int startCopyingIndex)
        {
            if (_length > 0)
            {
                int blockIndex = startCopyingIndex >> ShiftSize;
                if ((startCopyingIndex & Mask) != 0)
                {
                    // Number of positions taken from the partial first block. Example for int,
                    // start 16,000 and length 1,000: min(17,000, 16,384) - 16,000 = 384.
                    var localRightBound = Math.Min((startCopyingIndex & Mask) + length, BlockMaximumItemCount) - (startCopyingIndex & Mask);

                    if (blockIndex < _blocks.Length && _blocks[blockIndex] != null)
                    {
                        for (int i = 0; i < localRightBound; i++)
                        {
                            array[arrayIndex + i] = _blocks[blockIndex][startCopyingIndex + i];
                        }
                    }
                    else
                    {
                        Array.Clear(array, arrayIndex, localRightBound);
                    }
                    arrayIndex += localRightBound;
                    length -= localRightBound;
                    blockIndex++;
                }
                if (length != 0)
                {
                    // blockTotalCount is one past the last whole block to copy; whole blocks
                    // beyond the table are cleared in bulk afterwards.
                    int blockTotalCount = blockIndex + (length >> ShiftSize);
                    int blockItemCount = BlockMaximumItemCount;
                    int calcBlockCount = Math.Min(_blocks.Length, blockTotalCount);
                    for (int i = blockIndex; i < calcBlockCount; ++i)
                    {
                        var block = _blocks[i];
                        if (block != null)
                        {
                            block.CopyTo(array, arrayIndex, blockItemCount);
                        }
                        else
                        {
                            Array.Clear(array, arrayIndex, blockItemCount);
                        }
                        arrayIndex += blockItemCount;
                    }
                    if (calcBlockCount < blockTotalCount)
                    {
                        int clearCount = (blockTotalCount - calcBlockCount) * blockItemCount;
                        Array.Clear(array, arrayIndex, clearCount);
                        arrayIndex += clearCount;
                    }
                    // What remains is fewer than a block's positions, taken from the start of
                    // block blockTotalCount.
                    length &= Mask;
                    if (length != 0)
                    {
                        var lastBlock = (blockTotalCount < _blocks.Length) ? _blocks[blockTotalCount] : null;
                        if (lastBlock != null)
                        {
                            lastBlock.CopyTo(array, arrayIndex, length);
                        }
                        else
                        {
                            Array.Clear(array, arrayIndex, length);
                        }
                    }
                }
            }
        }

        bool ICollection<T>.Remove(T item)
        {
            // Removes the first occurrence and shifts later items left.
            int index = IndexOf(item);
            if (index >= 0)
            {
                RemoveRange(index, 1);
                return true;
            }
            return false;
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            // Enumerates stored items from position 0 through DataLength - 1, skipping empty
            // positions; an empty array gives an end of -1, which makes the enumerator finish at
            // once.
            return new SegmentArrayEnumerator(this, 0, DataLength - 1);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new SegmentArrayEnumerator(this, 0, DataLength - 1);
        }
        #endregion
        #region [NextNonEmpty (Index & Key)]
        public int NextNonEmptyIndex(int excludeIndex)
        {
            // Overload that drops the found value.
            T val;
            return NextNonEmptyIndex(excludeIndex, out val);
        }
        public int NextNonEmptyIndex(int excludeIndex, out T value)
        {
            int blockShiftSize = ShiftSize;
            // The search starts after excludeIndex, so -1 starts at position 0.
            excludeIndex++;
            #region [Start Block third]
            var startBlockIndex = excludeIndex >> blockShiftSize;
            if (startBlockIndex >= _blocks.Length)
            {
                value = INVALID_VALUE;
                return -1;
            }
            int endBlockIndex = (_length - 1) >> blockShiftSize;
            int startIndex;

            // A missing start block moves the search to the next block's first slot; a discrete
            // block starts at the slot SearchIndex finds or at its insertion point (the complement
            // of a negative result); a sequence block starts at the local position.
            var startBlock = _blocks[startBlockIndex];
            if (startBlock == null)
            {
                startIndex = 0;
                startBlockIndex++;
            }
            else if (startBlock.Indexes != null)
            {
                startIndex = startBlock.SearchIndex(excludeIndex);
                if (startIndex < 0)
                {
                    startIndex = ~startIndex;
                }
            }
            else
            {
                startIndex = excludeIndex & Mask;
            }
            #endregion
            #region [start looping between startBlockIndex and endBlockIndex]
            // Blocks are scanned up to the one holding _length - 1 or the table end, whichever
            // comes first; -1 with INVALID_VALUE means nothing follows.
            for (int blockIndex = startBlockIndex, blockMaxIndex = Math.Min(_blocks.Length - 1, endBlockIndex); blockIndex <= blockMaxIndex; blockIndex++)
            {
                var block = _blocks[blockIndex];
                if (block != null)
                {
                    var valuesOfBlock = block.Values;
                    if (block.Indexes != null)
                    {
                        for (; startIndex < block.Length; startIndex++)
                        {
                            if (valuesOfBlock[startIndex] != null)
                            {
                                value = valuesOfBlock[startIndex];
                                return block.Indexes[startIndex];
                            }
                        }
                    }
                    else
                    {
                        for (; startIndex < block.Length; startIndex++)
                        {
                            if (valuesOfBlock[startIndex] != null)
                            {
                                value = valuesOfBlock[startIndex];
                                return (blockIndex << blockShiftSize) + startIndex;
                            }
                        }
                    }
                }
                // Later blocks are searched from their first slot.
                startIndex = 0;
            }
            value = INVALID_VALUE;
            return -1;
            #endregion
        }

        /// <summary>
        /// Same search as NextNonEmptyIndex, but returns the quick access key (block &lt;&lt; 32 |
        /// slot) instead of the position.
        /// </summary>
        public long NextNonEmptyQuickAccessKey(int excludeIndex, out T value)
        {
            int blockShiftSize = ShiftSize;
            excludeIndex++;
            var startBlockIndex = excludeIndex >> blockShiftSize;
            if (startBlockIndex >= _blocks.Length)
            {
                value = INVALID_VALUE;
                return -1L;
            }
            int endBlockIndex = (_length - 1) >> blockShiftSize;
            int startIndex;

            var startBlock = _blocks[startBlockIndex];
            if (startBlock == null)
            {
                startIndex = 0;
                startBlockIndex++;
            }
            else if (startBlock.Indexes != null)
            {
                startIndex = startBlock.SearchIndex(excludeIndex);
                if (startIndex < 0)
                {
                    startIndex = ~startIndex;
                }
            }
            else
            {
                startIndex = excludeIndex & Mask;
            }

            //从startBlockIndex开始，每一次循环都读取不同的block，因为外层循环了blockIndex，值改变，startBlock随之改变
            for (int blockIndex = startBlockIndex, blockMaxIndex = Math.Min(_blocks.Length - 1, endBlockIndex); blockIndex <= blockMaxIndex; blockIndex++)
            {
                var block = _blocks[blockIndex];
                if (block != null)
                {
                    var valuesOfBlock = block.Values;
                    if (block.Indexes != null)
                    {
                        for (; startIndex < block.Length; startIndex++)
                        {
                            if (valuesOfBlock[startIndex] != null)
                            {
                                value = valuesOfBlock[startIndex];
                                return ((long)blockIndex << 32 | (uint)startIndex);
                            }
                        }
                    }
                    else
                    {
                        for (; startIndex < block.Length; startIndex++)
                        {
                            if (valuesOfBlock[startIndex] != null)
                            {
                                value = valuesOfBlock[startIndex];
                                return ((long)blockIndex << 32 | (uint)startIndex);
                            }
                        }
                    }
                }
                // other blocks search fromIndex must zero
                startIndex = 0;
            }
            value = INVALID_VALUE;
            return -1L;
        }

        internal long NextNonEmptyQuickAccessKey(long key, out T value)
        {
            int blockIndex = (int)(key >> 32);
            // Continues after the slot of a key from this unchanged array; past the block's Length
            // it moves to slot 0 of the next block. Example: a key for block 2 slot 9 with Length
            // 10 continues at block 3 slot 0. The block the key names must exist.
            int localIndex = (int)key + 1;
            var block = _blocks[blockIndex];
            if (localIndex == block.Length)
            {
                localIndex = 0;
                blockIndex++;
            }
            int blockShiftSize = ShiftSize;
            int endBlockIndex = (_length - 1) >> blockShiftSize;

            for (int i = blockIndex, blockMaxIndex = Math.Min(_blocks.Length - 1, endBlockIndex); i <= blockMaxIndex; i++)
            {
                block = _blocks[i];
                if (block != null)
                {
                    var values = block.Values;
                    if (block.Indexes != null)
                    {
                        for (; localIndex < block.Length; localIndex++)
                        {
                            if (values[localIndex] != null)
                            {
                                value = values[localIndex];
                                return ((long)i << 32 | (uint)localIndex);
                            }
                        }
                    }
                    else
                    {
                        for (; localIndex < block.Length; localIndex++)
                        {
                            if (values[localIndex] != null)
                            {
                                value = values[localIndex];
                                return ((long)i << 32 | (uint)localIndex);
                            }
                        }
                    }
                }
                localIndex = 0;
            }
            value = INVALID_VALUE;
            return -1L;
        }

        /// <summary>
        /// Same as the int-based key search, also returning the found absolute position through
        /// nonEmptyIndex, or -1.
        /// </summary>
        internal long NextNonEmptyQuickAccessKey(int excludeIndex, out T value, out int nonEmptyIndex)
        {
            int blockShiftSize = ShiftSize;
            excludeIndex++;
            var startBlockIndex = excludeIndex >> blockShiftSize;
            if (startBlockIndex >= _blocks.Length)
            {
                value = INVALID_VALUE;
                nonEmptyIndex = -1;
                return -1L;
            }
            int endBlockIndex = (_length - 1) >> blockShiftSize;
            int startIndex;

            var startBlock = _blocks[startBlockIndex];
            if (startBlock == null)
            {
                startIndex = 0;
                startBlockIndex++;
            }
            else if (startBlock.Indexes != null)
            {
                startIndex = startBlock.SearchIndex(excludeIndex);
                if (startIndex < 0)
                {
                    startIndex = ~startIndex;
                }
            }
            else
            {
                startIndex = excludeIndex & Mask;
            }

            for (int blockIndex = startBlockIndex, blockMaxIndex = Math.Min(_blocks.Length - 1, endBlockIndex); blockIndex <= blockMaxIndex; blockIndex++)
            {
                var block = _blocks[blockIndex];
                if (block != null)
                {
                    var valuesOfBlock = block.Values;
                    if (block.Indexes != null)
                    {
                        for (; startIndex < block.Length; startIndex++)
                        {
                            if (valuesOfBlock[startIndex] != null)
                            {
                                value = valuesOfBlock[startIndex];
                                nonEmptyIndex = block.Indexes[startIndex];
                                return (((long)blockIndex << 32) | (uint)startIndex);
                            }
                        }
                    }
                    else
                    {
                        for (; startIndex < block.Length; startIndex++)
                        {
                            if (valuesOfBlock[startIndex] != null)
                            {
                                value = valuesOfBlock[startIndex];
                                nonEmptyIndex = (blockIndex << blockShiftSize) + startIndex;
                                return (((long)blockIndex << 32) | (uint)startIndex);
                            }
                        }
                    }
                }
                startIndex = 0;
            }
            value = INVALID_VALUE;
            nonEmptyIndex = -1;
            return -1L;
        }

        //这个作用就是用非完全指针自增(相对指针+1)来实现查找。和NextNonEmptyIndex的主要区别在于是相对区域的检索。
        internal long NextNonEmptyQuickAccessKey(long key, out T value, out int index)
        {
            // Besides the key, returns the absolute position: the discrete Indexes entry, or the
            // block index shifted by ShiftSize plus the slot.
            int blockIndex = (int)(key >> 32);
            int localIem = (int)key + 1;

            var block = _blocks[blockIndex];
            if (localIem == block.Length)
            {
                localIem = 0;
                blockIndex++;
            }
            int blockShiftSize = ShiftSize;
            int endBlockIndex = (_length - 1) >> blockShiftSize;
            for (int i = blockIndex, blockMaxIndex = Math.Min(_blocks.Length - 1, endBlockIndex); i <= blockMaxIndex; i++)
            {
                block = _blocks[i];
                if (block != null)
                {
                    var values = block.Values;
                    if (block.Indexes != null)
                    {
                        for (; localIem < block.Length; localIem++)
                        {
                            if (values[localIem] != null)
                            {
                                value = values[localIem];
                                index = block.Indexes[localIem];
                                return ((long)i << 32 | (uint)localIem);
                            }
                        }
                    }
                    else
                    {
                        for (; localIem < block.Length; localIem++)
                        {
                            if (values[localIem] != null)
                            {
                                value = values[localIem];
                                index = (i << blockShiftSize) + localIem;
                                return ((long)i << 32 | (uint)localIem);
                            }
                        }
                    }
                }
                localIem = 0;
            }
            value = INVALID_VALUE;
            index = -1;
            return -1L;

        }
        #endregion

        #region [PrevNonEmpty (Index & Key)]
        public int PreviousNonEmptyIndex(int excludeIndex)
        {
            T val;
            return this.PreviousNonEmptyIndex(excludeIndex, out val);
        }
        /// <summary>
        /// Searches backward for the nearest stored item before excludeIndex. An excludeIndex of 0
        /// has nothing before it; a negative excludeIndex searches from _length - 1 inclusive.
        /// </summary>
        public int PreviousNonEmptyIndex(int excludeIndex, out T value)
        {
            if (excludeIndex != 0)
            {
                int blockShiftSize = ShiftSize;
                if (excludeIndex < 0)
                {
                    excludeIndex = _length - 1;
                }
                else
                {
                    excludeIndex--;
                }
                // A start past the table is moved to the last position of the last table entry.
                var startBlockIndex = excludeIndex >> blockShiftSize;
                if (startBlockIndex >= _blocks.Length)
                {
                    if (_blocks.Length == 0)
                    {
                        value = INVALID_VALUE;
                        return -1;
                    }
                    startBlockIndex = _blocks.Length - 1;
                    excludeIndex = ((startBlockIndex + 1) << blockShiftSize) - 1;
                }
                int endBlockIndex = (_length - 1) >> blockShiftSize;
                int startIndex;
                var startBlock = _blocks[startBlockIndex];
                if (startBlock == null)
                {
                    startIndex = 0;
                }
                else if (startBlock.Indexes != null)
                {
                    // In a discrete block a miss gives the insertion point; the nearest earlier
                    // entry is the slot before it or, at insertion point 0, the previous block.
                    // Example: Indexes [100, 110] and a start of 105 give insertion point 1, so
                    // slot 0 (index 100) is checked first.
                    startIndex = startBlock.SearchIndex(excludeIndex);
                    if (startIndex < 0)
                    {
                        startIndex = ~startIndex;
                        if (startIndex == 0)
                        {
                            startBlockIndex--;
                            startIndex = Mask;
                        }
                        else
                        {
                            startIndex--;
                        }
                    }
                }
                else
                {
                    startIndex = excludeIndex & Mask;
                }
                for (int j = startBlockIndex; j >= 0; j--)
                {
                    startBlock = _blocks[j];
                    if (startBlock != null)
                    {
                        var values = startBlock.Values;
                        // Start slots past the block's Length are lowered to its last slot, which
                        // is how Mask works as "from the end" for earlier blocks.
                        if (startIndex >= startBlock.Length)
                        {
                            startIndex = startBlock.Length - 1;
                        }
                        if (startBlock.Indexes != null)
                        {
                            while (startIndex >= 0)
                            {
                                if (values[startIndex] != null)
                                {
                                    value = values[startIndex];
                                    return startBlock.Indexes[startIndex];
                                }
                                startIndex--;
                            }
                        }
                        else
                        {
                            while (startIndex >= 0)
                            {
                                if (values[startIndex] != null)
                                {
                                    value = values[startIndex];
                                    return (j << blockShiftSize) + startIndex;
                                }
                                startIndex--;
                            }
                        }
                    }
                    // Earlier blocks are searched from their end.
                    startIndex = Mask;
                }
            }
            value = INVALID_VALUE;
            return -1;
        }

        /// <summary>
        /// Same backward search as PreviousNonEmptyIndex, returning the quick access key and the
        /// absolute position through nonEmptyIndex.
        /// </summary>
        internal long PreviousNonEmptyQuickAccessKey(int excludeIndex, out T value, out int nonEmptyIndex)
        {
            if (excludeIndex != 0)
            {
                int blockShiftSize = ShiftSize;
                if (excludeIndex < 0)
                {
                    excludeIndex = _length - 1;
                }
                else
                {
                    excludeIndex--;
                }
                var startBlockIndex = excludeIndex >> blockShiftSize;
                if (startBlockIndex >= _blocks.Length)
                {
                    if (_blocks.Length == 0)
                    {
                        value = INVALID_VALUE;
                        nonEmptyIndex = -1;
                        return -1L;
                    }
                    startBlockIndex = _blocks.Length - 1;
                    excludeIndex = ((startBlockIndex + 1) << blockShiftSize) - 1;
                }
                int endBlockIndex = (_length - 1) >> blockShiftSize;
                int startIndex;
                var startBlock = _blocks[startBlockIndex];
                if (startBlock == null)
                {
                    startIndex = 0;
                }
                else if (startBlock.Indexes != null)
                {
                    startIndex = startBlock.SearchIndex(excludeIndex);
                    if (startIndex < 0)
                    {
                        startIndex = ~startIndex;
                        if (startIndex == 0)
                        {
                            startBlockIndex--;
                            startIndex = Mask;
                        }
                        else
                        {
                            startIndex--;
                        }
                    }
                }
                else
                {
                    startIndex = excludeIndex & Mask;
                }
                for (int j = startBlockIndex; j >= 0; j--)
                {
                    startBlock = _blocks[j];
                    if (startBlock != null)
                    {
                        var values = startBlock.Values;
                        if (startIndex >= startBlock.Length)
                        {
                            startIndex = startBlock.Length - 1;
                        }
                        if (startBlock.Indexes != null)
                        {
                            while (startIndex >= 0)
                            {
                                if (values[startIndex] != null)
                                {
                                    value = values[startIndex];
                                    nonEmptyIndex = startBlock.Indexes[startIndex];
                                    return (((long)j << 32) | (uint)startIndex);
                                }
                                startIndex--;
                            }
                        }
                        else
                        {
                            while (startIndex >= 0)
                            {
                                if (values[startIndex] != null)
                                {
                                    value = values[startIndex];
                                    nonEmptyIndex = (j << blockShiftSize) + startIndex;
                                    return (((long)j << 32) | (uint)startIndex);
                                }
                                startIndex--;
                            }
                        }
                    }
                    startIndex = Mask;
                }
            }
            value = INVALID_VALUE;
            nonEmptyIndex = -1;
            return -1L;
        }

        internal long PreviousNonEmptyQuickAccessKey(long key, out T value, out int index)
        {
            // Searches backward starting at the slot before the key's slot; slot 0 moves to the
            // end of the previous block. A block index past the table is lowered to its last
            // entry.
            int blockShiftSize = ShiftSize;
            var startBlockIndex = (int)(key >> 32);
            if (startBlockIndex >= _blocks.Length)
            {
                startBlockIndex = _blocks.Length - 1;
                index = ((startBlockIndex + 1) << blockShiftSize) - 1;
            }
            int endBlockIndex = (_length - 1) >> blockShiftSize;
            int startIndex;
            var startBlock = _blocks[startBlockIndex];
            startIndex = (int)key;
            if (startIndex != 0)
            {
                startIndex -= 1;
            }
            else
            {
                startBlockIndex--;
                startIndex = Mask;
            }
            for (int i = startBlockIndex; i >= 0; i--)
            {
                startBlock = _blocks[i];
                if (startBlock != null)
                {
                    var values = startBlock.Values;
                    if (startIndex >= startBlock.Length)
                    {
                        startIndex = startBlock.Length - 1;
                    }
                    if (startBlock.Indexes != null)
                    {
                        while (startIndex >= 0)
                        {
                            if (values[startIndex] != null)
                            {
                                value = values[startIndex];
                                index = startBlock.Indexes[startIndex];
                                return (((long)i << 32) | (uint)startIndex);
                            }
                            startIndex--;
                        }
                    }
                    else
                    {
                        while (startIndex >= 0)
                        {
                            if (values[startIndex] != null)
                            {
                                value = values[startIndex];
                                index = (i << blockShiftSize) + startIndex;
                                return (((long)i << 32) | (uint)startIndex);
                            }
                            startIndex--;
                        }
                    }
                }
                startIndex = Mask;
            }
            value = default(T);
            index = -1;
            return -1L;
        }
        #endregion

        public bool Equals(SegmentArray<T> other)
        {
            // Equality is identity: two arrays with the same content are not equal.
            return ReferenceEquals(this, other);
        }

        #region [SegmentArrayEnumerator]
        private sealed class SegmentArrayEnumerator : IEnumerator<T>
        {
            // Fields
            private SegmentArray<T> _array;
            /// <summary>
            /// Walks a position range of a SegmentArray, yielding only stored, non-empty slots.
            /// Start and end are split into block index and in-block part, and the cursor is a
            /// block index plus a slot in that block's Values. Changes to the array during
            /// enumeration are not detected, and Current reads the slot directly.
            /// </summary>
            private int _startBlockIndex;
            private int _endBlockIndex;
            private int _startIndex;
            private int _endIndex;
            private int _currentBlockIndex;
            private int _currentIndex;

            public SegmentArrayEnumerator(SegmentArray<T> array, int start, int end)
            {
                Init(array, start, end);
            }
            public SegmentArrayEnumerator()
            {

            }
            public void Init(SegmentArray<T> array, int start, int end)
            {
                if (array != null)
                {
                    _array = array;
                    // An end before the start sets the start block past the table, so the first
                    // MoveNext returns false.
                    _startBlockIndex = (end < start) ? _array._blocks.Length : (start >> ShiftSize);
                    _endBlockIndex = end >> ShiftSize;
                    _startIndex = start & Mask;
                    _endIndex = end & Mask;
                    _currentBlockIndex = -1;
                }
            }

            #region [IEnumerator<T>] members
            public T Current
            {
                get
                {
                    // Reads the slot directly; only meaningful after MoveNext returned true.
                    return _array._blocks[_currentBlockIndex].Values[_currentIndex];
                }
            }

            public int CurrentIndex
            {
                get
                {
                    // The current block index shifted back into position plus the current slot.
                    return (_currentBlockIndex << ShiftSize) + _currentIndex;
                }
            }

            object System.Collections.IEnumerator.Current => _array._blocks[_currentBlockIndex].Values[_currentIndex];

            public void Dispose()
            {
                //Do nothing.
            }

            /// <summary>
            /// The first call places the cursor at the start position and later calls advance one
            /// slot; both then skip missing blocks and empty slots until a stored item within the
            /// end position is found.
            /// </summary>
            public bool MoveNext()
            {
                var blocks = _array._blocks;
                var blockLength = blocks.Length;
                SegmentBlock block;

                //Set _currentBlockIndex
                if (_currentBlockIndex < 0)
                {
                    //at beginning
                    if (_startBlockIndex >= blockLength)
                    {
                        return false;//locate to last block, return false
                    }
                    _currentBlockIndex = _startBlockIndex;
                    block = blocks[_currentBlockIndex];
                    if (block == null)
                    {
                        //skip empty blocks
                        while (_currentBlockIndex < blockLength && blocks[_currentBlockIndex] == null)
                        {
                            _currentBlockIndex++;
                        }
                        _currentIndex = 0;
                    }
                    else if (block.IsDiscreteMode)
                    {
                        // In a discrete block the cursor begins at the slot SearchIndex reports
                        // for _startIndex, or at its insertion point; past the last entry it moves
                        // to the next block.
                        _currentIndex = block.SearchIndex(_startIndex);
                        if (_currentIndex < 0)
                        {
                            _currentIndex = ~_currentIndex;
                            if (_currentIndex >= block.Length)
                            {
                                _currentIndex = 0;
                                _currentBlockIndex++;
                            }
                        }
                    }
                    else
                    {
                        _currentIndex = _startIndex;
                    }
                }
                else
                {
                    if (_currentBlockIndex >= blockLength)
                    {
                        return false;
                    }
                    block = blocks[_currentBlockIndex];
                    _currentIndex++;
                    if ((block == null) || (_currentIndex >= block.Length))
                    {
                        _currentIndex = 0;
                        _currentBlockIndex++;
                    }
                }

                // Loops while the cursor is at or before the end position and inside the table.
                while (((_currentBlockIndex < _endBlockIndex) || ((_currentBlockIndex == _endBlockIndex) && (_currentIndex <= _endIndex))) && (_currentBlockIndex < blockLength))
                {
                    if ((block = blocks[_currentBlockIndex]) == null)
                    {
                        _currentBlockIndex++;
                        _currentIndex = 0;
                        while (_currentBlockIndex < blockLength && (block = blocks[_currentBlockIndex]) == null)
                        {
                            _currentBlockIndex++;
                        }
                        if (_currentBlockIndex >= blockLength)
                        {
                            break;
                        }
                    }
                    //skip empty values
                    if (IsReferenceType)
                    {
                        // Reference types test for null directly; other types use Equals(x, null),
                        // which is false for non-nullable value types.
                        while (((_currentBlockIndex < _endBlockIndex) || ((_currentBlockIndex == _endBlockIndex) && (_currentIndex <= _endIndex))) && (_currentIndex < block.Length) && (block.Values[_currentIndex] == null))
                        {
                            _currentIndex++;
                        }
                    }
                    else
                    {
                        while (((_currentBlockIndex < _endBlockIndex) || ((_currentBlockIndex == _endBlockIndex) && (_currentIndex <= _endIndex))) && (_currentIndex < block.Length) && Equals(block.Values[_currentIndex], null))
                        {
                            _currentIndex++;
                        }
                    }
                    if (_currentIndex < block.Length)
                    {
                        break;
                    }
                    _currentBlockIndex++;
                    _currentIndex = 0;
                    while (_currentBlockIndex < blockLength && blocks[_currentBlockIndex] == null)
                    {
                        _currentBlockIndex++;
                    }
                }

                return (_currentBlockIndex < _endBlockIndex || (_currentBlockIndex == _endBlockIndex && _currentIndex <= _endIndex)) && _currentBlockIndex < blockLength;
            }

            /// <summary>
            /// The next MoveNext starts again from the start position.
            /// </summary>
            public void Reset()
            {
                _currentBlockIndex = -1;
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Store not empty items in each block.
        /// </summary>
        [DebuggerDisplay("Mode: {IsDiscreteMode?\"Discrete\":\"Sequence\", nq}, Block: {BlockIndex} Length: {Length}")]
        private sealed class SegmentBlock
        {
            /// <summary>
            /// Shared zero-length buffer for empty blocks; a block refers to it until its first
            /// item is stored.
            /// </summary>
            static readonly T[] EmptyValues = new T[0];
            // Fields
            public int Offset;
            /// <summary>
            /// In sequence mode, one past the last used local position; in discrete mode, the
            /// number of entries in Indexes and Values.
            /// </summary>
            public int Length;
            /// <summary>
            /// Sorted absolute array indexes of the stored items in discrete mode, parallel to
            /// Values; null in sequence mode. Its allocated length can exceed Length.
            /// </summary>
            public int[] Indexes;
            /// <summary>
            /// Stored items: by local position in sequence mode, or paired with Indexes in discrete
            /// mode. Only the first Length entries are meaningful.
            /// </summary>
            public T[] Values;
            /// <summary>
            /// Slot of the last successful SearchIndex lookup, letting sequential lookups check its
            /// neighbours before a binary search; -1 means none.
            /// </summary>
            [NonSerialized]
            private int _lastFoundIndex;
            #region [Constructors]
            /// <summary>
            /// Used by Clone, which sets every field itself.
            /// </summary>
            private SegmentBlock()
            {
                //DefaultConstructor.
            }
            /// <summary>
            /// Offset is the absolute index of the block's first position; a discrete block starts
            /// with empty Indexes and no cached lookup.
            /// </summary>
            public SegmentBlock(int offset, bool discreteMode)
            {
                this.Values = EmptyValues;
                Offset = offset;
                if (discreteMode)
                {
                    this.Indexes = EmptyArray<int>.Instance;
                    this._lastFoundIndex = -1;
                }
            }
            /// <summary>
            /// Sequence-mode block with no items.
            /// </summary>
            public SegmentBlock(int offset)
            {
                this.Values = EmptyValues;
                this.Offset = offset;
            }
            #endregion

            #region [ElementCount & IsDiscreteMode & SearchIndex]
            public int ElementCount
            {
                get
                {
                    // Every discrete entry counts as one item, even if its value is null.
                    if (IsDiscreteMode)
                    {
                        return Length;
                    }
                    var values = Values;
                    var count = 0;
                    for (int localIndex = 0, blockLength = Length; localIndex < blockLength; localIndex++)
                    {
                        if (values[localIndex] != null)
                        {
                            count++;
                        }
                    }
                    return count;
                }
            }
            //指示block是不是以非同步的方式储存的(DiscreteMode非同步模式)
            internal bool IsDiscreteMode => (Indexes != null);

            /// <summary>
            /// Search TargetIndex of block by a index of the whole matrix.
            /// </summary>
            /// <param name="arrayIndex"></param>
            /// <returns></returns>
            public int SearchIndex(int arrayIndex)
            {
                #region [Check Last found index]
                // Returns the slot holding arrayIndex or, like Array.BinarySearch, the complement
                // of the slot where it would be inserted. Before any binary search it checks the
                // last hit and its neighbours, so steps of one position cost constant time.
                // Example: Indexes [10, 20, 30, 40] with last hit 1: 30 gives 2, and 25 gives -3
                // (insertion point 2).
                if ((_lastFoundIndex >= 0) && (_lastFoundIndex < Length))
                {
                    if (Indexes[_lastFoundIndex] < arrayIndex)
                    {
                        int nextIndex = _lastFoundIndex + 1;
                        if (nextIndex < Length)
                        {
                            //if Index[_lastFound + 1] == arrayIndex
                            if (Indexes[nextIndex] == arrayIndex)
                            {
                                _lastFoundIndex = nextIndex;
                                return nextIndex;
                            }
                            //if Index[_lastFound + 1] < arrayIndex
                            if (Indexes[nextIndex] < arrayIndex)
                            {
                                nextIndex++;
                                // Beyond the next entry, only the part after it is binary
                                // searched.
                                int nextResult = Array.BinarySearch(Indexes, nextIndex, Length - nextIndex, arrayIndex);
                                if (nextResult >= 0)
                                {
                                    _lastFoundIndex = nextResult;
                                }
                                return nextResult;
                            }
                        }
                        return -nextIndex - 1;
                    }
                    if (Indexes[_lastFoundIndex] == arrayIndex)
                    {
                        return _lastFoundIndex;
                    }
                    if (_lastFoundIndex > 0)
                    {
                        int prevIndex = _lastFoundIndex - 1;
                        if (Indexes[prevIndex] == arrayIndex)
                        {
                            _lastFoundIndex = prevIndex;
                            return prevIndex;
                        }
                        // Below the previous entry, only the part before it is searched; prevIndex
                        // 0 means the value is below every entry, so insertion point 0 is returned
                        // as -1.
                        if (Indexes[prevIndex] > arrayIndex)
                        {
                            if (prevIndex > 0)
                            {
                                int prevResult = Array.BinarySearch(Indexes, 0, prevIndex, arrayIndex);
                                if (prevResult >= 0)
                                {
                                    _lastFoundIndex = prevResult;
                                }
                                return prevResult;
                            }
                            return -1;
                        }
                        // Between the previous entry and the last hit: insertion point at the last
                        // hit.
                        return ~_lastFoundIndex;
                    }
                    return -1;
                }
                #endregion

                // Misses leave the cache unchanged.
                int result = Array.BinarySearch(Indexes, 0, Length, arrayIndex);
                if (result >= 0)
                {
                    _lastFoundIndex = result;
                }
                return result;
            }
            #endregion

            /// <summary>
            /// Get item value via an array index.
            /// </summary>
            /// <value>
            /// 
            /// The <see cref="T"/>.
            /// </value>
            /// <param name="arrayIndex">The index in the whole array.</param>
            /// <returns></returns>
            public T this[int arrayIndex]
            {
                get
                {
                    // Sequence mode: positions at or past Length are empty. Discrete mode: a
                    // position without an entry is empty.
                    if (Indexes == null)
                    {
                        var index = arrayIndex & Mask;
                        if (index >= Length)
                        {
                            return INVALID_VALUE;
                        }
                        return Values[index];
                    }
                    else
                    {
                        var index = (Length == 0) ? -1 : SearchIndex(arrayIndex);
                        if (index < 0)
                        {
                            return INVALID_VALUE;
                        }
                        return Values[index];
                    }
                }
                set
                {
                    // Same emptiness test as the array indexer.
                    SetValue(arrayIndex, Equals(value, null), value);
                }
            }

            /// <summary>
            /// Gets a T value in by specified index by reference.
            /// </summary>
            internal ref T GetItemRef(int arrayIndex, out bool available)
            {
                // Returns a reference into Values for a stored position, or to the shared
                // INVALID_VALUE with available false.
                if (Indexes == null)
                {
                    var index = arrayIndex & Mask;
                    if (index >= Length)
                    {
                        available = false;
                        return ref INVALID_VALUE;
                    }
                    available = true;
                    return ref Values[index];
                }
                else
                {
                    var localIndex = (Length == 0) ? -1 : SearchIndex(arrayIndex);
                    if (localIndex < 0)
                    {
                        available = false;
                        return ref INVALID_VALUE;
                    }
                    available = true;
                    return ref Values[localIndex];
                }
            }

            /// <summary>
            /// Sets the value to the specified item index.
            /// </summary>
            /// <param name="arrayIndex">Index of the item.</param>
            /// <param name="isEmptyValue">if set to <c>true</c> [is empty value].</param>
            /// <param name="value">The value.</param>
            internal void SetValue(int arrayIndex, bool isEmptyValue, T value)
            {
                #region [Non-discrete & packed state]
                // Writes or clears one position in either mode; a write landing far past the data
                // may switch the block to discrete mode, and a clear may switch it back to
                // sequence mode or shrink the buffers.
                if (Indexes == null)
                {
                    var index = arrayIndex & Mask;
                    if (isEmptyValue)
                    {
                        #region [packed state and delete state]
                        // Clearing at or past Length has nothing to do.
                        if (index < Length)
                        {
                            //删除值，保持最小的下标范围(range)
                            //Delete the value, make the range is the least.
                            if (index + 1 == Length)
                            {
                                // Clearing the last used position shortens Length past trailing
                                // empty slots; for reference types the freed slots are also
                                // nulled.
                                if (IsReferenceType)
                                {
                                    var blockLength = Length;
                                    --Length;
                                    while (Length > 0 && (null == (Values[Length - 1])))
                                    {
                                        Length--;
                                    }
                                    // clear garbage
                                    Array.Clear(Values, Length, blockLength - Length);
                                }
                                else
                                {
                                    --Length;
                                    while (Length > 0 && (Equals(Values[Length - 1], null)))
                                    {
                                        Length--;
                                    }
                                }
                                // Once at least 16 items remain and they use a quarter of the
                                // buffer or less, the buffer is resized through GrowSize from
                                // twice Length.
                                if (Length >= 0x10 && (Length << 2) <= Values.Length)
                                {
                                    //Donot decrease lenth to small, be a bottom limitation.
                                    Array.Resize(ref Values, ArrayHelper.GrowSize((Length << 1), BlockMaximumItemCount, Values.Length));
                                }
                            }
                            else
                            {
                                // Clearing an earlier position just writes the empty value; Length
                                // is unchanged.
                                Values[index] = value;
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        #region [Packed state and not empty value insertion, but modify state]
                        if (index >= Values.Length)
                        {
                            // A write past the buffer, beyond position 3 in a block other than
                            // block 0, converts to discrete mode when the sparse layout would be
                            // smaller and then retries there. Example for int: 8 items and a write
                            // at position 1,000 weigh 9 × 8 = 72 bytes against 1,001 × 4, so the
                            // block becomes discrete.
                            if (index > 3 && Offset > 0 && ShouldConvertToDiscreteMode(index + 1, Length + 1))
                            {
                                //Add 1 reason is indexed based on zero.
                                TransformToDiscreteMode(Length + 1, 0, 0);
                                SetValue(arrayIndex, isEmptyValue, value);
                                return;
                            }
                            // Otherwise the buffer grows through GrowSize to cover the position,
                            // with the block size as limit.
                            Array.Resize(ref Values, ArrayHelper.GrowSize(index + 1, BlockMaximumItemCount, Values.Length));
                        }
                        Values[index] = value;

                        // Length grows to cover the new position; skipped positions read as empty.
                        if (index >= Length)
                        {
                            Length = (index + 1);
                        }
                        #endregion
                    }
                }
                #endregion
                #region [Discrete state]
                else
                {
                    // Discrete mode: locate the entry for arrayIndex.
                    var index = (Length == 0) ? -1 : SearchIndex(arrayIndex);
                    if (index >= 0)
                    {
                        #region [Discrete State & first find]
                        if (isEmptyValue)
                        {
                            #region [Delete state for non-isEmptyValue insertion.]
                            // Removing the last entry also drops earlier trailing entries whose
                            // value is null.
                            if ((index + 1) == Length)
                            {
                                if (IsReferenceType)
                                {
                                    while (index > 0 && (null == Values[index - 1]))
                                    {
                                        index--;//往前移动，直到前面的值合法
                                    }
                                }
                                else
                                {
                                    while (index > 0 && Equals(Values[index - 1], null))
                                    {
                                        index--;//往前移动，直到前面的值合法
                                    }
                                }
                                Length = index;
                                if (Length > 0)
                                {
                                    // rightCount is the span from the block start to the last
                                    // remaining entry; block 0, or a span dense enough, converts
                                    // back to sequence mode. Example: Offset 16,384 and last index
                                    // 16,390 give 7, and spans of 8 or less always convert.
                                    var rightCount = Indexes[Length - 1] - Offset + 1;
                                    if (ShouldConvertToSequenceMode(rightCount, Length) || Offset == 0)
                                    {
                                        TransformToSequenceMode(rightCount);
                                        return;
                                    }
                                    // Buffers are resized through GrowSize from Length when half
                                    // or more is unused.
                                    if ((Length << 1) <= Values.Length)
                                    {
                                        var capacity2 = ArrayHelper.GrowSize(Length, BlockMaximumItemCount, Values.Length);
                                        Array.Resize(ref Values, capacity2);
                                        Array.Resize(ref Indexes, capacity2);
                                    }
                                }
                            }
                            else
                            {
                                // Clearing an entry before the last keeps the entry and stores the
                                // empty value in it.
                                Values[index] = value;
                            }
                            #endregion
                        }
                        else
                        {
                            #region [Insert value not empty]
                            Values[index] = value;
                            #endregion
                        }
                        #endregion
                    }
                    else if (!isEmptyValue)
                    {
                        #region [Not Discrete of !isEmptyShow & not directly found, but shift]
                        // Insertion point for the new entry.
                        index = ~index;
                        if (Length == Values.Length)
                        {
                            #region [Grow discrete buffers]
                            if (Length > 0)
                            {
                                // Span the block would cover after the insert: from the start to
                                // the existing last index, or to arrayIndex when the new entry
                                // goes at the end. Converting to sequence mode lets the value be
                                // written straight at its local position.
                                var discreteRightCount = ((index < Length) ? Indexes[Length - 1] : arrayIndex) - Offset + 1;
                                if (ShouldConvertToSequenceMode(discreteRightCount, Length + 1) || (Offset == 0))
                                {
                                    TransformToSequenceMode(discreteRightCount);
                                    Values[arrayIndex - Offset] = value;
                                    return;
                                }
                            }

                            // New buffers are sized by GrowSize from Length + 1 with
                            // BlockMaximumDiscreteItemCount as limit, and filled around a one-slot
                            // gap at index.
                            var blockCapacity = ArrayHelper.GrowSize(Length + 1, BlockMaximumDiscreteItemCount, Values.Length);
                            var nIndexes = new int[blockCapacity];
                            var nValues = new T[blockCapacity];

                            //copy the previous items before insert value into Indexes and Values array.
                            if (index > 0)
                            {
                                Array.Copy(Indexes, 0, nIndexes, 0, index);
                                Array.Copy(Values, 0, nValues, 0, index);
                            }
                            if (index < Length)
                            {
                                var tailCount = Length - index;
                                Array.Copy(Indexes, index, nIndexes, index + 1, tailCount);
                                Array.Copy(Values, index, nValues, index + 1, tailCount);
                            }
                            Indexes = nIndexes;
                            Values = nValues;
                            #endregion
                        }
                        else
                        {
                            #region [while without packed indexes and values with overlapped index]
                            // With spare room, entries from index on are shifted up one slot in
                            // place.
                            if (index < Length)
                            {
                                //Copy Overlapped the array items.
                                //something like copy backwards insert.
                                var tailCount = Length - index;
                                Array.Copy(Indexes, index, Indexes, index + 1, tailCount);
                                Array.Copy(Values, index, Values, index + 1, tailCount);
                            }
                            #endregion
                        }
                        // The new entry goes at the insertion point in both arrays, so Indexes
                        // stays sorted.
                        Indexes[index] = arrayIndex;
                        Values[index] = value;

                        //Increase bound
                        Length = Length + 1;
                        #endregion
                    }
                }
                #endregion
            }

            /// <summary>
            /// 状态分析：确认是部分预留区域的添加场景-还是大部分或者整体区域的添加场景
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            internal static bool ShouldConvertToSequenceMode(int arrayCount, int nonEmptyElementCount)
            {
                #region [Reduce Performance Issue]
                //arrayIndex count
                if (arrayCount <= 8)
                {
                    // Spans of 8 positions or fewer always use sequence mode.
                    return true;
                }
                //size of array
                int size = arrayCount * InstanceSize;
                // Sequence mode is chosen when 5 × the discrete size ≥ 4 × the sequence size, i.e.
                // the entries plus their 4-byte indexes take at least 80% of a full buffer.
                // Example for int: 80 items over a span of 100 weigh 640 against 400 bytes, so
                // sequence; 10 items weigh 80, so the block stays discrete.
                var size2 = nonEmptyElementCount * PackedInstanceSize;
                //4 times size2 + size2 >= 4 * size,accumlate not empty items are larger / more
                return (((size2 << 2) + size2) >= (size << 2));
                #endregion
            }

            /// <summary>
            /// 状态分析
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private static bool ShouldConvertToDiscreteMode(int arrayCount, int nonEmptyElementCount)
            {
                #region [Reduce Performance Issue]
                // Discrete mode is never used for spans of 8 or fewer, and otherwise only when 5 ×
                // the discrete size ≤ 4 × the sequence size, the mirror of
                // ShouldConvertToSequenceMode.
                if (arrayCount <= 8)
                {
                    return false;
                }
                int size = arrayCount * InstanceSize;
                var packedSize = nonEmptyElementCount * PackedInstanceSize;
                return (((packedSize << 2) + packedSize) <= (size << 2));
                #endregion
            }

            #region [Fill & Clean (packed and discrete)]

            /// <summary>
            /// Fills the specified value.
            /// </summary>
            /// <param name="index">The index.</param>
            /// <param name="length">The length.</param>
            /// <param name="value">The value.</param>
            public void Fill(int index, int length, T value)
            {
                // offset is the local start and index2 the local end (exclusive) of the fill.
                int offset = index & Mask;
                int index2 = offset + length;
                int blockIndex = index >> ShiftSize;

                // A discrete block is first turned into sequence mode when the fill starts at the
                // block start and reaches past the last entry, or when ShouldConvertToSequenceMode
                // judges the result dense enough.
                if (Indexes != null)
                {
                    //Discrete mode ,pack index.
                    if (offset == 0 && ((Length == 0) || (Indexes[Length - 1] < index + length)))
                    {
                        #region [mode one]
                        //Get the maximum index of these two scenario to Fill.
                        int capacity = (Length == 0) ? index2 : Math.Max(index2, (Indexes[Length - 1] - Offset + 1));
                        TransformToSequenceMode(capacity);
                        #endregion
                    }
                    else
                    {
                        int nonEmptyCount = length;
                        if (Length != 0)
                        {
                            #region [mode two]
                            if ((index > Indexes[0]) || (index2 <= (Indexes[Length - 1] + 1)))
                            {
                                nonEmptyCount += Length;
                            }
                            index2 = Math.Max(index2, (Indexes[Length - 1] + 1));
                            #endregion
                        }
                        if (ShouldConvertToSequenceMode(index2, nonEmptyCount))
                        {
                            TransformToSequenceMode(index2);
                        }
                    }
                }
                // Sequence mode writes the range straight into Values, growing the buffer and
                // Length as needed.
                if (Indexes == null)
                {
                    if (Values.Length < index2)
                    {
                        Array.Resize(ref Values, ArrayHelper.GrowSize(index2, BlockMaximumItemCount, Values.Length));
                    }
                    for (int localIndex = index & Mask; localIndex < index2; localIndex++)
                    {
                        Values[localIndex] = value;
                    }
                    if (index2 > this.Length)
                    {
                        Length = index2;
                    }
                    return;
                }
                else
                {
                    //the relative range
                    index2 = index + length;
                    // Still discrete: each position goes through SetValue, which checks the mode
                    // on every call and so copes with a switch to sequence mode part way through.
                    for (int i = index; i < index2; i++)
                    {
                        this.SetValue(i, false, value);
                    }
                }
            }

            /// <summary>
            /// Clean the specified array start index, starting from array index.
            /// </summary>
            /// <param name="arrayStartIndex"></param>
            /// <param name="length"></param>
            public void Clear(int arrayStartIndex, int length)
            {
                // Removes stored items at absolute positions [arrayStartIndex, arrayStartIndex +
                // length); a block with nothing stored has nothing to do.
                if (Length == 0)
                {
                    return;
                }
                #region [Packed mode]
                if (Indexes == null)
                {
                    // Sequence mode works with the local position.
                    arrayStartIndex -= Offset;
                    if (arrayStartIndex < Length)
                    {
                        var len = Math.Min(length, this.Length - arrayStartIndex);
                        // A range reaching Length truncates the block; for reference types
                        // trailing null slots are trimmed too, and the buffer is shrunk.
                        if (arrayStartIndex + length >= this.Length)
                        {
                            #region [np<clear range>_p]
                            //new Length equal to arrayStartIndex
                            if (IsReferenceType)
                            {
                                Array.Clear(Values, arrayStartIndex, len);
                                while (arrayStartIndex > 0 && null == Values[arrayStartIndex - 1])
                                {
                                    arrayStartIndex--;
                                }
                            }
                            Length = arrayStartIndex;
                            this.Shrink();
                            #endregion
                        }
                        else
                        {
                            #region [Clear range contains note empty items]
                            // A range inside the data, in a block other than block 0, converts to
                            // discrete mode when the remaining items are sparse enough, leaving
                            // out the cleared range while compacting.
                            if (this.Offset > 0 && ShouldConvertToDiscreteMode(this.Values.Length, (this.Length - length/*clear range Length*/)))
                            {
                                TransformToDiscreteMode(this.Length - length/*new count*/, arrayStartIndex, length/*used to ignore the clear range.*/);
                                return;
                            }
                            #endregion
                            // Otherwise the range is reset to default in place.
                            Array.Clear(Values, arrayStartIndex, len);
                        }
                    }
                    #endregion
                }
                else
                {
                    #region [Discrete mode]
                    // Discrete mode: [fIndex, endBoundIndex) is the slot range of entries inside
                    // the cleared positions. Example: Indexes [100, 105, 110, 120] and Clear(104,
                    // 10) remove slots 1 and 2, leaving [100, 120].
                    int fIndex = this.SearchIndex(arrayStartIndex);
                    if (fIndex < 0)
                    {
                        //Find right localIndex
                        fIndex = ~fIndex;
                    }
                    var endBoundIndex = this.SearchIndex(arrayStartIndex + length - 1);
                    if (endBoundIndex < 0)
                    {
                        endBoundIndex = ~endBoundIndex;
                    }
                    else
                    {
                        endBoundIndex++;
                    }
                    if (endBoundIndex > fIndex)
                    {
                        var len = this.Length - endBoundIndex;
                        if (len > 0)
                        {
                            Array.Copy(Indexes, endBoundIndex, Indexes, fIndex, len);
                            Array.Copy(Values, endBoundIndex, Values, fIndex, len);
                        }
                        var removedCount = endBoundIndex - fIndex;
                        this.Length = this.Length - removedCount;
                        #region [Updata packed mode condition]
                        if (this.Length > 0)
                        {
                            var count = Indexes[Length - 1] - Offset + 1;
                            // Block 0 or a dense enough remainder converts to sequence mode.
                            if (Offset == 0 || ShouldConvertToSequenceMode(count, Length))
                            {
                                TransformToSequenceMode(count);
                                return;
                            }
                            if (IsReferenceType)
                            {
                                Array.Clear(Values, this.Length, removedCount);
                            }
                            this.Shrink();
                        }
                        else
                        {
                            // No entries left: the block returns to sequence mode with the shared
                            // empty buffer.
                            this.Indexes = null;
                            Values = EmptyValues;
                        }
                        #endregion
                    }
                    #endregion
                }
            }

            /// <summary>
            /// Shrinks the buffer to deserved length.
            /// </summary>
            public void Shrink()
            {
                // Empty blocks fall back to the shared empty buffers.
                if (Length == 0)
                {
                    if (Indexes != null)
                    {
                        Indexes = EmptyArray<int>.Instance;
                    }
                    Values = EmptyValues;
                    return;
                }

                // Buffers over 4 slots that are less than half used are reduced, to 4 slots when
                // up to 4 items remain.
                if (Values.Length > 4 && (Length << 1) < Values.Length)
                {
                    var capacity = (Length <= 4) ? 4 : ArrayHelper.GrowSize(Length, BlockMaximumItemCount, Values.Length);
                    Array.Resize(ref Values, capacity);
                    if (Indexes != null)
                    {
                        Array.Resize(ref Indexes, capacity);
                    }
                }
            }
            #endregion

            #region [CopyTo]

            public void CopyTo(T[] array, int arrayIndex, int length)
            {
                // Writes length positions from the block start into array at arrayIndex, with
                // default values for positions not stored.
                if (Indexes == null)
                {
                    #region [remove shielding the item from Values array]
                    int lengthToCopy = Math.Min(length, Length);
                    Array.Copy(Values, 0, array, arrayIndex, lengthToCopy);
                    if (lengthToCopy < length)
                    {
                        Array.Clear(array, arrayIndex + Length, (length - lengthToCopy));
                    }
                    #endregion
                }
                else
                {
                    #region [Indexes saved for Values item index in array]
                    // Discrete mode clears the whole range first, then places each entry at
                    // arrayIndex + (index - Offset).
                    Array.Clear(array, arrayIndex, length);

                    arrayIndex -= Offset;
                    for (int index = 0; index < Length; index++)
                    {
                        array[arrayIndex + Indexes[index]] = Values[index];
                    }
                    #endregion
                }
            }

            #endregion

            #region [Copy methods and internal copy methods]
            /// <summary>
            /// Copies the specified segment block to the specified target block.
            /// </summary>
            /// <param name="target">The target.</param>
            /// <param name="fromArrayIndex">The source array index.</param>
            /// <param name="toArrayIndex">The target array index.</param>
            /// <param name="length"></param>
            public void CopyTo(SegmentBlock target, int fromArrayIndex, int toArrayIndex, int length)
            {
                // Copies length positions from absolute fromArrayIndex in this block to absolute
                // toArrayIndex in target, empty positions included, for each combination of source
                // and target mode, possibly switching the target's mode first. When this and
                // target are the same block, such a switch changes the source too and the outer
                // loop starts over. isDiscreteMode is cleared after a switch, so the target's mode
                // changes at most once per call.
                var isDiscreteMode = true;
                while (true)
                {
                    if (this.Indexes == null)
                    {
                        #region [Current Source Block In SequenceMode]
                        //localIndex in source Block.
                        var localIndex = fromArrayIndex - Offset;
                        // The source holds no data from this position on, so the target range is
                        // cleared.
                        if (localIndex >= Length)
                        {
                            //Clean the arrays
                            target.Clear(toArrayIndex, length);
                            return;
                        }
                        #endregion

                        var restart = false;
                        int searchStartIndex = 0;
                        int searchEndIndex = 0;
                        int indexCnt = 0;
                        List<int> indexes = null;
                        while (true)
                        {
                            #region [Current Target Block In SequenceMode]
                            if (target.Indexes == null)
                            {
                                // toArrayIndex becomes local to the target here and is turned back
                                // into an absolute index if the target switches to discrete mode.
                                toArrayIndex -= target.Offset;
                                // A write starting past the target's Length would leave a gap, so
                                // discrete mode is considered for the target.
                                if (isDiscreteMode && (toArrayIndex > target.Length))
                                {
                                    int realLength = target.Length + Math.Min(length, Length);
                                    if (target.Offset > 0 && ShouldConvertToDiscreteMode(toArrayIndex + length, realLength))
                                    {
                                        target.TransformToDiscreteMode(realLength, 0, 0);
                                        //Relocate target index to Discrete Mode
                                        toArrayIndex += target.Offset;
                                        isDiscreteMode = false;
                                        if (ReferenceEquals(this, target))
                                        {
                                            if (target.Length == 0)
                                            {
                                                return;
                                            }
                                            //Source is discrete now, start over.
                                            restart = true;
                                            break;
                                        }
                                    }
                                }

                                if (target.Indexes == null)
                                {
                                    #region [Packed Mode in Copy]
                                    // Both in sequence mode: a direct array copy, growing the
                                    // target buffer to a multiple of 4, e.g. 13 to 16.
                                    var len = Math.Min(length, Length - localIndex);
                                    var targetEnd = toArrayIndex + len;
                                    if (targetEnd > target.Values.Length)
                                    {
                                        //Expand the Buffer
                                        Array.Resize(ref target.Values, ((targetEnd + 3) & -4));
                                    }
                                    Array.Copy(Values, localIndex, target.Values, toArrayIndex, len);
                                    // Length grows to cover the copy; a copy ending inside the
                                    // current Length instead clears target positions the source
                                    // had no data for.
                                    if (target.Length < targetEnd)
                                    {
                                        target.Length = targetEnd;
                                        return;
                                    }
                                    if (len < length && target.Length > targetEnd)
                                    {
                                        int clearCount = length - len;
                                        toArrayIndex = targetEnd;

                                        if ((toArrayIndex + clearCount) > target.Values.Length)
                                        {
                                            clearCount = target.Values.Length - toArrayIndex;
                                            if (clearCount > 0)
                                            {
                                                Array.Clear(target.Values, toArrayIndex, clearCount);
                                            }
                                        }
                                        else
                                        {
                                            Array.Clear(target.Values, toArrayIndex, clearCount);
                                        }
                                    }
                                    return;
                                    #endregion
                                }
                            }
                            #endregion

                            #region [Discrete Mode Handle Concerns.]
                            // Target in discrete mode: [searchStartIndex, searchEndIndex) are the
                            // target slots the copy replaces.
                            if (target.Length > 0)
                            {
                                searchStartIndex = target.SearchIndex(toArrayIndex);
                                if (searchStartIndex < 0)
                                {
                                    searchStartIndex = ~searchStartIndex;
                                }
                                //inclusive
                                searchEndIndex = target.SearchIndex((toArrayIndex + length) - 1);
                                if (searchEndIndex >= 0)
                                {
                                    searchEndIndex++;
                                }
                                else
                                {
                                    searchEndIndex = ~searchEndIndex;
                                }
                            }
                            else
                            {
                                searchStartIndex = 0;
                                searchEndIndex = 0;
                            }
                            // targetCount is the span from the target's Offset to its last
                            // position after the copy, and remainCount the target entries outside
                            // the replaced range.
                            var targetCount = ((target.Length == 0) ? ((toArrayIndex + length) - target.Offset)
                                : (Math.Max(target.Indexes[target.Length - 1], (toArrayIndex + length) - 1) - target.Offset + 1));
                            var remainCount = target.Length - (searchEndIndex - searchStartIndex);

                            if (isDiscreteMode)
                            {
                                // This first check assumes every copied position holds an item;
                                // the second one, after counting the source's stored items, uses
                                // the exact count.
                                if ((target.Offset == 0) || (targetCount == 0) || ((targetCount > 0) && ShouldConvertToSequenceMode(targetCount, (remainCount + length))))
                                {
                                    target.TransformToSequenceMode(targetCount);
                                    isDiscreteMode = false;
                                    continue;
                                }
                            }

                            indexes = new List<int>();
                            var endIndex = Math.Min(localIndex + length, Length);
                            if (IsReferenceType)
                            {
                                for (var i = localIndex; i < endIndex; i++)
                                {
                                    if (Values[i] != null)
                                    {
                                        indexes.Add(i);
                                    }
                                }
                            }
                            else
                            {
                                for (var i = localIndex; i < endIndex; i++)
                                {
                                    if (!Equals(Values[i], null))
                                    {
                                        indexes.Add(i);
                                    }
                                }
                            }
                            //count of non-empty items
                            indexCnt = indexes.Count;

                            if (isDiscreteMode)
                            {
                                if ((target.Offset == 0) || ((targetCount > 0) && ShouldConvertToSequenceMode(targetCount, (remainCount + indexCnt))))
                                {
                                    target.TransformToSequenceMode(targetCount);
                                    isDiscreteMode = false;
                                    continue;
                                }
                            }
                            break;
                            #endregion
                        }
                        if (restart)
                        {
                            continue;
                        }

                        #region [At last ,clone indexes and values]
                        // Resizes the replaced slot range to the number of copied items, then
                        // fills it. indexShift maps a source local position to a target absolute
                        // index; e.g. localIndex 5 and toArrayIndex 32,780 give 32,775, so source
                        // slot 7 becomes 32,782.
                        EnsureInsertionToPacked(target, searchStartIndex, searchEndIndex, indexCnt);
                        if (indexCnt > 0)
                        {
                            int indexShift = toArrayIndex - localIndex;
                            for (int j = 0; j < indexCnt; j++)
                            {
                                int sourceLocalIndex = indexes[j];
                                target.Indexes[searchStartIndex] = sourceLocalIndex + indexShift;
                                target.Values[searchStartIndex] = Values[sourceLocalIndex];
                                searchStartIndex++;
                            }
                        }
                        #endregion
                        return;
                    }

                    #region [Current Source Block In DiscreteMode]
                    // Source in discrete mode: [sourceStart, dorraViod) are its entries inside the
                    // range. Two misses with the same insertion point mean the range holds no
                    // entries, so the target range is only cleared.
                    int sourceStart = SearchIndex(fromArrayIndex);
                    int dorraViod = SearchIndex((fromArrayIndex + length) - 1);
                    if (sourceStart < 0)
                    {
                        if (dorraViod == sourceStart)
                        {
                            if (target.Length > 0)
                            {
                                target.Clear(toArrayIndex, length);
                            }
                            return;
                        }
                        sourceStart = ~sourceStart;
                    }
                    if (dorraViod >= 0)
                    {
                        dorraViod++;
                    }
                    else
                    {
                        dorraViod = ~dorraViod;
                    }
                    int targetStart = 0;
                    int targetEnd2 = 0;
                    int indexDelta = 0;
                    int copyCount = 0;
                    var copyDiscrete = false;
                    do
                    {
                        if (target.Indexes == null)
                        {
                            int targetLocalIndex = toArrayIndex - target.Offset;
                            if (isDiscreteMode && ((target.Length == 0) || (targetLocalIndex > target.Length)))
                            {
                                int newCount = (target.Length + dorraViod) - sourceStart;
                                if ((target.Offset > 0) && ShouldConvertToDiscreteMode(targetLocalIndex + length, newCount))
                                {
                                    target.TransformToDiscreteMode(newCount, 0, 0);
                                    isDiscreteMode = false;
                                }
                            }
                            if (target.Indexes == null)
                            {
                                // Target in sequence mode: each source entry lands at Indexes[i] +
                                // localShift. Example: copying from 16,400 to 32,800 into a target
                                // at offset 32,768 gives localShift -16,368, so index 16,405 goes
                                // to slot 37.
                                int localShift = (toArrayIndex - fromArrayIndex) - target.Offset;
                                //source last index + current offset
                                int newLength = Indexes[dorraViod - 1] + localShift + 1;
                                if (targetLocalIndex < target.Values.Length)
                                {
                                    //clean up Length items from location of local offset.
                                    Array.Clear(target.Values, targetLocalIndex, Math.Min(length, target.Values.Length - targetLocalIndex));
                                }
                                if (target.Values.Length < newLength)
                                {
                                    Array.Resize(ref target.Values, ArrayHelper.GrowSize(newLength, BlockMaximumItemCount, target.Values.Length));
                                }
                                for (int i = sourceStart; i < dorraViod; i++)
                                {
                                    target.Values[Indexes[i] + localShift] = Values[i];
                                }
                                // Length only grows; positions cleared earlier in the range stay
                                // inside it.
                                if (target.Length < newLength)
                                {
                                    target.Length = newLength;
                                }
                                return;
                            }
                        }
                        if (target.Length > 0)
                        {
                            targetStart = target.SearchIndex(toArrayIndex);
                            if (targetStart < 0)
                            {
                                targetStart = ~targetStart;
                            }
                            targetEnd2 = target.SearchIndex((toArrayIndex + length) - 1);
                            if (targetEnd2 >= 0)
                            {
                                targetEnd2++;
                            }
                            else
                            {
                                targetEnd2 = ~targetEnd2;
                            }
                        }
                        else
                        {
                            targetStart = 0;
                            targetEnd2 = 0;
                        }
                        indexDelta = toArrayIndex - fromArrayIndex;
                        copyCount = dorraViod - sourceStart;
                        if (isDiscreteMode && (copyCount > 0))
                        {
                            // lastIndex becomes the span from the target's Offset through its last
                            // position after the copy, used to judge a switch to sequence mode.
                            // For the same block the switch is skipped when it would cover fewer
                            // positions than are already used.
                            int lastIndex = Indexes[dorraViod - 1] + indexDelta;
                            if (targetEnd2 >= target.Length)
                            {
                                if ((targetStart > 0) && (lastIndex < target.Indexes[targetStart - 1]))
                                {
                                    lastIndex = target.Indexes[targetStart - 1];
                                }
                            }
                            else if (lastIndex < target.Indexes[target.Length - 1])
                            {
                                lastIndex = target.Indexes[target.Length - 1];
                            }
                            if (lastIndex > 0)
                            {
                                lastIndex -= target.Offset - 1;
                                int currentCount = (target.Length == 0) ? 0 : (target.Indexes[target.Length - 1] - target.Offset) + 1;
                                int remainCount = target.Length - (targetEnd2 - targetStart);
                                if (((target.Offset == 0) || ShouldConvertToSequenceMode(lastIndex, remainCount + copyCount)) && (!ReferenceEquals(target, this) || (currentCount <= lastIndex)))
                                {
                                    target.TransformToSequenceMode(Math.Max(currentCount, lastIndex));
                                    isDiscreteMode = false;
                                    continue;
                                }
                            }
                        }
                        copyDiscrete = true;
                        break;
                    }
                    while (!ReferenceEquals(this, target));
                    if (!copyDiscrete)
                    {
                        continue;
                    }

                    int replacedCount = targetEnd2 - targetStart;
                    // Distinct blocks, or a same-block move to lower positions with no change in
                    // slot count, copy straight into the target slots.
                    if (!ReferenceEquals(this, target) || ((fromArrayIndex > toArrayIndex) && (replacedCount == copyCount)))
                    {
                        if (replacedCount != copyCount)
                        {
                            EnsureInsertionToPacked(target, targetStart, targetEnd2, copyCount);
                        }
                        Array.Copy(Values, sourceStart, target.Values, targetStart, copyCount);
                        for (int k = sourceStart; k < dorraViod; k++)
                        {
                            target.Indexes[targetStart++] = Indexes[k] + indexDelta;
                        }
                        return;
                    }
                    // Otherwise the source entries are copied out first, because
                    // EnsureInsertionToPacked shifts slots of the same arrays they are read from.
                    int[] destinationArray = new int[copyCount];
                    Array.Copy(Indexes, sourceStart, destinationArray, 0, copyCount);
                    T[] spValues = new T[copyCount];
                    Array.Copy(Values, sourceStart, spValues, 0, copyCount);
                    if (replacedCount != copyCount)
                    {
                        EnsureInsertionToPacked(target, targetStart, targetEnd2, copyCount);
                    }
                    Array.Copy(spValues, 0, target.Values, targetStart, copyCount);
                    for (int m = 0; m < copyCount; m++)
                    {
                        target.Indexes[targetStart++] = destinationArray[m] + indexDelta;
                    }
                    return;
                    #endregion
                }
            }

            private static void EnsureInsertionToPacked(SegmentBlock target, int startTargetIndex, int bottomTargetIndex, int insertCount)
            {
                // Resizes the target slot range [startTargetIndex, bottomTargetIndex) to
                // insertCount slots by shifting the entries after it, growing both buffers when
                // needed and adjusting Length; the slots in the new range are left for the caller
                // to fill. Example: Length 6, range [2, 4) and insertCount 5 move slots 4..5 to
                // 7..8 and make Length 9.
                var rangeCount = bottomTargetIndex - startTargetIndex;
                if (insertCount < rangeCount)
                {
                    var removeCount = rangeCount - insertCount;
                    if (bottomTargetIndex < target.Length)
                    {
                        int tailCount = target.Length - bottomTargetIndex;
                        Array.Copy(target.Indexes, bottomTargetIndex, target.Indexes, startTargetIndex + insertCount, tailCount);
                        Array.Copy(target.Values, bottomTargetIndex, target.Values, startTargetIndex + insertCount, tailCount);
                    }
                    target.Length -= removeCount;
                }
                else if (insertCount > rangeCount)
                {
                    int addCount = insertCount - rangeCount;
                    int maxNeedUpdated = target.Length + addCount;
                    if (target.Indexes.Length < maxNeedUpdated)
                    {
                        Array.Resize(ref target.Indexes, ArrayHelper.GrowSize(maxNeedUpdated, BlockMaximumItemCount, target.Indexes.Length));
                        Array.Resize(ref target.Values, target.Indexes.Length);
                    }
                    if (bottomTargetIndex < target.Length)
                    {
                        var tailCount = target.Length - bottomTargetIndex;
                        Array.Copy(target.Indexes, bottomTargetIndex, target.Indexes, bottomTargetIndex + addCount, tailCount);
                        Array.Copy(target.Values, bottomTargetIndex, target.Values, bottomTargetIndex + addCount, tailCount);
                    }
                    target.Length = maxNeedUpdated;
                }
            }
            #endregion

            #region [Transform To Sequence Mode and TransformToDiscreteMode (packed or discrete ---> packed or discrete)]
            public void TransformToSequenceMode(int capacity)
            {
                // Turns a discrete block into a sequence block whose Length is capacity, placing
                // each entry at Indexes[i] - Offset; an empty block only drops Indexes.
                if (Length == 0)
                {
                    Indexes = null;
                }
                else if (capacity == Length)
                {
                    // When capacity equals the entry count, as when entries fill the positions
                    // from Offset without gaps, Values are already in place; the buffer is only
                    // halved while it stays at least twice Length, then rounded up to a multiple
                    // of 4. Example: a buffer of 64 with Length 5 becomes 8.
                    Indexes = null;
                    if (Values.Length >= (capacity << 1))
                    {
                        capacity = Values.Length;
                        do
                        {
                            capacity = capacity >> 1;
                        } while (capacity >= (Length << 1));
                        capacity = capacity + 3 & -4;
                        Array.Resize(ref Values, capacity);
                    }
                }
                else
                {
                    int capIndex = capacity + 3 & -4;
                    // Otherwise entries are scattered into a new buffer rounded up to a multiple
                    // of 4, e.g. capacity 13 gives 16.
                    T[] values = new T[capIndex];
                    for (int i = 0; i < Length; i++)
                    {
                        values[Indexes[i] - Offset] = Values[i];
                    }
                    Indexes = null;
                    Values = values;
                    Length = capacity;
                }
            }

            public void TransformToDiscreteMode(int capacity, int ignoreIndex, int ignoreCount)
            {
                // Compacts a sequence block's non-empty items into the front of Values and records
                // their absolute positions in Indexes; local positions [ignoreIndex, ignoreIndex +
                // ignoreCount) are skipped as if cleared. Values is reused, since compacting only
                // moves items to lower slots.
                if (Length == 0)
                {
                    Indexes = EmptyArray<int>.Instance;
                }
                else
                {
                    // Indexes starts small and grows on demand, but stops at the Values length
                    // once the grown size would exceed half of it.
                    Indexes = new int[(capacity < 57) ? 4 : ((capacity + 7) >> 3)];
                    int startIndex = (ignoreIndex == 0) ? (ignoreIndex + ignoreCount) : 0;
                    int valueIndex = 0;
                    int i = startIndex;
                    var endIndex = (ignoreCount == 0) ? Length : ignoreIndex;
                    #region [for loop reallocate from certain index to the end]
                    // Leading stored items are already in their compacted slots, so only their
                    // positions are recorded.
                    if (startIndex == 0)
                    {
                        //Values stay in place until the first empty item.
                        for (; i < endIndex && !Equals(Values[i], null); i++)
                        {
                            if (valueIndex >= Indexes.Length)
                            {
                                var newSize = ArrayHelper.GrowSize(valueIndex + 1, BlockMaximumItemCount, Indexes.Length);
                                if ((newSize << 1) > Values.Length)
                                {
                                    newSize = Values.Length;
                                }
                                Array.Resize(ref Indexes, newSize);
                            }
                            Indexes[valueIndex++] = i + Offset;
                        }
                    }
                    // The pass runs up to the skipped range, then resumes after it through Length.
                    // Example: [a, b, null, c, d, e] at offset 16,384 skipping position 3 gives
                    // Indexes 16,384, 16,385, 16,388 and 16,389.
                    while (true)
                    {
                        for (; i < endIndex; i++)
                        {
                            if (!Equals(Values[i], null))
                            {
                                if (valueIndex >= Indexes.Length)
                                {
                                    var newSize = ArrayHelper.GrowSize(valueIndex + 1, BlockMaximumItemCount, Indexes.Length);
                                    if ((newSize << 1) > Values.Length)
                                    {
                                        newSize = Values.Length;
                                    }
                                    Array.Resize(ref Indexes, newSize);
                                }
                                Indexes[valueIndex] = i + Offset;
                                // Indexes and Values pair
                                Values[valueIndex++] = Values[i];
                            }
                        }
                        if (endIndex >= Length)
                        {
                            break;
                        }
                        //continue behind the ignored range
                        i = ignoreIndex + ignoreCount;
                        endIndex = Length;
                    }
                    #endregion
                    // Values is resized to match Indexes, freed reference slots are nulled, and
                    // the search cache is reset since slots moved.
                    if (Indexes.Length != Values.Length)
                    {
                        Array.Resize(ref Values, Indexes.Length);
                    }
                    if (IsReferenceType && (Values.Length > valueIndex))
                    {
                        //clear garbage
                        Array.Clear(Values, valueIndex, (Values.Length - valueIndex));
                    }
                    Length = valueIndex;
                    _lastFoundIndex = -1;
                }
            }
            #endregion

            #region [Clone Function Implementation Area.]
            internal SegmentBlock Clone(int offset)
            {
                // Copies the block to another offset: discrete Indexes are shifted by the offset
                // difference, so moving from 16,384 to 49,152 turns index 16,390 into 49,158.
                var block = new SegmentBlock
                {
                    //The deserved block offset.
                    Offset = offset,
                    Length = Length
                };
                if (Indexes != null)
                {
                    var theDeservedOffset = (offset - Offset);
                    if (theDeservedOffset == 0)
                    {
                        block.Indexes = ArrayHelper.Clone(Indexes, Length);
                    }
                    else
                    {
                        var offsetIndexes = new int[Indexes.Length];
                        for (int i = 0; i < Length; i++)
                        {
                            offsetIndexes[i] = Indexes[i] + theDeservedOffset;
                        }
                        block.Indexes = offsetIndexes;
                    }
                }
                block.Values = ArrayHelper.Clone(Values, Length);
                return block;
            }
            #endregion
        }

    }
}
