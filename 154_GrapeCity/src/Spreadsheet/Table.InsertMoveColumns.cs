/*
 * Inserts and reorders columns and inserts rows in a worksheet table by shifting worksheet cells
 * with MoveInternal, then bringing the table's own state in line: its TableColumn array, range
 * reference, auto filter, sort, styles, calculated-column formulas, conditional formats and data
 * validations. InsertColumns, MoveColumns and InsertRowsInternal follow one pattern: validate,
 * start dirty-cell or value-changed tracking, set _processingAction and save _oldRangeRef, shift
 * cells, update table state, notify data and UI, then reset the processing flags and stop
 * tracking. MoveColumnsInternal rewrites formulas and reorders the column array after MoveColumns
 * has moved the cells. CalculateInsertingRowCount decides how many rows below a table really need
 * shifting, and SyncFittedConditionalObjects resizes conditional objects that span the old table
 * range.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Extensions;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.Spreadsheet.Storages;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ExprFlags = GrapeCity.CalcEngine.ExpressionFlags;

namespace GrapeCity.Spreadsheet
{
    public partial class Table : ITable, ITableRows, ITableColumns, IStructuredObject, IEquatable<IStructuredObject>, IEquatable<Table>, IComparable<Table>, IAutoFilterOwner, ISortOwner, ISlicers
    {
        /// <summary>
        /// Inserts count columns before the table-relative position index by pushing the cells to
        /// their right further right within the table's rows, then widens the table. Example: for a
        /// table over columns 2..5 with index 1 and count 2, cells from column 3 to the sheet end
        /// move right by 2 and Column2 becomes 7. index may equal ColumnCount to append after the
        /// last column.
        /// </summary>
        internal ActionResult<Table> InsertColumns(int index, int count, ref AdjustExpressionData adjustData)
        {
            // An out-of-range index or a non-positive count skips all work and returns Failed.
            if (index >= 0 && count > 0 && index <= _rangeRef.ColumnCount)
            {
                // perform a quick check

                Worksheet worksheet = this.worksheet;
                int row = _rangeRef.Row;
                int row2 = _rangeRef.Row2;
                int lastUnMovableColumnIndex = worksheet.LastTableUnMovableColumnIndex(row, row2);
                int worksheetColumnCount = worksheet.ColumnCount;

                // Fails when the shifted block would run past the sheet. With 100 columns and
                // count 2, a table ending at column 98 (or an unmovable column at 98) fails
                // because 98 >= 98, while 97 passes.
                if (Math.Max(lastUnMovableColumnIndex, _rangeRef.Column2) >= worksheetColumnCount - count)
                {
                    return ActionResult<Table>.Failed;
                }

                WorkbookSet workbook = workbookSet;
                CalculationEngine calculationEngine = workbook._calcEngine;
                // Only one tracking mode is started, and the same branch choice is repeated to
                // stop it on every exit path below.
                bool isCalculationOnDemandDisabled = calculationEngine.IsCalculationOnDemandDisabled();
                bool isValueChanged = workbook.IsCellValueChangedEventAvailable();
                if (isCalculationOnDemandDisabled)
                    calculationEngine.StartTrackingDirtyCells();
                else if (isValueChanged)
                    workbook.StartTrackingValueChangedCells();

                int insertColumnsStartColumnIndex = _rangeRef.Column + index;
                int column2 = _rangeRef.Column2;

                // The action covers the table's rows from its last column to the sheet's last
                // column, which is the area the shift disturbs, so other handlers can veto the
                // insertion.
                ActionData actionData = workbookSet._commandManager.CreateActionData(worksheet, _rangeRef.Row, _rangeRef.Column2, _rangeRef.Row2, worksheetColumnCount - 1, Actions.Table, ActionData.TABLE_ACTION_INSERT_COLUMN, this);
                actionData.ProcessingTable = this;
                actionData.TranslatedColumns = count;
                // When processing is vetoed, the tracking started above is stopped before the
                // handler's failure details are returned.
                if (worksheet._actionManager.ShouldStopProcessing(ref actionData))
                {
                    if (isCalculationOnDemandDisabled)
                        calculationEngine.StopTrackingDirtyCells();
                    else if (isValueChanged)
                        workbook.StopTrackingValueChangedCells();
                    return new ActionResult<Table>(actionData.Result.Details, actionData.Result.ExceptionType);
                }

                // Both are set before the cell move. The action kind is reset to None on either
                // outcome, and _oldRangeRef keeps the pre-insert range for the edge tests below.
                _processingAction = StructuredObjectAction.InsertColumns;
                _oldRangeRef = _rangeRef;

                ActionResult<Table> result = new ActionResult<Table>(this);
                // The moved block starts at the insert point, and its width is chosen so that it
                // ends on the sheet's last column once shifted right by count.
                if (worksheet.MoveInternal(row, insertColumnsStartColumnIndex, row, insertColumnsStartColumnIndex + count, _rangeRef.RowCount, worksheetColumnCount - insertColumnsStartColumnIndex - count, BaseManipulationOptions.All, ref result, ref adjustData, true, false))
                {
                    _processingAction = StructuredObjectAction.None;

                    // The table is removed from the action manager under its old range and
                    // re-added under the widened one after the column array, Column2 and auto
                    // filter are updated.
                    worksheet._actionManager.RemoveRange(ref _rangeRef, this);
                    InsertColumnsInternal(index, count);
                    // Column2 is widened only after InsertColumnsInternal, so that call still sees
                    // the pre-insert range.
                    _rangeRef.Column2 += count;

                    AutoFilter autoFilter = _autoFilter;
                    if (autoFilter != null)
                    {
                        autoFilter.InsertColumns(index, count);
                        UpdateAutoFilterRangeRef();
                    }

                    // Applies the table's automatic styles to just the new table-relative columns,
                    // index through index+count-1.
                    SetAutomatedStyles(index, index + count - 1);

                    worksheet._actionManager.AddRange(ref _rangeRef, new ActionNode(this));

                    // _isChangingStructuredObject is raised for the notification and
                    // conditional-object updates and then restored to its saved value, so an
                    // enclosing structure change keeps its own state.
                    bool isChangingStructuredObject = calculationEngine._isChangingStructuredObject;
                    calculationEngine._isChangingStructuredObject = true;

                    // Everything from the insert point to the sheet's last column moved, so that
                    // whole span is reported as changed.
                    worksheet.NotifyDataChanged(row, insertColumnsStartColumnIndex, row2, worksheetColumnCount - 1, true, ActionCategory.Data, false);

                    bool isTop = index == 0;
                    // isLeft is true when the insertion is at either edge of the old table (before
                    // its first column or after its last), and isTop tells which edge. Only then
                    // are objects fitted to the table resized, while ExtendConditionalObjects runs
                    // for any position.
                    bool isLeft = isTop || index == _oldRangeRef.ColumnCount;

                    if (worksheet._formatConditions is FormatConditions formatConditions && formatConditions._objLength != 0)
                    {
                        if (isLeft)
                            SyncFittedConditionalObjects(formatConditions, false, isTop, count);
                        ExtendConditionalObjects(formatConditions, false, insertColumnsStartColumnIndex, count);
                    }

                    if (worksheet._dataValidations is DataValidations dataValidations && dataValidations._objLength != 0)
                    {
                        if (isLeft)
                            SyncFittedConditionalObjects(dataValidations, false, isTop, count);
                        ExtendConditionalObjects(dataValidations, false, insertColumnsStartColumnIndex, count);
                    }

                    calculationEngine._isChangingStructuredObject = isChangingStructuredObject;

                    if (workbookSet._isUIManagerAttached)
                    {   // refresh screen image only, no data changing notification
                        // Invalidates from the lesser of the old last column and the insert point
                        // up to the old last column plus count, which covers the widened table.
                        workbookSet._uiManager.Invalidate(worksheet, row, Math.Min(column2, insertColumnsStartColumnIndex), row2, column2 + count, ActionCategory.Table | result.Category, this);
                    }

                    result = new ActionResult<Table>(this);
                }
                else
                   _processingAction = StructuredObjectAction.None;

                // Tracking stops here whether or not the move succeeded.
                if (isCalculationOnDemandDisabled)
                    calculationEngine.StopTrackingDirtyCells();
                else if (isValueChanged)
                    workbook.StopTrackingValueChangedCells();

                // Pivot caches are told about the table range even when the cell move failed.
                this.worksheet.Workbook.PivotCaches.OnChangeTableRange(this);
                return result;
            }
            return ActionResult<Table>.Failed;
        }

        /// <summary>
        /// The explicit interface form reduces the result to its Success flag.
        /// </summary>
        bool ITableColumns.Move(int a, int b, int c) => MoveColumns(a, b, c).Success;

        public ActionResult<Table> MoveColumns(int index, int toIndex, int count)
        {
            AdjustExpressionData adjustData = new AdjustExpressionData();// use default dummy data
            return MoveColumns(index, toIndex, count, ref adjustData);
        }

        /// <summary>
        /// Moves count table columns starting at index so that they land before position toIndex in
        /// the original numbering, with toIndex in 0..ColumnCount. The cells move in three
        /// MoveInternal steps: open a gap of count columns at the target, move the block into the
        /// gap, then close the hole it left. MoveColumnsInternal then updates formulas and the
        /// column array.
        /// </summary>
        internal ActionResult<Table> MoveColumns(int index, int toIndex, int count, ref AdjustExpressionData adjustData)
        {
            // Rejects a filtered table, bad ranges, and any toIndex from index through
            // index+count, which would leave the columns where they are. For example, index 1 with
            // count 2 rejects toIndex 1, 2 and 3.
            if ((_autoFilter != null && _autoFilter.FilterMode) || count <= 0 || index < 0 || index >= _rangeRef.ColumnCount || index + count > _rangeRef.ColumnCount || toIndex < 0 ||
                toIndex > _rangeRef.ColumnCount ||
                ((toIndex >= index) && (index + count >= toIndex)))
            {
                // Filter mode is the only rejection that carries a localized message; the others
                // return the plain Failed result.
                if(_autoFilter != null && _autoFilter.FilterMode)
                {
                    return new ActionResult<Table>(Localizer.Exceptions.GetLocalizedText("Filter.MoveCellsInFilteredRange"));
                }
                return ActionResult<Table>.Failed;
            }

            ActionCategory category = ActionCategory.General;

            // perform a quick check
            Worksheet worksheet = this.worksheet;
            int row = _rangeRef.Row;
            int row2 = _rangeRef.Row2;
            int lastUnMovableColumnIndex = worksheet.LastTableUnMovableColumnIndex(row, row2);
            int worksheetColumnCount = worksheet.ColumnCount;

            // Returns a localized message when the last unmovable column lies within the rightmost
            // count columns, which the temporary gap would need.
            if (lastUnMovableColumnIndex >= worksheetColumnCount - count
                && (lastUnMovableColumnIndex >= worksheetColumnCount - count || _rangeRef.Column2 + count > worksheet.ColumnCount - 1))
            {
                return new ActionResult<Table>(this, Localizer.Exceptions.GetLocalizedText("Table.MoveOverWorksheetSize"), ActionCategory.Table);
            }


            WorkbookSet workbook = workbookSet;
            CalculationEngine calculationEngine = workbook._calcEngine;
            bool isCalculationOnDemandDisabled = calculationEngine.IsCalculationOnDemandDisabled();
            bool isValueChanged = workbook.IsCellValueChangedEventAvailable();
            if (isCalculationOnDemandDisabled)
                calculationEngine.StartTrackingDirtyCells();
            else if (isValueChanged)
                workbook.StartTrackingValueChangedCells();

            int sourceColumn = _rangeRef.Column + index;
            int targetColumn = _rangeRef.Column + toIndex;

            _processingAction = StructuredObjectAction.MoveColumns;
            _oldRangeRef = _rangeRef;

            int sourceRowCount = _rangeRef.RowCount;

            // firstEnd first marks the column where cells from the target land when the gap opens;
            // it is reused below for other block ends.
            int firstEnd = targetColumn + count;
            ActionResult<Table> result = new ActionResult<Table>(this);

            // Sort conditions follow the moved columns. Removing count columns at index shifts
            // later positions left, so a rightward target becomes toIndex - count; for example,
            // index 1, count 2 and toIndex 5 reinserts at 3.
            if (Sort != null && Sort.Count > 0)
            {
                Sort.RemoveColumns(index, count);
                Sort.InsertColumn(index < toIndex ? toIndex - count : toIndex, count);

                category |= ActionCategory.AutoFilter;
            }

            // Processing of untouched expression ranges stays suspended over all three cell moves
            // and is resumed with the saved state in both branches.
            bool isProcessUmtouchedExprRgs = calculationEngine.SuspendProcessingUntouchedExpressionRanges();
            // Step one shifts cells from the target column right by count, up to the sheet end,
            // opening an empty gap at the target.
            if (worksheet.MoveInternal(row, targetColumn, row, firstEnd, sourceRowCount, worksheetColumnCount - firstEnd, BaseManipulationOptions.All, ref result, ref adjustData, true, false))
            {
                // Rightward example with the table at column 0, index 1, count 2 and toIndex 5:
                // the gap opens at 5-6 and columns 1-2 move into it. Columns from 3 then shift
                // left by 2, leaving old columns 3-4 at 1-2 and the block at 3-4.
                if (index < toIndex)
                {
                    // AllowResizeWithoutIntersecting is set only around the move of the block into
                    // the gap.
                    AllowResizeWithoutIntersecting = true;
                    worksheet.MoveInternal(row, sourceColumn, row, targetColumn, sourceRowCount, count, BaseManipulationOptions.All, ref result, ref adjustData, true, false);
                    AllowResizeWithoutIntersecting = false;

                    firstEnd = sourceColumn + count;
                    // Step three closes the hole left at the source by moving everything after it
                    // left by count.
                    worksheet.MoveInternal(row, firstEnd, row, sourceColumn, sourceRowCount, worksheetColumnCount - firstEnd, BaseManipulationOptions.All, ref result, ref adjustData, true, false);

                    // In the example targetColumn becomes 4, so sourceColumn..targetColumn (1..4)
                    // is the changed span reported below.
                    targetColumn--;
                }
                else
                {
                    // Leftward example with index 4, count 2 and toIndex 1: once the gap opens at
                    // 1-2, the source block sits at 6-7, which is where firstEnd now points.
                    firstEnd = sourceColumn + count;
                    AllowResizeWithoutIntersecting = true;
                    // Step two moves the shifted block at firstEnd into the gap at the target.
                    worksheet.MoveInternal(row, firstEnd, row, targetColumn, sourceRowCount, count, BaseManipulationOptions.All, ref result, ref adjustData, true, false);
                    AllowResizeWithoutIntersecting = false;
                    // Step three closes the hole at firstEnd by pulling the rest of the sheet left
                    // by count.
                    worksheet.MoveInternal(row, firstEnd + count, row, firstEnd, sourceRowCount, worksheetColumnCount - firstEnd - count, BaseManipulationOptions.All, ref result, ref adjustData, true, false);

                    // lastUnMovableColumnIndex is no longer needed and serves as a temporary that
                    // turns the pair into the changed span, 1..5 in the example.
                    lastUnMovableColumnIndex = targetColumn;
                    targetColumn = sourceColumn + count - 1;
                    sourceColumn = lastUnMovableColumnIndex;
                }

                calculationEngine.ResumeProcessingUntouchedExpressionRanges(isProcessUmtouchedExprRgs, false, false, false);
                _processingAction = StructuredObjectAction.None;
                // The cells are already in place. This call adjusts calculated-column formulas and
                // reorders the TableColumn array and the bound data.
                MoveColumnsInternal(index, toIndex, count, ref adjustData);
                category |= ActionCategory.Table;

                bool isChangingStructuredObject = calculationEngine._isChangingStructuredObject;
                calculationEngine._isChangingStructuredObject = true;
                worksheet.NotifyDataChanged(row, sourceColumn, row2, targetColumn, true, ActionCategory.Data);
                calculationEngine._isChangingStructuredObject = isChangingStructuredObject;

                if (workbookSet._isUIManagerAttached)
                {   // refresh screen image only, no data changing notification
                    UIManager uiManager = workbookSet._uiManager;
                    uiManager.ResumeDataChanged(false, true, false);
                    // Invalidates the union of the source block and the target block, computed in
                    // table positions offset by the table's first column.
                    uiManager.Invalidate(worksheet, row, Math.Min(_rangeRef.Column + index, _rangeRef.Column + toIndex), row2, Math.Max(_rangeRef.Column + index + count, _rangeRef.Column + toIndex + count), category, this);
                }

                result = new ActionResult<Table>(this);
            }
            else
            {
                calculationEngine.ResumeProcessingUntouchedExpressionRanges(isProcessUmtouchedExprRgs, false, false, false);
                _processingAction = StructuredObjectAction.None;
            }

            if (isCalculationOnDemandDisabled)
                calculationEngine.StopTrackingDirtyCells();
            else if (isValueChanged)
                workbook.StopTrackingValueChangedCells();

            return result;
        }

        /// <summary>
        /// Renames the table columns covering worksheet columns column1..column2 and writes each
        /// name into the table's first row. Their old names are freed from _columnNamesToIDs first.
        /// The first column then takes "0" if it is free, and the rest take "0" followed by the
        /// smallest number from 2 that is not in use. Example: three columns with no clashes become
        /// "0", "02" and "03".
        /// </summary>
        internal void AutoGenerateTableColumnsFromFormula(int column1, int column2)
        {
            int firstCol = _rangeRef.Column;
            int insertCol1 = column1 - firstCol;
            Dictionary<string, uint> head = _columnNamesToIDs;
            TableColumn[] tableColumns = _tableColumns;

            int i;
            // Freeing these columns' old names first allows a generated name to equal one of them.
            for (int j = insertCol1, n = column2 - firstCol; j <= n; j++)
                head.Remove(tableColumns[j]._name);

            int row = _rangeRef.Row;
            if (!head.ContainsKey("0"))
            {
                tableColumns[insertCol1]._name = "0";
                worksheet._dataStorage.GetColumn(column1).SetValue(row, "0");
                head.Add("0", tableColumns[insertCol1]._id);
                column1++;
                insertCol1++;
            }

            int index = 2;
            for (i = column1; i <= column2; i++)
            {
                string s;
                // index is not advanced after a name is used; adding the name to head makes the
                // next pass skip it.
                while (head.ContainsKey(s = ("0" + index.ToString(SpreadsheetHelper.InvariantCultureInfo))))
                    index++;

                tableColumns[insertCol1]._name = s;
                worksheet._dataStorage.GetColumn(i).SetValue(row, s);
                head.Add(s, tableColumns[insertCol1]._id);
                insertCol1++;
            }
        }

        /// <summary>
        /// Updates table state after MoveColumns has moved the cells. It first rewrites the
        /// formulas of calculated columns that refer to tables, for the moved block and then for
        /// the columns it displaced. It then reorders _tableColumns the same way and forwards the
        /// move to the data manager. index, toIndex and count mean the same as in MoveColumns.
        /// </summary>
        internal void MoveColumnsInternal(int index, int toIndex, int count, ref AdjustExpressionData adjustData)
        {
            TableColumn[] tableColumns = _tableColumns;
            int distance = index - toIndex;
            int firstCol = _rangeRef.Column;
            Workbook workbook = worksheet._workbook;
            adjustData.SetParser(workbook._formulaEngine, workbookSet._calcEngine._evaluationContext);
            adjustData.ChangingSource = adjustData.CellSource = worksheet;
            adjustData.ContextSource = worksheet;
            // Row and ToRow are the table's first row, and ContextRow below is the first row after
            // the header rows.
            adjustData.Row = adjustData.ToRow = adjustData.ToRow = _rangeRef.Row;
            adjustData.RowCount = _rangeRef.RowCount;
            // The first adjustment describes the moved block going from index to toIndex, in
            // worksheet columns.
            adjustData.Column = index + firstCol;
            adjustData.ToColumn = toIndex + firstCol;
            adjustData.ColumnCount = count;
            adjustData.values = true;
            adjustData.Type = AdjustType.TableColumnToIndex;
            adjustData.ContextRow = adjustData.Row + _headerRowCount;

            for (int i = index, iLen = index + count; i < iLen; i++)
            {
                Expression expression = tableColumns[i]._expression;
                // Only expressions flagged as referencing a table or a calculated column are
                // adjusted, and ContextColumn is each column's position before the reorder.
                if (expression != null && (expression._exprFlags & (ExprFlags.TableReference | ExprFlags.TableCalculatedColumnReference)) != 0)
                {
                    adjustData.ContextColumn = i + firstCol;
                    // Forward-referencing expressions are first mapped from IDs to table objects
                    // and stored through SetExpression; the others are replaced in the field
                    // directly.
                    if ((expression._exprFlags & ExprFlags.TableCalculatedColumnSpForwardReference) != 0)
                    {
                        expression = CalculationEngine.MapIdToTableObject(expression, workbook);
                        tableColumns[i].SetExpression(expression.Move(ref adjustData));
                    }
                    else
                        tableColumns[i]._expression = expression.Move(ref adjustData);
                }
            }

            // The columns the block passes over are then adjusted as a block moving the other way
            // by count.
            if (index < toIndex)
            {
                // Moving right, the columns between the block's end and toIndex shift left by
                // count. With the table at column 0, index 1, count 2 and toIndex 5, columns 3..4
                // move to 1.
                adjustData.Column = (adjustData.ToColumn = index + firstCol) + count;
                adjustData.ColumnCount = toIndex - (index + count);

                for (int i = index + count, iLen = toIndex; i < iLen; i++)
                {
                    Expression expression = tableColumns[i]._expression;
                    if (expression != null && (expression._exprFlags & (ExprFlags.TableReference | ExprFlags.TableCalculatedColumnReference)) != 0)
                    {
                        adjustData.ContextColumn = i + firstCol;
                        if ((expression._exprFlags & ExprFlags.TableCalculatedColumnSpForwardReference) != 0)
                        {
                            expression = CalculationEngine.MapIdToTableObject(expression, workbook);
                            tableColumns[i].SetExpression(expression.Move(ref adjustData));
                        }
                        else
                            tableColumns[i]._expression = expression.Move(ref adjustData);
                    }
                }
            }
            else
            {
                // Moving left, columns toIndex..index-1 shift right by count. With index 4, count
                // 2 and toIndex 1, columns 1..3 move to 3.
                adjustData.Column = toIndex + firstCol;
                adjustData.ToColumn = adjustData.Column + count;
                adjustData.ColumnCount = index - toIndex;

                for (int i = toIndex, iLen = index; i < iLen; i++)
                {
                    Expression expression = tableColumns[i]._expression;
                    if (expression != null && (expression._exprFlags & (ExprFlags.TableReference | ExprFlags.TableCalculatedColumnReference)) != 0)
                    {
                        adjustData.ContextColumn = i + firstCol;
                        if ((expression._exprFlags & ExprFlags.TableCalculatedColumnSpForwardReference) != 0)
                        {
                            expression = CalculationEngine.MapIdToTableObject(expression, workbook);
                            tableColumns[i].SetExpression(expression.Move(ref adjustData));
                        }
                        else
                            tableColumns[i]._expression = expression.Move(ref adjustData);
                    }
                }
            }

            // The block is saved before the overlapping copy overwrites it; Array.Copy handles
            // overlapping source and destination within the same array correctly.
            TableColumn[] oldColumns = new TableColumn[count];
            Array.Copy(tableColumns, index, oldColumns, 0, count);

            if (index < toIndex)
            {
                int firstPart = index + count;
                // Example with columns A B C D E F, index 1, count 2 and toIndex 5: D E move to
                // 1..2 and B C are placed at 3..4, giving A D E B C F.
                Array.Copy(tableColumns, firstPart, tableColumns, index, toIndex - firstPart);
                Array.Copy(oldColumns, 0, tableColumns, toIndex - count, count);
            }
            else
            {
                int firstPart = index - toIndex;
                // index + count - firstPart equals toIndex + count, so columns toIndex..index-1
                // move right by count before the saved block fills toIndex.
                Array.Copy(tableColumns, toIndex, tableColumns, index + count - firstPart, firstPart);
                Array.Copy(oldColumns, 0, tableColumns, toIndex, count);
            }

            _dataManager?.MoveColumns(index, toIndex, count);
        }

        /// <summary>
        /// The public entry point always pushes count rows of cells down, reusing no empty rows
        /// below, and refreshes the UI.
        /// </summary>
        public ActionResult<Table> InsertRows(int index, int count)
        {
            AdjustExpressionData adjustData = new AdjustExpressionData();
            return InsertRowsInternal(index, count, true, ref adjustData, true);
        }

        /// <summary>
        /// Inserts count data rows before the data-relative position index, which may equal the
        /// data row count to append. When alwaysInsert is false, CalculateInsertingRowCount lets
        /// empty rows below the table be absorbed, so only count1 rows of cells are pushed down.
        /// When nothing must move, the table grows into the empty rows and its expressions are
        /// adjusted directly. If the table update fails after cells moved, the move is reversed.
        /// </summary>
        internal ActionResult<Table> InsertRowsInternal(int index, int count, bool alwaysInsert, ref AdjustExpressionData adjustData, bool notifyUI)
        {
            // A filtered table accepts rows only when they are appended at the end of its data.
            if (index >= 0 && count > 0 && (index == DataRowCount || _autoFilter == null || !_autoFilter.FilterMode))
            {
                // index may not exceed the number of data rows, which excludes header and totals
                // rows.
                if (index > _rangeRef.RowCount - _totalsRowCount - _headerRowCount)
                    return ActionResult<Table>.Failed;

                // perform a quick check
                Worksheet worksheet = this.worksheet;
                int column = _rangeRef.Column;
                int column2 = _rangeRef.Column2;
                int lastUnMovableColumnIndex = worksheet.LastNonEmptyRowIndex(column, column2);
                int worksheetRowCount = worksheet.RowCount;

                ActionResult<Table> result = new ActionResult<Table>(this);

                // count1 is the number of rows of cells to push down below the table; a negative
                // value is an error code.
                int count1 = CalculateInsertingRowCount(alwaysInsert, this.worksheet, _rangeRef.Row2 + 1, _rangeRef.Column, _rangeRef.Column2, count, ShowTotals);
                if (count1 < 0)
                {   // return negative values individual for next 'Fail' error in failed calls of caller methods
                    result = ActionResult<Table>.Fail(this, GetErrorText(count1));
                    return result;
                }
                // Fails when the last non-empty row in the table's columns, or the table's last
                // row, would be pushed past the sheet's last row.
                if (Math.Max(lastUnMovableColumnIndex, _rangeRef.Row2) >= worksheetRowCount - count1)
                    return ActionResult<Table>.Failed;

                bool isCalculationOnDemandDisabledSuspended = false;
                bool isProcessUmtouchedExprRgs = false;

                WorkbookSet workbook = workbookSet;
                CalculationEngine calculationEngine = workbook._calcEngine;
                bool isCalculationOnDemandDisabled = calculationEngine.IsCalculationOnDemandDisabled();
                bool isValueChanged = workbook.IsCellValueChangedEventAvailable();
                if (isCalculationOnDemandDisabled)
                    calculationEngine.StartTrackingDirtyCells();
                else if (isValueChanged)
                    workbook.StartTrackingValueChangedCells();

                int startingRow = DataRow + index;
                int row2 = _rangeRef.Row2;
                _processingAction = StructuredObjectAction.InsertRows;
                _oldRangeRef = _rangeRef;
                // AllowResizeWithoutIntersecting stays set through the cell move and is cleared
                // once that move succeeds or the insertion is abandoned.
                AllowResizeWithoutIntersecting = true;
                bool showTotals = ShowTotals;
                bool completed = false;

                // The action covers the table's columns from its last row to the sheet's last row.
                ActionData actionData = workbookSet._commandManager.CreateActionData(worksheet, _rangeRef.Row2, _rangeRef.Column, worksheetRowCount - 1, _rangeRef.Column2, Actions.Table, ActionData.TABLE_ACTION_INSERT_ROW, this);
                actionData.ProcessingTable = this;
                actionData.TranslatedRows = count;

                // ShouldStopProcessing() might fire a CommandConflict event. After moving cells, a DataChanged event is fired, so the CommandConflict event is prevented from firing here.
                bool ignoreFireEvents = actionData._ignoreFireEvents;
                actionData._ignoreFireEvents = count1 != 0;
                if (worksheet._actionManager.ShouldStopProcessing(ref actionData))
                {
                    result = new ActionResult<Table>(actionData.Result.Details, actionData.Result.ExceptionType);
                }
                else
                {
                    // The saved _ignoreFireEvents value is put back only when processing
                    // continues.
                    actionData._ignoreFireEvents = ignoreFireEvents;

                    bool isChangingStructuredObject = calculationEngine._isChangingStructuredObject;
                    calculationEngine._isChangingStructuredObject = true;
                    // Suspension is recorded so that the resume further down happens only when
                    // suspension was started, whatever the outcome.
                    isProcessUmtouchedExprRgs = calculationEngine.SuspendProcessingUntouchedExpressionRanges();
                    isCalculationOnDemandDisabledSuspended = true;
                    // count1 == 0 means the empty rows below are enough and no cells move.
                    // Otherwise cells from startingRow down are shifted by count1 rows within the
                    // table's columns.
                    if ((count1 == 0) || worksheet.MoveInternal(startingRow, column, startingRow + count1, column, worksheetRowCount - startingRow - count1, _rangeRef.ColumnCount, BaseManipulationOptions.All, ref result, ref adjustData, true, false))
                    {
                        AllowResizeWithoutIntersecting = false;
                        if (InsertRowsUpdateOnly(startingRow, count, true, ref adjustData))
                        {
                            // When no cells moved, the totals row formulas and the expressions
                            // referring to the old range are updated here. The adjust type depends
                            // on whether totals were shown before the insert.
                            if (count1 == 0)
                            {
                                if (_totalsRowCount == 0 && _tableColumns.Length != 0)
                                {
                                    Reference ref2 = _rangeRef;
                                    ReplaceTotalRowFormulas(worksheet, ref _oldRangeRef, ref ref2);
                                }

                                AdjustExpressionsForRange(ref adjustData, ref _oldRangeRef, StructuredObjectAction.None, showTotals ? AdjustType.TableRowToIndex : AdjustType.TableTotalRowToIndex);
                            }

                            // Cell styles are spread over the new rows only when cells were
                            // shifted and the insertion is not at sheet row 0.
                            if (startingRow != 0 && count1 > 0)
                            {
                                worksheet._styleStorage.ExpandCellStylesVertical(column, column2, startingRow, count);
                            }

                            // isTop marks an insertion at an edge of the old range: index 0, or
                            // index equal to the old row count minus one. index == 0 selects the
                            // top edge for SyncFittedConditionalObjects.
                            bool isTop = index == 0 || index == _oldRangeRef.RowCount - 1;
                            if (worksheet._formatConditions is FormatConditions formatConditions && formatConditions._objLength != 0)
                            {
                                if (isTop)
                                    SyncFittedConditionalObjects(formatConditions, true, index == 0, count);
                                ExtendConditionalObjects(formatConditions, true, startingRow, count);
                            }

                            if (worksheet._dataValidations is DataValidations dataValidations && worksheet._dataValidations._objLength != 0)
                            {
                                if (isTop)
                                    SyncFittedConditionalObjects(dataValidations, true, index == 0, count);
                                ExtendConditionalObjects(dataValidations, true, startingRow, count);
                            }

                            calculationEngine._isChangingStructuredObject = isChangingStructuredObject;

                            // Slicer caches are told that the item count changed over the whole
                            // range.
                            NotifySlicerCacheChanged(0, int.MaxValue, Slicers.SlicerCache.ChangeReasons.ItemCount, null, notifyUI);

                            worksheet.NotifyDataChanged(startingRow, column, worksheetRowCount - 1, column2, true, ActionCategory.Data, false);

                            if (workbookSet._isUIManagerAttached)
                            {   // refresh screen image only, no data changing notification
                                workbookSet._uiManager.Invalidate(worksheet, Math.Min(startingRow, row2), column, row2 + count, column2, ActionCategory.Table | result.Category, this);
                            }

                            result = new ActionResult<Table>(this);
                            completed = true;
                        }
                        else
                        {
                            // When cells had been shifted, they are moved back up by count1, bound
                            // data is refreshed and the result becomes Failed.
                            if (count1 != 0)
                            {
                                worksheet.MoveInternal(startingRow + count1, column, startingRow, column, worksheetRowCount - startingRow - count1, _rangeRef.ColumnCount, BaseManipulationOptions.All, ref result, ref adjustData, true, false);
                                _dataManager?.RefreshBindingData(false);
                                result = ActionResult<Table>.Failed;
                            }
                        }
                    }

                    if (!completed)
                        calculationEngine._isChangingStructuredObject = isChangingStructuredObject;
                }

                // Every path that did not complete clears the resize permission and the processing
                // action here.
                if (!completed)
                {
                    AllowResizeWithoutIntersecting = false;
                    _processingAction = StructuredObjectAction.None;
                }

                this.worksheet.Workbook.PivotCaches.OnChangeTableRange(this);
                if (isCalculationOnDemandDisabledSuspended)
                {
                    calculationEngine.ResumeProcessingUntouchedExpressionRanges(isProcessUmtouchedExprRgs, true, true);
                }

                if (isCalculationOnDemandDisabled)
                    calculationEngine.StopTrackingDirtyCells();
                else if (isValueChanged)
                    workbook.StopTrackingValueChangedCells();
                return result;
            }
            return ActionResult<Table>.Failed;
        }

        /// <summary>
        /// Returns how many rows of cells below a table must be pushed down to give count new rows
        /// starting at firstRow in columns column..column2. It returns a negative code instead when
        /// the insertion is blocked: -1 for a table, -2 for a merged cell, -3 for an auto filter.
        /// With alwaysInsert every row is pushed. Otherwise leading empty rows below firstRow are
        /// reused, up to the first row where a table, merged cell, filter, format condition or data
        /// validation starts.
        /// </summary>
        internal static int CalculateInsertingRowCount(bool alwaysInsert, Worksheet worksheet, int firstRow, int column, int column2, int count, bool topTableShowingTotal = false)
        {
            WorksheetDataStorage dataStorage = worksheet._dataStorage;
            int count1;
            int row;

            if (alwaysInsert)
                count1 = count;
            else
            {
                // Finds the run of rows from firstRow, at most count long, that are empty across
                // the columns, and lastRow becomes its final row. Example: count 5 with rows
                // firstRow..firstRow+2 empty gives lastRow = firstRow+2.
                int lastRow = firstRow + count - 1, greaterRow;
                for (greaterRow = firstRow; greaterRow <= lastRow && dataStorage.IsEmpty(greaterRow, column, column2); greaterRow++)
                    ;
                lastRow = greaterRow - 1;

                if (lastRow < firstRow)
                {
                    count1 = count;
                }
                else
                {
                    // A table in the empty run that lies within the columns shortens the run to
                    // the row just above it; a table reaching outside the columns fails with -1.
                    Table[] tables = worksheet.Tables.Query(firstRow, column, lastRow, column2, true);
                    for (int i = 0, iLen = tables.Length; lastRow >= firstRow && i < iLen; i++)
                    {
                        if (column <= tables[i]._rangeRef.Column && column2 >= tables[i]._rangeRef.Column2)
                            lastRow = tables[i]._rangeRef.Row - 1;
                        else
                            return -1;
                    }

                    if (lastRow >= firstRow && worksheet._layoutManager.IsMergedCellAvailable())
                    {
                        MergedCellStorage mergedCells = worksheet._layoutManager.MergedCells;
                        Reference[] foundRef = null;
                        int foundLen = 0;
                        mergedCells.FindInternal(firstRow, column, lastRow, column2, ref foundRef, ref foundLen);
                        for (int i = 0; i < foundLen; i++)
                        {
                            if (column <= foundRef[i].Column && column2 >= foundRef[i].Column2)
                                lastRow = foundRef[i].Row - 1;
                            else
                                return -2;
                        }
                    }

                    if (lastRow >= firstRow && worksheet.AutoFilter != null)
                    {
                        AutoFilter autoFilter = worksheet.AutoFilter;
                        Reference rangeRef = autoFilter._rangeRef;
                        // An auto filter whose first row lies inside the run and overlaps the
                        // columns shortens the run if it fits within the columns; otherwise the
                        // method fails with -3.
                        if (rangeRef.Column2 >= column && rangeRef.Column <= column2 && rangeRef.Row >= firstRow && lastRow >= rangeRef.Row)
                        {
                            if (column <= rangeRef.Column && column2 >= rangeRef.Column2)
                                lastRow = rangeRef.Row - 1;
                            else
                                return -3;
                        }
                    }

                    // Format conditions and data validations that begin within the run shorten it
                    // to the row above their top.
                    if (lastRow >= firstRow && worksheet.FormatConditions.Count > 0)
                    {
                        RTree<long> tree = worksheet.FormatConditions._rTree;
                        RTree<long>.RTreeNode[] nodes0 = tree._nodes;
                        int[] foundIndexes = tree.QueryIndexes(column, firstRow, column2, lastRow, out var foundCount);
                        if (foundCount > 0)
                        {
                            for (int i = 0; i < foundCount; i++)
                            {
                                RTree<long>.RTreeNode node = nodes0[foundIndexes[i]];
                                if (lastRow > node.Top - 1)
                                    lastRow = node.Top - 1;
                            }
                        }
                    }

                    if (lastRow >= firstRow && worksheet.DataValidations.Count > 0)
                    {
                        RTree<long> tree = worksheet.DataValidations._rTree;
                        RTree<long>.RTreeNode[] nodes0 = tree._nodes;
                        int[] foundIndexes = tree.QueryIndexes(column, firstRow, column2, lastRow, out var foundCount);
                        if (foundCount > 0)
                        {
                            for (int i = 0; i < foundCount; i++)
                            {
                                RTree<long>.RTreeNode node = nodes0[foundIndexes[i]];
                                if (lastRow > node.Top - 1)
                                    lastRow = node.Top - 1;
                            }
                        }
                    }

                    if (lastRow < firstRow)
                    {
                        count1 = count;
                    }
                    else
                    {
                        // Rows reused from the run are subtracted: a usable run of 3 rows with
                        // count 5 leaves count1 = 2.
                        row = lastRow - firstRow + 1;
                        count1 = count - row;
                    }
                }
            }

            // When rows will be shifted, or the table above shows totals, everything from firstRow
            // to the sheet bottom must be movable as whole columns. The bitwise | evaluates both
            // operands but gives the same result as ||.
            if (count1 > 0 | topTableShowingTotal)
            {
                row = worksheet.RowCount - 1;
                Table[] tables = worksheet.Tables.Query(firstRow, column, row, column2, true);
                for (int i = 0, iLen = tables.Length; row >= firstRow && i < iLen; i++)
                {
                    // Fails with -1 on a table that reaches outside the columns or is in filter
                    // mode.
                    if (tables[i]._rangeRef.Column < column || tables[i]._rangeRef.Column2 > column2 || (tables[i].AutoFilter != null) && tables[i].AutoFilter.FilterMode)
                        return -1;
                }

                if (worksheet._layoutManager.IsMergedCellAvailable())
                {
                    MergedCellStorage mergedCells = worksheet._layoutManager.MergedCells;
                    Reference[] foundRef = null;
                    int foundLen = 0;
                    mergedCells.FindInternal(firstRow, column, row, column2, ref foundRef, ref foundLen);
                    for (int i = 0; i < foundLen; i++)
                    {
                        // Fails with -2 on a merged cell that reaches outside the columns.
                        if (foundRef[i].Column < column || foundRef[i].Column2 > column2)
                            return -2;
                    }
                }

                AutoFilter autoFilter = worksheet.AutoFilter;
                if (autoFilter != null)
                {
                    Reference rangeRef = autoFilter._rangeRef;
                    // Fails with -3 when a filter at or below firstRow overlaps the columns and
                    // either extends past them on both sides or lies within them while filtering.
                    if (firstRow <= rangeRef.Row && (Math.Min(column2, rangeRef.Column2) >= Math.Max(column, rangeRef.Column)) && (rangeRef.Column < column && rangeRef.Column2 > column2 || rangeRef.Column >= column && rangeRef.Column2 <= column2 && autoFilter.FilterMode))
                        return -3;
                }
            }

            return count1;
        }

        /// <summary>
        /// Resizes conditional objects (format conditions or data validations) that span the
        /// table's old range so they fit the grown table. isRow chooses rows or columns. isTopLeft
        /// says the insertion was at the start, in which case the reference is first offset by
        /// count.
        /// </summary>
        internal void SyncFittedConditionalObjects<TItem, TObject, TExecutedResult>(ConditionalObjects<TItem, TObject, TExecutedResult> ConditionalObjects, bool isRow, bool isTopLeft, int count) where TItem : ConditionalObjects<TItem, TObject, TExecutedResult>.ConditionalItem where TObject : ConditionalObjects<TItem, TObject, TExecutedResult>.ConditionalObject
        {
            Reference rangeRef = _oldRangeRef;
            // The bitmap intervals hold the indexes of splittable objects within the old range;
            // their bounds are inclusive, as the inner loop's <= shows.
            IntervalBitmap bitmap = ConditionalObjects.DumpSplitableObjectIndexes(rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2);
            if (bitmap != null)
            {
                if (isTopLeft)
                {
                    if (isRow)
                        rangeRef.Offset(count, 0);
                    else
                        rangeRef.Offset(0, count);
                }

                for (int i = 0, iLen = bitmap._elementCount; i < iLen; i++)
                {
                    for (int j = bitmap._startIndexes[i], jLen = bitmap._endIndexes[i]; j <= jLen; j++)
                    {
                        ConditionalObjects.ResizeReferenceWithTable(j, rangeRef, this, isRow, isTopLeft);
                    }
                }
            }
        }
    }
}
