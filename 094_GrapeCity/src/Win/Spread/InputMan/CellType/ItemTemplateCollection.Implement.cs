/*
 * Implements the list operations of ItemTemplateCollection over a private List<ItemTemplate>. Each
 * mutation first validates and updates the template's Parent through AddProcess or RemoveProcess,
 * then raises CollectionChanging, changes the list, and raises CollectionChanged with the same
 * action and index. Parent acts as the ownership marker: a template can sit in at most one
 * collection, and Contains trusts that marker instead of searching the list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    public partial class ItemTemplateCollection
    {
        private List<ItemTemplate> _itemTemplates = new List<ItemTemplate>();

        public ItemTemplateCollection()
        {
        }
        /// <summary>
        /// Membership is judged by the Parent marker, not by searching the list; a null item throws
        /// NullReferenceException here.
        /// </summary>
        public bool Contains(ItemTemplate item)
        {
            return item.Parent == this;
        }

        public int IndexOf(ItemTemplate item)
        {
            return this._itemTemplates.IndexOf(item);
        }

        public void Insert(int index, ItemTemplate item)
        {
            // Validation and ownership come first, so an item that is null or already owned throws
            // before any event is raised.
            AddProcess(item);
            this.OnCollectionChanging(this, new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert, index));
            this._itemTemplates.Insert( index, item);
            this.OnCollectionChanged(this, new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert, index));
        }

        public void Remove(ItemTemplate item)
        {
            // Index is taken before the item is removed so both events report where it was; an
            // item not in the list is left as it is and no events are raised.
            var index = this._itemTemplates.IndexOf(item);
            // A null item gets index -1 but passes this check, and RemoveProcess then rejects it
            // with ArgumentNullException.
            if (item != null && index < 0)
            {
                return;
            }
            RemoveProcess(item);
            this.OnCollectionChanging(this, new ListCollectionChangeEventArgs(ListCollectionChangeAction.Remove, index));
            this._itemTemplates.Remove(item);
            this.OnCollectionChanged(this, new ListCollectionChangeEventArgs(ListCollectionChangeAction.Remove, index));
        }

        public void RemoveAt(int index)
        {
            if (index < 0 || index >= this._itemTemplates.Count)
            {
                throw new ArgumentOutOfRangeException("index",
                    SR.GetString("ArgumentOutOfRangeException.InvalidArgument", "index", index.ToString()) );
            }
            // The item loses its Parent before CollectionChanging is raised, so handlers already
            // see it as detached.
            RemoveProcess(this[index]);
            this.OnCollectionChanging(this, new ListCollectionChangeEventArgs(ListCollectionChangeAction.Remove, index));
            this._itemTemplates.RemoveAt(index);
            this.OnCollectionChanged(this, new ListCollectionChangeEventArgs(ListCollectionChangeAction.Remove, index));
        }

        public void Clear()
        {
            if(this.Count == 0)
            {
                return;
            }
            // The Changing event carries the item count before clearing. The Changed event below
            // is built after the list is emptied, so the Count it receives there is 0.
            this.OnCollectionChanging(this, new ListCollectionChangeEventArgs( ListCollectionChangeAction.Clear, 0, this.Count));

            // Every template is released from ownership so it can be added to another collection
            // afterwards.
            for(int i = 0; i < this.Count; i++)
            {
                if (this[i] != null)
                {
                    this[i].Parent = null;
                }
            }
            this._itemTemplates.Clear();
            this.OnCollectionChanged(this, new ListCollectionChangeEventArgs(ListCollectionChangeAction.Clear, 0, this.Count));
        }

        public int Add(ItemTemplate item)
        {
            // The new index is the count before adding; for example, with 3 items the new template
            // lands at index 3 and 3 is returned.
            int index = this.Count;
            AddProcess(item);
            this.OnCollectionChanging(this, new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert, index));
            this._itemTemplates.Add(item);
            this.OnCollectionChanged(this, new ListCollectionChangeEventArgs(ListCollectionChangeAction.Insert, index));
            return index;
        }

        public ItemTemplate this[int index]
        {
            get
            {
                return _itemTemplates[index];
            }
            set
            {
                if (index < 0 || index > this._itemTemplates.Count - 1)
                {
                    throw new ArgumentOutOfRangeException("index",
                        SR.GetString("ArgumentOutOfRangeException.InvalidArgument", "index", index.ToString()));
                }

                // Assigning the template already at this index does nothing. A template that sits
                // at another index of this collection fails in AddProcess with the "add twice"
                // error.
                if(this._itemTemplates[index] != value)
                {
                    // The new item is validated and claimed before the old one is released, so a
                    // rejected value leaves the old item in place and raises no events.
                    AddProcess(value);
                    this.OnCollectionChanging(this, new ListCollectionChangeEventArgs( ListCollectionChangeAction.Set, index));
                    var old = this._itemTemplates[index];
                    RemoveProcess(old);
                    this._itemTemplates[index] = value;
                    this.OnCollectionChanged(this, new ListCollectionChangeEventArgs(ListCollectionChangeAction.Set, index));
                }
            }
        }

        #region Helper

        /// <summary>
        /// Enforces single ownership through Parent: null is rejected, an item already in this
        /// collection is rejected as a duplicate, and an item owned by another collection is
        /// rejected as well.
        /// </summary>
        private void AddProcess(ItemTemplate item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            var parent = item.Parent;
            if (parent == this)
            {
                throw new InvalidOperationException(SR.GetString("ArgumentException.CanNotAddTwice", item.ToString()));
            }
            if (parent != null)
            {
                throw new InvalidOperationException(SR.GetString("ArgumentException.CanNotAddInTwoCollection", item.ToString()));
            }

            item.Parent = this;
        }

        /// <summary>
        /// Releasing only clears Parent; removing the item from the list is left to the caller.
        /// </summary>
        private void RemoveProcess(ItemTemplate item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            item.Parent = null;
        }
        #endregion Helper
    }
}
