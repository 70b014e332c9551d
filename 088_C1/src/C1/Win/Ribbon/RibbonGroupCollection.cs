/*
 * Keeps the groups of one ribbon tab and mirrors every change into the tab's visual group list,
 * Tab.XRibbonTab.Groups, at the same index, so both lists stay aligned. The public Add, Insert,
 * indexer and Remove go through List, which reaches the explicit IList members. The IList members
 * drop disposed groups and groups already present, and clone a group that already has an owner
 * instead of taking it over. The CollectionBase completion hooks then set or clear each group's
 * owner, update the visual list, and rebuild the tab element's children through UpdateState. They
 * also site new groups in the tab's container and, unless HoldQatItems is set, remove old groups
 * from the Quick Access Toolbar.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
namespace C1.Win.Ribbon
{
    [ListBindable(false)]
    [Editor("C1.Win.Ribbon.Design.RibbonGroupCollectionEditor", typeof(UITypeEditor))]
    public class RibbonGroupCollection : CollectionBase, IList
    {
        #region Constructor

        /// <summary>
        /// The tab never changes after construction, and the hooks below dereference Tab and
        /// Tab.XRibbonTab without null checks.
        /// </summary>
        internal RibbonGroupCollection(RibbonTab tab)
        {
            this.Tab = tab;
        }

        #endregion

        #region private method

        /// <summary>
        /// Assigns the control only to the groups present at the time of the call.
        /// </summary>
        internal void SetRibbonControl(IRibbonControl control)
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

        #endregion

        #region Public property

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonTab Tab { get; private set; }

        /// <summary>
        /// While true, removing a group leaves its entries in the Quick Access Toolbar; see
        /// RemoveGroupFromQat.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HoldQatItems { get; set; }

        #endregion

        #region Declaration

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ArrayList GetInnerList()
        {
            return InnerList;
        }

        public RibbonGroup this[int index]
        {
            get                { return (RibbonGroup)InnerList[index]; }
            set                { List[index] = value;  }
        }

        /// <summary>
        /// For an unknown name IndexOf gives -1, and List[-1] throws ArgumentOutOfRangeException
        /// instead of returning null.
        /// </summary>
        public RibbonGroup this[string name]
        {
            get { return (RibbonGroup)List[IndexOf(name)]; }
        }

        public bool Contains(string name)
        {
            return (IndexOf(name) > -1);
        }

        /// <summary>
        /// Compares Name with ==, which is case-sensitive, and the first match wins. Every entry is
        /// cast to RibbonGroup.
        /// </summary>
        public int IndexOf(string name)
        {
            int indx = this.Count;
            for (int i = 0; i < indx; i++)
            {
                if (((RibbonGroup)InnerList[i]).Name == name) {
                    return i;
                }
            }
            return -1;
        }

        public bool Contains(RibbonGroup group)
        {
            return InnerList.Contains(group);
        }

        public int IndexOf(RibbonGroup group)
        {
            return InnerList.IndexOf(group);
        }

        /// <summary>
        /// IndexOf(RibbonGroup) relies on ArrayList equality, which uses Equals, while this method
        /// compares references only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int IndexOfRef(RibbonGroup group)
        {
            int indx = InnerList.Count;
            for (int i = 0; i < indx; i++)
            {

                if (InnerList[i] == group) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Goes through List so that validation and the insert hooks run for the new group.
        /// </summary>
        public RibbonGroup Add(string text)
        {
            var item = new RibbonGroup(text);
            List.Add(item);
            return item;
        }

        /// <summary>
        /// Returns the existing index when the group is already present, and -1 when it is
        /// disposed. In both cases no hook runs.
        /// </summary>
        public int Add(RibbonGroup group)
        {
            return List.Add(group);
        }

        public void Insert(int index, RibbonGroup group)
        {
            List.Insert(index, group);
        }

        public void Remove(RibbonGroup group)
        {
            List.Remove(group);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RemoveRef(RibbonGroup group)
        {
            int index = IndexOfRef(group);
            if (index >= 0)
            {
                List.RemoveAt(index);
            }
        }

        /// <summary>
        /// Works on a copy because Clear empties InnerList. Groups are detached first, then Clear
        /// runs OnClearComplete while they are still alive, and only afterwards are they disposed.
        /// </summary>
        public void ClearAndDisposeGroups()
        {
            if (Count > 0)
            {
                var innerList2 = (ArrayList)InnerList.Clone();

                int cnt = innerList2.Count;
                for (int i = 0; i < cnt; i++)
                {
                    ((RibbonGroup)innerList2[i]).Detach();
                }
                Clear();
                for (int i = 0; i < cnt; i++)
                {
                    ((RibbonGroup)innerList2[i]).Dispose();
                }
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// Rejects null and every non-RibbonGroup value. The reported parameter name is "group".
        /// </summary>
        protected override void OnValidate(Object value)
        {
            if (!(value is RibbonGroup))
            {
                throw new ArgumentException(Localization.Strings.MiscStrings.GroupNotDeriveFromRibbonGroup, "group");
            }
        }

        /// <summary>
        /// The owner is set before the visual group is inserted at the same index. UpdateState then
        /// rebuilds the tab's children, and only after that is the group sited in the container.
        /// </summary>
        protected override void OnInsertComplete(int index, Object value)
        {
            var item = value as RibbonGroup;
            ((IRibbonItem)item).SetOwner(this.Tab, this);
            this.Tab.XRibbonTab.Groups.Insert(index, item.XRibbonGroup);
            UpdateState(); 
            AddGroupToOwner(item);
        }

        /// <summary>
        /// QAT cleanup runs first. The visual group is then removed at the index the list used,
        /// which keeps both lists aligned.
        /// </summary>
        protected override void OnRemoveComplete(int index, Object value)
        {
            var item = value as RibbonGroup;
            RemoveGroupFromQat(item);
            ((IRibbonItem)item).SetOwner(null, null);
            item.XRibbonGroup.SetParent(null);
            this.Tab.XRibbonTab.Groups.RemoveAt(index); 
            UpdateState(); 
        }

        /// <summary>
        /// A replacement acts as a removal of the old group and an insertion of the new one in the
        /// same slot, with a single UpdateState in between.
        /// </summary>
        protected override void OnSetComplete(int index, Object oldValue, Object newValue)
        {
            var item = (RibbonGroup)oldValue;
            RemoveGroupFromQat(item);
            ((IRibbonItem)item).SetOwner(null, null);
            item.XRibbonGroup.SetParent(null);
            item = (RibbonGroup)newValue;
            ((IRibbonItem)item).SetOwner(this.Tab, this);
            this.Tab.XRibbonTab.Groups[index] = item.XRibbonGroup;
            UpdateState(); 
            AddGroupToOwner(item);
        }

        /// <summary>
        /// Walks the visual list because CollectionBase has already emptied InnerList when this
        /// runs. Each visual group's RibbonItem is cast back to RibbonGroup.
        /// </summary>
        protected override void OnClearComplete()
        {
            foreach (XRibbonGroup xGroup in this.Tab.XRibbonTab.Groups)
            {
                IRibbonItem item = xGroup.RibbonItem;
                RemoveGroupFromQat((RibbonGroup)item);
                item.SetOwner(null, null);
                xGroup.SetParent(null);
            }
            this.Tab.XRibbonTab.Groups.Clear();
            UpdateState();
        }

        #endregion

        #region Internal methods

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RemoveGroupFromQat(RibbonGroup group)
        {
            if (!HoldQatItems && Tab.Ribbon != null)
            {
                RibbonUtil.RemoveGroupFromQat(Tab.Ribbon.Qat, group);
            }
        }

        /// <summary>
        /// Skipped while the tab's m_holdChildren is set. Otherwise it clears the tab element's
        /// children, has every group update its order, and then refreshes the ribbon.
        /// </summary>
        private void UpdateState()
        {
            if (!Tab.m_holdChildren)
            {
                var el = Tab.XRibbonTab.Element;
                el.Children.Clear(); 
                UpdateOrder();
                Tab.Ribbon.UpdateState(false, true);
            }
        }

        /// <summary>
        /// Only unsited groups are added, under a name from ComponentUtil.GetSiteName based on the
        /// group's ID. A null container skips this step.
        /// </summary>
        private void AddGroupToOwner(RibbonGroup group)
        {
            if (group.Site == null && !Tab.m_holdChildren)
            {
                var container = Tab.Container;
                if (container != null)
                    container.Add(group, ComponentUtil.GetSiteName(container, group.ID));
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
            // Disposed groups and groups already in the list are ignored without notice. A group
            // owned elsewhere is replaced by its clone, and the clone is what gets stored and
            // passed to the hooks.
            set
            {
                OnValidate(value);
                if (((RibbonGroup)value).IsDisposed)
                    return;
                if (InnerList.Contains(value))
                    return;
                if (((IRibbonItem)value).Owner != null)
                    value = ((RibbonGroup)value).GetCloneForOwner();
                Object oldValue = InnerList[index];
                OnSet(index, oldValue, value);
                InnerList[index] = value;
                OnSetComplete(index, oldValue, value); 
            }
        }

        /// <summary>
        /// For example, adding a group already at index 2 returns 2 and changes nothing, and a
        /// disposed group returns -1.
        /// </summary>
        int IList.Add(Object value)
        {
            OnValidate(value);
            if (((RibbonGroup)value).IsDisposed)
                return -1;
            int index = InnerList.IndexOf(value);
            if (index >= 0)
                return index;
            if (((IRibbonItem)value).Owner != null)
                value = ((RibbonGroup)value).GetCloneForOwner();
            // OnInsert receives InnerList.Count, which is the index that InnerList.Add then
            // returns.
            OnInsert(InnerList.Count, value);
            index = InnerList.Add(value);
            OnInsertComplete(index, value);
            return index;
        }

        /// <summary>
        /// Same guards as Add, but a disposed or duplicate group is ignored with no signal to the
        /// caller.
        /// </summary>
        void IList.Insert(int index, Object value)
        {
            OnValidate(value);
            if (((RibbonGroup)value).IsDisposed)
                return;
            if (InnerList.Contains(value))
                return;
            if (((IRibbonItem)value).Owner != null)
                value = ((RibbonGroup)value).GetCloneForOwner();
            OnInsert(index, value);
            InnerList.Insert(index, value); 
            OnInsertComplete(index, value);
        }

        void IList.Remove(Object value)
        {
            OnValidate(value);
            // The stored instance found by equality is the one passed to the hooks, not the
            // argument itself.
            int index = InnerList.IndexOf(value);
            if (index >= 0) {
                value = InnerList[index];
                OnRemove(index, value);
                InnerList.RemoveAt(index);
                OnRemoveComplete(index, value);
            }
        }

        /// <summary>
        /// Called by UpdateState after the tab's children are cleared. Each group's visual element
        /// re-establishes its order.
        /// </summary>
        internal void UpdateOrder()
        {
            foreach (RibbonGroup group in InnerList)
            {
                group?.XRibbonGroup.UpdateOrder();
            }
        }

        #endregion
    }
}
