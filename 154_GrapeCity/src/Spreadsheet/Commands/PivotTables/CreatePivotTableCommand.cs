/*
 * Creates a pivot table as an undoable command, using a source that may be a table name, a cell
 * range, or a structured reference to a table. The constructor resolves the destination worksheet,
 * or adds a new one when no destination is given. SaveUndoStateCore copies a fixed block of cells
 * at the destination into a separate one-sheet workbook. ExecuteCore builds a pivot cache from the
 * source and creates the table at the destination. Undo deletes the table, restores the workbook's
 * latest pivot table id, and copies the saved block back, so it depends on the state
 * SaveUndoStateCore recorded.
 */
using GrapeCity.CalcEngine;
using static GrapeCity.Spreadsheet.Localization.Localizer;
using GrapeCity.Spreadsheet.PivotTables;
using System;

namespace GrapeCity.Spreadsheet.Commands.PivotTables;

/// <summary>
/// Create a pivot table from given source reference.
/// </summary>
internal class CreatePivotTableCommand : Command
{
    private string _srcReference;

    private string _destReference;

    private string _tableName;

    private IPivotTable _pivotTable;

    private Worksheet _backupTargetWorksheet;

    private Worksheet _targetWorksheet;

    private Reference _backupTargetReference;

    /// <summary>
    /// Value of the workbook's LatestPivotTableId read just before creation, written back by Undo.
    /// </summary>
    private uint _latestPivotTableId;

    internal CreatePivotTableCommand(IWorkbook workbook, string sourceReference, string destinationReference, string tableName = null)
        : base(workbook)
    {
        _srcReference = sourceReference;
        _destReference = destinationReference;
        _tableName = tableName;
        // With no destination, a new worksheet is added at the active sheet's index when the
        // command is constructed, not when it executes, and the table goes to cell A3 of that
        // sheet.
        if (_destReference == null)
        {
            _targetWorksheet = (Worksheet)Workbook.Worksheets.Add(null, Workbook.ActiveSheet.Index);
            _destReference = "$A$3";
        }
        else
        {
            Expression expression;
            // Only the worksheet the reference evaluates to is kept; the parsed expression is not
            // used here.
            _targetWorksheet = GetReferenceWorksheet(Workbook, _destReference, out expression);
        }
    }

    public override string ToString()
    {
        return string.Format(ResourceStrings.GetLocalizedText("Action.Description.PivotTable.Add", null));
    }

    protected internal override void SaveUndoStateCore()
    {
        base.SaveUndoStateCore();
        Worksheet worksheet = _targetWorksheet;
        // The saved cells live in a new workbook holding one sheet with the target's name and
        // size. Calculation is set to manual and untouched-range processing is suspended around
        // the copy, then resumed at the end.
        Workbook workbook = worksheet._workbookSet._factory.CreateIOWorkbook(worksheet.Workbook, null);
        Worksheet worksheet2 = workbook._worksheets.Add(worksheet.Name, -1, WorksheetType.Worksheet);
        WorkbookSet workbookSet = worksheet2.Workbook.WorkbookSet;
        workbookSet._calcEngine.Calculation = Calculation.Manual;
        bool originalEnabled = workbookSet._calcEngine.SuspendProcessingUntouchedExpressionRanges();
        worksheet2.SetColumnCount(worksheet.ColumnCount, false);
        worksheet2.SetRowCount(worksheet.RowCount, false);
        IRange range = _targetWorksheet.Cells[_destReference];
        int row = range.Row;
        int column = range.Column;
        int row2 = range.Row2;
        int column2 = range.Column2;
        // The saved block is always 18 rows by 3 columns from the destination's top-left cell,
        // clipped to the sheet; the values read into row2 and column2 above are overwritten. For
        // example, $A$3 (row 2, column 0) saves rows 2–19 and columns 0–2.
        row2 = Math.Min(row + 18 - 1, worksheet.RowCount - 1);
        column2 = Math.Min(column + 3 - 1, worksheet.ColumnCount - 1);
        _backupTargetReference = new Reference(row, column, row2, column2);
        // The copy lands at the same coordinates in the scratch sheet, so Undo can copy it back
        // one to one.
        worksheet.Copy(_backupTargetReference.Row, _backupTargetReference.Column, _backupTargetReference.Row, _backupTargetReference.Column, _backupTargetReference.RowCount, _backupTargetReference.ColumnCount, ManipulationOptions.All, worksheet2);
        _backupTargetWorksheet = worksheet2;
        workbookSet._calcEngine.ResumeProcessingUntouchedExpressionRanges(originalEnabled, false, false, false);
    }

    protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
    {
        IWorksheet worksheet = Worksheet;
        IPivotCache pivotCache = null;
        // The source is tried in order: a table of that name on the command's worksheet, then a
        // cell range on whichever sheet the reference evaluates to, then a structured reference to
        // a table together with its column span.
        ITable table = worksheet.Tables[_srcReference];
        if (table != null)
        {
            pivotCache = Workbook.PivotCaches.Create(table);
        }
        else
        {
            GrapeCity.CalcEngine.Expression expression;
            IWorksheet referenceWorksheet = GetReferenceWorksheet(Workbook, _srcReference, out expression);
            IRange range = referenceWorksheet.Cells[_srcReference];
            // A null range means the reference is not a plain cell range; only a structured
            // reference whose object is a Table is accepted in that case.
            if (range == null)
            {
                if (expression._exprType == ExpressionTypes.StructuredReference)
                {
                    StructuredReferenceExpression structuredReferenceExpression = (StructuredReferenceExpression)expression;
                    if (structuredReferenceExpression.StructuredObject is Table table2)
                    {
                        pivotCache = ((PivotCaches)Workbook.PivotCaches).Create(new WorksheetPivotCacheSource(table2, structuredReferenceExpression.ColumnId, structuredReferenceExpression.ColumnId2));
                    }
                }
            }
            else
            {
                pivotCache = Workbook.PivotCaches.Create(referenceWorksheet.Cells[_srcReference]);
            }
        }
        // No usable source gives no cache, and the command fails without touching the destination.
        if (pivotCache == null)
        {
            commandResult = CommandResult.Failed;
            return;
        }
        Worksheet worksheet2 = _targetWorksheet;
        _latestPivotTableId = worksheet2.Workbook.LatestPivotTableId;
        _pivotTable = pivotCache.CreatePivotTable(worksheet2.Cells[_destReference], _tableName);
        if (_pivotTable != null)
        {
            commandResult = CommandResult.Succeed;
            // The destination is parsed again as an A1 reference to place the selection. Negative
            // row or column indices are clamped to 0 so the active cell stays on the sheet.
            WorksheetReference worksheetReference = UI.UIHelper.ParseReference(worksheet2, 0, 0, _destReference, isA1Reference: true);
            Reference range2 = worksheetReference.Range;
            int activeRow = Math.Max(0, range2.Row);
            int activeColumn = Math.Max(0, range2.Column);
            commandResult._worksheet = worksheet2;
            commandResult.ActiveCell = new CellReference(activeRow, activeColumn);
            commandResult.SetSelection(worksheet2, activeRow, activeColumn, range2.RowCount, range2.ColumnCount);
            commandResult.CommandAction = CommandActions.Select;
        }
        else
        {
            commandResult = CommandResult.Failed;
        }
    }

    /// <summary>
    /// Parses the reference as a formula relative to cell 0,0 of the active sheet, evaluates it,
    /// and returns the sheet its result refers to. The parsed expression is handed back so the
    /// caller can inspect structured references.
    /// </summary>
    private Worksheet GetReferenceWorksheet(IWorkbook workbook, string reference, out GrapeCity.CalcEngine.Expression expression)
    {
        Worksheet worksheet = (Worksheet)workbook.ActiveSheet;
        expression = worksheet.ParseFormula(reference, 0, 0, true, true);
        worksheet.Evaluate(0, 0, expression, out var result, true);
        return (Worksheet)result.GetReferenceSource(null);
    }

    /// <summary>
    /// Returns Failed when no table was created. Otherwise the id counter is reset and the table is
    /// removed through the delete command on the target sheet. The saved block is copied back only
    /// when that delete succeeds.
    /// </summary>
    public override CommandResult Undo(bool fireEvent = true)
    {
        Workbook workbook = _workbook;
        if (_pivotTable != null)
        {
            _targetWorksheet.Workbook.LatestPivotTableId = _latestPivotTableId;
            Command command = PivotTableCommand.DeletePivotTable(_pivotTable);
            command.Worksheet = _targetWorksheet;
            CommandResult commandResult = command.Execute(workbook);
            if (commandResult.Success)
            {
                _backupTargetWorksheet.Copy(_backupTargetReference.Row, _backupTargetReference.Column, _backupTargetReference.Row, _backupTargetReference.Column, _backupTargetReference.RowCount, _backupTargetReference.ColumnCount, ManipulationOptions.All, _targetWorksheet);
                commandResult.CommandAction = CommandActions.Scroll;
            }
            return commandResult;
        }
        return CommandResult.Failed;
    }
}
