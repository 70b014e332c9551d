/*
 * Stores a long, mostly empty array of T as a directory of fixed-size blocks, indexed by
 * arrayIndex >> BlockOffsetBits, and allocates a block only when a non-blank value is written into
 * it. Each block either keeps one slot per position (sequence mode) or keeps sorted absolute
 * indexes next to their values (discrete mode), and it switches between the two by comparing the
 * storage cost of each layout. Reads, writes, Clear, Fill and the search helpers split an index
 * into a block key and an in-block part, and most write paths drop a block from the directory once
 * its Length reaches zero. Copy works block by block: it clones whole blocks when source and
 * destination share an in-block offset, builds each target block from two neighbouring source
 * blocks when they do not, and runs back to front when a range moves right inside one array. The
 * cached data end, _dataLength, is updated where that is cheap and set to -1 otherwise, so that
 * DataLength rescans on its next read.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Represents a one-dimensional array holding sparse data.
    /// </summary>
    /// <typeparam name="T">The type of element in the array.</typeparam>
    /// <remarks>
    /// The elements are kept in blocks of fixed size. A block either stores its values
    /// sequentially (sequence mode) or stores the indexes of its non-empty elements next to
    /// their values (discrete mode), and switches between both modes depending on its density.
    /// Blocks without any element are not allocated at all.
    /// </remarks>
    [System.Diagnostics.DebuggerDisplay(
        "Length: {Length.ToString(\"#,0\"),nq}; " +
        "Data Length: {DataLength.ToString(\"#,0\"),nq}")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class SparseArray<T> : IList<T>, IEquatable<SparseArray<T>>, ICloneable
        where T : IEquatable<T>
    {
        /// <summary>
        /// Returned when no element exists. Its high half is -1, which no block key in the
        /// directory can be.
        /// </summary>
        internal const long INVALID_QUICK_ACCESS_KEY = -1L;

        /// <summary>
        /// Set once per T by the static constructor. ElementSize is the bytes per value and
        /// BlockLength the bytes per discrete entry (a value plus an int index). BlockOffsetBits is
        /// the number of low index bits that address a slot inside a block. DistinctStep is the
        /// number of blocks that cover the non-negative int range.
        /// </summary>
        private static readonly int BlockOffsetBits, ElementSize, BlockLength, DistinctStep;
        /// <summary>
        /// Equals BlockItemLimit - 1. arrayIndex &amp; BlockOffsetMask gives the slot inside a
        /// block, and arrayIndex &gt;&gt; BlockOffsetBits gives the directory key.
        /// </summary>
        private static readonly int BlockOffsetMask;
        /// <summary>
        /// BlockItemLimit is the slot count of one block. DiscreteFillLength is the limit passed to
        /// GrowSize when an insert grows a discrete block's arrays. MaxDiscreteFillLength is the
        /// limit passed when the unaligned forward copy grows the directory.
        /// </summary>
        private static readonly int BlockItemLimit, DiscreteFillLength, MaxDiscreteFillLength;
        /// <summary>
        /// True when Type.GetTypeCode reports String or Object. Those types take the == null paths,
        /// which also clear released storage. Structs that are not primitives report Object as
        /// well.
        /// </summary>
        internal static readonly bool IsReferenceType;
        /// <summary>
        /// Shared fallback that GetItemRef returns by reference when no element exists.
        /// </summary>
        private static T DefaultItem;

        /// <summary>
        /// Block directory indexed by block key. Null entries are unallocated blocks, and the array
        /// can be shorter than the number of blocks that Length spans.
        /// </summary>
        private SparseBlock[] _array;
        /// <summary>
        /// Logical length. It can exceed the stored data, and growing it touches no storage.
        /// </summary>
        internal int _length;

        /// <summary>
        /// One past the last occupied index, or -1 when the end is unknown and DataLength must
        /// rescan the blocks.
        /// </summary>
        [NonSerialized]
        private int _dataLength;

        #region Initialization

        /// <summary>
        /// Worked for an 8-byte T: ElementSize is 8 and BlockLength 12. GetBlockOffsetBits(8)
        /// returns 13, so BlockItemLimit is 8192 and BlockOffsetMask 8191. DiscreteFillLength is
        /// 65536 / 12 = 5461. MaxDiscreteFillLength and DistinctStep both come to 262144
        /// (2147483647 / 8192 + 1 and (2147483647 &gt;&gt; 13) + 1).
        /// </summary>
        static SparseArray()
        {
            ElementSize = GetElementSize();
            BlockLength = ElementSize + 4;
            BlockOffsetBits = GetBlockOffsetBits(ElementSize);

            BlockItemLimit = 1 << BlockOffsetBits;
            BlockOffsetMask = BlockItemLimit - 1;

            TypeCode typeCode = Type.GetTypeCode(typeof(T));
            IsReferenceType = typeCode == TypeCode.String || typeCode == TypeCode.Object;

            // The number of discrete entries whose combined size fits in 65536 bytes.
            DiscreteFillLength = 65536 / BlockLength;

            MaxDiscreteFillLength = int.MaxValue / BlockItemLimit + 1;
            // SetLength compares a 1-based block count with this value to detect a new length that
            // ends in the last block of the int range.
            DistinctStep = int.MaxValue >> BlockOffsetBits;
            DistinctStep++;
            DefaultItem = default(T);
        }

        /// <summary>
        /// Initializes a new empty-area instance of <see cref="SparseArray{T}"/> type.
        /// </summary>
        /// <param name="length">The length of the array to initialize.</param>
        public SparseArray(int length)
        {
            // -1 makes the first DataLength call compute the end, which is 0 while the directory
            // is empty.
            _dataLength = -1;
            _array = EmptyArray<SparseBlock>.Instance;
            _length = length;
        }

        /// <summary>
        /// An array whose Length is int.MaxValue, so any non-negative index fits.
        /// </summary>
        internal SparseArray() : this(int.MaxValue)
        {
        }

        /// <summary>
        /// Doubles length until it passes 65536 and returns one less than the number of doublings,
        /// which is the largest shift for which length &lt;&lt; shift stays at or below 65536. For
        /// 8 it takes 14 doublings to reach 131072, giving 13. For 1 the result is 16, and for 16
        /// it is 12.
        /// </summary>
        private static int GetBlockOffsetBits(int length)
        {
            int result = 0;

            do
            {
                length <<= 1;
                result++;

            } while (length <= 65536);

            return result - 1;
        }

        /// <summary>
        /// Returns the bytes per value for primitive type codes. Other types use GetInstanceSize
        /// when they implement ISizeMeasurable and IntPtr.Size otherwise. The result fixes the
        /// block size through GetBlockOffsetBits.
        /// </summary>
        [System.Diagnostics.Contracts.Pure]
        private static int GetElementSize()
        {
            switch (Type.GetTypeCode(typeof(T)))
            {
                case TypeCode.Boolean:
                case TypeCode.SByte:
                case TypeCode.Byte:
                    return sizeof(sbyte);

                case TypeCode.Char:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                    return sizeof(short);

                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Single:
                    return sizeof(int);

                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Double:
                case TypeCode.DateTime:
                    return sizeof(long);

                case TypeCode.Decimal:
                    return sizeof(decimal);

                default:
                    {
                        var type = typeof(T);
                        if (typeof(ISizeMeasurable).IsAssignableFrom(type))
                        {
                            return default(ISizeMeasurable).GetInstanceSize();
                        }

                        return IntPtr.Size;
                    }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Maps an absolute index to its block. A key past the directory or an unallocated entry
        /// yields null, unless createIfMissing is set. In that case the directory is grown with
        /// ArrayHelper.GrowSize, asking for key + 1 entries, and a new empty block is stored.
        /// </summary>
        private SparseBlock GetBlock(int arrayIndex, bool createIfMissing = false)
        {
            int key = arrayIndex >> BlockOffsetBits;
            var block = key >= _array.Length ? null : _array[key];

            if (createIfMissing && block == null)
            {
                if (key >= _array.Length)
                {
                    Array.Resize(ref _array, ArrayHelper.GrowSize(key + 1, int.MaxValue, _array.Length));
                }

                // A new block starts in discrete mode only outside block 0 and only when the first
                // write lands at slot 4 or later. With 13 offset bits, index 8195 (slot 3 of block
                // 1) starts a sequence block, and 8200 (slot 8) starts a discrete one.
                block = new SparseBlock(key << BlockOffsetBits, key > 0 && !((arrayIndex & BlockOffsetMask) < 4));
                _array[key] = block;
            }

            return block;
        }
        #endregion

        /// <summary>
        /// Appends every stored value whose index lies in [startIndex, endIndex], paired with a
        /// CellReference of the given row and that index. It walks with the int overload of
        /// NextNonEmptyQuickAccessKey and then continues from each returned key with the long
        /// overload, so no lookup is repeated.
        /// </summary>
        internal void GetNonEmptyItems(int row, int startIndex, int endIndex, ref DynamicArray<T> values, ref DynamicArray<CellReference> references)
        {
            T value;
            int flattenIndex;
            // Starts at startIndex - 1 because the search looks strictly after the index it is
            // given.
            long key = NextNonEmptyQuickAccessKey(startIndex - 1, out value, out flattenIndex);
            // Stops at the first hit past endIndex, or when no element is left.
            while (key != INVALID_QUICK_ACCESS_KEY && flattenIndex <= endIndex)
            {
                values.Add(value);
                references.Add(new CellReference(row, flattenIndex));
                key = NextNonEmptyQuickAccessKey(key, out value, out flattenIndex);
            }
        }

        /// <summary>
        /// Packs the block key into the high 32 bits and a Values position into the low 32 bits.
        /// Later reads and writes through the key then need no search.
        /// </summary>
        internal long GetQuickAccessKey(int arrayIndex)
        {
            int key = arrayIndex >> BlockOffsetBits;
            SparseBlock block;
            if (key >= _array.Length || (block = _array[key]) == null)
                return INVALID_QUICK_ACCESS_KEY;

            // In a discrete block the low half is the entry position that SearchIndex returns, not
            // the in-block offset.
            if (block.Indexes != null)
            {
                arrayIndex = block.SearchIndex(arrayIndex);
                if (arrayIndex < 0)
                    return INVALID_QUICK_ACCESS_KEY;

                return ((long)key << 32) | (uint)arrayIndex;
            }

            arrayIndex &= BlockOffsetMask;
            // In a sequence block, a slot past Length has no element. For String and Object types,
            // neither does a null slot.
            if (arrayIndex >= block.Length || (IsReferenceType && _array[key].Values[arrayIndex] == null))
                return INVALID_QUICK_ACCESS_KEY;

            // With 13 offset bits, index 8200 in a sequence block gives the key (1 << 32) | 8.
            return ((long)key << 32) | (uint)arrayIndex;
        }

        /// <summary>
        /// Performs no checks. The key must come from this array, and its block must not have been
        /// dropped or changed mode since the key was made.
        /// </summary>
        internal T GetValueFromQuickAccessKey(long key)
        {
            return _array[(int)(key >> 32)].Values[(uint)key];
        }

        /// <summary>
        /// Clears the element a quick access key points at. Clearing the last used position also
        /// shortens the block, and the cached data end is dropped if it pointed there.
        /// </summary>
        internal void SetNullWithQuickAccessKey(long key)
        {
            int blockKey = (int)(key >> 32);
            SparseBlock block = _array[blockKey];
            int blockStart = blockKey << BlockOffsetBits;

            int position, relativeIndex;
            if (block.Indexes != null)
            {
                // Indexes hold absolute indexes, so OR-ing them with blockStart below leaves them
                // unchanged.
                position = (int)key;
                relativeIndex = block.Indexes[position];
            }
            else
            {
                relativeIndex = (int)key;
                position = relativeIndex;
            }

            // In sequence mode, blockStart | offset is the absolute index.
            int index = blockStart | relativeIndex;
            block.Values[position] = default(T);
            int count = block.Length;

            // Only clearing the last used position shortens the block: it walks back over null
            // slots and drops the whole block when none is left. For a value type the null test
            // never holds, so only that one slot is removed. A cleared inner discrete entry stays
            // in Indexes with a null value, and the search methods skip it.
            if (count == position + 1)
            {
                var data = block.Values;

                while (position != 0 && data[position - 1] == null)
                    position--;

                if (position == 0)
                    _array[blockKey] = null;
                else
                    block.Length = position;
            }

            // Clearing the cached last index makes the end unknown.
            if (_dataLength != -1)
            {
                if (index + 1 == _dataLength)
                    _dataLength = -1;
            }
        }

        /// <summary>
        /// Overwrites an existing slot without searching or allocating. Null goes through
        /// SetNullWithQuickAccessKey so that trailing slots get trimmed.
        /// </summary>
        internal void SetValueWithQuickAccessKey(long key, T value)
        {
            if (value == null)
            {
                SetNullWithQuickAccessKey(key);
                return;
            }

            int blockKey = (int)(key >> 32);
            SparseBlock block = _array[blockKey];
            int blockStart = blockKey << BlockOffsetBits;

            int position, relativeIndex;
            if (block.Indexes != null)
            {
                position = (int)key;
                relativeIndex = block.Indexes[position];
            }
            else
            {
                relativeIndex = (int)key;
                position = relativeIndex;
            }

            int index = blockStart | relativeIndex;
            block.Values[position] = value;

            // A known end only grows here, and an unknown end (-1) stays unknown.
            if (_dataLength != -1 && index >= _dataLength)
                _dataLength = index + 1;
        }

        /// <summary>
        /// Gets or sets the element at the specified <paramref name="arrayIndex"/> position in the <see cref="SparseArray{T}"/> instance.
        /// </summary>
        /// <value>
        /// The element at the specified index in the array.
        /// </value>
        /// <param name="arrayIndex">The zero-based index of the element to get or set.</param>
        public T this[int arrayIndex]
        {
            get
            {
                // Blocks that are missing or past the directory read as default(T).
                int key = arrayIndex >> BlockOffsetBits;
                SparseBlock block;
                if (key >= _array.Length || (block = _array[key]) == null)
                    return default(T);

                return block[arrayIndex];
            }

            set
            {
                // Null counts as blank, so no block is created and the slot is cleared. For a
                // value type T, object.Equals(value, null) is false, so default values are stored
                // like any other value.
                SetValue(arrayIndex, value, object.Equals(value, null));
            }
        }

        /// <summary>
        /// Returns a reference into block storage when the slot is in use. Otherwise exist is false
        /// and the returned reference is the shared DefaultItem.
        /// </summary>
        internal ref T GetItemRef(int arrayIndex, out bool exist)
        {
            int key = arrayIndex >> BlockOffsetBits;
            SparseBlock block;
            if (key >= _array.Length || (block = _array[key]) == null)
            {
                exist = false;
                return ref DefaultItem;
            }

            return ref block.GetItemRef(arrayIndex, out exist);
        }

        /// <summary>
        /// Writes or clears one position. Blank writes never allocate, since a missing block
        /// already reads as empty. A block emptied by the write is removed from the directory. The
        /// cached end is extended by a write past it and dropped when its last position is cleared.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal void SetValue(int arrayIndex, T value, bool blank)
        {
            // Only a non-blank write may create the block.
            var block = GetBlock(arrayIndex, createIfMissing: !blank);
            if (block != null)
            {
                block.SetValue(arrayIndex, blank, value);

                if (blank)
                {
                    // An emptied block is unlinked so that the readers treat it as missing.
                    if (block.Length == 0)
                    {
                        _array[arrayIndex >> BlockOffsetBits] = null;
                    }

                    if (_dataLength != -1 && arrayIndex + 1 == _dataLength)
                    {
                        _dataLength = -1;
                    }
                }
                else if (_dataLength != -1 && arrayIndex >= _dataLength)
                {
                    _dataLength = arrayIndex + 1;
                }
            }
        }

        /// <summary>
        /// Shrinking discards data at or beyond the new length and makes the cached end unknown.
        /// Growing changes only _length.
        /// </summary>
        private void SetLength(int value)
        {
            // Zero drops every block, so nothing needs to be trimmed piece by piece.
            if (value == 0)
            {
                // Length 0 drops all storage, so the cached end becomes 0.
                _array = EmptyArray<SparseBlock>.Instance;
                _dataLength = 0;
            }
            else if (_length > value)
            {
                // Actually max possible index equals Length - 1.
                // But what we need is 1-based number of index here.
                int oldLastBlockNumber = ((_length - 1) >> BlockOffsetBits) + 1;
                // Example with 13 offset bits: shrinking from 20000 to 10000 gives 3 old blocks
                // and 2 new ones. Directory entry 2 is cleared, and Clear(10000, 10000) empties
                // block 1 from 10000 on.
                int lastBlockNumber = ((value - 1) >> BlockOffsetBits) + 1;
                // As a 0-based directory index, lastBlockNumber is the block just after the new
                // last one.
                int blockIndexOfFirstRemoval = lastBlockNumber;
                // Whole blocks past the new last block are unlinked, limited to entries the
                // directory actually has.
                if (oldLastBlockNumber != lastBlockNumber && blockIndexOfFirstRemoval < _array.Length)
                {
                    Array.Clear(_array, blockIndexOfFirstRemoval, Math.Min(oldLastBlockNumber - lastBlockNumber, _array.Length - blockIndexOfFirstRemoval));
                }

                // Free up elements in last item is insufficient to fit in the new length
                if ((value & BlockOffsetMask) != 0)
                {
                    // Only a new length that ends inside a block needs that block's tail cleared.
                    // The count is _length - value, capped by the second expression unless the new
                    // last block is the last block of the int range.
                    Clear(value, lastBlockNumber == DistinctStep ? _length - value : Math.Min((lastBlockNumber << BlockOffsetBits) + BlockOffsetMask, _length - value));
                }

                // Reset existing index if required
                _dataLength = -1;
            }

            // Set last, so that the Clear above still sees the old length.
            _length = value;
        }

        /// <summary>
        /// Clears the content of array as declared in the elements count <paramref name="length"/>
        /// starting from zero-based <paramref name="index"/> set.
        /// </summary>
        /// <param name="index">
        /// The zero-based index to start cleaning the elements.
        /// </param>
        /// <param name="length">
        /// The count of elements to clear from indexed position.
        /// </param>
        /// <remarks>
        /// Blocks that are fully covered by the range are released; partially covered blocks
        /// clear their elements and may change their storage mode.
        /// </remarks>
        public void Clear(int index, int length)
        {
            // Clearing from 0 through at least Length is the same as dropping every block, and it
            // also sets the cached end to 0.
            if (index == 0 && length >= Length)
            {
                Clear();
                return;
            }

            // Works in three parts: a head block the range starts inside, a tail block it ends
            // inside, and whole blocks in between, which are simply unlinked. With 13 offset bits,
            // Clear(8000, 10000) clears 8000..8191 in block 0 and 16384..17999 in block 2, and it
            // nulls directory entry 1.
            int key = index >> BlockOffsetBits;
            int targetIndex = index + length,
                lastIndex = targetIndex - 1,
                last_key = lastIndex >> BlockOffsetBits;

            SparseBlock block;
            if ((index & BlockOffsetMask) != 0)
            {
                block = key >= _array.Length ? null : _array[key];
                if (block != null)
                {
                    // When the range ends in the same block, the full length is passed; otherwise
                    // only the count up to the block end is passed. Both are passed through
                    // Math.Min with _length.
                    block.Clear(index, key == last_key
                        ? Math.Min(_length, length)
                        : Math.Min(_length, BlockItemLimit - (index & BlockOffsetMask)));

                    if (block.Length == 0)
                        _array[key] = null;
                }

                // The head block is done, so key now names the first block that may be covered
                // whole.
                key++;
            }

            if (last_key >= key)
            {
                // A range that ends on a block's last slot covers that block whole, so the block
                // joins the middle run instead of being cleared slot by slot.
                if ((lastIndex & BlockOffsetMask) != BlockOffsetMask)
                {
                    block = last_key >= _array.Length ? null : _array[last_key];
                    if (block != null)
                    {
                        int last = last_key << BlockOffsetBits;
                        block.Clear(last, targetIndex - last);

                        if (block.Length == 0)
                            _array[last_key] = null;
                    }
                }
                else last_key++;

                // Only entries that exist in the directory can be nulled.
                if (last_key > key && key < _array.Length)
                {
                    // Clear rest of middle blocks
                    int count = Math.Min(last_key - key, _array.Length - key);
                    Array.Clear(_array, key, count);
                }
            }

            // Only a clear that covers the cached end makes it unknown. With _dataLength 50,
            // Clear(40, 20) resets it, while Clear(10, 5) does not.
            if (_dataLength >= 0 && index < _dataLength && targetIndex >= _dataLength)
                _dataLength = -1;
        }

        /// <summary>
        /// Completely clears whole elements in all blocks for this instance.
        /// </summary>
        public void Clear()
        {
            // Length is kept; only the storage and the cached end are reset.
            _array = EmptyArray<SparseBlock>.Instance;
            _dataLength = 0;
        }

        /// <summary>
        /// Creates a new instance of <see cref="SparseArray{T}"/> which copies current content into destination as a whole.
        /// The type also may or may not clone all deep elements.
        /// </summary>
        /// <param name="deep">
        /// The value true if deep-cloning (cloning all elements as well, if they are clonable).
        /// </param>
        /// <returns>Returns the converted instance which content is the same as current instance.</returns>
        public SparseArray<T> Clone(bool deep = false)
        {
            // The new array has the same Length and receives copies of the blocks. deep requests
            // element clones where T supports them.
            var result = new SparseArray<T>(_length);
            CopyTo(result, deep);
            return result;
        }

        /// <summary>
        /// The interface clone is always deep.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone(true);
        }

        /// <summary>
        /// Replaces destination's directory with copies of this array's blocks. Each copy keeps the
        /// Offset, mode, Length and entries, with arrays trimmed to Length. When this array has no
        /// directory entries, destination's blocks are left as they are and only the cached end is
        /// copied. destination's Length is never changed.
        /// </summary>
        internal void CopyTo(SparseArray<T> destination, bool deep = false)
        {
            if (_array.Length != 0)
            {
                bool clonable;
                if (deep)
                {
                    // Strings are never cloned per element. A typed ICloneable<T> is preferred
                    // over ICloneable, and other types fall back to sharing their values.
                    if (typeof(string) == typeof(T))
                    {
                        deep = false;
                        clonable = false;
                    }
                    else if (typeof(ICloneable<T>).IsAssignableFrom(typeof(T)))
                    {
                        clonable = true;
                    }
                    else if (typeof(ICloneable).IsAssignableFrom(typeof(T)))
                    {
                        clonable = false;
                    }
                    else
                    {
                        deep = false;
                        clonable = false;
                    }
                }
                else clonable = false;

                var blocks = new SparseBlock[_array.Length];
                for (int index = 0; index < _array.Length; index++)
                {
                    SparseBlock source = _array[index], target;
                    if (source != null)
                    {
                        // Keeping the source block's mode keeps every Values position the same as
                        // in the source.
                        bool discrete = source.Indexes != null;
                        target = new SparseBlock(source.Offset, discrete);

                        int count = source.Length;
                        target.Length = count;

                        if (discrete)
                        {
                            target.Indexes = new int[count];
                            Array.Copy(source.Indexes, 0, target.Indexes, 0, count);
                        }

                        if (deep)
                        {
                            var values = source.Values;
                            var result = new T[count];
                            for (int i = 0; i < result.Length; i++)
                            {
                                if (values[i] != null)
                                {
                                    if (clonable)
                                    {
                                        result[i] = ((ICloneable<T>)values[i]).Clone();
                                    }
                                    else
                                    {
                                        result[i] = (T)((ICloneable)values[i]).Clone();
                                    }
                                }
                            }

                            target.Values = result;
                        }
                        else
                        {
                            target.Values = new T[count];
                            Array.Copy(source.Values, 0, target.Values, 0, count);
                        }

                        blocks[index] = target;
                    }
                }

                destination._array = blocks;
            }

            // The cached end carries over as it is, including -1.
            destination._dataLength = _dataLength;
        }

        /// <summary>
        /// Gets the total length of the <see cref="SparseArray{T}"/>.
        /// </summary>
        /// <value>
        /// The <see cref="SparseArray{T}"/> length.
        /// </value>
        public int Length
        {
            get => _length;
            // Setting the same value does nothing. Otherwise SetLength drops data at or beyond a
            // smaller length.
            set
            {
                if (_length == value)
                    return;

                SetLength(value);
            }
        }

        /// <summary>
        /// The number of blocks spanned by Length, plus one: 20000 with 13 offset bits gives 3.
        /// IndexOf stops its scan there.
        /// </summary>
        private int MaxBlockLength => (_length >> BlockOffsetBits) + 1;

        /// <summary>
        /// Sums the blocks' element counts. Discrete blocks count every entry, including entries
        /// whose value was cleared in place.
        /// </summary>
        internal int ElementCount
        {
            get
            {
                var array = _array;
                int result = 0;
                for (int i = 0; i < array.Length; i++)
                {
                    var block = array[i];
                    if (block != null)
                        result += block.ElementCount;
                }

                return result;
            }
        }

        /// <summary>
        /// Finds the element with the given 0-based rank in index order and returns its absolute
        /// index. remainingIndex drops by one for each element passed, so on failure it holds the
        /// ranks still missing. Discrete blocks count every entry, while sequence blocks count only
        /// non-null slots. Example: block 0 holds slots 0 and 2, and discrete block 1 holds 8200
        /// and 8300. Rank 3 passes both slots of block 0, leaving 1, and returns 8300.
        /// </summary>
        internal bool GetFlattenIndex(ref int remainingIndex, ref T value, out int flattenIndex)
        {
            var blocks = _array;
            foreach (var b in blocks)
            {
                if (b == null)
                    continue;

                if (b.IsDiscreteMode)
                {
                    int count = b.Length;
                    if (remainingIndex < count)
                    {
                        value = b.Values[remainingIndex];
                        // Indexes already hold absolute positions.
                        flattenIndex = b.Indexes[remainingIndex];
                        return true;
                    }

                    remainingIndex -= count;
                    continue;
                }

                var values = b.Values;
                for (int i = 0, count = b.Length; i < count; i++)
                {
                    if (values[i] != null)
                    {
                        if (remainingIndex == 0)
                        {
                            value = values[i];
                            flattenIndex = b.Offset + i;
                            return true;
                        }

                        --remainingIndex;
                    }
                }
            }

            flattenIndex = -1;
            return false;
        }

        /// <summary>
        /// Returns the cached end, or rebuilds it from the last allocated block within Length. A
        /// discrete block ends after its last index, and a sequence block ends at Offset + Length.
        /// With 13 offset bits and a last sequence block 2 of Length 10, the result is 16394.
        /// </summary>
        public int DataLength
        {
            get
            {
                if (_dataLength < 0)
                {
                    var blocks = _array;
                    int length = blocks.Length;
                    if (length != 0)
                    {
                        // Starts at the block holding Length - 1, clamped to the directory, and
                        // walks back past null entries.
                        int index = (_length - 1) >> BlockOffsetBits;
                        if (index >= length)
                            index = length - 1;

                        SparseBlock block = null;

                        while (index >= 0 && (block = blocks[index]) == null)
                            index--;

                        if (index >= 0)
                        {
                            if (block.Indexes != null)
                            {
                                _dataLength = block.Indexes[block.Length - 1] + 1;
                            }
                            else
                            {
                                _dataLength = block.Offset + block.Length;
                            }
                        }
                        else _dataLength = 0;
                    }
                    else _dataLength = 0;
                }

                return _dataLength;
            }
        }

        /// <summary>
        /// Calls to this method are compiled only where the VERIFY symbol is defined. It throws
        /// when no data is stored.
        /// </summary>
        [System.Diagnostics.Conditional("VERIFY")]
        public void CheckIfEmpty()
        {
            if (DataLength == 0)
                throw new System.InvalidOperationException(
                    "SparseArray in SparseMatrix should not be empty at all. Re-check this case.");
        }

        #region IList functions

        /// <summary>
        /// Reports the logical Length, not the number of stored elements.
        /// </summary>
        int ICollection<T>.Count => _length;

        bool ICollection<T>.IsReadOnly => false;

        /// <summary>
        /// Removes count positions at index and shifts later data left. If no data lies after the
        /// removed range, the range is just cleared; otherwise Copy moves the tail down. Lowering
        /// Length then drops the last count positions. Example: with data up to 50 and Length 100,
        /// RemoveRange(10, 5) copies 15..54 to 10..49, because Copy cuts the length to 40. Length
        /// then becomes 95.
        /// </summary>
        public void RemoveRange(int index, int count)
        {
            if (index < DataLength)
            {
                int sourceIndex = index + count;
                if (sourceIndex >= DataLength)
                {
                    Clear(index, count);
                }
                else
                {
                    Copy(this, sourceIndex, this, index, _length - sourceIndex);
                }
            }

            // Length shrinks by count even when index lies past the data.
            Length -= count;
        }

        /// <summary>
        /// Opens blankCount empty positions at index. Length grows first so the shifted data fits.
        /// Data from index on is copied right (Copy runs this back to front), and the opened gap is
        /// then cleared. Example: with Length 100 and data up to 50, InsertRange(10, 3) sets Length
        /// to 103, copies 10..49 to 13..52 and clears 10..12.
        /// </summary>
        public void InsertRange(int index, int blankCount)
        {
            int originalLength = _length;
            Length += blankCount;
            if (index < DataLength)
            {
                Copy(this, index, this, index + blankCount, originalLength - index);
                Clear(index, blankCount);
            }
        }

        /// <summary>
        /// Returns the first absolute index holding value, scanning the allocated blocks in order
        /// up to the blocks that Length spans. For null it returns the first empty position
        /// instead. A missing block, a gap between discrete entries, a null entry or the slot after
        /// a sequence block's Length can supply that position.
        /// </summary>
        public int IndexOf(T value)
        {
            bool blank = object.Equals(value, null);
            int maxBlockLength = Math.Min(_array.Length, MaxBlockLength);
            for (int i = 0; i < maxBlockLength; i++)
            {
                SparseBlock b = _array[i];
                if (b == null)
                {
                    // A missing block is empty from its first slot.
                    if (blank)
                        return i << BlockOffsetBits;

                    continue;
                }

                if (b.Indexes != null)
                {
                    #region Check aligned blocks

                    if (blank)
                    {
                        // p_next tracks the first index not yet known to be occupied, and a gap
                        // shows when the next entry lies beyond it. With entries 8192, 8193 and
                        // 8200, the result is 8194.
                        int p_next = i << BlockOffsetBits;
                        for (int p = 0; p < b.Length; p++)
                        {
                            if (p_next < b.Indexes[p])
                            {
                                return p_next;
                            }

                            if (object.Equals(b.Values[p], null))
                            {
                                return b.Indexes[p];
                            }

                            p_next = b.Indexes[p] + 1;
                        }

                        // After the last entry, a free position exists only when the block has
                        // fewer than BlockItemLimit entries and the position lies inside Length.
                        if (b.Length < BlockItemLimit && p_next < _length)
                        {
                            return p_next;
                        }
                    }
                    else
                    {
                        // Array.IndexOf applies T's default equality over the used entries, and
                        // the entry position then maps back to its absolute index.
                        int p = Array.IndexOf(b.Values, value, 0, b.Length);
                        if (p >= 0)
                        {
                            return b.Indexes[p];
                        }
                    }

                    #endregion Check aligned blocks
                }
                else
                {
                    #region Check forward blocks

                    int p = Array.IndexOf(b.Values, value, 0, b.Length);
                    if (p >= 0)
                    {
                        return (i << BlockOffsetBits) + p;
                    }
                    else if (blank && b.Length < BlockItemLimit)
                    {
                        // Past a sequence block's Length every slot is empty, so the first one is
                        // returned if it is inside Length.
                        p = (i << BlockOffsetBits) + b.Length;
                        if (p < _length)
                        {
                            return p;
                        }
                    }

                    #endregion Check forward blocks
                }
            }

            return -1;
        }

        /// <summary>
        /// Writes value to every position in [index, index + length), and null clears the range
        /// instead. A partial first block and a partial last block go through SparseBlock.Fill.
        /// Each whole block in between is replaced by a new full sequence block, discarding what it
        /// held. With 13 offset bits, Fill(8000, 20000, v) fills 8000..8191 in block 0, replaces
        /// blocks 1 and 2, and fills 24576..27999 in block 3.
        /// </summary>
        public void Fill(int index, int length, T value)
        {
            if (object.Equals(value, null))
            {
                Clear(index, length);
                return;
            }

            int count = index + length;
            SparseBlock block;
            // One past the last block key the range touches. The directory is grown once, up
            // front, so the loops below can index it directly.
            int last_index = ((index + length - 1) >> BlockOffsetBits) + 1;
            if (last_index > _array.Length)
            {
                Array.Resize(ref _array, ArrayHelper.GrowSize(last_index, int.MaxValue, _array.Length));
            }

            // A known end can only grow to the range end, and -1 stays unknown.
            if (_dataLength >= 0 && _dataLength < count)
            {
                _dataLength = count;
            }

            // upto is the in-block offset of index. A non-zero value means the range starts inside
            // a block.
            int upto = index & BlockOffsetMask;
            if (upto > 0)
            {
                upto = Math.Min(BlockItemLimit - upto, length);

                block = GetBlock(index, createIfMissing: true);
                block.Fill(index, upto, value);

                length -= upto;
                if (length == 0)
                    return;

                index += upto;
            }

            if (length >= BlockItemLimit)
            {
                // count is reused here as the block key of the first whole block.
                count = index >> BlockOffsetBits;
                block = new SparseBlock(index, false)
                {
                    Values = new T[BlockItemLimit],
                    Length = BlockItemLimit,
                };

                for (int i = 0; i < BlockItemLimit; i++)
                {
                    block.Values[i] = value;
                }

                _array[count] = block;
                length -= BlockItemLimit;
                index += BlockItemLimit;

                while (length >= BlockItemLimit)
                {
                    count++;

                    var target = new SparseBlock(index, false)
                    {
                        Values = new T[BlockItemLimit],
                        Length = BlockItemLimit,
                    };

                    Array.Copy(block.Values, 0, target.Values, 0, BlockItemLimit); // faster
                    _array[count] = target;

                    length -= BlockItemLimit;
                    index += BlockItemLimit;
                }
            }

            if (length > 0)
            {
                block = GetBlock(index, createIfMissing: true);
                block.Fill(index, length, value);
            }
        }

        /// <summary>
        /// Copies length positions from source to destination, empty positions included, so the
        /// destination range ends up equal to the source range. The split depends on block
        /// alignment: equal in-block offsets let whole blocks be cloned, and otherwise each target
        /// block is built from two adjacent source blocks. A copy to a higher index inside one
        /// array runs back to front, so a source position is read before it is overwritten.
        /// </summary>
        public static void Copy(SparseArray<T> source, int sourceIndex, SparseArray<T> destination, int destinationIndex, int length)
        {
            int targetIndex = destinationIndex + length;
            // Read once. The self-copy trimming and the early clear below both use this value.
            int dataLength = source.DataLength;

            #region Precheck-targetIndex-related conditions

            // Inside one array, positions past the data are empty on both sides, so length is cut
            // down to the positions that can still change.
            if (source == destination)
            {
                if (sourceIndex == destinationIndex)
                {
                    // Nothing to copy since self copy to self
                    return;
                }

                if (sourceIndex < destinationIndex)
                {
                    var srcIndex = destinationIndex + length;
                    // Shift right: only the source data up to the data end needs moving, since
                    // everything after destinationIndex + count was already empty. With data up to
                    // 50, InsertRange(10, 3) cuts 90 to 40.
                    if (srcIndex > dataLength)
                    {
                        int count = dataLength - sourceIndex;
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
                    // Shift left: the destination must still reach the data end, so the vacated
                    // tail is filled with empties read from the source. With data up to 50,
                    // Copy(this, 15, this, 10, 85) cuts to 40 and writes empties at 45..49.
                    var srcIndex = sourceIndex + length;
                    if (srcIndex > dataLength)
                    {
                        int count = dataLength - destinationIndex;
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

            // Nothing is left to read, so the destination range only needs clearing.
            if (sourceIndex >= dataLength)
            {
                destination.Clear(destinationIndex, length);
                return;
            }

            #endregion

            int firstStep = BlockItemLimit;
            int FirstStepMask = BlockOffsetMask;

            // destinationBlockAlignOffset holds the source's in-block offset, and
            // sourceBlockAlignOffset holds the destination's.
            int destinationBlockAlignOffset = sourceIndex & FirstStepMask;
            int sourceBlockAlignOffset = destinationIndex & FirstStepMask;
            // False only for a copy to a higher index inside one array, which has to run from the
            // end.
            bool sourceBlockOrder = sourceIndex >= destinationIndex || !(source == destination);

            #region Copy targets in the same aligned offset

            // Same in-block offset: each source block maps onto exactly one destination block, so
            // whole blocks can be cloned with Clone(newOffset).
            if (destinationBlockAlignOffset == sourceBlockAlignOffset)
            {
                bool finished = false;

                #region Processing for start

                // blockLen reaches the first block boundary or the end of the range, whichever
                // comes first.
                int blockLen = Math.Min(length, firstStep - destinationBlockAlignOffset);
                if (sourceBlockOrder || length == blockLen)
                {
                    // A forward copy that starts on a boundary leaves its first block to the
                    // cloning loop. A backward copy gets here only when the whole range fits in
                    // one block.
                    if (!sourceBlockOrder || destinationBlockAlignOffset > 0)
                    {
                        CopyInternal(source, sourceIndex, destination, destinationIndex, blockLen);
                        if (length == blockLen)
                        {
                            finished = true;
                        }
                        else
                        {
                            destinationIndex += blockLen;
                            sourceIndex += blockLen;
                            length -= blockLen;
                        }
                    }
                }
                else
                {
                    // With backward copying, the trailing partial block is copied first.
                    blockLen = (sourceIndex + length) & FirstStepMask;

                    // Example with 13 offset bits: sourceIndex 100 and length 20000 end at 20100.
                    // The 3716 positions from 16384 are copied first, leaving 16284.
                    if (blockLen > 0)
                    {
                        int srcPos = length - blockLen;
                        CopyInternal(source, sourceIndex + srcPos, destination, destinationIndex + srcPos, blockLen);
                        length -= blockLen;
                    }
                }

                #endregion

                if (!finished)
                {
                    #region Processing for loop

                    // Clones block by block. A missing source block nulls the destination entry,
                    // which discards that destination block's data.
                    if (sourceBlockOrder)
                    {
                        int src_done_key = sourceIndex >> BlockOffsetBits;
                        int dst_done_key = destinationIndex >> BlockOffsetBits;

                        while (length >= firstStep)
                        {
                            var b = src_done_key >= source._array.Length
                                ? null
                                : source._array[src_done_key];
                            src_done_key++;

                            if (b == null)
                            {
                                if (dst_done_key < destination._array.Length)
                                {
                                    destination._array[dst_done_key] = null;
                                }
                            }
                            else
                            {
                                if (dst_done_key >= destination._array.Length)
                                {
                                    Array.Resize(ref destination._array, ArrayHelper.GrowSize(
                                                    dst_done_key + 1, int.MaxValue, destination._array.Length));
                                }

                                // Clone rewrites discrete indexes for the new offset.
                                destination._array[dst_done_key] = b.Clone(dst_done_key << BlockOffsetBits);
                            }

                            dst_done_key++;
                            length -= firstStep;
                            sourceIndex += firstStep;
                            destinationIndex += firstStep;
                        }
                    }
                    else
                    {
                        // The backward loop starts at the block holding the last remaining
                        // position. Continuing the example with destination 8292: source block 1
                        // is cloned to destination block 2. The 8092 positions left from 100 are
                        // then copied to 8292 by the final call, which uses the original indexes.
                        int src_done_key = (sourceIndex + length - 1) >> BlockOffsetBits;
                        int dst_done_key = (destinationIndex + length - 1) >> BlockOffsetBits;

                        while (length >= firstStep)
                        {
                            var b = src_done_key >= source._array.Length
                                ? null
                                : source._array[src_done_key];
                            src_done_key--;

                            if (b == null)
                            {
                                if (dst_done_key < destination._array.Length)
                                {
                                    destination._array[dst_done_key] = null;
                                }
                            }
                            else
                            {
                                if (dst_done_key >= destination._array.Length)
                                {
                                    Array.Resize(ref destination._array, ArrayHelper.GrowSize(
                                                    dst_done_key + 1, int.MaxValue, destination._array.Length));
                                }

                                destination._array[dst_done_key] = b.Clone(dst_done_key << BlockOffsetBits);
                            }

                            dst_done_key--;
                            length -= firstStep;
                        }
                    }

                    #endregion

                    #region Processing for end

                    if (length > 0)
                    {
                        // The remaining data now just fit in block
                        CopyInternal(source, sourceIndex, destination, destinationIndex, length);
                    }

                    #endregion
                }
            }

            #endregion

            #region Forward copy with different block-align offsets

            else if (sourceBlockOrder)
            {
                bool finished = false;

                #region Processing for start

                // Forward copy with different offsets. The start is cut so that each CopyInternal
                // piece stays inside one source block and one destination block. If the source
                // reaches its boundary first, that piece goes first, followed by a piece up to the
                // destination boundary. Afterwards the destination is block-aligned and the source
                // is not.
                if (destinationBlockAlignOffset > sourceBlockAlignOffset)
                {
                    int blockLen = Math.Min(length, firstStep - destinationBlockAlignOffset);

                    CopyInternal(source, sourceIndex, destination, destinationIndex, blockLen);
                    if (length == blockLen)
                    {
                        finished = true;
                    }
                    else
                    {
                        destinationIndex += blockLen;
                        sourceIndex += blockLen;
                        // The destination's in-block offset after the first piece. The second
                        // piece runs from there to the destination's block boundary.
                        sourceBlockAlignOffset = destinationIndex & FirstStepMask;
                        length -= blockLen;
                    }
                }

                if (!finished)
                {
                    int blen = Math.Min(length, firstStep - sourceBlockAlignOffset);
                    CopyInternal(source, sourceIndex, destination, destinationIndex, blen);
                    if (length != blen)
                    {
                        destinationIndex += blen;
                        sourceIndex += blen;
                        length -= blen;

                        #endregion Processing for start

                        #region Processing for loop

                        // Each whole destination block now takes the tail of one source block and
                        // the head of the next, joined by the ref overload of CopyInternal. The
                        // loop stops early once the source is past its data.
                        int endKey = destinationIndex >> BlockOffsetBits;

                        int blocksLength = destination._array.Length;
                        for (; length >= firstStep && sourceIndex < dataLength; length -= firstStep)
                        {
                            if (endKey >= blocksLength)
                            {
                                // MaxDiscreteFillLength is the limit GrowSize is given here.
                                Array.Resize(ref destination._array, ArrayHelper.GrowSize(endKey + 1, MaxDiscreteFillLength, blocksLength));
                            }

                            // The ref points at the directory entry, so CopyInternal can replace
                            // it, create it or null it.
                            CopyInternal(source, sourceIndex, ref destination._array[endKey], endKey << BlockOffsetBits, true);

                            endKey++;
                            sourceIndex += firstStep;
                            destinationIndex += firstStep;
                        }

                        #endregion

                        #region Processing for end

                        if (sourceIndex < dataLength)
                        {
                            if (length > 0)
                            {
                                // The remaining data now just fit in block
                                CopyInternal(source, sourceIndex, destination, destinationIndex, length);
                            }
                        }
                        else
                        {
                            // The source has no more data, so the rest of the target range becomes empty.
                            destination.Clear(destinationIndex, length);
                        }

                        #endregion Processing for end
                    }
                }
            }

            #endregion

            #region Backward copy with different block-align offsets

            else
            {
                bool finished = false;

                #region Processing for start

                // Backward copy with different offsets works downward from the exclusive ends. If
                // the source's end offset is non-zero and below the target's, the source's partial
                // last block is copied first. A second piece then brings the target end down to a
                // block boundary, and each piece stays inside one block on each side.
                int lastSourceIndex = sourceIndex + length;
                int lastTargetIndex = destinationIndex + length;
                int lastSourceAlignOffset = lastSourceIndex & FirstStepMask;
                int lastTargetAlignOffset = lastTargetIndex & FirstStepMask;
                int blockLen;

                if (lastTargetAlignOffset > 0)
                {
                    if (lastSourceAlignOffset > 0 && lastSourceAlignOffset < lastTargetAlignOffset)
                    {
                        blockLen = Math.Min(length, lastSourceAlignOffset);
                        // This piece ends the source's last block. Its end offset is below the
                        // target's, so the piece also fits in the target's last block.
                        CopyInternal(source, lastSourceIndex - blockLen, destination, lastTargetIndex - blockLen, blockLen);
                        if (length == blockLen)
                        {
                            finished = true;
                        }
                        else
                        {
                            lastSourceIndex -= blockLen;
                            lastTargetIndex -= blockLen;
                            lastTargetAlignOffset = lastTargetIndex & FirstStepMask;
                            length -= blockLen;
                        }
                    }

                    if (!finished && lastTargetAlignOffset > 0)
                    {
                        blockLen = Math.Min(length, lastTargetAlignOffset);
                        // Brings the target end down to a block boundary. The source side of this
                        // piece stays inside one source block.
                        CopyInternal(source, lastSourceIndex - blockLen, destination, lastTargetIndex - blockLen, blockLen);
                        if (length == blockLen)
                        {
                            finished = true;
                        }
                        else
                        {
                            lastSourceIndex -= blockLen;
                            lastTargetIndex -= blockLen;
                            length -= blockLen;
                        }
                    }
                }
                #endregion Processing for start

                if (!finished)
                {
                    #region Processing for loop

                    // The key of the target block just below the aligned end. Each pass fills it
                    // from source positions [lastSourceIndex - BlockItemLimit, lastSourceIndex),
                    // which span two source blocks.
                    int targetLastBlockIndex = (lastTargetIndex >> BlockOffsetBits) - 1;

                    for (; length >= firstStep; length -= firstStep)
                    {
                        if (targetLastBlockIndex < destination._array.Length)
                        {
                            // The ref lets the existing directory entry be replaced or nulled.
                            CopyInternal(source, lastSourceIndex - firstStep, ref destination._array[targetLastBlockIndex], targetLastBlockIndex << BlockOffsetBits, false);
                        }
                        else
                        {
                            // A target block past the directory is built separately. It is
                            // attached, after the directory grows, only if it received data.
                            SparseBlock block = null;
                            CopyInternal(source, lastSourceIndex - firstStep, ref block, targetLastBlockIndex << BlockOffsetBits, false);
                            if (block != null)
                            {
                                Array.Resize(ref destination._array, ArrayHelper.GrowSize(
                                    targetLastBlockIndex + 1, int.MaxValue, destination._array.Length));

                                destination._array[targetLastBlockIndex] = block;
                            }
                        }

                        targetLastBlockIndex--;
                        lastSourceIndex -= firstStep;
                    }

                    #endregion

                    #region Processing for end

                    // The leading remainder starts at the original indexes, which this branch
                    // never advances.
                    if (length > 0)
                    {
                        // The remaining data now just fit in block
                        CopyInternal(source, sourceIndex, destination, destinationIndex, length);
                    }

                    #endregion
                }
            }

            #endregion

            // The copy may have emptied the destination's tail, so a known end at or before the
            // copy end is discarded.
            if (destination._dataLength >= 0 && (targetIndex >= destination._dataLength))
                destination._dataLength = -1;
        }

        /// <summary>
        /// Rebuilds one whole target block, starting at targetIndex, from the BlockItemLimit source
        /// positions that begin at sourceIndex. The part up to the end of source1 fills the front
        /// of the target, and the head of source2 fills the rest. With 13 offset bits and
        /// sourceIndex 9000, separator is 808: target slots 0..7383 come from 9000..16383 and slots
        /// 7384..8191 from 16384..17191. A missing source block clears its half, and an empty
        /// target is returned through the ref as null.
        /// </summary>
        private static void CopyInternal(SparseArray<T> source, int sourceIndex, ref SparseBlock target, int targetIndex, bool alignWithDorraViod)
        {
            int blockOffset = sourceIndex >> BlockOffsetBits;
            SparseBlock source1 = blockOffset < source._array.Length ? source._array[blockOffset] : null;
            blockOffset++;
            SparseBlock source2 = blockOffset < source._array.Length ? source._array[blockOffset] : null;
            if (source1 == null)
            {
                if (source2 == null)
                {
                    target = null; // Nothing had to copy
                    return;
                }

                int separator = sourceIndex & BlockOffsetMask;
                int dataLength = BlockItemLimit - separator;

                // alignWithDorraViod is true from the forward loop and false from the backward
                // loop, and the two settings write the target's halves in opposite order.
                if (alignWithDorraViod)
                {
                    #region Clearing

                    if (target != null)
                        target.Clear(targetIndex, dataLength);
                    else
                        target = new SparseBlock(targetIndex);

                    // source2's first separator slots go after the first dataLength slots of the
                    // target.
                    source2.CopyTo(target, sourceIndex + dataLength, targetIndex + dataLength, separator);

                    #endregion
                }
                else
                {
                    if (target != null)
                    {
                        source2.CopyTo(target, sourceIndex + dataLength, targetIndex + dataLength, separator);
                        if (target.Length > 0)
                        {
                            // Clear copied area after copying anyway
                            target.Clear(targetIndex, dataLength);
                        }
                    }
                    else
                    {
                        target = new SparseBlock(targetIndex);
                        source2.CopyTo(target, sourceIndex + dataLength, targetIndex + dataLength, separator);
                    }
                }
            }
            else
            {
                int separator = sourceIndex & BlockOffsetMask;
                int dataLength = BlockItemLimit - separator;

                if (source2 == null)
                {
                    #region Borderline-aligned source

                    if (target == null)
                    {
                        target = new SparseBlock(targetIndex);
                        source1.CopyTo(target, sourceIndex, targetIndex, dataLength);
                    }
                    else if (alignWithDorraViod)
                    {
                        source1.CopyTo(target, sourceIndex, targetIndex, dataLength);
                        if (target.Length > 0)
                        {
                            target.Clear(targetIndex + dataLength, separator);
                        }
                    }
                    else
                    {
                        target.Clear(targetIndex + dataLength, separator);
                        source1.CopyTo(target, sourceIndex, targetIndex, dataLength);
                    }

                    #endregion
                }
                else
                {
                    #region Back to normal

                    if (target == null)
                    {
                        target = new SparseBlock(targetIndex);
                    }

                    if (alignWithDorraViod)
                    {
                        source1.CopyTo(target, sourceIndex, targetIndex, dataLength);
                        source2.CopyTo(target, source2.Offset, targetIndex + dataLength, separator);
                    }
                    else
                    {
                        source2.CopyTo(target, source2.Offset, targetIndex + dataLength, separator);
                        source1.CopyTo(target, sourceIndex, targetIndex, dataLength);
                    }

                    #endregion
                }
            }

            // An emptied target becomes null, so a directory entry passed by ref is released.
            if (target.Length == 0)
                target = null;
        }

        /// <summary>
        /// Copies a piece that lies inside one source block and one destination block, as the
        /// callers in Copy arrange. A present source block is copied with SparseBlock.CopyTo, and
        /// the target block is created if needed. A missing source block only clears the range in
        /// an existing target block, so empty data never allocates a block.
        /// </summary>
        private static void CopyInternal(SparseArray<T> source, int sourceIndex, SparseArray<T> destination, int targetIndex, int length)
        {
            var sourceBlock = source.GetBlock(sourceIndex);
            if (sourceBlock != null)
            {
                var targetBlock = destination.GetBlock(targetIndex, createIfMissing: true);

                sourceBlock.CopyTo(targetBlock, sourceIndex, targetIndex, length);
                if (targetBlock.Length == 0)
                {
                    destination._array[targetIndex >> BlockOffsetBits] = null;
                }
            }
            else
            {
                var block = destination.GetBlock(targetIndex);
                if (block != null)
                {
                    // Just clear with copy count.
                    block.Clear(targetIndex, length);
                    if (block.Length == 0)
                    {
                        destination._array[targetIndex >> BlockOffsetBits] = null;
                    }
                }
            }
        }

        #region Copy 

        /// <summary>
        /// Copies like Copy, then clears the source positions the copy did not overwrite. Inside
        /// one array, Move(10 to 15, length 10) clears 10..14, and Move(15 to 10, length 10) clears
        /// 20..24. Equal indexes do nothing.
        /// </summary>
        public static void Move(SparseArray<T> source, int sourceIndex, SparseArray<T> destination, int destinationIndex, int length)
        {
            if (source != destination)
            {
                Copy(source, sourceIndex, destination, destinationIndex, length);
                // For different arrays the whole source range is cleared after copying.
                source.Clear(sourceIndex, length);
            }
            else if (sourceIndex < destinationIndex)
            {
                Copy(source, sourceIndex, destination, destinationIndex, length);
                // Moving right overwrites the overlap, so only the part before destinationIndex is
                // cleared.
                source.Clear(sourceIndex, Math.Min(length, destinationIndex - sourceIndex));
            }
            else if (sourceIndex > destinationIndex)
            {
                int remoteIndex0 = sourceIndex + length;
                Copy(source, sourceIndex, destination, destinationIndex, length);
                int remoteIndex1 = Math.Max(destinationIndex + length, sourceIndex);
                // Moving left clears from the end of the written range, or from sourceIndex if
                // that is later, up to the old range end.
                source.Clear(remoteIndex1, remoteIndex0 - remoteIndex1);
            }
        }

        /// <summary>
        /// Exchanges two ranges through a temporary array whose Length is length.
        /// </summary>
        public static void Swap(SparseArray<T> source, int sourceIndex, SparseArray<T> target, int targetIndex, int length)
        {
            var buffer = new SparseArray<T>(length);

            int sourceOffset = sourceIndex + length, removeOffset = targetIndex + length;

            #region SourceMove/TargetMove/DifferentMove

            // Ranges in different arrays, or ranges that do not overlap, go through the buffer in
            // three full copies. Overlapping ranges with equal indexes match neither branch below
            // and change nothing.
            if (source != target
                || sourceIndex >= removeOffset || targetIndex >= sourceOffset)
            {
                Copy(source, sourceIndex, buffer, 0, length);
                Copy(target, targetIndex, source, sourceIndex, length);
                Copy(buffer, 0, target, targetIndex, length);
                return;
            }

            // For overlapping ranges, only as many positions as the indexes differ by are
            // buffered. With sourceIndex 0, targetIndex 3 and length 5, old 2..4 is saved, old
            // 3..7 goes to 0..4, and the saved values go to 5..7.
            if (sourceIndex < targetIndex)
            {
                int count = removeOffset - sourceOffset;

                Copy(source, sourceOffset - count, buffer, 0, count);
                Copy(target, targetIndex, source, sourceIndex, length);
                Copy(buffer, 0, target, removeOffset - count, count);
                return;
            }
            else if (sourceIndex > targetIndex)
            {
                // With sourceIndex 3, targetIndex 0 and length 5, old 3..5 is saved, old 0..4 goes
                // to 3..7, and the saved values go to 0..2.
                int count = sourceIndex - targetIndex;

                Copy(source, sourceIndex, buffer, 0, count);
                Copy(target, targetIndex, source, sourceIndex, length);
                Copy(buffer, 0, target, targetIndex, count);
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Opens one blank position and writes the item there. A null item leaves the position
        /// empty.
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
        /// Length grows by one without SetLength, which is enough because growing touches no
        /// storage. The item is then written at the new last position.
        /// </summary>
        void ICollection<T>.Add(T item)
        {
            _length++;
            this[_length - 1] = item;
        }

        /// <summary>
        /// Contains(null) looks for any empty position, through IndexOf's blank search.
        /// </summary>
        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        /// <summary>
        /// Copies Length positions, so array needs room for Length elements from arrayIndex. Empty
        /// positions are written as default(T).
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
        /// Writes positions startIndex..startIndex + length - 1 into array from arrayIndex, with
        /// default(T) for empty positions. It copies the rest of the start block element by element
        /// through the block indexer, then whole blocks with SparseBlock.CopyTo or Array.Clear,
        /// then the final partial block. With 13 offset bits, startIndex 8000 and length 20000 copy
        /// 192 elements, whole blocks 1 and 2, and 3424 elements of block 3.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex, int length, int startIndex)
        {
            if (_length > 0)
            {
                int last_key = startIndex >> BlockOffsetBits;

                if ((startIndex & BlockOffsetMask) != 0)
                {
                    // The number of positions from startIndex to the end of its block, or fewer if
                    // length ends first.
                    int count = Math.Min((startIndex & BlockOffsetMask) + length, BlockItemLimit)
                        - (startIndex & BlockOffsetMask);

                    if (last_key < _array.Length && _array[last_key] != null)
                        for (int i = 0; i < count; i++)
                            array[arrayIndex + i] = _array[last_key][startIndex + i];
                    else
                        Array.Clear(array, arrayIndex, count);

                    // The next block key now starts on a block boundary.
                    arrayIndex += count;
                    length -= count;
                    last_key++;
                }

                if (length != 0)
                {
                    // end_key is the block after the last whole block. Whole blocks past the
                    // directory are cleared in one Array.Clear below.
                    int end_key = last_key + (length >> BlockOffsetBits);
                    int len = BlockItemLimit;
                    int array_len = Math.Min(_array.Length, end_key);
                    for (int key = last_key; key < array_len; key++)
                    {
                        var block = _array[key];
                        if (block != null)
                        {
                            // block.CopyTo writes default(T) past the block's used part, so each
                            // whole block fills exactly BlockItemLimit elements.
                            block.CopyTo(array, arrayIndex, len);
                        }
                        else
                        {
                            Array.Clear(array, arrayIndex, len);
                        }

                        arrayIndex += len;
                    }

                    if (array_len < end_key)
                    {
                        int count = (end_key - array_len) * len;
                        Array.Clear(array, arrayIndex, count);
                        arrayIndex += count;
                    }

                    // Positions left over in the final partial block.
                    length &= BlockOffsetMask;
                    if (length != 0)
                    {
                        var block = end_key < _array.Length ? _array[end_key] : null;
                        if (block != null)
                        {
                            block.CopyTo(array, arrayIndex, length);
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
        /// Removes the first position equal to item and shifts later positions left. With null, the
        /// first empty position is removed.
        /// </summary>
        bool ICollection<T>.Remove(T item)
        {
            int index = IndexOf(item);
            if (index >= 0)
            {
                RemoveRange(index, 1);
                return true;
            }

            return false;
        }
        #endregion

        #region IList<T> Members

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>A <see cref="IEnumerator{T}"/> that can be used to iterate through the collection.</returns>
        /// <seealso cref="IEnumerable{T}"/>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            // Covers 0..DataLength - 1 and yields slots that are not null. With no data, the end
            // is -1 and enumeration ends at once.
            return new SparseArrayEnumerator(this, offset: 0, end: DataLength - 1);
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An <see cref="System.Collections.IEnumerator"/>that can be used to iterate through the collection.</returns>
        /// <seealso cref="IEnumerable{T}"/>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new SparseArrayEnumerator(this, offset: 0, end: DataLength - 1);
        }

        public int NextNonEmptyIndex(int index)
        {
            T value;
            return NextNonEmptyIndex(index, out value);
        }

        /// <summary>
        /// Returns the first index after index that holds a non-null value, along with that value,
        /// or -1 if there is none. Pass -1 to start at 0. The start block is entered at the right
        /// place. After a missing block the search moves to the next block; a discrete block is
        /// entered at SearchIndex's insertion point, and a sequence block at the in-block offset.
        /// Later blocks are scanned from their start, up to the last block Length spans.
        /// </summary>
        public int NextNonEmptyIndex(int index, out T value)
        {
            int blockSeparatorIndex = BlockOffsetBits,
               arrayIndex = index + 1;

            int startKey = arrayIndex >> BlockOffsetBits;
            if (startKey >= _array.Length)
            {
                value = default(T);
                return -1;
            }

            int arrLastKey = (_length - 1) >> blockSeparatorIndex;

            int relativeIndex;
            SparseBlock block = _array[startKey];
            // The start block is missing, so the search continues from the start of the next
            // block.
            if (block == null)
            {
                relativeIndex = 0;
                startKey++;
            }
            else if (block.Indexes != null)
            {
                // An absent index gives the complement of the position of the next larger entry.
                // With entries 8200 and 8300, searching after 8200 looks up 8201, gets position 1
                // and returns 8300.
                relativeIndex = block.SearchIndex(arrayIndex);
                if (relativeIndex < 0)
                    relativeIndex = ~relativeIndex;
            }
            else
            {
                relativeIndex = arrayIndex & BlockOffsetMask;
            }

            // relativeIndex indexes Values in both modes: it is an entry position in discrete
            // blocks and an offset in sequence blocks.
            for (int key = startKey, len = Math.Min(_array.Length - 1, arrLastKey); key <= len; key++)
            {
                block = _array[key];
                if (block != null)
                {
                    var values = block.Values;
                    if (block.Indexes != null)
                    {
                        while (relativeIndex < block.Length)
                        {
                            // Null entries are skipped. For a value type T, every used slot counts
                            // as occupied.
                            if (values[relativeIndex] != null)
                            {
                                value = values[relativeIndex];
                                return block.Indexes[relativeIndex];
                            }

                            ++relativeIndex;
                        }
                    }
                    else
                    {
                        while (relativeIndex < block.Length)
                        {
                            if (values[relativeIndex] != null)
                            {
                                value = values[relativeIndex];
                                return (key << blockSeparatorIndex) + relativeIndex;
                            }
                            ++relativeIndex;
                        }
                    }
                }

                relativeIndex = 0;
            }

            value = default(T);
            return -1;
        }

        /// <summary>
        /// Runs the same search as NextNonEmptyIndex but returns the quick access key of the hit
        /// (block key high, Values position low) instead of the absolute index.
        /// </summary>
        public long NextNonEmptyQuickAccessKey(int index, out T value)
        {
            int blockSeparatorIndex = BlockOffsetBits,
                arrayIndex = index + 1;

            int startKey = arrayIndex >> BlockOffsetBits;
            if (startKey >= _array.Length)
            {
                value = default(T);
                return -1;
            }

            int arrLastKey = (_length - 1) >> blockSeparatorIndex;

            int relativeIndex;
            SparseBlock block = _array[startKey];
            if (block == null)
            {
                relativeIndex = 0;
                startKey++;
            }
            else if (block.Indexes != null)
            {
                relativeIndex = block.SearchIndex(arrayIndex);
                if (relativeIndex < 0)
                    relativeIndex = ~relativeIndex;
            }
            else
            {
                relativeIndex = arrayIndex & BlockOffsetMask;
            }

            for (int key = startKey, len = Math.Min(_array.Length - 1, arrLastKey); key <= len; key++)
            {
                block = _array[key];
                if (block != null)
                {
                    var values = block.Values;
                    while (relativeIndex < block.Length)
                    {
                        if (values[relativeIndex] != null)
                        {
                            value = values[relativeIndex];
                            return ((long)key << 32) | (long)relativeIndex;
                        }

                        ++relativeIndex;
                    }
                }

                relativeIndex = 0;
            }

            value = default(T);
            return -1;
        }

        /// <summary>
        /// Continues after the key of a previous hit, at the next Values position in the same
        /// block, or at the start of the next block when the previous hit was the block's last
        /// position. index must be a key of an existing block, since that block is read without a
        /// check.
        /// </summary>
        internal long NextNonEmptyQuickAccessKey(long index, out T value)
        {
            int key = (int)(index >> 32);
            int relativeIndex = (int)index + 1;

            var block = _array[key];
            // The previous hit was the last used position, so the search continues at the start of
            // the next block.
            if (relativeIndex == block.Length)
            {
                relativeIndex = 0;
                key++;
            }

            int blockSeparatorIndex = BlockOffsetBits;
            int arrLastKey = (_length - 1) >> blockSeparatorIndex;

            for (int secondKey = key, len = Math.Min(_array.Length - 1, arrLastKey); secondKey <= len; secondKey++)
            {
                block = _array[secondKey];
                if (block != null)
                {
                    var values = block.Values;
                    while (relativeIndex < block.Length)
                    {
                        if (values[relativeIndex] != null)
                        {
                            value = values[relativeIndex];
                            return ((long)secondKey << 32) | (long)relativeIndex;
                        }

                        ++relativeIndex;
                    }
                }

                relativeIndex = 0;
            }

            value = default(T);
            return -1;
        }

        /// <summary>
        /// Works like the int overload and also returns the absolute index: Indexes[position] in
        /// discrete blocks, and block start plus offset in sequence blocks. GetNonEmptyItems begins
        /// with this overload and continues with the long one.
        /// </summary>
        internal long NextNonEmptyQuickAccessKey(int index, out T value, out int flattenIndex)
        {
            int blockSeparatorIndex = BlockOffsetBits,
               arrayIndex = index + 1;

            int startKey = arrayIndex >> BlockOffsetBits;
            if (startKey >= _array.Length)
            {
                value = default(T);
                flattenIndex = -1;
                return -1;
            }

            int arrLastKey = (_length - 1) >> blockSeparatorIndex;

            int relativeIndex;
            SparseBlock block = _array[startKey];
            if (block == null)
            {
                relativeIndex = 0;
                startKey++;
            }
            else if (block.Indexes != null)
            {
                relativeIndex = block.SearchIndex(arrayIndex);
                if (relativeIndex < 0)
                    relativeIndex = ~relativeIndex;
            }
            else
            {
                relativeIndex = arrayIndex & BlockOffsetMask;
            }

            for (int secondKey = startKey, len = Math.Min(_array.Length - 1, arrLastKey); secondKey <= len; secondKey++)
            {
                block = _array[secondKey];
                if (block != null)
                {
                    var values = block.Values;
                    if (block.Indexes != null)
                    {
                        while (relativeIndex < block.Length)
                        {
                            if (values[relativeIndex] != null)
                            {
                                value = values[relativeIndex];
                                flattenIndex = block.Indexes[relativeIndex];
                                return ((long)secondKey << 32) | (long)relativeIndex;
                            }

                            ++relativeIndex;
                        }
                    }
                    else
                    {
                        while (relativeIndex < block.Length)
                        {
                            if (values[relativeIndex] != null)
                            {
                                value = values[relativeIndex];
                                flattenIndex = (secondKey << blockSeparatorIndex) + relativeIndex;
                                return ((long)secondKey << 32) | (long)relativeIndex;
                            }
                            ++relativeIndex;
                        }
                    }
                }

                relativeIndex = 0;
            }

            value = default(T);
            flattenIndex = -1;
            return -1;
        }

        /// <summary>
        /// Continues from a previous key and also returns the absolute index. It has the same
        /// precondition as the other long overload.
        /// </summary>
        internal long NextNonEmptyQuickAccessKey(long index, out T value, out int flattenIndex)
        {
            int key = (int)(index >> 32);
            int relativeIndex = (int)index + 1;

            var block = _array[key];
            if (relativeIndex == block.Length)
            {
                relativeIndex = 0;
                key++;
            }

            int blockSeparatorIndex = BlockOffsetBits;
            int arrLastKey = (_length - 1) >> blockSeparatorIndex;

            for (int secondKey = key, len = Math.Min(_array.Length - 1, arrLastKey); secondKey <= len; secondKey++)
            {
                block = _array[secondKey];
                if (block != null)
                {
                    var values = block.Values;
                    if (block.Indexes != null)
                    {
                        while (relativeIndex < block.Length)
                        {
                            if (values[relativeIndex] != null)
                            {
                                value = values[relativeIndex];
                                flattenIndex = block.Indexes[relativeIndex];
                                return ((long)secondKey << 32) | (long)relativeIndex;
                            }

                            ++relativeIndex;
                        }
                    }
                    else
                    {
                        while (relativeIndex < block.Length)
                        {
                            if (values[relativeIndex] != null)
                            {
                                value = values[relativeIndex];
                                flattenIndex = (secondKey << blockSeparatorIndex) + relativeIndex;
                                return ((long)secondKey << 32) | (long)relativeIndex;
                            }
                            ++relativeIndex;
                        }
                    }
                }

                relativeIndex = 0;
            }

            value = default(T);
            flattenIndex = -1;
            return -1;
        }

        public int PreviousNonEmptyIndex(int index)
        {
            T value;
            return PreviousNonEmptyIndex(index, out value);
        }

        /// <summary>
        /// Returns the last index before index that holds a non-null value, along with that value,
        /// or -1 if there is none. Index 0 has nothing before it, and a negative index searches
        /// from Length - 1 inclusive. A start past the directory moves to the last slot of the last
        /// directory block. Blocks are then scanned downward, each from its last used position.
        /// </summary>
        public int PreviousNonEmptyIndex(int index, out T value)
        {
            if (index != 0)
            {
                int blockSeparatorIndex = BlockOffsetBits;

                if (index < 0)
                {
                    index = _length - 1;
                }
                else
                {
                    index--;
                }

                int sKey = index >> blockSeparatorIndex;
                // The start lies past the directory, so the search continues from the last slot of
                // the last directory block.
                if (sKey >= _array.Length)
                {
                    if (_array.Length == 0)
                    {
                        value = default(T);
                        return -1;
                    }

                    sKey = _array.Length - 1;
                    index = ((sKey + 1) << blockSeparatorIndex) - 1;
                }

                int relativeIndex;
                SparseBlock block = _array[sKey];
                if (block == null)
                {
                    relativeIndex = 0;
                }
                else if (block.Indexes != null)
                {
                    // When the index is absent, the complement is the position of the first larger
                    // entry, so one less is the last smaller one. With entries 8200 and 8300,
                    // searching before 8300 looks up 8299, gets ~1, and returns 8200.
                    relativeIndex = block.SearchIndex(index);
                    if (relativeIndex < 0)
                    {
                        relativeIndex = ~relativeIndex;
                        // No entry before index in this block. The loop starts in the previous
                        // block, where relativeIndex is then clamped to its last position.
                        if (relativeIndex == 0)
                        {
                            sKey--;
                            relativeIndex = BlockOffsetMask;
                        }
                        else
                        {
                            relativeIndex--;
                        }
                    }
                }
                else
                {
                    relativeIndex = index & BlockOffsetMask;
                }

                for (int key = sKey; key >= 0; key--)
                {
                    block = _array[key];
                    if (block != null)
                    {
                        var values = block.Values;
                        // relativeIndex may be BlockOffsetMask or an offset past the used part, so
                        // it is clamped to the last used position.
                        if (relativeIndex >= block.Length)
                        {
                            relativeIndex = block.Length - 1;
                        }

                        if (block.Indexes != null)
                        {
                            while (relativeIndex >= 0)
                            {
                                if (values[relativeIndex] != null)
                                {
                                    value = values[relativeIndex];
                                    return block.Indexes[relativeIndex];
                                }

                                --relativeIndex;
                            }
                        }
                        else
                        {
                            while (relativeIndex >= 0)
                            {
                                if (values[relativeIndex] != null)
                                {
                                    value = values[relativeIndex];
                                    return (key << blockSeparatorIndex) + relativeIndex;
                                }

                                --relativeIndex;
                            }
                        }
                    }

                    relativeIndex = BlockOffsetMask;
                }
            }

            value = default(T);
            return -1;
        }

        /// <summary>
        /// Runs the same backward search as PreviousNonEmptyIndex but returns the quick access key
        /// along with the absolute index.
        /// </summary>
        internal long PreviousNonEmptyQuickAccessKey(int index, out T value, out int flattenIndex)
        {
            if (index != 0)
            {
                int blockSeparatorIndex = BlockOffsetBits;

                if (index < 0)
                {
                    index = _length - 1;
                }
                else
                {
                    index--;
                }

                int sKey = index >> blockSeparatorIndex;
                if (sKey >= _array.Length)
                {
                    if (_array.Length == 0)
                    {
                        value = default(T);
                        flattenIndex = -1;
                        return -1;
                    }

                    sKey = _array.Length - 1;
                    index = ((sKey + 1) << blockSeparatorIndex) - 1;
                }

                int relativeIndex;
                SparseBlock block = _array[sKey];
                if (block == null)
                {
                    relativeIndex = 0;
                }
                else if (block.Indexes != null)
                {
                    relativeIndex = block.SearchIndex(index);
                    if (relativeIndex < 0)
                    {
                        relativeIndex = ~relativeIndex;
                        if (relativeIndex == 0)
                        {
                            sKey--;
                            relativeIndex = BlockOffsetMask;
                        }
                        else
                        {
                            relativeIndex--;
                        }
                    }
                }
                else
                {
                    relativeIndex = index & BlockOffsetMask;
                }

                for (int key = sKey; key >= 0; key--)
                {
                    block = _array[key];
                    if (block != null)
                    {
                        var values = block.Values;
                        if (relativeIndex >= block.Length)
                        {
                            relativeIndex = block.Length - 1;
                        }

                        if (block.Indexes != null)
                        {
                            while (relativeIndex >= 0)
                            {
                                if (values[relativeIndex] != null)
                                {
                                    value = values[relativeIndex];
                                    flattenIndex = block.Indexes[relativeIndex];
                                    return ((long)key << 32) | (uint)relativeIndex;
                                }

                                --relativeIndex;
                            }
                        }
                        else
                        {
                            while (relativeIndex >= 0)
                            {
                                if (values[relativeIndex] != null)
                                {
                                    value = values[relativeIndex];
                                    flattenIndex = (key << blockSeparatorIndex) + relativeIndex;
                                    return ((long)key << 32) | (uint)relativeIndex;
                                }

                                --relativeIndex;
                            }
                        }
                    }

                    relativeIndex = BlockOffsetMask;
                }
            }

            value = default(T);
            flattenIndex = -1;
            return -1;
        }

        /// <summary>
        /// Steps back from the key of a previous hit: to the preceding Values position in its
        /// block, or to the last position of the previous block when the key's position is 0.
        /// </summary>
        internal long PreviousNonEmptyQuickAccessKey(long index, out T value, out int flattenIndex)
        {
            int blockSeparatorIndex = BlockOffsetBits;
            int key = (int)(index >> 32);
            if (key >= _array.Length)
            {
                key = _array.Length - 1;
                flattenIndex = ((key + 1) << blockSeparatorIndex) - 1;
            }

            int relativeIndex;
            SparseBlock block = _array[key];

            relativeIndex = (int)index;
            if (relativeIndex != 0)
            {
                relativeIndex--;
            }
            else
            {
                key--;
                relativeIndex = BlockOffsetMask;
            }

            for (int secondKey = key; secondKey >= 0; secondKey--)
            {
                block = _array[secondKey];
                if (block != null)
                {
                    var values = block.Values;
                    if (relativeIndex >= block.Length)
                    {
                        relativeIndex = block.Length - 1;
                    }

                    if (block.Indexes != null)
                    {
                        while (relativeIndex >= 0)
                        {
                            if (values[relativeIndex] != null)
                            {
                                value = values[relativeIndex];
                                flattenIndex = block.Indexes[relativeIndex];
                                return ((long)secondKey << 32) | (long)relativeIndex;
                            }

                            --relativeIndex;
                        }
                    }
                    else
                    {
                        while (relativeIndex >= 0)
                        {
                            if (values[relativeIndex] != null)
                            {
                                value = values[relativeIndex];
                                flattenIndex = (secondKey << blockSeparatorIndex) + relativeIndex;
                                return ((long)secondKey << 32) | (long)relativeIndex;
                            }

                            --relativeIndex;
                        }
                    }
                }

                relativeIndex = BlockOffsetMask;
            }

            value = default(T);
            flattenIndex = -1;
            return -1;
        }
        #endregion IList<T> Members

        /// <summary>
        /// Compares by identity only, so two arrays with the same content are not equal.
        /// </summary>
        public bool Equals(SparseArray<T> other)
        {
            return ReferenceEquals(this, other);
        }

        /// <summary>
        /// Defines native enumerator for <see cref="SparseArray{T}"/>.
        /// </summary>
        private sealed class SparseArrayEnumerator : IEnumerator<T>
        {
            /// <summary>
            /// The enumerated array. Its directory is read afresh on every MoveNext.
            /// </summary>
            private SparseArray<T> _array;

            /// <summary>
            /// Block keys of the first and last positions of the range.
            /// </summary>
            private int _firstBlock, _lastBlock;
            /// <summary>
            /// In-block offsets of the range's first and last positions, taken with &amp;
            /// BlockOffsetMask.
            /// </summary>
            private int _firstIndex, _lastIndex;
            /// <summary>
            /// The current block key and Values position. An _itemBlock of -1 means MoveNext has
            /// not run since Init or Reset.
            /// </summary>
            private int _itemBlock, _itemIndex;

            public SparseArrayEnumerator(SparseArray<T> array, int offset, int end)
            {
                Init(array, offset, end);
            }

            /// <summary>
            /// Leaves every field unset until Init is called.
            /// </summary>
            public SparseArrayEnumerator()
            {
            }

            /// <summary>
            /// An end below offset marks the range empty by placing the start past the directory. A
            /// null array leaves the enumerator unchanged.
            /// </summary>
            public void Init(SparseArray<T> array, int offset, int end)
            {
                if (array != null)
                {
                    _array = array;

                    _firstBlock = end < offset ? _array._array.Length : offset >> BlockOffsetBits;
                    _lastBlock = end >> BlockOffsetBits;
                    _firstIndex = offset & BlockOffsetMask;
                    _lastIndex = end & BlockOffsetMask;

                    _itemBlock = -1;
                }
            }

            /// <summary>
            /// Valid only after MoveNext has returned true. It reads Values directly.
            /// </summary>
            public T Current => _array._array[_itemBlock].Values[_itemIndex];
            public int CurrentIndex => (_itemBlock << BlockOffsetBits) + _itemIndex;
            object System.Collections.IEnumerator.Current
            {
                get { return _array._array[_itemBlock].Values[_itemIndex]; }
            }

            public void Dispose()
            {
            }

            /// <summary>
            /// The first call places the cursor at the range start, skipping missing blocks. Later
            /// calls advance one Values position and move to the next block at a block's Length. A
            /// shared loop then skips missing blocks and null slots while the position is inside
            /// the range. The result tells whether the cursor still lies inside both the range and
            /// the directory.
            /// </summary>
            public bool MoveNext()
            {
                var blocks = _array._array;
                int lengthOfBlocks = blocks.Length;

                if (_itemBlock < 0)
                {
                    // An empty range, or a start past the directory, ends at once.
                    if (_firstBlock >= lengthOfBlocks)
                        return false;

                    _itemBlock = _firstBlock;
                    var block = blocks[_itemBlock];
                    if (block != null)
                    {
                        // In a discrete block the start is located with SearchIndex. When every
                        // entry lies before it, the cursor moves on to the next block.
                        if (block.IsDiscreteMode)
                        {
                            _itemIndex = block.SearchIndex(_firstIndex);
                            if (_itemIndex < 0)
                            {
                                _itemIndex = ~_itemIndex;
                                if (_itemIndex >= block.Length)
                                {
                                    _itemIndex = 0;
                                    _itemBlock++;
                                }
                            }
                        }
                        else _itemIndex = _firstIndex;
                    }
                    else
                    {
                        // A missing first block moves the cursor to the next allocated block, at
                        // its first position.
                        while (_itemBlock < lengthOfBlocks
                            && blocks[_itemBlock] == null)
                            _itemBlock++;

                        _itemIndex = 0;
                    }
                }
                else
                {
                    if (_itemBlock >= lengthOfBlocks)
                        return false;

                    var block = blocks[_itemBlock];

                    _itemIndex++;
                    // Past a block's used part, the cursor moves to the next block.
                    if (block == null || _itemIndex >= block.Length)
                    {
                        _itemIndex = 0;
                        _itemBlock++;
                    }
                }

                // Skip missing blocks and empty elements while inside the enumerated range
                while ((_itemBlock < _lastBlock || (_itemBlock == _lastBlock && _itemIndex <= _lastIndex))
                    && _itemBlock < lengthOfBlocks)
                {
                    var block = blocks[_itemBlock];
                    if (block == null)
                    {
                        _itemBlock++;
                        _itemIndex = 0;

                        while (_itemBlock < lengthOfBlocks
                            && (block = blocks[_itemBlock]) == null)
                            _itemBlock++;

                        if (_itemBlock >= lengthOfBlocks)
                            break;
                    }

                    // String and Object type codes test with == null, and other types with
                    // object.Equals(x, null). For a value type neither test is ever true, so no
                    // slot is skipped.
                    if (IsReferenceType)
                    {
                        while ((_itemBlock < _lastBlock || (_itemBlock == _lastBlock && _itemIndex <= _lastIndex))
                            && _itemIndex < block.Length && block.Values[_itemIndex] == null)
                            _itemIndex++;
                    }
                    else
                    {
                        while ((_itemBlock < _lastBlock || (_itemBlock == _lastBlock && _itemIndex <= _lastIndex))
                            && _itemIndex < block.Length && object.Equals(block.Values[_itemIndex], null))
                            _itemIndex++;
                    }

                    // A non-empty slot was found inside this block.
                    if (_itemIndex < block.Length)
                        break;

                    _itemBlock++;
                    _itemIndex = 0;

                    while (_itemBlock < lengthOfBlocks && blocks[_itemBlock] == null)
                        _itemBlock++;
                }

                // Skipping may have taken the cursor out of the range or past the directory.
                return (_itemBlock < _lastBlock || (_itemBlock == _lastBlock && _itemIndex <= _lastIndex))
                    && _itemBlock < lengthOfBlocks;
            }

            /// <summary>
            /// The next MoveNext starts over from the range start that Init set.
            /// </summary>
            public void Reset()
            {
                _itemBlock = -1;
            }
        }

        /// <summary>
        /// One block of BlockItemLimit positions starting at Offset. In sequence mode Indexes is
        /// null, Values[i] holds position Offset + i, and Length is one past the last used offset.
        /// In discrete mode, Indexes[0..Length) hold the absolute indexes of the stored entries in
        /// ascending order, with their values at the same positions in Values. Both arrays may have
        /// spare capacity beyond Length.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay(
            "Mode: {IsDiscreteMode?\"Discrete\":\"Sequence\", nq}, " +
            "Block: {BlockIndex} Length: {Length}")]
        private sealed class SparseBlock
        {
            /// <summary>
            /// Absolute index of the block's first slot, equal to key &lt;&lt; BlockOffsetBits.
            /// </summary>
            public int Offset;
            /// <summary>
            /// Used slots in sequence mode, or entries in discrete mode. 0 means the block holds
            /// nothing, and the owning array removes it.
            /// </summary>
            public int Length;

            /// <summary>
            /// SearchIndex's cursor, the last position it found. -1 forces a binary search.
            /// </summary>
            [NonSerialized]
            private int _index;

            /// <summary>
            /// Null selects sequence mode.
            /// </summary>
            public int[] Indexes;
            public T[] Values;

            /// <summary>
            /// Shared empty Values for blocks that hold no storage.
            /// </summary>
            private static readonly T[] EmptyValueArray = new T[0];

            /// <summary>
            /// Used by Clone, which sets the fields itself.
            /// </summary>
            private SparseBlock()
            {
            }

            /// <summary>
            /// A discrete block starts with no entries and no cursor.
            /// </summary>
            public SparseBlock(int offset, bool discrete)
            {
                Values = EmptyValueArray;
                Offset = offset;
                if (discrete)
                {
                    Indexes = EmptyArray<int>.Instance;
                    _index = -1;
                }
            }

            /// <summary>
            /// A sequence block with no used slots.
            /// </summary>
            public SparseBlock(int offset)
            {
                Values = EmptyValueArray;
                Offset = offset;
            }

            /// <summary>
            /// Discrete blocks count their entries, including entries whose value was cleared in
            /// place. Sequence blocks count non-null used slots, which for a value type T means
            /// every used slot.
            /// </summary>
            public int ElementCount
            {
                get
                {
                    if (IsDiscreteMode)
                        return Length;

                    var data = Values;
                    int count = 0;
                    for (int i = 0, len = Length; i < len; i++)
                    {
                        if (data[i] != null)
                            count++;
                    }

                    return count;
                }
            }

            internal bool IsDiscreteMode => Indexes != null;

            /// <summary>
            /// Finds an absolute index among the entries and returns its position. If the index is
            /// absent it returns, like Array.BinarySearch, the complement of its insertion
            /// position. The cursor makes stepping through neighbours cheap: the entries just after
            /// or just before the last hit are checked before a binary search of the remaining
            /// side. With entries 8200, 8210 and 8300 and the cursor at 0, 8210 is found at 1 by
            /// the neighbour check, and 8250 returns ~2.
            /// </summary>
            public int SearchIndex(int index)
            {
                // A cursor of -1, or one outside the used entries, falls back to a full binary
                // search.
                if (_index < 0 || _index >= Length)
                {
                    // Only hits move the cursor.
                    int result = Array.BinarySearch(Indexes, 0, Length, index);
                    if (result >= 0)
                        _index = result;

                    return result;
                }

                if (Indexes[_index] < index)
                {
                    int next = _index + 1;
                    if (next < Length)
                    {
                        if (Indexes[next] == index)
                        {
                            _index = next;
                            return next;
                        }

                        if (Indexes[next] < index)
                        {
                            next++;
                            int result = Array.BinarySearch(Indexes, next, Length - next, index);
                            if (result >= 0)
                                _index = result;

                            return result;
                        }
                    }

                    // The index falls between the cursor's entry and the next one, or after the
                    // last entry.
                    return ~next;
                }

                if (Indexes[_index] == index)
                    return _index;

                if (_index > 0)
                {
                    int prev = _index - 1;
                    if (Indexes[prev] == index)
                    {
                        _index = prev;
                        return prev;
                    }

                    if (Indexes[prev] > index)
                    {
                        if (prev > 0)
                        {
                            int result = Array.BinarySearch(Indexes, 0, prev, index);
                            if (result >= 0)
                                _index = result;

                            return result;
                        }

                        // -1 is ~0, meaning the index lies before every entry.
                        return -1;
                    }

                    return ~_index;
                }

                return -1;
            }

            /// <summary>
            /// Reads by absolute index. Unused slots and absent entries read as default(T).
            /// </summary>
            public T this[int arrayIndex]
            {
                get
                {
                    int index;
                    if (Indexes == null)
                    {
                        index = arrayIndex & BlockOffsetMask;
                        if (index >= Length)
                            return default(T);

                        return Values[index];
                    }

                    int pos = Length == 0 ? -1 : SearchIndex(arrayIndex);
                    if (pos < 0)
                        return default(T);

                    index = pos;
                    return Values[index];
                }

                set
                {
                    SetValue(arrayIndex, object.Equals(value, null), value);
                }
            }

            /// <summary>
            /// Returns a reference to the stored slot, or to the shared DefaultItem with exist set
            /// to false.
            /// </summary>
            internal ref T GetItemRef(int arrayIndex, out bool exist)
            {
                int index;
                if (Indexes == null)
                {
                    index = arrayIndex & BlockOffsetMask;
                    if (index < Length)
                    {
                        exist = true;
                        return ref Values[index];
                    }

                    exist = false;
                    return ref DefaultItem;
                }

                int pos = Length == 0 ? -1 : SearchIndex(arrayIndex);
                if (pos >= 0)
                {
                    exist = true;
                    return ref Values[pos];
                }

                exist = false;
                return ref DefaultItem;
            }

            /// <summary>
            /// Writes or clears one absolute index, where blank means the write clears. A cleared
            /// last slot or entry is trimmed off Length. A cleared inner one is overwritten in
            /// place with value and stays counted. A write may switch the block to the other mode
            /// when ShouldConvertToDiscreteMode or ShouldConvertToSequenceMode finds that layout
            /// cheaper.
            /// </summary>
            internal void SetValue(int arrayIndex, bool blank, T value)
            {
                if (Indexes == null)
                {
                    int index = arrayIndex & BlockOffsetMask;
                    if (blank)
                    {
                        // Slots at or past Length are already empty, so nothing changes.
                        if (index < Length)
                        {
                            // with trailing empty values
                            if (index + 1 == Length)
                            {
                                // Trims the cleared last slot together with the null slots before
                                // it, and nulls them in storage for String and Object types. For a
                                // value type only the last slot is removed.
                                if (IsReferenceType)
                                {
                                    int oldLength = Length;
                                    Length--;

                                    while (Length > 0 && Values[Length - 1] == null)
                                        Length--;

                                    // Releases the references held by the trimmed slots.
                                    Array.Clear(Values, Length, oldLength - Length);
                                }
                                else
                                {
                                    Length--;
                                    while (Length > 0 && object.Equals(Values[Length - 1], null))
                                        Length--;
                                }

                                // Blocks of 16 or more used slots whose capacity is at least four
                                // times Length are resized with GrowSize, asked for twice Length.
                                if (Length >= 16 && Length << 2 <= Values.Length)
                                {
                                    Array.Resize(ref Values, ArrayHelper.GrowSize(Length << 1, BlockItemLimit, Values.Length));
                                }
                            }
                            else Values[index] = value;
                        }
                    }
                    else
                    {
                        // In this method, only a write past capacity may switch a sequence block
                        // to discrete mode, and never in block 0 or within the first four slots.
                        // Example with ElementSize 8 and Length 10: writing offset 1000 compares 5
                        // × 11 × 12 = 660 with 4 × 1001 × 8 = 32032 and converts.
                        if (index >= Values.Length)
                        {
                            if (index > 3 && Offset > 0
                                && ShouldConvertToDiscreteMode(index + 1, Length + 1))
                            {
                                // The block is converted with room for one more entry, and the
                                // repeated call then takes the discrete path.
                                TransformToDiscreteMode(Length + 1, 0, 0);
                                SetValue(arrayIndex, blank, value);
                                return;
                            }

                            // Slots between the old Length and index stay default(T), so they read
                            // as empty.
                            Array.Resize(ref Values, ArrayHelper.GrowSize(index + 1, BlockItemLimit, Values.Length));
                        }

                        Values[index] = value;
                        if (index >= Length)
                        {
                            Length = index + 1;
                        }
                    }
                }
                else
                {
                    // Discrete mode: position is the entry's place in Indexes, or the complement
                    // of its insertion point.
                    int position = Length == 0 ? -1 : SearchIndex(arrayIndex);
                    if (position >= 0)
                    {
                        if (blank)
                        {
                            // Removing the last entry also removes the null entries just before
                            // it.
                            if (position + 1 == Length)
                            {
                                if (IsReferenceType)
                                {
                                    while (position != 0 && Values[position - 1] == null)
                                        position--;
                                }
                                else
                                {
                                    while (position != 0 && object.Equals(Values[position - 1], null))
                                        position--;
                                }

                                // Entries from position on are dropped by shortening Length.
                                Length = position;

                                if (Length > 0)
                                {
                                    int last_index;
                                    // If entries remain, the block returns to sequence mode when
                                    // that layout is cheaper for the span up to the last entry,
                                    // and block 0 always returns. Otherwise, arrays with capacity
                                    // of at least twice Length are resized.
                                    if (ShouldConvertToSequenceMode(last_index = (Indexes[Length - 1] - Offset + 1), Length) || Offset == 0)
                                    {
                                        TransformToSequenceMode(last_index);
                                    }
                                    else if (Length << 1 <= Values.Length)
                                    {
                                        int newCount = ArrayHelper.GrowSize(Length, BlockItemLimit, Values.Length);
                                        Array.Resize(ref Values, newCount);
                                        Array.Resize(ref Indexes, newCount);
                                    }
                                }
                            }
                            else Values[position] = value;
                        }
                        else Values[position] = value;
                    }
                    else if (!blank)
                    {
                        position = ~position;
                        // The arrays are full. Before growing them, the block may switch to
                        // sequence mode if the span including the new index is cheap enough; block
                        // 0 always switches.
                        if (Length == Values.Length) // blank positions is not available right now
                        {
                            if (Length > 0)
                            {
                                int last_index;
                                if (ShouldConvertToSequenceMode(last_index = ((position < Length ? Indexes[Length - 1] : arrayIndex) - Offset + 1), Length + 1)
                                    || Offset == 0)
                                {
                                    TransformToSequenceMode(last_index);
                                    // In sequence mode the value goes straight to its offset.
                                    Values[arrayIndex - Offset] = value;
                                    return;
                                }
                            }

                            // Grows both arrays and copies the entries before and after position
                            // around a one-entry gap in a single pass.
                            int newLength = ArrayHelper.GrowSize(Length + 1, DiscreteFillLength, Values.Length);
                            int[] dest_indexes = new int[newLength];
                            T[] dest_values = new T[newLength];

                            if (position > 0)
                            {
                                Array.Copy(Indexes, 0, dest_indexes, 0, position);
                                Array.Copy(Values, 0, dest_values, 0, position);
                            }

                            if (position < Length)
                            {
                                int remaining = Length - position;
                                Array.Copy(Indexes, position, dest_indexes, position + 1, remaining);
                                Array.Copy(Values, position, dest_values, position + 1, remaining);
                            }

                            Indexes = dest_indexes;
                            Values = dest_values;
                        }
                        else if (position < Length)
                        {
                            // There is room left, so the later entries shift up by one to open the
                            // gap.
                            int remaining = Length - position;
                            Array.Copy(Indexes, position, Indexes, position + 1, remaining);
                            Array.Copy(Values, position, Values, position + 1, remaining);
                        }

                        // Indexes stay sorted because position is the insertion point SearchIndex
                        // found.
                        Indexes[position] = arrayIndex;
                        Values[position] = value;
                        Length++;
                    }
                }
            }

            /// <summary>
            /// length is the span in slots and count the number of entries. A span of 8 or fewer
            /// always favours sequence mode. Otherwise sequence mode wins when 5 × count ×
            /// BlockLength ≥ 4 × length × ElementSize, that is, when discrete storage would cost at
            /// least 80% as much. With ElementSize 8 and a span of 100, 70 entries convert (4200 ≥
            /// 3200) and 50 entries do not (3000).
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            internal static bool ShouldConvertToSequenceMode(int length, int count)
            {
                if (length <= 8)
                {
                    return true;
                }

                int sparseCost = length * ElementSize;
                int continuousCost = count * BlockLength;

                return (continuousCost << 2) + continuousCost >= (sparseCost << 2);
            }

            /// <summary>
            /// The opposite test: never true for a span of 8 or fewer, and otherwise true when 5 ×
            /// count × BlockLength ≤ 4 × length × ElementSize. At exact equality both tests hold.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            private static bool ShouldConvertToDiscreteMode(int length, int count)
            {
                if (length <= 8)
                    return false;

                int sparseCost = length * ElementSize;
                int continuousCost = count * BlockLength;

                return (continuousCost << 2) + continuousCost <= (sparseCost << 2);
            }

            /// <summary>
            /// Writes value to count positions from absolute arrayIndex, all inside this block. A
            /// discrete block first turns sequential when the fill starts at slot 0 and reaches
            /// past the last entry, or when ShouldConvertToSequenceMode accepts the span and entry
            /// total computed below. A block still discrete afterwards inserts each index through
            /// SetValue, which may itself convert.
            /// </summary>
            public void Fill(int arrayIndex, int count, T value)
            {
                int relativeIndex = arrayIndex & BlockOffsetMask;
                int endRelativeIndex = relativeIndex + count;

                if (Indexes != null)
                {
                    // A fill from slot 0 past the last entry uses every slot up to its end, so the
                    // block becomes sequential before the write.
                    if (relativeIndex == 0 && (Length == 0 || Indexes[Length - 1] < arrayIndex + count))
                    {
                        TransformToSequenceMode(Length == 0 ? endRelativeIndex : Math.Max(endRelativeIndex, Indexes[Length - 1] - Offset + 1));
                    }
                    else
                    {
                        int lengthSum = count;
                        if (Length != 0)
                        {
                            if (arrayIndex > Indexes[0] || endRelativeIndex <= Indexes[Length - 1] + 1)
                            {
                                lengthSum += Length;
                            }
                            endRelativeIndex = Math.Max(endRelativeIndex, Indexes[Length - 1] + 1);
                        }

                        if (ShouldConvertToSequenceMode(endRelativeIndex, lengthSum))
                            TransformToSequenceMode(endRelativeIndex);
                    }
                }

                // Sequence fill: grows storage to the fill end, writes each slot and extends
                // Length.
                if (Indexes == null)
                {
                    if (Values.Length < endRelativeIndex)
                    {
                        Array.Resize(ref Values, ArrayHelper.GrowSize(endRelativeIndex, BlockItemLimit, Values.Length));
                    }

                    for (int index = arrayIndex & BlockOffsetMask; index < endRelativeIndex; index++)
                    {
                        Values[index] = value;
                    }

                    if (endRelativeIndex > Length)
                    {
                        Length = endRelativeIndex;
                    }
                }
                else
                {
                    // Discrete fill inserts each absolute index in turn.
                    endRelativeIndex = arrayIndex + count;
                    for (int idx = arrayIndex; idx < endRelativeIndex; idx++)
                    {
                        SetValue(idx, false, value);
                    }
                }
            }

            /// <summary>
            /// Clears count positions from absolute index inside this block. In sequence mode, a
            /// range that reaches the end shortens Length and shrinks storage, and for String and
            /// Object types it also trims the null slots before the range. An inner range either
            /// turns the block discrete, leaving the range out, or resets its slots. In discrete
            /// mode, the entries inside the range are removed; the block may then turn sequential
            /// or shrink, or become an empty sequence block.
            /// </summary>
            public void Clear(int index, int count)
            {
                if (Length == 0)
                    return;

                if (Indexes == null)
                {
                    index -= Offset; // get relative position for this type of block mode
                    if (index < Length)
                    {
                        int trimLength = Math.Min(count, Length - index);
                        // The range reaches the end of the used part.
                        if (index + count >= Length)
                        {
                            if (IsReferenceType)
                            {
                                // Special case because we need to clean-up array indexes
                                Array.Clear(Values, index, trimLength);

                                // Null slots before the cleared range are trimmed too, so Length
                                // ends right after the last stored value.
                                while (index > 0 && Values[index - 1] == null)
                                    --index;
                            }

                            Length = index;
                            Shrink();
                            return;
                        }

                        // Discrete mode is considered only outside block 0. The test uses the full
                        // capacity as the span and Length - count as the entry estimate.
                        if (Offset > 0 && ShouldConvertToDiscreteMode(Values.Length, Length - count))
                        {
                            TransformToDiscreteMode(Length - count, index, count);
                            return;
                        }

                        Array.Clear(Values, index, trimLength);
                        return;
                    }
                }
                else
                {
                    // p_from is the first entry at or after index, and p_to is one past the last
                    // entry at or before index + count - 1. With entries 8200, 8210 and 8300,
                    // Clear(8205, 10) gives 1 and 2 and removes only 8210.
                    int p_from = SearchIndex(index);
                    if (p_from < 0)
                        p_from = ~p_from;

                    int p_to = SearchIndex(index + count - 1);
                    if (p_to < 0)
                        p_to = ~p_to;
                    else
                        p_to++;

                    if (p_to > p_from)
                    {
                        int remainingCount = Length - p_to;
                        if (remainingCount > 0)
                        {
                            // The entries after the range move down over the removed ones.
                            Array.Copy(Indexes, p_to, Indexes, p_from, remainingCount);
                            Array.Copy(Values, p_to, Values, p_from, remainingCount);
                        }

                        int trailingRemain = p_to - p_from;
                        Length -= trailingRemain;
                        if (Length > 0)
                        {
                            int lastIndex = Indexes[Length - 1] - Offset + 1;
                            // In this path, block 0 always returns to sequence mode.
                            if (Offset == 0 || ShouldConvertToSequenceMode(lastIndex, Length))
                            {
                                TransformToSequenceMode(lastIndex);
                            }
                            else
                            {
                                if (IsReferenceType)
                                {
                                    // Stale references past the new Length are released.
                                    Array.Clear(Values, Length, trailingRemain);
                                }

                                Shrink();
                            }
                        }
                        else
                        {
                            // With no entries left, the block becomes an empty sequence block,
                            // which callers remove when Length is 0.
                            Indexes = null;
                            Values = EmptyValueArray;
                        }
                    }
                }
            }

            /// <summary>
            /// Releases unused capacity of the block storage.
            /// </summary>
            public void Shrink()
            {
                // An empty block gives back its storage.
                if (Length == 0)
                {
                    if (Indexes != null)
                        Indexes = EmptyArray<int>.Instance;

                    Values = EmptyValueArray;
                    return;
                }

                // Capacity over 4 and more than twice Length is reduced: to 4 when four or fewer
                // slots are used, otherwise to what GrowSize picks for Length. In discrete mode
                // both arrays keep the same size.
                if (Values.Length > 4 && Length << 1 < Values.Length)
                {
                    int count = Length <= 4 ? 4 : ArrayHelper.GrowSize(Length, BlockItemLimit, Values.Length);
                    Array.Resize(ref Values, count);
                    if (Indexes != null)
                        Array.Resize(ref Indexes, count);
                }
            }

            /// <summary>
            /// Writes the block's first length positions into array from arrayIndex, with
            /// default(T) where nothing is stored.
            /// </summary>
            public void CopyTo(T[] array, int arrayIndex, int length)
            {
                if (Indexes == null)
                {
                    int dataLength = Math.Min(length, Length);
                    Array.Copy(Values, 0, array, arrayIndex, dataLength);

                    // Slots past Length are reset in the destination array.
                    if (dataLength < length)
                        Array.Clear(array, arrayIndex + Length, length - dataLength);
                }
                else
                {
                    Array.Clear(array, arrayIndex, length);
                    // Subtracting Offset from arrayIndex lets an absolute index address the array
                    // directly. The scan stops at the first entry at or beyond length from Offset.
                    arrayIndex -= Offset;

                    for (int i = 0; i < Length && Indexes[i] - Offset < length; i++)
                    {
                        array[arrayIndex + Indexes[i]] = Values[i];
                    }
                }
            }

            /// <summary>
            /// Copies length positions from absolute sourceIndex in this block to absolute
            /// targetIndex in target, replacing the target range, empty positions included. Each
            /// range lies inside one block, and target may be this block. After a mode change the
            /// loop starts again, so each branch below sees the target's current mode.
            /// </summary>
            public void CopyTo(SparseBlock target, int sourceIndex, int targetIndex, int length)
            {
                // Each block may change its storage mode once during the copy.
                bool canTransform = true;

                int sourceFrom, sourceTo, targetFrom, targetTo, shift, count;

                while (true)
                {
                    if (Indexes == null)
                    {
                        #region Sequence source

                        int relativeSource = sourceIndex - Offset;
                        // Past the source's used slots everything is empty, so the copy reduces to
                        // a clear.
                        if (relativeSource >= Length) // nothing to copy
                        {
                            target.Clear(targetIndex, length);
                            return;
                        }

                        if (target.Indexes == null)
                        {
                            int relativeTarget = targetIndex - target.Offset;
                            // Writing beyond the target's used part would leave a gap, so the
                            // target may turn discrete first. When the target is this block, the
                            // source changed with it, so the loop restarts, or returns if nothing
                            // is left.
                            if (canTransform && relativeTarget > target.Length)
                            {
                                // The entries the target would hold: its own plus at most the
                                // copied positions.
                                int requiredLength = target.Length + Math.Min(length, Length);
                                if (target.Offset > 0 && ShouldConvertToDiscreteMode(relativeTarget + length, requiredLength))
                                {
                                    target.TransformToDiscreteMode(requiredLength, 0, 0);
                                    canTransform = false;

                                    if (target == this)
                                    {
                                        if (target.Length != 0)
                                            continue;

                                        return;
                                    }
                                }
                            }

                            if (target.Indexes == null)
                            {
                                int copyLength = Math.Min(length, Length - relativeSource);
                                int copyEnd = relativeTarget + copyLength;
                                // Capacity rounds up to a multiple of 4, so a copyEnd of 13 gives
                                // 16.
                                if (copyEnd > target.Values.Length)
                                    Array.Resize(ref target.Values, (copyEnd + 3) & ~0x3);

                                Array.Copy(Values, relativeSource, target.Values, relativeTarget, copyLength);

                                // Extending Length means nothing was stored beyond copyEnd, so
                                // there is nothing left to clear.
                                if (target.Length < copyEnd)
                                {
                                    target.Length = copyEnd;
                                    return;
                                }

                                // The source ran out before length, so the target slots after the
                                // copied part are reset, limited to capacity.
                                if (copyLength < length && target.Length > copyEnd)
                                {
                                    int clearLength = length - copyLength;
                                    if (copyEnd + clearLength > target.Values.Length)
                                    {
                                        clearLength = target.Values.Length - copyEnd;
                                        if (clearLength > 0)
                                            Array.Clear(target.Values, copyEnd, clearLength);
                                    }
                                    else
                                    {
                                        Array.Clear(target.Values, copyEnd, clearLength);
                                    }
                                }

                                return;
                            }
                        }

                        // Target in discrete mode
                        if (target.Length > 0)
                        {
                            // [targetFrom, targetTo) are the target entries inside the destination
                            // range, which the copy replaces.
                            targetFrom = target.SearchIndex(targetIndex);
                            if (targetFrom < 0)
                                targetFrom = ~targetFrom;

                            targetTo = target.SearchIndex(targetIndex + length - 1);
                            if (targetTo >= 0)
                                targetTo++;
                            else targetTo = ~targetTo;
                        }
                        else
                        {
                            targetFrom = 0;
                            targetTo = 0;
                        }

                        // Gets needed length to transform target
                        int last = target.Length == 0
                            ? targetIndex + length - target.Offset
                            : Math.Max(target.Indexes[target.Length - 1], targetIndex + length - 1) - target.Offset + 1;

                        // Final length that will remain after replacing the copied range
                        int resultCount = target.Length - (targetTo - targetFrom);

                        // This first check uses length as an upper bound on the entry count, and
                        // block 0 always converts. After a conversion, the loop copies as sequence
                        // to sequence.
                        if (canTransform && (target.Offset == 0 || last == 0
                            || (last > 0 && ShouldConvertToSequenceMode(last, resultCount + length))))
                        {
                            target.TransformToSequenceMode(last);
                            canTransform = false;
                            continue;
                        }

                        // Offsets of the non-empty source slots, so only stored values become
                        // entries.
                        var indexes = new List<int>();

                        if (IsReferenceType)
                        {
                            for (int i = relativeSource, lengthMaximum = Math.Min(i + length, Length); i < lengthMaximum; i++)
                            {
                                if (Values[i] != null)
                                {
                                    indexes.Add(i);
                                }
                            }
                        }
                        else
                        {
                            for (int i = relativeSource, lengthMaximum = Math.Min(i + length, Length); i < lengthMaximum; i++)
                            {
                                if (!object.Equals(Values[i], null))
                                {
                                    indexes.Add(i);
                                }
                            }
                        }

                        int valueCount = indexes.Count;

                        // The second check uses the real entry count.
                        if (canTransform && (target.Offset == 0
                            || (last > 0 && ShouldConvertToSequenceMode(last, resultCount + valueCount))))
                        {
                            target.TransformToSequenceMode(last);
                            canTransform = false;
                            continue;
                        }

                        // Makes the target range exactly valueCount entries wide before the
                        // entries are written in order.
                        ResizeTo(target, targetFrom, targetTo, valueCount);

                        if (valueCount > 0)
                        {
                            // offset maps a relative source slot to an absolute target index: slot
                            // i goes to i + targetIndex - relativeSource.
                            int offset = targetIndex - relativeSource;
                            for (int i = 0; i < valueCount; i++)
                            {
                                int index = indexes[i];
                                target.Indexes[targetFrom] = index + offset;
                                target.Values[targetFrom] = Values[index];
                                targetFrom++;
                            }
                        }

                        return;

                        #endregion
                    }

                    #region Discrete source

                    // Discrete source: [sourceFrom, sourceTo) are the source entries inside the
                    // range, found with the same complement rules.
                    sourceFrom = SearchIndex(sourceIndex);
                    sourceTo = SearchIndex(sourceIndex + length - 1);
                    if (sourceFrom < 0)
                    {
                        // Equal negative results mean no entry lies in the range.
                        if (sourceTo == sourceFrom)
                        {
                            // Nothing to copy, just filling target block with empty elements
                            if (target.Length > 0)
                                target.Clear(targetIndex, length);

                            return;
                        }

                        sourceFrom = ~sourceFrom;
                    }

                    if (sourceTo >= 0)
                        sourceTo++;
                    else
                        sourceTo = ~sourceTo;

                    if (target.Indexes == null)
                    {
                        int relativeTarget = targetIndex - target.Offset;
                        // A sequence target that is empty, or that is written past its end, may
                        // turn discrete first.
                        if (canTransform && (target.Length == 0 || relativeTarget > target.Length))
                        {
                            int requiredLength = target.Length + sourceTo - sourceFrom;
                            // The Offset > 0 test keeps block 0 out of discrete mode here.
                            if (target.Offset > 0 && ShouldConvertToDiscreteMode(relativeTarget + length, requiredLength))
                            {
                                target.TransformToDiscreteMode(requiredLength, 0, 0);
                                canTransform = false;
                            }
                        }

                        if (target.Indexes == null)
                        {
                            // relativeOffset maps an absolute source index to a target slot.
                            // lengthInDataGet is one past the slot of the last copied entry.
                            int relativeOffset = targetIndex - sourceIndex - target.Offset;

                            // Gets the length of target data after copying
                            int lengthInDataGet = Indexes[sourceTo - 1] + relativeOffset + 1;

                            // The target range is reset first, so positions without a source entry
                            // read as empty.
                            if (relativeTarget < target.Values.Length)
                                Array.Clear(target.Values, relativeTarget, Math.Min(length, target.Values.Length - relativeTarget));
                            if (target.Values.Length < lengthInDataGet)
                                Array.Resize(ref target.Values,
                                    ArrayHelper.GrowSize(lengthInDataGet, BlockItemLimit, target.Values.Length));

                            for (int i = sourceFrom; i < sourceTo; i++)
                            {
                                // Each source entry lands at its shifted slot.
                                target.Values[Indexes[i] + relativeOffset] = Values[i];
                            }

                            if (target.Length < lengthInDataGet)
                                target.Length = lengthInDataGet;

                            return;
                        }
                    }

                    // Target in discrete mode
                    if (target.Length > 0)
                    {
                        targetFrom = target.SearchIndex(targetIndex);
                        if (targetFrom < 0)
                            targetFrom = ~targetFrom;

                        targetTo = target.SearchIndex(targetIndex + length - 1);
                        if (targetTo >= 0)
                            targetTo++;
                        else
                            targetTo = ~targetTo;
                    }
                    else
                    {
                        targetFrom = 0;
                        targetTo = 0;
                    }

                    // shift moves an absolute source index to its target index.
                    shift = targetIndex - sourceIndex;
                    count = sourceTo - sourceFrom;

                    // With no further mode change allowed, or no source entries, the direct
                    // discrete copy follows. For count 0 it only removes the target entries in the
                    // range.
                    if (!canTransform || count <= 0)
                        break;

                    // The target's last index in sequence mode: the larger of the last copied
                    // index and the last target entry that is kept. The lines below turn it into a
                    // span relative to the target's Offset.
                    int targetLastIndex = Indexes[sourceTo - 1] + shift;
                    if (targetTo >= target.Length)
                    {
                        if (targetFrom > 0 && targetLastIndex < target.Indexes[targetFrom - 1])
                            targetLastIndex = target.Indexes[targetFrom - 1];
                    }
                    else if (targetLastIndex < target.Indexes[target.Length - 1])
                    {
                        targetLastIndex = target.Indexes[target.Length - 1];
                    }

                    if (targetLastIndex <= 0)
                        break;

                    targetLastIndex -= target.Offset - 1;
                    int lengthInDataEnd = target.Length == 0
                        ? 0 : target.Indexes[target.Length - 1] - target.Offset + 1;

                    int overwriteCount = target.Length - (targetTo - targetFrom);
                    // The target stays discrete when it is not block 0 and sequence mode is not
                    // cheaper, or when it is this block and already spans past the needed length.
                    if ((target.Offset != 0 && !ShouldConvertToSequenceMode(targetLastIndex, overwriteCount + count))
                        || (target == this && lengthInDataEnd > targetLastIndex))
                    {
                        break;
                    }

                    // Otherwise the target turns sequential over the larger span, and the loop
                    // copies again.
                    target.TransformToSequenceMode(Math.Max(lengthInDataEnd, targetLastIndex));
                    canTransform = false;

                    #endregion
                }

                #region Discrete copy

                // remainLength is the number of target entries being replaced.
                int remainLength = targetTo - targetFrom;
                // Writing directly is allowed between different blocks, or for an in-place move to
                // lower indexes with the same entry count.
                if (target != this || (sourceIndex > targetIndex && remainLength == count))
                {
                    if (remainLength != count)
                        ResizeTo(target, targetFrom, targetTo, count);

                    Array.Copy(Values, sourceFrom, target.Values, targetFrom, count);

                    for (int i = sourceFrom; i < sourceTo; i++)
                    {
                        target.Indexes[targetFrom++] = Indexes[i] + shift;
                    }

                    return;
                }

                // Source and target overlap in the same block, so keep a copy of the source data first
                int[] tempIndexes = new int[count];
                Array.Copy(Indexes, sourceFrom, tempIndexes, 0, count);

                T[] tempValues = new T[count];
                Array.Copy(Values, sourceFrom, tempValues, 0, count);

                // ResizeTo shifts entries, which may include the source entries, so it runs only
                // after the snapshot.
                if (remainLength != count)
                    ResizeTo(target, targetFrom, targetTo, count);

                Array.Copy(tempValues, 0, target.Values, targetFrom, count);

                for (int i = 0; i < count; i++)
                {
                    target.Indexes[targetFrom++] = tempIndexes[i] + shift;
                }

                #endregion
            }

            /// <summary>
            /// Makes the entry range [targetStart, targetEnd) exactly requiredSimpleLength entries
            /// long, moving the entries after it and changing Length. The slots of the range are
            /// left for the caller to fill. Example: with Length 5, range [1, 3) and 4 required,
            /// entries 3 and 4 move to 5 and 6, and Length becomes 7.
            /// </summary>
            private static void ResizeTo(SparseBlock target, int targetStart, int targetEnd, int requiredSimpleLength)
            {
                int lastIndex_distance_from_beginIndex = targetEnd - targetStart;
                if (requiredSimpleLength < lastIndex_distance_from_beginIndex)
                {
                    int remainLength = lastIndex_distance_from_beginIndex - requiredSimpleLength;

                    if (targetEnd < target.Length)
                    {
                        int nextCount = target.Length - targetEnd;
                        Array.Copy(target.Indexes, targetEnd, target.Indexes, targetStart + requiredSimpleLength, nextCount);
                        Array.Copy(target.Values, targetEnd, target.Values, targetStart + requiredSimpleLength, nextCount);
                    }

                    target.Length -= remainLength;
                }
                else if (requiredSimpleLength > lastIndex_distance_from_beginIndex)
                {
                    int lastIndex_add_len = requiredSimpleLength - lastIndex_distance_from_beginIndex;

                    int newCount = target.Length + lastIndex_add_len;
                    if (target.Indexes.Length < newCount)
                    {
                        // Values keeps the same capacity as Indexes.
                        Array.Resize(ref target.Indexes, ArrayHelper.GrowSize(newCount, BlockItemLimit, target.Indexes.Length));
                        Array.Resize(ref target.Values, target.Indexes.Length);
                    }

                    if (targetEnd < target.Length)
                    {
                        int nextCount = target.Length - targetEnd;
                        Array.Copy(target.Indexes, targetEnd, target.Indexes, targetEnd + lastIndex_add_len, nextCount);
                        Array.Copy(target.Values, targetEnd, target.Values, targetEnd + lastIndex_add_len, nextCount);
                    }

                    target.Length = newCount;
                }
            }

            /// <summary>
            /// Converts a discrete block to sequence mode with simpleLength used slots, normally
            /// one past the last entry's offset. When simpleLength equals the entry count, the
            /// sorted distinct indexes must be exactly Offset..Offset + Length - 1. Values is then
            /// already in slot order, and only Indexes is dropped.
            /// </summary>
            public void TransformToSequenceMode(int simpleLength)
            {
                if (Length == 0)
                {
                    Indexes = null;
                    return;
                }

                if (simpleLength == Length) // positioned sequentially
                {
                    Indexes = null;
                    // Halves spare capacity while it stays at least twice Length, then rounds up
                    // to a multiple of 4. Capacity 64 with Length 10 goes to 32, then 16, and
                    // stays 16.
                    if (Values.Length >= simpleLength << 1)
                    {
                        int newCount = Values.Length;
                        do newCount >>= 1;
                        while (newCount >= Length << 1);

                        newCount = (newCount + 3) & ~0x3;
                        Array.Resize(ref Values, newCount);
                    }
                }
                else
                {
                    // Otherwise the values are scattered into a new array of simpleLength rounded
                    // up to 4, and slots with no entry stay default(T).
                    int newCount = (simpleLength + 3) & ~0x3;
                    var data = new T[newCount];

                    for (int i = 0; i < Length; i++)
                    {
                        int index = Indexes[i] - Offset;
                        // Indexes are absolute, so subtracting Offset gives the slot.
                        data[index] = Values[i];
                    }

                    Indexes = null;
                    Values = data;
                    Length = simpleLength;
                }
            }

            /// <summary>
            /// Converts a sequence block to discrete mode. It keeps the slots that object.Equals
            /// does not find null and skips the relative range [index, index + count), which the
            /// caller is clearing; a count of 0 skips nothing. Values is compacted in place, which
            /// works because the write position never passes the read position. requiredLength only
            /// sizes the first Indexes array: 4 below 57, otherwise one eighth rounded up (13 for
            /// 100).
            /// </summary>
            public void TransformToDiscreteMode(int requiredLength, int index, int count)
            {
                if (Length == 0)
                {
                    // An empty block only needs an empty Indexes array.
                    Indexes = EmptyArray<int>.Instance;
                    return;
                }

                // This length is measured with length that represents the density of elements in the array.
                Indexes = new int[requiredLength < 57
                    ? 4
                    : (requiredLength + 7) >> 3];

                // An index of 0 puts the skipped range at the front, so scanning begins after it.
                // Otherwise scanning begins at 0, and the first pass stops at index.
                int begin = index == 0 ? index + count : 0;
                int destIndex = 0, firstIndex = begin, remoteIndex = count == 0 ? Length : index;
                if (begin == 0)
                {
                    // Leading elements keep their positions until the first empty one
                    for (; firstIndex < remoteIndex; firstIndex++)
                    {
                        if (object.Equals(Values[firstIndex], null))
                        {
                            // The empty slot is skipped, and from here on values must move down to
                            // destIndex.
                            firstIndex++;
                            break;
                        }

                        // Indexes grows through GrowSize, but when twice the new size would exceed
                        // Values' capacity, that capacity is used instead.
                        if (destIndex >= Indexes.Length)
                        {
                            int newLength = ArrayHelper.GrowSize(destIndex + 1, BlockItemLimit, Indexes.Length);
                            if ((newLength << 1) > Values.Length)
                                newLength = Values.Length;

                            Array.Resize(ref Indexes, newLength);
                        }

                        // Leading entries index their own slots.
                        Indexes[destIndex++] = firstIndex + Offset;
                    }
                }

                while (true)
                {
                    for (; firstIndex < remoteIndex; firstIndex++)
                    {
                        if (!object.Equals(Values[firstIndex], null))
                        {
                            if (destIndex >= Indexes.Length)
                            {
                                int newLength = ArrayHelper.GrowSize(destIndex + 1, BlockItemLimit, Indexes.Length);
                                if ((newLength << 1) > Values.Length)
                                    newLength = Values.Length;

                                Array.Resize(ref Indexes, newLength);
                            }

                            Indexes[destIndex] = firstIndex + Offset;
                            // Compacts the value down to its entry position.
                            Values[destIndex++] = Values[firstIndex];
                        }
                    }

                    // After the first pass, a second pass covers everything after the skipped
                    // range.
                    if (remoteIndex >= Length)
                        break;

                    firstIndex = index + count;
                    remoteIndex = Length;
                }

                // Values takes the capacity of Indexes, and slots past the entries are nulled for
                // String and Object types.
                if (Indexes.Length != Values.Length)
                {
                    Array.Resize(ref Values, Indexes.Length);
                }

                if (IsReferenceType && Values.Length > destIndex)
                {
                    Array.Clear(Values, destIndex, Values.Length - destIndex);
                }

                Length = destIndex;
                // Positions have moved, so the SearchIndex cursor is reset.
                _index = -1;
            }

            /// <summary>
            /// Copies the block for a new Offset. In discrete mode the indexes shift by the offset
            /// difference so they stay absolute. Copy uses this to move whole blocks between
            /// positions with the same in-block offset.
            /// </summary>
            internal SparseBlock Clone(int offset)
            {
                var result = new SparseBlock();
                result.Offset = offset;
                result.Length = Length;

                if (Indexes != null)
                {
                    // shifting is the change of Offset. Copy clones blocks to a different block
                    // key, so the indexes move with it.
                    int shifting = offset - Offset;
                    if (shifting == 0)
                    {
                        result.Indexes = GrapeCity.CalcEngine.ArrayHelper.Clone(Indexes, Length);
                    }
                    else
                    {
                        var newIndexes = new int[Indexes.Length];
                        for (int i = 0; i < Length; i++)
                        {
                            newIndexes[i] = Indexes[i] + shifting;
                        }

                        result.Indexes = newIndexes;
                    }
                }

                result.Values = GrapeCity.CalcEngine.ArrayHelper.Clone(Values, Length);
                return result;
            }
        }
    }
}
