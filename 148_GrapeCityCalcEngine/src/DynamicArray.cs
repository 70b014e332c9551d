/*
 * A growable array held as a struct: _innerArray is the buffer and _size counts the used slots at
 * its front, so methods read or write only the first _size items and leave spare capacity beyond
 * them. Because it is a value type, copies share one buffer until one of them reallocates, and a
 * change made through a copy only updates that copy's count. Growth replaces _innerArray, most
 * often with about double the room. Several states differ: the shared empty buffer, a null buffer
 * after Null(), and the Invalid sentinel whose count is -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GrapeCity.CalcEngine
{
  [StructLayout(LayoutKind.Auto)]
  internal struct DynamicArray<T> : IEquatable<DynamicArray<T>>
  {
    const int CLEAR_THRESHOLD = 16;
    /// <summary>
    /// Sentinel with count -1 over the shared empty buffer; IsInvalid recognizes it by the count
    /// alone.
    /// </summary>
    internal static readonly DynamicArray<T> Invalid = new DynamicArray<T>(EmptyArray<T>.Instance, -1);
    internal T[] _innerArray;
    /// <summary>
    /// Number of used slots at the front of _innerArray; -1 marks Invalid.
    /// </summary>
    internal int _size;

    /// <summary>An empty list (the callers' <c>new DynamicArray&lt;T&gt;()</c>).</summary>
    public DynamicArray() : this(0)
    {
    }

    public DynamicArray(int capacity)
    {
      // Capacity zero shares EmptyArray<T>.Instance instead of allocating, so the first Add grows
      // the buffer to one slot.
      _innerArray = capacity == 0 ? EmptyArray<T>.Instance : new T[capacity];
      _size = 0;
    }

    public DynamicArray(T[] array)
    {
      // Wraps the caller's array without copying, so writes through either side are seen by both
      // until this struct reallocates.
      _innerArray = array;
      _size = (array == null) ? 0 : array.Length;
    }
    /// <summary>
    /// Takes count as given, so it can describe a prefix of array; Invalid is built this way with
    /// -1.
    /// </summary>
    public DynamicArray(T[] array, int count)
    {
      _innerArray = array;
      _size = count;
    }

    /// <summary>Gets or sets the item at an index below Length.</summary>
    public T this[int index]
    {
      // Bounds are checked only against the buffer, so indexes between the count and the capacity
      // reach spare slots without error.
      get { return _innerArray[index]; }
      set { _innerArray[index] = value; }
    }

    public int Length
    {
      get
      {
        return _size;
      }
      set
      {
        // Growing resizes to exactly value; shrinking only lowers the count and leaves old items
        // in the buffer.
        if (value > _innerArray.Length)
        {
          Array.Resize(ref _innerArray, value);
        }
        _size = value;
      }
    }
    /// <summary>
    /// Releases the buffer in favor of the shared empty one.
    /// </summary>
    public void Clear()
    {
      _innerArray = EmptyArray<T>.Instance;
      _size = 0;
    }
    /// <summary>
    /// Keeps the buffer but sets the used slots to default so they hold no references.
    /// </summary>
    public void Empty()
    {
      Array.Clear(_innerArray, 0, _size);
      _size = 0;
    }
    /// <summary>
    /// Only resets the count; old items stay in the buffer.
    /// </summary>
    public void Reset()
    {
      _size = 0;
    }
    /// <summary>
    /// Leaves the buffer null, a state IsEmpty reports as not empty and ToArray returns as null.
    /// </summary>
    public void Null()
    {
      _size = 0;
      _innerArray = null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ClearIfNeeded(int threshold = CLEAR_THRESHOLD)
    {
      // Above threshold items (16 by default) the buffer is released; otherwise the whole buffer,
      // not just the used part, is zeroed and kept for reuse.
      if (_size > threshold)
      {
        Clear();
      }
      else
      {
        Array.Clear(_innerArray, 0, _innerArray.Length);
        _size = 0;
      }
    }

    /// <summary>
    /// Copies the full buffer, spare slots included, reallocating the destination only when it is
    /// shorter, then takes over this count.
    /// </summary>
    internal void CopyTo(ref DynamicArray<T> destination)
    {
      if (destination._innerArray.Length < _innerArray.Length)
      {
        destination._innerArray = new T[_innerArray.Length];
      }
      Array.Copy(_innerArray, destination._innerArray, _innerArray.Length);
      destination._size = _size;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Add(ref T item)
    {
      // Fast path writes into spare capacity; a full buffer goes to AddWithResize, which is kept
      // out of line.
      var innerArray = _innerArray;
      var size = _size;
      if (size < innerArray.Length)
      {
        _size = size + 1;
        innerArray[size] = item;
      }
      else
      {
        AddWithResize(item);
      }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Add(T item)
    {
      var innerArray = _innerArray;
      var size = _size;
      if (size < innerArray.Length)
      {
        _size = size + 1;
        innerArray[size] = item;
      }
      else
      {
        AddWithResize(item);
      }
    }
    public void AddRange(T[] items)
    {
      Add(items, 0, items.Length);
    }

    /// <summary>
    /// Appends only the used part of the other array.
    /// </summary>
    public void Add(ref DynamicArray<T> array)
    {
      Add(array._innerArray, 0, array._size);
    }

    public void Add(T[] items, int start, int itemLength)
    {
      T[] innerArray = _innerArray;
      int size = _size;
      int newLength = size + itemLength;

      if (newLength > innerArray.Length)
      {
        // Growth takes the larger of the exact need and double the current count: 3 items plus 5
        // more gives max(8, 6) = 8.
        Array.Resize(ref innerArray, Math.Max(newLength, size << 1));
        _innerArray = innerArray;
      }
      Array.Copy(items, start, innerArray, size, itemLength);
      _size = newLength;
    }

    /// <summary>
    /// THIS OPERATION IS DEEP COPY IF ICloneable&lt;T&gt; IS IMPLEMENTED
    /// </summary>
    internal DynamicArray<T> Clone()
    {
      var size = _size;

      // An empty array returns this struct as is, so the result shares the buffer.
      if (size == 0)
      {
        return this;
      }

      var ret = new DynamicArray<T>(size);

      ret._size = size;

      // Item types implementing ICloneable<T> are cloned one by one, with null items left as
      // default; other types get a shallow copy.
      if (typeof(ICloneable<T>).IsAssignableFrom(typeof(T)))
      {
        var innerArray = ret._innerArray;
        var source = _innerArray;
        for (int i = 0; i < size; ++i)
          if (source[i] != null)
          {
            innerArray[i] = ((ICloneable<T>)(source[i])).Clone();
          }
      }
      else
      {
        Array.Copy(_innerArray, 0, ret._innerArray, 0, size);
      }

      return ret;
    }

    /// <summary>
    /// Turns removeCount slots at index into insertCount slots, moving the tail after them.
    /// Example: count 5, index 1, remove 1, insert 3 gives shift 2 and count 7, and the item at old
    /// index 2 moves to index 4. Opened slots keep their old contents, or default after
    /// reallocation, and a negative shift goes to RemoveRange.
    /// </summary>
    internal void PrepareSpace(int index, int removeCount, int insertCount)
    {
      var shift = insertCount - removeCount;

      if (shift > 0)
      {
        var innerArray = _innerArray;
        var size = _size;
        var xsize = size + shift;
        _size = xsize;

        if (xsize <= innerArray.Length)
        {
          if ((index += removeCount) < size)
          {
            Array.Copy(innerArray, index, innerArray, index + shift, (size - index));
          }
        }
        else
        {
          var arr = new T[Math.Max(xsize, size << 1)];

          if (index < size)
          {
            if (index != 0)
            {
              Array.Copy(innerArray, 0, arr, 0, index);
            }

            if ((index += removeCount) < size)
            {
              Array.Copy(innerArray, index, arr, index + shift, (size - index));
            }
          }
          else
          {
            Array.Copy(innerArray, 0, arr, 0, size);
          }

          _innerArray = arr;
        }
      }
      else if (shift < 0)
      {
        RemoveRange(index + insertCount, -shift);
      }
    }
    public void Insert(int index, T item)
    {
      var innerArray = _innerArray;
      var size = _size;

      if (size < innerArray.Length)
      {
        if (index < size)
        {
          Array.Copy(innerArray, index, innerArray, index + 1, (size - index));
        }
        innerArray[index] = item;
      }
      else
      {
        // A full buffer doubles, or becomes one slot when empty, and the item is placed while the
        // two halves are copied.
        var arr = new T[(size == 0) ? 1 : (size << 1)];

        if (index < size)
        {
          if (index != 0)
          {
            Array.Copy(innerArray, 0, arr, 0, index);
          }
          arr[index] = item;
          Array.Copy(innerArray, index, arr, index + 1, (size - index));

          _innerArray = arr;
        }
        else
        {
          Array.Copy(innerArray, 0, arr, 0, size);
          arr[size] = item;
          _innerArray = arr;
        }
      }
      _size = size + 1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AddWithResize(T item)
    {
      var size = _size;
      // The count is raised before the check; a capacity of 4 holding 4 items grows to 8.
      if (_innerArray.Length < (_size = size + 1))
        Array.Resize(ref _innerArray, (size == 0) ? 1 : (size << 1));

      _innerArray[size] = item;
    }

    internal void AppendArray(T[] array)
    {
      AppendArray(array, array.Length);
    }

    internal void AppendArray(T[] array, int count)
    {
      var InnerArraySize = _innerArray.Length;

      // An empty buffer is replaced by ArrayHelper.Clone of array and count instead of being
      // resized and copied into.
      if (InnerArraySize == 0)
      {
        _innerArray = ArrayHelper.Clone<T>(array, _size = count);
      }
      else
      {
        var size = _size;
        var length = size + count;

        if (length > InnerArraySize)
        {
          // Here growth doubles the capacity rather than the count.
          Array.Resize(ref _innerArray, Math.Max(length, InnerArraySize << 1));
        }
        Array.Copy(array, 0, _innerArray, size, count);
        _size = length;
      }
    }

    #region Front-Single

    public void RemoveAt(int index)
    {
      var lastIndex = _size - 1;
      if (index < lastIndex)
      {
        Array.Copy(_innerArray, index + 1, _innerArray, index, lastIndex - index);
      }
      // Sets the vacated last slot to default so it holds no stale reference.
      _innerArray[lastIndex] = default(T);
      _size = lastIndex;
    }

    /// <summary>
    /// Moves length items from sourceIndex so they sit just before targetIndex, via a temporary
    /// copy. Example: [A,B,C,D,E] with source 0, length 2, target 4 gives [C,D,A,B,E]; source 3,
    /// length 1, target 1 gives [A,D,B,C,E].
    /// </summary>
    internal void Move(int sourceIndex, int targetIndex, int length)
    {
      var array = new T[length];
      Array.Copy(_innerArray, sourceIndex, array, 0, length);

      if (sourceIndex < targetIndex)
      {
        Array.Copy(_innerArray, sourceIndex + length, _innerArray, sourceIndex, targetIndex - sourceIndex - length);
        Array.Copy(array, 0, _innerArray, targetIndex - length, length);
      }
      else
      {
        Array.Copy(_innerArray, targetIndex, _innerArray, targetIndex + length, sourceIndex - targetIndex);
        Array.Copy(array, 0, _innerArray, targetIndex, length);
      }
    }

    public bool Remove(T item)
    {
      var index = IndexOf(item);
      if (index >= 0)
      {
        RemoveAt(index);
        return true;
      }
      return false;
    }

    public int IndexOf(T item)
    {
      // Searches only the used slots, with the default equality of Array.IndexOf.
      return Array.IndexOf(_innerArray, item, 0, _size);
    }

    public bool Contains(T item)
    {
      return IndexOf(item) != -1;
    }

    public T[] ToArray()
    {
      if (_innerArray == null)
        return null;

      var size = _size;
      // When the buffer is exactly full the buffer itself is returned and shared with the caller;
      // otherwise a trimmed copy is made.
      if (_innerArray.Length != size)
      {
        var arr = new T[size];

        Array.Copy(_innerArray, arr, size);

        return arr;
      }
      else
        return _innerArray;
    }

    internal void Sort(IComparer<T> comparer)
    {
      Array.Sort(_innerArray, 0, _size, comparer);
    }

    internal void Sort()
    {
      var size = _size;
      if (size > 0)
      {
        Array.Sort(_innerArray, 0, size);
      }
    }

    /// <summary>
    /// Sorts keys and items together over the used count, then, when sortValues is set, sorts the
    /// items within each run of equal keys. Example: keys [2,1,2] with items [c,a,b] become keys
    /// [1,2,2], and the items under the two 2s end up as b, c.
    /// </summary>
    internal void Sort<TKey>(TKey[] keys, bool sortValues) where TKey : IEquatable<TKey>
    {
      var size = _size;
      var innerArray = _innerArray;

      Array.Sort(keys, innerArray, 0, size);

      if (sortValues)
      {
        // i marks the start of a run and j scans past equal keys; runs of one item are skipped.
        for (int i = 0, j = 1; i != size;)
        {
          var key = keys[i];
          for (; j != size && keys[j].Equals(key); ++j) ;
          if (i + 1 != j)
          {
            Array.Sort(innerArray, i, j - i);
          }
          i = j; ++j;
        }
      }
    }
    public int BinarySearch(ref T value)
    {
      return Array.BinarySearch(_innerArray, 0, _size, value);
    }
    public int BinarySearch(T value)
    {
      return Array.BinarySearch(_innerArray, 0, _size, value);
    }
    public bool AddUniqueSorted(ref T value, IComparer<T> comparer)
    {
      var index = BinarySearch(value, comparer);

      // A negative result is the complement of the insertion point, so the item goes where order
      // is kept; a match leaves the array unchanged and returns false.
      if (index < 0)
      {
        Insert(~index, value);
        return true;
      }

      return false;
    }
    public bool AddUniqueSorted(T value)
    {
      var index = BinarySearch(ref value);

      if (index < 0)
      {
        Insert(~index, value);
        return true;
      }

      return false;
    }
    public bool AddUniqueSorted(T value, IComparer<T> comparer)
    {
      var index = BinarySearch(value, comparer);

      if (index < 0)
      {
        Insert(~index, value);
        return true;
      }

      return false;
    }
    /// <summary>
    /// Returns the index of an equal item or the complement of the insertion point. Example:
    /// [1,3,5] searching 4 narrows to left 2 and returns ~2 = -3.
    /// </summary>
    public int BinarySearch(T value, IComparer<T> comparer)
    {
      var size = _size;
      if (size == 0)
      {
        return ~0;
      }
      else
      {
        var innerArray = _innerArray;
        var left = 0;
        var right = size - 1;
        while (left <= right)
        {
          int middle = ((right + left) >> 1);
          int compare = comparer.Compare(innerArray[middle], value);

          if (compare == 0)
          {
            return middle;
          }
          else if (compare > 0)
          {
            right = middle - 1;
          }
          else
          {
            left = middle + 1;
          }
        }

        return ~left;
      }
    }

    internal int BinarySearch<T2>(T2 value)
    {
      return ArrayHelper.BinarySearch(_innerArray, value, 0, _size);
    }
    #endregion

    /// <summary>
    /// Makes room for newItemCount more items without changing the count, growing to at least
    /// double the capacity.
    /// </summary>
    internal void EnsureMoreCapacity(int newItemCount)
    {
      var size = _size + newItemCount;
      var capacity = _innerArray.Length;

      if (size > capacity)
      {
        Array.Resize(ref _innerArray, Math.Max(size, capacity << 1));
      }
    }

    /// <summary>
    /// Resizes to exactly count, and creates a buffer when it is null.
    /// </summary>
    internal void EnsureCapacity(int count)
    {
      if (_innerArray == null || _innerArray.Length < count)
      {
        Array.Resize(ref _innerArray, count);
      }
    }

    /// <summary>
    /// Opens itemCount default slots at index and raises the count. The in-place path needs
    /// capacity strictly above the new size; otherwise a buffer of twice the new size (4 when that
    /// is zero) is allocated.
    /// </summary>
    internal void Extend(int index, int itemCount)
    {
      var innerArray = _innerArray;
      var size = _size;
      var newSize = _size + itemCount;

      if (newSize < innerArray.Length)
      {
        if (index < size)
        {
          Array.Copy(innerArray, index, innerArray, index + itemCount, (size - index));
        }
        Array.Clear(innerArray, index, itemCount);
      }
      else
      {
        var arr = new T[(newSize == 0) ? 4 : (newSize << 1)];

        if (index < size)
        {
          if (index != 0)
          {
            Array.Copy(innerArray, 0, arr, 0, index);
          }
          Array.Copy(innerArray, index, arr, index + itemCount, (size - index));
          _innerArray = arr;
        }
        else
        {
          Array.Copy(innerArray, 0, arr, 0, size);
          _innerArray = arr;
        }
      }

      _size = newSize;
    }

    /// <summary>
    /// Example: count 5, from 1, count 2 moves items 3 and 4 down to slots 1 and 2, then sets slots
    /// 3 and 4 to default. Removing every item releases the buffer.
    /// </summary>
    public void RemoveRange(int from, int count)
    {
      var len = _size - count;

      if (len == 0)
      {
        _innerArray = EmptyArray<T>.Instance;
        _size = 0;
        return;
      }

      int to = from + count - 1;
      if (to < _size - 1)
      {
        Array.Copy(_innerArray, to + 1, _innerArray, from, _size - to - 1);
      }

      Array.Clear(_innerArray, len, count);
      _size = len;
    }


    /// <summary>
    /// Same growth rule as Extend, but the opened slots are filled from items.
    /// </summary>
    internal void InsertRange(int index, T[] items)
    {
      var innerArray = _innerArray;
      var itemCount = items.Length;
      var size = _size;
      var position = _size + itemCount;

      if (position < innerArray.Length)
      {
        if (index < size)
        {
          Array.Copy(innerArray, index, innerArray, index + itemCount, (size - index));
        }
        Array.Copy(items, 0, innerArray, index, itemCount);
      }
      else
      {
        var arr = new T[(position == 0) ? 4 : (position << 1)];

        if (index < size)
        {
          if (index != 0)
          {
            Array.Copy(innerArray, 0, arr, 0, index);
          }
          Array.Copy(items, 0, arr, index, itemCount);
          Array.Copy(innerArray, index, arr, index + itemCount, (size - index));
          _innerArray = arr;
        }
        else
        {
          Array.Copy(innerArray, 0, arr, 0, size);
          Array.Copy(items, 0, arr, size, itemCount);
          _innerArray = arr;
        }
      }
      _size = position;
    }

    /// <summary>
    /// Moves the last used item to the front and shifts the rest right by one; needs at least one
    /// item.
    /// </summary>
    internal void RotateRight()
    {
      var size = _size - 1;
      var array = _innerArray;
      var last = array[size];
      Array.Copy(array, 0, array, 1, size);
      array[0] = last;
    }

    #region IEquatable<DynamicArray<T>> Members
    /// <summary>
    /// Equal only when both share the same buffer instance and count, or both buffers are null;
    /// contents are not compared.
    /// </summary>
    bool IEquatable<DynamicArray<T>>.Equals(DynamicArray<T> other)
    {
      if (_innerArray == null)
      {
        return other._innerArray == null;
      }
      return (other._innerArray != null && _size == other._size && _innerArray == other._innerArray);
    }

    #endregion

    internal void Reverse()
    {
      Array.Reverse(_innerArray, 0, _size);
    }

    /// <summary>
    /// A null buffer, as left by Null(), does not count as empty.
    /// </summary>
    internal bool IsEmpty()
    {
      return _size == 0 && _innerArray != null;
    }

    internal bool IsInvalid()
    {
      return _size == -1;
    }
  }
}
