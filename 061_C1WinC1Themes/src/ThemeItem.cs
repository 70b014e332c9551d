/*
 * Models a node of a theme tree. Each node has a name, an owning collection that links it to its
 * parent, lazily created children, an optional Ref to another non-property item, and bit flags.
 * Serialization reaches the protected virtual Serialize methods through explicit ISerializable
 * members. After reading, the comma-separated visible and hidden child lists are turned into
 * Hidden flags; before writing, UpdateVisibilityLists turns the flags back into a list. AssignFrom
 * and Clone deep-copy a subtree while keeping Ref targets as they are. RedirectReferences then
 * re-points them to matching paths in the new tree.
 */
using System;
using System.ComponentModel;
using C1.Win.C1Themes.Serialization;
using System.Collections.Generic;
using System.Text;

namespace C1.Win.C1Themes
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class ThemeItem : INamedSerializable, ISerializable
  {
    /// <summary>
    /// Bit masks combined in _flags through SetFlag and GetFlag.
    /// </summary>
    const byte HiddenFlag = 1;
    const byte DisabledFlag = 4;
    byte _flags = 0;

      
    string _name;
    ThemeItemCollection _owner;
    ThemeItemCollection _children;
    ThemeItem _ref;
    string _displayName;
    string _description;


    /// <summary>
    /// Comma-separated child paths relative to this item; when VisibleChildList is non-empty it
    /// wins and HiddenChildList is ignored by ApplyVisibilityFilter.
    /// </summary>
    internal string VisibleChildList;
    internal string HiddenChildList;


    const string ChildrenPropName = "Children";
    const string RefPropName = "Ref";
    const string CaptionPropName = "Caption";
    const string DisplayNamePropName = "DisplayName";
    const string DescriptionPropName = "Description";
    const string VisibleChildrenPropName = "VisibleChildren";
    const string HiddenChildrenPropName = "HiddenChildren";


    public ThemeItem()
      : this((string)null)
    {
    }

    /// <summary>
    /// Attrs and InitChildren are virtual calls made before a derived constructor body runs, so
    /// overrides cannot rely on fields that constructor sets.
    /// </summary>
    public ThemeItem(string name)
    {
      _name = name;

      if ((Attrs & ThemeItemAttrs.InitChildren) == ThemeItemAttrs.InitChildren)
        InitChildren();
    }

    /// <summary>
    /// Items whose children are created up front write them only if at least one child subtree
    /// holds data; other items write any non-empty child collection.
    /// </summary>
    protected virtual bool SerializeChildren()
    {
      if (!HasChildren) return false;

      if ((Attrs & ThemeItemAttrs.InitChildren) == ThemeItemAttrs.InitChildren)
      {
        foreach (ThemeItem c in Children)
          if (!c.IsTreeEmpty()) return true;
        return false;
      }

      return true;
    }

    /// <summary>
    /// Clears the state a read may fill in; the name and the Disabled flag are kept.
    /// </summary>
    protected virtual void SerializeReset()
    {
      SetFlag(HiddenFlag, false);
      _ref = null;
      _displayName = null;
      _description = null;
      VisibleChildList = null;
      HiddenChildList = null;
      if (_children != null) ((ISerializable)_children).Reset();
    }

    protected virtual void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
    {
      switch (propName)
      {
        case RefPropName: { serializer.ReadRef(SetReference); return; }

        case ChildrenPropName: { serializer.ReadObject(Children); return; }

        case CaptionPropName:
        case DisplayNamePropName: { _displayName = serializer.ReadString(); return; }
        case DescriptionPropName: { _description = serializer.ReadString(); return; }

        case VisibleChildrenPropName: { VisibleChildList = serializer.ReadString(); return; }
        case HiddenChildrenPropName: { HiddenChildList = serializer.ReadString(); return; }
        // Unknown property names are passed to the child collection, so child items may appear
        // directly as properties of this item.
        default: { ((ISerializable)Children).ReadProp(serializer, propName, type, objectName); return; }
      }
    }

    /// <summary>
    /// Visibility is stored only through the two lists, which UpdateVisibilityLists derives from
    /// the Hidden flags.
    /// </summary>
    protected virtual void SerializeWrite(Serializer serializer)
    {
      // Do not use Hidden property!

      if (!string.IsNullOrEmpty(VisibleChildList))
        serializer.WriteStringProp(VisibleChildrenPropName, VisibleChildList);

      if (!string.IsNullOrEmpty(HiddenChildList))
        serializer.WriteStringProp(HiddenChildrenPropName, HiddenChildList);

      if (!string.IsNullOrEmpty(_displayName))
        serializer.WriteStringProp(DisplayNamePropName, _displayName);
      if (!string.IsNullOrEmpty(_description))
        serializer.WriteStringProp(DescriptionPropName, _description);

      if (_ref != null) serializer.WriteRefProp(RefPropName, _ref);
      if (SerializeChildren()) serializer.WriteObjectProp(ChildrenPropName, _children);
    }

    /// <summary>
    /// Sets the flag on the item and its whole subtree.
    /// </summary>
    void HideChildren(ThemeItem child, bool hide)
    {
      child.Hidden = hide;

      if (child.HasChildren)
      {
        foreach (ThemeItem ch in child.Children)
          HideChildren(ch, hide);
      }
    }

    /// <summary>
    /// Shows the subtree, then clears Hidden on every ancestor up to, but not including, this item;
    /// the child must be a descendant of this item, or the loop runs past the root.
    /// </summary>
    void SetVisible(ThemeItem child)
    {
      HideChildren(child, false);

      for (ThemeItem p = child.Parent; p != this; p = p.Parent)
        p.Hidden = false;
    }

    protected virtual void SerializeAfterDeserialization(Serializer serializer)
    {
      ApplyVisibilityFilter();
    }

    /// <summary>
    /// Skips an item that is already listed or is a descendant of a listed item; a descendant added
    /// earlier is not removed when its ancestor arrives later.
    /// </summary>
    void AddItem(ThemeItem item, List<ThemeItem> list)
    {
      foreach (ThemeItem x in list)
      {
        if (item == x || item.IsChildFor(x))
          return;
      }

      list.Add(item);
    }

    /// <summary>
    /// Collects items whose references include this item; the walk skips this item itself and does
    /// not descend into its subtree.
    /// </summary>
    void FindLinks(ThemeItemCollection children, List<ThemeItem> list, bool allReferences)
    {
      foreach (ThemeItem t in children)
      {
        if (this != t)
        {
          IList<ThemeItem> refs = t.GetReferences(allReferences);
          if (refs != null && refs.Contains(this))
          {
            AddItem(t, list);
          }

          if (t.HasChildren)
            FindLinks(t.Children, list, allReferences);
        }
      }
    }

    /// <summary>
    /// With includeChildren set, links to every descendant of this item are collected into the same
    /// list.
    /// </summary>
    void FindLinks(ThemeItemCollection children, List<ThemeItem> list, bool includeChildren, bool allReferences)
    {
      FindLinks(children, list, allReferences);

      if (includeChildren && HasChildren)
      {
        foreach (ThemeItem t in Children)
          t.FindLinks(children, list, includeChildren, allReferences);
      }
    }

    internal void ClearChildren()
    {
      _children = null;
    }

    /// <summary>
    /// Example: VisibleChildList "A, B\C" hides all children, then shows A with its subtree and B\C
    /// with its subtree, and un-hides B as C's ancestor; entries that resolve to nothing are
    /// ignored.
    /// </summary>
    internal void ApplyVisibilityFilter()
    {
      if (HasChildren)
      {
        if (!string.IsNullOrEmpty(VisibleChildList))
        {
          foreach (ThemeItem ch in this.Children)
            HideChildren(ch, true);

          string[] list = VisibleChildList.Split(',');
          foreach (string l in list)
          {
            ThemeItem item = Children.GetItemByPath(l.Trim());
            if (item != null)
              SetVisible(item);
          }
        }
        else if (!string.IsNullOrEmpty(HiddenChildList))
        {
          string[] list = HiddenChildList.Split(',');
          foreach (string l in list)
          {
            ThemeItem item = Children.GetItemByPath(l.Trim());
            if (item != null)
              HideChildren(item, true);
          }
        }
      }
    }

    /// <summary>
    /// Example: children A, B, C with B hidden gives "A,C"; with none hidden both lists stay null;
    /// with all hidden the list is empty, which SerializeWrite does not write, and a warning is
    /// logged.
    /// </summary>
    internal void UpdateVisibilityLists(Serializer serializer)
    {
      VisibleChildList = null;
      HiddenChildList = null;

      if (!HasChildren) return;

      int nVisible = 0;
      foreach (ThemeItem ch in this.Children)
        if (!ch.Hidden) nVisible++;
      if (nVisible == this.Children.Count) return;

      VisibleChildList = string.Empty;
      if (nVisible == 0)
      {
        serializer.AddLog("Warnings", FullName, "All children are hidden");
        return;
      }

      foreach (ThemeItem ch in this.Children)
        if (!ch.Hidden)
          VisibleChildList += ch.Name + ",";
      // Drops the trailing comma.
      VisibleChildList = VisibleChildList.Substring(0, VisibleChildList.Length - 1);
    }

    void SetReference(Serializer serializer, object value)
    {
      Ref = (ThemeItem)value;
    }

    #region Flags
    protected void SetFlag(byte mask, bool value)
    {
      if (value)
        _flags |= mask;
      else
        _flags &= (byte)(~mask);
    }

    protected bool GetFlag(byte mask)
    {
      return ((_flags & mask) != 0);
    }
    #endregion


    protected virtual void InitChildren()
    {
    }

    #region Methods

    /// <summary>
    /// The base ignores the flag and returns only Ref, or null when there is none.
    /// </summary>
    public virtual IList<ThemeItem> GetReferences(bool directReferencesOnly)
    {
      if (Ref == null) return null;
      return new ThemeItem[] { Ref };
    }

    public virtual void ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
    {
      if (Ref == oldRef)
        Ref = newRef;
    }

    /// <summary>
    /// Walks up to the nearest ThemeSectionPropBag, but stops with null when it reaches a C1Theme
    /// or the top.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public ThemeSectionPropBag GetThemeSection()
    {
      ThemeItem obj = this;
      do
      {
        if (obj is ThemeSectionPropBag)
          return (ThemeSectionPropBag)obj;
        obj = obj.Parent; 
      } while (obj != null && !(obj is C1Theme));
      return null;
    }

    public void GetLinkedItems(List<ThemeItem> linkedItems, bool includeChildren, bool directLinksOnly)
    {
      // Searches the whole tree under the top item, not just this subtree.
      ThemeItem top = TopParent;
      if (top == null) return;
      FindLinks(top.Children, linkedItems, includeChildren, directLinksOnly);
    }

    /// <summary>
    /// Example: C under B under parent P gives "B\C". Returns null when parent is not an ancestor,
    /// except that a null parent yields the path from the top item.
    /// </summary>
    public string GetRelativeName(ThemeItem parent)
    {
      StringBuilder sb = new StringBuilder(Name);

      ThemeItem cur = this;
      while (cur != null && cur.Parent != parent)
      {
        if (cur.Parent == null)
          return null;
        sb.Insert(0, '\\');
        sb.Insert(0, cur.Parent.Name);
        cur = cur.Parent;
      }

      if (cur != null)
          return sb.ToString();

      return null;
    }

    /// <summary>
    /// Property items are rejected, as is any Ref chain from the candidate that leads back to this
    /// item; for example, if A.Ref is B, B.CanReference(A) is false.
    /// </summary>
    public virtual bool CanReference(ThemeItem themeItem)
    {
      if (themeItem is ThemePropBase) return false;
      while (themeItem != null)
      {
        if (themeItem == this) return false;
        themeItem = themeItem.Ref;
      }
      return themeItem == null;
    }

    /// <summary>
    /// True for any descendant, not only direct children.
    /// </summary>
    public bool IsChildFor(ThemeItem themeItem)
    {
      for (ThemeItem cur = this; cur != null; cur = cur.Parent)
      {
        if (cur.Parent == themeItem)
          return true;
      }
      return false;
    }

    #region default values
    public virtual DefaultValue GetChildPropDefaultValue(ThemePropBase child)
    {
      return DefaultValue.NoValue;
    }
    #endregion

    #region empty state
    public virtual void MakeEmpty()
    {
      _ref = null;
    }

    public void MakeTreeEmpty()
    {
      MakeEmpty();
      if (HasChildren)
      {
        foreach (ThemeItem ch in Children)
          ch.MakeTreeEmpty();
      }
    }
    #endregion

    /// <summary>
    /// Builds a new instance of the same runtime type through the delegate registered in the
    /// serializer's type table, or else through a parameterless constructor.
    /// </summary>
    ThemeItem Create()
    {
      Type type = GetType();
      Win.C1Themes.Utils.CreateObjectDelegate d = ThemeSerializer.DefaultTypeInfoTable.GetCreateDelegate(type);
      if (d == null)
        return (ThemeItem)Activator.CreateInstance(type);
      else
        return (ThemeItem)d();
    }

    /// <summary>
    /// True only if this item and every descendant are empty.
    /// </summary>
    public virtual bool IsTreeEmpty()
    {
      if (!IsEmpty) return false;
      if (!HasChildren) return true;

      foreach (ThemeItem child in Children)
        if (!child.IsTreeEmpty())
          return false;
      return true;
    }

    #region assignment
    [EditorBrowsable(EditorBrowsableState.Never)]
    public virtual void AssignAttrsFrom(ThemeItem source)
    {
      Hidden = source.Hidden;
      _displayName = source._displayName;
      _description = source._description;
      VisibleChildList = source.VisibleChildList;
      HiddenChildList = source.HiddenChildList;
    }

    public virtual void AssignValueFrom(ThemeItem source)
    {
      _ref = source._ref;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void AssignStateFrom(ThemeItem source)
    {
      AssignValueFrom(source);
      RedirectReferences(TopParent);
    }

    /// <summary>
    /// Deep copy: attributes, value, and a fresh child of the same type for each source child,
    /// named before it is added and then filled recursively. Ref targets still point into the
    /// source tree until RedirectReferences is called.
    /// </summary>
    public virtual void AssignFrom(ThemeItem source)
    {
      AssignAttrsFrom(source);
      AssignValueFrom(source);

      if (source.HasChildren == false)
      {
        _children = null;
        return;
      }

      Children.ClearInt();

      foreach (ThemeItem child in source.Children)
      {
        ThemeItem copy = child.Create();

        copy._name = child._name;
        Children.AddInt(copy);
        copy.AssignFrom(child);
      }
    }

    public ThemeItem Clone()
    {
      ThemeItem res = Create();

      res._name = this._name;
      res.AssignFrom(this);
      return res;
    }

    /// <summary>
    /// For each direct reference whose top item differs from newTopParent, the item with the same
    /// FullName under newTopParent replaces it; if none exists, the reference becomes null.
    /// </summary>
    public void RedirectReferences(ThemeItem newTopParent)
    {
      // We do not copy reference, and there is no need to clone it.
      // Just redirect reference if it is into hierarchy, that we just assigned.
      // For example, reference into styles' section hierarchy.

      IList<ThemeItem> refs = GetReferences(true);
      if (refs != null && refs.Count > 0)
      {
        foreach (ThemeItem r in refs)
        {
          // if top parent of reference is ...
          if (r.TopParent != newTopParent)
          {
            // ...we need to redirect this reference to new place
            string path = r.FullName;
            ReplaceReference(r, newTopParent.Children.GetItemByPath(path));
          }
        }
      }

      if (this.HasChildren)
      {
        foreach (ThemeItem ch in this.Children)
          ch.RedirectReferences(newTopParent);
      }
    }
    #endregion

    #region IsStateEqual & IsTreeStateEqual
    [EditorBrowsable(EditorBrowsableState.Never)]
    public virtual bool IsStateEqual(ThemeItem ti)
    {
      // Compares only the referenced paths, not the referenced objects.
      return Win.C1Themes.Utils.Utils.IsRefPathEqual(this._ref, ti._ref);
    }
    #endregion

    #endregion


    #region ISerializable
    void ISerializable.Reset() { SerializeReset(); }
    void ISerializable.ReadProp(Serializer serializer, string propName, Type type, string objectName) { SerializeReadProp(serializer, propName, type, objectName); }
    void ISerializable.Write(Serializer serializer) { SerializeWrite(serializer); }
    void ISerializable.AfterDeserialization(Serializer serializer) { SerializeAfterDeserialization(serializer); }
    #endregion

    #region INamedSerializable
    string INamedSerializable.Name
    {
      get { return _name; }
      set { _name = value; }
    }
    #endregion

    #region Properties
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool Hidden
    {
      get
      {
        return GetFlag(HiddenFlag);
      }
      set
      {
        SetFlag(HiddenFlag, value);
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool Disabled
    {
      get
      {
        return GetFlag(DisabledFlag);
      }
      set
      {
        SetFlag(DisabledFlag, value);
      }
    }

    /// <summary>
    /// The setter throws when CanReference rejects the new target; null is always accepted.
    /// </summary>
    public ThemeItem Ref
    {
      get
      {
        return _ref;
      }
      set
      {
        if (this._ref == value) return;
        if (value != null && !CanReference(value))
          throw new Exception(string.Format(Strings.InvalidReference, FullName, value.FullName));
        _ref = value;
      }
    }

    public string Path
    {
      get
      {
        if (_owner != null)
        {
          return _owner.Path;
        }
        return string.Empty;
      }
    }

    public string FullName
    {
      get
      {
        if (_owner != null)
        {
          return _owner.Path + _name;
        }
        return _name;
      }
    }

    public virtual ThemeItemAttrs Attrs
    {
      get { return ThemeItemAttrs.None; }
    }

    public int Index
    {
      get
      {
        if (_owner == null)
          return -1;
        return _owner.IndexOf(this);
      }
    }

    /// <summary>
    /// Recurses up the parent chain; a detached item is its own top.
    /// </summary>
    public ThemeItem TopParent
    {
      get
      {
        ThemeItem o = Parent;
        if (o != null) return o.TopParent;
        return this;
      }
    }

    /// <summary>
    /// Nearest ThemeSectionPropBag at or above this item, or null if none exists.
    /// </summary>
    public ThemeSectionPropBag ThemeSection
    {
      get
      {
        ThemeItem o = this;
        while (!(o is ThemeSectionPropBag) && o != null) o = o.Parent;
        return (ThemeSectionPropBag)o;
      }
    }

    public ThemeItemCollection Owner
    {
      get
      {
        return _owner;
      }
      internal set
      {
        _owner = value;
      }
    }

    /// <summary>
    /// Reading this creates an empty collection on first use; use HasChildren to test without
    /// allocating.
    /// </summary>
    public ThemeItemCollection Children
    {
      get
      {
        if (_children == null)
          _children = new ThemeItemCollection(this);
        return _children;
      }
    }

    public bool HasChildren
    {
      get
      {
        return (_children != null && _children.Count > 0);
      }
    }

    public ThemeItem Parent
    {
      get
      {
        if (_owner != null)
          return _owner.Owner;
        return null;
      }
    }

    public virtual bool IsEmpty
    {
      get { return this.Ref == null; }
    }

    /// <summary>
    /// For an owned item, the setter throws when the item is Fixed, and otherwise lets the owner
    /// rename its entry before the field changes.
    /// </summary>
    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        if (this._name == value) return;
        if (_owner != null)
        {
          if (Fixed)
            throw new Exception(string.Format(Strings.ItemNameCanNotBeChanged, FullName));

          _owner.RenameItem(this, value);
        }
        this._name = value;
      }
    }

    /// <summary>
    /// True when this item's Attrs include FixedChildren or FixedTree, or any ancestor has
    /// FixedTree.
    /// </summary>
    public bool FixedChildren
    {
      get
      {
        if ((Attrs & ThemeItemAttrs.FixedChildren) != 0 ||
          (Attrs & ThemeItemAttrs.FixedTree) != 0)
          return true;

        for (ThemeItem p = Parent; p != null; p = p.Parent)
        {
          if ((p.Attrs & ThemeItemAttrs.FixedTree) != 0) return true;
        }

        return false;
      }
    }

    /// <summary>
    /// An item is fixed when its parent's children are fixed.
    /// </summary>
    public bool Fixed
    {
      get
      {
        ThemeItem p = Parent;
        if (p != null && p.FixedChildren) return true;
        else return false;
      }
    }

    public string DisplayName
    {
      get { return _displayName; }
      set { _displayName = value; }
    }

    public string Description
    {
      get { return _description; }
      set { _description = value; }
    }
    #endregion
  }
}
