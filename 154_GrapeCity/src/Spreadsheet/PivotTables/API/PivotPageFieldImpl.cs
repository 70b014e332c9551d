/*
 * Exposes a page field of a pivot table through IPivotField. It keeps only the PivotPageField and
 * its table; each member resolves the underlying PivotField again through GetFieldCore with the
 * page field's Field index. Display and layout settings write to that PivotField and then call the
 * table's NotifyUI, while the filter-clearing methods instead clear the table's filter bitmap data
 * and refresh the table. Orientation, DataType, ShowDetail, the visible and hidden item lists and
 * ChildField reuse static helpers of PivotFieldImpl. Value-field members such as Calculation,
 * Function, BaseField, BaseItem and the base-item methods return fixed values or do nothing.
 */
namespace GrapeCity.Spreadsheet.PivotTables.API
{
    internal sealed class PivotPageFieldImpl : IPivotField, IPivotFieldInternal
    {
        readonly PivotPageField _pageField;
        readonly PivotTable _pivotTable;

        public PivotPageFieldImpl(PivotPageField pageField, PivotTable pivotTable)
        {
            _pageField = pageField;
            _pivotTable = pivotTable;
        }

        /// <summary>
        /// Resolved on every call rather than stored; _pageField.Field is the field's index among
        /// all table fields.
        /// </summary>
        PivotField PivotField
        {
            get { return _pivotTable.GetFieldCore(_pageField.Field); }
        }

        public string Name
        {
            get { return this.PivotField.Name; }
        }

        public string SourceName
        {
            get { return this.PivotField.SourceName; }
        }

        public string Caption
        {
            // Reading returns the field's Name, while assigning stores CustomName and refreshes
            // the UI.
            get { return this.PivotField.Name; }
            set
            {
                this.PivotField.CustomName = value;
                _pivotTable.NotifyUI();
            }
        }

        public string SubtotalName
        {
            get { return this.PivotField.SubtotalCaption; }
            set { this.PivotField.SubtotalCaption = value; }
        }

        public int Index
        {
            // This is the index among all table fields; Position below gives the place among page
            // fields.
            get { return _pageField.Field; }
        }

        public bool LayoutBlankLine
        {
            get { return this.PivotField.InsertBlankRow; }
            set
            {
                this.PivotField.InsertBlankRow = value;
                _pivotTable.NotifyUI();
            }
        }

        public int Position
        {
            // Scans the page fields by reference and returns this page field's zero-based place,
            // or -1 when the table does not hold it.
            get
            {
                PivotTable pivotTable = _pivotTable;
                int count = pivotTable.PageFieldCount;
                for (int i = 0; i < count; i++)
                {
                    if (pivotTable.GetPageField(i) == _pageField)
                    {
                        return i;
                    }
                }
                return -1;
            }
            // A value at or above PageFieldCount is ignored without notification. Otherwise the
            // page field with the same Field index is searched, and if its place differs from
            // value this page field is removed and inserted at value. NotifyUI runs for every
            // accepted value, even when nothing was moved.
            set
            {
                PivotTable pivotTable = _pivotTable;
                int count = pivotTable.PageFieldCount;
                if (value < count)
                {
                    int @field = _pageField.Field;
                    for (int i = 0; i < count; i++)
                    {
                        if (pivotTable.GetPageField(i).Field == @field)
                        {
                            if (i != value)
                            {
                                // Removing first shortens the list, so value becomes the final
                                // place: with page fields A, B, C, moving A to 2 removes it to
                                // give B, C, and inserting at 2 gives B, C, A.
                                pivotTable.RemovePageField(_pageField);
                                pivotTable.AddPageField(_pageField, value);
                            }
                            break;
                        }
                    }
                    pivotTable.NotifyUI();
                }

            }
        }

        public PivotFieldOrientation Orientation
        {
            get
            {
                return PivotFieldOrientation.Page;
            }
            set
            {
                // Moving to another orientation goes through PivotFieldImpl.SetOrientation,
                // passing the page field object's own Position.
                PivotFieldImpl.SetOrientation(_pivotTable.GetFieldCore(_pageField.Field), value,
                    _pageField.Position, true);
            }
        }

        public PivotFieldDataType DataType
        {
            get
            {
                return PivotFieldImpl.GetDataType(_pivotTable.GetFieldCore(_pageField.Field), false);
            }
        }

        public IPivotTable PivotTable
        {
            get { return this._pivotTable as IPivotTable; }
        }

        public IPivotItems PivotItems
        {
            // A PivotFieldImpl over the same field serves as the item collection.
            get { return new PivotFieldImpl(this.PivotField); }
        }

        public IPivotItems HiddenItems
        {
            get
            {
                var pivotField = PivotField;
                // When GetVisibleItems gives null, PivotItemsImpl turns it into an empty list,
                // whereas VisibleItems below returns null instead.
                int[] fieldItemIndexes = PivotFieldImpl.GetVisibleItems(pivotField, false);
                return new PivotItemsImpl(pivotField, fieldItemIndexes);
            }
        }

        public FieldSortType AutoSortOrder
        {
            // Page fields report manual sorting and ignore assignments.
            get { return FieldSortType.Manual; }
            set { return; }
        }

        public IPivotFilters PivotFilters
        {
            get { return new PivotFiltersImpl(this.PivotField); }
        }

        public IPivotField BaseField
        {
            get { return null; }
        }

        public IPivotItem BaseItem
        {
            get { return null; }
        }

        public PivotFieldCalculation Calculation
        {
            get { return PivotFieldCalculation.NoCalculation; }
            set { return; }
        }

        public ConsolidationFunction Function
        {
            get { return ConsolidationFunction.Automatic; }
            set { return; }
        }

        public string NumberFormat
        {
            get
            {
                // Looks up the field's NumberFormatId in the workbook's number format store and
                // returns that format's code.
                var worksheet = ((SpreadsheetPivotTable)this.PivotTable).Worksheet;
                var pivotField = this.PivotField;
                var workbookNumberFormats = worksheet.Workbook._styles._workbookStyleStorage._numberFormats;
                var numberFormat = workbookNumberFormats.Get(pivotField.NumberFormatId);
                return numberFormat.FormatCode;
            }
            set
            {
                var worksheet = ((SpreadsheetPivotTable)this.PivotTable).Worksheet;
                var pivotField = this.PivotField;
                var workbookNumberFormats = worksheet.Workbook._styles._workbookStyleStorage._numberFormats;
                var numberFormats = worksheet.Workbook._styles._workbookStyleStorage._numberFormats;
                // int.MinValue marks a field with no format of its own, so there is nothing to
                // remove then; Remove and Intern below both pass a count of 1.
                if (pivotField.NumberFormatId != int.MinValue)
                {
                    numberFormats.Remove(pivotField.NumberFormatId, 1);
                }
                // A negative id means value is not a built-in format code, so a NumberFormat
                // without a fixed id is created; the id returned by Intern is stored on the field.
                int builtInId = BuiltInNumberFormats.GetBuiltInId(value);
                var numberFormat = builtInId >= 0 ? new NumberFormat(builtInId, value) : new NumberFormat(value);
                pivotField.NumberFormatId = numberFormats.Intern(numberFormat, 1);

                _pivotTable.NotifyUI();
            }
        }

        /// <summary>
        /// ClearAllFilters and the three methods below each clear filters on the field and end with
        /// OnAfterChangedFilter; ClearLabelFilters and ClearValueFilters differ only in the flag
        /// passed to ClearItemFilter.
        /// </summary>
        void IPivotField.ClearAllFilters()
        {
            this.PivotField.ClearFilters(true);

            OnAfterChangedFilter();
        }

        void IPivotField.ClearLabelFilters()
        {
            this.PivotField.ClearItemFilter(true);
            OnAfterChangedFilter();
        }

        void IPivotField.ClearManualFilter()
        {
            // Only this method clears both the manual filter and the page filter.
            this.PivotField.ClearManualFilter();
            this.PivotField.ClearPageFilter();
            OnAfterChangedFilter();
        }

        void IPivotField.ClearValueFilters()
        {
            this.PivotField.ClearItemFilter(false);
            OnAfterChangedFilter();
        }

        /// <summary>
        /// The table's filter bitmap data for the field's orientation is cleared before the
        /// refresh, so the refresh does not use bitmaps built from the old filters.
        /// </summary>
        void OnAfterChangedFilter()
        {
            var pivotField = this.PivotField;
            pivotField.PivotTable.ClearFilterIndexBitmapCacheData(pivotField.Orientation);
            pivotField.PivotTable.Refresh(true);
        }

        public bool ShowDetail
        {
            get
            {
                var pivotField = this.PivotField;
                // The first item's HideDetail stands for the whole field; a field with no items
                // reports false.
                if (pivotField.Count > 0)
                {
                    return !pivotField.GetFieldItem(0).HideDetail;
                }
                return false;
            }
            set
            {
                // Assigning applies to the field as a whole through PivotFieldImpl.SetHideDetail.
                PivotFieldImpl.SetHideDetail(this.PivotField, !value, true);
            }
        }

        public IPivotItems VisibleItems
        {
            get
            {
                var pivotField = this.PivotField;
                int[] fieldItemIndexes = PivotFieldImpl.GetVisibleItems(pivotField, true);
                return fieldItemIndexes == null ? null : new PivotItemsImpl(pivotField, fieldItemIndexes);
            }
        }

        public IPivotField ChildField
        {
            get
            {
                // GetChildField gives null when there is no child field, and ChildField then
                // returns null.
                var sameHierarchyField = PivotFieldImpl.GetChildField(this.PivotField);
                if (sameHierarchyField != null)
                {
                    return new PivotFieldImpl(sameHierarchyField);
                }
                return null;
            }
        }

        public IPivotField ParentField
        {
            get
            {
                var pivotField = this.PivotField;
                var @field = pivotField.CacheField;
                // Null when the cache field is missing or its ParentField index is negative;
                // otherwise the table field at that index is wrapped.
                return @field == null || @field.ParentField < 0 ? null : new PivotFieldImpl(pivotField.PivotTable.GetField(@field.ParentField));
            }
        }

        public int GroupLevel
        {
            // GroupLevel and TotalLevels are fixed at 1 for a page field.
            get
            {
                return 1;
            }
        }

        public ConsolidationFunction Subtotals
        {
            get { return this.PivotField.Subtotals; }
            set
            {
                this.PivotField.Subtotals = value;
                _pivotTable.NotifyUI();
            }
        }

        public int TotalLevels
        {
            get
            {
                return 1;
            }
        }

        public ICalculatedItems CalculatedItems
        {
            // A new collection over the current PivotField is created on each access.
            get { return new CalculatedItemsImpl(this.PivotField); }
        }

        public void AutoGroup()
        {
        }

        bool IPivotField.IncludeNewItemsInFilter
        {
            get
            {
                var pivotField = this.PivotField;
                return pivotField.IncludeNewItemsInFilter;
            }
            set
            {
                var pivotField = this.PivotField;
                pivotField.IncludeNewItemsInFilter = value;
                _pivotTable.NotifyUI();
            }
        }

        string IPivotField.Formula
        {
            get { return ""; }
            set { return; }
        }

        bool IPivotField.IsCalculated
        {
            get { return false; }
        }

        string IPivotField.AutoSortField
        {
            get { return ""; }
            set { return; }
        }

        bool IPivotField.RepeatLabels
        {
            get
            {
                return this.PivotField.RepeatItemLabels;
            }
            set
            {
                this.PivotField.RepeatItemLabels = value;
                _pivotTable.NotifyUI();
            }
        }

        bool IPivotField.ShowAllItems
        {
            get
            {
                return this.PivotField.ShowItemWithNoData;
            }
            set
            {
                this.PivotField.ShowItemWithNoData = value;
                // The visible bitmap is reset because which items count as visible now depends on
                // the new ShowItemWithNoData value.
                this.PivotField.ResetVisibleBitmap();
                _pivotTable.NotifyUI();
            }
        }

        LayoutFormType IPivotField.LayoutForm
        {
            get
            {
                return this.PivotField.IsOutlineForm ? LayoutFormType.Outline : LayoutFormType.Tabular;
            }
            set
            {
                // Any value other than Outline, such as Tabular, turns outline form off, and the
                // getter then reports Tabular.
                this.PivotField.IsOutlineForm = (value == LayoutFormType.Outline);
                _pivotTable.NotifyUI();
            }
        }

        bool IPivotField.EnableMultiplePageItems
        {
            get
            {
                return this.PivotField.MultipleItemSelectionAllowed;
            }
            set
            {
                // PivotFieldItemImpl.SetVisible refuses visibility changes on a page field while
                // this is false.
                this.PivotField.MultipleItemSelectionAllowed = value;
                _pivotTable.NotifyUI();
            }
        }

        bool IPivotField.LayoutCompactRow
        {
            get
            {
                return this.PivotField.IsCompactLayout;
            }
            set
            {
                this.PivotField.IsCompactLayout = value;
                _pivotTable.NotifyUI();
            }
        }

        SubtotalLocationType IPivotField.LayoutSubtotalLocation
        {
            get
            {
                return this.PivotField.LayoutSubtotalLocation;
            }
            set
            {
                this.PivotField.LayoutSubtotalLocation = value;
                _pivotTable.NotifyUI();
            }
        }

        PivotField IPivotFieldInternal.PivotField { get { return this.PivotField; } }

        /// <summary>
        /// Delete and the base-field and base-item methods below have no effect on a page field.
        /// </summary>
        void IPivotField.Delete()
        {
            return;
        }
        public void SetBaseField(string fieldName)
        {
            return;
        }
        public void SetBaseItem(string itemName)
        {
            return;
        }
        public void UsePreviousItemAsBase()
        {

            return;
        }
        public void UseNextItemAsBase()
        {

            return;
        }
    }
}
