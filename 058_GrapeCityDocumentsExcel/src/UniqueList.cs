/*
 * A list that keeps each value at most once by pairing an ordered List<T> with a HashSet<T> of the
 * values present. Adds and removes update both collections. TryAdd and TryInsert refuse a value
 * that is already in the set, Contains answers from the set, and IndexOf scans the list. The IList
 * members Add, Insert and the indexer setter are Obsolete wrappers over the Try methods, which
 * report a refusal through their return value.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class UniqueList<T> : IList<T>
    {
        private readonly List<T> items;
        private readonly HashSet<T> set;

        public UniqueList() : this(2, EqualityComparer<T>.Default) { }

        /// <summary>
        /// Wraps the given list itself instead of copying it, and uses the default comparer.
        /// Duplicates already in the list stay there but appear once in the set.
        /// </summary>
        public UniqueList(List<T> list)
        {
            items = list;
            set = new HashSet<T>();
            foreach (var v in list)
                set.Add(v);
        }

        public UniqueList(int capacity, IEqualityComparer<T> comparer)
        {
            items = new List<T>(capacity);
            set = new HashSet<T>(comparer);
        }

        /// <summary>
        /// Returns the inner list itself, so changes made through it do not update the set.
        /// </summary>
        public List<T> ToList() => items;

        [Obsolete("The use of this member could cause problem in For or For Each loops. Consider using TrySetValue")]
        public T this[int index] { get => items[index]; set => TrySetAt(index, value); }

        /// <summary>
        /// The old value leaves the set first. If the new value already exists elsewhere, the slot
        /// is removed, so the list shrinks by one and later indexes shift down: [a, b, c] with
        /// TrySetAt(0, c) becomes [b, c] and returns false.
        /// </summary>
        public bool TrySetAt(int index, T value)
        {
            set.Remove(items[index]);
            if (set.Add(value))
            {
                items[index] = value;
                return true;
            }
            items.RemoveAt(index);
            return false;
        }

        public int Count => items.Count;

        public bool IsReadOnly => ((ICollection<T>)items).IsReadOnly;

        [Obsolete("The use of this member could cause problem when building indexes. Consider using TryAdd or AddOrIndexOf instead.")]
        public void Add(T item) => TryAdd(item);

        public bool TryAdd(T item)
        {
            if (set.Add(item))
            { items.Add(item); return true; }
            return false;
        }
        /// <summary>
        /// When the value is added, this returns the new last index; otherwise it returns the
        /// position of the existing copy, found by a linear scan.
        /// </summary>
        public int AddOrIndexOf(T item)
        {
            if (TryAdd(item))
                return Count - 1;
            return IndexOf(item);
        }

        public void Clear()
        {
            set.Clear();
            items.Clear();
        }

        public bool Contains(T item) => set.Contains(item);

        public void CopyTo(T[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        public int IndexOf(T item) => items.IndexOf(item);

        [Obsolete("The use of this member could cause problem when building indexes. Consider using TryInsert instead.")]
        public void Insert(int index, T item) => TryInsert(index, item);

        public bool TryInsert(int index, T item)
        {
            if (set.Add(item))
            {
                items.Insert(index, item);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Because of the short-circuit &amp;&amp;, the list is only changed when the set held the
        /// item.
        /// </summary>
        public bool Remove(T item) => set.Remove(item) && items.Remove(item);

        public void RemoveAt(int index)
        {
            var x = items[index];
            if (set.Remove(x))
                items.RemoveAt(index);
        }

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
