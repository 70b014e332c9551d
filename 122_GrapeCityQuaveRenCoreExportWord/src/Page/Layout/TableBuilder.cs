/*
 * Turns absolutely positioned layout items into a grid table and pads the grid with margin rows
 * and columns up to the requested size. BuildGrid first shifts overlapping items to the right. It
 * then takes whole-point item edges as the column and row boundaries, and sizes each column or row
 * as the gap between neighbouring edges. Each item is placed in the cell at its top-left edge,
 * with spans reaching to its far edges. The item's Left and Top are then reset to zero, since the
 * cell now carries its position.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
  internal static class TableBuilder
  {
    internal static LayoutTable CreateTable(List<LayoutItem2> items, Length width, Length height)
    {
      return ExpandTo(BuildGrid(items), width, height);
    }

    private static LayoutTable ExpandTo(this LayoutTable table, Length width, Length height)
    {
      // The right margin is what is left of the width after the grid's offset and size: width 500,
      // Left 20 and grid width 400 give 80. The left and top margins reuse the grid's own offset.
      AddMargins(table, table.Top, width - table.Width - table.Left, height - table.Height - table.Top, table.Left);
      return table;
    }

    private static void AddMargins(LayoutTable table, Length top, Length right, Length bottom, Length left)
    {
      // Only positive margins add a column or row, so a grid that fills or exceeds the size gets
      // none on that side.
      if (left > Length.Zero)
        table.InsertColumn(0, left);
      if (right > Length.Zero)
        table.AddColumn(right);
      if (top > Length.Zero)
        table.InsertRow(0, top);
      if (bottom > Length.Zero)
        table.AddRow(bottom);
    }

    internal static LayoutTable BuildGrid(ICollection<LayoutItem2> items)
    {
      // Empty input, or items of zero total height or width, yields a single zero-sized cell.
      if (!items.Any() || items.Sum(item => item.Height.ToTwips()) == 0f || items.Sum(item => item.Width.ToTwips()) == 0f)
        return new LayoutTable(new List<Length>
        {
          Length.Zero
        }, new List<Length>
        {
          Length.Zero
        });
      // Must run before the edges are collected, because it moves items.
      ResolveOverlaps(items);
      List<int> columnEdges = GetColumnEdges(items);
      List<int> rowEdges = GetRowEdges(items);
      LayoutTable table = new LayoutTable(ToSizes(columnEdges), ToSizes(rowEdges))
      {
        Left = new Length(columnEdges[0], Length.Unit.Point),
        Top = new Length(rowEdges[0], Length.Unit.Point)
      };
      foreach (LayoutItem2 item in items)
      {
        // Positions are cast to whole points in the same way as in the edge lists, which lets
        // IndexOf find them there.
        int bottom = (int) LayoutGeometry.Bottom(item).ToPoints();
        int top = (int) item.Top.ToPoints();
        int right = (int) LayoutGeometry.Right(item).ToPoints();
        int left = (int) item.Left.ToPoints();
        int rowIndex = rowEdges.IndexOf(top);
        int columnIndex = columnEdges.IndexOf(left);
        int lastRowIndex = FindLastEdgeIndex(rowEdges, bottom, top);
        int lastColumnIndex = FindLastEdgeIndex(columnEdges, right, left);
        TableCell2 cell = table[rowIndex, columnIndex];
        cell.IsFirstCell = true;
        int columnSpan = lastColumnIndex - columnIndex + 1;
        if (columnSpan > 1)
          cell.ColumnSpan = columnSpan;
        int rowSpan = lastRowIndex - rowIndex + 1;
        if (rowSpan > 1)
          cell.RowSpan = rowSpan;
        item.Left = Length.Zero;
        item.Top = Length.Zero;
        cell.Item = item;
      }
      return table;
    }

    private static int FindLastEdgeIndex(List<int> edges, int end, int start)
    {
      // The last edge strictly before the end starts the final row or column covered. With edges
      // 0, 10, 30, an item from 10 to 30 gets index 1 and a span of 1. If no edge is found, the
      // start index is used.
      int lessThan = end;
      int index = edges.FindLastIndex(edge => edge < lessThan);
      if (index == -1)
        return edges.IndexOf(start);
      return index;
    }

    private static List<int> GetColumnEdges(ICollection<LayoutItem2> items)
    {
      return items.Select(item => (int) item.Left.ToPoints()).Union(items.Select(item => (int) LayoutGeometry.Right(item).ToPoints())).OrderBy(edge => edge).Distinct().ToList();
    }

    private static List<int> GetRowEdges(ICollection<LayoutItem2> items)
    {
      // Rows break only at item tops plus the single greatest bottom, so other bottoms do not
      // split rows. Columns use both left and right edges.
      List<int> edges = items.Select(item => (int) item.Top.ToPoints()).OrderBy(edge => edge).Distinct().ToList();
      edges.Add(items.Max(item => (int) LayoutGeometry.Bottom(item).ToPoints()));
      return edges;
    }

    private static IEnumerable<Length> ToSizes(List<int> edges)
    {
      // Fewer than two edges give no sizes.
      if (edges.Count < 2)
        return Enumerable.Empty<Length>();
      return edges.Take(edges.Count - 1).ZipEx(edges.Skip(1), (start, end) => end - start).Select(size => new Length(size, Length.Unit.Point));
    }

    private static void ResolveOverlaps(IEnumerable<LayoutItem2> items)
    {
      // Items are queued by Left. Each dequeued item pushes every intersecting item still queued
      // to start at its right edge. Moved items keep their queue place and are checked again when
      // their own turn comes.
      Queue<LayoutItem2> queue = new Queue<LayoutItem2>(items.OrderBy(item => item.Left));
      while (queue.Count > 0)
      {
        LayoutItem2 current = queue.Dequeue();
        foreach (LayoutItem2 other in queue.Where(candidate => LayoutGeometry.IsIntersected(candidate, current)))
          other.Left = LayoutGeometry.Right(current);
      }
    }
  }
}
