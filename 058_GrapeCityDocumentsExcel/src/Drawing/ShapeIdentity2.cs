/*
 * Carries a shape's identity and behavior settings: a name, its own GUID and its parent's GUID,
 * caption, description, tag, group, and four flags. Clone copies everything except the shape GUID,
 * which it regenerates, so a copy stays under the same parent but has an identity of its own.
 */
using System;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class ShapeIdentity2
  {
    #region 公开属性
    public string Name
    {
      get { return this.name; }
      set { this.name = value; }
    }

    /// <summary>
    /// ShapeGuid is Guid.Empty until it is assigned.
    /// </summary>
    public Guid ShapeGuid
    {
      get { return shapeGuid; }
      set { shapeGuid = value; }
    }

    public Guid ParentGuid
    {
      get { return parentGuid; }
      set { parentGuid = value; }
    }

    public string Caption
    {
      get { return caption; }
      set { caption = value; }
    }

    public string Description
    {
      get { return description; }
      set { description = value; }
    }

    public string Tag
    {
      get { return tag; }
      set { tag = value; }
    }

    public string Group
    {
      get { return group; }
      set { group = value; }
    }

    public bool IsSelectable
    {
      get { return isSelectable; }
      set { isSelectable = value; }
    }

    public bool IsPrintable
    {
      get { return isPrintable; }
      set { isPrintable = value; }
    }

    public bool IsMovable
    {
      get { return this.isMovable; }
      set { this.isMovable = value; }
    }

    public bool IsResizable
    {
      get { return this.isResizable; }
      set { this.isResizable = value; }
    }
    #endregion

    private string name;
    private Guid shapeGuid;
    private Guid parentGuid;
    private string caption;
    private string description;
    private string tag;
    private string group;
    /// <summary>
    /// Selectable, movable and resizable start true; printable starts false.
    /// </summary>
    private bool isSelectable = true;
    private bool isPrintable;
    private bool isMovable = true;
    private bool isResizable = true;

    /// <summary>
    /// Guid.NewGuid gives the copy a new ShapeGuid. ParentGuid and every other value are copied
    /// unchanged.
    /// </summary>
    internal ShapeIdentity2 Clone()
    {
      return new ShapeIdentity2()
      {
        Name = this.Name,
        ShapeGuid = Guid.NewGuid(),
        ParentGuid = this.ParentGuid,
        Caption = this.Caption,
        Description = this.Description,
        Tag = this.Tag,
        Group = this.Group,
        IsSelectable = this.IsSelectable,
        IsPrintable = this.IsPrintable,
        IsMovable = this.IsMovable,
        IsResizable = this.IsResizable,
      };
    }
  }
}
