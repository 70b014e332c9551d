/*
 * Groups the items of a pivot table field, either by a numeric start, end and interval or by date
 * periods, and makes the change undoable. SaveUndoStateCore stores a snapshot of the whole pivot
 * cache and of every table attached to it, and Undo reads that snapshot, so the snapshot must be
 * saved before Undo runs. BackupPivotCache and RestorePivotCache are static so the ungroup command
 * can reuse them.
 */
using System;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    class GroupCommand : PivotTableCommand
    {
        IRange _range;
        double? _start, _end, _interval;
        PivotGroupPeriods[] _periods;
        PivotCacheDefinition _backupPivotCache;
        /// <summary>
        /// The snapshot covers every table sharing the cache, not only this one, because
        /// RestorePivotCache writes field data back into each of them by index.
        /// </summary>
        PivotTable[] _backupPivotTables;

        public GroupCommand(IRange range, double? start, double? end, double? interval, PivotGroupPeriods[] periods)
            : base(range.PivotTable)
        {
            _range = range;
            _start = start;
            _end = end;
            _interval = interval;
            _periods = periods;
        }

        protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            // The assignment inside the condition records Group's result as the command outcome,
            // and the UI gets a full pivot refresh only when grouping succeeded.
            if (commandResult.Success = _range.Group(_start, _end, _interval, _periods))
            {
                _workbook.WorkbookSet.UIManager.OnStateChanged(GrapeCity.Spreadsheet.UI.PivotTableStateEventArgs.FullUpdateEventArgs);
            }
        }

        protected internal override void SaveUndoStateCore()
        {
            (_backupPivotCache, _backupPivotTables) = BackupPivotCache((SpreadsheetPivotTable)PivotTable);
        }

        internal static (PivotCacheDefinition, PivotTable[]) BackupPivotCache(SpreadsheetPivotTable pivotTable)
        {
            PivotCacheDefinition cache = pivotTable.PivotCache;
            Worksheet worksheet = pivotTable.Worksheet;
            PivotCacheDefinition backupCache = ((SpreadsheetPivotCacheDefinition)cache).Clone();
            int tableCount = cache.Count;
            PivotTable[] backupTables = new PivotTable[tableCount];
            // Each copy is a new table attached to the cloned cache rather than the live one, and
            // it is stored at the same index it has in the live cache.
            for (int i = 0; i < tableCount; i++)
            {
                SpreadsheetPivotTable pt = new SpreadsheetPivotTable(worksheet);
                pt.Attach(backupCache);
                cache.GetPivotTable(i).CopyTo(pt);
                backupTables[i] = pt;
            }
            return (backupCache, backupTables);
        }

        internal static void RestorePivotCache(PivotCacheDefinition pivotCache, PivotCacheDefinition backupPivotCache, PivotTable[] backupPivotTables)
        {
            // The backup is written into the existing cache object rather than replacing it, so
            // tables on the sheet stay attached to the same cache.
            pivotCache.Clone(backupPivotCache);
            // The loop assumes the live cache still holds at least as many tables, in the same
            // order, as when the backup was taken.
            for (int i = 0; i < backupPivotTables.Length; i++)
            {
                backupPivotTables[i].CopyFieldDataTo(pivotCache.GetPivotTable(i));
            }
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            SpreadsheetPivotTable pivotTable = (SpreadsheetPivotTable)PivotTable;
            PivotCacheDefinition pivotCache = pivotTable.PivotCache;
            RestorePivotCache(pivotCache, _backupPivotCache, _backupPivotTables);
            // The refresh runs after the definition and field data are restored and before the UI
            // is told to redraw.
            pivotCache.Refresh(true);
            _workbook.WorkbookSet.UIManager.OnStateChanged(GrapeCity.Spreadsheet.UI.PivotTableStateEventArgs.FullUpdateEventArgs);
            // Undo always reports success, whatever happened during the restore.
            return CommandResult.Succeed;
        }

        public override string ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.Grouping", (string)null);
        }
    }
}
