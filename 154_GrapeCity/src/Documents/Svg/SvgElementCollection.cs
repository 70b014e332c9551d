/*
 * Stores the ordered children of one owner SvgElement in a growable array with a separate count.
 * Add, Insert and the indexer reject null, while AddRange skips nulls. Every adding path rejects
 * the owner itself and any element that already has a parent, then sets Parent to the owner and,
 * when the owner has a Document, passes the document to bt. Removed elements get Parent cleared,
 * plus a bu call when in a document. After each public change to the items, the owner's c method
 * is called and _version increments, which the struct enumerator checks. AddUnchecked and
 * ClearItems are internal shortcuts that skip most of this.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Svg
{
  public class SvgElementCollection : IList<SvgElement>
  {
    // capacity limit
    private const int c_maxCapacity = 100000000;

    // the owner element
    private readonly SvgElement _owner;

    // count of items in the collection (NOT the capacity)
    private int _length;

    // array of allocated slots for the collection items
    private SvgElement[] _items;

    // incremented on every change of collection items
    private int _version;

    internal SvgElementCollection(SvgElement owner)
    {
      _owner = owner;
      // Every empty collection shares c_empty until its first growth replaces it.
      _items = c_empty;
    }
    /// <summary>
    /// Adopts the given array and count as they are: no Parent links, checks or notifications are
    /// applied here.
    /// </summary>
    internal SvgElementCollection(SvgElement owner, SvgElement[] items, int length) : this(owner)
    {
      _items = items;
      _length = length;
    }

    public SvgElement Owner
    {
      get { return _owner; }
    }

    // IList<T>

    public int Count
    {
      get { return _length; }
    }
    public int Capacity
    {
      get { return _items.Length; }
    }
    public SvgElement this[int index]
    {
      get
      {
        // The uint cast rejects negative indices and indices at or past Count in one compare; for
        // example, -1 becomes 4294967295.
        if ((uint)index >= (uint)_length)
        {
          throw new IndexOutOfRangeException();
        }
        return _items[index];
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
        if ((uint)index >= (uint)_length)
        {
          throw new IndexOutOfRangeException();
        }
        SvgElement buf = _items[index];
        // Assigning the element already in the slot does nothing and sends no notification.
        if (!ReferenceEquals(buf, value))
        {
          SvgElement owner = _owner;
          if (ReferenceEquals(value, owner))
          {
            throw SvgException.SelfAsChild(value);
          }
          // All checks run before any change, so a rejected value leaves the collection and both
          // elements untouched.
          if (value.Parent != null)
          {
            throw SvgException.AlreadyChild(value);
          }
          _items[index] = value;
          value.Parent = owner;
          buf.Parent = null;

          // bu on the replaced element and bt on the new one run only when the owner belongs to a
          // document.
          GcSvgDocument document = owner.Document;
          if (document != null)
          {
            buf.bu();
            value.bt(document);
          }
          owner.c();
          _version++;
        }
      }
    }
    bool ICollection<SvgElement>.IsReadOnly
    {
      get { return false; }
    }

    /// <summary>
    /// Returns the live backing array, which may have slots past Count. Callers must bound reads by
    /// Count and must not hold it across changes that can reallocate it.
    /// </summary>
    internal SvgElement[] GetItems()
    {
      return _items;
    }

    public bool Contains(SvgElement element)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }
      // Membership is decided by the element's Parent link alone, without scanning the array.
      return ReferenceEquals(element.Parent, _owner);
    }
    public int IndexOf(SvgElement element)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      // The Parent check lets a non-member return -1 without a scan.
      if (ReferenceEquals(element.Parent, _owner))
      {
        SvgElement[] items = _items;
        for (int length = _length, i = 0; i < length; i++)
        {
          if (ReferenceEquals(items[i], element))
          {
            return i;
          }
        }
      }
      return -1;
    }

    // adds the element to the end of the collection
    public void Add(SvgElement element)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }
      if (ReferenceEquals(element, _owner))
      {
        throw SvgException.SelfAsChild(element);
      }
      if (element.Parent != null)
      {
        throw SvgException.AlreadyChild(element);
      }

      int length = _length;
      // Capacity is ensured before the write, so the slot at the old Count exists.
      EnsureCapacity(length + 1);
      _items[length] = element;
      _length = length + 1;

      SvgElement owner = _owner;
      element.Parent = owner;

      GcSvgDocument document = owner.Document;
      if (document != null)
      {
        element.bt(document);
      }
      owner.c();
      _version++;
    }
    /// <summary>
    /// Skips the null, self and parent checks, the bt and c calls, and the version bump; it only
    /// sets Parent and appends.
    /// </summary>
    internal void AddUnchecked(SvgElement element)
    {
      int length = _length;
      var arr = _items;
      // EnsureCapacity is called only when the array is full, and _items is re-read because that
      // call may replace it.
      if (arr.Length == length)
      {
        EnsureCapacity(length + 1);
        arr = _items;
      }
      element.Parent = _owner;
      arr[length] = element;
      _length = length + 1;
    }
    public void Insert(int index, SvgElement element)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }
      if (ReferenceEquals(element, _owner))
      {
        throw SvgException.SelfAsChild(element);
      }
      if (element.Parent != null)
      {
        throw SvgException.AlreadyChild(element);
      }

      int length = _length;
      // An index equal to Count is accepted and appends; a negative index fails through the uint
      // cast.
      if ((uint)length < (uint)index)
      {
        throw new IndexOutOfRangeException();
      }

      EnsureCapacity(length + 1);
      SvgElement[] items = _items;
      if (index < length)
      {
        // Shifts the tail right, starting from the end, so no item is overwritten before it is
        // copied.
        for (int i = length - 1; i >= index; i--)
        {
          items[i + 1] = items[i];
        }
      }
      items[index] = element;
      _length = length + 1;

      SvgElement owner = _owner;
      element.Parent = owner;

      GcSvgDocument document = owner.Document;
      if (document != null)
      {
        element.bt(document);
      }
      owner.c();
      _version++;
    }

    // adds the array of elements to the end of the collection
    public void AddRange(params SvgElement[] elements)
    {
      // A null array is treated as empty.
      int elementsLength = 0;
      if (elements != null)
      {
        elementsLength = elements.Length;
      }
      if (elementsLength > 0)
      {
        int length = _length;
        // Space is reserved for every entry, including nulls that are later skipped, so some
        // reserved slots can stay unused.
        EnsureCapacity(length + elementsLength);

        SvgElement[] items = _items;
        SvgElement owner = _owner;
        GcSvgDocument document = owner.Document;

        for (int i = 0; i < elements.Length; i++)
        {
          var element = elements[i];
          if (element != null)
          {
            if (ReferenceEquals(element, _owner))
            {
              throw SvgException.SelfAsChild(element);
            }
            if (element.Parent != null)
            {
              throw SvgException.AlreadyChild(element);
            }

            items[length] = element;
            element.Parent = owner;

            if (document != null)
            {
              element.bt(document);
            }
            // length counts only the non-null entries. _length is published once at the end, and c
            // and the version change only if at least one element was added.
            length++;
          }
        }
        if (_length < length)
        {
          _length = length;
          owner.c();
          _version++;
        }
      }
    }

    // adds the content of the IEnumerable collection to the end of this collection
    public void AddRange(IEnumerable<SvgElement> collection)
    {
      SvgElement owner = _owner;
      GcSvgDocument document = owner.Document;

      // A null collection fails this pattern match and reaches the else branch, which throws
      // ArgumentNullException.
      if (collection is ICollection<SvgElement> coll)
      {
        int collCount = coll.Count;
        if (collCount > 0)
        {
          int length = _length;
          // Count is read up front so space is reserved once; enumeration then fills slots
          // starting at the old Count.
          EnsureCapacity(length + collCount);

          var items = _items;
          var asdf = collection.GetEnumerator();
          while (asdf.MoveNext())
          {
            var element = asdf.Current;
            if (element != null)
            {
              if (ReferenceEquals(element, _owner))
              {
                throw SvgException.SelfAsChild(element);
              }
              if (element.Parent != null)
              {
                throw SvgException.AlreadyChild(element);
              }

              items[length] = element;
              element.Parent = owner;

              if (document != null)
              {
                element.bt(document);
              }
              length++;
            }
          }
          if (_length < length)
          {
            _length = length;
            owner.c();
            _version++;
          }
        }
      }
      else
      {
        if (collection == null)
        {
          throw new ArgumentNullException("collection");
        }
        // For a plain enumerable the size is unknown, so capacity grows one element at a time and
        // _length rises with each element.
        var asdf = collection.GetEnumerator();
        int length0 = _length;
        while (asdf.MoveNext())
        {
          var element = asdf.Current;
          if (element != null)
          {
            if (ReferenceEquals(element, _owner))
            {
              throw SvgException.SelfAsChild(element);
            }
            if (element.Parent != null)
            {
              throw SvgException.AlreadyChild(element);
            }

            int length = _length;
            EnsureCapacity(length + 1);
            _items[length] = element;
            element.Parent = owner;

            if (document != null)
            {
              element.bt(document);
            }

            _length++;
          }
        }
        if (length0 < _length)
        {
          owner.c();
          _version++;
        }
      }
    }

    // copies the collection items into an external array
    public void CopyTo(SvgElement[] array, int arrayIndex)
    {
      if (array == null)
      {
        throw new ArgumentNullException("array");
      }
      int arrayLength = array.Length;
      int length = _length;
      if (arrayIndex < 0)
      {
        throw new IndexOutOfRangeException();
      }
      // There must be room for all Count items from arrayIndex on; for example, 3 items at index 2
      // need an array length of at least 5.
      if (arrayLength < arrayIndex + length)
      {
        throw new ArgumentException();
      }
      if (length > 0)
      {
        Array.Copy(_items, 0, array, arrayIndex, length);
      }
    }

    public void Swap(int index1, int index2)
    {
      uint length = (uint)_length;
      if ((uint)index1 >= length || (uint)index2 >= length)
      {
        throw new IndexOutOfRangeException();
      }
      // Parent links stay as they are because membership does not change, and swapping an index
      // with itself sends no notification.
      if (index1 != index2)
      {
        var items = _items;
        var buf = items[index1];
        items[index1] = items[index2];
        items[index2] = buf;
        _owner.c();
        _version++;
      }
    }
    public void Move(int fromIndex, int toIndex)
    {
      uint length = (uint)_length;
      if ((uint)fromIndex >= length || (uint)toIndex >= length)
      {
        throw new IndexOutOfRangeException();
      }
      if (toIndex != fromIndex)
      {
        var items = _items;
        var element = items[fromIndex];
        // Example: for [a,b,c,d], moving 1 to 3 shifts c and d left to give [a,c,d,d], then writes
        // b at 3, giving [a,c,d,b].
        if (toIndex < fromIndex)
        {
          for (int i = fromIndex - 1; i >= toIndex; i--)
          {
            items[i + 1] = items[i];
          }
        }
        else
        {
          for (int i = fromIndex; i < toIndex; i++)
          {
            items[i] = items[i + 1];
          }
        }
        items[toIndex] = element;
        _owner.c();
        _version++;
      }
    }

    public bool Remove(SvgElement element)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }
      // An element parented elsewhere returns false without a scan.
      if (ReferenceEquals(element.Parent, _owner))
      {
        SvgElement[] items = _items;
        int length = _length;
        int count = length - 1;
        for (int i = 0; i < length; i++)
        {
          if (ReferenceEquals(items[i], element))
          {
            element.Parent = null;
            if (element.Document != null)
            {
              element.bu();
            }
            for (int j = i; j < count; j++)
            {
              items[j] = items[j + 1];
            }
            // The vacated last slot is nulled so that the array no longer references the removed
            // element.
            items[count] = null;
            _length = count;
            _owner.c();
            _version++;
            return true;
          }
        }
      }
      return false;
    }
    public void RemoveAt(int index)
    {
      int length = _length;
      if ((uint)index >= (uint)length)
      {
        throw new IndexOutOfRangeException();
      }

      SvgElement[] items = _items;
      SvgElement element = items[index];
      element.Parent = null;
      if (element.Document != null)
      {
        element.bu();
      }
      length--;
      for (int i = index; i < length; i++)
      {
        items[i] = items[i + 1];
      }
      items[length] = null;
      _length = length;
      _owner.c();
      _version++;
    }

    public void RemoveRange(int index, int count)
    {
      int length = _length;
      // index may equal Count only when count is 0, which then does nothing.
      if ((uint)index > (uint)length)
      {
        throw new IndexOutOfRangeException();
      }
      if (count < 0)
      {
        throw new ArgumentOutOfRangeException();
      }
      int to = index + count;
      if (length < to)
      {
        throw new ArgumentException();
      }
      if (count > 0)
      {
        SvgElement[] items = _items;
        // The owner's Document is checked once to decide whether every removed element also gets
        // bu.
        if (_owner.Document == null)
        {
          for (int i = index; i < to; i++)
          {
            items[i].Parent = null;
          }
        }
        else
        {
          for (int i = index; i < to; i++)
          {
            SvgElement buf = items[i];
            buf.Parent = null;
            buf.bu();
          }
        }
        // shift is the new Count. Example: with Count 6, index 1 and count 2, items 3 to 5 move to
        // 1 to 3, and slots 4 and 5 are nulled.
        int shift = length - count;
        for (int i = index; i < shift; i++)
        {
          items[i] = items[i + count];
        }
        for (int i = shift; i < length; i++)
        {
          items[i] = null;
        }
        _length = shift;
        _owner.c();
        _version++;
      }
    }
    public void Clear()
    {
      int length = _length;
      if (length > 0)
      {
        SvgElement[] items = _items;
        // Count is reset before the elements are detached; when there is a document, each element
        // also gets bu.
        _length = 0;
        if (_owner.Document == null)
        {
          for (int i = 0; i < length; i++)
          {
            items[i].Parent = null;
            items[i] = null;
          }
        }
        else
        {
          for (int i = 0; i < length; i++)
          {
            SvgElement buf = items[i];
            buf.Parent = null;
            buf.bu();
            items[i] = null;
          }
        }
        _owner.c();
        _version++;
      }
    }

    internal void ClearItems()
    {
      SvgElement[] items = _items;
      int length = _length;
      // Detaches the items and empties the collection without calling bu or the owner's c; only
      // the version changes. The single-item case avoids the loop.
      if (length == 1)
      {
        items[0].Parent = null;
        items[0] = null;
        _length = 0;
        _version++;
      }
      else if (length > 0)
      {
        for (int i = 0; i < length; i++)
        {
          items[i].Parent = null;
          items[i] = null;
        }
        _length = 0;
        _version++;
      }
    }

    // ensures the array capacity, reallocates array doubling its size when necessary, returns the new capacity
    public int EnsureCapacity(int capacity)
    {
      SvgElement[] items = _items;
      int capacity0 = items.Length;
      if (capacity0 >= capacity)
      {
        return capacity0;
      }
      // Growth doubles the capacity, starting at 4 from empty, but never goes below the request.
      // For example, capacity 4 needing 5 gives 8, and needing 10 gives 10.
      int newCapacity = capacity0 != 0 ? capacity0 << 1 : 4;
      if (newCapacity < capacity)
      {
        newCapacity = capacity;
      }
      // The uint cast also catches a doubling that overflowed to a negative value, so that case is
      // clamped to c_maxCapacity as well.
      if ((uint)newCapacity >= c_maxCapacity)
      {
        newCapacity = c_maxCapacity;
      }

      SvgElement[] arr = new SvgElement[newCapacity];
      if (_length > 0)
      {
        // Only the first Count slots are copied.
        Array.Copy(items, arr, _length);
      }
      _items = arr;
      return newCapacity;
    }

    // shrinks oversized arrays to fit the actual items only
    public void TrimExcess()
    {
      SvgElement[] items = _items;
      int capacity = items.Length;
      if (capacity != 0)
      {
        int length = _length;
        // An empty collection goes back to the shared empty array.
        if (length == 0)
        {
          _items = c_empty;
          return;
        }
        if (length < capacity)
        {
          SvgElement[] arr = new SvgElement[length];
          Array.Copy(items, arr, length);
          _items = arr;
        }
      }
    }

    private readonly static SvgElement[] c_empty = new SvgElement[0];

    #region enumerator

    /// <summary>
    /// Returns the struct enumerator boxed as the interface.
    /// </summary>
    public IEnumerator<SvgElement> GetEnumerator()
    {
      return new SvgElementEnumerator(this);
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
      return new SvgElementEnumerator(this);
    }

    /// <summary>
    /// _position is 0 before the first MoveNext, one past the current index while iterating, and
    /// Count + 1 after the end. _version is the collection's version when the enumerator was
    /// created or reset.
    /// </summary>
    internal struct SvgElementEnumerator : IEnumerator<SvgElement>
    {
      private readonly SvgElementCollection _collection;
      private SvgElement _current;
      private int _version;
      private int _position;

      internal SvgElementEnumerator(SvgElementCollection collection)
      {
        _collection = collection;
        _current = null;
        _version = collection._version;
        _position = 0;
      }

      public SvgElement Current
      {
        get { return _current; }
      }
      object IEnumerator.Current
      {
        get
        {
          // This non-generic Current throws before the first MoveNext and after the end; the
          // generic Current returns null in those states.
          if (_position == 0 || _position == _collection._length + 1)
          {
            throw new InvalidOperationException();
          }
          return _current;
        }
      }
      public void Dispose() { }
      public bool MoveNext()
      {
        var collection = _collection;
        // Fast path: the version is unchanged and items remain.
        if (_version == collection._version && (uint)_position < (uint)collection._length)
        {
          _current = collection._items[_position];
          _position++;
          return true;
        }
        return _boo();
      }
      private bool _boo()
      {
        // Any change to the collection since creation or Reset makes MoveNext throw, even once the
        // end is reached.
        if (_version != _collection._version)
        {
          throw new InvalidOperationException();
        }
        _current = null;
        _position = _collection._length + 1;
        return false;
      }
      void IEnumerator.Reset()
      {
        _current = null;
        _version = _collection._version;
        _position = 0;
      }
    }

    #endregion
  }
}
