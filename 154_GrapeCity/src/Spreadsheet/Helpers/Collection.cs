using GrapeCity.CalcEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A growable list whose backing array is open to its owners (<see cref="RawItems"/>; only the first
    /// <see cref="Count"/> entries are items). Used by <see cref="Tables"/> and the extension collections.
    /// </summary>
    internal class Collection<T> : IEnumerable<T>
    {
        T[] _items = EmptyArray<T>.Instance;
        int _count;

        public int Count => _count;

        /// <summary>
        /// The backing array; it can be longer than <see cref="Count"/>.
        /// </summary>
        internal T[] RawItems => _items;

        public T this[int index]
        {
            get
            {
                if ((uint)index >= (uint)_count)
                    throw new ArgumentOutOfRangeException(nameof(index));
                return _items[index];
            }
        }

        /// <summary>
        /// Appends the item.
        /// </summary>
        public void Add(T item)
        {
            EnsureCapacity(_count + 1);
            _items[_count++] = item;
        }

        /// <summary>
        /// Inserts the item at index, or appends it when index is -1.
        /// </summary>
        internal virtual void InsertAt(T item, int index = -1)
        {
            if (index == -1)
                index = _count;
            else if ((uint)index > (uint)_count)
                throw new ArgumentOutOfRangeException(nameof(index));
            EnsureCapacity(_count + 1);
            if (index < _count)
                Array.Copy(_items, index, _items, index + 1, _count - index);
            _items[index] = item;
            _count++;
        }

        public bool Remove(T item)
        {
            int index = Array.IndexOf(_items, item, 0, _count);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            if ((uint)index >= (uint)_count)
                throw new ArgumentOutOfRangeException(nameof(index));
            _count--;
            if (index < _count)
                Array.Copy(_items, index + 1, _items, index, _count - index);
            _items[_count] = default(T);
        }

        public void Clear()
        {
            if (_count != 0)
                Array.Clear(_items, 0, _count);
            _count = 0;
        }

        /// <summary>
        /// The items as an array of Count entries. With copy false the backing array itself is returned when it holds
        /// exactly the items; with copy true (or a longer backing array) a new array.
        /// </summary>
        internal T[] ToArray(bool copy)
        {
            if (_count == 0)
                return EmptyArray<T>.Instance;
            if (!copy && _items.Length == _count)
                return _items;
            var result = new T[_count];
            Array.Copy(_items, result, _count);
            return result;
        }

        void EnsureCapacity(int min)
        {
            if (_items.Length < min)
            {
                int size = _items.Length == 0 ? 4 : _items.Length * 2;
                if (size < min)
                    size = min;
                Array.Resize(ref _items, size);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < _count; i++)
                yield return _items[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
