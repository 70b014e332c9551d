/*
 * Holds the groups of one RibbonTabItem and mirrors every list change into the tab's
 * XRibbonTab.ActiveGroups, so the n-th RibbonGroup2 here and the n-th XRibbonGroup there stay at
 * the same index. Public Add, Insert, Remove and the indexer setter go through List, which reaches
 * the explicit IList members below; these drop disposed groups, ignore duplicates, clone groups
 * that already have an owner and then raise the CollectionBase hooks by hand. The OnXxxComplete
 * hooks set or clear ownership, pull removed groups out of the QAT, rebuild the tab content
 * through OnChanged and add new groups to the tab's design container.
 */
#nullable disable
using System;
using System.Collections;
using System.ComponentModel;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using System.Drawing.Design;

[Editor("C1.Win.Ribbon.Design.RibbonGroupCollectionEditor", typeof(UITypeEditor)), ListBindable(false)]
public class RibbonGroupCollection2 : CollectionBase, IList, ICollection, IEnumerable
{
    #region Constructors

    /// <summary>
    /// Every change hook reads Tab.XRibbonTab, so tab must not be null for any insert, remove, set
    /// or clear.
    /// </summary>
    internal RibbonGroupCollection2(RibbonTabItem tab)
    {
        this.Tab = tab;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Gets the tab that owns the collection.
    /// </summary>
    /// <exclude/>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
    public RibbonTabItem Tab
    {
        get;
    }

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

    #region Internals

    /// <summary>
    /// Pushes value to the RibbonControl of each group on this level.
    /// </summary>
    internal void SetRibbonControl(IRibbonControl value)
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

    #endregion Internals

    #region Overrides...List

    [EditorBrowsable(EditorBrowsableState.Never)]
    public ArrayList GetInnerList()
    {
        return base.InnerList;
    }

    public RibbonGroup2 this[int index]
    {
        get { return (RibbonGroup2)InnerList[index]; }
        set { List[index] = value; }
    }

    public RibbonGroup2 this[string name]
    {
        // An unknown name makes IndexOf return -1, and List[-1] then throws
        // ArgumentOutOfRangeException from the inner ArrayList.
        get { return (RibbonGroup2)this.List[this.IndexOf(name)]; }
    }

    public bool Contains(string name)
    {
        return this.IndexOf(name) > -1;
    }

    /// <summary>
    /// Compares Name by ordinal equality and returns the first match; every entry is cast to
    /// RibbonGroup2.
    /// </summary>
    public int IndexOf(string name)
    {
        var list = this.InnerList;
        for (int i = 0; i < list.Count; i++)
        {
            if (((RibbonGroup2)list[i]).Name == name)
                return i;
        }

        return -1;
    }

    public bool Contains(RibbonGroup2 group)
    {
        return this.InnerList.Contains(group);
    }

    public int IndexOf(RibbonGroup2 group)
    {
        return this.InnerList.IndexOf(group);
    }

    /// <summary>
    /// Entries are object-typed, so == compares references, whereas IndexOf(RibbonGroup2) uses
    /// ArrayList.IndexOf, which calls Equals.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public int IndexOfRef(RibbonGroup2 group)
    {
        var list = this.InnerList;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == group)
                return i;
        }

        return -1;
    }

    public RibbonGroup2 Add(string text)
    {
        var group = new RibbonGroup2(text);
        this.List.Add(group);
        return group;
    }

    public int Add(RibbonGroup2 group)
    {
        // Goes through IList.Add: returns -1 for a disposed group, the existing index for a group
        // already listed, and otherwise adds the group, or its clone when it already has an owner.
        return this.List.Add(group);
    }

    public void Insert(int index, RibbonGroup2 group)
    {
        this.List.Insert(index, group);
    }

    public void Remove(RibbonGroup2 group)
    {
        this.List.Remove(group);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void RemoveRef(RibbonGroup2 group)
    {
        // Removes the exact instance found by IndexOfRef, while Remove(RibbonGroup2) matches
        // through ArrayList.IndexOf.
        var index = this.IndexOfRef(group);
        if (index >= 0)
            this.List.RemoveAt(index);
    }

    public void ClearAndDisposeGroups()
    {
        if (this.Count > 0)
        {
            // A copy is taken because Clear empties InnerList; every group is destroyed first,
            // then detached by Clear through OnClearComplete, and only then disposed.
            var items = (ArrayList)this.InnerList.Clone();
            for (int i = 0; i < items.Count; i++)
                ((RibbonGroup2)items[i]).Destroy();

            this.Clear();

            for (int i = 0; i < items.Count; i++)
                ((RibbonGroup2)items[i]).Dispose();
        }
    }

    protected override void OnValidate(object value)
    {
        // Null and non-group values are rejected with ArgumentException naming parameter group.
        if (!(value is RibbonGroup2))
            throw new ArgumentException(Strings.MiscStrings.GroupNotDeriveFromRibbonGroup, "group");
    }

    protected override void OnInsertComplete(int index, object value)
    {
        var newGroup = (RibbonGroup2)value;
        ((IRibbonItem)newGroup).SetOwner(this.Tab, this);
        // Inserting at the same index keeps ActiveGroups parallel to InnerList before OnChanged
        // rebuilds the content.
        this.Tab.XRibbonTab.ActiveGroups.Insert(index, newGroup.XRibbonGroup);

        this.OnChanged();
        this.AddGroupToContainer(newGroup);
    }

    protected override void OnRemoveComplete(int index, object value)
    {
        var group = (RibbonGroup2)value;
        // QAT cleanup comes first; then ownership, the element parent and the ActiveGroups entry
        // at the same index are cleared.
        this.RemoveGroupFromQat(group);
        ((IRibbonItem)group).SetOwner(null, null);
        group.XRibbonGroup.SetParent(null);
        this.Tab.XRibbonTab.ActiveGroups.RemoveAt(index);

        this.OnChanged();
    }

    protected override void OnSetComplete(int index, object oldValue, object newValue)
    {
        var oldGroup = (RibbonGroup2)oldValue;
        this.RemoveGroupFromQat(oldGroup);
        ((IRibbonItem)oldGroup).SetOwner(null, null);
        oldGroup.XRibbonGroup.SetParent(null);

        var newGroup = (RibbonGroup2)newValue;
        ((IRibbonItem)newGroup).SetOwner(this.Tab, this);
        // Replacing the element at the same index keeps the two lists aligned after a set.
        this.Tab.XRibbonTab.ActiveGroups[index] = newGroup.XRibbonGroup;

        this.OnChanged();
        this.AddGroupToContainer(newGroup);
    }

    protected override void OnClearComplete()
    {
        // CollectionBase.Clear has already emptied InnerList when this runs, so the groups are
        // reached through ActiveGroups, each element's RibbonItem giving back its RibbonGroup2.
        foreach (XRibbonGroup item in this.Tab.XRibbonTab.ActiveGroups)
        {
            var group = item.RibbonItem;
            this.RemoveGroupFromQat((RibbonGroup2)group);
            group.SetOwner(null, null);
            item.SetParent(null);
        }

        this.Tab.XRibbonTab.ActiveGroups.Clear();

        this.OnChanged();
    }

    #endregion Overrides...List

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void RemoveGroupFromQat(RibbonGroup2 group)
    {
        // A collection flagged HoldQatItems keeps its groups in the QAT; otherwise the group is
        // removed from the QAT and its menu of the tab's ribbon, when there is one.
        if (this.HoldQatItems)
            return;
        var ribbon = this.Tab.Ribbon;
        if (ribbon != null)
            RibbonHelpers.RemoveGroupFromQatAndMenu(ribbon.Qat, group);
    }

    private void OnChanged()
    {
        // During tab initialization nothing is rebuilt; otherwise every change clears the content
        // pane's children and every group size cache before UpdateState(false, true).
        if (!this.Tab.IsInitializing)
        {
            this.Tab.XRibbonTab.ContentPane.Children.Clear();
            this.RefreshGroupElements();
            this.Tab.Ribbon.UpdateState(false, true);
        }
    }

    private void AddGroupToContainer(RibbonGroup2 group)
    {
        // Only groups without a Site are added, under a name MakeUniqueName derives from group.ID,
        // and never during tab initialization.
        if (group.Site == null && !this.Tab.IsInitializing)
        {
            var container = this.Tab.Container;
            if (container != null)
                container.Add(group, DisplayHelpers.MakeUniqueName(container, group.ID));
        }
    }

    #region IList

    object IList.this[int index]
    {
        get { return this.InnerList[index]; }
        set
        {
            this.OnValidate(value);
            // A disposed value or one already in the list makes the set a silent no-op, leaving
            // the old group in place.
            if (((RibbonGroup2)value).IsDisposed)
                return;
            if (this.InnerList.Contains(value))
                return;
            if (((IRibbonItem)value).Owner != null)
                value = ((RibbonGroup2)value).CloneMe();
            object oldValue = this.InnerList[index];
            this.OnSet(index, oldValue, value);
            this.InnerList[index] = value;
            this.OnSetComplete(index, oldValue, value);
        }
    }

    int IList.Add(object value)
    {
        this.OnValidate(value);
        if (((RibbonGroup2)value).IsDisposed)
            return -1;
        int index = this.InnerList.IndexOf(value);
        if (index >= 0)
            return index;
        if (((IRibbonItem)value).Owner != null)
            value = ((RibbonGroup2)value).CloneMe();
        // The hooks are raised by hand in CollectionBase order: OnInsert, the raw list change,
        // then OnInsertComplete.
        this.OnInsert(this.InnerList.Count, value);
        index = this.InnerList.Add(value);
        this.OnInsertComplete(index, value);
        return index;
    }

    void IList.Insert(int index, object value)
    {
        this.OnValidate(value);
        if (((RibbonGroup2)value).IsDisposed)
            return;
        if (this.InnerList.Contains(value))
            return;
        if (((IRibbonItem)value).Owner != null)
            value = ((RibbonGroup2)value).CloneMe();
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
            // The stored instance, not the argument, is passed on, since ArrayList.IndexOf may
            // match an equal but different object.
            value = this.InnerList[index];
            this.OnRemove(index, value);
            this.InnerList.RemoveAt(index);
            this.OnRemoveComplete(index, value);
        }
    }

    #endregion IList

    internal void RefreshGroupElements()
    {
        // The ?. only guards a null entry; each remaining entry must be a RibbonGroup2.
        foreach (var item in this.InnerList)
        {
            ((RibbonGroup2)item)?.XRibbonGroup.ClearSizeCache();
        }
    }

    #endregion Methods
}
