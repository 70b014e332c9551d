/*
 * A growable array kept ordered by key: each item compares itself to a TKey, and Add, Remove and
 * Contains all go through BinarySearch, which assumes the first _size items are already in
 * ascending key order. Add inserts only when no item compares equal to the key, so keys stay
 * unique, and the item must compare to that key the same way or the order breaks. Storage follows
 * DynamicArray: a buffer plus a used count, doubling on growth.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GrapeCity.CalcEngine
{
  [StructLayout(LayoutKind.Auto)]
  internal struct SortedDynamicArray<T, TKey> where T : IComparable<TKey>
  {
    const int CLEAR_THRESHOLD = 16;
    internal T[] _innerArray;
    internal int _size;

    public SortedDynamicArray(int capacity)
    {
      _innerArray = capacity == 0 ? EmptyArray<T>.Instance : new T[capacity];
      _size = 0;
    }

    public int Length
    {
      get
      {
        return _size;
      }
      set
      {
        if (value > _innerArray.Length)
        {
          Array.Resize(ref _innerArray, value);
        }
        _size = value;
      }
    }
    public void Clear()
    {
      _innerArray = EmptyArray<T>.Instance;
      _size = 0;
    }
    public void Empty()
    {
      Array.Clear(_innerArray, 0, _size);
      _size = 0;
    }
    public void Reset()
    {
      _size = 0;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ClearIfNeeded(int threshold = CLEAR_THRESHOLD)
    {
      // Past the threshold the buffer is released; otherwise the whole buffer is zeroed and kept.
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

    internal void CopyTo(ref DynamicArray<T> destination)
    {
      // Copies the whole buffer into a DynamicArray, reallocating it only when shorter, and takes
      // over this count.
      if (destination._innerArray.Length < _innerArray.Length)
      {
        destination._innerArray = new T[_innerArray.Length];
      }
      Array.Copy(_innerArray, destination._innerArray, _innerArray.Length);
      destination._size = _size;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Add(TKey key, T item)
    {
      var idx = BinarySearch(key);
      // A match means the key is already present: nothing is inserted and false is returned.
      if (idx < 0)
      {
        Insert(~idx, item);
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// THIS OPERATION IS DEEP COPY IF ICloneable&lt;T&gt; IS IMPLEMENTED
    /// </summary>
    internal SortedDynamicArray<T, TKey> Clone()
    {
      var size = _size;

      // An empty array returns this struct itself, sharing the buffer.
      if (size == 0)
      {
        return this;
      }

      var ret = new SortedDynamicArray<T, TKey>(size);

      ret._size = size;

      // Deep copy calls Clone on every used item through ICloneable<T>; other types are copied
      // shallowly.
      if (typeof(ICloneable<T>).IsAssignableFrom(typeof(T)))
      {
        var innerArray = ret._innerArray;
        var source = _innerArray;
        for (int i = 0; i < size; ++i)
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
        // A full buffer doubles, or becomes one slot when empty.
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
    public void RemoveAt(int index)
    {
      var lastIndex = _size - 1;
      if (index < lastIndex)
      {
        Array.Copy(_innerArray, index + 1, _innerArray, index, lastIndex - index);
      }
      // Sets the vacated slot to default so it holds no stale reference.
      _innerArray[lastIndex] = default(T);
      _size = lastIndex;
    }

    public bool Remove(TKey key)
    {
      var idx = BinarySearch(key);
      if (idx >= 0)
      {
        RemoveAt(idx);
        return true;
      }
      return false;
    }

    public bool Contains(TKey key)
    {
      return BinarySearch(key) >= 0;
    }

    public T[] ToArray()
    {
      var size = _size;
      // A buffer that is exactly full is returned itself and shared with the caller.
      if (_innerArray.Length != size)
      {
        var arr = new T[size];

        Array.Copy(_innerArray, arr, size);

        return arr;
      }
      else
        return _innerArray;
    }

    /// <summary>
    /// Returns the index of the item equal to key or the complement of the insertion point; with
    /// keys 10, 20, 30, searching 25 returns ~2.
    /// </summary>
    public int BinarySearch(TKey key)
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
          int compare = innerArray[middle].CompareTo(key);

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
  }
}
