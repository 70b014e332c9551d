/*
 * Holds one node of the expanded layout of a report template: the ReportNode it instantiates
 * (Changes), its cell offsets and extent, and the LayoutNode2 links to child nodes, grouped by
 * child ReportNode. A node reaches its two neighbors through its ParentLink's XParent and YParent.
 * Expansion runs through a PendingQueue. Expand waits until both neighbors are Calculated.
 * ExpandChildren then takes the data items handed down by the neighbors' sections, sorts them,
 * clones the node once per extra item and enqueues the grandchildren. Before cloning,
 * EnsureCapacity finds an expansion root and uses the Shift methods to move later nodes and insert
 * size-table indices; cached bounds are cleared whenever an offset or size changes.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Template
{
  // 計算エンジン用にテンプレートから取り出したデータ

  class TemplateNode2 : IChangeTracker
  {
    public ResultNode Section
    {
      get
      {
        return section;
      }
      // Assigning a different non-null section stamps sectionVersion with that section's current
      // Index and then increments the Index, so later assignments of the same section get higher
      // stamps; assigning the current section again does nothing.
      set
      {
        if (section != value)
        {
          section = value;
          if (section != null)
          {
            sectionVersion = section.Index;
            section.Index++;
          }
        }
      }
    }

    /// <summary>
    /// The link whose Children contain this node; the neighbors are read from its XParent and
    /// YParent, and InvalidateBounds notifies it.
    /// </summary>
    public LayoutNode2 ParentLink
    {
      get
      {
        return parentLink;
      }
      set
      {
        parentLink = value;
      }
    }

    /// <summary>
    /// Only the constructor creates these, and only for Container nodes; EnsureCapacity inserts
    /// indices into the expansion root's tables and skips a table that is null.
    /// </summary>
    public SizeTable ColumnSizes
    {
      get
      {
        return columnSizes;
      }

      set
      {
        columnSizes = value;
      }
    }

    public SizeTable RowSizes
    {
      get
      {
        return rowSizes;
      }

      set
      {
        rowSizes = value;
      }
    }

    /// <summary>
    /// Optional records of inserted index spans; EnsureCapacity appends a span only when the list
    /// has been set.
    /// </summary>
    public List<IndexSpan> ColumnShifts
    {
      get
      {
        return columnShifts;
      }

      set
      {
        columnShifts = value;
      }
    }

    public List<IndexSpan> RowShifts
    {
      get
      {
        return rowShifts;
      }

      set
      {
        rowShifts = value;
      }
    }

    public IItem SectionResult
    {
      get
      {
        // Null when no section is assigned; otherwise the section's Value, which may itself be
        // null.
        var r = this.Section;
        return r == null ? null : r.Value;
      }
    }

    public int Left
    {
      // Absolute position along the axis RowOffset moves: the parent link's AbsoluteX plus
      // RowOffset, or RowOffset alone when there is no parent link. AbsoluteBounds adds it to the
      // cached Row.
      get
      {
        if (this.ParentLink != null)
          return this.ParentLink.AbsoluteX + this.RowOffset;
        return this.RowOffset;
      }
    }

    public int Top
    {
      // Same pattern for the ColumnOffset axis, using the parent link's AbsoluteY.
      get
      {
        if (this.ParentLink != null)
          return this.ParentLink.AbsoluteY + this.ColumnOffset;
        return this.ColumnOffset;
      }
    }

    // テンプレートからインスタンスを作る際に計算エンジンが設定する値
    public int RowOffset
    {
      get
      {
        return rowOffset;
      }

      set
      {
        // The comparison keeps cached bounds when the same value is assigned again; any real
        // change clears them and notifies the parent link. The other three size setters follow the
        // same rule.
        if (rowOffset != value)
        {
          rowOffset = value;
          InvalidateBounds();
        }
      }
    }

    // テンプレートからインスタンスを作る際に計算エンジンが設定する値
    public int ColumnOffset
    {
      get
      {
        return columnOffset;
      }

      set
      {
        if (columnOffset != value)
        {
          columnOffset = value;
          InvalidateBounds();
        }
      }
    }

    // テンプレートからインスタンスを作る際に計算エンジンが設定する値
    public int Width
    {
      // Width is the row extent: the constructor loads it from RowSpan, ComputeBounds uses it as
      // the row count, and ShiftRowsWithin grows it by the inserted rows.
      get
      {
        return width;
      }

      set
      {
        if (width != value)
        {
          width = value;
          InvalidateBounds();
        }
      }
    }

    // テンプレートからインスタンスを作る際に計算エンジンが設定する値
    public int Height
    {
      // Height is the column extent, loaded from ColumnSpan and grown by ShiftColumnsWithin.
      get
      {
        return height;
      }

      set
      {
        if (height != value)
        {
          height = value;
          InvalidateBounds();
        }
      }
    }

    public CellRange4 LocalBounds
    {
      get
      {
        // Bounds are cached relative to the node's own origin and shifted on each read. For
        // example, cached (0,0,3,2) with RowOffset 4 and ColumnOffset 1 gives (4,1,3,2).
        if (!bounds.HasValue)
          ComputeBounds();
        var r4 = bounds.Value;
        return new CellRange4(this.RowOffset + r4.Row, this.ColumnOffset + r4.Column, r4.RowCount, r4.ColumnCount);
      }
    }

    public CellRange4 AbsoluteBounds
    {
      get
      {
        // Same cached range, shifted by Left and Top, which also include the parent link's
        // absolute position.
        if (!bounds.HasValue)
          ComputeBounds();
        var r5 = bounds.Value;
        return new CellRange4(this.Left + r5.Row, this.Top + r5.Column, r5.RowCount, r5.ColumnCount);
      }
    }

    public ReportNode Changes
    {
      get
      {
        // The ReportNode this node instantiates; the constructor sets it once, and it is the key
        // under which the neighbors' sections and links find this node.
        return changes;
      }

      private set
      {
        changes = value;
      }
    }

    public object Value
    {
      get
      {
        // A value set through the setter, for example by Apply, wins over everything; next comes
        // the assigned section's display value.
        if (overrideValue != null)
          return overrideValue;
        if (this.Section != null)
          return Section.DisplayValue;
        if (this.Changes.Owner == FormulaNodeKind.Const)
        {
          // A constant source is returned as it is, unless it is a string marked as repeated,
          // which falls through to the target below.
          if (!(this.Changes.Source is string) || !this.Changes.IsRepeated)
            return this.Changes.Source;
        }
        object r9 = default(object);
        if (this.Changes.Target != null)
          r9 = this.Changes.Target;
        // With a template and a Key or Code, the target is formatted for the culture and wrapped
        // as Key + text + Code, so a null target gives just Key + Code. Without a template, or
        // without Key and Code, the raw target is returned.
        if (this.Changes.Template != null)
        {
          if (this.Changes.Key != null || this.Changes.Code != null)
          {
            r9 = RangeDependencies.FormatNumberForCulture(r9, this.Changes.Comment);
            r9 = this.Changes.Key + (r9 == null ? default(string) : r9.ToString()) + this.Changes.Code;
          }
        }

        return r9;
      }

      set
      {
        overrideValue = value;
      }
    }

    public bool IsRoot
    {
      get
      {
        // Counts as a root whenever there is no section result: either no section is assigned or
        // its Value is null.
        return this.SectionResult == null;
      }
    }

    public void MeasureExtent(IList<ReportNode> a, IList<int> b, int c, ref int d)
    {
      // Path a runs from the expansion root down to the expanding node, and b holds the child
      // index taken at each level. At the last level, d is raised to the largest child count of
      // any link of that node. At a higher level whose Flags equal the last node's, only the child
      // at b[c] is followed; otherwise every child is visited. For example, links holding 2 and 3
      // children raise d to 3.
      var r = a[c];
      if (c == a.Count - 1)
      {
        foreach (var r2 in this.Links[r])
        {
          if (d < r2.Children.Count)
            d = r2.Children.Count;
        }
      }
      else
      {
        int r3 = b[c];
        var r4 = a[a.Count - 1];
        if (r.Flags == r4.Flags)
        {
          foreach (var r5 in this.Links[r])
          {
            if (r5.Children.Count > r3)
              r5.Children[r3].MeasureExtent(a, b, c + 1, ref d);
          }
        }
        else
        {
          foreach (var r5 in this.Links[r])
          {
            foreach (var r6 in r5.Children)
            {
              r6.MeasureExtent(a, b, c + 1, ref d);
            }
          }
        }
      }
    }

    public void ShiftRowsAfter(ReportNode a, int b)
    {
      // Adds b to OffsetX for every group that starts at or below a's bottom edge, but only when
      // its report node has no parent, has no next sibling, or has this node's report node as
      // parent. A non-V group that starts above the edge and reaches it is not moved whole; each
      // of its children recurses so that only contents below the edge move.
      foreach (var r6 in this.Links)
      {
        if (r6.Key.StartRow >= a.BottomEdge)
        {
          if (r6.Key.Parent == null || r6.Key.NextSibling == null || r6.Key.Parent == this.Changes)
          {
            foreach (var r9 in r6.Value)
              r9.OffsetX += b;
          }
        }
        else if (r6.Key.Bounds.EndRow >= a.BottomEdge && r6.Key.Flags != Direction2.V)
        {
          foreach (var r9 in r6.Value)
          {
            foreach (var r10 in r9.Children)
              r10.ShiftRowsAfter(a, b);
          }
        }
      }
    }

    public void ShiftRowsWithin(IList<ReportNode> a, IList<int> b, int c, int d)
    {
      // Adds d rows for the expanding node a[a.Count - 1] at depth c of the path. First it moves
      // or stretches this node's other link groups. Then it moves the later instances at this
      // level and recurses into the instance on the path.
      var r = a[c];
      var r2 = a[a.Count - 1];
      if (this.Changes is PageNode rr3 && rr3.IsSummary)
      {
        // On a summary page, groups are gathered in repeated passes until a pass adds none. A
        // group joins when its merged bounds start at or below the first row of an already
        // gathered group and overlap it in columns.
        var r4 = new HashSet<ReportNode>();
        r4.Add(r);
        var r5 = true;
        while (r5)
        {
          r5 = false;
          foreach (var r6 in this.Links)
          {
            if (!r4.Contains(r6.Key))
            {
              foreach (var r7 in r4)
              {
                var r8 = this.MergeBounds(this.Links[r7]);
                var r9 = this.MergeBounds(r6.Value);
                if (r9.Row >= r8.FirstRow && r9.FirstColumn < r8.EndColumn && r9.EndColumn > r8.FirstColumn)
                {
                  r4.Add(r6.Key);
                  r5 = true;
                  break;
                }
              }
            }
          }
        }

        // Only the groups that joined move down by d; the path's own group stays, and if nothing
        // joined nothing moves.
        if (r4.Count > 1)
        {
          r4.Remove(r);
          foreach (var r10 in r4)
          {
            foreach (var r11 in this.Links[r10])
              r11.OffsetX += d;
          }
        }
      }
      else
      {
        foreach (var r6 in this.Links)
        {
          if (r6.Key != r)
          {
            // Other groups starting at or below the expanding node's end row move whole. Non-V
            // groups that begin above it but reach its bottom edge are handled child by child.
            if (r6.Key.StartRow >= r2.Bounds.EndRow)
            {
              foreach (var r7 in r6.Value)
                r7.OffsetX += d;
            }
            else if (r6.Key.Bounds.EndRow >= r2.BottomEdge && r6.Key.Flags != Direction2.V)
            {
              foreach (var r7 in r6.Value)
              {
                foreach (var r8 in r7.Children)
                {
                  // A child whose report node has children and spans the expanding node's rows
                  // grows by d rows. The exception is a V child that starts on the same row as a V
                  // expanding node when neither descends from the other. Either way, the child's
                  // own contents below the edge are then shifted.
                  if (r8.Changes.HasChildren && r8.Changes.StartRow <= r2.Bounds.Row && r8.Changes.BottomEdge >= r2.Bounds.EndRow)
                  {
                    if (r8.Changes.Flags == Direction2.V && r2.Flags == Direction2.V && r8.Changes.StartRow == r2.StartRow && !ReportPaginator.IsDescendantOf(r8.Changes, r2) && !ReportPaginator.IsDescendantOf(r2, r8.Changes))
                      continue;

                    r8.Width += d;
                  }

                  r8.ShiftRowsAfter(r2, d);
                }
              }
            }
          }
        }
      }

      // r3 is the instance index taken at this level. In the V direction the later instances are
      // pushed down by d, and recursion goes only into instance r3, and only above the last level.
      var r3 = b[c];
      if (r.Flags == Direction2.V)
      {
        foreach (var r4 in this.Links[r])
        {
          if (c < a.Count - 1)
          {
            if (r4.Children.Count > r3)
            {
              for (int r5 = r3 + 1; r5 < r4.Children.Count; r5++)
              {
                r4.Children[r5].RowOffset += d;
              }

              r4.Children[r3].ShiftRowsWithin(a, b, c + 1, d);
              // After recursion, the instance is stretched when r has no content and its rows
              // enclose the expanding node's rows. It is moved down with MoveOrigin when r starts
              // at or below the expanding node's end.
              if (!r.HasContent && r.StartRow <= r2.Bounds.Row && r.StartRow + r.RowSpan >= r2.Bounds.Row + r2.Bounds.RowCount)
              {
                r4.Children[r3].Width += d;
              }
              else if (r.StartRow >= r2.Bounds.Row + r2.Bounds.RowCount)
              {
                this.MoveOrigin(r4.Children[r3], d, 0);
              }
            }
          }
        }
      }
      else
      {
        // In the other direction every instance is followed, using the same stretch-or-move rule
        // after recursion.
        foreach (var r4 in this.Links[r])
        {
          foreach (var r5 in r4.Children)
          {
            r5.ShiftRowsWithin(a, b, c + 1, d);
            if (!r.HasContent && r.StartRow <= r2.Bounds.Row && r.StartRow + r.RowSpan >= r2.Bounds.Row + r2.Bounds.RowCount)
            {
              r5.Width += d;
            }
            else if (r.StartRow >= r2.Bounds.Row + r2.Bounds.RowCount)
            {
              this.MoveOrigin(r5, d, 0);
            }
          }
        }
      }
    }

    private CellRange4 MergeBounds(IList<LayoutNode2> a)
    {
      // Returns the union of the links' Bounds. The first bounds replace the Empty start instead
      // of being merged with it, and an empty list returns Empty.
      var r = CellRange4.Empty;
      foreach (var r2 in a)
      {
        if (r.IsEmpty)
          r = r2.Bounds;
        else
          r.ExpandToInclude(r2.Bounds);
      }

      return r;
    }

    public void ShiftColumnsAfter(ReportNode a, int b)
    {
      // Column counterpart of ShiftRowsAfter: it adds b to OffsetY for groups starting at or right
      // of a's right edge. Here the membership test compares the group's next sibling, not its
      // parent, with this node's report node, and recursion skips H groups.
      foreach (var r6 in this.Links)
      {
        if (r6.Key.StartColumn >= a.RightEdge)
        {
          if (r6.Key.Parent == null || r6.Key.NextSibling == null || r6.Key.NextSibling == this.Changes)
          {
            foreach (var r9 in r6.Value)
              r9.OffsetY += b;
          }
        }
        else if (r6.Key.Bounds.EndColumn >= a.RightEdge && r6.Key.Flags != Direction2.H)
        {
          foreach (var r9 in r6.Value)
          {
            foreach (var r10 in r9.Children)
              r10.ShiftColumnsAfter(a, b);
          }
        }
      }
    }

    public void ShiftColumnsWithin(IList<ReportNode> a, IList<int> b, int c, int d)
    {
      // Column counterpart of ShiftRowsWithin, with H in place of V and OffsetY, ColumnOffset and
      // Height in place of OffsetX, RowOffset and Width. The summary grouping admits groups
      // starting at or right of a gathered group's first column that overlap it in rows.
      var r = a[c];
      var r2 = a[a.Count - 1];

      if (this.Changes is PageNode rr3 && rr3.IsSummary)
      {
        var r4 = new HashSet<ReportNode>();
        r4.Add(r);
        var r5 = true;
        while (r5)
        {
          r5 = false;
          foreach (var r6 in this.Links)
          {
            if (!r4.Contains(r6.Key))
            {
              foreach (var r7 in r4)
              {
                var r8 = this.MergeBounds(this.Links[r7]);
                var r9 = this.MergeBounds(r6.Value);

                if (r9.Column >= r8.FirstColumn && r9.EndRow > r8.FirstRow && r9.FirstRow < r8.EndRow)
                {
                  r4.Add(r6.Key);
                  r5 = true;
                  break;
                }
              }
            }
          }
        }

        if (r4.Count > 1)
        {
          r4.Remove(r);
          foreach (var r10 in r4)
          {
            foreach (var r11 in this.Links[r10])
              r11.OffsetY += d;
          }
        }
      }
      else
      {
        foreach (var r6 in this.Links)
        {
          if (r6.Key != r)
          {
            if (r6.Key.StartColumn >= r2.Bounds.EndColumn)
            {
              foreach (var r7 in r6.Value)
                r7.OffsetY += d;
            }
            else if (r6.Key.Bounds.EndColumn >= r2.RightEdge && r6.Key.Flags != Direction2.H)
            {
              foreach (var r7 in r6.Value)
              {
                foreach (var r8 in r7.Children)
                {
                  // Unlike the row version there is no same-start exception: every spanning child
                  // with children grows by d columns before its contents are shifted.
                  if (r8.Changes.HasChildren && r8.Changes.StartColumn <= r2.Bounds.Column && r8.Changes.RightEdge >= r2.Bounds.EndColumn)
                  {
                    r8.Height += d;
                  }

                  r8.ShiftColumnsAfter(r2, d);
                }
              }
            }
          }
        }
      }

      var r3 = b[c];
      if (r.Flags == Direction2.H)
      {
        foreach (var r4 in this.Links[r])
        {
          if (c < a.Count - 1)
          {
            if (r4.Children.Count > r3)
            {
              for (int r5 = r3 + 1; r5 < r4.Children.Count; r5++)
              {
                // Later instances at this level move right by d before recursion continues into
                // the instance on the path.
                r4.Children[r5].ColumnOffset += d;
              }

              r4.Children[r3].ShiftColumnsWithin(a, b, c + 1, d);
              if (!r.HasContent && r.StartColumn <= r2.Bounds.Column && r.StartColumn + r.ColumnSpan >= r2.Bounds.Column + r2.Bounds.ColumnCount)
              {
                r4.Children[r3].Height += d;
              }
              else if (r.StartColumn >= r2.Bounds.Column + r2.Bounds.ColumnCount)
              {
                this.MoveOrigin(r4.Children[r3], 0, d);
              }
            }
          }
        }
      }
      else
      {
        foreach (var r4 in this.Links[r])
        {
          foreach (var r5 in r4.Children)
          {
            r5.ShiftColumnsWithin(a, b, c + 1, d);
            if (!r.HasContent && r.StartColumn <= r2.Bounds.Column && r.StartColumn + r.ColumnSpan >= r2.Bounds.Column + r2.Bounds.ColumnCount)
            {
              r5.Height += d;
            }
            else if (r.StartColumn >= r2.Bounds.Column + r2.Bounds.ColumnCount)
            {
              this.MoveOrigin(r5, 0, d);
            }
          }
        }
      }
    }

    private void MoveOrigin(TemplateNode2 a, int b, int c)
    {
      // Moves the node's origin by b rows and c columns and subtracts the same amounts from every
      // outgoing link's OffsetX and OffsetY, so the link offsets compensate for the move.
      a.RowOffset += b;
      a.ColumnOffset += c;
      foreach (var r2 in a.Links.Values)
      {
        foreach (var r3 in r2)
        {
          r3.OffsetX -= b;
          r3.OffsetY -= c;
        }
      }
    }

    public void InvalidateBounds()
    {
      // Acts only while bounds are cached, so repeated changes notify the parent link once until
      // the bounds are computed again.
      if (bounds.HasValue)
      {
        bounds = default(CellRange4?);
        this.ParentLink?.Invalidate();
      }
    }

    private void ComputeBounds()
    {
      // Starts from the node's own area, Width rows by Height columns at (0,0), and expands it by
      // every link. A group whose report node has both a parent and a next sibling adds only one
      // axis: its rows when that parent is this node's report node, otherwise its columns, paired
      // with the other axis of the range built so far.
      var r6 = new CellRange4(0, 0, this.Width, this.Height);
      foreach (var r12 in this.Links)
      {
        if (r12.Key.Parent != null && r12.Key.NextSibling != null)
        {
          if (r12.Key.Parent == this.Changes)
          {
            foreach (var r13 in r12.Value)
            {
              var r4 = new CellRange4(r13.Bounds.Row, r6.Column, r13.Bounds.RowCount, r6.ColumnCount);
              r6.ExpandToInclude(r4);
            }
          }
          else
          {
            foreach (var r13 in r12.Value)
            {
              var r4 = new CellRange4(r6.Row, r13.Bounds.Column, r6.RowCount, r13.Bounds.ColumnCount);
              r6.ExpandToInclude(r4);
            }
          }
        }
        else
        {
          foreach (var r13 in r12.Value)
          {
            r6.ExpandToInclude(r13.Bounds);
          }
        }
      }

      bounds = r6;
    }

    /// <summary>
    /// Outgoing links grouped by the report node in each link's Style; AddLink creates a group on
    /// first use.
    /// </summary>
    private System.Collections.Generic.Dictionary<ReportNode, System.Collections.Generic.IList<LayoutNode2>> links;
    private ResultNode section;
    private LayoutNode2 parentLink;
    private SizeTable columnSizes;
    private SizeTable rowSizes;
    private List<IndexSpan> columnShifts;
    private List<IndexSpan> rowShifts;
    private int rowOffset;
    private int columnOffset;
    private int width;
    private int height;
    private CellRange4? bounds;

    public IDictionary<ReportNode, IList<LayoutNode2>> Links
    {
      get
      {
        return this.links;
      }
    }

    /// <summary>
    /// Compared by order: Expand returns once a node is Expanding or later, and a neighbor below
    /// Calculated holds expansion back.
    /// </summary>
    public ExpansionState2 Expansion;
    /// <summary>
    /// Stamp taken from the section's Index by the Section setter.
    /// </summary>
    public int sectionVersion;
    public bool Visited;

    public LayoutNode2 FindLink(ReportNode a, TemplateNode2 b, TemplateNode2 c)
    {
      // Returns the first link under a whose parents are exactly b and c, or null. Because Links
      // is a Dictionary, an unknown key a throws.
      foreach (var r in Links[a])
      {
        if (r.XParent == b && r.YParent == c)
          return r;
      }

      return null;
    }

    public IList<TemplateNode2> GetLinkedNodes(ReportNode a)
    {
      // With one link its Children are returned without building a new list; with several links
      // their children are concatenated into a new list in link order.
      IList<LayoutNode2> r = this.links[a];
      if (r.Count == 1)
        return r[0].Children;
      var r2 = new List<TemplateNode2>();
      foreach (var r3 in r)
        r2.AddRange(r3.Children);
      return r2;
    }

    public IEnumerable<TemplateNode2> ChildNodes
    {
      // Enumerated lazily in dictionary and link order; a node listed under several links is
      // yielded each time.
      get
      {
        foreach (var r in this.Links.Values)
        {
          foreach (var r2 in r)
          {
            foreach (var r3 in r2.Children)
              yield return r3;
          }
        }
      }
    }

    public IEnumerable<TemplateNode2> GetAllDescendants()
    {
      // Breadth-first walk whose visited set stops cycles and repeats; the starting node is left
      // out unless it is reachable from its own children.
      var r = new HashSet<TemplateNode2>();
      var r2 = new Queue<TemplateNode2>();
      foreach (var r3 in this.ChildNodes)
        r2.Enqueue(r3);
      while (r2.Count > 0)
      {
        var r3 = r2.Dequeue();
        if (!r.Contains(r3))
        {
          r.Add(r3);
          foreach (var r4 in r3.ChildNodes)
            r2.Enqueue(r4);
        }
      }

      return r;
    }

    public IValueList Context
    {
      get
      {
        return this.context;
      }

      set
      {
        this.context = value;
      }
    }

    public SheetRegion Engine
    {
      get
      {
        // Null without a context; otherwise reached through the context's metadata owner chain,
        // the same chain that UpdateViewport uses.
        var r = this.Context;
        return r == null ? null : r.Metadata.Line.Owner.Owner;
      }
    }

    public TemplateNode2(ReportNode a)
    {
      this.links = new Dictionary<ReportNode, IList<LayoutNode2>>();
      // The fields start at 1 before the setters run; with no cached bounds, those setters do not
      // notify anything.
      this.width = 1;
      this.height = 1;
      this.Changes = a;
      this.Width = a.RowSpan;
      this.Height = a.ColumnSpan;

      if (this.Changes.Header == FillMode.Container)
      {
        this.ColumnSizes = new SizeTable(default(Worksheet4), true);
        this.RowSizes = new SizeTable(default(Worksheet4), false);
        // Container nodes get zero-filled tables: ColumnSizes gets one entry per row index of the
        // bounds and RowSizes one per column index. For example, Row 2 with RowCount 3 adds keys
        // 2, 3 and 4.
        for (int r = 0; r < this.Changes.Bounds.RowCount; r++)
        {
          this.ColumnSizes.Add(r + this.Changes.Bounds.Row, 0d);
        }

        for (int r2 = 0; r2 < this.Changes.Bounds.ColumnCount; r2++)
        {
          this.RowSizes.Add(r2 + this.Changes.Bounds.Column, 0d);
        }
      }
    }

    public void Expand(PendingQueue a)
    {
      // Worksheet nodes are marked Expanded at once and only enqueue their children; no items are
      // fetched for them.
      if (this.Changes.NodeKind == NodeKind.Worksheet)
      {
        this.Expansion = ExpansionState2.Expanded;
        foreach (var r6 in this.ChildNodes)
        {
          a.Enqueue(r6);
        }

        return;
      }

      if (this.Expansion >= ExpansionState2.Expanding)
        return;

      // While either neighbor is still below Calculated, the node is reset to NotExpanded and
      // returns without expanding, so a later call can expand it.
      if (this.LeftNeighbor != null && this.LeftNeighbor.Expansion < ExpansionState2.Calculated)
      {
        this.Expansion = ExpansionState2.NotExpanded;
        return;
      }

      if (this.RightNeighbor != null && this.RightNeighbor.Expansion < ExpansionState2.Calculated)
      {
        this.Expansion = ExpansionState2.NotExpanded;
        return;
      }

      this.ExpandChildren(a);
    }

    //展開
    public void ExpandChildren(PendingQueue a)
    {
      // Marking Expanding first makes repeated Expand calls return early during this step.
      this.Expansion = ExpansionState2.Expanding;

      var r8 = this.GetSortedItems();
      if (r8 != null && r8.Count > 0)
      {
        // One item needs no clones; n items need n - 1 clones, and if space for them cannot be
        // made the node is left NotExpanded.
        if (r8.Count > 1 && !this.AddInstances(r8.Count - 1))
        {
          this.Expansion = ExpansionState2.NotExpanded;
          return;
        }

        // Item i is assigned to the i-th child of ParentLink, so those children must be this node
        // followed by its clones in order.
        for (int r = 0; r < r8.Count; r++)
        {
          this.ParentLink.Children[r].Section = r8[r];
        }
      }

      if (this.Changes.Header == FillMode.Container)
      {
        this.ExpandContainer();
        return;
      }

      // Every instance under the parent link is marked Calculated, which releases nodes waiting on
      // them, and its children are queued.
      foreach (var r10 in this.ParentLink.Children)
      {
        r10.Expansion = ExpansionState2.Calculated;

        foreach (var r2 in r10.ChildNodes)
        {
          a.Enqueue(r2);
        }
      }
    }

    private bool AddInstances(int a)
    {
      // Space is made first; the clones are then placed at whole multiples of this node's extent
      // along its direction. For example, H with ColumnCount 2 and a = 3 gives ColumnOffsets 2, 4
      // and 6 with RowOffset 0.
      if (!this.EnsureCapacity(a))
        return false;

      int c = 0;
      int d = 0;
      if (this.Changes.Flags == Direction2.H)
      {
        c = this.Changes.Bounds.ColumnCount;
      }
      else
      {
        d = this.Changes.Bounds.RowCount;
      }

      for (int r = 0; r < a; r++)
      {
        var r2 = this.Clone(default(Dictionary<LayoutNode2, LayoutNode2>));
        r2.RowOffset = d * (r + 1);
        r2.ColumnOffset = c * (r + 1);
        this.ParentLink.AddChild(r2);
      }

      return true;
    }

    private TemplateNode2 FindExpansionRoot(List<ReportNode> a, List<int> b)
    {
      // Climbs through the neighbors and records each report node and its index among its parent
      // link's children, stopping at a worksheet node or at a node with no neighbors. An Overwrite
      // node ends the climb at its left neighbor, which is not recorded. Otherwise the starting
      // node's direction picks the right neighbor first for H and the left first for other
      // directions.
      var r = this;
      while ((r.LeftNeighbor != null || r.RightNeighbor != null) && r.Changes.NodeKind != NodeKind.Worksheet)
      {
        a.Add(r.Changes);
        b.Add(r.ParentLink.Children.IndexOf(r));
        if (r.Changes.Header == FillMode.Overwrite)
        {
          r = r.LeftNeighbor;
          break;
        }

        if (this.Changes.Flags == Direction2.H)
        {
          if (r.RightNeighbor != null)
          {
            r = r.RightNeighbor;
          }
          else
          {
            r = r.LeftNeighbor;
          }
        }
        else
        {
          if (r.LeftNeighbor != null)
          {
            r = r.LeftNeighbor;
          }
          else
          {
            r = r.RightNeighbor;
          }
        }
      }

      // Reversed so that index 0 belongs to the root's level and the last entry to this node.
      a.Reverse();
      b.Reverse();
      return r;
    }

    private bool EnsureCapacity(int a)
    {
      // Measures how many instances already have room at this level, shifts the layout for the
      // rest, and inserts matching size-table indices on the root. It returns false only when
      // InsertIndices fails.
      var r = new List<ReportNode>();
      var r2 = new List<int>();
      var r3 = this.FindExpansionRoot(r, r2);
      int r4 = 0;
      r3.MeasureExtent(r, r2, 0, ref r4);
      // a + 1 instances are needed. For example, a = 3 with 2 existing gives 2 new slots; H with
      // ColumnCount 3 then shifts 6 columns.
      int r5 = a + 1 - r4;
      if (r5 <= 0)
        return true;
      if (this.Changes.Flags == Direction2.H)
      {
        int r10 = this.Changes.Bounds.ColumnCount * r5;
        r3.ShiftColumnsWithin(r, r2, 0, r10);
        if (r3.RowSizes != null)
        {
          // The source column indices are repeated once per new slot. For example, Column 5,
          // ColumnCount 2 and 2 slots give [5, 6, 5, 6].
          var r11 = new List<int>();
          for (int r12 = 0; r12 < r5; r12++)
          {
            for (int r13 = 0; r13 < this.Changes.Bounds.ColumnCount; r13++)
            {
              r11.Add(this.Changes.Bounds.Column + r13);
            }
          }

          // Insert position in the root's index space: this node's offset from the root, plus the
          // bounds' offset inside the report node, plus the width of the instances that already
          // exist.
          int r14 = this.Top - r3.Top + this.Changes.Bounds.Column - this.Changes.StartColumn + (this.Changes.Bounds.ColumnCount * r4);
          int r15 = 0;
          var r16 = r3.Changes as PageNode;
          // On a summary page, r15 becomes the furthest absolute end column of Calculated nodes in
          // this node's other link groups; that space is treated as already inserted.
          if (r16 != null && r16.IsSummary)
          {
            var r17 = r[0];
            foreach (var r18 in this.Links)
            {
              if (r18.Key != r17)
              {
                foreach (var r19 in r18.Value)
                {
                  foreach (var r20 in r19.Children)
                  {
                    if (r20.Expansion >= ExpansionState2.Calculated)
                    {
                      if (r15 < r20.AbsoluteBounds.EndColumn)
                        r15 = r20.AbsoluteBounds.EndColumn;
                    }
                  }
                }
              }
            }
          }

          // If the existing space covers the whole range, nothing is inserted. If it covers the
          // start, that many leading indices are dropped and insertion begins at r15. For example,
          // r14 = 10 and r15 = 12 drop two indices.
          if (r15 >= r14 + r11.Count)
          {
            return true;
          }

          if (r15 > r14)
          {
            r11.RemoveRange(0, r15 - r14);
            r14 = r15;
          }

          if (r3.Changes is PageNode r22)
          {
            // The page's column index copies the value just before the insert position across the
            // new span.
            r22.ColumnIndex?.SetRange(r14, r11.Count, r22.ColumnIndex.ValueAt(r14 - 1));
          }

          r3.RowShifts?.Add(new IndexSpan { Start = r14, Length = r11.Count });

          if (!r3.RowSizes.InsertIndices(r14, r11))
          {
            return false;
          }
        }
      }
      else
      {
        // Row counterpart of the block above: it shifts rows, records in ColumnShifts and inserts
        // into ColumnSizes.
        int r23 = this.Changes.Bounds.RowCount * r5;
        r3.ShiftRowsWithin(r, r2, 0, r23);
        if (r3.ColumnSizes != null)
        {
          var r24 = new List<int>();
          for (int r25 = 0; r25 < r5; r25++)
          {
            for (int r26 = 0; r26 < this.Changes.Bounds.RowCount; r26++)
            {
              r24.Add(this.Changes.Bounds.Row + r26);
            }
          }

          int r27 = this.Left - r3.Left + this.Changes.Bounds.Row - this.Changes.StartRow + (this.Changes.Bounds.RowCount * r4);
          int r28 = 0;
          var r29 = r3.Changes as PageNode;
          if (r29 != null && r29.IsSummary)
          {
            var r30 = r[0];
            foreach (var r31 in this.Links)
            {
              if (r31.Key != r30)
              {
                foreach (var r32 in r31.Value)
                {
                  foreach (var r33 in r32.Children)
                  {
                    if (r33.Expansion >= ExpansionState2.Calculated)
                    {
                      if (r28 < r33.AbsoluteBounds.EndRow)
                        r28 = r33.AbsoluteBounds.EndRow;
                    }
                  }
                }
              }
            }
          }

          if (r28 >= r27 + r24.Count)
          {
            return true;
          }

          if (r28 > r27)
          {
            r24.RemoveRange(0, r28 - r27);
            r27 = r28;
          }

          if (r3.Changes is PageNode r35)
          {
            r35.RowIndex?.SetRange(r27, r24.Count, r35.RowIndex.ValueAt(r27 - 1));
          }

          r3.ColumnShifts?.Add(new IndexSpan { Start = r27, Length = r24.Count });

          if (!r3.ColumnSizes.InsertIndices(r27, r24))
          {
            return false;
          }
        }
      }

      return true;
    }

    private void ExpandContainer()
    {
      // Marked Calculated at once. The first Overwrite group's first child is expanded completely
      // on a private queue, and that link's refreshed bounds then size the FillRange groups.
      this.Expansion = ExpansionState2.Calculated;

      CellRange4 r2;
      r2 = default(CellRange4);
      foreach (var r in this.Links)
      {
        if (r.Key.Header == FillMode.Overwrite)
        {
          var r7 = new PendingQueue();
          var r3 = r.Value[0];
          r7.Enqueue(r3.Children[0]);
          while (r7.Count > 0)
          {
            r7.Dequeue().Expand(r7);
          }

          r3.Invalidate();
          r2 = r3.Bounds;
          break;
        }
      }

      foreach (var r in this.Links)
      {
        if (r.Key.Header == FillMode.FillRange && !r.Key.Viewport.IsEmpty)
        {
          var r4 = r.Value[0].Children[0];
          // Instances are a ceiling division. For example, 10 rows over a viewport of 4 rows gives
          // 2 with remainder 2, rounded up to 3, so 2 clones are added.
          int r5 = r2.RowCount / r4.Changes.Viewport.RowCount;
          if (r2.RowCount % r4.Changes.Viewport.RowCount != 0)
          {
            r5++;
          }

          if (r5 > 1)
          {
            r4.AddInstances(r5 - 1);
          }
        }
      }
    }

    private IList<ResultNode> GetSortedItems()
    {
      IList<ResultNode> r = null;
      // With both neighbors, the items come from the left section's link under this report node
      // whose target is the right section; with one neighbor, they come from that section's first
      // link.
      if (this.LeftNeighbor != null && this.RightNeighbor != null)
      {
        foreach (var r2 in this.LeftNeighbor.Section.Links[this.Changes])
        {
          if (r2.To == this.RightNeighbor.Section)
          {
            r = r2.Items;
            break;
          }
        }
      }
      else if (this.LeftNeighbor != null)
      {
        r = this.LeftNeighbor.Section.Links[this.Changes][0].Items;
      }
      else
      {
        r = this.RightNeighbor.Section.Links[this.Changes][0].Items;
      }

      if (r != null && r.Count > 1)
      {
        // Sort keys come from the Tuples list. Only the first key is computed up front, and
        // CompareSortKeys adds later keys to the same list when there are ties.
        if (this.Changes.Tuples != null)
        {
          var r3 = new List<(List<object>, ResultNode, int)>();
          foreach (var r4 in r)
          {
            object r9 = GetSortValue(r4, this.Changes.Tuples[0]);
            List<object> r11 = new List<object>();
            r11.Add(r9);
            r3.Add((r11, r4, r3.Count)); //存在順も保存
          }

          r3.Sort(this.CompareSortKeys);

          // 並べ替え
          r = new List<ResultNode>();
          foreach (var r13 in r3)
          {
            r.Add(r13.Item2);
          }
        }
        else if (this.Changes.Mode == SortOrder3.Asc || this.Changes.Mode == SortOrder3.Desc)
        {
          // Without tuples, items are sorted by display value, with original position breaking
          // ties.
          var r20 = new List<(ResultNode, int)>();
          for (int r22 = 0; r22 < r.Count; r22++)
          {
            r20.Add((r[r22], r22));
          }

          int r21 = 1;
          if (this.Changes.Mode == SortOrder3.Desc)
          {
            r21 = -1;
          }

          r20.Sort((a2, b2) =>
          {
            var r24 = ValueComparer2.CompareValues(a2.Item1.DisplayValue, b2.Item1.DisplayValue);
            if (r24 == 0)
            {
              // index比較
              r24 = a2.Item2.CompareTo(b2.Item2);
            }

            // The multiplier also applies to the position tie-break, so in Desc order equal values
            // come out in reverse order of appearance.
            return r21 * r24;
          });

          // 並べ替え
          r = new List<ResultNode>();
          foreach (var r26 in r20)
          {
            r.Add(r26.Item1);
          }
        }
      }

      if (r != null && (this.Changes.NodeKind == NodeKind.PageDetail || this.Changes.NodeKind == NodeKind.PageDetailParent))
      {
        var r2 = new List<ResultNode>();
        // A page takes at most Level unfixed items, or one item for a parent detail; a limit of 0
        // or less takes every unfixed item.
        int r28 = this.Changes.Level;
        if (this.Changes.NodeKind == NodeKind.PageDetailParent)
        {
          r28 = 1;
        }

        bool r29 = false;
        foreach (var r30 in r)
        {
          if (!r30.IsFixed)
          {
            // Seeing one more unfixed item after the limit marks an overflow. For example, Level 3
            // with five unfixed items takes three and sets r29.
            if (r28 > 0 && r2.Count == r28)
            {
              r29 = true;
              break;
            }

            r2.Add(r30);
          }
        }

        // Items taken by non-constant nodes become fixed, so later pages skip them.
        if (this.Changes.Owner != FormulaNodeKind.Const)
        {
          foreach (var r31 in r2)
          {
            r31.IsFixed = true;
          }
        }

        // On overflow, the fixed flags in the first item's left and right subtrees are cleared so
        // they are considered again.
        if (r29)
        {
          ResetExpansion(r[0].LeftChild);
          ResetExpansion(r[0].RightChild);
        }
        else
        {
          // Without overflow, the first item's parent link is pinned. For a node with both a
          // parent and a next sibling, the target section is reset unless all of its links for
          // this node are pinned. When they are all pinned, the sources of the next item's links
          // are reset instead.
          r[0].Parent.IsPinned = true;
          if (this.Changes.Parent != null && this.Changes.NextSibling != null)
          {
            bool r33 = true;
            var r34 = r[0].Parent.To;
            foreach (var r35 in r34.Links[this.Changes])
            {
              if (!r35.IsPinned)
              {
                r33 = false;
                break;
              }
            }

            if (!r33)
            {
              ResetExpansion(r34);
            }
            else
            {
              int r36 = r34.Parent.Items.IndexOf(r34);
              if (r36 < r34.Parent.Items.Count - 1)
              {
                foreach (var r35 in r34.Parent.Items[r36 + 1].Links[this.Changes])
                {
                  ResetExpansion(r35.From);
                }
              }
            }
          }
        }

        r = r2;
      }

      return r;
    }

    private static void ResetExpansion(ResultNode a)
    {
      // Clears IsFixed on the node and recursively on both subtrees; a null node ends the
      // recursion.
      if (a != null)
      {
        a.IsFixed = false;
        ResetExpansion(a.LeftChild);
        ResetExpansion(a.RightChild);
      }
    }

    private HashSet<TemplateNode2> CollectTree(TemplateNode2 a)
    {
      // Climbs to the topmost node through the neighbors, preferring the left one, then collects
      // that node and everything reachable through ChildNodes, each once.
      var r = a;
      while (r.LeftNeighbor != null || r.RightNeighbor != null)
      {
        if (r.LeftNeighbor != null)
        {
          r = r.LeftNeighbor;
        }
        else
        {
          r = r.RightNeighbor;
        }
      }

      var r2 = new HashSet<TemplateNode2>();

      var r4 = new Queue<TemplateNode2>();
      r4.Enqueue(r);
      while (r4.Count > 0)
      {
        var r5 = r4.Dequeue();
        if (!r2.Contains(r5))
        {
          r2.Add(r5);
          foreach (var r6 in r5.ChildNodes)
            r4.Enqueue(r6);
        }
      }

      return r2;
    }

    private IList<TemplateNode2> GetAncestors(TemplateNode2 a)
    {
      // Breadth-first over both neighbors without a visited set, so a node reachable through two
      // paths appears once per path.
      var r = new List<TemplateNode2>();

      var r2 = new Queue<TemplateNode2>();
      if (a.LeftNeighbor != null)
        r2.Enqueue(a.LeftNeighbor);
      if (a.RightNeighbor != null)
        r2.Enqueue(a.RightNeighbor);

      while (r2.Count > 0)
      {
        var r3 = r2.Dequeue();
        r.Add(r3);
        if (r3.LeftNeighbor != null)
          r2.Enqueue(r3.LeftNeighbor);
        if (r3.RightNeighbor != null)
          r2.Enqueue(r3.RightNeighbor);
      }

      return r;
    }
    
    public TemplateNode2 FindNodeForItem(ReportNode a)
    {
      // Searches this node and the nodes reachable through its neighbors for the one instantiating
      // a; returns null when a is null or no node matches.
      if (a == null)
        return null;
      var r = new Queue<TemplateNode2>();
      r.Enqueue(this);
      while (r.Count > 0)
      {
        var r2 = r.Dequeue();
        if (r2.Changes == a)
          return r2;
        if (r2.LeftNeighbor != null)
          r.Enqueue(r2.LeftNeighbor);
        if (r2.RightNeighbor != null)
          r.Enqueue(r2.RightNeighbor);
      }

      return null;
    }

    public void UpdateViewport(int a, int b)
    {
      // Merges an a-by-b cell block at this node's own offsets, through the same owner chain as
      // Engine.
      this.Context.Metadata.Line.Owner.Owner.MergeCells(RowOffset, ColumnOffset, a, b);
    }

    public object GetValue()
    {
      return this.SectionResult.Value;
    }

    public IList<INode> GetValues()
    {
      // DataField and workbook-level nodes contribute only their own section's node, or null.
      // Other nodes return the concatenated results of both neighbors, so an empty list rather
      // than null.
      if (this.Changes.Owner == FormulaNodeKind.DataField || this.Changes.IsWorkbookLevel)
      {
        var r = this.SectionResult;
        if (r == null)
          return null;
        else if (r.Node == null)
          return null;
        else
          return new List<INode>() { r.Node };
      }

      var r2 = new List<INode>();
      if (this.LeftNeighbor != null)
      {
        var r3 = this.LeftNeighbor.GetValues();
        if (r3 != null)
          r2.AddRange(r3);
      }

      if (this.RightNeighbor != null)
      {
        var r3 = this.RightNeighbor.GetValues();
        if (r3 != null)
          r2.AddRange(r3);
      }

      return r2;
    }

    public TemplateNode2 LeftNeighbor
    {
      get
      {
        // LeftNeighbor and RightNeighbor are null for a node without a parent link.
        return this.ParentLink?.XParent;
      }
    }

    public TemplateNode2 RightNeighbor
    {
      get
      {
        return this.ParentLink?.YParent;
      }
    }

    public void AddLink(LayoutNode2 a)
    {
      // The link must have this node as one of its parents; it is filed under its Style.
      if (a.XParent != this && a.YParent != this)
        throw new InvalidOperationException();

      IList<LayoutNode2> r = null;
      if (!this.links.TryGetValue(a.Style, out r))
      {
        r = new List<LayoutNode2>();
        this.links.Add(a.Style, r);
      }

      r.Add(a);
    }
    
    public void RemoveLink(LayoutNode2 a)
    {
      // The opposite rule applies here: a link may be removed only after neither of its parents is
      // this node.
      if (a.XParent == this || a.YParent == this)
        throw new InvalidOperationException();

      IList<LayoutNode2> r = null;
      if (this.links.TryGetValue(a.Style, out r))
      {
        r.Remove(a);
      }
    }

    public TemplateNode2 Clone(Dictionary<LayoutNode2, LayoutNode2> a)
    {
      // The map pairs original links with their copies across one recursive clone. The outermost
      // call creates it, and after the walk any copy still lacking a parent takes the original's
      // parent. Section, context, expansion state and parent link are not copied.
      bool r = false;
      if (a == null)
      {
        r = true;
        a = new Dictionary<LayoutNode2, LayoutNode2>();
      }

      TemplateNode2 r2 = new TemplateNode2(this.Changes);
      r2.Width = this.Width;
      r2.Height = this.Height;
      r2.RowOffset = this.RowOffset;
      r2.ColumnOffset = this.ColumnOffset;
      foreach (var r3 in this.Links)
      {
        foreach (var r4 in r3.Value)
        {
          LayoutNode2 r5 = r4.Clone(a);
          if (r4.XParent == this)
            r5.XParent = r2;
          if (r4.YParent == this)
            r5.YParent = r2;
        }
      }

      if (r)
      {
        foreach (var r3 in a)
        {
          if (r3.Value.XParent == null && r3.Key.XParent != null)
            r3.Value.XParent = r3.Key.XParent;
          if (r3.Value.YParent == null && r3.Key.YParent != null)
            r3.Value.YParent = r3.Key.YParent;
        }
      }

      return r2;
    }

    private ReportNode changes;
    private object overrideValue;
    private IValueList context;

    public void Apply(IChangeItem a, IList<IChangeItem> b)
    {
      // A dirty non-worksheet node with a template takes the first resolved cell's value,
      // formatted with Key and Code as in Value, as its override value. The walk then continues
      // through every child.
      if (this.Changes.NodeKind != NodeKind.Worksheet)
      {
        if (this.Changes.IsDirty)
        {
          if (this.Changes.Template != null)
          {
            var r = this.Changes.Template.ResolveCells(new ConditionContext(this.Changes, a, b));
            if (r != null && r.Count > 0)
            {
              object r7 = r[0].Value;
              if (this.Changes.Key != null || this.Changes.Code != null)
              {
                r7 = RangeDependencies.FormatNumberForCulture(r7, this.Changes.Comment);
                r7 = this.Changes.Key + (r7 == null ? default(string) : r7.ToString()) + this.Changes.Code;
              }

              this.Value = r7;
            }
          }
        }
      }

      if (this.ChildNodes != null)
      {
        foreach (var r3 in this.ChildNodes)
        {
          r3.Apply(a, b);
        }
      }
    }

    public override string ToString()
    {
      // Row and column are appended only when a context is set.
      string r = "Template:" + this.Changes.ToString();
      if (this.SectionResult != null && this.SectionResult.Value != null)
      {
        r += ",Value:" + this.SectionResult.Value?.ToString();
      }
      if (this.Context != null)
      {
        r += ",Row:" + this.RowOffset + ",Column:" + this.ColumnOffset;
      }

      return r;
    }

    /// <summary>
    /// Stands for a value found in a sort tuple's explicit order list; it holds the value's
    /// position in that list.
    /// </summary>
    class PositionMarker
    {
      public int Index;

      public PositionMarker(int @a)
      {

        this.Index = a;
      }
    }

    private int CompareSortKeys((List<object>, ResultNode, int) a, (List<object>, ResultNode, int) b)
    {
      // Compares the first keys, then computes further keys only while items tie. Those keys are
      // stored in the tuple's list, so each is computed once per item. Remaining ties fall back to
      // original position.
      int r = CompareValues(a.Item1[0], b.Item1[0], this.Changes.Tuples[0].Item2);
      if (r == 0 && this.Changes.Tuples.Count > 1)
      {
        for (int r2 = 1; r2 < this.Changes.Tuples.Count; r2++)
        {
          if(a.Item1.Count == r2)
          {
            a.Item1.Add(GetSortValue(a.Item2, this.Changes.Tuples[r2]));
          }
          if (b.Item1.Count == r2)
          {
            b.Item1.Add(GetSortValue(b.Item2, this.Changes.Tuples[r2]));
          }
          r = CompareValues(a.Item1[r2], b.Item1[r2], this.Changes.Tuples[r2].Item2);
          if (r != 0)
          {
            break;
          }
        }
      }
      if (r == 0)
      {
        if (a.Item3 < b.Item3) //存在順保存
          r = -1;
        else
          r = 1;
      }

      return r;
    }

    internal static object GetSortValue(ResultNode a, (List<ReportNode>, SortOrder3, object[]) b)
    {
      // Follows the report-node path through the first link's first item at each step and takes
      // that item's display value. A value found in the explicit order list becomes a marker
      // holding its position.
      var r = a;
      if (b.Item1 != null)
      {
        foreach (var r2 in b.Item1)
        {
          r = r.Links[r2][0].Items[0];
        }
      }
      var r3 = r.DisplayValue;
      if (b.Item3 != null)
      {
        for (int r4 = 0; r4 < b.Item3.Length; r4++)
        {
          if (object.Equals(r3, b.Item3[r4]))
          {
            return new PositionMarker(r4);
          }
        }
      }

      return r3;
    }

    internal static int CompareValues(object a, object b, SortOrder3 c)
    {
      // Markers compare by position and sort before plain values; plain values use ValueComparer2.
      // Desc negates everything. For example, with order list {"B","A"}, ascending gives B, A,
      // then any unlisted value.
      int r = 0;
      if (a is PositionMarker r2)
      {
        if (b is PositionMarker r3)
        {
          if (r2.Index < r3.Index)
          {
            r = -1;
          }
          else if (r2.Index > r3.Index)
          {
            r = 1;
          }
        }
        else
        {
          r = -1;
        }
      }
      else if (b is PositionMarker)
      {
        r = 1;
      }
      else
      {
        r = ValueComparer2.CompareValues(a, b);
      }

      if (c == SortOrder3.Desc)
      {
        return -r;
      }

      return r;
    }
  }
}
