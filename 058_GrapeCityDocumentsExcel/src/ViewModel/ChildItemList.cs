/*
 * Keeps a ViewModelItem's child collection and the children's Parent links in step. Each insertion
 * sets the item's parent to the owner, each removal clears it, and both call the owner's
 * InvalidateChildren so its next Refresh revisits the children. Insert, Add and the indexer setter
 * reject null and any item that already has a parent. Each rejection is logged through one static
 * logger before the exception is thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class ChildItemList : IList<ViewModelItem>
    {
        private readonly ViewModelItem owner;

        private static readonly ILogger logger = LogHelper.GetLogger<ChildItemList>();

        public int Count => items.Count;

        public bool IsReadOnly => false;

        public ViewModelItem this[int index]
        {
            get => items[index];
            // Replacing an item detaches the old one before attaching the new one. Like Insert,
            // this setter rejects null and an item that already has a parent.
            set
            {
                // Reading the old item first means an index out of range fails before any check
                // runs. Assigning the same instance is a no-op.
                var oldItem = items[index];
                if (oldItem != value)
                {
                    if (value == null)
                    {
                        var argEx = new ArgumentNullException("The item can not be null!");
                        logger.LogError(argEx, "List indexer set failed");
                        throw argEx;
                    }

                    if (value.Parent != null)
                    {
                        var argEx = new ArgumentException("The item is already a child of another ViewModelItem!");
                        logger.LogError(argEx, "List indexer set failed");
                        throw argEx;
                    }

                    // The new item is stored before the callbacks run, and the old item is
                    // detached before the new one is attached, so the owner is invalidated twice.
                    items[index] = value;
                    OnItemRemoved(oldItem);
                    OnItemAdded(value);
                }
            }
        }

        /// <summary>
        /// With a null owner the item's parent is cleared and nothing is invalidated.
        /// </summary>
        protected void OnItemAdded(ViewModelItem item)
        {
            item.SetParent(owner);
            if (owner != null)
                owner.InvalidateChildren();
        }

        protected void OnItemRemoved(ViewModelItem item)
        {
            item.SetParent(null);
            if (owner != null)
                owner.InvalidateChildren();
        }

        public ChildItemList(ViewModelItem owner)
        {
            this.owner = owner;
        }

        private readonly List<ViewModelItem> items = new List<ViewModelItem>();
        public int IndexOf(ViewModelItem item)
        {
            return items.IndexOf(item);
        }

        public void Insert(int index, ViewModelItem item)
        {
            if (item == null)
            {
                var argEx = new ArgumentNullException("The item can not be null!");
                logger.LogError(argEx, "List.Insert failed");
                throw argEx;
            }

            // This also rejects an item already in this same list, because its Parent is already
            // set.
            if (item.Parent != null)
            {
                var argEx = new ArgumentException("The item is already a child of another ViewModelItem!");
                logger.LogError(argEx, "List.Insert failed");
                throw argEx;
            }

            items.Insert(index, item);
            OnItemAdded(item);
        }

        public void RemoveAt(int index)
        {
            var item = items[index];
            items.RemoveAt(index);
            OnItemRemoved(item);
        }

        public void Add(ViewModelItem item)
        {
            Insert(items.Count, item);
        }

        public void Clear()
        {
            if (Count > 0)
            {
                // The items are copied out before the list is emptied, so every callback sees the
                // list already cleared. Each removed item triggers its own InvalidateChildren call
                // on the owner.
                var array = items.ToArray();
                items.Clear();
                foreach (var item in array)
                    OnItemRemoved(item);
            }
        }

        public bool Contains(ViewModelItem item)
        {
            return items.Contains(item);
        }

        public void CopyTo(ViewModelItem[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// When the item is not found, no parent is changed and no invalidation happens.
        /// </summary>
        public bool Remove(ViewModelItem item)
        {
            if (items.Remove(item))
            {
                OnItemRemoved(item);
                return true;
            }

            return false;
        }

        public IEnumerator<ViewModelItem> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)items).GetEnumerator();
        }
    }
}
