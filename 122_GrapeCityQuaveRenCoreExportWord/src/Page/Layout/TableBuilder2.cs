/*
 * Converts a rendered report table into a LayoutTable for Word export. RowSources flattens the
 * table's header, visible groups or details, and footer into RowEntry objects that carry header
 * and page-break flags. Cells are first placed on a grid covering all rows and columns, using an
 * occupancy map of spanned positions. Hidden rows and then hidden columns are cut out of that grid
 * one at a time, shortening any span that crossed them. CreateTable then walks the trimmed grid
 * alongside the visible rows, setting spans and report items, and copies the table-level position,
 * bookmark, page breaks and height.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using SRI = GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using SRT = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using System.Threading;
using System;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
    internal static class TableBuilder2
    {
        /// <summary>
        /// Overload that passes CancellationToken.None, so it never cancels.
        /// </summary>
        internal static LayoutTable CreateTable(ITable table)
        {
            return CreateTable(table, CancellationToken.None);
        }

        /// <summary>
        /// Throws OperationCanceledException if the token is cancelled while rows are enumerated or
        /// between grid rows. Only a table with no rows and a non-empty NoRowsMessage becomes a
        /// single whole-table cell holding NoRowsTextBox; a table with no rows and an empty message
        /// takes the normal path.
        /// </summary>
        internal static LayoutTable CreateTable(ITable table, CancellationToken cancellationToken)
        {
            LayoutTable layoutTable;
            if (table.NoRows && !string.IsNullOrEmpty(table.NoRowsMessage))
            {
                layoutTable = new LayoutTable(table, new[] { table.Width }, new[] { table.Height }, true);
                CellExtensions.SetReportItem(layoutTable[0, 0], table.NoRowsTextBox, cancellationToken);
            }
            else
            {
                // The full row list, hidden rows included, is built once because
                // BuildVisibleCellGrid needs each row's original position to place spans
                // correctly.
                var allRows = GrapeCity.QuaveRen.Core.Rendering.Charts.EnumerableExtensions2.WithCancellation(RowSources.GetTableRows(table), cancellationToken)
                    .ToList();

                // These rows line up one to one with the grid rows left after hidden rows are
                // removed, which is why visibleRows[rowIndex] is read per grid row below.
                var visibleRows = allRows.Where(entry => !(entry.Row as SRI.IToggleReceiver).Hidden)
                    .ToList();
                
                layoutTable = new LayoutTable(table, GetColumnWidths(table), visibleRows.Select(entry => entry.Row.Height), true);

                // Sized by the visible column count, which matches the column indexes of the
                // trimmed grid.
                MergeTracker mergeTracker = new MergeTracker(layoutTable.ColumnWidths.Length);

                CellSlot[,] grid = BuildVisibleCellGrid(allRows, table);

                for (int rowIndex = 0; rowIndex < grid.GetLength(0); rowIndex++)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new OperationCanceledException();
                    }

                    var rowEntry = visibleRows[rowIndex];
                    for (int columnIndex = 0; columnIndex < grid.GetLength(1); columnIndex++)
                    {
                        // Slots without a Cell are positions covered by another cell's span, or
                        // left empty, so nothing is written to them.
                        if (grid[rowIndex, columnIndex].Cell != null)
                        {
                            CellSlot slot = grid[rowIndex, columnIndex];
                            TableCell2 cell = layoutTable[rowIndex, columnIndex];
                            // A span shortened by removing hidden rows or columns replaces the
                            // declared span, and Math.Max keeps it at least 1. For example, a
                            // ColSpan of 2 whose second column was hidden becomes 1.
                            cell.ColumnSpan = Math.Max(1, slot.ActualColSpan ?? slot.Cell.ColSpan);
                            cell.RowSpan = Math.Max(1, slot.ActualRowSpan ?? slot.Cell.RowSpan);
                            // Single throws unless the cell holds exactly one report item.
                            var reportItem = slot.Cell.ReportItems.Single();
                            // Apply runs for every placed cell, hidden or not. Content is written
                            // only when the item is visible and Apply did not report the cell as
                            // merged.
                            bool merged = mergeTracker.Apply(reportItem, columnIndex, cell, slot.Cell.AutoMerge);
                            if (!reportItem.Hidden && !merged)
                            {
                                CellExtensions.SetReportItem(cell, reportItem, cancellationToken);
                            }
                        }
                    }

                    // These flags come from RowSources: IsHeader reflects RepeatOnNewPage, and the
                    // page breaks are set by ApplyPageBreaks.
                    layoutTable.Rows[rowIndex].IsHeader = rowEntry.IsHeader;
                    layoutTable.Rows[rowIndex].PageBreakAfter = rowEntry.PageBreakAfter;
                    layoutTable.Rows[rowIndex].PageBreakBefore = rowEntry.PageBreakBefore;
                }
            }

            layoutTable.Left = table.Left;
            layoutTable.Top = table.Top;
            layoutTable.Bookmark = table.Bookmark;
            layoutTable.PageBreakBefore = table.PageBreakAtStart;
            layoutTable.PageBreakAfter = table.PageBreakAtEnd;
            // A defined FixedHeight overrides the table's own Height.
            layoutTable.Height = table.FixedHeight.IsUndefined ? table.Height : table.FixedHeight;
            return layoutTable;
        }

        /// <summary>
        /// Yields widths for visible columns only, in order. AutoWidth.None columns keep their
        /// width. Every other column adds a share of the free space (table width minus all visible
        /// widths), in proportion to its width over the total width of Proportional columns.
        /// Example: a 5760-twip table with three 1440-twip columns, the last two Proportional, has
        /// 1440 free and a proportional total of 2880, so each gets 1440 + 720 = 2160. Negative
        /// free space shrinks the columns, and each share is truncated to whole twips.
        /// </summary>
        private static IEnumerable<Length> GetColumnWidths(ITable table)
        {
            var space = new { freeSpace = table.Width.ToTwips() - table.Columns.Where(column => !(column as SRI.IToggleReceiver).Hidden).Select(column => column.Width.ToTwips()).Sum() };
            var autoWidth = new { occupiedByAutoWidthColumns = table.Columns.Where(column => !(column as SRI.IToggleReceiver).Hidden).Where(column => column.AutoWidth == AutoWidth.Proportional).Select(column => column.Width.ToTwips()).Sum() };
            return table.Columns.Where(column => !(column as SRI.IToggleReceiver).Hidden).Select(
                column =>
            {
                PageReportModel.Length width = column.Width;
                if (column.AutoWidth == AutoWidth.None)
                {
                    return width;
                }

                float twips = width.ToTwips();
                // The result keeps the column's original unit.
                return Length.FromTwips(twips + (int)(space.freeSpace * (twips / autoWidth.occupiedByAutoWidthColumns)), width.OriginalUnit);
            });
        }

        /// <summary>
        /// Each removal shifts later rows up by one, so each original index is reduced by the count
        /// already removed. For example, hidden rows 2 and 5 are removed as 2, then 4. Columns are
        /// then removed the same way.
        /// </summary>
        private static CellSlot[,] BuildVisibleCellGrid(IList<RowEntry> rows, ITable table)
        {
            var result = BuildCellGrid(rows, table.Columns.Count);
            int hiddenRowCount = 0;
            rows.AsIndexed().Where(row => (row.Item.Row as SRI.IToggleReceiver).Hidden).ForEach(row =>
            {
                result = RemoveRow(row.Index - hiddenRowCount, result);
                hiddenRowCount++;
            });

            int hiddenColumnCount = 0;
            table.Columns.AsIndexed().Where(column => (column.Item as SRI.IToggleReceiver).Hidden).ForEach(column =>
            {
                result = RemoveColumn(column.Index - hiddenColumnCount, result);
                hiddenColumnCount++;
            });

            return result;
        }

        /// <summary>
        /// Places each row's cells, left to right, into positions the occupancy map marks 0.
        /// Positions marked 1 are covered by a span and stay as empty slots. A row stops once its
        /// cells run out.
        /// </summary>
        private static CellSlot[,] BuildCellGrid(IList<RowEntry> rows, int columnCount)
        {
            var occupancy = BuildOccupancyMap(rows, columnCount);
            var grid = new CellSlot[occupancy.GetLength(0), occupancy.GetLength(1)];

            for (int rowIndex = 0; rowIndex < occupancy.GetLength(0); rowIndex++)
            {
                var cells = rows[rowIndex].Row.Cells.ToList();
                if (cells.Count < 1)
                {
                    //skip all cells in the empty row
                    continue;
                }

                int cellIndex = 0;
                for (int columnIndex = 0; columnIndex < occupancy.GetLength(1); columnIndex++)
                {
                    if (cells.Count <= cellIndex)
                    {
                        break;
                    }

                    if (occupancy[rowIndex, columnIndex] == 0)
                    {
                        grid[rowIndex, columnIndex] = new CellSlot { Cell = cells[cellIndex] };
                        cellIndex++;
                    }
                }
            }

            return grid;
        }

        /// <summary>
        /// Returns a copy with one row fewer. A cell above whose row span reaches the removed row
        /// is shortened by one. A cell starting on the removed row, whose next-row slot is empty,
        /// moves into the removed row's place with its span reduced by one; a RowSpan 3 cell
        /// becomes RowSpan 2 one row lower. Otherwise the next row's cell is placed early.
        /// </summary>
        private static CellSlot[,] RemoveRow(int rowIndex, CellSlot[,] source)
        {
            var result = new CellSlot[source.GetLength(0) - 1, source.GetLength(1)];

            int targetRow = 0;
            for (int sourceRow = 0; sourceRow < source.GetLength(0); sourceRow++)
            {
                if (rowIndex == sourceRow || targetRow >= result.GetLength(0))
                {
                    int nextRow = sourceRow + 1;
                    for (int column = 0; column < source.GetLength(1); column++)
                    {
                        int spanningRow = -1;
                        for (int row = targetRow - 1; row >= 0; row--)
                        {
                            // Scans upward without stopping, so the topmost row whose span still
                            // reaches the removed row is the one shortened. The span, whether a
                            // stored ActualRowSpan or a raw RowSpan, is offset by its row.
                            if (result[row, column].Cell != null && ((result[row, column].ActualRowSpan ?? result[row, column].Cell.RowSpan) + row) > sourceRow)
                            {
                                spanningRow = row;
                            }
                        }

                        // spanningRow stays -1 when no earlier row spans into the removed one, and
                        // default(CellSlot) then has no Cell.
                        var spanning = spanningRow < 0 ? default(CellSlot) : result[spanningRow, column];

                        if (spanning.Cell != null)
                        {
                            // The span is shortened in place in result, so later removals and
                            // CreateTable see the new value.
                            result[spanningRow, column].ActualRowSpan = (spanning.ActualRowSpan ?? spanning.Cell.RowSpan) - 1;
                        }

                        if (nextRow < source.GetLength(0))
                        {
                            var next = source[nextRow, column];
                            if (next.Cell == null)
                            {
                                var current = source[sourceRow, column];
                                if (current.Cell != null)
                                {
                                    result[targetRow, column] = current;
                                    result[targetRow, column].ActualRowSpan = (current.ActualRowSpan ?? current.Cell.RowSpan) - 1;
                                }
                            }
                            else
                            {
                                result[targetRow, column] = next;
                            }
                        }
                    }

                    // targetRow is not advanced, so the next source row lands where the removed
                    // one was. Cells already placed here survive because the copy below fills only
                    // empty slots.
                    continue;
                }

                for (int column = 0; column < source.GetLength(1); column++)
                {
                    // Fills only empty slots, so a cell moved here while handling the removed row
                    // is not overwritten.
                    if (result[targetRow, column].Cell == null)
                    {
                        result[targetRow, column] = source[sourceRow, column];
                    }
                }

                targetRow++;
            }

            return result;
        }

        /// <summary>
        /// Returns a copy with one column fewer, row by row, mirroring RemoveRow. For row [A with
        /// ColSpan 2, empty, B], removing column 1 shortens A in place; removing column 0 moves A
        /// into that position with its span reduced. Either way the row becomes [A with ColSpan 1,
        /// B].
        /// </summary>
        private static CellSlot[,] RemoveColumn(int columnIndex, CellSlot[,] source)
        {
            var result = new CellSlot[source.GetLength(0), source.GetLength(1) - 1];
            for (int row = 0; row < source.GetLength(0); row++)
            {
                int targetColumn = 0;
                // The latest result column holding a cell; it is the only candidate checked for a
                // span crossing the removed column.
                int lastFilledColumn = -1;

                for (int sourceColumn = 0; sourceColumn < source.GetLength(1); sourceColumn++)
                {
                    if (columnIndex == sourceColumn || targetColumn >= result.GetLength(1))
                    {
                        var previous = lastFilledColumn < 0 ? default(CellSlot) : result[row, lastFilledColumn];

                        if (previous.Cell != null && ((previous.ActualColSpan ?? previous.Cell.ColSpan) + lastFilledColumn) > sourceColumn)
                        {
                            result[row, lastFilledColumn].ActualColSpan = (previous.ActualColSpan ?? previous.Cell.ColSpan) - 1;
                        }

                        // Once the result row is full, no further source columns can be placed.
                        if (targetColumn >= result.GetLength(1))
                        {
                            break;
                        }

                        var next = sourceColumn + 1 >= source.GetLength(1) ? default(CellSlot) : source[row, sourceColumn + 1];
                        if (next.Cell == null)
                        {
                            var current = source[row, sourceColumn];
                            if (current.Cell != null)
                            {
                                result[row, targetColumn] = current;
                                result[row, targetColumn].ActualColSpan = (current.ActualColSpan ?? current.Cell.ColSpan) - 1;

                                lastFilledColumn = targetColumn;
                                targetColumn++;
                                // The next source column is the empty slot this cell covered, so
                                // it is skipped along with the removed one.
                                sourceColumn++;
                            }
                        }
                        else
                        {
                            // Placed without advancing targetColumn; on the next pass the filled
                            // slot is kept, and targetColumn then advances.
                            result[row, targetColumn] = next;
                        }

                        continue;
                    }

                    // Only an empty slot is filled, keeping any cell that was placed early.
                    if (result[row, targetColumn].Cell == null)
                    {
                        result[row, targetColumn] = source[row, sourceColumn];
                    }

                    if (result[row, targetColumn].Cell != null)
                    {
                        lastFilledColumn = targetColumn;
                    }

                    targetColumn++;
                }
            }

            return result;
        }

        /// <summary>
        /// Marks with 1 each position covered by a spanning cell, except the cell's own starting
        /// position, which stays 0. A cell's column starts at its index within the row and moves
        /// right past each occupied column. This row's own column spans are also marked, so they
        /// push later cells along. Example: a row whose column 0 is covered from above puts its
        /// first cell in column 1.
        /// </summary>
        private static byte[,] BuildOccupancyMap(IList<RowEntry> rows, int columnCount)
        {
            var spans = rows.Select(entry => entry.Row.Cells.Select(cell => new Tuple<int, int>(cell.RowSpan, cell.ColSpan)).ToArray()).ToArray();
            var occupancy = new byte[rows.Count, columnCount];

            for (int rowIndex = 0; rowIndex < spans.Length; rowIndex++)
            {
                for (int cellIndex = 0; cellIndex < spans[rowIndex].Length; cellIndex++)
                {
                    int column = cellIndex;
                    // column grows inside the loop and the bound is re-checked on each pass, so a
                    // run of occupied columns is skipped in full.
                    for (int previous = 0; previous <= column; previous++)
                    {
                        if (occupancy[rowIndex, previous] > 0)
                        {
                            column++;
                        }
                    }

                    int startRow;
                    // Moves down from the current row while this column is occupied; spans are
                    // marked from startRow.
                    for (startRow = rowIndex; occupancy[startRow, column] > 0; startRow++)
                    {
                    }

                    int rowSpan = spans[rowIndex][cellIndex].Item1;
                    int colSpan = spans[rowIndex][cellIndex].Item2;

                    // A block span marks the rows below across its full width, and the current
                    // row's extra columns too. The inner loop repeats the current-row writes on
                    // every pass, with the same result.
                    if (rowSpan > 1 && colSpan > 1)
                    {
                        for (int rowOffset = 1; rowOffset < rowSpan; rowOffset++)
                        {
                            occupancy[startRow + rowOffset, column] = 1;
                            for (int columnOffset = 1; columnOffset < colSpan; columnOffset++)
                            {
                                occupancy[rowIndex, column + columnOffset] = 1;
                                occupancy[startRow + rowOffset, column + columnOffset] = 1;
                            }
                        }
                    }
                    else
                    {
                        // A one-direction span marks only the positions below startRow or to its
                        // right.
                        if (rowSpan > 1)
                        {
                            for (int rowOffset = 1; rowOffset < rowSpan; rowOffset++)
                            {
                                occupancy[startRow + rowOffset, column] = 1;
                            }
                        }

                        if (colSpan > 1)
                        {
                            for (int columnOffset = 1; columnOffset < colSpan; columnOffset++)
                            {
                                occupancy[startRow, column + columnOffset] = 1;
                            }
                        }
                    }
                }
            }

            return occupancy;
        }

        /// <summary>
        /// RowEntry compares by reference, so the Union calls in RowSources keep every newly
        /// created entry.
        /// </summary>
        internal class RowEntry
        {
            public ITableRow Row;
            public bool IsHeader;
            public bool PageBreakBefore;
            public bool PageBreakAfter;
        }

        internal static class RowSources
        {
            /// <summary>
            /// The body comes from visible table groups if any exist, else from visible details,
            /// else it is empty; hidden groups and details add no rows. Footer rows carry no flags.
            /// </summary>
            internal static IEnumerable<RowEntry> GetTableRows(ITable table)
            {
                var context = new
                {
                    tableGroups = table.TableGroups,
                    details = table.Details,
                };

                var headerRows = GetTableHeaderRows(table);
                var bodyRows = context.tableGroups.Count > 0 ? context.tableGroups.Where(group => !(group as SRI.IToggleReceiver).Hidden)
                    .SelectMany((group, index) => GetGroupRows(group, index, context.tableGroups.Count)) : (context.details.Count > 0 ? context.details.Where(detail => !(detail as SRI.IToggleReceiver).Hidden)
                    .SelectMany((detail, index) => GetDetailRows(detail, index, context.details.Count)) : new List<RowEntry>());

                // Union would drop duplicates, but every RowEntry here is a new object, so all
                // rows are kept, in order.
                return (headerRows ?? Enumerable.Empty<RowEntry>()).Union(bodyRows).Union(table.Footer.Select(row => new RowEntry { Row = row }));
            }

            /// <summary>
            /// index and count place this detail among its siblings so that Between page breaks
            /// skip the first and last.
            /// </summary>
            internal static IEnumerable<RowEntry> GetDetailRows(SRT.ITableDetail detail, int index, int count)
            {
                var rows = detail.Rows.Select(row => new RowEntry { Row = row }).ToList();
                if (detail.PageBreak() != SRI.PageBreakLocation.None)
                {
                    return ApplyPageBreaks(rows, detail.PageBreak(), index, count);
                }

                return rows;
            }

            internal static IEnumerable<RowEntry> GetGroupHeaderRows(SRT.ITableGroup group)
            {
                var context = new
                {
                    header = group.Header,
                };

                var header = context.header;
                // Null when the group has no header; callers substitute an empty sequence.
                return header?.Select(row => new RowEntry { Row = row, IsHeader = context.header.RepeatOnNewPage });
            }

            internal static IEnumerable<RowEntry> GetTableHeaderRows(SRT.ITable table)
            {
                var context = new
                {
                    header = table.Header,
                };

                var header = context.header;
                return header?.Select(row => new RowEntry { Row = row, IsHeader = context.header.RepeatOnNewPage });
            }

            /// <summary>
            /// Recursive: the group header, then its visible subgroups (each handled the same way)
            /// or else its visible details, then its footer. The list is materialized so that
            /// ApplyPageBreaks flags the first and last rows of the whole group, nested rows
            /// included.
            /// </summary>
            internal static IEnumerable<RowEntry> GetGroupRows(SRT.ITableGroup group, int index, int count)
            {
                var context = new
                {
                    subGroups = group.SubGroups,
                    details = group.Details,
                };

                var headerRows = GetGroupHeaderRows(group);
                var rows = (headerRows ?? Enumerable.Empty<RowEntry>()).Union(context.subGroups.Count > 0 ? context.subGroups.Where(subGroup => !(subGroup as SRI.IToggleReceiver).Hidden)
                    .SelectMany((subGroup, subIndex) => GetGroupRows(subGroup, subIndex, context.subGroups.Count)) : (context.details.Count > 0 ? context.details.Where(detail => !(detail as SRI.IToggleReceiver).Hidden)
                    .SelectMany((detail, subIndex) => GetDetailRows(detail, subIndex, context.details.Count)) : new List<RowEntry>()))
                    .Union(group.Footer.Select(row => new RowEntry { Row = row })).ToList();

                if (group.PageBreak() != SRI.PageBreakLocation.None)
                {
                    return ApplyPageBreaks(rows, group.PageBreak(), index, count);
                }

                return rows;
            }

            /// <summary>
            /// Sets flags in place on the first and last entries. Start and StartAndEnd break
            /// before; End and StartAndEnd break after. Between breaks before every sibling except
            /// the first and after every sibling except the last. With three siblings, the first
            /// gets only PageBreakAfter, the middle both, and the last only PageBreakBefore. An
            /// empty list is returned unchanged.
            /// </summary>
            private static IList<RowEntry> ApplyPageBreaks(IList<RowEntry> rows, SRI.PageBreakLocation location, int index, int count)
            {
                if (rows.Count > 0)
                {
                    bool isFirst = index == 0;
                    bool isLast = index == count - 1;

                    if (location == SRI.PageBreakLocation.Start || location == SRI.PageBreakLocation.StartAndEnd || (location == SRI.PageBreakLocation.Between && !isFirst))
                    {
                        rows[0].PageBreakBefore = true;
                    }

                    if (location == SRI.PageBreakLocation.End || location == SRI.PageBreakLocation.StartAndEnd || (location == SRI.PageBreakLocation.Between && !isLast))
                    {
                        rows[rows.Count - 1].PageBreakAfter = true;
                    }
                }

                return rows;
            }
        }

        /// <summary>
        /// A single grid position. Cell is null for covered or empty positions. The Actual spans
        /// stay null until a row or column removal shortens the cell; while they are null, the
        /// declared RowSpan or ColSpan applies.
        /// </summary>
        private struct CellSlot
        {
            public ITableCell Cell;
            public int? ActualRowSpan;
            public int? ActualColSpan;
        }
    }
}
