/*
 * Converts tables in both directions between the page report model and the JSON design model. Each
 * direction has a Convert entry point. It copies the table's scalar settings, converts columns,
 * header, footer, details and groups through the matching helpers, and then passes both the new
 * and the source table to ReportConverter2 for the shared report item and data region settings.
 * Going to JSON, row cells are laid out on a fixed-width grid, and positions covered by a row or
 * column span hold null. Coming back, those nulls are dropped, absent JSON values get defaults,
 * and header, footer and details objects are always built.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.QuaveRen.Rdl.Json.Design;
    using GrapeCity.QuaveRen.Rdl.Tools;
    internal class ReportTableConverter
    {
        /// <summary>
        /// Builds the JSON table from a model table; header, footer and details come back null when
        /// the model part has no rows, so the JSON holds only sections with content.
        /// </summary>
        public static GrapeCity.QuaveRen.Rdl.Json.Design.Table Convert(GrapeCity.QuaveRen.PageReportModel.Table table)
        {
            var table2 = new GrapeCity.QuaveRen.Rdl.Json.Design.Table
            {
                FrozenRows = table.FrozenRows,
                FrozenColumns = table.FrozenColumns,
                DetailDataElementName = table.DetailDataElementName,
                DetailDataCollectionName = table.DetailDataCollectionName,
                DetailDataElementOutput = table.DetailDataElementOutput,
                FillPage = table.FillPage,
                RepeatToFill = table.RepeatToFill,
                PreventOrphanedFooter = table.PreventOrphanedFooter,
                OverflowName = table.OverflowName,
                FixedWidth = table.FixedWidth,
                FixedHeight = table.FixedHeight,
                TableColumns = ConvertTableColumns(table.TableColumns).ToArray(),
                Header = ConvertTableHeader(table.Header),
                Footer = ConvertTableFooter(table.Footer),
                Details = ConvertTableDetails(table.Details),
                TableGroups = ConvertTableGroups(table.TableGroups).ToArray()
            };
            // Runs after the table-specific properties are set, handing ReportConverter2 both the
            // new and the source table so the remaining common settings land on the same object
            // that is returned.
            ReportConverter2.ConvertReportItem(table2, table);
            ReportConverter2.ConvertDataRegion(table2, table);
            return table2;
        }

        public static IEnumerable<GrapeCity.QuaveRen.Rdl.Json.Design.TableColumn> ConvertTableColumns(TableColumnCollection tableColumns)
        {
            // Lazy projection, materialised by the caller's ToArray; each model column maps to one
            // JSON column with the same width, visibility and fixed-header flag.
            return tableColumns.Select(tableColumn => new GrapeCity.QuaveRen.Rdl.Json.Design.TableColumn
            {
                Width = tableColumn.Width,
                Visibility = tableColumn.Visibility,
                FixedHeader = tableColumn.FixedHeader
            });
        }

        /// <summary>
        /// Lays every row onto a grid whose width is the summed ColSpan of the first row, so each
        /// output row has the same number of slots and a slot covered by another cell's span is
        /// null. Example: first row A (ColSpan 2, RowSpan 2) and B (ColSpan 1) gives width 3; row 0
        /// becomes [A, null, B], and a second row holding only C becomes [null, null, C] because A
        /// already cleared its first two slots.
        /// </summary>
        public static IEnumerable<GrapeCity.QuaveRen.Rdl.Json.Design.TableRow> ConvertTableRows(TableRowCollection tableRows)
        {
            // With no rows there is no first row to size the grid from, so an empty sequence is
            // returned before indexing row 0.
            if (tableRows.Count == 0)
            {
                return Enumerable.Empty<GrapeCity.QuaveRen.Rdl.Json.Design.TableRow>();
            }

            var totalCellsCount = tableRows[0].TableCells.Sum(cell => cell.ColSpan);
            // Every slot starts as an empty cell object; nulls are written only over the slots
            // that some span covers.
            var allRowsCells = new GrapeCity.QuaveRen.Rdl.Json.Design.TableCell[tableRows.Count][];
            for (var rowIndex = 0; rowIndex < allRowsCells.Length; rowIndex++)
            {
                allRowsCells[rowIndex] = new GrapeCity.QuaveRen.Rdl.Json.Design.TableCell[totalCellsCount];

                for (var cellIndex = 0; cellIndex < allRowsCells[rowIndex].Length; cellIndex++)
                {
                    allRowsCells[rowIndex][cellIndex] = new GrapeCity.QuaveRen.Rdl.Json.Design.TableCell();
                }
            }

            // The projection is lazy and shares allRowsCells: each row clears slots in the rows
            // below it, so rows must be visited once and in order, which the callers do with
            // ToArray.
            return tableRows.Select((tableRow, rowIndex) =>
            {
                var rowCells = allRowsCells[rowIndex];
                var baseCellIndex = 0;
                tableRow.TableCells.ForEach(tableCell =>
                {
                    // A source cell goes into the first non-null slot at or after the end of the
                    // previous cell, which skips slots already cleared by row spans coming down
                    // from earlier rows.
                    var cellIndex = Array.FindIndex(rowCells, baseCellIndex, cell => cell != null);
                    // When no free slot remains in the row, this source cell is not placed, and
                    // neither is any later cell in the row.
                    if (cellIndex == -1)
                    {
                        return;
                    }

                    // Moving the search start past the whole span keeps the next cell from landing
                    // inside this one.
                    baseCellIndex = cellIndex + tableCell.ColSpan;

                    var cell = rowCells[cellIndex];
                    // Only the first report item of a model cell is kept; a cell without items
                    // gets a null Item.
                    cell.Item = tableCell.ReportItems.Count > 0 ? tableCell.ReportItems[0] : null;
                    rowCells[cellIndex].RowSpan = tableCell.RowSpan;
                    rowCells[cellIndex].ColSpan = tableCell.ColSpan;
                    rowCells[cellIndex].AutoMergeMode = tableCell.AutoMergeMode;

                    // For each column the cell spans, this clears the slot to its right in this
                    // row, leaving its own slot at c = 0. It also clears the same column in the
                    // RowSpan - 1 rows below.
                    for (var c = 0; c < tableCell.ColSpan; c++)
                    {
                        if (c > 0)
                        {
                            rowCells[cellIndex + c] = null;
                        }

                        for (var r = 1; r < rowCells[cellIndex].RowSpan; r++)
                        {
                            allRowsCells[rowIndex + r][cellIndex + c] = null;
                        }
                    }
                });

                return new GrapeCity.QuaveRen.Rdl.Json.Design.TableRow()
                {
                    Height = tableRow.Height,
                    Visibility = tableRow.Visibility,
                    TableCells = allRowsCells[rowIndex]
                };
            });
        }

        /// <summary>
        /// Gives null both for a null header and for one with no rows, since the property pattern
        /// does not match a null object or a null row collection.
        /// </summary>
        public static TableHeader ConvertTableHeader(Header header)
        {
            return header switch
            {
                { TableRows.Count: > 0 } => new TableHeader
                {
                    FixedHeader = header.FixedHeader,
                    TableRows = ConvertTableRows(header.TableRows).ToArray(),
                    RepeatOnNewPage = header.RepeatOnNewPage
                },
                _ => null
            };
        }

        /// <summary>
        /// Same rule as the header: null unless the footer has at least one row.
        /// </summary>
        public static TableFooter ConvertTableFooter(Footer footer)
        {
            return footer switch
            {
                { TableRows.Count: > 0 } => new TableFooter
                {
                    PrintAtBottom = footer.PrintAtBottom,
                    TableRows = ConvertTableRows(footer.TableRows).ToArray(),
                    RepeatOnNewPage = footer.RepeatOnNewPage
                },
                _ => null
            };
        }

        /// <summary>
        /// Null unless the details have rows; grouping and sorting are converted by
        /// ReportConverter2.
        /// </summary>
        public static TableDetails ConvertTableDetails(Details details)
        {
            return details switch
            {
                { TableRows.Count: > 0 } => new TableDetails
                {
                    TableRows = ConvertTableRows(details.TableRows).ToArray(),
                    Group = ReportConverter2.ConvertGrouping(details.Grouping),
                    SortExpressions = ReportConverter2.ConvertSorting(details.Sorting),
                    Visibility = details.Visibility,
                    KeepTogether = details.KeepTogether
                },
                _ => null
            };
        }

        /// <summary>
        /// Each group's header and footer follow the same null-when-empty rule, so a group without
        /// header rows carries a null Header.
        /// </summary>
        public static IEnumerable<GrapeCity.QuaveRen.Rdl.Json.Design.TableGroup> ConvertTableGroups(TableGroupCollection tableGroups)
        {
            return tableGroups.Select(tableGroup => new GrapeCity.QuaveRen.Rdl.Json.Design.TableGroup
            {
                Group = ReportConverter2.ConvertGrouping(tableGroup.Grouping),
                SortExpressions = ReportConverter2.ConvertSorting(tableGroup.Sorting),
                Header = ConvertTableHeader(tableGroup.Header),
                Footer = ConvertTableFooter(tableGroup.Footer),
                Visibility = tableGroup.Visibility,
                KeepTogether = tableGroup.KeepTogether,
                PreventOrphanedFooter = tableGroup.PreventOrphanedFooter
            });
        }

        /// <summary>
        /// Converts the table.
        /// </summary>
        /// <param name="table">The table.</param>
        public static GrapeCity.QuaveRen.PageReportModel.Table Convert(GrapeCity.QuaveRen.Rdl.Json.Design.Table table)
        {
            // Missing JSON values fall back to zero, empty strings, false or DefaultValues3. A
            // zero FixedWidth or FixedHeight is not copied; it is replaced by the Length converted
            // from a null string.
            var table2 = new GrapeCity.QuaveRen.PageReportModel.Table
            {
                FrozenRows = table.FrozenRows ?? 0,
                FrozenColumns = (table.FrozenColumns ?? 0),
                DetailDataElementName = table.DetailDataElementName ?? string.Empty,
                DetailDataCollectionName =
                    table.DetailDataCollectionName ?? string.Empty,
                DetailDataElementOutput = (table.DetailDataElementOutput ?? DefaultValues3.DataElementOutput),
                FillPage = table.FillPage ?? DefaultValues3.FillPage,
                RepeatToFill = table.RepeatToFill ?? false,
                PreventOrphanedFooter =
                    table.PreventOrphanedFooter ?? DefaultValues3.PreventOrphanedFooter,
                OverflowName = table.OverflowName ?? string.Empty,
                FixedWidth = table.FixedWidth.IsZero ? (Length)(string)null : table.FixedWidth,
                FixedHeight = table.FixedHeight.IsZero ? (Length)(string)null : table.FixedHeight,
                Header = ConvertTableHeader(table.Header),
                Footer = ConvertTableFooter(table.Footer),
                Details = ConvertTableDetails(table.Details)
            };
            // Columns and groups are appended to the collections the new table already holds; a
            // missing array is treated as empty, so no columns or groups are added.
            table2.TableColumns.AddRange(ConvertTableColumns(table.TableColumns ?? Array.Empty<GrapeCity.QuaveRen.Rdl.Json.Design.TableColumn>()));
            table2.TableGroups.AddRange(ConvertTableGroups(table.TableGroups ?? Array.Empty<GrapeCity.QuaveRen.Rdl.Json.Design.TableGroup>()));
            // The same call order as the forward direction: table-specific properties first, then
            // the shared settings.
            ReportConverter2.ConvertReportItem(table2, table);
            ReportConverter2.ConvertDataRegion(table2, table);
            return table2;
        }

        public static IEnumerable<GrapeCity.QuaveRen.PageReportModel.TableColumn> ConvertTableColumns(GrapeCity.QuaveRen.Rdl.Json.Design.TableColumn[] tableColumns)
        {
            // A null entry in the array still yields a column, with zero width, a new Visibility
            // and the default FixedHeader.
            return tableColumns.Select(tableColumn => new GrapeCity.QuaveRen.PageReportModel.TableColumn
            {
                Width = tableColumn?.Width ?? GrapeCity.QuaveRen.PageReportModel.Length.Zero,
                Visibility = tableColumn?.Visibility ?? new GrapeCity.QuaveRen.PageReportModel.Visibility(),
                FixedHeader = tableColumn?.FixedHeader ?? DefaultValues3.FixedHeader
            });
        }

        public static IEnumerable<GrapeCity.QuaveRen.PageReportModel.TableCell> ConvertTableCells(GrapeCity.QuaveRen.Rdl.Json.Design.TableCell[] tableCells)
        {
            // Null slots are the positions the forward conversion cleared under a span, so
            // dropping them leaves one entry per actual cell; a missing RowSpan or ColSpan means
            // 1.
            return tableCells.Where(x => x != null)
                .Select(tableCell =>
                {
                    var tableCell2 = new GrapeCity.QuaveRen.PageReportModel.TableCell
                    {
                        RowSpan = tableCell.RowSpan ?? 1,
                        ColSpan = tableCell.ColSpan ?? 1,
                        AutoMergeMode = tableCell.AutoMergeMode.GetValueOrDefault()
                    };
                    // A null Item leaves ReportItems empty, the counterpart of the forward
                    // direction writing null for a cell with no items.
                    if (tableCell.Item != null)
                    {
                        tableCell2.ReportItems.Add(tableCell.Item);
                    }
                    return tableCell2;
                });
        }

        public static IEnumerable<GrapeCity.QuaveRen.PageReportModel.TableRow> ConvertTableRows(GrapeCity.QuaveRen.Rdl.Json.Design.TableRow[] tableRows)
        {
            // A null row still becomes a row, with zero height, a new Visibility and no cells.
            return tableRows.Select(tableRow =>
            {
                var tableRow2 = new GrapeCity.QuaveRen.PageReportModel.TableRow
                {
                    Height = tableRow?.Height ?? GrapeCity.QuaveRen.PageReportModel.Length.Zero,
                    Visibility = tableRow?.Visibility ?? new GrapeCity.QuaveRen.PageReportModel.Visibility()
                };
                tableRow2.TableCells.AddRange(ConvertTableCells(tableRow?.TableCells ?? Array.Empty<GrapeCity.QuaveRen.Rdl.Json.Design.TableCell>()));
                return tableRow2;
            });
        }

        /// <summary>
        /// Unlike the forward direction, this always returns a Header; a null input gives one with
        /// the default FixedHeader, RepeatOnNewPage false and no rows.
        /// </summary>
        public static Header ConvertTableHeader(GrapeCity.QuaveRen.Rdl.Json.Design.TableHeader header)
        {
            var header2 = new GrapeCity.QuaveRen.PageReportModel.Header
            {
                FixedHeader = header?.FixedHeader ?? DefaultValues3.FixedHeader,
                RepeatOnNewPage = header?.RepeatOnNewPage ?? false
            };
            header2.TableRows.AddRange(ConvertTableRows(header?.TableRows ?? Array.Empty<GrapeCity.QuaveRen.Rdl.Json.Design.TableRow>()));
            return header2;
        }

        /// <summary>
        /// Always returns a Footer; a null input gives the default PrintAtBottom, RepeatOnNewPage
        /// false and no rows.
        /// </summary>
        public static Footer ConvertTableFooter(GrapeCity.QuaveRen.Rdl.Json.Design.TableFooter footer)
        {
            var footer2 = new GrapeCity.QuaveRen.PageReportModel.Footer
            {
                PrintAtBottom = footer?.PrintAtBottom ?? DefaultValues3.PrintAtBottom,
                RepeatOnNewPage = footer?.RepeatOnNewPage ?? false
            };
            footer2.TableRows.AddRange(ConvertTableRows(footer?.TableRows ?? Array.Empty<GrapeCity.QuaveRen.Rdl.Json.Design.TableRow>()));
            return footer2;
        }

        public static Details ConvertTableDetails(
            GrapeCity.QuaveRen.Rdl.Json.Design.TableDetails details)
        {
            // A null input still gives a Details: its grouping is whatever ConvertGrouping returns
            // for null, with a new Visibility, KeepTogether false, and no rows or sorting.
            var details2 = new GrapeCity.QuaveRen.PageReportModel.Details
            {
                Grouping = ReportConverter2.ConvertGrouping(details?.Group),
                Visibility = (details?.Visibility ?? new GrapeCity.QuaveRen.PageReportModel.Visibility()),
                KeepTogether = details?.KeepTogether ?? false
            };
            details2.TableRows.AddRange(ConvertTableRows(details?.TableRows ?? Array.Empty<GrapeCity.QuaveRen.Rdl.Json.Design.TableRow>()));
            details2.Sorting.AddRange(ReportConverter2.ConvertSorting(details?.SortExpressions ?? Array.Empty<GrapeCity.QuaveRen.Rdl.Json.Design.SortExpression>()));
            return details2;
        }

        public static IEnumerable<GrapeCity.QuaveRen.PageReportModel.TableGroup> ConvertTableGroups(
            GrapeCity.QuaveRen.Rdl.Json.Design.TableGroup[] tableGroups)
        {
            // Each entry, even a null one, yields a group with defaults; its header and footer are
            // always created, because those converters accept null.
            return tableGroups.Select(tableGroup =>
            {
                var tableGroup2 = new GrapeCity.QuaveRen.PageReportModel.TableGroup
                {
                    Grouping = ReportConverter2.ConvertGrouping(tableGroup?.Group),
                    Header = ConvertTableHeader(tableGroup?.Header),
                    Footer = ConvertTableFooter(tableGroup?.Footer),
                    Visibility = tableGroup?.Visibility ?? new GrapeCity.QuaveRen.PageReportModel.Visibility(),
                    KeepTogether = tableGroup?.KeepTogether ?? false,
                    PreventOrphanedFooter = tableGroup?.PreventOrphanedFooter ?? DefaultValues3.PreventOrphanedFooter
                };
                tableGroup2.Sorting.AddRange(ReportConverter2.ConvertSorting(tableGroup?.SortExpressions ?? Array.Empty<GrapeCity.QuaveRen.Rdl.Json.Design.SortExpression>()));
                return tableGroup2;
            });
        }
    }
}
