/*
 * Wraps one PivotField behind the public pivot field and item interfaces, forwarding most
 * properties to the wrapped field and then asking its pivot table to repaint through NotifyUI.
 * Static helpers do the real work of moving a field between the row, column, page, data and hidden
 * areas, reordering it inside an area, auto-grouping date fields, measuring group levels and
 * picking visible or hidden item indices, so other code can call them on a bare PivotField.
 * Orientation changes first check drag permissions and calculated-item rules, then clear the
 * affected filter bitmap caches, and roll back when NotifyUI reports failure. Item access loads
 * the field's cache on demand before indexing.
 */
using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.PivotTables.API
{
    /// <summary>
    /// The only state is the wrapped field, so every property reads or writes the live PivotField
    /// and two wrappers over the same field always agree.
    /// </summary>
    internal sealed class PivotFieldImpl : IPivotField, IPivotItems, IComparable<PivotFieldImpl>, IPivotFieldInternal
    {
        private PivotField _pivotField;

        public PivotFieldImpl(PivotField pivotField)
        {
            _pivotField = pivotField;
        }

        internal PivotField PivotField
        {
            get
            {
                return _pivotField;
            }
        }

        #region IPivotField Members

        public string Name
        {
            get
            {
                return _pivotField.Name;
            }
        }

        public string SourceName
        {
            get
            {
                return _pivotField.SourceName;
            }
        }

        public string Caption
        {
            get
            {
                return _pivotField.Name;
            }
            // The setter writes CustomName and repaints with NotifyUI(true) only for row and
            // column fields, or for other orientations when the field carries the DataField
            // option; page or hidden fields without that option change silently.
            set
            {
                _pivotField.CustomName = value;

                switch (_pivotField.Orientation)
                {
                    case PivotFieldOrientation.Row:
                    case PivotFieldOrientation.Column:
                        {
                            _pivotField.PivotTable.NotifyUI(true);
                            break;
                        }
                    default:
                        {
                            if ((_pivotField.Options & PivotFieldOptions.DataField) != 0)
                            {
                                _pivotField.PivotTable.NotifyUI(true);
                            }
                            break;
                        }
                }
            }
        }

        public string SubtotalName
        {
            get
            {
                return _pivotField.SubtotalCaption;
            }
            // Only row and column fields trigger a repaint after the subtotal caption changes;
            // other orientations just store the value.
            set
            {
                _pivotField.SubtotalCaption = value;

                switch (_pivotField.Orientation)
                {
                    case PivotFieldOrientation.Row:
                    case PivotFieldOrientation.Column:
                        {
                            _pivotField.PivotTable.NotifyUI(true);
                            break;
                        }
                }
            }
        }

        // index in all PivotFields
        public int Index
        {
            get
            {
                return _pivotField.FieldIndex;
            }
        }

        public bool LayoutBlankLine
        {
            get
            {
                return _pivotField.InsertBlankRow;
            }
            set
            {
                _pivotField.InsertBlankRow = value;

                _pivotField.PivotTable.NotifyUI(false);
            }
        }

        /// <summary>
        /// Repaints only when SetPosition accepts the value, so out-of-range positions are ignored
        /// without error.
        /// </summary>
        public int Position
        {
            get
            {
                return _pivotField.Position;
            }
            set
            {
                if (PivotFieldImpl.SetPosition(_pivotField, value))
                {
                    _pivotField.PivotTable.NotifyUI(false);
                }
            }
        }

        /// <summary>
        /// Moves the field to a zero-based slot within its current area. Returns false when value
        /// is negative or not below the area's current field count, and true otherwise, including
        /// for Hidden or when the field is not found, in which case nothing moves. Example: with
        /// three row fields, value 3 returns false, while value 2 removes the field and re-adds it
        /// at slot 2.
        /// </summary>
        internal static bool SetPosition(PivotField pivotField, int value)
        {
            if (value >= 0)
            {
                var pivotTable = pivotField.PivotTable;
                int count, fieldIndex;
                switch (pivotField.Orientation)
                {
                    case PivotFieldOrientation.Page:
                        {
                            count = pivotTable.PageFieldCount;
                            if (value >= count)
                            {
                                return false;
                            }
                            // Page entries are matched by the cache field index they store; the
                            // same entry object is removed and re-inserted at the requested slot.
                            fieldIndex = pivotField.FieldIndex;
                            for (int i = 0; i < count; i++)
                            {
                                var pageField = pivotTable.GetPageField(i);

                                if (pageField.Field == fieldIndex)
                                {
                                    pivotTable.RemovePageField(pageField);
                                    pivotTable.AddPageField(pageField, value);
                                    break;
                                }
                            }

                            break;
                        }
                    case PivotFieldOrientation.Data:
                        {
                            count = pivotTable.DataFieldCount;
                            if (value >= count)
                            {
                                return false;
                            }
                            // Data entries are matched by DataFieldIndex and moved with
                            // UpdateDataFieldPosition; the loop stops at the first match, so only
                            // one entry moves when the field is summarized more than once.
                            fieldIndex = pivotField.FieldIndex;
                            for (int i = 0; i < count; i++)
                            {
                                var dataField = pivotTable.GetDataField(i);

                                if (dataField.DataFieldIndex == fieldIndex)
                                {
                                    pivotTable.UpdateDataFieldPosition(dataField, value);
                                    break;
                                }
                            }
                            break;
                        }
                    case PivotFieldOrientation.Row:
                        {
                            count = pivotTable.RowFieldCount;
                            if (value >= count)
                            {
                                return false;
                            }
                            // Row and column entries are compared by reference to this PivotField,
                            // then removed and re-added by field index at the requested slot.
                            for (var i = 0; i < count; i++)
                            {
                                var rowField = pivotTable.GetRowField(i);

                                if (rowField == pivotField)
                                {
                                    fieldIndex = pivotField.FieldIndex;
                                    pivotTable.RemoveRowField(fieldIndex);
                                    pivotTable.AddRowField(fieldIndex, value);
                                    break;
                                }
                            }

                            break;
                        }
                    case PivotFieldOrientation.Column:
                        {
                            count = pivotTable.ColumnFieldCount;
                            if (value >= count)
                            {
                                return false;
                            }

                            for (int i = 0; i < count; i++)
                            {
                                if (pivotTable.GetColumnField(i) == pivotField)
                                {
                                    fieldIndex = pivotField.FieldIndex;
                                    pivotTable.RemoveColumnField(fieldIndex);
                                    pivotTable.AddColumnField(fieldIndex, value);
                                    break;
                                }
                            }
                            break;
                        }
                }
                return true;
            }

            return false;
        }


        public PivotFieldOrientation Orientation
        {
            get
            {
                return _pivotField.Orientation;
            }
            // The current Position is passed as oldPosition so SetOrientation can find the field's
            // data or page entry when hiding it, and can put the field back in its slot if the
            // change is rolled back.
            set
            {
                SetOrientation(_pivotField, value, _pivotField.Position);
            }
        }

        /// <summary>
        /// Always false when the pivot table has no calculated items. Otherwise it rejects moving a
        /// field with the DataField option onto an axis-like area, and moving onto Data a field
        /// that is currently axis-like or, lacking the DataField option, already has a data entry.
        /// </summary>
        static bool IsViolatedCalculatedItemConstraint(PivotField pivotField, PivotFieldOrientation newOrientation)
        {
            var pivotTable = pivotField.PivotTable;
            if (pivotTable.ContainsCalculatedItems())
            {
                // The enum subtraction is true when the orientation's underlying value is at most
                // two above Row, which also holds for any value below Row; the same test is
                // applied to the current orientation below.
                if (newOrientation - PivotFieldOrientation.Row <= 2 && ((pivotField.Options & PivotFieldOptions.DataField) != 0))
                {
                    return true;
                }

                if (newOrientation == PivotFieldOrientation.Data)
                {
                    var orientation = pivotField.Orientation;
                    if (orientation - PivotFieldOrientation.Row <= 2)
                    {
                        return true;
                    }
                    else if ((pivotField.Options & PivotFieldOptions.DataField) == 0)
                    {
                        // A field without the DataField option can still appear in the data list;
                        // finding its index there blocks adding it to Data again.
                        var dataFieldCount = pivotTable.DataFieldCount;
                        for (int i = 0; i < dataFieldCount; i++)
                        {
                            var dataField = pivotTable.GetDataField(i);
                            if (dataField.DataFieldIndex == pivotField.FieldIndex)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing when the orientation is unchanged, when the calculated-item rule is
        /// violated, or when the field's drag option for the target area is cleared. The rollback
        /// path passes notifyUI false so the restoring call does not notify and recurse.
        /// </summary>
        internal static void SetOrientation(PivotField pivotField, PivotFieldOrientation newOrientation, int oldPosition, bool notifyUI = true)
        {
            var oldOrientation = pivotField.Orientation;
            var pivotTable = (SpreadsheetPivotTable)pivotField.PivotTable;

            if (newOrientation != oldOrientation)
            {
                if (IsViolatedCalculatedItemConstraint(pivotField, newOrientation))
                {
                    return;
                }

                // Moves onto Data and the default branch leave filter caches and filters alone;
                // every other accepted move clears them after the switch.
                var clearCaches = true;
                switch (newOrientation)
                {
                    case PivotFieldOrientation.Row:
                        {
                            if ((pivotField.Options & PivotFieldOptions.DragToRow) == 0)
                            {
                                return;
                            }
                            // Each add first clears the empty-table state and passes -1 as the
                            // position, as the column, page and data adds also do.
                            pivotTable.ClearEmptyPivotTable();
                            pivotTable.AddRowField(pivotField.FieldIndex, -1);
                            break;
                        }
                    case PivotFieldOrientation.Column:
                        {
                            if ((pivotField.Options & PivotFieldOptions.DragToCol) == 0)
                            {
                                return;
                            }
                            pivotTable.ClearEmptyPivotTable();
                            pivotTable.AddColumnField(pivotField.FieldIndex, -1);
                            break;
                        }
                    case PivotFieldOrientation.Page:
                        {
                            // Page moves are also refused for fields that contain a calculated
                            // item.
                            if ((pivotField.Options & PivotFieldOptions.DragToPage) == 0 || pivotField.ContainsCalculatedItem())
                            {
                                return;
                            }
                            pivotTable.ClearEmptyPivotTable();

                            // A single-selection field that already has hidden items is switched
                            // to multiple selection before it becomes a page field.
                            if ((pivotField.Options & PivotFieldOptions.MultipleItemSelectionAllowed) == 0 && pivotField.ContainsHiddenItem())
                            {
                                pivotField.Options |= PivotFieldOptions.MultipleItemSelectionAllowed;
                            }

                            pivotTable.AddPageField(new PivotPageField(pivotField.FieldIndex), -1);

                            break;
                        }
                    case PivotFieldOrientation.Data:
                        {
                            if ((pivotField.Options & PivotFieldOptions.DragToData) == 0)
                            {
                                return;
                            }
                            pivotTable.ClearEmptyPivotTable();
                            // Calculated fields are summed and all other fields counted when first
                            // dropped onto the data area.
                            pivotTable.AddDataField(pivotField, pivotField.CacheField.IsCalculatedField ? ConsolidationFunction.Sum : ConsolidationFunction.Count, null, -1);
                            clearCaches = false;
                            break;
                        }
                    case PivotFieldOrientation.Hidden:
                        {
                            // Hiding removes the field from the area it left. Data and page
                            // entries are looked up by oldPosition, while row and column entries
                            // are removed by field index.
                            switch (oldOrientation)
                            {
                                case PivotFieldOrientation.Row:
                                    {
                                        pivotTable.RemoveRowField(pivotField.FieldIndex);
                                        // Removing the field flagged IsSummationValuesField from
                                        // an axis also clears every data field.
                                        if (pivotField.IsSummationValuesField)
                                        {
                                            pivotTable.ClearDataFields();
                                        }
                                        break;
                                    }
                                case PivotFieldOrientation.Column:
                                    {
                                        pivotTable.RemoveColumnField(pivotField.FieldIndex);
                                        if (pivotField.IsSummationValuesField)
                                        {
                                            pivotTable.ClearDataFields();
                                        }
                                        break;
                                    }
                                case PivotFieldOrientation.Data:
                                    {
                                        pivotTable.RemoveDataField(pivotTable.GetDataField(oldPosition));
                                        break;
                                    }
                                case PivotFieldOrientation.Page:
                                    {
                                        pivotTable.RemovePageField(pivotTable.GetPageField(oldPosition));
                                        break;
                                    }
                            }

                            break;
                        }
                    default:
                        {
                            clearCaches = false;
                            break;
                        }
                }

                if (clearCaches)
                {
                    // A move into or out of Page clears the Row and Column bitmap caches together;
                    // other moves clear only the old and new areas, skipping Hidden.
                    if (newOrientation == PivotFieldOrientation.Page || oldOrientation == PivotFieldOrientation.Page)
                    {
                        pivotTable.ClearFilterIndexBitmapCacheData(PivotFieldOrientation.Row | PivotFieldOrientation.Column);
                    }
                    else
                    {
                        if (newOrientation != PivotFieldOrientation.Hidden)
                        {
                            pivotTable.ClearFilterIndexBitmapCacheData(newOrientation);
                        }
                        if (oldOrientation != PivotFieldOrientation.Hidden)
                        {
                            pivotTable.ClearFilterIndexBitmapCacheData(oldOrientation);
                        }
                    }


                    var cacheField = pivotField.CacheField;
                    // Shared items are loaded from the pivot cache for a field leaving Hidden,
                    // unless its cache field already has a cached bitmap or is a group field.
                    if (oldOrientation == PivotFieldOrientation.Hidden && cacheField != null && !cacheField.HasCachedBitmap() && !cacheField.IsGroupField)
                    {
                        cacheField.LoadPivotSharedItemsIfNull(pivotTable.PivotCache);
                    }

                    // Filters on the moved field are dropped after every move that clears caches.
                    var pageFilterCount = pivotTable.GetFiltersCount(pivotField);
                    if (pageFilterCount > 0)
                    {
                        pivotTable.RemoveFilters(pivotField.FieldIndex, null);
                    }
                }

                if (notifyUI)
                {
                    // If NotifyUI reports failure the move is undone: orientation is restored
                    // without notification, SetPosition restores the slot, and one final NotifyUI
                    // repaints. Example: a row field at slot 1 moved to Column whose repaint fails
                    // is re-added to Row with position -1, then SetPosition moves it back to slot
                    // 1.
                    if (!pivotTable.NotifyUI(false))
                    {
                        PivotFieldImpl.SetOrientation(pivotField, oldOrientation, oldPosition, false);
                        PivotFieldImpl.SetPosition(pivotField, oldPosition);
                        pivotTable.NotifyUI(false);
                    }
                }
            }
        }

        public PivotFieldDataType DataType
        {
            get
            {
                return GetDataType(_pivotField);
            }
        }

        /// <summary>
        /// Returns Text when the field has no cache field; with includeGroup false every group
        /// field also reports Text.
        /// </summary>
        internal static PivotFieldDataType GetDataType(PivotField pivotField, bool includeGroup = false)
        {
            var cacheField = pivotField.CacheField;
            if (cacheField != null)
            {
                return GetDataType(pivotField.PivotTable.PivotCache, cacheField, includeGroup);
            }
            else
            {
                return PivotFieldDataType.Text;
            }
        }

        /// <summary>
        /// With includeBaseSetting true, a group field that is not a database field takes the type
        /// of its base field, recursing through chained groups. A database field is Number when its
        /// shared items hold numbers and no strings, otherwise Date when they hold dates and no
        /// strings; any string, or neither flag, gives Text. Numbers win when both numbers and
        /// dates are present.
        /// </summary>
        internal static PivotFieldDataType GetDataType(PivotCacheDefinition pivotCache, PivotCacheField cacheField, bool includeBaseSetting)
        {
            if (cacheField.IsGroupField)
            {
                if (!includeBaseSetting)
                {
                    return PivotFieldDataType.Text;
                }

                if (!cacheField.IsDatabaseField)
                {
                    return GetDataType(pivotCache, pivotCache[cacheField.BaseField], includeBaseSetting);
                }
            }

            if (cacheField.IsDatabaseField && !cacheField.GetPivotSharedItemsAttributes(pivotCache, PivotSharedItemsAttributes.ContainsString))
            {
                if (cacheField.GetPivotSharedItemsAttributes(pivotCache, PivotSharedItemsAttributes.ContainsNumber))
                {
                    return PivotFieldDataType.Number;
                }
                else if (cacheField.GetPivotSharedItemsAttributes(pivotCache, PivotSharedItemsAttributes.ContainsDate))
                {
                    return PivotFieldDataType.Date;
                }
            }
            return PivotFieldDataType.Text;
        }

        public void AutoGroup()
        {
            AutoGroup(_pivotField);
        }

        /// <summary>
        /// Returns true for any row or column field whether or not grouping happened, and false for
        /// other orientations; only ungrouped database fields of Date type are grouped.
        /// </summary>
        internal static bool AutoGroup(PivotField pivotField)
        {
            var orientation = pivotField.Orientation;
            if (orientation == PivotFieldOrientation.Row || orientation == PivotFieldOrientation.Column)
            {
                var cacheField = pivotField.CacheField;

                var pivotTable = (SpreadsheetPivotTable)pivotField.PivotTable;

                if (cacheField.IsDatabaseField && !cacheField.IsGroupField && GetDataType(pivotField) == PivotFieldDataType.Date)
                {
                    // A field with no parent gets new date grouping chosen from the span between
                    // its smallest and largest shared values, read as OLE Automation dates.
                    if (cacheField.ParentField < 0)
                    {
                        var (start, end) = cacheField.GetSharedItemMinMaxValue();
                        var startDate = DateTime.FromOADate(start);
                        var endDate = DateTime.FromOADate(end);

                        // Wider spans use coarser periods: different years give Months, Quarters
                        // and Years, and the same year with different months gives Days and
                        // Months.
                        if (startDate.Year == endDate.Year)
                        {
                            if (startDate.Month == endDate.Month)
                            {
                                // Within one month each time component that differs between min
                                // and max adds its period, compared independently. Example: values
                                // on different days at the same hour, minute and second yield only
                                // Days; if the hours also differ, Hours and Days. When no
                                // component differs no grouping is applied.
                                var temp = new DynamicArray<PivotGroupPeriods>(4);

                                if (startDate.Second != endDate.Second)
                                {
                                    temp.Add(PivotGroupPeriods.Seconds);
                                }
                                if (startDate.Minute != endDate.Minute)
                                {
                                    temp.Add(PivotGroupPeriods.Minutes);
                                }
                                if (startDate.Hour != endDate.Hour)
                                {
                                    temp.Add(PivotGroupPeriods.Hours);
                                }
                                if (startDate.Day != endDate.Day)
                                {
                                    temp.Add(PivotGroupPeriods.Days);
                                }
                                if (temp.Length > 0)
                                {
                                    pivotTable.GroupDateField(pivotTable.PivotCache, pivotField, true, true, start, end, 1, temp.ToArray(), false, true);
                                }
                            }
                            else
                            {
                                pivotTable.GroupDateField(pivotTable.PivotCache, pivotField, true, true, start, end, 1, new PivotGroupPeriods[] { PivotGroupPeriods.Days, PivotGroupPeriods.Months }, false, true);
                            }
                        }
                        else
                        {
                            pivotTable.GroupDateField(pivotTable.PivotCache, pivotField, true, true, start, end, 1, new PivotGroupPeriods[] { PivotGroupPeriods.Months, PivotGroupPeriods.Quarters, PivotGroupPeriods.Years }, false, true);
                        }
                    }
                    else
                    {
                        // When the field already has a parent field no new grouping is made;
                        // instead each cache field that is a group field based on it is collapsed
                        // without notification and shown in the field's area one slot before the
                        // field (clamped to 0), and the cache is refreshed once afterwards.
                        var pivotCache = pivotTable.PivotCache;
                        var pivotFieldFieldIndex = cacheField.FieldIndex;
                        var insertPosition = Math.Max(pivotField.Position - 1, 0);

                        for (int i = 0, count = pivotCache.FieldCount; i < count; i++)
                        {
                            var field = pivotCache[i];
                            if (field != null && field.IsGroupField && field.BaseField == pivotFieldFieldIndex)
                            {
                                PivotFieldImpl.SetHideDetail(pivotTable.GetField(field.FieldIndex), true, false);
                                pivotTable.ShowField(field.FieldIndex, pivotField.Orientation, insertPosition);
                            }
                        }
                        pivotCache.Refresh(true);
                    }
                }

                return true;
            }
            return false;
        }

        public IPivotTable PivotTable
        {
            get
            {
                return _pivotField.PivotTable as IPivotTable;
            }
        }

        #endregion

        #region IPivotItems Members
        public IPivotItems PivotItems
        {
            get
            {
                return this;
            }
        }

        public IPivotItems HiddenItems
        {
            get
            {
                // Collects the indices of hidden items through GetVisibleItems with visible false.
                var visibleItems = GetVisibleItems(_pivotField, false);
                return new PivotItemsImpl(_pivotField, visibleItems);
            }
        }

        public FieldSortType AutoSortOrder
        {
            get
            {
                return _pivotField.SortType;
            }
            // No-op when the sort type is unchanged. Switching to None also clears AutoSortScope,
            // and every change resets the field's filter bitmap and the table's cache for the
            // field's orientation before repainting.
            set
            {
                if (_pivotField.SortType != value)
                {
                    if (value == FieldSortType.None)
                    {
                        _pivotField.AutoSortScope = null;
                    }
                    _pivotField.SortType = value;
                    _pivotField.ResetFilterIndexBitmapCache();
                    _pivotField.PivotTable.ClearFilterIndexBitmapCacheData(_pivotField.Orientation);
                    _pivotField.PivotTable.NotifyUI(true);
                }
            }
        }

        public IPivotFilters PivotFilters
        {
            get
            {
                return new PivotFiltersImpl(_pivotField);
            }
        }
        #endregion

        #region IPivotItems members

        /// <summary>
        /// Uses the data field item count; a zero count triggers a cache load and one re-read,
        /// except for field index -2, which reports the field's Count without loading.
        /// </summary>
        int IPivotItems.Count
        {
            get
            {
                int count = _pivotField.GetDataFieldItemCount();
                if (count == 0)
                {
                    if (_pivotField.FieldIndex == -2)
                    {
                        return _pivotField.Count;
                    }

                    // demand load
                    _pivotField.EnsureCacheLoaded();
                    return _pivotField.GetDataFieldItemCount();
                }

                return count;
            }
        }

        public IPivotItem this[int index]
        {
            // The index is not checked here; it goes straight to PivotFieldItemImpl after the
            // cache is loaded.
            get
            {
                _pivotField.EnsureCacheLoaded();
                return new PivotFieldItemImpl(_pivotField, index);
            }
        }

        public IPivotItem this[string name]
        {
            get
            {
                _pivotField.EnsureCacheLoaded();
                var index = _pivotField.GetFieldItemIndexByName(name);
                // A lookup result of -1 means no item has that name, and the indexer returns null.
                if (index != -1)
                {
                    return new PivotFieldItemImpl(_pivotField, index);
                }
                return null;
            }
        }

        public IPivotField BaseField
        {
            get
            {
                return null;
            }
        }

        public IPivotItem BaseItem
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region IPivotItem Members

        public PivotFieldCalculation Calculation
        {
            get
            {
                return PivotFieldCalculation.NoCalculation;
            }
            set
            {
            }
        }

        public ConsolidationFunction Function
        {
            get
            {
                return ConsolidationFunction.Automatic;
            }
            set
            {
            }
        }
        #endregion

        #region IPivotItem members

        public string NumberFormat
        {
            get
            {
                var worksheet = ((SpreadsheetPivotTable)this.PivotTable).Worksheet;
                // Resolves NumberFormatId through the workbook's number format store and returns
                // its format code.
                return worksheet.Workbook._styles._workbookStyleStorage._numberFormats.Get(_pivotField.NumberFormatId).FormatCode;
            }
            set
            {
                var worksheet = ((SpreadsheetPivotTable)this.PivotTable).Worksheet;
                var numberFormats = worksheet.Workbook._styles._workbookStyleStorage._numberFormats;
                var styleNumberFormats = worksheet.Workbook._styles._workbookStyleStorage._numberFormats;

                // The previous format id is removed from the store unless it equals int.MinValue,
                // before the new format is interned.
                if (_pivotField.NumberFormatId != int.MinValue)
                {
                    styleNumberFormats.Remove(_pivotField.NumberFormatId);
                }

                // A string matching a built-in format keeps its built-in id, and any other string
                // becomes a custom format; the id returned by Intern is stored on the field.
                var builtinId = BuiltInNumberFormats.GetBuiltInId(value);
                var newNumberFormat = builtinId >= 0 ? new NumberFormat(builtinId, value) : new NumberFormat(value);
                _pivotField.NumberFormatId = styleNumberFormats.Intern(newNumberFormat);

                _pivotField.PivotTable.NotifyUI(false);
            }
        }

        #endregion

        #region IVBAPivotField Members

        void IPivotField.ClearAllFilters()
        {
            _pivotField.ClearFilters(true);
            OnAfterChangedFilter();
        }

        /// <summary>
        /// Label and value filters share ClearItemFilter: true is passed here and false in
        /// ClearValueFilters.
        /// </summary>
        void IPivotField.ClearLabelFilters()
        {
            _pivotField.ClearItemFilter(true);
            OnAfterChangedFilter();
        }

        /// <summary>
        /// Page fields also drop their page selection in addition to manual item filtering.
        /// </summary>
        void IPivotField.ClearManualFilter()
        {
            _pivotField.ClearManualFilter();
            if (_pivotField.Orientation == PivotFieldOrientation.Page)
            {
                _pivotField.ClearPageFilter();
            }
            OnAfterChangedFilter();
        }

        void IPivotField.ClearValueFilters()
        {
            _pivotField.ClearItemFilter(false);
            OnAfterChangedFilter();
        }

        /// <summary>
        /// Every filter-clearing member ends here: the table's filter bitmap cache for this field's
        /// orientation is cleared before Refresh(true), so the refresh works from cleared filter
        /// data.
        /// </summary>
        void OnAfterChangedFilter()
        {
            var pivotTable = _pivotField.PivotTable;
            pivotTable.ClearFilterIndexBitmapCacheData(_pivotField.Orientation);
            pivotTable.Refresh(true);
        }

        public bool ShowDetail
        {
            // Reads only the first item's HideDetail flag and reports false for a field with no
            // items, while the setter applies the flag to every item.
            get
            {
                if (_pivotField.Count > 0)
                {
                    return !_pivotField.GetFieldItem(0).HideDetail;
                }
                return false;
            }
            set
            {
                PivotFieldImpl.SetHideDetail(_pivotField, !value);
            }
        }

        /// <summary>
        /// Sets HideDetail on every item index. AutoGroup passes notifyUI false so it can collapse
        /// several group fields before one cache refresh.
        /// </summary>
        internal static void SetHideDetail(PivotField pivotField, bool hideDetail, bool notifyUI = true)
        {
            for (int i = 0, itemCount = pivotField.GetFieldItemCount(); i < itemCount; i++)
            {
                pivotField.SetHideDetail(i, hideDetail);
            }

            if (notifyUI)
            {
                pivotField.PivotTable.NotifyUI(false);
            }
        }

        public IPivotItems VisibleItems
        {
            // Returns null rather than an empty collection when GetVisibleItems finds nothing.
            get
            {
                var visibleItems = GetVisibleItems(_pivotField, true);
                if (visibleItems != null)
                {
                    return new PivotItemsImpl(_pivotField, visibleItems);
                }
                return null;
            }
        }

        public IPivotField ChildField
        {
            get
            {
                var childField = PivotFieldImpl.GetChildField(_pivotField);
                if (childField != null)
                {
                    return new PivotFieldImpl(childField);
                }
                return null;
            }
        }

        public IPivotField ParentField
        {
            // Null when there is no cache field or its ParentField index is negative; otherwise
            // wraps the table's field at that index.
            get
            {
                var cacheField = _pivotField.CacheField;
                if (cacheField != null && cacheField.ParentField >= 0)
                {
                    return new PivotFieldImpl(_pivotField.PivotTable.GetField(cacheField.ParentField));
                }
                return null;
            }
        }

        public int GroupLevel
        {
            // Reports -1 for the summation values field; other fields get the hierarchy depth from
            // GetGroupLevel with countByHierachy true.
            get
            {
                if (_pivotField.IsSummationValuesField)
                {
                    return -1;
                }
                else
                {
                    return PivotFieldImpl.GetGroupLevel(_pivotField, true);
                }
            }
        }

        public ConsolidationFunction Subtotals
        {
            get
            {
                return _pivotField.Subtotals;
            }
            set
            {
                // When the pivot cache has calculated items, only functions from 0 through Count
                // are stored; without calculated items any value is accepted. A rejected value is
                // dropped without notice.
                if ((value >= 0 && value <= ConsolidationFunction.Count) ||
                    _pivotField.PivotTable.PivotCache.CalculatedItemCount == 0)
                {
                    _pivotField.Subtotals = value;
                    _pivotField.PivotTable.NotifyUI(false);
                }
            }
        }

        public int TotalLevels
        {
            // Calculated fields report 2. Other fields count from their base field (for group
            // fields) or from themselves, with countByHierachy false, so group fields built on
            // that field are counted when its parent has no mapping indexes.
            get
            {
                if (_pivotField.IsSummationValuesField)
                {
                    return -1;
                }
                else
                {
                    var cacheField = _pivotField.CacheField;
                    if (cacheField.IsCalculatedField)
                    {
                        return 2;
                    }
                    else
                    {
                        var baseFieldIndex = (cacheField.IsGroupField) ? cacheField.BaseField : cacheField.FieldIndex;
                        return PivotFieldImpl.GetGroupLevel(_pivotField.PivotTable.GetField(baseFieldIndex), false);
                    }
                }
            }
        }

        public ICalculatedItems CalculatedItems
        {
            // Each call builds a new collection listing the items flagged as calculated at that
            // moment.
            get
            {
                return new CalculatedItemsImpl(_pivotField);
            }
        }

        /// <summary>
        /// Only group fields have a child. The walk starts at the base field and climbs ParentField
        /// links until it reaches a field whose parent is this group, returning it, or a field with
        /// no parent, returning null. Example: base B has parent G1 and G1 has parent G2; asking
        /// for G2's child visits B, then G1, whose parent is G2, and returns G1.
        /// </summary>
        internal static PivotField GetChildField(PivotField pivotField)
        {
            var cacheField = pivotField.CacheField;
            if (cacheField != null && cacheField.IsGroupField)
            {
                var pivotTable = pivotField.PivotTable;
                var field = pivotTable.GetField(cacheField.BaseField);
                while (true)
                {
                    var fieldCacheField = field.CacheField;
                    if (fieldCacheField.ParentField < 0)
                    {
                        break;
                    }
                    if (fieldCacheField.ParentField == cacheField.FieldIndex)
                    {
                        return field;
                    }
                    field = pivotTable.GetField(fieldCacheField.ParentField);
                }
            }
            return null;
        }

        /// <summary>
        /// A field with no parent is level 1. With countByHierachy true, or when the parent cache
        /// field has mapping indexes, the result is 1 plus the number of ancestors: a field whose
        /// parent P has parent Q, where Q has none, gives 3. Otherwise it is 1 plus the number of
        /// group fields in the table whose base field is this field's index.
        /// </summary>
        internal static int GetGroupLevel(PivotField pivotField, bool countByHierachy)
        {
            int value = 1;
            var pivotTable = pivotField.PivotTable;
            var cacheField = pivotField.CacheField;
            if (cacheField.ParentField >= 0)
            {
                cacheField = pivotTable.GetField(cacheField.ParentField).CacheField;
                if (countByHierachy || cacheField.GetMappingIndexes() != null)
                {
                    ++value;
                    while (cacheField.ParentField >= 0)
                    {
                        ++value;
                        cacheField = pivotTable.GetField(cacheField.ParentField).CacheField;
                    }
                }
                else
                {
                    for (int i = 0, count = pivotTable.FieldCount; i < count; i++)
                    {
                        var field = pivotTable.GetField(i);
                        var fieldCacheField = field.CacheField;
                        if (fieldCacheField != null && fieldCacheField.IsGroupField && fieldCacheField.BaseField == pivotField.FieldIndex)
                        {
                            ++value;
                        }
                    }
                }
            }
            return value;
        }

        #endregion

        #region IVBAPivotItems Members

        /// <summary>
        /// Returns the item indices whose visibility matches visible, or null when none match.
        /// </summary>
        internal static int[] GetVisibleItems(PivotField pivotField, bool visible)
        {
            int count;
            DynamicArray<int> visibleList;
            if (pivotField.Orientation == PivotFieldOrientation.Page)
            {
                var pivotTable = pivotField.PivotTable;
                var pageField = pivotTable.GetPageField(pivotField.Position);
                // For a single-selection page field with a selected item, visible gives just that
                // item and hidden gives every other default item, stopping at the first
                // non-default item. Example: five default items with item 2 selected yield 2 for
                // visible and 0, 1, 3, 4 for hidden.
                if (!pivotField.MultipleItemSelectionAllowed)
                {
                    var itemIndex = pageField._itemIndex;
                    if (itemIndex >= 0)
                    {
                        if(visible)
                        {
                            return new int[] { itemIndex } ;
                        }

                        // count is one less than the item count and the loop runs through count
                        // inclusive, so every item index is visited.
                        count = pivotField.GetFieldItemCount() - 1;

                        visibleList = new DynamicArray<int>(count);
                        for (int i = 0; i <= count; i++)
                        {
                            if (i != itemIndex)
                            {
                                if (pivotField.GetFieldItem(i).Type != PivotItemType.Default)
                                {
                                    break;
                                }
                                visibleList.Add(i);
                            }
                        }

                        return visibleList.Length > 0 ? visibleList.ToArray() : null;
                    }
                }
            }

            // Other fields, and page fields with multiple selection or no selected item, filter
            // default items by their Visible flag. A non-default item ends the scan unless it is
            // marked Missing, in which case it is skipped.
            count = pivotField.GetFieldItemCount();
            visibleList = new DynamicArray<int>(count);
            for (int i = 0; i < count; i++)
            {
                var fieldItem = pivotField.GetFieldItem(i);

                if (fieldItem.Type == PivotItemType.Default)
                {
                    if (visible == fieldItem.Visible)
                    {
                        visibleList.Add(i);
                    }
                }
                else if (!fieldItem.Missing)
                {
                    break;
                }
            }

            if (visibleList.Length > 0)
            {
                return visibleList.ToArray();
            }
            else
            {
                return null;
            }
        }

        #endregion

        PivotField IPivotFieldInternal.PivotField
        {
            get
            {
                return _pivotField;
            }
        }

        #region internal members

        /// <summary>
        /// Applies the visibility to every item through a fresh PivotFieldItemImpl per index, so
        /// each change goes through that item's SetVisible.
        /// </summary>
        internal static void SetVisibleItems(PivotField pivotField, bool visible)
        {
            for (int i = pivotField.GetFieldItemCount(), itemIndex = 0; itemIndex < i; itemIndex++)
            {
                var vbaPivotItem = new PivotFieldItemImpl(pivotField, itemIndex);

                vbaPivotItem.SetVisible(visible);
            }
        }

        #endregion internal members

        #region IComparable<PivotFieldImpl> Members

        /// <summary>
        /// Orders by caption, using the name when the caption is null or empty, with
        /// String.Compare's culture-sensitive comparison.
        /// </summary>
        public int CompareTo(PivotFieldImpl other)
        {
            var x = String.IsNullOrEmpty(this.Caption) ? this.Name : this.Caption;
            var y = String.IsNullOrEmpty(other.Caption) ? other.Name : other.Caption;
            return String.Compare(x, y);
        }

        #endregion


        bool IPivotField.IncludeNewItemsInFilter
        {
            get
            {
                return _pivotField.IncludeNewItemsInFilter;
            }
            set
            {
                _pivotField.IncludeNewItemsInFilter = value;
                _pivotField.PivotTable.NotifyUI(false);
            }
        }

        bool IPivotField.IsCalculated
        {
            get
            {
                var cacheField = _pivotField.CacheField;
                return cacheField != null && cacheField.IsCalculatedField;
            }
        }

        string IPivotField.Formula
        {
            get
            {
                var cacheField = _pivotField.CacheField;
                return cacheField?.Formula;
            }
            // Ignored unless the field is calculated. After the formula changes, every pivot table
            // on this pivot cache that uses a calculated field is repainted, not only this one.
            set
            {
                var cacheField = _pivotField.CacheField;
                if (cacheField != null && cacheField.IsCalculatedField)
                {
                    cacheField.Formula = value;

                    var pivotCache = _pivotField.PivotTable.PivotCache;
                    for (int i = 0, count = pivotCache.Count; i < count; i++)
                    {
                        var pivotTable = pivotCache.GetPivotTable(i);
                        if (pivotTable.IsUsingCalculatedField())
                        {
                            pivotTable.NotifyUI(true);
                        }
                    }
                }
            }
        }

        string IPivotField.AutoSortField
        {
            // Returns the name of the data field the field sorts by, or the field's own name when
            // SortingFieldIndex is negative.
            get
            {
                var sortingFieldIndex = _pivotField.SortingFieldIndex();
                if (sortingFieldIndex >= 0)
                {
                    return _pivotField.PivotTable.GetDataField(sortingFieldIndex).Name;
                }
                else
                {
                    return Name;
                }
            }
            // Unknown names, or data fields with a negative Position, are ignored. Otherwise a
            // field with no sort order becomes Ascending, the filter caches are reset, and the
            // sort is tied to the data field's position through a pivot area reference.
            set
            {
                var dataField = _pivotField.PivotTable.GetDataField(value);
                if (dataField != null && dataField.Position >= 0)
                {
                    if (_pivotField.SortType == FieldSortType.None)
                    {
                        _pivotField.SortType = FieldSortType.Ascending;
                    }

                    _pivotField.ResetFilterIndexBitmapCache();
                    _pivotField.PivotTable.ClearFilterIndexBitmapCacheData(_pivotField.Orientation);
                    _pivotField.CreatePivotAreaReference(dataField.Position);
                    _pivotField.PivotTable.NotifyUI(true);
                }
            }
        }

        bool IPivotField.RepeatLabels
        {
            get
            {
                return _pivotField.RepeatItemLabels;
            }
            set
            {
                _pivotField.RepeatItemLabels = value;
                _pivotField.PivotTable.NotifyUI(false);
            }
        }

        bool IPivotField.ShowAllItems
        {
            get
            {
                return _pivotField.ShowItemWithNoData;
            }
            // Changing whether items with no data are shown also resets the field's visible bitmap
            // before the repaint.
            set
            {
                _pivotField.ShowItemWithNoData = value;
                _pivotField.ResetVisibleBitmap();
                _pivotField.PivotTable.NotifyUI(false);
            }
        }

        bool IPivotField.EnableMultiplePageItems
        {
            get
            {
                return PivotField.MultipleItemSelectionAllowed;
            }
            // Only page fields accept the change; on other orientations the value is ignored.
            set
            {
                if (_pivotField.Orientation == PivotFieldOrientation.Page)
                {
                    _pivotField.MultipleItemSelectionAllowed = value;
                    _pivotField.PivotTable.NotifyUI(false);
                }
            }
        }

        LayoutFormType IPivotField.LayoutForm
        {
            get
            {
                return _pivotField.IsOutlineForm ? LayoutFormType.Outline : LayoutFormType.Tabular;
            }
            set
            {
                // Any value other than Outline is stored as tabular form.
                _pivotField.IsOutlineForm = value == LayoutFormType.Outline;
                _pivotField.PivotTable.NotifyUI(false);
            }
        }

        bool IPivotField.LayoutCompactRow
        {
            get
            {
                return _pivotField.IsCompactLayout;
            }
            set
            {
                _pivotField.IsCompactLayout = value;
                _pivotField.PivotTable.NotifyUI(false);
            }
        }

        SubtotalLocationType IPivotField.LayoutSubtotalLocation
        {
            get
            {
                return _pivotField.LayoutSubtotalLocation;
            }
            set
            {
                _pivotField.LayoutSubtotalLocation = value;
                _pivotField.PivotTable.NotifyUI(false);
            }
        }

        /// <summary>
        /// Only calculated fields can be deleted; for other fields the call does nothing.
        /// </summary>
        void IPivotField.Delete()
        {
            var cacheField = _pivotField.CacheField;
            if (cacheField != null && cacheField.IsCalculatedField)
            {
                _pivotField.PivotTable.RemoveCalculatedField(_pivotField);
                _pivotField.PivotTable.NotifyUI(false);
            }
        }

        #region IVBAPivotFilters

        public void SetBaseField(string fieldName)
        {

        }

        public void SetBaseItem(string itemName)
        {

        }

        public void UsePreviousItemAsBase()
        {

        }

        public void UseNextItemAsBase()
        {

        }

        #endregion
    }
}
