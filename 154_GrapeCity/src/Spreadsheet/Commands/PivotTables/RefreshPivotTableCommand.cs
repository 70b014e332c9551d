/*
 * Refreshes a pivot table's cache and can undo the refresh. SaveUndoStateCore clones the cache
 * definition and, for each pivot table attached to that cache, stores a copy of the table bound to
 * the clone plus the table's column widths on a sheet of a separate IO workbook. The three arrays
 * are parallel: index i in each refers to the cache's i-th table. ExecuteCore calls
 * RefreshInternal and raises a state change only when it returns true. Undo clones the saved
 * definition back into the live cache, restores widths and table state for each table, then
 * refreshes the cache.
 */
using GrapeCity.Spreadsheet.PivotTables;
namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    using PivotTables = global::GrapeCity.Spreadsheet.PivotTables;

    internal class RefreshPivotTableCommand : PivotTableCommand
    {
        /// <summary>
        /// Live tables, in the order the cache returns them; index i matches _backupReferences and
        /// _backupPivotTables.
        /// </summary>
        SpreadsheetPivotTable[] _targetPivotTables;
        /// <summary>
        /// Represents backup worksheet of backup pivot table.
        /// This worksheet is used to keep the previous state of pivot table.
        /// </summary>
        WorksheetReference[] _backupReferences;

        /// <summary>
        /// Copies of each table's state, attached to _backupPivotCacheDefinition instead of the
        /// live cache.
        /// </summary>
        SpreadsheetPivotTable[] _backupPivotTables;

        /// <summary>
        /// A clone of the cache definition taken before the refresh, cloned back into the live
        /// cache by Undo.
        /// </summary>
        SpreadsheetPivotCacheDefinition _backupPivotCacheDefinition;

        /// <summary>
        /// Initializes a new instance of the <see cref="RefreshPivotTableCommand"/> class.
        /// </summary>
        /// <param name="pivotTable">The pivot table.</param>
        internal RefreshPivotTableCommand(PivotTables.IPivotTable pivotTable) : base(pivotTable)
        {
        }

        /// <summary>
        /// Saves the state of the undoable.
        /// </summary>
        protected internal override void SaveUndoStateCore()
        {
            Worksheet worksheet = (Worksheet)this.Worksheet;
            Workbook ioWorkbook = worksheet._workbookSet._factory.CreateIOWorkbook(worksheet.Workbook);
            SpreadsheetPivotTable spreadsheetPivotTable =this.PivotTable as SpreadsheetPivotTable;
            PivotCacheDefinition pivotCacheDefinition = spreadsheetPivotTable.PivotCache;
            _backupPivotCacheDefinition = new SpreadsheetPivotCacheDefinition();
            _backupPivotCacheDefinition.Clone(pivotCacheDefinition);
            int count = pivotCacheDefinition.Count;
            _backupReferences = new WorksheetReference[count];
            _backupPivotTables = new SpreadsheetPivotTable[count];
            _targetPivotTables = new SpreadsheetPivotTable[count];
            WorkbookSet workbookSet = ioWorkbook.WorkbookSet;
            // Calculation is set to manual on the IO workbook's set, and untouched-expression
            // processing is suspended while backup sheets are added; the returned state is passed
            // to Resume after the loop.
            workbookSet._calcEngine.Calculation = GrapeCity.Spreadsheet.Calculation.Manual;
            var calcEngineState = workbookSet._calcEngine.SuspendProcessingUntouchedExpressionRanges();
            for (int i = 0; i < count; ++i)
            {
                SpreadsheetPivotTable targetPivotTable = (SpreadsheetPivotTable)pivotCacheDefinition.GetPivotTable(i);
                worksheet = targetPivotTable.Worksheet;
                Reference pivotTableRange = targetPivotTable.GetTableRange();
                Worksheet backupWorksheet;
                // Each worksheet name gets one backup sheet, sized like the original, and tables
                // on the same sheet share it.
                if (!ioWorkbook._worksheets.ContainsKey(worksheet.Name))
                {
                    backupWorksheet = ioWorkbook._worksheets.Add(worksheet.Name);
                    backupWorksheet.SetColumnCount(worksheet.ColumnCount, false);
                    backupWorksheet.SetRowCount(worksheet.RowCount, false);
                }
                else
                {
                    backupWorksheet = ioWorkbook._worksheets[worksheet.Name];
                }
                // Only the column widths across the table's columns are saved here, at the same
                // column indices; the table's contents are kept through the table copy below.
                worksheet.CopyColumnWidths(pivotTableRange.Column, pivotTableRange.ColumnCount, pivotTableRange.ColumnCount, backupWorksheet, pivotTableRange.Column);
                _targetPivotTables[i] = targetPivotTable;
                // Stores the backup sheet together with the table's range, so Undo knows which
                // columns to restore.
                _backupReferences[i] = new WorksheetReference(backupWorksheet, pivotTableRange);
                // The copy is built on the refreshed table's worksheet and bound to the cloned
                // cache before receiving the target's state.
                _backupPivotTables[i] = new SpreadsheetPivotTable(spreadsheetPivotTable.Worksheet);
                _backupPivotTables[i].Attach(_backupPivotCacheDefinition);
                targetPivotTable.CopyTo(_backupPivotTables[i]);
            }
            workbookSet._calcEngine.ResumeProcessingUntouchedExpressionRanges(calcEngineState, false, false, false);
            base.SaveUndoStateCore();
        }

        /// <summary>
        /// Executes the core.
        /// </summary>
        /// <param name="commandResult">The command result.</param>
        /// <param name="redo">if set to <c>true</c> [redo].</param>
        protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            // RefreshInternal reports whether anything happened; listeners are told only when it
            // returns true.
            if (this.PivotTable.PivotCache.RefreshInternal())
            {
                this.OnStateChanged();
            }
        }

        /// <summary>
        /// Undoes the specified worksheet.
        /// </summary>
        /// <param name="fireEvent">The fire event.</param>
        /// <returns></returns>
        public override CommandResult Undo(bool fireEvent = true)
        {
            int count = _backupReferences.Length;
            // All targets came from one cache, so the first table's cache is the live cache to
            // restore; this relies on SaveUndoStateCore having found at least one table.
            PivotCacheDefinition backupPivotCache = _targetPivotTables[0].PivotCache;
            // The cache definition is restored before any table, so the restored tables match
            // their saved cache.
            backupPivotCache.Clone(_backupPivotCacheDefinition);
            for (int i = 0; i < count; ++i)
            {
                WorksheetReference worksheetReference = _backupReferences[i];
                Worksheet backupWorksheet = worksheetReference.WorksheetInternal;
                SpreadsheetPivotTable targetPivotTable = _targetPivotTables[i];
                SpreadsheetPivotTable backupPivotTable = _backupPivotTables[i];
                int columnIndex = worksheetReference.Column;
                // The bounds are inclusive: columns 3 to 7 give a count of 5.
                int columnCount = worksheetReference.Column2 - worksheetReference.Column + 1;
                backupWorksheet.CopyColumnWidths(columnIndex, columnCount, columnCount, targetPivotTable.Worksheet, columnIndex);
                // The target's empty-table state is cleared only when the saved table was not
                // empty.
                if (!backupPivotTable.IsEmptyPivotTable())
                {
                    targetPivotTable.ClearEmptyPivotTable();
                }
                backupPivotTable.CopyTo(targetPivotTable);
            }
            // The cache is refreshed once, after every table has been restored.
            backupPivotCache.Refresh(true);
            this.OnStateChanged();
            return base.Undo(fireEvent);

        }

        /// <summary>
        /// Gets the name of undo.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Localization.Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.Refresh");
        }
    }
}
