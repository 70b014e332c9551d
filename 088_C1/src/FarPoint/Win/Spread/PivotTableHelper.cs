/*
 * Reads pivot-table state for the Spread UI: which label and value filter a field carries, how a
 * clicked pivot cell maps to sort arguments, whether a cell can be grouped, and how much padding
 * an icon gets for a line height. GetFilters takes at most the first two entries of a field's
 * filter collection and places them in label and value slots by filter type. A non-date group
 * field with no label filter borrows one from the field at the index UIHelper.IsGroupField
 * reports. GetSortData and CanGroup both branch on the cell's PivotCellType and the orientation of
 * its pivot field, and all methods are static and keep no state.
 */
using System;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.API.PivotTables;
using GrapeCity.Spreadsheet.UI;

namespace FarPoint.Win.Spread
{
    internal class PivotTableHelper
    {
        /// <summary>
        /// Both outputs are null when the field has no filters; the value filter only ever comes
        /// from this field itself.
        /// </summary>
        public static void GetFilters(IPivotField pivotField, out IPivotFilter labelFilter, out IPivotFilter
            valueFilter)
        {
            var filters = pivotField.PivotFilters;
            var count = filters.Count;

            if (count > 0)
            {
                var pFilter = filters[0];
                GetFilters(out labelFilter, out valueFilter, filters, count, pFilter);
            }
            else
            {
                labelFilter = null;
                valueFilter = null;
            }
            // Fallback for a field that UIHelper.IsGroupField reports as a group field but not a
            // date group: its label filter is taken from the filters of the field at dataIndex in
            // the same pivot table, while the value filter found there is dropped through the
            // discard so valueFilter keeps this field's own result.
            if (labelFilter == null)
            {
                if (UIHelper.IsGroupField(pivotField, out var dataIndex, out var bDateGroup) && !bDateGroup)
                {
                    filters = pivotField.PivotTable.PivotFields[dataIndex].PivotFilters;
                    count = filters.Count;
                    if (count > 0)
                    {
                        var pFilter = filters[0];
                        GetFilters(out labelFilter, out _, filters, count, pFilter);
                    }
                }
            }
        }

        /// <summary>
        /// Filter types at or below ValueIsNotBetween (the last value filter) count as value filters, the rest as label filters, so
        /// this test relies on the order of PivotFilterType.
        /// </summary>
        static void GetFilters(out IPivotFilter labelFiler, out IPivotFilter valueFilter,
            IPivotFilters pivotFilters, int count, IPivotFilter pivotFilter)
        {
            // Only the first two filters are read: the first decides its own slot and the second,
            // if present, goes to the other slot without its type being checked; with a single
            // filter the other output is null. Example: filters [label, value] put index 0 into
            // labelFiler and index 1 into valueFilter.
            PivotFilterType type = pivotFilter.FilterType;
            if (type <= PivotFilterType.ValueIsNotBetween)
            {
                valueFilter = pivotFilter;
                if (count > 1)
                {
                    labelFiler = pivotFilters[1];
                }
                else
                {
                    labelFiler = null;
                }
            }
            else
            {
                labelFiler = pivotFilter;
                if (count > 1)
                {
                    valueFilter = pivotFilters[1];
                }
                else
                {
                    valueFilter = null;
                }
            }
        }

        /// <summary>
        /// Padding grows by one per started 12 units of line height, with 2 as the floor: a height
        /// of 20 gives ceil(1.67) = 2, 30 gives ceil(2.5) = 3, and 0 or a negative height gives 2.
        /// </summary>
        public static int GetIconPadding(int lineHeight)
        {
            return Math.Max(2, (int)Math.Ceiling(lineHeight / 12.0f));
        }

        /// <summary>
        /// Outputs start as SortLabels, -1, -1 and false; only Value cells can change
        /// dataFieldPosition or set isGranTotalValue, and several branches set sortFieldIndex to -2
        /// instead of a field's Index. Returns false only for cell types not listed in the switch.
        /// </summary>
        public static bool GetSortData(IPivotTable pivotTable, IPivotCell pivotCell, SortOrientation sortOrientation, out int sortFieldIndex, out int dataFieldPosition, out SortType sortType, out bool isGranTotalValue)
        {
            sortType = SortType.SortLabels;
            sortFieldIndex = -1;
            dataFieldPosition = -1;
            var pivotField = pivotCell.PivotField;
            var worksheet = pivotCell.Range.Worksheet;
            isGranTotalValue = false;
            switch (pivotCell.PivotCellType)
            {
                case PivotCellType.Value:
                    sortType = SortType.SortValues;
                    // Value cells sort by values; along rows the innermost row item of the cell
                    // supplies the field index.
                    if (sortOrientation == SortOrientation.Rows)
                    {
                        if (pivotTable.RowFields.Count > 0)
                        {
                            // The position comes from the cell's data field; when there is none
                            // but the cell's own field is the data pivot field, position 0 is
                            // used.
                            if (pivotCell.DataField != null)
                            {
                                dataFieldPosition = pivotCell.DataField.Position;
                            }
                            else if (pivotField != null && pivotTable.DataPivotField?.Index == pivotField.Index)
                            {
                                dataFieldPosition = 0;
                            }
                            var rowItems = pivotCell.RowItems;
                            if (rowItems.Count > 0)
                            {
                                // The last row item belongs to the innermost row field of this
                                // cell, e.g. items for Region then City give City's field index.
                                sortFieldIndex = rowItems[rowItems.Count - 1].Field.Index;
                            }
                            else
                            {
                                int rowFieldsCount = pivotTable.RowFields.Count;

                                // With no row items, the cell in the table's first column on the
                                // same row tells whether this is the grand total row.
                                isGranTotalValue = worksheet.Cells[pivotCell.Range.Row, pivotTable.TableRange1.Column].PivotCell.PivotCellType == PivotCellType.GrandTotal;
                                if (isGranTotalValue)
                                {
                                    var dataPivotField = pivotTable.DataPivotField;
                                    // When the data pivot field sits among the row fields before
                                    // the last one, sortFieldIndex becomes rowFieldsCount - 1, a
                                    // value derived from the count rather than a field's Index;
                                    // e.g. three row fields give 2.
                                    if (dataPivotField != null && dataPivotField.Orientation == PivotFieldOrientation.Row && dataPivotField.Position < rowFieldsCount -
                                1)
                                    {
                                        sortFieldIndex = rowFieldsCount - 1;
                                    }
                                    else
                                        sortFieldIndex = -2;
                                }
                                else
                                    sortFieldIndex = -2;
                            }
                        }
                        else
                        {
                            sortFieldIndex = -2;
                        }
                    }
                    else
                    {
                        if (pivotTable.ColumnFields.Count > 0)
                        {
                            if (pivotCell.DataField != null)
                            {
                                dataFieldPosition = pivotCell.DataField.Position;
                            }
                            else if (pivotField != null && pivotTable.DataPivotField?.Index == pivotField.Index)
                            {
                                dataFieldPosition = 0;
                            }
                            var colItems = pivotCell.ColumnItems;
                            if (colItems.Count > 0)
                            {
                                sortFieldIndex = colItems[colItems.Count - 1].Field.Index;
                            }
                            else
                            {
                                var colFieldsCount = pivotTable.ColumnFields.Count;
                                var dataField = pivotTable.DataPivotField;

                                // Here the check reads the cell in the table's last column
                                // (TableRange1.Column2) on the cell's own row.
                                isGranTotalValue = worksheet.Cells[pivotCell.Range.Row, pivotTable.TableRange1.Column2].PivotCell.PivotCellType == PivotCellType.GrandTotal;
                                // The data pivot field must be in column orientation here, as
                                // column fields are being considered.
                                if (isGranTotalValue && dataField != null && dataField.Orientation == PivotFieldOrientation.Column && dataField.Position < colFieldsCount -
                                1)
                                {
                                    sortFieldIndex = colFieldsCount - 1;
                                }
                                else
                                {
                                    sortFieldIndex = -2;
                                }
                            }
                        }
                        else
                        {
                            sortFieldIndex = -2;
                        }
                    }

                    return true;
                case PivotCellType.PivotItem:
                case PivotCellType.Subtotal:
                case PivotCellType.PivotField:
                case PivotCellType.CustomSubtotal:
                    // Header, item and subtotal cells keep label sorting and use their own field's
                    // index.
                    sortFieldIndex = pivotField.Index;

                    return true;
                case PivotCellType.DataPivotField:
                    // The data pivot field header keeps label sorting with -2 rather than a field
                    // index.
                    sortFieldIndex = -2;
                    sortType = SortType.SortLabels;

                    return true;
                case PivotCellType.DataField:
                    // A data field cell with no pivot field, or whose field lies outside rows and
                    // columns, falls back to -2 with label sorting.
                    if (pivotField == null)
                    {
                        sortFieldIndex = -2;
                        sortType = SortType.SortLabels;
                        return true;
                    }

                    if (pivotField.Orientation == PivotFieldOrientation.Column || pivotField.Orientation == PivotFieldOrientation.Row)
                    {
                        sortFieldIndex = pivotField.Index;
                        return true;
                    }
                    sortFieldIndex = -2;
                    sortType = SortType.SortLabels;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Grouping is offered only for header, item, data field and subtotal cells whose pivot
        /// field sits on rows or columns; a null cell, a cell without a field, or any other cell
        /// type gives false.
        /// </summary>
        public static bool CanGroup(IPivotCell pivotCell)
        {
            if (pivotCell == null)
            {
                return false;
            }
            switch (pivotCell.PivotCellType)
            {
                case PivotCellType.PivotItem:
                case PivotCellType.Subtotal:
                case PivotCellType.DataField:
                case PivotCellType.PivotField:
                case PivotCellType.CustomSubtotal:

                    var field = pivotCell.PivotField;
                    return field != null && (field.Orientation == PivotFieldOrientation.Row || field.Orientation == PivotFieldOrientation.Column);
            }
            return false;
        }
    }
}
