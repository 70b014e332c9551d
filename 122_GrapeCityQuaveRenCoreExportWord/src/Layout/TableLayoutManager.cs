/*
 * Places layout items in a table grid built from their edges. Overlapping items are first pushed
 * right so none share space. Distinct left and right edges become column boundaries; distinct tops
 * plus the lowest bottom become row boundaries. Each item goes into the cell at its top-left
 * boundary, spanning the rows and columns up to its far edges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout
{
    internal static class TableLayoutManager
    {
        internal static Grid CreateGrid(List<ILayoutItem> renderItems, Length width, Length height)
        {
            return CreateGrid(renderItems).AddMargins(width, height);
        }

        private static Grid AddMargins(this Grid grid, Length width, Length height)
        {
            // The right margin is the space left after the grid's left offset and width; e.g.
            // width 300, Left 20, grid width 200 gives 80. Only positive margins add a row or
            // column.
            grid.AddMargins(top: grid.Top, right: width - grid.Width - grid.Left, bottom: height - grid.Height - grid.Top, grid.Left);
            return grid;
        }

        private static void AddMargins(this Grid grid, Length top, Length right, Length bottom, Length left)
        {
            if(left > Length.Zero)
                grid.InsertColumn(0, left);
            if(right > Length.Zero)
                grid.AddColumn(right);
            if(top > Length.Zero)
                grid.InsertRow(0, top);
            if(bottom > Length.Zero)
                grid.AddRow(bottom);
        }

        internal static Grid CreateGrid(ICollection<ILayoutItem> items)
        {
            // With no items, or all heights or all widths summing to zero, a single zero-sized
            // cell grid is returned.
            if (!items.Any() 
                || items.Sum(x => x.Height.ToTwips()) == 0 
                || items.Sum(x => x.Width.ToTwips()) == 0)
            {
                return new Grid(new[] { Length.Zero }, new[] { Length.Zero});
            }
            
            // Mutates item positions. This must run before boundaries are computed so the moved
            // left edges are included.
            items.ArrangeOverlappedItems();
            var columnsPosition = items.GetColumnsPosition();
            var rowsPosition = items.GetRowsPosition();

            var grid = new Grid(columnsPosition.PositionsToSizes(), rowsPosition.PositionsToSizes())
            {
                Left = new Length(columnsPosition[0], Length.Unit.Point), // columns and rows must be sort here
                Top = new Length(rowsPosition[0], Length.Unit.Point) // columns and rows must be sort here
            };

            foreach (var item in items)
            {
                // Edges are truncated to whole points, so they match the truncated boundary lists
                // that IndexOf searches.
                var bottom = (int)item.Bottom().ToPoints();
                var top = (int)item.Top.ToPoints();
                var right = (int)item.Right().ToPoints();
                var left = (int)item.Left.ToPoints();

                var i = rowsPosition.IndexOf(top);
                var j = columnsPosition.IndexOf(left);

                var toIndex = GetIndex(rowsPosition, bottom, top); // find index of cell where item should ends
                var rightIndex = GetIndex(columnsPosition, right, left); // find column index of cell where item should ends

                grid[i, j].IsFirstCell = true;

                var columnSpans = rightIndex - j + 1;
                if (columnSpans > 1)
                    grid[i, j].ColumnSpan = columnSpans;

                var rowSpans = toIndex - i + 1;
                if (rowSpans > 1)
                    grid[i, j].RowSpan = rowSpans;

                // set item positions to zero, because it will rendered in cell
                item.Left = item.Top = Length.Zero;
                grid[i, j].Item = item;
            }

            return grid;
        }

        private static int GetIndex(List<int> items, int lessThan, int eq)
        {
            // Picks the last boundary strictly below the far edge. When none exists, as with a
            // zero-size item at the first boundary, it falls back to the start index, giving a
            // span of 1.
            var indexOfLast = items.FindLastIndex(i => i < lessThan);
            return indexOfLast == -1
                ? items.IndexOf(eq)
                : indexOfLast;
        }

        private static List<int> GetColumnsPosition(this ICollection<ILayoutItem> items)
        {
            // Boundaries come from every left and right edge, sorted and deduplicated, so each
            // item's left edge is found by IndexOf.
            return items.Select(i => (int)i.Left.ToPoints()).Union(items.Select(i => (int)i.Right().ToPoints()))
                .OrderBy(i => i).Distinct()
                .ToList();
        }

        private static List<int> GetRowsPosition(this ICollection<ILayoutItem> items)
        {
            var result = items.Select(i => (int)i.Top.ToPoints()).OrderBy(i => i).Distinct().ToList();
            // Only tops are row starts; the single lowest bottom closes the last row, so other
            // bottoms fall inside rows and are handled by GetIndex.
            result.Add(items.Max(x => (int)x.Bottom().ToPoints()));
            return result;
        }

        private static IEnumerable<Length> PositionsToSizes(this List<int> rowsPosition)
        {
            // Sizes are differences of neighbouring positions, so [0,20,80] gives [20,60]. Fewer
            // than two positions give no sizes.
            return rowsPosition.Count >= 2
                ? rowsPosition.Take(rowsPosition.Count - 1).ZipEx(rowsPosition.Skip(1), (i, i1) => i1 - i)
                    .Select(x => new Length(x, Length.Unit.Point))
                : Enumerable.Empty<Length>();
        }

        private static void ArrangeOverlappedItems(this IEnumerable<ILayoutItem> items)
        {
            // Items are processed left to right. Each later item that intersects the current one
            // is moved to start at its right edge, and is tested against the following items with
            // that new position.
            var queue = new Queue<ILayoutItem>(items.OrderBy(i => i.Left));
            while (queue.Count > 0)
            {
                var item = queue.Dequeue();
                var intersectedItems = queue.Where(x => x.IsIntersected(item));
                foreach (var intersectItem in intersectedItems)
                {
                    intersectItem.Left = item.Right();
                }
            }
        }
    }
}
