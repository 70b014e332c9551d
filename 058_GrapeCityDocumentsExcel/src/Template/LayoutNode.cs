/*
 * Groups template nodes into layout units that carry a row and column offset and a bounding range
 * computed on demand. Each unit links to at most one horizontal parent node and at most one
 * vertical parent node. Setting a parent first unregisters the unit from the old parent's links
 * and then registers it with the new one, so each parent's links stay in step. The bounds are the
 * union of the children's bounds and stay cached until ResetBounds, which also tells both parents
 * to invalidate. WorkQueue passes nodes that are still NotFilled to the expansion loop.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Template;

namespace GrapeCity.Documents.Excel.Template
{
  /// <summary>
  /// 缓存行列几个属性 left, top, width, height 和 cut
  /// </summary>
  internal class LayoutNode
  {
    private TemplateNode _left = null;
    private TemplateNode _top = null;    
    private int _width = 0;
    private int _height = 0;
    private List<TemplateNode> _cells = new List<TemplateNode>();
    /// <summary>
    /// Union of all children's Bounds; null means stale, and the next read of Bounds recomputes it.
    /// </summary>
    private CellRange4? _cut;
    private ReportNode _source;

    /// <summary>
    /// Stored in _width; GetX adds it to the parent's absolute row.
    /// </summary>
    public int OffsetX
    {
      get
      {
        return this._width;
      }
      set
      {
        this._width = value;
      }
    }

    public int OffsetY
    {
      get
      {
        return this._height;
      }
      set
      {
        this._height = value;
      }
    }

    public CellRange4 Bounds
    {
      get
      {
        // cut() reads _cells[0], so Bounds must not be read before AddChild has run at least once.
        if (this._cut == null)
        {
          this.cut();
        }
        var cut = _cut.Value;
        // Example: OffsetX 2, OffsetY 3 and a cut starting at row 1, column 4 give a range
        // starting at row 3, column 7, with the same size.
        return new CellRange4(OffsetX + cut.Row, OffsetY + cut.Column, cut.RowCount, cut.ColumnCount);
      }
    }

    public TemplateNode HorizontalParent
    {
      get
      {
        return this._left;
      }
      set
      {
        if (this._left != value)
        {
          if (this._left != null)
          {
            var t = this._left;
            // The field is cleared before RemoveLink, so the unit is already detached when the old
            // parent is told.
            this._left = null;
            t.RemoveLink(this);
          }

          this._left = value;
          if (this._left != null)
          {
            this._left.AddLink(this);
          }
        }
      }
    }

    public TemplateNode VerticalParent
    {
      get
      {
        return this._top;
      }
      set
      {
        if (this._top != value)
        {
          if (this._top != null)
          {
            var t = this._top;
            this._top = null;
            t.RemoveLink(this);
          }

          this._top = value;
          if (this._top != null)
          {
            this._top.AddLink(this);
          }
        }
      }
    }

    public ReportNode Source
    {
      get
      {
        return this._source;
      }
      private set
      {
        this._source = value;
      }
    }

    public IList<TemplateNode> Children
    {
      get { return _cells; }
    }

    public int GetX()
    {
      // The horizontal parent takes precedence; the vertical parent is used only when there is no
      // horizontal one, and with neither the offset stands alone.
      if (this.HorizontalParent != null)
      {
        return this.HorizontalParent.GetAbsoluteRow() + OffsetX;
      }

      if (this.VerticalParent != null)
      {
        return this.VerticalParent.GetAbsoluteRow() + OffsetX;
      }

      return OffsetX;
    }

    public int GetY()
    {
      // Mirrors GetX with the vertical parent checked first.
      if (this.VerticalParent != null)
      {
        return this.VerticalParent.GetAbsoluteColumn() + OffsetY;
      }

      if (this.HorizontalParent != null)
      {
        return this.HorizontalParent.GetAbsoluteColumn() + OffsetY;
      }

      return OffsetY;
    }

    public void ResetBounds()
    {
      // Parents are invalidated only when a cached value existed, so repeated resets do nothing.
      if (_cut != null)
      {
        _cut = null;
        this.HorizontalParent?.Invalidate();
        this.VerticalParent?.Invalidate();
      }
    }

    private void cut()
    {
      CellRange4 cut = this._cells[0].Bounds;
      for (int j = 1; j < this._cells.Count; j++)
      {
        cut.ExpandToInclude(this._cells[j].Bounds);
      }
      this._cut = cut;
    }

    public void AddChild(TemplateNode p)
    {
      this._cells.Add(p);
      // The child is linked back to this unit and the cache is dropped, so the next Bounds read
      // includes it.
      p.Link = this;
      this.ResetBounds();
    }

    public LayoutNode(ReportNode g)
    {
      this.Source = g;
    }

    public LayoutNode Clone()
    {
      // The children are copied with Clone(true), but the parents are not, so the clone stays
      // detached until HorizontalParent or VerticalParent is set.
      var copy = new LayoutNode(this.Source);
      copy.Source = this.Source;
      copy.OffsetX = this.OffsetX;
      copy.OffsetY = this.OffsetY;
      foreach (var cj in this.Children)
      {
        var copied = cj.Clone(true);
        copy.AddChild(copied);
      }
      return copy;
    }
  }

  /// <summary>
  /// TemplateNode队列
  /// </summary>
  internal class WorkQueue
  {
    private Queue<TemplateNode> queue = new Queue<TemplateNode>();
    /// <summary>
    /// Carries the formula segments that TemplateSection's constructor hands to every Expand call.
    /// </summary>
    public IList<TemplateNode2> items;
    public int Count
    {
      get
      {
        return queue.Count;
      }
    }

    public void Enqueue(TemplateNode node)
    {
      // Nodes in any other state are dropped without notice, so enqueuing an already expanded node
      // has no effect.
      if (node.State == ExpansionState2.NotFilled)
      {
        queue.Enqueue(node);
      }
    }

    public TemplateNode Dequeue()
    {
      return queue.Dequeue();
    }
  }
}
