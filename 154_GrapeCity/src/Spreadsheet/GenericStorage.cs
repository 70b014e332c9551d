/*
 * Interns values of T into dense integer ids with reference counts. A dictionary maps each live
 * value to its id, while two parallel arrays indexed by id hold the value and its count. Intern
 * and Add get ids from GenerateNewId, which reuses freed ids from a stack before extending the
 * used range. Remove lowers counts and, once a count reaches zero, either pushes the id back on
 * that stack or shrinks the used range. The IntervalArray overloads change counts in bulk, one
 * step per run of equal ids, and Clone builds an independent copy through CreateInstance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    internal class GenericStorage<T>
        where T : IEquatable<T>
    {
        /// <summary>
        /// Maps each live value to its id; Intern uses it to decide whether an id can be reused,
        /// and Remove takes a value out of it only when the count drops to zero.
        /// </summary>
        internal Dictionary<T, int> _idRefLookup;
        /// <summary>
        /// Value held by each id; slots of released ids are reset to default, and the array is
        /// never shrunk.
        /// </summary>
        internal T[] _valueLookup;
        /// <summary>
        /// Reference count per id, kept parallel to _valueLookup and resized together with it.
        /// </summary>
        internal long[] _refCounts;
        /// <summary>
        /// One past the highest id handed out; every id below it is either live or on the free
        /// stack, and ids that are not reused are appended here.
        /// </summary>
        internal int _valuesLength;
        /// <summary>
        /// Stack of freed ids waiting for reuse; only entries 0.._unusedIndex are meaningful, and
        /// the rest of the array is spare room.
        /// </summary>
        int[] _unusedIDs;
        /// <summary>
        /// Top of the free stack, or -1 when it is empty.
        /// </summary>
        int _unusedIndex;

        /// <summary>
        /// Initial size for the dictionary and both arrays, and the size an empty array grows to
        /// the first time.
        /// </summary>
        internal int _capacity;

        /// <summary>
        /// With initializeData false the dictionary and arrays stay null, and the caller (Clone)
        /// must set them before any other member is used.
        /// </summary>
        internal GenericStorage(int capacity = 8, IEqualityComparer<T> comparer = null, bool initializeData = true)
        {
            if (initializeData)
            {
                _idRefLookup = new Dictionary<T, int>(capacity, comparer);
                _valueLookup = new T[capacity];
                _refCounts = new long[capacity];
                _unusedIDs = EmptyArray<int>.Instance;
            }
            _unusedIndex = -1;
            _capacity = capacity;
        }

        /// <summary>
        /// Counts distinct live values rather than _valuesLength, since released ids are no longer
        /// keys in the dictionary.
        /// </summary>
        public int Count { get { return _idRefLookup.Count; } }

        int GenerateNewId()
        {
            int index;

            // Freed ids are popped from the top of the stack (LIFO) before any new id is appended.
            if ((index = _unusedIndex) >= 0)
            {
                // Popping the last free id drops the stack array entirely instead of keeping an
                // empty buffer.
                if (index == 0)
                {
                    index = _unusedIDs[0];
                    _unusedIndex = -1;
                    _unusedIDs = EmptyArray<int>.Instance;
                }
                else
                {
                    var count = _unusedIDs.Length;
                    // When the stack array has more than 32 slots and at most half are in use, it
                    // is halved. For example, length 64 with top 32 shrinks to 32 slots, and after
                    // the pop the top is 31, so it still fits.
                    if (count > 32 && (index << 1) <= count)
                    {
                        index = _unusedIDs[index];
                        Array.Resize(ref _unusedIDs, count >> 1);
                    }
                    else
                    {
                        index = _unusedIDs[index];
                    }
                    _unusedIndex--;
                }
            }
            else
            {
                // With no free id, the next id is _valuesLength, and both arrays grow when they
                // are full.
                index = _valuesLength;
                if (index == _valueLookup.Length)
                {
                    int newCapacity;
                    // Beyond 65536 entries the arrays grow by a fixed 65536 rather than doubling.
                    if (index >= 65536)
                    {
                        newCapacity = index + 65536;
                    }
                    else if (index > 0)
                    {
                        newCapacity = Math.Min(65536, index << 1);
                        // Doubling is capped at 65536 and jumps straight to 65536 when it would
                        // fall short by less than 16384. For example, 30000 doubles to 60000 and
                        // is raised to 65536, while 24576 doubles to 49152 and stays there.
                        if (newCapacity < 65536 && 65536 - newCapacity < 16384)
                            newCapacity = 65536;
                    }
                    else
                    {
                        // Arrays of length 0 have nothing to double, so they start at _capacity.
                        newCapacity = _capacity;
                    }
                    Array.Resize(ref _valueLookup, newCapacity);
                    Array.Resize(ref _refCounts, newCapacity);
                }
                _valuesLength = index + 1;
            }

            return index;
        }

        /// <summary>
        /// Resets the id bookkeeping but leaves old values and counts in the arrays; Intern and Add
        /// overwrite both slots whenever they hand an id out again.
        /// </summary>
        internal virtual void Clear()
        {
            _idRefLookup.Clear();
            _valuesLength = 0;
            _unusedIDs = EmptyArray<int>.Instance;
            _unusedIndex = -1;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool TryGetId(ref T value, out int id)
        {
            return _idRefLookup.TryGetValue(value, out id);
        }

        /// <summary>
        /// A known value gains refCount on its existing id; an unknown value is stored under a
        /// fresh id with refCount as its starting count.
        /// </summary>
        public virtual int Intern(T value, long refCount = 1)
        {
            if (_idRefLookup.TryGetValue(value, out int id))
            {
                _refCounts[id] += refCount;
            }
            else
            {
                id = GenerateNewId();
                _valueLookup[id] = value;
                _refCounts[id] = refCount;
                _idRefLookup.Add(value, id);
            }
            return id;
        }

        /// <summary>
        /// Same result as Intern(T), with the new-value case handled by Add.
        /// </summary>
        public virtual int Intern(ref T value, long refCount = 1)
        {
            if (_idRefLookup.TryGetValue(value, out int id))
            {
                _refCounts[id] += refCount;
                return id;
            }
            return Add(value, refCount);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsInterned(T value, out int id)
        {
            return _idRefLookup.TryGetValue(value, out id);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool IsReferenced(int id)
        {
            // Released ids read false, because Remove sets their count to 0.
            return _refCounts[id] > 0;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public T Get(int id)
        {
            // No liveness check; a released id below the array length returns default.
            return _valueLookup[id];
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void IncreaseRefCount(int id)
        {
            _refCounts[id]++;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void IncreaseRefCount(int id, long refCount)
        {
            _refCounts[id] += refCount;
        }

        /// <summary>
        /// Adds one reference per position in [index, index+length) to the id covering that
        /// position. Each run of idArray maps positions startIndexes[k]..endIndexes[k] to
        /// values[k].
        /// </summary>
        internal void IncreaseRefCount(IntervalArray<int> idArray, int index, int length)
        {
            var elementCount = idArray._elementCount;
            if (elementCount == 0)
                return;

            var endIndex = index + length;

            var startIndexes = idArray._startIndexes;
            var endIndexes = idArray._endIndexes;
            var values = idArray._values;

            // Position 0 skips the search: run 0 holds it when it starts at 0, and otherwise -1 is
            // treated like a miss that points to run 0.
            int start = index == 0 ? (startIndexes[0] != 0 ? -1 : 0) : idArray.BinarySearch(index);
            // A negative result is read as the complement of the first run after index, so
            // counting starts at that run's first position, or stops if no such run exists.
            if (start < 0)
            {
                if ((start = ~start) == elementCount)
                    return;
                index = startIndexes[start];
                length = endIndex - index;
            }

            while (length > 0)
            {
                // Adds the overlap of the current run with the span. Example: runs [0..4] with id
                // 7 and [6..9] with id 3, index 2, length 6, and run 0 holding position 2. Id 7
                // gains min(6, 3) = 3. Then index becomes 6 and length 2, so id 3 gains min(2, 4)
                // = 2.
                _refCounts[values[start]] += Math.Min(length, endIndexes[start] - index + 1);
                if ((start = start + 1) == elementCount)
                    return;
                index = startIndexes[start];
                length = endIndex - index;
            }
        }

        /// <summary>
        /// Whole-array form: each run adds its length to its id, so run [3..7] adds 5.
        /// </summary>
        internal void IncreaseRefCount(IntervalArray<int> idArray)
        {
            var startIndexes = idArray._startIndexes;
            var endIndexes = idArray._endIndexes;
            var values = idArray._values;
            for (int i = 0, count = idArray._elementCount; i < count; i++)
            {
                _refCounts[values[i]] += endIndexes[i] - startIndexes[i] + 1;
            }
        }

        /// <summary>
        /// As the whole-array form, but each run's length is multiplied by multiply, so run [3..7]
        /// with multiply 2 adds 10.
        /// </summary>
        internal void IncreaseRefCount(IntervalArray<int> idArray, int multiply)
        {
            var startIndexes = idArray._startIndexes;
            var endIndexes = idArray._endIndexes;
            var values = idArray._values;
            for (int i = 0, count = idArray._elementCount; i < count; i++)
            {
                _refCounts[values[i]] += (endIndexes[i] - startIndexes[i] + 1) * multiply;
            }
        }

        /// <summary>
        /// Applies the whole-array form to every non-empty entry, walking keys from -1 until
        /// NextNonEmptyQuickAccessKey returns -1.
        /// </summary>
        internal void IncreaseRefCount(SparseArray<IntervalArray<int>> idArrays)
        {
            IntervalArray<int> array;
            var key = idArrays.NextNonEmptyQuickAccessKey(-1, out array);
            while (key != -1)
            {
                IncreaseRefCount(array);

                key = idArrays.NextNonEmptyQuickAccessKey(key, out array);
            }
        }

        public void RemoveUnused(int id)
        {
            // Passing int.MaxValue makes Remove release the id whatever its count; ids that still
            // have references are left alone.
            if (_refCounts[id] <= 0)
                Remove(id, int.MaxValue);
        }

        /// <summary>
        /// Subtracts refCount from the id's count and returns false while the count stays positive.
        /// If the count would reach zero or below, the id is released instead and true is returned.
        /// Releasing sets the count to 0, removes the value from the dictionary and clears its
        /// slot. The id then either trims _valuesLength, when it is the top id, or goes on the free
        /// stack.
        /// </summary>
        public virtual bool Remove(int id, long refCount = 1)
        {
            var rc = _refCounts[id];
            if (rc <= refCount)
            {
                _refCounts[id] = 0;
                // The slot is recycled only when the dictionary actually held its value; otherwise
                // the count is zeroed and the id is not put back on the stack.
                if (_idRefLookup.Remove(_valueLookup[id]))
                {
                    _valueLookup[id] = default;
                    // Releasing the top id shrinks the used range instead of adding to the stack.
                    if (id + 1 == _valuesLength)
                    {
                        _valuesLength--;
                        if (_unusedIndex != -1)
                        {
                            var unused = _unusedIDs;
                            var idx = _unusedIndex;
                            // Sorting lets free ids that are contiguous with the new top be
                            // dropped as well. Example: _valuesLength 10, free ids {8,5,7}, id 9
                            // released. Length becomes 9, the sorted stack is 5,7,8, and 8 and 7
                            // are peeled off. That leaves stack {5} and _valuesLength 7.
                            Array.Sort(unused, 0, idx + 1);
                            var pos = _valuesLength - 1;
                            if (unused[idx] == pos)
                            {
                                do
                                {
                                    idx--;
                                    pos--;
                                }
                                while (idx != -1 && unused[idx] == pos);

                                _unusedIndex = idx;
                                _valuesLength = pos + 1;
                            }
                            // After peeling, the stack array is halved down to its live part once
                            // at most half of it is in use.
                            if (idx == -1)
                            {
                                _unusedIDs = EmptyArray<int>.Instance;
                            }
                            else if ((idx + 1) << 1 <= unused.Length)
                            {
                                Array.Resize(ref _unusedIDs, _unusedIndex + 1);
                            }
                        }
                    }
                    else
                    {
                        // Pushes the id, starting the stack at 8 slots and doubling it when full.
                        var currIndex = ++_unusedIndex;
                        if (_unusedIDs.Length == currIndex)
                        {
                            Array.Resize(ref _unusedIDs, (_unusedIndex == 0) ? 8 : (currIndex << 1));
                        }
                        _unusedIDs[currIndex] = id;
                    }
                }

                return true;
            }

            // Partial release: the id stays live with the lowered count.
            _refCounts[id] = rc - refCount;
            return false;
        }

        /// <summary>
        /// Releases references over [index, index+length) with the same run walk as
        /// IncreaseRefCount. Remove is called once per overlapping run with the size of the
        /// overlap.
        /// </summary>
        internal void Remove(IntervalArray<int> idArray, int index, int length)
        {
            var elementCount = idArray._elementCount;
            var endIndex = index + length;

            var startIndexes = idArray._startIndexes;
            var endIndexes = idArray._endIndexes;
            var values = idArray._values;

            int start = idArray.BinarySearch(index);
            if (start < 0)
            {
                if ((start = ~start) == elementCount)
                    return;
                index = startIndexes[start];
                length = endIndex - index;
            }

            while (length > 0)
            {
                Remove(values[start], Math.Min(length, endIndexes[start] - index + 1));
                if ((start = start + 1) == elementCount)
                    return;
                index = startIndexes[start];
                length = endIndex - index;
            }
        }

        /// <summary>
        /// Releases references in array only at positions whose criteria counterpart lies in a set
        /// run of the bitmap. Criteria position criteriaIndex+k corresponds to array position
        /// arrayIndex+k, for k below length.
        /// </summary>
        internal void RemoveIf(IntervalArray<int> array, IntervalBitmap criteria, int criteriaIndex, int arrayIndex, int length)
        {
            // Nothing is done when array holds no runs over its side of the span.
            if (!array.IsEmpty(arrayIndex, arrayIndex + length - 1))
            {
                var elementCount = criteria._elementCount;
                var endIndex = criteriaIndex + length;

                var startIndexes = criteria._startIndexes;
                var endIndexes = criteria._endIndexes;

                int start = criteria.BinarySearch(criteriaIndex);
                // Start at the first criteria run after criteriaIndex, moving both start positions
                // forward by the same gap so they stay aligned.
                if (start < 0)
                {
                    if ((start = ~start) == elementCount)
                        return;
                    int index = startIndexes[start];
                    int i = index - criteriaIndex;
                    length -= i;
                    arrayIndex += i;
                    criteriaIndex = index;
                }

                // e is the last criteria position in the span, and len is the fixed offset from
                // criteria positions to array positions.
                int e = criteriaIndex + length - 1;
                var len = arrayIndex - criteriaIndex;
                while (length > 0)
                {
                    // Example: criteriaIndex 10, arrayIndex 0, length 20, criteria runs [12..14]
                    // and [18..40], with no run holding 10. This releases array positions 2..4,
                    // then 8..19, matching criteria positions 12..14 and 18..29.
                    Remove(array, criteriaIndex + len, Math.Min(e, endIndexes[start]) - criteriaIndex + 1);
                    if ((start = start + 1) == elementCount)
                        return;
                    criteriaIndex = startIndexes[start];
                    length = endIndex - criteriaIndex;
                }
            }
        }

        /// <summary>
        /// Re-keys an id to newValue while keeping its count. If newValue is already a key under
        /// another id, that mapping is kept, so lookups of newValue return the other id.
        /// </summary>
        public virtual void Update(int id, T newValue)
        {
            var lookupValue = _idRefLookup;
            lookupValue.Remove(_valueLookup[id]);
            if (!lookupValue.ContainsKey(newValue))
                _idRefLookup.Add(newValue, id);
            _valueLookup[id] = newValue;
        }

        /// <summary>
        /// Always takes a new id; Dictionary.Add throws if value is already a key, so this is only
        /// for values not yet interned, which Intern(ref T) checks first.
        /// </summary>
        public virtual int Add(T value, long refCount = 1)
        {
            int id = GenerateNewId();
            _valueLookup[id] = value;
            _refCounts[id] = refCount;
            _idRefLookup.Add(value, id);
            return id;
        }

        /// <summary>
        /// Releases every id below _valuesLength whose count is zero or below and that is not
        /// already on the free stack. It then trims trailing free ids off _valuesLength.
        /// </summary>
        public void CleanUp()
        {
            int[] unusedIDs = _unusedIDs;
            int unusedCapacity = unusedIDs.Length;
            int oldUnusedIndex = _unusedIndex;
            int lastUnusedIndex = oldUnusedIndex;
            int nextUnusedId;
            int scanIndex = 0;
            // The old stack is sorted and walked alongside the id scan; nextUnusedId is the
            // smallest free id not yet passed, or int.MaxValue when there is none.
            if (oldUnusedIndex != -1)
            {
                Array.Sort(unusedIDs, 0, oldUnusedIndex + 1);
                nextUnusedId = unusedIDs[0];
            }
            else
            {
                nextUnusedId = int.MaxValue;
            }
            long[] refCounts = _refCounts;
            T[] values = _valueLookup;
            int length = _valuesLength;
            Dictionary<T, int> idRefLookup = _idRefLookup;
            for (int id = 0; id < length; ++id)
            {
                if (refCounts[id] <= 0L)
                {
                    // An id below nextUnusedId is not on the stack yet and is released here;
                    // otherwise the id is nextUnusedId itself, and the walk moves to the next free
                    // id.
                    if (id < nextUnusedId)
                    {
                        idRefLookup.Remove(values[id]);
                        values[id] = default;
                        if (++lastUnusedIndex == unusedCapacity)
                            Array.Resize(ref unusedIDs, unusedCapacity = Math.Max(4, unusedCapacity << 1));
                        unusedIDs[lastUnusedIndex] = id;
                    }
                    else
                    {
                        scanIndex++;
                        nextUnusedId = scanIndex <= oldUnusedIndex ? unusedIDs[scanIndex] : int.MaxValue;
                    }
                }
            }
            if (lastUnusedIndex != -1)
            {
                if (lastUnusedIndex != 0)
                    Array.Sort(unusedIDs, 0, lastUnusedIndex + 1);
                // Free ids contiguous with the end of the used range are dropped, shortening
                // _valuesLength; for example, with length 6 and free ids 2,4,5, the result is
                // length 4 and free ids {2}.
                while (lastUnusedIndex >= 0 && unusedIDs[lastUnusedIndex] == length - 1)
                {
                    --lastUnusedIndex;
                    --length;
                }
                _valuesLength = length;
                if (lastUnusedIndex == -1)
                {
                    _unusedIDs = EmptyArray<int>.Instance;
                    _unusedIndex = -1;
                }
                else
                {
                    _unusedIDs = unusedIDs;
                    _unusedIndex = lastUnusedIndex;
                }
            }
        }

        /// <summary>
        /// The instance is created without data, so Clone fills every field; derived storages
        /// override this to return their own type.
        /// </summary>
        protected virtual GenericStorage<T> CreateInstance()
        {
            return new GenericStorage<T>(_capacity, _idRefLookup.Comparer, false);
        }

        /// <summary>
        /// Copies the first _valuesLength values, counts and the live part of the free stack into a
        /// new instance, cloning values by cloner when one is given.
        /// </summary>
        public virtual GenericStorage<T> Clone(Cloner<T> cloner)
        {
            var length = _valuesLength;
            T[] values;
            var valueLookup = _valueLookup;
            var refCounts = _refCounts;
            Dictionary<T, int> idRefLookup;

            if (cloner == null)
            {
                var type = typeof(T);
                // Without a cloner, value types and strings are copied as they are, types
                // implementing ICloneable<T> or ICloneable are cloned one by one with nulls
                // skipped, and any other reference type is shared.
                if (type.IsValueType || typeof(string).IsAssignableFrom(type))
                {
                    values = ArrayHelper.Clone(valueLookup, length);
                }
                else if (typeof(ICloneable<T>).IsAssignableFrom(typeof(T)))
                {
                    values = new T[length];
                    for (int i = 0; i < length; i++)
                    {
                        if (valueLookup[i] != null)
                            values[i] = ((ICloneable<T>)valueLookup[i]).Clone();
                    }
                }
                else if (typeof(ICloneable).IsAssignableFrom(type))
                {
                    values = new T[length];
                    for (int i = 0; i < length; i++)
                        if (valueLookup[i] != null)
                            values[i] = (T)((ICloneable)valueLookup[i]).Clone();
                }
                else
                {
                    values = ArrayHelper.Clone(valueLookup, length);
                }
            }
            else
            {
                // With a cloner the new array has exactly _valuesLength slots, and value types are
                // passed by ref to the cloner.
                values = new T[length];
                if (typeof(T).IsValueType)
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        values[i] = cloner.Clone(ref valueLookup[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        values[i] = cloner.Clone(valueLookup[i]);
                    }
                }
            }

            idRefLookup = new Dictionary<T, int>(_capacity, _idRefLookup.Comparer);
            for (int i = 0; i < length; i++)
            {
                // The dictionary is rebuilt from ids with a positive count only; when two such ids
                // hold equal values, the lower id keeps the key.
                if (refCounts[i] > 0 && !idRefLookup.ContainsKey(values[i]))
                    idRefLookup.Add(values[i], i);
            }

            var allocator = CreateInstance();
            var unusedIndex = _unusedIndex;
            // Only the live part of the free stack is copied, so the new stack array has no spare
            // room.
            allocator._unusedIDs = unusedIndex == -1 ? EmptyArray<int>.Instance : ArrayHelper.Clone(_unusedIDs, unusedIndex + 1);
            allocator._unusedIndex = unusedIndex;
            allocator._refCounts = ArrayHelper.Clone(refCounts, length);
            allocator._valueLookup = values;
            allocator._idRefLookup = idRefLookup;
            allocator._valuesLength = length;
            return allocator;
        }

        /// <summary>
        /// Replaces the count of every id below _valuesLength with 1 and returns that length, for a
        /// later Unfreeze call with the same number.
        /// </summary>
        public int Freeze()
        {
            var refCounts = _refCounts;
            var lengh = _valuesLength;
            for (int i = 0; i < lengh; i++)
            {
                refCounts[i] = 1;
            }
            return lengh;
        }

        /// <summary>
        /// Takes one reference away from each of the first count ids; ids left at exactly 1 are
        /// released through Remove, ids above 1 are decremented, and ids at 0 are left as they are.
        /// </summary>
        public void Unfreeze(int count)
        {
            var refCounts = _refCounts;
            for (int i = 0; i < count; i++)
            {
                var refCount = refCounts[i];
                if (refCount > 1)
                {
                    refCounts[i] = refCount - 1;
                }
                else if (refCount == 1)
                {
                    Remove(i);
                }
            }
        }
    }
}
