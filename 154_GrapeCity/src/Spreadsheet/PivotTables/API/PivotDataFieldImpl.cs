/*
 * Exposes one value field of a pivot table through the general IPivotField interface. Reads and
 * writes go to the underlying PivotDataField, or to the source PivotField that DataFieldIndex
 * selects in the owning table. Setters that change layout, naming or calculation end by calling
 * NotifyUI on the table. Members that belong to row and column fields, such as subtotals, layout
 * and filter clearing, return fixed values or do nothing here. The base field and base item
 * accessors only produce a result when the current Calculation needs a base field, as
 * PivotTableHelper.HasBaseFieldSettings reports.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.PivotTables.CalcEngine;

namespace GrapeCity.Spreadsheet.PivotTables.API
{
    internal sealed class PivotDataFieldImpl : IPivotField
    {
        /// <summary>
        /// The value-field entry this wrapper edits; its DataFieldIndex picks the source field in
        /// the table.
        /// </summary>
        private PivotDataField _dataField;
        /// <summary>
        /// Owning table, used to look up fields, reorder or remove data fields, and raise NotifyUI.
        /// </summary>
        private PivotTable _pivotTable;

        public PivotDataFieldImpl(PivotDataField dataField, PivotTable pivotTable)
        {
            _dataField = dataField;
            _pivotTable = pivotTable; //SpreadsheetPivotTable Wrapper
        }

        /// <summary>
        /// Resolved again on every access, so it follows the table's current field list;
        /// SourceName, DataType, sorting, filters, items and detail settings all go through it.
        /// </summary>
        internal PivotField PivotField => _pivotTable.GetFieldCore(_dataField.DataFieldIndex);

        public string Name => _dataField.Name;

        public string SourceName => this.PivotField.Name;

        public string Caption
        {
            // Name and Caption read the same stored name, but only the Caption setter raises
            // NotifyUI.
            get { return _dataField.Name; }
            set
            {
                _dataField.Name = value;
                _pivotTable.NotifyUI(true);
            }
        }

        /// <summary>
        /// Getters return fixed values and setters discard their input.
        /// </summary>
        public string SubtotalName { get { return null; } set { } }

        /// <summary>
        /// Reports the source field index, not the place among data fields; Position gives that.
        /// </summary>
        public int Index => _dataField.DataFieldIndex;

        public bool LayoutBlankLine { get { return false; } set { } }

        public int Position
        {
            get { return _dataField.Position; }
            set
            {
                //ピボットテーブルのデータリストの位置データは、重複注意
                var owner = _pivotTable;
                // Valid targets run from 0 to DataFieldCount - 1, and anything else is ignored
                // without error; with three data fields, 3 or -1 changes nothing.
                var count = owner.DataFieldCount;

                if (value >= count || value < 0) //指定の位置にまたは行き先にアイテムがな場合はなにもしない
                    return;

                int fieldIndex = _dataField.DataFieldIndex;

                // Finds this field's entry in the table's data-field list; a move happens only
                // when that entry sits at an index other than the target, and the loop stops at
                // the first match.
                for (var i = 0; i < count; i++)
                {
                    var item = owner.GetDataField(i);
                    if (item.DataFieldIndex == fieldIndex)
                    {
                        if (i == value) { break; } //自分の場所と同じ場所を指定された
                        else
                        {
                            owner.UpdateDataFieldPosition(_dataField, value);
                            break;
                        }
                    }
                }
                // Runs for every in-range value, even when the field was already at the target.
                _pivotTable.NotifyUI();
            }
        }

        public PivotFieldOrientation Orientation
        {
            // The getter always reports Data.
            get { return PivotFieldOrientation.Data; }
            set
            {
                var owner = _pivotTable;
                // Captured before any change, because it later selects which data-field entry is
                // removed.
                var pos = _dataField.Position;

                // Assigning Data again does nothing.
                if (value != PivotFieldOrientation.Data)
                {
                    if (value != PivotFieldOrientation.Hidden)
                    {
                        PivotField srcField = owner.GetFieldCore(_dataField.DataFieldIndex);
                        // Read before SetOrientation changes the source field. Only a source that
                        // was Hidden beforehand has its value entry removed after the move; a
                        // source already placed elsewhere keeps it.
                        var removable = srcField.Orientation == PivotFieldOrientation.Hidden; //入れ替え元は削除時に位置の調整を行いません。

                        PivotFieldImpl.SetOrientation(srcField, value, pos, true);

                        //Hiddenの入れ替えの時だけ、値フィールドから削除
                        if (!removable)
                            return;
                    }

                    // Reached for Hidden, or after moving a previously hidden source; removes the
                    // entry at the captured position.
                    owner.RemoveDataField(owner.GetDataField(pos));
                    owner.NotifyUI();
                }
            }
        }

        public PivotFieldDataType DataType => PivotFieldImpl.GetDataType(this.PivotField, false);

        /// <summary>
        /// Null when the owning table object does not implement IPivotTable.
        /// </summary>
        public IPivotTable PivotTable => _pivotTable as IPivotTable;

        public IPivotItems PivotItems => null;

        public IPivotItems HiddenItems
        {
            // Built from the source field through GetVisibleItems with the false flag;
            // VisibleItems passes true and can return null.
            get { var f = this.PivotField; return new PivotItemsImpl(f, PivotFieldImpl.GetVisibleItems(f, false)); }
        }

        public FieldSortType AutoSortOrder
        {
            get { return this.PivotField.SortType; }
            set
            {
                // Notifies only when the sort type actually changes.
                if (this.PivotField.SortType != value)
                {
                    this.PivotField.SortType = value;
                    _pivotTable.NotifyUI(true);
                }
            }
        }

        public IPivotFilters PivotFilters
        {
            get { return new PivotFiltersImpl(this.PivotField); }
        }

        public IPivotField BaseField
        {
            get
            {
                // Returns null unless the calculation uses a base field; the useItem flag is not
                // needed here.
                var set = PivotTableHelper.HasBaseFieldSettings(this.Calculation, out var useItem);
                return set ? new PivotFieldImpl(_pivotTable.GetFieldCore(_dataField.BaseField)) : null;
            }
        }

        public IPivotItem BaseItem
        {
            get
            {
                // Needs a calculation that uses both a base field and a base item.
                var set = PivotTableHelper.HasBaseFieldSettings(this.Calculation, out var useItem) && useItem;
                return set ? new PivotFieldItemImpl(_pivotTable.GetFieldCore(_dataField.BaseField), _dataField.BaseItem) : null;
            }
        }

        //基準フィールドの計算
        public PivotFieldCalculation Calculation { get { return _dataField.Calculation; } set { _dataField.Calculation = value; _pivotTable.NotifyUI(false); } }

        //値フィールドの集計方法
        public ConsolidationFunction Function
        {
            get
            {
                return _dataField.Function;
            }
            set
            {
                // Ignores Automatic and every value ordered at or below it, an unchanged function,
                // and functions the cache reports it cannot use. On a change, the name is rebuilt
                // from position and function and written to the backing _name, not through
                // Caption, so a single NotifyUI follows.
                if (value > ConsolidationFunction.Automatic && _dataField.Function != value && PivotTableHelper.CanChangeFieldFunction(_pivotTable.PivotCache, value))
                {
                    _dataField.Function = value;
                    _dataField._name = PivotTableHelper.GenerateValueFieldCustomName((IPivotTable)_pivotTable, _dataField.Position, value);
                    _pivotTable.NotifyUI(false);
                }
            }
        }

        public string NumberFormat
        {
            get
            {
                // Casts the table to SpreadsheetPivotTable to reach the workbook's number-format
                // store, then looks up the stored id there.
                var s = ((SpreadsheetPivotTable)_pivotTable).Worksheet;
                var fmts = s.Workbook._styles._workbookStyleStorage;
                var fmt = fmts._numberFormats.Get(_dataField.NumberFormatId);
                return fmt.FormatCode;
            }
            set { SetNumberFormat(value); _pivotTable.NotifyUI(false); }
        }

        /// <summary>
        /// Reuses the built-in id when the code matches a built-in format, otherwise builds a
        /// custom format. Intern returns the id the store holds it under, and that id is saved.
        /// This method does not notify; the NumberFormat setter does.
        /// </summary>
        internal void SetNumberFormat(string value)
        {
            var s = ((SpreadsheetPivotTable)_pivotTable).Worksheet;
            var fmts = s.Workbook._styles._workbookStyleStorage;
            var id = BuiltInNumberFormats.GetBuiltInId(value);
            var iFmt = id >= 0 ? new NumberFormat(id, value) : new NumberFormat(value);
            id = fmts._numberFormats.Intern(iFmt);
            _dataField.NumberFormatId = id;
        }

        /// <summary>
        /// The four filter-clearing members do nothing for a data field.
        /// </summary>
        void IPivotField.ClearAllFilters()
        {
        }

        void IPivotField.ClearLabelFilters()
        {
        }

        void IPivotField.ClearManualFilter()
        {
        }

        void IPivotField.ClearValueFilters()
        {
        }

        public bool ShowDetail
        {
            // Taken from the first item's HideDetail; false when the source field has no items.
            get { var pField = this.PivotField; return pField.Count > 0 ? !pField.GetFieldItem(0).HideDetail : false; }
            set
            {
                // Passes the inverted value to the helper shared with PivotFieldImpl.
                PivotFieldImpl.SetHideDetail(this.PivotField, !value, true);
            }
        }

        public IPivotItems VisibleItems
        {
            // Null when the helper reports no visible-item list.
            get { var f = this.PivotField; var visIdx = PivotFieldImpl.GetVisibleItems(f, true); return visIdx != null ? new PivotItemsImpl(f, visIdx) : null; }
        }

        public IPivotField ChildField
        {
            // Null when the source field has no child field.
            get { var p = this.PivotField; var child = PivotFieldImpl.GetChildField(p); return child != null ? new PivotFieldImpl(child) : null; }
        }

        public IPivotField ParentField
        {
            // A negative ParentField index on the cache field, or a missing cache field, means no
            // parent.
            get { var p = this.PivotField; var f = p.CacheField; return f != null && f.ParentField >= 0 ? new PivotFieldImpl(p.PivotTable.GetField(f.ParentField)) : null; }
        }

        /// <summary>
        /// GroupLevel, Subtotals and TotalLevels are fixed values.
        /// </summary>
        public int GroupLevel { get { return 1; } }

        public ConsolidationFunction Subtotals { get { return ConsolidationFunction.Automatic; } set { } }

        public int TotalLevels { get { return 1; } }

        public ICalculatedItems CalculatedItems
        {
            get { return new CalculatedItemsImpl(this.PivotField); }
        }

        public void AutoGroup()
        {
        }

        /// <summary>
        /// These explicit interface members return constants and ignore assignments.
        /// </summary>
        bool IPivotField.IncludeNewItemsInFilter { get { return false; } set { } }

        bool IPivotField.IsCalculated => false;

        string IPivotField.Formula { get { return ""; } set { } }

        string IPivotField.AutoSortField { get { return ""; } set { } }

        bool IPivotField.RepeatLabels { get { return false; } set { } }

        bool IPivotField.ShowAllItems { get { return false; } set { } }

        LayoutFormType IPivotField.LayoutForm { get { return LayoutFormType.Tabular; } set { } }

        bool IPivotField.LayoutCompactRow { get { return false; } set { } }

        SubtotalLocationType IPivotField.LayoutSubtotalLocation { get { return SubtotalLocationType.Top; } set { } }

        /// <summary>
        /// Deleting through this interface does nothing.
        /// </summary>
        void IPivotField.Delete()
        {
        }

        bool IPivotField.EnableMultiplePageItems { get { return true; } set { } }

        /// <summary>
        /// Guarded by the data field's own HasBaseFieldSetting, not by the Calculation helper;
        /// unknown field names are ignored.
        /// </summary>
        public void SetBaseField(string fieldName)
        {
            if (_dataField.HasBaseFieldSetting)
            {
                var wrapper = _pivotTable;
                PivotField field = wrapper.PivotFields[fieldName];
                if (field != null)
                {
                    _dataField.BaseField = field.FieldIndex;
                    wrapper.NotifyUI();
                }
            }
        }

        public void SetBaseItem(string itemName)
        {
            var set = PivotTableHelper.HasBaseFieldSettings(this.Calculation, out var useItem);
            if (set && useItem)
            {
                var wrapper = _pivotTable;
                var baseField = wrapper.GetField(_dataField.BaseField);
                var itemIndex = baseField.GetFieldItemIndexByName(itemName);

                if (itemIndex < 0)
                {
                    itemIndex = 0;
                    baseField.SetCaption(itemIndex, itemName);
                }

                // The index found for the name becomes the base item.
                _dataField.BaseItem = itemIndex;
                wrapper.NotifyUI();
            }
        }

        public void UsePreviousItemAsBase()
        {
            var set = PivotTableHelper.HasBaseFieldSettings(this.Calculation, out var useItem);
            if (set && useItem)
            {
                // Stores a fixed constant in BaseItem instead of an item index, and
                // UseNextItemAsBase stores the next constant; both apply only when the calculation
                // uses a base item.
                _dataField.BaseItem = 1048828;
                _pivotTable.NotifyUI();
            }
        }

        public void UseNextItemAsBase()
        {
            var set = PivotTableHelper.HasBaseFieldSettings(this.Calculation, out var useItem);
            if (set && useItem)
            {
                _dataField.BaseItem = 1048829;
                _pivotTable.NotifyUI();
            }
        }
    }
}
