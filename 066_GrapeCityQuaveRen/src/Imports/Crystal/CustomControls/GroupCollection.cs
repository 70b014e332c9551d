/*
 * Keeps an ordered, growable list of Group objects in a backing array where only the first _count
 * slots hold items, and exposes it through the non-generic IList and ICollection interfaces plus
 * Group-typed overloads. Every method that changes the list increments _version. The nested
 * Enumerator captures that number when it is created and compares it on each MoveNext, Reset and
 * Current, so changing the list during enumeration throws InvalidOperationException. Growth goes
 * through EnsureCapacity, which picks a new size and assigns Capacity, whose setter allocates and
 * copies. Removals null out the freed slots so the array keeps no stale references.
 */
namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
    using System;
    using System.Collections;

    [Serializable]
    internal sealed class GroupCollection : IList, ICollection, IEnumerable, ICloneable
    {
        /// <summary>
        /// Starts before the first item (index -1), so Current is valid only after MoveNext has
        /// returned true. Any change to the list after creation makes every member throw.
        /// </summary>
        [Serializable]
        private sealed class Enumerator : IEnumerator
        {
            private readonly GroupCollection _collection;
            private readonly int _version;
            private int _index;

            internal Enumerator(GroupCollection collection)
            {
                _collection = collection;
                _version = collection._version;
                _index = -1;
            }

            public Group Current
            {
                get
                {
                    // The position check runs first, so reading Current before MoveNext, or after
                    // it returned false, reports "not on a collection element" even if the list
                    // was also modified.
                    _collection.CheckEnumIndex(_index);
                    _collection.CheckEnumVersion(_version);

                    return _collection[_index];
                }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                _collection.CheckEnumVersion(_version);

                // The index advances even past the end, so once this returns false, later calls
                // keep returning false as long as the version still matches.
                return ++_index < _collection.Count;
            }

            public void Reset()
            {
                _collection.CheckEnumVersion(_version);

                _index = -1;
            }
        }

        #region Fields

        /// <summary>
        /// Used by the parameterless constructor, by EnsureCapacity when the array is empty, and by
        /// the Capacity setter when it is asked for 0.
        /// </summary>
        private const int _defaultCapacity = 16;

        private Group[] _array;
        private int _count;
        /// <summary>
        /// Not serialized, so a deserialized collection restarts this counter at zero.
        /// </summary>
        [NonSerialized]
        private int _version;

        #endregion // Fields

        private GroupCollection(Tag tag)
        {
        }

        public GroupCollection()
        {
            _array = new Group[_defaultCapacity];
        }

        /// <summary>
        /// A capacity of 0 is accepted; the first Add then grows the array to _defaultCapacity
        /// through EnsureCapacity.
        /// </summary>
        public GroupCollection(int capacity)
        {
            if (capacity < 0)
                throw new ArgumentOutOfRangeException("capacity", capacity, "Argument cannot be negative.");

            _array = new Group[capacity];
        }

        /// <summary>
        /// Sizes the array to exactly the source count so AddRange copies without growing; the
        /// Group references are shared with the source, not cloned.
        /// </summary>
        public GroupCollection(GroupCollection collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");

            _array = new Group[collection.Count];
            AddRange(collection);
        }

        public GroupCollection(Group[] array)
        {
            if (array == null)
                throw new ArgumentNullException("array");

            _array = new Group[array.Length];
            AddRange(array);
        }

        #region Properties

        public int Capacity
        {
            get
            {
                return _array.Length;
            }
            set
            {
                // Setting the current length is a no-op, so TrimToSize on a full array allocates
                // nothing.
                if (value == _array.Length)
                    return;

                if (value < _count)
                    throw new ArgumentOutOfRangeException("Capacity", value, "Value cannot be less than Count.");

                // This branch is reached only when _count is 0, because of the check above, so
                // dropping the old array loses no items; the capacity becomes 16 rather than 0.
                if (value == 0) // revert to initial state
                {
                    _array = new Group[_defaultCapacity];
                    return;
                }

                Group[] array = new Group[value];
                Array.Copy(_array, array, _count);

                _array = array;
            }
        }

        public int Count
        {
            get { return _count; }
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public bool IsUnique
        {
            get { return false; }
        }

        /// <summary>
        /// Indexes are checked against Count, not Capacity, so unused slots cannot be reached. The
        /// setter also bumps _version, so replacing an item invalidates open enumerators.
        /// </summary>
        public Group this[int index]
        {
            get
            {
                ValidateIndex(index);
                return _array[index];
            }
            set
            {
                ValidateIndex(index);
                ++_version;

                _array[index] = value;
            }
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            // A value that is not a Group fails the cast with InvalidCastException before anything
            // changes.
            set { this[index] = (Group)value; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Returns the slot the item was stored in, which is the count before adding; for example,
        /// adding to an empty list returns 0 and leaves Count at 1.
        /// </summary>
        public int Add(Group value)
        {
            if (_count == _array.Length)
                EnsureCapacity(_count + 1);

            _version++;
            _array[_count] = value;

            return _count++;
        }

        int IList.Add(object value)
        {
            return Add((Group)value);
        }

        public void AddRange(GroupCollection collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");

            if (collection.Count == 0)
                return;

            // Grows to at least the combined count. For example, adding 40 items to a full 16-slot
            // array asks for 56, which is larger than the doubled 32, so 56 is used.
            if (_count + collection.Count > _array.Length)
                EnsureCapacity(_count + collection.Count);

            _version++;
            Array.Copy(collection._array, 0, _array, _count, collection.Count);

            _count += collection.Count;
        }

        public void AddRange(Group[] array)
        {
            if (array == null)
                throw new ArgumentNullException("array");

            if (array.Length == 0)
                return;

            if (_count + array.Length > _array.Length)
                EnsureCapacity(_count + array.Length);

            _version++;
            Array.Copy(array, 0, _array, _count, array.Length);

            _count += array.Length;
        }

        /// <summary>
        /// Uses the items' default comparison, so the result is meaningful only if the list is
        /// sorted in that same order, for example after Sort(). A negative result is the bitwise
        /// complement of the insertion point.
        /// </summary>
        public int BinarySearch(Group value)
        {
            return Array.BinarySearch(_array, 0, _count, value);
        }

        public void Clear()
        {
            if (_count == 0)
                return;

            _version++;
            // Clears only the used slots, so the removed Groups are no longer referenced; the
            // capacity is kept.
            Array.Clear(_array, 0, _count);

            _count = 0;
        }

        /// <summary>
        /// Makes a shallow copy: a new array sized to the current count, the same Group references,
        /// and the same version number.
        /// </summary>
        public object Clone()
        {
            GroupCollection collection = new GroupCollection(_count);

            Array.Copy(_array, 0, collection._array, 0, _count);
            collection._count = _count;
            collection._version = _version;

            return collection;
        }

        public bool Contains(Group value)
        {
            return this.IndexOf(value) >= 0;
        }

        bool IList.Contains(object value)
        {
            return Contains((Group)value);
        }

        public void CopyTo(Group[] array)
        {
            this.CheckTargetArray(array, 0);
            Array.Copy(_array, array, _count);
        }

        public void CopyTo(Group[] array, int arrayIndex)
        {
            this.CheckTargetArray(array, arrayIndex);
            Array.Copy(_array, 0, array, arrayIndex, _count);
        }

        void ICollection.CopyTo(Array array, int arrayIndex)
        {
            this.CheckTargetArray(array, arrayIndex);
            // The target must be a Group array; arrays of other element types pass the checks
            // above and then fail this cast with InvalidCastException.
            CopyTo((Group[])array, arrayIndex);
        }

        public IEnumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        public int IndexOf(Group value)
        {
            return Array.IndexOf(_array, value, 0, _count);
        }

        int IList.IndexOf(object value)
        {
            return IndexOf((Group)value);
        }

        public void Insert(int index, Group value)
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");

            // An index equal to Count is allowed and appends the item.
            if (index > _count)
                throw new ArgumentOutOfRangeException("index", index, "Argument cannot exceed Count.");

            if (_count == _array.Length)
                EnsureCapacity(_count + 1);

            _version++;

            // Shifts the tail up one slot before writing. For example, with 3 items, Insert(1, g)
            // moves items 1 and 2 to slots 2 and 3, then puts g in slot 1.
            if (index < _count)
                Array.Copy(_array, index, _array, index + 1, _count - index);

            _array[index] = value;

            _count++;
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (Group)value);
        }

        /// <summary>
        /// Removes only the first match; a value that is not found is ignored without error.
        /// </summary>
        public void Remove(Group value)
        {
            int index = IndexOf(value);

            if (index >= 0)
                RemoveAt(index);
        }

        void IList.Remove(object value)
        {
            Remove((Group)value);
        }

        public void RemoveAt(int index)
        {
            ValidateIndex(index);

            _version++;
            // Decrementing first makes _count the index of the old last slot, which is nulled once
            // the tail has shifted down.
            _count--;

            if (index < _count)
                Array.Copy(_array, index + 1, _array, index, _count - index);

            _array[_count] = null;
        }

        public void RemoveRange(int index, int count)
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");

            if (count < 0)
                throw new ArgumentOutOfRangeException("count", count, "Argument cannot be negative.");

            // For example, with 10 items, RemoveRange(8, 3) throws because 8 + 3 exceeds 10.
            if (index + count > _count)
                throw new ArgumentException("Arguments denote invalid range of elements.");

            if (count == 0)
                return;

            _version++;
            // Trace of RemoveRange(2, 3) on 10 items: _count becomes 7, items 5 to 9 move to slots
            // 2 to 6, and slots 7 to 9 are cleared.
            _count -= count;

            if (index < _count)
                Array.Copy(_array, index + count, _array, index, _count - index);

            Array.Clear(_array, _count, count);
        }

        public void Reverse()
        {
            if (_count <= 1)
                return;

            _version++;
            Array.Reverse(_array, 0, _count);
        }

        public void Reverse(int index, int count)
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");

            if (count < 0)
                throw new ArgumentOutOfRangeException("count", count, "Argument cannot be negative.");

            if (index + count > _count)
                throw new ArgumentException("Arguments denote invalid range of elements.");

            // Ranges of fewer than two items are left as they are and do not bump the version, so
            // open enumerators stay valid.
            if (count <= 1 || _count <= 1)
                return;

            _version++;
            Array.Reverse(_array, index, count);
        }

        /// <summary>
        /// Relies on each item's IComparable implementation; Array.Sort throws
        /// InvalidOperationException if the items cannot be compared.
        /// </summary>
        public void Sort()
        {
            if (_count <= 1)
                return;

            _version++;
            Array.Sort(_array, 0, _count);
        }

        public void Sort(IComparer comparer)
        {
            if (_count <= 1)
                return;

            _version++;
            Array.Sort(_array, 0, _count, comparer);
        }

        public void Sort(int index, int count, IComparer comparer)
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");

            if (count < 0)
                throw new ArgumentOutOfRangeException("count", count, "Argument cannot be negative.");

            if (index + count > _count)
                throw new ArgumentException("Arguments denote invalid range of elements.");

            if (count <= 1 || _count <= 1)
                return;

            _version++;
            Array.Sort(_array, index, count, comparer);
        }

        public Group[] ToArray()
        {
            Group[] array = new Group[_count];

            Array.Copy(_array, array, _count);

            return array;
        }

        /// <summary>
        /// With no items, this sets Capacity to 0, which the setter turns into 16.
        /// </summary>
        public void TrimToSize()
        {
            Capacity = _count;
        }

        private void CheckEnumIndex(int index)
        {
            if (index < 0 || index >= _count)
                throw new InvalidOperationException("Enumerator is not on a collection element.");
        }

        private void CheckEnumVersion(int version)
        {
            if (version != _version)
                throw new InvalidOperationException("Enumerator invalidated by modification to collection.");
        }

        /// <summary>
        /// Shared validation for the CopyTo overloads. For example, copying 5 items into a 10-slot
        /// array at index 6 fails, because only 4 slots remain from that index.
        /// </summary>
        private void CheckTargetArray(Array array, int arrayIndex)
        {
            if (array == null)
                throw new ArgumentNullException("array");

            if (array.Rank > 1)
                throw new ArgumentException("Argument cannot be multidimensional.", "array");

            if (arrayIndex < 0)
                throw new ArgumentOutOfRangeException("arrayIndex", arrayIndex, "Argument cannot be negative.");

            if (arrayIndex >= array.Length)
                throw new ArgumentException("Argument must be less than array length.", "arrayIndex");

            if (_count > array.Length - arrayIndex)
                throw new ArgumentException("Argument section must be large enough for collection.", "array");
        }

        /// <summary>
        /// Doubles the current length, or starts at 16 when the array is empty, but never returns
        /// less than minimum.
        /// </summary>
        private void EnsureCapacity(int minimum)
        {
            int capacity = _array.Length == 0 ? _defaultCapacity : _array.Length * 2;

            Capacity = capacity < minimum ? minimum : capacity;
        }

        /// <summary>
        /// Used by the indexer and by RemoveAt, so both reject any position outside 0 to Count - 1.
        /// </summary>
        private void ValidateIndex(int index)
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");

            if (index >= _count)
                throw new ArgumentOutOfRangeException("index", index, "Argument must be less than Count.");
        }

        #endregion // Methods

        /// <summary>
        /// Exists only as the parameter type of the private constructor, which gives that
        /// constructor a signature distinct from the public ones.
        /// </summary>
        private enum Tag
        {
            Default
        }
    };

}
