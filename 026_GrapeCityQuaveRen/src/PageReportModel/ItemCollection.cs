/*
 * Wraps a List<T> as an IList<T> that reports changes through two internal events. ItemAdded fires
 * after Insert, Add, AddRange and index assignment, and ItemRemoved fires after RemoveAt and
 * Remove; each carries the index and the item. Lookup, copy and enumeration pass straight to the
 * list, and Clear raises no event.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using GrapeCity.QuaveRen.Core.Rdl.Serialization;

    /// <summary>
    /// Generic item collection
    /// </summary>
    /// <typeparam name="T">Data item type</typeparam>
    [Serializable]
    public class ItemCollection<T> : IList<T>
    {
        private readonly List<T> _items = new List<T>();

        public int Count => this._items.Count;

        public bool IsReadOnly => false;

        public T this[int index]
        {
            get { return this._items[index]; }
            // Replacing an item raises ItemAdded for the new value only, and the overwritten value
            // is not reported through ItemRemoved.
            set
            {
                this._items[index] = value;
                OnItemAdded(index, value);
            }
        }

        internal event ItemAddedHandler<T> ItemAdded;
        internal event ItemAddedHandler<T> ItemRemoved;

        public int IndexOf(T item)
        {
            return this._items.IndexOf(item);
        }

        public T[] ToArray()
        {
            return this._items.ToArray();
        }

        /// <summary>
        /// Appends by inserting at the current count. For a list of 3, the item lands at index 3,
        /// ItemAdded fires with index 3, and 3 is returned.
        /// </summary>
        public int Add(T item)
        {
            var index = this._items.Count;
            Insert(index, item);
            return index;
        }

        /// <summary>
        /// ICollection&lt;T&gt;.Add must return void, so the int-returning Add is reached through
        /// this explicit implementation.
        /// </summary>
        void ICollection<T>.Add(T item)
        {
            Add(item);
        }

        public void Clear()
        {
            this._items.Clear();
        }

        public bool Contains(T item)
        {
            return this._items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            this._items.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// A null collection adds nothing; otherwise each item goes through Add and raises its own
        /// ItemAdded.
        /// </summary>
        public void AddRange(IEnumerable<T>? collection)
        {
            if (collection == null)
            {
                return;
            }

            foreach (var item in collection)
            {
                Add(item);
            }
        }

        public void Insert(int index, T item)
        {
            this._items.Insert(index, item);
            OnItemAdded(index, item);
        }

        private void OnItemAdded(int index, T item)
        {
            this.ItemAdded?.Invoke(this, new ItemEventArgs<T>(index, item));
        }

        public bool Remove(T item)
        {
            var index = this._items.IndexOf(item);
            if (index < 0)
            {
                return false;
            }

            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            // The item is read before removal so the event can report what sat at that index. With
            // no subscriber, this lookup is skipped.
            if (this.ItemRemoved != null)
            {
                T item = this._items[index];
                this._items.RemoveAt(index);
                this.ItemRemoved(this, new ItemEventArgs<T>(index, item));
            }
            else
            {
                this._items.RemoveAt(index);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this._items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
