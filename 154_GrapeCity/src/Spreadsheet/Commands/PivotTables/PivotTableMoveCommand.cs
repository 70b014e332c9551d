/*
 * Moves a pivot table's whole range, filter area included, by handing the work to a
 * RangeActionsCommand Move action and then selecting the moved table. The constructor records the
 * source range, the target cell, and the current selection and active cell for Undo. BeforeExecute
 * builds the inner command on the first run, ExecuteCoreInternal adds a new worksheet when no
 * destination sheet is given, and Undo reverses the inner move and restores the selection. The
 * base member targetWorksheet is the table's own sheet, while _targetWorksheet is the destination,
 * left null when the reference is empty.
 */
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.UI;
using System;

namespace GrapeCity.Spreadsheet.Commands.PivotTables;

internal class PivotTableMoveCommand : PivotTableCommand
{
    private int _sourceRow;

    private int _sourceColumn;

    private int _targetRow;

    private int _targetColumn;

    private int _rowCount;

    private int _columnCount;

    private Worksheet _targetWorksheet;

    private RangeActionsCommand _backUpCommand;

    internal PivotTableMoveCommand(IPivotTable pivotTable, WorksheetReference worksheetReference)
        : base(pivotTable)
    {
        SpreadsheetPivotTable spreadsheetPivotTable = (SpreadsheetPivotTable)pivotTable;
        Reference tableRange = spreadsheetPivotTable.GetTableRange();
        Worksheet worksheet = spreadsheetPivotTable.Worksheet;
        targetWorksheet = worksheet;
        _sourceRow = tableRange.Row;
        _sourceColumn = tableRange.Column;
        _rowCount = tableRange.RowCount;
        _columnCount = tableRange.ColumnCount;
        _workbook = targetWorksheet.Workbook;
        // An empty reference places the table at row 2, column 0 of a sheet created during
        // execution.
        if (worksheetReference.IsEmpty)
        {
            _targetRow = 2;
            _targetColumn = 0;
        }
        else
        {
            _targetRow = worksheetReference.Row;
            // A row or column of -1 in the reference becomes 0.
            if (_targetRow == -1)
            {
                _targetRow = 0;
            }
            _targetColumn = worksheetReference.Column;
            if (_targetColumn == -1)
            {
                _targetColumn = 0;
            }
            _targetWorksheet = worksheetReference.WorksheetInternal;
        }
        _selections = targetWorksheet._view.CloneSelections();
        _activePane = targetWorksheet._view._activePane;
        targetWorksheet._view.GetActiveCell(out _row, out _col);
        Reference filterRange = spreadsheetPivotTable.Layout.FilterRange;
        // When the table has a filter area, the target is shifted up and left by the distance from
        // the filter area to the layout, then clamped at 0. For example, a layout at row 5 with
        // its filter area at row 2 and a target row of 10 gives a target row of 7.
        if (!filterRange.IsEmpty())
        {
            Reference layoutRange = spreadsheetPivotTable.Layout.Range;
            int rowOffset = layoutRange.Row - filterRange.Row;
            int columnOffset = layoutRange.Column - filterRange.Column;
            _targetRow = Math.Max(0, _targetRow - rowOffset);
            _targetColumn = Math.Max(0, _targetColumn - columnOffset);
        }
    }

    /// <summary>
    /// Relies on _backUpCommand, which BeforeExecute creates on the first run; the inner command
    /// saves its state before the base class does.
    /// </summary>
    protected internal override void SaveUndoStateCore()
    {
        _backUpCommand.SaveUndoStateCore();
        base.SaveUndoStateCore();
    }

    protected internal override CommandResult BeforeExecute(bool redo)
    {
        // On redo the inner command from the first run is reused as it is.
        if (!redo)
        {
            _backUpCommand = new RangeActionsCommand(targetWorksheet, _sourceRow, _sourceColumn, _rowCount, _columnCount, _targetWorksheet, _targetRow, _targetColumn, ManipulationOptions.All, RangeActionsCommand.Actions.Move, addSelections: true);
            // With no destination sheet, the inner command is told to ignore its target sheet; the
            // real sheet is added in ExecuteCoreInternal.
            if (_targetWorksheet == null)
            {
                _backUpCommand._ignoreTargetSheet = true;
                _backUpCommand._targetWorksheet = null;
            }
            return _backUpCommand.BeforeExecute(redo);
        }
        return base.BeforeExecute(redo);
    }

    internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
    {
        // The new sheet is added at the active sheet's index only on the first run; a redo keeps
        // the sheet the inner command already has.
        if (!redo && _targetWorksheet == null)
        {
            _backUpCommand._targetWorksheet = targetWorksheet.Workbook._worksheets.Add(null, targetWorksheet.Workbook.ActiveSheet.Index, WorksheetType.Worksheet);
        }
        _backUpCommand.ExecuteCoreInternal(ref commandResult, redo);
        if (commandResult.Success)
        {
            // The selection depends on the moved table. A table with no row, column or data fields
            // selects its filter area. A table without a filter area selects its layout. Otherwise
            // both are selected, with the active cell in the filter area when that area lies below
            // the source row or the table went to a new sheet.
            SpreadsheetPivotTable spreadsheetPivotTable = _backUpCommand.TargetWorksheet.FindPivotTable(_targetRow, _targetColumn, includeFilterRange: true);
            commandResult.CommandAction = CommandActions.SelectScroll;
            PivotLayout layout = spreadsheetPivotTable.Layout;
            Reference[] selectedRanges = null;
            Reference range = layout.Range;
            Reference filterRange = layout.FilterRange;
            if (spreadsheetPivotTable.RowFieldCount == 0 && spreadsheetPivotTable.ColumnFieldCount == 0 && spreadsheetPivotTable.DataFieldCount == 0)
            {
                commandResult.ActiveCell = new CellReference(filterRange.Row, filterRange.Column);
                selectedRanges = new Reference[1] { filterRange };
            }
            else if (filterRange.IsEmpty())
            {
                selectedRanges = new Reference[1] { range };
                commandResult.ActiveCell = new CellReference(range.Row, range.Column);
            }
            else
            {
                selectedRanges = new Reference[2] { filterRange, range };
                if (filterRange.Row > _sourceRow || _targetWorksheet == null)
                {
                    commandResult.ActiveCell = new CellReference(filterRange.Row, filterRange.Column);
                }
                else
                {
                    commandResult.ActiveCell = new CellReference(range.Row, range.Column);
                }
            }
            commandResult.SetSelection(_backUpCommand.TargetWorksheet, selectedRanges);
            FireStateChanged();
        }
        else if (_targetWorksheet == null)
        {
            targetWorksheet.Workbook._worksheets.Remove(_backUpCommand._targetWorksheet);
        }
    }

    public override CommandResult Undo(bool fireEvent = true)
    {
        CommandResult result = _backUpCommand.Undo(fireEvent);
        bool success = result.Success;
        // The sheet created for the move is cleared of everything on Undo but stays in the
        // workbook.
        if (_targetWorksheet == null)
        {
            Worksheet createdWorksheet = _backUpCommand.TargetWorksheet;
            ActionResult<object> actionResult = createdWorksheet.Clear(0, 0, createdWorksheet.RowCount - 1, createdWorksheet.ColumnCount - 1, ManipulationOptions.All);
        }
        // The active cell and the active pane's selection saved in the constructor are restored.
        if (success)
        {
            result.CommandAction = CommandActions.SelectScroll;
            result.ActiveCell = new CellReference(_row, _col);
            result.SetSelection(targetWorksheet, _selections[_activePane].ExtractSelections());
            FireStateChanged();
        }
        return result;
    }

    /// <summary>
    /// Raises a pivot-table state change only when a UI manager exists and reports that state
    /// changes should fire.
    /// </summary>
    private void FireStateChanged()
    {
        UIManager uIManager = targetWorksheet.WorkbookSet._uiManager;
        if (uIManager != null && uIManager.ShouldFireStateChanged())
        {
            CellStateEventArgs cellStateEventArgs = new CellStateEventArgs();
            cellStateEventArgs.PivotTable = true;
            uIManager.OnStateChanged(cellStateEventArgs);
        }
    }
}
