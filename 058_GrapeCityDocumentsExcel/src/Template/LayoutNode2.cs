/*
 * Keeps layout bookkeeping for template expansion. LayoutNode2 groups TemplateNode2 children under
 * optional X and Y parent links, caches the union of the children's local bounds, and clears that
 * cache up through both parents when it changes. PendingQueue only accepts nodes whose Expansion
 * is zero. SizeTable maps positions to stored row or column sizes, keeping each index in
 * complemented form.
 */
#nullable disable

using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Template
{
  internal class LayoutNode2
  {
    private TemplateNode2 xParent;
    private TemplateNode2 yParent;
    private int offsetX;
    private int offsetY;

    private List<TemplateNode2> children = new List<TemplateNode2>();

    private CellRange4? bounds;

    private ReportNode style;

    public LayoutNode2(ReportNode wb)
    {
      Style = wb;
    }

    public int OffsetX { get => offsetX; set => offsetX = value; }
    public int OffsetY { get => offsetY; set => offsetY = value; }

    /// <summary>
    /// Prefers XParent's Left and falls back to YParent's Left, so a node linked only vertically
    /// still gets a horizontal origin. With no parent, the offset is absolute.
    /// </summary>
    public int AbsoluteX
    {
      get
      {
        if (XParent != null)
          return XParent.Left + OffsetX;
        if (YParent != null)
          return YParent.Left + OffsetX;
        return OffsetX;
      }
    }

    /// <summary>
    /// Mirrors AbsoluteX, but with the priority reversed: YParent first, then XParent.
    /// </summary>
    public int AbsoluteY
    {
      get
      {
        if (YParent != null)
          return YParent.Top + OffsetY;
        if (XParent != null)
          return XParent.Top + OffsetY;
        return OffsetY;
      }
    }

    /// <summary>
    /// Computes the union lazily on first read and keeps it until Invalidate. The returned range is
    /// the cached union shifted by this node's offsets.
    /// </summary>
    public CellRange4 Bounds
    {
      get
      {
        if (!bounds.HasValue)
          ComputeBounds();
        var a = bounds.Value;
        return new CellRange4(OffsetX + a.Row, OffsetY + a.Column, a.RowCount, a.ColumnCount);
      }
    }

    public TemplateNode2 XParent
    {
      get { return xParent; }
      set
      {
        if (xParent != value)
        {
          if (xParent != null)
          {
            // Clears the field before calling RemoveLink, so this node no longer reports the old
            // parent during that call.
            var a = xParent;
            xParent = null;
            a.RemoveLink(this);
          }

          xParent = value;
          if (xParent != null)
          {
            xParent.AddLink(this);
          }
        }
      }
    }

    public TemplateNode2 YParent
    {
      get { return yParent; }
      set
      {
        if (yParent != value)
        {
          if (yParent != null)
          {
            var a = yParent;
            yParent = null;
            a.RemoveLink(this);
          }

          yParent = value;
          if (yParent != null)
          {
            yParent.AddLink(this);
          }
        }
      }
    }

    public ReportNode Style
    {
      get { return style; }
      private set { style = value; }
    }

    public IList<TemplateNode2> Children => children;

    /// <summary>
    /// Propagates only when a cached value existed. Repeated calls therefore stop at the first node
    /// that is already clear, rather than walking the parents again.
    /// </summary>
    public void Invalidate()
    {
      if (bounds != null)
      {
        bounds = null;
        XParent?.InvalidateBounds();
        YParent?.InvalidateBounds();
      }
    }

    /// <summary>
    /// Reads children[0], so calling it with no children throws ArgumentOutOfRangeException.
    /// </summary>
    private void ComputeBounds()
    {
      var a = children[0].LocalBounds;
      for (int i = 1; i < children.Count; i++)
        a.ExpandToInclude(children[i].LocalBounds);
      bounds = a;
    }

    public void AddChild(TemplateNode2 a)
    {
      children.Add(a);
      // Sets the back-link before invalidating, so the new child already points here when the
      // parents are told their bounds changed.
      a.ParentLink = this;
      this.Invalidate();
    }

    public LayoutNode2 Clone(Dictionary<LayoutNode2, LayoutNode2> a)
    {
      LayoutNode2 ens;
      if (!a.TryGetValue(this, out ens))
      {
        ens = new LayoutNode2(this.Style);
        // Registers the clone before copying the children. A node reached again through the map
        // then returns this same instance, so shared nodes are cloned only once.
        a.Add(this, ens);

        ens.OffsetX = this.OffsetX;
        ens.OffsetY = this.OffsetY;

        foreach (TemplateNode2 t in Children)
        {
          TemplateNode2 next = t.Clone(a);
          ens.AddChild(next);
        }
      }

      return ens;
    }
  }

  internal class PendingQueue
  {
    private Queue<TemplateNode2> queue = new Queue<TemplateNode2>();

    public int Count
    {
      get { return queue.Count; }
    }

    public void Enqueue(TemplateNode2 a)
    {
      // Nodes with a non-zero Expansion are dropped, not queued.
      if (a.Expansion == 0)
        queue.Enqueue(a);
    }

    public TemplateNode2 Dequeue()
    {
      return queue.Dequeue();
    }
  }

  // sizes of individual columns or rows
  internal class SizeTable
  {
    private List<double> sizes = new List<double>();
    private List<int> indices = new List<int>();

    private bool isXls;
    private Worksheet4 worksheet;

    public SizeTable(Worksheet4 metrics, bool xls)
    {
      worksheet = metrics;
      isXls = xls;
    }

    public IList<double> Sizes => sizes;

    public int Count => indices.Count;

    [System.Runtime.CompilerServices.IndexerName("Entry")]
    public int this[int index]
    {
      get => indices[index];
      set => indices[index] = value;
    }

    public IList<int> Indices => indices;

    //Sum of all sizes in this range, including repeated
    public double GetTotalSize()
    {
      double sum = 0;
      for (int i = 0; i < indices.Count; i++)
        sum += sizes[this.ResolveIndex(i)];
      return sum;
    }

    private int ResolveIndex(int a)
    {
      // Stored entries may be complements. For example, Add(3, ...) stores ~3 = -4, which resolves
      // back to 3; index 0 is stored as -1.
      a = indices[a];
      if (a < 0)
        a = ~a;
      return a;
    }

    //Range is specified by left and width
    public double GetRangeSize(int a, int b)
    {
      double sz = 0;
      for (int i = a; i < a + b; i++)
      {
        // Positions past the end extrapolate from the last resolved index. With 3 entries whose
        // last resolves to 10, i = 4 gives lastah = 4 - 3 + 1 + 10 = 12. The worksheet supplies
        // that row's height; without a worksheet, the last stored size is repeated.
        if (i >= indices.Count)
        {
          if (worksheet != null)
          {
            int lastah = i - indices.Count + 1 + this.ResolveIndex(indices.Count - 1);
            if (isXls)
              sz += worksheet.SumRowHeights(lastah, 1, true);
            else
              sz += worksheet.GetRowsHeight(ExportFormat.Pdf, lastah, 1, true);
          }
          else
            sz += sizes[this.ResolveIndex(indices.Count - 1)];
        }
        else
          sz += sizes[this.ResolveIndex(i)];
      }

      return sz;
    }

    public void Add(int index, double size)
    {
      // Pads sizes with zeros so the index is addressable, then appends the complemented index.
      while (sizes.Count <= index)
        sizes.Add(0);

      sizes[index] = size;
      indices.Add(~index);
    }

    /// <summary>
    /// Inserts the given entries as they are, without complementing them, and always returns true.
    /// </summary>
    public bool InsertIndices(int a, List<int> b)
    {
      indices.InsertRange(a, b);
      return true;
    }
  }
}
