/*
 * Builds a Grid from a tablix. The columns are the row-header levels followed by the visible body
 * columns. The grid starts with one row per column-header level, and body rows are added below
 * them. Corner cells, column headers and then body rows with their row headers are written in
 * turn. After that, columns are reordered when groups must come before row headers, and mirrored
 * for right-to-left layout. A tablix with no rows and a message becomes a single cell instead.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout.Converters
{
    internal static class TablixConverter
    {
        internal static Grid Convert(ITablix tablix) => Convert(tablix, CancellationToken.None);

        internal static Grid Convert(ITablix tablix, CancellationToken cancel)
        {
            // The single-cell form is used only when there are no rows and the message is
            // non-empty; otherwise the normal layout is built even with no data.
            var result = tablix.NoRows && !string.IsNullOrEmpty(tablix.NoRowsMessage)
                ? ConvertNoRows(tablix)
                : ConvertTablix(tablix, cancel);
            // These values are set on whichever grid came back, so they survive the new grids that
            // the reordering and mirroring steps create.
            result.Left = tablix.Left;
            result.Top = tablix.Top;
            result.PageBreakBefore = tablix.PageBreakAtStart;
            result.PageBreakAfter = tablix.PageBreakAtEnd;
            result.Bookmark = tablix.Bookmark;
            return result;
        }

        private static Grid ConvertTablix(ITablix tablix, CancellationToken cancel)
        {
            // rowsLevel is the number of row-header columns on the left, and columnsLevel the
            // number of column-header rows at the top.
            var rowsLevel = tablix.RowHierarchy.LevelSizes.Count;
            var columnsLevel = tablix.ColumnHierarchy.LevelSizes.Count;
            // Body column indices of visible leaf column members, in the order
            // CollectVisibleMembers yields them. This list fixes the order of the widths and of
            // the cells in each body row.
            var visibleColumns = CollectVisibleMembers(tablix.ColumnHierarchy.MemberCollection).Select(m => m.MemberCellIndex).ToList();
            var headerRowHeights = tablix.ColumnHierarchy.LevelSizes.Select(size => Length.FromTwips(size));

            var result = new Grid(tablix, GetColumnWidths(tablix, visibleColumns), headerRowHeights);

            FillCorner(tablix.Corner, result, cancel);
            // Column headers begin at row 0, in the first column after the row-header columns.
            FillColumnsHeaders(tablix.ColumnHierarchy.MemberCollection.Where(tm => !tm.Hidden), 0, rowsLevel, result, cancel);

            MarkHeaderRows(tablix, result);

            // Body rows are appended after the header rows. columnsLevel is passed as the grid row
            // where the first one will land.
            FillRows(tablix, visibleColumns, tablix.RowHierarchy.MemberCollection, columnsLevel, 0, result, cancel);

            // Reordering runs before mirroring, so right-to-left output mirrors the already
            // reordered columns. Height is set last because both steps may return a new grid.
            result = ProcessGroupsBeforeRow(tablix, result);
            result = ProcessDirection(tablix, result);

            result.Height = tablix.Height;
            return result;
        }

        /// <summary>
        /// Lays out a collection of row members recursively and returns how many grid rows it
        /// added. rowIdx is the grid row where this collection starts and colIdx is its header
        /// column. The same AutoMerge is passed down so merging carries across sibling and nested
        /// members.
        /// </summary>
        private static int FillRows(ITablix tablix, List<int> visibleColumns, IEnumerable<ITablixMember> collection, int rowIdx, int colIdx, Grid result, CancellationToken cancel, AutoMerge autoMerge = null)
        {
            if (autoMerge == null)
                autoMerge = new AutoMerge(visibleColumns.Count);
            var rowsLevel = tablix.RowHierarchy.LevelSizes.Count;
            int total = 0;
            bool isFirst = true;
            ITablixMember last = null;
            foreach (var tableMember in collection.Where(x => !x.Hidden))
            {
                last = tableMember;

                var rowOffset = 0;
                // A member with a body row adds exactly one grid row. A member without one
                // contributes the rows its children add.
                if (tableMember.MemberCellIndex >= 0)
                {
                    ITablixRow dataCells = tablix.Body.RowCollection[tableMember.MemberCellIndex];

                    var gridRow = result.AddRow(dataCells.Height);
                    rowOffset++;

                    for (int j = 0; j < visibleColumns.Count; j++)
                    {
                        // Body cells sit after the rowsLevel row-header columns, so visible column
                        // j goes to grid column j + rowsLevel.
                        int column = j + rowsLevel;
                        var tablixCell = dataCells.Cells[visibleColumns[j]];
                        var cell = gridRow.Cells[column];
                        if (tablixCell.CellContents == null)
                            continue;
                        var reportItem = tablixCell.CellContents.ReportItem;
                        // Spans and content are copied from the tablix cell only when the shared
                        // AutoMerge does not take the cell.
                        if (!autoMerge.Apply(reportItem, j, cell, tablixCell.AutoMerge))
                        {
                            cell.ColumnSpan = tablixCell.CellContents.ColSpan;
                            cell.RowSpan = tablixCell.CellContents.RowSpan;
                            cell.SetReportItem(reportItem, cancel);
                        }
                    }
                }
                else
                {
                    // Only a non-collection member with a header takes up header columns, so its
                    // children move right by the header's span.
                    var isCollection = !tableMember.IsCollection && tableMember.TablixHeader != null;
                    // The child call starts at this member's rowIdx, and the rows it returns
                    // become this member's row span.
                    rowOffset = FillRows(tablix, visibleColumns, tableMember.Children, rowIdx, isCollection ? colIdx + tableMember.TablixHeader.SpanCount : colIdx, result, cancel, autoMerge);
                }

                // A member that added no rows gets no header and no page-break flags, and it
                // leaves isFirst unchanged.
                if (rowOffset != 0)
                {
                    if (tableMember.TablixHeader != null && tableMember.TablixHeader.CellContents != null)
                    {
                        // The header goes in the first row of the member's block and spans all of
                        // its rows. For example, a member whose children added 3 rows starting at
                        // row 5 gets a header at row 5 with RowSpan 3.
                        var gridCell = result.Rows[rowIdx].Cells[colIdx];

                        gridCell.SetReportItem(tableMember.TablixHeader.CellContents.ReportItem, cancel);
                        gridCell.ColumnSpan = tableMember.TablixHeader.SpanCount;
                        gridCell.RowSpan = rowOffset;
                    }

                    // With Between, every member except the first that added rows breaks before
                    // its block, and every member breaks after its block.
                    result.Rows[rowIdx].PageBreakBefore = (tableMember.PageBreak == PageBreakLocation.Start) ||
                                                          (tableMember.PageBreak == PageBreakLocation.StartAndEnd) ||
                                                          (tableMember.PageBreak == PageBreakLocation.Between && !isFirst);
                    result.Rows[rowIdx + rowOffset - 1].PageBreakAfter = (tableMember.PageBreak == PageBreakLocation.End) ||
                                                                          (tableMember.PageBreak == PageBreakLocation.StartAndEnd) ||
                                                                          (tableMember.PageBreak == PageBreakLocation.Between);
                    rowIdx += rowOffset;

                    total += rowOffset;
                    isFirst = false;
                }
            }
            // A Between break after the last visible member is cleared from the row before rowIdx,
            // so no break follows the end of the collection.
            if (last != null && last.PageBreak == PageBreakLocation.Between)
            {
                result.Rows[rowIdx - 1].PageBreakAfter = false;
            }
            return total;
        }

        /// <summary>
        /// Moves the first groupsBefore body columns in front of the row-header columns, unless
        /// there are no such groups or the first column member is static. With 2 header columns and
        /// 1 group, columns [H1, H2, B1, B2, B3] become [B1, H1, H2, B2, B3].
        /// </summary>
        private static Grid ProcessGroupsBeforeRow(ITablix tablix, Grid grid)
        {
            if (tablix.GroupsBeforeRowHeaders == 0)
                return grid;

            var firstColumn = tablix.ColumnHierarchy.MemberCollection.FirstOrDefault();
            if (firstColumn != null && firstColumn.IsStatic)
                return grid;

            var rowsCount = tablix.RowHierarchy.LevelSizes.Count;

            var groupsBefore = tablix.GroupsBeforeRowHeaders;
            // Caps the moved count at the number of body columns.
            if (groupsBefore > grid.ColumnCount - tablix.RowHierarchy.LevelSizes.Count)
            {
                groupsBefore = grid.ColumnCount - rowsCount;
            }

            // The widths are reordered in the same three slices as the cells below, so each width
            // stays with its column.
            var oldWidths = grid.ColumnWidths;
            var newWidths = oldWidths.Skip(rowsCount).Take(groupsBefore)
                                .Concat(oldWidths.Take(rowsCount))
                                .Concat(oldWidths.Skip(rowsCount).Skip(groupsBefore).Take(oldWidths.Length - rowsCount - groupsBefore));
            // A new grid is made with the same row heights. Each row's page-break and header flags
            // are copied, and its cells are cleared and refilled in the new order.
            var result = new Grid(tablix, newWidths, grid.Rows.Select(r => r.Height));
            for (int i = 0; i < grid.RowCount; i++)
            {
                result.Rows[i].PageBreakAfter = grid.Rows[i].PageBreakAfter;
                result.Rows[i].PageBreakBefore = grid.Rows[i].PageBreakBefore;
                result.Rows[i].IsHeader = grid.Rows[i].IsHeader;
                result.Rows[i].Cells.Clear();
                result.Rows[i].Cells.AddRange(grid.Rows[i].Cells.Skip(rowsCount).Take(groupsBefore));
                result.Rows[i].Cells.AddRange(grid.Rows[i].Cells.Take(rowsCount));
                result.Rows[i].Cells.AddRange(grid.Rows[i].Cells.Skip(rowsCount).Skip(groupsBefore).Take(grid.ColumnCount - rowsCount - groupsBefore));
            }

            return result;
        }

        /// <summary>
        /// For any direction other than LTR, builds a mirrored grid with reversed widths, where new
        /// cell j takes old cell ColumnCount - 1 - j. With 3 columns, new column 0 gets old column
        /// 2.
        /// </summary>
        private static Grid ProcessDirection(ITablix tablix, Grid result)
        {
            if (tablix.LayoutDirection == TablixLayoutDirection.LTR)
                return result;

            var newResult = new Grid(tablix, result.ColumnWidths.Reverse(), result.Rows.Select(r => r.Height));
            for (int i = 0; i < result.RowCount; i++)
            {
                newResult.Rows[i].PageBreakAfter = result.Rows[i].PageBreakAfter;
                newResult.Rows[i].PageBreakBefore = result.Rows[i].PageBreakBefore;
                newResult.Rows[i].IsHeader = result.Rows[i].IsHeader;
                for (int j = 0; j < newResult.ColumnCount; j++)
                    newResult.Rows[i].Cells[j] = result.Rows[i].Cells[newResult.ColumnCount - j - 1];
            }
            return newResult;

        }

        /// <summary>
        /// Header rows are marked only when column headers repeat. The rows marked are the first
        /// one per column-hierarchy level.
        /// </summary>
        private static void MarkHeaderRows(ITablix tablix, Grid result)
        {
            if (!tablix.RepeatColumnHeaders)
                return;
            var columnsCount = tablix.ColumnHierarchy.LevelSizes.Count;
            for (int i = 0; i < columnsCount; i++)
            {
                result.Rows[i].IsHeader = true;
            }
        }

        /// <summary>
        /// Places each visible column member's header at grid row row and column level. Its
        /// ColumnSpan is the member's visible leaf count and its RowSpan is the header's SpanCount.
        /// level then moves right by that leaf count. Collection members keep their children on the
        /// same row; other members move their children down by their header's SpanCount.
        /// </summary>
        private static void FillColumnsHeaders(IEnumerable<ITablixMember> collection, int row, int level, Grid result, CancellationToken cancel)
        {
            foreach (var tableMember in collection)
            {
                if (tableMember.Hidden) continue;

                if (tableMember.TablixHeader != null && tableMember.TablixHeader.CellContents != null)
                {
                    var rowSpan = GetRowSpan(tableMember);
                    // A member with no visible leaves gets no header cell, but its children are
                    // still visited.
                    if (rowSpan == 0)
                        continue;

                    var gridCell = result.Rows[row].Cells[level];

                    gridCell.SetReportItem(tableMember.TablixHeader.CellContents.ReportItem, cancel);
                    gridCell.ColumnSpan = rowSpan;
                    gridCell.RowSpan = tableMember.TablixHeader.SpanCount;
                }

                if (tableMember.IsCollection)
                    FillColumnsHeaders(tableMember.Children, row, level, result, cancel);
                else
                    FillColumnsHeaders(tableMember.Children, row + (tableMember.TablixHeader?.SpanCount ?? 0), level, result, cancel);

                level += GetRowSpan(tableMember);
            }
        }

        /// <summary>
        /// Counts the visible leaf columns under a member. A hidden member counts 0, and so does a
        /// childless one whose MemberCellIndex is -1. A parent counts the sum of its children, and
        /// any other childless member counts 1. Children [leaf, hidden leaf, leaf] give 2.
        /// </summary>
        private static int GetRowSpan(ITablixMember tm)
        {
            if (tm.MemberCellIndex == -1 && tm.Children.Count == 0)
                return 0;

            if (tm.Hidden)
                return 0;

            if (tm.Children.Count != 0)
            {
                return tm.Children.Sum(x => GetRowSpan(x));
            }
            return 1;
        }

        /// <summary>
        /// Copies corner cells one-to-one into the top-left of the grid, at row i and column j,
        /// with their spans. Cells without contents are skipped.
        /// </summary>
        private static void FillCorner(ITablixCorner corner, Grid result, CancellationToken cancel)
        {
            if (corner == null)
                return;
            for (int i = 0; i < corner.RowCollection.Count; i++)
            {
                var cornerRow = corner.RowCollection[i];
                var gridRow = result.Rows[i];
                for (int j = 0; j < cornerRow.CellCollection.Count; j++)
                {
                    var cornerCell = cornerRow.CellCollection[j];
                    GridCell gridCell = gridRow.Cells[j];
                    if (cornerCell.CellContents == null)
                        continue;
                    gridCell.ColumnSpan = cornerCell.CellContents.ColSpan;
                    gridCell.RowSpan = cornerCell.CellContents.RowSpan;
                    gridCell.SetReportItem(cornerCell.CellContents.ReportItem, cancel);
                }
            }
        }

        /// <summary>
        /// Row-header widths come from the row hierarchy's level sizes in twips, followed by the
        /// widths of the visible body columns in visibleColumns order.
        /// </summary>
        private static IEnumerable<Length> GetColumnWidths(ITablix tablix, List<int> visibleColumns)
        {
            return tablix.RowHierarchy.LevelSizes.Select(size => Length.FromTwips(size))
                .Concat(visibleColumns.Select(i => tablix.Body.ColumnCollection[i]).Select(column => column.Width));
        }

        /// <summary>
        /// A single cell the size of the whole tablix, holding the no-rows text box and marked as
        /// the first cell.
        /// </summary>
        private static Grid ConvertNoRows(ITablix tablix)
        {
            var result = new Grid(tablix, new List<Length> { tablix.Width }, new List<Length> { tablix.Height });
            result[0, 0].SetReportItem(tablix.NoRowsTextBox, CancellationToken.None);
            result[0, 0].IsFirstCell = true;
            return result;
        }

        /// <summary>
        /// Post-order walk: a member's visible descendants come before the member. A member is
        /// yielded only if MemberCellIndex is not -1, and a hidden member is skipped along with its
        /// whole subtree. Parent P with children A and B yields A, B, then P.
        /// </summary>
        public static IEnumerable<ITablixMember> CollectVisibleMembers(IEnumerable<ITablixMember> members)
        {
            foreach (ITablixMember m in members.Where(m => !m.Hidden))
            {
                foreach (var child in CollectVisibleMembers(m.Children))
                    yield return child;
                if (m.MemberCellIndex != -1)
                    yield return m;
            }
        }
    }
}
