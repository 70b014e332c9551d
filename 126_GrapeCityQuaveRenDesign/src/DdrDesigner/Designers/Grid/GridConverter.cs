/*
 * Turns a set of absolutely positioned report items into grid rows, columns and cells. Items are
 * sorted by left edge and grouped into columns of horizontally overlapping items. They are then
 * sorted by top edge and grouped into rows, where a row ends when an item would fall in the same
 * column as the row's first item or would overlap a row member. Each item goes into a matrix slot
 * at its row and column group indexes. Grid rows and columns take the smallest height and width in
 * their group, and each cell's spans come from the empty slots beside it.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid
{
    internal static class GridConverter
    {
        /// <summary>
        /// Tolerance used by grouping and by span checks: edges that overlap by less than this
        /// count as touching, not overlapping.
        /// </summary>
        private static readonly Length MaxOverlay = new Length("0.1cm");

        /// <summary>
        /// Orders lengths by their centimetre value, so items measured in different units sort
        /// together.
        /// </summary>
        class CompareLength : IComparer<Length>
        {
            public int Compare(Length x, Length y)
            {
                return x.ToCentimeters().CompareTo(y.ToCentimeters());
            }
        }

        /// <summary>
        /// Columns must be grouped first, because row grouping looks up each item's column index,
        /// and the matrix needs both groupings. Every input item ends up in exactly one column
        /// group and one row group, so each has a slot.
        /// </summary>
        public static Grid ConvertToGrid(IList<ReportItem> reportItems)
        {
            var comparer = new CompareLength();

            List<ReportItem> sortedVerticalItems = reportItems.OrderBy(r => r.Top, comparer).ToList();

            var columns = AlignReportItemsByColumns(reportItems.OrderBy(r => r.Left, comparer).ToList());
            var rows = AlignReportItemsByRows(sortedVerticalItems, columns);
            var matrix = GetMatrix(reportItems, rows, columns);

            var grid = new Grid();
            CreateRows(rows, grid);
            CreateColumns(columns, grid);
            CreateCells(matrix, grid);

            return grid;
        }

        private static void CreateRows(List<List<ReportItem>> rows, Grid grid)
        {
            foreach (var row in rows.AsIndexed())
            {
                var idx = row.Index;
                // Groups are never empty, so Min always has input. Taking the smallest height
                // leaves taller items in the row as candidates for row spanning.
                var height = row.Item.Min(o => o.Height);

                grid.Rows.Add(new GridRow { Index = idx, Height = height });
            }
        }

        private static void CreateColumns(List<List<ReportItem>> cols, Grid grid)
        {
            foreach (var col in cols.AsIndexed())
            {
                var idx = col.Index;
                var width = col.Item.Min(o => o.Width);

                grid.Columns.Add(new GridColumn { Index = idx, Width = width });
            }
        }

        private static void CreateCells(ReportItem[,] matrix, Grid grid)
        {
            for (int i = 0; i < grid.Rows.Count; i++)
            {
                for (int j = 0; j < grid.Columns.Count; j ++)
                {
                    var item = matrix[i, j];
                    // An empty slot is either unused or covered by the span of an item above it or
                    // to its left.
                    if (item is null)
                        continue;

                    grid.Cells.Add(new GridCell()
                    {
                        ReportItemName = item.Name,
                        ColumnIndex = j,
                        RowIndex = i,
                        ColSpan = GetColSpan(matrix, i, j, grid),
                        RowSpan = GetRowSpan(matrix, i, j, grid)
                    });
                }
            }
        }

        private static ReportItem[,] GetMatrix(IEnumerable<ReportItem> items, 
            List<List<ReportItem>> rows, List<List<ReportItem>> cols)
        {
            var matrix = new ReportItem[rows.Count, cols.Count];

            foreach (var item in items)
            {
                int rowIdx = GetIndex(rows, item);
                int colIdx = GetIndex(cols, item);

                matrix[rowIdx, colIdx] = item;
            }

            return matrix;
        }

        /// <summary>
        /// Returns the position of the first group whose list contains the item, as found by
        /// IndexOf with default equality.
        /// </summary>
        private static int GetIndex(IEnumerable<List<ReportItem>> rows, ReportItem item)
        {
            int index = -1;
            foreach (var row in rows)
            {
                index++;
                if (row.IndexOf(item) >= 0)
                    break;
            }

            return index;
        }

        private static List<List<ReportItem>>
            AlignReportItemsByRows(List<ReportItem> sortedItems,
                List<List<ReportItem>> columns)
        {
            var rows = new List<List<ReportItem>>();

            for (int i = 0; i < sortedItems.Count; i++)
            {
                var row = new List<ReportItem>();
                var item = sortedItems[i];
                row.Add(item);

                for (int j = i + 1; j < sortedItems.Count; j++)
                {
                    var nextItem = sortedItems[j];

                    // Items are sorted by top, so once the next item starts at or below the first
                    // item's bottom, no later item can join this row.
                    if (item.Top + item.Height <= nextItem.Top)
                        break;

                    // The next item must overlap every row member vertically by at least 0.1cm,
                    // and it must not overlap any member in both axes.
                    if (row.Any(it => it.Top + it.Height - nextItem.Top < MaxOverlay) || CheckOverlay(row, nextItem))
                        break;

                    int nextIndex = GetIndex(columns, nextItem);
                    int curIndex = GetIndex(columns, item);

                    // An item in the first item's column would compete for the same cell, so the
                    // row ends here.
                    if (nextIndex == curIndex)
                        break;

                    // Advancing i skips items already placed in this row. Since the loop stops at
                    // the first item that fails, each row is a contiguous run of the sorted list.
                    i++;
                    row.Add(nextItem);
                }

                rows.Add(row);
            }

            return rows;
        }

        private static bool CheckOverlay(List<ReportItem> items, ReportItem nextItem)
        {
            foreach (var it in items)
            {
                // True only when the two rectangles overlap by more than 0.1cm both horizontally
                // and vertically.
                if (it.Left + MaxOverlay < nextItem.Left + nextItem.Width &&
                    nextItem.Left + MaxOverlay < it.Left + it.Width &&
                    it.Top + MaxOverlay < nextItem.Top + nextItem.Height &&
                    nextItem.Top + MaxOverlay < it.Top + it.Height)
                {
                    return true;
                }
            }

            return false;
        }

        private static List<List<ReportItem>>
            AlignReportItemsByColumns(List<ReportItem> sortedItems)
        {
            var cols = new List<List<ReportItem>>();

            for (int i = 0; i < sortedItems.Count; i++)
            {
                var col = new List<ReportItem>();
                var item = sortedItems[i];
                col.Add(item);

                for (int j = i + 1; j < sortedItems.Count; j++)
                {
                    var nextItem = sortedItems[j];

                    if (item.Left + item.Width <= nextItem.Left)
                        break;

                    // The next item must reach at least 0.1cm into every member. For example, take
                    // A at left 0 with width 3. B at left 1 overlaps A by 3 - 1 = 2 and joins. C
                    // at left 2.95 overlaps A by only 0.05, so it starts a new column.
                    if (col.Any(it => it.Left + it.Width - nextItem.Left < MaxOverlay))
                        break;

                    i++;
                    col.Add(nextItem);
                }

                cols.Add(col);
            }

            return cols;
        }

        private static int GetRowSpan(ReportItem[,] matrix, int currentRowIndex, int currentColumnIndex, Grid grid)
        {
            var currItem = matrix[currentRowIndex, currentColumnIndex];
            int result = 1;

            for (int rSearch = currentRowIndex + 1; rSearch < grid.Rows.Count; rSearch++)
            {
                var item = matrix[rSearch, currentColumnIndex];
                if (!(item is null))
                    break;

                // Both values are the same on every pass, so this check either stops the search at
                // the first lower row or never applies. The span is attempted only for items
                // taller than their row.
                if (currItem.Height <= grid.Rows[currentRowIndex].Height)
                    break;

                if (result >= grid.Rows.Count)
                    break;

                bool overlayLeft = false;

                // Nothing lies left of column 0, so the span grows without a neighbour check.
                if (currentColumnIndex == 0)
                {
                    result++;
                    overlayLeft = true;
                    continue;
                }

                for (int j = currentColumnIndex - 1; j >= 0; j--)
                {
                    var it = matrix[rSearch, j];
                    if (it is null)
                        continue;

                    // The nearest occupied slot to the left in the lower row must end less than
                    // 0.1cm past the current item's left edge. If it ends further right, the tall
                    // item would cover it, and the span stops.
                    if (it.Left + it.Width - currItem.Left >= MaxOverlay)
                        break;

                    result++;
                    overlayLeft = true;
                    break;
                }

                // A lower row with no occupied slot to the left also ends the span.
                if (!overlayLeft)
                    break;
            }

            return result;
        }

        private static int GetColSpan(ReportItem[,] matrix, int currentRowIndex, int currentColumnIndex, Grid grid)
        {
            var currItem = matrix[currentRowIndex, currentColumnIndex];
            int result = 1;

            for (int cSearch = currentColumnIndex + 1; cSearch < grid.Columns.Count; cSearch++)
            {
                var item = matrix[currentRowIndex, cSearch];
                if (!(item is null))
                    break;

                // For example, an item 5cm wide in a column whose smallest width is 2cm passes
                // this check and may span into the empty slots to its right.
                if (currItem.Width <= grid.Columns[currentColumnIndex].Width)
                    break;

                if (result >= grid.Columns.Count)
                    break;

                bool overlayTop = false;

                if (currentRowIndex == 0)
                {
                    result++;
                    overlayTop = true;
                    continue;
                }

                for (int i = currentRowIndex - 1; i >= 0; i--)
                {
                    var it = matrix[i, cSearch];
                    if (it is null)
                        continue;

                    // The nearest item above the slot must end less than 0.1cm below the current
                    // item's top. An item above with top 0 and height 1 ends at 1, and 1 - 1.5 =
                    // -0.5 against a current top of 1.5, so the span grows to 2.
                    if (it.Top + it.Height - currItem.Top >= MaxOverlay)
                        break;

                    result++;
                    overlayTop = true;
                    break;
                }

                if (!overlayTop)
                    break;
            }

            return result;
        }
    }
}
