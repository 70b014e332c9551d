/*
 * Resizes a table to a new column span and row count, then keeps its column list, cell data,
 * styles, formulas, filters, slicers, conditional formats and UI in step with the new bounds.
 * Resize checks the request, unregisters the table's range from the action manager, rebuilds the
 * column array by keeping the overlapping columns and naming new ones, moves the totals row when
 * the row count changes, adjusts dependent expressions, and registers the range again. While
 * expressions are adjusted, the old column array stays reachable through _originTableColumns, so
 * column ids still resolve to their old names. The file also holds per-column style lookups, range
 * helpers that strip header and totals rows, id and name lookups, and the column-name generator
 * used when columns are inserted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using System.Linq;

namespace GrapeCity.Spreadsheet
{
    public partial class Table : ITable, ITableRows, ITableColumns, IStructuredObject, IEquatable<IStructuredObject>, IEquatable<Table>, IComparable<Table>, ISortOwner, IAutoFilterOwner, ISlicers
    {
        /// <summary>
        /// Returns Failed for bad bounds, for too few rows, or for a span that does not overlap the
        /// old columns. Returns this unchanged when nothing differs. Otherwise it returns a result
        /// that may carry a localized error message.
        /// </summary>
        internal ActionResult<Table> Resize(int column, int column2, int rowCount, ref AdjustExpressionData adjustData, bool autoExpand)
        {
            // ori keeps the pre-resize bounds. _rangeRef is replaced partway through, and ori is
            // still needed later to move the totals row, clear dropped columns, adjust expressions
            // and compute the union of old and new ranges for notifications.
            Reference ori = _rangeRef;
            int oriColumn = ori.Column, oriColumn2 = ori.Column2;
            int oriRow = _rangeRef.Row, oriRow2 = _rangeRef.Row2;
            bool oriShowHeaders = ShowHeaders;
            bool sameHorizontalRange = column == oriColumn && column2 == oriColumn2;
            bool showTotals = this.ShowTotals;

            // A rowCount of -1 means keep the current height, so only the columns change and no
            // auto-fit happens later.
            if (rowCount == -1)
            {
                rowCount = _rangeRef.RowCount;
                autoExpand = false;
            }
            else
            {
                // The autoExpand argument is always overwritten here: the later FitResizingTable
                // and conditional-format stretching run only when the height really changes.
                autoExpand = rowCount != _rangeRef.RowCount;
            }
            Worksheet ws = worksheet;
            // The top row stays at oriRow, so the new bottom row is oriRow + rowCount - 1. For
            // example, oriRow 10 with rowCount 5 needs at least 15 sheet rows.
            if (column < 0 || column2 < column
                || rowCount <= 0 || oriRow + rowCount > ws.RowCount
                || column2 >= ws.ColumnCount)
            {
                return ActionResult<Table>.Failed;
            }

            // An identical column span and height is a no-op that still reports success.
            if (sameHorizontalRange && rowCount == _rangeRef.RowCount)
            {
                return new ActionResult<Table>(this);
            }

            // A table keeps at least one data row. With headers, 1 row (header only) or 2 rows
            // with totals (header plus totals) are rejected. Without headers, a single row that
            // would be only the totals row is rejected.
            if (oriShowHeaders)
            {
                if (rowCount == 1  //The table range that only has head can not be resize
                    || (showTotals && rowCount == 2))  //The table range that only has head and total row can not be resize
                {
                    return ActionResult<Table>.Failed;
                }
            }
            else
            {
                if (showTotals && rowCount == 1)  //The table range that only show the total row also can not be resize
                {
                    return ActionResult<Table>.Failed;
                }
            }

            // The new column span must overlap the old one. A disjoint span falls through to the
            // final Failed.
            if (column <= oriColumn2 && column2 >= oriColumn)
            {
                // The action covers the new rectangle, so handlers of ShouldStopProcessing see the
                // target bounds. A stopped action returns its details before any state is touched.
                ActionData actionData = workbookSet._commandManager.CreateActionData(ws, oriRow, column, oriRow + rowCount - 1, column2, Actions.Table, ActionData.TABLE_ACTION_RESIZE, this);
                actionData.ProcessingTable = this;
                if (ws._actionManager.ShouldStopProcessing(ref actionData))
                {
                    return new ActionResult<Table>(actionData.Result.Details, actionData.Result.ExceptionType);
                }
                WorkbookSet wbs = workbookSet;
                CalculationEngine calcEngine = wbs._calcEngine;
                bool isCalculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
                bool isCellValueChangedEventAvailable = wbs.IsCellValueChangedEventAvailable();
                // Exactly one kind of tracking starts here. Every path after this point, including
                // the early gotos, reaches the label that stops the same kind.
                if (isCalculationOnDemandDisabled)
                {
                    calcEngine.StartTrackingDirtyCells();
                }
                else if (isCellValueChangedEventAvailable)
                {
                    wbs.StartTrackingValueChangedCells();
                }

                bool isUIManagerAttached = workbookSet._isUIManagerAttached;
                ActionResult<Table> result = new ActionResult<Table>(this);
                int row = ori.Row;
                Reference newRangeRef = new Reference(row, column, row + rowCount - 1, column2);
                // Despite the name, this is true whenever the row count differs, for both growing
                // and shrinking.
                bool isResizeDown = rowCount != ori.RowCount;
                // The -1 sentinels mean no new columns were added on that side. When they are set,
                // they hold index ranges in the new column array that need automated styles at the
                // end.
                int start1 = -1, end1 = -1;
                int start2 = -1, end2 = -1;
                int oldRowCount = ws.RowCount;
                int columnBegin, columnEnd;
                // When only the height changes, the column array is kept as is, and the overlap
                // span equals the whole table.
                if (sameHorizontalRange)
                {
                    columnBegin = column;
                    columnEnd = column2;
                    if (showTotals) //If table include total row, then can not do normal resize.
                    {
                        // With a totals row, the resize is refused when the last sheet row in
                        // these columns holds data while the height changes, or when the new
                        // bottom would land on the last sheet row. Either way the totals row has
                        // no room to move.
                        int lastNonEmptyRowIndex = ws.LastNonEmptyRowIndex(columnBegin, columnEnd);
                        if ((lastNonEmptyRowIndex == oldRowCount - 1 && rowCount != ori.RowCount) || (isResizeDown && row + rowCount == oldRowCount))
                        {
                            result = new ActionResult<Table>(this, Localizer.Exceptions.GetLocalizedText("Table.CannotResizeDownWithTotalsRow"), ActionCategory.Table);
                            goto EndInvalidateStructuredRefFormula;
                        }
                    }
                    // The range is unregistered before IsValidInsertMove is checked. On failure it
                    // is added back under the unchanged _rangeRef, so the table stays registered.
                    ws._actionManager.RemoveRange(ref ori, this);
                    if (isResizeDown && showTotals && !IsValidInsertMove(ref newRangeRef))
                    {
                        ws._actionManager.AddRange(ref _rangeRef, new ActionNode(this));
                        result = new ActionResult<Table>(this, Localizer.Exceptions.GetLocalizedText("Table.CannotResizeDownWithTotalsRow"), ActionCategory.Table);
                        goto EndInvalidateStructuredRefFormula;
                    }
                    // All columns remain, so the slicer caches are told the data changed rather
                    // than that columns were deleted.
                    NotifySlicerCacheChanged(0, ColumnCount - 1, SlicerCache.ChangeReasons.Data);
                }
                else
                {
                    // columnBegin..columnEnd is the sheet-column overlap. before_changed is the
                    // shift of the left edge: positive drops columns on the left, negative adds
                    // them. after_changed is the new right edge, measured from the old left edge.
                    // For old columns 5..9 and new columns 3..7, before_changed is -2 and
                    // after_changed is 2.
                    columnBegin = Math.Max(column, oriColumn);
                    columnEnd = Math.Min(column2, oriColumn2);
                    int before_changed = column - oriColumn;
                    int after_changed = column2 - oriColumn;
                    int old_column_count = ori.ColumnCount;
                    int old_max_column_index = old_column_count - 1;
                    if (showTotals)//If table include total row, then can not do normal resize.
                    {
                        int lastNonEmptyRowIndex = ws.LastNonEmptyRowIndex(columnBegin, columnEnd);
                        if ((lastNonEmptyRowIndex == oldRowCount - 1 && rowCount != _rangeRef.RowCount) || (isResizeDown && row + rowCount == oldRowCount))
                        {
                            result = ActionResult<Table>.Fail(this, Localizer.Exceptions.GetLocalizedText("Insert.CannotPushNonEmptyCell"));
                            goto EndInvalidateStructuredRefFormula;
                        }
                    }
                    // Slicer indexes are relative to the old left column. For old columns 5..9 and
                    // new columns 3..7, this reports indexes 3..4 as deleted.
                    if (columnEnd < oriColumn2)
                    {
                        NotifySlicerCacheChanged(columnEnd + 1 - oriColumn, oriColumn2 - oriColumn, SlicerCache.ChangeReasons.Delete);
                    }
                    if (columnBegin > oriColumn)
                    {
                        NotifySlicerCacheChanged(0, columnBegin - 1 - oriColumn, SlicerCache.ChangeReasons.Delete);
                    }
                    // The range is unregistered, then re-registered on failure, as in the other
                    // branch. This branch returns a plain Failed instead of a message.
                    ws._actionManager.RemoveRange(ref ori, this);
                    if (isResizeDown && showTotals && !IsValidInsertMove(ref newRangeRef))
                    {
                        ws._actionManager.AddRange(ref _rangeRef, new ActionNode(this));
                        result = ActionResult<Table>.Failed;
                        goto EndInvalidateStructuredRefFormula;
                    }

                    // columnNames is the live name-to-id dictionary, so every Remove and Add below
                    // changes the table immediately.
                    WorksheetDataStorage dataStorage = ws._dataStorage;
                    Dictionary<string, uint> columnNames = this._columnNamesToIDs;

                    // table_length_v is the last index of the new array, column2 - column. The
                    // array therefore has column2 - column + 1 entries.
                    int table_length_v = after_changed - before_changed;
                    uint seed = 1;
                    TableColumn[] table_columns = new TableColumn[table_length_v + 1];
                    int b = columnBegin - oriColumn; // Resize with intersection from column b.
                    int e = columnEnd - oriColumn; // Include column e.
                    // The overlapping entries move to their new positions. With old columns 5..9
                    // and new columns 3..7, b is 0 and e is 2, and they land at 2..4. After the
                    // shift below, b is 2, so indexes 0..1 are the new left columns. With new
                    // columns 7..11, b is 2, e is 4, they land at 0..2, and b becomes 0.
                    Array.Copy(_tableColumns, b, table_columns, b - before_changed, e - b + 1); // Move intersect columns to new place.
                    b -= before_changed;    // After move, new start column for intersection.
                    e -= before_changed;    // Include end column.

                    bool isBinding = IsBinding();

                    if (before_changed > 0)
                    {
                        TableColumn[] tableColumns = _tableColumns;
                        for (int j = 0; j < before_changed; j++)
                        {
                            // Remove name.
                            columnNames.Remove(tableColumns[j]._name);
                            // If the name is auto generated, remove data of total region.
                            int column_index = j + oriColumn;
                            bool isValidColumn = isBinding && !(_dataManager.GetDataSourceColumn(j) < 0);
                            int from = (tableColumns[j]._isAutoGeneratedName || isValidColumn) ? oriRow : -1;
                            int count = isValidColumn ? oriRow2 - from + 1 : 1;
                            if (from != -1)
                            {
                                ColumnData columnData = dataStorage[column_index];
                                if (columnData != null)
                                {
                                    columnData.Clear(oriRow, count, true);
                                    // Column storage that becomes collectable after clearing goes
                                    // back to the workbook, and its slot is nulled so the sheet no
                                    // longer refers to it.
                                    if (columnData.IsCollectable())
                                    {
                                        ws._workbook.Return(columnData);
                                        columnData = null;
                                        dataStorage[column_index] = null;
                                    }
                                }
                            }
                        }
                    }
                    // New left columns occupy indexes 0..-before_changed-1. For before_changed -2,
                    // that is 0..1.
                    if (before_changed < 0)
                    {
                        start1 = 0;
                        end1 = -before_changed - 1;
                    }
                    // New right columns start just after the shifted old columns. For old columns
                    // 5..9 (5 columns) and new columns 3..11, start2 is 5 + 2 = 7 and end2 is 8,
                    // which are sheet columns 10 and 11.
                    if (after_changed >= old_column_count)
                    {
                        start2 = old_column_count - before_changed; // total row must exist.
                        end2 = table_length_v;
                    }
                    if (oriShowHeaders)
                    {
                        if (before_changed < 0)
                        {
                            // With headers shown, the new left slots are reset and filled by
                            // AutoGenerateTableColumns. The sheet columns from the new left edge
                            // up to just before the old left edge are passed to it.
                            ClearColumnRange(table_columns, start1 = 0, end1 = -before_changed - 1);
                            int insertIndexInCalc = before_changed + oriColumn;
                            AutoGenerateTableColumns(table_columns, insertIndexInCalc, oriColumn - 1, insertIndexInCalc, rowCount, true, showTotals, false);
                        }
                    }
                    else
                    {
                        // Without headers, new columns get a prefix plus a counter. The counter
                        // starts at 1 and skips any name already present. Ids continue from
                        // _currentColumnId and are written back afterward. When no columns were
                        // added on the left, b is 0 and the loop does nothing.
                        uint seed2 = _currentColumnId;
                        string columnNamePrefix = this.ColumnNamePrefix;
                        // Those columns are new added columns, need to add to table and give names.
                        for (int i = 0; i < b; i++)
                        {
                            string name = columnNamePrefix + seed.ToString(SpreadsheetHelper.InvariantCultureInfo);
                            seed++;
                            while (columnNames.ContainsKey(name))
                            {
                                name = columnNamePrefix + seed.ToString(SpreadsheetHelper.InvariantCultureInfo);
                                seed++;
                            }
                            table_columns[i] = TableColumn.Empty;
                            table_columns[i]._table = this;
                            table_columns[i]._name = name;
                            table_columns[i]._id = ++seed2;
                            columnNames.Add(name, seed2);
                        }
                        _currentColumnId = seed2;
                    }
                    // Dropped right columns are walked from the old last index down to
                    // after_changed + 1. The same name removal and data clearing rules apply as
                    // for the left side, except that a null name is skipped.
                    if (after_changed < old_max_column_index)
                    {
                        TableColumn[] tableColumns = _tableColumns;
                        for (int k = old_max_column_index; k > after_changed; k--)
                        {
                            // Remove name.
                            string name = tableColumns[k]._name;
                            if (name != null)
                            {
                                columnNames.Remove(name);
                            }
                            // If the name is auto generated, remove data of total region.
                            int column_index = k + oriColumn;
                            bool isValidColumn = isBinding && !(_dataManager.GetDataSourceColumn(k) < 0);
                            int from = (tableColumns[k]._isAutoGeneratedName || isValidColumn) ? oriRow : -1;
                            int count = isValidColumn ? oriRow2 - from + 1 : 1;
                            if (from != -1)
                            {
                                ColumnData columnData = dataStorage[column_index];
                                if (columnData != null)
                                {
                                    columnData.Clear(from, count, true);
                                    if (columnData.IsCollectable())
                                    {
                                        ws._workbook.Return(columnData);
                                        dataStorage[column_index] = null;
                                    }
                                }
                            }
                        }
                    }
                    if (oriShowHeaders)
                    {
                        if (after_changed >= old_column_count)
                        {
                            ClearColumnRange(table_columns, start2, end2);
                            AutoGenerateTableColumns(table_columns, oriColumn2 + 1, after_changed + oriColumn, before_changed + oriColumn, rowCount, true, showTotals, oriShowHeaders);
                        }
                    }
                    else
                    {
                        // seed is shared with the left-side loop, so the right-side numbering
                        // continues from where the left side stopped instead of restarting at 1.
                        uint seed2 = _currentColumnId;
                        string columnNamePrefix = this.ColumnNamePrefix;
                        // Those columns are new added columns, need to add to table and give names.
                        for (int i = old_column_count - before_changed; i <= table_length_v; i++)
                        {
                            string name = columnNamePrefix + seed.ToString(SpreadsheetHelper.InvariantCultureInfo);
                            seed++;
                            while (columnNames.ContainsKey(name))
                            {
                                name = columnNamePrefix + seed.ToString(SpreadsheetHelper.InvariantCultureInfo);
                                seed++;
                            }
                            table_columns[i] = TableColumn.Empty;
                            table_columns[i]._table = this;
                            table_columns[i]._name = name;
                            table_columns[i]._id = ++seed2;
                            columnNames.Add(name, seed2);
                        }
                        _currentColumnId = seed2;
                    }
                    // The old array stays readable through _originTableColumns while expressions
                    // are adjusted, so GetColumnName can still resolve ids of dropped columns. It
                    // is cleared after AdjustExpressionsForRange.
                    _originTableColumns = _tableColumns;
                    _tableColumns = table_columns;
                }
                _rangeRef = newRangeRef;

                int oldOriginRow2 = ori.Row2, rangeRowEnd = _rangeRef.Row2;
                Reference headerDataRange = _rangeRef;
                // The header-plus-data range excludes the totals row. The filter range is set to
                // it, and the old filter mode is remembered so row visibility can be refreshed at
                // the end.
                if (showTotals)
                {
                    --headerDataRange.Row2;
                }
                bool filterMode;
                if (_autoFilter != null)
                {
                    filterMode = _autoFilter.FilterMode;
                    _autoFilter.Range = headerDataRange;
                }
                else
                {
                    filterMode = false;
                }

                // Ignore dirty expression range while resize.
                bool changedState = calcEngine.SuspendProcessingUntouchedExpressionRanges();

                // A changed height with a visible totals row needs the totals row moved to the new
                // bottom. Without totals, only the data rows are styled and given formulas.
                if (isResizeDown)
                {
                    if (showTotals)
                    {
                        // While the totals row moves, _processingAction is Realign and
                        // _oldRangeRef holds the old bounds. Both are restored at the end of this
                        // block.
                        _processingAction = StructuredObjectAction.Realign;
                        _oldRangeRef = ori;

                        int oldTotleRow = ori.Row2;
                        int newTotleRow = newRangeRef.Row2;
                        int oriColumnCount = ori.ColumnCount;
                        bool ignoreStyles = ws._workbook._styles.IsFlattenStyles;
                        // Growing, for example old rows 0..5 with totals at 5 and new rows 0..8.
                        // Rows from 9 down shift to 10 to free row 9. The totals row moves from 5
                        // to 9. Then rows from 6 shift up by one, so the totals row lands on 8,
                        // rows 6..8 become data rows 5..7, and rows below the table return to
                        // their original place.
                        if (oldTotleRow < newTotleRow)  // resize down.
                        {
                            if (ignoreStyles)
                            {
                                ws._styleStorage.FlattenRowStyles(oldTotleRow, Math.Min(ori.Column, newRangeRef.Column), newTotleRow, Math.Max(ori.Column2, newRangeRef.Column2));
                            }

                            ++newTotleRow;
                            int from = newTotleRow + 1;
                            if (ws.MoveInternal(newTotleRow, oriColumn, from, oriColumn, oldRowCount - from, oriColumnCount, BaseManipulationOptions.All, ref result, ref adjustData, clearFilterInSource: false))
                            {
                                // The one-row totals move is bracketed by
                                // AllowResizeWithoutIntersecting, which is reset right after. Both
                                // later moves run only if the first move succeeded.
                                this.AllowResizeWithoutIntersecting = true;
                                ws.MoveInternal(oldTotleRow, oriColumn, newTotleRow, oriColumn, 1, oriColumnCount, BaseManipulationOptions.All, ref result, ref adjustData, clearFilterInSource: false);
                                this.AllowResizeWithoutIntersecting = false;
                                from = oldTotleRow + 1;
                                ws.MoveInternal(from, oriColumn, oldTotleRow, oriColumn, oldRowCount - from, oriColumnCount, BaseManipulationOptions.All, ref result, ref adjustData, clearFilterInSource: false);
                            }
                            // This leaves oldTotleRow..newTotleRow - 1 as the newly opened data
                            // rows. In the example above, that is rows 5..7 (3 rows), and they get
                            // the data-row automated styles.
                            if (_totalsRowCount == 0)
                            {
                                ++oldTotleRow;
                            }
                            else
                            {
                                --newTotleRow;
                            }
                            // Cells of newly added columns in the totals row lose their styles, so
                            // the totals styling is applied fresh.
                            if (column < oriColumn)
                            {
                                ws._styleStorage.Clear(TotalsRow, column, 1, oriColumn - column);
                            }
                            if (column2 > oriColumn2)
                            {
                                ws._styleStorage.Clear(TotalsRow, oriColumn2 + 1, 1, column2 - oriColumn2);
                            }


                            ApplyAutomatedStyles(0, _tableColumns.Length - 1, oldTotleRow, newTotleRow - oldTotleRow, int.MinValue, DataRowDxfId, _dataRowCellStyle, DataRowDxfIdAt, DataRowCellStyleAt, true, true);
                        }
                        else
                        {
                            // Shrinking, for example old rows 0..8 with totals at 8 and new rows
                            // 0..5. Rows from 5 down shift to 6, the old totals now at 9 moves to
                            // 5, and rows from 10 shift up to 9. The result is totals at 5, the
                            // cut data rows at 6..8 below the table, and the rows below unchanged.
                            // With flattened styles, styling is left out of these moves.
                            BaseManipulationOptions options = ignoreStyles ? BaseManipulationOptions.All & ~BaseManipulationOptions.Styling : BaseManipulationOptions.All;

                            // Move total up 1 row.
                            int from = newTotleRow + 1;
                            if (ws.MoveInternal(newTotleRow, oriColumn, from, oriColumn, oldRowCount - from, oriColumnCount, options, ref result, ref adjustData, clearFilterInSource: false))
                            {
                                from = oldTotleRow + 1;
                                this.AllowResizeWithoutIntersecting = true;
                                ws.MoveInternal(from, oriColumn, newTotleRow, oriColumn, 1, oriColumnCount, options, ref result, ref adjustData, clearFilterInSource: false);
                                this.AllowResizeWithoutIntersecting = false;
                                // Move Others.
                                ws.MoveInternal(from + 1, oriColumn, from, oriColumn, oldRowCount - from - 1, oriColumnCount, options, ref result, ref adjustData, clearFilterInSource: false);
                                if (ignoreStyles)
                                {
                                    int collen = newRangeRef.ColumnCount;
                                    var wss = ws._styleStorage;
                                    // With flattened styles, a spare style row one past the sheet
                                    // end holds the old totals style. _rowCount is briefly raised
                                    // so that row is addressable. The data-row styles then shift
                                    // down one, and the spare row is copied into the new totals
                                    // row. _rowCount is restored afterward.
                                    ws._rowCount = oldRowCount + 1;
                                    wss.Copy(oldTotleRow, oriColumn, wss, oldRowCount, oriColumn, 1, collen);
                                    wss.Move(newTotleRow, oriColumn, newTotleRow + 1, oriColumn, oldTotleRow - newTotleRow, collen, Worksheet.CopyType.General);
                                    wss.Move(oldRowCount, oriColumn, newTotleRow, oriColumn, 1, collen, Worksheet.CopyType.General);
                                    ws._rowCount = oldRowCount;
                                }
                            }
                            if (column < oriColumn)
                            {
                                ws._styleStorage.Clear(TotalsRow, column, 1, oriColumn - column);
                            }
                            if (column2 > oriColumn2)
                            {
                                ws._styleStorage.Clear(TotalsRow, oriColumn2 + 1, 1, column2 - oriColumn2);
                            }

                        }
                        _processingAction = StructuredObjectAction.None;
                    }
                    else
                    {
                        // Without a visible totals row, formulas tied to the table's old bottom
                        // row are remapped to the new bottom when the table has no totals rows and
                        // at least one column.
                        if (_totalsRowCount == 0 && _tableColumns.Length != 0)
                        {
                            ReplaceTotalRowFormulas(ws, ref ori, ref newRangeRef);
                        }
                        // When the table grows, the rows from just past the old bottom to the last
                        // new data row get data-row styles and calculated-column expressions.
                        if (rowCount > ori.RowCount)
                        {
                            int from = ori.Row2 + 1;
                            int lenghth = newRangeRef.Row2 - _totalsRowCount - from + 1;
                            int end = _tableColumns.Length - 1;
                            ApplyAutomatedStyles(0, end, from, lenghth, int.MinValue, DataRowDxfId, _dataRowCellStyle, DataRowDxfIdAt, DataRowCellStyleAt, true, true);
                            ApplyColumnExpressions(0, end, from, lenghth);
                        }
                    }
                }
                else if (showTotals)
                {
                    // With the height unchanged, only totals-row cells in newly added columns lose
                    // their styles.
                    if (column < oriColumn)
                    {
                        ws._styleStorage.Clear(TotalsRow, column, 1, oriColumn - column);
                    }
                    if (column2 > oriColumn2)
                    {
                        ws._styleStorage.Clear(TotalsRow, oriColumn2 + 1, 1, column2 - oriColumn2);
                    }
                }

                // When columns are dropped, calculated-column expressions are adjusted over the
                // kept columns. begin is the first kept column's index in the new table, and count
                // is the overlap width. For old columns 5..9 and new columns 7..11, begin is 0 and
                // count is 3.
                if (ori.Column < _rangeRef.Column || ori.Column2 > _rangeRef.Column2)
                {
                    int begin = Math.Max(0, ori.Column - _rangeRef.Column);
                    int count = Math.Min(ori.Column2, _rangeRef.Column2) - Math.Max(ori.Column, _rangeRef.Column) + 1;
                    AdjustColumnExpressions(begin, count, AdjustType.InsertColumn, ref adjustData);
                }

                // Formulas that refer to the table are adjusted against the old range. A height
                // change without totals is treated as a row insert, and every other case as a
                // column insert.
                AdjustExpressionsForRange(ref adjustData, ref ori, StructuredObjectAction.None, isResizeDown && !showTotals ? AdjustType.InsertRow : AdjustType.InsertColumn);
                _originTableColumns = null;

                // Rows added below the old bottom get calculated-column formulas. The start is
                // shifted up by the totals row count because the old totals row became a data row.
                if (oldOriginRow2 < rangeRowEnd)
                {
                    FillCalculatedColumnFormulas(_rangeRef.Column, oldOriginRow2 - _totalsRowCount + 1, rangeRowEnd - oldOriginRow2);
                }

                // The new right columns are styled first, then the new left columns. Both indexes
                // are positions in the new array.
                if (start2 != -1)
                {
                    SetAutomatedStyles(start2, end2);
                }
                if (start1 != -1)
                {
                    SetAutomatedStyles(start1, end1);
                }

                // The table's range is registered again under its new bounds. It was removed
                // earlier in both branches.
                ws._actionManager.AddRange(ref _rangeRef, new ActionNode(this));

                // The data-change notification covers the union of the old and new ranges, so
                // cells the table left are refreshed too. The engine flag is set only for this
                // call and then restored to its previous value.
                bool isChangingStructuredObject = calcEngine._isChangingStructuredObject;
                calcEngine._isChangingStructuredObject = true;
                newRangeRef.Union(ref ori);
                ws.NotifyDataChanged(newRangeRef.Row, newRangeRef.Column, newRangeRef.Row2, newRangeRef.Column2, true, ActionCategory.Data, true);
                calcEngine._isChangingStructuredObject = isChangingStructuredObject;

                if (autoExpand)
                {
                    // Auto-fit receives the new last data row: the row above the totals when
                    // totals are shown.
                    ws.FitResizingTable(this, ref ori, ref _rangeRef, ShowTotals ? rangeRowEnd - 1 : rangeRowEnd);
                    if (ws._formatConditions != null)
                    {
                        IntervalBitmap bm = ws._formatConditions.DumpSplitableObjectIndexes(ori.Row, ori.Column, ori.Row2, ori.Column2);
                        if (bm != null)
                        {
                            // The old first and last data rows are computed from the old range and
                            // the current header and totals counts. In the example old rows 0..5
                            // with one header and one totals row, they are 1 and 4. A matching
                            // format would end at 7 in the new rows 0..8.
                            int oldHeaderDataBegin = ori.Row + _headerRowCount;
                            int oldHeaderDataEnd = ori.Row2 - _totalsRowCount;
                            int oldSplitableBegin = ori.Column, oldSplitableEnd = ori.Column2;
                            int newBegin = _rangeRef.Column, newEnd = _rangeRef.Column2;
                            ConditionalFormatting[] ccs = ws._formatConditions._objList;
                            int[] bmStarts = bm._startIndexes, bmEnds = bm._endIndexes;
                            for (int i = 0, end = bm._elementCount; i < end; i++)
                            {
                                int begin = bmStarts[i];
                                int endIndex = bmEnds[i];
                                for (; begin <= endIndex; ++begin)
                                {
                                    bool first = false;
                                    Reference[] cc_refs = ccs[begin]._refs;
                                    for (int j = 0, len = cc_refs.Length; j < len; j++)
                                    {
                                        // Conditional formats that start at the header or first
                                        // data row and end at the old last data row are stretched
                                        // to the new last data row. They must also lie inside both the
                                        // old and the new columns. The reference array is copied
                                        // before the first edit, so the original array is never
                                        // changed in place.
                                        if (cc_refs[j].Row == _rangeRef.Row || cc_refs[j].Row == oldHeaderDataBegin)
                                        {
                                            if (cc_refs[j].Row2 == oldHeaderDataEnd && cc_refs[j].Column >= oldSplitableBegin && cc_refs[j].Column2 <= oldSplitableEnd
                                                && cc_refs[j].Column >= newBegin && cc_refs[j].Column2 <= newEnd)
                                            {
                                                if (!first)
                                                {
                                                    var newrefs = new Reference[len];
                                                    Array.Copy(cc_refs, 0, newrefs, 0, len);
                                                    cc_refs = newrefs;
                                                    first = true;
                                                }
                                                // The new last data row is the new bottom minus the
                                                // totals row count.
                                                cc_refs[j].Row2 = rangeRowEnd - _totalsRowCount;
                                            }
                                        }
                                    }
                                    // Only conditional formats that had at least one reference
                                    // stretched get their references replaced.
                                    if (first)
                                    {
                                        ws._formatConditions._objList[begin].ReplaceReferences(cc_refs);
                                    }
                                }
                            }
                        }
                    }
                }
                // ExecuteFinalize and the resume of expression processing run only on the full
                // path. The early gotos jump past them because they fire before processing was
                // suspended.
                actionData.ExecuteFinalize();
                calcEngine.ResumeProcessingUntouchedExpressionRanges(changedState, true);
                if (worksheet.IsBindingData())
                {
                    //Table resize impact on the binding areas.So we need to processing the previous data change notification.
                    worksheet.DataManager.DoEvents();
                }
                // When a filter was active, the row visibility of the header-and-data range is
                // recomputed, and the drawing layout is invalidated from its first row.
                if (filterMode)
                {
                    ws._layoutManager.NotifyRowVisibilityChanged(headerDataRange.Row, headerDataRange.Row2, isUIManagerAttached, true);
                    if (ws.IsDrawingObjectAvailable())
                    {
                        ws.Drawing.InvalidateLayout(headerDataRange.Row, 0);
                    }
                }
            // Every path that started tracking reaches this label, so dirty-cell or value-change
            // tracking is always stopped here.
            EndInvalidateStructuredRefFormula:
                if (isCalculationOnDemandDisabled)
                {
                    calcEngine.StopTrackingDirtyCells();
                }
                else if (isCellValueChangedEventAvailable)
                {
                    wbs.StopTrackingValueChangedCells();
                }
                // Pivot caches, the invalidation category and the UI are updated only for a
                // successful result. The UI repaint covers the bounding box of the old and new
                // ranges.
                if (result.Success)
                {
                    this.worksheet.Workbook.PivotCaches.OnChangeTableRange(this, false);
                    result.SetInvalidateCategory(result.Category | ActionCategory.Table);
                    if (isUIManagerAttached)
                    {
                        workbookSet._uiManager.ResumeDataChanged(false, true);
                        workbookSet._uiManager.Invalidate(ws, Math.Min(ori.Row, _rangeRef.Row), Math.Min(ori.Column, _rangeRef.Column), Math.Max(ori.Row2, _rangeRef.Row2), Math.Max(ori.Column2, _rangeRef.Column2), ActionCategory.Table, this);
                    }
                }
                return result;
            }
            return ActionResult<Table>.Failed;
        }

        /// <summary>
        /// The shared _rangeRef already holds the new bounds when this runs. It is swapped back to
        /// the old range for the call, so AdjustTotalRowFormula sees the old layout, and then
        /// restored to the new range.
        /// </summary>
        private void ReplaceTotalRowFormulas(Worksheet worksheet, ref Reference rangeRef, ref Reference newRangeRef)
        {
            // A fresh adjust context describes one row moving from the old bottom row to the new
            // bottom row across the new column span.
            AdjustExpressionData adjustData = default;
            adjustData.SetParser(worksheet._workbook._formulaEngine, workbookSet._calcEngine._evaluationContext);
            adjustData.ChangingSource = adjustData.CellSource = worksheet;
            adjustData.ContextSource = worksheet;

            adjustData.Column = newRangeRef.Column;
            adjustData.ToColumn = newRangeRef.Column;
            adjustData.ColumnCount = newRangeRef.ColumnCount;

            adjustData.Row = rangeRef.Row2;
            adjustData.ToRow = newRangeRef.Row2;
            adjustData.RowCount = 1;

            adjustData.Type = AdjustType.ResizeTopTableKeepRow;

            _rangeRef = rangeRef;
            AdjustTotalRowFormula(adjustData);
            _rangeRef = newRangeRef;
        }

        /// <summary>
        /// These per-index lookups are passed as delegates to the automated-style helpers. The
        /// default ones return no style: int.MinValue, the same value passed alongside them, and
        /// null.
        /// </summary>
        private int GetDefaultDxfId(int index) => int.MinValue;

        private string GetDefaultCellStyle(int index) => null;

        private int HeaderRowDxfIdAt(int index) => _tableColumns[index].HeaderRowDxfId;

        private string HeaderRowCellStyleAt(int index) => _tableColumns[index]._headerRowCellStyle;

        private int DataRowDxfIdAt(int index) => _tableColumns[index].DataRowDxfId;

        private string DataRowCellStyleAt(int index) => _tableColumns[index]._dataRowCellStyle;

        /// <summary>
        /// The totals-row style applies only while _totalsRowShown is set. Otherwise the column's
        /// data-row style applies.
        /// </summary>
        private int DataOrTotalsDxfIdAt(int index)
        {
            return _totalsRowShown ? _tableColumns[index].TotalsRowDxfId : _tableColumns[index].DataRowDxfId;
        }

        private string DataOrTotalsCellStyleAt(int index)
        {
            return _totalsRowShown ? _tableColumns[index]._totalsRowCellStyle : _tableColumns[index]._dataRowCellStyle;
        }

        /// <summary>
        /// Adjust itself.
        /// </summary>
        private void AdjustExpressionsForRange(ref AdjustExpressionData adjustData, ref Reference rangeRef, StructuredObjectAction preProcessingAction = StructuredObjectAction.None, AdjustType type = AdjustType.InsertColumn)
        {
            CalculationEngine calcEngine = workbookSet._calcEngine;
            adjustData.SetParser(worksheet._workbook._formulaEngine, workbookSet._calcEngine._evaluationContext);//Reset the property to set the evaluation context.
            adjustData.ChangingSource = worksheet;
            adjustData.ContextSource = worksheet;

            adjustData.Row = rangeRef.Row;
            adjustData.Column = rangeRef.Column;
            adjustData.RowCount = rangeRef.RowCount;
            adjustData.ColumnCount = rangeRef.ColumnCount;
            adjustData.values = true;
            adjustData.StructuredObject = this;
            adjustData.Type = type;
            calcEngine.AdjustWorksheetScopeExpressionData(ref adjustData);
            _processingAction = preProcessingAction;
            calcEngine.AdjustExpressions(ref adjustData);
            _processingAction = StructuredObjectAction.None;
        }


        /// <summary>
        /// The filter covers the header and data rows and shares the sheet's row-hidden bitmap. It
        /// copies the sheet's auto-update setting and marks the drop-downs as shown before the
        /// creation hook runs.
        /// </summary>
        internal AutoFilter CreateAutoFilter(Worksheet worksheet)
        {
            _autoFilter = worksheet._workbookSet._factory.GetAutoFilter(this, HeaderDataRangeRef, worksheet._layoutManager._rowAxis._axisHiddenBitmap);
            _autoFilter._workbookSet = worksheet._workbookSet;
            _autoFilter.AutoUpdate = worksheet.AutoUpdateFilter;
            _autoFilterDropDownShown = true;
            OnAutoFilterCreated();
            return _autoFilter;
        }

        /// <summary>
        /// Removes the totals rows from the bottom. For rows 2..10 with one totals row, the result
        /// is 2..9.
        /// </summary>
        internal Reference HeaderDataRangeRef
        {
            get
            {
                Reference r = _rangeRef;
                if (_totalsRowCount != 0)
                {
                    r.Row2 -= _totalsRowCount;
                }
                return r;
            }
        }

        /// <summary>
        /// Also skips the header rows at the top. For rows 2..10 with one header row and one totals
        /// row, the result is 3..9.
        /// </summary>
        internal Reference DataRangeRef
        {
            get
            {
                Reference r = _rangeRef;
                r.Row += _headerRowCount;
                r.Row2 -= _totalsRowCount;
                return r;
            }
        }

        /// <summary>
        /// This computes the same bounds as HeaderDataRangeRef but writes the filter's field
        /// directly, so _autoFilter must already exist.
        /// </summary>
        internal void UpdateAutoFilterRangeRef()
        {
            Reference reference = _rangeRef;
            if (_totalsRowCount != 0)
            {
                reference.Row2 -= _totalsRowCount;
            }
            _autoFilter._rangeRef = reference;
        }

        bool IStructuredObject.IsUndefined() => false;

        /// <summary>
        /// Gets the column Id by the specified column name.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>The Column Id.</returns>
        public int GetColumnId(string columnName)
        {
            // Returns -1 for a null or empty name, or for a name not in the table. Otherwise the
            // stored unsigned id is cast to int.
            if (!string.IsNullOrEmpty(columnName) && _columnNamesToIDs.TryGetValue(columnName, out uint id))
            {
                return (int)id;
            }
            return -1;
        }

        string IStructuredObject.GetColumnName(int id)
        {
            // During a resize, ids resolve against the pre-resize columns, so dropped columns
            // still have names while formulas are adjusted. The scan is linear and returns null
            // when no id matches.
            TableColumn[] columns = _originTableColumns ?? _tableColumns;
            for (int j = 0, length = columns.Length; j < length; j++)
            {
                if (columns[j]._id == id)
                {
                    return columns[j]._name;
                }
            }
            return null;
        }

        int IStructuredObject.GetColumnIndex(int id)
        {
            return GetColumnIndexInternal((uint)id);
        }

        /// <summary>
        /// Unlike GetColumnName, this always searches the current columns. It returns the position
        /// in the table, or -1 when the id is unknown.
        /// </summary>
        internal int GetColumnIndexInternal(uint id)
        {
            TableColumn[] columns = _tableColumns;
            for (int j = 0, length = columns.Length; j < length; j++)
            {
                if (columns[j]._id == id)
                {
                    return j;
                }
            }
            return -1;
        }

        IReferenceSource IStructuredObject.ReferenceSource => this.worksheet;

        IStructuredObject IStructuredObject.GetReplacedStructuredObj() => _illusionTable;

        #region Equality
        /// <summary>
        /// Indicates whether the current object is equal to another object.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns></returns>
        public bool Equals(Table other) => this == other;

        bool IEquatable<IStructuredObject>.Equals(IStructuredObject other) => this == other;

        internal bool ContainsName(string name) => _columnNamesToIDs.ContainsKey(name);

        #endregion

        #region Table Column Insert and Remove

        /// <summary>
        /// suffixNumber is both the start and an output. It ends one past the suffix that was used.
        /// For "Column" starting at 1 with "Column1" taken, the result is "Column2" and
        /// suffixNumber ends at 3.
        /// </summary>
        internal string GenerateColumnName(string columnName, ref int suffixNumber)
        {
            string collection_name = columnName;
            do
            {
                columnName = collection_name + suffixNumber.ToString(SpreadsheetHelper.InvariantCultureInfo);
                suffixNumber = suffixNumber + 1;
            } while (_columnNamesToIDs.ContainsKey(columnName));

            return columnName;
        }

        /// <summary>
        /// Derives a name from the column at index by incrementing its numeric suffix. A name
        /// without trailing digits, or an index below 0, falls back to ColumnNamePrefix numbered
        /// from 1. The out suffixNumber is the suffix actually used, and collection_name is the
        /// stem.
        /// </summary>
        private string NextAvailableColumnName(int index, out uint suffixNumber, out string collection_name)
        {
            if (index >= 0)
            {
                // Let the lastname will be surename, and then produce a new name with this surename.
                collection_name = _tableColumns[index].Name;    // Column name.
                uint tableKeyCollectionNameSuffixNumber = 0;    // Suffix number of column name.
                int digitsEndIndex = collection_name.Length - 1;
                int i = digitsEndIndex;
                uint multipler = 1;
                for (; i >= 0; --i)
                {
                    // Characters below '0' wrap to large unsigned values, so a single "> 9" test
                    // stops at the first non-digit from the right.
                    uint digit = (uint)(collection_name[i] - '0');
                    if (digit > 9)
                    {
                        break;
                    }
                    tableKeyCollectionNameSuffixNumber += digit * multipler;
                    multipler *= 10;
                }
                if (i != digitsEndIndex)
                {
                    // A suffix that parses to 0 keeps all but its last digit in the stem. For
                    // "Col00", the stem becomes "Col0" and the next suffix is 1.
                    if (tableKeyCollectionNameSuffixNumber == 0)
                    {
                        i = digitsEndIndex - 1;
                    }
                    collection_name = collection_name.Substring(0, i + 1);
                    suffixNumber = tableKeyCollectionNameSuffixNumber + 1;
                    string result;
                    while ((result = collection_name + suffixNumber.ToString(SpreadsheetHelper.InvariantCultureInfo)) != null && _columnNamesToIDs.ContainsKey(result))
                    {
                        if (_headerRowCount != 0)
                        {
                            // With headers, a taken candidate jumps to a two-digit suffix. For
                            // example, if "Region3" exists, the next try is (3 - 1) * 10 + 2 = 22,
                            // which gives "Region22", then 23 and so on until a free name is
                            // found. Without headers, the suffix just counts up.
                            suffixNumber = (suffixNumber - 1) * 10 + 2; // Try to see if the next 2-digits can be used.
                            result = collection_name + suffixNumber.ToString(SpreadsheetHelper.InvariantCultureInfo);
                            while (_columnNamesToIDs.ContainsKey(result))
                            {
                                suffixNumber = suffixNumber + 1;
                                result = collection_name + suffixNumber.ToString(SpreadsheetHelper.InvariantCultureInfo);
                            }
                            return result;
                        }
                        suffixNumber = suffixNumber + 1;
                    }
                    return result;
                }
            }
            collection_name = ColumnNamePrefix;
            suffixNumber = 1;
            string resultName = collection_name + "1";
            while (_columnNamesToIDs.ContainsKey(resultName))
            {
                suffixNumber = suffixNumber + 1;
                resultName = collection_name + suffixNumber.ToString(SpreadsheetHelper.InvariantCultureInfo);
            }
            return resultName;
        }

        /// <summary>
        /// Builds a wider column array with count empty columns at index, each given a fresh id.
        /// The first new column is named from its left neighbour. Each later one increments that
        /// suffix, and the name is recomputed only when a collision occurs. When headers are shown,
        /// the names are written to the header cells.
        /// </summary>
        internal void InsertColumnsInternal(int index, int count)
        {
            int headerRow = _rangeRef.Row;
            int beginColumn = _rangeRef.Column;
            int count1 = ColumnCount;

            TableColumn[] newTableColumns = new TableColumn[count1 + count];
            if (index != 0)
            {
                Array.Copy(_tableColumns, 0, newTableColumns, 0, index);
            }
            int insert_index_end = index + count;
            if (index != count1)
            {
                for (int i = index; i < count1; i++)
                {
                    // For columns at or after the insert point, a formula that holds references is
                    // re-read from the table's bottom row at the column's position shifted right
                    // by count, then mapped back to table ids.
                    if (_tableColumns[i]._expression != null && _tableColumns[i]._expression.ContainsReference())
                    {
                        _tableColumns[i]._expression = CalculationEngine.MapTableObjectToId(worksheet.GetExpression(_rangeRef.Row2, i + beginColumn + count), worksheet.Workbook);
                    }
                }
                Array.Copy(_tableColumns, index, newTableColumns, insert_index_end, count1 - index);
            }
            for (int i = index; i < insert_index_end; i++)
            {
                newTableColumns[i] = TableColumn.Empty;
                newTableColumns[i]._table = this;
                newTableColumns[i]._id = ++_currentColumnId;
            }

            Dictionary<string, UInt32> dt = this._columnNamesToIDs;
            WorksheetDataStorage dataStorage = this.worksheet._dataStorage;
            string name;
            uint suffixNumber;
            string collection_name;
            // At index 0 there is no left neighbour, so -1 makes the name come from
            // ColumnNamePrefix.
            newTableColumns[index]._name = name = NextAvailableColumnName(index - 1, out suffixNumber, out collection_name);
            newTableColumns[index]._isAutoGeneratedName = true;
            if (ShowHeaders)
            {
                dataStorage.GetColumn(beginColumn + index).SetValue(headerRow, name);
            }
            dt.Add(name, newTableColumns[index]._id);
            // The new array is installed and the data manager is told about the insert before the
            // remaining names are assigned. Those later names still go into the same array object.
            _tableColumns = newTableColumns;
            _dataManager?.InsertColumns(index, count);
            for (index = index + 1; index < insert_index_end; index++)
            {
                ++suffixNumber;
                name = collection_name + suffixNumber.ToString(SpreadsheetHelper.InvariantCultureInfo);
                if (_columnNamesToIDs.ContainsKey(name))
                {
                    name = NextAvailableColumnName(index - 1, out suffixNumber, out collection_name);
                }

                newTableColumns[index]._name = name;
                if (ShowHeaders)
                {
                    dataStorage.GetColumn(beginColumn + index).SetValue(headerRow, name);
                }
                dt.Add(name, newTableColumns[index]._id);
            }
        }

        /// <summary>
        /// Inserts the columns at the specified location.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        /// <returns>ActionResult containing this.</returns>
        public ActionResult<Table> InsertColumns(int index, int count)
        {
            // Callers without an adjust context get a fresh default one, which is passed to the
            // overload.
            AdjustExpressionData adjustData = default;
            return InsertColumns(index, count, ref adjustData);
        }
        #endregion
    }
}
