#pragma warning restore 1591
#region ** Factory
namespace C1.Win.Themes
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.ComponentModel;
	using C1.Win.Themes.Utils;
	using C1.Win.Themes.Serialization;

  /// <summary>
  /// Compare looks only at Ref, by string equality. A null value throws.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal class ItemState
  {
    public string Ref;

    public virtual bool Compare(ItemState value)
    {
      return Ref == value.Ref;
    }
  }

	/// <summary>
  /// Represent an item of a theme.
  /// </summary>
  /// <remarks>
  /// <para>A theme item can be:</para>
  /// <list type="bullet">
  /// <item>A value</item>
  /// <item>A reference to another theme item</item>
  /// <item>An empty item (no value, no reference)</item>
  /// <item>A list of sub-item</item>
  /// </list>
  /// </remarks>
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal class ThemeItem : 
    INamedSerializable,
    C1.Win.Themes.Serialization.ISerializable
  {
    #region Fields
    /// <summary>
    /// Bit flags packed into flagsA. Each mask must use its own bit.
    /// </summary>
    const byte HIDDEN_MASK = 1;
    const byte DISABLED_MASK = 4;

    private byte flagsA;
    private string _name;
    private ThemeItemCollection _owner;
    private ThemeItemCollection _children;
    private ThemeItem _ref;
    private string _displayName;
    private string _description;
    internal string VisibleChildren;
    internal string HiddenChildren;
    #endregion

    #region Constructors
    public ThemeItem() : this(null)
    {
    }

    /// <summary>
    /// Attrs and InitChildren are virtual and run from the base constructor, before a derived
    /// constructor body. Overrides must not depend on state that body sets.
    /// </summary>
    public ThemeItem(string name)
    {
      _name = name;
      if ((Attrs & ThemeItemAttrs.InitChildren) == ThemeItemAttrs.InitChildren)
        InitChildren();
    }
    #endregion

    #region Not secure methods

    #region Serialize methods
    /// <summary>
    /// Items with InitChildren rebuild their children when constructed. For them, children are
    /// written only when some child holds a value. For other items, any children are written.
    /// </summary>
    protected virtual bool SerializeChildren()
    {
      if (!HasChildren)
        return false;

      if ((Attrs & ThemeItemAttrs.InitChildren) != ThemeItemAttrs.InitChildren)
        return true;

      foreach (ThemeItem child in Children)
      {
        if (!child.IsTreeEmpty())
          return true;
      }
      return false;
    }

    protected virtual void SerializeReset()
    {
      // Only Hidden, the reference and the children's contents are cleared. DisplayName,
      // Description and the visibility lists keep their values until they are read again.
      SetFlag(HIDDEN_MASK, false);
      _ref = null;
      if (_children != null)
        ((C1.Win.Themes.Serialization.ISerializable)_children).Reset();
    }

    protected virtual void SerializeReadProp(
      Serializer serializer, string propName, Type type, string objectName)
    {
      switch (propName)
      {
        case PROP_REF:
          // The reference is resolved through a callback, so it may point to an item read later.
          // Assigning through Ref runs CanReference and throws on a cycle.
          serializer.ReadRef(
            delegate(Serializer s, Object r)
            {
              Ref = (ThemeItem)r;
            });
          break;
        case PROP_CHILDREN:
          serializer.ReadObject(Children);
          break;
        // "Caption" is read as an alias of DisplayName. Only DisplayName is ever written.
        case PROP_CAPTION:
        case PROP_DISPLNAME:
          _displayName = serializer.ReadString();
          break;
        case PROP_DESC:
          _description = serializer.ReadString();
          break;
        case PROP_VISIBLE_CHILDREN:
          VisibleChildren = serializer.ReadString();
          break;
        case PROP_HIDDEN_CHILDREN:
          HiddenChildren = serializer.ReadString();
          break;
        // Unknown property names go to the children. Reading Children creates the collection if it
        // is absent.
        default:
          ((C1.Win.Themes.Serialization.ISerializable)Children).ReadProp(serializer, propName, type, objectName);
          break;
      }
    }

    protected virtual void SerializeWrite(Serializer serializer)
    {
      // Null and empty strings are skipped, so both read back as null.
      if (!string.IsNullOrEmpty(VisibleChildren))
        serializer.WriteStringProp(PROP_VISIBLE_CHILDREN, VisibleChildren);
      if (!string.IsNullOrEmpty(HiddenChildren))
        serializer.WriteStringProp(PROP_HIDDEN_CHILDREN, HiddenChildren);
      if (!String.IsNullOrEmpty(_displayName))
        serializer.WriteStringProp(PROP_DISPLNAME, _displayName);
      if (!String.IsNullOrEmpty(_description))
        serializer.WriteStringProp(PROP_DESC, _description);

      if (_ref != null)
        serializer.WriteRefProp(PROP_REF, _ref);

      if (SerializeChildren())
        serializer.WriteObjectProp(PROP_CHILDREN, _children, false);
    }

    /// <summary>
    /// vis is stored into Hidden. True hides the item and its whole subtree, false shows it.
    /// </summary>
    private void VisibleChildren_SetVisible(ThemeItem item, bool vis)
    {
      item.Hidden = vis;        // Hide child and children
      if (item.HasChildren)
      {
        foreach (ThemeItem child in item.Children)
          VisibleChildren_SetVisible(child, vis);
      }
    }

    /// <summary>
    /// item must be a descendant of this. The parent walk stops only on reaching this.
    /// </summary>
    private void VisibleChildren_MakeItemVisible(ThemeItem item)
    {
      VisibleChildren_SetVisible(item, false); // Make visible all children of item

      // Make all parents until "this", visible
      ThemeItem p = item.Parent;
      while (p != this)
      {
        p.Hidden = false;
        p = p.Parent;
      }
    }

    /// <summary>
    /// This method should be called only from the generated code.
    /// </summary>
    protected virtual void SerializeAfterDeserialization(Serializer serializer)
    {
      ApplyChildVisibility();
    }
    #endregion

    void AddToList(ThemeItem item, List<ThemeItem> items)
    {
      // Check if the item is already in the list, or child of an item already in the list
      foreach (ThemeItem i in items)
      {
        if (item == i || item.IsChildFor(i))
          return;
      }
      items.Add(item);
    }

    // Scan items recursively for items that refer to this item
    void ScanItemsForLinkedItemz(
      ThemeItemCollection items, 
      List<ThemeItem> references,
      bool directLinksOnly)
    {
      foreach (ThemeItem item in items)
      {
        // Skipping this also skips its subtree. Descendants are scanned separately when
        // includeChildren is true.
        if (item != this)
        {
          IList<ThemeItem> l = item.GetReferences(directLinksOnly);
          if (l != null && l.Contains(this))
            AddToList(item, references);
          if (item.HasChildren)
            ScanItemsForLinkedItemz(item.Children, references, directLinksOnly);
        }
      }
    }

    void ScanItemsForLinkedItems(
      ThemeItemCollection items,
      List<ThemeItem> references,
      bool includeChildren, bool directLinksOnly)
    {
      ScanItemsForLinkedItemz(items, references, directLinksOnly);
      // Each descendant repeats a full scan for items that refer to it. The cost grows with
      // subtree size times tree size.
      if (includeChildren && HasChildren)
      {
        foreach (ThemeItem item in Children)
          item.ScanItemsForLinkedItems(items, references, includeChildren, directLinksOnly);
      }
    }

    internal void ResetChildren()
    {
      // HasChildren becomes false. The next read of Children creates a new empty collection.
      _children = null;
    }

    /// <summary>
    /// This function updates the visible children for a deserialized theme 
    /// with no state information.
    /// </summary>
    internal void ApplyChildVisibility()
    {
      if (HasChildren)
      {
        // VisibleChildren takes precedence; HiddenChildren is used only when VisibleChildren is
        // null or empty. Example: "A,B" hides every child and descendant, then shows A and B with
        // their subtrees. Names that do not resolve are ignored.
        if (!string.IsNullOrEmpty(VisibleChildren))
        {
          foreach (ThemeItem item in Children)
            VisibleChildren_SetVisible(item, true); // All children are now hidden

          // Send list of children (viewed + their children) to become visible first
          string[] sVis = VisibleChildren.Split(',');
          foreach (string s1 in sVis)
          {
            ThemeItem item = Children.GetItemByPath(s1.Trim());
            if (item != null)
              VisibleChildren_MakeItemVisible(item);
          }
        }
        else
        {
          if (!string.IsNullOrEmpty(HiddenChildren))
          {
            string[] sHid = HiddenChildren.Split(',');
            foreach (string s1 in sHid)
            {
              ThemeItem item = Children.GetItemByPath(s1.Trim());
              if (item != null)
                VisibleChildren_SetVisible(item, true);
            }
          }
        }
      }
    }

    internal void UpdateChildVisibility(C1.Win.Themes.Serialization.Serializer ser)
    {
      // Only direct children are considered, and HiddenChildren is never produced here. Example:
      // children A (visible), B (hidden) and C (visible) give "A,C". If all children are visible,
      // both lists stay null.
      VisibleChildren = null;
      HiddenChildren = null;

      if (!HasChildren)
        return;

      int iVis = 0;
      foreach (ThemeItem item in Children)
      {
        if (!item.Hidden)
          iVis++;
      }
      if (iVis == Children.Count)
        return;

      VisibleChildren = string.Empty;
      if (iVis == 0)
      {
        // VisibleChildren stays an empty string here. SerializeWrite skips empty strings, so this
        // case is only logged.
        ser.AddLog("Warnings", FullName, "All children are hidden");
      }
      else
      {
        foreach (ThemeItem item in Children)
        {
          if (!item.Hidden)
            VisibleChildren += item.Name + ",";
        }
        // Drops the trailing comma. iVis > 0 guarantees at least one name was appended.
        VisibleChildren = VisibleChildren.Substring(0, VisibleChildren.Length - 1);
      }
    }

    protected void SetFlag(byte mask, bool value)
    {
      if (value)
        flagsA |= mask;
      else
        flagsA &= (byte)~mask;
    }

    protected bool GetFlag(byte mask)
    {
      return ((flagsA & mask) != 0);
    }
    #endregion

    #region Virtual protected methods
    /// <summary>
    /// Create the children structure if not already present.
    /// By default, this function does nothing.
    /// </summary>
    protected virtual void InitChildren()
    {
    }
    #endregion

    #region Virtual public methods
    /// <summary>
    /// Get a list of references found in this theme item.
    /// </summary>
    /// <param name="directReferencesOnly">
    /// Set to true so to exclude an indirect reference.
    /// The parameter is not used in this func.
    /// </param>
    /// <returns>
    /// Reference list found in this theme item.
    /// </returns>
    public virtual IList<ThemeItem> GetReferences(bool directReferencesOnly)
    {
      if (Ref == null)
        return null;
      return new ThemeItem[] { Ref };
    }

    /// <summary>
    /// Replace references within this item
    /// </summary>
    /// <param name="oldRef">The old Reference.</param>
    /// <param name="newRef">The newe Reference.</param>
    public virtual void ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
    {
      if (Ref == oldRef)
        Ref = newRef;
    }

    #endregion

    #region Working with other items
    /// <summary>
    /// Return the themesection to which this item belongs.
    /// </summary>
    /// <returns></returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public ThemeSectionPropBag GetThemeSection()
    {
      // The item itself is checked first. The walk stops at a C1Theme without returning it, and
      // returns null when no section is found. The ThemeSection property does not stop at C1Theme.
      ThemeItem item = this;
      while (true)
      {
        if (item is ThemeSectionPropBag)
          return (ThemeSectionPropBag)item;
        item = item.Parent;
        if (item == null || item is C1Theme)
          break;
      }
      return null;
    }

    /// <summary>
    /// Find ThemeItems that refers to this ThemeItem.
    /// </summary>
    /// <param name="linkedItems">This list is filled with item that refers to this ThemeItem.</param>
    /// <param name="includeChildren">When true, the ThemeItems are also searched in the children of this ThemeItem.</param>
    /// <param name="directLinksOnly">When true, the Ref property of each ThemeItem is only checked.
    /// Otherwise, the Ref properties of the sub items are checked as well.</param>
    public void GetLinkedItems(List<ThemeItem> linkedItems, bool includeChildren, bool directLinksOnly)
    {
      ThemeItem item = this.TopParent;
      if (item == null)
        // Must not happen
        return;
      // The scan starts at the top parent's children, so the top parent itself is never reported.
      ScanItemsForLinkedItems(item.Children, linkedItems, includeChildren, directLinksOnly);
    }

    /// <summary>
    /// Return the name of this ThemeItem relative to another ThemeItem.
    /// The function lets you get the full name relative to the TopParent if needed.
    /// </summary>
    /// <param name="parent">Direct parent relative to which is returned the name of this ThemeItem.</param>
    /// <returns>Return the name of this ThemeItem relative to another ThemeItem.</returns>
    public string GetRelativeName(ThemeItem parent)
    {
      // Example: for root R > A > B, B.GetRelativeName(A) is "B", B.GetRelativeName(R) is "A\B"
      // and B.GetRelativeName(null) is "R\A\B". The result is null when parent is not an ancestor.
      StringBuilder sb = new StringBuilder(Name);
      ThemeItem item = this;
      while (item != null && item.Parent != parent)
      {
        if (item.Parent == null)
          return null;
        sb.Insert(0, '\\');
        sb.Insert(0, item.Parent.Name);
        item = item.Parent;
      }
      if (item == null)
        return null;
      return sb.ToString();
    }

    /// <summary>
    /// Check if this ThemeItem can reference another ThemeItem.
    /// </summary>
    /// <param name="themeItem">ThemeItem to be referenced by this one.</param>
    /// <returns>
    ///   <para>True: the ThemeItem can be referenced without creating a cycle.</para>
    ///   <para>False: the ThemeItem cannot be referenced by this ThemeItem.</para>
    /// </returns>
    public virtual bool CanReference(ThemeItem themeItem)
    {
      // Follows only the target's Ref chain. Referencing is refused if the chain reaches this,
      // because that would make a cycle. ThemePropBase targets are always refused.
      if (themeItem is ThemePropBase)
        return false;
      while (themeItem != null)
      {
        if (themeItem == this)
          return false;
        themeItem = themeItem.Ref;
      }
      return true;
    }

    /// <summary>
    /// Returns true if this ThemeItem is a descendant of the given ThemeItem.
    /// </summary>
    public bool IsChildFor(ThemeItem themeItem)
    {
      // Strict descendant test: an item is never a child for itself.
      for (ThemeItem ti = this; ti != null; ti = ti.Parent)
      {
        if (ti.Parent == themeItem)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Get the defaut value of a child ThemeItem property.
    /// </summary>
    /// <param name="child">ThemeItem to find value.</param>
    /// <returns>The default value</returns>
    public virtual DefaultValue GetChildPropDefaultValue(ThemePropBase child)
    {
      return DefaultValue.NoValue;
    }

    /// <summary>
    /// Makes the ThemeItem empty.
    /// </summary>
    /// <remarks>Use MakeTreeEmpty for making all child items empty too.</remarks>
    public virtual void MakeEmpty()
    {
      // Override in descendant items
      _ref = null;
    }

    /// <summary>
    /// Makes the ThemeItem and his children empty.
    /// See <see cref="ThemeItem.MakeEmpty"/> for details for each ThemeItem.
    /// </summary>
    public void MakeTreeEmpty()
    {
      MakeEmpty();

      if (HasChildren)
      {
        foreach (ThemeItem child in Children)
          child.MakeTreeEmpty();
      }
    }

    ThemeItem CreateObject()
    {
      Type type = GetType();
      // A factory registered in the serializer's type table is preferred. Otherwise the type needs
      // a public parameterless constructor.
      CreateObjectDelegate createObject = ThemeSerializer.DefaultTypeInfoTable.GetCreateDelegate(type);
      if (createObject == null)
        return (ThemeItem)Activator.CreateInstance(type);
      return (ThemeItem)createObject();
    }

    /// <summary>
    /// Returns <see langword="true"/> if the item and all the children are empty, 
    /// otherwise <see langword="false"/>.
    /// </summary>
    /// <returns></returns>
    /// <remarks>A theme item can contain references and children. References are not 
    /// considered as children.</remarks>
    public virtual bool IsTreeEmpty()
    {
      if (!IsEmpty)
        return false;
      if (!HasChildren)
        return true;
      foreach (ThemeItem child in Children)
      {
        if (!child.IsTreeEmpty())
          return false;
      }
      return true;
    }

    /// <summary>
    /// Make an item as a copy of the given one, copying only attributes not value and references.
    /// Does NOT handles the children.
    /// </summary>
    /// <param name="source">ThemeItem to copy.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public virtual void AssignAttrsFrom(ThemeItem source)
    {
      // Disabled and Name are not copied.
      this.Hidden = source.Hidden;
      this._displayName = source._displayName;
      this._description = source._description;
      this.VisibleChildren = source.VisibleChildren;
      this.HiddenChildren = source.HiddenChildren;
    }

    /// <summary>
    /// Assign the reference of object "source" to object "this".
    /// </summary>
    /// <param name="source">ThemeItem to copy.</param>
    public virtual void AssignValueFrom(ThemeItem source)
    {
      // The reference is copied as-is and still points into source's tree. The Ref setter's cycle
      // check is bypassed.
      this._ref = source._ref;
    }

    /// <summary>
    /// Assign the value of another ThemeItem and redirect the references to the top parent of this ThemeItem.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void AssignStateFrom(ThemeItem source)
    {
      AssignValueFrom(source);
      // References that lead outside this tree are re-resolved by full name under this item's top
      // parent.
      RedirectReferences(TopParent);
    }

    /// <summary>
    /// Assign all elements of the ThemeItem TopSource to this ThemeItem.
    /// </summary>
    /// <param name="source">ThemeItem to copy from.</param>
    /// <remarks>This functions copies also reference object to References of the new object.</remarks>
    public virtual void AssignFrom(ThemeItem source)
    {
      AssignAttrsFrom(source);
      AssignValueFrom(source);

      if (!source.HasChildren)
      {
        _children = null;
        return;
      }
      // Existing children are discarded and rebuilt, so the result mirrors source's child
      // structure exactly.
      Children.ClearInt();

      foreach (ThemeItem srcChildItem in source.Children)
      {
        ThemeItem destChildItem = srcChildItem.CreateObject();
        // The name is set before AddInt, so the child joins the collection under its final name.
        // Being added before its own AssignFrom gives it a Parent during the recursive copy.
        destChildItem._name = srcChildItem._name;
        Children.AddInt(destChildItem);
        destChildItem.AssignFrom(srcChildItem);
      }
    }

    /// <summary>
    /// Create and return a new theme with the ThemePropBase and its children.
    /// </summary>
    public ThemeItem Clone()
    {
      // The clone has no owner. Its references still point into the original tree until
      // RedirectReferences is called.
      ThemeItem item = CreateObject();
      item._name = this._name;
      item.AssignFrom(this);
      return item;
    }

    /// <summary>
    /// Redirect references/links of this ThemeItem and its children.
    /// </summary>
    /// <param name="newTopParent">Top parent where new redirected references/links has to be searched in.</param>
    public void RedirectReferences(ThemeItem newTopParent)
    {
      // Only direct references are redirected. One that already lies under newTopParent is left
      // alone; any other is looked up by the same full name.
      IList<ThemeItem> refList = GetReferences(true);
      if (refList != null && refList.Count > 0)
      {
        foreach (ThemeItem refItem in refList)
        {
          if (refItem.TopParent != newTopParent)
          {
            string path = refItem.FullName;
            ReplaceReference(refItem, newTopParent.Children.GetItemByPath(path));
          }
        }
      }
      if (HasChildren)
      {
        foreach (ThemeItem child in Children)
          child.RedirectReferences(newTopParent);
      }
    }

    /// <summary>
    /// Compares whether 2 items points to same reference or state.
    /// </summary>
    /// <param name="ti">The ThemeItem to compare.</param>
    /// <returns><para>This function returns True, if the ThemeItem points either to same reference 
    /// or has the same state.</para></returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public virtual bool IsStateEqual(ThemeItem ti)
    {
      // Compares references by path, not identity, so items in two copies of a tree can be
      // state-equal.
      return Utils.Utils.IsRefPathEqual(_ref, ti._ref);
    }
    #endregion

    #region Properties
    /// <summary>
    /// Set to true to hide a theme item from the editor.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool Hidden
    {
      get { return GetFlag(HIDDEN_MASK); }
      set { SetFlag(HIDDEN_MASK, value); }
    }

    /// <summary>
    /// 'Default Item' means Disabled = false (Value at default theme or no Value at default theme at all).
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool Disabled
    {
      get { return GetFlag(DISABLED_MASK); }
      set { SetFlag(DISABLED_MASK, value); }
    }

    /// <summary>
    /// Gets or sets a link to the ThemeItem that defines the value.
    /// </summary>
    public ThemeItem Ref
    {
      get
      {
        return _ref;
      }
      set
      {
        // An unchanged value returns before the cycle check. Null is always accepted.
        if (_ref == value)
          return;
        if (value != null && !CanReference(value))
          throw new Exception(string.Format(Strings.InvalidReference, this.FullName, value.FullName));
        _ref = value;
      }
    }

    /// <summary>
    /// Gets the full name of the parent item.
    /// </summary>
    public string Path
    {
      get
      {
        if (_owner != null)
          return _owner.Path;
        return string.Empty;
      }
    }

    /// <summary>
    /// The name of the theme item with the path of the parents.
    /// </summary>
    public string FullName
    {
      get
      {
        if (_owner != null)
          return _owner.Path + _name;
        return _name;
      }
    }

    /// <summary>
    /// Attributes of a ThesmeItem
    /// </summary>
    public virtual ThemeItemAttrs Attrs
    {
      get { return ThemeItemAttrs.None; }
    }

    /// <summary>
    /// Return the index of the ThemeItem inside its parent.
    /// </summary>
    public int Index
    {
      get
      {
        // -1 when the item is not in a collection.
        if (_owner == null)
          return -1;
        else
          return _owner.IndexOf(this);
      }
    }

    /// <summary>
    /// Get the theme item that has no parent.
    /// </summary>
    public ThemeItem TopParent
    {
      get
      {
        // Never null: an item without a parent is its own top parent.
        ThemeItem parent = Parent;
        // If no parent
        if (parent != null)
          return parent.TopParent;
        return this;
      }
    }
    /// <summary>
    /// Gets the theme.
    /// </summary>
    /// <value>The theme.</value>
    public ThemeSectionPropBag ThemeSection
    {
      get
      {
        ThemeItem theme = this;
        // Can return null if "this" is the theme already and has no parent !
        while (theme != null && !(theme is ThemeSectionPropBag))
          theme = theme.Parent;
        // Can return null if "theme" is a temporary theme (not connected to a C1Theme).
        return (ThemeSectionPropBag)theme;
      }
    }

    /// <summary>
    /// Reference to the owner collection of the item.
    /// </summary>
    /// <remarks>If null, the collection is root.</remarks>
    public ThemeItemCollection Owner
    {
      get { return _owner; }
      internal set { _owner = value; }
    }

    /// <summary>
    /// A ThemeItemCollection owned by this ThemeItem
    /// </summary>
    public ThemeItemCollection Children
    {
      get
      {
        // Created on first read. Test HasChildren to avoid allocating an empty collection.
        if (_children == null)
          _children = new ThemeItemCollection(this);
        return _children;
      }
    }

    /// <summary>
    /// Returns true if this item contains at least one sub collection 
    /// with at least one item into it.
    /// </summary>
    public bool HasChildren
    {
      // False for a collection that exists but is empty.
      get { return _children != null && _children.Count > 0; }
    }

    /// <summary>
    /// Get the parent of this item.
    /// </summary>
    public ThemeItem Parent
    {
      get
      {
        // If collection null, not added into _owner
        if (_owner != null)
          return _owner.Owner;
        return null;
      }
    }
    #region Empties

    /// <summary>
    /// Returns true if the item is containing no value, no reference.
    /// </summary>
    /// <remarks>
    /// Override in descendant classes.
    /// </remarks>
    public virtual bool IsEmpty
    {
      get { return Ref == null; }
    }

    #endregion
    #endregion
    #region Protected Attribute properties
    /// <summary>
    /// Gets or sets the name of the ThemeItem.
    /// </summary>
    public string Name
    {
      get
      {
        return _name; 
      }
      set
      {
        // Setting the same name is a no-op, even on a fixed item. Unowned items are renamed
        // without validation.
        if (_name == value)
          return;
        if (_owner != null)
        {
          if (Fixed)
            throw new Exception(string.Format(Strings.ItemNameCanNotBeChanged, FullName));
          _owner.ValidateItemName(this, value);
        }
        _name = value;
      }
    }

    /// <summary>
    /// <para>Return true if this item children cannot be changed by the editor.</para>
    /// <para>This item children are created at the initialization of the tool, and must not change
    /// at runtime.</para>
    /// </summary>
    public bool FixedChildren
    {
      get
      {
        // True when this item has FixedChildren or FixedTree, or any ancestor has FixedTree.
        if ((Attrs & (ThemeItemAttrs.FixedChildren | ThemeItemAttrs.FixedTree)) != 0)
          return true;
        for (ThemeItem item = this.Parent; item != null; item = item.Parent)
        {
          if ((item.Attrs & ThemeItemAttrs.FixedTree) != 0)
            return true;
        }
        return false;
      }
    }

    /// <summary>
    /// <para>Return true if this item full tree including children cannot be changed by the editor.</para>
    /// <para>This item is created at the initialization of the tool, and must not change
    /// at runtime.</para>
    /// </summary>
    public bool Fixed
    {
      get
      {
        var o = Parent;
        // Depends only on the parent, so a root item is never Fixed.
        return o != null && o.FixedChildren;
      }
    }

    /// <summary>
    /// ThemeItem display name.
    /// </summary>
    public string DisplayName
    {
      get { return _displayName; }
      set { _displayName = value; }
    }

    /// <summary>
    /// ThemeItem description.
    /// </summary>
    public string Description
    {
      get { return _description; }
      set { _description = value; }
    }

    
    #endregion
    #region ISerializable interface
    void C1.Win.Themes.Serialization.ISerializable.Reset()
    {
      SerializeReset();
    }

    void C1.Win.Themes.Serialization.ISerializable.ReadProp(
      C1.Win.Themes.Serialization.Serializer serializer,
      string propName, Type type, string objectName)
    {
      SerializeReadProp(serializer, propName, type, objectName);
    }

    void C1.Win.Themes.Serialization.ISerializable.Write(C1.Win.Themes.Serialization.Serializer serializer)
    {
      SerializeWrite(serializer);
    }

    void C1.Win.Themes.Serialization.ISerializable.AfterDeserialization(C1.Win.Themes.Serialization.Serializer serializer)
    {
      SerializeAfterDeserialization(serializer);
    }
    #endregion
    #region INamedSerializable interface
    string INamedSerializable.Name
    {
      get { return _name; }
      // Sets the field directly, skipping the Fixed check and the owner's name validation in Name.
      set { _name = value; }
    }
    #endregion

    #region Constants
    const string PROP_CHILDREN = "Children";
    const string PROP_REF = "Ref";
    const string PROP_CAPTION = "Caption";
    const string PROP_DISPLNAME = "DisplayName";
    const string PROP_DESC = "Description";
    const string PROP_VISIBLE_CHILDREN = "VisibleChildren";
    const string PROP_HIDDEN_CHILDREN = "HiddenChildren";
    #endregion
  }
		#endregion
#pragma warning restore 1591
}
