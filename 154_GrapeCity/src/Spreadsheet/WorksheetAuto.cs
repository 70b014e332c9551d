/*
 * Reads a cell's value converted to the type its display format implies, exposes virtual hooks for
 * override values, formulas and text, writes one boolean across a range, and removes whole rows or
 * columns. The removal methods follow a fixed order: build action data through the command manager
 * and let the action manager stop it, start dirty-cell or value-changed tracking, suspend
 * processing of untouched expression ranges, clear the band, shift every storage, split
 * conditional formats and validations in this and other sheets, shrink the count, then resume
 * processing and notify the UI. Each path that starts tracking stops it before returning. Pivot
 * tables in the removed band are dropped or shifted, and pivot caches sourced on this sheet are
 * told of the change.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.UI;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet {
    public partial class Worksheet : WorksheetBase {
        #region IWorksheet Members
        public object GetFormattedValue(int row, int column) {
            // When the column has no storage, the method skips all format work and returns null at
            // the end.
            var column1 = this._dataStorage[column];
            if (column1 != null) {
                Styles table1 = this._workbook._styles;
                FormatConditions table2 = _formatConditions;
                NumberFormat numFmt = default;
                int numberFormatId = 0;
                bool fromConditionalFormat = false;
                // Conditional formats are evaluated first; when their result carries a non-empty
                // number format, that id takes precedence over the cell's style format.
                if (table2 != null && table2.IsAvailable(true)) {
                    var cfExecutedResult = table2.Execute(row, column, null);
                    numFmt = cfExecutedResult.Format._numFmt;
                    if (!numFmt.IsEmpty()) {
                        numberFormatId = numFmt._id;
                        fromConditionalFormat = true;
                    }
                }
                if (!fromConditionalFormat) {
                    // Otherwise the displayed format id comes from the style chain; only ids of
                    // 164 and above are fetched from the workbook's number format store, and lower
                    // ids are classified by the switch below.
                    numberFormatId = table1.GetDisplayNumberFormatId(this, row, column);
                    if (numberFormatId >= 164) {
                        numFmt = table1._workbookStyleStorage._numberFormats.Get(numberFormatId);
                    }
                }
                bool asNumber = false, asDate = false, asTime = false;
                if (numberFormatId >= 164) {
                    IFormatter formatter = numFmt.GetFormatterInternal(table1._workbookStyleStorage._numberFormats, _workbookSet.Culture, _workbookSet.LanguagePackage, NumberFormatConvertMode.None);
                    if (formatter.ContainsDateTimeFormat()) {
                        asDate = true;
                    } else if (formatter.ContainsCurrencyFormat(-1)) {
                        asNumber = true;
                    } else {
                        return column1.GetValue(row);
                    }
                }
                else {
                    // Built-in ids are grouped by value: 6, 8 and 41 to 44 as numbers; 14, 16, 18,
                    // 19 and 22 as dates; 20, 21 and 45 to 47 as times. Every other id, including
                    // 0, leaves all three flags false and reaches the raw stored value at the end.
                    switch (numberFormatId) {
                        case 6:
                        case 8:
                        asNumber = true;
                        break;
                        case 14:
                        case 16:
                        case 18:
                        case 19:
                        case 22:
                        asDate = true;
                        break;
                        case 20:
                        case 21:
                        case 45:
                        case 46:
                        case 47:
                        asTime = true;
                        break;
                        default:
                        if (numberFormatId >= 41 && numberFormatId <= 44) {
                            asNumber = true;
                        }
                        break;
                    }
                }
                // The value is read through the calc engine's evaluation context. Numbers,
                // logicals and errors pass through, DateTime and TimeSpan become serial numbers
                // using the workbook's 1904 and Lotus settings, an empty cell yields null, and
                // other types return the stored value.
                if (asNumber) {
                    var cellValue1 = new CellValue();
                    column1.GetValue(_workbookSet._calcEngine._evaluationContext, row, ref cellValue1);
                    var valueType = cellValue1._valueType;
                    switch (valueType) {
                        case ValueType.Number:
                        return cellValue1.Number;
                        case ValueType.Logical:
                        return cellValue1.Logical;
                        case ValueType.Error:
                        return cellValue1.Error;
                        case ValueType.DateTime:
                        return CalcHelper.ToNumber(cellValue1.DateTime, Date1904, LotusCompatible);
                        case ValueType.TimeSpan:
                        return CalcHelper.ToNumber(cellValue1.TimeSpan);
                        case ValueType.Empty:
                        return null;
                        default:
                        return column1.GetValue(row);
                    }
                }
                // A numeric serial becomes a DateTime under the same date-system flags;
                // non-numeric values come back as stored.
                if (asDate) {
                    var cellValue2 = new CellValue();
                    column1.GetValue(_workbookSet._calcEngine._evaluationContext, row, ref cellValue2);
                    if (cellValue2._valueType == ValueType.Number) {
                        return CalcHelper.ToDate(cellValue2._number, Date1904, LotusCompatible);
                    }
                    return column1.GetValue(row);
                }
                // For time formats a numeric serial is converted to a DateTime and only its
                // TimeOfDay is returned, dropping the day part.
                if (asTime) {
                    var cellValue3 = new CellValue();
                    column1.GetValue(_workbookSet._calcEngine._evaluationContext, row, ref cellValue3);
                    if (cellValue3._valueType == ValueType.Number) {
                        DateTime date = CalcHelper.ToDate(cellValue3._number, Date1904, LotusCompatible);
                        return date.TimeOfDay;
                    }
                    // A stored DateTime is also reduced to its time of day; anything else is
                    // returned as is.
                    object value = column1.GetValue(row);
                    if (value is DateTime) {
                        return ((DateTime)value).TimeOfDay;
                    }
                    return value;
                }
                return column1.GetValue(row);
            }
            return null;
        }
        /// <summary>
        /// Virtual hook for subclasses; the base worksheet returns false.
        /// </summary>
        protected internal virtual bool IsCustomModel() {
            return false;
        }
        /// <summary>
        /// Writes straight into column storage, without the action data, tracking and notifications
        /// that SetValue uses.
        /// </summary>
        protected internal virtual void SetOverrideValue(int row, int column, object value) {
            this._dataStorage.GetColumn(column).SetValue(row, value);
        }
        protected internal bool IsTextOverride(int row, int column) {
            var column1 = this._dataStorage[column];
            // True only when the column has storage and that storage reports the cell as text; a
            // missing column gives false.
            return column1 != null && column1.IsText(row);
        }
        protected internal virtual string GetOverrideFormula(int row, int column) {
            // The formula text uses the reference style the calc engine currently has set, A1 when
            // IsA1Reference is true.
            return GetFormula(row, column, _workbookSet._calcEngine.IsA1Reference, false);
        }
        protected internal virtual string GetOverrideText(int row, int column) {
            PrimitiveValue primitiveValue = new PrimitiveValue();
            this.GetValue(_workbook.EvaluationContext, row, column, primitiveValue, false);
            // Empty cells give an empty string and strings are returned unformatted. Every other
            // value type goes through the cell's formatter, with the 1904 option passed when the
            // workbook uses that date system.
            switch (primitiveValue._valueType) {
                case ValueType.Empty:
                return "";
                case ValueType.String:
                return primitiveValue._text;
                default:
                IFormatter cellFormatter = GetCellFormatter(row, column);
                return Formatter.Format(cellFormatter, primitiveValue, _workbook.Date1904 ?
                    FormatOptions.Date1904 : FormatOptions.None).Text;
            }
        }
        internal IFormatter GetCellFormatter(int row, int column) {
            var formatId =  _workbook._styles.GetDisplayNumberFormatId(this, row, column);
            // Format id 0 and int.MinValue both resolve to the culture's General formatter; any
            // other id is looked up in workbook styles for the current culture.
            if (formatId == int.MinValue || formatId == 0) {
                return Formatter.GetGeneral(_workbookSet.Culture, _workbookSet.LanguagePackage, _workbookSet);
            }
            return _workbook._styles.GetFormatter(formatId, _workbookSet.Culture);
        }
        /// <summary>
        /// Writes one boolean into every cell of the inclusive rectangle row..row2 by
        /// column..column2. Returns false only when the action manager stops the action; every
        /// other path returns true.
        /// </summary>
        public bool SetValue(int row, int column, int row2, int column2, bool value) {
            WorkbookSet wb = _workbookSet;
            ActionData a = wb._commandManager.CreateActionData(this, row, column, row2, column2, Actions.Cell,
                131072, null);
            if (_actionManager.ShouldStopProcessing(ref a)) {
                return false;
            }
            // Spilled dynamic array cells in the target are invalidated before writing. Sizes are
            // inclusive: rows 2 to 4 give 4 - 2 + 1 = 3 rows.
            this.InvalidateDynamicArrayCell(row, column, row2 - row + 1, column2 - column + 1);

            CalculationEngine ce = wb._calcEngine;
            // Either dirty-cell tracking (calculation on demand disabled) or value-changed
            // tracking (a listener exists) starts, never both. The same if/else pair stops it on
            // each return that follows.
            bool CalcOnDemand = ce.IsCalculationOnDemandDisabled();
            bool notifyCalculated = wb.IsCellValueChangedEventAvailable();
            if (CalcOnDemand) ce.StartTrackingDirtyCells();
            else if (notifyCalculated) wb.StartTrackingValueChangedCells();

            // With bound data the range is cleared and the value goes to the data manager. If the
            // manager accepts it, notification resumes and the method returns early, skipping the
            // table, tracking and NotifyDataChanged steps below. If it declines, execution
            // continues to those shared steps without this branch writing storage.
            if (_dataStorage.IsBindingData()) {
                _dataStorage.Clear(row, column, row2 - row + 1, column2 - column + 1, true, true, false, true);
                if (_dataStorage._dataManager.SetValue(row, column, row2, column2, (object)value, true, out _, true, true)) {
                    this.ResumeDataChangedNotification(true);
                    if (CalcOnDemand) ce.StopTrackingDirtyCells();
                    else if (notifyCalculated) wb.StopTrackingValueChangedCells();
                    return true;
                }
            } else {
                _dataStorage.SetValue(row, column, row2, column2, value);
            }
            // Table-bound cells inside the range receive the value through the tables collection.
            if (a.ContainsTableBoundCells) Tables.SetBoundCellValues(ref a, value);

            // When listeners ask for every change, the whole rectangle is recorded as a calculated
            // range.
            if (notifyCalculated && wb.ShouldNotifiedAllCellValueChanges()) {
                wb.TrackCalculatedCell(this, row, column, row2, column2);
            }
            // When the action data requests a value change, the boolean is applied again through
            // SetBooleanValueWithResult.
            if (a.IsRequiredChangeValue) {
                object adjustedValue = null;
                this.SetBooleanValueWithResult(ref a, value, false, ref adjustedValue);
            }
            // Data-changed notification is raised before tracking stops.
            NotifyDataChanged(row, column, row2, column2, true, ActionCategory.Data, false, true);
            if (CalcOnDemand) ce.StopTrackingDirtyCells();
            else if (notifyCalculated) wb.StopTrackingValueChangedCells();
            return true;
        }
        /// <summary>
        /// Prepare cf and dv expressions to split
        /// </summary>
        internal void PrepareCfInOtherSheets(bool cf = true, bool dv = true) {
            // Loops over every worksheet of the workbook but this one. Non-empty conditional
            // format and validation collections build their expression views for splitting, and
            // the _objLength check skips empty collections without further work.
            if (cf || dv) {
                var worksheets = _workbook._worksheets;
                for (int i = 0, c = worksheets.Count; i < c; i++) {
                    var worksheet = worksheets[i];
                    if (cf) {
                        var formatConditions = worksheet._formatConditions;
                        if (formatConditions is not null && formatConditions._objLength != 0  // perf gate
                            && this != worksheet) {
                            formatConditions.EnsureExpressionViews4Splitting();
                        }
                    }
                    if (dv) {
                        var dataValidations = worksheet._dataValidations;
                        if (dataValidations is not null && dataValidations._objLength != 0 && this != worksheet) {
                            dataValidations.EnsureExpressionViews4Splitting();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This sheet applies the action to its own conditional formats and validations, and ORs
        /// DataValidation into the category when validations report a change. Every other sheet
        /// splits range items affected by this sheet's change. Both removal methods call this after
        /// PrepareCfInOtherSheets and PrepareSplittingInAllSheets.
        /// </summary>
        void PerformActionInAllSheets(ref ActionData data, ref AdjustExpressionData adjustData, ref ActionCategory actionCategory, bool cf = true, bool dv = true)
        {
            if (cf || dv)
            {
                Worksheet ws;
                var sheets = _workbook._worksheets;
                for (int i = 0, c = sheets.Count; i < c; i++)
                {
                    if ((ws = sheets[i]) == this)
                    {
                        if (cf)
                        {
                            this._formatConditions?.PerformAction(ref data, ref adjustData);
                        }
                        if (dv)
                        {
                            if (this._dataValidations?.PerformAction(ref data, ref adjustData) == true)
                            {
                                actionCategory |= ActionCategory.DataValidation;
                            }
                        }
                    }
                    else
                    {
                        ws.SplitRangeItemsCauseByOtherSheet(cf, dv);
                    }
                }
            }
        }
        void PrepareSplittingInAllSheets(ref ActionData a, bool cf = true, bool dv = true) {
            // Each collection is paired with the matching collection of the action's target
            // worksheet.
            if (cf && _formatConditions is not null) {
                _formatConditions.PrepareForSplitting(ref a, a._targetWorksheet._formatConditions);
            }
            if (dv && _dataValidations is not null) {
                _dataValidations.PrepareForSplitting(ref a, a._targetWorksheet._dataValidations);
            }
        }
        internal void SplitRangeItemsCauseByOtherSheet(bool cf = true, bool dv = true) {
            // Only the selected collections that exist on this sheet are split.
            if (cf && _formatConditions != null) {
                this._formatConditions.SplitRangeItemsCauseByOtherSheet();
            }
            if (dv && _dataValidations != null) {
                this._dataValidations.SplitRangeItemsCauseByOtherSheet();
            }
        }
        /// <summary>
        /// After a successful removal, row panes are clamped and, with a UI manager attached, a
        /// layout invalidation is queued from the first removed row to the new end. Example: with
        /// 100 rows, removing 10 at row 20 leaves 90 rows, so 90 - 20 = 70 rows from row 20 are
        /// invalidated.
        /// </summary>
        ActionResult<object> IWorksheet.RemoveRows(int a, int b) {
            ActionResult<object> r = this.RemoveRows(a, b, true);
            if (r.Success) {
                this.ClampRowPanes();

                if (_workbookSet._isUIManagerAttached) {
                    var rows = _rowCount - a;
                    if (rows > 0) _workbookSet._uiManager.QueueInvalidate(this, a, -1, rows, -1, ActionCategory.Layout, null);
                    _workbookSet._uiManager.DataChangedInternal(true);
                }
            }
            return r;
        }
        /// <summary>
        /// Column counterpart of the row version. Example: with 30 columns, removing 2 at column 28
        /// leaves 28, so 28 - 28 = 0 and no invalidation is queued, though DataChangedInternal
        /// still runs.
        /// </summary>
        ActionResult<object> IWorksheet.RemoveColumns(int a, int b) {
            ActionResult<object> r = this.RemoveColumns(a, b, true);
            if (r.Success) {
                this.ClampColumnPanes();

                if (_workbookSet._isUIManagerAttached) {
                    var columns = _columnCount - a;
                    if (columns > 0) _workbookSet._uiManager.QueueInvalidate(this, -1, a, -1, columns, ActionCategory.Layout, null);
                    _workbookSet._uiManager.DataChangedInternal(true);
                }
            }
            return r;
        }
        public ActionResult<object> RemoveRows(int row, int count, bool notifyUI = true) {
            // Builds RemoveRows expression adjustment data and delegates with all manipulation
            // options and no deferred data change.
            var adjustData = AdjustExpressionData.Create(AdjustType.RemoveRows, this, null);
            return this.RemoveRowsInternal(row, count, false, false, ref adjustData, notifyUI, BaseManipulationOptions.All);
        }
        internal ActionResult<object> RemoveRowsInternal(int row, int count, bool fromSetRowCount, bool appendDataChange, ref AdjustExpressionData adjustData, bool notifyUI, BaseManipulationOptions options = BaseManipulationOptions.All)
        {
            // Rejects non-positive counts, negative rows and ranges past the last row. Example:
            // with 10 rows, row 8 and count 3 give 8 + 3 - 1 = 10, which is not below 10, so it
            // fails.
            if (count <= 0 || row < 0 || row + count - 1 >= this._rowCount) {
                return ActionResult<object>.Failed;
            }

            int rowEnd = row + count - 1;
            WorkbookSet wb = this._workbookSet;
            // Whole-row action data uses -1 for the columns. When the action manager stops it, its
            // result is returned before tracking or a UI action starts.
            ActionData a = wb._commandManager.CreateActionData(this, row, -1, rowEnd, -1, Actions.Worksheet, 65539, null);
            if (this._actionManager.ShouldStopProcessing(ref a)) {
                return a.Result;
            }
            CalculationEngine ce = wb._calcEngine;
            bool CalcOnDemand = ce.IsCalculationOnDemandDisabled();
            bool notifyCalculated = wb.IsCellValueChangedEventAvailable();
            if (CalcOnDemand) ce.StartTrackingDirtyCells();
            else if (notifyCalculated) wb.StartTrackingValueChangedCells();

            if (wb._isUIManagerAttached) {
                wb._uiManager.StartAction(this);
            }

            // Processing of untouched expression ranges stays suspended for the whole removal and
            // is resumed with orgState in both count branches below.
            bool orgState = ce.SuspendProcessingUntouchedExpressionRanges();

            ActionCategory changed = ActionCategory.Layout | ActionCategory.Data;

            // Captured before the count shrinks, these bound the later notification range; an
            // empty sheet raises no row-changed notification.
            int maxRow = this._rowCount - 1, maxColumn = this._columnCount - 1;
            bool fireRemovedEvent = maxRow >= 0 && maxColumn >= 0;

            var _listTables = this._listTables;

            #region Process Table & Pivot
            var tableNodesToChange = a.ChangingTables;
            var hasTableActionNodes = tableNodesToChange != null;
            // Bound tables that are not already deleting rows get their bound data cleared and
            // filling suspended, which marks them for a rebind after removal.
            if (hasTableActionNodes)
            {
                hasTableActionNodes = false;
                for (int i = 0, c = tableNodesToChange.Count; i < c; i++)
                {
                    var tableNodeToChange = tableNodesToChange[i];
                    if (tableNodeToChange is null) continue;

                    if (tableNodeToChange.IsBinding()
                        && tableNodeToChange._processingAction != StructuredObjectAction.DeleteRows)
                    {
                        tableNodeToChange._dataManager.ClearBindData(false, true, 0, notifyUI);
                        tableNodeToChange._dataManager._suspendFillingData = true;
                        hasTableActionNodes = true;
                    }
                }
                // When the table collection reports true, the first row is kept: the start, also
                // written into the action data, moves down by one and count drops by one. rowEnd
                // is unchanged, so a single-row removal then reaches count 0 and skips all storage
                // work.
                if (_listTables.RemoveRows(row, count, tableNodesToChange))
                {
                    hasTableActionNodes = true;
                    a._row = row = row + 1;
                    count--;
                }
            }

            if (count > 0)
            {
                // Pivot tables whose last row is at or before rowEnd are removed together with
                // their action range. Others move up by count rows and stay in ChangingPivotTables
                // so they can be regenerated at the end.
                if (a.ChangingPivotTables != null)
                {
                    List<PivotTable> altered = new List<PivotTable>();
                    for (int i = 0; i < a.ChangingPivotTables.Count; i++)
                    {
                        SpreadsheetPivotTable pivotTable = a.ChangingPivotTables[i] as SpreadsheetPivotTable;
                        Reference pivotRef = pivotTable.GetTableRange();
                        if (rowEnd >= pivotRef.Row2)
                        {
                            this._pivotTables.RemoveByName(pivotTable._name);
                            this._actionManager.RemoveRange(ref pivotRef, pivotTable);
                        }
                        else
                        {
                            this.ChangePivotTableLocation(pivotTable, -count, 0);
                            altered.Add(pivotTable);
                        }
                    }
                    a.ChangingPivotTables = altered;
                }
                #endregion Process Table & Pivot

                // Separate action data carries a fresh result and the filter post action into the
                // clearing step.
                var dataActionData = new ActionData
                {
                    Result = new ActionResult<object>(this),
                    _worksheetFilterPostAction = a._worksheetFilterPostAction,
                };

                // With dynamic arrays enabled, spills crossing the removed rows are cleared across
                // all columns before the band is cleared.
                if ((ce.CalcFeatures & CalcFeatures.DynamicArray) != 0)
                {
                    this._dataStorage.ClearIntersectedSpilledRange(row, 0, rowEnd, maxColumn);
                }

                // The removed band is cleared across every column with the given options before
                // any storage shifts.
                ClearRangeInternal(row, 0, count, this.ColumnCount, options, ref dataActionData, ref adjustData, false, false, true);

                // Cross-sheet preparation must precede the storage shifts so that
                // PerformActionInAllSheets can split the other sheets' items afterwards.
                this.PrepareCfInOtherSheets(true, true);
                this.PrepareSplittingInAllSheets(ref a);
                this._dataStorage.RemoveRows(row, count, fromSetRowCount, ref adjustData);
                this._styleStorage.RemoveRows(row, count);
                this.sparklines?.RemoveRows(row, count);
                this._tagStorage.RemoveRows(row, count);
                this.comments?.RemoveRows(row, count);
                // Every storage removes the same rows; the layout manager may add categories to
                // changed, which drive the notification choice at the end.
                this._layoutManager.RemoveRows(row, count, ref changed);

                // Reports the block below the removed rows moving up: source at rowEnd + 1,
                // destination at row, height _rowCount - rowEnd - 1 with count not yet subtracted.
                // Example: 100 rows, removing rows 20 to 29 moves 70 rows from 30 to 20.
                this.OnAfterRangeMoved(this, rowEnd + 1, 0, row, 0, this._rowCount - rowEnd - 1, this._columnCount);
                this.PerformActionInAllSheets(ref a, ref adjustData, ref changed);

                var isUIManagerAttached = wb._isUIManagerAttached;
                // Row header removal is bracketed by EnterProcessing and ExitProcessing when a UI
                // manager is attached.
                if (isUIManagerAttached) wb._uiManager.EnterProcessing();
                this._rowHeader?.RemoveRowsInternal(row, count, false, true, ref adjustData, notifyUI, BaseManipulationOptions.All);
                if (isUIManagerAttached) wb._uiManager.ExitProcessing();
                this._drawing?.OnRowRemoved(row, count, ref a);

                // The row count shrinks only after every storage and dependent has been updated;
                // regular worksheets then let the view adjust.
                this._rowCount -= count;
                if (worksheetKind == _WorksheetType.Worksheet) {
                    this._view.ProcessWorksheetRemoveRows();
                }
            }
            #region Reset Table & Add Table action nodes
            // Tables that were deleting rows are reset to None. At count 0 their data filling
            // simply resumes; otherwise the table's old data row is cleared, the bound data
            // manager drops and checks its rows, and dependents of that row are notified. Each
            // non-null table node is registered again with the action manager in both branches.
            if (hasTableActionNodes)
            {
                for (int i = 0, c = tableNodesToChange.Count; i < c; i++)
                {
                    var tableNodeToChange = tableNodesToChange[i];
                    if (tableNodeToChange is null) continue;

                    if (tableNodeToChange._processingAction == StructuredObjectAction.DeleteRows)
                    {
                        tableNodeToChange._processingAction = StructuredObjectAction.None;  // reset
                        if (count == 0)
                        {
                            if (tableNodeToChange.IsBinding())
                            {
                                tableNodeToChange._dataManager._suspendFillingData = false;
                            }
                        }
                        else
                        {
                            // need to clear old row
                            int old_row = tableNodeToChange.DataRow;
                            int old_column = tableNodeToChange._rangeRef.Column, old_this_table_column_count = tableNodeToChange._rangeRef.ColumnCount;
                            this.ClearInternal(old_row, old_column, 1, old_this_table_column_count, BaseManipulationOptions.Contents, ref adjustData, false, false, out _);
                            if (tableNodeToChange.IsBinding())
                            {
                                var dataManger = tableNodeToChange._dataManager;
                                bool needReload = false;
                                try
                                {
                                    dataManger._rowIndexes = null;
                                    dataManger.DetachEvents();
                                    dataManger.RemoveRows(0, dataManger.RowCount, true);
                                    dataManger.AttachEvents(true);
                                    // A reload is needed when the remaining row count differs from
                                    // DataRowCount - count, or when any of these steps throws; the
                                    // reload rebinds everything.
                                    needReload = dataManger.RowCount != tableNodeToChange.DataRowCount - count;
                                }
                                catch
                                {
                                    needReload = true;
                                }
                                dataManger._suspendFillingData = false;
                                if (needReload) dataManger.BindData(0, -1, false, false, -1, 0, false);
                            }
                            ce.RequestNotifyDependencyRange(this, old_row, old_column, old_row, old_column + old_this_table_column_count - 1, false, false);
                        }
                    }
                    else if (tableNodeToChange.IsBinding())
                    {
                        var dataManger = tableNodeToChange._dataManager;
                        // Bound tables suspended earlier have filling resumed and are rebound.
                        if (dataManger._suspendFillingData)
                        {
                            dataManger._suspendFillingData = false;
                            dataManger.BindData(0, -1, false, notifyUI, -1, 0, false);
                        }
                    }
                    this._actionManager.AddRange(ref tableNodeToChange._rangeRef, new ActionNode(tableNodeToChange));
                }
            }
            else if (tableNodesToChange != null)
            {
                for (int i = 0, c = tableNodesToChange.Count; i < c; i++)
                {
                    var tableNodeToChange = tableNodesToChange[i];
                    if (tableNodeToChange is null) continue;

                    this._actionManager.AddRange(ref tableNodeToChange._rangeRef, new ActionNode(tableNodeToChange));
                }
            }
            #endregion Reset Table & Add Table action nodes

            // Validation circles are cleared whether or not any rows were removed.
            _dataValidations?.ClearCircles();

            // Hyperlinks and extras are trimmed only when rows were removed, and action
            // finalization runs before processing resumes and the UI action ends.
            if (count > 0) {
                if (this._hyperlinks != null) {
                    this.RemoveRowsHyperlink(row, count);
                }
                this.RemoveRowExtra(row, count);
                a.ExecuteFinalize();

                ce.ResumeProcessingUntouchedExpressionRanges(orgState, false, false, false);
                if (wb._isUIManagerAttached) {
                    wb._uiManager.EndAction(this);
                }

                // If rows still exist at the start index, rows from row to the smaller of the new
                // and old last index change. Otherwise an empty sheet or a view change gets a full
                // view notification, sub-worksheets get a layout notification, and others get a
                // ranged one when the UI is attached. Example: 100 rows, removing 90 to 99 leaves
                // 90, so row 90 is not below 90 and a later branch runs.
                if (fireRemovedEvent) {
                    int curMaxRow = this._rowCount;
                    if (row < curMaxRow) {
                        this.OnRowColumnChanged(row, -1, Math.Min(curMaxRow - 1, maxRow), -1, notifyUI, changed, true);
                    } else if (curMaxRow == 0 || (changed & ActionCategory.View) != 0) {
                        this.NotifyUIManager(-1, -1, -1, -1, changed | ActionCategory.View, notifyUI, true);
                    } else if (Type == _WorksheetType.SubWorksheet) {
                        this.NotifyUIManager(-1, -1, -1, -1, ActionCategory.Layout, notifyUI, true);
                    } else if (notifyUI && wb._isUIManagerAttached) {
                        this.NotifyUIManager(row, -1, Math.Min(curMaxRow - 1, maxRow), -1, changed, notifyUI, true);
                    }
                }
            } else {
                // With count 0 only the suspension and UI action are closed, and pending UI data
                // changes resume; no finalization runs.
                ce.ResumeProcessingUntouchedExpressionRanges(orgState, false, false, false);
                if (wb._isUIManagerAttached) {
                    wb._uiManager.EndAction(this);
                }
                if (notifyUI && wb._isUIManagerAttached) {
                    wb._uiManager.ResumeDataChanged(false, true, false);
                }
            }

            if (CalcOnDemand) ce.StopTrackingDirtyCells();
            else if (notifyCalculated) wb.StopTrackingValueChangedCells();
            // appendDataChange lets the caller hold back data-changed notification.
            if (notifyUI && !appendDataChange) {
                this.ResumeDataChangedNotification(true);
            }

            // Pivot tables shifted above are regenerated only when notifyUI is set.
            if (notifyUI && a.ChangingPivotTables != null) {
                for (int i = 0; i < a.ChangingPivotTables.Count; i++) {
                    SpreadsheetPivotTable pivotTable = a.ChangingPivotTables[i] as SpreadsheetPivotTable;
                    pivotTable.Generate(false);
                }
            }

            var pivotCaches = this.Workbook.PivotCaches;
            // Each pivot cache sourced on this sheet is told rows were removed; the second
            // argument is true here and false in the column counterpart.
            for (int i = 0, c = pivotCaches.Count; i < c; i++)
            {
                var pivotCache = pivotCaches[i];
                if (pivotCache.Worksheet == this)
                    pivotCache.OnSourceRangeModified(true, true, row, count);
            }

            return new ActionResult<object>(this);
        }
        public ActionResult<object> RemoveColumns(int column, int count, bool notifyUI = true) {
            var adjustData = AdjustExpressionData.Create(AdjustType.RemoveColumns, this, null);
            // Builds RemoveColumns adjustment data and delegates without deferring the data
            // change.
            return this.RemoveColumnsInternal(column, count, ref adjustData, false, notifyUI);
        }
        /// <summary>
        /// Mirrors the row removal, with these differences: count never changes, spills are cleared
        /// before the UI action starts, tables adjust after storages shift, a removed pivot also
        /// drops its cache when that cache's Count is 1, and column header and footer are shrunk.
        /// </summary>
        internal ActionResult<object> RemoveColumnsInternal(int column, int count, ref AdjustExpressionData adjustData, bool appendDataChange, bool notifyUI) {
            int columnEnd = column + count - 1;
            // Example: with 30 columns, column 28 and count 3 give columnEnd 30, which is not
            // below 30, so the call fails.
            if (count <= 0 || column < 0 || columnEnd >= this._columnCount) {
                return ActionResult<object>.Failed;
            }

            WorkbookSet wb = this._workbookSet;
            ActionData a = wb._commandManager.CreateActionData(this, -1, column, -1, column + count - 1, Actions.Worksheet, 65540, null);
            if (this._actionManager.ShouldStopProcessing(ref a)) {
                return a.Result;
            }

            CalculationEngine ce = wb._calcEngine;
            bool CalcOnDemand = ce.IsCalculationOnDemandDisabled();
            bool notifyCalculated = wb.IsCellValueChangedEventAvailable();
            if (CalcOnDemand) ce.StartTrackingDirtyCells();
            else if (notifyCalculated) wb.StartTrackingValueChangedCells();

            if ((wb._calcEngine.CalcFeatures & CalcFeatures.DynamicArray) != 0)
            {
                // Spills are cleared across every row, 0 to int.MaxValue, wherever they cross the
                // removed columns.
                this._dataStorage.ClearIntersectedSpilledRange(0, column, int.MaxValue, columnEnd);
            }

            if (wb._isUIManagerAttached) {
                wb._uiManager.StartAction(this);
            }

            bool orgState = ce.SuspendProcessingUntouchedExpressionRanges();

            #region Table
            var dataActionData = new ActionData
            {
                Result = new ActionResult<object>(this),
                _worksheetFilterPostAction = a._worksheetFilterPostAction,
            };

            // The removed band is cleared over all rows before any storage shifts.
            ClearRangeInternal(0, column, this.RowCount, count, BaseManipulationOptions.All, ref dataActionData, ref adjustData, notifyUI, false, true);

            this.PrepareCfInOtherSheets(true, true);
            this.PrepareSplittingInAllSheets(ref a);
            this._dataStorage.RemoveColumns(column, count, ref adjustData);
            this._styleStorage.RemoveColumns(column, count);
            this.sparklines?.RemoveColumns(column, count);
            this._tagStorage.RemoveColumns(column, count);
            this.comments?.RemoveColumns(column, count);
            // Reports the block right of the removed columns moving left, width _columnCount -
            // columnEnd - 1. Example: 30 columns, removing 5 to 9 moves 20 columns from 10 to 5.
            this.OnAfterRangeMoved(this, 0, columnEnd + 1, 0, column, this._rowCount, this._columnCount - columnEnd - 1);


            ActionCategory changed = ActionCategory.Layout | ActionCategory.Data;

            // Tables adjust only when the action data lists changing tables.
            if (a.ChangingTables != null)
                this._listTables.RemoveColumns(column, count, a.ChangingTables, ref adjustData, notifyUI);

            if (a.ChangingPivotTables != null)
            {
                List<PivotTable> altered = new List<PivotTable>();
                for (int i = 0; i < a.ChangingPivotTables.Count; i++)
                {
                    SpreadsheetPivotTable pivotTable = a.ChangingPivotTables[i] as SpreadsheetPivotTable;
                    SpreadsheetPivotCacheDefinition pivotCache = pivotTable.PivotCache as SpreadsheetPivotCacheDefinition;
                    Reference pivotRef = pivotTable.GetTableRange();
                    // Pivot tables whose last column is at or before columnEnd are removed; others
                    // move left by count columns and are kept for regeneration.
                    if (columnEnd >= pivotRef.Column2)
                    {
                        this._pivotTables.RemoveByName(pivotTable._name);
                        if (pivotCache.Count == 1)
                        {
                            this._workbook.PivotCaches.Remove(pivotCache);
                        }
                        this._actionManager.RemoveRange(ref pivotRef, pivotTable);
                    }
                    else
                    {
                        this.ChangePivotTableLocation(pivotTable, 0, -count);
                        altered.Add(pivotTable);
                    }
                }
                a.ChangingPivotTables = altered;
            }
            #endregion Table

            this._layoutManager.RemoveColumns(column, count, ref changed);

            this.PerformActionInAllSheets(ref a, ref adjustData, ref changed);

            var isUIManagerAttached = wb._isUIManagerAttached;
            if (isUIManagerAttached) wb._uiManager.EnterProcessing();
            // Header and footer removal is bracketed by EnterProcessing and ExitProcessing when a
            // UI manager is attached.
            this._columnHeader?.RemoveColumnsInternal(column, count, ref adjustData, true, true);
            this._columnFooter?.RemoveColumnsInternal(column, count, ref adjustData, true, true);
            if (isUIManagerAttached) wb._uiManager.ExitProcessing();

            this._drawing?.OnColumnRemoved(column, count, ref a);

            // colEnd takes the old last row index and rowEnd the old last column index, both
            // captured before the count shrinks; both must be non-negative for the notification
            // below.
            int colEnd = this._rowCount - 1, rowEnd = this._columnCount - 1;
            this._columnCount -= count;
            if (worksheetKind == _WorksheetType.Worksheet) {
                this._view.ProcessWorksheetRemoveColumns();
            }
            if (this._hyperlinks != null) {
                this.RemoveColumnsHyperlink(column, count);
            }
            this.RemoveColumnExtra(column, count);
            // Finalization runs after the count, view, hyperlinks and extras are updated and
            // before processing resumes.
            a.ExecuteFinalize();

            ce.ResumeProcessingUntouchedExpressionRanges(orgState, false, false, false);

            _dataValidations?.ClearCircles();

            if (wb._isUIManagerAttached) {
                wb._uiManager.EndAction(this);
            }
            // Same notification choice as for rows, using the new column count; the full view
            // branch here passes View alone rather than merging changed.
            if (colEnd >= 0 && rowEnd >= 0) {
                int curMaxColumn = this._columnCount;
                if (column < curMaxColumn) {
                    this.OnRowColumnChanged(-1, column, -1, Math.Min(curMaxColumn - 1, rowEnd), notifyUI, changed, true);
                } else if (curMaxColumn == 0 || (changed & ActionCategory.View) != 0) {
                    this.NotifyUIManager(-1, -1, -1, -1, ActionCategory.View, notifyUI, true);

                } else if (Type == _WorksheetType.SubWorksheet) {
                    this.NotifyUIManager(-1, -1, -1, -1, ActionCategory.Layout, notifyUI, true);
                } else if (notifyUI && wb._isUIManagerAttached) {
                    this.NotifyUIManager(-1, column, -1, Math.Min(curMaxColumn - 1, rowEnd), changed, notifyUI, true);
                }
            }

            // Tracking stops after the UI notification, matching the branch that started it.
            if (CalcOnDemand) ce.StopTrackingDirtyCells();
            else if (notifyCalculated) wb.StopTrackingValueChangedCells();

            if (notifyUI && !appendDataChange) {
                this.ResumeDataChangedNotification(true);
            }

            // Shifted pivot tables regenerate only when notifyUI is set.
            if (notifyUI && a.ChangingPivotTables != null) {
                for (int i = 0; i < a.ChangingPivotTables.Count; i++) {
                    SpreadsheetPivotTable pivotTable = a.ChangingPivotTables[i] as SpreadsheetPivotTable;
                    pivotTable.Generate(false);
                }
            }


            var pivotCaches = this.Workbook.PivotCaches;
            // Each pivot cache sourced on this sheet is told columns were removed at column with
            // the given count.
            for (int i = 0, c = pivotCaches.Count; i < c; i++)
            {
                var pivotCache = pivotCaches[i];
                if (pivotCache.Worksheet == this)
                    pivotCache.OnSourceRangeModified(true, false, column, count);
            }

            return new ActionResult<object>(this);
        }

        public ActionResult<object> InsertRows(int row, int count) {
            // Builds InsertRows adjustment data and delegates to InsertRowsInternal.
            var adjustData = AdjustExpressionData.Create(AdjustType.InsertRows, this, null);
            return this.InsertRowsInternal(row, count, false, false, ref adjustData, true, false);
        }
        #endregion
    }

}
