/*
 * Applies structural worksheet actions (insert or remove rows and columns, clear, move, copy,
 * swap) to a SpreadWorksheet in two passes over an ActionData. ShouldStopProcessing runs the
 * worksheet's ShouldStop checks chosen by _actionDetails. When a check stops the action, it
 * records the failure on the worksheet and the result; it registers this observer as a finalizer
 * for actions that need the second pass. Process converts the inclusive Row/Row2 and
 * Column/Column2 bounds into a start and a count, then calls the matching worksheet Process
 * method. For clear, move and copy it first clips the counts to the sheet sizes.
 */
using System;
using System.Linq;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    internal class SpreadWorksheetActionObserver : ActionObserver
    {
        protected internal override void Process(ref ActionData actionData)
        {
            SpreadWorksheet worksheet = actionData.Worksheet as SpreadWorksheet;
            if (worksheet == null)
            {
                return;
            }
            int row = actionData.Row;
            int col = actionData.Column;
            int rowCount = actionData.Row2 - row + 1;
            int colCount = actionData.Column2 - col + 1;
            int rowTo = actionData.ToRow;
            int colTo = actionData.ToColumn;
            // Action kinds not listed here do nothing in this pass.
            switch (actionData._actionDetails)
            {
                case Worksheet.INSERTCOLUMNS:
                    worksheet.ProcessInsertColumns(col, colCount);
                    break;
                case Worksheet.INSERTROWS:
                    worksheet.ProcessInsertRows(row, rowCount);
                    break;
                case Worksheet.REMOVECOLUMNS:
                    worksheet.ProcessRemoveColumns(col, colCount);
                    break;
                case Worksheet.REMOVEROWS:
                    worksheet.ProcessRemoveRows(row, rowCount);
                    break;
                case Worksheet.CLEAR:
                    // Clears only when the start row exists, cutting the count at the sheet's end:
                    // RowCount 100, row 95 and rowCount 10 give 5. Columns are not clipped.
                    int actionRowCount = worksheet.RowCount;
                    if (row < actionRowCount)
                    {
                        if (row + rowCount > actionRowCount)
                        {
                            rowCount = Math.Max(0, actionRowCount - row);
                        }
                        worksheet.ProcessClear(row, col, rowCount, colCount, (ManipulationOptions)actionData.ManipulationOptions);
                    }
                    break;
                case Worksheet.MOVE:
                    actionRowCount = worksheet.RowCount;
                    if (row < actionRowCount)
                    {
                        if (row + rowCount > actionRowCount)
                        {
                            rowCount = Math.Max(0, actionRowCount - row);
                        }
                        // After clipping to the source sheet, the row count is clipped again
                        // against the target sheet. From here rowCount and colCount stay the
                        // source size, while rowCounta and colCounta become the destination size.
                        int toRowCount = actionData._targetWorksheet.RowCount;
                        if (rowTo + rowCount > toRowCount - 1)
                        {
                            rowCount = Math.Max(0, toRowCount - rowTo);
                        }
                        int rowCounta = rowCount;
                        int colCounta = colCount;
                        // Only user copies with the Truncation option shrink the destination size
                        // to what fits. For example, target ColumnCount 20, colTo 18 and colCount
                        // 5 give colCounta 2.
                        if (actionData._copyType == Worksheet.CopyType.UserCopyType)
                        {
                            var pastingOption = actionData._targetWorksheet.Workbook.Features.PastingExceededValues;
                            if (pastingOption == PastingExceededValues.Truncation)
                            {
                                if (rowTo + rowCounta > actionData._targetWorksheet.RowCount)
                                {
                                    rowCounta = actionData._targetWorksheet.RowCount - rowTo;
                                }
                                if (colTo + colCounta > actionData._targetWorksheet.ColumnCount)
                                {
                                    colCounta = actionData._targetWorksheet.ColumnCount - colTo;
                                }
                            }
                        }
                        worksheet.ProcessMove(row, col, rowCount, colCount,
                            actionData._targetWorksheet, rowTo, colTo, rowCounta, colCounta,
                            (ManipulationOptions)actionData.ManipulationOptions);
                    }
                    break;
                case Worksheet.COPY:
                    // Whether the target workbook is a clipboard workbook is read from its file
                    // version and passed to ProcessCopy.
                    bool isClipboardWorkbook = actionData._targetWorksheet._workbook._fileVersion.IsClipboardWorkbook();
                    var targetSheet = actionData._targetWorksheet;
                    // Unlike MOVE, a copy does no source clipping, and truncation shrinks rowCount
                    // and colCount themselves, so the source and destination sizes stay equal.
                    if (actionData._copyType == Worksheet.CopyType.UserCopyType)
                    {
                        var pastingOption = targetSheet.Workbook.Features.PastingExceededValues;
                        if (pastingOption == PastingExceededValues.Truncation)
                        {
                            if (rowTo + rowCount > targetSheet.RowCount)
                            {
                                rowCount = targetSheet.RowCount - rowTo;
                            }
                            if (colTo + colCount > targetSheet.ColumnCount)
                            {
                                colCount = targetSheet.ColumnCount - colTo;
                            }
                        }
                    }
                    worksheet.ProcessCopy(row, col, rowCount, colCount,
                        targetSheet, rowTo, colTo,
                        (ManipulationOptions)actionData.ManipulationOptions, isClipboardWorkbook);
                    break;
                case Worksheet.SWAP:
                    worksheet.ProcessSwap(row, col, rowCount, colCount, rowTo, colTo, (ManipulationOptions)actionData.ManipulationOptions);
                    break;
            }
        }

        /// <summary>
        /// Returns true to stop the action. For a sheet that is not a SpreadWorksheet, it returns
        /// false and leaves the action data untouched.
        /// </summary>
        protected internal override bool ShouldStopProcessing(Worksheet cWorksheet, ref ActionData actionData)
        {
            SpreadWorksheet worksheet = cWorksheet as SpreadWorksheet;
            if (worksheet == null)
            {
                return false;
            }
            bool shouldStopProcessing = false;
            bool shouldContinue = false;
            string errorMessage = null;
            Type errorType = null;
            switch (actionData._actionDetails)
            {
                case Worksheet.INSERTCOLUMNS:
                // Toggling headers is validated as a column insert over Column..Column2.
                case Worksheet.TABLE_TOGGLEHEADERS_BEFORE:
                    shouldStopProcessing = worksheet.ShouldStopInsertColumns(actionData.Column, actionData.Column2,
                                                                             out errorMessage, out errorType);
                    shouldContinue = !shouldStopProcessing;
                    break;
                case Worksheet.INSERTROWS:
                    shouldStopProcessing = worksheet.ShouldStopInsertRows(actionData.Row, actionData.Row2,
                                                                          out errorMessage, out errorType);
                    shouldContinue = !shouldStopProcessing;
                    break;
                case Worksheet.REMOVECOLUMNS:
                    shouldStopProcessing = worksheet.ShouldStopRemoveColumns(actionData.Column, actionData.Column2,
                        out errorMessage, out errorType);
                    shouldContinue = !shouldStopProcessing;
                    break;
                case Worksheet.REMOVEROWS:
                    shouldStopProcessing = worksheet.ShouldStopRemoveRows(actionData.Row, actionData.Row2,
                        out errorMessage, out errorType);
                    shouldContinue = !shouldStopProcessing;
                    break;
                case Worksheet.MOVE:
                    // Only a plain move within the same sheet requests the after pass. Moves that
                    // carry a ProcessingTable, or that go to another sheet, proceed without a
                    // finalizer.
                    if (actionData.ProcessingTable == null && worksheet == actionData._targetWorksheet)
                    {
                        shouldStopProcessing = false;
                        shouldContinue = (worksheet == actionData._targetWorksheet);
                    }
                    break;
                case Worksheet.COPY:
                    {
                        shouldStopProcessing = false;
                        shouldContinue = true;
                    }
                    break;
                case Worksheet.PASTE:
                    shouldStopProcessing = false;
                    shouldContinue = false;
                    break;
                case Worksheet.SWAP:
                    shouldStopProcessing = worksheet.ShouldStopSwap(actionData.Row, actionData.Column,
                                                                    actionData.ToRow, actionData.ToColumn,
                                                                    actionData.Row2, actionData.Column2,
                                                                    actionData.ManipulationOptions,
                                                                    out errorMessage, out errorType);
                    shouldContinue = !shouldStopProcessing;
                    break;
                // Clears are neither checked nor registered here.
                case Worksheet.CLEAR:
                    break;
                case Worksheet.MERGEVERTICALLY:
                case Worksheet.UNMERGE:
                case Worksheet.MERGEHONRIZONALLY:
                // Merge operations need the after pass but get no validation.
                case Worksheet.WORKSHEET_CELLMERGING_SEARCING:
                case Worksheet.WORKSHEET_CELLMERGING_CLEAROVERLAPPED:
                case Worksheet.WORKSHEET_CELLMERGING_ADJUSTVERTICALALIGNMENT:
                case Worksheet.WORKSHEET_CELLMERGING_CLEARWITHVALUE:
                    shouldContinue = true;
                    break;
                case Worksheet.PASTE_SPECIAL_RANGE_VALIDATION:
                    shouldStopProcessing = false;
                    shouldContinue = false;
                    var sourceRange = new RangeReference(actionData.Row, actionData.Column, actionData.Row2, actionData.Column2);
                    // Stops when the pasted range runs past the sheet: with RowCount 100, Row2 100
                    // stops and Row2 99 passes.
                    if (sourceRange.Row2 >= worksheet.RowCount || sourceRange.Column2 >= worksheet.ColumnCount)
                    {
                        errorType = typeof(NotSupportedException);
                        errorMessage = Localization.Localizer.Exceptions.GetLocalizedText("Clipboard.PasteNotSameSize");
                        shouldStopProcessing = true;
                    }
                    break;
            }
            // Any stop records a failure here, even when errorMessage is null.
            if (shouldStopProcessing)
            {
                worksheet.exceptionString = errorMessage;
                worksheet.exceptionType = errorType;
                actionData.Result = ActionResult<object>.Fail(null, errorMessage, errorType);
            }
            if (shouldContinue)
            {
                actionData.RegisterFinalizer(this);
            }
            return shouldStopProcessing;
        }
    }
}
