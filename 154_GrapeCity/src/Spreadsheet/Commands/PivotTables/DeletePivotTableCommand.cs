/*
 * Deletes a pivot table and can undo that. ExecuteCore removes the table's action node and range
 * registration, clears its cells (including the filter area when it has page fields), and detaches
 * the table from the worksheet if its cache is still in the workbook. SaveUndoStateCore keeps the
 * table object and notes whether it was the cache's only table. Undo reattaches the object to its
 * cache, re-adds the cache to the workbook when needed, restores the action node and data-field
 * number formats, then refreshes the UI. Both directions raise a pivot state-changed event.
 */
using System;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    using PivotTables = global::GrapeCity.Spreadsheet.PivotTables;

    internal class DeletePivotTableCommand : PivotTableCommand
    {
        /// <summary>
        /// True when the deleted table was the only one using its cache; Undo then adds the cache
        /// back to the workbook's caches.
        /// </summary>
        private bool removedPivotCache;
        /// <summary>
        /// The deleted table object itself, reattached as-is by Undo.
        /// </summary>
        private PivotTables.PivotTable backupPivotTable;
        /// <summary>
        /// Initializes a new instance of the <see cref="DeletePivotTableCommand"/> class.
        /// </summary>
        /// <param name="pivotTable">The pivot table.</param>
        internal DeletePivotTableCommand(PivotTables.IPivotTable pivotTable) : base(pivotTable)
        {
        }

        /// <summary>
        /// Saves the state of the undoable.
        /// </summary>
        protected internal override void SaveUndoStateCore()
        {
            this.removedPivotCache = this.PivotTable.PivotCache.Count == 1 ? true : false;
            backupPivotTable = this.PivotTable;
            base.SaveUndoStateCore();
        }

        /// <summary>
        /// Executes the core.
        /// </summary>
        /// <param name="commandResult">The command result.</param>
        /// <param name="redo">if set to <c>true</c> [redo].</param>
        protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            Worksheet worksheet = (Worksheet)this.Worksheet;
            PivotTables.PivotTable pivotTable = this.PivotTable;
            Reference filterRef = pivotTable.Layout.FilterRange;
            // Both ranges are read before anything is removed, while the layout still describes
            // the table.
            Reference toDeleteRange = pivotTable.Layout.Range;
            worksheet.PivotTables.RemoveActionNode(((SpreadsheetPivotTable)pivotTable)._name);

            var removingRange = toDeleteRange;
            if (pivotTable.PageFieldCount > 0)
                removingRange.Union(filterRef);
            worksheet._actionManager.RemoveRange(ref removingRange, ActionObserverType.PivotTable);

            // The cache id is captured so the cache can be looked up again after the cells are
            // cleared.
            uint refCacheID = pivotTable.PivotCache.PivotCacheId;
            
            if (pivotTable.PageFieldCount > 0)
            {
                worksheet.Clear(filterRef.Row, filterRef.Column, filterRef.RowCount, filterRef.ColumnCount, ManipulationOptions.All);
            }
            worksheet.Clear(toDeleteRange.Row, toDeleteRange.Column, toDeleteRange.RowCount, toDeleteRange.ColumnCount, ManipulationOptions.All);
            SpreadsheetPivotCacheDefinition def = worksheet.Workbook.PivotCaches.Find(refCacheID);
            // The table is detached only when its cache is still registered in the workbook.
            if (def != null)
            {
                worksheet.RemovePivotTable(pivotTable as SpreadsheetPivotTable);
            }

            this.FireStateChanged();
        }

        /// <summary>
        /// Gets the name of undo.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Localization.Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.Delete");
        }

        /// <summary>
        /// Fires the state changed.
        /// </summary>
        private void FireStateChanged()
        {
            UI.UIManager uiManager = this.targetWorksheet.WorkbookSet._uiManager;
            // The event is raised only when a UI manager exists and agrees that state changes
            // should fire.
            bool flag = uiManager != null && uiManager.ShouldFireStateChanged();
            if (flag)
            {
                UI.CellStateEventArgs e = new UI.CellStateEventArgs();
                e.PivotTable = true;
                uiManager.OnStateChanged(e);
            }
        }

        /// <summary>
        /// Undoes the specified worksheet.
        /// </summary>
        /// <param name="fireEvent">The fire event.</param>
        /// <returns></returns>
        public override CommandResult Undo(bool fireEvent = true)
        {
            Worksheet worksheet = (Worksheet)this.Worksheet;
            SpreadsheetPivotTable undoPivotTable = (SpreadsheetPivotTable)this.backupPivotTable;
            SpreadsheetPivotCacheDefinition pivotCacheDefinition = (SpreadsheetPivotCacheDefinition)undoPivotTable.PivotCache;
            // The table goes back into its cache before the cache itself is re-added to the
            // workbook.
            pivotCacheDefinition.AddPivotTable(undoPivotTable);
            if (this.removedPivotCache)
            {
                worksheet.Workbook.PivotCaches.Add(pivotCacheDefinition, false);
            }
            // Re-registering the action node must come before the loop below, because
            // this.PivotTable looks the table up by name.
            worksheet.PivotTables.UndoRemoveActionNode(undoPivotTable);
            int dataFieldCount = this.PivotTable.DataFieldCount;
            for (int i = 0; i < dataFieldCount; i++)
            {
                PivotDataField dataField = this.PivotTable.GetDataField(i);
                // Only data fields with a non-empty number format get it applied again.
                if (!dataField.NumberFormat.IsEmpty())
                {
                    this.PivotTable.SetNumberFormat(dataField, dataField.NumberFormat);
                }
            }
            undoPivotTable.RefreshUI(true, false);
            this.FireStateChanged();
            return base.Undo(fireEvent);
        }
    }
}
