using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The sub-items of a list item (SubItemCollectionInfo is its serializable mirror). Adding a
    /// sub-item makes the item its owner, removing one detaches it; both are refused while the
    /// item's collection is locked. Every change raises CollectionChanged.
    /// </summary>
    [ListBindable(false)]
    public class SubItemCollection : IList, ICollection, IEnumerable<SubItem>
    {
        private readonly List<SubItem> _subItems = new List<SubItem>();
        private readonly ListItem _ownerItem;

        internal event ListCollectionChangeEventHandler CollectionChanged;

        internal SubItemCollection(ListItem ownerItem)
        {
            _ownerItem = ownerItem;
        }

        internal ListItem OwnerItem
        {
            get { return _ownerItem; }
        }

        public int Count
        {
            get { return _subItems.Count; }
        }

        public SubItem this[int index]
        {
            get { return _subItems[index]; }
        }

        public int IndexOf(SubItem item)
        {
            return item == null ? -1 : _subItems.IndexOf(item);
        }

        public bool Contains(SubItem item)
        {
            return _subItems.Contains(item);
        }

        public void Add(SubItem item)
        {
            Insert(_subItems.Count, item);
        }

        /// <summary>Adds a value; anything but a SubItem is wrapped in a new one.</summary>
        public void Add(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            Add(value as SubItem ?? new SubItem(value));
        }

        public void AddRange(SubItem[] subItems)
        {
            if (subItems == null)
            {
                throw new ArgumentNullException("subItems");
            }
            foreach (SubItem item in subItems)
            {
                if (item == null)
                {
                    throw new ArgumentNullException("subItems");
                }
            }
            int index = _subItems.Count;
            foreach (SubItem item in subItems)
            {
                AddProcess(item);
                _subItems.Add(item);
            }
            OnCollectionChanged(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert, index, subItems.Length));
        }

        /// <summary>Adds values; elements that are not SubItems are wrapped in new ones.</summary>
        public void AddRange(object[] subItems)
        {
            if (subItems == null)
            {
                throw new ArgumentNullException("subItems");
            }
            SubItem[] items = new SubItem[subItems.Length];
            for (int i = 0; i < subItems.Length; i++)
            {
                if (subItems[i] == null)
                {
                    throw new ArgumentNullException("subItems");
                }
                items[i] = subItems[i] as SubItem ?? new SubItem(subItems[i]);
            }
            AddRange(items);
        }

        public void Insert(int index, SubItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            AddProcess(item);
            _subItems.Insert(index, item);
            OnCollectionChanged(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert, index));
        }

        public void Remove(SubItem item)
        {
            int index = _subItems.IndexOf(item);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        public void RemoveAt(int index)
        {
            if (index < 0 || index >= _subItems.Count)
            {
                throw new ArgumentOutOfRangeException("index",
                    SR.GetString("ArgumentOutOfRangeException.InvalidArgument", "index", index.ToString()));
            }
            RemoveProcess(_subItems[index]);
            _subItems.RemoveAt(index);
            OnCollectionChanged(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Remove, index));
        }

        public void Clear()
        {
            int count = _subItems.Count;
            foreach (SubItem item in _subItems)
            {
                RemoveProcess(item);
            }
            _subItems.Clear();
            OnCollectionChanged(new ListCollectionChangeEventArgs(ListCollectionChangeAction.Clear, 0, count));
        }

        public SubItem[] ToArray()
        {
            return _subItems.ToArray();
        }

        /// <summary>Detaches and drops every sub-item without the lock check or a change event (data binding rebuilds them).</summary>
        internal void ClearForDataBinding()
        {
            foreach (SubItem item in _subItems)
            {
                item.OwnerColumn = null;
                item.OwnerListItem = null;
            }
            _subItems.Clear();
        }

        /// <summary>Appends a sub-item without the lock check or a change event (data binding builds its row template).</summary>
        internal void AddForDataBinding(SubItem subItem)
        {
            _subItems.Add(subItem);
            subItem.OwnerListItem = _ownerItem;
        }

        private void AddProcess(SubItem subItem)
        {
            CheckLocked("SubItemCollection.AddProcessLocked");
            subItem.OwnerListItem = _ownerItem;
        }

        private void RemoveProcess(SubItem subItem)
        {
            CheckLocked("SubItemCollection.RemoveProcess");
            subItem.OwnerColumn = null;
            subItem.OwnerListItem = null;
        }

        private void CheckLocked(string message)
        {
            if (_ownerItem != null && _ownerItem.ItemCollection != null && _ownerItem.ItemCollection.Locked)
            {
                throw new InvalidOperationException(SR.GetString(message));
            }
        }

        private void OnCollectionChanged(ListCollectionChangeEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        public IEnumerator<SubItem> GetEnumerator()
        {
            return _subItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _subItems.GetEnumerator();
        }

        #region IList, ICollection

        object IList.this[int index]
        {
            get { return _subItems[index]; }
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
            Add(value);
            return _subItems.Count - 1;
        }

        bool IList.Contains(object value)
        {
            return Contains(value as SubItem);
        }

        int IList.IndexOf(object value)
        {
            return IndexOf(value as SubItem);
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, value as SubItem ?? new SubItem(value));
        }

        void IList.Remove(object value)
        {
            Remove(value as SubItem);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)_subItems).CopyTo(array, index);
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
    }
}
