/*
 * Base collection for ribbon items held by an IRibbonItem owner under one ItemListType. Every list
 * change keeps three things in step: the inner list, the owner's ElementList for the same type at
 * the same index, and the item lists of owner copies that share state, reached through
 * SharedItem.SyncElements for items or State.Groups for groups. The explicit IList members screen
 * each value and raise the CollectionBase hooks; the OnXxxComplete hooks set ownership, update
 * elements and call the Sync methods, which write to the copies through the WithoutSync variants
 * so the copies do not sync back. BeginUpdate and EndUpdate defer the layout refresh that
 * otherwise follows each change.
 */
#nullable disable
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;

public abstract class RibbonItemCollectionBase : CollectionBase, IList, ICollection, IEnumerable
{
    /// <summary>
    /// Nesting depth of BeginUpdate calls; while above zero, the change hooks skip
    /// UpdateRibbonLayout and ResetOwnerState.
    /// </summary>
    private int updateCount;
    /// <summary>
    /// True only inside the WithoutSync wrappers; it turns off the IsValidItem check, mirroring,
    /// component registration and layout refresh for that one operation, and narrows QAT removal in
    /// OnClear.
    /// </summary>
    private bool suppressSync;

    #region Constructors

    internal RibbonItemCollectionBase(IRibbonItem owner, ItemListType type)
    {
        this.Owner = owner;
        this.ListType = type;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Gets the group or item that owns the collection.
    /// </summary>
    /// <exclude/>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
    public IRibbonItem Owner { get; }

    /// <summary>
    /// Gets the collection list type.
    /// </summary>
    /// <exclude/>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
    public ItemListType ListType { get; }

    /// <summary>
    /// Gets or sets a value indicating whether the collection can hold qat items.
    /// </summary>
    /// <exclude/>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
    public bool HoldQatItems
    {
        get;
        set;
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Walks depth first, checking each item's Name before the items nested in it when it is a
    /// RibbonElementBase; the first match in that order is returned, or null.
    /// </summary>
    internal RibbonItem2 FindItemByName(string name)
    {
        foreach (RibbonItem2 item in this)
        {
            if (item.Name == name)
                return item;
            if (item is RibbonElementBase grp)
            {
                var subItem = grp.Items.FindItemByName(name);
                if (subItem != null)
                    return subItem;
            }
        }
        return null;
    }

    internal virtual void PropagateRibbonControl(IRibbonControl value)
    {
        var list = this.InnerList;
        for (int i = 0; i < list.Count; ++i)
            ((IRibbonItem)list[i]).RibbonControl = value;
    }

    internal void NotifyParentVisibleUpdated()
    {
        var list = this.InnerList;
        for (int i = 0; i < list.Count; ++i)
            ((IRibbonItem)list[i]).OnParentVisibleUpdated();
    }

    /// <summary>
    /// Resets drag state on each item's element and recurses into its Items, RightPaneItems and
    /// ExtraItems lists where they exist.
    /// </summary>
    internal void RefreshItemElements()
    {
        var list = this.InnerList;
        for (int i = 0; i < list.Count; ++i)
        {
            IRibbonItem item = (IRibbonItem)list[i];
            ((RibbonItem2)item).XRibbonElement.ResetDragState();
            RibbonItemCollectionBase items = item.GetItems(ItemListType.Items);
            if (items != null)
                items.RefreshItemElements();
            items = item.GetItems(ItemListType.RightPaneItems);
            if (items != null)
                items.RefreshItemElements();
            items = item.GetItems(ItemListType.ExtraItems);
            if (items != null)
                items.RefreshItemElements();
        }
    }

    public bool Contains(string name)
    {
        return this.FindItemByName(name) != null;
    }

    public void BeginUpdate()
    {
        this.updateCount++;
    }

    /// <summary>
    /// Example: two BeginUpdate calls give 2; the first EndUpdate lowers it to 1, the second sets 0
    /// and runs UpdateRibbonLayout once. With the count already 0 nothing happens. ResetOwnerState
    /// is not called here.
    /// </summary>
    public void EndUpdate()
    {
        if (this.updateCount > 1)
        {
            this.updateCount--;
            return;
        }
        if (this.updateCount != 0)
        {
            this.updateCount = 0;
            this.UpdateRibbonLayout();
        }
    }

    public bool Contains(RibbonItem2 item)
    {
        return this.InnerList.Contains(item);
    }

    public int IndexOf(RibbonItem2 item)
    {
        return this.InnerList.IndexOf(item);
    }

    /// <summary>
    /// Entries are object-typed, so == compares references; IndexOf(RibbonItem2) uses
    /// ArrayList.IndexOf, which calls Equals.
    /// </summary>
    public int IndexOfRef(RibbonItem2 item)
    {
        var list = this.InnerList;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == item)
                return i;
        }
        return -1;
    }

    public int Add(RibbonItem2 item)
    {
        return this.List.Add(item);
    }

    /// <summary>
    /// Adds to this list only: validation skips IsValidItem, and no mirroring, container
    /// registration or layout work follows.
    /// </summary>
    internal void AddWithoutSync(RibbonItem2 item)
    {
        this.suppressSync = true;
        this.List.Add(item);
        this.suppressSync = false;
    }

    public void Insert(int index, RibbonItem2 item)
    {
        this.List.Insert(index, item);
    }

    internal void InsertWithoutSync(int index, RibbonItem2 item)
    {
        this.suppressSync = true;
        this.List.Insert(index, item);
        this.suppressSync = false;
    }

    internal void SetWithoutSync(int index, RibbonItem2 item)
    {
        this.suppressSync = true;
        this.List[index] = item;
        this.suppressSync = false;
    }

    public void Remove(RibbonItem2 item)
    {
        this.List.Remove(item);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void RemoveRef(RibbonItem2 item)
    {
        var index = this.IndexOfRef(item);
        if (index >= 0)
            this.RemoveAt(index);
    }

    /// <summary>
    /// CollectionBase.RemoveAt still raises OnValidate and the remove hooks, here without sync.
    /// </summary>
    internal void RemoveAtWithoutSync(int index)
    {
        this.suppressSync = true;
        this.RemoveAt(index);
        this.suppressSync = false;
    }

    public void ClearAndDisposeItems()
    {
        if (this.Count > 0)
        {
            // Items are taken out of the QAT first, and only when the owner sits in a
            // RibbonControl2.
            if (this.Owner != null && this.Owner.RibbonControl is RibbonControl2)
            {
                ArrayList list = this.InnerList;
                for (int i = 0; i < list.Count; i++)
                    this.RemoveItemFromQat((RibbonItem2)list[i]);
            }
            if (this.Owner is RibbonItem2)
            {
                // The clear is applied directly to the same-type list of every sync element, so
                // each shared copy is emptied and disposed through ClearAndDisposeItemsDirect.
                foreach (XRibbonElement element in ((RibbonItem2)this.Owner).SharedItem.SyncElements)
                    ((RibbonItem2)element.RibbonItem).GetItems(this.ListType).ClearAndDisposeItemsDirect();
            }
            else if (this.Owner is RibbonGroup2)
            {
                foreach (XRibbonGroup element in ((RibbonGroup2)this.Owner).State.Groups)
                    ((RibbonGroup2)element.RibbonItem).Items.ClearAndDisposeItemsDirect();
            }
            else
            {
                this.ClearAndDisposeItemsDirect();
            }
            // One refresh covers the whole clear, skipped while an update is open.
            if (this.updateCount == 0)
            {
                this.UpdateRibbonLayout();
                this.ResetOwnerState();
            }
        }
    }

    public void ClearAndDisposeItemsDirect()
    {
        if (this.Count > 0)
        {
            // The copy survives ClearWithoutSync; items are detached first, removed without
            // mirroring, and disposed last.
            var items = (ArrayList)this.InnerList.Clone();
            for (int i = 0; i < items.Count; i++)
                ((RibbonItem2)items[i]).Detach();

            this.ClearWithoutSync();

            for (int i = 0; i < items.Count; i++)
                ((RibbonItem2)items[i]).Dispose();
        }
    }

    internal void ClearWithoutSync()
    {
        this.suppressSync = true;
        this.Clear();
        this.suppressSync = false;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public ArrayList GetInnerList()
    {
        return base.InnerList;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public virtual void RemoveItemFromQat(RibbonItem2 item)
    {
        // With HoldQatItems set the item stays in the QAT; otherwise it is removed when the item's
        // RibbonControl is a RibbonControl2.
        if (this.HoldQatItems)
            return;
        var ribbon = ((IRibbonItem)item).RibbonControl as RibbonControl2;
        if (ribbon != null)
            RibbonHelpers.RemoveItemFromQatAndMenu(ribbon.Qat, item);
    }

    internal virtual void OnItemInserting(int index, RibbonItem2 value)
    {

    }

    internal virtual void OnItemRemoving(int index, RibbonItem2 value)
    {

    }

    internal virtual void RegisterComponent(RibbonItem2 item)
    {
        // Only unsited items, outside owner initialization, join the owner's container, named by
        // MakeUniqueName from item.ID.
        if (item.Site == null && !this.Owner.Initializing)
        {
            var container = this.Owner.Container;
            if (container != null)
                container.Add(item, DisplayHelpers.MakeUniqueName(container, item.ID));
        }
    }

    internal virtual object CloneIfOwned(object itemToAdd)
    {
        // An item already owned is not taken over; its Clone is added instead, and a null clone
        // makes the IList members drop the change.
        if (((IRibbonItem)itemToAdd).Owner != null)
            return ((RibbonItem2)itemToAdd).Clone();
        return itemToAdd;
    }

    internal virtual void BeforeListChange()
    {

    }

    internal virtual void AfterListChange()
    {

    }

    #region Overrides...List

    internal virtual void ResetOwnerState()
    {
        DropDownBase menu = this.Owner as DropDownBase;
        if (menu != null && menu is ComboBoxCore)
        {
            menu.DroppedDown = false;
        }
        BottomToolBarControl owner = this.Owner as BottomToolBarControl;
        if (owner != null)
        {
            owner.XRibbonElement.StyleSettings?.UpdateBottomToolBarVisibility();
        }
    }

    internal virtual void UpdateRibbonLayout()
    {
        // ToggleGroupItem and ToolBarItem owners are stepped over, in that order, to reach a
        // possible RibbonGroup2, whose size cache is cleared only when it is visible.
        IRibbonItem syncItem = this.Owner;
        if (syncItem is ToggleGroupItem)
            syncItem = syncItem.Owner;
        if (syncItem is ToolBarItem)
            syncItem = syncItem.Owner;
        RibbonGroup2 group = syncItem as RibbonGroup2;
        if (group != null && syncItem.Visible)
            group.XRibbonGroup?.ClearSizeCache();
        DropDownBase cItem = this.Owner as DropDownBase;
        if (cItem != null)
        {
            // For a combo box's Items list, every RibbonComboBoxItem among the shared sync
            // elements gets ItemsLoaded = false; DropDownBase owners get no ribbon Update call.
            if (this.ListType == ItemListType.Items && cItem is ComboBoxCore && cItem.SharedItem != null)
            {
                foreach (XRibbonElement element in cItem.SharedItem.SyncElements)
                {
                    RibbonComboBoxItem xComboBox = element as RibbonComboBoxItem;
                    if (xComboBox != null)
                    {
                        xComboBox.ItemsLoaded = false;
                    }
                }
            }
        }
        else
        {
            // Other owners trigger Update(true, true) only when they have a ribbon control and a
            // visible element.
            IRibbonControl ribbonControl = this.Owner.RibbonControl;
            Element thisElement = this.Owner.ThisElement;
            if (ribbonControl != null && thisElement != null && thisElement.IsVisible)
                ribbonControl.Update(true, true);
        }
    }

    protected override void OnValidate(object value)
    {
        // Anything that is not an IRibbonItem, null included, raises ArgumentNullException.
        if (!(value is IRibbonItem item))
            throw new ArgumentNullException("value");
        // The owner's IsValidItem check for this list type is skipped for WithoutSync changes.
        if (!this.suppressSync && !this.Owner.IsValidItem(item, this.ListType))
            throw new ArgumentException(string.Format(Strings.MiscStrings.CollectionCantContainType, value.GetType().ToString()), "value");
    }


    protected override void OnInsertComplete(int index, object value)
    {
        this.BeforeListChange();
        RibbonItem2 item = (RibbonItem2)value;
        this.OnItemInserting(index, item);
        ((IRibbonItem)item).SetOwner(this.Owner, this);
        // The element goes to the same index in the owner's element list, keeping it parallel to
        // InnerList; a null list for this type is skipped.
        ElementList elementList = this.Owner.GetElements(this.ListType);
        if (elementList != null)
            elementList.Insert(index, item.XRibbonElement);
        // Mirroring, registration and refresh happen only for a direct change; the copies
        // receiving SyncInsert use InsertWithoutSync and stop here.
        if (!this.suppressSync)
        {
            this.SyncInsert(index, item);
            this.RegisterComponent(item);
            if (this.updateCount == 0)
            {
                this.UpdateRibbonLayout();
                this.ResetOwnerState();
            }
        }
        this.AfterListChange();
    }

    protected override void OnRemoveComplete(int index, object value)
    {
        this.BeforeListChange();
        RibbonItem2 item = (RibbonItem2)value;
        // QAT removal and OnItemRemoving run before the item loses its owner.
        RemoveItemFromQat(item);
        this.OnItemRemoving(index, item);
        ((IRibbonItem)item).SetOwner(null, null);
        ElementList elementList = this.Owner.GetElements(this.ListType);
        if (elementList != null)
            elementList.RemoveAt(index);
        if (!this.suppressSync)
        {
            this.SyncRemove(item);
            if (this.updateCount == 0)
            {
                this.UpdateRibbonLayout();
                this.ResetOwnerState();
            }
        }
        this.AfterListChange();
    }

    protected override void OnSetComplete(int index, object oldValue, object newValue)
    {
        this.BeforeListChange();
        RibbonItem2 oldItem = (RibbonItem2)oldValue;
        RemoveItemFromQat(oldItem);
        this.OnItemRemoving(index, oldItem);
        ((IRibbonItem)oldItem).SetOwner(null, null);
        RibbonItem2 item = (RibbonItem2)newValue;
        this.OnItemInserting(index, item);
        ((IRibbonItem)item).SetOwner(this.Owner, this);
        ElementList elementList = this.Owner.GetElements(this.ListType);
        if (elementList != null)
            elementList[index] = item.XRibbonElement;
        if (!this.suppressSync)
        {
            this.SyncReplace(oldItem, item);
            this.RegisterComponent(item);
            // A set refreshes the layout but, unlike insert and remove, does not call
            // ResetOwnerState.
            if (this.updateCount == 0)
                this.UpdateRibbonLayout();
        }
        this.AfterListChange();
    }

    protected override void OnClear()
    {
        ArrayList list = this.InnerList;
        // OnClear runs before CollectionBase empties InnerList, so copies are cleared first and
        // the items here are still readable.
        if (!this.suppressSync)
            this.SyncClear();
        // Each item is handed to OnItemRemoving with its current index i.
        for (int i = list.Count - 1; i >= 0; --i)
        {
            RibbonItem2 item = (RibbonItem2)list[i];
            // A direct clear, or an item with one sync element, always removes from the QAT. For a
            // WithoutSync clear of a shared item, the scan below keeps the QAT entry if any sync
            // element's owner chain reaches a RibbonControl2 without passing a RibbonQat2; e.g. a
            // chain group, tab, RibbonControl2 keeps it, while an element owned directly by a
            // RibbonQat2 is skipped.
            bool removeFromQat = !this.suppressSync || item.SharedItem.SyncElements.Count == 1;
            if (!removeFromQat)
            {
                foreach (XRibbonElement element in item.SharedItem.SyncElements)
                {
                    removeFromQat = true;
                    IRibbonItem owner = element.RibbonItem.Owner;
                    if (owner == null || owner is RibbonQat2)
                        continue;
                    while (owner != null && !(owner is RibbonControl2))
                    {
                        owner = owner.Owner;
                        if (owner is RibbonQat2)
                            owner = null;
                    }
                    if (owner != null)
                    {
                        removeFromQat = false;
                        break;
                    }
                }
            }
            if (removeFromQat)
                RemoveItemFromQat(item);
            this.OnItemRemoving(i, item);
            ((IRibbonItem)item).SetOwner(null, null);
        }
    }

    protected override void OnClearComplete()
    {
        this.BeforeListChange();
        ElementList elementList = this.Owner.GetElements(this.ListType);
        if (elementList != null)
            elementList.Clear();
        // The element list is cleared even for WithoutSync clears; the refresh is skipped then and
        // during an update.
        if (!this.suppressSync && this.updateCount == 0)
        {
            this.UpdateRibbonLayout();
            this.ResetOwnerState();
        }
        this.AfterListChange();
    }

    #endregion Overrides...List

    #region Synchronization

    /// <summary>
    /// Each shared copy other than the owner gets its own Clone at the same index, inserted without
    /// sync so the copies do not call back into each other; a null clone leaves that copy
    /// unchanged.
    /// </summary>
    private void SyncInsert(int index, RibbonItem2 item)
    {
        RibbonItem2 ownerItem = this.Owner as RibbonItem2;
        if (ownerItem != null)
        {
            foreach (XRibbonElement element in ownerItem.SharedItem.SyncElements)
            {
                RibbonItem2 syncItem = (RibbonItem2)element.RibbonItem;
                if (!ReferenceEquals(syncItem, ownerItem))
                {
                    RibbonItem2 clone = item.Clone();
                    if (clone != null)
                        syncItem.GetItems(this.ListType).InsertWithoutSync(index, clone);
                }
            }
            return;
        }
        RibbonGroup2 ownerGroup = this.Owner as RibbonGroup2;
        if (ownerGroup != null)
        {
            // Group owners mirror through State.Groups in the same way.
            foreach (XRibbonGroup element in ownerGroup.State.Groups)
            {
                RibbonGroup2 syncGroup = (RibbonGroup2)element.RibbonItem;
                if (!ReferenceEquals(syncGroup, ownerGroup))
                {
                    RibbonItem2 clone = item.Clone();
                    if (clone != null)
                        syncGroup.Items.InsertWithoutSync(index, clone);
                }
            }
        }
    }

    private void SyncRemove(RibbonItem2 item)
    {
        RibbonItem2 ownerItem = this.Owner as RibbonItem2;
        if (ownerItem != null)
        {
            foreach (XRibbonElement element in ownerItem.SharedItem.SyncElements)
            {
                RibbonItem2 syncItem = (RibbonItem2)element.RibbonItem;
                if (!ReferenceEquals(syncItem, ownerItem))
                {
                    RibbonItemCollectionBase items = syncItem.GetItems(this.ListType);
                    // The copy's entry is found with ArrayList.IndexOf on the removed item; a copy
                    // holding no matching entry is left as is.
                    int index = items.IndexOf(item);
                    if (index >= 0)
                        items.RemoveAtWithoutSync(index);
                }
            }
            return;
        }
        RibbonGroup2 ownerGroup = this.Owner as RibbonGroup2;
        if (ownerGroup != null)
        {
            foreach (XRibbonGroup element in ownerGroup.State.Groups)
            {
                RibbonGroup2 syncGroup = (RibbonGroup2)element.RibbonItem;
                if (!ReferenceEquals(syncGroup, ownerGroup))
                {
                    RibbonItemCollectionBase items = syncGroup.Items;
                    int index = items.IndexOf(item);
                    if (index >= 0)
                        items.RemoveAtWithoutSync(index);
                }
            }
        }
    }

    private void SyncReplace(RibbonItem2 oldItem, RibbonItem2 newItem)
    {
        RibbonItem2 ownerItem = this.Owner as RibbonItem2;
        if (ownerItem != null)
        {
            foreach (XRibbonElement element in ownerItem.SharedItem.SyncElements)
            {
                RibbonItem2 syncItem = (RibbonItem2)element.RibbonItem;
                if (!ReferenceEquals(syncItem, ownerItem))
                {
                    RibbonItem2 clone = newItem.Clone();
                    RibbonItemCollectionBase items = syncItem.GetItems(this.ListType);
                    int index = items.IndexOf(oldItem);
                    // Replacement happens only when a clone exists and the old item is found in
                    // that copy.
                    if (clone != null && index >= 0)
                        items.SetWithoutSync(index, clone);
                }
            }
            return;
        }
        RibbonGroup2 ownerGroup = this.Owner as RibbonGroup2;
        if (ownerGroup != null)
        {
            foreach (XRibbonGroup element in ownerGroup.State.Groups)
            {
                RibbonGroup2 syncGroup = (RibbonGroup2)element.RibbonItem;
                if (!ReferenceEquals(syncGroup, ownerGroup))
                {
                    RibbonItem2 clone = newItem.Clone();
                    RibbonItemCollectionBase items = syncGroup.Items;
                    int index = items.IndexOf(oldItem);
                    if (clone != null && index >= 0)
                        items.SetWithoutSync(index, clone);
                }
            }
        }
    }

    private void SyncClear()
    {
        RibbonItem2 ownerItem = this.Owner as RibbonItem2;
        if (ownerItem != null)
        {
            foreach (XRibbonElement element in ownerItem.SharedItem.SyncElements)
            {
                RibbonItem2 syncItem = (RibbonItem2)element.RibbonItem;
                // Copies are emptied with ClearWithoutSync, whose OnClear applies the narrowed QAT
                // rule.
                if (!ReferenceEquals(syncItem, ownerItem))
                    syncItem.GetItems(this.ListType).ClearWithoutSync();
            }
            return;
        }
        RibbonGroup2 ownerGroup = this.Owner as RibbonGroup2;
        if (ownerGroup != null)
        {
            foreach (XRibbonGroup element in ownerGroup.State.Groups)
            {
                RibbonGroup2 syncGroup = (RibbonGroup2)element.RibbonItem;
                if (!ReferenceEquals(syncGroup, ownerGroup))
                    syncGroup.Items.ClearWithoutSync();
            }
        }
    }

    #endregion Synchronization

    #region IList

    object IList.this[int index]
    {
        get { return this.InnerList[index]; }
        set
        {
            this.OnValidate(value);
            // A disposed value or one already in the list makes the set a no-op.
            if (((RibbonItem2)value).IsDisposed)
                return;
            if (this.InnerList.Contains(value))
                return;
            value = this.CloneIfOwned(value);
            if (value == null)
                return;
            object oldValue = this.InnerList[index];
            this.OnSet(index, oldValue, value);
            this.InnerList[index] = value;
            this.OnSetComplete(index, oldValue, value);
        }
    }

    int IList.Add(object value)
    {
        this.OnValidate(value);
        if (((RibbonItem2)value).IsDisposed)
            return -1;
        // Adding a value already present returns its index without change; a disposed value
        // returns -1.
        int index = this.InnerList.IndexOf(value);
        if (index >= 0)
            return index;
        value = this.CloneIfOwned(value);
        if (value == null)
            return -1;
        // Hooks are raised by hand in CollectionBase order around the raw ArrayList change.
        this.OnInsert(this.InnerList.Count, value);
        index = this.InnerList.Add(value);
        this.OnInsertComplete(index, value);
        return index;
    }

    void IList.Insert(int index, object value)
    {
        this.OnValidate(value);
        if (((RibbonItem2)value).IsDisposed)
            return;
        if (this.InnerList.Contains(value))
            return;
        value = this.CloneIfOwned(value);
        if (value == null)
            return;
        this.OnInsert(index, value);
        this.InnerList.Insert(index, value);
        this.OnInsertComplete(index, value);
    }

    void IList.Remove(object value)
    {
        this.OnValidate(value);

        int index = this.InnerList.IndexOf(value);
        if (index >= 0)
        {
            // The stored instance is passed to the hooks, since IndexOf may match an equal but
            // different object.
            value = this.InnerList[index];
            this.OnRemove(index, value);
            this.InnerList.RemoveAt(index);
            this.OnRemoveComplete(index, value);
        }
    }

    #endregion IList

    #endregion Methods
}
