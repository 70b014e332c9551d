using System;
using System.Collections.ObjectModel;

namespace GrapeCity.Documents.Common
{
    /// <summary>
    /// A list with an owner that notes changes: each add, set, remove or clear sets Changed and
    /// raises ListChanged, unless notifications are paused with BeginUpdate (IsUpdating). The
    /// Internal methods change the list without the subclasses' add and remove logic, for the
    /// other side of a two-way link that is already being updated.
    /// </summary>
    public class OwnedCollectionBase<TItem> : Collection<TItem>, IOwnedObject
    {
        private int m_UpdateCount;

        /// <summary>Flags of the subclasses.</summary>
        private protected int m_Flags;
        private bool m_Changed;

        /// <summary>The object the collection belongs to.</summary>
        public object Owner { get; set; }

        /// <summary>True when something changed since the flag was last cleared.</summary>
        public bool Changed
        {
            get => m_Changed;
            set => m_Changed = value;
        }

        public event EventHandler ListChanged;

        public void BeginUpdate() => m_UpdateCount++;

        public void EndUpdate() => m_UpdateCount--;

        public bool IsUpdating() => m_UpdateCount > 0;

        /// <summary>Marks the collection changed and raises ListChanged.</summary>
        public virtual void OnChanged()
        {
            m_Changed = true;
            ListChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void ClearItems()
        {
            bool any = Count > 0;
            base.ClearItems();
            if (any && !IsUpdating())
                OnChanged();
        }

        protected override void InsertItem(int index, TItem item)
        {
            base.InsertItem(index, item);
            if (!IsUpdating())
                OnChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            if (!IsUpdating())
                OnChanged();
        }

        protected override void SetItem(int index, TItem item)
        {
            base.SetItem(index, item);
            if (!IsUpdating())
                OnChanged();
        }

        /// <summary>Adds the item at the end, past the subclass's InsertItem.</summary>
        internal void AddInternal(object item)
        {
            if (item is TItem t)
                Items.Add(t);
        }

        /// <summary>Removes the item, past the subclass's RemoveItem.</summary>
        internal void RemoveInternal(object item)
        {
            if (item is TItem t)
                Items.Remove(t);
        }

        /// <summary>Moves an item of the list to index 0.</summary>
        internal void MoveToFront(TItem item)
        {
            int i = Items.IndexOf(item);
            if (i <= 0)
                return;
            Items.RemoveAt(i);
            Items.Insert(0, item);
            if (!IsUpdating())
                OnChanged();
        }
    }
}
