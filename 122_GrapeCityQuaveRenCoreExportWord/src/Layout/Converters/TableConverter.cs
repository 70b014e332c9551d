/*
 * Turns a report table into a layout Grid for Word export. Convert first flattens the table
 * header, the nested groups or the details, and the footer into an ordered list of row descriptors
 * that carry header and page-break flags. It then builds a cell matrix that places each row's
 * cells into free column slots around spans, and removes hidden rows and columns while shrinking
 * the spans that crossed them. The grid gets one row per visible row and one column per visible
 * column, with auto-width columns stretched into the table's free width. Each surviving matrix
 * cell becomes a grid cell with its span and report item, while an empty table with a no-rows
 * message becomes a single cell instead.
 */
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;
using GrapeCity.QuaveRen.Export.Word.Layout.Implementation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Rendering.Tools.Threading;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using PageBreakLocation = GrapeCity.QuaveRen.Extensibility.Rendering.Components.PageBreakLocation;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout.Converters
{
    internal static class TableConverter
    {
        internal static Grid Convert(ITable table)
        {
            return Convert(table, CancellationToken.None);
        }

        /// <summary>
        /// Builds the grid by one of two paths, then copies position, bookmark, table-level page
        /// breaks and height from the table onto it for both paths. When cancel is signalled, the
        /// row loop throws OperationCanceledException.
        /// </summary>
        internal static Grid Convert(ITable table, CancellationToken cancel)
        {
            Grid grid;

            // The single-cell path is taken only when there are no rows and a message exists; an
            // empty table without a message still goes through the normal path.
            if ((table.NoRows) && (!string.IsNullOrEmpty(table.NoRowsMessage)))
            {
                grid = new Grid(table,
                                new List<Length>
                                {
                                    table.Width
                                },
                                new List<Length>
                                {
                                    table.Height
                                });
                grid[0, 0].SetReportItem(table.NoRowsTextBox, cancel);
                grid[0, 0].IsFirstCell = true;
            }
            else
            {
                // Materialized once so the descriptors, their order and their page-break flags
                // stay fixed for the visible-row filter below and for GetMatrix; the sequence
                // creates new RowDescriptor objects each time it is enumerated.
                var rows = RowDescriptorsCalculator.GetDescriptors(table).WithCancellation(cancel).ToArray();
                // Row heights come from visible rows only, matching the matrix rows left after
                // GetMatrix removes hidden ones, so matrix row n is grid row n.
                grid = new Grid(table, GetColumnWidths(table),
                                rows
                                    .Where(r => !r.Row.Hidden)
                                    .Select(r => r.Row.Height));
                // Sized to the visible column count, the same width as the matrix after hidden
                // columns are removed.
                var autoMerger = new AutoMerge(grid.ColumnWidths.Length);
                var cellDescriptors = GetMatrix(rows, table);
                for (int rowCount = 0; rowCount < cellDescriptors.GetLength(0); rowCount++)
                {
                    cancel.ThrowIfCancellationRequested();
                    // The n-th visible descriptor supplies the header and page-break flags for
                    // grid row n; the filtered array is rebuilt on every row.
                    var rowDescriptor = rows.Where(r => !r.Row.Hidden).ToArray()[rowCount];
                    for (int colCount = 0; colCount < cellDescriptors.GetLength(1); colCount++)
                    {
                        // Null entries are slots covered by another cell's span or left over after
                        // a row's cells ran out; they get no span or content.
                        if (cellDescriptors[rowCount, colCount] != null)
                        {
                            var cell = grid[rowCount, colCount];
                            var cellDescriptor = cellDescriptors[rowCount, colCount];
                            // Actual spans hold spans shrunk by hidden columns or rows and take
                            // precedence over the designed spans; Math.Max keeps each span at
                            // least 1 because shrinking can take it to 0.
                            cell.ColumnSpan = Math.Max(1, cellDescriptor.ActualColSpan ?? cellDescriptor.Cell.ColSpan);
                            cell.RowSpan = Math.Max(1, cellDescriptor.ActualRowSpan ?? cellDescriptor.Cell.RowSpan);
                            // Single throws when a cell holds no report item or more than one.
                            var reportItem = cellDescriptor.Cell.ReportItems.Single();
                            // Apply is called for every occupied cell in row-major order, hidden
                            // items included, and the item is placed only if it is visible and
                            // Apply returns false.
                            var autoMerged = autoMerger.Apply(reportItem, colCount, cell, cellDescriptor.Cell.AutoMerge);
                            if (!reportItem.Hidden && !autoMerged)
                            {
                                cell.SetReportItem(reportItem, cancel);
                            }
                        }
                    }
                    grid.Rows[rowCount].IsHeader = rowDescriptor.IsHeader;
                    grid.Rows[rowCount].PageBreakAfter = rowDescriptor.PageBreakAfter;
                    grid.Rows[rowCount].PageBreakBefore = rowDescriptor.PageBreakBefore;
                }
            }
            grid.Left = table.Left;
            grid.Top = table.Top;
            grid.Bookmark = table.Bookmark;
            grid.PageBreakBefore = table.PageBreakAtStart;
            grid.PageBreakAfter = table.PageBreakAtEnd;
            // A defined FixedHeight takes precedence over the table's Height.
            grid.Height = table.FixedHeight.IsUndefined ? table.Height : table.FixedHeight;

            return grid;
        }

        /// <summary>
        /// One flattened table row with the flags Convert copies onto its grid row; the flags are
        /// set while descriptors are built and read after the sequence is materialized.
        /// </summary>
        internal class RowDescriptor
        {
            public ITableRow Row;
            public bool IsHeader;
            public bool PageBreakBefore;
            public bool PageBreakAfter;
        }

        /// <summary>
        /// The cell held by one matrix slot; the Actual spans stay null until hiding a row or
        /// column shrinks the designed span.
        /// </summary>
        private class CellDescriptor
        {
            public ITableCell Cell;
            public int? ActualRowSpan;
            public int? ActualColSpan;
        }

        internal static class RowDescriptorsCalculator
        {
            /// <summary>
            /// Orders rows as table header, then the visible groups (recursing into subgroups) or,
            /// when there are no groups, the visible details, then the footer. Union compares
            /// RowDescriptor by reference because the class does not override equality, so every
            /// newly created descriptor is kept in order. A null header contributes nothing.
            /// </summary>
            internal static IEnumerable<RowDescriptor> GetDescriptors(ITable table)
            {
                var headerDescriptors = GetHeaderDescriptors(table);
                var groupRowsDescriptors = table.TableGroups.Any()
                    ? table.TableGroups
                        .Where(g => !g.Hidden)
                        .SelectMany((g, i) => GetDescriptors(g, i, table.TableGroups.Count))
                    : (table.Details.Any()
                        ? table.Details.Where(d => !d.Hidden).SelectMany((d, i) => GetDescriptors(d, i, table.Details.Count))
                        : new List<RowDescriptor>());
                return (headerDescriptors ?? Enumerable.Empty<RowDescriptor>())
                    .Union(groupRowsDescriptors)
                    .Union(table.Footer.Select(r => new RowDescriptor { Row = r }));
            }

            /// <summary>
            /// ToList keeps the page-break flags that SetPageBreaks writes on the returned
            /// descriptors; a lazy Select would hand out fresh, unflagged descriptors when
            /// enumerated again.
            /// </summary>
            internal static IEnumerable<RowDescriptor> GetDescriptors(ITableDetail details, int index, int count)
            {
                var rows = details.Rows.Select(r => new RowDescriptor { Row = r }).ToList();
                return details.PageBreak != PageBreakLocation.None ? SetPageBreaks(rows, details.PageBreak, index, count) : rows;
            }

            /// <summary>
            /// Header rows count as headers only when the header repeats on new pages; a null
            /// header yields null, which callers replace with an empty sequence.
            /// </summary>
            internal static IEnumerable<RowDescriptor> GetHeaderDescriptors(ITableGroup group)
            {
                return @group.Header
                    ?.Select(r => new RowDescriptor { Row = r, IsHeader = group.Header.RepeatOnNewPage });
            }

            internal static IEnumerable<RowDescriptor> GetHeaderDescriptors(ITable table)
            {
                return table.Header
                    ?.Select(r => new RowDescriptor {Row = r, IsHeader = table.Header.RepeatOnNewPage});
            }

            /// <summary>
            /// Same shape as the table-level method one level down: header, visible subgroups or
            /// visible details, footer. Page breaks apply to the group's whole run of rows, so a
            /// break before lands on its first row (the header's first row when there is one) and a
            /// break after on its last row.
            /// </summary>
            internal static IEnumerable<RowDescriptor> GetDescriptors(ITableGroup group, int index, int count)
            {
                var headerDescriptors = GetHeaderDescriptors(@group);
                var groupRowsDescriptors = group.SubGroups.Any()
                    ? group.SubGroups.Where(g => !g.Hidden)
                        .SelectMany((g, i) => GetDescriptors(g, i, group.SubGroups.Count))
                    : (group.Details.Any()
                        ? group.Details.Where(d => !d.Hidden).SelectMany((d, i) => GetDescriptors(d, i, group.Details.Count))
                        : new List<RowDescriptor>());
                var rows = (headerDescriptors ?? Enumerable.Empty<RowDescriptor>())
                    .Union(groupRowsDescriptors)
                    .Union(group.Footer.Select(r => new RowDescriptor { Row = r }))
                    .ToList();
                return group.PageBreak != PageBreakLocation.None ? SetPageBreaks(rows, group.PageBreak, index, count) : rows;
            }

            /// <summary>
            /// Flags only the first and last row of one group or detail instance, given its index
            /// among its siblings and the sibling count. With Between and a count of 3, instance 0
            /// gets a break after, instance 1 gets breaks before and after, and instance 2 gets a
            /// break before only. An empty list comes back unchanged, and a single-row list can get
            /// both flags on one descriptor.
            /// </summary>
            private static IList<RowDescriptor> SetPageBreaks(IList<RowDescriptor> rows, PageBreakLocation pageBreak, int index, int count)
            {
                if (rows.Count > 0)
                {
                    bool isFirst = (index == 0), isLast = (index == count - 1);
                    switch (pageBreak)
                    {
                        case PageBreakLocation.Start:
                        case PageBreakLocation.StartAndEnd:
                        case PageBreakLocation.Between when !isFirst:
                            rows[0].PageBreakBefore = true;
                            break;
                    }
                    switch (pageBreak)
                    {
                        case PageBreakLocation.End:
                        case PageBreakLocation.StartAndEnd:
                        case PageBreakLocation.Between when !isLast:
                            rows[rows.Count - 1].PageBreakAfter = true;
                            break;
                    }
                }
                return rows;
            }
        }

        /// <summary>
        /// Starts from the full matrix of every descriptor row and every table column, then removes
        /// hidden rows and hidden columns one at a time.
        /// </summary>
        private static CellDescriptor[,] GetMatrix(RowDescriptor[] rowDescriptors, ITable table)
        {
            var result = GetFullMatrix(rowDescriptors, table.Columns.Count);
            int hiddenRowCount = 0;

            rowDescriptors
                .AsIndexed()
                .Where(r => r.Item.Row.Hidden)
                .ForEach(r =>
                {
                    // Each removal shifts later rows up by one, so the original index is reduced
                    // by the number already removed; hidden rows 1 and 3 are removed at index 1
                    // and then at index 2.
                    result = HideRowInMatrix(r.Index - hiddenRowCount, result);
                    hiddenRowCount++;
                });

            int hiddenColumnCount = 0;
            table.Columns
                .AsIndexed()
                .Where(c => c.Item.Hidden)
                .ForEach(c =>
                {
                    // Same index adjustment as for rows, applied to columns.
                    result = HideColInMatrix(c.Index - hiddenColumnCount, result);
                    hiddenColumnCount++;
                });
            return result;
        }

        /// <summary>
        /// Fills each row's cells left to right into the slots the binary matrix leaves at 0, so
        /// slots covered by spans from cells above or to the left stay null. Rows without cells
        /// stay all null, and a row's remaining slots stay null once its cells run out.
        /// </summary>
        private static CellDescriptor[,] GetFullMatrix(RowDescriptor[] rowDescriptors, int tableColumnsCount)
        {
            var binaryMatrix = GetBinaryMatrix(rowDescriptors, tableColumnsCount);
            var result = new CellDescriptor[binaryMatrix.GetLength(0), binaryMatrix.GetLength(1)];
            for (int rowCount = 0; rowCount < binaryMatrix.GetLength(0); rowCount++)
            {
                var reportItems = rowDescriptors[rowCount].Row.Cells.ToArray();
                if (reportItems.Length < 1) continue;
                int p = 0;
                for (int colCount = 0; colCount < binaryMatrix.GetLength(1); colCount++)
                {
                    if (reportItems.Length <= p) break;
                    if (binaryMatrix[rowCount, colCount] == 0)
                    {
                        result[rowCount, colCount] = new CellDescriptor {Cell = reportItems[p]};
                        p++;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Removes one row and repairs the spans that crossed it. The same CellDescriptor instances
        /// sit in both input and result, so ActualRowSpan changes carry into later removals.
        /// </summary>
        private static CellDescriptor[,] HideRowInMatrix(int hiddenRowIndex, CellDescriptor[,] input)
        {
            CellDescriptor[,] result = new CellDescriptor[input.GetLength(0) - 1, input.GetLength(1)];
            int rowIndex = 0;

            for (int rowCount = 0; rowCount < input.GetLength(0); rowCount++)
            {
                if (hiddenRowIndex != rowCount && rowIndex < result.GetLength(0))
                {
                    for (int colCount = 0; colCount < input.GetLength(1); colCount++)
                    {
                        // The slot may already hold a cell moved down from the hidden row just
                        // before, which must not be overwritten.
                        if (result[rowIndex, colCount] == null)
                        {
                            result[rowIndex, colCount] = input[rowCount, colCount];
                        }
                    }
                    rowIndex++;
                    continue;
                }

                int nextRow = rowCount + 1;
                for (int colCount = 0; colCount < input.GetLength(1); colCount++)
                {
                    // Searches all result rows above for a cell whose span reaches past the hidden
                    // row; the loop runs down to row 0, so the topmost such cell is kept and loses
                    // one row of span. A cell at row 0 with span 3 over hidden row 1 gets span 2.
                    int parentRow = -1;
                    for (int i = rowIndex - 1; i >= 0; i--)
                    {
                        if (result[i, colCount] != null && (((result[i, colCount].ActualRowSpan ?? result[i, colCount].Cell.RowSpan) + i) > rowCount))
                        {
                            parentRow = i;
                        }
                    }

                    var parentCell = parentRow >= 0 ? result[parentRow, colCount] : null;
                    if (parentCell != null)
                    {
                        result[parentRow, colCount].ActualRowSpan = (parentCell.ActualRowSpan ?? parentCell.Cell.RowSpan) - 1;
                    }

                    // When the next row's slot is null, a cell anchored in the hidden row moves
                    // down into it with one less span, so it keeps covering the rows below.
                    // Otherwise the next row's own cell is placed early, and the regular copy then
                    // leaves it as is.
                    if (nextRow < input.GetLength(0))
                    {
                        var nextRowCell = input[nextRow, colCount];
                        if (nextRowCell == null)
                        {
                            var currentRowCell = input[rowCount, colCount];
                            if (currentRowCell != null)
                            {
                                result[rowIndex, colCount] = currentRowCell;
                                result[rowIndex, colCount].ActualRowSpan = (currentRowCell.ActualRowSpan ?? currentRowCell.Cell.RowSpan) - 1;
                            }
                        }
                        else
                        {
                            result[rowIndex, colCount] = nextRowCell;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Removes one column in every row and repairs spans, as HideRowInMatrix does for rows.
        /// colIndex is the next result column to fill and parentCol the last non-null result column
        /// to its left.
        /// </summary>
        private static CellDescriptor[,] HideColInMatrix(int hiddenColIndex, CellDescriptor[,] input)
        {
            CellDescriptor[,] result = new CellDescriptor[input.GetLength(0), input.GetLength(1) - 1];

            for (int rowCount = 0; rowCount < input.GetLength(0); rowCount++)
            {
                int colIndex = 0;
                int parentCol = -1;

                for (int colCount = 0; colCount < input.GetLength(1); colCount++)
                {
                    if (hiddenColIndex != colCount && colIndex < result.GetLength(1))
                    {
                        if (result[rowCount, colIndex] == null)
                        {
                            result[rowCount, colIndex] = input[rowCount, colCount];
                        }

                        if (result[rowCount, colIndex] != null)
                        {
                            parentCol = colIndex;
                        }
                        colIndex++;
                    }
                    else
                    {
                        var parentCell = parentCol >= 0 ? result[rowCount, parentCol] : null;

                        // A cell to the left whose span reaches past the hidden column loses one
                        // column of span; a cell at column 0 with span 3 over hidden column 1 gets
                        // span 2.
                        if (parentCell != null && (((parentCell.ActualColSpan ?? parentCell.Cell.ColSpan) + parentCol) > colCount))
                        {
                            result[rowCount, parentCol].ActualColSpan = (parentCell.ActualColSpan ?? parentCell.Cell.ColSpan) - 1;
                        }

                        // Every result column is already filled when the hidden column is the last
                        // one, so nothing from it is kept.
                        if (colIndex >= result.GetLength(1)) break;

                        var nextColCell = colCount + 1 < input.GetLength(1) ? input[rowCount, colCount + 1] : null;

                        // When the next column is null (covered), the hidden column's own cell
                        // moves into the free result column with one less span, and colCount is
                        // advanced so the covered column does not take a result column of its own.
                        if (nextColCell == null)
                        {
                            var currentColCell = input[rowCount, colCount];
                            if (currentColCell != null)
                            {
                                result[rowCount, colIndex] = currentColCell;
                                result[rowCount, colIndex].ActualColSpan = (currentColCell.ActualColSpan ?? currentColCell.Cell.ColSpan) - 1;
                                parentCol = colIndex;
                                colIndex++;
                                colCount++;
                            }
                        }
                        else
                        {
                            result[rowCount, colIndex] = nextColCell;
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Marks with 1 every slot covered by a span, leaving anchor slots and free slots at 0.
        /// Each cell goes to the colIndex-th free slot of its row: the inner loop moves the index
        /// past occupied slots and stretches its own bound as it goes. With 3 columns, row 0
        /// holding A (row span 2), B and C, and row 1 holding D and E, A marks slot [1,0], so D
        /// lands in column 1 and E in column 2.
        /// </summary>
        private static byte[,] GetBinaryMatrix(RowDescriptor[] rows, int tableColumnsCount)
        {
            var spanMatrix = rows
                .Select(row => row.Row.Cells
                    .Select(c => new Tuple<int, int>(c.RowSpan, c.ColSpan))
                    .ToArray())
                .ToArray();
            var reportItems = new byte[rows.Length, tableColumnsCount];

            for(int rowIndex = 0; rowIndex < spanMatrix.Length; rowIndex++)
            {
                for (int colIndex = 0; colIndex < spanMatrix[rowIndex].Length; colIndex++)
                {
                    var reportItemIndex = colIndex;
                    for (int i = 0; i <= reportItemIndex; i++)
                    {
                        if (reportItems[rowIndex, i] > 0)
                        {
                            reportItemIndex++;
                        }
                    }
                    var r = rowIndex;
                    while (reportItems[r, reportItemIndex] > 0) r++;
                    var rowSpan = spanMatrix[rowIndex][colIndex].Item1;
                    var colSpan = spanMatrix[rowIndex][colIndex].Item2;
                    // For a block span, the slots below the anchor and to its right in every
                    // spanned row are marked; the first row's right-hand slots are written once
                    // per spanned row.
                    if (rowSpan > 1 && colSpan > 1)
                    {
                        for (int rCount = 1; rCount < rowSpan; rCount++)
                        {
                            reportItems[r + rCount, reportItemIndex] = 1;
                            for (int cCount = 1; cCount < colSpan; cCount++)
                            {
                                reportItems[rowIndex, reportItemIndex + cCount] = 1;
                                reportItems[r + rCount, reportItemIndex + cCount] = 1;
                            }
                        }
                    }
                    else
                    {
                        if (rowSpan > 1)
                        {
                            for (int rCount = 1; rCount < rowSpan; rCount++)
                            {
                                reportItems[r + rCount, reportItemIndex] = 1;
                            }
                        }
                        if (colSpan > 1)
                        {
                            for (int cCount = 1; cCount < colSpan; cCount++)
                            {
                                reportItems[r, reportItemIndex + cCount] = 1;
                            }
                        }
                    }
                }
            }

            return reportItems;
        }



        /// <summary>
        /// Widths come from visible columns only. The gap between the table width and the sum of
        /// visible column widths is shared among auto-width columns in proportion to their widths,
        /// and a negative gap shrinks them; columns with AutoWidth.Disabled keep their width. A
        /// 3000-twip table with one 1000-twip auto column and one 1000-twip fixed column has 1000
        /// twips free, so the auto column becomes 2000 twips.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Length> GetColumnWidths(ITable table)
        {
            var columns = table.Columns.Where(c => !c.Hidden);
            var freeSpace = table.Width.ToTwips() - columns.Select(column => column.Width.ToTwips()).Sum();
            var occupiedByAutoWidthColumns = columns.Where(column => column.AutoWidth == AutoWidth.Enabled)
                .Select(column => column.Width.ToTwips()).Sum();
            return columns.Select(column =>
                {
                    var originalWidth = column.Width;
                    if (column.AutoWidth == AutoWidth.Disabled) return originalWidth;
                    var width = originalWidth.ToTwips();
                    // The new width keeps the column's original unit, and the int cast truncates
                    // the share to whole twips.
                    return Length.FromTwips(width + (int)(freeSpace * (width / occupiedByAutoWidthColumns)), originalWidth.OriginalUnit);
                });
        }
    }
}
