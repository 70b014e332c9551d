/*
 * Shows or hides a table's header row, captures header and totals row cell formatting into the
 * table columns, and writes the table's row and column formats back into cells. It also fills
 * calculated column formulas into empty data cells, picks a default totals function, and
 * implements the sort, auto filter and column formula members of the table. All of it works on
 * shared table state: the table range `_rangeRef`, the header and totals row counts, and the
 * `_tableColumns` array, indexed from the table's first column. Methods that edit cells first
 * start dirty-cell or value-changed tracking, depending on the engine, and stop it before
 * returning.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.Slicers;
using TableColumnCollection = GrapeCity.Spreadsheet.TableColumn[];

namespace GrapeCity.Spreadsheet
{
    public partial class Table : ITable, ITableRows, ITableColumns, IStructuredObject, IEquatable<IStructuredObject>, IEquatable<Table>, IComparable<Table>, ISortOwner, ISlicers, IAutoFilterOwner
    {
        #region Internals and Privates

        /// <summary>
        /// Flips the header row. When it is hidden, it is shown: the table either takes the empty
        /// row just above it or pushes its cells down one row. Column names are then written into
        /// the header row, header styles are applied, and an auto filter is created if there is
        /// none. When the header is shown, the auto filter is deleted, the top row is cleared and
        /// the table starts one row lower. Every path, including failures, reaches the single
        /// return after `EXIT`, so the tracking started here is always stopped.
        /// </summary>
        internal ActionResult<Table> ToggleHeaders(bool autoUpdateSlicerCache, ref AdjustExpressionData adjustData)
        {
            // Find out the calculation events is available.
            WorkbookSet workbookSet = this.workbookSet;
            CalculationEngine calcEngine = workbookSet.CalculationEngine;
            // `onDemand` takes priority over `notifyAllChanges`, and the same pair of flags
            // decides which tracking is stopped at `EXIT`, so the start and stop calls always
            // match.
            bool onDemand = calcEngine.IsCalculationOnDemandDisabled();
            bool notifyAllChanges = workbookSet.IsCellValueChangedEventAvailable();

            // If the event or on-demand calculation is enabled, 
            // the calculation process shouldn't be done automatically after each action.
            if (onDemand) calcEngine.StartTrackingDirtyCells();
            else if (notifyAllChanges) workbookSet.StartTrackingValueChangedCells();

            // Starts as a success that wraps this table; each bail-out below replaces it with a
            // failed result before jumping to `EXIT`.
            ActionResult<Table> result = new ActionResult<Table>(this);

            Worksheet worksheet = this.worksheet;
            // Default row to redraw; each branch overwrites it with the first row whose look
            // changed.
            int firstRowToRefresh = _rangeRef.Row;
            // The UI invalidation category starts as table plus auto filter and picks up the
            // category of the row move when cells are shifted.
            ActionCategory category = ActionCategory.Table | ActionCategory.AutoFilter;

            // Headers hidden, so they are being shown; the else branch hides them.
            if (_headerRowCount == 0)
            {
                WorksheetDataStorage dataStorage = worksheet._dataStorage;
                int oldRow = _rangeRef.Row;
                int oldRow2 = _rangeRef.Row2;
                TableColumn[] tableColumns = _tableColumns;
                int colCount = tableColumns.Length;

                ActionData processingActionData;

                // If the row directly above the table is empty across all table columns, the
                // header goes there and the table grows upward with no data moving. Example: table
                // rows 5–10 with row 4 empty becomes 4–10, and `oldRow` and `oldRow2` both become
                // 4, so the later change notice covers only that row.
                if (oldRow > 0 && worksheet.Tables.IsEmptyRow(oldRow - 1, _rangeRef.Column, _rangeRef.Column2))
                {
                    // We should not check ShouldStopProcessing(), because undo usually goes through this path.
                    processingActionData = workbookSet._commandManager.CreateActionData(worksheet, oldRow - 1, _rangeRef.Column, oldRow - 1, _rangeRef.Column2, Actions.Table, ActionData.TABLE_ACTION_SHOW_HEADERS, this);
                    // Drops the old cell styles from the row that is about to become the header,
                    // before header styles are applied further down.
                    worksheet._styleStorage.Clear(oldRow - 1, _rangeRef.Column, 1, _rangeRef.ColumnCount);
                    // The range is unregistered while it still has its old bounds, then registered
                    // again with the new ones after the header is in place.
                    worksheet._actionManager.RemoveRange(ref _rangeRef, this);
                    _rangeRef.Row--;
                    oldRow = oldRow2 = _rangeRef.Row;
                }
                else
                {
                    // The table already ends on the sheet's last row, so nothing can be pushed
                    // down; the method fails before changing anything.
                    if (oldRow2 == worksheet._rowCount - 1)
                    {
                        result = ActionResult<Table>.Failed;
                        goto EXIT;
                    }

                    // The action data covers everything from the table's top row to the sheet's
                    // bottom row, because all of those cells in the table columns shift down by
                    // one.
                    processingActionData = workbookSet._commandManager.CreateActionData(worksheet, oldRow, _rangeRef.Column, worksheet._rowCount - 1, _rangeRef.Column2, Actions.Table, ActionData.TABLE_ACTION_SHOW_HEADERS, this);
                    // Another processing action can veto the shift; the method fails here, still
                    // without any change.
                    if (worksheet._actionManager.ShouldStopProcessing(ref processingActionData))
                    {
                        result = ActionResult<Table>.Failed;
                        goto EXIT;
                    }

                    // A processing action on the sheet is being done.
                    // So the out of table expressions should be moved at the same time.
                    // if we set "_isProcessingAction = true;",
                    // the out of table expressions will be moved with the row action.
                    // Please be aware that this only works if processing action was done and
                    // the order is also important.
                    _processingAction = StructuredObjectAction.InsertHeaderRow;

                    // A fresh success result is passed by reference to `MoveInternal`, which
                    // records the category of the move in it.
                    result = new ActionResult<Table>(this);

                    // Find what's the last modified row.
                    int lastModifiedRow = worksheet.LastNonEmptyRowIndex(_rangeRef.Column, _rangeRef.Column2);
                    int rowCount = worksheet.RowCount;

                    // Asks whether one row can be inserted at the table's top. A negative return
                    // is an error code that `GetErrorText` turns into the failure message.
                    int newRowCount = CalculateInsertingRowCount(false, worksheet, _rangeRef.Row, _rangeRef.Column, _rangeRef.Column2, 1, ShowTotals);
                    if (newRowCount >= 0)
                    {
                        // Fails with the "shifted" message if the bottom of the table, or the last
                        // non-empty cell in its columns, is already on the sheet's last row, or if
                        // the move fails. The move shifts `rowCount - oldRow - 1` rows down one.
                        // Example: 100 sheet rows and `oldRow` 5 move rows 5..98 to 6..99, which
                        // is 94 rows.
                        if (Math.Max(lastModifiedRow, _rangeRef.Row2) >= rowCount - 1
                            || !worksheet.MoveInternal(oldRow, _rangeRef.Column, oldRow + 1, _rangeRef.Column, rowCount - oldRow - 1, _rangeRef.Column2 - _rangeRef.Column + 1, BaseManipulationOptions.All, ref result, ref adjustData, true, false, null))
                        {
                            result = new ActionResult<Table>(Localizer.Exceptions.GetLocalizedText("Table.IsShifted", null));
                            // `_processingAction` must go back to None on every exit, or later
                            // edits would still be treated as a header insertion.
                            _processingAction = StructuredObjectAction.None;
                            goto EXIT;
                        }
                    }
                    else
                    {
                        _processingAction = StructuredObjectAction.None;
                        result = ActionResult<Table>.Fail(this, GetErrorText(newRowCount));
                        goto EXIT;
                    }

                    // The shift is done, so expressions outside the table no longer need to move
                    // along with it.
                    _processingAction = StructuredObjectAction.None;

                    // The old top row is now the empty header row and the data sits one row lower,
                    // so the table keeps its top and grows by one at the bottom.
                    worksheet._actionManager.RemoveRange(ref _rangeRef, this);
                    _rangeRef.Row2++;
                    // The change notice must cover the whole shifted block, down to the sheet's
                    // last row.
                    oldRow2 = worksheet.RowCount - 1;
                    // Adds the category of the move so that the UI redraws what it touched.
                    category |= result.Category;
                }

                // Update columns.
                for (int col = _rangeRef.Column, k = 0; col <= _rangeRef.Column2; col++)
                {
                    // `k` walks `_tableColumns` in step with the sheet column, from 0 for the
                    // table's first column.
                    String columnName = tableColumns[k].Name;
                    if (columnName != null)
                    {
                        // Writes the column name as the header cell's value.
                        worksheet.SetOverrideValue(_rangeRef.Row, col, columnName);
                    }
                    else
                    {

                        // A column without a name leaves its header cell empty instead of holding
                        // stale content.
                        dataStorage.Clear(_rangeRef.Row, col, 1, 1, true, true, false, true);
                    }
                    k++;
                }

                // From here on, `_rangeRef.Row` is the header row and the data starts one row
                // below it.
                _headerRowCount = 1;
                // `force: true` resolves the header's table style even when the row dxf id is
                // negative. The per-column accessors still give column-specific header formats
                // precedence.
                ApplyAutomatedStyles(0, colCount - 1, _rangeRef.Row, _headerRowCount, HeaderRowBorderDxfId, HeaderRowDxfId, _headerRowCellStyle, HeaderRowDxfIdAt, HeaderRowCellStyleAt, force: true);

                // Reset cell styles of table columns.
                // This is closed because any styles that should be used on the header doesn't fit in when applying table style.
                for (int i = 0; i < colCount; i++)
                {
                    // Reset the header style.
                    tableColumns[i]._headerRowDxfId = int.MinValue;
                    // This reset runs after the header styles above were applied, so each column's
                    // stored header format was used one last time and is then dropped.
                    SetHeaderRowStyle(i, null);
                }

                // Registers the table again with its grown bounds.
                worksheet._actionManager.AddRange(ref _rangeRef, new ActionNode(this));
                // Adjusts formulas that point at the table so they account for the inserted header
                // row.
                AdjustExpressionsForRange(ref adjustData, ref _rangeRef, StructuredObjectAction.InsertHeaderRow, AdjustType.InsertRow);

                // Completes the action data created in whichever of the two cases ran.
                processingActionData.ExecuteFinalize();

                // A header makes an auto filter possible, so one is created only if the table has
                // none. Slicer caches are then updated or auto-updated, as the caller asked.
                if (_autoFilter == null)
                {
                    CreateAutoFilter(worksheet);
                    UpdateSlicerCaches(autoUpdateSlicerCache);
                }

                // Reports the changed rows: just the new header row when the table grew upward, or
                // the whole shifted block when cells were pushed down.
                worksheet.NotifyDataChanged(oldRow, _rangeRef.Column, oldRow2, _rangeRef.Column2, true, ActionCategory.Data, true, true);

                // Find out which part should invalidate in UI.
                firstRowToRefresh = _rangeRef.Row + _headerRowCount;
            }
            else
            {
                // Hiding the header: the old top row is kept because it is cleared and reported
                // below.
                int oldTopRow = _rangeRef.Row;
                // Unregistered before `_rangeRef.Row` changes, and registered again after.
                worksheet._actionManager.RemoveRange(ref _rangeRef, this);

                // Clear filters if exist.
                if (_autoFilter != null)
                {
                    _autoFilter.Delete();
                }
                // The hook runs whether or not a filter existed.
                OnAutoFilterDeleted();

                // Save the old value and returns to see the false in OnRangeInserting().
                bool oldIsPasteAction = calcEngine._isChangingStructuredObject;
                // The previous value is saved and restored once the clear is done, so a caller
                // that had already set it keeps it.
                calcEngine._isChangingStructuredObject = true;
                // Set only while the header row is prepared and cleared, then reset to None.
                _processingAction = StructuredObjectAction.InsertHeaderRow;

                // Move out of table formulas with element reference or column reference.
                ActionData processingActionData = workbookSet._commandManager.CreateActionData(worksheet,
                    oldTopRow, _rangeRef.Column, oldTopRow, _rangeRef.Column2, -1, -1, false, Actions.Table, ActionData.TABLE_ACTION_SHOW_HEADERS, null, null);
                // The action data covers only the old header row. Preparing it moves formulas
                // outside the table that reference the header or its columns.
                PrepareProcessingAction(ref processingActionData);

                ActionCategory clearCategory;
                // Clears every kind of content and format from the header row, within the table's
                // columns only.
                worksheet.ClearInternal(oldTopRow, _rangeRef.Column, 1, _rangeRef.ColumnCount, BaseManipulationOptions.All, ref adjustData, false, true, out clearCategory);
                _processingAction = StructuredObjectAction.None;

                // The table now starts one row lower; its data rows stay where they are.
                _rangeRef.Row++;
                _headerRowCount = 0;
                worksheet._actionManager.AddRange(ref _rangeRef, new ActionNode(this));

                calcEngine._isChangingStructuredObject = oldIsPasteAction;

                // The new first row of the table is the first row to redraw.
                firstRowToRefresh = _rangeRef.Row;

                //Adjust references in formulas.
                AdjustExpressionsForRange(ref adjustData, ref _rangeRef, StructuredObjectAction.InsertHeaderRow, AdjustType.InsertRow);

                // No auto-update here; the slicers are only told to refresh their UI.
                UpdateSlicerCaches(false);
                // Only the removed header row changed content.
                worksheet.NotifyDataChanged(oldTopRow, _rangeRef.Column, oldTopRow, _rangeRef.Column2, true, ActionCategory.Data, true, true);
            }

        // Common exit for success and failure: tracking stops here, and the UI is refreshed only
        // on success.
        EXIT:

            // End tracking calculation events if enabled.
            if (onDemand) calcEngine.StopTrackingDirtyCells();
            else if (notifyAllChanges) workbookSet.StopTrackingValueChangedCells();

            // Redraws only the single row `firstRowToRefresh` across the table's columns, and only
            // when a UI manager is attached.
            if (result.Success && workbookSet._isUIManagerAttached)
            {
                UIManager uiManager = workbookSet._uiManager;
                uiManager.ResumeDataChanged(false, true, false);
                uiManager.Invalidate(worksheet, firstRowToRefresh, _rangeRef.Column, firstRowToRefresh, _rangeRef.Column2, category, this);
            }
            return result;
        }

        /// <summary>
        /// Called right after the auto filter creation on the table.
        /// </summary>
        protected internal virtual void OnAutoFilterCreated() { }

        /// <summary>
        /// Empty hook for derived classes; `ToggleHeaders` calls it after it deletes the auto
        /// filter.
        /// </summary>
        protected virtual void OnAutoFilterDeleted() { }

        /// <summary>
        /// Loops over the first `_size` entries of the slicer cache list. With `autoUpdate` set,
        /// each cache turns on auto update; otherwise each one only notifies its UI. With no
        /// caches, nothing happens.
        /// </summary>
        private void UpdateSlicerCaches(bool autoUpdate)
        {
            int count = _slicerCaches._size;
            if (count != 0)
            {
                var internalArray = _slicerCaches._innerArray;

                for (int i = 0; i != count; i++)
                {
                    var slicerCache = internalArray[i];

                    if (autoUpdate)
                    {
                        slicerCache.EnableAutoUpdate();
                    }
                    else
                    {
                        slicerCache.NotifyUI();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the styles of the header or totals row cells
        /// into the cell style and differential format of each table column.
        /// </summary>
        private void CaptureRowCellStyles(bool header)
        {
            // For each table column, reads the cell-level style of the header row (`header` true)
            // or of the bottom row (false), and stores it in that column's header or totals
            // fields. The stored values are a named style name and a differential format id. The
            // totals case reads `Row2` whatever the totals count is.
            Worksheet worksheet = Worksheet;
            WorksheetStyleStorage styleStorage = worksheet._styleStorage;
            WorkbookStyleStorage workbookStyleStorage = styleStorage._workbookStyleStorage;
            DifferentialFormatStorage differentialFormats = workbookStyleStorage._differentialFormats;
            StyleData[] styleDatas = workbookStyleStorage._styleDatas._valueLookup;
            NamedStyleData[] namedStyles = workbookStyleStorage._namedStyleDatas._valueLookup;

            TableColumn[] columns = _tableColumns;
            Reference rangeReference = _rangeRef;
            int rowIndex = header ? rangeReference.Row : rangeReference.Row2;
            int startColumn = rangeReference.Column;
            int endColumn = rangeReference.Column2;
            for (int column = startColumn; column <= endColumn; column++)
            {
                // `columnIndex` is 0-based within `_tableColumns`; `column` is the sheet column.
                int columnIndex = column - startColumn;
                int styleID = styleStorage.GetCellLevelCompositeStyle(rowIndex, column);
                // An unstyled cell resets the column's fields. The header name becomes null while
                // the totals name becomes `string.Empty`, and both dxf ids become `int.MinValue`.
                if (styleID <= 0)
                {
                    if (header)
                    {
                        columns[columnIndex]._headerRowCellStyle = null;
                        columns[columnIndex]._headerRowDxfId = int.MinValue;
                    }
                    else
                    {
                        columns[columnIndex]._totalsRowCellStyle = string.Empty;
                        columns[columnIndex]._totalsRowDxfId = int.MinValue;
                    }
                    continue;
                }
                StyleData styleData = styleDatas[styleID];
                var applyment = styleData._applyment;

                // Find out XF Id of NamedStyle for style in Cell.
                if (applyment != StyleFormatApplyment.All && styleData._xfId > 0)
                {
                    // A cell that builds on a named style, meaning its applyment is not All and it
                    // has a positive xf id, has that style's name recorded.
                    if (header)
                    {
                        columns[columnIndex]._headerRowCellStyle = namedStyles[styleData._xfId]._styleData._name;
                    }
                    else
                    {
                        columns[columnIndex]._totalsRowCellStyle = namedStyles[styleData._xfId]._styleData._name;
                    }
                }

                // No style format should apply if StyleFormatApplyment is none.
                if (applyment != StyleFormatApplyment.None)
                {
                    // Cuts the link to the named style and resets the style's fields against the
                    // workbook's normal style, as the applyment decides. What remains is stored as
                    // a differential format.
                    styleData._xfId = 0;
                    styleData.ResetBaseOnApplyment(ref workbookStyleStorage._normalStyleData);
                    // An empty remainder creates no format, and the column keeps whatever dxf id
                    // it already held.
                    if (!styleData.IsEmpty())
                    {
                        // Each captured cell adds its own interned differential format with a
                        // reference count of 1.
                        int dxfId = differentialFormats.Intern(ref styleData, 1L);
                        if (header)
                        {
                            columns[columnIndex]._headerRowDxfId = dxfId;
                        }
                        else
                        {
                            columns[columnIndex]._totalsRowDxfId = dxfId;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the automated style of the table range.
        /// </summary>
        internal void SetAutomatedStyles(int tblColumn, int tblColumn2, int row, int row2)
        {
            // Apply header's automated style.
            if (_headerRowCount != 0 && row <= _rangeRef.Row)
            {
                // Applies the header format only when the requested rows reach the header row, and
                // only to that one row.
                ApplyAutomatedStyles(tblColumn, tblColumn2, _rangeRef.Row, 1,
                    HeaderRowBorderDxfId, HeaderRowDxfId, _headerRowCellStyle,
                    HeaderRowDxfIdAt, HeaderRowCellStyleAt);
            }

            // Apply data's automated style.
            int firstDataRow = Math.Max(row, DataRow);
            // Clips the request to the data rows. Example: data rows 4..19 and a request for rows
            // 10..25 style rows 10..19, which is a count of 10.
            int lastDataRow = Math.Min(row2, DataRow2);
            ApplyAutomatedStyles(tblColumn, tblColumn2, firstDataRow, lastDataRow - firstDataRow + 1,
                int.MinValue, DataRowDxfId, _dataRowCellStyle,
                DataRowDxfIdAt, DataRowCellStyleAt);

            // Apply total's automated style.
            if (_totalsRowCount != 0 && row2 >= _rangeRef.Row2)
            {
                // Applies the totals format only when the requested rows reach the bottom row; the
                // per-column lookups here are the data-or-totals accessors.
                ApplyAutomatedStyles(tblColumn, tblColumn2, _rangeRef.Row2, 1,
                    TotalsRowBorderDxfId, TotalsRowDxfId, _totalsRowCellStyle,
                    DataOrTotalsDxfIdAt, DataOrTotalsCellStyleAt);
            }
        }

        /// <summary>
        /// Applies the row formats to whole table parts for columns `tblColumn..tblColumn2`. Each
        /// part is skipped when it has no dxf, no border dxf and no cell style. The default
        /// per-column lookups are used, with `force: true`.
        /// </summary>
        internal void SetAutomatedStyles(int tblColumn, int tblColumn2)
        {
            if (_headerRowCount != 0)
            {
                int dxfId = HeaderRowDxfId;
                int borderDxfId = HeaderRowBorderDxfId;
                if (dxfId != int.MinValue || borderDxfId != int.MinValue || !string.IsNullOrEmpty(_headerRowCellStyle))
                {
                    ApplyAutomatedStyles(tblColumn, tblColumn2, _rangeRef.Row, 1,
                        borderDxfId, dxfId, _headerRowCellStyle,
                        GetDefaultDxfId, GetDefaultCellStyle, force: true);
                }
            }
            {
                int dxfId = DataRowDxfId;
                if (dxfId != int.MinValue || !string.IsNullOrEmpty(_dataRowCellStyle))
                {
                    // The data row count is the total rows minus the header and totals rows.
                    // Example: 20 rows with one header and one totals row give 18.
                    ApplyAutomatedStyles(tblColumn, tblColumn2, DataRow, _rangeRef.RowCount - _headerRowCount - _totalsRowCount,
                        int.MinValue, dxfId, _dataRowCellStyle,
                        GetDefaultDxfId, GetDefaultCellStyle, force: true);
                }
            }
            if (_totalsRowCount != 0)
            {
                int dxfId = TotalsRowDxfId;
                int borderDxfId = TotalsRowBorderDxfId;
                if (dxfId != int.MinValue || borderDxfId != int.MinValue || !string.IsNullOrEmpty(_totalsRowCellStyle))
                {
                    ApplyAutomatedStyles(tblColumn, tblColumn2, _rangeRef.Row2, 1,
                        borderDxfId, dxfId, _totalsRowCellStyle,
                        GetDefaultDxfId, GetDefaultCellStyle, force: true);
                }
            }
        }

        /// <summary>
        /// Writes one table part's format into cells for table columns `tblColumn1..tblColumn2`,
        /// over `rowCount` rows starting at `row`. A column's own dxf or cell style takes
        /// precedence over the row default. With `firstTime`, the style is merged into the cells'
        /// existing styles. Otherwise it is interned and replaces the cell style ids.
        /// </summary>
        private void ApplyAutomatedStyles(int tblColumn1, int tblColumn2, int row, int rowCount,
            int borderDxfId, int dxfId, string cellStyleName,
            Func<int, int> getDxfIdFunc, Func<int, string> getCellStyleFunc,
            bool firstTime = false, bool force = false)
        {
            Styles styles = worksheet._workbook._styles;

            bool flattenStyles = styles.IsFlattenStyles;
            StyleDataStorage styleDatas = styles._workbookStyleStorage._styleDatas;
            WorksheetStyleStorage styleStorage = worksheet._styleStorage;

            StyleData defaultStyleData;
            bool hasDefaultStyleData;
            // Without `force`, a negative `dxfId` means no row default, so columns without their
            // own format are left alone.
            if (force || dxfId >= 0)
            {
                hasDefaultStyleData = ResolveTableStyle(borderDxfId, dxfId, cellStyleName, out defaultStyleData);
            }
            else
            {
                hasDefaultStyleData = false;
                defaultStyleData = StyleData.Empty;
            }
            // The row default is interned lazily, once, with a reference count of 1; every later
            // column adds one more reference. Example: three columns using the default give one
            // `Intern` call and two `IncreaseRefCount` calls, for a count of 3.
            int defaultStyleId = int.MinValue;

            // Sheet column of the table's first column; `col + tableColumn` turns a table-relative
            // index into a grid column. Example: a table starting at column 2 maps `col` 0 to
            // column 2.
            int tableColumn = _rangeRef.Column;

            // Apply the column's own style, or else the default style of the row.
            for (int col = tblColumn1; col <= tblColumn2; col++)
            {
                // Both lookups take the table-relative column index; `int.MinValue` and null mean
                // that the column has no format of its own.
                int columnDxfId = getDxfIdFunc(col);
                string columnCellStyle = getCellStyleFunc(col);

                if (columnDxfId != int.MinValue || columnCellStyle != null)
                {
                    StyleData styleData;
                    // Merge the styles.
                    ResolveTableStyle(int.MinValue, columnDxfId, columnCellStyle, out styleData);

                    if (firstTime)
                    {
                        if (rowCount == 1)
                        {
                            // A single cell uses the one-cell overload; several rows use the range
                            // overload, both in this one column.
                            worksheet.MergeTableAutomatedStyleOnResize(row, col + tableColumn, ref styleData);
                        }
                        else
                        {
                            worksheet.MergeTableAutomatedStyleOnResize(
                                row, col + tableColumn, row + rowCount - 1, col + tableColumn, ref styleData);
                        }

                        // A font interned while the style was resolved may no longer be referenced
                        // after the merge, so it is released if unused.
                        ReleaseUnusedFont(ref styleData);
                    }
                    else
                    {
                        // Applyment is recomputed from the set members only when the styles are
                        // not flattened.
                        if (!flattenStyles) styleData.UpdateApplymentBaseOnMembers();
                        // Each column override is interned on its own with a reference count of 1
                        // before it is written.
                        int styleId = styleDatas.Intern(ref styleData, 1L);
                        if (rowCount == 1)
                        {
                            styleStorage.SetStyle(row, col + tableColumn, styleId);
                        }
                        else
                        {
                            // Several rows get the same style id in one fill, down this column
                            // only.
                            styleStorage.Fill(row, col + tableColumn, rowCount, 1, styleId, true);
                        }
                    }
                }
                else if (hasDefaultStyleData)
                {
                    if (firstTime)
                    {
                        StyleData styleData = defaultStyleData;
                        if (rowCount == 1)
                        {
                            worksheet.MergeTableAutomatedStyleOnResize(row, col + tableColumn, ref styleData);
                        }
                        else
                        {
                            worksheet.MergeTableAutomatedStyleOnResize(
                                row, col + tableColumn, row + rowCount - 1, col + tableColumn, ref styleData);
                        }

                        ReleaseUnusedFont(ref styleData);
                    }
                    else
                    {
                        if (defaultStyleId == int.MinValue)
                        {
                            // Saves StyleData in StyleDataList.
                            if (!flattenStyles) defaultStyleData.UpdateApplymentBaseOnMembers();
                            defaultStyleId = styleDatas.Intern(ref defaultStyleData, 1L);
                        }
                        else
                        {
                            styleDatas.IncreaseRefCount(defaultStyleId);
                        }

                        // Sets the style.
                        if (rowCount == 1)
                        {
                            styleStorage.SetStyle(row, col + tableColumn, defaultStyleId);
                        }
                        else
                        {
                            styleStorage.Fill(row, col + tableColumn, rowCount, 1, defaultStyleId, true);
                        }
                    }
                }
            }
            // Releases the default's font if nothing uses it after all columns were processed.
            ReleaseUnusedFont(ref defaultStyleData);
        }

        /// <summary>
        /// Builds one style from a differential format, a named style and a border format. It
        /// returns false, with an empty style, only when there is no dxf and the style name is
        /// empty or not found. Every resolved style gets the normal font's color if its font has
        /// none.
        /// </summary>
        private bool ResolveTableStyle(int borderDxfId, int styleDxfId, String styleName, out StyleData styleData)
        {
            Styles styles = worksheet._workbook._styles;
            WorkbookStyleStorage styleStorage = styles._workbookStyleStorage;

            DifferentialFormatStorage differentialFormats = styleStorage._differentialFormats;

            if (styleDxfId != int.MinValue)
            {
                // Starts from the dxf, with applyment derived from its members and fill colors
                // swapped if needed.
                styleData = differentialFormats.Get(styleDxfId);
                styleData.UpdateApplymentBaseOnMembers();
                styleData.SwapColorIfNeed(styleStorage._fills);

                if (!string.IsNullOrEmpty(styleName))
                {
                    // An unknown style name returns `int.MinValue`, and the dxf is then used
                    // alone.
                    int namedStyleDataID = styles.GetNamedStyleDataID(styleName, false);
                    if (namedStyleDataID != int.MinValue)
                    {
                        StyleData namedStyleData = styleStorage._namedStyleDatas.Get(namedStyleDataID)._styleData;

                        StyleFormatApplyment applyment = styleData.GetApplymentBaseOnMembers();
                        // If the named style and the dxf together do not cover every format part,
                        // the named style is first laid over the workbook's normal style, so the
                        // missing parts come from the normal style.
                        if ((namedStyleData._applyment | applyment) != StyleFormatApplyment.All)
                        {
                            StyleData normalStyle = styleStorage._normalStyleData;
                            namedStyleData.ApplyTo(ref normalStyle);
                            namedStyleData = normalStyle;
                        }

                        // When both sides carry different fonts, the merged font combines them,
                        // takes the normal font's color if none is set, and is interned as a new
                        // font id.
                        styleData.Merge(ref namedStyleData);
                        // Use color of named style if user doesn't set
                        if (styleData._fontID != int.MinValue && namedStyleData._fontID != int.MinValue
                            && styleData._fontID != namedStyleData._fontID)
                        {
                            Font resultFont = styleStorage._fonts._valueLookup[styleData._fontID];
                            Font namedStyleFont = styleStorage._fonts._valueLookup[namedStyleData._fontID];

                            resultFont.Merge(ref namedStyleFont, true);
                            if (!resultFont.IsSet(FontAttributes.Color))
                            {
                                // Use the color of the normal font when no color is set.
                                resultFont.Color = styleStorage._normalNamedFont.Color;
                            }

                            styleData._fontID = styleStorage._fonts.Intern(ref resultFont, 0L);
                        }

                        // We don't change the xfId if it's already set.
                        if (styleData._xfId <= 0) styleData._xfId = namedStyleDataID;
                    }
                }
            }
            else if (!string.IsNullOrEmpty(styleName))
            {
                // Without a dxf, the result is the named style itself, with its name cleared, its
                // xf id pointing at it and applyment None, so that the cell defers to the named
                // style.
                int namedStyleDataID = styles.GetNamedStyleDataID(styleName, false);
                if (namedStyleDataID != int.MinValue)
                {
                    styleData = styleStorage._namedStyleDatas.Get(namedStyleDataID)._styleData;
                    styleData._name = null;
                    styleData._xfId = namedStyleDataID;
                    styleData._applyment = StyleFormatApplyment.None;
                }
                else
                {
                    styleData = StyleData.Empty;
                    return false;
                }
            }
            else
            {
                styleData = StyleData.Empty;
                return false;
            }

            // Applies to every resolved style, including ones whose font came through unchanged.
            if (styleData._fontID != int.MinValue)
            {
                // Use the color of the normal font when the font has no color.
                Font resultFont = styleStorage._fonts.Get(styleData._fontID);
                if (!resultFont.IsSet(FontAttributes.Color))
                {
                    resultFont.Color = styleStorage._normalNamedFont.Color;
                    styleData._fontID = styleStorage._fonts.Intern(ref resultFont, 0L);
                }
            }

            if (borderDxfId != int.MinValue)
            {
                // The border dxf gives only its border id; a dxf without a border leaves the
                // style's border as it is.
                borderDxfId = differentialFormats.Get(borderDxfId)._borderID;
                if (borderDxfId != int.MinValue)
                {
                    // Border from TableColumn always override other borders.
                    if (styleData._borderID == int.MinValue)
                    {
                        // The style had no border, so the border from the border dxf is used
                        // directly.
                        styleData._borderID = borderDxfId;
                    }
                    else
                    {
                        var borders = styleStorage._borders;
                        // If default border is not set, don't merge the border.
                        Border thisBorder = borders.Get(borderDxfId);
                        // With a border on both sides, the dxf border is the base and the style's
                        // border is merged into it. This happens only when the dxf border has at
                        // least one side set, and the result is interned.
                        if (thisBorder.HasAtLeastOneSide())
                        {
                            Border anotherBorder = borders.Get(styleData._borderID);
                            // Merge border if not default.
                            thisBorder.Merge(ref anotherBorder, BorderSides.Default);
                            styleData._borderID = borders.Intern(thisBorder, 0L);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Asks the font store to remove the style's font if it is unused; `int.MinValue` means no
        /// font.
        /// </summary>
        private void ReleaseUnusedFont(ref StyleData defaultStyleData)
        {
            int fontId = defaultStyleData._fontID;
            if (fontId != int.MinValue)
            {
                var styles = worksheet._workbook._styles._workbookStyleStorage;
                styles._fonts.RemoveUnused(fontId);
            }
        }

        /// <summary>
        /// Fills each table column's calculated formula into the empty cells of its data rows,
        /// leaving every cell that already has content unchanged. `row2` is a row count, not a last
        /// row: row 5 with `row2` 3 covers rows 5..7.
        /// </summary>
        private void ApplyColumnExpressions(int tableColumn, int tableColumn2, int row, int row2)
        {
            int startCol = _rangeRef.Column;

            ColumnDataJumper jumper = new ColumnDataJumper();

            Worksheet sheet = worksheet;
            WorksheetDataStorage dataStorage = sheet._dataStorage;
            int rowEnd = row + row2 - 1;
            TableColumnCollection tableColumns = _tableColumns;
            Workbook workbook = sheet._workbook;
            FormulaEngine formulaEngine = workbook._formulaEngine;

            for (int col = tableColumn; col <= tableColumn2; col++)
            {
                int gridCol = col + startCol;
                // Uses the stored expression. If there is none, the text formula is parsed in the
                // context of the first data row of that column.
                Expression expr = tableColumns[col]._expression;
                if (expr == null)
                {
                    var formula = tableColumns[col]._formula;
                    if (!string.IsNullOrEmpty(formula))
                    {
                        // The parse happens between `EnterContext` and `ExitContext`, so
                        // references resolve relative to that cell.
                        formulaEngine.EnterContext(sheet, DataRow, gridCol, true);
                        formulaEngine.Parse(formula, out expr, false);
                        formulaEngine.ExitContext();
                    }
                }

                if (expr == null)
                {
                    // A column with neither an expression nor a formula is skipped.
                    continue;
                }

                // Converts IDs to sheet index and table name.
                if (expr != null && (expr._exprFlags & ExpressionFlags.StructuredReference) != 0)
                {
                    // Structured references stored as ids are converted to sheet index and table
                    // name before interning.
                    expr = CalculationEngine.MapIdToTableObject(expr, workbook, true);
                }
                CalculationEngine calcEngine = sheet._workbookSet._calcEngine;
                // The interned expression can be shared by every filled cell.
                expr = calcEngine.Intern(expr);

                // In array-style columns, each empty cell gets its own single-cell array formula
                // anchored at that cell. Otherwise a whole empty block shares one expression.
                bool isArrayStyleFormula = tableColumns[col]._isArrayStyleFormula;

                ColumnData column = dataStorage.GetColumn(gridCol);
                // Walks this one column block by block from `row` to `rowEnd`; only blocks of type
                // Empty are written.
                jumper.Init(sheet, gridCol, gridCol, row, rowEnd, true, true);

                while (jumper.MoveNextBlock())
                {
                    switch (jumper.DataType)
                    {
                        case ColumnData.DataType.Empty:
                            {
                                if (isArrayStyleFormula)
                                {
                                    for (int R = jumper.RowIndex; R <= jumper.RowIndex2; R++)
                                    {
                                        ArrayFormulaExpression arrayExpr = new ArrayFormulaExpression(sheet, new Reference(R, gridCol, R, gridCol), expr);
                                        column.SetExpression(R, R, calcEngine.Intern(arrayExpr));
                                    }
                                }
                                else
                                {
                                    column.SetExpression(jumper.RowIndex, jumper.RowIndex2, expr);
                                }
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the totals formula for the column: a sum when the column holds only numbers, otherwise a count.
        /// </summary>
        internal Expression DetectTotalsRowFormula(int column, int row, int row2, out TotalsCalculation function)
        {
            // Picks SUM when the data scanned holds at least one number and nothing else, and
            // COUNT otherwise. Empty cells are skipped. Example: 3 numbers and a blank give Sum;
            // adding one text cell gives Count; an all-blank range gives Count.
            ColumnDataJumper jumper = new ColumnDataJumper();
            int col = _rangeRef.Column + column;
            // `column` is relative to the table; a null result means the sheet column has no data,
            // and the method returns Count.
            ColumnData data = jumper.Init(worksheet, col, col, row, row2, false, true);
            bool hasNumber = false;
            bool hasOtherValue = false;

            if (data != null)
            {
                while (jumper.MoveNextBlock())
                {
                    switch (jumper.DataType)
                    {
                        case ColumnData.DataType.Empty:
                            continue;

                        case ColumnData.DataType.SByte:
                        case ColumnData.DataType.Byte:
                        case ColumnData.DataType.Int16:
                        case ColumnData.DataType.UInt16:
                        case ColumnData.DataType.Int32:
                        case ColumnData.DataType.UInt32:
                        case ColumnData.DataType.Single:
                        case ColumnData.DataType.Double:
                        case ColumnData.DataType.Int64:
                        case ColumnData.DataType.UInt64:
                        case ColumnData.DataType.Decimal:
                        {
                            hasNumber = true;
                            continue;
                        }
                        // A formula block is walked entry by entry in the formula heap, from
                        // `ArrayIndex` for `Length` entries, with `row3` following the sheet row.
                        case ColumnData.DataType.Formula:
                        {
                            var context = workbookSet._calcEngine._evaluationContext;
                            var formulaValues = data._formulaDataHeap.Values;
                            int arrayIndex = jumper.ArrayIndex;
                            int end = arrayIndex + jumper.Length;
                            int row3 = jumper.RowIndex;
                            while (arrayIndex < end)
                            {
                                ref FormulaData formulaData = ref formulaValues[arrayIndex];
                                // Only formulas that are neither calculated nor being calculated
                                // are evaluated here.
                                if ((formulaData._flags & (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.Calculated)) == 0)
                                {
                                    formulaData.EnsureCalculated(context, data, row3);
                                }
                                FormulaData.ValueType valueType = formulaData._valueType;
                                // Any result type ordered after Number in the enum counts as a
                                // non-number.
                                if (valueType > FormulaData.ValueType.Number)
                                {
                                    hasOtherValue = true;
                                    break;
                                }
                                hasNumber = true;
                                arrayIndex++;
                                row3++;
                            }
                            // `break` here leaves the switch and reaches the lines below, which
                            // end the scan.
                            if (hasOtherValue) break;
                            continue;
                        }
                    }
                    // Reached by every data type not listed above, which all count as non-numbers.
                    hasOtherValue = true;
                    break;
                }
            }

            if (hasNumber && !hasOtherValue)
            {
                // A data-bound scan releases the strings it interned, whichever function is
                // chosen.
                if (jumper._isUsedDataBinding)
                {
                    jumper.ColumnData.ReleaseInternedStrings();
                }
                // `function` is assigned inside the call; the expression references the column by
                // its id.
                return BuildTotalsFunctionExpression(function = TotalsCalculation.Sum, _tableColumns[column]._id);
            }
            else
            {
                if (jumper._isUsedDataBinding)
                {
                    jumper.ColumnData.ReleaseInternedStrings();
                }
                return BuildTotalsFunctionExpression(function = TotalsCalculation.Count, _tableColumns[column]._id);
            }
        }

        #endregion Internals and Privates

        #region Interface implementations

        #region ISortOwner

        Worksheet ISortOwner.Worksheet => worksheet;
        Sort ISortOwner.Sort { get => _sort; set => _sort = value; }

        /// <summary>
        /// Only the data rows are sorted. Example: rows 3..20 with one header and one totals row
        /// sort rows 4..19.
        /// </summary>
        Reference ISortOwner.SortingRange
        {
            get
            {
                var range = _rangeRef;

                if (_headerRowCount != 0)
                    range.Row += _headerRowCount;

                if (_totalsRowCount != 0)
                    range.Row2 -= _totalsRowCount;

                return range;
            }
        }

        /// <summary>
        /// The whole table, including header and totals rows.
        /// </summary>
        Reference ISortOwner.Range => _rangeRef;

        #endregion ISortOwner

        /// <summary>
        /// Gets the <see cref="Sort"/> object from the current <see cref="Table"/> object.
        /// </summary>
        public Sort Sort => _sort ?? (_sort = workbookSet._factory.GetSort(this));

        #region ITable

        /// <summary>
        /// `Sort` is created through the factory on first access and cached in `_sort`.
        /// </summary>
        ISort ITable.Sort => Sort;

        IAutoFilter ITable.AutoFilter => AutoFilter;

        #endregion ITable

        #region IAutoFilterOwner

        Worksheet IAutoFilterOwner.Worksheet => worksheet;

        /// <summary>
        /// An auto filter treats the first row as a header exactly when headers are shown; sorting
        /// through the sort owner leaves it as a guess.
        /// </summary>
        YesNoGuess IAutoFilterOwner.DefaultSortHeader => ShowHeaders ? YesNoGuess.Yes : YesNoGuess.No;

        YesNoGuess ISortOwner.DefaultSortHeader => YesNoGuess.Guess;

        AutoFilter IAutoFilterOwner.AutoFilter => _autoFilter;

        /// <summary>
        /// Drops the table's reference to the filter and marks the drop-down as hidden; the filter
        /// object is not deleted here.
        /// </summary>
        void IAutoFilterOwner.RemoveFilter()
        {
            var range = _autoFilter._rangeRef;
            _autoFilter = null;

            _autoFilterDropDownShown = false;
        }

        /// <summary>
        /// Hiding buttons always marks the drop-down as hidden. Showing them marks it as shown only
        /// if no filter column still hides its button.
        /// </summary>
        void IAutoFilterOwner.NotifyFilterButtonHiddenChanged(bool value)
        {
            if (value)
            {
                _autoFilterDropDownShown = false;
            }
            else
            {
                AutoFilterColumn[] filterColumns = _autoFilter._filterColumns;
                for (int i = 0, count = _autoFilter._filterColumnsLength; i < count; i++)
                {
                    if (filterColumns[i].HiddenButton)
                    {
                        _autoFilterDropDownShown = false;
                        return;
                    }
                }
                _autoFilterDropDownShown = true;
            }
        }

        /// <summary>
        /// The requested bounds are not used; the filter is built for the table itself.
        /// </summary>
        AutoFilter IAutoFilterOwner.CreateAutoFilter(Worksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            return CreateAutoFilter(worksheet);
        }

        bool IAutoFilterOwner.ShowDropDownButton => ShowAutoFilterDropDown;

        #endregion IAutoFilterOwner

        #region IStructuredObject

        int IStructuredObject.HeaderRowCount => _headerRowCount;

        int IStructuredObject.TotalsRowCount => _totalsRowCount;

        #endregion IStructuredObject

        #region ITableColumn
        public string GetColumnFormula(int index)
        {
            return _tableColumns[index].Formula;
        }

        /// <summary>
        /// Sets the formula of a table column and fills it into the data rows.
        /// </summary>
        public bool SetColumnFormula(int index, String formula, bool alwaysFill = true, bool fillIfEmpty = true)
        {
            // Sets a column's calculated formula and, depending on the flags, writes it into the
            // data rows. Since `&&` binds tighter than `||`, cells are written when `alwaysFill`
            // is set, or when `fillIfEmpty` is set and the data rows of the column are empty. It
            // returns false only when a non-empty formula fails to parse.
            WorkbookSet workbookSet = this.workbookSet;
            CalculationEngine calcEngine = workbookSet.CalculationEngine;

            // Find out the calculation events is available.
            bool onDemand = calcEngine.IsCalculationOnDemandDisabled();
            bool notifyAllChanges = workbookSet.IsCellValueChangedEventAvailable();

            // If the event or on-demand calculation is enabled, 
            // the calculation process shouldn't be done automatically after each action.
            if (onDemand) calcEngine.StartTrackingDirtyCells();
            else if (notifyAllChanges) workbookSet.StartTrackingValueChangedCells();

            bool result = false;

            Workbook workbook = worksheet._workbook;
            int column = _rangeRef.Column + index;
            int dataRow = DataRow;
            if (string.IsNullOrEmpty(formula))
            {
                // An empty formula clears the stored expression and, under the same fill rule, the
                // expressions in the column's data cells.
                _tableColumns[index]._expression = null;
                _tableColumns[index]._formula = string.Empty;

                // Delete Expression in cells
                if (alwaysFill || fillIfEmpty && worksheet._dataStorage.GetColumn(column).IsEmpty(dataRow, DataRow2))
                {
                    worksheet.SetExpression(dataRow, column, DataRow2, column, null, false, true);
                }
                result = true;
            }
            else
            {
                // Parsed in the context of the first data row; a null result leaves the column and
                // its cells untouched.
                Expression expression = worksheet.ParseFormula(formula, dataRow, column, null, false);
                if (expression != null)
                {
                    if (alwaysFill || fillIfEmpty && worksheet._dataStorage.GetColumn(column).IsEmpty(dataRow, DataRow2))
                    {
                        worksheet.SetExpression(dataRow, column, DataRow2, column, expression, false, true);
                    }

                    // Converts IDs to sheet index and table name.
                    if (expression != null && (expression._exprFlags & ExpressionFlags.StructuredReference) != 0)
                    {
                        // The stored column expression is the parsed one, converted to table
                        // objects and then back to id form. `_formula` is emptied, so
                        // `ApplyColumnExpressions` uses `_expression` from then on.
                        expression = CalculationEngine.MapIdToTableObject(expression, workbook, false);
                    }

                    _tableColumns[index]._expression = CalculationEngine.MapTableObjectToId(expression, workbook);
                    _tableColumns[index]._formula = string.Empty;
                    result = true;
                }
            }

            // Stops the tracking that was started at the top of this method.
            if (onDemand) calcEngine.StopTrackingDirtyCells();
            else if (notifyAllChanges) workbookSet.StopTrackingValueChangedCells();

            return result;
        }

        /// <summary>
        /// Sets a formula for the cell in the totals row, if the totals row is shown. Null or empty string value clear the expression.
        /// </summary>
        public bool SetTotalsRowFormula(int index, String formula)
        {
            // Find out the calculation events is available.
            WorkbookSet workbookSet = this.workbookSet;
            CalculationEngine calcEngine = workbookSet.CalculationEngine;
            bool onDemand = calcEngine.IsCalculationOnDemandDisabled();
            bool notifyAllChanges = workbookSet.IsCellValueChangedEventAvailable();

            // If the event or on-demand calculation is enabled, 
            // the calculation process shouldn't be done automatically after each action.
            if (onDemand) calcEngine.StartTrackingDirtyCells();
            else if (notifyAllChanges) workbookSet.StartTrackingValueChangedCells();

            bool result = false;

            int column = _rangeRef.Column + index;
            // The column fields are updated even when the totals row is hidden; the cell is
            // written only while it is shown.
            int row = TotalsRow;

            // Invalidate old dynamic array formula if exists in total row.
            worksheet.InvalidateDynamicArrayCell(row, column, 1, 1);
            if (string.IsNullOrEmpty(formula))
            {
                _tableColumns[index]._totalsRowExpression = null;
                _tableColumns[index]._totalsRowFormula = string.Empty;
                _tableColumns[index]._totalsRowFunction = TotalsCalculation.None;
                if (_totalsRowCount != 0)
                {
                    worksheet._dataStorage.GetColumn(column).Clear(row, 1, true);
                    // When every value change must be reported, the cleared cell is tracked as
                    // calculated.
                    if (workbookSet.ShouldNotifiedAllCellValueChanges())
                    {
                        workbookSet.TrackCalculatedCell(worksheet, column, row);
                    }
                    worksheet.NotifyDataChanged(row, column, row, column, true, ActionCategory.Data, false, true);
                }
                result = true;
            }
            else
            {
                Expression expression;
                // A formula that fails to parse stores nothing and returns false.
                if ((expression = worksheet.ParseFormula(formula, row, column, null, false)) != null)
                {
                    if (_totalsRowCount != 0)
                    {
                        // While the totals row is shown, the interned expression goes into both
                        // the cell and the column. When it is hidden, the parsed expression is
                        // kept as it is.
                        expression = workbookSet._calcEngine.Intern(expression);
                        worksheet._dataStorage.GetColumn(column).SetExpression(row, expression);
                        worksheet.NotifyDataChanged(row, column, row, column, true, ActionCategory.Data, false, true);
                    }
                    _tableColumns[index]._totalsRowExpression = expression;
                    // A formula set as text always marks the column's totals function as Custom.
                    _tableColumns[index]._totalsRowFunction = TotalsCalculation.Custom;
                    result = true;
                }
            }

            if (onDemand) calcEngine.StopTrackingDirtyCells();
            else if (notifyAllChanges) workbookSet.StopTrackingValueChangedCells();
            return result;
        }

        /// <summary>
        /// Sets a function for the cell in the totals row, if the totals row is shown. None value clears the expression.
        /// </summary>
        public bool SetTotalsRowFormula(int index, TotalsCalculation function)
        {
            // Custom is rejected here; only the string overload can set it.
            if (function == TotalsCalculation.Custom)
            {
                return false;
            }

            Expression expression;
            Worksheet worksheet = this.worksheet;
            if (function == TotalsCalculation.None)
            {
                expression = null;
            }
            else
            {
                // Builds SUBTOTAL with the function code as its first argument and a structured
                // reference to the column, by its id, as its second.
                var args = new Expression[]
                    {
                        IntegerExpression.Create((int)function),
                        new StructuredReferenceExpression(
                            this,
                            StructuredItemSpecifiers.None,
                            (int)_tableColumns[index]._id)
                    };

                expression = worksheet._workbook._formulaEngine.CreateFunction(BuiltInDatas.GetFunction(BuiltinFunction.SUBTOTAL), args, false);
            }

            int column = _rangeRef.Column + index;
            int row = TotalsRow;

            // Cells and tracking are touched only while the totals row is shown; the column fields
            // below are set either way.
            if (_totalsRowCount != 0)
            {
                // Invalidate old dynamic array formula if exists in total row.
                worksheet.InvalidateDynamicArrayCell(row, column, 1, 1);

                WorkbookSet workbookSet = this.workbookSet;
                CalculationEngine calcEngine = workbookSet.CalculationEngine;

                bool onDemand = calcEngine.IsCalculationOnDemandDisabled();
                bool notifyAllChanges = workbookSet.IsCellValueChangedEventAvailable();

                // If the event or on-demand calculation is enabled, 
                // the calculation process shouldn't be done automatically after each action.
                if (onDemand) calcEngine.StartTrackingDirtyCells();
                else if (notifyAllChanges) workbookSet.StartTrackingValueChangedCells();

                if (expression == null)
                {
                    // None clears the totals cell, and when every value change must be reported,
                    // the cell is tracked as calculated.
                    worksheet._dataStorage.GetColumn(column).Clear(row, 1, true);
                    if (workbookSet.ShouldNotifiedAllCellValueChanges())
                    {
                        workbookSet.TrackCalculatedCell(worksheet, column, row);
                    }
                }
                else
                {
                    // Intern the expression before storing it.
                    expression = workbookSet._calcEngine.Intern(expression);
                    worksheet._dataStorage.GetColumn(column).SetExpression(row, expression);
                }

                worksheet.NotifyDataChanged(row, column, row, column, true, ActionCategory.Data, false, true);

                if (onDemand) calcEngine.StopTrackingDirtyCells();
                else if (notifyAllChanges) workbookSet.StopTrackingValueChangedCells();
            }

            _tableColumns[index]._totalsRowExpression = expression;
            _tableColumns[index]._totalsRowFunction = function;
            // A totals function replaces any label on the column.
            _tableColumns[index]._totalsRowLabel = null;

            return true;
        }

        /// <summary>
        /// Sets a string label for the cell in the totals row, if the totals row is shown. Null clears the expression.
        /// </summary>
        public void SetTotalsRowLabel(int index, String text)
        {
            // A label replaces any totals formula or function, and the column always stores it.
            // While the totals row is shown, the text is written into the cell, and a null text
            // clears the cell's value.
            int column = _rangeRef.Column + index;
            int row = TotalsRow;

            _tableColumns[index]._totalsRowExpression = null;
            _tableColumns[index]._totalsRowFormula = string.Empty;
            _tableColumns[index]._totalsRowFunction = TotalsCalculation.None;
            _tableColumns[index]._totalsRowLabel = text;

            if (_totalsRowCount != 0)
            {
                if (text != null)
                {
                    worksheet._dataStorage.GetColumn(column).SetValue(row, text);
                }
                else
                {
                    worksheet._dataStorage.Clear(row, column, 1, 1, true, true, false, true);
                }
                worksheet.NotifyDataChanged(row, column, row, column, true, ActionCategory.Data, false, true);
            }
        }

        public void SetColumnName(int index, String text)
        {
            // Delegates to `SetColumnNameInternal` with fixed flags and discards its out value.
            SetColumnNameInternal(index, text, true, out _, false, false);
        }
        #endregion ITableColumn
        #endregion Interface implementations
    }
}
