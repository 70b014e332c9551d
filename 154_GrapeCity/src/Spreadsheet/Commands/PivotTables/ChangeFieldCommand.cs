/*
 * Moves one pivot table field from one slot to another within the same area (row, column, data or
 * page) and reverses that move on undo. SaveUndoStateCore resolves the field at the original
 * position into _fieldIndex. ExecuteCore then removes and re-adds row or column fields by that
 * index, or relocates data and page fields by position. If refreshing the sheet after the move
 * fails, ExecuteCore rolls the move back through ExecuteUndo, which also restores the table's
 * location and its earlier cell range. ToString turns the direction and target of the move into a
 * localized description.
 */
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    using GrapeCity.Spreadsheet.PivotTables;
    internal class ChangeFieldCommand : ChangeLayoutPivotTableCommand
    {
        /// <summary>
        /// Area the moved field belongs to; it picks the branch in every switch below, and a value
        /// other than Column, Data, Page or Row makes both the move and its reversal do nothing.
        /// </summary>
        PivotFieldOrientation _orientation;
        int _newPosition;
        int _position;
        /// <summary>
        /// Set only by SaveUndoStateCore from the field at _position, so row and column moves and
        /// the ToString checks depend on that method having run first; it holds DataFieldIndex for
        /// data fields and the page field's Field value for page fields.
        /// </summary>
        int _fieldIndex;

        /// <summary>
        /// Only positions are kept here; the field they point at is resolved later, when undo state
        /// is saved, so it reflects the table at that moment.
        /// </summary>
        internal ChangeFieldCommand(IPivotTable pvTable, int position, PivotFieldOrientation orientation, int newPosition)
            : base(pvTable)
        {
            this._orientation = orientation;
            this._position = position;
            this._newPosition = newPosition;
        }

        protected internal override void SaveUndoStateCore()
        {
            switch (_orientation)
            {
                case PivotFieldOrientation.Column:
                    PivotField columnField = PivotTable.GetColumnField(_position);
                    _fieldIndex = columnField.FieldIndex;
                    break;
                case PivotFieldOrientation.Data:
                    PivotDataField dataField = PivotTable.GetDataField(_position);
                    _fieldIndex = dataField.DataFieldIndex;
                    break;
                case PivotFieldOrientation.Page:
                    PivotPageField pageField = PivotTable.GetPageField(_position);
                    _fieldIndex = pageField.Field;
                    break;
                case PivotFieldOrientation.Row:
                    PivotField rowField = PivotTable.GetRowField(_position);
                    _fieldIndex = rowField.FieldIndex;
                    break;
                default:
                    break;
            }
            // The base class saves its own state after the field index has been recorded.
            base.SaveUndoStateCore();
        }

        /// <summary>
        /// Reverses the move and raises the state change first, then lets the base class finish the
        /// undo with the caller's fireEvent choice.
        /// </summary>
        public override CommandResult Undo(bool fireEvent = true)
        {
            ExecuteUndo();
            OnStateChanged();
            return base.Undo(fireEvent);
        }

        protected override void ExecuteUndo()
        {
            SpreadsheetPivotTable spreadsheetPivotTable = this.PivotTable as SpreadsheetPivotTable;
            // The table's cell range is read before the field moves back, because moving a field
            // can resize the table; this earlier range is what UndoPivotTableRange puts back at
            // the end.
            Reference rangeReference = spreadsheetPivotTable.GetTableRange();
            switch (_orientation)
            {
                case PivotFieldOrientation.Column:
                    // Row and column fields are found by field index, so removing and re-adding at
                    // _position works wherever the move left them.
                    PivotTable.RemoveColumnField(_fieldIndex);
                    PivotTable.AddColumnField(_fieldIndex, _position);
                    break;
                case PivotFieldOrientation.Data:
                    // Data and page fields are looked up by position, so here the field is taken
                    // from _newPosition, where ExecuteCore put it, and returned to _position.
                    PivotDataField dataField = PivotTable.GetDataField(_newPosition);
                    PivotTable.UpdateDataFieldPosition(dataField, _position);
                    break;
                case PivotFieldOrientation.Page:
                    PivotPageField pageField = PivotTable.GetPageField(_newPosition);
                    PivotTable.RemovePageField(pageField);
                    PivotTable.AddPageField(pageField, _position);
                    break;
                case PivotFieldOrientation.Row:
                    PivotTable.RemoveRowField(_fieldIndex);
                    PivotTable.AddRowField(_fieldIndex, _position);
                    break;
                default:
                    break;
            }
            // The table location is restored and the UI notified before the old cell range is
            // applied.
            RestoreTableLocation();
            PivotTable.NotifyUI(false);
            UndoPivotTableRange(rangeReference);
        }

        /// <summary>
        /// Performs the move: a data field keeps its object and only changes position, a page field
        /// is removed and inserted at the new slot, and row and column fields are removed and
        /// re-added by field index.
        /// </summary>
        protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            SpreadsheetPivotTable spreadsheetPivotTable = (SpreadsheetPivotTable)this.PivotTable;
            switch (this._orientation)
            {
                case PivotFieldOrientation.Column:
                    PivotTable.RemoveColumnField(_fieldIndex);
                    PivotTable.AddColumnField(_fieldIndex, _newPosition);
                    break;
                case PivotFieldOrientation.Data:
                    PivotDataField dataField = PivotTable.GetDataField(_position);
                    PivotTable.UpdateDataFieldPosition(dataField, _newPosition);
                    break;
                case PivotFieldOrientation.Page:
                    PivotPageField pageField = PivotTable.GetPageField(_position);
                    PivotTable.RemovePageField(pageField);
                    PivotTable.AddPageField(pageField, this._newPosition);
                    break;
                case PivotFieldOrientation.Row:
                    PivotTable.RemoveRowField(_fieldIndex);
                    PivotTable.AddRowField(_fieldIndex, _newPosition);
                    break;
                default:
                    break;
            }
            // Refreshes the table on the sheet; on failure the move is rolled back and no state
            // change is raised, so the command result keeps its failure.
            NotifyPivotTableUI(ref commandResult, spreadsheetPivotTable);
            if (!commandResult.Success)
            {
                ExecuteUndo();
                return;
            }
            OnStateChanged();
        }

        /// <summary>
        /// Builds the undo/redo description. flag becomes true when the field moves to the first
        /// slot and false when it moves to the last; otherwise flag2 or flag3 records whether it
        /// moved up (new position below the old). For example, with four row fields, a non-data
        /// field moved from 3 to 1 gives num = 4 and flag2 = true, while a move from 1 to 3 hits
        /// num - 1 and gives flag = false.
        /// </summary>
        public override string ToString()
        {
            bool? flag = null;
            bool? flag2 = null;
            bool? flag3 = null;
            if (_newPosition == 0)
            {
                flag = true;
            }
            else
            {
                SpreadsheetPivotTable spreadsheetPivotTable = (SpreadsheetPivotTable)PivotTable;
                IPivotTable iPivotTable = (IPivotTable)PivotTable;
                int num = -1;
                switch (_orientation)
                {
                    case PivotFieldOrientation.Column:
                        num = spreadsheetPivotTable.ColumnFieldCount;
                        var dataField0 = iPivotTable.DataPivotField;
                        // The field counts as the data pseudo-field if its index is the data
                        // index, or if it shares orientation and position with DataPivotField; the
                        // short-circuit keeps PivotFields from being indexed with the data index.
                        // The data pseudo-field sets flag3, any other field flag2.
                        var isDataField0 = _fieldIndex == (int)IndexItemType.Data || (dataField0 != null && dataField0.Orientation == iPivotTable.PivotFields[_fieldIndex].Orientation && dataField0.Position == iPivotTable.PivotFields[_fieldIndex].Position);
                        if (isDataField0 && _newPosition < num - 1)
                        {
                            flag3 = _newPosition < _position;
                        }
                        if (!isDataField0 && _newPosition < num - 1)
                        {
                            flag2 = _newPosition < _position;
                        }
                        if (_newPosition == num - 1)
                        {
                            flag = false;
                        }
                        break;
                    case PivotFieldOrientation.Page:
                        num = spreadsheetPivotTable.PageFieldCount;
                        // For page fields the choice depends on the page field order instead:
                        // OverThenDown sets flag3, any other order sets flag2.
                        if (iPivotTable.PageFieldOrder == Printing.Order.OverThenDown && _newPosition < num - 1)
                        {
                            flag3 = _newPosition < _position;
                        }
                        if (iPivotTable.PageFieldOrder != Printing.Order.OverThenDown && _newPosition < num - 1)
                        {
                            flag2 = _newPosition < _position;
                        }
                        if (_newPosition == num - 1)
                        {
                            flag = false;
                        }
                        break;
                    case PivotFieldOrientation.Row:
                        num = spreadsheetPivotTable.RowFieldCount;
                        var dataField = iPivotTable.DataPivotField;
                        var isDataField = _fieldIndex == (int)IndexItemType.Data || (dataField != null && dataField.Orientation == iPivotTable.PivotFields[_fieldIndex].Orientation && dataField.Position == iPivotTable.PivotFields[_fieldIndex].Position);
                        if (isDataField && _newPosition < num - 1)
                        {
                            flag3 = _newPosition < _position;
                        }
                        if (!isDataField && _newPosition < num - 1)
                        {
                            flag2 = _newPosition < _position;
                        }
                        if (_newPosition == num - 1)
                        {
                            flag = false;
                        }
                        break;
                    default:
                        // Data moves reach this branch with num still -1, so the test compares
                        // against -2 and the generic text is returned unless the field moved to
                        // slot 0.
                        if (_newPosition == num - 1)
                        {
                            flag = false;
                        }
                        break;
                }
            }
            // When any flag is set, the move-specific text comes from UpdatePivotFieldCommand,
            // which is told whether this is a page field move; otherwise the generic pivot
            // description is used.
            if (flag != null || flag2 != null || flag3 != null)
            {
                return UpdatePivotFieldCommand.GetMoveResourceText(flag, flag2, flag3, this._orientation == PivotFieldOrientation.Page);
            }
            else
            {
                return Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.Pivot");
            }
        }
    }
}
