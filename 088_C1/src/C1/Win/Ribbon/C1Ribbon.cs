using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon.Design;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    #region RibbonQat

    /// <summary>
    /// Represents the collection of items that are displayed on the Quick Access Toolbar (QAT).
    /// </summary>
    [ListBindable(false)]
    public class RibbonQatItemCollection : RibbonItemCollection
    {
        private RibbonQat _qat;
        private PropertyDescriptor _holderPropDesc;
        private PropertyDescriptor _linksPropDesc;
        private RibbonQatLinkCollection _innerQatLinkCollection;

        // On removal, RibbonItem which was in collection is disposed.
        // So we save removed items and dispose them after OnClearComplete method.
        private ArrayList _removedItemsList;

        // Set while the layout of the ribbon is suspended by SuppressResumeLayout().
        private bool _layoutSuspended;

        // Suppresses synchronization of item changes with the links.
        private bool _holdQatItems;
        // Set while the collection is cleared on behalf of the links; holder items are left untouched then.
        private bool _holdClearing;

        internal RibbonQatItemCollection(IRibbonItem owner, ItemListType type)
            : base(owner, type)
        {
            _qat = (RibbonQat)Owner;
        }

        internal bool HoldingQatItems
        {
            get { return _holdQatItems; }
            set { _holdQatItems = value; }
        }

        internal bool HoldClearing
        {
            get { return _holdClearing; }
            set { _holdClearing = value; }
        }

        /// <summary>
        /// Determines whether the collection contains a button for the specified group.
        /// </summary>
        /// <param name="group">The group to locate.</param>
        public bool Contains(RibbonGroup group)
        {
            return IndexOf(group) >= 0;
        }

        /// <summary>
        /// Returns the zero-based index of the button for the specified group, or -1 if there is none.
        /// </summary>
        /// <param name="group">The group to locate.</param>
        public int IndexOf(RibbonGroup group)
        {
            ArrayList list = InnerList;

            for (int i = 0; i < list.Count; i++)
            {
                RibbonQatGroupButton button = list[i] as RibbonQatGroupButton;

                // Buttons are matched by the group's shared element, not by reference, so a
                // different group object that shares the same element also matches.
                if (button != null && (object)button.InnerGroup.XGroup == (object)group.XGroup)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Creates a button for the specified group and adds it to the end of the collection.
        /// </summary>
        /// <param name="group">The group to add.</param>
        /// <returns>The button that represents the group.</returns>
        public RibbonQatGroupButton Add(RibbonGroup group)
        {
            RibbonQatGroupButton button = new RibbonQatGroupButton(group);
            List.Add(button);
            return button;
        }

        /// <summary>
        /// Creates a button for the specified group and inserts it at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index where the button should be inserted.</param>
        /// <param name="group">The group to insert.</param>
        public void Insert(int index, RibbonGroup group)
        {
            List.Insert(index, new RibbonQatGroupButton(group));
        }

        /// <summary>
        /// Removes the button for the specified group from the collection.
        /// </summary>
        /// <param name="group">The group to remove.</param>
        public void Remove(RibbonGroup group)
        {
            int index = IndexOf(group);

            if (index >= 0)
                RemoveAt(index);
        }

        // Clear inner collection with holding events and reset flags.
        internal void HoldedClear()
        {
            bool holdQatItemsSaved = HoldingQatItems;
            bool holdClearingSaved = HoldClearing;

            HoldingQatItems = true;
            HoldClearing = true;
            ClearAndDisposeItemsDirect();

            HoldingQatItems = holdQatItemsSaved;
            HoldClearing = holdClearingSaved;
        }
 
        internal override void ClearAndDispose()
        {
            // Only the main item list hides the qat items before clearing; the menu list skips
            // this.
            if (ListType == ItemListType.Items)
                _qat.UpdateQatItemsVisibility(false);
            
            base.ClearAndDispose();
        }

        internal override void InitListType(IRibbonControl control)
        {
            // Property descriptors are looked up once, so designer Changing/Changed calls name the
            // exact property edited: the holder on the ribbon, and ItemLinks or HotItemLinks on
            // the qat depending on the list type.
            _holderPropDesc = TypeDescriptor.GetProperties(control)["QatItemsHolder"];

            if (ListType == ItemListType.Items)
            {
                _linksPropDesc = TypeDescriptor.GetProperties(_qat)["ItemLinks"];
                _innerQatLinkCollection = _qat.ItemLinks;
            }
            else
            {
                _linksPropDesc = TypeDescriptor.GetProperties(_qat)["HotItemLinks"];
                _innerQatLinkCollection = _qat.HotItemLinks;
            }

            base.InitListType(control);
        }

        internal override object ConvertValue(object value)
        {
            if (value is RibbonQatGroupButton)
                return value;

            RibbonItem item = (RibbonItem)value;

            // During initialization, or when the item already has an owner, only a shared copy
            // goes on the qat, so the original keeps its owner.
            if (((IRibbonItem)_qat).Initializing || ((IRibbonItem)item).Owner != null)
                return item.GetSharedItem();

            // While the links clear this collection, items are neither placed in the holder nor
            // turned into shared copies; they are stored as given.
            if (!_holdClearing)
            {
                // The item is not placed anywhere else yet: keep it in the holder and use a shared copy on the qat.
                if (item.SharedItem.SyncElements.Count == 1) // Only one element in the shared item: Qat one.
                {
                    IRibbonClientDesigner surface = ((IRibbonControl)_qat.Ribbon).ClientDesigner;

                    // Without a designer surface the holder is changed directly; during an undo it
                    // is not touched, because undo restores the holder itself.
                    if (surface == null)
                    {
                        _qat.Ribbon.QatItemsHolder.Add(item);
                    }
                    else if (!surface.UndoInProgress)
                    {
                        // A refused designer change returns null instead of the item, so the
                        // insert stores no item.
                        if (!surface.Changing(_qat.Ribbon, _holderPropDesc))
                            return null;

                        _qat.Ribbon.QatItemsHolder.Add(item);
                        surface.Changed(_qat.Ribbon, _holderPropDesc);
                    }

                    item = item.GetSharedItem();
                }
            }

            return item;
        }

        internal override void SuppressResumeLayout()
        {
            if (ListType == ItemListType.Items)
            {
                C1Ribbon ribbon = _qat.Ribbon;

                // A null ribbon means a designer initialization; updates are suspended only when
                // the ribbon allows it, and the flag records it so ResumeLayout ends exactly one
                // update.
                if (ribbon != null && // Not a designer initialization.
                    !ribbon.Initializing &&
                    ribbon.IsResumeLayoutSuppressible)
                {
                    ribbon.RootElement.SuspendUpdate();
                    ribbon.BeginUpdate();
                    _layoutSuspended = true;
                }
            }
        }

        internal override void ResumeLayout()
        {
            if (_layoutSuspended)
            {
                // The flag is cleared before EndUpdate, so a second ResumeLayout does nothing.
                _layoutSuspended = false;
                _qat.Ribbon.EndUpdate();
            }
        }

        /// <summary>
        /// This method is not used for class RibbonQatItemCollection.
        /// </summary>
        /// <param name="item">RibbonItem</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RemoveItemFromQat(RibbonItem item)
        {
        }

        internal override void OnInsert(int index, RibbonItem value)
        {
            // Don't add items to links when the change comes from the links.
            if (!HoldingQatItems)
            {
                // Find the component placed outside the qat which is linked by the new item.
                Component linkItem = null;

                // A group button links to the first group element whose owner is not another group
                // button. Any other item links to the first sync element whose owner is not the
                // qat. linkItem stays null if none is found.
                if (value is RibbonQatGroupButton)
                {
                    foreach (XRibbonGroup element in ((RibbonQatGroupButton)value).InnerGroup.XGroup.Children)
                    {
                        IRibbonItem groupOwner = element.RibbonItem.Owner;

                        if (groupOwner != null && !(groupOwner is RibbonQatGroupButton))
                        {
                            linkItem = (Component)element.RibbonItem;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (XRibbonElement element in value.SharedItem.SyncElements)
                    {
                        IRibbonItem itemOwner = element.RibbonItem.Owner;

                        if (itemOwner != null && !(itemOwner is RibbonQat))
                        {
                            linkItem = (Component)element.RibbonItem;
                            break;
                        }
                    }
                }

                // Insert component to links.
                IRibbonClientDesigner surface = null;

                if (_qat.RibbonControl != null)
                    surface = _qat.RibbonControl.ClientDesigner;

                // The links' hold flag is set so that their insert handler doesn't insert back
                // into this collection; the saved value is restored on every path, including a
                // refused change.
                bool itemsHoldSaved = _innerQatLinkCollection.HoldQatItems;
                _innerQatLinkCollection.HoldQatItems = true;

                if (surface == null)
                {
                    _innerQatLinkCollection.Insert(index, linkItem);
                }
                else
                {
                    // If the designer refuses the change, the new item is disposed and no event is
                    // raised.
                    if (!surface.Changing(_qat, _linksPropDesc))
                    {
                        value.Dispose();
                        _innerQatLinkCollection.HoldQatItems = itemsHoldSaved;
                        return;
                    }

                    _innerQatLinkCollection.Insert(index, linkItem);
                    surface.Changed(_qat, _linksPropDesc);
                }

                _innerQatLinkCollection.HoldQatItems = itemsHoldSaved;
                // The event is raised even when no linked component was found; linkItem can be
                // null here.
                _qat.OnQatItemsChanged(new QatItemsChangedEventArgs(QatItemAction.ItemAdded, linkItem));
            }
        }

        internal override void OnRemove(int index, RibbonItem value)
        {
            // Check for the container (IRibbonControl), it can be null (for example, in BeginInit / EndInit).  
            IRibbonClientDesigner surface = null;

            if (_qat.RibbonControl != null)
                surface = _qat.RibbonControl.ClientDesigner;

            if (!HoldingQatItems)
            {
                // Remove component from links.
                bool itemsHoldSaved = _innerQatLinkCollection.HoldQatItems;
                _innerQatLinkCollection.HoldQatItems = true;

                if (surface == null)
                {
                    _innerQatLinkCollection.RemoveAt(index);
                }
                else
                {
                    // A refused change returns before the link removal and the holder cleanup. The
                    // removed item is still disposed later in OnRemoveComplete.
                    if (!surface.Changing(_qat, _linksPropDesc))
                    {
                        _innerQatLinkCollection.HoldQatItems = itemsHoldSaved;
                        return;
                    }

                    _innerQatLinkCollection.RemoveAt(index);
                    surface.Changed(_qat, _linksPropDesc);
                }

                _innerQatLinkCollection.HoldQatItems = itemsHoldSaved;

                // Find the linked component to report it in the event.
                Component linkItem = null;

                if (value is RibbonQatGroupButton)
                {
                    foreach (XRibbonGroup element in ((RibbonQatGroupButton)value).InnerGroup.XGroup.Children)
                    {
                        IRibbonItem groupOwner = element.RibbonItem.Owner;

                        if (groupOwner != null && !(groupOwner is RibbonQatGroupButton))
                        {
                            linkItem = (Component)element.RibbonItem;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (XRibbonElement element in value.SharedItem.SyncElements)
                    {
                        IRibbonItem itemOwner = element.RibbonItem.Owner;

                        if (itemOwner != null && !(itemOwner is RibbonQat))
                        {
                            linkItem = (Component)element.RibbonItem;
                            break;
                        }
                    }
                }

                if (linkItem != null)
                {
                    _qat.OnQatItemsChanged(new QatItemsChangedEventArgs(QatItemAction.ItemRemoved, linkItem));
                }
            }

            // Remove component from holder only if item is detached from qat and all synchronized items.
            if (!_holdClearing)
            {
                if (!(value is RibbonQatGroupButton))
                {
                    bool attached = false;
                    RibbonItem otherItem = null;

                    foreach (XRibbonElement element in value.SharedItem.SyncElements)
                    {
                        IRibbonItem item = element.RibbonItem;

                        if (item != value)
                        {
                            // An element owned by the ribbon control is taken to be the holder
                            // copy. Any other owner counts as another qat placement.
                            if (item.Owner == _qat.RibbonControl)
                            {
                                // Another container is in ribbon, get it.
                                otherItem = (RibbonItem)item;
                            }
                            else
                            {
                                // Another container is in qat, remove will be done from it.
                                attached = true;
                                break;
                            }
                        }
                    }

                    if (!attached && otherItem != null)
                    {
                        RibbonItemCollection holder = _qat.Ribbon.QatItemsHolder;

                        if (surface == null)
                        {
                            // Hold add/remove event because we are here already.
                            holder.HoldQatItems = true;
                            holder.Remove(otherItem);
                            holder.HoldQatItems = false;
                        }
                        else
                        {
                            // A refused holder change leaves the holder copy in place and
                            // undisposed.
                            if (!surface.Changing(_qat.Ribbon, _holderPropDesc))
                                return;

                            // Hold add/remove event because we are here already.
                            holder.HoldQatItems = true;
                            holder.Remove(otherItem);
                            holder.HoldQatItems = false;
                            surface.Changed(_qat.Ribbon, _holderPropDesc);
                        }

                        // The holder copy is disposed only after it has left the holder.
                        otherItem.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Disposes group components when it's removed from collection.
        /// </summary>
        /// <param name="index">Index of group to remove.</param>
        /// <param name="value">The group.</param>
        protected override void OnRemoveComplete(int index, object value)
        {
            // Removing an item disposes it; callers must not reuse a removed item.
            base.OnRemoveComplete(index, value);
            ((RibbonItem)value).Dispose();
        }

        /// <summary>
        /// Disposes old group when new group is inserted to its place.
        /// </summary>
        /// <param name="index">Index of group  to replace.</param>
        /// <param name="oldValue">Old group.</param>
        /// <param name="newValue">New group.</param>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);

            // Assigning the same item to its own slot must not dispose it.
            if (oldValue != newValue)
                ((RibbonItem)oldValue).Dispose();
        }

        /// <summary>
        /// Save removed items for future disposal and detach them from logic if needed.
        /// </summary>
        protected override void OnClear()
        {
            // CollectionBase reports no per-item removal on Clear, so the items are copied here
            // and disposed in OnClearComplete. When the change comes from the links, they are also
            // detached first.
            if (InnerList.Count > 0)
            {
                _removedItemsList = (ArrayList)InnerList.Clone();

                if (HoldingQatItems)
                {
                    for (int i = 0; i < _removedItemsList.Count; i++)
                    {
                        ((RibbonItem)_removedItemsList[i]).Detach();
                    }
                }
            }

            base.OnClear(); // inner.Clear()
        }

        /// <summary>
        /// Dispose removed items, because we weren't notified about removal in OnRemoveComplete().
        /// </summary>
        protected override void OnClearComplete()
        {
            base.OnClearComplete();

            // Dispose removed items.
            if (_removedItemsList != null)
            {
                ArrayList list = _removedItemsList;
                // The field is reset before disposing, so a clear triggered during disposal starts
                // from an empty list.
                _removedItemsList = null;

                for (int i = 0; i < list.Count; i++)
                {
                    ((RibbonItem)list[i]).Dispose();
                }
            }
        }

        /// <summary>
        /// RibbonQatItemCollection doesn't use this method.
        /// </summary>
        /// <param name="item">RibbonItem</param>
        internal override void InternalAdd(RibbonItem item)
        {
        }
    }

    /// <summary>
    /// Represents a collection of links to items placed on Quick Access Toolbar (QAT)
    /// </summary>
    public class RibbonQatLinkCollection : CollectionBase
    {
        private RibbonQat _qat;
        private ItemListType _type;
        private bool _itemsHold;

        internal RibbonQatLinkCollection(RibbonQat qat, ItemListType type)
        {
            _qat = qat;
            _type = type;
        }

        /// <summary>
        /// Clears the inner list directly, so no handler runs and the items collection is not
        /// touched.
        /// </summary>
        internal void Init()
        {
            InnerList.Clear();
        }

        /// <summary>
        /// Gets or sets component placed on Quick Access Toolbar (QAT)
        /// </summary>
        public Component this[int index]
        {
            get
            {
                return (Component)InnerList[index];
            }
            set
            {
                List[index] = value;
            }
        }

        internal bool HoldQatItems
        {
            get { return _itemsHold; }
            set { _itemsHold = value; }
        }

        /// <summary>
        /// Adds a component to be placed on Quick Access Toolbar (QAT)
        /// </summary>
        /// <param name="item">Component being added to the collection.</param>
        /// <returns>The index value of the newly added element.</returns>
        public int Add(Component item)
        {
            return List.Add(item);
        }

        /// <summary>
        /// Inserts a component into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index where item should be inserted.</param>
        /// <param name="item">Component to insert.</param>
        public void Insert(int index, Component item)
        {
            List.Insert(index, item);
        }

        /// <summary>
        /// Sorts the items in the collection, using the specified comparer.
        /// </summary>
        /// <param name="comparer">The IComparer implementation to use when comparing elements.</param>
        public void Sort(IComparer comparer)
        {
            // Sorting the inner list raises no change notifications; the qat items are not
            // reordered to match.
            InnerList.Sort(comparer);
        }

        /// <summary>
        /// Validates value before it is inserted to the collection.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        protected override void OnValidate(object value)
        {
            IRibbonItem item = value as IRibbonItem;

            if (item == null)
                throw new ArgumentNullException("value");

            // Items the qat rejects for this list type are refused before any change, keeping both
            // lists aligned.
            if (!_qat.IsValidItem(item, _type))
                throw new ArgumentException(
                    string.Format(Strings.MiscStrings.CollectionCantContainType, value.GetType().ToString()),
                    "value");
        }

        /// <summary>
        /// Performs additional custom processes after inserting a new element into the inner collection.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element at index.</param>
        protected override void OnInsertComplete(int index, object value)
        {
            // Changes from the items collection set HoldQatItems, so they are not reflected back.
            // Otherwise the mirrored change runs with the items' hold flag set, so it doesn't come
            // back here.
            if (!HoldQatItems)
            {
                RibbonQatItemCollection items = GetQatItems();

                bool holdSaved = items.HoldingQatItems;
                items.HoldingQatItems = true;

                // Groups are shown on the qat through a group button, so one is made for the same
                // index.
                if (value is RibbonGroup)
                    value = new RibbonQatGroupButton((RibbonGroup)value);

                ((IList)items).Insert(index, value);
                items.HoldingQatItems = holdSaved;
            }
        }

        /// <summary>
        /// Performs additional custom processes after removing an element from the inner collection.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="value">The value of the element to remove at index.</param>
        protected override void OnRemoveComplete(int index, object value)
        {
            if (!HoldQatItems)
            {
                RibbonQatItemCollection items = GetQatItems();

                bool holdSaved = items.HoldingQatItems;
                items.HoldingQatItems = true;

                ((IList)items).RemoveAt(index);

                items.HoldingQatItems = holdSaved;
            }
        }

        /// <summary>
        /// Performs additional custom processes after setting a value in the inner collection.
        /// </summary>
        /// <param name="index">The zero-based index at which oldValue can be found.</param>
        /// <param name="oldValue">The value to replace with newValue.</param>
        /// <param name="newValue">The new value of the element at index.</param>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            if (!HoldQatItems)
            {
                RibbonQatItemCollection items = GetQatItems();

                bool holdSaved = items.HoldingQatItems;
                items.HoldingQatItems = true;

                if (newValue is RibbonGroup)
                    newValue = new RibbonQatGroupButton((RibbonGroup)newValue);

                ((IList)items)[index] = newValue;
                items.HoldingQatItems = holdSaved;
            }
        }

        /// <summary>
        /// Performs additional custom processes when clearing the contents of the inner collection.
        /// </summary>
        protected override void OnClear()
        {
            if (!HoldQatItems)
            {
                RibbonQatItemCollection items = GetQatItems();

                bool holdSaved = items.HoldingQatItems;
                bool holdClearSaved = items.HoldClearing;
                items.HoldingQatItems = true;
                // HoldClearing also keeps the items collection from changing the holder during
                // this clear.
                items.HoldClearing = true;
                ((IList)items).Clear();
                items.HoldingQatItems = holdSaved;
                items.HoldClearing = holdClearSaved;
            }
        }

        private RibbonQatItemCollection GetQatItems()
        {
            if (_type == ItemListType.Items)
                return _qat.Items;

            if (_type == ItemListType.ExtraItems)
                return _qat.MenuItems;

            // Any other list type gives null, and the handlers above would then fail on it.
            return null;
        }
    }

    #endregion

    #region RibbonTabCollection

    /// <summary>
    /// Represents the collection of <see cref="RibbonTab"/> objects.
    /// </summary>
    [ListBindable(false)]
    [Editor("C1.Win.Ribbon.Design.RibbonTabCollectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
    public class RibbonTabCollection : CollectionBase
    {
        private IRibbonItem _owner;
        private bool _isRibbon;

        internal RibbonTabCollection(IRibbonItem owner)
        {
            _owner = owner;
            // A tab collection belongs either to the ribbon itself or to a contextual tab group.
            // Owner must only be read in the second case, since the cast would fail for the
            // ribbon.
            _isRibbon = owner is C1Ribbon;
        }

        /// <summary>
        /// Gets owner Ribbon control for the collection.
        /// </summary>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ]
        public C1Ribbon Ribbon
        {
            get { return (C1Ribbon)_owner.RibbonControl; }
        }

        internal RibbonContextualTabGroup Owner
        {
            get { return (RibbonContextualTabGroup)_owner; }
        }

        internal C1.Framework.ElementList NativeInnerList
        {
            get
            {
                // Ribbon tabs live in the main tabs holder; a group's tabs live in the group's own
                // holder. Any other owner gives null.
                if (_isRibbon)
                    return Ribbon.Tabs.MainTabsHolder.Children;

                RibbonContextualTabGroup group = _owner as RibbonContextualTabGroup;

                if (group != null)
                    return group.XTabGroup.TabsHolder.Children;

                return null;
            }
        }

        /// <summary>
        /// Gets or sets a bool value indicating the processes that hold the QatItems.
        /// </summary>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ]
        public bool HoldQatItems
        {
            get;
            set;
        }

        internal void InitRibbonControls(IRibbonControl control)
        {
            ArrayList list = InnerList;

            for (int i = 0; i < list.Count; i++)
            {
                ((IRibbonItem)list[i]).RibbonControl = control;
            }
        }

        internal void InitVisibility()
        {
            ArrayList list = InnerList;

            for (int i = 0; i < list.Count; i++)
            {
                ((IRibbonItem)list[i]).OnParentVisibleUpdated();
            }
        }

        /// <summary>
        /// Returns innerList (ArrayList).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ArrayList GetInnerList()
        {
            return InnerList;
        }

        /// <summary>
        /// Gets the RibbonTab at the given index from the collection.
        /// </summary>
        public RibbonTab this[int index]
        {
            get
            {
                return (RibbonTab)List[index];
            }
            set
            {
                List[index] = value;
            }
        }

        /// <summary>
        /// Gets the RibbonTab with the given name.
        /// </summary>
        public RibbonTab this[string name]
        {
            get
            {
                // An unknown name makes IndexOf return -1, which throws an out-of-range exception
                // here.
                return (RibbonTab)List[IndexOf(name)];
            }
        }

        /// <summary>
        /// Determines whether the specified name appears in the RibbonTabCollection.
        /// </summary>
        public bool Contains(string name)
        {
            return IndexOf(name) > -1;
        }

        /// <summary>
        /// Determines the index of the specified name in the RibbonTabCollection.
        /// </summary>
        public int IndexOf(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == name)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Adds a RibbonTab to the end of the RibbonTabCollection.
        /// </summary>
        public int Add(RibbonTab tab)
        {
            return List.Add(tab);
        }

        /// <summary>
        /// Creates and adds a RibbonTab to the RibbonTabCollection..
        /// </summary>
        public RibbonTab Add(string text)
        {
            RibbonTab tab = new RibbonTab(text);
            List.Add(tab);
            return tab;
        }

        /// <summary>
        /// Searches for the specified RibbonTab and returns the zero-based index of the first occurrence.
        /// </summary>
        public int IndexOf(RibbonTab tab)
        {
            return List.IndexOf(tab);
        }

        /// <summary>
        /// Inserts a RibbonTab into the RibbonTabCollection at the specified index.
        /// </summary>
        public void Insert(int index, RibbonTab tab)
        {
            List.Insert(index, tab);
        }

        /// <summary>
        /// Removes the specified tab from the RibbonTabCollection.
        /// </summary>
        public void Remove(RibbonTab tab)
        {
            List.Remove(tab);
        }

        /// <summary>
        /// Determines whether the RibbonTabCollection contains the specified tab.
        /// </summary>
        public bool Contains(RibbonTab tab)
        {
            return List.Contains(tab);
        }

        /// <summary>
        /// Clears and Disposes all the tabs from the RibbonTabCollection.
        /// </summary>
        public void ClearAndDisposeTabs()
        {
            // Every tab is detached before the clear, and disposed only after it, so the clear
            // handler still finds each tab's owner links and each disposal sees a tab no longer in
            // the collection.
            if (Count > 0)
            {
                ArrayList tabs = (ArrayList)InnerList.Clone();

                for (int i = 0; i < tabs.Count; i++)
                {
                    ((RibbonTab)tabs[i]).DetachFirst();
                }

                Clear();

                for (int i = 0; i < tabs.Count; i++)
                {
                    ((RibbonTab)tabs[i]).Dispose();
                }
            }
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        protected override void OnValidate(object value)
        {
            if (!(value is RibbonTab))
                throw new ArgumentException(Strings.MiscStrings.TabNotDeriveFromRibbonTab, "tab");

        }

        /// <summary>
        /// Performs additional custom processes after inserting a new element into the inner collection.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            RibbonTab tab = (RibbonTab)value;
            ((IRibbonItem)tab).SetOwner(_owner, this);

            XRibbonTab xtab = tab.XRibbonTab;
            // The element list is kept at the same index as the inner list, so both orders match.
            NativeInnerList.Insert(index, xtab);

            // HoldQatItems leaves the tab's checked state as it was; otherwise a new tab starts
            // unchecked.
            if (!HoldQatItems)
            {
                xtab.Checked = false;
            }

            // During initialization, layout updates, designer naming and tab selection all wait
            // until init ends.
            if (!_owner.Initializing)
            {
                C1Ribbon ribbon = Ribbon;

                ribbon.RootElement.SuspendLayout();
                ribbon.UpdateState(true, true);
                AssignRibbonToTab(tab);

                // Select the first visible tab when a visible tab is added and nothing is selected yet.
                if (!HoldQatItems && tab.Visible)
                {
                    // A tab inside a hidden contextual group is not used to start a selection.
                    if ((_isRibbon || Owner.Visible) && ribbon.SelectedTab == null)
                    {
                        ribbon.SelectFirstVisibleTab(null);
                    }
                }
            }
        }

        /// <summary>
        /// Performs additional custom processes after removing an element from the inner collection.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            RibbonTab tab = (RibbonTab)value;

            // Qat links to the tab are dropped before its owner is cleared.
            if (!HoldQatItems && !_owner.Initializing)
            {
                RibbonUtil.RemoveFromQat(Ribbon.Qat, tab);
            }

            ((IRibbonItem)tab).SetOwner(null, null);
            NativeInnerList.Remove(tab.XRibbonTab);

            if (!_owner.Initializing)
            {
                Ribbon.RootElement.SuspendLayout();
                // The first argument is true only when the last tab has just been removed.
                Ribbon.UpdateState(Count == 0, true);
            }
        }

        /// <summary>
        /// Performs additional custom processes after setting a value in the inner collection.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            RibbonTab oldTab = (RibbonTab)oldValue;

            if (!HoldQatItems && !_owner.Initializing)
            {
                RibbonUtil.RemoveFromQat(Ribbon.Qat, oldTab);
            }

            ((IRibbonItem)oldTab).SetOwner(null, null);

            RibbonTab newTab = (RibbonTab)newValue;
            ((IRibbonItem)newTab).SetOwner(_owner, this);

            XRibbonTab xnewTab = newTab.XRibbonTab;
            NativeInnerList[index] = xnewTab;

            if (!_owner.Initializing)
            {
                C1Ribbon ribbon = Ribbon;
                ribbon.RootElement.SuspendLayout();
                ribbon.UpdateState(true, true);
                AssignRibbonToTab(newTab);
            }
        }

        /// <summary>
        /// Removes tabs from group on Clear.
        /// </summary>
        protected override void OnClearComplete()
        {
            // The element list still holds the removed tabs at this point, so owners and qat links
            // are cleared from it before it is emptied.
            foreach (XRibbonTab xtab in NativeInnerList)
            {
                if (!HoldQatItems && !_owner.Initializing)
                {
                    RibbonUtil.RemoveFromQat(Ribbon.Qat, (RibbonTab)xtab.RibbonItem);
                }

                xtab.RibbonItem.SetOwner(null, null);
            }

            NativeInnerList.Clear();

            if (!_owner.Initializing)
            {
                Ribbon.RootElement.SuspendLayout();
                Ribbon.UpdateState(true, true);
            }
        }

        private void AssignRibbonToTab(RibbonTab tab)
        {
            // Only unsited tabs are added to the designer container, with a unique name built from
            // the ID, so the designer doesn't name two components the same.
            if (tab.Site == null && !_owner.Initializing)
            {
                IContainer container = Ribbon.Container;
                if (container != null)
                    container.Add(tab, VSDesigner.CreateUniqueComponentName(container, tab.ID));
            }
        }
    }

    #endregion

    #region RibbonTabGroupCollection

    /// <summary>
    /// Represents the collection of the <see cref="RibbonContextualTabGroup"/> objects.
    /// </summary>
    [ListBindable(false)]
    [Editor("C1.Win.Ribbon.Design.RibbonTabGroupCollectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
    public class RibbonTabGroupCollection : CollectionBase
    {
        internal RibbonTabGroupCollection(C1Ribbon owner)
        {
            Ribbon = owner;
        }

        /// <summary>
        /// Gets Ribbon control.
        /// </summary>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ]
        public C1Ribbon Ribbon { get; }

        internal C1.Framework.ElementList NativeInnerList
        {
            get { return Ribbon.RibbonTabGroups.Children; }
        }

        internal C1.Framework.ElementList TabsHolder
        {
            get { return Ribbon.Tabs.Children; }
        }

        /// <summary>
        /// Gets or sets a bool value indicating the processes that hold the QatItems.
        /// </summary>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ]
        public bool HoldQatItems
        {
            get;
            set;
        }

        /// <summary>
        /// Returns innerList (ArrayList).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ArrayList GetInnerList()
        {
            return InnerList;
        }

        /// <summary>
        /// Gets the RibbonContextualTabGroup at the given index from the collection.
        /// </summary>
        public RibbonContextualTabGroup this[int index]
        {
            get
            {
                return (RibbonContextualTabGroup)List[index];
            }
            set
            {
                List[index] = value;
            }
        }

        /// <summary>
        /// Gets the RibbonContextualTabGroup with the given name.
        /// </summary>
        public RibbonContextualTabGroup this[string name]
        {
            get
            {
                // An unknown name makes IndexOf return -1, which throws an out-of-range exception
                // here.
                return (RibbonContextualTabGroup)List[IndexOf(name)];
            }
        }

        /// <summary>
        /// Determines whether the specified name appears in the RibbonTabGroupCollection.
        /// </summary>
        public bool Contains(string name)
        {
            return IndexOf(name) > -1;
        }

        /// <summary>
        /// Determines the index of the specified name in the RibbonTabGroupCollection.
        /// </summary>
        public int IndexOf(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == name)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Adds a RibbonContextualTabGroup to the end of the RibbonTabGroupCollection.
        /// </summary>
        public int Add(RibbonContextualTabGroup tabGroup)
        {
            return List.Add(tabGroup);
        }

        /// <summary>
        /// Creates and adds a RibbonContextualTabGroup to the RibbonTabGroupCollection.
        /// </summary>
        /// <param name="text">text.</param>
        public RibbonContextualTabGroup Add(string text)
        {
            RibbonContextualTabGroup tabGroup = new RibbonContextualTabGroup(text);
            List.Add(tabGroup);
            return tabGroup;
        }

        /// <summary>
        /// Searches for the specified RibbonContextualTabGroup and returns the zero-based index of the first occurrence.
        /// </summary>
        public int IndexOf(RibbonContextualTabGroup tabGroup)
        {
            return List.IndexOf(tabGroup);
        }

        /// <summary>
        /// Inserts a RibbonContextualTabGroup into the RibbonTabGroupCollection at the specified index.
        /// </summary>
        public void Insert(int index, RibbonContextualTabGroup tabGroup)
        {
            List.Insert(index, tabGroup);
        }

        /// <summary>
        /// Removes the specified RibbonContextualTabGroup from the RibbonTabGroupCollection.
        /// </summary>
        public void Remove(RibbonContextualTabGroup tabGroup)
        {
            List.Remove(tabGroup);
        }

        /// <summary>
        /// Determines whether the RibbonTabGroupCollection contains the specified RibbonContextualTabGroup.
        /// </summary>
        public bool Contains(RibbonContextualTabGroup tabGroup)
        {
            return List.Contains(tabGroup);
        }

        /// <summary>
        /// Clears and Disposes all the RibbonContextualTabGroups from the RibbonTabGroupCollection.
        /// </summary>
        public void ClearAndDisposeTabGroups()
        {
            // Same order as for tabs: detach all, clear, then dispose.
            if (Count > 0)
            {
                ArrayList tabGroups = (ArrayList)InnerList.Clone();

                for (int i = 0; i < tabGroups.Count; i++)
                {
                    ((RibbonContextualTabGroup)tabGroups[i]).DetachFirst();
                }

                Clear();

                for (int i = 0; i < tabGroups.Count; i++)
                {
                    ((RibbonContextualTabGroup)tabGroups[i]).Dispose();
                }
            }
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        protected override void OnValidate(object value)
        {
            if (!(value is RibbonContextualTabGroup))
                throw new ArgumentException("Contextual tab group does not derive from 'RibbonContextualTabGroup'.", "tabGroup");
        }

        /// <summary>
        /// Performs additional custom processes after inserting a new element into the inner collection.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            RibbonContextualTabGroup group = (RibbonContextualTabGroup)value;

            // Tabs of an incoming group are unchecked first, so a group never arrives with a tab
            // already selected.
            foreach (RibbonTab tab in group.Tabs)
            {
                tab.XRibbonTab.Checked = false;
            }

            ((IRibbonItem)group).SetOwner(Ribbon, this);

            XRibbonContextualTabGroup xgroup = group.XTabGroup;
            NativeInnerList.Insert(index, xgroup);
            // The tabs holder keeps one leading element at slot 0, so a group at index i has its
            // tabs at index i + 1; for example, group 2 goes to slot 3. The remove and set
            // handlers rely on the same offset.
            TabsHolder.Insert(index + 1, xgroup.TabsHolder);

            if (!Ribbon.Initializing)
            {
                Ribbon.RootElement.SuspendLayout();
                Ribbon.UpdateState(true, true);
                AssignRibbonToTab(group);
            }
        }

        /// <summary>
        /// Performs additional custom processes after removing an element from the inner collection.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            RibbonContextualTabGroup group = (RibbonContextualTabGroup)value;

            // Unlike the tab collection, this runs during initialization too; only HoldQatItems
            // skips the qat cleanup.
            if (!HoldQatItems)
            {
                RibbonUtil.RemoveFromQat(Ribbon.Qat, group);
            }

            ((IRibbonItem)group).SetOwner(null, null);

            NativeInnerList.RemoveAt(index);
            // Same offset as on insert: the group's tabs sit one slot after its own index.
            TabsHolder.RemoveAt(index + 1);

            foreach (RibbonTab tab in group.Tabs)
            {
                tab.XRibbonTab.Checked = false;
            }

            if (!Ribbon.Initializing)
            {
                Ribbon.RootElement.SuspendLayout();
                Ribbon.UpdateState(false, true);
            }
        }

        /// <summary>
        /// Performs additional custom processes after setting a value in the inner collection.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            RibbonContextualTabGroup oldGroup = (RibbonContextualTabGroup)oldValue;

            if (!HoldQatItems)
            {
                RibbonUtil.RemoveFromQat(Ribbon.Qat, oldGroup);
            }

            ((IRibbonItem)oldGroup).SetOwner(null, null);

            foreach (RibbonTab tab in oldGroup.Tabs)
            {
                tab.XRibbonTab.Checked = false;
            }

            RibbonContextualTabGroup newGroup = (RibbonContextualTabGroup)newValue;

            foreach (RibbonTab tab in newGroup.Tabs)
            {
                tab.XRibbonTab.Checked = false;
            }

            ((IRibbonItem)newGroup).SetOwner(Ribbon, this);

            XRibbonContextualTabGroup xgroup = newGroup.XTabGroup;
            NativeInnerList[index] = xgroup;
            // Same offset as on insert: the group's tabs sit one slot after its own index.
            TabsHolder[index + 1] = xgroup.TabsHolder;

            if (!Ribbon.Initializing)
            {
                Ribbon.RootElement.SuspendLayout();
                Ribbon.UpdateState(true, true);
                AssignRibbonToTab(newGroup);
            }
        }

        /// <summary>
        /// Removes tab groups from ribbon on Clear.
        /// </summary>
        protected override void OnClearComplete()
        {
            foreach (XRibbonContextualTabGroup xgroup in NativeInnerList)
            {
                RibbonContextualTabGroup group = (RibbonContextualTabGroup)xgroup.RibbonItem;

                if (!HoldQatItems)
                {
                    RibbonUtil.RemoveFromQat(Ribbon.Qat, group);
                }

                xgroup.RibbonItem.SetOwner(null, null);

                foreach (RibbonTab tab in group.Tabs)
                {
                    tab.XRibbonTab.Checked = false;
                }
            }

            NativeInnerList.Clear();

            // Slot 0 of the tabs holder is kept across the clear; every group's tab holder sits at
            // group index + 1, so the element before them must survive and is re-added as the only
            // child.
            C1.Framework.Element qatCategory = TabsHolder[0];
            TabsHolder.Clear();
            TabsHolder.Add(qatCategory);

            if (!Ribbon.Initializing)
            {
                Ribbon.RootElement.SuspendLayout();
                Ribbon.UpdateState(false, true);
            }
        }

        private void AssignRibbonToTab(RibbonContextualTabGroup tabGroup)
        {
            // As with tabs, only unsited groups are added to the container, each under a unique
            // name.
            if (tabGroup.Site == null && !Ribbon.Initializing)
            {
                IContainer container = Ribbon.Container;
                if (container != null)
                    container.Add(tabGroup, VSDesigner.CreateUniqueComponentName(container, tabGroup.ID));
            }
        }
    }

    #endregion
}
