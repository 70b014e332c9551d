using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Keeps the grid's own tables (their row/column formulas and the data beside them) in step with
    /// the sheet's edits, for SpreadTableManagerActionObserver. The grid keeps no tables of its own
    /// (SheetView has none), so no kind of it is made here and SpreadWorksheet.TableManager is null.
    /// </summary>
    internal abstract class SpreadTableManager
    {
        /// <summary>Before a table's header row (isColumn: a column axis, row -1) or in-cell header is added or removed.</summary>
        internal abstract void AdjustRowColumnFormulaBeforeAddRemoveTableRowColumn(int row, int column, int rowCount, int columnCount, SpreadTable table, bool isColumn);

        /// <summary>After the edit: gives back what AdjustRowColumnFormulaBeforeAddRemoveTableRowColumn took.</summary>
        internal abstract void RestoreRowColumnFormulaAfterAddRemoveTableRowColumn(int row, int column, int rowCount, int columnCount, SpreadTable table, bool isColumn);

        /// <summary>Before the totals row above row is toggled (adding: it is being added).</summary>
        internal abstract void AdjustRowColumnFormulaBeforeTogglingTotalsRow(int row, SpreadTable table, bool adding);

        internal abstract void MoveExtraData(int row, int column, int toRow, int toColumn, int row2, int column2);

        internal abstract void ProcessClearTables(List<Table> tables);

        internal abstract bool ShouldStopCreateTable(out string errorMessage, out Type errorType);

        internal abstract bool HasTableFilterApplied(SpreadTable table, int row, int column, int row2, int column2, out string errorMessage, out Type errorType);

        internal abstract bool ShouldStopMoveRange(int row, int column, int toRow, int toColumn, int row2, int column2, Table processingTable, out string errorMessage, out Type errorType);

        internal abstract bool ShouldStopCopyRange(int row, int column, int toRow, int toColumn, int row2, int column2, out string errorMessage, out Type errorType, BaseManipulationOptions options);
    }
}
