/*
 * Lays out a pivot table on its worksheet from the cache records. Rebuild clears the old area,
 * sizes the label blocks, builds a node tree per axis from the visible records, filters and sorts
 * it by value, and flattens both trees into item lists. It then computes each data cell, writes
 * page fields, labels and values, and applies number formats. Each cell value aggregates the
 * records its row item and column item share. Show-values-as calculations, calculated fields and
 * calculated items are layered on that aggregate using caches that live for one rebuild. Other
 * members map cells to axis items for GETPIVOTDATA formulas, cell lookup and drill-down filters.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Resources;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Most properties read or write members of the owning table directly, so layout sizes set
    /// during a rebuild stay on the table. The fields hold the computed value grid, the two axis
    /// trees and the caches used while computing them.
    /// </summary>
    internal class PivotLayoutBuilder
    {
        /// <summary>
        /// Owning table; every layout size, field list and item list is read from it or stored on
        /// it.
        /// </summary>
        private readonly PivotTable2 pivotTable;

        /// <summary>
        /// Computed data-cell values, indexed [row item, column item] in RowAxisItems and
        /// ColumnAxisItems order. Null cells are skipped when written, and the whole grid is null
        /// when there are no data fields.
        /// </summary>
        public object[,] CellValues;

        /// <summary>
        /// Per-cell scratch grid for show-values-as calculations, created at the start of
        /// CalculateValues and dropped at its end. It holds parent totals, base items and per-row,
        /// per-column and grand totals so that neighbouring cells reuse them instead of aggregating
        /// again.
        /// </summary>
        private ValueGrid valueCache;

        /// <summary>
        /// Totals for cells whose row or column path runs through a calculated item.
        /// CollectCalculatedItemTotals and CollectCalculatedItemCrossTotals gather them before
        /// CalculateValues folds them into cell values.
        /// </summary>
        private List<ItemPair> calculatedTotals;

        /// <summary>
        /// Row and column axis trees from CreateAxisLayout; they are filtered and sorted in place
        /// before BuildRows flattens them into RowAxisItems and ColumnAxisItems.
        /// </summary>
        public PivotLayout RowAxis;

        public PivotLayout ColumnAxis;

        /// <summary>
        /// Records under the row axis root. It is set only while ApplyValueFilters filters the
        /// column axis, so column value filters measure only the records the row axis kept. It is
        /// null the rest of the time, which Intersect treats as no restriction.
        /// </summary>
        private List<int> rowRootIndices;

        /// <summary>
        /// Cache of visible record indexes, filled lazily by GetHiddenItemIndexes. It is reset to
        /// null at the end of CalculateValues and of Rebuild, so the next pass recomputes it.
        /// </summary>
        private List<int> visibleRecords;

        /// <summary>
        /// Base item value that makes FindBaseItem pick the previous aligned item instead of
        /// looking an item up by index.
        /// </summary>
        private readonly int previousItemMarker = 1048828;

        /// <summary>
        /// Base item value that makes FindBaseItem pick the next aligned item instead of looking an
        /// item up by index.
        /// </summary>
        private readonly int nextItemMarker = 1048829;

        /// <summary>
        /// Only stores the table; nothing is computed until Rebuild runs.
        /// </summary>
        public PivotLayoutBuilder(PivotTable2 table)
        {
            pivotTable = table;
        }

        public Worksheet4 Sheet => pivotTable.Sheet;

        public PivotCache2 Cache => pivotTable.CacheDefinition;

        /// <summary>
        /// Label rows above the column items, stored in the table's TopLeftWidth.
        /// UpdateLayoutDimensions sets it to 1, or to 0 when the only column field is the values
        /// pseudo-field and ShowColumnTotals is set.
        /// </summary>
        public int ColumnLabelRows
        {
            get
            {
                return pivotTable.TopLeftWidth;
            }

            set
            {
                pivotTable.TopLeftWidth = value;
            }
        }

        /// <summary>
        /// Rows between OriginRow and the first data row, stored in RowLabelWidth.
        /// UpdateLayoutDimensions sets it to ColumnLabelRows plus one per column field, and the
        /// row-label headers go on the row just above the data.
        /// </summary>
        public int DataOffsetRows
        {
            get
            {
                return pivotTable.RowLabelWidth;
            }

            set
            {
                pivotTable.RowLabelWidth = value;
            }
        }

        /// <summary>
        /// Number of sheet columns used by row labels, stored in ColLabelHeight. It is one more
        /// than the last value in RowIndentLevels.
        /// </summary>
        public int RowLabelColumns
        {
            get
            {
                return pivotTable.ColLabelHeight;
            }

            set
            {
                pivotTable.ColLabelHeight = value;
            }
        }

        /// <summary>
        /// Rows of the page-field block that WritePageFields writes above OriginRow.
        /// </summary>
        public int RowBlockCount
        {
            get
            {
                return pivotTable.RowLevelCount;
            }

            set
            {
                pivotTable.RowLevelCount = value;
            }
        }

        /// <summary>
        /// Columns of the page-field block; each block column takes three sheet columns.
        /// </summary>
        public int ColumnBlockCount
        {
            get
            {
                return pivotTable.ColLevelCount;
            }

            set
            {
                pivotTable.ColLevelCount = value;
            }
        }

        public bool ShowColumnTotals => pivotTable.PrintTitles;

        public bool ShowRowTotals => pivotTable.EnableSort;

        public List<PivotField2> PivotFields => pivotTable.PivotFields;

        public List<DataFieldModel> DataFields => pivotTable.DataFields;

        /// <summary>
        /// Page-field entries. Each entry's Primary indexes PivotFields, and a Tertiary of zero or
        /// more picks a single shown item.
        /// </summary>
        public List<CellLabel> DataCells => pivotTable.PageFilters;

        /// <summary>
        /// Field ids on the row axis in level order. The id -2 stands for the values pseudo-field,
        /// whose items are the data fields.
        /// </summary>
        public List<int> RowFieldIds => pivotTable.ColAxisFields;

        public List<int> ColumnFieldIds => pivotTable.RowAxisFields;

        public bool HasRowFieldTotals => pivotTable.MergeLabels;

        public bool HasColumnFieldTotals => pivotTable.DefaultExpand;

        /// <summary>
        /// Sheet column offset from OriginColumn for each row field; fields that share a compact
        /// column share a value. UpdateLayoutDimensions fills it.
        /// </summary>
        public List<int> RowIndentLevels
        {
            get
            {
                return pivotTable.RowItemIndexes;
            }

            set
            {
                pivotTable.RowItemIndexes = value;
            }
        }

        /// <summary>
        /// Flattened row items in display order, one per data row, built by BuildRows during
        /// Rebuild.
        /// </summary>
        public List<PivotFieldSettings> RowAxisItems
        {
            get
            {
                return pivotTable.RowItems;
            }

            set
            {
                pivotTable.RowItems = value;
            }
        }

        public List<PivotFieldSettings> ColumnAxisItems
        {
            get
            {
                return pivotTable.ColItems;
            }

            set
            {
                pivotTable.ColItems = value;
            }
        }

        /// <summary>
        /// First sheet row of the layout below the page fields; UpdateLayoutDimensions may move it
        /// down to make room for them.
        /// </summary>
        public int OriginRow
        {
            get
            {
                return pivotTable.StartCol;
            }

            set
            {
                pivotTable.StartCol = value;
            }
        }

        public int OriginColumn => pivotTable.StartRow;

        public int TotalRows => pivotTable.DataWidth;

        public int TotalColumns => pivotTable.DataHeight;

        /// <summary>
        /// Uses the localized resource when the stored caption equals either of the two literals
        /// below, so those captions follow the workbook culture while any other caption is kept as
        /// typed.
        /// </summary>
        public string GrandTotalCaption
        {
            get
            {
                if (pivotTable.NumberFormat == "Grand Total" || pivotTable.NumberFormat == "总计")
                {
                    return ResourceStrings.PivotGrandTotal(Culture);
                }

                return pivotTable.NumberFormat;
            }
        }

        public bool IsCompactLayout => pivotTable.ShowSubtotalsAtTop;

        public bool IsTabular => pivotTable.ShowAxisData;

        public CultureInfo Culture => Sheet.Workbook.Culture.cc;

        /// <summary>
        /// Resets the previous data area and the filter area on the sheet. Each area goes through
        /// AddRangeRegion, a style refresh and a format-change notice, and the filter area is also
        /// unmerged. Rebuild calls this once for the old areas and again after FilterArea and
        /// DataArea take the new bounds.
        /// </summary>
        public void ClearPivotArea()
        {
            CellRange4 filterArea;
            // An empty data area is skipped; the filter area is always processed.
            if (!pivotTable.DataArea.IsEmpty)
            {
                var dataArea = pivotTable.DataArea;
                pivotTable.Sheet.AddRangeRegion(dataArea.Row, dataArea.Column, dataArea.RowCount, dataArea.ColumnCount, true);
                pivotTable.Sheet.RefreshRangeStyles(new List<CellRange4> { dataArea });
                pivotTable.Sheet.NotifyFormatChanged(new List<CellRange4> { dataArea });
            }

            filterArea = pivotTable.FilterArea;
            pivotTable.Sheet.AddRangeRegion(filterArea.Row, filterArea.Column, filterArea.RowCount, filterArea.ColumnCount, true);
            pivotTable.Sheet.RefreshRangeStyles(new List<CellRange4> { filterArea });
            pivotTable.Sheet.NotifyFormatChanged(new List<CellRange4> { filterArea });
            pivotTable.Sheet.UnmergeCells(new[] { new CellRange4(filterArea.Row, filterArea.Column, filterArea.RowCount, filterArea.ColumnCount) });
        }

        /// <summary>
        /// Writes page fields, row labels, column labels, then values. Values run last, so the
        /// single data-field caption overwrites any label already written to its cell.
        /// </summary>
        private void RenderLayout()
        {
            WritePageFields();
            WriteRowLabels();
            WriteColumnLabels();
            WriteValues();
        }

        /// <summary>
        /// Public entry point that reapplies number formats without rebuilding the layout.
        /// </summary>
        public void ApplyFormatting()
        {
            ApplyNumberFormats();
        }

        /// <summary>
        /// Assigns number formats to the cells each axis field and each data field covers. Data
        /// fields without an explicit format id are left as written.
        /// </summary>
        private void ApplyNumberFormats()
        {
            foreach (var field in PivotFields)
            {
                if (field.Axis == PivotFieldAxis.AxisCol || field.Axis == PivotFieldAxis.AxisRow)
                {
                    foreach (var range in field.GetCellRange().EnumerateRegions())
                    {
                        // A field format id of -1 falls back to the GroupLevel of the matching
                        // cache field; the id is then passed to SetRangeSize for each region.
                        var formatId = field.NumberFormatId == -1 ? Cache.Fields[field.FieldIndex].GroupLevel : field.NumberFormatId;
                        ((IWorksheetRange)Sheet.CellValues).SetRangeSize(range, formatId);
                    }
                }
            }

            for (var index = 0; index < DataFields.Count; index++)
            {
                var dataField = DataFields[index];
                if (dataField.NumberFormatId != -1)
                {
                    foreach (var range in dataField.GetCellRange(index).EnumerateRegions())
                    {
                        ((IWorksheetRange)Sheet.CellValues).SetRangeSize(range, dataField.NumberFormatId);
                    }
                }
            }
        }

        /// <summary>
        /// Writes page fields as caption and value pairs in a RowBlockCount by ColumnBlockCount
        /// grid that ends one row above OriginRow. Block columns are three sheet columns apart, so
        /// each pair leaves one empty column after it.
        /// </summary>
        private void WritePageFields()
        {
            var rowCount = RowBlockCount;
            var columnCount = ColumnBlockCount;
            // Leaves one blank row between the block and OriginRow; e.g. OriginRow 5 with 3 block
            // rows starts at row 1 and fills rows 1 to 3.
            var firstRow = OriginRow - (rowCount + 1);
            for (var rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                for (var columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                    var cellIndex = 0;
                    // CompactRows fills the grid row by row, otherwise column by column. With 5
                    // fields in 2 rows by 3 columns, cell (1,0) gets field 3 row-wise, and cell
                    // (0,1) gets field 2 column-wise.
                    if (pivotTable.CompactRows)
                    {
                        cellIndex = (rowIndex * columnCount) + columnIndex;
                    }
                    else
                    {
                        cellIndex = (columnIndex * rowCount) + rowIndex;
                    }

                    // Grid slots past the last page field stay empty.
                    if (cellIndex < DataCells.Count)
                    {
                        var row = firstRow + rowIndex;
                        var column = OriginColumn + (columnIndex * 3);
                        var cell = DataCells[cellIndex];
                        var caption = PivotFields[cell.Primary].CustomName;
                        Sheet.SetText(row, column, caption, true, false);
                        var field = PivotFields[cell.Primary];
                        // Shows (All) when neither field.Items has entries nor a single item is
                        // chosen.
                        var text = "(All)";
                        if (field.Items.Count > 0 || cell.Tertiary >= 0)
                        {
                            // A Tertiary of zero or more names one chosen item, which is shown by
                            // its cache value.
                            if (cell.Tertiary >= 0)
                            {
                                text = Cache.Fields[cell.Primary].Items[field.ItemCollection[cell.Tertiary].Index].Value.ToString();
                            }
                            else
                            {
                                // visibleCount is ItemCollection.Count minus Items.Count minus
                                // one; e.g. 6 entries and 3 in Items give 2, so the cell reads
                                // (Multiple Items). A result of 0 or less keeps (All).
                                var visibleCount = (field.ItemCollection.Count - field.Items.Count) - 1;
                                if (visibleCount == 1)
                                {
                                    PivotItem3 selectedItem = null;
                                    foreach (var item in field.ItemCollection)
                                    {
                                        // GetHiddenItemIndexes treats items with Selected set as
                                        // hidden, so the first unselected item is the one shown.
                                        if (!item.Selected)
                                        {
                                            selectedItem = item;
                                            break;
                                        }
                                    }

                                    if (selectedItem != null)
                                    {
                                        text = Cache.Fields[cell.Primary].Items[selectedItem.Index].Value.ToString();
                                    }
                                }
                                else if (visibleCount > 1)
                                {
                                    text = "(Multiple Items)";
                                }
                            }
                        }

                        // The value cell sits right of the caption cell.
                        Sheet.SetText(row, column + 1, text, true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the display value of an axis item. For the values pseudo-field it returns a data
        /// field name, otherwise the custom label when one is set, else the cache item value, which
        /// may be null for a blank item.
        /// </summary>
        private object GetItemValue(int fieldId, int itemIndex)
        {
            if (fieldId == -2)
            {
                return DataFields[itemIndex].Name;
            }

            // A non-null Label overrides the cache value.
            if (PivotFields[fieldId].ItemCollection[itemIndex].Label != null)
            {
                return PivotFields[fieldId].ItemCollection[itemIndex].Label;
            }

            // ItemCollection entries point into the cache field's item list through Index.
            var fieldIndex = PivotFields[fieldId].FieldIndex;
            var cacheItemIndex = PivotFields[fieldId].ItemCollection[itemIndex].Index;
            return Cache.Fields[fieldIndex].Items[cacheItemIndex].Value;
        }

        /// <summary>
        /// Writes the row-label header row, then one label row per row item, with text chosen by
        /// the item's Placement: field items, grand total, item total, function subtotal or blank.
        /// Outer labels of fields that repeat labels are written again on inner rows. When
        /// ShowFieldNames is set and canMerge holds, label cells are also centered across the rows
        /// or columns they cover.
        /// </summary>
        private void WriteRowLabels()
        {
            // canMerge ends false if any row field has ColumnTotalsEnabled, or if the values
            // pseudo-field is on rows while MergeLabels is set. noTotalsRowFields ends false if
            // any row field has ShowTotalsRow.
            var canMerge = true;
            var noTotalsRowFields = true;
            var format = new CellFormat3();
            if (pivotTable.ShowFieldNames)
            {
                format.Alignment = new CellAlignment2();
                format.Alignment.HorizontalAlign = HorizontalAlignment.Center;
                format.Alignment.AppliedFlags = CellAlignmentParts.HAlignment;
                format.ResetDefaults();
            }

            if (RowFieldIds.Count > 0)
            {
                for (var index = 0; index < RowFieldIds.Count; index++)
                {
                    if (RowFieldIds[index] == -2)
                    {
                        if (pivotTable.MergeLabels)
                        {
                            canMerge = false;
                        }
                    }
                    else
                    {
                        if (PivotFields[RowFieldIds[index]].ColumnTotalsEnabled)
                        {
                            canMerge = false;
                        }

                        if (PivotFields[RowFieldIds[index]].ShowTotalsRow)
                        {
                            noTotalsRowFields = false;
                        }
                    }
                }

                // Writes one header per distinct indent level, since RowIndentLevels repeats the
                // same value for fields sharing a compact column.
                var currentLevel = -1;
                for (var index = 0; index < RowFieldIds.Count; index++)
                {
                    if (currentLevel != RowIndentLevels[index])
                    {
                        currentLevel = RowIndentLevels[index];
                        string header = null;
                        // The first column's header uses SubtotalCaption, or the localized
                        // row-labels text, when some field shows a totals row. Other headers use
                        // the values text for -2 or the field's custom name.
                        if (currentLevel == 0 && !noTotalsRowFields)
                        {
                            if (pivotTable.SubtotalCaption != null)
                            {
                                header = pivotTable.SubtotalCaption;
                            }
                            else
                            {
                                header = ResourceStrings.PivotRowLabels(Culture);
                            }
                        }
                        else if (RowFieldIds[index] == -2)
                        {
                            header = ResourceStrings.PivotValues(Culture);
                        }
                        else
                        {
                            header = PivotFields[RowFieldIds[index]].CustomName;
                        }

                        // Without ShowFieldNames, left alignment is added at the first compact
                        // field. It then stays on every later header, since format.Alignment
                        // remains set once assigned.
                        if (format.Alignment == null && IsCompactField(index))
                        {
                            format.Alignment = new CellAlignment2();
                            format.Alignment.HorizontalAlign = HorizontalAlignment.Left;
                            format.Alignment.AppliedFlags = CellAlignmentParts.HAlignment;
                            format.ResetDefaults();
                        }

                        // Headers sit on the row just above the first data row, in the column of
                        // their indent level.
                        SetCell(OriginRow + DataOffsetRows - 1, OriginColumn + currentLevel, header, format);
                    }
                }
            }

            // A fresh format for item labels: centered, vertically centered and wrapped only when
            // labels may merge.
            format = new CellFormat3();
            if (pivotTable.ShowFieldNames & canMerge)
            {
                format.Alignment = new CellAlignment2();
                format.Alignment.HorizontalAlign = HorizontalAlignment.Center;
                format.Alignment.VerticalAlign = VerticalAlignment.Center;
                format.Alignment.WrapText = true;
                format.Alignment.AppliedFlags = CellAlignmentParts.HAlignment | CellAlignmentParts.VAlignment | CellAlignmentParts.WrapText;
                format.ResetDefaults();
            }

            // Holds the last label written at each level for fields that have ShowSubtotalsInline
            // without both ColumnTotalsEnabled and ShowTotalsRow. Later rows whose items start
            // deeper write these labels again.
            var repeatedLabels = new object[RowFieldIds.Count];
            var firstRow = OriginRow + DataOffsetRows;
            for (var rowIndex = 0; rowIndex < RowAxisItems.Count; rowIndex++)
            {
                var firstColumn = OriginColumn;
                // Index rows carry item labels for levels Position onward, one per entry of
                // ItemIndexes.
                if (RowAxisItems[rowIndex].Placement == PivotSubtotalType.Index)
                {
                    // Outer levels are not part of this row's items, so their remembered labels
                    // are written again here.
                    for (var level = 0; level < RowAxisItems[rowIndex].Position; level++)
                    {
                        if (repeatedLabels[level] != null)
                        {
                            var labelColumn = firstColumn + RowIndentLevels[level];
                            SetCell(firstRow + rowIndex, labelColumn, repeatedLabels[level], format);
                        }
                    }

                    for (var itemIndex = 0; itemIndex < RowAxisItems[rowIndex].ItemIndexes.Count; itemIndex++)
                    {
                        // Each entry of ItemIndexes belongs to the level after the previous one,
                        // starting at Position.
                        var level = RowAxisItems[rowIndex].Position + itemIndex;
                        var fieldId = RowFieldIds[level];
                        if (format.Alignment == null && IsCompactField(level))
                        {
                            format.Alignment = new CellAlignment2();
                            format.Alignment.HorizontalAlign = HorizontalAlignment.Left;
                            format.Alignment.AppliedFlags = CellAlignmentParts.HAlignment;
                            format.ResetDefaults();
                        }

                        var itemPosition = RowAxisItems[rowIndex].ItemIndexes[itemIndex];
                        object label = null;
                        // An item position of 1048832 leaves the label null, so the cell is
                        // written empty. A null item value reads as the localized blank text.
                        if (itemPosition != 1048832)
                        {
                            label = GetItemValue(fieldId, itemPosition);
                            if (label == null)
                            {
                                label = ResourceStrings.PivotBlank(Culture);
                            }
                        }

                        var column = firstColumn + RowIndentLevels[level];
                        var cellFormat = format == null ? null : format.Clone();
                        // Only the first label of the row gets an indent, taken from GetIndent for
                        // its level.
                        if (itemIndex == 0)
                        {
                            var indent = GetIndent(level);
                            if (indent > 0)
                            {
                                if (cellFormat == null)
                                {
                                    cellFormat = new CellFormat3();
                                    cellFormat.Alignment = new CellAlignment2();
                                }

                                cellFormat.Alignment.IndentLevel = indent;
                                cellFormat.Alignment.AppliedFlags |= CellAlignmentParts.Indent;
                                cellFormat.ResetDefaults();
                            }
                        }

                        SetCell(firstRow + rowIndex, column, label, cellFormat);
                        // fieldId -2 is the values pseudo-field, which is never remembered for
                        // repeating.
                        if (fieldId >= 0)
                        {
                            var field = PivotFields[fieldId];
                            if (field.ShowSubtotalsInline)
                            {
                                if (!field.ColumnTotalsEnabled || !field.ShowTotalsRow)
                                {
                                    repeatedLabels[level] = label;
                                }
                            }
                        }

                        // Merges the label down to the row before the next item at this level or
                        // above. E.g. at row 2, level 0, with the next Position 0 item at row 5,
                        // rows 2 to 4 are centered together.
                        if (pivotTable.ShowFieldNames & canMerge)
                        {
                            // Defaults to the end of the list, so the last group spans to the
                            // final row item.
                            var nextRow = RowAxisItems.Count;
                            int span;
                            for (var next = rowIndex + 1; next < RowAxisItems.Count; next++)
                            {
                                if (RowAxisItems[next].Position <= level)
                                {
                                    nextRow = next;
                                    break;
                                }
                            }

                            span = nextRow - rowIndex;
                            if (span > 1)
                            {
                                pivotTable.Sheet.CenterCell(new CellRange4(firstRow + rowIndex, column, span, 1));
                            }
                        }
                    }
                }
                else if (RowAxisItems[rowIndex].Placement == PivotSubtotalType.Grand)
                {
                    // Grand total rows show a per-data-field caption when LevelIndex names a data
                    // field, else the table caption, centered across all row-label columns.
                    pivotTable.Sheet.SetText(firstRow + rowIndex, firstColumn, GetGrandTotalCaption(RowAxisItems[rowIndex].LevelIndex), true, false);
                    if (pivotTable.ShowFieldNames & canMerge)
                    {
                        pivotTable.Sheet.CenterCell(new CellRange4(firstRow + rowIndex, firstColumn, 1, OriginColumn + RowLabelColumns - firstColumn));
                    }
                }
                else if (RowAxisItems[rowIndex].Placement == PivotSubtotalType.Default)
                {
                    // Default subtotals read as the item followed by Total, with the data field
                    // name added when LevelIndex names one and the item's level comes before the
                    // values pseudo-field. With no -2 on rows, IndexOfDataField returns -1, so the
                    // plain form is used.
                    var fieldId = RowFieldIds[RowAxisItems[rowIndex].Position];
                    var itemPosition = RowAxisItems[rowIndex].ItemIndexes[0];
                    var value = GetItemValue(fieldId, itemPosition);
                    string text = null;
                    if (RowAxisItems[rowIndex].LevelIndex >= 0 && RowAxisItems[rowIndex].Position < IndexOfDataField(RowFieldIds))
                    {
                        var dataFieldName = DataFields[RowAxisItems[rowIndex].LevelIndex].Name;
                        text = string.Format(CultureInfo.InvariantCulture, ResourceStrings.PivotItemDataFieldName(Culture), FormatItemText(value), dataFieldName);
                    }
                    else
                    {
                        text = string.Format(CultureInfo.InvariantCulture, ResourceStrings.PivotItemTotal(Culture), FormatItemText(value));
                    }

                    var column = firstColumn + RowIndentLevels[RowAxisItems[rowIndex].Position];
                    var cellFormat = format == null ? null : format.Clone();
                    var indent = GetIndent(RowAxisItems[rowIndex].Position);
                    if (indent > 0)
                    {
                        if (cellFormat == null)
                        {
                            cellFormat = new CellFormat3();
                            cellFormat.Alignment = new CellAlignment2();
                        }

                        cellFormat.Alignment.IndentLevel = indent;
                        cellFormat.Alignment.AppliedFlags |= CellAlignmentParts.Indent;
                        cellFormat.ResetDefaults();
                    }

                    SetCell(firstRow + rowIndex, column, text, cellFormat);
                    // Outer-level labels are repeated on the subtotal row under the same
                    // conditions used to remember them.
                    for (var level = 0; level < RowAxisItems[rowIndex].Position; level++)
                    {
                        if (RowFieldIds[level] >= 0)
                        {
                            var field = PivotFields[RowFieldIds[level]];
                            if (field.ShowSubtotalsInline)
                            {
                                if (!field.ColumnTotalsEnabled || !field.ShowTotalsRow)
                                {
                                    Sheet.SetValue(firstRow + rowIndex, firstColumn + RowIndentLevels[level], repeatedLabels[level], false);
                                }
                            }
                        }
                    }

                    if (pivotTable.ShowFieldNames & canMerge)
                    {
                        // Centers the subtotal caption from its column to the right edge of the
                        // row-label block.
                        pivotTable.Sheet.CenterCell(new CellRange4(firstRow + rowIndex, column, 1, OriginColumn + RowLabelColumns - column));
                    }
                }
                else if (RowAxisItems[rowIndex].Placement == PivotSubtotalType.Blank)
                {
                    // Blank rows write nothing; they are only merged across the label columns.
                    if (pivotTable.ShowFieldNames & canMerge)
                    {
                        pivotTable.Sheet.CenterCell(new CellRange4(firstRow + rowIndex, firstColumn, 1, RowLabelColumns));
                    }
                }
                else if (RowAxisItems[rowIndex].Placement != PivotSubtotalType.Data)
                {
                    var fieldId = RowFieldIds[RowAxisItems[rowIndex].Position];
                    var itemPosition = RowAxisItems[rowIndex].ItemIndexes[0];
                    var value = GetItemValue(fieldId, itemPosition);
                    var functionName = GetFunctionName(RowAxisItems[rowIndex].Placement);
                    string text = null;
                    if (RowAxisItems[rowIndex].LevelIndex >= 0 && RowAxisItems[rowIndex].Position < IndexOfDataField(RowFieldIds))
                    {
                        var dataField = DataFields[RowAxisItems[rowIndex].LevelIndex];
                        var fieldName = PivotFields[dataField.FieldIndex].CustomName;
                        text = string.Format(CultureInfo.InvariantCulture, ResourceStrings.PivotItemFunOfFieldName(Culture), FormatItemText(value), functionName, fieldName);
                    }
                    else
                    {
                        text = string.Format(CultureInfo.InvariantCulture, ResourceStrings.PivotItemFun(Culture), FormatItemText(value), functionName);
                    }

                    var column = firstColumn + RowIndentLevels[RowAxisItems[rowIndex].Position];
                    SetCell(firstRow + rowIndex, column, text, format);
                }
            }
        }

        /// <summary>
        /// Builds a GETPIVOTDATA formula for a sheet cell in the data body. The formula holds the
        /// data field name, the absolute address of the table's top-left cell, then a quoted name
        /// and item pair for each field on the cell's row and column paths. E.g. a cell under
        /// Region East with one data field named Sum of Sales gives =GETPIVOTDATA("Sum of
        /// Sales",address,"Region","East").
        /// </summary>
        internal string BuildGetPivotDataFormula(int row, int column, bool omitSheetName)
        {
            // Converts sheet coordinates into indexes into RowAxisItems and ColumnAxisItems.
            row -= pivotTable.DataBodyRange.Row;
            column -= pivotTable.DataBodyRange.Column;
            string dataFieldName = null;
            var separator = ",";
            // With one data field, its name is the default; otherwise a group node on either path
            // supplies the name through CollectPath.
            if (DataFields.Count == 1)
            {
                dataFieldName = DataFields[0].Name;
            }

            var bounds = pivotTable.Bounds;
            var reference = default(CellReference);
            reference.Row = bounds.Row;
            reference.Column = bounds.Column;
            reference.LastRow = bounds.Row;
            reference.LastColumn = bounds.Column;
            reference.IsRange = false;
            // Passing null instead of the sheet name drops the sheet prefix from the address.
            var address = reference.ToAbsoluteAddress(0, 0, omitSheetName ? null : Sheet.Name);
            var itemsByField = new Dictionary<int, int>();
            var rowItem = RowAxisItems[row];
            var columnItem = ColumnAxisItems[column];
            // Items without a node contribute no field pairs.
            if (rowItem.PivotField != null)
            {
                CollectPath(rowItem.PivotField, itemsByField, ref dataFieldName);
            }

            if (columnItem.PivotField != null)
            {
                CollectPath(columnItem.PivotField, itemsByField, ref dataFieldName);
            }

            var filters = new Dictionary<string, string>();
            foreach (var pair in itemsByField)
            {
                // Field pairs use the field's custom name and the item's Caption, both quoted; the
                // quoted name is also the lookup key below.
                var fieldName = PivotFields[pair.Key].CustomName;
                var itemName = PivotFields[pair.Key].ItemCollection[pair.Value].Caption;
                filters.Add(Quote(fieldName), Quote(itemName));
            }

            // Quote returns null for a null or empty name, and the concatenation below then
            // appends nothing.
            dataFieldName = Quote(dataFieldName);
            // A grand or default subtotal item bound to a data field overrides the name. The
            // column item is checked last, so it wins when both apply.
            if ((rowItem.Placement == PivotSubtotalType.Grand && rowItem.LevelIndex >= 0) || (rowItem.Placement == PivotSubtotalType.Default && rowItem.LevelIndex >= 0))
            {
                dataFieldName = Quote(DataFields[rowItem.LevelIndex].Name);
            }

            if ((columnItem.Placement == PivotSubtotalType.Grand && columnItem.LevelIndex >= 0) || (columnItem.Placement == PivotSubtotalType.Default && columnItem.LevelIndex >= 0))
            {
                dataFieldName = Quote(DataFields[columnItem.LevelIndex].Name);
            }

            var formula = new StringBuilder();
            formula.Append("=GETPIVOTDATA(" + dataFieldName + separator + address);

            // Iterating PivotFields puts the arguments in field order, not path order.
            foreach (var field in pivotTable.PivotFields)
            {
                var fieldName = Quote(field.CustomName);
                if (filters.ContainsKey(fieldName))
                {
                    formula.Append(separator);
                    formula.Append(fieldName + separator + filters[fieldName]);
                }
            }

            formula.Append(")");
            return formula.ToString();
        }

        /// <summary>
        /// Wraps text in double quotes; a null or empty string gives null.
        /// </summary>
        private string Quote(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            var quote = "\"";
            return quote + text + quote;
        }

        /// <summary>
        /// Walks from a node up through its parents, recording the item position of each field and
        /// taking the data field name from any group node. Deeper nodes come first, so a field
        /// already recorded is not overwritten. The name ends as that of the topmost group node
        /// met.
        /// </summary>
        private void CollectPath(PivotNode node, Dictionary<int, int> itemsByField, ref string dataFieldName)
        {
            if (node.sourceField != null)
            {
                var fieldIndex = node.sourceField.FieldIndex;
                var position = node.position;
                if (!itemsByField.ContainsKey(fieldIndex))
                {
                    itemsByField.Add(fieldIndex, position);
                }
            }

            if (node.group != null)
            {
                dataFieldName = node.group.Name;
            }

            if (node.Parent != null)
            {
                CollectPath(node.Parent, itemsByField, ref dataFieldName);
            }
        }

        /// <summary>
        /// Decides whether a row field gets left-aligned labels. It is true when the field, or the
        /// next row field with a positive id, has both ColumnTotalsEnabled and ShowTotalsRow.
        /// Out-of-range indexes and the values pseudo-field give false.
        /// </summary>
        private bool IsCompactField(int index)
        {
            if (index < 0 || RowFieldIds.Count <= index || RowFieldIds[index] < 0)
            {
                return false;
            }

            if (PivotFields[RowFieldIds[index]].ColumnTotalsEnabled && PivotFields[RowFieldIds[index]].ShowTotalsRow)
            {
                return true;
            }

            if (index < (RowFieldIds.Count - 1) && RowFieldIds[index + 1] > 0 && PivotFields[RowFieldIds[index + 1]].ColumnTotalsEnabled && PivotFields[RowFieldIds[index + 1]].ShowTotalsRow)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Indent for the label of the field at index: FilterPage for each earlier field that
        /// shares the same indent column, counting back until one differs. With RowIndentLevels 0,
        /// 0, 0, 1 and FilterPage 1, index 2 gets 2 and index 3 gets 0.
        /// </summary>
        private int GetIndent(int index)
        {
            var indent = 0;
            var level = RowIndentLevels[index];
            index--;
            for (; index >= 0 && RowIndentLevels[index] == level; index--)
            {
                indent += pivotTable.FilterPage;
            }

            return indent;
        }

        /// <summary>
        /// Null item values display as the localized blank text.
        /// </summary>
        private string FormatItemText(object value)
        {
            if (value == null)
            {
                return ResourceStrings.PivotBlank(Culture);
            }

            return value.ToString();
        }

        /// <summary>
        /// Maps a subtotal type to its localized function name; types without a case fall back to
        /// the Sum name.
        /// </summary>
        private string GetFunctionName(PivotSubtotalType type)
        {
            switch (type)
            {
                case PivotSubtotalType.Avg:
                    return ResourceStrings.PivotFunAverage(Culture);

                case PivotSubtotalType.Count:
                    return ResourceStrings.PivotFunCount(Culture);

                case PivotSubtotalType.CountA:
                    return ResourceStrings.PivotFunCountNumbers(Culture);

                case PivotSubtotalType.Max:
                    return ResourceStrings.PivotFunMax(Culture);

                case PivotSubtotalType.Min:
                    return ResourceStrings.PivotFunMin(Culture);

                case PivotSubtotalType.Product:
                    return ResourceStrings.PivotFunProduct(Culture);

                case PivotSubtotalType.StdDev:
                    return ResourceStrings.PivotFunStdDev(Culture);

                case PivotSubtotalType.StdDevP:
                    return ResourceStrings.PivotFunStdDevp(Culture);

                case PivotSubtotalType.Sum:
                    return ResourceStrings.PivotFunSum(Culture);

                case PivotSubtotalType.Var:
                    return ResourceStrings.PivotFunVar(Culture);

                case PivotSubtotalType.VarP:
                    return ResourceStrings.PivotFunVarp(Culture);

                default:
                    return ResourceStrings.PivotFunSum(Culture);
            }
        }

        /// <summary>
        /// Writes a value and, when a format is given, applies that format to the single cell; a
        /// null format skips the format step.
        /// </summary>
        private void SetCell(int row, int column, object value, CellFormat3 format)
        {
            Sheet.SetValue(row, column, value, false);
            if (format != null)
            {
                ((IWorksheetRange)Sheet.CellValues).SetRangeFormat(new CellRange4(row, column, 1, 1), format);
            }
        }

        /// <summary>
        /// A non-negative index gives the per-data-field total caption built from that field's
        /// name; negative values give the table caption.
        /// </summary>
        private string GetGrandTotalCaption(int dataFieldIndex)
        {
            if (dataFieldIndex >= 0)
            {
                return string.Format(CultureInfo.InvariantCulture, ResourceStrings.PivotTotalDataFieldName(Culture), DataFields[dataFieldIndex].Name);
            }

            return GrandTotalCaption;
        }

        /// <summary>
        /// Writes the column-label header, then for each column item its level labels stacked
        /// downward, subtotal and grand total captions, and outer labels repeated for fields that
        /// show them inline. When ShowFieldNames is set it also centers repeated labels across the
        /// columns they cover, tracking an open span per level in spans.
        /// </summary>
        private void WriteColumnLabels()
        {
            CellFormat3 format = null;
            if (pivotTable.ShowFieldNames)
            {
                format = new CellFormat3();
                format.Alignment = new CellAlignment2();
                format.Alignment.HorizontalAlign = HorizontalAlignment.Center;
                format.Alignment.VerticalAlign = VerticalAlignment.Center;
                format.Alignment.WrapText = true;
                format.Alignment.AppliedFlags = CellAlignmentParts.HAlignment | CellAlignmentParts.VAlignment | CellAlignmentParts.WrapText;
                format.ResetDefaults();
            }

            // No header row exists when ColumnLabelRows is 0, which UpdateLayoutDimensions sets
            // when the only column field is the values pseudo-field.
            if (ColumnFieldIds.Count > 0 && ColumnLabelRows > 0)
            {
                CellFormat3 headerFormat = null;
                if (pivotTable.ShowFieldNames)
                {
                    headerFormat = new CellFormat3();
                    headerFormat.Alignment = new CellAlignment2();
                    headerFormat.Alignment.HorizontalAlign = HorizontalAlignment.Center;
                    headerFormat.Alignment.AppliedFlags = CellAlignmentParts.HAlignment;
                    headerFormat.ResetDefaults();
                }

                // When HasVisibleFields is true a single caption is written; otherwise each column
                // field gets its own header cell, left to right.
                if (pivotTable.HasVisibleFields())
                {
                    string header;
                    if (pivotTable.DataCaption != null)
                    {
                        header = pivotTable.DataCaption;
                    }
                    else
                    {
                        header = ResourceStrings.PivotColumnLabels(Culture);
                    }

                    // When the values pseudo-field is the only column field, the caption is the
                    // localized values text regardless of DataCaption.
                    if (ColumnFieldIds.Count == 1 && ColumnFieldIds[0] == -2)
                    {
                        header = ResourceStrings.PivotValues(Culture);
                    }

                    SetCell(OriginRow, OriginColumn + RowLabelColumns, header, headerFormat);
                }
                else
                {
                    for (var index = 0; index < ColumnFieldIds.Count; index++)
                    {
                        string header;
                        if (ColumnFieldIds[index] == -2)
                        {
                            header = ResourceStrings.PivotValues(Culture);
                        }
                        else
                        {
                            header = PivotFields[ColumnFieldIds[index]].CustomName;
                        }

                        SetCell(OriginRow, OriginColumn + RowLabelColumns + index, header, headerFormat);
                    }
                }
            }

            // repeatedLabels holds the last inline label per level. spans counts the columns
            // covered so far per level and restarts when an item begins at or above that level.
            var repeatedLabels = new object[ColumnFieldIds.Count];
            var spans = new int[ColumnFieldIds.Count];
            var firstColumn = OriginColumn + RowLabelColumns;
            for (var columnIndex = 0; columnIndex < ColumnAxisItems.Count; columnIndex++)
            {
                // There is one row per level below the header, so an item at Position 1 starts one
                // row lower than one at Position 0.
                var row = OriginRow + ColumnLabelRows + ColumnAxisItems[columnIndex].Position;
                if (ColumnAxisItems[columnIndex].Placement == PivotSubtotalType.Index)
                {
                    // Moves back to the first level row to replay outer labels, then returns to
                    // Position for this item's own labels.
                    row -= ColumnAxisItems[columnIndex].Position;
                    for (var level = 0; level < ColumnAxisItems[columnIndex].Position; level++)
                    {
                        if (repeatedLabels[level] != null)
                        {
                            SetCell(row + level, firstColumn + columnIndex, repeatedLabels[level], format);
                        }
                    }

                    row += ColumnAxisItems[columnIndex].Position;
                    for (var itemIndex = 0; itemIndex < ColumnAxisItems[columnIndex].ItemIndexes.Count; itemIndex++)
                    {
                        var level = ColumnAxisItems[columnIndex].Position + itemIndex;
                        var fieldId = ColumnFieldIds[ColumnAxisItems[columnIndex].Position + itemIndex];
                        var itemPosition = ColumnAxisItems[columnIndex].ItemIndexes[itemIndex];
                        // Position 1048832 writes nothing for that level.
                        if (itemPosition != 1048832)
                        {
                            var label = GetItemValue(fieldId, itemPosition);
                            if (label == null)
                            {
                                label = ResourceStrings.PivotBlank(Culture);
                            }

                            // Column fields remember labels for inline repeating whenever
                            // ShowSubtotalsInline is set; unlike row fields, the totals settings
                            // are not checked.
                            if (fieldId >= 0 && PivotFields[fieldId].ShowSubtotalsInline)
                            {
                                repeatedLabels[level] = label;
                            }

                            SetCell(row + itemIndex, firstColumn + columnIndex, label, format);
                        }
                    }
                }
                else if (ColumnAxisItems[columnIndex].Placement == PivotSubtotalType.Grand)
                {
                    // Grand totals are captioned on the item's own row, at its Position.
                    SetCell(row, firstColumn + columnIndex, GetGrandTotalCaption(ColumnAxisItems[columnIndex].LevelIndex), format);
                }
                else if (ColumnAxisItems[columnIndex].Placement != PivotSubtotalType.Blank && ColumnAxisItems[columnIndex].Placement != PivotSubtotalType.Data)
                {
                    // Blank and Data items get no caption. Default subtotals read as the item
                    // followed by Total, and other types read as the item with the function name.
                    if (ColumnAxisItems[columnIndex].Placement == PivotSubtotalType.Default)
                    {
                        var fieldId = ColumnFieldIds[ColumnAxisItems[columnIndex].Position];
                        var itemPosition = ColumnAxisItems[columnIndex].ItemIndexes[0];
                        var value = GetItemValue(fieldId, itemPosition);
                        string text = null;
                        if (ColumnAxisItems[columnIndex].LevelIndex >= 0 && ColumnAxisItems[columnIndex].Position < IndexOfDataField(ColumnFieldIds))
                        {
                            var dataFieldName = DataFields[ColumnAxisItems[columnIndex].LevelIndex].Name;
                            text = string.Format(CultureInfo.InvariantCulture, ResourceStrings.PivotItemDataFieldName(Culture), FormatItemText(value), dataFieldName);
                        }
                        else
                        {
                            text = string.Format(CultureInfo.InvariantCulture, ResourceStrings.PivotItemTotal(Culture), FormatItemText(value));
                        }

                        SetCell(row, firstColumn + columnIndex, text, format);
                        for (var level = 0; level < ColumnAxisItems[columnIndex].Position; level++)
                        {
                            if (ColumnFieldIds[level] >= 0 && PivotFields[ColumnFieldIds[level]].ShowSubtotalsInline)
                            {
                                // Outer labels go on their own level rows, counted back from this
                                // item's row.
                                Sheet.SetValue((row + level) - ColumnAxisItems[columnIndex].Position, firstColumn + columnIndex, repeatedLabels[level], false);
                            }
                        }
                    }
                    else
                    {
                        var fieldId = ColumnFieldIds[ColumnAxisItems[columnIndex].Position];
                        var itemPosition = ColumnAxisItems[columnIndex].ItemIndexes[0];
                        var value = GetItemValue(fieldId, itemPosition);
                        var functionName = GetFunctionName(ColumnAxisItems[columnIndex].Placement);
                        string text = null;
                        if (ColumnAxisItems[columnIndex].LevelIndex >= 0 && ColumnAxisItems[columnIndex].Position < IndexOfDataField(ColumnFieldIds))
                        {
                            var dataField = DataFields[ColumnAxisItems[columnIndex].LevelIndex];
                            var fieldName = PivotFields[dataField.FieldIndex].CustomName;
                            text = string.Format(CultureInfo.InvariantCulture, ResourceStrings.PivotItemFunOfFieldName(Culture), FormatItemText(value), functionName, fieldName);
                        }
                        else
                        {
                            text = string.Format(CultureInfo.InvariantCulture, ResourceStrings.PivotItemFun(Culture), FormatItemText(value), functionName);
                        }

                        SetCell(row, firstColumn + columnIndex, text, format);
                    }
                }

                // An Index item at Position p closes the open spans at p and deeper and restarts
                // them at 1, while levels above p grow by one. E.g. with two fields and items
                // (A,x), (y) at Position 1, then the A total at 0: after column 1, spans[0] is 2,
                // so at column 2 level 0 centers columns 0 and 1. The subtotal is then merged down
                // its two rows.
                if (pivotTable.ShowFieldNames)
                {
                    var position = ColumnAxisItems[columnIndex].Position;
                    if (ColumnAxisItems[columnIndex].Placement == PivotSubtotalType.Index)
                    {
                        for (var level = position; level < ColumnFieldIds.Count; level++)
                        {
                            if (spans[level] > 1)
                            {
                                pivotTable.Sheet.CenterCell(new CellRange4(row - position + level, firstColumn + columnIndex - spans[level], 1, spans[level]));
                            }

                            spans[level] = 1;
                        }
                    }

                    for (var level = 0; level < position; level++)
                    {
                        spans[level]++;
                    }

                    // For items other than Index, open spans at Position and deeper end before
                    // this column, so they are centered here and zeroed.
                    for (var level = position; level < ColumnFieldIds.Count; level++)
                    {
                        if (spans[level] > 1)
                        {
                            pivotTable.Sheet.CenterCell(new CellRange4(row - position + level, firstColumn + columnIndex - spans[level], 1, spans[level]));
                            spans[level] = 0;
                            if (ColumnAxisItems[columnIndex].Placement == PivotSubtotalType.Index)
                            {
                                spans[level]++;
                            }
                        }
                    }

                    // A grand total is merged down across every column-field row when there is
                    // more than one.
                    if (ColumnAxisItems[columnIndex].Placement == PivotSubtotalType.Grand && ColumnFieldIds.Count > 1)
                    {
                        pivotTable.Sheet.CenterCell(new CellRange4(row, firstColumn + columnIndex, ColumnFieldIds.Count, 1));
                    }
                    else if (ColumnAxisItems[columnIndex].Placement == PivotSubtotalType.Default && (ColumnFieldIds.Count - ColumnAxisItems[columnIndex].Position) > 1)
                    {
                        pivotTable.Sheet.CenterCell(new CellRange4(row, firstColumn + columnIndex, ColumnFieldIds.Count - ColumnAxisItems[columnIndex].Position, 1));
                    }
                    else if (columnIndex == (ColumnAxisItems.Count - 1))
                    {
                        // At the last column, the spans still open are closed including this
                        // column, hence the +1 in the start column.
                        for (var level = 0; level < ColumnFieldIds.Count; level++)
                        {
                            if (spans[level] > 1)
                            {
                                pivotTable.Sheet.CenterCell(new CellRange4(row - position + level, firstColumn + columnIndex - spans[level] + 1, 1, spans[level]));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the values part: the caption of a lone data field, then every non-null cell of
        /// CellValues, offset below and right of the label blocks. It finally notifies the
        /// calculation options that the table bounds changed.
        /// </summary>
        private void WriteValues()
        {
            if (DataFields.Count == 0)
            {
                return;
            }

            CellFormat3 format = null;
            if (pivotTable.ShowFieldNames)
            {
                format = new CellFormat3();
                format.Alignment = new CellAlignment2();
                format.Alignment.HorizontalAlign = HorizontalAlignment.Center;
                format.Alignment.AppliedFlags = CellAlignmentParts.HAlignment;
                format.ResetDefaults();
            }

            if (DataFields.Count == 1)
            {
                var caption = DataFields[0].Name;
                var captionRow = OriginRow;
                var captionColumn = OriginColumn;
                // With only column fields, the caption moves down to the first data row; with only
                // row fields, it moves right past the row labels.
                if (RowFieldIds.Count == 0 && ColumnFieldIds.Count > 0)
                {
                    captionRow = OriginRow + DataOffsetRows;
                }

                if (ColumnFieldIds.Count == 0 && RowFieldIds.Count > 0)
                {
                    captionColumn = OriginColumn + RowLabelColumns;
                }

                SetCell(captionRow, captionColumn, caption, format);
            }

            var firstRow = OriginRow + DataOffsetRows;
            var firstColumn = OriginColumn + RowLabelColumns;
            for (var rowIndex = 0; rowIndex < RowAxisItems.Count; rowIndex++)
            {
                for (var columnIndex = 0; columnIndex < ColumnAxisItems.Count; columnIndex++)
                {
                    if (CellValues[rowIndex, columnIndex] != null)
                    {
                        Sheet.SetValue(firstRow + rowIndex, firstColumn + columnIndex, CellValues[rowIndex, columnIndex], false);
                    }
                }
            }

            pivotTable.Sheet.CalculationOptions.NotifyRectChanged(pivotTable.Bounds);
        }

        /// <summary>
        /// Applies the data field's show-values-as calculation. The inputs are gathered for the
        /// cell and passed to the delegate PivotAggregates returns for that kind. Without a
        /// calculation the value passes through unchanged.
        /// </summary>
        private object ApplyCalculation(int row, int column, DataFieldModel dataField, object value)
        {
            if (dataField != null && dataField.ShowDataAs != PivotFieldCalculation.NoAdditionalCalculation)
            {
                var inputs = GetCalculationInputs(row, column, dataField, value);
                return PivotAggregates.GetCalculation(dataField.ShowDataAs).Invoke(inputs);
            }

            return value;
        }

        /// <summary>
        /// Builds the input array for a show-values-as kind. Percent kinds return value and total,
        /// running totals return running total and overall sum, and base-item kinds return value,
        /// base value and two match flags. Index and rank return one computed result. Kinds without
        /// a case give null.
        /// </summary>
        private object[] GetCalculationInputs(int row, int column, DataFieldModel dataField, object value)
        {
            bool isPercent;
            bool ascending;
            switch (dataField.ShowDataAs)
            {
                case PivotFieldCalculation.DifferenceFrom:
                case PivotFieldCalculation.PercentDifferenceFrom:
                case PivotFieldCalculation.PercentOf:
                    return GetBaseItemValues(row, column, dataField, value);

                case PivotFieldCalculation.PercentOfParent:
                    return GetParentTotal(row, column, dataField, value);

                case PivotFieldCalculation.PercentOfRow:
                    return GetRowTotal(row, column, dataField, value);

                case PivotFieldCalculation.PercentOfTotal:
                    return GetGrandTotal(row, column, dataField, value);

                case PivotFieldCalculation.PercentOfColumn:
                    return GetColumnTotal(row, column, dataField, value);

                case PivotFieldCalculation.PercentOfParentRow:
                    return GetParentRowTotal(row, column, dataField, value);

                case PivotFieldCalculation.PercentOfParentColumn:
                    return GetParentColumnTotal(row, column, dataField, value);

                case PivotFieldCalculation.PercentRunningTotal:
                case PivotFieldCalculation.RunningTotal:
                    isPercent = dataField.ShowDataAs == PivotFieldCalculation.PercentRunningTotal;
                    return CalculateRunningTotal(row, column, dataField, value, isPercent);

                case PivotFieldCalculation.Index:
                    return CalculateIndex(row, column, dataField, value);

                case PivotFieldCalculation.RankAscending:
                case PivotFieldCalculation.RankDecending:
                    ascending = dataField.ShowDataAs == PivotFieldCalculation.RankAscending;
                    return CalculateRank(row, column, dataField, value, ascending);
            }

            return null;
        }

        /// <summary>
        /// Index is grand total times value, divided by row total times column total. E.g. value
        /// 10, row total 40, column total 50 and grand total 200 give 2000 / 2000 = 1. The
        /// arithmetic is in double, so a zero total gives an infinite or NaN result rather than an
        /// exception.
        /// </summary>
        private object[] CalculateIndex(int row, int column, DataFieldModel dataField, object value)
        {
            var result = new object[1];
            var rowTotal = GetRowTotal(row, column, dataField, value)[1];
            var columnTotal = GetColumnTotal(row, column, dataField, value)[1];
            var grandTotal = GetGrandTotal(row, column, dataField, value)[1];
            result[0] = (Convert.ToDouble(grandTotal) * Convert.ToDouble(value)) / (Convert.ToDouble(rowTotal) * Convert.ToDouble(columnTotal));
            return result;
        }

        /// <summary>
        /// Ranks the cell's value among the items of the base field that share its parent on the
        /// base field's axis. A base field on neither axis gives #N/A. A cell whose path lacks the
        /// base field, or whose value is null, gets a null rank.
        /// </summary>
        private object[] CalculateRank(int row, int column, DataFieldModel dataField, object value, bool ascending)
        {
            PivotFieldSettings current, other;
            var baseField = dataField.BaseField;
            var result = new object[1];
            var axis = PivotFields[baseField].Axis;
            List<PivotFieldSettings> items;
            if (axis == PivotFieldAxis.AxisRow)
            {
                items = RowAxisItems;
                current = RowAxisItems[row];
                other = ColumnAxisItems[column];
            }
            else if (axis == PivotFieldAxis.AxisCol)
            {
                items = ColumnAxisItems;
                current = ColumnAxisItems[column];
                other = RowAxisItems[row];
            }
            else
            {
                result[0] = CalcError.NA;
                return result;
            }

            if (!ContainsBaseField(current.PivotField, baseField))
            {
                return result;
            }

            if (value == null)
            {
                result[0] = null;
                return result;
            }

            result[0] = GetRank(items, current, value, other, dataField, baseField, ascending);
            return result;
        }

        /// <summary>
        /// Computes the running total and overall sum along the base field's axis for the current
        /// item, using SumRunningTotal. A base field on neither axis gives #N/A in the first slot.
        /// A path without the base field leaves both slots null.
        /// </summary>
        private object[] CalculateRunningTotal(int row, int column, DataFieldModel dataField, object value, bool isPercent)
        {
            PivotFieldSettings current, other;
            var baseField = dataField.BaseField;
            var result = new object[2];
            var axis = PivotFields[baseField].Axis;
            List<PivotFieldSettings> items;
            if (axis == PivotFieldAxis.AxisRow)
            {
                items = RowAxisItems;
                current = RowAxisItems[row];
                other = ColumnAxisItems[column];
            }
            else if (axis == PivotFieldAxis.AxisCol)
            {
                items = ColumnAxisItems;
                current = ColumnAxisItems[column];
                other = RowAxisItems[row];
            }
            else
            {
                result[0] = CalcError.NA;
                return result;
            }

            if (!ContainsBaseField(current.PivotField, baseField))
            {
                if (isPercent)
                {
                    result[1] = result[0];
                }

                return result;
            }

            result = SumRunningTotal(items, current, value, other, dataField, baseField);
            if (result[0] == null)
            {
                result[0] = 0.0;
            }

            return result;
        }

        /// <summary>
        /// True when the node's own field is the given field, or when ChainHelper finds that index
        /// in the chain built from the node.
        /// </summary>
        private bool ContainsBaseField(PivotNode node, int fieldIndex)
        {
            if (node.sourceField == null || node.sourceField.FieldIndex != fieldIndex)
            {
                if (ChainHelper.ContainsIndex(ChainHelper.ToChain(node), fieldIndex))
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks the axis items in order and keeps the aggregate of each item of the same field and
        /// level as the current one, at the same position unless that field is the base field, or
        /// of a group node with the same name. Only items whose path ChainHelper.ChainsAlign
        /// accepts count. E.g. kept values 5, 7, 3 with the current item second give 12 and 15.
        /// Errors and nulls count as 0, and a zero sum makes the second slot null.
        /// </summary>
        private object[] SumRunningTotal(List<PivotFieldSettings> items, PivotFieldSettings current, object value, PivotFieldSettings other, DataFieldModel dataField, int baseField)
        {
            var values = new List<double>();
            var currentIndex = -1;
            ChainNode currentChain;
            currentChain = ChainHelper.ToChain(current.PivotField);
            for (var index = 0; index < items.Count; index++)
            {
                // currentIndex marks the slot the current item's value takes, so the running total
                // adds slots up to it.
                if (items[index].Equals(current))
                {
                    currentIndex = values.Count;
                }

                var sameField = false;
                var isBaseField = false;
                var samePosition = false;
                if (items[index].PivotField.sourceField != null && current.PivotField.sourceField != null)
                {
                    sameField = current.PivotField.sourceField.FieldIndex == items[index].PivotField.sourceField.FieldIndex && current.LevelIndex == items[index].LevelIndex;
                    isBaseField = current.PivotField.sourceField.FieldIndex == baseField & sameField;
                    samePosition = current.PivotField.position == items[index].PivotField.position;
                }
                else if (items[index].PivotField.group != null && current.PivotField.group != null)
                {
                    sameField = items[index].PivotField.group.Name.Equals(current.PivotField.group.Name, StringComparison.OrdinalIgnoreCase);
                    isBaseField = false;
                    samePosition = true;
                }

                if (isBaseField || sameField & samePosition)
                {
                    ChainNode chain;
                    chain = ChainHelper.ToChain(items[index].PivotField);
                    if (ChainHelper.ChainsAlign(currentChain, chain, baseField, true))
                    {
                        var indexes = Intersect(items[index].PivotItemIndexes, other.PivotItemIndexes);
                        var total = AggregateForField(dataField, indexes);
                        if (total is CalcError || total == null)
                        {
                            values.Add(0);
                        }
                        else
                        {
                            values.Add(Convert.ToDouble(total));
                        }
                    }
                }
            }

            var sum = values.Sum();
            var runningTotal = 0.0;
            for (var index = 0; index <= currentIndex; index++)
            {
                runningTotal += values[index];
            }

            var result = new object[] { runningTotal, sum };
            if (sum == 0.0)
            {
                result[1] = null;
            }

            return result;
        }

        /// <summary>
        /// Collects the aggregates of matching items under the same parent of the base field, drops
        /// errors and nulls, removes duplicates and sorts them ascending. Ascending rank is the
        /// value's sorted index plus one; descending rank is the count minus that index. E.g.
        /// values 5, 3, 5, 8 become 3, 5, 8, so 5 ranks 2 either way, and 8 ranks 3 ascending and 1
        /// descending.
        /// </summary>
        private object GetRank(List<PivotFieldSettings> items, PivotFieldSettings current, object value, PivotFieldSettings other, DataFieldModel dataField, int baseField, bool ascending)
        {
            var parent = FindParentOfField(current, baseField);
            var values = new double[items.Count];
            var count = 0;
            var skipped = 0;
            var rank = 0;
            for (var index = 0; index < items.Count; index++)
            {
                if (HasAncestor(items[index], parent))
                {
                    var sameField = false;
                    var isBaseField = false;
                    var samePosition = false;
                    if (items[index].PivotField.sourceField != null && current.PivotField.sourceField != null)
                    {
                        sameField = current.PivotField.sourceField.FieldIndex == items[index].PivotField.sourceField.FieldIndex && current.LevelIndex == items[index].LevelIndex;
                        isBaseField = current.PivotField.sourceField.FieldIndex == baseField & sameField;
                        samePosition = current.PivotField.position == items[index].PivotField.position;
                    }
                    else if (items[index].PivotField.group != null && current.PivotField.group != null)
                    {
                        sameField = items[index].PivotField.group.Name.Equals(current.PivotField.group.Name, StringComparison.OrdinalIgnoreCase);
                        isBaseField = false;
                        samePosition = true;
                    }

                    if (isBaseField || sameField & samePosition)
                    {
                        var indexes = Intersect(items[index].PivotItemIndexes, other.PivotItemIndexes);
                        var total = AggregateForField(dataField, indexes);
                        if (total is CalcError || total == null)
                        {
                            skipped++;
                        }
                        else
                        {
                            values[count] = Convert.ToDouble(total);
                            count++;
                        }
                    }
                    else
                    {
                        skipped++;
                    }
                }
                else
                {
                    skipped++;
                }
            }

            // count slots were filled and every other item was counted in skipped, so this trims
            // the array to the filled part.
            Array.Resize(ref values, values.Length - skipped);
            values = values.Distinct().ToArray();
            Array.Sort(values);
            // IndexOf gives -1 for a value not in the list, so such a value ranks 0 ascending and
            // one past the count descending.
            rank = Array.IndexOf(values, Convert.ToDouble(value));
            if (ascending)
            {
                return rank + 1;
            }

            return values.Length - rank;
        }

        /// <summary>
        /// True when any node on the item's path, checked from the item upward, has the given node
        /// as its parent. The item's own node being the given node does not count.
        /// </summary>
        private bool HasAncestor(PivotFieldSettings item, PivotNode ancestor)
        {
            for (var node = item.PivotField; node != null; node = node.Parent)
            {
                if (node.Parent != null && node.Parent.Equals(ancestor))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the parent of the node for the given field on the item's path. It climbs while
        /// nodes have a field or a group and returns null once it reaches a node with neither.
        /// </summary>
        private PivotNode FindParentOfField(PivotFieldSettings item, int fieldIndex)
        {
            for (var node = item.PivotField; node.sourceField != null || node.group != null; node = node.Parent)
            {
                if (node.sourceField != null && node.sourceField.FieldIndex == fieldIndex)
                {
                    return node.Parent;
                }
            }

            return null;
        }

        /// <summary>
        /// Total of the parent column node for this cell. The total is read from valueCache when
        /// present; otherwise it is aggregated over the parent's records shared with this row item.
        /// It is then stored in the cells ChainHelper.CalculateRange returns, so sibling cells
        /// reuse it.
        /// </summary>
        private object[] GetParentColumnTotal(int row, int column, DataFieldModel dataField, object value)
        {
            var result = new object[2];
            result[0] = value;
            result[1] = valueCache.GetCell(row, column);
            if (result[1] != null)
            {
                return result;
            }

            PivotNode parent;
            parent = FindParentNode(row, column, dataField);
            // result[1] is already null here, since the cache read above found nothing.
            if (parent == null)
            {
                result[0] = null;
                return result;
            }

            var indexes = Intersect(parent.Indices, RowAxisItems[row].PivotItemIndexes);
            result[1] = AggregateForField(dataField, indexes);
            var range = ChainHelper.CalculateRange(dataField.ShowDataAs, row, column, 1, parent.Children.Count, PivotAxisType.Column);
            valueCache.FillRange(range, result[1]);
            return result;
        }

        /// <summary>
        /// Row counterpart of GetParentColumnTotal: the parent comes from the row item, and its
        /// records meet the column item's records.
        /// </summary>
        private object[] GetParentRowTotal(int row, int column, DataFieldModel dataField, object value)
        {
            var result = new object[2];
            result[0] = value;
            result[1] = valueCache.GetCell(row, column);
            if (result[1] != null)
            {
                return result;
            }

            PivotNode parent;
            parent = FindParentNode(row, column, dataField);
            if (parent == null)
            {
                result[0] = null;
                result[1] = null;
                return result;
            }

            var indexes = Intersect(parent.Indices, ColumnAxisItems[column].PivotItemIndexes);
            result[1] = AggregateForField(dataField, indexes);
            var range = ChainHelper.CalculateRange(dataField.ShowDataAs, row, column, parent.Children.Count, 1, PivotAxisType.Column);
            valueCache.FillRange(range, result[1]);
            return result;
        }

        /// <summary>
        /// Finds the base item for the cell on the base field's axis and aggregates it against the
        /// cell's other axis item. The first slot is the cell value when ChainHelper.CompareChains
        /// reports a forward match, #N/A when it does not, and null when the cell's path lacks the
        /// base field. Slots 2 and 3 carry the match flags.
        /// </summary>
        private object[] GetBaseItemValues(int row, int column, DataFieldModel dataField, object value)
        {
            var baseItem = dataField.BaseItem;
            var baseField = dataField.BaseField;
            var result = new object[4];
            var cell = new IntPair(row, column);
            List<PivotFieldSettings> items;
            int index;
            PivotFieldSettings baseSettings;
            IList<int> indexes;
            if (PivotFields[baseField].Axis == PivotFieldAxis.AxisRow)
            {
                items = RowAxisItems;
                index = row;
                baseSettings = FindBaseItem(items, baseField, baseItem, cell, dataField, PivotAxisType.Row);
                indexes = Intersect(baseSettings.PivotItemIndexes, ColumnAxisItems[column].PivotItemIndexes);
            }
            else if (PivotFields[baseField].Axis == PivotFieldAxis.AxisCol)
            {
                items = ColumnAxisItems;
                index = column;
                baseSettings = FindBaseItem(items, baseField, baseItem, cell, dataField, PivotAxisType.Column);
                indexes = Intersect(RowAxisItems[row].PivotItemIndexes, baseSettings.PivotItemIndexes);
            }
            else
            {
                result[0] = CalcError.NA;
                return result;
            }

            result[1] = AggregateForField(dataField, indexes);
            ChainNode currentChain;
            ChainNode baseChain;
            currentChain = ChainHelper.ToChain(items[index].PivotField);
            baseChain = ChainHelper.ToChain(baseSettings.PivotField);
            // Cells outside the base field's hierarchy give null values, with the forward flag
            // false and the reverse flag true.
            if (currentChain == null || !ChainContainsRow(currentChain, baseField))
            {
                result[0] = null;
                result[1] = null;
                result[2] = false;
                result[3] = true;
                return result;
            }

            var match = ChainHelper.CompareChains(currentChain, baseChain, baseField, baseItem);
            if (match.ForwardMatch)
            {
                result[0] = value;
                result[2] = true;
                result[3] = match.ReverseMatch;
            }
            else
            {
                result[0] = CalcError.NA;
            }

            return result;
        }

        /// <summary>
        /// Measures records for a data field: formula fields are evaluated, and all others are
        /// aggregated with the data field's function.
        /// </summary>
        private object AggregateForField(DataFieldModel dataField, IList<int> indexes)
        {
            if (Cache.Fields[dataField.FieldIndex].HasFormula)
            {
                return EvaluateFieldFormula(indexes, Cache.Fields[dataField.FieldIndex]);
            }
            else
            {
                return AggregateValue(indexes, dataField.FieldIndex, dataField.Function);
            }
        }

        /// <summary>
        /// Percent-of-parent inputs as value and total. The total aggregates the records of the
        /// base field's node on the cell's path, limited to the other axis item. X and Y name the
        /// slot indexes.
        /// </summary>
        private object[] GetParentTotal(int row, int column, DataFieldModel dataField, object value)
        {
            const int X = 1;
            const int Y = 0;
            IList<int> indexes;
            PivotFieldSettings other = null;
            PivotNode parent = null;
            var baseField = dataField.BaseField;
            var result = new object[] { value, null };
            if (PivotFields[baseField].Axis == PivotFieldAxis.AxisRow)
            {
                // Grand total rows and row items without a field node give a null value.
                if (RowAxisItems[row].Placement == PivotSubtotalType.Grand || RowAxisItems[row].PivotField.sourceField == null)
                {
                    result[Y] = null;
                    return result;
                }

                parent = FindNodeForField(RowAxisItems[row].PivotField, baseField);
                other = ColumnAxisItems[column];
            }
            else if (PivotFields[baseField].Axis == PivotFieldAxis.AxisCol)
            {
                if (ColumnAxisItems[column].Placement == PivotSubtotalType.Grand)
                {
                    result[Y] = null;
                    return result;
                }

                parent = FindNodeForField(ColumnAxisItems[column].PivotField, baseField);
                other = RowAxisItems[row];
            }
            else
            {
                result[Y] = CalcError.NA;
                return result;
            }

            // A path without the base field gives a null value.
            if (parent == null)
            {
                result[Y] = null;
                return result;
            }

            indexes = Intersect(parent.Indices, other.PivotItemIndexes);
            result[X] = AggregateForField(dataField, indexes);
            return result;
        }

        /// <summary>
        /// Climbs from start to the node of the given field, stopping at the first node without a
        /// field; returns null when no such node is found.
        /// </summary>
        private PivotNode FindNodeForField(PivotNode start, int fieldIndex)
        {
            for (var node = start; node != null; node = node.Parent)
            {
                if (node.sourceField == null)
                {
                    break;
                }

                if (node.sourceField.FieldIndex == fieldIndex)
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks for a chain node whose Row equals the given number; the only caller passes the
        /// base field index.
        /// </summary>
        private bool ChainContainsRow(ChainNode chain, int row)
        {
            for (var node = chain; node != null; node = node.Next)
            {
                if (node.Row == row)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Picks the base item for a cell. A PivotFieldSettings cached in valueCache is reused.
        /// Otherwise the two marker values choose the previous or next aligned item, and any other
        /// value selects by item index. The result is stored across the range
        /// ChainHelper.CalculateRange returns for the calculation kind.
        /// </summary>
        private PivotFieldSettings FindBaseItem(List<PivotFieldSettings> items, int baseField, int baseItem, IntPair cell, DataFieldModel dataField, PivotAxisType axisType)
        {
            PivotFieldSettings baseSettings;
            // The as cast yields null when the cell holds another kind of cached value, which
            // leads to a fresh lookup.
            baseSettings = valueCache.GetCell(cell.First, cell.Second) as PivotFieldSettings;
            if (baseSettings != null)
            {
                return baseSettings;
            }

            int index;
            if (axisType == PivotAxisType.Row)
            {
                index = cell.First;
            }
            else
            {
                index = cell.Second;
            }

            if (baseItem == previousItemMarker)
            {
                baseSettings = FindPreviousItem(items, baseField, index);
            }
            else if (baseItem == nextItemMarker)
            {
                baseSettings = FindNextItem(items, baseField, index);
            }
            else
            {
                baseSettings = FindBaseItemByIndex(items, baseField, baseItem, index);
            }

            var range = ChainHelper.CalculateRange(dataField.ShowDataAs, cell.First, cell.Second, RowAxisItems.Count, ColumnAxisItems.Count, axisType);
            valueCache.FillRange(range, baseSettings);
            return baseSettings;
        }

        /// <summary>
        /// With several items matching the base item, ChainHelper.FindMatchingItem picks one
        /// relative to the current index. With a single match, or when it finds none, the first
        /// match is used.
        /// </summary>
        private PivotFieldSettings FindBaseItemByIndex(List<PivotFieldSettings> items, int baseField, int baseItem, int index)
        {
            PivotFieldSettings baseSettings = null;
            var matches = ChainHelper.FindMatchingIndices(items, baseField, baseItem);
            if (matches.Count > 1)
            {
                baseSettings = ChainHelper.FindMatchingItem(items, matches, index, baseField, baseItem);
            }

            if (baseSettings == null)
            {
                baseSettings = items[matches[0]];
            }

            return baseSettings;
        }

        /// <summary>
        /// Scans backward for the nearest item whose path aligns with the current one for the base
        /// field; if none is found, the current item is its own base.
        /// </summary>
        private PivotFieldSettings FindPreviousItem(List<PivotFieldSettings> items, int baseField, int index)
        {
            ChainNode currentChain;
            currentChain = ChainHelper.ToChain(items[index].PivotField);
            for (var candidate = index - 1; candidate >= 0; candidate--)
            {
                ChainNode chain;
                chain = ChainHelper.ToChain(items[candidate].PivotField);
                if (ChainHelper.ChainsAlign(currentChain, chain, baseField, true))
                {
                    return items[candidate];
                }
            }

            return items[index];
        }

        /// <summary>
        /// Forward counterpart of FindPreviousItem, returning the current item when nothing later
        /// aligns.
        /// </summary>
        private PivotFieldSettings FindNextItem(List<PivotFieldSettings> items, int baseField, int index)
        {
            ChainNode currentChain;
            currentChain = ChainHelper.ToChain(items[index].PivotField);
            for (var candidate = index + 1; candidate < items.Count; candidate++)
            {
                ChainNode chain;
                chain = ChainHelper.ToChain(items[candidate].PivotField);
                if (ChainHelper.ChainsAlign(currentChain, chain, baseField, true))
                {
                    return items[candidate];
                }
            }

            return items[index];
        }

        private object[] GetRowTotal(int row, int column, DataFieldModel dataField, object value)
        {
            var result = new object[2];
            result[0] = value;
            // A row total is computed once per row and data field and reused for every column in
            // that row. It is the value over all records of the column axis root intersected with
            // this row item.
            var totals = valueCache.RowValues[row] as Dictionary<DataFieldModel, object>;
            if (totals == null)
            {
                totals = new Dictionary<DataFieldModel, object>();
                valueCache.RowValues[row] = totals;
            }

            // A cached null is recomputed, since the lookup only counts as a hit when the stored
            // total is not null.
            if (totals.TryGetValue(dataField, out result[1]) && result[1] != null)
            {
                return result;
            }

            var root = GetRoot(ColumnAxisItems[column].PivotField);
            var indexes = Intersect(root.Indices, RowAxisItems[row].PivotItemIndexes);
            result[1] = AggregateForField(dataField, indexes);
            totals[dataField] = result[1];
            return result;
        }

        private object[] GetColumnTotal(int row, int column, DataFieldModel dataField, object value)
        {
            var result = new object[2];
            result[0] = value;
            // A column total is computed once per column and data field, over all records of the
            // row axis root intersected with this column item.
            var totals = valueCache.ColumnValues[column] as Dictionary<DataFieldModel, object>;
            if (totals == null)
            {
                totals = new Dictionary<DataFieldModel, object>();
                valueCache.ColumnValues[column] = totals;
            }

            if (totals.TryGetValue(dataField, out result[1]) && result[1] != null)
            {
                return result;
            }

            var root = GetRoot(RowAxisItems[row].PivotField);
            var indexes = Intersect(root.Indices, ColumnAxisItems[column].PivotItemIndexes);
            result[1] = AggregateForField(dataField, indexes);
            totals[dataField] = result[1];
            return result;
        }

        private object[] GetGrandTotal(int row, int column, DataFieldModel dataField, object value)
        {
            var result = new object[2];
            result[0] = value;
            // The grand total is cached in Tag per data field on first use. It aggregates every
            // record under the row axis root and is shared by all cells of that data field.
            var totals = valueCache.Tag as Dictionary<DataFieldModel, object>;
            if (totals == null)
            {
                totals = new Dictionary<DataFieldModel, object>();
                valueCache.Tag = totals;
            }

            if (totals.TryGetValue(dataField, out result[1]) && result[1] != null)
            {
                return result;
            }

            var root = GetRoot(RowAxisItems[row].PivotField);
            result[1] = AggregateForField(dataField, root.Indices);
            totals[dataField] = result[1];
            return result;
        }

        /// <summary>
        /// Finds the parent node for percent of parent row or column, starting from the row item's
        /// node for the row kind and the column item's node otherwise. A group node first steps up
        /// once. Then the node's parent is returned if it has a group, a field or records, else
        /// null. A node without a parent is returned itself.
        /// </summary>
        private PivotNode FindParentNode(int row, int column, DataFieldModel dataField)
        {
            PivotNode node = null;
            if (dataField.ShowDataAs == PivotFieldCalculation.PercentOfParentRow)
            {
                node = RowAxisItems[row].PivotField;
            }
            else
            {
                node = ColumnAxisItems[column].PivotField;
            }

            if (node == null)
            {
                return null;
            }

            if (node.Parent != null)
            {
                if (node.group != null)
                {
                    node = node.Parent;
                }

                if (node == null)
                {
                    return null;
                }

                if (node.Parent != null)
                {
                    if (node.Parent.group != null || node.Parent.sourceField != null || node.Parent.Indices != null)
                    {
                        return node.Parent;
                    }
                }

                return null;
            }
            else
            {
                return node;
            }
        }

        /// <summary>
        /// Climbs to the top of a node's parent chain.
        /// </summary>
        private PivotNode GetRoot(PivotNode node)
        {
            if (node.Parent != null)
            {
                return GetRoot(node.Parent);
            }
            else
            {
                return node;
            }
        }

        /// <summary>
        /// Fills CellValues for every pair of row item and column item. The subtotal type is
        /// resolved from both items, and the data field comes from the row item, then the column
        /// item, then the first data field. The value aggregates the records both items share.
        /// Calculated items, calculated fields and show-values-as calculations are then applied,
        /// and errors and nulls are replaced according to the table settings.
        /// </summary>
        private void CalculateValues()
        {
            if (DataFields.Count == 0)
            {
                CellValues = null;
                visibleRecords = null;
                return;
            }

            var hasCalculatedItems = HasCalculatedItems(RowFieldIds) || HasCalculatedItems(ColumnFieldIds);
            CellValues = new object[RowAxisItems.Count, ColumnAxisItems.Count];
            valueCache = new ValueGrid(RowAxisItems.Count, ColumnAxisItems.Count);
            var locations = new List<ItemLocation>();
            for (var rowIndex = 0; rowIndex < RowAxisItems.Count; rowIndex++)
            {
                for (var columnIndex = 0; columnIndex < ColumnAxisItems.Count; columnIndex++)
                {
                    var rowItem = RowAxisItems[rowIndex];
                    var columnItem = ColumnAxisItems[columnIndex];
                    // Only pairs where neither item is enabled and both subtotal modes are other
                    // than None get a value; other cells stay null and are not written.
                    if (rowItem.SubtotalMode != SubtotalType.None && columnItem.SubtotalMode != SubtotalType.None && !rowItem.IsEnabled && !columnItem.IsEnabled)
                    {
                        // Equal modes keep that mode, and Automatic defers to the other side. Two
                        // different explicit modes, e.g. Count against Max, leave the cell empty.
                        var subtotal = SubtotalType.Automatic;
                        if (rowItem.SubtotalMode == columnItem.SubtotalMode)
                        {
                            subtotal = rowItem.SubtotalMode;
                        }
                        else if (rowItem.SubtotalMode == SubtotalType.Automatic)
                        {
                            subtotal = columnItem.SubtotalMode;
                        }
                        else if (columnItem.SubtotalMode == SubtotalType.Automatic)
                        {
                            subtotal = rowItem.SubtotalMode;
                        }
                        else
                        {
                            continue;
                        }

                        // The row item's data field wins; when neither side names one, the first
                        // data field is used.
                        var dataIndex = columnItem.LevelIndex;
                        if (rowItem.LevelIndex >= 0)
                        {
                            dataIndex = rowItem.LevelIndex;
                        }

                        if (dataIndex < 0)
                        {
                            dataIndex = 0;
                        }

                        var function = DataFields[dataIndex].Function;
                        // An explicit subtotal mode replaces the data field's own function.
                        if (subtotal != SubtotalType.Automatic)
                        {
                            function = ToConsolidationFunction(subtotal);
                        }

                        var indexes = Intersect(rowItem.PivotItemIndexes, columnItem.PivotItemIndexes);
                        // When both sides have null records, meaning no restriction, all visible
                        // records are used.
                        if (indexes == null)
                        {
                            indexes = GetHiddenItemIndexes();
                        }

                        object value;
                        // Cells on a calculated item start from null; their value comes from
                        // calculatedTotals in ApplyCalculatedItems.
                        if (hasCalculatedItems && (CollectCalculatedItems(rowItem.PivotField, locations) || CollectCalculatedItems(columnItem.PivotField, locations)))
                        {
                            value = null;
                        }
                        else if (DataFields[dataIndex].IsCalculated)
                        {
                            value = EvaluateFieldFormula(indexes, Cache.Fields[DataFields[dataIndex].FieldIndex]);
                        }
                        else
                        {
                            value = AggregateValue(indexes, PivotFields[DataFields[dataIndex].FieldIndex].FieldIndex, function);
                        }

                        value = ApplyCalculatedItems(rowItem, columnItem, value, function);
                        value = ApplyCalculation(rowIndex, columnIndex, DataFields[dataIndex], value);
                        // An error is replaced by pivotTable.Comment when AutoResize is set. A
                        // null becomes pivotTable.Separator when ShowErrors is set, else 0.
                        if (value is CalcError)
                        {
                            if (pivotTable.AutoResize)
                            {
                                value = pivotTable.Comment;
                            }
                        }
                        else if (value == null)
                        {
                            if (pivotTable.ShowErrors)
                            {
                                value = pivotTable.Separator;
                            }
                            else
                            {
                                value = 0.0;
                            }
                        }

                        CellValues[rowIndex, columnIndex] = value;
                        // locations is only scratch space for CollectCalculatedItems and is
                        // emptied for the next cell.
                        locations.Clear();
                    }
                }
            }

            // Both caches are discarded, so later calls outside this pass recompute them.
            valueCache = null;
            visibleRecords = null;
        }

        /// <summary>
        /// Finds the data cells for a selection of field items and a data field name. Selected
        /// items are mapped to their positions, split by axis and matched against each axis's
        /// items. With one row match, every matched column gives a cell; otherwise every matched
        /// row pairs with the first matched column. No match on either axis gives null.
        /// </summary>
        internal List<CellRange4> FindCellRanges(Dictionary<int, int> selections, string dataFieldName)
        {
            selections = MapItemPositions(selections);
            dataFieldName = ResolveDataFieldName(dataFieldName);
            // Extraction removes each field it takes from selections, so fields on neither axis
            // are left over and ignored.
            var rowSelections = ExtractAxisItems(RowFieldIds, selections);
            var columnSelections = ExtractAxisItems(ColumnFieldIds, selections);
            var rows = FindMatchingItems(RowAxisItems, rowSelections, dataFieldName);
            var columns = FindMatchingItems(ColumnAxisItems, columnSelections, dataFieldName);
            if (rows.Count == 0 || columns.Count == 0)
            {
                return null;
            }

            var ranges = new List<CellRange4>();
            if (rows.Count == 1)
            {
                if (columns.Count == 1)
                {
                    ranges.Add(GetDataCell(rows[0], columns[0]));
                }
                else
                {
                    foreach (var column in columns)
                    {
                        ranges.Add(GetDataCell(rows[0], column));
                    }
                }
            }
            else
            {
                foreach (var row in rows)
                {
                    ranges.Add(GetDataCell(row, columns[0]));
                }
            }

            return ranges;
        }

        /// <summary>
        /// Converts selections keyed by field with cache item indexes into the same keys with item
        /// positions, which is what CollectPath records.
        /// </summary>
        private Dictionary<int, int> MapItemPositions(Dictionary<int, int> selections)
        {
            if (selections == null || selections.Count == 0)
            {
                return selections;
            }

            var positions = new Dictionary<int, int>();
            foreach (var pair in selections)
            {
                var selection = pair;
                var item = PivotFields[selection.Key].ItemCollection.Find(candidate => candidate.Index == selection.Value);
                positions.Add(selection.Key, item.Position);
            }

            return positions;
        }

        /// <summary>
        /// An exact data field name, compared ignoring case, is kept. Otherwise the name is treated
        /// as a source field name: the Sum data field over it is preferred, then the first data
        /// field over it, and with none the result is null.
        /// </summary>
        private string ResolveDataFieldName(string name)
        {
            if (DataFields.Find(field => string.Equals(name, field.Name, StringComparison.OrdinalIgnoreCase)) != null)
            {
                return name;
            }

            var fieldIndex = GetFieldIndexByName(name);
            var candidates = DataFields.FindAll(field => field.FieldIndex == fieldIndex);
            var sumField = candidates.Find(field => field.Function == ConsolidationFunction.Sum);
            if (sumField != null)
            {
                return sumField.Name;
            }

            if (candidates != null && candidates.Count > 0)
            {
                return candidates[0].Name;
            }

            return null;
        }

        /// <summary>
        /// Id of the cache field with that name, compared ignoring case, or -1.
        /// </summary>
        public int GetCacheFieldIndex(string name)
        {
            var field = pivotTable.CacheDefinition.Fields.Find(candidate => string.Equals(candidate.Name, name, StringComparison.OrdinalIgnoreCase));
            if (field != null)
            {
                return field.Id;
            }

            return -1;
        }

        /// <summary>
        /// A cache field name maps to its id only when some data field uses that field. A matching
        /// cache field that no data field uses gives -1, even if a data field has that name.
        /// Otherwise a data field name gives that field's FieldIndex.
        /// </summary>
        public int GetFieldIndexByName(string name)
        {
            var field = pivotTable.CacheDefinition.Fields.Find(candidate => string.Equals(candidate.Name, name, StringComparison.OrdinalIgnoreCase));
            var dataField = pivotTable.DataFields.Find(candidate => string.Equals(candidate.Name, name, StringComparison.OrdinalIgnoreCase));
            if (field != null)
            {
                if (pivotTable.DataFields.Find(candidate => candidate.FieldIndex == field.Id) != null)
                {
                    return field.Id;
                }

                return -1;
            }

            if (dataField != null)
            {
                return dataField.FieldIndex;
            }

            return -1;
        }

        /// <summary>
        /// Single cell of the data body. -1 on either axis means the last item, which
        /// FindMatchingItems returns for an axis without selections.
        /// </summary>
        private CellRange4 GetDataCell(int rowIndex, int columnIndex)
        {
            var row = pivotTable.DataBodyRange.Row;
            var column = pivotTable.DataBodyRange.Column;
            if (rowIndex == -1)
            {
                row += RowAxisItems.Count - 1;
            }
            else
            {
                row += rowIndex;
            }

            if (columnIndex == -1)
            {
                column += ColumnAxisItems.Count - 1;
            }
            else
            {
                column += columnIndex;
            }

            return new CellRange4(row, column, 1, 1);
        }

        /// <summary>
        /// Moves the selections for this axis's fields into a new dictionary, removing them from
        /// the input.
        /// </summary>
        private Dictionary<int, int> ExtractAxisItems(List<int> fieldIds, Dictionary<int, int> selections)
        {
            var axisSelections = new Dictionary<int, int>();
            if (selections == null || selections.Count == 0)
            {
                return axisSelections;
            }

            foreach (var fieldId in fieldIds)
            {
                if (fieldId >= 0 && selections.ContainsKey(fieldId))
                {
                    axisSelections.Add(fieldId, selections[fieldId]);
                    selections.Remove(fieldId);
                }
            }

            return axisSelections;
        }

        /// <summary>
        /// Returns the indexes of items whose path has exactly the selected fields at the selected
        /// positions, and whose data field name, if any, matches. E.g. selecting Region at position
        /// 0 matches the Region item row but not its child rows, whose paths also hold Product.
        /// </summary>
        private List<int> FindMatchingItems(List<PivotFieldSettings> items, Dictionary<int, int> selections, string dataFieldName)
        {
            var matches = new List<int>();
            var path = new Dictionary<int, int>();
            string itemDataFieldName = null;
            for (var index = 0; index < items.Count; index++)
            {
                if (items[index].PivotField == null)
                {
                    continue;
                }

                CollectPath(items[index].PivotField, path, ref itemDataFieldName);
                if (itemDataFieldName == null && items[index].LevelIndex >= 0)
                {
                    itemDataFieldName = DataFields[items[index].LevelIndex].Name;
                }

                if (selections.Keys.Count == path.Keys.Count)
                {
                    // Every key must be on the path at the selected position, and equal key counts
                    // make the path hold no other fields.
                    if (selections.Keys.All(key => path.ContainsKey(key) && path[key] == selections[key]))
                    {
                        // Items without a data field name match any requested name.
                        if (string.IsNullOrEmpty(itemDataFieldName) || string.Equals(itemDataFieldName, dataFieldName, StringComparison.OrdinalIgnoreCase))
                        {
                            matches.Add(index);
                        }
                    }
                }

                path.Clear();
                itemDataFieldName = null;
            }

            // An axis with no selections and no match stands for its grand total, marked -1.
            if (matches.Count == 0 && selections.Count == 0)
            {
                matches.Add(-1);
            }

            return matches;
        }

        /// <summary>
        /// Sorts both axis trees by data value before they are flattened into item lists.
        /// </summary>
        private void SortAxesByValue()
        {
            SortAxisByValue(RowFieldIds, RowAxis);
            SortAxisByValue(ColumnFieldIds, ColumnAxis);
        }

        /// <summary>
        /// For each field with a data field and any sort mode but Manual, each node at the level
        /// above has its children reordered by the data field's aggregate over each child's
        /// records. Nulls sort first when ascending and last when descending. List.Sort is not
        /// stable, so children with equal values may change order.
        /// </summary>
        private void SortAxisByValue(IList<int> fieldIds, PivotLayout layout)
        {
            for (var level = 0; level < fieldIds.Count; level++)
            {
                var fieldId = fieldIds[level];
                if (fieldId >= 0)
                {
                    var field = PivotFields[fieldId];
                    if (field.SortMode != PivotItemSortOrder.Manual && field.DataField != null)
                    {
                        var function = field.DataField.Function;
                        var fieldIndex = PivotFields[field.DataField.FieldIndex].FieldIndex;
                        // EnumerateRows(level - 1) yields the parents whose children are this
                        // field's items.
                        foreach (var parent in layout.EnumerateRows(level - 1))
                        {
                            foreach (var child in parent.Children)
                            {
                                child.tag = AggregateValue(child.Indices, fieldIndex, function);
                            }

                            var children = parent.Children.ToList();
                            children.Sort((first, second) =>
                            {
                                var firstValue = ToNullableDouble(first.tag);
                                var secondValue = ToNullableDouble(second.tag);
                                var comparison = 0;
                                if (!firstValue.HasValue && !secondValue.HasValue)
                                {
                                    comparison = 0;
                                }
                                else if (firstValue.HasValue && secondValue.HasValue)
                                {
                                    if (firstValue.Value < secondValue.Value)
                                    {
                                        comparison = -1;
                                    }
                                    else if (firstValue.Value > secondValue.Value)
                                    {
                                        comparison = 1;
                                    }
                                    else
                                    {
                                        comparison = 0;
                                    }
                                }
                                else if (!firstValue.HasValue)
                                {
                                    comparison = -1;
                                }
                                else
                                {
                                    comparison = 1;
                                }

                                if (field.SortMode == PivotItemSortOrder.Descending)
                                {
                                    comparison *= -1;
                                }

                                return comparison;
                            });

                            parent.Children.Clear();
                            foreach (var child in children)
                            {
                                parent.Children.Add(child);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only boxed double and int values count as numbers here, and counts come back boxed as
        /// int. Anything else, errors included, sorts as null.
        /// </summary>
        private static double? ToNullableDouble(object value)
        {
            if (value is double number)
            {
                return number;
            }
            else if (value is int integer)
            {
                return integer;
            }

            return null;
        }

        /// <summary>
        /// Maps subtotal types to consolidation functions; Automatic and any type without a case
        /// give Sum.
        /// </summary>
        private ConsolidationFunction ToConsolidationFunction(SubtotalType type)
        {
            switch (type)
            {
                case SubtotalType.Count:
                    return ConsolidationFunction.Count;

                case SubtotalType.Average:
                    return ConsolidationFunction.Average;

                case SubtotalType.Max:
                    return ConsolidationFunction.Max;

                case SubtotalType.Min:
                    return ConsolidationFunction.Min;

                case SubtotalType.Product:
                    return ConsolidationFunction.Product;

                case SubtotalType.CountNums:
                    return ConsolidationFunction.CountNums;

                case SubtotalType.StdDev:
                    return ConsolidationFunction.StdDev;

                case SubtotalType.StdDevP:
                    return ConsolidationFunction.StdDevp;

                case SubtotalType.Var:
                    return ConsolidationFunction.Var;

                case SubtotalType.VarP:
                    return ConsolidationFunction.Varp;

                default:
                    return ConsolidationFunction.Sum;
            }
        }

        /// <summary>
        /// Sizes the label blocks before anything is written: the page-field grid, any shift of
        /// OriginRow, the header rows above the data, and the row-label columns with each row
        /// field's indent column.
        /// </summary>
        public void UpdateLayoutDimensions()
        {
            var cellCount = DataCells.Count;
            if (cellCount > 0)
            {
                // Indent here is the number of page fields per block line, and 0 means no
                // wrapping. E.g. 5 fields with Indent 2 and CompactRows give 2 columns and 3 rows,
                // the rounding-up step adding the last row.
                if (pivotTable.CompactRows)
                {
                    if (pivotTable.Indent == 0)
                    {
                        RowBlockCount = 1;
                        ColumnBlockCount = cellCount;
                    }
                    else
                    {
                        ColumnBlockCount = pivotTable.Indent;
                        RowBlockCount = cellCount / pivotTable.Indent;
                        if ((RowBlockCount * pivotTable.Indent) < cellCount)
                        {
                            RowBlockCount++;
                        }
                    }
                }
                else if (pivotTable.Indent == 0)
                {
                    ColumnBlockCount = 1;
                    RowBlockCount = cellCount;
                }
                else
                {
                    RowBlockCount = pivotTable.Indent;
                    ColumnBlockCount = cellCount / pivotTable.Indent;
                    if ((ColumnBlockCount * pivotTable.Indent) < cellCount)
                    {
                        ColumnBlockCount++;
                    }
                }

                // Moves OriginRow down when the page block plus one blank row does not fit above
                // it. E.g. OriginRow 2 with 3 block rows gives -2, so OriginRow becomes 4.
                var freeRows = (OriginRow - RowBlockCount) - 1;
                if (freeRows < 0)
                {
                    OriginRow -= freeRows;
                }
            }
            else
            {
                RowBlockCount = 0;
                ColumnBlockCount = 0;
            }

            ColumnLabelRows = 1;
            if (ColumnFieldIds.Count == 1 && ColumnFieldIds[0] < 0 && ShowColumnTotals)
            {
                ColumnLabelRows = 0;
            }

            // The data body starts after the header rows plus one row per column field.
            DataOffsetRows = ColumnLabelRows + ColumnFieldIds.Count;
            if (RowFieldIds.Count > 0)
            {
                // A field that shares its column keeps the next field in the same indent column.
                // E.g. field A with both ColumnTotalsEnabled and ShowTotalsRow, then B without
                // them, then C, gives levels 0, 0, 1 and two label columns.
                var levels = new List<int>();
                var sharesColumn = false;
                var level = -1;
                for (var index = 0; index < RowFieldIds.Count; index++)
                {
                    if (!sharesColumn)
                    {
                        level++;
                    }

                    levels.Add(level);
                    var fieldId = RowFieldIds[index];
                    if (fieldId == -2)
                    {
                        sharesColumn = HasRowFieldTotals && HasColumnFieldTotals;
                    }
                    else
                    {
                        sharesColumn = PivotFields[fieldId].ColumnTotalsEnabled && PivotFields[fieldId].ShowTotalsRow;
                    }
                }

                RowIndentLevels = levels;
                RowLabelColumns = level + 1;
            }
            else if (DataFields.Count == 1 && ColumnFieldIds.Count > 0)
            {
                // With no row fields, one column is still reserved for the single data field's
                // caption when column fields exist.
                RowLabelColumns = 1;
            }
            else
            {
                RowLabelColumns = 0;
            }
        }

        /// <summary>
        /// Full rebuild, batched between BeginUpdate and EndUpdate. The trees are filtered and
        /// sorted before BuildRows flattens them. Single-axis calculated totals are gathered before
        /// cross totals, and both before CalculateValues. The new bounds are cleared before labels
        /// and values are written.
        /// </summary>
        public void Rebuild()
        {
            Sheet.Workbook.BeginUpdate();
            // Clears the areas of the previous layout before its sizes change.
            ClearPivotArea();
            UpdateLayoutDimensions();
            Cache.BuildItemTable();
            // Field results are built before the trees, whose construction checks each record
            // against them through GetHiddenItemIndexes.
            pivotTable.Tracker.BuildFieldResults(RowFieldIds, ColumnFieldIds);
            RowAxis = CreateAxisLayout(true);
            ColumnAxis = CreateAxisLayout(false);
            ApplyValueFilters();
            SortAxesByValue();
            RowAxisItems = RowAxis.BuildRows();
            ColumnAxisItems = ColumnAxis.BuildRows();
            CollectCalculatedItemTotals();
            CollectCalculatedItemCrossTotals();
            // When no record is visible, EnsureAxisSubtotals drops the record lists from both
            // trees.
            EnsureAxisSubtotals();
            CalculateValues();
            // The new layout's areas replace the stored ones and are cleared before writing.
            pivotTable.FilterArea = pivotTable.Bounds;
            pivotTable.DataArea = pivotTable.FilterRange;
            ClearPivotArea();
            RenderLayout();
            ApplyNumberFormats();
            // Snapshots the sheet index of each cell in the layout.
            pivotTable.CachedLayout = GetCellIndexMatrix();
            NotifyExtensions();
            visibleRecords = null;
            Sheet.Workbook.EndUpdate();
        }

        /// <summary>
        /// Applies value filters to the row axis first, then to the column axis with rowRootIndices
        /// set to the row root's remaining records, so column measures ignore rows the row filters
        /// removed.
        /// </summary>
        private void ApplyValueFilters()
        {
            ApplyAxisFilters(RowAxis, RowFieldIds);
            if (RowAxis.rootNode != null)
            {
                rowRootIndices = RowAxis.rootNode.Indices;
            }

            ApplyAxisFilters(ColumnAxis, ColumnFieldIds);
            rowRootIndices = null;
        }

        /// <summary>
        /// Applies the value filters of an axis's fields in the order the tracker lists them. Nodes
        /// whose children belong to a filtered field are collected per filter, filtered in that
        /// order, and their record lists re-sorted. A root left with no children loses all its
        /// records.
        /// </summary>
        private void ApplyAxisFilters(PivotLayout layout, List<int> fieldIds)
        {
            var filters = pivotTable.Tracker.GetFieldFilters(fieldIds);
            if (filters.Count == 0)
            {
                return;
            }

            // orderedFilters follows the Tracker.Filters order and keeps only the filters for this
            // axis.
            var orderedFilters = new List<KeyValuePair<int, PivotFilterData>>();
            foreach (var filter in pivotTable.Tracker.Filters)
            {
                foreach (var pair in filters)
                {
                    if (pair.Value == filter)
                    {
                        orderedFilters.Add(pair);
                        break;
                    }
                }
            }

            var root = layout.rootNode;
            if (root == null)
            {
                return;
            }

            var nodesByFilter = new Dictionary<int, List<PivotNode>>();
            CollectFilterNodes(filters, orderedFilters, nodesByFilter, root);
            ApplyFiltersToNodes(orderedFilters, nodesByFilter);
            if (root.Children.Count > 0)
            {
                root.SortIndices();
            }
            else
            {
                root.Indices.Clear();
            }
        }

        /// <summary>
        /// Filters are applied in list order, so a later filter sees only the children an earlier
        /// one kept.
        /// </summary>
        private void ApplyFiltersToNodes(List<KeyValuePair<int, PivotFilterData>> orderedFilters, Dictionary<int, List<PivotNode>> nodesByFilter)
        {
            for (var index = 0; index < orderedFilters.Count; index++)
            {
                if (nodesByFilter.TryGetValue(index, out List<PivotNode> nodes))
                {
                    foreach (var node in nodes)
                    {
                        FilterNodes(node.Children, orderedFilters[index].Value);
                        node.SortIndices();
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first walk that records each node whose first child belongs to a filtered field,
        /// under the index of that filter in orderedFilters; the first child decides for the whole
        /// node.
        /// </summary>
        private static void CollectFilterNodes(Dictionary<int, PivotFilterData> filters, List<KeyValuePair<int, PivotFilterData>> orderedFilters, Dictionary<int, List<PivotNode>> nodesByFilter, PivotNode node)
        {
            if (node == null || node.Children == null || node.Children.Count == 0)
            {
                return;
            }

            var firstChild = node.Children[0];
            if (firstChild.sourceField != null && filters.TryGetValue(firstChild.sourceField.FieldIndex, out PivotFilterData filter))
            {
                var filterIndex = orderedFilters.FindIndex(pair => pair.Value == filter);
                List<PivotNode> nodes;
                if (nodesByFilter.ContainsKey(filterIndex))
                {
                    nodes = nodesByFilter[filterIndex];
                }
                else
                {
                    nodes = new List<PivotNode>();
                    nodesByFilter.Add(filterIndex, nodes);
                }

                nodes.Add(node);
            }

            foreach (var child in node.Children)
            {
                CollectFilterNodes(filters, orderedFilters, nodesByFilter, child);
            }
        }

        /// <summary>
        /// Measures each node with the filter's data field over its records, limited to
        /// rowRootIndices when set, turning errors into double.MinValue; a null measure converts to
        /// 0. It then asks the auto filter which index spans to keep and rebuilds the list in place
        /// from those spans.
        /// </summary>
        private void FilterNodes(IList<PivotNode> nodes, PivotFilterData filter)
        {
            var values = new List<double>();
            foreach (var node in nodes)
            {
                object value;
                var dataIndex = filter.MeasureFieldIndex;
                var function = DataFields[dataIndex].Function;
                if (DataFields[dataIndex].IsCalculated)
                {
                    value = EvaluateFieldFormula(Intersect(node.Indices, rowRootIndices), Cache.Fields[DataFields[dataIndex].FieldIndex]);
                }
                else
                {
                    value = AggregateValue(Intersect(node.Indices, rowRootIndices), PivotFields[DataFields[dataIndex].FieldIndex].FieldIndex, function);
                }

                if (value is CalcError)
                {
                    values.Add(double.MinValue);
                }
                else
                {
                    values.Add(Convert.ToDouble(value));
                }
            }

            var context = new PivotValueContext(pivotTable, values);
            var span = new IndexSpan();
            span.SetBounds(0, nodes.Count);
            var spans = filter.AutoFilter.FilterRange(context, span);
            var original = new List<PivotNode>(nodes);
            nodes.Clear();
            foreach (var result in spans)
            {
                for (var index = result.Start; index < result.End; index++)
                {
                    nodes.Add(original[index]);
                }
            }
        }

        /// <summary>
        /// Tells each extension the sheet name and the data body range.
        /// </summary>
        private void NotifyExtensions()
        {
            var ranges = new List<CellRange4>();
            ranges.Add(pivotTable.DataBodyRange);
            foreach (IPivotSink extension in pivotTable.Extensions)
            {
                extension.UpdateSeriesNames(Sheet.Name, ranges);
            }
        }

        /// <summary>
        /// Matrix of Sheet.GetIndex values over TotalRows by TotalColumns, starting at the origin.
        /// </summary>
        internal int[,] GetCellIndexMatrix()
        {
            var matrix = new int[TotalRows, TotalColumns];
            for (var row = 0; row < TotalRows; row++)
            {
                for (var column = 0; column < TotalColumns; column++)
                {
                    matrix[row, column] = Sheet.GetIndex(OriginRow + row, OriginColumn + column);
                }
            }

            return matrix;
        }

        /// <summary>
        /// Position of the values pseudo-field in a field list, or -1.
        /// </summary>
        private int IndexOfDataField(IList<int> fieldIds)
        {
            for (var index = 0; index < fieldIds.Count; index++)
            {
                if (fieldIds[index] == -2)
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Creates an axis layout. levelCount is the position of the values pseudo-field, and only
        /// a layout that holds it is expanded by field after its tree is built.
        /// </summary>
        private PivotLayout CreateAxisLayout(bool isRowAxis)
        {
            var layout = new PivotLayout();
            layout.cube = pivotTable;
            layout.isTabular = isRowAxis;
            if (isRowAxis)
            {
                layout.fieldIndexes = RowFieldIds;
            }
            else
            {
                layout.fieldIndexes = ColumnFieldIds;
            }

            layout.levelCount = IndexOfDataField(layout.fieldIndexes);
            layout.rootNode = BuildAxisTree(layout);
            return layout;
        }

        /// <summary>
        /// Builds an axis tree from the visible records. Records are sorted by item order field by
        /// field, then walked once. When a record differs from the previous one at some level, the
        /// walk climbs back to that level's parent and starts new nodes there, so each leaf gathers
        /// the records sharing every item. E.g. (East,A), (East,B), (West,A) give East with A and
        /// B, then West with A. Returns null when no record is visible and no calculated items
        /// apply.
        /// </summary>
        private PivotNode BuildAxisTree(PivotLayout layout)
        {
            if (layout.fieldIndexes == null || !layout.fieldIndexes.Any())
            {
                return null;
            }

            var fieldIds = new List<int>();
            var cacheFieldIndexes = new List<int>();
            // Per field, a table from cache item index to one-based position in ItemCollection for
            // Index items without Selected; all other entries stay 0.
            var itemOrders = new List<int[]>();
            foreach (var fieldId in layout.fieldIndexes)
            {
                if (fieldId < 0)
                {
                    continue;
                }

                fieldIds.Add(fieldId);
                var cacheFieldIndex = PivotFields[fieldId].FieldIndex;
                cacheFieldIndexes.Add(cacheFieldIndex);
                var order = new int[Cache.Fields[cacheFieldIndex].Items.Count];
                var items = PivotFields[fieldId].ItemCollection;
                for (var index = 0; index < items.Count; index++)
                {
                    var item = items[index];
                    if (item.Source == PivotSubtotalType.Index && !item.Selected)
                    {
                        order[item.Index] = index + 1;
                    }
                }

                itemOrders.Add(order);
            }

            bool otherAxisHasCalculatedItems;
            if (layout.isTabular)
            {
                otherAxisHasCalculatedItems = HasCalculatedItems(ColumnFieldIds);
            }
            else
            {
                otherAxisHasCalculatedItems = HasCalculatedItems(RowFieldIds);
            }

            // Calculated item nodes are needed when this axis has calculated items and at least
            // one real field, or when the other axis has any.
            var addCalculatedItems = (HasCalculatedItems(layout.fieldIndexes) && fieldIds.Count > 0) | otherAxisHasCalculatedItems;
            var root = new PivotNode(layout);
            root.Indices = null;
            if (cacheFieldIndexes.Count > 0)
            {
                var records = GetHiddenItemIndexes();
                if (records.Count == 0 && !addCalculatedItems)
                {
                    return null;
                }

                if (records.Count != 0)
                {
                    // Compares records level by level; the first field whose items differ decides
                    // by their positions, so the tree comes out in display order.
                    records.Sort((first, second) =>
                    {
                        var firstRecord = Cache.ItemTable.Groups[first];
                        var secondRecord = Cache.ItemTable.Groups[second];
                        for (var sortLevel = 0; sortLevel < cacheFieldIndexes.Count; sortLevel++)
                        {
                            var sortField = cacheFieldIndexes[sortLevel];
                            var firstItem = firstRecord[sortField];
                            var secondItem = secondRecord[sortField];
                            if (firstItem != secondItem)
                            {
                                var sortOrder = itemOrders[sortLevel];
                                if (sortOrder[firstItem] < sortOrder[secondItem])
                                {
                                    return -1;
                                }

                                if (sortOrder[firstItem] > sortOrder[secondItem])
                                {
                                    return 1;
                                }
                            }
                        }

                        return 0;
                    });
                    var record = Cache.ItemTable.Groups[records[0]];
                    PivotNode node = null;
                    var parent = root;
                    for (var level = 0; level < cacheFieldIndexes.Count; level++)
                    {
                        node = new PivotNode(layout);
                        // Stored positions are zero-based, hence the minus one.
                        node.position = itemOrders[level][record[cacheFieldIndexes[level]]] - 1;
                        node.sourceField = PivotFields[fieldIds[level]];
                        parent.Children.Add(node);
                        parent = node;
                    }

                    if (node == null)
                    {
                        throw new InvalidOperationException("CacheField was not found");
                    }

                    node.Indices.Add(records[0]);

                    for (var recordIndex = 1; recordIndex < records.Count; recordIndex++)
                    {
                        var nextRecord = Cache.ItemTable.Groups[records[recordIndex]];
                        for (var level = 0; level < cacheFieldIndexes.Count; level++)
                        {
                            var cacheFieldIndex = cacheFieldIndexes[level];
                            if (nextRecord[cacheFieldIndex] != record[cacheFieldIndex])
                            {
                                record = nextRecord;
                                // Climbs count-minus-level steps from the leaf to the parent of
                                // the differing level; e.g. two fields differing at level 0 climb
                                // two steps to the root.
                                for (var back = cacheFieldIndexes.Count - 1; back >= level; back--)
                                {
                                    parent = parent.Parent;
                                }

                                for (var depth = level; depth < cacheFieldIndexes.Count; depth++)
                                {
                                    node = new PivotNode(layout);
                                    node.position = itemOrders[depth][record[cacheFieldIndexes[depth]]] - 1;
                                    node.sourceField = PivotFields[fieldIds[depth]];
                                    parent.Children.Add(node);
                                    parent = node;
                                }
                            }
                        }

                        // node is now the leaf for this record's items.
                        node.Indices.Add(records[recordIndex]);
                    }
                }
            }

            // Intersect merges record lists on the assumption that they are in ascending order.
            root.SortIndices();
            if (addCalculatedItems)
            {
                AddCalculatedItemNodes(root, layout, otherAxisHasCalculatedItems, 0);
            }

            root.PruneHidden();
            root.SetLevel(-1);
            root.AddMissingItems();
            if (layout.levelCount >= 0)
            {
                root.ExpandByField();
            }

            return root;
        }

        /// <summary>
        /// Returns the indexes of visible records, computed once and cached in visibleRecords. A
        /// record is dropped when any of its cache items is hidden, or when the tracker's field
        /// results reject it. A page field with a single page item hides every other item of its
        /// cache field; otherwise, items with Selected set are hidden.
        /// </summary>
        internal List<int> GetHiddenItemIndexes()
        {
            if (visibleRecords == null)
            {
                visibleRecords = new List<int>();
            }
            else
            {
                return visibleRecords;
            }

            var hidden = new List<bool[]>();
            foreach (var cacheField in Cache.Fields)
            {
                hidden.Add(new bool[cacheField.Items.Count]);
            }

            foreach (var field in PivotFields)
            {
                if (field.Axis == PivotFieldAxis.AxisPage && !field.IsStale)
                {
                    var pageItem = field.FindPageItem();
                    if (pageItem.Tertiary > -1)
                    {
                        var selected = field.ItemCollection[pageItem.Tertiary].Index;
                        for (var index = 0; index < hidden[field.FieldIndex].Length; index++)
                        {
                            if (index != selected)
                            {
                                hidden[field.FieldIndex][index] = true;
                            }
                        }

                        continue;
                    }
                }

                foreach (var item in field.ItemCollection)
                {
                    if (item.Source == PivotSubtotalType.Index && item.Selected)
                    {
                        hidden[field.FieldIndex][item.Index] = true;
                    }
                }
            }

            for (var recordIndex = 0; recordIndex < Cache.ItemTable.Groups.Count; recordIndex++)
            {
                var record = Cache.ItemTable.Groups[recordIndex];
                var visible = true;
                var passesFilters = pivotTable.Tracker.EvaluateFieldResults(record);
                for (var fieldIndex = 0; fieldIndex < record.Count; fieldIndex++)
                {
                    // Negative item indexes are skipped, so such an entry never hides a record.
                    if (record[fieldIndex] >= 0 && hidden[fieldIndex][record[fieldIndex]])
                    {
                        visible = false;
                        break;
                    }
                }

                if (visible & passesFilters)
                {
                    visibleRecords.Add(recordIndex);
                }
            }

            return visibleRecords;
        }

        /// <summary>
        /// Merges two ascending index lists into their common values; e.g. 1, 3, 5, 7 and 3, 4, 5
        /// give 3, 5. A null list means no restriction, so the other list itself is returned, and
        /// two nulls give null.
        /// </summary>
        private IList<int> Intersect(IList<int> first, IList<int> second)
        {
            if (first == null)
            {
                return second;
            }

            if (second == null)
            {
                return first;
            }

            var firstIndex = 0;
            var secondIndex = 0;
            var result = new List<int>();
            while (firstIndex < first.Count && secondIndex < second.Count)
            {
                var firstValue = first[firstIndex];
                var secondValue = second[secondIndex];
                if (firstValue == secondValue)
                {
                    result.Add(firstValue);
                    firstIndex++;
                    secondIndex++;
                }
                else if (firstValue < secondValue)
                {
                    firstIndex++;
                }
                else
                {
                    secondIndex++;
                }
            }

            return result;
        }

        /// <summary>
        /// Folds the cache items of a field over the given records with a consolidation function.
        /// The first error item found is returned at once. When there are no records, or every
        /// record's item is Multi, the result is null. A null result from a function becomes 0.0;
        /// e.g. Count over three records, one of them Multi, gives 2.
        /// </summary>
        internal object AggregateValue(IList<int> indexes, int fieldIndex, ConsolidationFunction function)
        {
            var hasValues = false;
            foreach (var recordIndex in indexes)
            {
                var itemIndex = Cache.ItemTable.Groups[recordIndex][fieldIndex];
                var item = Cache.Fields[fieldIndex].Items[itemIndex];
                if (item.kind == PivotAxisCode.Error)
                {
                    return item.ErrorValue;
                }

                if (item.kind != PivotAxisCode.Multi)
                {
                    hasValues = true;
                }
            }

            if (!hasValues)
            {
                return null;
            }

            object result;
            result = null;

            switch (function)
            {
                case ConsolidationFunction.Sum:
                    result = PivotAggregates.Sum(GetNumericValues(indexes, fieldIndex));
                    break;

                case ConsolidationFunction.Varp:
                    result = PivotAggregates.VarP(GetNumericValues(indexes, fieldIndex));
                    break;

                case ConsolidationFunction.Var:
                    result = PivotAggregates.Var(GetNumericValues(indexes, fieldIndex));
                    break;

                case ConsolidationFunction.StdDevp:
                    result = PivotAggregates.StdDevP(GetNumericValues(indexes, fieldIndex));
                    break;

                case ConsolidationFunction.StdDev:
                    result = PivotAggregates.StdDev(GetNumericValues(indexes, fieldIndex));
                    break;

                case ConsolidationFunction.Product:
                    result = PivotAggregates.Product(GetNumericValues(indexes, fieldIndex));
                    break;

                case ConsolidationFunction.Min:
                    result = PivotAggregates.Min(GetComparableValues(indexes, fieldIndex));
                    break;

                case ConsolidationFunction.Max:
                    result = PivotAggregates.Max(GetComparableValues(indexes, fieldIndex));
                    break;

                case ConsolidationFunction.Average:
                    result = PivotAggregates.Average(GetNumericValues(indexes, fieldIndex));
                    break;

                case ConsolidationFunction.CountNums:
                    result = CountNumbers(indexes, fieldIndex);
                    break;

                case ConsolidationFunction.Count:
                    result = CountValues(indexes, fieldIndex);
                    break;

                case ConsolidationFunction.DistinctCount:
                    result = CountDistinctNumbers(indexes, fieldIndex);
                    break;

                case ConsolidationFunction.Unknown:
                    break;
            }

            if (result != null)
            {
                return result;
            }

            return 0.0;
        }

        /// <summary>
        /// Adds the calculated-item totals recorded for this pair of row and column items to the
        /// cell value and folds them with the function. An error total is returned at once. With no
        /// value and no matching total, the result is null.
        /// </summary>
        internal object ApplyCalculatedItems(PivotFieldSettings rowItem, PivotFieldSettings columnItem, object value, ConsolidationFunction function)
        {
            if (calculatedTotals == null || calculatedTotals.Count == 0)
            {
                return value;
            }

            var values = new List<double>();
            if (value != null)
            {
                values.Add(Convert.ToDouble(value));
            }

            foreach (var total in calculatedTotals)
            {
                if (total.Matches(rowItem.PivotField, columnItem.PivotField))
                {
                    if (total.Tag is CalcError)
                    {
                        return total.Tag;
                    }

                    values.Add(Convert.ToDouble(total.Tag));
                }
            }

            if (values.Count == 0)
            {
                return null;
            }

            return AggregateDoubles(values, function);
        }

        /// <summary>
        /// Numbers of the records: number items give their value and date items their OLE
        /// Automation date serial; other kinds are skipped.
        /// </summary>
        private List<double> GetNumericValues(IList<int> indexes, int fieldIndex)
        {
            var values = new List<double>();
            foreach (var recordIndex in indexes)
            {
                var itemIndex = Cache.ItemTable.Groups[recordIndex][fieldIndex];
                var item = Cache.Fields[fieldIndex].Items[itemIndex];
                if (item.kind == PivotAxisCode.None)
                {
                    values.Add(item.NumberValue);
                }
                else if (item.kind == PivotAxisCode.Data)
                {
                    values.Add(item.DateValue.ToOADate());
                }
            }

            return values;
        }

        /// <summary>
        /// Same extraction as GetNumericValues, used for Min and Max.
        /// </summary>
        private List<double> GetComparableValues(IList<int> indexes, int fieldIndex)
        {
            var values = new List<double>();
            foreach (var recordIndex in indexes)
            {
                var itemIndex = Cache.ItemTable.Groups[recordIndex][fieldIndex];
                var item = Cache.Fields[fieldIndex].Items[itemIndex];
                if (item.kind == PivotAxisCode.None)
                {
                    values.Add(item.NumberValue);
                }
                else if (item.kind == PivotAxisCode.Data)
                {
                    values.Add(item.DateValue.ToOADate());
                }
            }

            return values;
        }

        /// <summary>
        /// Counts the records whose item is not Multi; null when there are none.
        /// </summary>
        private int? CountValues(IList<int> indexes, int fieldIndex)
        {
            var count = 0;
            var hasValues = false;
            foreach (var recordIndex in indexes)
            {
                var itemIndex = Cache.ItemTable.Groups[recordIndex][fieldIndex];
                if (Cache.Fields[fieldIndex].Items[itemIndex].kind != PivotAxisCode.Multi)
                {
                    count++;
                    hasValues = true;
                }
            }

            if (hasValues)
            {
                return count;
            }

            return null;
        }

        /// <summary>
        /// Counts the records whose item is a plain number, so dates are not counted; null when
        /// there are none.
        /// </summary>
        private int? CountNumbers(IList<int> indexes, int fieldIndex)
        {
            var count = 0;
            var hasValues = false;
            foreach (var recordIndex in indexes)
            {
                var itemIndex = Cache.ItemTable.Groups[recordIndex][fieldIndex];
                if (Cache.Fields[fieldIndex].Items[itemIndex].kind == PivotAxisCode.None)
                {
                    count++;
                    hasValues = true;
                }
            }

            if (hasValues)
            {
                return count;
            }

            return null;
        }

        /// <summary>
        /// Counts distinct cache items among the number items; e.g. item indexes 2, 2, 5 count 2.
        /// Null when there are none.
        /// </summary>
        private int? CountDistinctNumbers(IList<int> indexes, int fieldIndex)
        {
            var count = 0;
            var hasValues = false;
            var seen = new HashSet<int>();
            foreach (var recordIndex in indexes)
            {
                var itemIndex = Cache.ItemTable.Groups[recordIndex][fieldIndex];
                if (Cache.Fields[fieldIndex].Items[itemIndex].kind == PivotAxisCode.None && !seen.Contains(itemIndex))
                {
                    seen.Add(itemIndex);
                    count++;
                    hasValues = true;
                }
            }

            if (hasValues)
            {
                return count;
            }

            return null;
        }

        /// <summary>
        /// Turns a drill-down filter into data-body ranges. Selections are split between row and
        /// column fields, the key -2 lists data field indexes, and the matching items on each axis
        /// are combined into ranges. A null or inactive filter gives null.
        /// </summary>
        internal List<CellRange4> GetDrillDownRanges(FilterSettings filter)
        {
            if (filter == null || IsFilterInactive(filter))
            {
                return null;
            }

            var selections = GetFilterSelections(filter);
            var rowSelections = ExtractAxisSelections(RowFieldIds, selections);
            var columnSelections = ExtractAxisSelections(ColumnFieldIds, selections);
            var dataFieldNames = new List<string>();
            if (selections != null && selections.ContainsKey(-2))
            {
                foreach (var dataIndex in selections[-2])
                {
                    dataFieldNames.Add(DataFields[dataIndex].Name);
                }
            }

            var rows = FindMatchingItemsInSet(RowAxisItems, rowSelections, dataFieldNames);
            var columns = FindMatchingItemsInSet(ColumnAxisItems, columnSelections, dataFieldNames);
            return BuildRanges(rows, columns).ToList();
        }

        /// <summary>
        /// Builds one column span per matched column, holding a segment per matched row, or the
        /// full data height when no row matched, and returns the regions IntervalList enumerates.
        /// </summary>
        private IEnumerable<CellRange4> BuildRanges(List<int> rows, List<int> columns)
        {
            var firstRow = pivotTable.DataBodyRange.Row;
            var firstColumn = pivotTable.DataBodyRange.Column;
            var regions = new IntervalList();
            foreach (var columnIndex in columns)
            {
                var column = firstColumn + columnIndex;
                var span = new TextSpan()
                {
                    Start = column,
                    Length = 1,
                };
                if (rows == null || rows.Count == 0)
                {
                    span.Formats.AddSegment(new IndexSpan
                    {
                        Start = firstRow,
                        Length = RowAxisItems.Count,
                    }, true);
                }
                else
                {
                    foreach (var rowIndex in rows)
                    {
                        var row = firstRow + rowIndex;
                        span.Formats.AddSegment(new IndexSpan
                        {
                            Start = row,
                            Length = 1,
                        }, true);
                    }
                }

                regions.Add(span, true);
            }

            return regions.EnumerateRegions();
        }

        /// <summary>
        /// A filter counts as active only when both IsEnabled and IsHidden are set.
        /// </summary>
        private bool IsFilterInactive(FilterSettings filter)
        {
            if (filter.IsEnabled && filter.IsHidden)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keys are the item Position values, mapped to their Values lists; a filter without items
        /// gives null.
        /// </summary>
        private Dictionary<int, List<int>> GetFilterSelections(FilterSettings filter)
        {
            if (filter.Items == null || filter.Items.Count == 0)
            {
                return null;
            }

            var selections = new Dictionary<int, List<int>>();
            foreach (var item in filter.Items)
            {
                selections.Add(item.Position, item.Values);
            }

            return selections;
        }

        /// <summary>
        /// Like FindMatchingItems, but each selected field lists several allowed positions and the
        /// data field names come from a list; no -1 fallback is added.
        /// </summary>
        private List<int> FindMatchingItemsInSet(List<PivotFieldSettings> items, Dictionary<int, List<int>> selections, List<string> dataFieldNames)
        {
            var matches = new List<int>();
            var path = new Dictionary<int, int>();
            string itemDataFieldName = null;
            for (var index = 0; index < items.Count; index++)
            {
                if (items[index].PivotField == null)
                {
                    continue;
                }

                CollectPath(items[index].PivotField, path, ref itemDataFieldName);
                if (itemDataFieldName == null && items[index].LevelIndex >= 0)
                {
                    itemDataFieldName = DataFields[items[index].LevelIndex].Name;
                }

                if (selections.Keys.Count == path.Keys.Count)
                {
                    // Items without a data field name match any name list, including an empty one.
                    if (selections.Keys.All(key => path.ContainsKey(key) && selections[key].Contains(path[key])))
                    {
                        if (string.IsNullOrEmpty(itemDataFieldName) || ContainsName(itemDataFieldName, dataFieldNames))
                        {
                            matches.Add(index);
                        }
                    }
                }

                path.Clear();
                itemDataFieldName = null;
            }

            return matches;
        }

        private bool ContainsName(string name, List<string> names)
        {
            foreach (var candidate in names)
            {
                if (string.Equals(candidate, name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        private Dictionary<int, List<int>> ExtractAxisSelections(List<int> fieldIds, Dictionary<int, List<int>> selections)
        {
            var axisSelections = new Dictionary<int, List<int>>();
            if (selections == null || selections.Count == 0)
            {
                return axisSelections;
            }

            foreach (var fieldId in fieldIds)
            {
                if (fieldId >= 0 && selections.ContainsKey(fieldId))
                {
                    axisSelections.Add(fieldId, selections[fieldId]);
                    selections.Remove(fieldId);
                }
            }

            return axisSelections;
        }

        /// <summary>
        /// Builds a drill-down filter from a range inside the data body. Each row and column item
        /// in the range adds the fields and positions on its path. Fields whose every item was
        /// selected are dropped, and the rest become filter items. Returns null when the range
        /// reaches outside the data body.
        /// </summary>
        internal FilterSettings CreateDrillRequest(CellRange4 range)
        {
            var request = new FilterSettings();
            var bodyRange = pivotTable.DataBodyRange;
            var intersection = default(CellRange4);
            intersection.Row = bodyRange.Row;
            intersection.Column = bodyRange.Column;
            intersection.RowCount = bodyRange.RowCount;
            intersection.ColumnCount = bodyRange.ColumnCount;
            intersection.IntersectWith(range);
            // The range lies inside the body only if intersecting leaves it unchanged.
            if (!intersection.Equals(range))
            {
                return null;
            }

            var selections = new Dictionary<int, List<int>>();
            var columnOffset = range.Column - pivotTable.DataBodyRange.Column;
            var rowOffset = range.Row - pivotTable.DataBodyRange.Row;
            CollectRangeSelections(rowOffset, range.RowCount, selections, RowAxisItems);
            CollectRangeSelections(columnOffset, range.ColumnCount, selections, ColumnAxisItems);
            var completeFields = new List<int>();
            foreach (var pair in selections)
            {
                // Selecting every item of a field is no restriction, so the field is left out.
                if (PivotFields[pair.Key].ItemCollection.Count == pair.Value.Count)
                {
                    completeFields.Add(pair.Key);
                }
            }

            foreach (var fieldId in completeFields)
            {
                selections.Remove(fieldId);
            }

            request.IsEnabled = true;
            foreach (var pair in selections)
            {
                request.Items.Add(new FilterItem
                {
                    Position = pair.Key,
                    Values = pair.Value,
                });
            }

            return request;
        }

        /// <summary>
        /// Collects path selections for count items starting at start; items without a node add
        /// nothing.
        /// </summary>
        private void CollectRangeSelections(int start, int count, Dictionary<int, List<int>> selections, List<PivotFieldSettings> items)
        {
            for (var index = start; index < start + count; index++)
            {
                var item = items[index];
                string dataFieldName = null;
                if (item.PivotField != null)
                {
                    CollectPathSelections(item.PivotField, selections, ref dataFieldName);
                }
            }
        }

        /// <summary>
        /// Like CollectPath, but gathers every distinct position per field instead of one.
        /// </summary>
        private void CollectPathSelections(PivotNode node, Dictionary<int, List<int>> selections, ref string dataFieldName)
        {
            if (node.sourceField != null)
            {
                var fieldIndex = node.sourceField.FieldIndex;
                var position = node.position;
                if (!selections.ContainsKey(fieldIndex))
                {
                    selections.Add(fieldIndex, new List<int>() { position });
                }
                else if (!selections[fieldIndex].Contains(position))
                {
                    selections[fieldIndex].Add(position);
                }
            }

            if (node.group != null)
            {
                dataFieldName = node.group.Name;
            }

            if (node.Parent != null)
            {
                CollectPathSelections(node.Parent, selections, ref dataFieldName);
            }
        }

        /// <summary>
        /// True when any field in the list, other than the values pseudo-field, has a cache item
        /// with IsSelected set, the flag that marks calculated items throughout this class.
        /// </summary>
        private bool HasCalculatedItems(List<int> fieldIds)
        {
            foreach (var fieldId in fieldIds)
            {
                if (fieldId != -2)
                {
                    foreach (var item in Cache.Fields[fieldId].Items)
                    {
                        if (item.IsSelected)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Evaluates a calculated field's formula for the given records. Each referenced field
        /// becomes an argument, aggregated with Sum, or with the function of a data field over that
        /// field when useDataFieldFunction is set. Formula fields are evaluated recursively, and
        /// nulls become 0.
        /// </summary>
        private object EvaluateFieldFormula(IList<int> indexes, PivotField field, bool useDataFieldFunction = false)
        {
            Cache.ParseFieldFormula(field);
            var arguments = new Dictionary<string, object>();
            foreach (var pair in field.ItemIndexByName)
            {
                object value;
                if (Cache.Fields[pair.Value].HasFormula)
                {
                    value = EvaluateFieldFormula(indexes, Cache.Fields[pair.Value]);
                }
                else
                {
                    var function = ConsolidationFunction.Sum;
                    if (useDataFieldFunction)
                    {
                        var dataField = DataFields.Find(candidate => candidate.FieldIndex == pair.Value);
                        if (dataField != null)
                        {
                            function = dataField.Function;
                        }
                    }

                    value = AggregateValue(indexes, pair.Value, function);
                }

                if (value == null)
                {
                    value = 0.0;
                }

                arguments.Add(pair.Key, value);
            }

            return Sheet.EvaluateWithArgs(field.ParsedFormula, arguments);
        }

        /// <summary>
        /// Evaluates a calculated item's formula. Each referenced item becomes an argument named
        /// Field[Item], valued by aggregating the records that match that item and every item
        /// already in path, or by recursing for a nested calculated item. When row and column items
        /// and onRowAxis are given, the value is combined with the single-axis totals of sibling
        /// items.
        /// </summary>
        private object EvaluateCalculatedItem(IList<int> indexes, CellFilter filter, DataFieldModel dataField, List<ItemLocation> path, ConsolidationFunction function, bool? onRowAxis = null, PivotFieldSettings rowItem = null, PivotFieldSettings columnItem = null)
        {
            Cache.ParseCalculatedItemFormula(filter);
            var arguments = new Dictionary<string, object>();
            foreach (var location in filter.Selections)
            {
                object value;
                string itemName;
                if (Cache.Fields[location.FieldIndex].Items[location.ItemIndex].IsSelected)
                {
                    var nested = new List<ItemLocation>
                    {
                        new ItemLocation(location.FieldIndex, location.ItemIndex),
                    };
                    value = EvaluateCalculatedItem(indexes, Cache.ResolveCalculatedItem(nested), dataField, path, function, onRowAxis, rowItem, columnItem);
                }
                else
                {
                    // path is pushed and popped around the aggregate, so nested levels narrow to
                    // every enclosing item.
                    path.Add(location);
                    value = AggregateValue(ExcludeMatchingIndexes(indexes, path), PivotFields[dataField.FieldIndex].FieldIndex, function);
                    if (rowItem != null && columnItem != null && onRowAxis.HasValue)
                    {
                        value = CombineCalculatedItemTotals(value, location, rowItem, columnItem, function, onRowAxis.Value);
                    }

                    path.Remove(location);
                }

                if (value == null)
                {
                    value = 0.0;
                }

                itemName = location.ItemName;
                // Names starting with a quote go through FormulaUtil.InsertQuotes. Names with
                // spaces, or that parse as numbers, are wrapped in quotes; e.g. North East becomes
                // Region['North East'] and 42 becomes Region['42'].
                if (itemName.StartsWith("'"))
                {
                    itemName = FormulaUtil.InsertQuotes(itemName);
                }
                else if (itemName.Contains(' ') || double.TryParse(itemName, out _))
                {
                    itemName = "'" + itemName + "'";
                }

                arguments.Add(location.FieldName + "[" + itemName + "]", value);
            }

            return Sheet.EvaluateWithArgs(filter.Value, arguments);
        }

        /// <summary>
        /// Keeps only the records whose item matches every location; e.g. locations Region 1 and
        /// Product 3 keep only records holding both.
        /// </summary>
        internal IList<int> ExcludeMatchingIndexes(IList<int> indexes, List<ItemLocation> locations)
        {
            var result = new List<int>(indexes);
            result.RemoveAll(recordIndex => locations.Any(location => Cache.ItemTable.Groups[recordIndex][location.FieldIndex] != location.ItemIndex));
            return result;
        }

        /// <summary>
        /// Appends the records of every plain item a calculated item refers to, recursing through
        /// nested calculated items; the caller sorts the result.
        /// </summary>
        private void CollectCalculatedItemIndexes(IList<int> indexes, List<int> result, CellFilter filter, List<ItemLocation> path)
        {
            Cache.ParseCalculatedItemFormula(filter);
            foreach (var location in filter.Selections)
            {
                if (Cache.Fields[location.FieldIndex].Items[location.ItemIndex].IsSelected)
                {
                    var nested = new List<ItemLocation>
                    {
                        new ItemLocation(location.FieldIndex, location.ItemIndex),
                    };
                    CollectCalculatedItemIndexes(indexes, result, Cache.ResolveCalculatedItem(nested), path);
                }
                else
                {
                    path.Add(location);
                    result.AddRange(ExcludeMatchingIndexes(indexes, path));
                    path.Remove(location);
                }
            }
        }

        /// <summary>
        /// Records a total for each cell where exactly one of the row and column paths runs through
        /// a calculated item and both items are leaves, using the same subtotal and data field
        /// choice as CalculateValues. calculatedTotals is rebuilt here, so this runs before
        /// CollectCalculatedItemCrossTotals, which adds to it.
        /// </summary>
        private void CollectCalculatedItemTotals()
        {
            if (DataFields.Count == 0)
            {
                CellValues = null;
                visibleRecords = null;
                return;
            }

            calculatedTotals = new List<ItemPair>();
            if (!(HasCalculatedItems(RowFieldIds) || HasCalculatedItems(ColumnFieldIds)))
            {
                return;
            }

            for (var rowIndex = 0; rowIndex < RowAxisItems.Count; rowIndex++)
            {
                for (var columnIndex = 0; columnIndex < ColumnAxisItems.Count; columnIndex++)
                {
                    var rowItem = RowAxisItems[rowIndex];
                    var columnItem = ColumnAxisItems[columnIndex];
                    if (rowItem.SubtotalMode != SubtotalType.None && columnItem.SubtotalMode != SubtotalType.None && !rowItem.IsEnabled && !columnItem.IsEnabled)
                    {
                        var subtotal = SubtotalType.Automatic;
                        if (rowItem.SubtotalMode == columnItem.SubtotalMode)
                        {
                            subtotal = rowItem.SubtotalMode;
                        }
                        else if (rowItem.SubtotalMode == SubtotalType.Automatic)
                        {
                            subtotal = columnItem.SubtotalMode;
                        }
                        else if (columnItem.SubtotalMode == SubtotalType.Automatic)
                        {
                            subtotal = rowItem.SubtotalMode;
                        }
                        else
                        {
                            continue;
                        }

                        var dataIndex = columnItem.LevelIndex;
                        if (rowItem.LevelIndex >= 0)
                        {
                            dataIndex = rowItem.LevelIndex;
                        }

                        if (dataIndex < 0)
                        {
                            dataIndex = 0;
                        }

                        var function = DataFields[dataIndex].Function;
                        if (subtotal != SubtotalType.Automatic)
                        {
                            function = ToConsolidationFunction(subtotal);
                        }

                        var indexes = Intersect(rowItem.PivotItemIndexes, columnItem.PivotItemIndexes) ?? GetHiddenItemIndexes();
                        var locations = new List<ItemLocation>();
                        var rowIsCalculated = CollectCalculatedItems(rowItem.PivotField, locations);
                        var columnIsCalculated = CollectCalculatedItems(columnItem.PivotField, locations);
                        // Exclusive or: one side is calculated but not both; cells with both are
                        // left to the cross totals.
                        if (!(rowIsCalculated & columnIsCalculated) && rowIsCalculated | columnIsCalculated)
                        {
                            var filter = Cache.ResolveCalculatedItem(locations);
                            if (rowItem.PivotField.Children.Count == 0 && columnItem.PivotField.Children.Count == 0)
                            {
                                object total;
                                if (DataFields[dataIndex].IsCalculated)
                                {
                                    // Calculated fields are evaluated over the cell's records,
                                    // each argument using its data field's own function.
                                    total = EvaluateFieldFormula(indexes, Cache.Fields[DataFields[dataIndex].FieldIndex], true);
                                }
                                else
                                {
                                    total = EvaluateCalculatedItem(indexes, filter, DataFields[dataIndex], new List<ItemLocation>(), function);
                                }

                                calculatedTotals.Add(new ItemPair(rowItem, columnItem, total));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records totals for leaf cells whose row and column paths both run through calculated
        /// items. The record list passed down is empty, so each aggregate inside is null, and the
        /// total comes from the single-axis totals of sibling items combined by
        /// CombineCalculatedItemTotals.
        /// </summary>
        private void CollectCalculatedItemCrossTotals()
        {
            if (DataFields.Count == 0)
            {
                CellValues = null;
                visibleRecords = null;
                return;
            }

            if (!(HasCalculatedItems(RowFieldIds) && HasCalculatedItems(ColumnFieldIds)))
            {
                return;
            }

            var rowLocations = new List<ItemLocation>();
            var columnLocations = new List<ItemLocation>();
            for (var rowIndex = 0; rowIndex < RowAxisItems.Count; rowIndex++)
            {
                for (var columnIndex = 0; columnIndex < ColumnAxisItems.Count; columnIndex++)
                {
                    var rowItem = RowAxisItems[rowIndex];
                    var columnItem = ColumnAxisItems[columnIndex];
                    if (rowItem.SubtotalMode != SubtotalType.None && columnItem.SubtotalMode != SubtotalType.None && !rowItem.IsEnabled && !columnItem.IsEnabled)
                    {
                        var subtotal = SubtotalType.Automatic;
                        if (rowItem.SubtotalMode == columnItem.SubtotalMode)
                        {
                            subtotal = rowItem.SubtotalMode;
                        }
                        else if (rowItem.SubtotalMode == SubtotalType.Automatic)
                        {
                            subtotal = columnItem.SubtotalMode;
                        }
                        else if (columnItem.SubtotalMode == SubtotalType.Automatic)
                        {
                            subtotal = rowItem.SubtotalMode;
                        }
                        else
                        {
                            continue;
                        }

                        var dataIndex = columnItem.LevelIndex;
                        if (rowItem.LevelIndex >= 0)
                        {
                            dataIndex = rowItem.LevelIndex;
                        }

                        if (dataIndex < 0)
                        {
                            dataIndex = 0;
                        }

                        var function = DataFields[dataIndex].Function;
                        if (subtotal != SubtotalType.Automatic)
                        {
                            function = ToConsolidationFunction(subtotal);
                        }

                        var indexes = new List<int>();
                        var rowIsCalculated = CollectCalculatedItems(rowItem.PivotField, rowLocations);
                        var columnIsCalculated = CollectCalculatedItems(columnItem.PivotField, columnLocations);
                        if (rowIsCalculated & columnIsCalculated && rowItem.PivotField.Children.Count == 0 && columnItem.PivotField.Children.Count == 0)
                        {
                            // Cache.IsLaterThan decides which axis's siblings are combined; the
                            // column locations then join the row locations to resolve a single
                            // formula.
                            var onRowAxis = Cache.IsLaterThan(rowLocations, columnLocations);
                            rowLocations.AddRange(columnLocations);
                            var filter = Cache.ResolveCalculatedItem(rowLocations);
                            var total = EvaluateCalculatedItem(indexes, filter, DataFields[dataIndex], new List<ItemLocation>(), function, onRowAxis, rowItem, columnItem);
                            calculatedTotals.Add(new ItemPair(rowItem, columnItem, total));
                        }

                        rowLocations.Clear();
                        columnLocations.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Adds nodes for calculated items, and for plain items where needed, under parent at this
        /// level, then recurses into all children. A calculated item gets the records of the items
        /// it refers to and its own children. A plain item is inserted at its position and gets all
        /// its records at level 0. Positions already present are not added again, and the last
        /// ItemCollection entry is never visited.
        /// </summary>
        private void AddCalculatedItemNodes(PivotNode parent, PivotLayout layout, bool includeAll, int level)
        {
            // Stops past the last field or at the values pseudo-field.
            if (level >= layout.fieldIndexes.Count || layout.fieldIndexes[level] <= -1)
            {
                return;
            }

            var field = PivotFields[layout.fieldIndexes[level]];
            if (Cache.HasItemsForField(field.FieldIndex) || (includeAll && level > 0))
            {
                var cacheField = Cache.Fields[field.FieldIndex];
                var position = 0;
                while (position < field.ItemCollection.Count - 1)
                {
                    var item = field.ItemCollection[position];
                    if (!item.Selected && pivotTable.Tracker.IsVisible(field.FieldIndex, position))
                    {
                        var node = new PivotNode(layout)
                        {
                            sourceField = field,
                            position = position,
                        };
                        if (cacheField.Items[item.Index].IsSelected)
                        {
                            if (parent.Children.Cast<PivotNode>().ToList().Find(existing => existing.position == position) == null)
                            {
                                var filter = Cache.ResolveCalculatedItem(new List<ItemLocation>
                                {
                                    new ItemLocation(field.FieldIndex, item.Index),
                                });
                                var indexes = new List<int>();
                                CollectCalculatedItemIndexes(parent.Indices ?? new List<int>(Enumerable.Range(0, Cache.ItemTable.Groups.Count)), indexes, filter, new List<ItemLocation>());
                                // Sorted because Intersect merges ascending lists.
                                indexes.Sort();
                                node.Indices = indexes;
                                AddCalculatedChildNodes(node, layout, includeAll, level + 1);
                                parent.Children.Add(node);
                            }
                        }
                        else if ((includeAll && level >= 0) || HasVisibleFieldsFrom(level + 1, layout.fieldIndexes))
                        {
                            if (parent.Children.Cast<PivotNode>().ToList().Find(existing => existing.position == position) == null)
                            {
                                if (level == 0)
                                {
                                    node.Indices = GetRecordsForItem(field.FieldIndex, item.Index);
                                }

                                // The insert position is clamped to the current child count.
                                parent.Children.Insert(position > parent.Children.Count ? parent.Children.Count : position, node);
                            }
                        }
                    }

                    position++;
                }
            }

            foreach (var child in parent.Children)
            {
                AddCalculatedItemNodes(child, layout, includeAll, level + 1);
            }
        }

        /// <summary>
        /// Indexes of every record that holds the item, whether visible or not.
        /// </summary>
        private List<int> GetRecordsForItem(int fieldIndex, int itemIndex)
        {
            var result = new List<int>();
            var records = Cache.ItemTable.Groups;
            for (var recordIndex = 0; recordIndex < records.Count; recordIndex++)
            {
                if (records[recordIndex][fieldIndex] == itemIndex)
                {
                    result.Add(recordIndex);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds children of a calculated item node for the next field's plain items. Each child
        /// takes the node's records whose value at that field equals its position. The next field's
        /// calculated items are then added through AddCalculatedItemNodes.
        /// </summary>
        private void AddCalculatedChildNodes(PivotNode node, PivotLayout layout, bool includeAll, int level)
        {
            var nextLevel = layout.fieldIndexes.IndexOf(node.sourceField.FieldIndex) + 1;
            if (nextLevel >= layout.fieldIndexes.Count)
            {
                return;
            }

            var field = PivotFields[layout.fieldIndexes[nextLevel]];
            var items = PivotFields[layout.fieldIndexes[nextLevel]].ItemCollection;
            var hasCalculatedItems = false;
            for (var position = 0; position < items.Count - 1; position++)
            {
                if (Cache.Fields[field.FieldIndex].Items[items[position].Index].IsSelected)
                {
                    hasCalculatedItems = true;
                    continue;
                }

                var child = new PivotNode(layout)
                {
                    sourceField = field,
                    position = position,
                };
                var records = Cache.ItemTable.Groups;
                child.Indices = node.Indices.FindAll(recordIndex => records[recordIndex][field.FieldIndex] == position);
                AddCalculatedChildNodes(child, layout, includeAll, level + 1);
                node.Children.Add(child);
            }

            if (hasCalculatedItems)
            {
                AddCalculatedItemNodes(node, layout, includeAll, level + 1);
            }
        }

        /// <summary>
        /// Folds plain doubles. Sum and both counts are summed, so partial counts add up, and
        /// Product, Min and Max apply their own function. Average, DistinctCount and Unknown give
        /// 0, as does a null aggregate.
        /// </summary>
        internal double AggregateDoubles(List<double> values, ConsolidationFunction function)
        {
            switch (function)
            {
                case ConsolidationFunction.Sum:
                case ConsolidationFunction.CountNums:
                case ConsolidationFunction.Count:
                    var sum = PivotAggregates.Sum(values);
                    if (sum != null)
                    {
                        return sum.Value;
                    }

                    break;

                case ConsolidationFunction.Product:
                    var product = PivotAggregates.Product(values);
                    if (product != null)
                    {
                        return product.Value;
                    }

                    break;

                case ConsolidationFunction.Min:
                    var min = PivotAggregates.Min(values);
                    if (min != null)
                    {
                        return min.Value;
                    }

                    break;

                case ConsolidationFunction.Max:
                    var max = PivotAggregates.Max(values);
                    if (max != null)
                    {
                        return max.Value;
                    }

                    break;

                case ConsolidationFunction.Average:
                case ConsolidationFunction.DistinctCount:
                case ConsolidationFunction.Unknown:
                    break;
            }

            return 0.0;
        }

        /// <summary>
        /// Adds a location for every calculated item on the node's path, leaf first, and returns
        /// true if there is any; a node without a field ends the walk.
        /// </summary>
        private bool CollectCalculatedItems(PivotNode node, List<ItemLocation> locations)
        {
            if (node.sourceField == null)
            {
                return false;
            }

            var fieldIndex = node.sourceField.FieldIndex;
            var itemIndex = node.sourceField.ItemCollection[node.position].Index;
            if (Cache.Fields[fieldIndex].Items[itemIndex].IsSelected)
            {
                locations.Add(new ItemLocation(fieldIndex, itemIndex));
                if (node.Parent != null)
                {
                    CollectCalculatedItems(node.Parent, locations);
                }

                return true;
            }

            return node.Parent != null && CollectCalculatedItems(node.Parent, locations);
        }

        /// <summary>
        /// Combines a value with the totals of sibling items that refer to the given item, on the
        /// row or the column axis as onRowAxis says. Each sibling is paired with the other axis's
        /// item in calculatedTotals, and an error total is returned at once.
        /// </summary>
        private object CombineCalculatedItemTotals(object value, ItemLocation location, PivotFieldSettings rowItem, PivotFieldSettings columnItem, ConsolidationFunction function, bool onRowAxis)
        {
            var values = new List<double>();
            if (value != null)
            {
                values.Add(Convert.ToDouble(value));
            }

            IList<PivotNode> siblings;
            if (onRowAxis)
            {
                siblings = rowItem.PivotField.Parent.Children;
            }
            else
            {
                siblings = columnItem.PivotField.Parent.Children;
            }

            foreach (var sibling in siblings)
            {
                if (sibling.sourceField.FieldIndex == location.FieldIndex && sibling.sourceField.ItemCollection[sibling.position].Index == location.ItemIndex)
                {
                    foreach (var total in calculatedTotals)
                    {
                        object itemTotal = null;
                        if (onRowAxis && total.Matches(sibling, columnItem.PivotField))
                        {
                            itemTotal = total.Tag;
                        }

                        if (!onRowAxis && total.Matches(rowItem.PivotField, sibling))
                        {
                            itemTotal = total.Tag;
                        }

                        if (itemTotal != null)
                        {
                            if (itemTotal is CalcError)
                            {
                                return itemTotal;
                            }

                            values.Add(Convert.ToDouble(itemTotal));
                        }
                    }
                }
            }

            return AggregateDoubles(values, function);
        }

        /// <summary>
        /// True when any field from start on, other than the values pseudo-field, has items in the
        /// cache.
        /// </summary>
        public bool HasVisibleFieldsFrom(int start, List<int> fieldIds)
        {
            var count = 0;
            for (; start < fieldIds.Count; start++)
            {
                var fieldId = fieldIds[start];
                if (fieldId != -2 && Cache.HasItemsForField(fieldId))
                {
                    count++;
                }
            }

            return count > 0;
        }

        /// <summary>
        /// When no record is visible, record lists are removed from both trees. Intersect then sees
        /// no restriction, and CalculateValues falls back to the empty visible list, so every
        /// aggregate is empty.
        /// </summary>
        public void EnsureAxisSubtotals()
        {
            var records = GetHiddenItemIndexes();
            if (records != null && records.Count > 0)
            {
                return;
            }

            ClearPathValues(RowAxis.rootNode);
            ClearPathValues(ColumnAxis.rootNode);
        }

        /// <summary>
        /// Sets Indices to null on the node and on all its descendants.
        /// </summary>
        public void ClearPathValues(PivotNode node)
        {
            if (node == null)
            {
                return;
            }

            node.Indices = null;
            if (node.Children.Count > 0)
            {
                foreach (var child in node.Children)
                {
                    ClearPathValues(child);
                }
            }
        }
    }
}
