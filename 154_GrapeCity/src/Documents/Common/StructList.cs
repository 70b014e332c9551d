using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Common
{
    /// <summary>
    /// A growable list of structs whose items are reached by reference (the indexer returns
    /// <c>ref T</c>), so an item is changed in place and never copied; the search, sort and
    /// conversion methods take the by-reference delegates of this namespace.
    /// </summary>
    internal class StructList<T> where T : struct
    {
        private T[] _items;
        private int _count;
        private readonly object _syncRoot = new object();

        public StructList() : this(4)
        {
        }

        public StructList(int capacity)
        {
            if (capacity < 0)
                throw new ArgumentOutOfRangeException(nameof(capacity));
            _items = new T[capacity];
        }

        public ref T this[int index]
        {
            get
            {
                if ((uint)index >= (uint)_count)
                    throw new ArgumentOutOfRangeException(nameof(index));
                return ref _items[index];
            }
        }

        public int Count => _count;

        public object SyncRoot => _syncRoot;

        public void Add(in T item)
        {
            if (_count == _items.Length)
                Array.Resize(ref _items, Math.Max(4, _items.Length * 2));
            _items[_count++] = item;
        }

        public void RemoveAt(int index)
        {
            if ((uint)index >= (uint)_count)
                throw new ArgumentOutOfRangeException(nameof(index));
            _count--;
            if (index < _count)
                Array.Copy(_items, index + 1, _items, index, _count - index);
            _items[_count] = default;
        }

        public void Clear()
        {
            Array.Clear(_items, 0, _count);
            _count = 0;
        }

        public void Sort(StructComparison<T> comparison)
        {
            Array.Sort(_items, 0, _count, Comparer<T>.Create((x, y) => comparison(in x, in y)));
        }

        public int BinarySearch(int index, int count, in T item, StructComparison<T> comparison)
        {
            CheckRange(index, count);
            int lo = index, hi = index + count - 1;
            while (lo <= hi)
            {
                int mid = lo + ((hi - lo) >> 1);
                int c = comparison(in _items[mid], in item);
                if (c == 0)
                    return mid;
                if (c < 0)
                    lo = mid + 1;
                else
                    hi = mid - 1;
            }
            return ~lo;
        }

        public int BinarySearch(int index, int count, in T item, IStructComparer<T> comparer)
        {
            return BinarySearch(index, count, in item, (in T x, in T y) => comparer.Compare(in x, in y));
        }

        public void ForEach(StructAction<T> action)
        {
            for (int i = 0; i < _count; i++)
                action(ref _items[i]);
        }

        public StructList<TOutput> ConvertAll<TOutput>(StructConverter<T, TOutput> converter) where TOutput : struct
        {
            var result = new StructList<TOutput>(_count);
            for (int i = 0; i < _count; i++)
            {
                converter(in _items[i], out TOutput output);
                result.Add(in output);
            }
            return result;
        }

        public StructList<T> GetRange(int index, int count)
        {
            CheckRange(index, count);
            var result = new StructList<T>(count);
            Array.Copy(_items, index, result._items, 0, count);
            result._count = count;
            return result;
        }

        public int CountAll(StructPredicate<T> match)
        {
            int n = 0;
            for (int i = 0; i < _count; i++)
                if (match(in _items[i]))
                    n++;
            return n;
        }

        public StructList<T> FindAll(StructPredicate<T> match)
        {
            var result = new StructList<T>();
            for (int i = 0; i < _count; i++)
                if (match(in _items[i]))
                    result.Add(in _items[i]);
            return result;
        }

        public int FindIndex(StructPredicate<T> match) => FindIndex(0, _count, match);

        public int FindIndex(int startIndex, StructPredicate<T> match) => FindIndex(startIndex, _count - startIndex, match);

        public int FindIndex(int startIndex, int count, StructPredicate<T> match)
        {
            CheckRange(startIndex, count);
            for (int i = startIndex; i < startIndex + count; i++)
                if (match(in _items[i]))
                    return i;
            return -1;
        }

        public int FindLastIndex(StructPredicate<T> match) => FindLastIndex(_count - 1, _count, match);

        public int FindLastIndex(int startIndex, StructPredicate<T> match) => FindLastIndex(startIndex, startIndex + 1, match);

        /// <summary>Searches backwards from startIndex over count items.</summary>
        public int FindLastIndex(int startIndex, int count, StructPredicate<T> match)
        {
            if (_count == 0)
                return -1;
            CheckRange(startIndex - count + 1, count);
            for (int i = startIndex; i > startIndex - count; i--)
                if (match(in _items[i]))
                    return i;
            return -1;
        }

        public bool TrueForAll(StructPredicate<T> match) => CountAll(match) == _count;

        public void CopyTo(T[] array, int arrayIndex) => Array.Copy(_items, 0, array, arrayIndex, _count);

        public void CopyTo(int index, T[] array, int arrayIndex, int count)
        {
            CheckRange(index, count);
            Array.Copy(_items, index, array, arrayIndex, count);
        }

        public T[] ToArray()
        {
            var result = new T[_count];
            Array.Copy(_items, result, _count);
            return result;
        }

        private void CheckRange(int index, int count)
        {
            if (index < 0 || count < 0 || index + count > _count)
                throw new ArgumentOutOfRangeException(nameof(index));
        }
    }
}
