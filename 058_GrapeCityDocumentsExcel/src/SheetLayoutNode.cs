/*
 * A tree node used when laying out written cells; it wraps a TemplateCell and links to a parent
 * and children. Most read-only properties just forward to the wrapped cell, so Node must be set
 * before any of them is read. Order, Top and Left start at -1. While still negative, their getters
 * copy the parent's value, resolved the same way up the chain, and cache it. A node therefore
 * takes its ancestor's position until it is given its own.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel;

internal class SheetLayoutNode
{
  private int top = -1;
  private int left = -1;
  /// <summary>
  /// The scale factors start at 1 and, unlike the position fields, are never taken from the parent.
  /// </summary>
  private int scaleX = 1;
  private int scaleY = 1;
  private bool changed;
  private object tag;
  private TemplateCell node;
  private SheetLayoutNode parent;
  private List<SheetLayoutNode> children;
  private double width;
  private double height;
  private bool isFixed;
  private int order = -1;

  public SheetLayoutNode()
  {
  }

  public int Order
  {
    get
    {
      // Example: a child whose order is -1 under a parent with Order 5 returns 5 and keeps 5 from
      // then on, even if the parent's order changes later.
      if (this.order < 0 && this.Parent != null)
        this.order = this.Parent.Order;
      return this.order;
    }
    set => this.order = value;
  }

  public int Top
  {
    get
    {
      // Same inheritance as Order: a negative top is filled from the parent once and then cached.
      if (this.top < 0 && this.Parent != null)
        this.top = this.Parent.Top;
      return this.top;
    }
    set => this.top = value;
  }

  public int Left
  {
    get
    {
      if (this.left < 0 && this.Parent != null)
        this.left = this.Parent.Left;
      return this.left;
    }
    set => this.left = value;
  }

  public int StartRow => this.node.Row;

  public int StartColumn => this.node.Column;

  public int ScaleX
  {
    get => this.scaleX;
    set => this.scaleX = value;
  }

  public int ScaleY
  {
    get => this.scaleY;
    set => this.scaleY = value;
  }

  public int EndRow => this.node.RowSpan;

  public int EndColumn => this.node.ColumnSpan;

  public DataRegionType Layout => this.node.Alignment;

  public Direction2 Kind => this.node.Direction;

  public bool Hidden => this.node.IsPagebreak;

  public bool Locked => this.node.IsMergedCell;

  public bool Selected => this.node.ShouldSkipMerge;

  public bool Changed
  {
    get => this.changed;
    set => this.changed = value;
  }

  public bool IsImage => this.node.TemplateKind == ExpressionKind.Image;

  public object Tag
  {
    get => this.tag;
    set => this.tag = value;
  }

  public TemplateCell Node
  {
    get => this.node;
    set => this.node = value;
  }

  public SheetLayoutNode Parent
  {
    get => this.parent;
    set => this.parent = value;
  }

  public List<SheetLayoutNode> Children
  {
    get => this.children;
    set => this.children = value;
  }

  public LayoutOptions Format => this.node.Formatting;

  public double Width
  {
    get => this.width;
    set => this.width = value;
  }

  public double Height
  {
    get => this.height;
    set => this.height = value;
  }

  public bool IsFixed
  {
    get => this.isFixed;
    set => this.isFixed = value;
  }

  public ElementStyle Anchor => this.node.Layer;

  /// <summary>
  /// True only when the cell has binding state whose Source has been set, as BindingState.Propagate
  /// does.
  /// </summary>
  public bool IsBound
  {
    get => this.node.Derivation is {Source: not null};
  }

  /// <summary>
  /// False when the cell has no binding state. Otherwise it is the state's IsForced flag, which
  /// TemplateSheetProcessor sets on cells covered by a group's overflow.
  /// </summary>
  public bool IsForced
  {
    get
    {
      BindingState derivation = this.node.Derivation;
      return derivation != null && derivation.IsForced;
    }
  }
}
