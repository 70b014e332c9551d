using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// A read-only view of some of a list's items or indices (the list box's SelectedItems,
    /// SelectedIndices): the derived class reads them from the list; changing them through the
    /// collection is not supported.
    /// </summary>
    public abstract class ListCollectionBase<T> : IList, IEnumerable<T>
    {
        public abstract int Count { get; }

        public abstract T this[int index] { get; }

        public abstract int IndexOf(T item);

        public abstract IEnumerator<T> GetEnumerator();

        public bool Contains(T item)
        {
            return IndexOf(item) != -1;
        }

        public void CopyTo(T[] array, int index)
        {
            for (int i = 0; i < Count; i++)
            {
                array[index + i] = this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        bool IList.IsReadOnly
        {
            get { return true; }
        }

        bool IList.IsFixedSize
        {
            get { return true; }
        }

        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        void IList.Clear()
        {
            throw new NotSupportedException();
        }

        bool IList.Contains(object value)
        {
            return value is T && Contains((T)value);
        }

        int IList.IndexOf(object value)
        {
            return value is T ? IndexOf((T)value) : -1;
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        void ICollection.CopyTo(Array array, int index)
        {
            for (int i = 0; i < Count; i++)
            {
                array.SetValue(this[i], index + i);
            }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }
    }

    /// <summary>A read-only view of some of a list's item indices (the list box's SelectedIndices).</summary>
    public abstract class IndexCollectionBase : ListCollectionBase<int>
    {
    }
}
