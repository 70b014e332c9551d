/*
 * Holds a GroupListbar's groups. Every insert attaches the group to the owner, while each remove
 * or clear detaches groups, and every change lays out and repaints the whole owner. The collection
 * is written and read as a count followed by each group's own binary record.
 */
namespace GrapeCity.QuaveRen.Design.Toolbox
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.IO;

  [Serializable]
  internal sealed class GroupCollection : Collection<Group>
  {
    private readonly GroupListbar _parent;

    internal GroupCollection(GroupListbar parent)
    {
      this._parent = parent;
    }

    internal bool FlatLook
    {
      set
      {
        foreach (Group group in this)
          group.FlatLook = value;
      }
    }

    internal void AddRange(IList<Group> values)
    {
      if (values == null)
        throw new ArgumentNullException();
      foreach (Group group in (IEnumerable<Group>) values)
        this.Add(group);
    }

    protected override void InsertItem(int index, Group item)
    {
      // Null groups are rejected before insertion, so every stored item can be attached to the
      // owner.
      if (item == null)
        throw new NullReferenceException("Cannot add null group to collection");
      base.InsertItem(index, item);
      item.SetListControl(this._parent);
      this.InvalidateParent();
    }

    protected override void RemoveItem(int index)
    {
      Group group = this.Items[index];
      group.SetListControl((GroupListbar) null);
      base.RemoveItem(index);
      // The selection is cleared when the removed group was selected and other groups remain. When
      // none remain, InvalidateParent clears it instead.
      if (this.Count > 0 && group == this._parent.Selected)
        this._parent.Selected = (Group) null;
      this.InvalidateParent();
    }

    protected override void ClearItems()
    {
      foreach (Group group in this.Items)
        group.SetListControl((GroupListbar) null);
      base.ClearItems();
      this.InvalidateParent();
    }

    internal void Save(BinaryWriter writer)
    {
      writer.Write(this.Count);
      foreach (Group group in this)
        group.Save(writer);
    }

    internal void Load(BinaryReader reader)
    {
      // Loading replaces the existing groups rather than appending to them.
      this.Clear();
      int num = reader.ReadInt32();
      for (int index = 0; index < num; ++index)
      {
        Group group = new Group();
        // Each group is added before it loads, so it is attached first and its Tools collection is
        // created with the owner as parent.
        this.Add(group);
        group.Load(reader);
      }
    }

    private void InvalidateParent()
    {
      // An empty collection cannot have a selected group, so the selection is cleared.
      if (this.Count == 0)
        this._parent.Selected = (Group) null;
      this._parent.PerformLayout();
      this._parent.Invalidate();
    }
  }
}
