/*
 * Turns a set of absolutely positioned report items into a Grid of rows, columns and spanning
 * cells. ConvertToGrid sorts the items by Left and by Top and clusters them into column groups. It
 * then clusters them into row groups. Items join a group when their extents overlap by at least
 * MaxOverlay, and the row grouping also consults the column groups. Each item is placed in a
 * matrix at its row and column group. Rows and columns take the smallest height or width in their
 * group, and every occupied matrix cell becomes a GridCell whose spans are measured against those
 * sizes.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Operations;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid
{
    using Grid = GrapeCity.QuaveRen.PageReportModel.Grid;

    internal static class GridConverter
    {
        /// <summary>
        /// Tolerance for overlaps: edges that overlap by less than this count as touching rather
        /// than sharing a row or column.
        /// </summary>
        private static readonly Length MaxOverlay = new Length("0.1cm");

        /// <summary>
        /// Compares lengths by their value in centimeters, so lengths in different units still sort
        /// by physical size.
        /// </summary>
        private class CompareLength : IComparer<Length>
        {
            public int Compare(Length x, Length y)
            {
                return x.ToCentimeters().CompareTo(y.ToCentimeters());
            }
        }

        public static Grid ConvertToGrid(IList<ReportItem> reportItems)
        {
            var comparer = new CompareLength();
            // Row grouping walks items top to bottom, column grouping walks them left to right.
            var rows = reportItems.OrderBy(r =>
                {
                    return r.Top;
                }, comparer)
                .ToList();
            var cols = reportItems.OrderBy(r =>
                {
                    return r.Left;
                }, comparer)
                .ToList();

            // Columns are grouped first because AlignReportItemsByRows looks up each item's column
            // group.
            var alignedCols = AlignReportItemsByColumns(cols);
            var alignedRows = AlignReportItemsByRows(rows, alignedCols);

            var matrix = GetMatrix(reportItems, alignedRows, alignedCols);

            var grid = new Grid();
            // Rows and columns must exist before CreateCells, because the span calculations read
            // their count and sizes from the grid.
            CreateRows(alignedRows, grid);
            CreateColumns(alignedCols, grid);
            CreateCells(matrix, grid);

            return grid;
        }

        private static void CreateRows(List<List<ReportItem>> rows, Grid grid)
        {
            foreach (var orderedItem in rows.AsIndexed())
            {
                var index = orderedItem.Index;
                // Every group holds at least one item, so Min always has input; the row takes the
                // smallest height among its items.
                var min = orderedItem.Item.Min(o => o.Height);
                var row = new GridRow() { Index = index, Height = min };
                grid.Rows.Add(row);
            }
        }

        private static void CreateColumns(List<List<ReportItem>> cols, Grid grid)
        {
            foreach (var orderedItem in cols.AsIndexed())
            {
                var index = orderedItem.Index;
                // The column takes the smallest width among the items in its group.
                var min = orderedItem.Item.Min(o => o.Width);
                var column = new GridColumn() { Index = index, Width = min };
                grid.Columns.Add(column);
            }
        }

        /// <summary>
        /// Scans the matrix row by row and emits one GridCell per occupied position, with spans
        /// computed from the already created rows and columns.
        /// </summary>
        private static void CreateCells(ReportItem[,] matrix, Grid grid)
        {
            for (var row = 0; row < grid.Rows.Count; row++)
            {
                for (var col = 0; col < grid.Columns.Count; col++)
                {
                    var reportItem = matrix[row, col];
                    if (reportItem != null)
                    {
                        var cell = new GridCell()
                        {
                            ReportItemName = reportItem.Name,
                            ColumnIndex = col,
                            RowIndex = row,
                            ColSpan = GetColSpan(matrix, row, col, grid),
                            RowSpan = GetRowSpan(matrix, row, col, grid)
                        };
                        grid.Cells.Add(cell);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a rows-by-columns array holding each item at the index of its row group and
        /// column group; empty positions stay null.
        /// </summary>
        private static ReportItem[,] GetMatrix(
            IEnumerable<ReportItem> items,
            List<List<ReportItem>> rows,
            List<List<ReportItem>> cols)
        {
            var matrix = new ReportItem[rows.Count, cols.Count];

            foreach (var item in items)
            {
                var rowIndex = GetIndex(rows, item);
                var colIndex = GetIndex(cols, item);

                // If two items map to the same position, the one that comes later in items
                // replaces the earlier one.
                matrix[rowIndex, colIndex] = item;
            }

            return matrix;
        }

        /// <summary>
        /// Returns the position of the first group that contains the item, counting groups from
        /// zero.
        /// </summary>
        private static int GetIndex(IEnumerable<List<ReportItem>> rows, ReportItem item)
        {
            var index = -1;
            foreach (var row in rows)
            {
                index++;
                var any = row.IndexOf(item);
                if (any >= 0)
                {
                    break;
                }
            }

            // If no group contains the item, the loop runs to the end and the result is Count - 1;
            // with no groups it stays -1.
            return index;
        }

        /// <summary>
        /// Greedy vertical clustering: each item not yet absorbed starts a row group and pulls in
        /// later items that overlap its vertical extent, unless a guard stops the scan.
        /// </summary>
        private static List<List<ReportItem>> AlignReportItemsByRows(List<ReportItem> sortedItems, List<List<ReportItem>> columns)
        {
            var newRows = new List<List<ReportItem>>();
            for (var i = 0; i < sortedItems.Count; i++)
            {
                var newRow = new List<ReportItem>();
                var newItem = sortedItems[i];
                newRow.Add(newItem);

                for (var j = i + 1; j < sortedItems.Count; j++)
                {
                    var nextItem = sortedItems[j];
                    // Only later items that start above the first item's bottom edge are
                    // considered; the rest are skipped without ending the scan.
                    if (newItem.Top + newItem.Height > nextItem.Top)
                    {
                        var notAligned = newRow.Any(it =>
                        {
                            // True when some member's bottom edge overlaps the candidate by less
                            // than MaxOverlay. For example, a bottom at 3cm and a candidate top at
                            // 2.95cm give 0.05cm, which ends the group.
                            return (it.Top + it.Height - nextItem.Top) < MaxOverlay;
                        });

                        // A candidate that truly overlaps a member in both directions also ends
                        // the group, since both items could not sit side by side in one row.
                        if (notAligned || CheckOverlay(newRow, nextItem))
                        {
                            break;
                        }

                        var newIndex = GetIndex(columns, nextItem);
                        var oldIndex = GetIndex(columns, newItem);

                        // A candidate in the same column group as the group's first item would
                        // collide with it in the matrix, so the group ends.
                        if (newIndex == oldIndex)
                        {
                            break;
                        }

                        // Each absorbed item advances the outer index by one, so the outer loop
                        // skips one position for every item taken into this group.
                        i++;
                        newRow.Add(nextItem);
                    }
                }

                newRows.Add(newRow);
            }

            return newRows;
        }

        /// <summary>
        /// Returns true when nextItem overlaps any item by more than MaxOverlay both horizontally
        /// and vertically.
        /// </summary>
        private static bool CheckOverlay(List<ReportItem> items, ReportItem nextItem)
        {
            foreach (var item in items)
            {
                var horizontalOverlapp = (item.Left + MaxOverlay < nextItem.Left + nextItem.Width) && (nextItem.Left + MaxOverlay < item.Left + item.Width);
                var verticalOverlapp = (item.Top + MaxOverlay < nextItem.Top + nextItem.Height) && (nextItem.Top + MaxOverlay < item.Top + item.Height);

                if (horizontalOverlapp && verticalOverlapp)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Horizontal counterpart of AlignReportItemsByRows, without the overlap and same-group
        /// checks: an item starts a column group and absorbs later items whose left edge lies
        /// inside its width.
        /// </summary>
        private static List<List<ReportItem>> AlignReportItemsByColumns(List<ReportItem> sortedItems)
        {
            var newRows = new List<List<ReportItem>>();
            for (var i = 0; i < sortedItems.Count; i++)
            {
                var newRow = new List<ReportItem>();
                var newItem = sortedItems[i];
                newRow.Add(newItem);

                for (var j = i + 1; j < sortedItems.Count; j++)
                {
                    var nextItem = sortedItems[j];
                    if (newItem.Left + newItem.Width > nextItem.Left)
                    {
                        var notAligned = newRow.Any(it =>
                        {
                            // For example, a member spanning 0cm–3cm and a candidate at Left 1cm
                            // overlap by 2cm and join the group; a candidate at Left 2.95cm
                            // overlaps by only 0.05cm and ends it.
                            return (it.Left + it.Width - nextItem.Left) < MaxOverlay;
                        });

                        if (notAligned)
                        {
                            break;
                        }

                        // As in the row grouping, the outer index moves past each absorbed item.
                        i++;
                        newRow.Add(nextItem);
                    }
                }

                newRows.Add(newRow);
            }

            return newRows;
        }

        /// <summary>
        /// Calculates count of rows which report item is spanned.
        /// </summary>
        private static int GetRowSpan(ReportItem[,] matrix, int currentRowIndex, int currentColumnIndex, Grid grid)
        {
            var areaItem = matrix[currentRowIndex, currentColumnIndex];
            var rowSpan = 1;
            var spannedHeight = grid.Rows[currentRowIndex].Height;

            for (var rowIndex = currentRowIndex + 1; rowIndex < grid.Rows.Count; ++rowIndex)
            {
                var innerItem = matrix[rowIndex, currentColumnIndex];
                var overlaps = false;

                // Spanning stops at an occupied cell, when the item is no taller than the rows it
                // already spans, or when the span already covers every row.
                if (innerItem != null || areaItem.Height <= spannedHeight || rowSpan >= grid.Rows.Count)
                {
                    break;
                }

                // In the first column nothing lies to the left, so the item extends into the empty
                // row below.
                if (currentColumnIndex == 0)
                {
                    ++rowSpan;
                    overlaps = true;
                }
                else
                {
                    // Finds the nearest occupied cell to the left in the next row. The span grows
                    // only if that item's right edge reaches past this item's left by less than
                    // MaxOverlay. If no occupied cell is found, the span stops.
                    for (var colIndex = currentColumnIndex - 1; colIndex >= 0; --colIndex)
                    {
                        var firstColumnInnerItem = matrix[rowIndex, colIndex];
                        if (firstColumnInnerItem != null)
                        {
                            if (firstColumnInnerItem.Left + firstColumnInnerItem.Width - areaItem.Left < MaxOverlay)
                            {
                                ++rowSpan;
                                overlaps = true;
                            }
                            break;
                        }
                    }
                }

                if (!overlaps)
                {
                    break;
                }

                // Example: an item 2cm tall over rows of 1cm and 1cm spans both rows; the
                // accumulated height then reaches 2cm, which stops the loop at a span of 2.
                spannedHeight = spannedHeight + grid.Rows[rowIndex].Height;
            }

            return rowSpan;
        }

        /// <summary>
        /// Calculates count of columns which report item is spanned.
        /// </summary>
        private static int GetColSpan(ReportItem[,] matrix, int currentRowIndex, int currentColumnIndex, Grid grid)
        {
            var areaItem = matrix[currentRowIndex, currentColumnIndex];
            var colSpan = 1;
            var spannedWidth = grid.Columns[currentColumnIndex].Width;

            for (var colIndex = currentColumnIndex + 1; colIndex < grid.Columns.Count; ++colIndex)
            {
                var innerItem = matrix[currentRowIndex, colIndex];
                var overlaps = false;

                // Spanning stops at an occupied cell, when the item is no wider than the columns
                // it already spans, or when the span already covers every column.
                if (innerItem != null || areaItem.Width <= spannedWidth || colSpan >= grid.Columns.Count)
                {
                    break;
                }

                // In the first row nothing lies above, so the item extends into the empty column
                // to the right.
                if (currentRowIndex == 0)
                {
                    ++colSpan;
                    overlaps = true;
                }
                else
                {
                    // Finds the nearest occupied cell above in the next column. The span grows
                    // only if that item's bottom edge reaches past this item's top by less than
                    // MaxOverlay.
                    for (var rowIndex = currentRowIndex - 1; rowIndex >= 0; --rowIndex)
                    {
                        var firstRowInnerItem = matrix[rowIndex, colIndex];
                        if (firstRowInnerItem != null)
                        {
                            if (firstRowInnerItem.Top + firstRowInnerItem.Height - areaItem.Top < MaxOverlay)
                            {
                                ++colSpan;
                                overlaps = true;
                            }
                            break;
                        }
                    }
                }

                if (!overlaps)
                {
                    break;
                }

                // The accumulated width is compared with the item's width on the next pass, so the
                // span stops once the covered columns are at least as wide as the item.
                spannedWidth = spannedWidth + grid.Columns[colIndex].Width;
            }

            return colSpan;
        }
    }
}
