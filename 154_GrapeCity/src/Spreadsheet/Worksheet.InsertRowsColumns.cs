/*
 * Shifts the worksheet's stores when rows or columns are inserted, fills inserted ranges from a
 * neighbouring row or column, and clears cell ranges. Insertion runs one fixed sequence: action
 * observers may cancel it; change tracking and UI actions are opened; each storage, header, table,
 * pivot table, hyperlink and drawing is shifted; finalizers, notifications and pivot cache updates
 * follow. DuplicateStyle and FillCells share one copying scheme that doubles the copied block each
 * pass. The Clear overloads first ask action observers through IsValidToClear, then delegate to
 * ClearRangeInternal and finalize the ActionData.
 */
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet
{
    public partial class Worksheet : WorksheetBase, GrapeCity.Spreadsheet.Charts.IChart, ISheet, IOutline, IProtection, NamedObjectCollection<Worksheet, Workbook>.IItem, IAutoFilterOwner, ISortOwner, GrapeCity.CalcEngine.ICalcWorksheet, IWorksheet, IComments, ICommentsThreaded, IHyperlinks , IPanes
    {
        #region Styles

        /// <summary>
        /// Copies the style, and optionally conditional formats and data validations, into rowCount
        /// rows (or columnCount columns) starting at row/column from an adjacent line; sparklines
        /// are copied whatever includeCfDv is. In each Copy call the first coordinate pair is the
        /// source and the second is the destination. RightOrBelow takes the line just past the
        /// block; any other origin takes the line just before it.
        /// </summary>
        internal void DuplicateStyle(int row, int column, int rowCount, int columnCount, bool isRow, InsertFormatOrigin origin = InsertFormatOrigin.LeftOrAbove, bool includeCfDv = true)
        {
            // RightOrBelow copies only the first inserted line from the line just past the block,
            // then recurses with LeftOrAbove so the rest copy from that first line.
            if (origin == InsertFormatOrigin.RightOrBelow)
            {
                if (isRow)
                {
                    int row2 = row + rowCount;
                    // There is no line below the block to copy from, so nothing is filled.
                    if (row2 >= this._rowCount)
                        return;

                    this._styleStorage.Copy(row2, column, this._styleStorage, row, column, 1, columnCount, includeRowStyle: true, clearEmptyCellColumnStyle: true);

                    if (includeCfDv)
                    {
                        if (this._formatConditions != null)
                            this._formatConditions.Copy(row2, column, this._formatConditions, row, column, 1, columnCount, true, false, false);

                        if (this._dataValidations != null)
                            this._dataValidations.Copy(row2, column, this._dataValidations, row, column, 1, columnCount, true, false, false);
                    }

                    this.sparklines?.Copy(row2, column, this.sparklines, row, column, 1, columnCount, false);

                    // Example: row=10, rowCount=3 copies row 13 into row 10, then fills rows 11
                    // and 12 from row 10 through the LeftOrAbove branch.
                    if (--rowCount > 0)
                        this.DuplicateStyle(row + 1, column, rowCount, columnCount, true, InsertFormatOrigin.LeftOrAbove, includeCfDv);
                }
                else
                {
                    int column2 = column + columnCount;
                    if (column2 >= this._columnCount)
                        return;

                    this._styleStorage.Copy(row, column2, this._styleStorage, row, column, rowCount, 1, includeRowStyle: true, clearEmptyCellColumnStyle: true);

                    if (includeCfDv)
                    {
                        if (this._formatConditions != null)
                            this._formatConditions.Copy(row, column2, this._formatConditions, row, column, rowCount, 1, true, false, false);

                        if (this._dataValidations != null)
                            this._dataValidations.Copy(row, column2, this._dataValidations, row, column, rowCount, 1, true, false, false);
                    }

                    this.sparklines?.Copy(row, column2, this.sparklines, row, column, rowCount, 1, false);

                    if (--columnCount > 0)
                        this.DuplicateStyle(row, column + 1, rowCount, columnCount, false, InsertFormatOrigin.LeftOrAbove, includeCfDv);
                }
            }
            else
            {
                int index = (isRow ? row : column) - 1;
                if (index < 0)
                    return;

                // The copied block starts at index and doubles each pass, so it only ever contains
                // lines that already hold the source's style. Example: row=10, rowCount=5,
                // index=9: copy 1 row 9→10, then 2 rows 9..10→11..12, then count 4 is capped to
                // the 2 rows left, 9..10→13..14. That is three copies instead of five.
                int count = 1;
                if (isRow)
                {
                    while (true)
                    {
                        this._styleStorage.Copy(index, column, this._styleStorage, row, column, count, columnCount, includeRowStyle: true, clearEmptyCellColumnStyle: true);

                        if (includeCfDv)
                        {
                            if (this._formatConditions != null)
                                this._formatConditions.Copy(index, column, this._formatConditions, row, column, count, columnCount, true, false, false);

                            if (this._dataValidations != null)
                                this._dataValidations.Copy(index, column, this._dataValidations, row, column, count, columnCount, true, false, false);
                        }

                        this.sparklines?.Copy(index, column, this.sparklines, row, column, count, columnCount, false);

                        rowCount -= count;
                        if (rowCount == 0)
                            break;

                        row += count;
                        count <<= 1;

                        // The last pass is capped so it never writes past the end of the inserted
                        // block.
                        if (count > rowCount)
                            count = rowCount;
                    }
                }
                else
                {
                    // Same doubling copy as the row case, applied across columns with the full
                    // rowCount height.
                    while (true)
                    {
                        this._styleStorage.Copy(row, index, this._styleStorage, row, column, rowCount, count, includeRowStyle: true, clearEmptyCellColumnStyle: true);

                        if (includeCfDv)
                        {
                            if (this._formatConditions != null)
                                this._formatConditions.Copy(row, index, this._formatConditions, row, column, rowCount, count, true, false, false);

                            if (this._dataValidations != null)
                                this._dataValidations.Copy(row, index, this._dataValidations, row, column, rowCount, count, true, false, false);
                        }

                        this.sparklines?.Copy(row, index, this.sparklines, row, column, rowCount, count, false);

                        columnCount -= count;
                        if (columnCount == 0)
                            break;

                        column += count;
                        count <<= 1;

                        if (count > columnCount)
                            count = columnCount;
                    }
                }
            }
        }

        #endregion

        #region Insert

        /// <summary>
        /// Copies cell contents, and formats unless origin is None, into an inserted range from the
        /// adjacent line, with the same origin rules as DuplicateStyle. Inside an available list
        /// table each line is copied separately; elsewhere the doubling-block scheme is used.
        /// </summary>
        internal void FillCells(int row, int column, int rowCount, int columnCount, bool isRow, InsertFormatOrigin origin)
        {
            // None copies contents only; any other origin also copies formats, crossing borders
            // and linked cells.
            ManipulationOptions option = (origin == InsertFormatOrigin.None) ? ManipulationOptions.Contents : (ManipulationOptions.Contents | ManipulationOptions.Formats | ManipulationOptions.CrossingBorders | ManipulationOptions.LinkingCells);

            int row2 = row + rowCount;
            int column2 = column + columnCount;

            // Inclusive end of the range, used by the list table availability check.
            int row2_ = row2 - 1;
            int column2_ = column2 - 1;

            if (origin == InsertFormatOrigin.RightOrBelow)
            {
                // Within a list table, every line from the bottom (or right) end back to the start
                // is copied directly from the line just past the block.
                if (this._listTables != null && this._listTables.IsAvailable(row, column, row2_, column2_))
                {
                    if (isRow)
                    {
                        for (int r = row2_; r >= row; r--)
                            this.CopyInternal(row2, column, r, column, 1, columnCount, option);
                    }
                    else
                    {
                        for (int c = column2_; c >= column; c--)
                            this.CopyInternal(row, column2, row, c, rowCount, 1, option);
                    }
                }
                else if (isRow)
                {
                    // Outside list tables the first line is copied from the line past the block,
                    // and the rest recurse with LeftOrAbove so they copy from that first line.
                    int row_ = row + rowCount;
                    if (row_ >= this._rowCount)
                        return;

                    this.CopyInternal(row_, column, row, column, 1, columnCount, option);

                    if (--rowCount > 0)
                        FillCells(row + 1, column, rowCount, columnCount, true, InsertFormatOrigin.LeftOrAbove);
                }
                else
                {
                    int column_ = column + columnCount;
                    if (column_ >= this._columnCount)
                        return;

                    this.CopyInternal(row, column_, row, column, rowCount, 1, option);

                    if (--columnCount > 0)
                        FillCells(row, column + 1, rowCount, columnCount, false, InsertFormatOrigin.LeftOrAbove);
                }
            }
            else
            {
                // Index of the line just before the block: a row index for rows and a column index
                // for columns. The column branches below pass it as the source column.
                int row_ = (isRow ? row : column) - 1;

                if (this._listTables != null && this._listTables.IsAvailable(row, column, row2_, column2_))
                {
                    if (isRow)
                    {
                        // Inside a list table each inserted line is copied from the line just
                        // before the block, one line per call.
                        for (int r = row; r <= row2_; r++)
                            this.CopyInternal(row_, column, r, column, 1, columnCount, option);
                    }
                    else
                    {
                        for (int c = column; c <= column2_; c++)
                            this.CopyInternal(row, row_, row, c, rowCount, 1, option);
                    }
                }
                else
                {
                    // Without a line before the block there is no source, so nothing is filled.
                    if (row_ < 0)
                        return;

                    // Doubling copy as in DuplicateStyle: the source block grows from the line
                    // before the block, so it always holds identical copies, and the last pass is
                    // capped to the lines left.
                    int count = 1;
                    if (isRow)
                    {
                        while (true)
                        {
                            this.CopyInternal(row_, column, row, column, count, columnCount, option);

                            rowCount -= count;
                            if (rowCount == 0)
                                break;

                            row += count;
                            count <<= 1;

                            if (count > rowCount)
                                count = rowCount;
                        }
                    }
                    else
                    {
                        while (true)
                        {
                            this.CopyInternal(row, row_, row, column, rowCount, count, option);

                            columnCount -= count;
                            if (columnCount == 0)
                                break;

                            column += count;
                            count <<= 1;

                            if (count > columnCount)
                                count = columnCount;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts count rows before row and shifts every row-indexed store in order. It returns
        /// Failed for bad arguments, or the observers' result when they stop processing. row may
        /// equal the current row count, which appends at the end. adjustData is passed by ref to
        /// the storages, header and tables so that formula references are adjusted consistently.
        /// </summary>
        internal ActionResult<object> InsertRowsInternal(int row, int count, bool fromSetRowCount, bool appendDataChange, ref AdjustExpressionData adjustData, bool notifyUI, bool duplicateStyle = false)
        {
            int rc = this._rowCount;
            if (count <= 0 || row < 0 || row > rc)
                return ActionResult<object>.Failed;

            WorkbookSet ws = this._workbookSet;
            // The action spans the inserted rows, row..row+count-1, with -1 columns meaning whole
            // rows. Observers may fill ChangingTables and ChangingPivotTables on it.
            ActionData actionData = ws._commandManager.CreateActionData(this, row, -1, row + count - 1, -1, Actions.Worksheet, ActionData.WORKSHEET_ACTION_INSERT_ROW);
            if (this._actionManager.ShouldStopProcessing(ref actionData))
                return actionData.Result;

            CalculationEngine ce = ws._calcEngine;

            // Only one tracking mode is started: dirty-cell tracking when calculation on demand is
            // disabled, otherwise value-change tracking if that event has listeners. The matching
            // Stop call near the end tests the same two flags in the same order.
            bool calcOnDemandDisabled = ce.IsCalculationOnDemandDisabled();
            bool cellValueChangeAvailable = ws.IsCellValueChangedEventAvailable();

            if (calcOnDemandDisabled)
                ce.StartTrackingDirtyCells();
            else if (cellValueChangeAvailable)
                ws.StartTrackingValueChangedCells();

            // *MUST* in CC
            this.PrepareCfInOtherSheets(true, true);
            // Conditional formats in other sheets and splitting data are prepared before any
            // storage shifts.
            this.PrepareSplittingInAllSheets(ref actionData, true, true);

            // With dynamic arrays enabled, spilled ranges that intersect the insertion row are
            // cleared before the cells move.
            if ((ce.CalcFeatures & CalcFeatures.DynamicArray) != 0)
                this._dataStorage.ClearIntersectedSpilledRange(row, 0, int.MaxValue);

            // *MUST* in UI
            if (ws._isUIManagerAttached)
                ws._uiManager.StartAction(this);

            // The suspend result is handed back to ResumeProcessingUntouchedExpressionRanges once
            // all stores have been shifted.
            bool suspendPueResult = ce.SuspendProcessingUntouchedExpressionRanges();
            {
                this._dataStorage.InsertRows(row, count, fromSetRowCount, ref adjustData);

                this._styleStorage.InsertRows(row, count);

                this.sparklines?.InsertRows(row, count);

                this._tagStorage.InsertRows(row, count);

                // Inserted rows copy the style of the row above, but not conditional formats or
                // validations, and only when a row above exists.
                if (duplicateStyle && row > 0)
                    this.DuplicateStyle(row, 0, count, this._columnCount, true, InsertFormatOrigin.LeftOrAbove, false);

                this._layoutManager.InsertRows(row, count);

                this.comments?.InsertRows(row, count);

                var invalidateCategory = ActionCategory.Layout | ActionCategory.Data;
                // Applies the action to all sheets. invalidateCategory is passed by ref and may be
                // widened before it is used for the change notification below.
                PerformActionInAllSheets(ref actionData, ref adjustData, ref invalidateCategory, true, true);

                if (this._rowHeader != null)
                    this._rowHeader.InsertRowsInternal(row, count, false, true, ref adjustData, notifyUI);

                // The row count is raised only after the storages and the row header have shifted.
                this._rowCount = rc + count;
                if (actionData.ChangingTables != null)
                {
                    int len = actionData.ChangingTables.Count;
                    // Walks backwards so that RemoveAt(i) does not move tables that have not been
                    // visited yet. len tracks the number left.
                    for (int i = len - 1; i >= 0; i--)
                    {
                        var table = actionData.ChangingTables[i];
                        table._oldRangeRef = table._rangeRef;
                        if (table.InsertRowsUpdateOnly(row, count, false, ref adjustData))
                        {
                            // Checks whether the insertion row equals the old start plus the
                            // header row count, or the old end plus the totals row count. Only
                            // then are fitted conditional formats and validations synced, with equ
                            // telling which edge it is.
                            var equ = row == table._oldRangeRef.Row + table._headerRowCount;
                            var equ2 = row == table._oldRangeRef.Row2 + table._totalsRowCount;
                            if (equ || equ2)
                            {
                                if (this._formatConditions != null && this._formatConditions._objLength > 0)
                                    table.SyncFittedConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>(this._formatConditions, true, equ, count);
                                if (this._dataValidations != null && this._dataValidations._objLength > 0)
                                    table.SyncFittedConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>(this._dataValidations, true, equ, count);
                            }
                        }
                        else
                        {
                            // Tables that InsertRowsUpdateOnly rejects are dropped from the list.
                            actionData.ChangingTables.RemoveAt(i);
                            len--;
                        }
                    }

                    if (len > 0)
                    {
                        // Only the first remaining table with an auto filter is handled. Its
                        // result bitmap gets count entries inserted at row, unless it is the row
                        // axis hidden bitmap itself.
                        for (int i = 0; i < len; i++)
                        {
                            var table = actionData.ChangingTables[i];
                            if (table._autoFilter != null)
                            {
                                var bitmap = table._autoFilter.GetResultStorage();
                                if (ReferenceEquals(bitmap, this._layoutManager._rowAxis._axisHiddenBitmap))
                                    break;

                                bitmap.Insert(row, count);
                                break;
                            }
                        }
                    }
                }

                if (actionData.ChangingPivotTables != null)
                {
                    for (int i = 0; i < actionData.ChangingPivotTables.Count; i++)
                    {
                        object tt = actionData.ChangingPivotTables[i];
                        if (tt is SpreadsheetPivotTable pivotTable)
                            this.ChangePivotTableLocation(pivotTable, count, 0);
                    }
                }

                // Read after the new row count is stored, so this is the last row after the
                // insertion.
                int lastRow = this.RowCount - 1;
                int lastColumn = this.ColumnCount - 1;

                if (this._hyperlinks != null)
                    this.InsertRowsHyperlink(row, count);

                this.InsertRowExtra(row, count);

                this._drawing?.OnRowInserted(row, count, ref actionData);

                // Finalizers registered on the action data run after every store has been shifted.
                actionData.ExecuteFinalize();

                ce.ResumeProcessingUntouchedExpressionRanges(suspendPueResult);

                // -1 columns make the notification cover whole rows, from row to the new last row.
                this.OnRowColumnChanged(row, -1, lastRow, -1, notifyUI, invalidateCategory, true);

                lastRow = row + count - 1;
                // Reports the move of the rows that followed the insertion point. Example: row=3,
                // count=2 gives lastRow=4, so rows formerly starting at 3 now start at 5 and span
                // _rowCount-5 rows.
                this.OnAfterRangeMoved(this, row, 0, lastRow + 1, 0, this._rowCount - lastRow - 1, this._columnCount);

                this._dataValidations?.ClearCircles();
            }

            if (ws._isUIManagerAttached)
                ws._uiManager.EndAction(this);

            if (calcOnDemandDisabled)
                ce.StopTrackingDirtyCells();
            else if (cellValueChangeAvailable)
                ws.StopTrackingValueChangedCells();

            // Data-change notifications are resumed here only when this call is not appending to a
            // larger change.
            if (notifyUI && !appendDataChange)
                this.ResumeDataChangedNotification(true);

            // Pivot tables are regenerated only after the UI action and tracking have ended, and
            // only when notifyUI is set.
            if (notifyUI && actionData.ChangingPivotTables != null)
            {
                for (int i = 0; i < actionData.ChangingPivotTables.Count; i++)
                {
                    object tt = actionData.ChangingPivotTables[i];
                    if (tt is SpreadsheetPivotTable pivotTable)
                        pivotTable.Generate(false);
                }
            }

            var definitions = this.Workbook.PivotCaches;
            for (int i = 0, n = definitions.Count; i < n; i++)
            {
                SpreadsheetPivotCacheDefinition pcd = definitions[i];
                // Pivot caches whose source is this sheet are told that count rows were inserted
                // at row; the second argument true marks rows.
                if (ReferenceEquals(pcd.Worksheet, this))
                    pcd.OnSourceRangeModified(false, true, row, count);
            }

            return new ActionResult<object>(this);
        }

        /// <summary>
        /// Public entry point: inserts count columns before column with fresh column-insert adjust
        /// data, without appending to an outer change, and with UI notification on.
        /// </summary>
        public ActionResult<object> InsertColumns(int column, int count)
        {
            AdjustExpressionData adjustData = AdjustExpressionData.Create(AdjustType.ColumnInserted, this, null);
            return InsertColumnsInternal(column, count, ref adjustData, false, true);
        }

        /// <summary>
        /// Column counterpart of InsertRowsInternal with the same validation, observer check,
        /// tracking and notification sequence. Here list tables are shifted by
        /// _listTables.InsertColumns, and column headers and footers are shifted too.
        /// </summary>
        internal ActionResult<object> InsertColumnsInternal(int column, int count, ref AdjustExpressionData adjustData, bool appendDataChange, bool notifyUI, bool duplicateStyle = false)
        {
            int cc = this._columnCount;
            if (count <= 0 || column < 0 || column > cc)
                return ActionResult<object>.Failed;

            WorkbookSet ws = this._workbookSet;
            // The action spans the inserted columns, with -1 rows meaning whole columns.
            ActionData actionData = ws._commandManager.CreateActionData(this, -1, column, -1, column + count - 1, Actions.Worksheet, ActionData.WORKSHEET_ACTION_INSERT_COLUMN);
            if (this._actionManager.ShouldStopProcessing(ref actionData))
                return actionData.Result;

            CalculationEngine ce = ws._calcEngine;

            bool calcOnDemandDisabled = ce.IsCalculationOnDemandDisabled();
            bool cellValueChangeAvailable = ws.IsCellValueChangedEventAvailable();

            if (calcOnDemandDisabled)
                ce.StartTrackingDirtyCells();
            else if (cellValueChangeAvailable)
                ws.StartTrackingValueChangedCells();

            // *MUST* in UI
            if (ws._isUIManagerAttached)
                ws._uiManager.StartAction(this);

            bool suspendPueResult = ce.SuspendProcessingUntouchedExpressionRanges();
            {
                // *MUST* in CC
                this.PrepareCfInOtherSheets(true, true);
                this.PrepareSplittingInAllSheets(ref actionData, true, true);

                // Storages shift before list tables, pivot tables and style duplication, so those
                // work on already-moved data.
                this._dataStorage.InsertColumns(column, count, ref adjustData);

                this._styleStorage.InsertColumns(column, count);

                this.sparklines?.InsertColumns(column, count);

                this._tagStorage.InsertColumn(column, count);

                #region Listtable

                // Only the tables gathered in ChangingTables by the action observers are passed on
                // for updating.
                if (actionData.ChangingTables != null)
                    this._listTables.InsertColumns(column, count, actionData.ChangingTables);

                #endregion

                if (actionData.ChangingPivotTables != null)
                {
                    for (int i = 0; i < actionData.ChangingPivotTables.Count; i++)
                    {
                        object tt = actionData.ChangingPivotTables[i];
                        if (tt is SpreadsheetPivotTable pivotTable)
                            this.ChangePivotTableLocation(pivotTable, 0, count);
                    }
                }

                // Inserted columns copy the style of the column to their left, without conditional
                // formats or validations, and only when such a column exists.
                if (duplicateStyle && column > 0)
                    this.DuplicateStyle(0, column, this._rowCount, count, false, InsertFormatOrigin.LeftOrAbove, false);

                this._layoutManager.InsertColumns(column, count);

                this.comments?.InsertColumns(column, count);

                var invalidateCategory = ActionCategory.Layout | ActionCategory.Data;
                this.PerformActionInAllSheets(ref actionData, ref adjustData, ref invalidateCategory, true, true);

                if (this._columnHeader != null)
                    this._columnHeader.InsertColumnsInternal(column, count, ref adjustData, true, notifyUI);

                if (this._columnFooter != null)
                    this._columnFooter.InsertColumnsInternal(column, count, ref adjustData, true, notifyUI);

                // The column count is raised only after the storages, headers and footers have
                // shifted.
                this._columnCount = cc + count;

                int lastColumn = this.ColumnCount - 1;

                if (this._hyperlinks != null)
                    this.InsertColumnsHyperlink(column, count);

                this.InsertColumnExtra(column, count);

                this._drawing?.OnColumnInserted(column, count, ref actionData);

                actionData.ExecuteFinalize();

                ce.ResumeProcessingUntouchedExpressionRanges(suspendPueResult);

                // -1 rows make the notification cover whole columns, from column to the new last
                // column.
                this.OnRowColumnChanged(-1, column, -1, lastColumn, notifyUI, invalidateCategory, true);

                lastColumn = column + count - 1;
                // Reports the move of the columns right of the insertion: they now start at
                // lastColumn+1 and span every row.
                this.OnAfterRangeMoved(this, 0, column, 0, lastColumn + 1, this._rowCount, this._columnCount - lastColumn - 1);

                this._dataValidations?.ClearCircles();
            }

            if (ws._isUIManagerAttached)
                ws._uiManager.EndAction(this);

            if (calcOnDemandDisabled)
                ce.StopTrackingDirtyCells();
            else if (cellValueChangeAvailable)
                ws.StopTrackingValueChangedCells();

            if (notifyUI && !appendDataChange)
                this.ResumeDataChangedNotification(true);

            if (notifyUI && actionData.ChangingPivotTables != null)
            {
                for (int i = 0; i < actionData.ChangingPivotTables.Count; i++)
                {
                    object tt = actionData.ChangingPivotTables[i];
                    if (tt is SpreadsheetPivotTable pivotTable)
                        pivotTable.Generate(false);
                }
            }

            var definitions = this.Workbook.PivotCaches;
            for (int i = 0, n = definitions.Count; i < n; i++)
            {
                SpreadsheetPivotCacheDefinition pcd = definitions[i];
                if (ReferenceEquals(pcd.Worksheet, this))
                    pcd.OnSourceRangeModified(false, false, column, count);
            }

            return new ActionResult<object>(this);
        }

        /// <summary>
        /// Moves a pivot table by the given offsets. Its range is unregistered under the old
        /// reference, the reference, location and layout are offset, and the range is registered
        /// again. Unregistering must come before the offset because it is keyed by the old
        /// reference.
        /// </summary>
        internal void ChangePivotTableLocation(SpreadsheetPivotTable pivotTable, int offsetRow, int offsetColumn)
        {
            Reference oldRef = pivotTable.GetTableRange();
            this._actionManager.RemoveRange(oldRef, pivotTable);

            oldRef.Offset(offsetRow, offsetColumn);
            pivotTable._location.Offset(offsetRow, offsetColumn);

            PivotLayout layout = pivotTable.Layout;
            if (layout != null)
            {
                layout.Translate(offsetRow, offsetColumn);
            }
            this._actionManager.AddRange(oldRef, new ActionNode(pivotTable));
        }

        /// <summary>
        /// When the row and column properties are set to -1, they are ignored.
        /// </summary>
        protected virtual void OnRowColumnChanged(int row, int column, int row2, int column2, bool notifyUI, ActionCategory actionCategory = ActionCategory.Data, bool appendDataChange = false)
        {
            // The trailing true is always passed, whatever appendDataChange is.
            this.NotifyDataChanged(row, column, row2, column2, notifyUI, actionCategory, appendDataChange, true);
        }

        /// <summary>
        /// Empty hooks called during insertion (and named for removal) so subclasses can shift
        /// their own data.
        /// </summary>
        internal virtual void InsertColumnExtra(int column, int count)
        {
        }

        internal virtual void InsertRowExtra(int row, int count)
        {
        }

        internal virtual void RemoveColumnExtra(int column, int count)
        {
        }

        internal virtual void RemoveRowExtra(int row, int count)
        {
        }

        #endregion

        #region Clear

        /// <summary>
        /// Builds the ActionData for an action on row..row2, column..column2 with the given
        /// options. It returns false when an action observer stops processing; actionData is set
        /// either way.
        /// </summary>
        internal bool IsValidToProcess(int action, int row, int column, int row2, int column2, BaseManipulationOptions options, out ActionData actionData)
        {
            actionData = this._workbookSet._commandManager.CreateActionData(this, row, column, row2, column2, Actions.Worksheet, action);
            actionData._options = options;

            return !this._actionManager.ShouldStopProcessing(ref actionData);
        }

        /// <summary>
        /// Same as the overload above but for a source and target range pair; the target end
        /// coordinates and options are set before observers are asked.
        /// </summary>
        internal bool IsValidToProcess(int action, int row, int column, int row2, int column2, int toRow, int toColumn, int toRow2, int toColumn2, BaseManipulationOptions options, out ActionData actionData)
        {
            actionData = this._workbookSet._commandManager.CreateActionData(this, row, column, row2, column2, toRow, toColumn, false, Actions.Worksheet, action);
            actionData._toRow2 = toRow2;
            actionData._toColumn2 = toColumn2;
            actionData._options = options;

            return !this._actionManager.ShouldStopProcessing(ref actionData);
        }

        /// <summary>
        /// Turns counts into inclusive end coordinates. Example: row=2, rowCount=3 gives row2=4. A
        /// -1 row or column is passed on unchanged.
        /// </summary>
        internal bool IsValidToClear(int row, int column, int rowCount, int columnCount, BaseManipulationOptions options, out ActionData actionData)
        {
            int row2 = row + rowCount - 1;
            int column2 = column + columnCount - 1;

            return IsValidToProcess(ActionData.WORKSHEET_ACTION_CLEAR, row, column, row2, column2, options, out actionData);
        }

        /// <summary>
        /// Clears drawing objects in the range once observers allow it. A -1 row or column means
        /// every row or column and is normalized only after validation.
        /// </summary>
        public ActionResult<object> ClearShapes(int row, int column, int rowCount, int columnCount)
        {
            ActionData actionData;
            if (IsValidToClear(row, column, rowCount, columnCount, BaseManipulationOptions.Shape, out actionData))
            {
                if (row == -1)
                {
                    row = 0;
                    rowCount = this.RowCount;
                }

                if (column == -1)
                {
                    column = 0;
                    columnCount = this.ColumnCount;
                }

                actionData.Result = new ActionResult<object>(this);
                // The normalized row and column are passed both as the range start and as the
                // second coordinate pair.
                this._drawing?.OnCleared(row, column, row, column, rowCount, columnCount, ref actionData);
                return actionData.Result;
            }

            return ActionResult<object>.Failed;
        }

        /// <summary>
        /// Public entry point: clears the range with no adjust data and with notification on.
        /// </summary>
        public ActionResult<object> Clear(int row, int column, int rowCount, int columnCount, ManipulationOptions options)
        {
            AdjustExpressionData adjustData = default;
            return Clear(row, column, rowCount, columnCount, options, ref adjustData, true);
        }

        /// <summary>
        /// Clears the given parts of a range. Zero row or column counts fail immediately; -1 for
        /// row or column means the whole axis. Observers can cancel through IsValidToClear, which
        /// receives the raw coordinates.
        /// </summary>
        internal ActionResult<object> Clear(int row, int column, int rowCount, int columnCount, ManipulationOptions options, ref AdjustExpressionData adjustData, bool notify, bool appendDataChange = false)
        {
            if (rowCount == 0 || columnCount == 0)
                return ActionResult<object>.Failed;

            // The public option flags are cast directly to the base flags used by the action
            // pipeline.
            BaseManipulationOptions newOptions = (BaseManipulationOptions)options;

            if (IsValidToClear(row, column, rowCount, columnCount, newOptions, out ActionData actionData))
            {
                WorkbookSet ws = this._workbookSet;
                CalculationEngine ce = ws._calcEngine;

                bool calcOnDemandDisabled = ce.IsCalculationOnDemandDisabled();
                bool cellValueChangeAvailable = ws.IsCellValueChangedEventAvailable();

                if (calcOnDemandDisabled)
                    ce.StartTrackingDirtyCells();
                else if (cellValueChangeAvailable)
                    ws.StartTrackingValueChangedCells();

                // The raw values, -1 included, are kept for ClearRangeInternal and the
                // notifications; the normalized values are used for dynamic arrays, tracking and
                // styles.
                int oldRow = row, oldColumn = column;

                if (row == -1 || column == -1)
                {
                    if (row == -1)
                    {
                        row = 0;
                        rowCount = this.RowCount;
                    }

                    if (column == -1)
                    {
                        column = 0;
                        columnCount = this.ColumnCount;
                    }
                }

                actionData.Result = new ActionResult<object>(this);

                bool containsValueChanged = (options & ManipulationOptions.Contents) != 0;
                // Dynamic array cells touched by the range are invalidated only when contents are
                // being cleared.
                if (containsValueChanged)
                    InvalidateDynamicArrayCell(row, column, rowCount, columnCount);

                // Short-circuits, so expression processing is suspended, and later resumed, only
                // when contents are cleared.
                bool suspendPueResult = containsValueChanged && ce.SuspendProcessingUntouchedExpressionRanges();
                {
                    ActionCategory invalidateCategory = this.ClearRangeInternal(oldRow, oldColumn, rowCount, columnCount, newOptions, ref actionData, ref adjustData, notify, true, false);

                    if (actionData.Result.Success)
                    {
                        // When listeners ask for every value change, the whole cleared range is
                        // recorded as changed.
                        if (containsValueChanged && cellValueChangeAvailable && ws.ShouldNotifiedAllCellValueChanges())
                            ws.TrackCalculatedCell(this, row, column, row + rowCount - 1, column + columnCount - 1);

                        // With flattened styles, the style clear is also applied to the tables
                        // related to the range.
                        if (_workbook._styles.IsFlattenStyles)
                        {
                            var clearStyler = new API.ClearStyleModifier(_styleStorage, options);
                            clearStyler.ApplyRelatedTables(row, column, row + rowCount - 1, column + columnCount - 1);
                        }
                    }

                    int row2 = row + rowCount - 1;
                    int column2 = column + columnCount - 1;

                    // Clearing contents resumes expression processing and sends a data-change
                    // notification; otherwise only the UI manager is notified.
                    if (containsValueChanged)
                    {
                        ce.ResumeProcessingUntouchedExpressionRanges(suspendPueResult);
                        NotifyDataChanged(oldRow, oldColumn, row2, column2, notify, invalidateCategory, true);
                    }
                    else
                    {
                        this.NotifyUIManager(oldRow, oldColumn, row2, column2, invalidateCategory, notify);
                    }

                    // Finalizers and data manager events run only when the clear succeeded, tested
                    // through the result's bool conversion.
                    if (actionData.Result)
                    {
                        actionData.ExecuteFinalize();

                        // no need to record in action manager

                        this._dataStorage._dataManager?.DoEvents();
                    }
                }

                if (calcOnDemandDisabled)
                    ce.StopTrackingDirtyCells();
                else if (cellValueChangeAvailable)
                    ws.StopTrackingValueChangedCells();

                // Data-change notification is resumed unless the caller is appending this clear to
                // a larger change.
                if (!appendDataChange)
                    this.ResumeDataChangedNotification(notify);

                return actionData.Result;
            }

            return ActionResult<object>.Failed;
        }

        /// <summary>
        /// Clears the range stored in an ActionData that has already been validated. The result is
        /// set first so that ClearRangeInternal can update it. Finalizers and data manager events
        /// follow.
        /// </summary>
        internal void ClearInternal(ref ActionData actionData, ref AdjustExpressionData adjustData, bool requiresInvalidateUI)
        {
            actionData.Result = new ActionResult<object>(this);
            this.ClearRangeInternal(actionData.Row, actionData.Column, actionData.RowCount, actionData.ColumnCount, actionData.ManipulationOptions, ref actionData, ref adjustData, requiresInvalidateUI, false, false);

            actionData.ExecuteFinalize();
            this._dataStorage._dataManager?.DoEvents();
        }

        /// <summary>
        /// Clears a range, optionally asking action observers first, and returns false only when
        /// they stop it; invalidateCategory is then General. Value-change tracking, when its event
        /// is available, is started here and stopped on both exit paths.
        /// </summary>
        internal bool ClearInternal(int row, int column, int rowCount, int columnCount, BaseManipulationOptions options, ref AdjustExpressionData adjustData, bool requireActionObservers, bool requiresInvalidateUI, out ActionCategory invalidateCategory)
        {
            WorkbookSet ws = this._workbookSet;

            bool cvcAvailable = ws.IsCellValueChangedEventAvailable();
            if (cvcAvailable)
            {
                ws.StartTrackingValueChangedCells();

                // The range is recorded as changed up front when contents are cleared and
                // listeners ask for every change.
                if ((options & BaseManipulationOptions.Contents) != 0 && ws.ShouldNotifiedAllCellValueChanges())
                    ws.TrackCalculatedCell(this, row, column, row + rowCount - 1, column + columnCount - 1);
            }

            ActionData actionData;

            if (requireActionObservers)
            {
                if (IsValidToClear(row, column, rowCount, columnCount, options, out actionData))
                {
                    ClearInternal(ref actionData, ref adjustData, requiresInvalidateUI);
                    invalidateCategory = actionData.Result.Category;
                }
                else
                {
                    invalidateCategory = ActionCategory.General;
                    if (cvcAvailable)
                        ws.StopTrackingValueChangedCells();
                    return false;
                }
            }
            else
            {
                // Without observers the ActionData is built directly, with the same inclusive end
                // coordinates IsValidToClear would compute.
                actionData = this._workbookSet._commandManager.CreateActionData(this, row, column, row + rowCount - 1, column + columnCount - 1, Actions.Worksheet, ActionData.WORKSHEET_ACTION_CLEAR);
                actionData._options = options;
                actionData.Result = new ActionResult<object>(this);

                this.ClearRangeInternal(row, column, rowCount, columnCount, options, ref actionData, ref adjustData, requiresInvalidateUI, false, false);

                // On this path only the shared ExtraDataFinalizer is registered and run, and only
                // when the clear succeeded and that finalizer is set.
                if (actionData.Result && ActionManager.ExtraDataFinalizer != null)
                {
                    actionData.RegisterFinalizer(ActionManager.ExtraDataFinalizer);
                    actionData.ExecuteFinalize();
                }

                invalidateCategory = actionData.Result.Category;
            }

            if (cvcAvailable)
                ws.StopTrackingValueChangedCells();

            return true;
        }

        #endregion
    }
}
