using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The cell type's serializable list items (the mirror of ListItemCollection). While locked
    /// (bound to a data source) it refuses changes, and so do its items' sub-items. Finding and
    /// sorting work as the editing control's collection does, through the ListBoxHelper comparers.
    /// </summary>
    [Serializable]
    public class ListItemCollectionInfo : IList, ISerializable, IDeserializationCallback
    {
        private List<ListItemInfo> _items = new List<ListItemInfo>();

        internal bool IsLocked;

        /// <summary>The items read back, added once the whole object graph is read (OnDeserialization).</summary>
        [NonSerialized]
        private ListItemInfo[] _loadedItems;

        /// <summary>Whether the items come from the cell type's data source.</summary>
        internal bool IsBinding;

        [NonSerialized]
        private ListCollectionChangeEventHandler _collectionChanged;

        internal event ListCollectionChangeEventHandler CollectionChanged
        {
            add { _collectionChanged += value; }
            remove { _collectionChanged -= value; }
        }

        public ListItemCollectionInfo()
        {
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public ListItemInfo this[int index]
        {
            get { return _items[index]; }
        }

        public int IndexOf(ListItemInfo item)
        {
            return _items.IndexOf(item);
        }

        public bool Contains(ListItemInfo item)
        {
            return _items.Contains(item);
        }

        public void Add(ListItemInfo item)
        {
            Insert(_items.Count, item);
        }

        public void AddRange(ListItemInfo[] items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            int index = _items.Count;
            foreach (ListItemInfo item in items)
            {
                AddProcess(item);
                item.OriginalIndex = _items.Count;
                _items.Add(item);
            }
            OnCollectionChanged(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert, index, items.Length));
        }

        public void Insert(int index, ListItemInfo item)
        {
            AddProcess(item);
            item.OriginalIndex = _items.Count;
            _items.Insert(index, item);
            OnCollectionChanged(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert, index));
        }

        public void Remove(ListItemInfo item)
        {
            int index = _items.IndexOf(item);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        public void RemoveAt(int index)
        {
            CheckLocked("ListItemCollection.RemoveProcess");
            _items[index].ItemCollection = null;
            _items.RemoveAt(index);
            OnCollectionChanged(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Remove, index));
        }

        public void Clear()
        {
            CheckLocked("ListItemCollection.RemoveProcess");
            int count = _items.Count;
            foreach (ListItemInfo item in _items)
            {
                item.ItemCollection = null;
            }
            _items.Clear();
            OnCollectionChanged(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Clear, 0, count));
        }

        public ListItemInfo[] ToArray()
        {
            return _items.ToArray();
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>Drops every item without the lock check or a change event (the bound rows are rebuilt).</summary>
        internal void ClearForDataBinding()
        {
            foreach (ListItemInfo item in _items)
            {
                item.ItemCollection = null;
            }
            _items.Clear();
        }

        /// <summary>Appends a row built from the data source, without the lock check or a change event.</summary>
        internal void AddRowTemplateForDataBinding(ListItemInfo item)
        {
            item.ItemCollection = this;
            item.OriginalIndex = _items.Count;
            _items.Add(item);
        }

        /// <summary>Drops the CollectionChanged handlers (the cell type re-attaches its own after assigning a collection).</summary>
        internal void ResetCollectionChangeEventList()
        {
            _collectionChanged = null;
        }

        public int FindObject(object obj, int startIndex, int findTargetColumnIndex)
        {
            return Find(obj, new ObjectComparer(), startIndex, findTargetColumnIndex);
        }

        public int FindStringExact(string s, int startIndex, int findTargetColumnIndex)
        {
            return Find(s, new StringExactIgnoreCaseComparer(), startIndex, findTargetColumnIndex);
        }

        /// <summary>The index of the first item after startIndex (-1: from the first) whose sub-item value the comparer finds equal; -1 for none.</summary>
        public int Find(object value, IComparer comparer, int startIndex, int findTargetColumnIndex)
        {
            if (Count == 0)
            {
                return -1;
            }
            if (startIndex < -1 || startIndex >= Count)
            {
                throw new ArgumentOutOfRangeException("startIndex", SR.GetString("ArgumentOutOfRangeException.InvalidArgument",
                    new object[] { "startIndex", startIndex.ToString(CultureInfo.CurrentCulture) }));
            }
            if (findTargetColumnIndex < 0)
            {
                throw new ArgumentOutOfRangeException("FindTargetColumnIndex", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument",
                    new object[] { "FindTargetColumnIndex", findTargetColumnIndex.ToString(CultureInfo.CurrentCulture), (0).ToString(CultureInfo.CurrentCulture) }));
            }
            for (int i = startIndex + 1; i < Count; i++)
            {
                SubItemCollectionInfo subItems = _items[i].SubItems;
                if (findTargetColumnIndex < subItems.Count && comparer.Compare(value, subItems[findTargetColumnIndex].Value) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Sorts by the sub-items of a column: ascending, descending (with a comparer: ascending
        /// reversed) or, for None, back in the order the items were added; shouldFireEvent raises
        /// CollectionChanged (Reset) after it.
        /// </summary>
        internal void Sort(int sortColumnIndex, SortOrder sortOrder, IComparer sortComparer, bool shouldFireEvent)
        {
            switch (sortOrder)
            {
                case SortOrder.Ascending:
                    if (sortComparer != null)
                        _items.Sort(new SortComparerInfo(sortColumnIndex, sortComparer));
                    else
                        _items.Sort(new AscendingComparerInfo(sortColumnIndex));
                    break;
                case SortOrder.Descending:
                    if (sortComparer != null)
                    {
                        _items.Sort(new SortComparerInfo(sortColumnIndex, sortComparer));
                        _items.Reverse();
                    }
                    else
                        _items.Sort(new DescendingComparerInfo(sortColumnIndex));
                    break;
                default:
                    _items.Sort(new RestoreComparerInfo());
                    break;
            }
            if (shouldFireEvent)
            {
                OnCollectionChanged(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Reset, 0, _items.Count));
            }
        }

        internal ListItemCollectionInfo Clone()
        {
            ListItemCollectionInfo clone = new ListItemCollectionInfo();
            foreach (ListItemInfo item in _items)
            {
                ListItemInfo copy = item.Clone();
                copy.ItemCollection = clone;
                clone._items.Add(copy);
            }
            clone.IsLocked = IsLocked;
            clone.IsBinding = IsBinding;
            return clone;
        }

        /// <summary>
        /// With needToClear, replaces the editing control's items with items made from these;
        /// else gives the existing items (as many as both hold) these items' settings.
        /// </summary>
        internal void InitializeEditingControl(ListItemCollection items, bool needToClear)
        {
            if (needToClear)
            {
                bool locked = items.Locked;
                items.Locked = false;
                items.Clear();
                ListItem[] newItems = new ListItem[_items.Count];
                for (int i = 0; i < newItems.Length; i++)
                {
                    newItems[i] = new ListItem();
                    _items[i].InitializeEditingControl(newItems[i], true);
                }
                items.AddRange(newItems);
                items.Locked = locked;
            }
            else
            {
                for (int i = 0; i < _items.Count && i < items.Count; i++)
                {
                    _items[i].InitializeEditingControl(items[i], false);
                }
            }
        }

        private void AddProcess(ListItemInfo item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            CheckLocked("ListItemCollection.AddProcessLocked");
            item.ItemCollection = this;
        }

        private void CheckLocked(string message)
        {
            if (IsLocked)
            {
                throw new InvalidOperationException(SR.GetString(message));
            }
        }

        private void OnCollectionChanged(ListCollectionChangeEventArgs e)
        {
            _collectionChanged?.Invoke(this, e);
        }

        #region IList

        object IList.this[int index]
        {
            get { return _items[index]; }
            set { throw new NotSupportedException(); }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        int IList.Add(object value)
        {
            Add((ListItemInfo)value);
            return _items.Count - 1;
        }

        bool IList.Contains(object value)
        {
            return Contains(value as ListItemInfo);
        }

        int IList.IndexOf(object value)
        {
            return IndexOf(value as ListItemInfo);
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (ListItemInfo)value);
        }

        void IList.Remove(object value)
        {
            Remove(value as ListItemInfo);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        #endregion

        protected ListItemCollectionInfo(SerializationInfo info, StreamingContext context)
        {
            int saveVersion = info.GetInt32("ListItemCollectionInfo_saveVersion");
            IsLocked = info.GetBoolean("IsLocked");
            IsBinding = info.GetBoolean("IsBinding");
            _loadedItems = (ListItemInfo[])info.GetValue("_items", typeof(ListItemInfo[]));
        }

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (_loadedItems != null)
            {
                foreach (ListItemInfo item in _loadedItems)
                {
                    item.ItemCollection = this;
                    _items.Add(item);
                }
                _loadedItems = null;
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ListItemCollectionInfo_saveVersion", 1);
            info.AddValue("IsLocked", IsLocked);
            info.AddValue("IsBinding", IsBinding);
            info.AddValue("_items", _items.ToArray());
        }
    }
}
