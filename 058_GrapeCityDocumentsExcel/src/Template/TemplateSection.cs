/*
 * Renders one sheet template onto an output worksheet. One constructor builds a tree of
 * TemplateNode and LayoutNode objects from the template's report nodes, records row and column
 * sizes, and expands nodes through a WorkQueue until it is empty. The other constructor only
 * stores two segment sets and a flat table list. Recalculate renders the tree when a root exists
 * and fills the flat tables otherwise. Both paths set sizes, merge spans and copy style indexes
 * from the source sheet before writing values, images and shapes; the tree path defers list units
 * and row or column removal until its recursive walk is done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Template;

namespace GrapeCity.Documents.Excel.Template
{
  /// <summary>
  /// 表达sheet内容
  /// </summary>
  internal class TemplateSection : IChangeItem 
  {
    /// <summary>
    /// Source sheet builder; its Scope worksheet supplies the sizes, hidden flags and style indexes
    /// that are copied to the output.
    /// </summary>
    private SheetTemplateBuilder _sheet;

    /// <summary>
    /// Set only by the first constructor; when it is present, Recalculate uses RenderLayout.
    /// </summary>
    private TemplateNode _top;

    /// <summary>
    /// Segment sets walked in order by FillTables; each segment's length is added to a running
    /// output offset.
    /// </summary>
    private RangeSet _uformats;
    private RangeSet _vformats;
    private IList<TemplateNode> _tables;

    private string _sheetName;
    private string _range;

    public string Path
    {
      get { return _sheetName; }
      set { this._sheetName = value; }
    }

    public string Label
    {
      get { return this._range; }
      set { this._range = value; }
    }

    public SheetTemplateBuilder Context { get { return this._sheet; } }

    public Worksheet4 Scope { get { return this._sheet.Scope; } }

    public TemplateNode RootNode
    {
      get
      {
        return _top;
      }
      set
      {
        this._top = value;
      }
    }

    public IList<TemplateNode> ExtraNodes
    {
      get
      {
        return _tables;
      }
    }

    public TemplateSection(SheetTemplateBuilder sheet, List<TemplateNode2> formulaSegments = null)
    {
      _sheet = sheet;
      this._sheetName = _sheet.Path;
      // BuildTree returns the body node of the root layout, so _top is the TemplateNode for the
      // sheet-level report node.
      _top = this.BuildTree(sheet.RootNode.Changes);
      _top.Context = sheet.RootNode;
      _top.RowOffsets = new SizeTable(sheet.Scope, true);
      _top.ColumnOffsets = new SizeTable(sheet.Scope, false);
      // One entry for each row of the root's bounds, indexed from 0, holding that source row's
      // height.
      for (int i = 0; i < _top.Changes.Bounds.RowCount; i++)
      {
        _top.RowOffsets.Add(i, sheet.Scope.SumRowHeights(i, 1, true));
      }

      // Filled the same way for each column of the root's bounds.
      for (int j = 0; j < _top.Changes.Bounds.ColumnCount; j++)
      {
        _top.ColumnOffsets.Add(j, sheet.Scope.GetRowsHeight(ExportFormat.Pdf, j, 1, true));
      }
      
      // Breadth-first expansion: Expand may enqueue further nodes, and the loop runs until the
      // queue is empty; Enqueue admits only nodes that are still NotFilled.
      var queue = new WorkQueue();
      queue.items = formulaSegments;
      queue.Enqueue(_top);
      while (queue.Count > 0)
      {
        queue.Dequeue().Expand(queue);
      }
    }

    /// <summary>
    /// Leaves _top null, which sends Recalculate to FillTables; FillTables enumerates all three
    /// arguments, so none may be null there.
    /// </summary>
    public TemplateSection(SheetTemplateBuilder sheet, RangeSet horizontalPageBreaks, RangeSet verticalPageBreaks, IList<TemplateNode> tables)
    {
      _sheet = sheet;
      this._sheetName = _sheet.Path;
      _uformats = horizontalPageBreaks;
      _vformats = verticalPageBreaks;
      _tables = tables;
    }

    /// <summary>
    /// 快速生成实例化的workbook，可以快速输出
    /// </summary>
    /// <param name="workbook"></param>
    /// <param name="fast"></param>
    /// <param name="copyAutoFilter"></param>
    /// <param name="token"></param>
    public void Recalculate(Worksheet4 workbook, bool fast, bool copyAutoFilter, SelectionTarget excelCustomProperties, bool asTile, CancellationToken token)
    {
      // The tree path returns early; only a section without a root reaches the flat table path.
      if (_top != null)
      {
        this.RenderLayout(workbook);
        return;
      }

      this.FillTables(workbook, token);
    }

    /// <summary>
    /// 生成 data row template
    /// </summary>
    /// <param name="workbook"></param>
    private void FillTables(Worksheet4 workbook, CancellationToken token)
    {
      var st = _sheet.RootNode;

      // Output row reached so far: each segment's indexes map to consecutive output rows starting
      // at dr, so segments [5,8) and [10,12) map to output rows 0–2 and 3–4.
      int dr = 0;
      foreach (IndexSpan seg in (IEnumerable<IndexSpan>)this._uformats)
      {
        for (int i = seg.Start; i < seg.End; i++)
        {
          // Negative entries are stored as bitwise complements, and ~c recovers the source index;
          // for example -4 becomes 3.
          int c = st.ColumnSizes[i];
          if (c < 0)
          {
            c = ~c;
          }

          var dim = _sheet.Scope.SumRowHeights(c, 1, true);
          workbook.SetRowHeightRaw(i - seg.Start + dr, dim);
          if (_sheet.Scope.IsRowHidden(c, true))
          {
            workbook.SetColumnHidden(i - seg.Start + dr, 1, true);
          }
        }

        dr += seg.Length;
      }

      // Reset for the second axis, which maps each _vformats segment to consecutive output columns
      // in the same way.
      dr = 0;
      foreach (IndexSpan seg in (IEnumerable<IndexSpan>)this._vformats)
      {
        for (int i = seg.Start; i < seg.End; i++)
        {
          int r = st.RowSizes[i];
          if (r < 0)
          {
            r = ~r;
          }

          bool hid;
          var dim = _sheet.Scope.GetColumnSize(r, out hid);
          workbook.SetColumnSize(i - seg.Start + dr, dim);
          if (_sheet.Scope.IsRowHidden(r, false))
          {
            workbook.SetRowHidden(i - seg.Start + dr, 1, true);
          }
        }

        dr += seg.Length;
      }

      foreach (var t in _tables)
      {
        // Cancellation is checked once per table, before any of its cells are written.
        token.ThrowIfCancellationRequested();
        int l = t.Row;
        int b = t.Column;

        var node = t;
        // A non-negative Level overrides the template order as the style index; a result of 0
        // leaves the cell's style untouched.
        var styleIndex = node.Level >= 0 ? node.Level : node.Changes.Order;
        if (styleIndex > 0)
        {
          (workbook.CellValues as RangeFormatStore).SetStyleIndex(l, b, styleIndex);
        }

        int width = t.Width;
        int height = t.Height;
        CellRange4 cellSize = new CellRange4(l, b, width, height);

        // Only multi-cell spans need merging and per-cell style copying; a 1x1 table goes straight
        // to WriteCell.
        if (cellSize.RowCount > 1 || cellSize.ColumnCount > 1)
        {
          this.MergeCells(node, workbook, l, b, cellSize);

          if (node.Changes.Direction == PasteMode.OverwriteWithFormat)
          {
            // The template's own span, which is the source of the edge styles.
            var segmentedCellSize = new CellRange4(node.Changes.StartRow, node.Changes.StartColumn, node.Changes.RowSpan, node.Changes.ColumnSpan);
            for (int i = 0; i < cellSize.RowCount; i++)
            {
              for (int j = 0; j < cellSize.ColumnCount; j++)
              {
                // Maps each output cell to a template cell so that borders stay on the edges. The
                // first row or column maps to the template's first, the last maps to the
                // template's last, and any middle one maps to the template's second (or first, if
                // the template has only one). Example: a 5-row output from a 3-row template maps
                // rows 0,1,2,3,4 to 0,1,1,1,2.
                int li = 0, lj = 0;
                if (i != 0)
                {
                  if (i == cellSize.RowCount - 1)
                  {
                    li = segmentedCellSize.RowCount - 1;
                  }
                  else
                  {
                    li = Math.Min(1, segmentedCellSize.RowCount - 1);
                  }
                }

                if (j != 0)
                {
                  if (j == cellSize.ColumnCount - 1)
                  {
                    lj = segmentedCellSize.ColumnCount - 1;
                  }
                  else
                  {
                    lj = Math.Min(1, segmentedCellSize.ColumnCount - 1);
                  }
                }
                (workbook.CellValues as RangeFormatStore).SetStyleIndex(
                  cellSize.Row + i,
                  cellSize.Column + j,
                  _sheet.Scope.GetIndex(segmentedCellSize.Row + li, segmentedCellSize.Column + lj));
              }
            }
          }
          else
          {
            //gridlines
            dr = 0;
            // Walks row segments with the running offset dr, skipping segments that end before the
            // span and stopping once past it. Inside an overlapping segment it walks column
            // segments the same way with dc and copies the source style of each covered output
            // cell.
            foreach (IndexSpan seg in (IEnumerable<IndexSpan>)this._uformats)
            {
              if (dr + seg.Length < cellSize.FirstRow)
              {
                dr += seg.Length;
              }
              else if (dr >= cellSize.EndRow)
              {
                break;
              }
              else
              {
                int dc = 0;
                foreach (IndexSpan seg2 in (IEnumerable<IndexSpan>)this._vformats)
                {
                  if (dc + seg2.Length < cellSize.FirstColumn)
                  {
                    dc += seg2.Length;
                  }
                  else if (dc >= cellSize.EndColumn)
                  {
                    break;
                  }
                  else
                  {
                    for (int i = seg.Start; i < seg.End; i++)
                    {
                      int ti = i - seg.Start + dr;
                      if (ti >= cellSize.FirstRow)
                      {
                        if (ti >= cellSize.EndRow)
                        {
                          break;
                        }

                        // Source coordinates come from the size tables; negative entries are
                        // decoded as -x - 1, which equals the bitwise complement used above.
                        for (int j = seg2.Start; j < seg2.End; j++)
                        {
                          int tj = j - seg2.Start + dc;
                          if (tj >= cellSize.FirstColumn)
                          {
                            if (tj >= cellSize.EndColumn)
                            {
                              break;
                            }

                            (workbook.CellValues as RangeFormatStore).SetStyleIndex(ti, tj, this._sheet.Scope.GetIndex(st.ColumnSizes[i] < 0 ? -st.ColumnSizes[i] - 1 : st.ColumnSizes[i], st.RowSizes[j] < 0 ? -st.RowSizes[j] - 1 : st.RowSizes[j]));
                          }
                        }
                      }
                    }

                    // dc and dr advance here only for overlapping segments; skipped segments
                    // already advanced them in their own branch.
                    dc += seg2.Length;
                  }
                }

                dr += seg.Length;
              }
            }
          }
        }

        // The value, image and shapes go to the table's top-left cell whether or not the table was
        // merged.
        this.WriteCell(node, workbook, l, b, width, height);
      }
    }

    /// <summary>
    /// Creates each template shape on the output sheet and shifts its anchors by the node's move
    /// from the template's top and left edges. For example, TopEdge 4, a shape starting at row 6
    /// and output row 20 give row 22. A null, suppressed or shape-less node adds nothing, and
    /// ShapeCount rises once per call, not once per shape.
    /// </summary>
    private void CopyShapes(Worksheet4 workbook, TemplateNode cell, int row, int col)
    {
      if (cell == null || cell.IsValueSuppressed || cell.Changes.Shapes == null)
        return;

      // Shape creation needs Worksheet3 members, so workbook must be that type here.
      var sheet = workbook as Worksheet3;
      foreach (ShapeBase fi in cell.Changes.Shapes)
      {
        var shape = fi.CreateOnSheet(sheet);
        shape.Name = cell.Changes.ComposeReportName(fi.Name);
        int i = row + shape.FromRowIndex - cell.Changes.TopEdge;
        shape.FromRowIndex = i;
        int k = row + shape.ToRowIndex - cell.Changes.TopEdge;
        shape.ToRowIndex = k;
        int j = col + shape.FromColumnIndex - cell.Changes.LeftEdge;
        shape.FromColumnIndex = j;
        int l = col + shape.ToColumnIndex - cell.Changes.LeftEdge;
        shape.ToColumnIndex = l;
        sheet.Shapes.AppendShape(shape);
      }

      cell.Changes.ShapeCount++;
    }

    public void Attach(Worksheet4 workbook)
    {
    }

    /// <summary>
    /// Sets every output row and column size from the root's offset tables and fills the tree
    /// recursively. It then fills the deferred list units and finally removes the collected row
    /// ranges and column ranges.
    /// </summary>
    public void RenderLayout(Worksheet4 workbook)
    {
      //列宽
      for (int i = 0; i < _top.RowOffsets.Count; i++)
      {
        int c = _top.RowOffsets[i];
        if (c < 0)
        {
          c = ~c;
        }

        double dim = _sheet.Scope.SumRowHeights(c, 1, true);
        workbook.SetRowHeightRaw(i, dim);
      }

      for (int i = 0; i < _top.ColumnOffsets.Count; i++)
      {
        int r = _top.ColumnOffsets[i];
        if (r < 0)
        {
          r = ~r;
        }

        bool hid;
        var dim = _sheet.Scope.GetColumnSize(r, out hid);
        workbook.SetColumnSize(i, dim);
      }

      // List units are gathered during the walk and filled only after every other node, through
      // FillList.
      var tables = new List<LayoutNode>();
      var rowBreaks = new RangeSet();
      var colBreaks = new RangeSet();
      foreach (var table in _top.Children)
      {
        //list, table 单独处理
        this.FillNode(table, workbook, tables, rowBreaks, colBreaks);
      }

      foreach (var table in tables)
      {
        this.FillList(table, workbook);
      }

      // Deletion runs from the last segment back to the first, so when segments are ascending each
      // deletion shifts only rows beyond the ranges still to be deleted.
      for (int i = rowBreaks.Count - 1; i >= 0; i--)
      {
        var rg = rowBreaks.SegmentArray[i];
        workbook.DeleteRows(rg.Start, rg.Length, false);
      }
      for (int i = colBreaks.Count - 1; i >= 0; i--)
      {
        var cg = colBreaks.SegmentArray[i];
        workbook.AdjustLayoutAt(cg.Start, cg.Length, false);
      }
    }

    /// <summary>
    /// Each node is filled at most once: the Filled state, set on entry, stops repeat visits
    /// reached through shared links.
    /// </summary>
    private void FillNode(TemplateNode cell, Worksheet4 workbook, List<LayoutNode> tables, RangeSet rowBreaks, RangeSet colBreaks)
    {
      if (cell.State == ExpansionState2.Filled)
        return;

      cell.State = ExpansionState2.Filled;

      // Nodes with content only recurse into their children and write nothing themselves.
      if (cell.Changes.HasContent)
      {
        //处理子切片
        foreach (var child in cell.Children)
        {
          this.FillNode(child, workbook, tables, rowBreaks, colBreaks);
        }

        return;
      }

      //cell set condition
      if (cell.Changes.Position != RepeatType.None)
      {
        // A node limited to the first or last page is cut when its root worksheet node is not the
        // first (Index 0) or not the last (NodeCounter - 1).
        var root = this.FindRootSheet(cell);
        if (root != null)
        {
          if ((cell.Changes.Position == RepeatType.FirstPage && root.Index != 0) || (cell.Changes.Position == RepeatType.LastPage && root.Index != root.Context.Section.NodeCounter - 1))
          {
            //compute cutted region
            CellRange4 cutRegion = new CellRange4(cell.Bounds.Row, cell.Bounds.Column, cell.Bounds.RowCount, cell.Bounds.ColumnCount);
            // Moves the node's bounds to its absolute position on the output sheet.
            cutRegion.Offset(cell.GetAbsoluteColumn(), cell.GetAbsoluteRow());

            // With no action, only the region's styles are refreshed and nothing is written;
            // otherwise its rows or columns are recorded for deletion at the end of RenderLayout.
            if (cell.Changes.Dimension == NoRepeatAction.None)
            {
              //gone
              var regions = new List<CellRange4>();
              regions.Add(cutRegion);
              workbook.RefreshRangeStyles(regions);
              return;
            }
            else
            {
              //break line
              if (cell.Changes.Dimension == NoRepeatAction.DeleteRows)
              {
                rowBreaks.InsertMerge(cutRegion.Row, cutRegion.RowCount);
              }
              else
              {
                colBreaks.InsertMerge(cutRegion.Column, cutRegion.ColumnCount);
              }

              return;
            }
          }
        }
      }

      //containers
      if (cell.Changes.Header == FillMode.Container)
      {
        //外部延伸到worksheet的也要处理
        foreach (var alist in cell.Links)
        {
          // Overwrite-mode links are deferred to FillList as whole units; other links have their
          // children filled immediately.
          if (alist.Key.Header == FillMode.Overwrite)
          {
            foreach (var list in alist.Value)
            {
              tables.Add(list);
            }
          }
          else
          {
            foreach (var list in alist.Value)
            {
              foreach (var child in list.Children)
              {
                this.FillNode(child, workbook, tables, rowBreaks, colBreaks);
              }
            }
          }
        }

        return;
      }

      //表格
      var row = cell.GetAbsoluteRow(); var column = cell.GetAbsoluteColumn();
      (workbook.CellValues as RangeFormatStore).SetStyleIndex(row, column, cell.Changes.Order);

      // Row and column here are absolute output positions, and Width and Height are the node's
      // output span.
      int width = cell.Width;
      int height = cell.Height;

      var cellSize = new CellRange4(row, column, width, height);

      if (cellSize.RowCount > 1 || cellSize.ColumnCount > 1)
      {
        //计算内部单元格的格式
        this.MergeCells(cell, workbook, row, column, cellSize);
        // Uses the same edge-preserving map as FillTables, but in template coordinates. Offsets
        // from StartRow are used until they reach BottomEdge - 1; the last output row takes
        // BottomEdge - 1, and the rows before it take BottomEdge - 2 (never below StartRow).
        // Example: StartRow 2, BottomEdge 5 and 6 output rows map to 2,3,3,3,3,4.
        for (int i = cellSize.FirstRow; i < cellSize.EndRow; i++)
        {
          int li = cell.Changes.StartRow + i - cellSize.FirstRow;
          if (li >= cell.Changes.BottomEdge - 1)
          {
            if (i == cellSize.EndRow - 1)
            {
              li = cell.Changes.BottomEdge - 1;
            }
            else
            {
              li = Math.Max(cell.Changes.StartRow, cell.Changes.BottomEdge - 2);
            }
          }

          for (int j = cellSize.FirstColumn; j < cellSize.EndColumn; j++)
          {
            int lj = cell.Changes.StartColumn + j - cellSize.FirstColumn;
            if (lj >= cell.Changes.RightEdge - 1)
            {
              if (j == cellSize.EndColumn - 1)
              {
                lj = cell.Changes.RightEdge - 1;
              }
              else
              {
                lj = Math.Max(cell.Changes.StartColumn, cell.Changes.RightEdge - 2);
              }
            }

            (workbook.CellValues as RangeFormatStore).SetStyleIndex(i, j, _sheet.Scope.GetIndex(li, lj));
          }
        }
      }

      // The node's own cell is written before its children are filled, so child writes come after
      // it.
      this.WriteCell(cell, workbook, row, column, width, height);
      //递归子元素
      foreach (var child in cell.Children)
      {
        this.FillNode(child, workbook, tables, rowBreaks, colBreaks);
      }
    }

    /// <summary>
    /// A null value writes nothing. Otherwise a set scale inserts an image, and a collapsed string
    /// becomes a formula without its first character. Items on a node that is not repeated become
    /// rich text runs; everything else is written as a plain value.
    /// </summary>
    private static void WriteValue(TemplateNode cell, Worksheet4 sheet, int row, int column, int rowCount, int columnCount)
    {
      if (cell.DisplayValue != null)
      {
        if (cell.Changes.Scale != null)
        {
          InsertImage(cell, sheet, row, column, rowCount, columnCount);
        }
        else
        {
          if (cell.DisplayValue is string s && cell.Changes.IsCollapsed)
          {
            sheet.SetFormula(row, column, s.Substring(1), true, true, cell.Changes.IsFrozen);
          }
          else if (cell.Changes.Items != null && !cell.Changes.IsRepeated)
          {
            ((Worksheet3)sheet).SetRichTextRuns(row, column, cell.Changes.Items);
          }
          else
          {
            sheet.SetValue(row, column, cell.DisplayValue, false);
          }
        }
      }
    }

    /// <summary>
    /// Places the value as a picture in the cell area unless IsRegionFilled reports the area
    /// hidden. A width or height that is not positive defaults to the area less twice the widest
    /// border. A fixed size keeps the image's aspect ratio inside that inner area. Horizontal
    /// placement is left or right with a border inset, centred by default; vertical placement is
    /// top with an inset, centred, or bottom by default.
    /// </summary>
    private static void InsertImage(
      TemplateNode cell,
      Worksheet4 workbook,
      int row,
      int column,
      int cutRowCount,
      int cutColumnCount)
    {
      byte[] imageData = null;
      string imageCodec = "png";
      ScaleFactors size = cell.Changes.Scale;
      if (!TemplateSection.IsRegionFilled(workbook, cell))
      {
        if (cell.DisplayValue is byte[])
        {
          imageData = (byte[])cell.DisplayValue;
        }
        else
        {
          // A string value is read as base64 after its last comma, with the format taken from the
          // string when one is found, else png.
          string str = cell.DisplayValue.ToString();
          int i = str.LastIndexOf(",", StringComparison.Ordinal);
          // LastIndexOf returns -1 when there is no comma, so the whole string is decoded.
          imageData = Convert.FromBase64String(str.Substring(i + 1));
          imageCodec = PicturePlacer.GetImageFormat(str) ?? imageCodec;
        }

        double sheetWidth = workbook.GetRowsHeight(ExportFormat.Screen, column, cutColumnCount, false);
        sheetWidth = FormulaUtil.PointsToPixels(sheetWidth, -1);
        double sheetHeight = workbook.SumRowHeights(row, cutRowCount, false);

        // Sizes of everything before the cell's column and row, which give the picture's origin; x
        // and y are added to them at AddPicture.
        double cellH = workbook.GetRowsHeight(ExportFormat.Screen, 0, column, false);
        cellH = FormulaUtil.PointsToPixels(cellH, -1);
        double cellV = workbook.SumRowHeights(0, row, false);

        int num1 = cell.Changes.Order;
        // Negative orders fall back to style table entry 0.
        num1 = num1 > 0 ? num1 : 0;
        var cellDescriptor = workbook.GetTable(num1) as CellAlignment2;

        CellFormat3 grid = (CellFormat3)workbook.GetRangeValues(row, column, true, true, true);
        double gridLineMaxWidth = 0;
        if (grid.Border != null)
        {
          double bottomGridLine = TemplateSection.GetBorderWidth(grid.Border.BottomBorder);
          double topGridLine = TemplateSection.GetBorderWidth(grid.Border.TopBorder);
          double leftGridLine = TemplateSection.GetBorderWidth(grid.Border.LeftBorder);
          double rightGridLine = TemplateSection.GetBorderWidth(grid.Border.RightBorder);
          gridLineMaxWidth = Math.Max(Math.Max(bottomGridLine, topGridLine), Math.Max(leftGridLine, rightGridLine));
        }
        if (size.Width <= 0.0)
        {
          size.Width = sheetWidth - 2 * gridLineMaxWidth;
        }

        if (size.Height <= 0.0)
        {
          size.Height = sheetHeight - 2 * gridLineMaxWidth;
        }

        // A fixed size overrides any given size: the image is scaled to the inner area with its
        // aspect ratio kept.
        if (size.IsFixed)
        {
          size.Width = sheetWidth - 2 * gridLineMaxWidth;
          size.Height = sheetHeight - 2 * gridLineMaxWidth;

          double rawWidth = 0, rawHeight = 0;
          using (var stream = new MemoryStream(imageData))
          {
            var imgAble = GrapeCity.Documents.Drawing.Image.FromStream(stream, false, 0);
            rawWidth = FormulaUtil.PointsToPixels(imgAble.Width, -1);
            rawHeight = FormulaUtil.PointsToPixels(imgAble.Height, -1);
          }

          var fitSize = Worksheet3.FitSizeInside(rawWidth, rawHeight, size.Width, size.Height);

          size.Width = fitSize.Item1;
          size.Height = fitSize.Item2;
        }

        double x = 0, y = 0;
        if (cellDescriptor != null && cellDescriptor.HorizontalAlign == HorizontalAlignment.Left)
        {
          x = 0d + gridLineMaxWidth;
        }
        else if (cellDescriptor != null && cellDescriptor.HorizontalAlign == HorizontalAlignment.Right)
        {
          x = sheetWidth - size.Width - gridLineMaxWidth;
        }
        else
        {
          x = (sheetWidth - size.Width) * 0.5;
        }

        if (cellDescriptor != null && cellDescriptor.VerticalAlign == VerticalAlignment.Top)
        {
          y = 0d + gridLineMaxWidth;
        }
        else if (cellDescriptor != null && cellDescriptor.VerticalAlign == VerticalAlignment.Center)
        {
          y = (sheetHeight - size.Height) * 0.5;
        }
        else
        {
          y = sheetHeight - size.Height - gridLineMaxWidth;
        }

        // A fresh stream is opened because the one used for measuring was disposed.
        using (var stream = new MemoryStream(imageData))
        {
          workbook.AddPicture(
            stream,
            imageCodec,
            cellH + x,
            cellV + y,
            size.Width,
            size.Height);
        }
      }
    }

    /// <summary>
    /// A span that exactly matches the template's size, or a node aligned for merging, becomes one
    /// merged range. Repeat-aligned nodes instead tile the template span, vertically when Flags is
    /// None and horizontally when it is H. This happens only if the template span equals its bounds
    /// on that axis and the output span is a larger whole multiple of it. Example: RowSpan 2 and 6
    /// output rows give copies at row, row+2 and row+4; the first copy's value is left to the
    /// caller's WriteCell.
    /// </summary>
    private void MergeCells(TemplateNode node, Worksheet4 sheet, int row, int column, CellRange4 range)
    {
      if (range.RowCount == node.Changes.RowSpan && range.ColumnCount == node.Changes.ColumnSpan || node.Changes.Alignment == DataRegionType.Merge)
      {
        sheet.AddMerge(range);
        return;
      }

      if (node.Changes.Alignment == DataRegionType.Repeat)
      {
        //repeat cells
        if (node.Changes.Flags == Direction2.None && node.Changes.RowSpan == node.Changes.Bounds.RowCount && range.RowCount > node.Changes.RowSpan && range.RowCount % node.Changes.RowSpan == 0)
        {
          //rows
          TemplateSection.FillRange(node, sheet, row, column);
          int count = range.RowCount / node.Changes.RowSpan;
          for (int i = 1; i < count; i++)
          {
            int ni = row + i * node.Changes.RowSpan;
            sheet.SetValue(ni, column, node.DisplayValue, false);
            this.CopyShapes(sheet, node, ni, column);

            TemplateSection.FillRange(node, sheet, ni, column);
          }
        }
        else if (node.Changes.Flags == Direction2.H && node.Changes.ColumnSpan == node.Changes.Bounds.ColumnCount && range.ColumnCount > node.Changes.ColumnSpan && range.ColumnCount % node.Changes.ColumnSpan == 0)
        {
          //columns
          TemplateSection.FillRange(node, sheet, row, column);
          int count = range.ColumnCount / node.Changes.ColumnSpan;
          for (int i = 1; i < count; i++)
          {
            int nj = column + i * node.Changes.ColumnSpan;
            sheet.SetValue(row, nj, node.DisplayValue, false);
            this.CopyShapes(sheet, node, row, nj);

            TemplateSection.FillRange(node, sheet, row, nj);
          }
        }
      }
    }

    /// <summary>
    /// Merges a block the size of the template span at the given corner; a single-cell span is not
    /// merged.
    /// </summary>
    public static void FillRange(IChangeTracker cell, Worksheet4 sheet, int row, int col)
    {
      if (cell.Changes.RowSpan > 1 || cell.Changes.ColumnSpan > 1)
      {
        sheet.AddMerge(new CellRange4(row, col, cell.Changes.RowSpan, cell.Changes.ColumnSpan));
      }
    }

    /// <summary>
    /// 找到指定的targetFather的最顶层父元素，如果没有返回null
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    private TemplateNode FindRootSheet(TemplateNode node)
    {
      // A match through the anchor path wins if there is one; otherwise a breadth-first search
      // over BeforeNode and AfterNode returns the first Worksheet node, or null.
      if (node.Changes.Anchor != null)
      {
        var cells = TemplateSection.FindMatchingNodes(node, node.Changes.Anchor);
        if (cells.Count > 0)
        {
          return cells[0];
        }
      }

      Queue<TemplateNode> q = new Queue<TemplateNode>();
      q.Enqueue(node);
      while (q.Count > 0)
      {
        node = q.Dequeue();
        if (node.Changes.NodeKind == NodeKind.Worksheet)
          return node;

        if (node.BeforeNode != null)
        {
          q.Enqueue(node.BeforeNode);
        }
        if (node.AfterNode != null)
        {
          q.Enqueue(node.AfterNode);
        }
      }
      return null;
    }

    /// <summary>
    /// 找到所有可以从from cell 到达path last item 的正值node
    /// </summary>
    public static List<TemplateNode> FindMatchingNodes(TemplateNode cell, ReportNode path)
    {
      // Each path begins with direction steps from the cell: Left moves to BeforeNode, Top moves
      // to AfterNode, and any other direction climbs to a workbook-level node. CollectNodes then
      // follows the remaining node steps through links. The result holds only the nodes reached by
      // every path.
      var paths = ExpressionEvaluator.BuildPaths(cell.Changes, path);
      HashSet<TemplateNode> cells = null;
      foreach (var p in paths)
      {
        TemplateNode p2 = cell;
        HashSet<TemplateNode> temp = new HashSet<TemplateNode>();
        int i = 0;
        for (i = 0; i < p.Count; i++)
        {
          if (!(p[i] is DirectionStep d))
            break;

          if (d.Direction == TraversalOrder.Left)
          {
            p2 = p2.BeforeNode;
          }
          else if (d.Direction == TraversalOrder.Top)
          {
            p2 = p2.AfterNode;
            continue;
          }
          else
          {
            // Climbs through BeforeNode where it exists, falling back to AfterNode.
            while (!p2.Changes.IsWorkbookLevel)
            {
              if (p2.BeforeNode != null)
              {
                p2 = p2.BeforeNode;
              }
              else
              {
                p2 = p2.AfterNode;
              }
            }
          }
        }

        TemplateSection.CollectNodes(temp, p2, p, i);
        if (cells == null)
        {
          cells = temp;
        }
        else
        {
          // Keeps only the nodes found by both the earlier paths and this one.
          var cc1 = new HashSet<TemplateNode>();
          foreach (var c in cells)
          {
            if (temp.Contains(c))
            {
              cc1.Add(c);
            }
          }
          cells = cc1;
        }
      }

      return cells.ToList();
    }

    /// <summary>
    /// Every step from level onward must be a NodeStep. Each child of every unit linked under that
    /// key is searched one level deeper, and nodes reached when the steps run out are added. A
    /// missing link key ends that branch without a result.
    /// </summary>
    private static void CollectNodes(HashSet<TemplateNode> cells, TemplateNode parent, List<PathStepBase> paths, int level)
    {
      if (level == paths.Count)
      {
        cells.Add(parent);
        return;
      }

      var path = paths[level] as NodeStep;
      if (parent.Links.ContainsKey(path.Node))
      {
        foreach (var alist in parent.Links[path.Node])
        {
          foreach (var child in alist.Children)
          {
            TemplateSection.CollectNodes(cells, child, paths, level + 1);
          }
        }
      }
    }

    /// <summary>
    /// 输出其他风格的 cell
    /// </summary>
    /// <param name="cell"></param>
    /// <param name="workbook"></param>
    /// <param name="row"></param>
    /// <param name="column"></param>
    private void WriteCell(TemplateNode cell, Worksheet4 workbook, int row, int column, int width, int height)
    {
      // The value goes at the given corner, but shapes are placed from the node's own absolute
      // position.
      TemplateSection.WriteValue(cell, workbook, row, column, width, height);
      //drawing objects
      this.CopyShapes(workbook, cell, cell.GetAbsoluteRow(), cell.GetAbsoluteColumn());
    }

    /// <summary>
    /// 设置元素的公式
    /// </summary>
    private void FillList(LayoutNode list, Worksheet4 workbook)
    {
      // The list unit's horizontal parent serves as the model. In overwrite-with-format mode with
      // both offset tables present, the whole list area is updated for spans and each cell's style
      // is copied from the source through those tables. Every child is then written recursively
      // and merged when overwrite is set.
      var modelCell = list.HorizontalParent;
      if (modelCell.Changes.Orientation == PasteMode.OverwriteWithFormat && modelCell.RowOffsets != null && modelCell.ColumnOffsets != null)
      {
        int row = modelCell.GetAbsoluteRow(), column = modelCell.GetAbsoluteColumn();
        var cutRegion = new CellRange4(row, column, list.Bounds.RowCount, list.Bounds.ColumnCount);
        workbook.UpdateRangeParts(new CellRange4[] { cutRegion }, WorksheetUpdateParts.Span, true);
        for (int i = 0; i < cutRegion.RowCount; i++)
        {
          for (int j = 0; j < cutRegion.ColumnCount; j++)
          {
            (workbook.CellValues as RangeFormatStore).SetStyleIndex(i + row, j + column, _sheet.Scope.GetIndex(modelCell.RowOffsets[i], modelCell.ColumnOffsets[j]));
          }
        }
      }
      foreach (var cell in list.Children)
      {
        this.FillListNode(cell, workbook, modelCell.Changes.Orientation == PasteMode.OverwriteWithFormat);
      }
    }

    private void FillListNode(TemplateNode cell, Worksheet4 workbook, bool overwrite)
    {
      int row = cell.GetAbsoluteRow(), column = cell.GetAbsoluteColumn();
      if (overwrite)
      {
        if (cell.Width > 1 || cell.Height > 1)
        {
          workbook.AddMerge(new CellRange4(row, column, cell.Width, cell.Height));
        }
      }

      //公式
      if (cell.DisplayValue != null)
      {
        // Only strings starting with "=" become formulas, without the sign; unlike WriteValue, no
        // images or rich text are produced here.
        if (cell.DisplayValue is string spa && spa.StartsWith("="))
        {
          workbook.SetFormula(row, column, spa.Substring(1), true, true, null);
        }
        else
        {
          workbook.SetValue(row, column, cell.DisplayValue, false);
        }
      }

      //drawing objects
      this.CopyShapes(workbook, cell, cell.GetAbsoluteRow(), cell.GetAbsoluteColumn());

      foreach (var child in cell.Children)
      {
        this.FillListNode(child, workbook, overwrite);
      }
    }

    /// <summary>
    /// 把自定义的cell改成cell element，返回的顶层的左边list
    /// </summary>
    /// <param name="cell"></param>
    /// <returns></returns>
    private TemplateNode BuildTree(ReportNode cell)
    {
      // Holds one LayoutNode per report node, so a node reached twice is built once and shared.
      Dictionary<ReportNode, LayoutNode> dic = new Dictionary<ReportNode, LayoutNode>();

      var tree = this.BuildLayout(cell, dic, true);

      // The root call returns the sheet-level layout, whose single body node is the tree root.
      return tree.Children[0];
    }

    private LayoutNode BuildLayout(ReportNode cell, Dictionary<ReportNode, LayoutNode> dic, bool first)
    {
      LayoutNode layout = null;
      if (dic.TryGetValue(cell, out layout))
        return layout;

      layout = new LayoutNode(cell);
      // Worksheet and workbook nodes keep offset 0. For other nodes with both a parent and a next
      // sibling, the row offset comes from the parent and the column offset from the sibling; for
      // example, StartRow 10 under a parent at 4 gives OffsetX 6.
      if (cell.NodeKind != NodeKind.Worksheet && cell.NodeKind != NodeKind.Workbook)
      {
        if (cell.Parent != null && cell.NextSibling != null)
        {
          layout.OffsetX = cell.StartRow - cell.Parent.StartRow;
          layout.OffsetY = cell.StartColumn - cell.NextSibling.StartColumn;
        }
        else if (cell.Parent != null)
        {
          layout.OffsetX = cell.StartRow - cell.Parent.StartRow;
          layout.OffsetY = cell.StartColumn - cell.Parent.StartColumn;
        }
        else if (cell.NextSibling != null)
        {
          layout.OffsetX = cell.StartRow - cell.NextSibling.StartRow;
          layout.OffsetY = cell.StartColumn - cell.NextSibling.StartColumn;
        }
      }

      var body = new TemplateNode(cell);
      layout.AddChild(body);
      // Registered before the children are built, so a path leading back to this node returns the
      // same layout.
      dic.Add(cell, layout);
      foreach (var child in cell.Children)
      {
        var cg = this.BuildLayout(child, dic, first);
        // A child is attached horizontally, vertically or both, depending on which of its links
        // points back to this node.
        if (child.Parent == cell)
        {
          cg.HorizontalParent = body;
        }
        if (child.NextSibling == cell)
        {
          cg.VerticalParent = body;
        }
      }

      return layout;
    }

    public void Merge(IList<IChangeItem> result)
    {
      // Applies changes only when a tree exists and its root is marked dirty.
      if (this._top != null && this._top.Changes.IsDirty)
      {
        this._top.Apply(this, result);
      }
    }

    /// <summary>
    /// Maps border line styles to fixed widths grouped by thickness; a style not listed gives 0 and
    /// adds no inset.
    /// </summary>
    private static double GetBorderWidth(BorderEdge border)
    {
      double size = 0;
      switch (border.LineStyle)
      {
        case BorderLineStyle.None:
        case BorderLineStyle.Hair:
          size = 0.15;
          break;

        case BorderLineStyle.DashDotDot:
        case BorderLineStyle.DashDot:
        case BorderLineStyle.Dotted:
        case BorderLineStyle.Dashed:
        case BorderLineStyle.Thin:
          size = 0.43;
          break;

        case BorderLineStyle.MediumDashDotDot:
        case BorderLineStyle.SlantDashDot:
        case BorderLineStyle.MediumDashDot:
        case BorderLineStyle.MediumDashed:
        case BorderLineStyle.Medium:
          size = 0.78;
          break;

        case BorderLineStyle.Thick:
          size = 1.10;
          break;

        case BorderLineStyle.Double:
          size = 1.13;
          break;
      }
      return size;
    }

    public static bool IsRegionFilled(Worksheet4 workbook, TemplateNode cell)
    {
      // True when either check finds every position hidden; InsertImage then adds no picture.
      if (TemplateSection.IsRangeFilled(workbook, cell.GetAbsoluteRow(), cell.Width, true) ||
          TemplateSection.IsRangeFilled(workbook, cell.GetAbsoluteColumn(), cell.Height))
      {
        return true;
      }

      return false;
    }

    public static bool IsRangeFilled(Worksheet4 workbook, int pos, int len, bool row = false)
    {
      // A length of 0 returns true, because no visible position is found.
      for (int i = 0; i < len; i++)
      {
        if (!workbook.IsRowHidden(pos + i, row))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Scales both sides by the smaller ratio so the result fits within maxw by maxh with the
    /// aspect ratio kept; for example, 200x100 into 100x100 gives 100x50. It calls itself again
    /// only if a side still exceeds its limit.
    /// </summary>
    private static (double, double) FitSize(double width, double height, double maxw, double maxh)
    {
      var scale = Math.Min(maxw / width, maxh / height);

      var newWidth = width * scale;
      var newHeight = height * scale;

      if (newWidth > maxw || newHeight > maxh)
      {
        return TemplateSection.FitSize(newWidth, newHeight, maxw, maxh);
      }

      return (newWidth, newHeight);
    }
  }
}
