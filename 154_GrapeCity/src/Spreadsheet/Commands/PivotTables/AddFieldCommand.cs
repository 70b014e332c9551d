/*
 * Moves one pivot field into the row, column, data or page area at a chosen position, and can put
 * it back where it was. On first execution, BeforeExecute asks the worksheet's action manager
 * about the cells that a new page field will occupy, and fails the command if it is told to stop.
 * SaveUndoStateCore must run before ExecuteCore: it records the field's old orientation and
 * position, and for a page field also the page entry and multi-select flag. ExecuteCore takes the
 * field out of its current area, unless the target is data, and adds it to the new one. If UI
 * notification fails, ExecuteCore rolls everything back through the same ExecuteUndo that Undo
 * uses.
 */
using System;

namespace GrapeCity.Spreadsheet.Commands.PivotTables;

using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.PivotTables;

internal class AddFieldCommand : ChangeLayoutPivotTableCommand
{
    /// <summary>
    /// Target index in the new area. The default -1 appends, which is why ExecuteUndo then removes
    /// the last data or page field.
    /// </summary>
    int _position;
    /// <summary>
    /// Index the field had in its previous row, column or page area. ExecuteCore also uses it to
    /// find the field's current page entry.
    /// </summary>
    int _oldPosition;
    int _fieldIndex;

    /// <summary>
    /// Page entry the field had before the move, so undo can re-add that same entry at
    /// _oldPosition.
    /// </summary>
    PivotPageField _oldPageField;

    /// <summary>
    /// Area the field is being moved into.
    /// </summary>
    PivotFieldOrientation _orientation;
    /// <summary>
    /// Left at its default when the field was hidden or the target is Data, in which case undo
    /// re-adds the field nowhere.
    /// </summary>
    PivotFieldOrientation _oldOrientation;
    /// <summary>
    /// Saved because ExecuteCore may switch multi-selection on when the field becomes a page field.
    /// </summary>
    bool _oldMultipleItemSelectionAllowed;

    internal AddFieldCommand(IPivotTable pvTable, int fieldIndex, PivotFieldOrientation orientation, int position = -1)
        : base(pvTable)
    {
        _fieldIndex = fieldIndex;
        _position = position;
        _orientation = orientation;
    }

    /// <summary>
    /// Computes the cells that the page-field block above the table will cover once one more page
    /// field exists. The block's bottom row is two rows above TableRange1, or the last row of
    /// TableRange2 when TableRange1 is null. Example: 2 page fields, wrap 0 and 5 pivot fields,
    /// DownThenOver, anchor row 10. Then count = 3, numRow = min(3,5) = 3 and numColumn = ceil(3/3)
    /// = 1, giving rows 8..10 and columns column..column+1.
    /// </summary>
    internal static Reference GetPivotFilterRangeAfterAddPageField(IPivotTable pivotTable)
    {
        IRange tableRange1 = pivotTable.TableRange1;
        int row = 0;
        int column = 0;
        if (tableRange1 == null)
        {
            IRange tableRange2 = pivotTable.TableRange2;
            row = tableRange2.Row2;
            column = tableRange2.Column;
        }
        else
        {
            row = tableRange1.Row - 2;
            column = tableRange1.Column;
        }

        int pageFieldCount = pivotTable.PageFields.Count + 1;
        int pageFieldWrapCount = pivotTable.PageFieldWrapCount;
        // A wrap count of zero means no wrapping, so the pivot field count serves as the cap and
        // all page fields fit in one line.
        if (pageFieldWrapCount == 0)
        {
            pageFieldWrapCount = pivotTable.PivotFields.Count;
        }

        int numRow = 0;
        int numColumn = 0;
        if (pivotTable.PageFieldOrder == Order.DownThenOver)
        {
            numRow = Math.Min(pageFieldCount, pageFieldWrapCount);
            numColumn = (int)Math.Ceiling((double)pageFieldCount / (double)numRow);
        }
        else
        {
            numColumn = Math.Min(pageFieldCount, pageFieldWrapCount);
            numRow = (int)Math.Ceiling((double)pageFieldCount / (double)numColumn);
        }

        // Clamped to row 0 when there are fewer rows above the anchor than the block needs; the
        // block then keeps its full height downward.
        int startRow = Math.Max(row - numRow + 1, 0);
        // Each column of page fields spans three sheet columns, minus two for the last one (1
        // column -> 2 wide, 2 columns -> 5 wide).
        return new Reference(startRow, column, startRow + numRow - 1,
            column + (numColumn * 3 - 2));
    }

    protected internal override CommandResult BeforeExecute(bool redo)
    {
        // Redo skips the check and goes straight to the base class.
        if (!redo)
        {
            PivotField field = PivotTable.GetField(this._fieldIndex);
            // The check applies only when the field newly becomes a page field; a field already in
            // the page area does not grow the block.
            if (this._orientation == PivotFieldOrientation.Page && field.Orientation != PivotFieldOrientation.Page)
            {
                Reference tableRange =
                    AddFieldCommand.GetPivotFilterRangeAfterAddPageField((IPivotTable)this.PivotTable);
                ActionData actionData =
                    this._pivotTableWorksheet._workbookSet._commandManager.CreateActionData(
                        this._pivotTableWorksheet, tableRange.Row, tableRange.Column, tableRange.Row2,
                        tableRange.Column2, GrapeCity.Spreadsheet.Actions.PivotTable,
                        ActionData.PIVOT_TABLE_ADD_PAGE_FIELD);
                actionData.AddChangingPivotTable(this.PivotTable);
                // If a handler stops the action, the command fails and carries the handler's
                // result details in _customData.
                if (this._pivotTableWorksheet._actionManager.ShouldStopProcessing(ref actionData))
                {
                    CommandResult commandResult = CommandResult.Failed;
                    commandResult._customData = actionData.Result.Details;
                    return commandResult;
                }
            }
        }

        return base.BeforeExecute(redo);
    }

    protected internal override void SaveUndoStateCore()
    {
        // Adding a data field leaves the field in its other area, so no old placement is recorded
        // for it.
        if (this._orientation != PivotFieldOrientation.Data)
        {
            PivotField field = this.PivotTable.GetField(this._fieldIndex);
            switch (field.Orientation)
            {
                case PivotFieldOrientation.Column:
                    this._oldOrientation = PivotFieldOrientation.Column;
                    this._oldPosition = field.Position;
                    break;
                case PivotFieldOrientation.Page:
                    this._oldPageField = this.PivotTable.GetPageField(field.Position);
                    this._oldPosition = field.Position;
                    this._oldOrientation = PivotFieldOrientation.Page;
                    this._oldMultipleItemSelectionAllowed = this.PivotTable.GetField(this._fieldIndex).MultipleItemSelectionAllowed;
                    break;
                case PivotFieldOrientation.Row:
                    this._oldOrientation = PivotFieldOrientation.Row;
                    this._oldPosition = field.Position;
                    break;
            }
        }

        base.SaveUndoStateCore();
    }

    /// <summary>
    /// Performs the rollback itself instead of calling the base Undo, then raises the state change
    /// and returns the result.
    /// </summary>
    public override CommandResult Undo(bool fireEvent = true)
    {
        this.ExecuteUndo();
        this.OnStateChanged();
        return this.GetCommandResult(true);
    }

    /// <summary>
    /// Reverses ExecuteCore: it removes the field from the target area, re-adds it to its old area,
    /// and then restores the table's location and cell range.
    /// </summary>
    protected override void ExecuteUndo()
    {
        SpreadsheetPivotTable pivotTable = this.PivotTable as SpreadsheetPivotTable;
        // The range is read before any change so that UndoPivotTableRange receives the table's
        // extent as it was before the rollback.
        Reference rg = pivotTable.GetTableRange();
        pivotTable.ClearEmptyPivotTable();
        switch (this._orientation)
        {
            case PivotFieldOrientation.Column:
                this.PivotTable.RemoveColumnField(this._fieldIndex);
                break;
            case PivotFieldOrientation.Data:
            {
                // A negative _position means the field was appended. With 3 data fields, index 2
                // is removed.
                PivotDataField dataField = this.PivotTable.GetDataField(this._position < 0 ? pivotTable.DataFieldCount - 1 : this._position);
                this.PivotTable.RemoveDataField(dataField);
                break;
            }

            case PivotFieldOrientation.Page:
            {
                PivotPageField pageField = this.PivotTable.GetPageField(this._position < 0 ? pivotTable.PageFieldCount - 1 : this._position);
                this.PivotTable.RemovePageField(pageField);
                // Restores the flag, since adding the page field may have switched it on.
                this.PivotTable.GetField(this._fieldIndex).MultipleItemSelectionAllowed =
                    this._oldMultipleItemSelectionAllowed;
                break;
            }

            case PivotFieldOrientation.Row:
                this.PivotTable.RemoveRowField(this._fieldIndex);
                break;
        }

        // For a data-field add, the field never left its old area, so nothing is re-added.
        if (this._orientation != PivotFieldOrientation.Data)
        {
            switch (this._oldOrientation)
            {
                case PivotFieldOrientation.Column:
                    this.PivotTable.AddColumnField(this._fieldIndex, this._oldPosition);
                    break;
                case PivotFieldOrientation.Page:
                    this.PivotTable.AddPageField(this._oldPageField, this._oldPosition);
                    break;
                case PivotFieldOrientation.Row:
                    this.PivotTable.AddRowField(this._fieldIndex, this._oldPosition);
                    break;
            }
        }

        this.RestoreTableLocation();
        this.PivotTable.NotifyUI(false);
        this.UndoPivotTableRange(rg);
    }

    /// <summary>
    /// The target orientation drives which Add call runs; the field's current orientation drives
    /// which Remove call runs first.
    /// </summary>
    protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
    {
        SpreadsheetPivotTable pivotTable = (SpreadsheetPivotTable)this.PivotTable;
        pivotTable.ClearEmptyPivotTable();
        PivotField field = pivotTable.GetField(this._fieldIndex);
        if (this._orientation != PivotFieldOrientation.Data)
        {
            switch (field.Orientation)
            {
                case PivotFieldOrientation.Column:
                    pivotTable.RemoveColumnField(this._fieldIndex);
                    break;
                case PivotFieldOrientation.Page:
                {
                    // Relies on _oldPosition from SaveUndoStateCore to locate the field's existing
                    // page entry.
                    PivotPageField pageField = pivotTable.GetPageField(this._oldPosition);
                    pivotTable.RemovePageField(pageField);
                    break;
                }

                case PivotFieldOrientation.Row:
                    pivotTable.RemoveRowField(this._fieldIndex);
                    break;
            }
        }

        switch (this._orientation)
        {
            case PivotFieldOrientation.Column:
                pivotTable.AddColumnField(this._fieldIndex, this._position);
                break;
            case PivotFieldOrientation.Data:
                {
                    PivotField f = pivotTable.GetField(this._fieldIndex);
                    // Calculated fields default to Average; every other field defaults to Sum.
                    ConsolidationFunction func = f.CacheField.IsCalculatedField ? ConsolidationFunction.Average : ConsolidationFunction.Sum;
                    pivotTable.AddDataField(f, func, null, this._position);
                    break;
                }

            case PivotFieldOrientation.Page:
                {
                    // A field with hidden items gets multi-selection switched on. Undo resets it
                    // from _oldMultipleItemSelectionAllowed.
                    if (!field.MultipleItemSelectionAllowed && field.ContainsHiddenItem())
                    {
                        field.MultipleItemSelectionAllowed = true;
                    }

                    PivotPageField field2 = new PivotPageField(this._fieldIndex);
                    pivotTable.AddPageField(field2, this._position);
                    break;
                }

            case PivotFieldOrientation.Row:
                pivotTable.AddRowField(this._fieldIndex, this._position);
                break;
        }

        this.NotifyPivotTableUI(ref commandResult, pivotTable);
        // On a failed UI notification the layout is rolled back, and commandResult keeps the
        // failure.
        if (!commandResult.Success)
        {
            this.ExecuteUndo();
        }
        else
        {
            this.OnStateChanged();
            commandResult = this.GetCommandResult(false);
        }
    }

    public override string ToString()
    {
        // Localized description text for the command.
        return Localization.Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.Pivot");
    }
}
