/*
 * Helpers for pivot table UI commands: finding a field's filters, sizing an item grid, working out
 * what a sort on a clicked cell applies to, spotting field header cells, and checking a selection
 * before grouping. GetFieldFilters hands the field's filter list to GetAutoFilters, which splits
 * at most the first two filters into an inner and an outer one. For an inner group field it also
 * falls back to the base field's filters. GetCellSortInfo turns a cell's type and position into a
 * field index, a data field position and a sort type. ValidateGroupSelection combines
 * PivotTableHelper.GetSelectionGroupData with UIHelper.IsGroupField to return either a localized
 * error or the field to group.
 */
using System;
using System.Linq;

internal class PivotSelectionHelper
{
    /// <summary>
    /// Both outputs are null when the field and its fallback have no filters. At most the first two
    /// filters are looked at.
    /// </summary>
    public static void GetFieldFilters(GrapeCity.Spreadsheet.PivotTables.IPivotField pivotField,
        out GrapeCity.Spreadsheet.PivotTables.IPivotFilter outerPivotFilter,
        out GrapeCity.Spreadsheet.PivotTables.IPivotFilter innerPivotFilter
        )
    {
        var filters = pivotField.PivotFilters;
        int count = filters.Count;
        outerPivotFilter = null;
        innerPivotFilter = null;
        if (count != 0)
        {
            var filter = filters[0];
            GetAutoFilters(out outerPivotFilter, out innerPivotFilter, filters, count, filter);
        }
        // The fallback runs only when no outer filter was found and the field is an inner group
        // field. It fills just the outer slot from the base field's filters and discards that
        // call's inner result, so any inner filter found on the field itself is kept.
        if (outerPivotFilter == null)
        {
            if (GrapeCity.Spreadsheet.UI.UIHelper.IsGroupField(pivotField, out var basePivotField, out var isOuter) && !isOuter)
            {
                filters = pivotField.PivotTable.PivotFields[basePivotField].PivotFilters;
                count = filters.Count;
                if (count > 0)
                {
                    var filter = filters[0];
                    GetAutoFilters(out outerPivotFilter, out _, filters, count, filter);
                }
            }
        }
    }

    /// <summary>
    /// filter is expected to be filters[0]. Filter types 0 through 13 count as the inner (nested)
    /// filter, and filters[1], if there is one, becomes the outer. Any other type, including a
    /// negative value (which the uint cast makes large), becomes the outer, and filters[1] becomes
    /// the inner. Example: two filters, the first of type 5, gives inner = filters[0] and outer =
    /// filters[1].
    /// </summary>
    static void GetAutoFilters(out GrapeCity.Spreadsheet.PivotTables.IPivotFilter outerPivotFilter,
        out GrapeCity.Spreadsheet.PivotTables.IPivotFilter innerPivotFilter,
        GrapeCity.Spreadsheet.PivotTables.IPivotFilters filters, int count,
        GrapeCity.Spreadsheet.PivotTables.IPivotFilter filter)
    {
        var filterType = filter.FilterType;
        if ((uint)filterType <= 13)
        {
            //nested filter
            innerPivotFilter = filter;
            if (count > 1)
            {
                outerPivotFilter = filters[1];
                return;
            }
            outerPivotFilter = null;
            return;
        }
        outerPivotFilter = filter;
        if (count > 1)
        {
            innerPivotFilter = filters[1];
            return;
        }
        innerPivotFilter = null;
    }

    /// <summary>
    /// Gives one column per 12 items, rounded up, with a minimum of 2. For example, 30 items gives
    /// 2.5, rounded up to 3. 12 items gives 1, raised to 2. 0 items gives 2.
    /// </summary>
    public static int CalculateGridSpan(int itemCount)
    {
        return Math.Max(2, (int)Math.Ceiling(itemCount/12f));
    }

    /// <summary>
    /// Returns false only for cell types not handled below. pivotField is a field index, -1 when
    /// unset, and -2 where the code marks sorting on the data field's items. dataField stays -1
    /// unless a value cell names a data field. sortType is SortValues only for value cells.
    /// isMultiple can only become true for a value cell that has no items in the sort direction.
    /// </summary>
    public static bool GetCellSortInfo(GrapeCity.Spreadsheet.PivotTables.IPivotTable pTable,
        GrapeCity.Spreadsheet.API.PivotTables.IPivotCell pCell, GrapeCity.Spreadsheet.SortOrientation sortOrientation,
        out int pivotField, out int dataField, out GrapeCity.Spreadsheet.SortType sortType, out bool isMultiple)
    {
        sortType = GrapeCity.Spreadsheet.SortType.SortLabels;
        pivotField = -1;
        dataField = -1;
        var referencedPivotField = pCell.PivotField;
        var ws = pCell.Range.Worksheet;
        isMultiple = false;

        switch (pCell.PivotCellType)
        {
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Value:
                sortType = GrapeCity.Spreadsheet.SortType.SortValues;
                if (sortOrientation ==
                    GrapeCity.Spreadsheet.SortOrientation.Rows)
                {
                    //sort by item in row area
                    if (pTable.RowFields.Count > 0)
                    {
                        // The data field position is taken from the cell. If the cell has none but
                        // its field is the data pivot field, position 0 is used instead.
                        if(pCell.DataField != null)
                            dataField = pCell.DataField.Position;
                        else if(referencedPivotField != null && pTable.DataPivotField != null && referencedPivotField.Index == pTable.DataPivotField.Index)
                            dataField = 0;

                        var rowItems = pCell.RowItems;
                        if (rowItems.Count > 0)
                        {
                            // The last row item is the innermost one, so its field is the one
                            // sorted.
                            pivotField = rowItems[rowItems.Count - 1].Field.Index;
                        }
                        else
                        {
                            int rowFieldsCount = pTable.RowFields.Count;
                            //merged cell, or over row section
                            var columnIndexCell = ws.Cells[pCell.Range.Row, pTable.TableRange1.Column].PivotCell;
                            // A grand total label in the table's first column means the cell spans
                            // several row items.
                            isMultiple = columnIndexCell.PivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.GrandTotal;
                            // The count-based value is used only when the data pivot field lies in
                            // rows ahead of the last row field. For example, three row fields with
                            // the data field at position 0 gives pivotField = 2. Every other case
                            // falls through to -2.
                            if (isMultiple)
                            {
                                var dataPivotField = pTable.DataPivotField;
                                if (dataPivotField != null && dataPivotField.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.Row
                                                           && dataPivotField.Position < rowFieldsCount - 1)
                                {
                                    pivotField = rowFieldsCount - 1;
                                    return true;
                                }
                            }

                            pivotField = -2;
                        }
                    }
                    else
                        //means display sorting item for data Field
                        pivotField = -2;
                }
                else
                {
                    //sort by item in column area
                    if (pTable.ColumnFields.Count > 0)
                    {
                        if (pCell.DataField != null)
                            dataField = pCell.DataField.Position;
                        else if (referencedPivotField != null && pTable.DataPivotField != null && referencedPivotField.Index == pTable.DataPivotField.Index)
                            dataField = 0;

                        var columnItems = pCell.ColumnItems;
                        if (columnItems.Count > 0)
                        {
                            pivotField = columnItems[columnItems.Count - 1].Field.Index;
                        }
                        else
                        {
                            int columnFieldsCount = pTable.ColumnFields.Count;
                            var dataPivotField = pTable.DataPivotField;
                            // The grand-total check reads the last table column at the cell's
                            // row, not its column.
                            var rowIndexCell = ws.Cells[pCell.Range.Row, pTable.TableRange1.Column2].PivotCell;
                            isMultiple = rowIndexCell.PivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.GrandTotal;
                            // Follows the row case, but uses the column field count and the
                            // grand-total check above. The data pivot field must still have Row
                            // orientation for pivotField to become columnFieldsCount - 1.
                            if (isMultiple && dataPivotField != null && dataPivotField.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.Row
                                && dataPivotField.Position < columnFieldsCount - 1)
                            {
                                pivotField = columnFieldsCount - 1;
                            }
                            else
                                pivotField = -2;
                        }
                    }
                    else
                        pivotField = - 2;
                }

                return true;
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.PivotItem:
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Subtotal:
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.PivotField:
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.CustomSubtotal:
                // Header-like cells sort by their own field. The cell's PivotField is dereferenced
                // here without a null check.
                pivotField = referencedPivotField.Index;
                return true;
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataPivotField:
                pivotField = -2;
                sortType = GrapeCity.Spreadsheet.SortType.SortLabels;
                return true;
            // DataField cells are routed by their referenced field. With no field, or a field
            // neither in rows nor in columns, they are handled like the data pivot field (-2,
            // labels). Row and column fields use their own index, because both goto targets land
            // on the shared statement above.
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataField:
                if (referencedPivotField == null)
                    goto case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataPivotField;
                if (referencedPivotField.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.Row)
                    goto case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.PivotField;
                if (referencedPivotField.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.Column)
                   goto case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.CustomSubtotal;

                goto case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataPivotField;
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns true only for header-type cells whose field sits in the row or column area. A null
    /// cell or null field returns false.
    /// </summary>
    public static bool IsFieldHeaderCell(GrapeCity.Spreadsheet.API.PivotTables.IPivotCell pcell)
    {
        if (pcell == null)
            return false;
        switch (pcell.PivotCellType)
        {
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.PivotField:
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.CustomSubtotal:
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataField:
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Subtotal:
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.PivotItem:
                var field = pcell.PivotField;

                return field != null && (field.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.Row
                                         || field.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.Column);
            default:
                return false;
        }
    }
    /// <summary>
    /// Both outputs stay at their defaults (null error, field -1) unless a case sets them. A
    /// selection with no base field gets an error. For a group field, an inner field is returned
    /// for grouping, while an outer field errors on one item or fewer and otherwise sets nothing.
    /// For a plain field with one item or fewer, a text type errors and any other type is returned
    /// for grouping. With more items, only a text field can be returned, and only when its first
    /// group field is inner. A non-text field with more items sets nothing.
    /// </summary>
    public static void ValidateGroupSelection(GrapeCity.Spreadsheet.PivotTables.IPivotTable pTable,
        GrapeCity.Spreadsheet.IRange pivotRange, out string invalidSelectionError, out int groupingField)
    {
        invalidSelectionError = null;
        groupingField = -1;
        GrapeCity.Spreadsheet.PivotTables.PivotTableHelper.GetSelectionGroupData(pivotRange, out int basePivotFieldIndex, out int itemCount);
        if (basePivotFieldIndex != -1)
        {
            var basePivotField = pTable.PivotFields[basePivotFieldIndex];


            if(GrapeCity.Spreadsheet.UI.UIHelper.IsGroupField(basePivotField, out var basePivotField_group, out var isOuter))
            {
                if(isOuter)
                {
                    if (itemCount <= 1)
                        invalidSelectionError = GrapeCity.Spreadsheet.Localization.Localizer.Exceptions.GetLocalizedText("PivotTable.CannotGroupSelection");
                }
                else
                    groupingField = basePivotFieldIndex;
            }
            else
            {
                var resultDataType = GrapeCity.Spreadsheet.PivotTables.PivotTableHelper.GetDataType(basePivotField);

                if (itemCount <= 1)
                {
                    if (resultDataType == GrapeCity.Spreadsheet.PivotTables.PivotFieldDataType.Text)
                    {
                        invalidSelectionError = GrapeCity.Spreadsheet.Localization.Localizer.Exceptions.GetLocalizedText("PivotTable.CannotGroupSelection");
                    }
                    else
                    {
                        groupingField = basePivotFieldIndex;
                    }
                }
                else if (resultDataType == GrapeCity.Spreadsheet.PivotTables.PivotFieldDataType.Text)
                {
                    var pivotFields = pTable.PivotFields;
                    // Scans all pivot fields and stops at the first group field built on this base
                    // field. Only when that group field is inner is the base field returned.
                    for (int i = 0, count = pivotFields.Count; i < count; i++)
                    {
                        var pivotField = pivotFields[i];
                        if(GrapeCity.Spreadsheet.UI.UIHelper.IsGroupField(pivotField, out var groupBaseFieldIndex, out var isOuter2))
                        {
                            if (groupBaseFieldIndex == basePivotFieldIndex)
                            {
                                if (!isOuter2)
                                {
                                    groupingField = basePivotFieldIndex;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        else
            invalidSelectionError = GrapeCity.Spreadsheet.Localization.Localizer.Exceptions.GetLocalizedText("PivotTable.CannotGroupSelection");
    }
}
