/*
 * Sorts a pivot field, or the Values pseudo-field, as an undoable command. An index of -2 selects
 * the Values path: a label sort reorders the data fields, and a value sort orders them by the
 * values along the row or column at the active cell captured by SortDataFields. Any other index
 * calls AutoSort on that field. SaveUndoStateCore backs up either clones of all data fields or the
 * field's sort order, sort position and items, and Undo puts them back.
 */
using System;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    class SortFieldCommand : PivotTableCommand
    {
        /// <summary>
        /// Sentinel index meaning the Values field rather than a real pivot field.
        /// </summary>
        private const int ValuesFieldIndex = -2;

        private int _fieldIndex;
        private FieldSortType _sortOrder;
        private FieldSortType _oldSortOrder;
        /// <summary>
        /// Passed to AutoSort together with the order; SortDataFields passes -1.
        /// </summary>
        private int _dataFieldPosition;
        private int _oldDataFieldPosition;

        /// <summary>
        /// Active cell position, set only by SortDataFields and read only when sorting the Values
        /// field by value.
        /// </summary>
        private int _row;
        private int _column;

        private PivotField _backupField;
        private PivotDataField[] _backupDataFields;

        SortType _sortType;

        public SortFieldCommand(IPivotTable pivotTable, int fieldIndex, FieldSortType sortOrder, int dataFieldPosition, SortType sortType) : base(pivotTable)
        {
            _fieldIndex = fieldIndex;
            _sortOrder = sortOrder;
            _dataFieldPosition = dataFieldPosition;
            _sortType = sortType;
        }

        internal protected override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            var pivotTable = (SpreadsheetPivotTable)PivotTable;
            if (_fieldIndex == ValuesFieldIndex)
            {
                if (_sortType == SortType.SortLabels)
                {
                    pivotTable.SortLabelsDataFields(_sortOrder == FieldSortType.Ascending);
                }
                else
                {
                    var valueField = pivotTable.SummationValuesPivotField;
                    var layout = pivotTable.Layout;
                    // When values lie in rows, the sort follows the column layout node at the
                    // saved column; when they lie in columns, it follows the row layout node at
                    // the saved row. Any other orientation sorts nothing.
                    switch (valueField.Orientation)
                    {
                        case PivotFieldOrientation.Row:
                            pivotTable.SortDataFieldsByValue(layout, layout.RowLayoutLeafNodes, layout.GetColumnLayoutNode(_column), true, _sortOrder == FieldSortType.Ascending);
                            break;
                        case PivotFieldOrientation.Column:
                            pivotTable.SortDataFieldsByValue(layout, layout.ColumnLayoutLeafNodes, layout.GetRowLayoutNode(_row), false, _sortOrder == FieldSortType.Ascending);
                            break;
                    }
                }
                pivotTable.NotifyUI(false);
            }
            else
            {
                var field = pivotTable.GetFieldCore(_fieldIndex);
                field.AutoSort(_sortOrder, _dataFieldPosition);
                // Clearing the sort (None) invalidates the UI, while a real sort only notifies it.
                if (_sortOrder == FieldSortType.None)
                    pivotTable.InvalidateUI();
                else
                    pivotTable.NotifyUI(false);
            }
        }

        public override string ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Data.SortFilter.Sort");
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            if (_fieldIndex == ValuesFieldIndex)
                PivotTable.ReplaceDataFields(_backupDataFields);
            else
            {
                var field = PivotTable.GetFieldCore(_fieldIndex);
                // The old sort is reapplied first, and then the item order is restored from the
                // backup field.
                field.AutoSort(_oldSortOrder, _oldDataFieldPosition);
                _backupField.RestoreFieldItems(field);
            }
            PivotTable.NotifyUI(false);
            return CommandResult.Succeed;
        }

        internal protected override void SaveUndoStateCore()
        {
            var pivotTable = PivotTable;
            if (_fieldIndex == ValuesFieldIndex)
            {
                var dataFieldsCount = pivotTable.DataFieldCount;
                var backupDataFields = new PivotDataField[dataFieldsCount];
                for (int i = 0; i < dataFieldsCount; i++)
                {
                    // Each clone is pointed back at this pivot table before it is stored.
                    var df = pivotTable.GetDataField(i).Clone();
                    df.PivotTable = pivotTable;
                    backupDataFields[i] = df;
                }
                _backupDataFields = backupDataFields;
            }
            else
            {
                var field = pivotTable.GetFieldCore(_fieldIndex);
                // A fresh field over the same cache field, which receives a copy of the current
                // items.
                _backupField = new PivotField(field.CacheField);
                _oldSortOrder = field.SortType;
                _oldDataFieldPosition = field.SortingFieldIndex();
                field.BackupFieldItems(_backupField);
            }
        }

        /// <summary>
        /// Factory for sorting the Values field. It builds the command with index -2 and position
        /// -1 and records the worksheet's active cell for a value sort.
        /// </summary>
        internal static SortFieldCommand SortDataFields(IPivotTable pivotTable, FieldSortType sortOrder, SortType sortType)
        {
            var spreadsheetPivotTable = (SpreadsheetPivotTable)pivotTable;
            SortFieldCommand sortField = new SortFieldCommand(pivotTable, ValuesFieldIndex, sortOrder, -1, sortType);

            var activeCell = spreadsheetPivotTable.Worksheet.ActiveCell;
            sortField._row = activeCell.Row;
            sortField._column = activeCell.Column;
            return sortField;
        }
    }
}
