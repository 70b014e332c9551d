/*
 * Wraps a List<ReportItem> behind both the generic and the non-generic IList. Each add, insert,
 * remove or replace changes the list first and then raises ItemAdded or ItemRemoved with the index
 * and item, so handlers already see the new contents. The non-generic members cast to ReportItem
 * and forward to the same code, so they raise the same events. Lookup by name scans the list one
 * item at a time.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// List of report items that raises ItemAdded and ItemRemoved for most changes. Clear, Sort
    /// and the constructors change the list without raising any event.
    /// </summary>
    public class ReportItemCollection : IList, IList<ReportItem>
    {
        public event ReportItemCollectionEventHandler ItemAdded;
        public event ReportItemCollectionEventHandler ItemRemoved;
        /// <summary>
        /// Every member reads or changes this list. It is never exposed directly.
        /// </summary>
        private readonly List<ReportItem> _list = new List<ReportItem>();

        public ReportItemCollection()
        {
        }

        /// <summary>
        /// Passing a null sequence here throws from List.AddRange. AddRange below ignores null
        /// instead.
        /// </summary>
        public ReportItemCollection(IEnumerable<ReportItem> items)
        {
            _list.AddRange(items);
        }

        public ReportItem this[int index]
        {
            get { return _list[index]; }
            // Replacing an item raises ItemRemoved for the replaced item, then ItemAdded at the
            // same index.
            set
            {
                // Reading the old item first means an out-of-range index throws before anything
                // changes.
                var oldItem = _list[index];
                _list[index] = value;
                OnItemRemoved(new ReportItemCollectionEventArgs(index, oldItem));
                OnItemAdded(new ReportItemCollectionEventArgs(index, value));
            }
        }

        public int Count => _list.Count;

        public void Add(ReportItem value)
        {
            AddInternal(value);
        }

        /// <summary>
        /// Returns the index the item landed at, which is the count before adding. For example, 3
        /// items gives index 3. IList.Add needs this return value.
        /// </summary>
        private int AddInternal(ReportItem value)
        {
            var oldItemCount = _list.Count;
            _list.Add(value);
            OnItemAdded(new ReportItemCollectionEventArgs(oldItemCount, value));
            return oldItemCount;
        }

        public void AddRange(IEnumerable<ReportItem> collection)
        {
            // A null collection does nothing. Each item goes through Add, so one ItemAdded fires
            // per item.
            if (collection == null)
            {
                return;
            }
            foreach (var ri in collection)
            {
                Add(ri);
            }
        }
        public void Insert(int index, ReportItem value)
        {
            // Later items shift up by one. An index equal to Count appends. The event carries the
            // inserted position.
            _list.Insert(index, value);
            OnItemAdded(new ReportItemCollectionEventArgs(index, value));
        }

        public bool Remove(ReportItem value)
        {
            // The index is taken before removing. If the item is absent, no ItemRemoved fires.
            var index = _list.IndexOf(value);
            // List.Remove takes out the first occurrence, the same one IndexOf found, so the event
            // index matches the removed item.
            var result = _list.Remove(value);
            if (result)
                OnItemRemoved(new ReportItemCollectionEventArgs(index, value));
            return result;
        }

        public void RemoveAt(int index)
        {
            // The item is read before removal so the event can carry it.
            var value = _list[index];
            _list.RemoveAt(index);
            OnItemRemoved(new ReportItemCollectionEventArgs(index, value));
        }

        public virtual bool Contains(ReportItem value)
        {
            return _list.Contains(value);
        }

        IEnumerator<ReportItem> IEnumerable<ReportItem>.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        public ReportItem[] ToArray()
        {
            return _list.ToArray();
        }

        /// <summary>
        /// IsSynchronized and SyncRoot come straight from the inner list.
        /// </summary>
        public virtual bool IsSynchronized => ((ICollection) _list).IsSynchronized;

        public virtual void CopyTo(System.Array array, int index)
        {
            ((ICollection) _list).CopyTo(array, index);
        }

        public virtual void CopyTo(ReportItem[] array, int index)
        {
            _list.CopyTo(array, index);
        }

        public virtual object SyncRoot => ((ICollection) _list).SyncRoot;

        public virtual int IndexOf(ReportItem value)
        {
            return _list.IndexOf(value);
        }

        public bool IsReadOnly => false;

        public void Clear()
        {
            _list.Clear();
        }

        public bool IsFixedSize => false;

        object IList.this[int index]
        {
            get { return this[index]; }
            // The cast throws InvalidCastException for a non-ReportItem, but null passes through.
            set { this[index] = (ReportItem) value; }
        }

        void IList.Insert(int index, object value)
        {
            // Goes through the public Insert, so inserting through IList raises ItemAdded too.
            Insert(index, (ReportItem) value);
        }

        void IList.Remove(object value)
        {
            Remove((ReportItem) value);
        }

        /// <summary>
        /// A value that is not a ReportItem throws InvalidCastException rather than returning
        /// false.
        /// </summary>
        bool IList.Contains(object value)
        {
            return _list.Contains((ReportItem) value);
        }

        int IList.IndexOf(object value)
        {
            return _list.IndexOf((ReportItem)value);
        }

        int IList.Add(object value)
        {
            return AddInternal((ReportItem)value);
        }

        protected void OnItemAdded(ReportItemCollectionEventArgs args)
        {
            // The null check lets the collection change with no subscribers attached.
            if (ItemAdded != null)
            {
                ItemAdded(this, args);
            }
        }

        protected void OnItemRemoved(ReportItemCollectionEventArgs args)
        {
            if (ItemRemoved != null)
            {
                ItemRemoved(this, args);
            }
        }

        public ReportItem this[string name]
        {
            get
            {
                foreach (var ri in _list)
                {
                    // Matching is case-sensitive under the invariant culture. With duplicate names
                    // the first match wins. No match returns null.
                    if (string.Compare(name, ri.Name, false, CultureInfo.InvariantCulture) == 0)
                        return ri;
                }
                return null;
            }
        }
        /// <summary>
        /// List.Sort is not stable, so items the comparer treats as equal may change order.
        /// </summary>
        internal void Sort(IComparer<ReportItem> comparer)
        {
            _list.Sort(comparer);
        }
    }
}
