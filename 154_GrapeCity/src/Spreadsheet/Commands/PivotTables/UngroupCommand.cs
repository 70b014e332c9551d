/*
 * Removes grouping from the pivot field at a range and lets the change be undone. It takes the
 * same cache and table snapshot as the group command and restores it the same way.
 * SaveUndoStateCore must therefore run before Undo.
 */
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    class UngroupCommand : PivotTableCommand
    {
        IRange _range;
        PivotCacheDefinition _backupPivotCache;
        PivotTable[] _backupPivotTables;

        public UngroupCommand(IRange range) : base(range.PivotTable)
        {
            _range = range;
        }

        protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            // Only a successful ungroup triggers the full pivot UI refresh, and its result becomes
            // the command outcome.
            if (commandResult.Success = _range.Ungroup())
            {
                _workbook.WorkbookSet.UIManager.OnStateChanged(GrapeCity.Spreadsheet.UI.PivotTableStateEventArgs.FullUpdateEventArgs);
            }
        }

        protected internal override void SaveUndoStateCore()
        {
            (_backupPivotCache, _backupPivotTables) = GroupCommand.BackupPivotCache((SpreadsheetPivotTable)PivotTable);
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            SpreadsheetPivotTable pivotTable = (SpreadsheetPivotTable)PivotTable;
            PivotCacheDefinition pivotCache = pivotTable.PivotCache;
            // Restores the cache definition first and then each table's field data by index,
            // followed by a refresh and a UI update.
            GroupCommand.RestorePivotCache(pivotCache, _backupPivotCache, _backupPivotTables);
            pivotCache.Refresh(true);
            _workbook.WorkbookSet.UIManager.OnStateChanged(GrapeCity.Spreadsheet.UI.PivotTableStateEventArgs.FullUpdateEventArgs);
            return CommandResult.Succeed;
        }

        public override string ToString()
        {
            // The undo history shows this localized text as the command description.
            return Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.Ungrouping", (string)null);
        }
    }
}
