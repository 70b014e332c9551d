/*
 * Removes rows from a table's body and shows or hides its totals row. It does this by shifting the
 * worksheet cells below the table, within the table's columns, and then shrinking or growing the
 * table's range. RemoveRows and the parameterized ToggleTotals wrap the work in dirty-cell or
 * value-changed tracking, mark the calc engine as changing a structured object, and invalidate the
 * UI afterwards. While cells move, _processingAction records which structural change is running,
 * and PrepareProcessingAction and FinishProcessingAction read it to flatten styles, capture totals
 * or header formats and shift merged cells. The range's registration in the sheet's action manager
 * is removed before the bounds change and added back afterwards.
 */
namespace GrapeCity.Spreadsheet
{
    public partial class Table : GrapeCity.Spreadsheet.ITable, GrapeCity.Spreadsheet.ITableRows, GrapeCity.Spreadsheet.ITableColumns, GrapeCity.CalcEngine.IStructuredObject, System.IEquatable<GrapeCity.CalcEngine.IStructuredObject>, System.IEquatable<GrapeCity.Spreadsheet.Table>, System.IComparable<GrapeCity.Spreadsheet.Table>, GrapeCity.Spreadsheet.IAutoFilterOwner, GrapeCity.Spreadsheet.ISortOwner, GrapeCity.Spreadsheet.Slicers.ISlicers
    {
        /// <summary>
        /// Wraps RemoveRowsInternal with change tracking and notification. Only one tracking mode
        /// runs: dirty-cell tracking when the engine reports on-demand calculation disabled,
        /// otherwise value-changed tracking if that event is available. Both flags are read once,
        /// so the stop calls below pair with the start calls. Data-changed notification and UI
        /// invalidation happen only when the removal succeeds, but tracking is stopped in either
        /// case.
        /// </summary>
        internal GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table> RemoveRows(int index, int count, ref GrapeCity.CalcEngine.AdjustExpressionData adjustData) {
            var bookSet = this.workbookSet;
            var engine = bookSet._calcEngine;
            bool trackDirty = engine.IsCalculationOnDemandDisabled();
            bool trackValues = bookSet.IsCellValueChangedEventAvailable();
            if (trackDirty) {
                engine.StartTrackingDirtyCells();
            } else if (trackValues) {
                bookSet.StartTrackingValueChangedCells();
            }
            // Captured before removal because Row2 shrinks by the removed count; the invalidation
            // below needs the old bottom so the rows vacated at the table's end are repainted.
            int oldRow2 = this._rangeRef.Row2;
            var result = this.RemoveRowsInternal(index, count, ref adjustData, false);
            var succeeded = result.Success;
            if (succeeded) {
                // The engine flag is set only around the notification and then put back to its
                // prior value, so an outer caller's setting survives.
                bool wasChanging = engine._isChangingStructuredObject;
                engine._isChangingStructuredObject = true;
                var sheet = this.worksheet;
                // Reports every row from the first data row down to the sheet's last row, in the
                // table's columns, as changed, since the cells below the removed rows were shifted
                // up.
                sheet.NotifyDataChanged(this.DataRow, this._rangeRef.Column, sheet.RowCount - 1, this._rangeRef.Column2, true, GrapeCity.Spreadsheet.UI.ActionCategory.Data, false, true);
                engine._isChangingStructuredObject = wasChanging;
            }
            if (trackDirty) {
                engine.StopTrackingDirtyCells();
            } else if (trackValues) {
                bookSet.StopTrackingValueChangedCells();
            }
            if (succeeded && this.workbookSet._isUIManagerAttached) {
                // The category ORs Table with the category carried back in the removal result.
                this.workbookSet._uiManager.Invalidate(this.worksheet, this._rangeRef.Row + index, this._rangeRef.Column, oldRow2, this._rangeRef.Column2, GrapeCity.Spreadsheet.UI.ActionCategory.Table | result.Category, this);
            }
            return result;
        }

        /// <summary>
        /// Deletes count body rows starting at index, counted from the first row below the header.
        /// It moves the cells below up within the table's columns and clears what is left. Returns
        /// Failed when index is outside the body or count is not positive, and a localized error
        /// while the auto filter is in filter mode. notifyUI is passed on to the clear calls and
        /// the slicer notification; unlike RemoveRows, this method starts no tracking and does no
        /// invalidation of its own.
        /// </summary>
        internal GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table> RemoveRowsInternal(int index, int count, ref GrapeCity.CalcEngine.AdjustExpressionData adjustData, bool notifyUI) {
            var filter = this._autoFilter;
            if (filter != null && filter.FilterMode) {
                return new GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table>(GrapeCity.Spreadsheet.Localization.Localizer.Exceptions.GetLocalizedText("Filter.MoveCellsInFilteredRange", null));
            }
            int rowCount = this._rangeRef.RowCount;
            // Body rows here still include the totals row, so index may point at it; totals rows
            // are subtracted only after count is clamped.
            int bodyRows = rowCount - this._headerRowCount;
            if (index >= 0 && index < bodyRows && count > 0) {
                // Clamps count to the rows left in the body: with a 10-row range, one header and
                // index 7, the body is 9 rows, so a count of 5 becomes 2.
                if (index + count > bodyRows) {
                    count = bodyRows - index;
                }
                // From here bodyRows holds only the data-row count; the keep-first-row test and
                // the totals check below compare against it.
                bodyRows -= this._totalsRowCount;
                if (count == 0) {
                    return new GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table>(this);
                }
                if (count < 0) {
                    return GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table>.Failed;
                }
                var sheet = this.worksheet;
                int sheetRowCount = sheet.RowCount;
                // Describes the rows from the table's bottom to the sheet's last row in the
                // table's columns and lets the sheet's action manager veto the change. A veto
                // returns its details and exception type.
                var actionData = this.workbookSet._commandManager.CreateActionData(sheet, this._rangeRef.Row2, this._rangeRef.Column, sheetRowCount - 1, this._rangeRef.Column2, GrapeCity.Spreadsheet.Actions.Table, 196615, this);
                actionData.ProcessingTable = this;
                if (sheet._actionManager.ShouldStopProcessing(ref actionData)) {
                    return new GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table>(actionData.Result.Details, actionData.Result.ExceptionType);
                }
                // When the removal would span every sheet row, the table's columns are cleared
                // across the whole sheet instead of moving cells.
                if (index == 0 && count == sheetRowCount) {
                    sheet.Clear(0, this._rangeRef.Column, sheetRowCount, this._rangeRef.ColumnCount, GrapeCity.Spreadsheet.ManipulationOptions.All);
                    return new GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table>(this);
                }
                // SpinRows makes PrepareProcessingAction flatten row styles and
                // FinishProcessingAction flatten vacated rows and shift merged cells while the
                // move runs; the range before the change is kept in _oldRangeRef.
                this._processingAction = GrapeCity.CalcEngine.StructuredObjectAction.SpinRows;
                this._oldRangeRef = this._rangeRef;
                int dataRow = this.DataRow;
                // All row numbers below are absolute sheet rows. targetRow is the first removed
                // row, sourceRow is the first row kept below the removal, and movedRows counts
                // every row from sourceRow to the sheet's end, which is the block shifted up.
                int targetRow = dataRow + index;
                int column = this._rangeRef.Column;
                int sourceRow = targetRow + count;
                int movedRows = sheetRowCount - sourceRow;
                // A table keeps at least one data row. When the removal starts at the first data
                // row and covers all data rows, that row is kept with its contents cleared and
                // only the rest are removed. Example: with three data rows, RemoveRows(0, 3) moves
                // cells from DataRow + 3 up to DataRow + 1, clears DataRow and shrinks the range
                // by two.
                bool keepFirstRow = index == 0 && !(bodyRows > count);
                var result = new GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table>(this);
                // The requested count before that adjustment; the bound data manager is told about
                // all requested rows.
                int removedCount = count;
                if (keepFirstRow) {
                    targetRow += 1;
                    count -= 1;
                }
                var engine = this.workbookSet._calcEngine;
                // Suspended here and resumed on both the success and the failure path below.
                var suspended = engine.SuspendProcessingUntouchedExpressionRanges();
                // With a single data row and keepFirstRow set, count is now zero and there is
                // nothing to move, so only that row's contents are cleared. Otherwise MoveInternal
                // must succeed; result and adjustData are passed to it by reference.
                if ((keepFirstRow && count == 0) || sheet.MoveInternal(sourceRow, column, targetRow, column, movedRows, this._rangeRef.ColumnCount, GrapeCity.Spreadsheet.BaseManipulationOptions.All, ref result, ref adjustData, true, false, null)) {
                    GrapeCity.Spreadsheet.UI.ActionCategory clearCategory;
                    // The moved block ends at targetRow + movedRows, which equals the sheet row
                    // count minus count. A gap is left only when that is above sourceRow, and
                    // those rows are cleared. With 100 sheet rows, targetRow 6 and count 3, the
                    // block ends at 97, past sourceRow 9, so nothing is cleared here.
                    if (targetRow + movedRows < sourceRow) {
                        sheet.ClearInternal(targetRow + movedRows, column, sourceRow - (targetRow + movedRows), this._rangeRef.ColumnCount, GrapeCity.Spreadsheet.BaseManipulationOptions.All, ref adjustData, false, notifyUI, out clearCategory);
                    }
                    if (keepFirstRow) {
                        // Clears only the contents of the kept first data row, so its formatting
                        // stays with the table.
                        sheet.ClearInternal(targetRow - 1, column, 1, this._rangeRef.ColumnCount, GrapeCity.Spreadsheet.BaseManipulationOptions.Contents, ref adjustData, false, notifyUI, out clearCategory);
                    }
                    // The registration is removed under the old bounds, Row2 shrinks by the rows
                    // actually moved out, and the table is registered again under the new bounds.
                    sheet._actionManager.RemoveRange(ref this._rangeRef, this);
                    this._rangeRef.Row2 -= count;
                    this._processingAction = GrapeCity.CalcEngine.StructuredObjectAction.NotProcessing;
                    sheet._actionManager.AddRange(ref this._rangeRef, new GrapeCity.Spreadsheet.ActionNode(this));
                    engine.ResumeProcessingUntouchedExpressionRanges(suspended, false, false, false);
                    var dataManager = this._dataManager;
                    // A bound data manager's events are detached while it removes the same rows,
                    // so its handlers do not react to this change. If its removal throws, events
                    // are still reattached and the binding data is refreshed instead of
                    // rethrowing.
                    if (dataManager != null) {
                        dataManager.DetachEvents();
                        bool failed = false;
                        try {
                            dataManager.RemoveRows(index, removedCount, true);
                        } catch {
                            failed = true;
                        }
                        dataManager.AttachEvents(true);
                        if (failed) {
                            dataManager.RefreshBindingData(false);
                        }
                    }
                    // Clears every column's totals settings and hides the totals row when the
                    // removed span reaches it. Example: three data rows plus totals and
                    // RemoveRows(0, 4): count stays 4, bodyRows becomes 3, keepFirstRow lowers
                    // count to 3, and index + count equals bodyRows, so totals are dropped.
                    // Without keepFirstRow, index + count past bodyRows means the totals row was
                    // removed.
                    if (index <= bodyRows) {
                        if (index + count > bodyRows || (keepFirstRow && index + count == bodyRows)) {
                            var columns = this._tableColumns;
                            for (int columnIndex = 0, columnTotal = columns.Length; columnIndex < columnTotal; columnIndex++) {
                                columns[columnIndex]._totalsRowExpression = null;
                                columns[columnIndex]._totalsRowFormula = string.Empty;
                                columns[columnIndex]._totalsRowFunction = GrapeCity.Spreadsheet.TotalsCalculation.None;
                                columns[columnIndex]._totalsRowLabel = null;
                            }
                            this._totalsRowCount = 0;
                            this._totalsRowShown = false;
                        }
                    }
                    if (this._autoFilter != null) {
                        this.UpdateAutoFilterRangeRef();
                    }
                    // Slicer caches are told the table's item count changed, and the workbook's
                    // pivot caches are told its range changed.
                    this.NotifySlicerCacheChanged(0, int.MaxValue, GrapeCity.Spreadsheet.Slicers.SlicerCache.ChangeReasons.ItemCount, null, notifyUI);
                    this.worksheet.Workbook.PivotCaches.OnChangeTableRange(this, false);
                    return new GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table>(this, result.Category);
                } else {
                    // The move failed: the processing state is reset, expression processing
                    // resumed, and result as passed back from MoveInternal is returned with the
                    // range bounds unchanged.
                    this._processingAction = GrapeCity.CalcEngine.StructuredObjectAction.NotProcessing;
                    engine.ResumeProcessingUntouchedExpressionRanges(suspended, false, false, false);
                }
                return result;
            } else {
                return GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table>.Failed;
            }
        }

        /// <summary>
        /// Row positions derived from the range. For a range from row 4 to row 10 with one header
        /// and one totals row, DataRow is 5, DataRow2 is 9, TotalsRow is 10 and DataRowCount is 7 -
        /// 1 - 1 = 5. With no totals row, TotalsRow is the row just below the table, which
        /// ToggleTotals takes over when showing totals.
        /// </summary>
        internal int DataRowCount { get => this._rangeRef.RowCount - this._headerRowCount - this._totalsRowCount; }
        public int DataRow { get => this._rangeRef.Row + this._headerRowCount; }
        public int DataRow2 { get => this._rangeRef.Row2 - this._totalsRowCount; }
        internal int TotalsRow { get => this.DataRow2 + 1; }
        internal int HeadersRow { get => this._rangeRef.Row; }
        /// <summary>
        /// Shows the totals row when it is hidden and hides it otherwise, moving the cells below
        /// the table and notifying the UI, with fresh expression-adjustment data.
        /// </summary>
        public GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table> ToggleTotals() {
            var adjustData = default(GrapeCity.CalcEngine.AdjustExpressionData);
            return this.ToggleTotals(true, ref adjustData, true);
        }

        /// <summary>
        /// Toggles the totals row in one of three ways. Showing it makes room in the row below the
        /// table, restores or detects column totals, and styles the row. Hiding it with movingData
        /// moves the cells below up over the totals row, or clears that row. Hiding it without
        /// movingData only shrinks the range and leaves the cells in place. On return the UI is
        /// invalidated over firstRow to lastRow when notifyUI is set.
        /// </summary>
        internal GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table> ToggleTotals(bool movingData, ref GrapeCity.CalcEngine.AdjustExpressionData adjustData, bool notifyUI) {
            GrapeCity.Spreadsheet.UI.ActionCategory category;
            int firstRow;
            int lastRow;
            var bookSet = this.workbookSet;
            var engine = bookSet._calcEngine;
            bool trackDirty = engine.IsCalculationOnDemandDisabled();
            bool trackValues = bookSet.IsCellValueChangedEventAvailable();
            if (trackDirty) {
                engine.StartTrackingDirtyCells();
            } else if (trackValues) {
                bookSet.StartTrackingValueChangedCells();
            }
            bool wasChanging = engine._isChangingStructuredObject;
            engine._isChangingStructuredObject = true;
            var sheet = this.worksheet;
            var workbook = sheet._workbook;
            bool isModernControl = workbook.CompatibleFeatures.IsModernControl;
            int sheetRowCount = sheet.RowCount;
            GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table> result;
            category = GrapeCity.Spreadsheet.UI.ActionCategory.Table;
            // ToggleTotal makes PrepareProcessingAction capture the shown totals-row cell formats
            // into each column's TotalsRowDxfId, and makes FinishProcessingAction shift merged
            // cells while cells move.
            this._processingAction = GrapeCity.CalcEngine.StructuredObjectAction.ToggleTotal;
            bool flattenStyles = workbook._styles.IsFlattenStyles;
            var columns = this._tableColumns;
            int columnCount = columns.Length;
            var storage = sheet._dataStorage;
            if (this._totalsRowCount == 0) {
                // A table whose last row is the sheet's last row has no row below it to turn into
                // a totals row.
                if (this._rangeRef.Row2 == sheetRowCount - 1) {
                    this._processingAction = GrapeCity.CalcEngine.StructuredObjectAction.NotProcessing;
                    return GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table>.Failed;
                }
                int totalsRow = this.TotalsRow;
                int column = this._rangeRef.Column;
                int width = this._rangeRef.ColumnCount;
                result = new GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table>(this);
                bool rowsMoved;
                int dataLength = storage.GetDataLength(this._rangeRef.Column, this._rangeRef.Column2);
                // When data in the table's columns reaches the sheet's last row, or merged cells
                // lie in that row, the cells cannot be shifted down. The totals row then takes the
                // row below in place, and with movingData that row must be empty.
                if (dataLength == sheetRowCount || this.worksheet._layoutManager.IsMergedCellAvailable(sheetRowCount - 1, this._rangeRef.Column, sheetRowCount - 1, this._rangeRef.Column2)) {
                    if (movingData && !sheet._listTables.IsEmptyRow(this._rangeRef.Row2 + 1, this._rangeRef.Column, this._rangeRef.Column2)) {
                        this._processingAction = GrapeCity.CalcEngine.StructuredObjectAction.NotProcessing;
                        var failure = new GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table>(this);
                        failure = GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table>.Fail(this, GrapeCity.Spreadsheet.Localization.Localizer.Exceptions.GetLocalizedText("Table.CannotShowTotalsRow", null));
                        return failure;
                    }
                    rowsMoved = false;
                } else if (movingData) {
                    // A negative result is turned into the failure message by GetErrorText.
                    // Otherwise every row from the new totals row down shifts one row lower within
                    // the table's columns to open a blank row.
                    int insertCount = Table.CalculateInsertingRowCount(false, this.worksheet, this._rangeRef.Row2 + 1, column, this._rangeRef.Column2, 1, false);
                    if (insertCount >= 0) {
                        if (!sheet.MoveInternal(totalsRow, column, totalsRow + 1, column, sheetRowCount - (totalsRow + 1), width, GrapeCity.Spreadsheet.BaseManipulationOptions.All, ref result, ref adjustData, true, false, null)) {
                            this._processingAction = GrapeCity.CalcEngine.StructuredObjectAction.NotProcessing;
                            return result;
                        }
                    } else {
                        this._processingAction = GrapeCity.CalcEngine.StructuredObjectAction.NotProcessing;
                        result = GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table>.Fail(this, Table.GetErrorText(insertCount));
                        return result;
                    }
                }
                // Also reached when movingData is false and no shift was needed; the row below is
                // then used as it is. With flattened styles, the new totals row is first flattened
                // to empty styles.
                if (flattenStyles) {
                    sheet._styleStorage.FlattenRowStylesAsEmpty(totalsRow, column, totalsRow, column + width - 1);
                }
                sheet._actionManager.RemoveRange(ref this._rangeRef, this);
                // A totals row shown before keeps its per-column settings, which are written back
                // into the new row. The formula engine's context is pointed at each totals cell
                // with full syntax so formulas parse against that cell, and its previous state is
                // restored after the loop.
                if (this._totalsRowShown) {
                    var formulaEngine = sheet.Workbook._formulaEngine;
                    var savedRow = formulaEngine.ContextRow;
                    var savedColumn = formulaEngine.ContextColumn;
                    var savedSource = formulaEngine.ReferenceSource;
                    bool savedFullSyntax = formulaEngine.IsRequiredFullSyntax;
                    formulaEngine.IsRequiredFullSyntax = true;
                    formulaEngine.ContextRow = totalsRow;
                    formulaEngine.ReferenceSource = sheet;
                    for (int index = 0, total = columnCount; index < total; index++) {
                        int cellColumn = column + index;
                        formulaEngine.ContextColumn = cellColumn;
                        if (columns[index]._totalsRowFunction != GrapeCity.Spreadsheet.TotalsCalculation.None || columns[index]._totalsRowExpression != null) {
                            GrapeCity.CalcEngine.Expression expression;
                            // Without a stored expression, the stored formula is parsed, or, if
                            // the formula is null, a SUBTOTAL over the column is built from the
                            // totals function.
                            if (columns[index]._totalsRowExpression == null) {
                                string formula = columns[index]._totalsRowFormula;
                                if (formula == null) {
                                    expression = this.BuildTotalsFunctionExpression(columns[index]._totalsRowFunction, columns[index]._id);
                                } else {
                                    workbook._formulaEngine.Parse(formula, out expression, false);
                                }
                                if (expression != null) {
                                    // Array formulas are wrapped over the single totals cell and
                                    // interned. If storing the shared instance changes its
                                    // reference count, the cell's range is also registered with
                                    // the action manager.
                                    if (columns[index]._isTotalsRowArrayFormula) {
                                        var cellRef = new Reference(totalsRow, cellColumn, totalsRow, cellColumn);
                                        var arrayExpression = new GrapeCity.Spreadsheet.CalcEngine.ArrayFormulaExpression(sheet, cellRef, expression);
                                        columns[index]._totalsRowExpression = arrayExpression = (GrapeCity.Spreadsheet.CalcEngine.ArrayFormulaExpression)engine.Intern(arrayExpression);
                                        int refCount = arrayExpression._refCount;
                                        storage.GetColumn(cellColumn).SetExpression(totalsRow, arrayExpression);
                                        if (arrayExpression._refCount != refCount) {
                                            sheet._actionManager.AddRange(ref cellRef, new GrapeCity.Spreadsheet.ActionNode(arrayExpression));
                                        }
                                    } else {
                                        storage.GetColumn(cellColumn).SetExpression(totalsRow, columns[index]._totalsRowExpression = engine.Intern(expression));
                                    }
                                } else {
                                    // A function or formula that yields no expression leaves the
                                    // totals cell cleared, and column storage that is left
                                    // collectable is returned to the workbook.
                                    long key = storage.GetQuickAccessKey(cellColumn, out var columnData);
                                    if (key != -1) {
                                        columnData.Clear(totalsRow, 1, true);
                                        if (columnData.IsCollectable()) {
                                            workbook.Return(columnData);
                                            storage.ResetColumn(key);
                                        }
                                    }
                                }
                            } else {
                                // A kept expression is interned again and stored; an array formula
                                // is pointed at this sheet first.
                                expression = columns[index]._totalsRowExpression;
                                if (expression is GrapeCity.Spreadsheet.CalcEngine.ArrayFormulaExpression arrayFormula) {
                                    arrayFormula._worksheet = sheet;
                                }
                                storage.GetColumn(cellColumn).SetExpression(totalsRow, bookSet._calcEngine.Intern(expression));
                            }
                            // Once the expression is placed, the formula text is emptied, leaving
                            // the expression as the column's totals formula.
                            columns[index]._totalsRowFormula = string.Empty;
                        } else {
                            // Columns without a function or expression show their label, if any,
                            // as a plain value.
                            var label = columns[index]._totalsRowLabel;
                            if (label != null) {
                                storage.GetColumn(column + index).SetValue(totalsRow, label);
                            }
                        }
                    }
                    formulaEngine.IsRequiredFullSyntax = savedFullSyntax;
                    formulaEngine.ReferenceSource = savedSource;
                    formulaEngine.ContextColumn = savedColumn;
                    formulaEngine.ContextRow = savedRow;
                }
                // The range grows by one row to include the totals row, is registered again, and
                // expressions tied to the range are adjusted with the ToggleTotal action.
                this._rangeRef.Row2 += 1;
                sheet._actionManager.AddRange(ref this._rangeRef, new GrapeCity.Spreadsheet.ActionNode(this));
                rowsMoved = true;
                this.AdjustExpressionsForRange(ref adjustData, ref this._rangeRef, GrapeCity.CalcEngine.StructuredObjectAction.ToggleTotal, GrapeCity.CalcEngine.AdjustType.DeleteRow);
                category = category | result.Category;
                this._totalsRowCount = 1;
                bool firstShown = false;
                int borderDxfId = this.TotalsRowBorderDxfId;
                int rowDxfId = this.TotalsRowDxfId;
                string cellStyle = this._totalsRowCellStyle;
                // On the first showing, the last column gets a totals formula and function
                // detected from its data rows. The first column gets a localized label when the
                // table has more than one column. Unset totals styles (int.MinValue or an empty
                // name) inherit the table border format, the data-row format and the data-row cell
                // style.
                if (!this._totalsRowShown) {
                    firstShown = true;
                    var lastIndex = this._rangeRef.ColumnCount - 1;
                    var detected = engine.Intern(this.DetectTotalsRowFormula(lastIndex, this.DataRow, this.DataRow2, out GrapeCity.Spreadsheet.TotalsCalculation calculation));
                    columns[lastIndex]._totalsRowFunction = calculation;
                    int newTotalsRow = this.TotalsRow;
                    int lastColumn = this._rangeRef.Column2;
                    columns[lastIndex]._totalsRowExpression = detected;
                    storage.GetColumn(lastColumn).SetExpression(newTotalsRow, detected);
                    if (lastIndex != 0) {
                        storage.GetColumn(this._rangeRef.Column).SetValue(newTotalsRow, columns[0]._totalsRowLabel = bookSet.LanguagePackage.TableTotalsRowLabel ?? bookSet._localizer.GetLocalizedText("Table.TotalsRowLabel", "Total"));
                    }
                    if (borderDxfId == int.MinValue) {
                        borderDxfId = this.TotalsRowBorderDxfId = this.TableBorderDxfId;
                    }
                    if (rowDxfId == int.MinValue) {
                        rowDxfId = this.TotalsRowDxfId = this.DataRowDxfId;
                    }
                    if (string.IsNullOrEmpty(cellStyle)) {
                        cellStyle = this._totalsRowCellStyle = this._dataRowCellStyle;
                    }
                }
                // Styles the totals row; on the first showing, _totalsRowShown is set only after
                // this call.
                this.ApplyAutomatedStyles(0, columnCount - 1, this._rangeRef.Row2, this._totalsRowCount, borderDxfId, rowDxfId, cellStyle, this.DataOrTotalsDxfIdAt, this.DataOrTotalsCellStyleAt, false, true);
                if (firstShown) {
                    this._totalsRowShown = true;
                }
                // After styling, each column's totals format id is reset to unset and its totals
                // style is set to null.
                for (int columnIndex = 0; columnIndex < columnCount; columnIndex++) {
                    columns[columnIndex].TotalsRowDxfId = int.MinValue;
                    this.SetTotalsRowStyle(columnIndex, null);
                }
                if (rowsMoved) {
                    lastRow = sheetRowCount - 1;
                } else {
                    lastRow = this._rangeRef.Row2;
                }
                // Reports the totals row through lastRow as changed. UI notification is skipped
                // for the modern control.
                sheet.NotifyDataChanged(this._rangeRef.Row2, this._rangeRef.Column, lastRow, this._rangeRef.Column2, notifyUI && !isModernControl, GrapeCity.Spreadsheet.UI.ActionCategory.Data, true, true);
                // firstRow is the last data row, so the invalidation also covers the row above the
                // totals row.
                firstRow = this._rangeRef.Row2 - this._totalsRowCount;
            } else if (movingData) {
                // adjustData describes the removed totals row, one row tall across the table's
                // columns, for expression adjustment during the move or clear.
                adjustData.SetParser(workbook._formulaEngine, engine._evaluationContext);
                adjustData.ContextRow = this._rangeRef.Row2;
                adjustData.Row = this._rangeRef.Row2;
                adjustData.Column = this._rangeRef.Column;
                adjustData.ColumnCount = this._rangeRef.ColumnCount;
                adjustData.RowCount = 1;
                int nextRow = this._rangeRef.Row2 + 1;
                sheet._actionManager.RemoveRange(ref this._rangeRef, this);
                if (flattenStyles) {
                    this.CaptureRowCellStyles(false);
                }
                int changedRow2;
                GrapeCity.Spreadsheet.UI.ActionCategory clearCategory;
                // When the totals row is the sheet's last row there is nothing below to move, so
                // it is just cleared.
                if (nextRow == sheetRowCount) {
                    sheet.ClearInternal(nextRow -= 1, this._rangeRef.Column, 1, this._rangeRef.ColumnCount, GrapeCity.Spreadsheet.BaseManipulationOptions.All, ref adjustData, false, true, out clearCategory);
                    changedRow2 = nextRow;
                } else {
                    bool moved;
                    result = new GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table>(this);
                    // The move of every row below the totals row up by one is always attempted
                    // first. If it fails, or _isSuspended was set through
                    // ToggleTableTotalsRowWithoutMoving, the totals row is cleared instead, and
                    // the flag is reset so it affects one toggle only.
                    if (!(moved = sheet.MoveInternal(nextRow, this._rangeRef.Column, nextRow - 1, this._rangeRef.Column, sheetRowCount - nextRow, this._rangeRef.ColumnCount, GrapeCity.Spreadsheet.BaseManipulationOptions.All, ref result, ref adjustData, true, true, null)) || this._isSuspended) {
                        sheet.ClearInternal(nextRow -= 1, this._rangeRef.Column, 1, this._rangeRef.ColumnCount, GrapeCity.Spreadsheet.BaseManipulationOptions.All, ref adjustData, false, true, out clearCategory);
                        changedRow2 = nextRow;
                        this._isSuspended = false;
                    } else {
                        // After a successful move, the sheet's last row in the table's columns is
                        // cleared, and the change spans from the old totals row to the sheet's
                        // end.
                        if (moved) {
                            sheet.ClearInternal(sheetRowCount - 1, this._rangeRef.Column, 1, this._rangeRef.ColumnCount, GrapeCity.Spreadsheet.BaseManipulationOptions.All, ref adjustData, false, false, out clearCategory);
                        }
                        nextRow -= this._totalsRowCount;
                        changedRow2 = sheetRowCount - 1;
                    }
                    category = category | result.Category;
                }
                // The range shrinks by one and is registered again; notification covers nextRow
                // through changedRow2 as set above.
                this._totalsRowCount = 0;
                this._rangeRef.Row2 -= 1;
                sheet._actionManager.AddRange(ref this._rangeRef, new GrapeCity.Spreadsheet.ActionNode(this));
                this._processingAction = GrapeCity.CalcEngine.StructuredObjectAction.NotProcessing;
                sheet.NotifyDataChanged(nextRow, this._rangeRef.Column, changedRow2, this._rangeRef.Column2, notifyUI && !isModernControl, GrapeCity.Spreadsheet.UI.ActionCategory.Data, false, true);
                firstRow = this._rangeRef.Row2;
                lastRow = sheetRowCount - 1;
            } else {
                // Without movingData, only the range and the count change; the cells that formed
                // the totals row stay in place, and the whole table is invalidated.
                firstRow = this._rangeRef.Row;
                lastRow = this._rangeRef.Row2;
                this._totalsRowCount = 0;
                this._rangeRef.Row2 -= 1;
            }
            engine._isChangingStructuredObject = wasChanging;
            if (trackDirty) {
                engine.StopTrackingDirtyCells();
            } else if (trackValues) {
                bookSet.StopTrackingValueChangedCells();
            }
            // UI work runs only when notifyUI is set and a UI manager is attached;
            // ResumeDataChanged follows the invalidation.
            if (notifyUI && bookSet._isUIManagerAttached) {
                var uiManager = bookSet._uiManager;
                uiManager.Invalidate(sheet, firstRow, this._rangeRef.Column, lastRow, this._rangeRef.Column2, category, this);
                uiManager.ResumeDataChanged(false, true, false);
            }
            // Success returns the table without the category gathered above, which serves only the
            // invalidation.
            return new GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table>(this);
        }

        #region IStructuredObject implementation

        /// <summary>
        /// Builds a structured reference over this table for the given item specifiers and column
        /// id range.
        /// </summary>
        public GrapeCity.CalcEngine.Expression GetTableExpression(GrapeCity.CalcEngine.StructuredItemSpecifiers itemSpecifiers, int fromColumnId, int toColumnId) =>
            new GrapeCity.CalcEngine.StructuredReferenceExpression(this, itemSpecifiers, fromColumnId, toColumnId);

        /// <summary>
        /// Returns a reference without items only when the specifiers include Data or equal
        /// Default; any other combination yields null.
        /// </summary>
        public GrapeCity.CalcEngine.Expression GetPivotTableSourceExpression(GrapeCity.CalcEngine.StructuredItemSpecifiers itemSpecifiers, int fromColumnId, int toColumnId) {
            return (itemSpecifiers & GrapeCity.CalcEngine.StructuredItemSpecifiers.Data) != 0 || itemSpecifiers == GrapeCity.CalcEngine.StructuredItemSpecifiers.Default ? new StructuredReferenceNoItems(this, itemSpecifiers, fromColumnId, toColumnId) : null;
        }

        /// <summary>
        /// Builds SUBTOTAL with the totals calculation's integer value as the function number and a
        /// structured reference to the column, by id, as the range.
        /// </summary>
        GrapeCity.CalcEngine.Expression BuildTotalsFunctionExpression(GrapeCity.Spreadsheet.TotalsCalculation calculation, uint columnId) =>
            new GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions.AggregateFunctionExpression(GrapeCity.CalcEngine.BuiltInDatas.GetFunction(GrapeCity.CalcEngine.BuiltinFunction.Subtotal), new GrapeCity.CalcEngine.Expression[] { GrapeCity.CalcEngine.IntegerExpression.Create((int)calculation), new GrapeCity.CalcEngine.StructuredReferenceExpression(this, GrapeCity.CalcEngine.StructuredItemSpecifiers.Default, (int)columnId) });

        #endregion

        /// <summary>
        /// Clears each column's totals data against the workbook's differential formats and marks
        /// totals as never shown. The next ToggleTotals that shows the row then takes the
        /// first-showing path, with detection and default styles.
        /// </summary>
        internal void ClearTotalRowsData() {
            var differentialFormats = this.worksheet._workbook._styles._workbookStyleStorage._differentialFormats;
            var columns = this._tableColumns;
            for (int index = 0; index < columns.Length; index++)
                columns[index].ClearTotalRowsData(differentialFormats);
            this._totalsRowShown = false;
        }

        /// <summary>
        /// Runs for the current structural action before cells move. Row insertions and row spins
        /// flatten row styles over the action range; current-row insertion and column spins flatten
        /// column styles. For totals and header toggles, each styled cell in the range's last row
        /// or first row is interned as a differential format with one reference. The result is
        /// stored in that column's TotalsRowDxfId or HeaderRowDxfId. This happens only while that
        /// row is shown.
        /// </summary>
        internal void PrepareProcessingAction(ref GrapeCity.Spreadsheet.ActionData rangeActionData) {
            switch (this._processingAction) {
                case GrapeCity.CalcEngine.StructuredObjectAction.InsertCurrentRow:
                case GrapeCity.CalcEngine.StructuredObjectAction.SpinColumns:
                    this.worksheet._styleStorage.FlattenColumnStyles(rangeActionData._row, rangeActionData._column, rangeActionData._row2, rangeActionData._column2);
                    break;
                case GrapeCity.CalcEngine.StructuredObjectAction.InsertBefore:
                case GrapeCity.CalcEngine.StructuredObjectAction.SpinRows:
                    this.worksheet._styleStorage.FlattenRowStyles(rangeActionData._row, rangeActionData._column, rangeActionData._row2, rangeActionData._column2);
                    break;
                case GrapeCity.CalcEngine.StructuredObjectAction.ToggleTotal:
                    if (this.ShowTotals) {
                        var totalsStyleStorage = this.worksheet._styleStorage;
                        var totalsWorkbookStyles = totalsStyleStorage._workbookStyleStorage;
                        var totalsDxfs = totalsWorkbookStyles._differentialFormats;
                        var totalsStyleDatas = totalsWorkbookStyles._styleDatas;
                        // When the workbook's styles have no compositors, the cell's style id is
                        // read by manual flattening. int.MinValue means the cell has no style and
                        // is skipped; the column index is the sheet column minus the range's first
                        // column.
                        bool totalsManualFlatten = totalsWorkbookStyles._styles._compositors == null;
                        var totalsColumns = this._tableColumns;
                        var totalsRange = this._rangeRef;
                        int totalsRow = totalsRange.Row2;
                        int totalsFirstColumn = totalsRange.Column;
                        for (int column = totalsFirstColumn, lastColumn = totalsRange.Column2; column <= lastColumn; column++) {
                            int styleId = totalsManualFlatten ? totalsStyleStorage.GetManualFlattenStyleDataId(totalsRow, column) : totalsStyleStorage.GetStyle(totalsRow, column);
                            if (styleId != int.MinValue) {
                                int columnIndex = column - totalsFirstColumn;
                                GrapeCity.Spreadsheet.StyleData style = totalsStyleDatas.Get(styleId);
                                style.SwapColorIfNeed(totalsWorkbookStyles._fills);
                                totalsColumns[columnIndex].TotalsRowDxfId = totalsDxfs.InternWithRefCount(ref style, 1);
                            }
                        }
                    }
                    break;
                case GrapeCity.CalcEngine.StructuredObjectAction.ToggleHeader:
                    if (this.ShowHeaders) {
                        var headerStyleStorage = this.worksheet._styleStorage;
                        var headerWorkbookStyles = headerStyleStorage._workbookStyleStorage;
                        var headerDxfs = headerWorkbookStyles._differentialFormats;
                        var headerStyleDatas = headerWorkbookStyles._styleDatas;
                        bool headerManualFlatten = headerWorkbookStyles._styles._compositors == null;
                        var headerColumns = this._tableColumns;
                        var headerRange = this._rangeRef;
                        int headerRow = headerRange.Row;
                        int headerFirstColumn = headerRange.Column;
                        for (int headerColumn = headerFirstColumn, headerLastColumn = headerRange.Column2; headerColumn <= headerLastColumn; headerColumn++) {
                            int headerStyleId = headerManualFlatten ? headerStyleStorage.GetManualFlattenStyleDataId(headerRow, headerColumn) : headerStyleStorage.GetStyle(headerRow, headerColumn);
                            if (headerStyleId != int.MinValue) {
                                int headerIndex = headerColumn - headerFirstColumn;
                                GrapeCity.Spreadsheet.StyleData headerStyle = headerStyleDatas.Get(headerStyleId);
                                headerStyle.SwapColorIfNeed(headerWorkbookStyles._fills);
                                headerColumns[headerIndex].HeaderRowDxfId = headerDxfs.InternWithRefCount(ref headerStyle, 1);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs after cells move and returns the UI category for the action. Delete returns Table
        /// alone. Insert and spin actions flatten the vacated part of the action range to empty
        /// styles and shift merged cells by the translated rows or columns. ToggleTotal only shifts
        /// merged cells. MergedCells is added when a shift reports a change.
        /// </summary>
        internal GrapeCity.Spreadsheet.UI.ActionCategory FinishProcessingAction(ref GrapeCity.Spreadsheet.ActionData rangeActionData) {
            var category = GrapeCity.Spreadsheet.UI.ActionCategory.Table;
            if (this._processingAction == GrapeCity.CalcEngine.StructuredObjectAction.Delete)
                return category;
            var sheet = this.worksheet;
            var styleStorage = sheet._styleStorage;
            // Merged cells are consulted only when the sheet has any.
            var mergedCells = sheet._layoutManager.IsMergedCellAvailable() ? sheet._layoutManager.MergedCells : null;
            switch (this._processingAction) {
                case GrapeCity.CalcEngine.StructuredObjectAction.InsertCurrentRow:
                    styleStorage.FlattenColumnStylesAsEmpty(rangeActionData._row, rangeActionData._column, rangeActionData._row2, rangeActionData.ToColumn2);
                    if (mergedCells != null && mergedCells.ShiftHorizontal(rangeActionData.Column, rangeActionData.TranslatedColumns, rangeActionData.Row, rangeActionData.Row2))
                        category |= GrapeCity.Spreadsheet.UI.ActionCategory.MergedCells;
                    break;
                case GrapeCity.CalcEngine.StructuredObjectAction.SpinColumns:
                    styleStorage.FlattenColumnStylesAsEmpty(rangeActionData._row, rangeActionData._toColumn, rangeActionData._row2, rangeActionData._column2);
                    if (mergedCells != null && mergedCells.ShiftHorizontal(rangeActionData.Column, rangeActionData.TranslatedColumns, rangeActionData.Row, rangeActionData.Row2))
                        category |= GrapeCity.Spreadsheet.UI.ActionCategory.MergedCells;
                    break;
                case GrapeCity.CalcEngine.StructuredObjectAction.InsertBefore:
                    styleStorage.FlattenRowStylesAsEmpty(rangeActionData._row, rangeActionData._column, rangeActionData.ToRow2, rangeActionData._column2);
                    if (mergedCells != null && mergedCells.ShiftVertical(rangeActionData.Row, rangeActionData.TranslatedRows, rangeActionData.Column, rangeActionData.Column2))
                        category |= GrapeCity.Spreadsheet.UI.ActionCategory.MergedCells;
                    break;
                case GrapeCity.CalcEngine.StructuredObjectAction.SpinRows:
                    styleStorage.FlattenRowStylesAsEmpty(rangeActionData._toRow, rangeActionData._column, rangeActionData._row2, rangeActionData._column2);
                    if (mergedCells != null && mergedCells.ShiftVertical(rangeActionData.Row, rangeActionData.TranslatedRows, rangeActionData.Column, rangeActionData.Column2))
                        category |= GrapeCity.Spreadsheet.UI.ActionCategory.MergedCells;
                    break;
                case GrapeCity.CalcEngine.StructuredObjectAction.ToggleTotal:
                    if (mergedCells != null && mergedCells.ShiftVertical(rangeActionData.Row, rangeActionData.TranslatedRows, rangeActionData.Column, rangeActionData.Column2))
                        category |= GrapeCity.Spreadsheet.UI.ActionCategory.MergedCells;
                    break;
            }
            return category;
        }

        /// <summary>
        /// Sets the flag that the hide path of ToggleTotals checks after its move attempt; it is
        /// reset when that check sends the toggle down the clear path.
        /// </summary>
        internal void ToggleTableTotalsRowWithoutMoving(bool toggleTotalsRowWithoutMoving) {
            this._isSuspended = toggleTotalsRowWithoutMoving;
        }

        /// <summary>
        /// Toggles the header row with fresh expression-adjustment data and data movement enabled.
        /// </summary>
        public GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table> ToggleHeaders() {
            var adjustData = default(GrapeCity.CalcEngine.AdjustExpressionData);
            return this.ToggleHeaders(true, ref adjustData);
        }
    }
}
