/*
 * Applies the range-level features that act on rows, columns or cell blocks: auto-filters, outline
 * grouping and detail, pivot-table grouping, sorting and data validation. The public AutoFilter
 * resolves the filter that owns this range and hands it to the static AutoFilter. That method
 * turns the operator and criteria into one filter object from the workbook-set factory, attaches
 * it to a column, applies it if filtering is already active, and refreshes the view. Group,
 * Ungroup, ShowDetail and OutlineLevel send whole-row and whole-column ranges to the worksheet's
 * row or column outline, and cell ranges to an overlapping pivot table. The validation members
 * locate or replace validation objects through the worksheet's data validation collection.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.PivotTables.API;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Drawing;
using RgbaColor = GrapeCity.Spreadsheet.Color;

namespace GrapeCity.Spreadsheet.API
{
    /// <summary>
    /// A range object represents the cells from the row and column defined by 
    /// the Row and Column properties to the row and column defined by the Row2 and Column2 properties of Worksheet.
    /// The cell at the upper-left of the range has the address defined by the Row and Column properties, 
    /// and the cell at the lower-right of the range has the address defined 
    /// by the Row2 and Column2 properties of Worksheet.
    /// </summary>
    internal partial class Range : IRange, IValidation, IAreas
    {
        /// <summary>
        /// Returns true when the column was cleared or a filter was attached, and false when
        /// criteria were given but there is no filter, the column is outside the filter range, or
        /// the criteria do not fit the operator. When both criteria are null the column is cleared,
        /// and the result is true even if autoFilter is null.
        /// </summary>
        internal static bool AutoFilter(AutoFilter autoFilter, int columnIndex, object criteria1 = null, AutoFilterOperator filterOperator = AutoFilterOperator.And, object criteria2 = null)
        {
            if (criteria1 == null && criteria2 == null)
            {
                if (autoFilter != null)
                {
                    // ClearInternal and ApplyFilter each report whether they changed something.
                    // The range is refreshed here only when neither did, so the view still
                    // reflects the cleared column.
                    var refChanged = autoFilter.ClearInternal(columnIndex, true, true, false);
                    var applied = autoFilter.ApplyFilter(-1);

                    if (!refChanged && !applied)
                    {
                        ((Range)autoFilter.Worksheet.Range(autoFilter._rangeRef))
                            .RefreshUI(ActionCategory.AutoFilter, autoFilter);
                    }
                }

                return true;
            }
            else
            {
                if (autoFilter != null)
                {
                    // columnIndex is relative to the filter range and must be 0 to ColumnCount-1.
                    // For a filter over C1:E10 the valid indexes are 0, 1 and 2; an index of 3
                    // skips the switch and returns false.
                    if (columnIndex >= 0 && columnIndex < autoFilter._rangeRef.ColumnCount)
                    {
                        var factory = autoFilter.Worksheet._workbook._workbookSet._factory;
                        // FilterMode is read before the new filter is added. In most branches
                        // AddFilter receives !filterMode. When filtering is already active,
                        // ApplyFilter is then called explicitly so the rows are re-evaluated with
                        // the new column filter.
                        var filterMode = autoFilter.FilterMode;

                        switch (filterOperator)
                        {
                            case AutoFilterOperator.FilterValues:
                                {
                                    // Both criteria are scanned for string arrays or DateGroupItem
                                    // arrays, and all entries go into one value-list filter. Any
                                    // other type is ignored. If neither criterion is such an
                                    // array, added stays false and the case breaks out to return
                                    // false.
                                    var mulFilter = factory.GetFilter<MultiValuesFilter>(autoFilter);
                                    var added = false;

                                    if (criteria1 is string[])
                                    {
                                        added = true;
                                        var criterias1 = (string[])criteria1;

                                        foreach (var criteria in criterias1)
                                        {
                                            mulFilter.Add(criteria);
                                        }
                                    }
                                    else if (criteria1 is DateGroupItem[])
                                    {
                                        added = true;
                                        var dateItems = (DateGroupItem[])criteria1;

                                        foreach (var dateItem in dateItems)
                                        {
                                            mulFilter.Add(dateItem);
                                        }
                                    }
                                    // criteria2 is checked independently of criteria1, so text
                                    // values in one and date groups in the other end up in the
                                    // same list.
                                    if (criteria2 is string[])
                                    {
                                        added = true;
                                        var criterias1 = (string[])criteria2;

                                        foreach (var criteria in criterias1)
                                        {
                                            mulFilter.Add(criteria);
                                        }
                                    }
                                    else if (criteria2 is DateGroupItem[])
                                    {
                                        added = true;
                                        var dateItems = (DateGroupItem[])criteria2;

                                        foreach (var dateItem in dateItems)
                                        {
                                            mulFilter.Add(dateItem);
                                        }
                                    }

                                    if (added)
                                    {
                                        // Both this path and the multi-value path for two text
                                        // criteria call AddFilter with the same arguments, so a
                                        // value-list filter replaces the column's filter in the
                                        // same way whichever way it was built.
                                        autoFilter.AddFilter(columnIndex, mulFilter, !filterMode, true);

                                        if (filterMode)
                                        {
                                            autoFilter.ApplyFilter();
                                        }

                                        ((Range)autoFilter.Worksheet.Range(autoFilter._rangeRef))
                                            .RefreshUI(ActionCategory.AutoFilter, autoFilter);

                                        return true;
                                    }
                                    break;
                                }
                            // All four top/bottom operators share one filter. The operator sets
                            // both the direction and whether the count is a percentage. For
                            // example, Bottom10Percent with criteria1 = 15 gives TopOrder false,
                            // Value 15 and percent mode on.
                            case AutoFilterOperator.Top10Items:
                            case AutoFilterOperator.Bottom10Items:
                            case AutoFilterOperator.Top10Percent:
                            case AutoFilterOperator.Bottom10Percent:
                                {
                                    if (criteria1 != null)
                                    {
                                        try
                                        {
                                            // Convert.ToInt32 accepts numbers and numeric strings;
                                            // a double such as 10.5 rounds to the even neighbour,
                                            // 10. A string like "abc", or any value that cannot be
                                            // converted, throws, and the catch makes the call
                                            // return false without adding a filter.
                                            var count = Convert.ToInt32(criteria1);
                                            var isTopOrder = filterOperator == AutoFilterOperator.Top10Items || filterOperator == AutoFilterOperator.Top10Percent;
                                            var byPercent = filterOperator == AutoFilterOperator.Bottom10Percent || filterOperator == AutoFilterOperator.Top10Percent;
                                            var top10Filter = factory.GetFilter<Top10Filter>(autoFilter);

                                            top10Filter.TopOrder = isTopOrder;
                                            top10Filter.Value = count;
                                            top10Filter._filterByPercent = byPercent;

                                            autoFilter.AddFilter(columnIndex, top10Filter, true, true, false);

                                            if (filterMode)
                                            {
                                                autoFilter.ApplyFilter();
                                            }

                                            ((Range)autoFilter.Worksheet.Range(autoFilter._rangeRef))
                                                    .RefreshUI(ActionCategory.AutoFilter, autoFilter);

                                            return true;
                                        }
                                        catch
                                        {

                                            break;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            // And and Or both need a criteria1 that converts to a custom
                            // criterion; criteria2 is optional. If criteria1 is null or does not
                            // convert, the case breaks and the method returns false.
                            case AutoFilterOperator.And:
                            case AutoFilterOperator.Or:
                                {
                                    if (criteria1 != null && TryGetCustomFilterCriteria(autoFilter, criteria1, out var c1))
                                    {
                                        if (criteria2 != null)
                                        {
                                            // If a second criterion was given but cannot be
                                            // converted, nothing is attached, not even the first
                                            // criterion.
                                            if (!TryGetCustomFilterCriteria(autoFilter, criteria2, out var c2))
                                            {
                                                break;
                                            }
                                            else if (filterOperator == AutoFilterOperator.Or
                                                && c1.Operator == CustomFilterOperator.Equals
                                                && c1._criteria.FilterValueType == GrapeCity.CalcEngine.ValueType.Text
                                                && !c1._criteria.StringContainWildCard
                                                && c2.Operator == CustomFilterOperator.Equals
                                                && c2._criteria.FilterValueType == GrapeCity.CalcEngine.ValueType.Text
                                                && !c2._criteria.StringContainWildCard)
                                            {
                                                // Two plain-text equality criteria joined by Or, for
                                                // example "Apple" Or "Pear", become a two-entry
                                                // value list instead of a custom filter. Wildcards,
                                                // non-text values, other operators, or And keep the
                                                // custom filter path below.
                                                var mulFilter = factory.GetFilter<MultiValuesFilter>(autoFilter);

                                                mulFilter.Add(c1.Value.GetText(null, true));
                                                mulFilter.Add(c2.Value.GetText(null, true));

                                                autoFilter.AddFilter(columnIndex, mulFilter, !filterMode, true);
                                            }
                                            else
                                            {
                                                // The custom filter stores both criteria and records
                                                // whether they are joined by And; any other operator
                                                // reaching this point (Or) is stored as false.
                                                var customFilter = factory.GetFilter<CustomFilter>(autoFilter);

                                                customFilter._firstCriteria = c1;
                                                customFilter._secondCriteria = c2;
                                                customFilter._isAndRelationship = filterOperator == AutoFilterOperator.And;

                                                autoFilter.AddFilter(columnIndex, customFilter, !filterMode, true);
                                            }
                                        }
                                        else if ((c1.Operator == CustomFilterOperator.Equals && c1._criteria.FilterValueType == GrapeCity.CalcEngine.ValueType.Text && !c1._criteria.StringContainWildCard)
                                            || c1._criteria.FilterValueType == GrapeCity.CalcEngine.ValueType.Error)
                                        {
                                            // A single criterion becomes a one-entry value list
                                            // when it is a plain-text equality, or when its value
                                            // is an error. The error case takes this path whatever
                                            // its operator. For example, criteria1 "Apple" filters
                                            // to the value list { Apple }.
                                            var mulFilter = factory.GetFilter<MultiValuesFilter>(autoFilter);

                                            mulFilter.Add(c1._criteria.Value.GetText());

                                            autoFilter.AddFilter(columnIndex, mulFilter, !filterMode, true);
                                        }
                                        else
                                        {
                                            // Any other single criterion, such as a comparison or
                                            // a wildcard text, becomes a custom filter with only
                                            // the first criterion set.
                                            var customFilter = factory.GetFilter<CustomFilter>(autoFilter);

                                            customFilter._firstCriteria = c1;

                                            autoFilter.AddFilter(columnIndex, customFilter, !filterMode, true);
                                        }

                                        if (filterMode)
                                        {
                                            autoFilter.ApplyFilter();
                                        }

                                        ((Range)autoFilter.Worksheet.Range(autoFilter._rangeRef))
                                                .RefreshUI(ActionCategory.AutoFilter, autoFilter);

                                        return true;
                                    }

                                    break;
                                }
                            // Cell-color filtering accepts either a Fill, which is resolved
                            // against the workbook by SetFill, or a plain color. Any other
                            // criteria1 type breaks out and returns false.
                            case AutoFilterOperator.FilterCellColor:
                                if (criteria1 is Fill)
                                {
                                    var fill = (Fill)criteria1;
                                    var colorFilter = factory.GetFilter<ColorFilter>(autoFilter);
                                    colorFilter.SetFill(autoFilter.Worksheet._workbook, fill);
                                    autoFilter.AddFilter(columnIndex, colorFilter, !filterMode, true);

                                    if (filterMode)
                                    {
                                        autoFilter.ApplyFilter();
                                    }

                                    return true;
                                }
                                else if (criteria1 is RgbaColor)
                                {
                                    var color = (RgbaColor)criteria1;

                                    var colorFilter = factory.GetFilter<ColorFilter>(autoFilter);

                                    // The second argument of SetColor is true here, for cell
                                    // color, and false in the font-color case below. That flag is
                                    // all that separates the two uses of ColorFilter.
                                    colorFilter.SetColor(color, true);

                                    autoFilter.AddFilter(columnIndex, colorFilter, !filterMode, true);

                                    if (filterMode)
                                    {
                                        autoFilter.ApplyFilter();
                                    }

                                    ((Range)autoFilter.Worksheet.Range(autoFilter._rangeRef))
                                                .RefreshUI(ActionCategory.AutoFilter, autoFilter);

                                    return true;
                                }
                                break;
                            // criteria1 must be a DynamicFilterType value; the type is stored on
                            // the filter and evaluated by the filter itself.
                            case AutoFilterOperator.FilterDynamic:
                                if (criteria1 is DynamicFilterType)
                                {
                                    var type = (DynamicFilterType)criteria1;
                                    var dynamicFilter = factory.GetFilter<DynamicFilter>(autoFilter);
                                    dynamicFilter._type = type;
                                    autoFilter.AddFilter(columnIndex, dynamicFilter, !filterMode, true);

                                    if (filterMode)
                                    {
                                        autoFilter.ApplyFilter();
                                    }

                                    ((Range)autoFilter.Worksheet.Range(autoFilter._rangeRef))
                                                .RefreshUI(ActionCategory.AutoFilter, autoFilter);

                                    return true;
                                }
                                break;
                            case AutoFilterOperator.FilterFontColor:
                                if (criteria1 is RgbaColor)
                                {
                                    var color = (RgbaColor)criteria1;

                                    var colorFilter = factory.GetFilter<ColorFilter>(autoFilter);

                                    colorFilter.SetColor(color, false);

                                    autoFilter.AddFilter(columnIndex, colorFilter, !filterMode, true);

                                    if (filterMode)
                                    {
                                        autoFilter.ApplyFilter();
                                    }

                                    ((Range)autoFilter.Worksheet.Range(autoFilter._rangeRef))
                                                .RefreshUI(ActionCategory.AutoFilter, autoFilter);

                                    return true;
                                }
                                break;
                            // criteria1 must be a CfIcon. Only rows whose cells show that
                            // conditional-format icon remain visible once the filter is applied.
                            case AutoFilterOperator.FilterIcon:
                                if (criteria1 is CfIcon)
                                {
                                    var icon = (CfIcon)criteria1;
                                    var iconFilter = factory.GetFilter<IconFilter>(autoFilter);
                                    iconFilter._icon = icon;

                                    autoFilter.AddFilter(columnIndex, iconFilter, !filterMode, true);

                                    if (filterMode)
                                    {
                                        autoFilter.ApplyFilter();
                                    }

                                    ((Range)autoFilter.Worksheet.Range(autoFilter._rangeRef))
                                                .RefreshUI(ActionCategory.AutoFilter, autoFilter);

                                    return true;
                                }
                                break;
                        }
                    }

                    // Reached when the column index is out of range or the chosen case broke out
                    // without attaching a filter.
                    return false;
                }
            }

            // Reached only when criteria were given but no auto filter exists.
            return false;
        }

        /// <summary>
        /// Public entry point: finds the auto filter for this range and its owner, then delegates
        /// to the static overload. On failure the range is refreshed with whatever filter was
        /// found, which may be null.
        /// </summary>
        public bool AutoFilter(int columnIndex, object criteria1 = null, AutoFilterOperator filterOperator = AutoFilterOperator.And, object criteria2 = null)
        {
            // This first lookup passes false, so it only finds an existing filter. It is used to
            // check whether a table owner must show its header row before a filter can exist.
            var autoFilter = GetAutoFilter(false, out var owner);

            if (owner != null && autoFilter == null)
            {
                if (owner is Table table
                    && !table.ShowHeaders)
                {
                    // A table without a visible header row has its headers switched on first. If
                    // that toggle fails, nothing else is done.
                    if (!table.ToggleHeaders().Success)
                    {
                        return false;
                    }
                }
            }

            // The filter is looked up again because showing the headers may have produced one. The
            // create flag is true only when a criterion was given, so a plain clear never creates
            // a new filter.
            autoFilter = GetAutoFilter(criteria1 != null || criteria2 != null, out owner);

            if (AutoFilter(autoFilter, columnIndex, criteria1, filterOperator, criteria2))
            {
                return true;
            }

            RefreshUI(ActionCategory.AutoFilter, autoFilter);

            return false;
        }

        /// <summary>
        /// Converts one criterion into a custom filter criterion. Strings go through ParseCriteria.
        /// Other values are wrapped in a PrimitiveValue, and booleans, errors, numbers and dates
        /// become Equals criteria on that value.
        /// </summary>
        internal static bool TryGetCustomFilterCriteria(AutoFilter autoFilter, object criteria1, out CustomFilterCriteria customFilterCriteria)
        {
            if (criteria1 is string)
            {
                // parse string criteria with leading operators
                var strCriteria = (string)criteria1;
                customFilterCriteria = autoFilter.ParseCriteria(strCriteria);
            }
            else
            {
                var tmpValue = new PrimitiveValue();
                tmpValue.SetValue(criteria1, false);

                switch (tmpValue._valueType)
                {
                    case GrapeCity.CalcEngine.ValueType.Boolean:
                    case GrapeCity.CalcEngine.ValueType.Error:
                    case GrapeCity.CalcEngine.ValueType.Number:
                    case GrapeCity.CalcEngine.ValueType.DateTime:
                        customFilterCriteria = new CustomFilterCriteria(CustomFilterOperator.Equals, tmpValue);
                        break;
                    case GrapeCity.CalcEngine.ValueType.TimeSpan:
                        // A TimeSpan is compared as its default string form, for example 1 hour 30
                        // minutes becomes "01:30:00", not as a numeric value.
                        customFilterCriteria = new CustomFilterCriteria(CustomFilterOperator.Equals, tmpValue._timeSpan.ToString());
                        break;
                    // Any other value type fails: the out value is default and the caller treats
                    // the criterion as unusable.
                    default:
                        customFilterCriteria = default;
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Detail state applies only to a single whole column (no row, one column) or a single
        /// whole row (no column, one row). The getter returns null for any other shape, or when the
        /// matching outline field is null.
        /// </summary>
        public bool? ShowDetail
        {
            get
            {
                if (_row < 0)
                {
                    if (_column >= 0 && _column == _column2)
                    {
                        if (_worksheet._layoutManager._columnOutline == null)
                        {
                            return null;
                        }
                        return _worksheet._layoutManager._columnOutline.GetDetail(_column);
                    }
                }
                else
                {
                    if (_column < 0 && _row == _row2)
                    {
                        if (_worksheet._layoutManager._rowOutline == null)
                        {
                            return null;
                        }
                        return _worksheet._layoutManager._rowOutline.GetDetail(_row);
                    }
                }
                return null;
            }
            set
            {
                // Setting null is treated the same as false.
                var showDetail = value != null && value.Value;

                if (_row < 0)
                {
                    if (_column >= 0 && _column == _column2)
                    {
                        // The setter goes through the ColumnOutline and RowOutline properties,
                        // unlike the getter, which reads the fields and null-checks them. Only the
                        // single column or row of this range is passed.
                        _worksheet._layoutManager.ColumnOutline.SetDetail(_column, _column2, showDetail, true, true);
                    }
                }
                else
                {
                    if (_column < 0 && _row == _row2)
                    {
                        _worksheet._layoutManager.RowOutline.SetDetail(_row, _row2, showDetail, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Whole columns are grouped in the column outline and whole rows in the row outline. A
        /// cell range is treated as a pivot grouping with no start, end or interval. A range with
        /// neither rows nor columns (the whole sheet) returns false.
        /// </summary>
        public virtual bool Group()
        {
            if (_row < 0)
            {
                if (_column >= 0)
                {
                    return GroupColumn(_column, _column2);
                }
            }
            else
            {
                if (_column < 0)
                {
                    return GroupRow(_row, _row2);
                }
                return Group(null, null, null);
            }
            return false;
        }

        /// <summary>
        /// Finds the pivot field, and the items within it, that a cell range selects in an
        /// overlapping pivot table. Whole rows, whole columns, no overlapping pivot table, or no
        /// usable header cell give (null, Invalid).
        /// </summary>
        internal virtual (PivotField field, DynamicArray<int> items) GetGroupFieldItems()
        {
            var row = _row;
            var col = _column;

            if (row >= 0 && col >= 0)
            {
                var pivotTable = GetOverlapsPivotTable(this);

                if (pivotTable != null)
                {
                    var row2 = _row2;
                    var col2 = _column2;
                    var layout = pivotTable.Layout;

                    // In non-compact layouts a single cell on a row-field or column-field button
                    // selects the whole field, so no item list is returned.
                    if (row == row2 && col == col2 && !layout.IsCompactLayout)
                    {
                        if (layout.RowFieldsRange.Contains(row, col))
                        {
                            // The field index is the cell's offset from the first column of the
                            // field-button area. If RowFieldsRange starts at column 2 and the cell
                            // is in column 4, the row field at index 2 is used.
                            var pivotField = pivotTable.GetRowField(col - layout.RowFieldsRange.Column);
                            return (pivotField, default);
                        }
                        else if (layout.ColumnFieldsRange.Contains(row, col))
                        {
                            var pivotField = pivotTable.GetColumnField(col - layout.ColumnFieldsRange.Column);
                            return (pivotField, default);
                        }
                    }

                    var range = new Reference(_row, _column, _row2, _column2);
                    var pivotNode = layout.FindIntersectHeaderNode(out var isInRowHeader, range);

                    // The data (values) field cannot be grouped, so a header node belonging to it
                    // falls through to the invalid result.
                    if (pivotNode != null && !pivotNode.Field.IsSummationValuesField)
                    {
                        var pivotField = pivotNode.Field;
                        var cacheField = pivotField.CacheField;

                        if (cacheField != null)
                        {
                            // The base field is the cache field itself when it is already a group
                            // field, otherwise its parent field if one exists. A database field or
                            // a date grouping as base returns the field with no item list, so the
                            // whole field is grouped.
                            var baseField = cacheField.IsGroupField ? cacheField : (cacheField.ParentField >= 0 ? pivotTable.PivotCache[cacheField.ParentField] : null);

                            if (baseField != null && (baseField.IsDatabaseField || baseField.IsGroupOfDate))
                            {
                                return (pivotField, default);
                            }
                        }

                        // Otherwise the items under the selected header cells are returned, so
                        // only those items are grouped together.
                        return (pivotField, layout.FindIntersectHeaderFieldItems(isInRowHeader, pivotNode, range));
                    }
                }
            }

            return (null, DynamicArray<int>.Invalid);
        }

        /// <summary>
        /// Pivot grouping: start, end and by give numeric or date bounds, and periods give date
        /// parts. The result is false when no pivot field is found; otherwise it is whatever the
        /// pivot table's Group returns.
        /// </summary>
        public bool Group(double? start, double? end, double? by, PivotGroupPeriods[] periods = null)
        {
            var (pivotField, items) = GetGroupFieldItems();

            return pivotField != null && ((SpreadsheetPivotTable)pivotField.PivotTable).Group(pivotField, items, start, end, by, periods);
        }

        /// <summary>
        /// Adds one outline level to columns column to column2; each call nests the span one level
        /// deeper.
        /// </summary>
        private bool GroupColumn(int column, int column2)
        {
            return _worksheet._layoutManager.ColumnOutline.Group(column, column2);
        }

        /// <summary>
        /// Adds one outline level to rows row to row2, like GroupColumn.
        /// </summary>
        private bool GroupRow(int row, int row2)
        {
            return _worksheet._layoutManager.RowOutline.Group(row, row2);
        }

        /// <summary>
        /// Mirrors Group: whole columns and whole rows are ungrouped in their outlines, and cell
        /// ranges act on an overlapping pivot table. Any other shape, or a range without a usable
        /// pivot field, returns false.
        /// </summary>
        public virtual bool Ungroup()
        {
            var row = _row;
            var col = _column;
            var row2 = _row2;
            var col2 = _column2;

            if (row < 0)
            {
                if (col >= 0)
                {
                    return UngroupColumn(col, col2);
                }
            }
            else
            {
                if (col < 0)
                {
                    return UngroupRow(row, row2);
                }
                else
                {
                    var pivotTable = GetOverlapsPivotTable(this);
                    if (pivotTable != null)
                    {
                        var layout = pivotTable.Layout;

                        // A single field-button cell in non-compact layout ungroups the whole row
                        // or column field, as in GetGroupFieldItems.
                        if (row == row2 && col == col2 && !layout.IsCompactLayout)
                        {
                            if (layout.RowFieldsRange.Contains(row, col))
                            {
                                var field = pivotTable.GetRowField(col - layout.RowFieldsRange.Column);
                                return pivotTable.Ungroup(field);
                            }
                            else if (layout.ColumnFieldsRange.Contains(row, col))
                            {
                                var field = pivotTable.GetColumnField(col - layout.ColumnFieldsRange.Column);
                                return pivotTable.Ungroup(field);
                            }
                        }

                        var range = new Reference(_row, _column, _row2, _column2);
                        var pivotNode = layout.FindIntersectHeaderNode(out var isInRowHeader, range);
                        var pivotField = pivotNode?.Field;

                        if (pivotField != null && !pivotField.IsSummationValuesField)
                        {
                            var cacheField = pivotField.CacheField;
                            var isGroup = cacheField != null && cacheField.IsGroupField;

                            // For a group field that maps items, a single cell on the node's
                            // subtotal row (row header) or subtotal column (column header) cannot
                            // be ungrouped, so false is returned.
                            if (isGroup && cacheField.GetMappingIndexes() != null)
                            {
                                if ((isInRowHeader ? pivotNode.SubtotalRange.IsRowIntersected(row) : pivotNode.SubtotalRange.IsColumnIntersected(col, col)) && range.IsOneCell())
                                {
                                    return false;
                                }
                            }

                            // A database field is ungrouped as a whole field, with no item list.
                            if (cacheField.IsDatabaseField)
                            {
                                return pivotTable.Ungroup(pivotField);
                            }
                            else if (isGroup)
                            {
                                // A group field without item mappings is a range grouping. When
                                // its data type is date or number, the base field it was built
                                // from is ungrouped.
                                if (cacheField.GetMappingIndexes() == null)
                                {
                                    var dataType = Spreadsheet.PivotTables.API.PivotFieldImpl.GetDataType(pivotField, true);

                                    if (dataType == PivotFieldDataType.Date || dataType == PivotFieldDataType.Number)
                                    {
                                        return pivotTable.Ungroup(pivotTable.GetField(cacheField.BaseField));
                                    }
                                }
                                else if (isInRowHeader)
                                {
                                    // In a row header, a selection that starts to the right of the
                                    // node's first column targets a specific label, which is
                                    // rejected.
                                    if (range.Column > pivotNode.Range.Column)
                                    {
                                        // Ungrouping for specific label is not supported for excel format, so return false directly.
                                        return false;
                                    }
                                }
                            }

                            // In every remaining case only the intersected items are ungrouped.
                            return pivotTable.Ungroup(pivotField, layout.FindIntersectHeaderFieldItems(isInRowHeader, pivotNode, range));
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the pivot table at the top-left cell of the first range, then requires every range
        /// to overlap the table's layout; if any does not, null is returned. If the layout is null,
        /// the table is returned without the overlap check. The array must hold at least one range.
        /// </summary>
        private protected static SpreadsheetPivotTable GetOverlapsPivotTable(params Range[] ranges)
        {
            var range = ranges[0];
            var pivotTable = range.Worksheet.FindPivotTable(range.Row, range.Column, false);

            if (pivotTable != null)
            {
                var layout = pivotTable.Layout;

                if (layout != null)
                {
                    for (int i = 0; i < ranges.Length; i++)
                    {
                        range = ranges[i];

                        if (!layout.Range.Overlaps(range.Row, range.Column, range.Row2, range.Column2))
                        {
                            return null;
                        }
                    }
                }
            }

            return pivotTable;
        }

        /// <summary>
        /// Removes one outline level from columns column to column2.
        /// </summary>
        private bool UngroupColumn(int column, int column2)
        {
            return _worksheet._layoutManager.ColumnOutline.Ungroup(column, column2);
        }

        /// <summary>
        /// Removes one outline level from rows row to row2.
        /// </summary>
        private bool UngroupRow(int row, int row2)
        {
            return _worksheet._layoutManager.RowOutline.Ungroup(row, row2);
        }

        /// <summary>
        /// Getter delegates to GetOutlineLevel. The setter ignores values of zero or less, and
        /// ignores ranges that are neither whole rows nor whole columns.
        /// </summary>
        public int OutlineLevel
        {
            get
            {
                return GetOutlineLevel();
            }
            set
            {
                if (value <= 0)
                {
                    return;
                }

                var row = _row;
                var col = _column;

                if ((row < 0 && col >= 0) || (row >= 0 && col < 0))
                {
                    SetOutlineLevel(value);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns one more than the level stored by the outline for the first row or column, and 1
        /// when that outline does not exist yet. Cell ranges and the whole sheet return -1.
        /// </summary>
        internal virtual int GetOutlineLevel()
        {
            var column = _column;
            var row = _row;

            if (column < 0)
            {
                if (row >= 0)
                {
                    if (_worksheet._layoutManager._rowOutline == null)
                    {
                        return 1;
                    }
                    return _worksheet._layoutManager._rowOutline.GetOutlineLevel(row) + 1;
                }
            }
            else
            {
                if (row < 0)
                {
                    if (_worksheet._layoutManager._columnOutline == null)
                    {
                        return 1;
                    }
                    return _worksheet._layoutManager._columnOutline.GetOutlineLevel(column) + 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Chooses the row outline for whole-row ranges and the column outline for whole-column
        /// ranges, along with the start and end index and a row flag. Any other range gets null
        /// with both indexes -1.
        /// </summary>
        internal virtual Outline GetOutLine(out bool isRowOutline, out int startIndex, out int endIndex)
        {
            Outline outline = null;
            isRowOutline = false;
            startIndex = endIndex = -1;
            var column = _column;
            var row = _row;

            if (column < 0)
            {
                if (row >= 0)
                {
                    outline = _worksheet._layoutManager.RowOutline;
                    startIndex = row;
                    endIndex = _row2;
                    isRowOutline = true;
                }
            }
            else
            {
                if (row < 0)
                {
                    outline = _worksheet._layoutManager.ColumnOutline;
                    startIndex = column;
                    endIndex = _column2;
                }
            }

            return outline;
        }

        /// <summary>
        /// Raises or lowers the range to newLevel block by block. Gaps not covered by any group are
        /// grouped newLevel-1 times; each overlapping block is grouped or ungrouped over its
        /// intersection by the level difference. Example: rows 5 to 10, one block on rows 3 to 8 at
        /// level 2, newLevel 3: rows 5 to 8 are grouped once, then rows 9 to 10 are grouped twice.
        /// </summary>
        internal void SetOutlineLevel(int newLevel)
        {
            var outline = GetOutLine(out var isRowOutline, out var startIndex, out var endIndex);
            if (outline != null)
            {
                // FindBlock reports whether existing group blocks overlap the range, and the first
                // and last overlapping block indexes.
                var contained = outline.FindBlock(startIndex, endIndex, out var outlineStartIndex, out var outlineEndIndex);
                if (contained)
                {
                    // The block arrays are copied because every Group and Ungroup call below
                    // rewrites outline._groups. The loop must keep reading the block boundaries as
                    // they were before any change.
                    var values = (int[])outline._groups._values.Clone();
                    var startIndexes = (int[])outline._groups._startIndexes.Clone();
                    var endIndexes = (int[])outline._groups._endIndexes.Clone();
                    // Rows or columns before the first overlapping block have no group, so they
                    // are built from scratch.
                    if (startIndex < startIndexes[outlineStartIndex])
                    {
                        Group(startIndex, startIndexes[outlineStartIndex] - 1, isRowOutline, newLevel);
                    }
                    for (int i = outlineStartIndex; i <= outlineEndIndex; i++)
                    {
                        // A gap between two neighbouring blocks is also ungrouped and is built up
                        // to newLevel.
                        if (i > outlineStartIndex && startIndexes[i] > endIndexes[i - 1] + 1)
                        {
                            Group(endIndexes[i - 1] + 1, startIndexes[i] - 1, isRowOutline, newLevel);
                        }
                        // Blocks that end before the range start are skipped.
                        if (startIndex <= endIndexes[i])
                        {
                            var outlineLevel = Outline.GetOutlineLvFromKey(values[i]);
                            var originalOutLevel = outlineLevel + 1;
                            if (originalOutLevel != newLevel)
                            {
                                // A positive delta means the block is deeper than requested and is
                                // ungrouped delta times; a negative delta groups it -delta times.
                                // Both act only on the part of the block inside the range.
                                var delta = originalOutLevel - newLevel;
                                var s = Math.Max(startIndexes[i], startIndex);
                                var e = Math.Min(endIndexes[i], endIndex);
                                if (delta > 0)
                                {
                                    for (int j = 0; j < delta; j++)
                                    {
                                        if (isRowOutline)
                                        {
                                            UngroupRow(s, e);
                                        }
                                        else
                                        {
                                            UngroupColumn(s, e);
                                        }
                                    }
                                }
                                else
                                {
                                    for (int j = delta; j < 0; j++)
                                    {
                                        if (isRowOutline)
                                        {
                                            GroupRow(s, e);
                                        }
                                        else
                                        {
                                            GroupColumn(s, e);
                                        }
                                    }
                                }
                                // Once a block reaches the range end, later blocks lie outside it
                                // and the loop stops.
                                if (e == endIndex)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // Any tail beyond the last overlapping block is grouped from scratch.
                    if (endIndex > endIndexes[outlineEndIndex])
                    {
                        Group(endIndexes[outlineEndIndex] + 1, endIndex, isRowOutline, newLevel);
                    }
                }
                else
                {
                    // With no existing blocks, the whole range is grouped up to the new level.
                    Group(startIndex, endIndex, isRowOutline, newLevel);
                }
            }
        }

        /// <summary>
        /// Groups the span newLevel-1 times, since an ungrouped span counts as level 1. newLevel 1
        /// does nothing and newLevel 3 groups twice.
        /// </summary>
        private void Group(int index, int index2, bool isRowOutline, int newLevel)
        {
            for (int i = 2; i <= newLevel; i++)
            {
                if (isRowOutline)
                {
                    GroupRow(index, index2);
                }
                else
                {
                    GroupColumn(index, index2);
                }
            }
        }
        /// <summary>
        /// Inside a pivot table, only the first key, order and type are passed to the pivot sort.
        /// Otherwise the worksheet sort is set to the table range or this range; a single cell
        /// grows to its surrounding non-empty block. The sort fields are rebuilt from the R1C1 keys
        /// and applied.
        /// </summary>
        public void Sort(string key1 = null, SortOrder order1 = SortOrder.Ascending,string key2 = null, SortType type = SortType.SortLabels, SortOrder order2 = SortOrder.Ascending, string key3 = null, SortOrder order3 = SortOrder.Ascending, YesNoGuess header = YesNoGuess.No, bool matchCase = false, SortMethod sortMethod = SortMethod.PinYin, SortDataOption dataOption1 = SortDataOption.Normal, SortDataOption dataOption2 = SortDataOption.Normal, SortDataOption dataOption3 = SortDataOption.Normal)
        {
            Sort sort = null;
            var columnIndex = -1;
            var pivotTable = PivotTable as PivotTable;

            if (pivotTable != null)
            {
                pivotTable.Sort(GetAccessibleRangeRef(), order1, type, key1);
                return;
            }
            else
            {
                sort = Worksheet.Sort;
                Reference rangeRef;

                if (this.Table is Table table)
                {
                    rangeRef = table.Range;
                }
                else
                {
                    rangeRef = GetAccessibleRangeRef();
                }

                // A one-cell range grows to the connected block of non-empty cells around it, so
                // sorting from a single selected cell sorts that whole block.
                rangeRef = rangeRef.IsOneCell() ? Worksheet.SelectNeighborNonEmptyCells(rangeRef.Row, rangeRef.Column, true) : rangeRef;
                columnIndex = rangeRef.Column;
                sort.Range = rangeRef;
            }

            // sort is set on every non-pivot path, so the main check is that the resolved range
            // starts at a non-negative column.
            if (sort != null && columnIndex >= 0)
            {
                RangeReference k1 = new RangeReference();
                RangeReference k2 = new RangeReference();
                RangeReference k3 = new RangeReference();

                // Earlier sort fields are cleared so that only the keys passed to this call take
                // part.
                sort.Clear(false);

                // Each key is an R1C1 reference. Its field index is the key column minus the
                // range's first column: for a range starting in column 2, a key in column 4 sorts
                // on field 2. Keys that are null or fail to parse are skipped.
                if (key1 != null && FormulaEngine.TryParseR1C1Reference(key1, ref k1))
                    sort.AddField(k1.Column - columnIndex, order1, dataOption1);

                if (key2 != null && FormulaEngine.TryParseR1C1Reference(key2, ref k2))
                    sort.AddField(k2.Column - columnIndex, order2, dataOption2);

                if (key3 != null && FormulaEngine.TryParseR1C1Reference(key3, ref k3))
                    sort.AddField(k3.Column - columnIndex, order3, dataOption3);

                sort.Header = header;

                sort.SortMethod = sortMethod;
                sort.MatchCase = matchCase;
                sort.Apply();
            }

        }

        #region DataValidation

        /// <summary>
        /// Builds a built-in validation over the given references and returns null if the formulas
        /// do not parse or the collection rejects it. On success a cell range returns itself. Whole
        /// rows or columns return a new Range for one reference, or a MultiRange for several.
        /// </summary>
        protected IValidation AddDataValidation(Reference[] references, DataValidationType type, DataValidationErrorStyle errorStyle, DataValidationOperator @operator, string formula1, string formula2, bool replacing)
        {
            var worksheet = _worksheet;
            var dataValidation = new BuiltInDataValidation(worksheet.DataValidations, type, errorStyle, @operator);
            dataValidation._refs = references;
            if (!dataValidation.SetFormulas(formula1, formula2, ParseInputMode.Auto))
            {
                return null;
            }
            // New validations show both the input message and the error alert, and any cached list
            // items are dropped.
            dataValidation.ShowError = true;
            dataValidation.ShowInput = true;
            dataValidation._rangeItems = null;
            if (worksheet._dataValidations.AddInternal(references, dataValidation, replacing, false))
            {
                if (_row >= 0 && _column >= 0)
                {
                    return this;
                }
                else
                {
                    if (references.Length == 1)
                    {
                        return new Range(_worksheet, references[0]);
                    }
                    else
                    {
                        return new MultiRange(_worksheet, references, 0, 0);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a validation to this range's accessible area without replacing what is already
        /// there.
        /// </summary>
        IValidation IValidation.Add(DataValidationType type, DataValidationErrorStyle errorStyle, DataValidationOperator @operator, string formula1, string formula2)
        {
            return AddDataValidation(new Reference[] { GetAccessibleRangeRef() }, type, errorStyle, @operator, formula1, formula2, false);
        }

        /// <summary>
        /// Modifies the validation on this range's accessible area; see ModifyDataValidation for
        /// when that succeeds.
        /// </summary>
        IValidation IValidation.Modify(DataValidationType type, DataValidationErrorStyle errorStyle, DataValidationOperator @operator, string formula1, string formula2)
        {
            return ModifyDataValidation(new Reference[] { GetAccessibleRangeRef() }, type, errorStyle, @operator, formula1, formula2);
        }

        /// <summary>
        /// Succeeds only when every reference touches exactly one existing validation object, and
        /// the same one for all references. That validation is then replaced by a newly built one,
        /// and the range is refreshed. Two references that hit different validations, or none, give
        /// null.
        /// </summary>
        protected IValidation ModifyDataValidation(Reference[] references, DataValidationType type, DataValidationErrorStyle errorStyle, DataValidationOperator @operator, string formula1, string formula2)
        {
            var worksheet = _worksheet;
            var dataValidations = worksheet._dataValidations;

            if (dataValidations != null)
            {
                int affectedCount;
                var querySheet = dataValidations.GetAffectedSplitableObjectIndexes(references[0].Row, references[0].Column, references[0].Row2, references[0].Column2, out affectedCount);

                if (affectedCount == 1)
                {
                    var index = querySheet[0];

                    for (int i = 1; i < references.Length; i++)
                    {
                        querySheet = dataValidations.GetAffectedSplitableObjectIndexes(references[i].Row, references[i].Column, references[i].Row2, references[i].Column2, out affectedCount);
                        if (affectedCount != 1 || querySheet[0] != index)
                        {
                            return null;
                        }
                    }

                    var retValue = AddDataValidation(references, type, errorStyle, @operator, formula1, formula2, true);

                    RefreshUI(ActionCategory.DataValidation, retValue);

                    return retValue;
                }
            }
            return null;
        }


        /// <summary>
        /// Clears all validation within the accessible area of this range. Nothing happens when the
        /// sheet has no validation collection.
        /// </summary>
        void IValidation.Delete()
        {
            var dataValidations = _worksheet._dataValidations;

            if (dataValidations != null)
            {
                var reference = GetAccessibleRangeRef();

                _worksheet._dataValidations.Clear(
                    reference.Row,
                    reference.Column,
                    reference.Row2,
                    reference.Column2);
            }
        }

        /// <summary>
        /// Walks the index runs that the collection returns for this range and returns the first
        /// built-in validation found. Other validation kinds are skipped, and null is returned if
        /// none match.
        /// </summary>
        private BuiltInDataValidation GetBuiltInDataValidation()
        {
            if (_worksheet._dataValidations != null)
            {
                var querySheet = _worksheet._dataValidations.DumpSplitableObjectIndexes(_row, _column, _row2, _column2);
                var count = querySheet != null ? querySheet._elementCount : 0;
                if (count != 0)
                {
                    var array = _worksheet._dataValidations._objList;
                    for (int j = 0; j < count; j++)
                    {
                        for (int index = querySheet._startIndexes[j], indexLast = querySheet._endIndexes[j]; index <= indexLast; index++)
                        {
                            var dataValidation = array[index] as BuiltInDataValidation;

                            if (dataValidation != null)
                            {
                                return dataValidation;
                            }
                        }
                    }
                }
            }

            return null;
        }

        DataValidationType IValidation.Type
        {
            get
            {
                // The availability check runs before any lookup. Without a matching validation the
                // getter reports InputOnly.
                CheckIfDataValidationAvailable();
                var builtInDataValidation = GetBuiltInDataValidation();
                return builtInDataValidation != null ? builtInDataValidation.Type : DataValidationType.InputOnly;
            }
        }

        DataValidationOperator IValidation.Operator
        {
            get
            {
                // Without a matching validation the operator reads as Between.
                CheckIfDataValidationAvailable();
                var builtInDataValidation = GetBuiltInDataValidation();
                return builtInDataValidation != null ? builtInDataValidation.Operator : DataValidationOperator.Between;
            }
        }

        bool IValidation.IgnoreBlank
        {
            get
            {
                // Without a matching validation IgnoreBlank reads as true, and setting it does
                // nothing.
                CheckIfDataValidationAvailable();
                var builtInDataValidation = GetBuiltInDataValidation();
                return builtInDataValidation == null || builtInDataValidation.IgnoreBlank;
            }
            set
            {
                CheckIfDataValidationAvailable();
                var builtInDataValidation = GetBuiltInDataValidation();
                if (builtInDataValidation != null)
                {
                    builtInDataValidation.IgnoreBlank = value;
                }
            }
        }
        #endregion
    }
}
