/*
 * Keeps worksheet tables in step with sheet-level actions on a SpreadWorksheet, working through
 * its TableManager in two passes over the same ActionData. ShouldStopProcessing validates the
 * action (table creation, header edits on filtered tables, range changes, moves and copies) and
 * records any failure on the worksheet and the result. When the action is allowed, it fires the
 * "before" events, adjusts formulas and registers this observer as a finalizer. Process does the
 * matching "after" work: it restores formulas, moves extra data and fires moved events. Both
 * passes compute inclusive spans and shift distances the same way, so the arguments they pass line
 * up.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;

namespace GrapeCity.Spreadsheet.Win
{
    internal class SpreadTableManagerActionObserver : ActionObserver
    {
        /// <summary>
        /// "After" pass, which does nothing unless the action's worksheet is a SpreadWorksheet with
        /// a TableManager. It first finishes any single-table action carried in ProcessingTable,
        /// then either handles a sheet-wide clear or reports new positions for the tables in
        /// ChangingTables.
        /// </summary>
        protected internal override void Process(ref ActionData actionData)
        {
            SpreadWorksheet worksheet = actionData.Worksheet as SpreadWorksheet;
            if (worksheet == null)
            {
                return;
            }
            var tableManager = worksheet.TableManager;
            if (tableManager != null)
            {
                int row = actionData.Row;
                // Bounds are inclusive, so Row 3 to Row2 5 gives rowCount 3; columns are counted
                // the same way.
                int rowCount = actionData.Row2 - actionData.Row + 1;
                int col = actionData.Column;
                int colCount = actionData.Column2 - actionData.Column + 1;
                // Shift distance with the sign dropped: Column 4 to ToColumn 6 gives 2, and
                // ToColumn 2 also gives 2. The direction comes from which start index is passed
                // along, not from the count.
                int cellMovedRowCount = Math.Abs(actionData.ToRow - row);
                int cellMovedColCount = Math.Abs(actionData.ToColumn - col);
                SpreadTable currentTable = actionData.ProcessingTable as SpreadTable;
                if (currentTable != null)
                {
                    bool moveExtraData = true;
                    // Header-row actions undo the formula adjustment made in ShouldStopProcessing,
                    // using the same arguments. Column-based variants pass -1 for the row
                    // arguments and true as the last flag; in-cell (row-based) variants pass -1
                    // for the columns and false. Adds anchor at the source start, while removes
                    // anchor at the destination (ToColumn or ToRow).
                    switch (currentTable._processingAction)
                    {
                        case StructuredObjectAction.AddHeaderRow:
                            tableManager.RestoreRowColumnFormulaAfterAddRemoveTableRowColumn(-1, col, -1, cellMovedColCount, currentTable, true);
                            break;
                        case StructuredObjectAction.RemoveHeaderRow:
                            tableManager.RestoreRowColumnFormulaAfterAddRemoveTableRowColumn(-1, actionData.ToColumn, -1, cellMovedColCount, currentTable, true);
                            break;
                        case StructuredObjectAction.AddInCellHeaderRow:
                            tableManager.RestoreRowColumnFormulaAfterAddRemoveTableRowColumn(row, -1, cellMovedRowCount, -1, currentTable, false);
                            break;
                        case StructuredObjectAction.RemoveHeaderRowInCell:
                            tableManager.RestoreRowColumnFormulaAfterAddRemoveTableRowColumn(actionData.ToRow, -1, cellMovedRowCount, -1, currentTable, false);
                            break;
                        // These actions restore no formulas but still move extra data. Any action
                        // not listed falls to default and skips MoveExtraData.
                        case StructuredObjectAction.AutoAddData:
                        case StructuredObjectAction.TableToggleHeaders:
                        case StructuredObjectAction.TableToggleTotalsRow:
                        case StructuredObjectAction.TableMoveRow:
                        case StructuredObjectAction.TableMoveColumn:
                            break;
                        default:
                            moveExtraData = false;
                            break;
                    }
                    if (moveExtraData)
                    {
                        // Passes the source start, the destination start and the source end, so
                        // the extra data follows the block that was shifted.
                        tableManager.MoveExtraData(actionData.Row, actionData.Column, actionData.ToRow, actionData.ToColumn,
                            actionData.Row2, actionData.Column2);
                    }
                }
                // A clear is handled for all changing tables in one call and fires no moved
                // events.
                if (actionData._actionDetails == Worksheet.CLEAR)
                {
                    // ProcessClearTables runs only when ManipulationOptions has any bit of this
                    // mask set; otherwise this pass leaves the tables alone on a clear.
                    if ((actionData.ManipulationOptions & (BaseManipulationOptions)3) != 0)
                    {
                        tableManager.ProcessClearTables(actionData.ChangingTables);
                    }
                }
                else if (actionData.ChangingTables != null && actionData.ChangingTables.Count > 0)
                {
                    foreach (SpreadTable table in actionData.ChangingTables)
                    {
                        int changingTableRow = table.Range.Row;
                        int changingTableCol = table.Range.Column;
                        int changingTableRowCount = table.Range.Row2 - table.Range.Row + 1;
                        int changingTableColCount = table.Range.Column2 - table.Range.Column + 1;
                        // Reports each table's new top-left; its size stays as read from its
                        // Range. Inserting 3 columns in front of a table at column 5 reports
                        // column 8. A removal reports the removed range's first column (col) or
                        // row, and a move reports the destination. Other action kinds fire
                        // nothing.
                        switch (actionData._actionDetails)
                        {
                            case Worksheet.INSERTCOLUMNS:
                                table.FireTableMovedEvent(changingTableRow, changingTableCol + colCount, changingTableRowCount, changingTableColCount);
                                break;
                            case Worksheet.INSERTROWS:
                                table.FireTableMovedEvent(changingTableRow + rowCount, changingTableCol, changingTableRowCount, changingTableColCount);
                                break;
                            case Worksheet.REMOVECOLUMNS:
                                table.FireTableMovedEvent(changingTableRow, col, changingTableRowCount, changingTableColCount);
                                break;
                            case Worksheet.REMOVEROWS:
                                table.FireTableMovedEvent(row, changingTableCol, changingTableRowCount, changingTableColCount);
                                break;
                            case Worksheet.MOVE:
                                table.FireTableMovedEvent(actionData.ToRow, actionData.ToColumn, changingTableRowCount, changingTableColCount);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// "Before" pass, which returns true to stop the action. It returns false without other
        /// effect when either worksheet is not a SpreadWorksheet. The checks below set
        /// shouldStopProcessing and errorMessage, while shouldContinue marks actions that need the
        /// after pass even when no tables are changing.
        /// </summary>
        protected internal override bool ShouldStopProcessing(Worksheet cWorksheet, ref ActionData actionData)
        {
            SpreadWorksheet worksheet = cWorksheet as SpreadWorksheet;
            if (worksheet == null || !(actionData._worksheet is SpreadWorksheet))
            {
                return false;
            }
            var tableManager = worksheet.TableManager;
            bool shouldStopProcessing = false;
            bool shouldContinue = false;
            if (tableManager != null)
            {
                int row = actionData.Row;
                int rowCount = actionData.Row2 - actionData.Row + 1;
                int col = actionData.Column;
                int colCount = actionData.Column2 - actionData.Column + 1;
                bool containsTables = worksheet.ContainsTables();
                string errorMessage = null;
                Type errorType = null;
                // Table creation is validated by the manager alone. AutoAddData below reads this
                // result to set shouldContinue, whereas header and range actions assign
                // shouldStopProcessing afresh.
                if (actionData._actionDetails == Worksheet.CREATE_TABLE)
                {
                    shouldStopProcessing = tableManager.ShouldStopCreateTable(out errorMessage, out errorType);
                }
                if (actionData.ProcessingTable != null)
                {
                    // This is a direct cast, so a ProcessingTable of another type throws
                    // InvalidCastException here, unlike the as-casts used in Process.
                    SpreadTable currentTable = (SpreadTable)actionData.ProcessingTable;
                    switch (currentTable._processingAction)
                    {
                        // Row and column moves add no check of their own and always set
                        // shouldContinue.
                        case StructuredObjectAction.TableMoveRow:
                        case StructuredObjectAction.TableMoveColumn:
                            shouldContinue = true;
                            break;
                        case StructuredObjectAction.AddHeaderRow:
                        case StructuredObjectAction.RemoveHeaderRow:
                        case StructuredObjectAction.AddInCellHeaderRow:
                        case StructuredObjectAction.RemoveHeaderRowInCell:
                            // Header-row edits are blocked when HasTableFilterApplied reports a
                            // filter over the rectangle from (row, col) to (Row2, Column2); the
                            // same call supplies the error text and type.
                            shouldStopProcessing = tableManager.HasTableFilterApplied(currentTable, row, col, actionData.Row2, actionData.Column2, out errorMessage, out errorType);
                            shouldContinue = !shouldStopProcessing;
                            break;
                        case StructuredObjectAction.ChangeRange:
                            // Bound tables (IsBinding true) skip the filter check, so this branch
                            // never blocks their range changes.
                            shouldStopProcessing = !currentTable.IsBinding() && tableManager.HasTableFilterApplied(currentTable, row, col, actionData.Row2, actionData.Column2, out errorMessage, out errorType);
                            shouldContinue = !shouldStopProcessing;
                            break;
                        case StructuredObjectAction.AutoAddData:
                            shouldContinue = !shouldStopProcessing;
                            break;
                    }
                    // A TABLE_CHANGING table action repeats the bound-table filter check and
                    // overrides whatever the switch above decided.
                    if (actionData.Action == Actions.Table && actionData._actionDetails == Worksheet.TABLE_CHANGING)
                    {
                        shouldStopProcessing = !currentTable.IsBinding() && tableManager.HasTableFilterApplied(currentTable, row, col, actionData.Row2, actionData.Column2, out errorMessage, out errorType);
                        shouldContinue = !shouldStopProcessing;
                    }
                }
                else
                {
                    // With no processing table, moves and copies are validated on the source range
                    // and set shouldContinue even when stopped. Registration below still requires
                    // that the action was not stopped.
                    switch (actionData._actionDetails)
                    {
                        case Worksheet.MOVE:
                            var listTables = actionData._worksheet._listTables;
                            // Stops with no error message when _listTables reports the source
                            // range through IsAvailable and the sheet has view indexes. Because
                            // errorMessage stays null, the result is not set to Fail further down.
                            if (listTables != null && listTables.IsAvailable(actionData.Row, actionData.Column, actionData.Row2, actionData.Column2) && worksheet.HasViewIndexes)
                            {
                                shouldStopProcessing = true;
                            }
                            else shouldStopProcessing = tableManager.ShouldStopMoveRange(actionData.Row, actionData.Column, actionData.ToRow, actionData.ToColumn, actionData.Row2, actionData.Column2, actionData.ProcessingTable, out errorMessage, out errorType);
                            shouldContinue = true;
                            break;
                        case Worksheet.COPY:
                            listTables = actionData._worksheet._listTables;
                            if (listTables != null && listTables.IsAvailable(actionData.Row, actionData.Column, actionData.Row2, actionData.Column2) && worksheet.HasViewIndexes)
                            {
                                shouldStopProcessing = true;
                            }
                            else shouldStopProcessing = tableManager.ShouldStopCopyRange(actionData.Row, actionData.Column, actionData.ToRow,
                                                                    actionData.ToColumn, actionData.Row2, actionData.Column2,
                                                                    out errorMessage, out errorType, actionData.ManipulationOptions);
                            shouldContinue = true;
                            break;
                        // These actions need the after pass but get no validation here.
                        case Worksheet.TABLE_CHANGING:
                        case Worksheet.REMOVE_AUTOFILTER:
                        case Worksheet.SET_TABLE_CELLFORMULA:
                            shouldContinue = true;
                            break;
                    }
                }
                if (!shouldStopProcessing)
                {
                    // Clearing IsRequiredChangeValue during clipboard operations or
                    // deserialization happens before any of the events below fire.
                    if (worksheet.performingClipboardOperation || worksheet.deserializing)
                    {
                        actionData.IsRequiredChangeValue = false;
                    }
                    // Registers for flagged actions, or whenever there are tables to report as
                    // moved. A stopped action never reaches this line, so it never registers.
                    bool shouldRegisterFinalizer = shouldContinue || (actionData.ChangingTables != null && actionData.ChangingTables.Count > 0);
                    if (shouldRegisterFinalizer)
                    {
                        actionData.RegisterFinalizer(this);
                    }
                    // Computed exactly as in Process, so the before and after calls receive
                    // matching arguments.
                    int cellMovedRowCount = Math.Abs(actionData.ToRow - row);
                    int cellMovedColCount = Math.Abs(actionData.ToColumn - col);
                    int currentTableRow, currentTableCol, currentTableRowCount, currentTableColCount;
                    SpreadTable currentTable = null;
                    if (actionData.ProcessingTable != null)
                    {
                        currentTable = actionData.ProcessingTable as SpreadTable;
                        currentTableRow = currentTable.Range.Row;
                        currentTableCol = currentTable.Range.Column;
                        currentTableRowCount = currentTable.Range.Row2 - currentTable.Range.Row + 1;
                        currentTableColCount = currentTable.Range.Column2 - currentTable.Range.Column + 1;
                        // Each header action fires its adding or removing event (unless
                        // _ignoreFireEvents is set) before adjusting formulas. Handlers therefore
                        // see the formulas still unadjusted, and Process later restores them with
                        // the same arguments.
                        switch (currentTable._processingAction)
                        {
                            case StructuredObjectAction.AddHeaderRow:
                                if (!actionData._ignoreFireEvents)
                                {
                                    currentTable.FireColumnAddingEvent(-1, col, -1, cellMovedColCount);
                                }
                                tableManager.AdjustRowColumnFormulaBeforeAddRemoveTableRowColumn(-1, col, -1, cellMovedColCount, currentTable, true);
                                break;
                            case StructuredObjectAction.AddInCellHeaderRow:
                                if (!actionData._ignoreFireEvents)
                                {
                                    currentTable.FireRowAddingEvent(row, -1, cellMovedRowCount, -1);
                                }
                                tableManager.AdjustRowColumnFormulaBeforeAddRemoveTableRowColumn(row, -1, cellMovedRowCount, -1, currentTable, false);
                                break;
                            case StructuredObjectAction.RemoveHeaderRow:
                                if (!actionData._ignoreFireEvents)
                                {
                                    currentTable.FireColumnRemovingEvent(-1, actionData.ToColumn, -1, cellMovedColCount);
                                }
                                tableManager.AdjustRowColumnFormulaBeforeAddRemoveTableRowColumn(-1, actionData.ToColumn, -1, cellMovedColCount, currentTable, true);
                                break;
                            case StructuredObjectAction.RemoveHeaderRowInCell:
                                if (!actionData._ignoreFireEvents)
                                {
                                    currentTable.FireRowRemovingEvent(actionData.ToRow, -1, cellMovedRowCount, -1);
                                }
                                tableManager.AdjustRowColumnFormulaBeforeAddRemoveTableRowColumn(actionData.ToRow, -1, cellMovedRowCount, -1, currentTable, false);
                                break;
                            case StructuredObjectAction.TableMoveColumn:
                                if (!actionData._ignoreFireEvents)
                                {
                                    // Column moves pass the action's rows (row, rowCount) with the
                                    // table's own column extent. Row moves do the reverse: the
                                    // table's rows with the action's columns.
                                    currentTable.FireTableColumnMovingEvent(row, currentTableCol, rowCount, currentTableColCount);
                                }
                                break;
                            case StructuredObjectAction.TableMoveRow:
                            case StructuredObjectAction.TableMoveRowAndColumn:
                                if (!actionData._ignoreFireEvents)
                                {
                                    currentTable.FireTableRowMovingEvent(currentTableRow, col, currentTableRowCount, colCount);
                                }
                                break;
                            case StructuredObjectAction.TableToggleHeaders:
                                if (!actionData._ignoreFireEvents)
                                {
                                    currentTable.FireTableTogglingHeaderEvent(row, col, rowCount, colCount);
                                }
                                break;
                            case StructuredObjectAction.TableToggleTotalsRow:
                                if (!actionData._ignoreFireEvents)
                                {
                                    currentTable.FireTableTogglingTotalsRowEvent(row, col, rowCount, colCount);
                                }
                                // The start row is the action row minus the current totals-row
                                // count, and the flag is true when the table has no totals row
                                // yet. For example, row 10 with one totals row gives 9 with flag
                                // false.
                                tableManager.AdjustRowColumnFormulaBeforeTogglingTotalsRow(row - currentTable._totalsRowCount, currentTable, currentTable._totalsRowCount == 0);
                                break;
                        }
                        // Compares the table's current Range with the range requested in
                        // ActionData to fire resize events. Columns 2..5 resized to Column2 7 fire
                        // column adding at column 5 with count 2; resized to Column2 3, they fire
                        // column removing at column 3 with count 2. Rows follow the same rule
                        // using Row2.
                        if (actionData.Action == Actions.Table && actionData._actionDetails == Worksheet.TABLE_CHANGING)
                        {
                            var columnChanged = currentTable.Range.Column != actionData.Column || currentTable.Range.Column2 != actionData.Column2;
                            var rowChanged = currentTable.Range.Row != actionData.Row || currentTable.Range.Row2 != actionData.Row2;
                            var isFilled = columnChanged && actionData.Column2 > currentTable.Range.Column2;
                            var isFilled1 = rowChanged && actionData.Row2 > currentTable.Range.Row2;
                            if (!actionData._ignoreFireEvents)
                            {
                                if (columnChanged)
                                {
                                    if (isFilled)
                                    {
                                        currentTable.FireColumnAddingEvent(currentTableRow, currentTable.Range.Column2, currentTableRowCount, actionData.Column2 - currentTable.Range.Column2);

                                    }
                                    else
                                    {
                                        currentTable.FireColumnRemovingEvent(currentTableRow, actionData.Column2, currentTableRowCount, currentTable.Range.Column2 - actionData.Column2);
                                    }
                                }
                                if (rowChanged)
                                {
                                    if (isFilled1)
                                    {
                                        currentTable.FireRowAddingEvent(currentTable.Range.Row2, currentTableCol, actionData.Row2 - currentTable.Range.Row2, currentTableColCount);
                                    }
                                    else
                                    {
                                        currentTable.FireRowRemovingEvent(actionData.Row2, currentTableCol, currentTable.Range.Row2 - actionData.Row2, currentTableColCount);
                                    }
                                }
                            }
                        }
                    }
                    // Uses the same positions Process computes for its moved events, fired here as
                    // moving events.
                    if (actionData.ChangingTables != null && actionData.ChangingTables.Count > 0)
                    {
                        foreach (SpreadTable table in actionData.ChangingTables)
                        {
                            currentTableRow = table.Range.Row;
                            currentTableCol = table.Range.Column;
                            currentTableRowCount = table.Range.Row2 - table.Range.Row + 1;
                            currentTableColCount = table.Range.Column2 - table.Range.Column + 1;
                            switch (actionData._actionDetails)
                            {
                                case Worksheet.INSERTCOLUMNS:
                                    table.FireTableMovingEvent(currentTableRow, currentTableCol + colCount, currentTableRowCount, currentTableColCount);
                                    break;
                                case Worksheet.INSERTROWS:
                                    table.FireTableMovingEvent(currentTableRow + rowCount, currentTableCol, currentTableRowCount, currentTableColCount);
                                    break;
                                case Worksheet.REMOVECOLUMNS:
                                    table.FireTableMovingEvent(currentTableRow, col, currentTableRowCount, currentTableColCount);
                                    break;
                                case Worksheet.REMOVEROWS:
                                    table.FireTableMovingEvent(row, currentTableCol, currentTableRowCount, currentTableColCount);
                                    break;
                                case Worksheet.MOVE:
                                    table.FireTableMovingEvent(actionData.ToRow, actionData.ToColumn, currentTableRowCount, currentTableColCount);
                                    break;
                            }
                        }
                    }
                }
                else if (!String.IsNullOrEmpty(errorMessage))
                {
                    // Reached only when stopping with a message: the error is kept on the
                    // worksheet and the action result is set to Fail. A silent stop, such as the
                    // list-table case, sets neither.
                    worksheet.exceptionString = errorMessage;
                    worksheet.exceptionType = errorType;
                    actionData.Result = ActionResult<Object>.Fail(null, errorMessage, errorType);
                }
            }

            return shouldStopProcessing;
        }
    }
}
