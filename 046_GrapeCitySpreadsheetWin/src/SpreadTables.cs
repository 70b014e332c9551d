/*
 * Gives the worksheet's table collection a way to rebuild table column names after cells change in
 * a range. It finds the tables that overlap the range, collects each table whose header row falls
 * inside it, and clips each one to the range's columns. All of these are gathered into one
 * worksheet action and synchronized together.
 */
namespace GrapeCity.Spreadsheet.Win
{
    using GrapeCity.Spreadsheet;
    using System;

    internal class SpreadTables : Tables
    {
        public SpreadTables(Worksheet worksheet) : base(worksheet)
        {
        }

        internal override bool IsEmptyRow(int row, int column, int column2) => 
            base.IsEmptyRow(row, column, column2);

        internal void RegenerateColumnNamesForTablesInRange(Worksheet worksheet, int row, int column, int row2, int column2)
        {
            // A negative row or column means whole columns or whole rows, so that axis is widened
            // to the full sheet; e.g. row -1, columns 2..4 queries rows 0..rowCount-1, columns
            // 2..4.
            GrapeCity.Spreadsheet.Table[] tableArray = base.Query((row >= 0) ? row : 0, (column >= 0) ? column : 0, (row >= 0) ? row2 : (worksheet._rowCount - 1), (column >= 0) ? column2 : (worksheet._columnCount - 1), true);
            if (tableArray.Length != 0)
            {
                ActionData data = worksheet._workbookSet._commandManager.CreateActionData(worksheet, row, column, row2, column2, row, column, false, Actions.Worksheet, 0x10005, null, worksheet);
                for (int i = 0; i < tableArray.Length; i++)
                {
                    GrapeCity.Spreadsheet.Table table = tableArray[i];
                    GrapeCity.Spreadsheet.Reference rangeRef = table._rangeRef;
                    // Only tables that show headers count, and only when their header row
                    // (rangeRef.Row) lies in the row span, or for every such table when the range
                    // covers whole columns.
                    if (table.ShowHeaders && ((row < 0) || ((row <= rangeRef.Row) && (row2 >= rangeRef.Row))))
                    {
                        // The column segment is the overlap of the range and the table; e.g. table
                        // columns 3..8 with range columns 5..10 gives segment 5..8.
                        data.AddSyncRequiredTable(new GrapeCity.Spreadsheet.Table.SyncRequiredTableColumnSegment(table, Math.Max(column, rangeRef.Column), Math.Min(column2, rangeRef.Column2), true, true, false));
                    }
                }
                // Synchronization runs only when at least one header segment was added.
                if ((data.SyncRequiredColumnTables != null) && (data.SyncRequiredColumnTables.Count > 0))
                {
                    GrapeCity.Spreadsheet.Tables.SynchronizeTableColumns(ref data, true, false, true, false);
                }
            }
        }
    }
}
