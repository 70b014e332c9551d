/*
 * Converts tables between the page-report model and the Design JSON model, with one public
 * overload of each converter per direction. Going to Design, header, footer and detail rows are
 * laid onto a rectangular grid of cells in which positions covered by a row or column span are
 * null, and sections without rows become null. Going back to the model, null cells are dropped,
 * null sections become empty ones, and missing values take zero, empty or Defaults values. Both
 * Convert methods finish by calling MapHelper.ConvertReportItem and MapHelper.ConvertDataRegion
 * for the shared properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
    internal class TableMapper
    {
        public static Design.Table Convert(Table table)
        {
            var converted = new Design.Table
            {
                FrozenRows = table.FrozenRows,
                FrozenColumns = table.FrozenColumns,
                DetailDataElementName = table.DetailDataElementName,
                DetailDataCollectionName = table.DetailDataCollectionName,
                DetailDataElementOutput = table.DetailDataElementOutput,
                FillPage = table.FillPage
            };
            // A table marked RepeatToFill but with RepeatBlankRows at its default value is written
            // as FillPage; otherwise RepeatBlankRows is copied as is, and the reverse Convert
            // derives RepeatToFill from FillPage or FillGroup.
            converted.RepeatBlankRows =
                table.RepeatToFill && table.RepeatBlankRows == default(RepeatBlankRows)
                    ? RepeatBlankRows.FillPage
                    : table.RepeatBlankRows;
            converted.PreventOrphanedFooter = table.PreventOrphanedFooter;
            converted.OverflowName = table.OverflowName;
            converted.FixedWidth = table.FixedWidth;
            converted.FixedHeight = table.FixedHeight;
            // ToArray runs the lazy conversions here, so the Design arrays hold converted objects
            // rather than queries.
            converted.TableColumns = ConvertTableColumns(table.TableColumns).ToArray();
            converted.Header = ConvertTableHeader(table.Header);
            converted.Footer = ConvertTableFooter(table.Footer);
            converted.Details = ConvertTableDetails(table.Details);
            converted.TableGroups = ConvertTableGroups(table.TableGroups).ToArray();
            MapHelper.ConvertReportItem(converted, table);
            MapHelper.ConvertDataRegion(converted, table);
            return converted;
        }

        public static IEnumerable<Design.TableColumn> ConvertTableColumns(TableColumnCollection tableColumns)
        {
            return tableColumns.Select(tableColumn => new Design.TableColumn
            {
                Width = tableColumn.Width,
                Visibility = tableColumn.Visibility,
                FixedHeader = tableColumn.FixedHeader,
                AutoWidth = tableColumn.AutoWidth
            });
        }

        /// <summary>
        /// Lays the model rows onto a grid with one slot per column, where the column count is the
        /// sum of ColSpan over the first row's cells. Every slot starts as an empty
        /// Design.TableCell; a slot covered by another cell's span is set to null, and a slot no
        /// source cell reaches stays an empty cell. Because later rows read the nulls written by
        /// earlier rows' row spans, the returned sequence is lazy and relies on rows being
        /// enumerated in order, as the ToArray calls in the section converters do.
        /// </summary>
        public static IEnumerable<Design.TableRow> ConvertTableRows(TableRowCollection tableRows)
        {
            if (tableRows.Count == 0)
                return Enumerable.Empty<Design.TableRow>();

            // Example: first-row cells with ColSpan 2 and 1 give 3 columns.
            var columnsCount = tableRows[0].TableCells.Sum(cell => cell.ColSpan);
            var allRowsCells = new Design.TableCell[tableRows.Count][];
            for (var i = 0; i < allRowsCells.Length; i++)
            {
                allRowsCells[i] = new Design.TableCell[columnsCount];
                for (var j = 0; j < allRowsCells[i].Length; j++)
                    allRowsCells[i][j] = new Design.TableCell();
            }

            return tableRows.Select((tableRow, rowIndex) =>
            {
                var rowCells = allRowsCells[rowIndex];
                var baseCellIndex = 0;
                tableRow.TableCells.ForEach(tableCell =>
                {
                    // The next non-null slot at or after baseCellIndex receives the cell, skipping
                    // slots nulled by spans; a cell with no such slot left is ignored. Example
                    // with 3 columns: row 0 has A (ColSpan 2, RowSpan 2) and B; A takes slot 0,
                    // nulls slot 1 and slots 0 and 1 of row 1, and B takes slot 2. Row 1's only
                    // cell then lands in slot 2.
                    var cellIndex = Array.FindIndex(rowCells, baseCellIndex, cell => cell != null);
                    if (cellIndex == -1)
                        return;
                    baseCellIndex = cellIndex + tableCell.ColSpan;

                    // Only the first report item of a cell is carried over; a cell without items
                    // gets a null Item.
                    rowCells[cellIndex].Item = tableCell.ReportItems.Count > 0 ? tableCell.ReportItems[0] : null;
                    rowCells[cellIndex].RowSpan = tableCell.RowSpan;
                    rowCells[cellIndex].ColSpan = tableCell.ColSpan;
                    rowCells[cellIndex].AutoMergeMode = tableCell.AutoMergeMode;
                    // For each column the cell spans, the slots to its right in this row and the
                    // slots below it in the next RowSpan minus one rows are nulled, marking them
                    // as covered.
                    for (var col = 0; col < rowCells[cellIndex].ColSpan; col++)
                    {
                        if (col > 0)
                            rowCells[cellIndex + col] = null;
                        for (var row = 1; row < rowCells[cellIndex].RowSpan; row++)
                            allRowsCells[rowIndex + row][cellIndex + col] = null;
                    }
                });
                return new Design.TableRow
                {
                    Height = tableRow.Height, 
                    Visibility = tableRow.Visibility,
                    Action = MapHelper.ConvertAction(tableRow.Action),
                    TableCells = rowCells
                };
            });
        }

        public static Design.TableHeader ConvertTableHeader(Header header)
        {
            // A missing header or one without rows is written as null rather than an empty
            // section; the footer and details converters do the same.
            if (header == null || header.TableRows.Count == 0)
                return null;

            return new Design.TableHeader
            {
                FixedHeader = header.FixedHeader,
                TableRows = ConvertTableRows(header.TableRows).ToArray(),
                RepeatOnNewPage = header.RepeatOnNewPage
            };
        }

        public static Design.TableFooter ConvertTableFooter(Footer footer)
        {
            if (footer == null || footer.TableRows.Count == 0)
                return null;

            return new Design.TableFooter
            {
                PrintAtBottom = footer.PrintAtBottom,
                TableRows = ConvertTableRows(footer.TableRows).ToArray(),
                RepeatOnNewPage = footer.RepeatOnNewPage
            };
        }

        public static Design.TableDetails ConvertTableDetails(Details details)
        {
            if (details == null || details.TableRows.Count == 0)
                return null;

            return new Design.TableDetails
            {
                TableRows = ConvertTableRows(details.TableRows).ToArray(),
                Group = MapHelper.ConvertGrouping(details.Grouping),
                SortExpressions = MapHelper.ConvertSorting(details.Sorting),
                Visibility = details.Visibility,
                KeepTogether = details.KeepTogether
            };
        }

        /// <summary>
        /// Group headers and footers go through the same converters, so empty ones are also written
        /// as null.
        /// </summary>
        public static IEnumerable<Design.TableGroup> ConvertTableGroups(TableGroupCollection tableGroups)
        {
            return tableGroups.Select(tableGroup => new Design.TableGroup
            {
                Group = MapHelper.ConvertGrouping(tableGroup.Grouping),
                SortExpressions = MapHelper.ConvertSorting(tableGroup.Sorting),
                Header = ConvertTableHeader(tableGroup.Header),
                Footer = ConvertTableFooter(tableGroup.Footer),
                Visibility = tableGroup.Visibility,
                KeepTogether = tableGroup.KeepTogether,
                PreventOrphanedFooter = tableGroup.PreventOrphanedFooter,
            });
        }
        /// <summary>
        /// Rebuilds a model table from Design, filling nulls with zero, empty strings or Defaults
        /// values; header, footer and details are always created, even from null.
        /// </summary>
        public static Table Convert(Design.Table table)
        {
            var converted = new Table();
            converted.FrozenRows = table.FrozenRows ?? 0;
            converted.FrozenColumns = table.FrozenColumns ?? 0;
            converted.DetailDataElementName = table.DetailDataElementName ?? string.Empty;
            converted.DetailDataCollectionName = table.DetailDataCollectionName ?? string.Empty;
            converted.DetailDataElementOutput = table.DetailDataElementOutput ?? Defaults.DataElementOutput;
            converted.FillPage = table.FillPage ?? Defaults.FillPage;
            converted.RepeatToFill = table.RepeatBlankRows == RepeatBlankRows.FillPage ||
                                     table.RepeatBlankRows == RepeatBlankRows.FillGroup;
            converted.RepeatBlankRows = table.RepeatBlankRows.GetValueOrDefault();
            converted.PreventOrphanedFooter = table.PreventOrphanedFooter ?? Defaults.PreventOrphanedFooter;
            converted.OverflowName = table.OverflowName ?? string.Empty;
            // A zero fixed size is not kept as zero but replaced by a Length converted from a null
            // string.
            converted.FixedWidth = table.FixedWidth.IsZero ? (Length)(string)null : table.FixedWidth;
            converted.FixedHeight = table.FixedHeight.IsZero ? (Length)(string)null : table.FixedHeight;
            converted.Header = ConvertTableHeader(table.Header);
            converted.Footer = ConvertTableFooter(table.Footer);
            converted.Details = ConvertTableDetails(table.Details);

            // Columns and groups go into the model's own collections through AddRange; a missing
            // Design array is treated as empty.
            converted.TableColumns.AddRange(ConvertTableColumns(table.TableColumns ?? Array.Empty<Design.TableColumn>()));
            converted.TableGroups.AddRange(ConvertTableGroups(table.TableGroups ?? Array.Empty<Design.TableGroup>()));
            MapHelper.ConvertReportItem(converted, table);
            MapHelper.ConvertDataRegion(converted, table);
            return converted;
        }

        /// <summary>
        /// A null entry in the Design array still produces a column, with zero width, a new
        /// Visibility and default FixedHeader and AutoWidth.
        /// </summary>
        public static IEnumerable<TableColumn> ConvertTableColumns(Design.TableColumn[] tableColumns)
        {
            return tableColumns.Select(tableColumn =>
            {
                var converted = new TableColumn
                {
                    Width = tableColumn?.Width ?? Length.Zero,
                    Visibility = tableColumn?.Visibility ?? new Visibility()
                };
                converted.FixedHeader = tableColumn?.FixedHeader ?? Defaults.FixedHeader;
                converted.AutoWidth = tableColumn?.AutoWidth ?? Defaults.AutoWidth;
                return converted;
            });
        }

        /// <summary>
        /// Null slots in the Design grid mark positions covered by a span and are dropped, so each
        /// remaining cell becomes one model cell with RowSpan and ColSpan defaulting to 1.
        /// </summary>
        public static IEnumerable<TableCell> ConvertTableCells(Design.TableCell[] tableCells)
        {
            return tableCells.Where(x => x != null)
                             .Select(tableCell =>
                             {
                                 var converted = new TableCell();
                                 converted.RowSpan = tableCell.RowSpan ?? 1;
                                 converted.ColSpan = tableCell.ColSpan ?? 1;
                                 converted.AutoMergeMode = tableCell.AutoMergeMode.GetValueOrDefault();
                                 // An empty cell has no item and gets no report-item entry.
                                 if (tableCell.Item != null)
                                     converted.ReportItems.Add(tableCell.Item);
                                 return converted;
                             });
        }

        /// <summary>
        /// A null row becomes a zero-height row with a new Visibility and no cells.
        /// </summary>
        public static IEnumerable<TableRow> ConvertTableRows(Design.TableRow[] tableRows)
        {
            return tableRows.Select(tableRow =>
            {
                var converted = new TableRow
                {
                    Height = tableRow?.Height ?? Length.Zero,
                    Visibility = tableRow?.Visibility ?? new Visibility(),
                    Action = MapHelper.ConvertAction(tableRow?.Action)
                };
                converted.TableCells.AddRange(ConvertTableCells(tableRow?.TableCells ?? Array.Empty<Design.TableCell>()));
                return converted;
            });
        }

        /// <summary>
        /// Unlike the forward direction, a null Design header yields an empty Header object rather
        /// than null; ConvertTableFooter and ConvertTableDetails behave the same way.
        /// </summary>
        public static Header ConvertTableHeader(Design.TableHeader header)
        {
            var converted = new Header
            {
                FixedHeader = header?.FixedHeader ?? Defaults.FixedHeader,
                RepeatOnNewPage = header?.RepeatOnNewPage ?? false
            };
            converted.TableRows.AddRange(ConvertTableRows(header?.TableRows ?? Array.Empty<Design.TableRow>()));
            return converted;
        }

        public static Footer ConvertTableFooter(Design.TableFooter footer)
        {
            var converted = new Footer
            {
                PrintAtBottom = footer?.PrintAtBottom ?? Defaults.PrintAtBottom,
                RepeatOnNewPage = footer?.RepeatOnNewPage ?? false
            };
            converted.TableRows.AddRange(ConvertTableRows(footer?.TableRows ?? Array.Empty<Design.TableRow>()));
            return converted;
        }

        /// <summary>
        /// Grouping and sorting go through MapHelper; a null details object gives no rows, a new
        /// Visibility, KeepTogether false and an empty array passed to ConvertSorting.
        /// </summary>
        public static Details ConvertTableDetails(Design.TableDetails details)
        {
            var converted = new Details
            {
                Grouping = MapHelper.ConvertGrouping(details?.Group),
                Visibility = details?.Visibility ?? new Visibility(),
                KeepTogether = details?.KeepTogether ?? false
            };
            converted.TableRows.AddRange(ConvertTableRows(details?.TableRows ?? Array.Empty<Design.TableRow>()));
            converted.Sorting.AddRange(MapHelper.ConvertSorting(details?.SortExpressions ?? Array.Empty<Design.SortExpression>()));
            return converted;
        }

        /// <summary>
        /// A null group entry still yields a TableGroup whose header and footer come from the
        /// converters above as empty sections.
        /// </summary>
        public static IEnumerable<TableGroup> ConvertTableGroups(Design.TableGroup[] tableGroups)
        {
            return tableGroups.Select(tableGroup =>
            {
                var converted = new TableGroup
                {
                    Grouping = MapHelper.ConvertGrouping(tableGroup?.Group),
                    Header = ConvertTableHeader(tableGroup?.Header),
                    Footer = ConvertTableFooter(tableGroup?.Footer),
                    Visibility = tableGroup?.Visibility ?? new Visibility()
                };
                converted.KeepTogether = tableGroup?.KeepTogether ?? false;
                converted.PreventOrphanedFooter = tableGroup?.PreventOrphanedFooter ?? Defaults.PreventOrphanedFooter;
                converted.Sorting.AddRange(
                    MapHelper.ConvertSorting(tableGroup?.SortExpressions ?? Array.Empty<Design.SortExpression>()));
                return converted;
            });
        }
    }
}
