/*
 * Stores a fixed logical length of object slots, most of them null. Positions below
 * MAX_UNPACKED_LENGTH live in a plain object array (marray, valid up to mnused). Higher positions
 * live in mpacked, an array of index/value pairs kept sorted by index and searched with
 * BinaryInsertEx. The indexer, the range operations and the static copy, move and swap helpers
 * send each position to one of these two regions, and InternalCopy splits a range into up to four
 * region-to-region steps. When the packed list gains its first entry, the plain array is grown and
 * mnused is set to the full limit, and the searches that cross regions lean on that. Custom
 * serialization writes both regions; OnDeserialization rebuilds them and raises Deserialized only
 * after every nested SparseArray value has raised its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
#pragma warning disable IDE1006

namespace FarPoint.Win.Spread.Model
{
    /// <summary> 
    /// This class is very similar to an array containing objects except that NULL
    /// elements are optimized for. It is assumed that there will be many more elements
    /// that are NULL then those that are not. 
    /// </summary>
    /// <remarks>
    /// The sparse array is made up of two arrays. One contains those element
    /// starting at index 0 that are not NULL, the other contains those element located
    /// anywhere in the array that are not NULL. Elements are moved from one array to
    /// the other as necessary by the index operator.
    /// </remarks>
    [Serializable]
    internal class SparseArray : ISerializable, IDeserializationCallback
    {
        // treat this class as C++ style because of its internal structure

        // constants

        private const int INITIAL_CAPACITY = 0x20; // Initial capacity for array allocated is 32
        /// <summary>
        /// Serves as the upper bound for lengths and as the fallback capacity in CalcNewAlloc;
        /// MaxCapacity exposes it.
        /// </summary>
        private const int MAXIMUM_CAPACITY = Int32.MaxValue; // Maximum capacity for this class
        // default maximum length of the unpacked array
        private const int INIT_MAX_UNPACKED_LENGTH = 200000;

        // fields 

        // array containing objects whose indexes have an implicit connection to their indexes
        private object[] marray = null;
        // array containing objects that exist at indexes larger than the internal array
        private Element[] mpacked = null;
        // number of elements in the internal array that are currently allocated
        private int mnalloc_array = 0;
        // number of elements in the external array that are currently allocated
        private int mnalloc_packed = 0;
        // number of non null elements in the internal array
        private int mnelements_array = 0;
        // number of non null elements in the external arrays
        private int _mnelements_packed = 0;
        // number of way allocated in the internal arrays
        private int mnused = 0;
        // number of elements available in the array (NULLS and NON-NULLS)
        private int mnlength = 0;

        // these four fields are placeholders for storing data between serialization
        // need for this class to operate properly
        private int[] loadindexes = null;
        /// <summary>
        /// Values read from the stream for the packed list, paired by position with loadindexes;
        /// OnDeserialization turns them into Element entries.
        /// </summary>
        private object[] loadpacked = null;
        /// <summary>
        /// Filled only by the older stream layout when it held one plain array; its first
        /// MAX_UNPACKED_LENGTH values go into marray and the non-null rest into the packed list.
        /// </summary>
        private object[] loadarray = null;
        /// <summary>
        /// Set when the stream version is below 1, which sends OnDeserialization down the branches
        /// for that layout.
        /// </summary>
        private bool loadoldver = false;

        /// <summary>
        /// Number of nested SparseArray values whose Deserialized event is still awaited; this
        /// array raises its own event when it reaches zero.
        /// </summary>
        private int cSparseArrays = 0;

        // A property for _mnelments_packed
        // if the elements in this array are almost NULL,
        // allocate the array as much as length. 
        private int mnelements_packed
        {
            get { return _mnelements_packed; }
            // Every write of the packed count goes through here, including the ++, -- and -= in
            // the methods below. When the count first becomes positive, marray is grown to
            // MAX_UNPACKED_LENGTH slots and mnused is set to that limit. From then on the plain
            // region counts as fully used, and a scan that runs off its end lands exactly on
            // MAX_UNPACKED_LENGTH, the first packed position.
            set
            {
                if (_mnelements_packed == 0 && mnused != MAX_UNPACKED_LENGTH && value > 0)
                {
                    if (MAX_UNPACKED_LENGTH > mnalloc_array)
                        ResizeArray(MAX_UNPACKED_LENGTH);
                    // ResizeArray copies only the first mnused values, so the array is grown
                    // before mnused is raised to keep the existing values.
                    mnused = MAX_UNPACKED_LENGTH;
                }
                _mnelements_packed = value;
            }
        }

        // max array allocation
        private int MAX_UNPACKED_LENGTH = INIT_MAX_UNPACKED_LENGTH;

        /// <summary>
        /// Creates an array of length zero; the indexer ignores every write until Length or
        /// InsertRange makes room.
        /// </summary>
        public SparseArray()
        {
        }

        /// <summary>
        /// Sets only the logical length; no storage is allocated until a non-null value is written.
        /// </summary>
        public SparseArray(int length)
            : this()
        {
            mnlength = length;
        }

        public SparseArray(int length, bool dummy)
            : this(length)
        {
            // dummy param to distinguish constructor to SparseArray(int length, Array data)
        }

        /// <summary>
        /// Fills the array from data, taking at most length values. Example with the default limit
        /// of 200000 and 200010 values: the first 200000 are copied into marray and the other 10
        /// become packed entries at positions 200000 to 200009.
        /// </summary>
        public SparseArray(int length, Array data)
            : this(length)
        {
            if (data != null) // no "data == null" check causes an unexpected exception.
            {
                int lowerbound = data.GetLowerBound(0);
                // Number of values taken: the element count of data, capped at length.
                int max = Math.Min(length, data.GetUpperBound(0) - lowerbound + 1);

                if (max > 0)
                {
                    ResizeArray(max);

                    // This Array.Copy overload starts at the first element of each array, so the
                    // first value copied lands at position 0.
                    Array.Copy(data, marray,
                               Math.Min(max, MAX_UNPACKED_LENGTH));
                    // not recount the marray, just update the mnused
                    mnused = mnelements_array = Math.Min(max, MAX_UNPACKED_LENGTH);

                    if (max > MAX_UNPACKED_LENGTH)
                    {
                        ResizePacked(max - MAX_UNPACKED_LENGTH);
                        // Each remaining value, null or not, becomes a packed entry. Positions
                        // increase with i, so the list is sorted as BinaryInsertEx requires.
                        for (int i = 0; i < max - MAX_UNPACKED_LENGTH; i++)
                        {
                            mpacked[i] = new Element(i + MAX_UNPACKED_LENGTH,
                                                     data.GetValue(i + MAX_UNPACKED_LENGTH));
                        }
                        // The count is set through the property only after the entries exist.
                        // mnused already equals MAX_UNPACKED_LENGTH here, so the property's growth
                        // step does nothing.
                        mnelements_packed = max - MAX_UNPACKED_LENGTH;
                    }
                }
            }
        }

        // used for serialization
        protected SparseArray(SerializationInfo info, StreamingContext context)
        {
            bool bEmpty;

            // GetObjectData writes version 2. A version below 1 uses a different key layout, which
            // the else branch stashes and OnDeserialization finishes.
            int nVersion = info.GetInt32("SparseArray_saveVersion");
            if (nVersion >= 1)
            {
                mnlength = info.GetInt32("l");

                bEmpty = info.GetBoolean("e");
                // An empty array keeps its length but allocates nothing.
                if (bEmpty)
                    return;

                marray = (object[])info.GetValue("a", typeof(object[]));
                // The saved array was trimmed to mnused, so its length restores both the capacity
                // and the used count.
                mnalloc_array = mnused = marray.Length;
                mnelements_array = info.GetInt32("c");

                // Assigning through the property can grow marray and set mnused to the limit, as
                // it does for any first packed entry.
                mnelements_packed = info.GetInt32("p");
                if (mnelements_packed > 0)
                {
                    // The packed list is rebuilt from these parallel arrays in OnDeserialization,
                    // once the whole graph is available.
                    loadindexes = (int[])info.GetValue("i", typeof(int[]));
                    loadpacked = (object[])info.GetValue("b", typeof(object[]));
                }

                if (nVersion > 1)
                {
                    // Version 1 streams lack this key and keep the default limit.
                    MAX_UNPACKED_LENGTH = info.GetInt32("MAX_UNPACKED_LENGTH");
                }
            }
            else
            {
                loadoldver = true;
                mnlength = info.GetInt32("l");

                // In this layout the flag tells whether the data were saved as index/value pairs
                // or as one plain array; both use the key d.
                bool bPacked = info.GetBoolean("p");
                bEmpty = info.GetBoolean("b");
                if (!bEmpty)
                {
                    if (bPacked)
                    {
                        loadindexes = (int[])info.GetValue("i", typeof(int[]));
                        loadpacked = (object[])info.GetValue("d", typeof(object[]));
                    }
                    else
                        loadarray = (object[])info.GetValue("d", typeof(object[]));
                }
            }
        }

        // Serialization Save version Number
        const int saveVersion = 2;
        // used for serialization
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the version-2 layout that the serialization constructor reads; an empty array
            // stores only its version, length and flag.
            bool bEmpty = IsEmpty;

            info.AddValue("SparseArray_saveVersion", saveVersion);
            info.AddValue("l", mnlength);
            info.AddValue("e", bEmpty);
            if (!bEmpty)
            {
                // reduce the space
                object[] unpacked = new object[mnused];
                // Only the first mnused slots are written, so unused capacity is not stored.
                Array.Copy(marray, unpacked, mnused);
                info.AddValue("a", unpacked);
                info.AddValue("c", mnelements_array);
                info.AddValue("p", mnelements_packed);
                if (mnelements_packed > 0)
                {
                    // Splits the packed entries into parallel arrays of positions and values,
                    // keeping their sorted order.
                    int[] indexes = new int[mnelements_packed];
                    object[] nonNulls = new object[mnelements_packed];

                    for (int i = 0; i < mnelements_packed; i++)
                    {
                        indexes[i] = mpacked[i].Index;
                        nonNulls[i] = mpacked[i].Data;
                    }
                    info.AddValue("i", indexes);
                    info.AddValue("b", nonNulls);
                }

                info.AddValue("MAX_UNPACKED_LENGTH", MAX_UNPACKED_LENGTH);
            }
        }

        public bool IsEmpty
        {
            get
            {
                // True for a zero length even if storage remains, and for any length when both
                // counters are zero.
                return mnlength == 0 || (mnelements_array == 0 && mnelements_packed == 0);
            }
        }

        /// <summary>
        /// Returns the smallest power of two that is at least alloc, starting from INITIAL_CAPACITY
        /// (32). For example, alloc 0 or 20 gives 32, alloc 100 gives 128 (via 64), and alloc
        /// 200000 gives 262144. A negative result is replaced by MAXIMUM_CAPACITY.
        /// </summary>
        private int CalcNewAlloc(int alloc)
        {
            int alloc2 = INITIAL_CAPACITY;
            for (; alloc2 < alloc && alloc2 <= MAXIMUM_CAPACITY; alloc2 <<= 1)
            {
            }
            if (alloc2 < 0)
            {
                alloc2 = MAXIMUM_CAPACITY;
            }
            return alloc2;
        }
        /// <summary>
        /// Replaces marray with a new array of CalcNewAlloc(alloc) slots and keeps the first mnused
        /// values. It can shrink as well as grow, and RemoveRange and MaxUnpackedLength use it to
        /// shrink; the new capacity must hold mnused values or Array.Copy throws.
        /// </summary>
        private void ResizeArray(int alloc)
        {
            int newAlloc = CalcNewAlloc(alloc);
            object[] bigger = new object[newAlloc];

            if (mnused > 0)
                Array.Copy(marray, 0, bigger, 0, mnused);

            // don't know why require this
            if (mnelements_array > newAlloc)
                mnelements_array = newAlloc;

            marray = bigger;
            mnalloc_array = newAlloc;
        }

        /// <summary> 
        /// Create a dynamically sizable, sorted array to store those elements that
        /// have indexes larger then the array fixed size.
        /// </summary>
        /// <remarks>
        /// The array is always sorted by the index field in lowest to highest order.
        /// </remarks>
        internal void ResizePacked(int alloc)
        {
            // Capacity follows CalcNewAlloc, so ResizePacked(mnalloc_packed + 1) doubles it.
            // Entries beyond the new capacity are dropped and the count is cut to match.
            int newAlloc = CalcNewAlloc(alloc);
            Element[] bigger = new Element[newAlloc];

            if (mnelements_packed > 0 && mpacked != null)
                Array.Copy(mpacked, 0, bigger, 0, Math.Min(mnelements_packed, newAlloc));

            mpacked = bigger;

            if (mnelements_packed > newAlloc)
                mnelements_packed = newAlloc;

            mnalloc_packed = newAlloc;
        }

        /// <summary> 
        /// Perform an insert into the sorted array index
        /// </summary>
        /// <remarks>
        /// Performs a binary search to find the correct location to insert a new index
        /// into the index array. This is necessary so that it is not necessary to
        /// resize the array once it has grown to the maximum size.
        /// </remarks>
        internal int BinaryInsertEx(int index)
        {
            // Lower-bound search over the used entries. It returns the slot of the first entry
            // whose Index is at least index, or mnelements_packed when all are smaller. With
            // Indexes 200000, 200005 and 200010, searching 200005 returns 1, 200007 returns 2 and
            // 300000 returns 3. lo and hi stay exclusive bounds: mpacked[lo].Index is below index
            // and mpacked[hi].Index is at or above it.
            int lo = -1;
            int hi = mnelements_packed;

            while (hi - lo > 1)
            {
                int pindex = (lo + hi) >> 1;
                if (index <= mpacked[pindex].Index)
                    hi = pindex;
                else
                    lo = pindex;

                // Stops early when the entries around index are not in ascending order; on a
                // sorted list this test never holds.
                if (hi < mnelements_packed && mpacked[hi].Index < index
                    || 0 <= lo && index < mpacked[lo].Index)
                {
                    break;
                }
            }

            return hi;
        }

        /// <summary>
        /// Sets, replaces or removes the packed entry for position index and keeps the list sorted.
        /// A non-null value overwrites an existing entry or is inserted at the lower-bound slot.
        /// Null removes an existing entry, or does nothing if there is none.
        /// </summary>
        private void BinaryInsert(int index, object o)
        {
            int idx = BinaryInsertEx(index);

            // The list grows before the case is known, so the shifts below always have one free
            // slot after the last entry to read from or write to.
            if (mnelements_packed >= mnalloc_packed)
                ResizePacked(mnalloc_packed + 1);

            if (idx < mnelements_packed && index == mpacked[idx].Index)
            {
                if (o != null)
                    mpacked[idx].Data = o;
                else
                {
                    if (mnelements_packed - idx > 0)
                        Array.Copy(mpacked, idx + 1, mpacked, idx,
                                   mnelements_packed - idx);
                    --mnelements_packed;
                }
            }
            else
            {
                if (o != null)
                {
                    if (mnelements_packed - idx > 0)
                        Array.Copy(mpacked, idx, mpacked, idx + 1,
                                   mnelements_packed - idx);
                    mpacked[idx].Index = index;
                    mpacked[idx].Data = o;
                    // The increment goes through the mnelements_packed property, so the first
                    // insertion into an empty list also expands marray to the limit.
                    ++mnelements_packed;
                }
            }
        }

        /// <summary>
        /// Exact lookup built on BinaryInsertEx: the lower-bound slot is a match only if its Index
        /// equals index; otherwise the result is -1.
        /// </summary>
        private int BinarySearch(int index)
        {
            int idx = BinaryInsertEx(index);

            if (idx < mnelements_packed && index == mpacked[idx].Index)
                return idx;

            return -1;
        }

        /// <summary> 
        /// Operator that mimics an array with objects, but allows for much better optimization
        /// of NULL elements in the array.
        /// </summary>
        public object this[int index]
        {
            get
            {
                // Positions outside 0 to Length - 1 read as null instead of throwing.
                if (index < 0 || index >= mnlength)
                    return null;
                if (mnelements_array == 0 && mnelements_packed == 0)
                    return null;

                // The region read is chosen only by comparing with MAX_UNPACKED_LENGTH.
                if (index >= MAX_UNPACKED_LENGTH)
                {
                    int idx = BinarySearch(index);
                    if (idx == -1)
                        return null;
                    return mpacked[idx].Data;
                }
                else
                {
                    // Slots at or past mnused read as null even where marray has capacity.
                    if (index >= mnused)
                        return null;
                    return marray[index];
                }
            }
            set
            {
                // Writes outside the length are ignored without error.
                if (index < 0 || index >= mnlength)
                    return;
                // Positions at or above the limit go to the sorted list, where null deletes the
                // entry.
                if (index >= MAX_UNPACKED_LENGTH)
                    BinaryInsert(index, value);
                else  // caution! index < MAX_UNPACKED_LENGTH
                {
                    bool bRecount = false;
                    // A non-null value past the used end extends mnused to index + 1, growing
                    // marray through CalcNewAlloc if needed. For example, setting position 5 in an
                    // empty array allocates 32 slots and makes mnused 6.
                    if (mnused <= index && value != null)
                    {
                        int toAllocate = index + 1;
                        if (toAllocate > mnalloc_array)
                            ResizeArray(toAllocate);
                        mnused = toAllocate;
                    }
                    else if (mnelements_packed == 0)
                    {
                        // With no packed entries, mnused is trimmed after the write so that
                        // trailing nulls are not counted; with packed entries present, mnused is
                        // left as it is.
                        bRecount = true;
                    }

                    if (index < mnused)
                    {
                        // The non-null counter changes only when a slot switches between null and
                        // non-null; replacing one value with another leaves it unchanged.
                        object saved_value = marray[index];
                        if (saved_value != null && value == null)
                            mnelements_array--;
                        else if (saved_value == null && value != null)
                            mnelements_array++;
                    }
                    // A null written past the allocated capacity needs no storage and is dropped.
                    if (index < mnalloc_array)
                    {
                        marray[index] = value;
                        // Continuing the example, clearing position 5 again brings the counter to
                        // 0, and RecountUsed brings mnused back to 0.
                        if (bRecount)
                            RecountUsed();
                    }
                }
            }
        }
        /// <summary>
        /// Moves mnused down past trailing null slots, stopping at the last non-null value or at 0;
        /// it never raises mnused.
        /// </summary>
        private void RecountUsed()
        {
            for (int i = mnused - 1; i >= 0; i--)
            {
                if (marray[i] != null)
                    break;
                mnused--;
            }
        }

        public int MaxUnpackedLength
        {
            get { return MAX_UNPACKED_LENGTH; }
            // Changing the limit relocates values so that each position still reads the same
            // through the indexer.
            set
            {
                int oldVal = MAX_UNPACKED_LENGTH;
                MAX_UNPACKED_LENGTH = value;
                // Lowering the limit moves the entries that now lie beyond it into the packed list
                // and then shrinks the plain array.
                if (oldVal > value && mnused > value)
                {
                    // BinaryInsert ignores null values, so only non-null slots become packed
                    // entries. end keeps the old mnused because the first insertion can change
                    // mnused through the packed-count property.
                    for (int i = value, end = mnused; i < end; i++)
                    {
                        BinaryInsert(i, marray[i]);
                        marray[i] = null;
                    }
                    mnused = value;

                    if (mnalloc_array > mnused / 2)
                    {
                        ResizeArray(mnused);
                    }
                }
                else if (oldVal < value)
                {
                    // Raising the limit moves the packed entries that now fall below it back into
                    // marray, taking them from the front of the sorted list. For example, going
                    // from 200000 to 300000 with entries at 200005, 250000 and 400000 moves the
                    // first two, sets mnused to 250001 and leaves one packed entry.
                    int sz = 0;
                    while (sz < mnelements_packed && mpacked[sz].Index < value)
                    {
                        if (mnalloc_array <= mpacked[sz].Index)
                        {
                            ResizeArray(mpacked[sz].Index + 1);
                        }
                        marray[mpacked[sz].Index] = mpacked[sz].Data;
                        sz++;
                    }
                    if (sz > 0)
                    {
                        mnused = mpacked[sz - 1].Index + 1;
                        mnelements_packed -= sz;
                        // Shifts the remaining entries to the front so the list still starts at
                        // slot 0.
                        Array.Copy(mpacked, sz, mpacked, 0, mnelements_packed);

                        if (mnalloc_packed > mnelements_packed / 2)
                            ResizePacked(mnelements_packed);
                    }
                }
            }
        }
        public int Length
        {
            get { return mnlength; }
            set
            {
                // Values outside 0 to MAXIMUM_CAPACITY are ignored.
                if (value < 0 || value > MAXIMUM_CAPACITY)
                    return;
                mnlength = value;
                if (mnelements_packed > 0)
                {
                    // Shortening drops packed entries at or beyond the new length. The list is
                    // sorted, so they all sit at its end and the scan stops at the first entry
                    // that remains.
                    for (int i = mnelements_packed - 1; i >= 0; i--)
                    {
                        if (mpacked[i].Index < mnlength)
                            break;
                        mnelements_packed--;
                    }
                    // The packed list is reallocated once it is less than half full.
                    if (mnelements_packed < mnalloc_packed / 2)
                        ResizePacked(mnelements_packed);
                }
                // Slots of marray from the new length to mnused are cleared so their values cannot
                // reappear if the array grows again.
                if (value < mnused)
                {
                    Array.Clear(marray, value, mnused - value);
                    mnused = value;
                }
            }
        }
        public int DataLength
        {
            get
            {
                // One past the highest position that has storage. That is the last packed entry's
                // Index + 1 when packed entries exist, and mnused otherwise; with entries ending
                // at 200009 it is 200010.
                if (mnelements_packed > 0)
                    return mpacked[mnelements_packed - 1].Index + 1;
                else
                    return mnused;
            }
        }

        static public int MaxCapacity
        {
            get { return MAXIMUM_CAPACITY; }
        }

        /// <summary>
        /// Drops all storage and counters but keeps Length, so the array reads as all null with the
        /// same size.
        /// </summary>
        public void Clear()
        {
            mpacked = null;
            marray = null;

            mnalloc_array = 0;
            mnalloc_packed = 0;
            mnelements_array = 0;
            mnelements_packed = 0;
            mnused = 0;
        }
        /// <summary>
        /// Empties count slots from index without changing Length. Removing the range pulls later
        /// values down by count, and inserting the same range pushes them back, leaving nulls in
        /// between. The range must end at or before Length.
        /// </summary>
        public void Clear(int index, int count)
        {
            if (index < 0 || count < 0 || mnlength < index + count)
                return;

            InternalRemoveRange(index, count);
            InternalInsertRange(index, count);
        }

        /// <summary>
        /// Copies the first count slots of src to the start of dest. count must fit both lengths;
        /// invalid arguments do nothing.
        /// </summary>
        static public void Copy(SparseArray src, SparseArray dest, int count, bool cloneElements)
        {
            if (src == null || dest == null || count <= 0 || count > src.mnlength || count > dest.mnlength)
                return;

            InternalCopy(src, 0, dest, 0, count, cloneElements);
        }

        static public void Copy(SparseArray src, int srcIndex, SparseArray dest, int destIndex, int count, bool cloneElements)
        {
            // Both ranges must start inside their arrays and fit within their lengths, or nothing
            // happens. With cloneElements set, each ICloneable value is cloned instead of shared.
            if (src == null || dest == null
                || srcIndex < 0 || srcIndex >= src.mnlength || destIndex < 0 || destIndex >= dest.mnlength
                || count <= 0 || count > src.mnlength - srcIndex || count > dest.mnlength - destIndex)
                return;

            InternalCopy(src, srcIndex, dest, destIndex, count, cloneElements);
        }

        static public void Move(SparseArray src, SparseArray dest, int count)
        {
            if (src == null || dest == null || count <= 0 || count > src.mnlength || count > dest.mnlength)
                return;

            // The values pass through a temporary array so the source range can be cleared before
            // the destination is written. This keeps the result right when src and dest are the
            // same array and the ranges overlap.
            SparseArray temp = new SparseArray(count);
            InternalCopy(src, 0, temp, 0, count, false);
            src.Clear(0, count);
            InternalCopy(temp, 0, dest, 0, count, false);
        }

        static public void Move(SparseArray src, int srcIndex, SparseArray dest, int destIndex, int count)
        {
            if (src == null || dest == null
                || srcIndex < 0 || srcIndex >= src.mnlength || destIndex < 0 || destIndex >= dest.mnlength
                || count <= 0 || count > src.mnlength - srcIndex || count > dest.mnlength - destIndex)
                return;

            // Same three steps as the other overload, using the given offsets.
            SparseArray temp = new SparseArray(count);
            InternalCopy(src, srcIndex, temp, 0, count, false);
            src.Clear(srcIndex, count);
            InternalCopy(temp, 0, dest, destIndex, count, false);
        }

        static public void Swap(SparseArray src, SparseArray dest, int count)
        {
            if (src == null || dest == null || count <= 0 || count > src.mnlength || count > dest.mnlength)
                return;

            // Delegates to the offset overload with both ranges starting at 0.
            Swap(src, 0, dest, 0, count);
        }

        static public void Swap(SparseArray src, int srcIndex, SparseArray dest, int destIndex, int count)
        {
            if (src == null || dest == null
                || srcIndex < 0 || srcIndex >= src.mnlength || destIndex < 0 || destIndex >= dest.mnlength
                || count <= 0 || count > src.mnlength - srcIndex || count > dest.mnlength - destIndex)
                return;

            // dest's range is saved first because the second copy overwrites it; the saved values
            // are then written into src's range.
            SparseArray temp = new SparseArray(count);
            InternalCopy(dest, destIndex, temp, 0, count, false);
            InternalCopy(src, srcIndex, dest, destIndex, count, false);
            InternalCopy(temp, 0, src, srcIndex, count, false);
        }

        static private void Unpacked2Unpacked(SparseArray src, int srcIndex, SparseArray dest, int destIndex, int count, bool cloneElements)
        {
            // copy from unpacked area to unpacked area only
            int i = 0;
            // Used only by InternalCopy, for the part of a range that lies below the limit in both
            // arrays. dest.marray is first grown to hold destIndex + count slots.
            if (dest.mnalloc_array < destIndex + count)
                dest.ResizeArray(destIndex + count);

            // preCount is how many source slots physically exist in src.marray, capped at count.
            // Slots past the end of src.marray count as null and are cleared in dest below.
            int preCount = count;
            if ((src.marray != null) && (srcIndex < src.marray.Length))
            {
                preCount = src.marray.Length - srcIndex;
            }

            preCount = Math.Min(preCount, count);

            // With no source storage in reach, the destination range is simply cleared.
            if ((src.marray == null) || (srcIndex >= src.marray.Length))
            {
                Array.Clear(dest.marray, destIndex, preCount);
            }
            else if (cloneElements)
            {
                // Cloning applies to each ICloneable value; other values, including null, are
                // copied as references.
                for (i = 0; i < preCount; i++)
                {
                    if (src.marray[srcIndex + i] is ICloneable)
                    {
                        dest.marray[destIndex + i] = ((ICloneable)(src.marray[srcIndex + i])).Clone();
                    }
                    else
                        dest.marray[destIndex + i] = src.marray[srcIndex + i];
                }
            }
            else
                Array.Copy(src.marray, srcIndex, dest.marray, destIndex, preCount);

            // Clears the destination slots that had no source slot, so old dest values do not
            // survive the copy.
            if (count > preCount)
                Array.Clear(dest.marray, destIndex + preCount, count - preCount);

            // dest.mnused grows to cover the range and is then trimmed past any trailing nulls.
            if (dest.mnused < destIndex + count)
            {
                dest.mnused = destIndex + count;
                dest.RecountUsed();
            }
            // The non-null counter is raised to at least destIndex + preCount instead of being
            // counted again.
            dest.mnelements_array = Math.Max(dest.mnelements_array, destIndex + preCount);
        }
        static private void Unpacked2Packed(SparseArray src, int srcIndex, SparseArray dest, int destIndex, int count, bool cloneElements)
        {
            // copy from unpacked area to packed area only
            int i = 0;
            // Copies an unpacked source range into dest's packed list and replaces all of dest's
            // entries in the destination range. The non-null source values are counted first so
            // the new list can be sized.
            int nonNullElements = 0;

            if (src.marray != null)
            {
                for (i = 0; i < count; i++)
                {
                    if ((srcIndex + i < src.marray.Length) && src.marray[srcIndex + i] != null)
                        nonNullElements++;
                }
            }

            // start and end bracket dest's existing entries in [destIndex, destIndex + count), and
            // readdElements is the net change in entry count, which may be negative. Example: with
            // dest entries at 210000, 210002 and 300000, copying 5 slots to 210000 gives start 0
            // and end 2; two non-null sources make the net change 0.
            int start = dest.BinaryInsertEx(destIndex);
            int end = dest.BinaryInsertEx(destIndex + count);
            int readdElements = nonNullElements - (end - start);

            // A fresh list sized by CalcNewAlloc for the new total. New entries are written from
            // slot start in source order, so they stay sorted.
            Element[] temp = new Element[dest.CalcNewAlloc(readdElements + dest.mnelements_packed)];
            if (src.marray != null)
            {
                if (cloneElements)
                {
                    // nonNullElements is reused as the write offset and advances only for non-null
                    // sources, so nulls leave no entries.
                    for (i = 0, nonNullElements = 0; i < count; i++)
                    {
                        if (srcIndex + i < src.marray.Length)
                        {
                            if (src.marray[srcIndex + i] is ICloneable)
                            {
                                temp[start + nonNullElements] =
                                    new Element(destIndex + i,
                                                ((ICloneable)(src.marray[srcIndex + i])).Clone());
                            }
                            else if (src.marray[srcIndex + i] != null)
                                temp[start + nonNullElements] =
                                    new Element(destIndex + i,
                                                (src.marray[srcIndex + i]));
                            if (src.marray[srcIndex + i] != null)
                                ++nonNullElements;
                        }
                    }
                }
                else
                {
                    for (i = 0, nonNullElements = 0; i < count; i++)
                    {
                        if ((srcIndex + i < src.marray.Length) && src.marray[srcIndex + i] != null)
                        {
                            temp[start + nonNullElements] =
                                new Element(destIndex + i, src.marray[srcIndex + i]);
                            nonNullElements++;
                        }
                    }
                }
            }

            if (dest.mpacked != null)
            {
                // Entries before the range keep their slots and those after it move by
                // readdElements. The list stays sorted because every copied position lies between
                // those two groups.
                Array.Copy(dest.mpacked, 0, temp, 0, start);
                Array.Copy(dest.mpacked, end, temp, end + readdElements, dest.mnelements_packed - end);
            }
            dest.mpacked = temp;
            // The count is set through the property, so a first entry also expands marray to the
            // limit.
            dest.mnelements_packed += readdElements;
        }
        static private void Packed2Unpacked(SparseArray src, int srcIndex, SparseArray dest, int destIndex, int count, bool cloneElements)
        {
            // copy from packed area to unpacked area only
            int i = 0;
            // Copies a packed source range into dest.marray. start is the first source entry at or
            // after srcIndex, and selected counts the entries inside the range.
            int start = src.BinaryInsertEx(srcIndex);
            int selected = 0;
            for (selected = 0; start + selected < src.mnelements_packed && src.mpacked[start + selected].Index < srcIndex + count; selected++)
            {
            }

            // destCount is how many slots fit below dest's limit from destIndex, at most count.
            // With a limit of 200000 and destIndex 199995 it is 5 when count is larger.
            int destCount = Math.Min(Math.Max(dest.MAX_UNPACKED_LENGTH - destIndex, 0), count);

            // A buffer of destCount nulls receives each entry at offset Index - srcIndex. Copying
            // it over dest therefore also clears the destination slots that had no source entry.
            object[] temp = new object[destCount];
            for (i = 0; i < selected; i++)
            {
                int index = src.mpacked[start + i].Index;
                // Stops at the first entry whose offset would fall outside the buffer.
                if (index >= srcIndex + destCount)
                    break;

                if (cloneElements && (src.mpacked[start + i].Data is ICloneable))
                    temp[index - srcIndex] = ((ICloneable)(src.mpacked[start + i].Data)).Clone();
                else
                    temp[index - srcIndex] = src.mpacked[start + i].Data;
            }

            if (dest.mnalloc_array < destIndex + destCount)
                dest.ResizeArray(destIndex + destCount);

            Array.Copy(temp, 0, dest.marray, destIndex, destCount);

            if (dest.mnused < destIndex + destCount)
            {
                dest.mnused = destIndex + destCount;
                dest.RecountUsed();
            }

            dest.mnelements_array = Math.Max(dest.mnelements_array, destIndex + destCount);
        }
        static private void Packed2Packed(SparseArray src, int srcIndex, SparseArray dest, int destIndex, int count, bool cloneElements)
        {
            // copy from packed area to packed area only
            int i = 0;
            // Copies a packed source range into dest's packed list and replaces dest's entries in
            // the destination range. selected counts the source entries in [srcIndex, srcIndex +
            // count) from slot start.
            int start = src.BinaryInsertEx(srcIndex);

            for (i = 0; start + i < src.mnelements_packed && src.mpacked[start + i].Index < srcIndex + count; i++)
            {
            }
            int selected = i;
            int destStart = dest.BinaryInsertEx(destIndex);

            for (i = 0; destStart + i < dest.mnelements_packed && dest.mpacked[destStart + i].Index < destIndex + count; i++)
                ;

            // toRemove counts dest entries in [destIndex, destIndex + count), and toInsert is the
            // net change, which can be negative.
            int toRemove = i;
            int toInsert = selected - toRemove;

            if (dest.mnalloc_packed < dest.mnelements_packed + toInsert)
                dest.ResizePacked(dest.mnelements_packed + toInsert);

            // The merged result is built in a fresh array that replaces dest.mpacked at the end.
            Element[] temp = new Element[dest.CalcNewAlloc(toInsert + dest.mnelements_packed)];

            if (cloneElements)
            {
                for (i = 0; i < selected; i++)
                {
                    object o = src.mpacked[start + i].Data;
                    if (o is ICloneable)
                        o = ((ICloneable)o).Clone();
                    // Each copied entry is rebased by destIndex - srcIndex, so an entry at
                    // srcIndex + 3 lands at destIndex + 3.
                    temp[destStart + i] =
                        new Element(destIndex + src.mpacked[start + i].Index - srcIndex, o);
                }
            }
            else
            {
                // Element is a struct, so Array.Copy copies the pairs by value. Rewriting Index in
                // temp leaves the source entries unchanged, which matters when src and dest are
                // the same array.
                if (selected > 0)
                    Array.Copy(src.mpacked, start, temp, destStart, selected);
                for (i = 0; i < selected; i++)
                    temp[destStart + i].Index = destIndex + src.mpacked[start + i].Index - srcIndex;
            }

            if (dest.mpacked != null)
            {
                // Entries before destStart keep their slots, and those after the replaced range
                // shift by toInsert.
                Array.Copy(dest.mpacked, 0, temp, 0, destStart);
                Array.Copy(dest.mpacked, destStart + toRemove, temp, destStart + toRemove + toInsert, dest.mnelements_packed - destStart - toRemove);
            }
            dest.mpacked = temp;
            dest.mnelements_packed += toInsert;
        }
        static protected void InternalCopy(SparseArray src, int srcIndex, SparseArray dest, int destIndex, int count, bool cloneElements)
        {
            // Splits a copy into up to four steps by region, using each array's own limit:
            // unpacked to unpacked, unpacked to packed, packed to unpacked, then packed to packed.
            // Both indexes advance and count drops after each step. Example with both limits at
            // 200000, srcIndex 199990, destIndex 199995 and count 20: 5 slots go unpacked to
            // unpacked, the next 5 go unpacked to packed (to 200000 to 200004), and the last 10 go
            // packed to packed.
            int unpacked_copyIndex = -1;
            int unpacked_copyCount = 0;
            int unpacked_insertIndex = -1;
            int unpacked_insertCount = 0;
            int copied = 0;

            // unpacked_copyCount is how many source slots lie below src's limit;
            // unpacked_insertCount is the same for dest.
            if (srcIndex < src.MAX_UNPACKED_LENGTH)
            {
                // unpacked area of src array exists
                unpacked_copyIndex = srcIndex;
                unpacked_copyCount = Math.Min(count, src.MAX_UNPACKED_LENGTH - srcIndex);
            }

            if (destIndex < dest.MAX_UNPACKED_LENGTH)
            {
                // unpacked area of dest array exists
                unpacked_insertIndex = destIndex;
                unpacked_insertCount = Math.Min(count, dest.MAX_UNPACKED_LENGTH - destIndex);
            }

            if (unpacked_copyCount > 0)
            {
                if (unpacked_insertCount > 0)
                {
                    // Unpacked to Unpacked
                    copied = Math.Min(unpacked_copyCount, unpacked_insertCount);
                    Unpacked2Unpacked(src, srcIndex, dest, destIndex, copied, cloneElements);

                    unpacked_copyCount -= copied;
                    srcIndex += copied;
                    destIndex += copied;
                    count -= copied;
                }
                if (unpacked_copyCount > 0)
                {
                    // Unpacked to Packed
                    Unpacked2Packed(src, srcIndex, dest, destIndex, unpacked_copyCount, cloneElements);
                    destIndex += unpacked_copyCount;
                    srcIndex += unpacked_copyCount;
                    count -= unpacked_copyCount;
                }
            }

            // The rest of the source is in src's packed list. It can still land below dest's limit
            // when destIndex is lower or dest's limit is higher.
            if (count > 0)
            {
                if (destIndex < dest.MAX_UNPACKED_LENGTH)
                {
                    // Packed to Unpacked
                    copied = Math.Min(count, dest.MAX_UNPACKED_LENGTH - destIndex);
                    Packed2Unpacked(src, srcIndex, dest, destIndex, copied, cloneElements);
                    destIndex += copied;
                    srcIndex += copied;
                    count -= copied;
                }

                if (count > 0)
                {
                    // Packed to Packed
                    Packed2Packed(src, srcIndex, dest, destIndex, count, cloneElements);
                }
            }
        }

        /// <summary> 
        /// Insert elements in the array (max index will increase)
        /// </summary>
        public void InsertRange(int index, int count)
        {
            // index may equal Length, which appends empty slots at the end. Non-positive counts
            // and totals above MAXIMUM_CAPACITY are ignored.
            if (index < 0 || index > mnlength || count <= 0 || count + mnlength > MAXIMUM_CAPACITY)
                return;

            InternalInsertRange(index, count);
        }

        protected void InternalInsertRange(int index, int count)
        {
            // Opens count null slots at index and shifts later values up by count. This branch
            // handles a shift that pushes marray values past the limit: marray is shifted in place
            // with enough capacity, and the part beyond the limit is then moved into the packed
            // list.
            if (mnused + count > MAX_UNPACKED_LENGTH && index < mnused)
            {
                if (mnused > 0 && mnused + count > mnalloc_array)
                    ResizeArray(mnused + count);

                Array.Copy(marray, index, marray, index + count, mnused - index);
                Array.Clear(marray, index, count);
                mnused += count;

                // length is the number of shifted slots that now lie at or past the limit.
                int length = mnused - MAX_UNPACKED_LENGTH;
                ResizePacked(length + mnelements_packed);

                if (mnelements_packed > 0)
                {
                    // Existing packed entries are shifted before the overflow is inserted, so only
                    // the old entries move by count; shifting afterwards would move the new
                    // entries too.
                    for (int idx = BinaryInsertEx(index); idx < mnelements_packed; idx++)
                        mpacked[idx].Index += count;
                }

                // Example with limit 200000, mnused 200000 and 3 slots inserted at 10: values from
                // 10 shift up by 3, the 3 that reach 200000 to 200002 move into the packed list,
                // and mnused returns to 200000.
                int cnt = 0;
                for (int i = 0; i < length; i++)
                {
                    if (marray.GetValue(i + MAX_UNPACKED_LENGTH) != null)
                    {
                        BinaryInsert(i + MAX_UNPACKED_LENGTH, marray.GetValue(i + MAX_UNPACKED_LENGTH));
                        cnt++;
                    }
                }
                Array.Clear(marray, MAX_UNPACKED_LENGTH, length);
                // Afterwards the plain region is full, which matches the state the packed-count
                // property sets up.
                mnused = mnelements_array = MAX_UNPACKED_LENGTH;
            }
            else
            {
                // Here every value stays in its region. Packed entries at or after index move up
                // by count, and marray values from index shift when index is inside the used part.
                // Example: with mnused 10, inserting 3 at 4 moves slots 4 to 9 to 7 to 12, clears
                // 4 to 6 and makes mnused 13.
                if (mnelements_packed > 0)
                {
                    for (int idx = BinaryInsertEx(index); idx < mnelements_packed; idx++)
                        mpacked[idx].Index += count;
                }

                if (mnused > 0 && mnused + count > mnalloc_array)
                    ResizeArray(mnused + count);

                if (index < mnused)
                {
                    Array.Copy(marray, index, marray, index + count, mnused - index);
                    Array.Clear(marray, index, count);
                    mnused += count;
                }
            }
            // Length grows in both branches, even when index was past mnused and nothing moved.
            mnlength += count;
        }

        /// <summary>
        /// Remove elements from the array (max index will decrease)
        /// </summary>
        public void RemoveRange(int index, int count)
        {
            // Ignores a start outside the array and a non-positive count.
            if (index < 0 || index >= mnlength || count <= 0 || count > mnlength)
                return;

            InternalRemoveRange(index, count);
        }

        protected void InternalRemoveRange(int index, int count)
        {
            // watermark ends as the slot of the last packed entry that falls below the limit after
            // the shift; those entries are moved into marray further down.
            int watermark = -1;
            // Packed work is needed only when some packed entry lies at or after index.
            if (mnelements_packed > 0 && index <= mpacked[mnelements_packed - 1].Index)
            {
                // start and end bracket the entries inside the removed range; every entry from end
                // on moves down by count.
                int start = BinaryInsertEx(index);
                int end = BinaryInsertEx(index + count);

                for (int i = end; i < mnelements_packed; i++)
                {
                    mpacked[i].Index -= count;
                    if (mpacked[i].Index < MAX_UNPACKED_LENGTH)
                        watermark = i;
                }

                // The removed entries are dropped by shifting the tail over them. watermark moves
                // back by the same number of slots so it still names the same entry.
                if (start != end)
                {
                    Array.Copy(mpacked, end, mpacked, start, mnelements_packed - end);
                    mnelements_packed -= end - start;
                    watermark -= end - start;
                }

                if (mnelements_packed < mnalloc_packed / 2)
                    ResizePacked(mnelements_packed);
            }

            // marray values after the range shift down and the freed tail is cleared.
            if (index < mnused)
            {
                if (marray != null && mnused - index - count > 0)
                    Array.Copy(marray, index + count, marray, index, mnused - index - count);

                if (marray != null)
                {
                    Array.Clear(marray, Math.Max(index, mnused - count), Math.Min(mnused - index, count));

                    if (mnused > index)
                    {
                        if (watermark >= 0)
                        {
                            //Important!!! indexes until watermark are lower than MAX_UNPACKED_LENGTH
                            // these elements are move' to unpacked table
                            int length = mpacked[watermark].Index;
                            // Example with limit 200000, packed entries at 200003 and 200010, and
                            // 5 slots removed at 100: the entries become 199998 and 200005,
                            // watermark is slot 0, 199998 moves into marray and 200005 stays
                            // packed.
                            if (length > mnalloc_array)
                                ResizeArray(length);

                            for (int i = 0; i <= watermark; i++)
                            {
                                Element e = (Element)mpacked[i];
                                marray[e.Index] = e.Data;
                            }

                            // When every packed entry moved, mnused becomes one past the highest
                            // moved position.
                            if (watermark >= mnelements_packed - 1)
                            { /* Important!!! if all elements are removed, must clear packed table (mpacked) */
                                Array.Clear(mpacked, 0, mpacked.Length);
                                mnelements_packed = 0;
                                mnused = length + 1;
                            }
                            else
                            {
                                /* if watermark is no end of the table(mpacked), set back themselves to head */
                                Array.Copy(mpacked, watermark + 1, mpacked, 0, mnelements_packed - (watermark + 1));
                                /* Important!!! clear the tail of moved packed table */
                                Array.Clear(mpacked, mnelements_packed - (watermark + 1), watermark + 1);
                                mnelements_packed -= watermark + 1;
                            }
                        }

                        // Trailing nulls are trimmed only when no packed entries remain.
                        if (mnelements_packed == 0)
                            RecountUsed();
                    }
                }
                // marray is reallocated when less than half of its capacity is used.
                if (mnused < mnalloc_array / 2)
                    ResizeArray(mnused);
            }
            // Length never goes below 0.
            mnlength = Math.Max(0, mnlength - count);
        }

        /// <summary> 
        /// Creates an enumerator that will enumerate the entire array evem if they are
        /// NULL elements.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // The cursor covers 0 to Length - 1, and Current yields each value, null included.
            return new SparseArrayEnumerator(this, true, false, 0, mnlength - 1);
        }

        /// <summary> 
        /// Creates an enumerator that will enumerate the entire array but skip all NULL
        /// elements.
        /// </summary>
        public IEnumerator GetNonNullEnumerator()
        {
            // MoveNext uses NextNonNullIndex, so only stored positions are visited, in ascending
            // order.
            return new SparseArrayEnumerator(this, false, false, 0, mnlength - 1);
        }

        /// <summary> 
        /// Searches for the next non NULL element in the array.
        /// </summary>
        /// <remarks>
        /// The index passed in will be advanced until a code index is found. 
        /// </remarks>
        public object NextNonNull(ref int index)
        {
            object o;
            // Start with index -1 to get the first value. On return, index holds the position of
            // the value found, or -1 when there is none.
            if (index >= MAX_UNPACKED_LENGTH)
            {
                // In the packed region the next candidate is the first entry after index. index
                // briefly holds a slot number before it is turned back into a position.
                index = BinaryInsertEx(index + 1);
                if (index < mnelements_packed)
                {
                    o = mpacked[index].Data;
                    index = (int)mpacked[index].Index;
                    return o;
                }
                else
                {
                    index = -1;
                    return null;
                }
            }
            else
            {
                index++;
                while (index < mnused && marray[index] == null)
                    index++;
                if (index < mnused)
                    return marray[index];

                // index now equals mnused, and the lower-bound search from there finds the first
                // packed entry at or after it.
                int idx = BinaryInsertEx(index);
                if (0 <= idx && idx < mnelements_packed)
                {
                    index = mpacked[idx].Index;
                    return mpacked[idx].Data;
                }
                else
                {
                    index = -1;
                    return null;
                }
            }
        }

        public int NextNonNullIndex(ref int index)
        {
            // Same walk as NextNonNull, but it returns only the position, which is also stored in
            // index, or -1. From MAX_UNPACKED_LENGTH - 1 onward the next candidate is already in
            // the packed region.
            if (index >= MAX_UNPACKED_LENGTH - 1)
            {
                index = BinaryInsertEx(index + 1);
                if (index < mnelements_packed)
                {
                    index = (int)mpacked[index].Index;
                }
                else
                {
                    index = -1;
                }
            }
            else
            {
                index++;
                while (index < mnused && marray[index] == null)
                    index++;
                // The scan can stop at the limit only when mnused reaches it. That position is
                // checked through the indexer and, if empty, the search continues in the packed
                // region.
                if (index == MAX_UNPACKED_LENGTH)
                {
                    if (this[index] == null)
                    {
                        return NextNonNullIndex(ref index);
                    }
                    else
                    {
                        return index;
                    }
                }
                else if (index < mnused)
                {
                    return index;
                }

                // -1 when the scan ran past mnused without finding a value.
                index = -1;
            }
            return index;
        }

        public int PreviousNonNullIndex(ref int index)
        {
            // Finds the nearest stored position before index, writes it to index and returns it,
            // or -1.
            if (index > MAX_UNPACKED_LENGTH - 1)
            {
                // The slot found is the first packed entry at or after index, so the entry just
                // before it is the previous stored packed position.
                index = BinaryInsertEx(index);
                // Slot 0 means no packed entry precedes index. The search then drops to the end of
                // the plain region, checking mnused - 1 and scanning down from it if that slot is
                // null.
                if (index == 0)
                {
                    if (mnused == 0)
                    {
                        index = -1;
                    }
                    else
                    {
                        index = mnused - 1;

                        object o = marray[index];
                        if (o != null)
                        {
                            return index;
                        }
                        else
                        {
                            // The recursive call updates index through ref; its return value is
                            // not needed because index is returned below.
                            PreviousNonNullIndex(ref index);
                        }
                    }
                }
                else if (index <= mpacked.Length)
                {
                    index = (int)mpacked[index - 1].Index;
                }
                else
                    index = -1;
            }
            else
            {
                // An index at or past mnused resumes at mnused - 1 without stepping over nulls.
                if (index >= mnused)
                {
                    index = mnused - 1;
                }
                else
                {
                    index--;
                    while (index >= 0 && marray[index] == null)
                        index--;
                }

                if (index < mnused)
                {
                    return index;
                }
                index = -1;
            }
            return index;
        }


        ///<summary>
        ///Search for next NULL element in the array.
        /// Attention, This method searches not only unpacked array, bug packed array with index search. 
        ///</summary>
        public int NextNullIndex(ref int index)
        {
            //If mnused == 0, this is necessary status. return -1;
            if (this.mnused == 0)
            {
                index = -1;
                return index;
            }

            int add = 1;

            //If unpacked region where greater than or equals MAX_UNPACKED_LENGTH,search index from packed array. index
            if (index >= MAX_UNPACKED_LENGTH)
            {
                //point1 index of packed region that included given index.
                int point1 = (index > -1) ? BinaryInsertEx(index) : index;

                if (this.mpacked == null || this.mpacked.Length == 0)
                {
                    index = -1;
                }
                else
                {
                    // the next index is empty when the following packed element is further away
                    if (mpacked[point1].Index != index && mpacked[point1].Index > (index + 1))
                    {
                        index = index + 1;
                        return index;
                    }

                    // skip the run of consecutive packed elements
                    for (int packedLength = mpacked.Length; point1 < packedLength - 1 && mpacked[point1 + 1].Index == mpacked[point1].Index + 1; point1++)
                    {
                    }

                    // Example with packed entries at 200005, 200006, 200007 and 200020: from
                    // 200005 the run is followed to 200007 and 200008 is returned; from 200010 the
                    // next entry 200020 is more than one away, so 200011 is returned. An Index of
                    // 0 at the reached slot ends the search with -1.
                    if (mpacked[point1].Index == 0)
                    {
                        index = -1;
                        return index;
                    }

                    index = mpacked[point1].Index + add;
                    // A position at or past Length is not returned.
                    if (index < this.mnlength)
                    {
                        return index;
                    }
                }
            }
            else //index below MAX_UNPACKED_LENGTH search from unpacked array
            {
                // In the plain region the scan skips non-null slots up to mnused; a slot at or
                // past mnused is null.
                index += 1;

                while (index < this.mnused && this.marray[index] != null)
                {
                    index += 1;
                }

                //If unpacked were reach MAX_UNPACKED_LENGTH, next should search packed array. else if, mnum is used index.
                if (index == MAX_UNPACKED_LENGTH)
                {
                    // Position MAX_UNPACKED_LENGTH is the first packed position; if it is
                    // occupied, the packed branch finds the end of its run.
                    if (this[index] == null)
                        return index;
                    else
                        return NextNullIndex(ref index);
                }
                else if (index < this.mnlength)
                {
                    return index;
                }
            }
            return -1;
        }

        //Return a NULL index that located before your pointed location.
        public int PreviousNullIndex(ref int index)
        {
            // nothing is stored, so there is no null index to report
            if (mnused == 0)
            {
                index = -1;
                return index;
            }

            // to be the next index, set add -1
            int add = -1;

            // if index is packed area.
            if (index >= MAX_UNPACKED_LENGTH)
            {
                // point1 is the slot of the first packed entry at or after index.
                int point1 = (index > -1) ? BinaryInsertEx(index) : index;

                if (this.mpacked == null || this.mpacked.Length == 0)
                {
                    index = -1;
                }
                else
                {
                    // There is no value out of region of corresponding index.
                    if (mpacked[point1].Index != index)
                    {
                        // PreviousNull index is lower this index.
                        point1--;

                        if (point1 == -1)
                        {
                            index = -1;
                            return index;
                        }
                        // A gap of more than one before index means index - 1 is empty.
                        if (index > (mpacked[point1].Index + 1))
                        {
                            index = index - 1;
                            return index;
                        }
                    }

                    for (; point1 > 0 && mpacked[point1].Index == mpacked[point1 - 1].Index + 1; point1--)
                    {
                        //skip packed region have no any value.
                    }

                    // Final case will discussed unpacked case.
                    if (mpacked[point1].Index == MAX_UNPACKED_LENGTH)
                    {
                        // When the run reaches down to the limit, the candidate is
                        // MAX_UNPACKED_LENGTH - 1 in the plain region. It is checked through the
                        // indexer and, if occupied, searched from there.
                        index = MAX_UNPACKED_LENGTH - 1;

                        if (this[index] == null)
                        {
                            return index;
                        }
                        else
                        {
                            return PreviousNullIndex(ref index);
                        }
                    }
                    else if (mpacked[point1].Index == 0)
                    {
                        index = -1;
                        return index;
                    }

                    // Example with packed entries at 200003, 200004 and 200005: from 200005 the
                    // run is followed down to 200003 and 200002 is returned.
                    index = (int)mpacked[point1].Index + add;

                    if (index < mnlength)
                    {
                        return index;
                    }
                }
            }
            else
            {
                // The plain-region scan skips non-null slots below mnused. A slot at or past
                // mnused counts as empty, and running down to -1 returns -1.
                index = index - 1;
                while (index >= 0 && index < mnused && marray[index] != null)
                    index -= 1;

                if (index < mnlength)
                {
                    return index;
                }
            }
            return -1;
        }


        public int FirstNonEmptyIndex(int index)
        {
            // Steps back one so that index itself is also a candidate; NextNonEmptyIndex, by
            // contrast, looks strictly after index.
            index--;
            return this.NextNonNullIndex(ref index);
        }

        public int NextNonEmptyIndex(int index)
        {
            return this.NextNonNullIndex(ref index);
        }

        public int NextNonEmptyIndexFromSortedListIndex(int plus, System.Collections.Generic.List<int> listIndex, ref int currentListIndex)
        {
            // Walks listIndex, which must be ascending, from the entry after currentListIndex.
            // Each candidate position listIndex[i] + plus is tested, and the first stored one is
            // returned minus plus. currentListIndex is left on the matching entry, and -1 means no
            // later entry is stored.
            currentListIndex++;

            int count = listIndex.Count;

            if (currentListIndex < count && currentListIndex >= 0)
            {
                int index = listIndex[currentListIndex] + plus;

                if (index >= MAX_UNPACKED_LENGTH)
                {
                    return this.BinaryIncreasedSearchFromSortedListIndex(plus, listIndex, ref currentListIndex);
                }
                else
                {
                    // In the plain region candidates are tested directly against marray until one
                    // is non-null, the list runs out, or a candidate reaches mnused.
                    while ((index < this.mnused) && (marray[index] == null))
                    {
                        currentListIndex++;
                        if (currentListIndex >= count)
                        {
                            break;
                        }
                        index = listIndex[currentListIndex] + plus;
                    }

                    // A candidate at or past the limit switches to the merged walk over the packed
                    // list.
                    if ((index >= MAX_UNPACKED_LENGTH) && (currentListIndex < count))
                    {
                        return this.BinaryIncreasedSearchFromSortedListIndex(plus, listIndex, ref currentListIndex);
                    }
                    else if (index < this.mnused)
                    {
                        return index - plus;
                    }
                }
            }

            return -1;
        }

        private int BinaryIncreasedSearchFromSortedListIndex(int plus, List<int> listIndex, ref int currentListIndex)
        {
            // Merges the ascending candidate list with the sorted packed list: a smaller packed
            // Index advances the slot, a smaller candidate advances currentListIndex, and equal
            // values are a match. Example with plus 200000, candidates 5, 7 and 9, and packed
            // entries at 200006 and 200009: 5 and 7 are passed over and 9 is returned.
            int index = listIndex[currentListIndex] + plus;
            int packedIndex = this.BinaryInsertEx(index);
            while (packedIndex < this.mnelements_packed)
            {
                int elementIndex = (int)this.mpacked[packedIndex].Index;
                if (index == elementIndex)
                {
                    return (elementIndex - plus);
                }
                else if (index > elementIndex)
                {
                    packedIndex++;
                }
                else
                {
                    currentListIndex++;
                    if (currentListIndex >= listIndex.Count)
                    {
                        break;
                    }
                    index = listIndex[currentListIndex] + plus;
                }
            }

            return -1;
        }

        public int PreviousNonEmptyIndexFromSortedListIndex(int plus, System.Collections.Generic.List<int> listIndex, ref int currentListIndex)
        {
            // Mirror of the forward search. It moves back from currentListIndex and returns the
            // first earlier candidate whose position listIndex[i] + plus is stored, minus plus, or
            // -1.
            currentListIndex--;

            int count = listIndex.Count;
            int index;

            if (currentListIndex < count && currentListIndex >= 0)
            {
                index = listIndex[currentListIndex] + plus;

                if (index >= MAX_UNPACKED_LENGTH)
                {
                    // If nothing matches in the packed region, that search has already moved
                    // currentListIndex back, and the walk continues in the plain region.
                    int perIndex = this.BinaryDecressedSearchFromSortedListIndex(plus, listIndex, ref currentListIndex);
                    if (perIndex != -1)
                    {
                        return perIndex;
                    }

                    if (currentListIndex >= 0)
                    {
                        index = listIndex[currentListIndex] + plus;
                    }
                    else
                    {
                        return -1;
                    }
                }

                // Candidates at or past mnused have no plain storage and are skipped before marray
                // is read.
                while (index >= mnused)
                {
                    currentListIndex--;
                    if (currentListIndex >= 0)
                    {
                        index = listIndex[currentListIndex] + plus;
                    }
                    else
                    {
                        return -1;
                    }
                }

                while (marray[index] == null)
                {
                    currentListIndex--;
                    if (currentListIndex >= 0)
                    {
                        index = listIndex[currentListIndex] + plus;
                    }
                    else
                    {
                        return -1;
                    }
                }
                return index - plus;
            }
            return -1;
        }

        private int BinaryDecressedSearchFromSortedListIndex(int plus, List<int> listIndex, ref int currentListIndex)
        {
            int index = listIndex[currentListIndex] + plus;
            int packedIndex = this.BinaryInsertEx(index);
            // A slot equal to the entry count means every packed entry is below the current
            // candidate, so that candidate cannot be stored; both the slot and the candidate step
            // back one.
            if (packedIndex == this.mnelements_packed)
            {
                packedIndex--;
                currentListIndex--;
                index = listIndex[currentListIndex] + plus;
            }

            // Backward merge: a larger packed Index steps the slot back, a larger candidate steps
            // the list back, and equal values are a match.
            while (packedIndex >= 0)
            {
                int elementIndex = (int)this.mpacked[packedIndex].Index;
                if (index == elementIndex)
                {
                    return (elementIndex - plus);
                }
                else if (index < elementIndex)
                {
                    packedIndex--;
                }
                else
                {
                    currentListIndex--;
                    if (currentListIndex < 0)
                    {
                        break;
                    }
                    index = listIndex[currentListIndex] + plus;
                }
            }

            return -1;
        }

        internal int PreviousNonEmptyIndex(int index)
        {
            // Looks strictly before index; the caller's value is not changed.
            return this.PreviousNonNullIndex(ref index);
        }


        public int Contains(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            // Walks stored values in ascending position and returns the position of the first one
            // equal to value by Equals. The walk ends with -1 when NextNonNull finds nothing more.
            int index = -1;
            do
            {
                object found = this.NextNonNull(ref index);
                if ((found != null) && value.Equals(found))
                {
                    break;
                }
            } while (index != -1);

            return index;
        }

        public static implicit operator SparseArray(object[] array)
        {
            // The lower bound is honoured: array[lower] becomes position 0. Only non-null values
            // are written, through the indexer, so each lands in the region its position calls
            // for.
            int lower = array.GetLowerBound(0);
            int count = array.GetUpperBound(0) - lower + 1;

            SparseArray retVal = new SparseArray(count);
            for (int i = 0; i < count; i++)
            {
                if (array[lower + i] != null)
                    retVal[i] = array[lower + i];
            }
            return retVal;
        }

        public static implicit operator object[](SparseArray array)
        {
            // The result always has Length slots; an array with no stored values yields all nulls.
            if (array.mnelements_array == 0 && array.mnelements_packed == 0)
                return new object[array.mnlength];

            object[] arr = new object[array.mnlength];
            int i;

            // Plain values are copied up to mnused, then each packed entry is written at its own
            // position.
            for (i = 0; i < array.mnused; i++)
            {
                arr[i] = array.marray[i];
            }
            for (i = 0; i < array.mnelements_packed; i++)
            {
                arr[array.mpacked[i].Index] = array.mpacked[i].Data;
            }
            return arr;
        }


        void IDeserializationCallback.OnDeserialization(Object sender)
        {
            // Runs after the serialization constructor. It turns the stashed fields into the two
            // regions, then waits for nested arrays before raising Deserialized.
            int i, j, k;

            if (loadoldver)
            {
                if (loadindexes != null && loadpacked != null)
                {
                    // In the pair layout the positions are read as ascending. k counts the leading
                    // pairs below the limit, which go into marray, and the rest become packed
                    // entries in the same order.
                    j = Math.Min(loadindexes.Length, loadpacked.Length);
                    for (k = 0; k < j && loadindexes[k] < MAX_UNPACKED_LENGTH; k++) ;
                    ResizeArray(k);
                    for (i = 0; i < k; i++)
                    {
                        marray[loadindexes[i]] = loadpacked[i];
                    }
                    mnelements_array = k;
                    if (k < j)
                    {
                        ResizePacked(j - k);
                        for (i = k; i < j; i++)
                        {
                            mpacked[i - k].Index = loadindexes[i];
                            mpacked[i - k].Data = loadpacked[i];
                        }
                    }
                    mnelements_packed = j - k;
                }
                else if (loadarray != null)
                {
                    // In the plain-array layout, values up to the limit fill marray and its
                    // non-null count is recomputed. Later non-null values are appended to the
                    // packed list, which stays sorted because i only increases.
                    j = loadarray.Length;
                    k = Math.Min(j, MAX_UNPACKED_LENGTH);
                    ResizeArray(k);
                    Array.Copy(loadarray, marray, k);
                    mnelements_array = 0;
                    for (i = 0; i < k; i++)
                    {
                        if (marray[i] != null)
                        {
                            mnelements_array++;
                        }
                    }
                    mnused = k;

                    if (k < j)
                    {
                        ResizePacked(j - k);
                        for (i = k; i < j; i++)
                        {
                            if (loadarray[i] != null)
                            {
                                mpacked[mnelements_packed].Index = i;
                                mpacked[mnelements_packed].Data = loadarray[i];
                                mnelements_packed++;
                            }
                        }
                    }
                }
            }
            else if (mnelements_packed > 0)
            {
                // For the current layout only the packed list needs rebuilding; the constructor
                // already restored marray.
                ResizePacked(mnelements_packed);
                for (i = 0; i < mnelements_packed; i++)
                {
                    mpacked[i].Index = loadindexes[i];
                    mpacked[i].Data = loadpacked[i];
                }
            }

            // Each stored value that is itself a SparseArray gets a handler on its Deserialized
            // event. This array raises its own event only when all of them have reported, or at
            // once if there are none.
            i = -1;
            cSparseArrays = 0;
            object o = NextNonNull(ref i);
            while (o != null)
            {
                if (o is SparseArray)
                {
                    ((SparseArray)o).Deserialized += new EventHandler(SparseArray_Deserialized);
                    cSparseArrays++;
                }
                o = NextNonNull(ref i);
            }

            if (cSparseArrays == 0)
                OnDeserialized(EventArgs.Empty);
        }

        /// <summary>
        /// Raised once this array and any SparseArray values stored in it have finished
        /// deserializing.
        /// </summary>
        public event EventHandler Deserialized;
        protected virtual void OnDeserialized(EventArgs e)
        {
            if (Deserialized != null)
                Deserialized(this, e);
        }

        /// <summary>
        /// Unsubscribes from the finished child and raises this array's event after the last child
        /// reports.
        /// </summary>
        void SparseArray_Deserialized(Object sender, EventArgs e)
        {
            ((SparseArray)sender).Deserialized -= new EventHandler(SparseArray_Deserialized);
            cSparseArrays--;
            if (cSparseArrays == 0)
                OnDeserialized(EventArgs.Empty);
        }

        /// <summary> Number of non NULL elements stored in the array. </summary>
        public int ElementCount
        {
            // Read from the two counters without scanning either region.
            get { return mnelements_array + mnelements_packed; }
        }


        /// <summary>
        /// Pairs a position with its value in the packed list. As a struct it is copied by value,
        /// so Array.Copy between Element arrays gives independent entries whose Index can change
        /// without touching the source.
        /// </summary>
        [Serializable]
        private struct Element
        {
            public int Index;
            public object Data;
            public Element(int index, object data)
            {
                Index = index;
                Data = data;
            }
        }

        /// <summary>
        /// Cursor over positions mnmin to mnmax of a SparseArray. MoveNext either steps by one or
        /// jumps to the next stored position, and it returns false once the cursor leaves the
        /// range, which includes the -1 from an exhausted search.
        /// </summary>
        private class SparseArrayEnumerator : IEnumerator
        {
            private SparseArray marray = null;
            private int mnindex = 0;
            private bool mbnulls = false;
            private bool mbindex = false;
            private int mnmin = 0;
            private int mnmax = 0;

            public SparseArrayEnumerator(SparseArray array, bool includeNull, bool returnIndex, int start, int end)
            {
                marray = array;
                mbnulls = includeNull;
                mbindex = returnIndex;

                mnmin = start;
                mnmax = end;

                Reset();
            }
            public Object Current
            {
                get
                {
                    // Reading before the first MoveNext or after the end throws.
                    if (mnindex < 0 || mnindex >= marray.Length)
                    {
                        throw new InvalidOperationException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_CurrentObjectNotExist);
                    }

                    if (mnindex >= marray.MAX_UNPACKED_LENGTH)
                    {
                        int idx = marray.BinarySearch(mnindex);

                        if (idx == -1)
                            return null;

                        // With returnIndex set, Current returns the position instead of the value;
                        // a packed position with no entry still yields null.
                        if (mbindex)
                            return marray.mpacked[idx].Index;
                        else
                            return marray.mpacked[idx].Data;
                    }
                    else
                    {
                        if (mbindex)
                            return mnindex;
                        if (mnindex < marray.mnused)
                            return marray.marray[mnindex];
                        return null;
                    }
                }
            }
            public bool MoveNext()
            {
                if (mbnulls)
                    mnindex++;
                else
                    marray.NextNonNullIndex(ref mnindex);
                return mnmin <= mnindex && mnindex <= mnmax;
            }
            public void Reset()
            {
                // The cursor sits one before mnmin so the first MoveNext lands on or after mnmin.
                mnindex = mnmin - 1;
            }
        }
    }
}
