/*
 * Stores Group references in a growable array, with a separate count, and offers typed and IList
 * access, in-place sort, reverse and range removal. Every change bumps a version number that each
 * enumerator captures when it is created; MoveNext, Reset and Current compare it and throw once
 * the collection has changed. Growth goes through EnsureCapacity into the Capacity setter, which
 * reallocates and copies only the first Count slots. Removals clear the slots they vacate, so no
 * removed item stays referenced by the array.
 */
using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
	[Serializable]
	internal sealed class GroupCollection : IList, ICloneable
	{
		#region Private/Internal Methods

		private GroupCollection(Tag tag)
		{
		}

		private enum Tag
		{
			Default
		}

		#endregion Private/Internal Methods

		#region Constructors

		public GroupCollection()
		{
			// Starts with room for 16 items while Count stays zero.
			_array = new Group[_defaultCapacity];
		}

		public GroupCollection(int capacity)
		{
			if (capacity < 0)
				throw new ArgumentOutOfRangeException("capacity", capacity, "Argument cannot be negative.");

			_array = new Group[capacity];
		}

		public GroupCollection(GroupCollection collection)
		{
			if (collection == null)
				throw new ArgumentNullException("collection");

			// Sizes the array to exactly the source's count, so AddRange below copies without
			// reallocating.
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

		#endregion Constructors

		#region Properties

		public int Capacity
		{
			get
			{
				return _array.Length;
			}
			set
			{
				// Setting the current length does nothing, and a value below Count throws, so live
				// items are never cut off.
				if (value == _array.Length) return;

				if (value < _count)
					throw new ArgumentOutOfRangeException("Capacity", value, "Value cannot be less than Count.");

				if (value == 0)
				{
					_array = new Group[_defaultCapacity];
					return;
				}

				// Only the first Count slots are copied, and the slots past Count are null in the
				// new array.
				var destinationArray = new Group[value];
				Array.Copy(_array, destinationArray, _count);
				_array = destinationArray;
			}
		}

		public int Count
		{
			get
			{
				return _count;
			}
		}

		public bool IsFixedSize
		{
			get
			{
				return false;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		public bool IsUnique
		{
			get
			{
				return false;
			}
		}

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
				// Replacing an item counts as a change, so any enumerator made before this set
				// will throw.
				++_version;
				_array[index] = value;
			}
		}

		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				// The cast throws InvalidCastException for a non-Group value, while null passes
				// through.
				this[index] = (Group)value;
			}
		}

		public object SyncRoot
		{
			get
			{
				return this;
			}
		}

		#endregion Properties

		#region Methods

		public int Add(Group value)
		{
			// Grows only when full. The returned index is taken before Count is incremented, so
			// with Count 3 it returns 3 and leaves Count at 4.
			if (_count == _array.Length)
				EnsureCapacity(_count + 1);

			++_version;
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

			// Grows once for the whole range. With capacity 16, Count 10 and 40 incoming,
			// EnsureCapacity(50) finds that doubling to 32 is too small, so the capacity becomes
			// 50.
			if (_count + collection.Count > _array.Length)
				EnsureCapacity(_count + collection.Count);

			++_version;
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

			++_version;
			Array.Copy(array, 0, _array, _count, array.Length);
			_count += array.Length;
		}

		public int BinarySearch(Group value)
		{
			// Array.BinarySearch gives a meaningful answer only if the first Count items are
			// sorted with the default ordering. A negative result is the bitwise complement of the
			// insertion point.
			return Array.BinarySearch(_array, 0, _count, value);
		}

		public void Clear()
		{
			if (_count == 0)
				return;

			++_version;
			// Nulls the used slots so removed Group objects are no longer referenced, and keeps
			// the capacity.
			Array.Clear(_array, 0, _count);
			_count = 0;
		}

		public object Clone()
		{
			// Makes a shallow copy: the clone gets its own array of exactly Count slots but shares
			// the Group objects, and it takes over the version number.
			var collection = new GroupCollection(_count);
			Array.Copy(_array, 0, collection._array, 0, _count);
			collection._count = _count;
			collection._version = _version;

			return collection;
		}

		public bool Contains(Group value)
		{
			return (IndexOf(value) >= 0);
		}

		bool IList.Contains(object value)
		{
			return Contains((Group)value);
		}

		public void CopyTo(Group[] array)
		{
			CheckTargetArray(array, 0);
			Array.Copy(_array, array, _count);
		}

		public void CopyTo(Group[] array, int arrayIndex)
		{
			CheckTargetArray(array, arrayIndex);
			Array.Copy(_array, 0, array, arrayIndex, _count);
		}

		void ICollection.CopyTo(Array array, int arrayIndex)
		{
			CheckTargetArray(array, arrayIndex);
			// The checks run on the untyped array first, and the cast then throws if the array is
			// not a Group array.
			CopyTo((Group[])array, arrayIndex);
		}

		public IEnumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		public int IndexOf(Group value)
		{
			// Searches only the first Count slots and returns -1 if the value is absent.
			return Array.IndexOf(_array, value, 0, _count);
		}

		int IList.IndexOf(object value)
		{
			return IndexOf((Group)value);
		}

		public void Insert(int index, Group value)
		{
			if (index < 0)
				throw new ArgumentOutOfRangeException("index", (object)index, "Argument cannot be negative.");

			// An index equal to Count is allowed and appends the value.
			if (index > _count)
				throw new ArgumentOutOfRangeException("index", (object)index, "Argument cannot exceed Count.");

			if (_count == _array.Length)
				EnsureCapacity(_count + 1);

			++_version;

			// Shifts the tail right by one; with Count 5 and index 2, items 2..4 move to 3..5.
			if (index < _count)
				Array.Copy(_array, index, _array, index + 1, _count - index);

			_array[index] = value;
			++_count;
		}

		void IList.Insert(int index, object value)
		{
			Insert(index, (Group)value);
		}

		public void Remove(Group value)
		{
			// Removes only the first match, and ignores an absent value without error.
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
			++_version;

			// Count is decremented before the compare. With Count 5 and index 1, Count becomes 4,
			// items 2..4 slide to 1..3, and slot 4 is then nulled.
			if (index < --_count)
				Array.Copy(_array, index + 1, _array, index, _count - index);

			_array[_count] = null;
		}

		public void RemoveRange(int index, int count)
		{
			if (index < 0)
				throw new ArgumentOutOfRangeException("index", (object)index, "Argument cannot be negative.");

			if (count < 0)
				throw new ArgumentOutOfRangeException("count", (object)count, "Argument cannot be negative.");

			// The range must lie inside the used slots. A zero count at an index equal to Count
			// passes this check and returns.
			if (index + count > _count)
				throw new ArgumentException(
					"Arguments denote invalid range of elements.");

			if (count == 0) return;

			++_version;
			// With Count 10, index 2 and count 3, Count becomes 7, items 5..9 move to 2..6, and
			// slots 7..9 are cleared.
			_count -= count;

			if (index < _count)
				Array.Copy(_array, index + count, _array, index, _count - index);

			Array.Clear(_array, _count, count);
		}

		public void Reverse()
		{
			if (_count <= 1) return;

			++_version;
			Array.Reverse(_array, 0, _count);
		}

		public void Reverse(int index, int count)
		{
			if (index < 0)
				throw new ArgumentOutOfRangeException("index", (object)index, "Argument cannot be negative.");

			if (count < 0)
				throw new ArgumentOutOfRangeException("count", (object)count, "Argument cannot be negative.");


			if (index + count > _count)
				throw new ArgumentException(
					"Arguments denote invalid range of elements.");

			// A range of zero or one item is left as it is, so the version is not bumped.
			if (count <= 1 || _count <= 1) return;

			++_version;
			Array.Reverse(_array, index, count);
		}

		public void Sort()
		{
			if (_count <= 1) return;
			++_version;
			// Uses the default comparer, which needs the Group items to implement IComparable.
			Array.Sort(_array, 0, _count);
		}

		public void Sort(IComparer comparer)
		{
			if (_count <= 1) return;

			++_version;
			Array.Sort(_array, 0, _count, comparer);
		}

		public void Sort(int index, int count, IComparer comparer)
		{
			if (index < 0)
				throw new ArgumentOutOfRangeException("index", (object)index, "Argument cannot be negative.");

			if (count < 0)
				throw new ArgumentOutOfRangeException("count", (object)count, "Argument cannot be negative.");

			if (index + count > _count)
				throw new ArgumentException(
					"Arguments denote invalid range of elements.");

			if (count <= 1 || _count <= 1) return;

			++_version;
			Array.Sort(_array, index, count, comparer);
		}

		public Group[] ToArray()
		{
			var array = new Group[_count];

			Array.Copy(_array, array, _count);

			return array;
		}

		public void TrimToSize()
		{
			// Goes through the Capacity setter, so an empty collection ends with 16 slots, not
			// zero.
			Capacity = _count;
		}

		#endregion Methods

		#region Private/Internal Methods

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

		private void CheckTargetArray(Array array, int arrayIndex)
		{
			if (array == null)
				throw new ArgumentNullException("array");

			if (array.Rank > 1)
				throw new ArgumentException("Argument cannot be multidimensional.", "array");

			if (arrayIndex < 0)
				throw new ArgumentOutOfRangeException("arrayIndex", (object)arrayIndex, "Argument cannot be negative.");

			// arrayIndex must point inside the target even when nothing would be copied, so a
			// zero-length target array is always rejected.
			if (arrayIndex >= array.Length)
				throw new ArgumentException(
					"Argument must be less than array length.", "arrayIndex");

			// The space from arrayIndex to the end must hold all Count items; a length of 10 at
			// index 7 fits at most 3.
			if (_count > array.Length - arrayIndex)
				throw new ArgumentException(
					"Argument section must be large enough for collection.", "array");
		}

		private void EnsureCapacity(int minimum)
		{
			// Doubles the capacity, or starts at 16 from an empty array. A full 16-slot array
			// grows to 32 to take one more item.
			int newCapacity = (_array.Length == 0) ? _defaultCapacity : (_array.Length * 2);

			if (newCapacity < minimum)
				newCapacity = minimum;

			Capacity = newCapacity;
		}

		private void ValidateIndex(int index)
		{
			if (index < 0)
				throw new ArgumentOutOfRangeException("index", (object)index, "Argument cannot be negative.");

			if (index >= _count)
				throw new ArgumentOutOfRangeException("index", (object)index, "Argument must be less than Count.");
		}

		#endregion Private/Internal Methods

		#region Fields

		const int _defaultCapacity = 16;

		private Group[] _array;
		private int _count;
		/// <summary>
		/// The version is not serialized, so a deserialized collection starts again at zero.
		/// </summary>
		[NonSerialized]
		private int _version;

		#endregion Fields

		[Serializable]
		private sealed class Enumerator : IEnumerator
		{
			#region Constructors

			internal Enumerator(GroupCollection collection)
			{
				_collection = collection;
				// Takes a snapshot of the version; any later change to the collection makes this
				// enumerator throw.
				_version = collection._version;

				// -1 means before the first item, so Current throws until MoveNext has been
				// called.
				_index = -1;
			}

			#endregion Constructors

			#region Properties

			object IEnumerator.Current
			{
				get
				{
					return Current;
				}
			}

			public Group Current
			{
				get
				{
					// The index is checked before the version, so reading Current past the end
					// reports the position rather than the change.
					_collection.CheckEnumIndex(_index);
					_collection.CheckEnumVersion(_version);
					return _collection[_index];
				}
			}

			#endregion Properties

			#region Methods

			public bool MoveNext()
			{
				_collection.CheckEnumVersion(_version);
				// The version is checked before advancing, so a changed collection throws even
				// after enumeration has finished.
				return (++_index < _collection.Count);
			}

			public void Reset()
			{
				_collection.CheckEnumVersion(_version);
				_index = -1;
			}

			#endregion Methods

			#region Fields

			private readonly GroupCollection _collection;
			private readonly int _version;
			private int _index;

			#endregion Fields
		}
	}
}
