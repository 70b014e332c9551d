using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    using GrapeCity.Spreadsheet.PivotTables;
    /// <summary>
    /// Moves one pivot field from one area and position to another, recording enough state to put
    /// it back exactly, including filters and sorts tied to a moved data field.
    /// </summary>
    internal class MoveFieldCommand: ChangeLayoutPivotTableCommand
    {
        PivotFieldOrientation _newOrientation;
        PivotFieldOrientation _orientation;
        int _newPosition;
        int _position;
        PivotDataField _oldDataField;
        PivotPageField _oldPageField;
        int _fieldIndex;
        bool _oldMultipleItemSelectionAllowed;

        List<Tuple<int, PivotFilter>> _arrBackupFilter;
        DynamicArray<TupleCore<int, FieldSortType>> _rowSortByDataField;
        DynamicArray<TupleCore<int, FieldSortType>> _columnSortByDataField;

        internal MoveFieldCommand(IPivotTable pvTable, int position, PivotFieldOrientation orientation
            , PivotFieldOrientation newOrientation, int newPosition)
            : base(pvTable)
        {
            _orientation = orientation;
            _position = position;
            _newOrientation = newOrientation;
            _newPosition = newPosition;
        }

        protected internal override CommandResult BeforeExecute(bool redo)
        {
            if (!redo)
            {
                // This lookup runs before SaveUndoStateCore sets _fieldIndex, so on a first run it
                // reads whatever index the field holds at that point; the result is not used
                // below.
                var pivotField = PivotTable.GetField(_fieldIndex);
                // Only a move into the filter area from another area grows the table upward, so
                // only that case asks the action manager whether the affected range may change.
                if (_orientation != _newOrientation && _newOrientation == PivotFieldOrientation.Page)
                {
                    var range = AddFieldCommand.GetPivotFilterRangeAfterAddPageField(PivotTable);
                    var actionData = _pivotTableWorksheet._workbookSet._commandManager.CreateActionData(
                        _pivotTableWorksheet, range.Row, range.Column,
                        range.Row2, range.Column2, Actions.PivotTable, 393217, null);
                    actionData.AddChangingPivotTable(PivotTable);
                    if (_pivotTableWorksheet._actionManager.ShouldStopProcessing(ref actionData))
                    {
                        var result = CommandResult.Failed;
                        result._customData = actionData.Result.Details;
                        return result;
                    }
                }
            }
            // Redo skips the range check because the first execution already passed it.
            return base.BeforeExecute(redo);
        }

        protected internal override void SaveUndoStateCore()
        {
            int testOrder = -1;
            bool backupFilters = true;
            switch (_orientation)
            {
                case PivotFieldOrientation.Column:
                    var columnField = PivotTable.GetColumnField(_position);
                    _fieldIndex = columnField.FieldIndex;
                    break;
                case PivotFieldOrientation.Data:
                    _oldDataField = PivotTable.GetDataField(_position);
                    _fieldIndex = _oldDataField.DataFieldIndex;
                    var field = PivotTable.PivotFields[_fieldIndex];
                    if (field.Orientation != PivotFieldOrientation.Hidden)
                    {
                        // A data field's source field may also sit in another area; undo must
                        // restore it there, so the saved orientation and position switch to that
                        // area.
                        _orientation = field.Orientation;
                        _position = field.Position;
                        if (_orientation == PivotFieldOrientation.Page)
                        {
                            _oldPageField = PivotTable.GetPageField(_position);
                        }
                    }
                    // testOrder stays -1 for every source area except Data, so filter backup only
                    // looks at a specific position when a data field moves.
                    testOrder = _position;

                    var rowSortByDataField = new DynamicArray<TupleCore<int, FieldSortType>>(0);
                    var columnSortByDataField = new DynamicArray<TupleCore<int, FieldSortType>>(0);
                    var pivotTable = PivotTable;

                    for (int i = 0, count = pivotTable.RowFieldCount; i < count; i++)
                    {
                        PivotField pvField = pivotTable.GetRowField(i);
                        // Row and column fields sorted by this data field lose that sort when it
                        // is removed; each one's position and sort type is kept so undo can sort
                        // again.
                        if (pvField.SortingFieldIndex() == _position)
                        {
                            rowSortByDataField.Add(new TupleCore<int, FieldSortType>(pvField.Position, pvField.SortType));
                        }
                    }

                    for (int i = 0, count = pivotTable.ColumnFieldCount; i < count; i++)
                    {
                        PivotField pvField = pivotTable.GetColumnField(i);
                        if (pvField.SortingFieldIndex() == _position)
                        {
                            columnSortByDataField.Add(new TupleCore<int, FieldSortType>(pvField.Position, pvField.SortType));
                        }
                    }

                    _rowSortByDataField = rowSortByDataField;
                    _columnSortByDataField = columnSortByDataField;

                    break;
                case PivotFieldOrientation.Page:
                    _oldPageField = PivotTable.GetPageField(_position);
                    _fieldIndex = _oldPageField.Field;
                    // A field leaving the filter area keeps no backup of its filters.
                    backupFilters = false;
                    break;
                case PivotFieldOrientation.Row:
                    var rowField = PivotTable.GetRowField(_position);
                    _fieldIndex = rowField.FieldIndex;
                    break;
                default:
                    backupFilters = false;
                    break;
            }

            // Filters are backed up only when a data field moves, or when a field that is not
            // already a filter moves into the filter area.
            if (backupFilters && (_orientation == PivotFieldOrientation.Data
                || _newOrientation == PivotFieldOrientation.Page))
            {
                _arrBackupFilter = DeleteFieldCommand.GetFilters(PivotTable, testOrder);
            }

            switch (_newOrientation)
            {
                case PivotFieldOrientation.Page:
                    // Execute may turn on multiple item selection for a new page field, so the
                    // prior value is saved for undo.
                    _oldMultipleItemSelectionAllowed = PivotTable.GetField(_fieldIndex).MultipleItemSelectionAllowed;
                    break;
                case PivotFieldOrientation.Hidden:
                case PivotFieldOrientation.Row:
                case PivotFieldOrientation.Column:
                case PivotFieldOrientation.Data:
                    break;
            }
            base.SaveUndoStateCore();
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            // Undo does not check fireEvent; the same path runs whether or not events are wanted.
            ExecuteUndo();
            OnStateChanged();
            return GetCommandResult(true);
        }

        protected override void ExecuteUndo()
        {
            var pvTable = PivotTable as SpreadsheetPivotTable;
            // The range is captured before any change so UndoPivotTableRange can refresh the area
            // the table covered before undo.
            Reference rangeForeRefresh = pvTable.GetTableRange();
            switch (_newOrientation)
            {
                case PivotFieldOrientation.Column:
                    PivotTable.RemoveColumnField(_fieldIndex);
                    break;
                case PivotFieldOrientation.Data:
                    // A negative new position means the field was appended, so it is found as the
                    // last data field; for example, with 3 data fields it is index 2.
                    var dataField = PivotTable.GetDataField(_newPosition < 0 ? pvTable.DataFieldCount - 1 : _newPosition);
                    PivotTable.RemoveDataField(dataField);
                    break;
                case PivotFieldOrientation.Page:
                    var pageField = PivotTable.GetPageField(_newPosition < 0 ? pvTable.PageFieldCount - 1 : _newPosition);
                    PivotTable.RemovePageField(pageField);
                    PivotTable.GetField(_fieldIndex).MultipleItemSelectionAllowed = _oldMultipleItemSelectionAllowed;
                    break;
                case PivotFieldOrientation.Row:
                    PivotTable.RemoveRowField(_fieldIndex);
                    break;
                case PivotFieldOrientation.Hidden:
                    break;
            }

            // The field is taken out of its new area before it is put back in the old one, so the
            // table never holds it in both places at once.
            switch (_orientation)
            {
                case PivotFieldOrientation.Column:
                    PivotTable.AddColumnField(_fieldIndex, _position);
                    break;
                case PivotFieldOrientation.Data:
                    PivotTable.AddDataField(_oldDataField, _position);
                    break;
                case PivotFieldOrientation.Page:
                    PivotTable.AddPageField(_oldPageField, _position);
                    break;
                case PivotFieldOrientation.Row:
                    PivotTable.AddRowField(_fieldIndex, _position);
                    break;
                case PivotFieldOrientation.Hidden:
                    break;
            }

            // Cached filter bitmaps for both affected areas become stale after the move and are
            // cleared before the filters are re-added.
            if (_newOrientation != PivotFieldOrientation.Hidden)
            {
                PivotTable.ClearFilterIndexBitmapCacheData(_newOrientation);
            }

            if (_orientation != PivotFieldOrientation.Hidden)
            {
                PivotTable.ClearFilterIndexBitmapCacheData(_orientation);
            }

            var count = _arrBackupFilter == null ? 0 : _arrBackupFilter.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    var filter = _arrBackupFilter[i].Item2;
                    PivotTable.AddFilterCore(ref filter, _arrBackupFilter[i].Item1);
                }
            }

            // These arrays are set only when the field came from the Data area; other moves reach
            // here with them unset.
            var rowSortByDataField = _rowSortByDataField._innerArray;
            var columnSortByDataField = _columnSortByDataField._innerArray;

            count = _rowSortByDataField.Length;
            for (int i = 0; i < count; i++)
            {
                var item = rowSortByDataField[i];
                // The sort is restored against _position, the data field's old index, which
                // matches the index that was compared when the sorts were saved.
                PivotTable.GetRowField(item.Item1).AutoSort(item.Item2, _position);
            }

            count = _columnSortByDataField.Length;
            for (int i = 0; i < count; i++)
            {
                var item = columnSortByDataField[i];
                PivotTable.GetColumnField(item.Item1).AutoSort(item.Item2, _position);
            }

            RestoreTableLocation();
            PivotTable.NotifyUI(false);
            UndoPivotTableRange(rangeForeRefresh);
        }

        protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            var pivotTable = PivotTable as SpreadsheetPivotTable;
            var newPosition = _newPosition;
            // With exactly two data fields, removing one also removes the summation values field
            // from its row or column area. A target position past that field then moves back by
            // one; for example, target 3 with the values field at 1 becomes 2.
            if (_orientation == PivotFieldOrientation.Data && pivotTable.DataFieldCount == 2)
            {
                if (_newOrientation == PivotFieldOrientation.Row || _newOrientation == PivotFieldOrientation.Column)
                {
                    if (pivotTable.SummationValuesPivotField.Orientation == _newOrientation && newPosition > pivotTable.SummationValuesPivotField.Position)
                    {
                        newPosition--;
                    }
                }
            }
            switch (_orientation)
            {
                case PivotFieldOrientation.Column:
                    pivotTable.RemoveColumnField(_fieldIndex);
                    break;
                case PivotFieldOrientation.Data:
                    var dataField = pivotTable.GetDataField(_position);
                    pivotTable.RemoveDataField(dataField);
                    break;
                case PivotFieldOrientation.Page:
                    var pageField = pivotTable.GetPageField(_position);
                    pivotTable.RemovePageField(pageField);
                    break;
                case PivotFieldOrientation.Row:
                    pivotTable.RemoveRowField(_fieldIndex);
                    break;
                case PivotFieldOrientation.Hidden:
                    break;
            }

            switch (_newOrientation)
            {
                case PivotFieldOrientation.Column:
                    pivotTable.AddColumnField(_fieldIndex, newPosition);
                    break;
                case PivotFieldOrientation.Data:
                    var field = pivotTable.GetField(_fieldIndex);
                    // Calculated fields can only use the calculated value function, so they get
                    // that function instead of Sum.
                    var cf = field.CacheField.IsCalculatedField ? ConsolidationFunction.CalculatedValue : ConsolidationFunction.Sum;
                    pivotTable.AddDataField(field, cf, null, newPosition);
                    break;
                case PivotFieldOrientation.Page:
                    var fld = pivotTable.GetField(_fieldIndex);
                    // A field with hidden items needs multiple item selection to keep them hidden
                    // once it becomes a filter; a field already in the filter area keeps its own
                    // setting.
                    if (_orientation != PivotFieldOrientation.Page && !fld.MultipleItemSelectionAllowed && fld.ContainsHiddenItem())
                    {
                        fld.MultipleItemSelectionAllowed = true;
                    }
                    var pageField = new PivotPageField(_fieldIndex);
                    pivotTable.AddPageField(pageField, newPosition);
                    break;
                case PivotFieldOrientation.Row:
                    pivotTable.AddRowField(_fieldIndex, newPosition);
                    break;
                case PivotFieldOrientation.Hidden:
                    break;
            }
            // If the UI update fails, the move is reversed at once so the table is not left
            // half-changed.
            NotifyPivotTableUI(ref commandResult, pivotTable);
            if (!commandResult.Success)
            {
                ExecuteUndo();
                return;
            }
            OnStateChanged();
            commandResult = GetCommandResult(false);
        }

        public override string ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.Pivot");
        }
    }
}
