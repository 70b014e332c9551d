/*
 * An abstract base that keeps undo state for commands that change a pivot table's layout.
 * SaveUndoStateCore copies the content and styles of the whole target worksheet into a same-sized
 * sheet of a separate IO workbook, and records both the pivot's table range and its layout range.
 * Subclasses implement ExecuteUndo and can use RestoreTableLocation and UndoPivotTableRange to put
 * the layout range back and copy saved cells over the affected area, so SaveUndoStateCore must run
 * before either helper. CheckTableRangeValid is a static check that rejects new ranges overlapping
 * a table, an array formula, another pivot table or a merged cell. NotifyPivotTableUI turns a
 * failed UI notification into a failed result.
 */
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Storages;
namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    using PivotTables = global::GrapeCity.Spreadsheet.PivotTables;

    /// <summary>
    /// Represents extended class for ChangeLayoutPivotTableCommand class.
    /// </summary>
    abstract public class ChangeLayoutPivotTableCommand : PivotTableCommand
    {
        /// <summary>
        /// The backup worksheet.
        /// </summary>
        internal Worksheet _backupWorksheet;

        /// <summary>
        /// The backup range
        /// </summary>
        Reference _backupRange;

        /// <summary>
        /// The backup table range
        /// </summary>
        Reference _backupTableRange;

        /// <summary>
        /// Restores the previous layout of the pivot table.
        /// </summary>
        protected abstract void ExecuteUndo();

        /// <summary>
        /// Gets the backup of worksheet.
        /// </summary>
        /// <param name="dest">The destination worksheet.</param>
        /// <returns></returns>
        private protected Worksheet CreateBackupWorksheet(Worksheet dest)
        {
            // The backup sheet is created in a separate workbook made by the factory from the
            // destination's workbook, instead of being added to the live workbook.
            Workbook workbook = dest._workbookSet._factory.CreateIOWorkbook(dest.Workbook);
            Worksheet worksheet = workbook._worksheets.Add(dest.Name, -1);
            // The row and column counts match the destination, so every cell copied at (r, c)
            // lands at the same (r, c) in the backup.
            worksheet.ColumnCount = dest.ColumnCount;
            worksheet.RowCount = dest.RowCount;
            return worksheet;
        }

        private protected ChangeLayoutPivotTableCommand(IWorkbook workbook) : base(workbook)
        {

        }

        internal ChangeLayoutPivotTableCommand(PivotTables.IPivotTable pivotTable) : base(pivotTable)
        {

        }

        /// <summary>
        /// Backups the worksheet.
        /// </summary>
        protected internal override void SaveUndoStateCore()
        {
            _backupWorksheet = CreateBackupWorksheet(this.targetWorksheet);
            ManipulationOptions options = ManipulationOptions.CellContent | ManipulationOptions.RemoveIfEmpty | ManipulationOptions.CellStyle;
            // Copies the full sheet from (0,0) to (0,0), content and style, with RemoveIfEmpty;
            // later undo copies can therefore read any coordinate straight from the backup.
            targetWorksheet.Copy(0, 0, 0, 0, targetWorksheet.RowCount, targetWorksheet.ColumnCount, options, _backupWorksheet);
            SpreadsheetPivotTable spreadsheetPivotTable = (SpreadsheetPivotTable)this.PivotTable;
            // The table range is what UndoPivotTableRange unions with the current range; the
            // layout range below is what RestoreTableLocation assigns back.
            _backupTableRange = spreadsheetPivotTable.GetTableRange();
            _backupRange = spreadsheetPivotTable.Layout.Range;
            base.SaveUndoStateCore();
        }

        /// <summary>
        /// Restores the table location.
        /// </summary>
        protected void RestoreTableLocation()
        {
            // Reads _backupRange, which is only set by SaveUndoStateCore.
            PivotTable.Layout.Range = _backupRange;
        }

        protected void UndoPivotTableRange(Reference currentRange)
        {
            Reference range = currentRange;
            // The union covers both the current and the saved table area, so cells the current
            // layout spilled into are restored as well as the old area; for example, current rows
            // 1-10 and saved rows 1-6 in the same columns give rows 1-10.
            range.Union(_backupTableRange);
            ManipulationOptions options = ManipulationOptions.CellContent | ManipulationOptions.RemoveIfEmpty | ManipulationOptions.CellStyle;
            // Source and destination coordinates are the same because the backup sheet mirrors the
            // target's layout cell for cell.
            _backupWorksheet.CopyInternal(range.Row, range.Column, range.Row, range.Column, range.RowCount, range.ColumnCount, options, targetWorksheet, true, GrapeCity.Spreadsheet.Worksheet.CopyType.UndoRedo, PasteType.All);
        }

        /// <summary>
        /// Notifies UI the error result of change range.
        /// </summary>
        /// <param name="commandResult">The command result.</param>
        /// <param name="sourcePivotTable">The source pivot table.</param>
        private protected void NotifyPivotTableUI(ref CommandResult commandResult, SpreadsheetPivotTable sourcePivotTable)
        {
            // A false return from NotifyUI marks the command as failed, using the text it
            // supplies.
            if (!sourcePivotTable.NotifyUI(out string customData, false))
            {
                commandResult.Success = false;
                // The intersected-range message is used when NotifyUI gives no text of its own.
                commandResult._customData = customData ?? Localization.Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange");
            }
        }

        /// <summary>
        /// Determines whether [is table range valid] [the specified worksheet].
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="backupWorksheet"></param>
        /// <param name="pivotTable">The pivottable.</param>
        /// <param name="extendRanges">The extend ranges.</param>
        /// <param name="commandResult">The command result.</param>
        /// <returns><c>true</c> if [is table range valid] [the specified worksheet]; otherwise, <c>false</c>.</returns>
        internal static bool CheckTableRangeValid(Worksheet worksheet, Worksheet backupWorksheet, SpreadsheetPivotTable pivotTable, Reference[] extendRanges, ref CommandResult commandResult)
        {
            ActionManager actionManager = worksheet._actionManager;
            for (int i = 0; i < extendRanges.Length; ++i)
            {
                Reference extendRange = extendRanges[i];

                // Only the first count entries of the returned array are meaningful, so the inner
                // loop is bounded by count and not by the array length.
                RTree<ActionNode>.RTreeNode[] actionNodes = actionManager.QueryObjectRanges(extendRange.Row, extendRange.Column, extendRange.Row2, extendRange.Column2,
                    true, ActionObserverType.Any, out int count);
                if (count != 0)
                {
                    for (int j = 0; j != count; j++)
                    {
                        ActionNode node = actionManager.GetActionNode(actionNodes[j].Index);
                        switch (node.Type)
                        {
                            // Any overlap with a table fails the whole check at once; later ranges
                            // are not examined.
                            case ActionObserverType.Table:
                                {
                                    commandResult.Success = false;
                                    commandResult._customData = Localization.Localizer.Exceptions.GetLocalizedText("PivotTable.OverlappedTable");
                                    return false;
                                }
                            // An overlapping array formula marks the result as failed and returns
                            // false.
                            case ActionObserverType.ArrayFormula:
                                {
                                    commandResult.Success = false;
                                    commandResult._customData = Localization.Localizer.Exceptions.GetLocalizedText("AF.ChangePart");
                                    return false;
                                }
                            // A pivot-table node fails only when it belongs to a different pivot
                            // table; the node of the table being changed is allowed.
                            case ActionObserverType.PivotTable:
                                {
                                    GrapeCity.Spreadsheet.PivotTables.PivotTable anotherPivotTable = (GrapeCity.Spreadsheet.PivotTables.PivotTable)node.AssociatedObject;
                                    if (anotherPivotTable != pivotTable)
                                    {
                                        commandResult.Success = false;
                                        commandResult._customData = Localization.Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange");
                                        return false;
                                    }
                                    // Breaking here continues with the next node, so one range can
                                    // still fail on a later node.
                                    break;
                                }
                        }
                    }
                }

                // Merged cells are looked up in the backup worksheet passed in, not in the live
                // worksheet; with no merged cells available the lookup is skipped.
                MergedCellStorage mergedCellStorage = backupWorksheet._layoutManager.IsMergedCellAvailable() ? backupWorksheet._layoutManager.MergedCells : null;
                Reference findRef;
                // A hit from Find fails only if the merged area found really intersects the range.
                if (mergedCellStorage != null && mergedCellStorage.Find(extendRange.Row, extendRange.Column, extendRange.Row2, extendRange.Column2, out findRef) && findRef.IsIntersected(ref extendRange))
                {
                    commandResult.Success = false;
                    commandResult._customData = Localization.Localizer.Exceptions.GetLocalizedText("PivotTable.OverlappedTable");
                    return false;
                }
            }
            // Reached only when every range passes every check; an empty array returns true.
            return true;
        }
    }
}
