/*
 * Base collection for the items an owning ribbon item keeps in one of its lists, selected by
 * ListType. The public Add, Insert, indexer and Remove go through List, which reaches the explicit
 * IList members; these drop disposed items and duplicates and clone items that already have an
 * owner. The completion hooks mirror each change into the owner's element list at the same index.
 * Unless suspendList is set, they also replay the change on every synchronized copy of the owner
 * through the Sync* methods, and those replays run with suspendList set so they do not fan out
 * again. After an unsuspended change, UpdateState and PerformLayout refresh the owner unless
 * BeginUpdate calls are pending.
 */
using System.Collections;
using System.ComponentModel;
using System;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    public abstract class RibbonItemCollectionBase : CollectionBase, IList
    {
        #region Constructor

        /// <summary>
        /// Owner and list type never change after construction. Most hooks dereference Owner
        /// without a null check.
        /// </summary>
        internal RibbonItemCollectionBase(IRibbonItem owner, ItemListType list)
        {
            this.Owner = owner;
            this.ListType = list;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Assigns the control only to the items present at the time of the call.
        /// </summary>
        internal virtual void SetRibbonControl(IRibbonControl control)
        {
            var innerList = this.InnerList;
            for (int i = 0; i < innerList.Count; i++)
            {
                ((IRibbonItem)innerList[i]).RibbonControl = control;
            }
        }

        internal void UpdateVisibilityOnParentVisibleChanged()
        {
            var innerList = this.InnerList;
            for (int i = 0; i < innerList.Count; i++)
            {
                ((IRibbonItem)innerList[i]).OnParentVisibleUpdated();
            }
        }

        /// <summary>
        /// An item with no owner is returned unchanged. Otherwise a clone from
        /// GetCloneForCollection is returned, so the original stays with its current owner. The
        /// IList members treat a null result as "do not insert".
        /// </summary>
        internal virtual object GetInsertItem(object item)
        {
            if (((IRibbonItem)item).Owner != null)
            {
                item = ((RibbonItem)item).GetCloneForCollection();
            }
            return item;
        }

        /// <summary>
        /// Called at the start and end of each insert, remove, set and clear completion. Empty
        /// here, for subclasses to override.
        /// </summary>
        internal virtual void PreCollectionChanged()
        {
        }

        internal virtual void PostCollectionChanged()
        {
        }

        /// <summary>
        /// Skipped while HoldQatItems is set or when the item's control is not a C1Ribbon.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void RemoveItemFromQat(RibbonItem item)
        {
            if (!HoldQatItems)
            {
                var ribbon = ((IRibbonItem)item).RibbonControl as C1Ribbon;
                if (ribbon != null)
                {
                    RibbonUtil.RemoveItemFromQat(ribbon.Qat, item);
                }
            }
        }

        /// <summary>
        /// Called on insert before the item gets its owner, and on remove, replace or clear before
        /// the owner is cleared.
        /// </summary>
        internal virtual void OnInsertedItem(int index, RibbonItem item)
        {
        }

        internal virtual void OnRemovedItem(int index, RibbonItem item)
        {
        }

        internal virtual void AddRibbonItemToOwner(RibbonItem item)
        {
            // Only unsited items are sited, and not while the owner is initializing. The site name
            // comes from ComponentUtil.GetSiteName based on the item's ID.
            if (item.Site == null && !Owner.Initializing)
            {
                var container = Owner.Container;
                if (container != null)
                    container.Add(item, ComponentUtil.GetSiteName(container, item.ID));
            }
        }

        /// <summary>
        /// Closes an open combo box drop-down and re-lays out a bottom toolbar's items panel. No
        /// other owner type is handled here.
        /// </summary>
        internal virtual void PerformLayout()
        {
            var dropDown = Owner as RibbonDropDownBase;
            if (dropDown != null && dropDown is RibbonComboBox)
            {
                dropDown.DroppedDown = false;
            }
            var bottomToolBar = Owner as RibbonBottomToolBar;
            if (bottomToolBar != null)
            {
                bottomToolBar.XRibbonElement.ItemsPanel?.PerformLayout();
            }
        }

        /// <summary>
        /// Climbs at most two levels. For items in a RibbonToggleGroup inside a RibbonToolBar
        /// inside a RibbonGroup, owner moves from the toggle group to the toolbar and then to the
        /// group, whose order is updated if the owner reached is visible.
        /// </summary>
        internal virtual void UpdateState()
        {
            IRibbonItem owner = Owner;
            if (owner is RibbonToggleGroup)
            {
                owner = owner.Owner;
            }
            if (owner is RibbonToolBar)
            {
                owner = owner.Owner;
            }
            var group = owner as RibbonGroup;
            if (group != null && owner.Visible)
            {
                group.XRibbonGroup?.UpdateOrder();
            }
            // This check uses the original Owner, not the climbed one. For a combo box's Items
            // list, every synchronized combo element is marked as needing to measure its items
            // again. Other owners repaint the control only when their own element is visible.
            var dropDown = Owner as RibbonDropDownBase;
            if (dropDown != null)
            {
                if (ListType == ItemListType.Items && dropDown is RibbonComboBox && dropDown.SharedItem != null)
                {
                    foreach (XRibbonElement element in dropDown.SharedItem.SyncElements)
                    {
                        var comboBox = element as XRibbonComboBox;
                        if (comboBox != null)
                        {
                            comboBox.ItemsMeasured = false;
                        }
                    }
                }
            }
            else
            {
                var control = Owner.RibbonControl;
                Element thisElement = Owner.ThisElement;
                if (control != null && thisElement != null && thisElement.IsVisible)
                {
                    control.Update(true, true);
                }
            }
        }

        #endregion

        #region Public property

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IRibbonItem Owner { get; private set; }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ItemListType ListType { get; private set; }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HoldQatItems { get; set; }
        #endregion

        #region Declaration

        /// <summary>
        /// Depth-first search by Name that descends into the Items of each RibbonItemContainer. The
        /// first match in list order wins, and null means no match. Every entry is cast to
        /// RibbonItem by the foreach.
        /// </summary>
        internal RibbonItem Find(String text)
        {
            foreach (RibbonItem item in this)
            {
                if (item.Name == text)
                {
                    return item;
                }
                else if (item is RibbonItemContainer)
                {
                    RibbonItem temp = ((RibbonItemContainer)item).Items.Find(text);
                    if (temp != null)
                    {
                        return temp;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Recurses through the Items, RightPaneItems and ExtraItems lists of every item, so the
        /// whole item tree under this collection updates its order.
        /// </summary>
        internal void UpdateOrder()
        {
            foreach (IRibbonItem item in InnerList)
            {
                ((RibbonItem)item).XRibbonElement.UpdateOrder();
                RibbonItemCollectionBase controlCollection = item.GetItems(ItemListType.Items);
                if (controlCollection != null)
                {
                    controlCollection.UpdateOrder();
                }
                controlCollection = item.GetItems(ItemListType.RightPaneItems);
                if (controlCollection != null)
                {
                    controlCollection.UpdateOrder();
                }
                controlCollection = item.GetItems(ItemListType.ExtraItems);
                if (controlCollection != null)
                {
                    controlCollection.UpdateOrder();
                }
            }
        }

        /// <summary>
        /// Uses Find, so it matches by Name and also sees items nested in containers.
        /// </summary>
        public bool Contains(string name)
        {
            return (Find(name) != null);
        }

        /// <summary>
        /// Depth of nested BeginUpdate calls. While it is above zero, inserts, removes and clears
        /// skip UpdateState and PerformLayout.
        /// </summary>
        int suspendUpdateCounter;
        public void BeginUpdate()
        {
            suspendUpdateCounter++;
        }
        /// <summary>
        /// Only the outermost call refreshes the owner. A counter of 2 goes to 1 with no update,
        /// and 1 goes to 0 followed by UpdateState. At 0 an extra call does nothing. PerformLayout
        /// is not called here.
        /// </summary>
        public void EndUpdate()
        {
            if (suspendUpdateCounter > 1)
            {
                suspendUpdateCounter--;
            }
            else if (suspendUpdateCounter != 0)
            {
                suspendUpdateCounter = 0;
                UpdateState();
            }
        }

        public bool Contains(RibbonItem item)
        {
            return InnerList.Contains(item);
        }

        public int IndexOf(RibbonItem item)
        {
            return InnerList.IndexOf(item);
        }

        /// <summary>
        /// Compares references only, whereas IndexOf uses ArrayList equality based on Equals.
        /// </summary>
        public int IndexOfRef(RibbonItem item)
        {
            int indx = InnerList.Count;
            for (int i = 0; i < indx; i++)
            {

                if (InnerList[i] == item) {
                    return i;
                }
            }
            return -1;
        }

        public int Add(RibbonItem item)
        {
            return List.Add(item);
        }

        /// <summary>
        /// Set while a change is being replayed on a synchronized copy. It turns off the owner
        /// check in OnValidate, further propagation, siting and the refresh.
        /// </summary>
        bool suspendList = false;
        internal void SyncAdd(RibbonItem item)
        {
            suspendList = true;
            List.Add(item);
            suspendList = false;
        }

        public void Insert(int index, RibbonItem item)
        {
            List.Insert(index, item);
        }

        /// <summary>
        /// Used by SyncInsertComplete to place a clone in a synchronized copy's list without
        /// replaying the change again.
        /// </summary>
        internal void SyncInsert(int index, RibbonItem item)
        {
            suspendList = true;
            List.Insert(index, item);
            suspendList = false;
        }

        /// <summary>
        /// Used by SyncSetComplete to put a clone into a copy's slot.
        /// </summary>
        internal void SyncReplace(int indx, RibbonItem item)
        {
            suspendList = true;
            List[indx] = item;
            suspendList = false;
        }

        public void Remove(RibbonItem item)
        {
            List.Remove(item);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RemoveRef(RibbonItem item)
        {
            int index = IndexOfRef(item);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        /// <summary>
        /// Used by SyncRemoveComplete on the copies' collections.
        /// </summary>
        internal void SyncRemoveAt(int index)
        {
            suspendList = true;
            RemoveAt(index);
            suspendList = false;
        }

        /// <summary>
        /// Removes the items from the QAT only when the owner sits on a C1Ribbon. It then clears
        /// and disposes the matching list on every synchronized copy of an item or group owner, and
        /// any other owner clears only this list. The owner is refreshed afterwards unless an
        /// update is pending.
        /// </summary>
        public void ClearAndDisposeItems()
        {
            if (Count > 0)
            {
                if ((Owner != null) && (Owner.RibbonControl is C1Ribbon))
                {
                    var innerList = InnerList;
                    int cnt = innerList.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        RemoveItemFromQat((RibbonItem)innerList[i]);
                    }
                }
                if (this.Owner is RibbonItem)
                {
                    // The synchronized set includes this owner itself, which the Sync* methods
                    // skip explicitly, so this collection is also cleared inside this loop.
                    foreach (XRibbonElement element in ((RibbonItem)Owner).SharedItem.SyncElements)
                    {
                        ((RibbonItem)element.RibbonItem).GetItems(ListType).ClearAndDisposeItemsDirect();
                    }
                }
                else if (this.Owner is RibbonGroup)
                {
                    foreach (XRibbonGroup element in ((RibbonGroup)Owner).SharedGroup.SyncGroups)
                    {
                        ((RibbonGroup)element.RibbonItem).Items.ClearAndDisposeItemsDirect();
                    }
                }
                else
                {
                    ClearAndDisposeItemsDirect();
                }

                if (suspendUpdateCounter == 0)
                {
                    UpdateState();
                    PerformLayout();
                }
            }
        }

        /// <summary>
        /// Works on a copy because SyncClear empties InnerList. Items are detached first, then
        /// cleared while still alive, then disposed. SyncClear keeps this clear from reaching the
        /// synchronized copies.
        /// </summary>
        public void ClearAndDisposeItemsDirect()
        {
            if (Count > 0)
            {
                var innerList2 = (ArrayList)InnerList.Clone();
                int cnt = innerList2.Count;
                for (int i = 0; i < cnt; i++)
                {
                    ((RibbonItem)innerList2[i]).Detach();
                }
                SyncClear();

                for (int i = 0; i < cnt; i++)
                {
                    ((RibbonItem)innerList2[i]).Dispose();
                }
            }
        }

        internal void SyncClear()
        {
            suspendList = true;
            Clear();
            suspendList = false;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ArrayList GetInnerList()
        {
            return InnerList;
        }

        #endregion

        #region Event

        /// <summary>
        /// Null or non-IRibbonItem values throw ArgumentNullException. Owner.IsValidItem is
        /// consulted only for unsuspended changes, because replayed clones already passed it on the
        /// original collection.
        /// </summary>
        protected override void OnValidate(Object value)
        {
            var item = value as IRibbonItem;
            if (item == null)
            {
                throw new ArgumentNullException("value");
            }

            if (!suspendList)
            {
                if (!Owner.IsValidItem(item, ListType))
                {
                    throw new ArgumentException(string.Format(Strings.MiscStrings.CollectionCantContainType, value.GetType().ToString()), "value");
                }
            }
        }

        /// <summary>
        /// OnInsertedItem runs before the owner is set. The element is inserted at the same index
        /// so the element list stays aligned with InnerList. Propagation, siting and the refresh
        /// follow only for unsuspended changes.
        /// </summary>
        protected override void OnInsertComplete(int index, Object value)
        {
            PreCollectionChanged();
            var item = (RibbonItem)value;
            this.OnInsertedItem(index, item);
            ((IRibbonItem)item).SetOwner(this.Owner, this);
            ElementList elements = Owner.GetElements(ListType);
            if (elements != null)
            {
                elements.Insert(index, item.XRibbonElement);
            }
            if (!suspendList)
            {
                // Each synchronized copy gets its own clone, inserted at the same index; a copy
                // whose clone is null receives nothing.
                SyncInsertComplete(index, item);
                AddRibbonItemToOwner(item);
                if (suspendUpdateCounter == 0)
                {
                    UpdateState();
                    PerformLayout();

                }
            }
            PostCollectionChanged();
        }

        /// <summary>
        /// QAT cleanup and OnRemovedItem run while the item still has its owner. The element is
        /// then removed at the index the list used.
        /// </summary>
        protected override void OnRemoveComplete(int index, Object value)
        {
            PreCollectionChanged();
            var item = (RibbonItem)value;
            RemoveItemFromQat(item);
            this.OnRemovedItem(index, item);
            ((IRibbonItem)item).SetOwner(null, null);
            ElementList elements = this.Owner.GetElements(this.ListType);
            if (elements != null)
            {
                elements.RemoveAt(index);
            }
            if (!suspendList)
            {
                // Copies are searched with IndexOf(item), which uses ArrayList equality. A copy
                // with no matching entry is left unchanged.
                SyncRemoveComplete(item);
                if (suspendUpdateCounter == 0)
                {
                    UpdateState();
                    PerformLayout();
                }
            }
            PostCollectionChanged();
        }

        /// <summary>
        /// A replacement refreshes with UpdateState only, without PerformLayout.
        /// </summary>
        protected override void OnSetComplete(int index, Object oldValue, Object newValue)
        {
            PreCollectionChanged();
            var oldItem = (RibbonItem)oldValue;
            RemoveItemFromQat(oldItem);
            this.OnRemovedItem(index, oldItem); ;
            ((IRibbonItem)oldItem).SetOwner(null, null);
            var newItem = (RibbonItem)newValue;
            this.OnInsertedItem(index, newItem);
            ((IRibbonItem)newItem).SetOwner(this.Owner, this);
            ElementList elements = Owner.GetElements(ListType);
            if (elements != null)
            {
                elements[index] = newItem.XRibbonElement;
            }
            if (!suspendList)
            {
                SyncSetComplete(oldItem, newItem);
                AddRibbonItemToOwner(newItem); 
                if (suspendUpdateCounter == 0)
                {
                    UpdateState();
                }
            }
            PostCollectionChanged();
        }

        /// <summary>
        /// Runs before CollectionBase empties InnerList and walks the items from last to first. For
        /// an unsuspended clear, the synchronized copies are cleared first and every item is
        /// removed from the QAT.
        /// </summary>
        protected override void OnClear()
        {
            var innerList = InnerList;
            if (!suspendList) { SyncClearBegin(); }
            for (int i = innerList.Count - 1; i >= 0; i--)
            {
                RibbonItem item = (RibbonItem)innerList[i];
                // In a replayed clear, an item with a single synchronized element is always
                // removed from the QAT. Otherwise the QAT entry is kept if any of its elements
                // reaches a C1Ribbon through its owner chain without passing a RibbonQat. For
                // example, with one element in the QAT and one in a group on the ribbon, the QAT
                // element continues, the group element climbs to the C1Ribbon and sets remove to
                // false, and the entry stays.
                bool remove = !suspendList || (item.SharedItem.SyncElements.Count == 1);
                if (!remove)
                {
                    foreach (XRibbonElement element in item.SharedItem.SyncElements)
                    {
                        remove = true;
                        IRibbonItem parent = element.RibbonItem.Owner;
                        if (parent != null)
                        {
                            if (parent is RibbonQat)
                            {
                                continue;
                            }
                            while (!(parent is C1Ribbon))
                            {
                                parent = parent.Owner;
                                if (parent is RibbonQat)
                                {
                                    parent = null;
                                    break;
                                }
                                if (parent == null)
                                {
                                    break;
                                }
                            }
                            if (parent != null)
                            {
                                remove = false;
                                break;
                            }
                        }
                    }
                }
                if (remove)
                {
                    RemoveItemFromQat(item);
                }

                // Owner hooks and owner clearing happen here. The element list is emptied later,
                // in OnClearComplete.
                OnRemovedItem(i, item);
                ((IRibbonItem)item).SetOwner(null, null);
            }
        }

        protected override void OnClearComplete()
        {
            PreCollectionChanged();
            // The owner's element list is cleared for every clear. The refresh runs only for
            // unsuspended clears with no pending BeginUpdate.
            ElementList elements = Owner.GetElements(ListType);
            if (elements != null)
            {
                elements.Clear();
            }
            if (!suspendList && suspendUpdateCounter == 0)
            {
                UpdateState();
                PerformLayout();
            }
            PostCollectionChanged();
        }

        /// <summary>
        /// An owner item fans out through SharedItem.SyncElements and an owner group through
        /// SharedGroup.SyncGroups, skipping itself. Each copy gets a separate clone.
        /// </summary>
        void SyncInsertComplete(int index, RibbonItem item)
        {
            var ownerItem = Owner as RibbonItem;
            if (ownerItem != null)
            {
                foreach (XRibbonElement element in ownerItem.SharedItem.SyncElements)
                {
                    var syncItem = ((RibbonItem)element.RibbonItem);
                    if (syncItem != ownerItem)
                    {
                        var newItem = item.GetCloneForCollection();
                        if (newItem != null)
                        {
                            syncItem.GetItems(ListType).SyncInsert(index, newItem);
                        }
                    }
                }
            }
            else
            {
                RibbonGroup ownerGroup = Owner as RibbonGroup;
                if (ownerGroup != null)
                {
                    foreach (XRibbonGroup element in ownerGroup.SharedGroup.SyncGroups)
                    {
                        var syncGroup = ((RibbonGroup)element.RibbonItem);
                        if (syncGroup != ownerGroup)
                        {
                            var newItem = item.GetCloneForCollection();
                            if (newItem != null)
                            {
                                syncGroup.Items.SyncInsert(index, newItem);
                            }
                        }
                    }
                }
            }
        }

        void SyncRemoveComplete(RibbonItem item)
        {
            var ownerItem = Owner as RibbonItem;
            if (ownerItem != null)
            {
                foreach (XRibbonElement element in ownerItem.SharedItem.SyncElements)
                {
                    var syncItem = ((RibbonItem)element.RibbonItem);
                    if (syncItem != ownerItem)
                    {
                        var syncCollection = syncItem.GetItems(ListType);
                        var indx = syncCollection.IndexOf(item);
                        if (indx >= 0)
                        {
                            syncCollection.SyncRemoveAt(indx);
                        }
                    }
                }
            }
            else
            {
                var ownerGroup = Owner as RibbonGroup;
                if (ownerGroup != null)
                {
                    foreach (XRibbonGroup element in ownerGroup.SharedGroup.SyncGroups)
                    {
                        var syncGroup = ((RibbonGroup)element.RibbonItem);
                        if (syncGroup != ownerGroup)
                        {
                            var syncCollection = syncGroup.Items;
                            var indx = syncCollection.IndexOf(item);
                            if (indx >= 0)
                            {
                                syncCollection.SyncRemoveAt(indx);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each copy looks up the old item by equality and replaces it with a fresh clone. A copy
        /// is skipped when the clone is null or the old item is not found there.
        /// </summary>
        void SyncSetComplete(RibbonItem oldItem, RibbonItem newItem)
        {
            var ownerItem = Owner as RibbonItem;
            if (ownerItem != null)
            {
                foreach (XRibbonElement element in ownerItem.SharedItem.SyncElements)
                {
                    var syncItem = ((RibbonItem)element.RibbonItem);
                    if (syncItem != ownerItem)
                    {
                        var newSyncItem = newItem.GetCloneForCollection();
                        var syncCollection = syncItem.GetItems(ListType);
                        var indx = syncCollection.IndexOf(oldItem);
                        if ((newSyncItem != null) && (indx >= 0))
                        {
                            syncCollection.SyncReplace(indx, newSyncItem);
                        }
                    }
                }
            }
            else
            {
                RibbonGroup ownerGroup = Owner as RibbonGroup;
                if (ownerGroup != null)
                {
                    foreach (XRibbonGroup element in ownerGroup.SharedGroup.SyncGroups)
                    {
                        var syncGroup = ((RibbonGroup)element.RibbonItem);
                        if (syncGroup != ownerGroup)
                        {
                            var newSyncItem = newItem.GetCloneForCollection();
                            var syncCollection = syncGroup.Items;
                            var indx = syncCollection.IndexOf(oldItem);
                            if ((newSyncItem != null) && (indx >= 0))
                            {
                                syncCollection.SyncReplace(indx, newSyncItem);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called from OnClear before anything here is removed. Each copy is cleared with
        /// suspendList set, so those clears do not call back into this method.
        /// </summary>
        void SyncClearBegin()
        {
            var ownerItem = Owner as RibbonItem;
            if (ownerItem != null)
            {
                foreach (XRibbonElement element in ownerItem.SharedItem.SyncElements)
                {
                    var syncItem = ((RibbonItem)element.RibbonItem);
                    if (syncItem != ownerItem)
                    {
                        syncItem.GetItems(ListType).SyncClear();
                    }
                }
            }
            else
            {
                RibbonGroup ownerGroup = Owner as RibbonGroup;
                if (ownerGroup != null)
                {
                    foreach (XRibbonGroup element in ownerGroup.SharedGroup.SyncGroups)
                    {
                        var syncGroup = ((RibbonGroup)element.RibbonItem);
                        if (syncGroup != ownerGroup)
                        {
                            syncGroup.Items.SyncClear();
                        }
                    }
                }
            }
        }

        #endregion

        #region IList members

        Object IList.this[int index]
        {
            get
            {
                return InnerList[index];
            }
            set
            {
                // Disposed values and values already present are ignored without notice. An owned
                // item is replaced by its clone, and a null clone also cancels the assignment.
                OnValidate(value);
                if (((RibbonItem)value).IsDisposed)
                    return;
                if (InnerList.Contains(value))
                    return;
                value = GetInsertItem(value);
                if (value == null)
                    return;
                Object oldValue = InnerList[index];
                OnSet(index, oldValue, value);
                InnerList[index] = value;
                OnSetComplete(index, oldValue, value);
            }
        }

        /// <summary>
        /// Returns -1 for a disposed item or a null clone, and the existing index for a duplicate.
        /// In those cases no hook runs.
        /// </summary>
        int IList.Add(Object value)
        {
            OnValidate(value);
            if (((RibbonItem)value).IsDisposed)
                return -1;
            int index = InnerList.IndexOf(value);
            if (index >= 0)
                return index;
            value = GetInsertItem(value);
            if (value == null)
                return -1;
            // OnInsert receives InnerList.Count, which is the index that InnerList.Add then
            // returns.
            OnInsert(InnerList.Count, value);
            index = InnerList.Add(value);
            OnInsertComplete(index, value);
            return index;
        }

        void IList.Insert(int index, Object value)
        {
            // Same guards as Add, but every rejection is ignored with no signal to the caller.
            OnValidate(value);
            if (((RibbonItem)value).IsDisposed)
                return;
            if (InnerList.Contains(value))
                return;
            value = GetInsertItem(value);
            if (value == null)
                return;
            OnInsert(index, value);
            InnerList.Insert(index, value);
            OnInsertComplete(index, value);
        }

        void IList.Remove(Object value)
        {
            // Validation runs first, so a null value throws even though removing an absent value
            // would otherwise do nothing.
            OnValidate(value);
            int index = InnerList.IndexOf(value);
            if (index >= 0)
            {
                value = InnerList[index];
                OnRemove(index, value);
                InnerList.RemoveAt(index);
                OnRemoveComplete(index, value);
            }
        }

        #endregion
    }
}
