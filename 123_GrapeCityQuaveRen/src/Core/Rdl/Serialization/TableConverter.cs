/*
 * Converts a table report item between the page report model and the JSON design model, in both
 * directions. Each direction has a Convert entry point that copies the table-level settings and
 * hands columns, header, footer, details and groups to the matching overloads. It then lets
 * ReportConverter fill in the shared report item and data region properties. Going to JSON,
 * sections with no rows become null and each row becomes a fixed-width cell grid in which
 * span-covered slots are null. Going back, unset values take defaults, those null slots are
 * dropped and missing sections become empty objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using Json = GrapeCity.QuaveRen.Rdl.Json;
using Footer = GrapeCity.QuaveRen.PageReportModel.Footer;
using Header = GrapeCity.QuaveRen.PageReportModel.Header;
using Table = GrapeCity.QuaveRen.PageReportModel.Table;
using TableGroup = GrapeCity.QuaveRen.PageReportModel.TableGroup;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{

    internal class TableConverter
    {
        /// <summary>
        /// Fallback for PreventOrphanedHeader when a JSON table or group leaves it unset;
        /// PreventOrphanedFooter falls back to ReportDefaults2 instead.
        /// </summary>
        const bool PreventOrphanedHeaderDesignTime = true;

        /// <summary>
        /// Builds the JSON design table from the model table; the nested sections are converted by
        /// the overloads below.
        /// </summary>
        public static Json.Design.Table Convert(Table table)
        {
            var tb = new Json.Design.Table
            {
                FrozenRows = table.FrozenRows,
                FrozenColumns = table.FrozenColumns,
                DetailDataElementName = table.DetailDataElementName,
                DetailDataCollectionName = table.DetailDataCollectionName,
                DetailDataElementOutput = table.DetailDataElementOutput,
                FillPage = table.FillPage,
            };
            // The JSON model carries only RepeatBlankRows, so a RepeatToFill flag with
            // RepeatBlankRows None becomes FillPage. For example, RepeatToFill true with None
            // gives FillPage, while RepeatToFill true with FillGroup keeps FillGroup. The reverse
            // Convert rebuilds RepeatToFill from FillPage or FillGroup.
            tb.RepeatBlankRows = table.RepeatToFill && table.RepeatBlankRows == RepeatBlankRows.None ? RepeatBlankRows.FillPage : table.RepeatBlankRows;
            tb.PreventOrphanedFooter = table.PreventOrphanedFooter;
            tb.PreventOrphanedHeader = table.PreventOrphanedHeader;
            tb.OverflowName = table.OverflowName;
            tb.FixedWidth = table.FixedWidth;
            tb.FixedHeight = table.FixedHeight;
            tb.TableColumns = ConvertTableColumns(table.TableColumns).ToArray();
            tb.Header = ConvertTableHeader(table.Header);
            tb.Footer = ConvertTableFooter(table.Footer);
            tb.Details = ConvertTableDetails(table.Details);
            tb.TableGroups = ConvertTableGroups(table.TableGroups).ToArray();
            tb.MaxDetailsPerPage = table.MaxDetailsPerPage;
            // Runs after the table-specific fields are set, so the shared report item and data
            // region properties are written onto the finished object.
            ReportConverter.ConvertReportItem(tb, table);
            ReportConverter.ConvertDataRegion(tb, table);
            return tb;
        }

        public static IEnumerable<Json.Design.TableColumn> ConvertTableColumns(TableColumnCollection tableColumns) =>
            tableColumns.Select(a => new Json.Design.TableColumn
            {
                Width = a.Width,
                Visibility = a.Visibility,
                FixedHeader = a.FixedHeader,
                AutoWidth = a.AutoWidth,
            });

        /// <summary>
        /// Lays every row out as a rectangular grid of cells, with one slot per base column. Slots
        /// covered by another cell's column or row span are set to null, so a cell's slot index is
        /// its real column position.
        /// </summary>
        public static IEnumerable<Json.Design.TableRow> ConvertTableRows(TableRowCollection tableRows)
        {
            if (tableRows.Count == 0)
                return Enumerable.Empty<Json.Design.TableRow>();

            // preinit all row/cells to make it easier to define column/row spans
            int baseCellCount = tableRows[0].TableCells.Sum(a => a.ColSpan);
            // The grid width comes from the first row's summed ColSpan, so every row gets that
            // many slots whatever its own cell count.
            var allRowsCells = new Json.Design.TableCell[tableRows.Count][];
            for (int r = 0; r < allRowsCells.Length; r++)
            {
                allRowsCells[r] = new Json.Design.TableCell[baseCellCount];
                for (int c = 0; c < allRowsCells[r].Length; c++)
                {
                    allRowsCells[r][c] = new Json.Design.TableCell();
                }
            }

            // Select is lazy, and processing one row writes nulls into the slot arrays of later
            // rows for row spans. The rows therefore have to be enumerated once and in order; the
            // header, footer and details converters do this with ToArray.
            return tableRows.Select((a, rowIndex) =>
            {
                var rowCells = allRowsCells[rowIndex];
                var baseCellIndex = 0;
                a.TableCells.ForEach(b =>
                {
                    // Finds the next free slot, skipping slots nulled by a span. For example, if a
                    // cell in row 0 spans rows 0 and 1 at column 0, the first cell of row 1 lands
                    // in slot 1. If no free slot remains, the cell is dropped.
                    int cellIndex = Array.FindIndex(rowCells, baseCellIndex, c => c != null);
                    if (cellIndex == -1)
                        return;
                    // The search for the next cell starts just past this cell's column span.
                    baseCellIndex = cellIndex + b.ColSpan;
                    // Only the first report item of a model cell is carried over; a cell with none
                    // gets a null Item.
                    rowCells[cellIndex].Item = b.ReportItems.Count > 0 ? b.ReportItems[0] : null;
                    rowCells[cellIndex].RowSpan = b.RowSpan;
                    rowCells[cellIndex].ColSpan = b.ColSpan;
                    rowCells[cellIndex].AutoMergeMode = b.AutoMergeMode;
                    // Marks every slot this cell covers. Take ColSpan 2 and RowSpan 2 at slot 0:
                    // slot 1 of this row is nulled, and so are slots 0 and 1 of the next row.
                    for (int i = 0; i < rowCells[cellIndex].ColSpan; ++i)
                    {
                        if (i > 0)
                            rowCells[cellIndex + i] = null; // Column Span
                        for (int j = 1; j < rowCells[cellIndex].RowSpan; ++j)
                            allRowsCells[rowIndex + j][cellIndex + i] = null; // Row Span
                    }
                });

                // TableCells keeps the null placeholders; ConvertTableCells filters them out when
                // converting back.
                return new Json.Design.TableRow
                {
                    Height = a.Height,
                    Visibility = a.Visibility,
                    Action = ReportConverter.ConvertAction(a.Action),
                    TableCells = rowCells
                };
            });
        }

        public static Json.Design.TableHeader ConvertTableHeader(Header header)
        {
            // A header that is absent or has no rows gives null, so it is left out of the JSON.
            if (header == null || header.TableRows.Count == 0)
                return null;

            return new Json.Design.TableHeader
            {
                FixedHeader = header.FixedHeader,
                TableRows = ConvertTableRows(header.TableRows).ToArray(),
                RepeatOnNewPage = header.RepeatOnNewPage,
            };
        }

        public static Json.Design.TableFooter ConvertTableFooter(Footer footer)
        {
            // As with the header, a footer without rows gives null.
            if (footer == null || footer.TableRows.Count == 0)
                return null;

            return new Json.Design.TableFooter
            {
                PrintAtBottom = footer.PrintAtBottom,
                TableRows = ConvertTableRows(footer.TableRows).ToArray(),
                RepeatOnNewPage = footer.RepeatOnNewPage,
            };
        }

        public static Json.Design.TableDetails ConvertTableDetails(Details details)
        {
            // Details without rows give null, which also drops their grouping, sorting and
            // visibility.
            if (details == null || details.TableRows.Count == 0)
                return null;

            return new Json.Design.TableDetails
            {
                TableRows = ConvertTableRows(details.TableRows).ToArray(),
                Group = ReportConverter.ConvertGrouping(details.Grouping),
                SortExpressions = ReportConverter.ConvertSorting(details.Sorting),
                Visibility = details.Visibility,
                KeepTogether = details.KeepTogether
            };
        }

        /// <summary>
        /// Each group's header and footer go through the same null-when-empty conversion as the
        /// table's own header and footer.
        /// </summary>
        public static IEnumerable<Json.Design.TableGroup> ConvertTableGroups(TableGroupCollection tableGroups) =>
            tableGroups.Select(a => new Json.Design.TableGroup
            {
                Group = ReportConverter.ConvertGrouping(a.Grouping),
                SortExpressions = ReportConverter.ConvertSorting(a.Sorting),
                Header = ConvertTableHeader(a.Header),
                Footer = ConvertTableFooter(a.Footer),
                Visibility = a.Visibility,
                KeepTogether = a.KeepTogether,
                PreventOrphanedFooter = a.PreventOrphanedFooter,
                PreventOrphanedHeader = a.PreventOrphanedHeader,
            });

        /// <summary>
        /// Builds the model table from JSON. Unset nullable settings take empty strings, zero or
        /// ReportDefaults2 values, and RepeatToFill is derived from RepeatBlankRows being FillPage
        /// or FillGroup. A zero FixedWidth or FixedHeight is stored as the Length converted from a
        /// null string rather than as zero.
        /// </summary>
        public static Table Convert(Json.Design.Table table)
        {
            var tb = new Table
            {
                FrozenRows = table.FrozenRows ?? 0,
                FrozenColumns = table.FrozenColumns ?? 0,
                DetailDataElementName = table.DetailDataElementName ?? string.Empty,
                DetailDataCollectionName = table.DetailDataCollectionName ?? string.Empty,
                DetailDataElementOutput = table.DetailDataElementOutput ?? ReportDefaults2.DataElementOutput,
                FillPage = table.FillPage ?? ReportDefaults2.FillPage,
                RepeatToFill = table.RepeatBlankRows == RepeatBlankRows.FillPage || table.RepeatBlankRows == RepeatBlankRows.FillGroup,
                RepeatBlankRows = table.RepeatBlankRows ?? RepeatBlankRows.None,
                PreventOrphanedFooter = table.PreventOrphanedFooter ?? ReportDefaults2.PreventOrphanedFooter,
                PreventOrphanedHeader = table.PreventOrphanedHeader ?? PreventOrphanedHeaderDesignTime,
                OverflowName = table.OverflowName ?? string.Empty,
                FixedWidth = table.FixedWidth.IsZero ? (Length)(string)null : table.FixedWidth,
                FixedHeight = table.FixedHeight.IsZero ? (Length)(string)null : table.FixedHeight,
                MaxDetailsPerPage = table.MaxDetailsPerPage,
                Header = ConvertTableHeader(table.Header),
                Footer = ConvertTableFooter(table.Footer),
                Details = ConvertTableDetails(table.Details),
            };
            // A null column or group array is treated as empty, so the collections stay empty
            // instead of throwing.
            tb.TableColumns.AddRange(ConvertTableColumns(table.TableColumns ?? new Json.Design.TableColumn[0]));
            tb.TableGroups.AddRange(ConvertTableGroups(table.TableGroups ?? new Json.Design.TableGroup[0]));
            ReportConverter.ConvertReportItem(tb, table);
            ReportConverter.ConvertDataRegion(tb, table);
            return tb;
        }

        public static IEnumerable<TableColumn> ConvertTableColumns(Json.Design.TableColumn[] tableColumns) =>
            tableColumns.Select(a => new TableColumn
            {
                Width = a?.Width ?? Length.Zero,
                Visibility = a?.Visibility ?? new Visibility(),
                FixedHeader = a?.FixedHeader ?? ReportDefaults2.FixedHeader,
                AutoWidth = a?.AutoWidth ?? ReportDefaults2.AutoWidth,
            });

        /// <summary>
        /// Skips the null slots written for spanned positions. Missing spans default to 1, so a
        /// cell without ColSpan or RowSpan covers a single slot.
        /// </summary>
        public static IEnumerable<TableCell> ConvertTableCells(Json.Design.TableCell[] tableCells) =>
            tableCells.Where(a => a != null).Select(a =>
            {
                var cell = new TableCell
                {
                    RowSpan = a.RowSpan.GetValueOrDefault(1),
                    ColSpan = a.ColSpan.GetValueOrDefault(1),
                    AutoMergeMode = a.AutoMergeMode.GetValueOrDefault(),
                };
                // A cell with a null Item gets no report items, the inverse of the forward mapping
                // of an empty collection to null.
                if (a.Item != null)
                    cell.ReportItems.Add(a.Item);
                return cell;
            });

        /// <summary>
        /// A null JSON row becomes a zero-height row with default visibility, the action converted
        /// from null, and no cells.
        /// </summary>
        public static IEnumerable<TableRow> ConvertTableRows(Json.Design.TableRow[] tableRows) =>
            tableRows.Select(a =>
            {
                var tr = new TableRow
                {
                    Height = a?.Height ?? Length.Zero,
                    Visibility = a?.Visibility ?? new Visibility(),
                    Action = ReportConverter.ConvertAction(a?.Action),
                };
                // Row cells are added in grid order minus the nulls, which restores the model's
                // list of real cells.
                tr.TableCells.AddRange(ConvertTableCells(a?.TableCells ?? new Json.Design.TableCell[0]));
                return tr;
            });

        /// <summary>
        /// Unlike the forward direction, this always returns a Header; a null input gives one with
        /// no rows and RepeatOnNewPage false.
        /// </summary>
        public static Header ConvertTableHeader(Json.Design.TableHeader header)
        {
            var hd = new Header
            {
                FixedHeader = header?.FixedHeader ?? ReportDefaults2.FixedHeader,
                RepeatOnNewPage = header?.RepeatOnNewPage ?? false,
            };
            hd.TableRows.AddRange(ConvertTableRows(header?.TableRows ?? new Json.Design.TableRow[0]));
            return hd;
        }

        /// <summary>
        /// Always returns a Footer; a null input gives no rows, the default PrintAtBottom and
        /// RepeatOnNewPage false.
        /// </summary>
        public static Footer ConvertTableFooter(Json.Design.TableFooter footer)
        {
            var ft = new Footer
            {
                PrintAtBottom = footer?.PrintAtBottom ?? ReportDefaults2.PrintAtBottom,
                RepeatOnNewPage = footer?.RepeatOnNewPage ?? false,
            };
            ft.TableRows.AddRange(ConvertTableRows(footer?.TableRows ?? new Json.Design.TableRow[0]));
            return ft;
        }

        /// <summary>
        /// Always returns Details; a null input gives no rows, no sort expressions, default
        /// visibility and KeepTogether false.
        /// </summary>
        public static Details ConvertTableDetails(Json.Design.TableDetails details)
        {
            var d = new Details
            {
                Grouping = ReportConverter.ConvertGrouping(details?.Group),
                Visibility = details?.Visibility ?? new Visibility(),
                KeepTogether = details?.KeepTogether ?? false,
            };
            d.TableRows.AddRange(ConvertTableRows(details?.TableRows ?? new Json.Design.TableRow[0]));
            d.Sorting.AddRange(ReportConverter.ConvertSorting(details?.SortExpressions ?? new Json.Design.SortExpression[0]));
            return d;
        }

        /// <summary>
        /// Null group entries still produce a group, with default visibility, empty header and
        /// footer and the same orphan defaults as the table.
        /// </summary>
        public static IEnumerable<TableGroup> ConvertTableGroups(Json.Design.TableGroup[] tableGroups) =>
            tableGroups.Select(a =>
            {
                var tg = new TableGroup
                {
                    Grouping = ReportConverter.ConvertGrouping(a?.Group),
                    Header = ConvertTableHeader(a?.Header),
                    Footer = ConvertTableFooter(a?.Footer),
                    Visibility = a?.Visibility ?? new Visibility(),
                    KeepTogether = a?.KeepTogether ?? false,
                    PreventOrphanedFooter = a?.PreventOrphanedFooter ?? ReportDefaults2.PreventOrphanedFooter,
                    PreventOrphanedHeader = a?.PreventOrphanedHeader ?? PreventOrphanedHeaderDesignTime,
                };
                tg.Sorting.AddRange(ReportConverter.ConvertSorting(a?.SortExpressions ?? new Json.Design.SortExpression[0]));
                return tg;
            });
    }
}
