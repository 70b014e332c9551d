/*
 * A growable, strongly typed list of Group items, backed by an array that is usually larger than
 * the element count. Every mutating call bumps a version counter. The nested enumerator captures
 * that counter when created and checks it on each step, so changing the list mid-enumeration
 * throws. Growth goes through EnsureCapacity, which doubles the array and passes the final size to
 * the Capacity setter; outside the constructors, that setter is the only place the array is
 * reallocated. The non-generic IList members cast their object arguments to Group and forward to
 * the typed overloads.
 */
using System.Collections;
using System.Collections.Generic;


namespace GrapeCity.QuaveRen.Imports.Access.CustomControls
{
	[System.Serializable]
	internal sealed class GroupCollection : System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable, System.ICloneable
	{
		/// <summary>
		/// Size used by the parameterless constructor, by growth from an empty array, and when
		/// Capacity is set to zero.
		/// </summary>
		private const int _defaultCapacity = 16;

		/// <summary>
		/// Backing store. Only slots 0 to _count-1 hold items; the rest stay default because
		/// removals clear the slots they vacate.
		/// </summary>
		private Group[] _array;
		private int _count = 0;
		/// <summary>
		/// Not serialized, so a deserialized list starts again at version 0. Enumerators compare
		/// against this value to detect changes.
		/// </summary>
		[System.NonSerialized]
		private int _version = 0;

		private GroupCollection(Tag tag)
		{
		}
		
		public GroupCollection()
		{
			_array = new Group[_defaultCapacity ];
		}

		public GroupCollection(int capacity)
		{
			if (capacity < 0)
				throw new System.ArgumentOutOfRangeException("capacity", capacity, "Argument cannot be negative.");
			
			_array = new Group[ capacity ];
		}

		/// <summary>
		/// Sizes the array to exactly the source count. Copying an empty collection therefore gives
		/// a zero-length array, and the first Add grows it to 16.
		/// </summary>
		public GroupCollection(GroupCollection collection)
		{
			if ( collection == null )
				throw new System.ArgumentNullException("collection");

			_array = new Group[ collection.Count ];
			AddRange(collection);
		}

		public GroupCollection( Group[] array )
		{
			if ( array == null )
				throw new System.ArgumentNullException("array");
			
			_array = new Group[array.Length];

			AddRange(array);
		}

		public int Capacity
		{
			get
			{
				return _array.Length;
			}

			// Rejects values below Count, and setting the current length does nothing. A positive
			// value reallocates and copies the live items. Zero, possible only when Count is 0,
			// allocates 16 slots instead of an empty array.
			set
			{
				if (value != _array.Length)
				{
					if (value < _count)
						throw new System.ArgumentOutOfRangeException("Capacity", value, "Value cannot be less than Count.");

					if (value > 0)
					{
						Group[] tmp = new Group[value];

						System.Array.Copy(_array, tmp, _count);
						
						_array = tmp;
					}
					else
					{
						_array = new Group[_defaultCapacity];
					}
				}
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
				return (Group)_array[index];
			}
		
			// Bumping the version makes even a plain replacement invalidate open enumerators.
			set
			{
				ValidateIndex(index); // may throw
				++_version;
				_array[index] = value;
			}
		}

		object System.Collections.IList.this[int index]
		{
			get
			{
				return this[index];
			}

			set
			{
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

		/// <summary>
		/// Returns the index the item was stored at, which is the old Count. For example, with 16
		/// items in a 16-slot array, the array first grows to 32 and then 16 is returned.
		/// </summary>
		public int Add( Group value )
		{
			if ( _count == _array.Length )
				EnsureCapacity( _count + 1 );

			++_version;
			_array[_count] = value;
			return _count++;
		}

		int System.Collections.IList.Add(object value)
		{
			return this.Add( (Group)value );
		}

		/// <summary>
		/// Reads the source's backing array directly and copies only its first Count entries. An
		/// empty source changes nothing, not even the version.
		/// </summary>
		public void AddRange( GroupCollection collection )
		{
			if ( collection == null )
				throw new System.ArgumentNullException("collection");
			
			if ( collection.Count == 0 )
				return;
			
			if ( _count + collection.Count > _array.Length )
				EnsureCapacity( _count + collection.Count );
			
			++_version;
			
			System.Array.Copy(collection._array, 0, _array, _count, collection.Count);
			_count += collection.Count;
		}

		/// <summary>
		/// Grows at most once. With 10 items in 16 slots and a 40-item array, doubling gives 32,
		/// which is below the needed 50, so the capacity becomes exactly 50.
		/// </summary>
		public void AddRange( Group[] array )
		{
			if ( array == null )
				throw new System.ArgumentNullException("array");
			
			if ( array.Length == 0 )
				return;
			
			if ( _count + array.Length > _array.Length )
				EnsureCapacity( _count + array.Length );
			
			++_version;
			
			System.Array.Copy(array, 0, _array, _count, array.Length);
			_count += array.Length;
		}

		/// <summary>
		/// Searches only the live range using the items' default comparison, so the result is
		/// meaningful only after Sort(). A miss returns the bitwise complement of the insertion
		/// point, as Array.BinarySearch does.
		/// </summary>
		public int BinarySearch( Group value )
		{
			return System.Array.BinarySearch(_array, 0, _count, value);
		}

		/// <summary>
		/// Clears the references so they can be collected, but keeps the capacity.
		/// </summary>
		public void Clear()
		{
			if ( _count == 0 )
				return;
			
			++_version;
			
			System.Array.Clear(_array, 0, _count);
			_count = 0;
		}

		/// <summary>
		/// The clone gets a backing array exactly Count long and a copy of the version. The items
		/// are shared references, not copied.
		/// </summary>
		public object Clone()
		{
			GroupCollection clone = new GroupCollection(_count);
			
			System.Array.Copy(_array, 0, clone._array, 0, _count);
			clone._count = _count;
			clone._version = _version;
			
			return clone;
		}

		public bool Contains( Group value )
		{
			return IndexOf(value) >= 0;
		}
		
		bool System.Collections.IList.Contains(object obj)
		{
			return Contains((Group)obj);
		}

		public void CopyTo( Group[] array )
		{
			CheckTargetArray(array, 0);
			System.Array.Copy(_array, array, _count);
		}
		
		public void CopyTo( Group[] array, int arrayIndex )
		{
			CheckTargetArray(array, arrayIndex);
			System.Array.Copy(_array, 0, array, arrayIndex, _count);
		}
		
		/// <summary>
		/// The cast requires a Group[] target, so any other array type throws InvalidCastException
		/// after the shape checks pass.
		/// </summary>
		void System.Collections.ICollection.CopyTo(System.Array array, int arrayIndex)
		{
			CheckTargetArray(array, arrayIndex);
			CopyTo((Group[])array, arrayIndex);
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		public int IndexOf( Group value )
		{
			return System.Array.IndexOf(_array, value, 0, _count);
		}
		
		int System.Collections.IList.IndexOf(object value)
		{
			return this.IndexOf((Group)value);
		}

		/// <summary>
		/// index may equal Count, which appends. Items from index onward first move up one slot:
		/// with 3 items, inserting at 1 copies the 2 items at 1..2 to 2..3.
		/// </summary>
		public void Insert( int index, Group value )
		{
			if (index < 0)
				throw new System.ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
			if (index > _count)
				throw new System.ArgumentOutOfRangeException("index", index, "Argument cannot exceed Count.");
			if ( _count == _array.Length )
				EnsureCapacity( _count + 1 );
			
			++_version;
			
			if ( index < _count )
				System.Array.Copy( _array, index, _array, index + 1, _count - index );
			
			_array[index] = value;
			++_count;
		}

		void System.Collections.IList.Insert(int index, object value)
		{
			this.Insert( index, (Group)value );
		}

		/// <summary>
		/// Removes only the first match found by IndexOf; a value that is not present is ignored.
		/// </summary>
		public void Remove( Group value )
		{
			int index = IndexOf(value);
			if (index >= 0)
				RemoveAt(index);
		}

		void System.Collections.IList.Remove(object value)
		{
			this.Remove( (Group)value );
		}

		/// <summary>
		/// Decrements Count before the shift. With 5 items, removing index 1 sets Count to 4, moves
		/// the 3 items at 2..4 down to 1..3, then clears slot 4. Removing the last item skips the
		/// copy.
		/// </summary>
		public void RemoveAt( int index)
		{
			ValidateIndex(index);
			
			++_version;
			
			if ( index < --_count)
				System.Array.Copy( _array, index + 1, _array, index, _count - index );
			
			_array[_count] = default(Group);
		}

		/// <summary>
		/// With 6 items, index 1 and count 2, Count becomes 4, items 3..5 move to 1..3, and slots
		/// 4..5 are cleared. index + count may equal Count.
		/// </summary>
		public void RemoveRange( int index, int count )
		{
			if (index < 0)
				throw new System.ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
			if (count < 0)
				throw new System.ArgumentOutOfRangeException("count", count, "Argument cannot be negative.");
			if (index + count > _count)
				throw new System.ArgumentException("Arguments denote invalid range of elements.");
			
			if ( count == 0 )
				return;
			
			++_version;
			_count -= count;
			
			if ( index < _count )
				System.Array.Copy( _array, index + count, _array, index, _count - index );
			
			System.Array.Clear(_array, _count, count);
		}

		public void Reverse()
		{
			if ( _count <= 1 )
				return;
			
			++_version;
			
			System.Array.Reverse( _array, 0, _count );
		}

		/// <summary>
		/// Ranges of zero or one item return early without bumping the version, since nothing would
		/// move.
		/// </summary>
		public void Reverse( int index, int count )
		{
			if (index < 0)
				throw new System.ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
			if (count < 0)
				throw new System.ArgumentOutOfRangeException("count", count, "Argument cannot be negative.");
			if (index + count > _count)
				throw new System.ArgumentException("Arguments denote invalid range of elements.");

			if ( count <= 1 )
				return;
			
			++_version;
			
			System.Array.Reverse( _array, index, count );
		}

		/// <summary>
		/// Uses each Group's IComparable implementation over the live range only, so the default
		/// slots beyond Count never take part.
		/// </summary>
		public void Sort()
		{
			if ( _count <= 1 )
				return;
			
			++_version;
			System.Array.Sort( _array, 0, _count );
		}

		public void Sort( System.Collections.IComparer comparer )
		{
			if ( _count <= 1 )
				return;
			
			++_version;
			System.Array.Sort( _array, 0, _count, comparer );
		}

		public void Sort( int index, int count, System.Collections.IComparer comparer )
		{
			if (index < 0)
				throw new System.ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
			if (count < 0)
				throw new System.ArgumentOutOfRangeException("count", count, "Argument cannot be negative.");
			if (index + count > _count)
				throw new System.ArgumentException("Arguments denote invalid range of elements.");
			
			if ( count <= 1 )
				return;
			
			++_version;
			System.Array.Sort( _array, index, count, comparer );
		}

		public Group[] ToArray()
		{
			Group[] array = new Group[_count];
			
			System.Array.Copy(_array, array, _count);
			
			return array;
		}

		/// <summary>
		/// Shrinks the array to Count; for an empty list the Capacity setter gives 16 slots rather
		/// than zero.
		/// </summary>
		public void TrimToSize()
		{
			Capacity = _count;
		}

		/// <summary>
		/// Captures the list's version when created; MoveNext, Reset and Current all throw once the
		/// list has been modified.
		/// </summary>
		[System.Serializable]
		private sealed class Enumerator : System.Collections.IEnumerator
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
			
			/// <summary>
			/// Throws before the first MoveNext and after MoveNext has returned false, because the
			/// index is then -1 or at least Count.
			/// </summary>
			public Group Current
			{
				get
				{
					_collection.CheckEnumIndex(_index);
					_collection.CheckEnumVersion(_version);
                    return _collection[_index];
				}
			}

			object System.Collections.IEnumerator.Current
			{
				get
				{
					return Current;
				}
			}
			
			/// <summary>
			/// On repeated calls the index keeps advancing past Count, and the result stays false.
			/// </summary>
			public bool MoveNext()
			{
				_collection.CheckEnumVersion(_version);
				return ++_index < _collection.Count;
			}
			

			public void Reset()
			{
				_collection.CheckEnumVersion(_version);
				_index = -1;
			}
		}
		
		private void CheckEnumIndex(int index)
		{
			if (index < 0 || index >= _count)
				throw new System.InvalidOperationException("Enumerator is not on a collection element.");
		}
		
		private void CheckEnumVersion(int version)
		{
			if (version != _version)
				throw new System.InvalidOperationException("Enumerator invalidated by modification to collection.");
		}
		
		/// <summary>
		/// Requires a one-dimensional target with room for all Count items starting at arrayIndex.
		/// arrayIndex must also lie inside the array.
		/// </summary>
		private void CheckTargetArray(System.Array array, int arrayIndex)
		{
			if (array == null)
				throw new System.ArgumentNullException("array");
			if (array.Rank > 1)
				throw new System.ArgumentException("Argument cannot be multidimensional.", "array");
			if (arrayIndex < 0)
				throw new System.ArgumentOutOfRangeException("arrayIndex", arrayIndex, "Argument cannot be negative.");
			if (arrayIndex >= array.Length)
				throw new System.ArgumentException("Argument must be less than array length.", "arrayIndex");
			if (_count > array.Length - arrayIndex)
				throw new System.ArgumentException("Argument section must be large enough for collection.", "array");
		}

		/// <summary>
		/// An empty array restarts at 16. If the doubled size still falls short of minimum, minimum
		/// is used as it is.
		/// </summary>
		private void EnsureCapacity(int minimum)
		{
			// We default to doubling the array size to amortize cost of
			// potential resize operation.

			int min;

			if (_array.Length == 0)
				min = _defaultCapacity;
			else
				min = _array.Length * 2;

			if (min < minimum)
				Capacity = minimum;
			else
				Capacity = min;
		}
		
		/// <summary>
		/// Allows only 0 to Count-1, so array slots beyond Count cannot be reached through the
		/// indexer.
		/// </summary>
		private void ValidateIndex(int index)
		{
			if (index < 0)
				throw new System.ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
			if (index >= _count)
				throw new System.ArgumentOutOfRangeException("index", index, "Argument must be less than Count.");
		}

		private enum Tag
		{
			Default
		}
	}
}
