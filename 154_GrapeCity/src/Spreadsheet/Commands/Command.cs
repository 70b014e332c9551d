/*
 * Provides the base for spreadsheet commands, with a shared execute, redo and undo pipeline plus
 * helpers that subclasses use to keep undo data. Execute and Redo first fill in the target
 * worksheet if none is set. ExecuteInternal then runs BeforeExecute, which refines input on the
 * first run only and saves undo state when undo is supported, and calls ExecuteCore only if that
 * result succeeded. Any exception becomes a Failed result and may be reported through the workbook
 * set's UI manager. The static helpers copy row layout between sheets, rebuild dependent formulas
 * and data validations, and snapshot or restore table styling by table name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>Base class of all commands.</summary>
    public abstract class Command : IDisposable
    {
        /// <summary>
        /// Target sheet, set by the worksheet constructor or by the Worksheet setter; _workbook is
        /// kept in step with it there.
        /// </summary>
        private protected Worksheet targetWorksheet;
        /// <summary>
        /// Used by OnException to reach the UI manager; Dispose sets it to null, so later errors
        /// are no longer reported.
        /// </summary>
        internal Workbook _workbook;
        /// <summary>
        /// False by default, so errors are swallowed unless a caller or subclass turns this on.
        /// </summary>
        private bool _displayException;
        private UndoSupport _undoSupport;
        private bool _isDisposed;
        private bool _isUIAction = true;

        /// <summary>Initializes a new instance of the Command class.</summary>
        protected Command()
        {
            // New commands default to supported undo, so BeforeExecute calls SaveUndoState unless
            // a subclass changes this.
            this.UndoSupport = UndoSupport.Supported;
        }

        /// <summary>Initializes a new instance of the Command class for a workbook.</summary>
        protected Command(IWorkbook workbook)
            : this()
        {
            // The cast throws for an IWorkbook that is not a Workbook; a null argument leaves
            // _workbook null.
            _workbook = (Workbook)workbook;
        }

        /// <summary>Initializes a new instance of the Command class for a worksheet.</summary>
        public Command(IWorksheet worksheet)
            : this()
        {
            targetWorksheet = (Worksheet)worksheet;
            // A null worksheet leaves both fields null, and Execute or Redo can fill them in later
            // from a workbook's active sheet.
            _workbook = targetWorksheet?._workbook;
        }

        /// <summary>Gets the worksheet the command works on.</summary>
        public IWorksheet Worksheet
        {
            get
            {
                return targetWorksheet;
            }
            internal set
            {
                // Values that are not a Worksheet, null included, are ignored, so assigning null
                // never clears a sheet that is already set.
                Worksheet sheet = value as Worksheet;
                if (sheet != null)
                {
                    targetWorksheet = sheet;
                    _workbook = targetWorksheet._workbook;
                }
            }
        }

        /// <summary>Gets the workbook the command works on.</summary>
        protected IWorkbook Workbook
        {
            get
            {
                return _workbook;
            }
        }

        /// <summary>Gets whether executing the command stops clipboard copying.</summary>
        public virtual bool StopClipboardCopying
        {
            get
            {
                return true;
            }
        }

        internal virtual bool DisplayException
        {
            get
            {
                return this._displayException;
            }
            set
            {
                this._displayException = value;
            }
        }

        /// <summary>Gets or sets the undo support of the command.</summary>
        public virtual UndoSupport UndoSupport
        {
            get
            {
                return this._undoSupport;
            }
            set
            {
                this._undoSupport = value;
            }
        }

        /// <summary>
        /// Creates and returns a copy of the command.
        /// </summary>
        /// <returns>The cloned command.</returns>
        public virtual Command Clone()
        {
            return this;
        }

        /// <summary>Reports an exception raised while executing the command.</summary>
        protected internal virtual void OnException(Exception exception)
        {
            // Reports only when a workbook is attached, its set has a UI manager and
            // DisplayException is true; otherwise the error is dropped and only the Failed result
            // remains.
            Workbook workbook = _workbook;
            if (workbook != null)
            {
                UIManager uiManager = workbook._workbookSet._uiManager;
                if (uiManager != null && DisplayException)
                {
                    ActionResult<object> result = new ActionResult<object>(this, exception.Message, ActionCategory.General);
                    uiManager.ReportError(ref result);
                }
            }
        }

        /// <summary>Reports an error message raised while executing the command.</summary>
        protected internal virtual void OnException(string exception)
        {
            // Same reporting rules as the Exception overload, but the given string is used
            // directly as the message.
            Workbook workbook = _workbook;
            if (workbook != null)
            {
                UIManager uiManager = workbook._workbookSet._uiManager;
                if (uiManager != null && DisplayException)
                {
                    ActionResult<object> result = new ActionResult<object>(this, exception, ActionCategory.General);
                    uiManager.ReportError(ref result);
                }
            }
        }

        /// <summary>Performs the work of the command.</summary>
        protected internal virtual void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
        }

        /// <summary>
        /// Internal hook between ExecuteInternal and ExecuteCore; subclasses can override it to
        /// wrap the core work.
        /// </summary>
        internal virtual void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            ExecuteCore(ref commandResult, redo);
        }

        /// <summary>Gets whether the command result may change the active cell.</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool CanChangeActiveCell(ref CommandResult commandResult)
        {
            // True only for a successful result with a non-empty active cell; a failed result
            // never moves the active cell.
            if (commandResult.Success)
                return !commandResult.ActiveCell.IsEmpty();
            return false;
        }

        /// <summary>Executes the command.</summary>
        public CommandResult Execute(Workbook workbook = null)
        {
            // An existing target is kept. With a null workbook, the setter ignores the null, so
            // Worksheet stays unset and the command runs with no sheet.
            if (this.Worksheet == null)
                this.Worksheet = workbook != null ? workbook.ActiveSheet : null;
            return ExecuteInternal(false);
        }

        /// <summary>Executes the command again.</summary>
        public CommandResult Redo(Workbook workbook)
        {
            if (this.Worksheet == null)
                this.Worksheet = workbook != null ? workbook.ActiveSheet : null;
            // Passing redo as true makes BeforeExecute skip OnRefineInputData, so input refined on
            // the first run is reused as it is.
            return ExecuteInternal(true);
        }

        private protected virtual CommandResult CreateExecutionResult()
        {
            // Default start result: success, no actions, the target sheet and no references.
            // Subclasses can return a failed result to stop ExecuteCore from running.
            return new CommandResult(true, CommandActions.None, targetWorksheet, (Reference[])null);
        }

        /// <summary>Undoes the command.</summary>
        public virtual CommandResult Undo(bool fireEvent = true)
        {
            return CommandResult.Succeed;
        }

        /// <summary>
        /// This function will be called at the beginning of Execute to determine whether to continue execution of the command.
        /// </summary>
        /// <returns>The result of BeforeExecute.</returns>
        protected internal virtual CommandResult BeforeExecute(bool redo)
        {
            // Refining comes before saving undo state, so the snapshot matches the input that
            // ExecuteCore will act on.
            if (!redo)
                OnRefineInputData();
            // Undo state is saved before any change is made; if a command saves it after the
            // change, Undo would restore the already changed state.
            if (this.UndoSupport == UndoSupport.Supported)
                SaveUndoState();
            return CreateExecutionResult();
        }

        /// <summary>Refines the input data before the first execution.</summary>
        protected virtual void OnRefineInputData()
        {
        }

        /// <summary>Prepares the command for execution.</summary>
        public CommandResult BeforeExecute()
        {
            // Runs the first-execution path, with input refinement, without calling ExecuteCore.
            return BeforeExecute(false);
        }

        internal virtual void BeforeUndo()
        {
        }

        internal bool IsValidUndoState()
        {
            return true;
        }

        internal CommandResult ExecuteInternal(bool redo)
        {
            try
            {
                // ExecuteCore receives the same result object by reference and may change it, and
                // that final result is what is returned.
                CommandResult result = BeforeExecute(redo);
                if (result.Success)
                    ExecuteCoreInternal(ref result, redo);
                return result;
            }
            catch (Exception exception)
            {
                // A throw from BeforeExecute or from ExecuteCore is handled here and turned into
                // CommandResult.Failed, so callers never see the exception.
                OnException(exception);
                return CommandResult.Failed;
            }
        }

        internal CommandResult UndoInternal()
        {
            try
            {
                // BeforeUndo runs first so subclasses can prepare state; a throw from either call
                // becomes Failed in the same way as in ExecuteInternal.
                BeforeUndo();
                return Undo(true);
            }
            catch (Exception exception)
            {
                OnException(exception);
                return CommandResult.Failed;
            }
        }

        /// <summary>Releases the resources of the command.</summary>
        protected virtual void Dispose(bool disposing)
        {
            // Only the first call has an effect; both the explicit and the finalizer path just
            // clear _workbook and set the flag.
            if (!IsDisposed)
            {
                _workbook = null;
                IsDisposed = true;
            }
        }

        /// <summary>Gets whether the command is disposed.</summary>
        protected bool IsDisposed
        {
            get
            {
                return this._isDisposed;
            }
            private set
            {
                this._isDisposed = value;
            }
        }

        ~Command()
        {
            // Runs only when Dispose() was never called, because Dispose() suppresses
            // finalization.
            Dispose(false);
        }

        /// <summary>Releases the resources of the command.</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Saves the state needed to undo the command.</summary>
        public void SaveUndoState()
        {
            // Public entry point for subclass snapshots; BeforeExecute calls it only when
            // UndoSupport is Supported.
            SaveUndoStateCore();
        }

        /// <summary>Saves the state needed to undo the command.</summary>
        protected internal virtual void SaveUndoStateCore()
        {
        }

        private protected void CopyRows(Worksheet source, int row, int count, Worksheet target, bool raiseEvents = false)
        {
            // The default row data is copied first, so rows that the copy below does not touch
            // take the source's defaults.
            target._layoutManager._rowAxis._defaultAxisData = source._layoutManager._rowAxis._defaultAxisData;
            // A row of -1 means the whole axis: every source row is copied from index 0, and rows
            // 0 to RowCount - 1 get visibility notices.
            if (row == -1)
            {
                source._layoutManager.CopyEntireAxis(0, -1, target._layoutManager, 0, 0, source._rowCount, 0);
                target.InvalidateLayout(row, -1);
                target.NotifyRowVisibilityChange(0, source.RowCount - 1, raiseEvents, false, true);
                return;
            }
            // A count of 0 copies nothing but the default data. For example, row 5 with count 3
            // copies rows 5 to 7 and notifies that same span.
            if (count != 0)
            {
                source._layoutManager.CopyEntireAxis(row, -1, target._layoutManager, row, 0, count, 0);
                target.InvalidateLayout(row, -1);
                target.NotifyRowVisibilityChange(row, row + count - 1, raiseEvents, false, true);
            }
        }

        private protected static void UpdateDependentFormulas(Worksheet sourceWorksheet, Worksheet destinationWorksheet, List<Reference> sourceRanges, List<Reference[]> destinationRanges, ref DynamicArray<DependentCellRange> dependentRanges, ref DynamicArray<DependentObject> dependentObjects, ref DynamicArray<DependentDefinedName> dependentNames, HashSet<IDefinedName> definedNames)
        {
            // Processing of untouched expression ranges is suspended for the whole rebuild, and
            // the saved flag is passed back on resume so an outer suspension stays in effect.
            CalculationEngine calcEngine = destinationWorksheet._workbookSet._calcEngine;
            bool suspended = calcEngine.SuspendProcessingUntouchedExpressionRanges();
            // Defined names are reloaded before cell formulas are parsed again, so those formulas
            // can resolve the names.
            AdjustExpressionData.ReloadDependentDefinedNames(ref dependentNames, definedNames);

            int count = dependentRanges._size;
            if (count > 0)
            {
                // destinationRanges and sourceRanges are paired by index. When sourceRanges is
                // given it needs at least as many entries as destinationRanges, or sourceRanges[j]
                // throws.
                int rangeCount = destinationRanges.Count;
                DependentCellRange[] ranges = dependentRanges._innerArray;
                for (int i = 0; i < count; i++)
                {
                    DependentCellRange dependent = ranges[i];
                    bool covered = false;
                    for (int j = 0; j < rangeCount && !covered; j++)
                    {
                        // A dependent range counts as covered when it lies on the destination
                        // sheet and overlaps any reference in group j, or on the source sheet and
                        // overlaps sourceRanges[j]. Covered ranges are left alone.
                        if (ReferenceEquals(dependent.Worksheet, destinationWorksheet))
                        {
                            Reference[] references = destinationRanges[j];
                            for (int k = 0; k < references.Length; k++)
                            {
                                if (references[k].Overlaps(dependent.Row, dependent.Column, dependent.Row2, dependent.Column))
                                {
                                    covered = true;
                                    break;
                                }
                            }
                        }
                        if (!covered && sourceRanges != null && ReferenceEquals(dependent.Worksheet, sourceWorksheet))
                        {
                            if (sourceRanges[j].Overlaps(dependent.Row, dependent.Column, dependent.Row2, dependent.Column))
                                covered = true;
                        }
                    }
                    if (covered)
                        continue;

                    Worksheet sheet = (Worksheet)dependent.Worksheet;
                    // The stored formula text is parsed again at the range's top-left cell. If
                    // that yields nothing, the sheet's current formula in that cell is tried, and
                    // a range with no usable formula is skipped.
                    Expression expression = sheet.ParseFormula(dependent.Formula, dependent.Row, dependent.Column, false, true, false);
                    if (expression == null)
                    {
                        string formula = sheet.GetFormula(dependent.Row, dependent.Column, false, false);
                        if (!string.IsNullOrEmpty(formula))
                            expression = sheet.ParseFormula(formula, dependent.Row, dependent.Column, false, true);
                    }
                    if (expression == null)
                        continue;

                    // Array and table formulas are wrapped so the expression spans the full Row to
                    // Row2 and Column to Column2 block; any other type is set as a plain
                    // expression.
                    switch (dependent.FormulaType)
                    {
                        case FormulaType.Array:
                            expression = new GrapeCity.Spreadsheet.CalcEngine.ArrayFormulaExpression(sheet, new Reference(dependent.Row, dependent.Column, dependent.Row2, dependent.Column2), expression);
                            break;
                        case FormulaType.Table:
                            expression = new GrapeCity.Spreadsheet.CalcEngine.TableFormulaExpression(sheet, new Reference(dependent.Row, dependent.Column, dependent.Row2, dependent.Column2), expression);
                            break;
                    }
                    // Writes the rebuilt expression over the whole dependent range with the three
                    // trailing flags turned off.
                    sheet.SetExpressionInternal(dependent.Row, dependent.Column, dependent.Row2, dependent.Column2, ref expression, false, false, false);
                }
            }

            count = dependentObjects._size;
            if (count > 0)
            {
                // Each dependent object that is a built-in data validation is added back to its
                // own sheet's validations under its stored references; other object types are
                // skipped.
                DependentObject[] objects = dependentObjects._innerArray;
                for (int i = 0; i < count; i++)
                {
                    Worksheet sheet = (Worksheet)objects[i].Worksheet;
                    BuiltInDataValidation validation = objects[i].Object as BuiltInDataValidation;
                    if (validation != null)
                    {
                        DataValidations validations = sheet.DataValidations;
                        validations.AddInternal(validation._refs, validation, true, false, true);
                    }
                }
            }

            calcEngine.ResumeProcessingUntouchedExpressionRanges(suspended, false, true, false);
        }

        private protected static void CollectTableStates(Worksheet worksheet, Reference range, ref Dictionary<string, Dictionary<string, object>> tableStates, bool includeTableStyle = false)
        {
            // Only tables that overlap the range are visited; the state dictionary is created on
            // first use, so an empty result still leaves a non-null dictionary.
            Table[] tables = worksheet.Tables.Query(range.Row, range.Column, range.Row2, range.Column2, true);
            if (tableStates == null)
                tableStates = new Dictionary<string, Dictionary<string, object>>();

            for (int i = 0; i < tables.Length; i++)
            {
                Table table = tables[i];
                Reference tableRange = table._rangeRef;
                // Header is the table's first row and totals its last row, each only when shown.
                // The data rows run from DataRow to DataRow2.
                Reference headerRange = table.ShowHeaders ? new Reference(tableRange.Row, tableRange.Column, tableRange.Row, tableRange.Column2) : Reference.Empty;
                Reference totalsRange = table.ShowTotals ? new Reference(tableRange.Row2, tableRange.Column, tableRange.Row2, tableRange.Column2) : Reference.Empty;
                Reference dataRange = new Reference(table.DataRow, tableRange.Column, table.DataRow2, tableRange.Column2);
                WorkbookStyleStorage styleStorage = table.Worksheet._styleStorage._workbookStyleStorage;

                Dictionary<string, object> state;
                // State is keyed by table name and shared across calls. Because the Add helpers
                // skip keys already present, the first snapshot of a value is kept when several
                // ranges are collected.
                if (!tableStates.TryGetValue(table.Name, out state))
                {
                    state = new Dictionary<string, object>();
                    tableStates.Add(table.Name, state);
                }

                // The table style name is saved only on request and only when the range touches
                // the table.
                if (includeTableStyle && tableRange.IsOverlapped(ref range) && !state.ContainsKey("tableStyleInfoName"))
                    state.Add("tableStyleInfoName", table.TableStyle?.Name);

                // Table-level header, totals and data styling is recorded when the range overlaps
                // that part of the table at all.
                if (table.ShowHeaders && headerRange.IsOverlapped(ref range))
                {
                    AddStyleName(state, "tableHeaderRowCellStyle", table._headerRowCellStyle);
                    AddDifferentialFormat(state, "tableHeaderRowDxf", styleStorage, table.HeaderRowDxfId);
                    AddDifferentialFormat(state, "tableHeaderRowBorderDxf", styleStorage, table.HeaderRowBorderDxfId);
                }
                if (table.ShowTotals && totalsRange.IsOverlapped(ref range))
                {
                    AddStyleName(state, "tableTotalsRowCellStyle", table._totalsRowCellStyle);
                    AddDifferentialFormat(state, "tableTotalRowDxf", styleStorage, table.TotalsRowDxfId);
                    AddDifferentialFormat(state, "tableTotalRowBorderDxf", styleStorage, table.TotalsRowBorderDxfId);
                }
                if (dataRange.IsOverlapped(ref range))
                {
                    AddStyleName(state, "tableDataCellStyle", table._dataRowCellStyle);
                    AddDifferentialFormat(state, "tableRowDxf", styleStorage, table.DataRowDxfId);
                    AddDifferentialFormat(state, "tableBorderDxf", styleStorage, table.TableBorderDxfId);
                }

                // Column indexes are relative to the table. For example, range columns 3 to 10
                // over table columns 5 to 8 give firstColumn 0 and lastColumn 3, stored under keys
                // "0" to "3".
                int firstColumn = Math.Max(range.Column, tableRange.Column) - tableRange.Column;
                int lastColumn = Math.Min(range.Column2, tableRange.Column2) - tableRange.Column;
                for (int index = firstColumn; index <= lastColumn; index++)
                {
                    string key = index.ToString();
                    Dictionary<string, object> columnState;
                    object existing;
                    // Per-column entries live in the same dictionary as the table-level keys, with
                    // the column index string as key and a nested dictionary as value.
                    if (state.TryGetValue(key, out existing))
                    {
                        columnState = (Dictionary<string, object>)existing;
                    }
                    else
                    {
                        columnState = new Dictionary<string, object>();
                        state.Add(key, columnState);
                    }

                    // Column header styling is recorded only when the table shows its headers and
                    // the range covers the table's first row.
                    if (table.ShowHeaders && range.Row <= tableRange.Row && range.Row2 >= tableRange.Row)
                    {
                        TableColumn tableColumn = table[index];
                        AddStyleName(columnState, "HeaderRowCellStyle", tableColumn._headerRowCellStyle);
                        AddDifferentialFormat(columnState, "HeaderRowDxf", styleStorage, tableColumn.HeaderRowDxfId);
                    }
                    if (table.ShowTotals && range.Row <= tableRange.Row2 && range.Row2 >= tableRange.Row2)
                    {
                        TableColumn tableColumn = table[index];
                        AddStyleName(columnState, "TotalsRowCellStyle", tableColumn._totalsRowCellStyle);
                        AddDifferentialFormat(columnState, "TotalRowDxf", styleStorage, tableColumn.TotalsRowDxfId);
                    }
                    // Unlike the table-level check, data column styling is recorded only when the
                    // range spans every data row.
                    if (range.Row <= table.DataRow && range.Row2 >= table.DataRow2)
                    {
                        TableColumn tableColumn = table[index];
                        AddStyleName(columnState, "DataCellStyle", tableColumn._dataRowCellStyle);
                        AddDifferentialFormat(columnState, "RowDxf", styleStorage, tableColumn.DataRowDxfId);
                    }
                }
            }
        }

        private static void AddStyleName(Dictionary<string, object> state, string key, string styleName)
        {
            // First value wins, and an empty style name is stored as null, which ApplyTableStates
            // later writes back as null.
            if (!state.ContainsKey(key))
                state.Add(key, !string.IsNullOrEmpty(styleName) ? styleName : null);
        }

        private static void AddDifferentialFormat(Dictionary<string, object> state, string key, WorkbookStyleStorage styleStorage, int dxfId)
        {
            // int.MinValue marks a missing format and is stored as null. Any other id is captured
            // as a StyleFormat value, so the snapshot does not depend on the id staying valid.
            if (!state.ContainsKey(key))
                state.Add(key, dxfId != int.MinValue ? (object)GetDifferentialFormat(styleStorage, dxfId) : null);
        }

        private static StyleFormat GetDifferentialFormat(WorkbookStyleStorage styleStorage, int dxfId)
        {
            DifferentialFormatStorage formats = styleStorage._differentialFormats;
            StyleData data = formats.Get(dxfId);
            return new StyleFormat(styleStorage, ref data);
        }

        private protected static void ApplyTableStates(Worksheet worksheet, Dictionary<string, Dictionary<string, object>> tableStates)
        {
            // With no collected state there is nothing to restore.
            if (tableStates == null)
                return;

            foreach (KeyValuePair<string, Dictionary<string, object>> entry in tableStates)
            {
                // Tables are looked up by name; a name no longer found on the sheet is skipped.
                Table table = worksheet.Tables[entry.Key];
                if (table == null)
                    continue;

                Dictionary<string, object> state = entry.Value;
                string styleName;
                // A key that is present applies its value even when that value is null, clearing
                // the style; an absent key leaves the table unchanged.
                if (TryGetStyleName(state, "tableStyleInfoName", out styleName))
                    table.ApplyTableStyle(styleName);
                if (TryGetStyleName(state, "tableTotalsRowCellStyle", out styleName))
                    table._totalsRowCellStyle = styleName;
                if (TryGetStyleName(state, "tableHeaderRowCellStyle", out styleName))
                    table._headerRowCellStyle = styleName;
                if (TryGetStyleName(state, "tableDataCellStyle", out styleName))
                    table._dataRowCellStyle = styleName;

                WorkbookStyleStorage styleStorage = worksheet._styleStorage._workbookStyleStorage;
                object value;
                if (state.TryGetValue("tableHeaderRowDxf", out value))
                    RestoreDifferentialFormat(styleStorage, value, id => table.HeaderRowDxfId = id);
                if (state.TryGetValue("tableTotalRowDxf", out value))
                    RestoreDifferentialFormat(styleStorage, value, id => table.TotalsRowDxfId = id);
                if (state.TryGetValue("tableRowDxf", out value))
                    RestoreDifferentialFormat(styleStorage, value, id => table.DataRowDxfId = id);
                if (state.TryGetValue("tableHeaderRowBorderDxf", out value))
                    RestoreDifferentialFormat(styleStorage, value, id => table.HeaderRowBorderDxfId = id);
                if (state.TryGetValue("tableTotalRowBorderDxf", out value))
                    RestoreDifferentialFormat(styleStorage, value, id => table.TotalsRowBorderDxfId = id);
                if (state.TryGetValue("tableBorderDxf", out value))
                    RestoreDifferentialFormat(styleStorage, value, id => table.TableBorderDxfId = id);

                TableColumn[] columns = table._tableColumns;
                // Walks the table's current columns. Saved entries with an index at or beyond
                // ColumnCount are never read.
                for (int index = 0, columnCount = table.ColumnCount; index < columnCount; index++)
                {
                    object columnValue;
                    if (!state.TryGetValue(index.ToString(), out columnValue))
                        continue;

                    Dictionary<string, object> columnState = columnValue as Dictionary<string, object>;
                    TableColumn tableColumn = columns[index];
                    if (TryGetStyleName(columnState, "HeaderRowCellStyle", out styleName))
                        tableColumn._headerRowCellStyle = styleName;
                    if (TryGetStyleName(columnState, "TotalsRowCellStyle", out styleName))
                        tableColumn._totalsRowCellStyle = styleName;
                    if (TryGetStyleName(columnState, "DataCellStyle", out styleName))
                        tableColumn._dataRowCellStyle = styleName;

                    if (columnState.TryGetValue("HeaderRowDxf", out value))
                        RestoreDifferentialFormat(styleStorage, value, id => tableColumn.HeaderRowDxfId = id);
                    if (columnState.TryGetValue("TotalRowDxf", out value))
                        RestoreDifferentialFormat(styleStorage, value, id => tableColumn.TotalsRowDxfId = id);
                    if (columnState.TryGetValue("RowDxf", out value))
                        RestoreDifferentialFormat(styleStorage, value, id => tableColumn.DataRowDxfId = id);
                }
            }
        }

        private static bool TryGetStyleName(Dictionary<string, object> state, string key, out string styleName)
        {
            object value;
            if (state.TryGetValue(key, out value))
            {
                // Returns true for a present key even when its value is null, so callers apply the
                // null; the return value is false only when the key is missing.
                styleName = value != null ? value.ToString() : null;
                return true;
            }
            styleName = null;
            return false;
        }

        private static void RestoreDifferentialFormat(WorkbookStyleStorage styleStorage, object value, Action<int> setDxfId)
        {
            // A null value restores the no-format marker int.MinValue on the owning table or
            // column.
            if (value == null)
            {
                setDxfId(int.MinValue);
                return;
            }
            StyleFormat format = (StyleFormat)value;
            // The saved format is imported back into the workbook's differential formats to get an
            // id. The id is assigned and its reference count raised only if the import returns a
            // valid id; otherwise the current id is left as it is.
            int dxfId = styleStorage._differentialFormats.Import(ref format);
            if (dxfId != int.MinValue)
            {
                setDxfId(dxfId);
                styleStorage._differentialFormats.IncreaseRefCount(dxfId);
            }
        }

        /// <summary>Gets or sets whether the command comes from a user interface action.</summary>
        public virtual bool IsUIAction
        {
            // True unless a caller sets it otherwise.
            get
            {
                return this._isUIAction;
            }
            set
            {
                this._isUIAction = value;
            }
        }
    }
}
