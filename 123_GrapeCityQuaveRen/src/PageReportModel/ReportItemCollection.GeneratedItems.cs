using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
    // As this class is generated, manual changes might be overwritten.
    partial class ReportItemCollection : ICollection, IEnumerable, IList<ReportItem>, IList
    {

        /// <summary>
        /// Adds a <see cref="ReportItem"/> to the end of the collection.
        /// </summary>
        /// <param name="value">The report item to be added to the end of the collection.</param>
        public void Add(ReportItem value) => AddInternal(value);

        private int AddInternal(ReportItem value)
        {
            // The count before adding is the new item's index. It is returned to satisfy
            // IList.Add.
            int index = _list.Count;
            _list.Add(value);
            // The event is raised after the list is updated, so handlers already see the item in
            // the collection.
            OnItemAdded(new ReportItemCollectionEventArgs(index, value));
            return index;
        }

        /// <summary>
        /// Adds the elements of a collection to the end of the <see cref="ReportItemCollection"/>.
        /// If collection is null, nothing happens.
        /// </summary>
        /// <param name="collection">The collection whose elements should be added to the end of the report item collection.</param>
        public void AddRange(IEnumerable<ReportItem> collection)
        {
            // Null is ignored rather than thrown. Each item then raises its own ItemAdded.
            if (collection == null)
                return;
            foreach (ReportItem item in collection)
                Add(item);
        }

        /// <summary>
        /// Inserts a <see cref="ReportItem"/> into the collection at the specified index.
        /// </summary>
        /// <param name="index">The index that the report item should be inserted into the collection.</param>
        /// <param name="value">The report item to be inserted into of the collection.</param>
        public void Insert(int index, ReportItem value)
        {
            _list.Insert(index, value);
            // Raised after insertion, so Index points at the new item and later items have already
            // shifted.
            OnItemAdded(new ReportItemCollectionEventArgs(index, value));
        }

        /// <summary>
        /// Removes the first occurrence of a specific report item from the collection.
        /// </summary>
        /// <param name="value">The object to remove from the collection.</param>
        public bool Remove(ReportItem value)
        {
            // The index is captured before removal, since afterwards IndexOf can no longer find
            // the item. An item that was not in the collection raises no ItemRemoved.
            int index = _list.IndexOf(value);
            bool result = _list.Remove(value);
            if (result)
                OnItemRemoved(new ReportItemCollectionEventArgs(index, value));
            return result;
        }

        /// <summary>
        /// Removes the <see cref="ReportItem"/> from the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-bared index that the report item like to remove.</param>
        public void RemoveAt(int index)
        {
            // The item is read before removal so the event can carry it. An out-of-range index
            // throws here, before anything changes.
            ReportItem rdi = _list[index];
            _list.RemoveAt(index);
            OnItemRemoved(new ReportItemCollectionEventArgs(index, rdi));
        }

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        /// <param name="value"></param>
        public virtual bool Contains(ReportItem value) => _list.Contains(value);

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        /// <returns></returns>
        IEnumerator<ReportItem> IEnumerable<ReportItem>.GetEnumerator()
            => _list.GetEnumerator();

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();


        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        public virtual bool IsSynchronized => ((ICollection) _list).IsSynchronized;

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        public virtual void CopyTo(System.Array array, int index)
        {
            ((ICollection) _list).CopyTo(array, index);
        }

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        public virtual void CopyTo(ReportItem[] array, int index)
        {
            _list.CopyTo(array, index);
        }

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        public virtual object SyncRoot => ((ICollection) _list).SyncRoot;

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual int IndexOf(ReportItem value) => _list.IndexOf(value);

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        public bool IsReadOnly => false;

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        public void Clear() => _list.Clear();

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        public bool IsFixedSize => false;

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        object IList.this[int index]
        {
            // Routed through the typed indexer, so setting raises ItemRemoved and ItemAdded. A value
            // that is not a ReportItem throws InvalidCastException.
            get { return this[index]; }
            set { this[index] = (ReportItem) value; }
        }

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        void IList.Insert(int index, object value)
        {
            // Goes through the typed Insert, so ItemAdded is raised as on every other add path.
            Insert(index, (ReportItem) value);
        }

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        /// <param name="value"></param>
        void IList.Remove(object value)
        {
            // Routed through Remove, so ItemRemoved is raised as for the typed overload.
            Remove((ReportItem) value);
        }

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        bool IList.Contains(object value) => _list.Contains((ReportItem) value);

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        int IList.IndexOf(object value) => _list.IndexOf((ReportItem) value);

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        int IList.Add(object value) => AddInternal((ReportItem) value);

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        /// <param name="args"></param>
        protected void OnItemAdded(ReportItemCollectionEventArgs args)
        {
            // The null-conditional call handles the case with no subscribers.
            _itemAdded?.Invoke(this, args);
        }

        /// <summary>
        /// As this class is generated, manual changes might be overwritten.
        /// </summary>
        /// <param name="args"></param>
        protected void OnItemRemoved(ReportItemCollectionEventArgs args)
        {
            _itemRemoved?.Invoke(this, args);
        }
    }
}
