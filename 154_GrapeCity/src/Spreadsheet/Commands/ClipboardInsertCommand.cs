using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Commands
{
    partial class ClipboardInsertCommand
    {
        /// <summary>
        /// Cells inside a table are deleted (action 0, the code DeleteCellsRangeCommand passes) or
        /// inserted only as whole table rows or columns: a range in one table's data rows that
        /// spans its width gives the table's RemoveRows/InsertRows command, one in its columns that
        /// spans its data rows gives RemoveColumns/InsertColumns (indices relative to the data
        /// body and the first column). Otherwise null, and the cell command runs; table is the
        /// table the range lies in, if any.
        /// </summary>
        internal static TableActionsCommand GetTableActionCommand(int action, Worksheet sourceWorksheet, int sourceRow, int sourceColumn, Worksheet worksheet, int row, int column, int rowCount, int columnCount, out Table table)
        {
            table = null;
            int row2 = row + rowCount - 1;
            int column2 = column + columnCount - 1;
            Table[] tables;
            if (worksheet._listTables == null || (tables = worksheet._listTables.Query(row, column, row2, column2, true)).Length != 1)
                return null;
            Table t = tables[0];
            Reference r = t._rangeRef;
            if (row < r.Row || row2 > r.Row2 || column < r.Column || column2 > r.Column2)
                return null;
            table = t;
            int dataRow = r.Row + t._headerRowCount;
            int dataRow2 = r.Row2 - t._totalsRowCount;
            if (column == r.Column && column2 == r.Column2 && row >= dataRow && row2 <= dataRow2)
                return new TableActionsCommand(t, row - dataRow, rowCount, action == 0 ? TableActions.RemoveRows : TableActions.InsertRows);
            if (row <= dataRow && row2 >= dataRow2)
                return new TableActionsCommand(t, column - r.Column, columnCount, action == 0 ? TableActions.RemoveColumns : TableActions.InsertColumns);
            return null;
        }

        /// <summary>
        /// Orders ranges by their last column (ColumnComparer) or last row (RowComparer), so a
        /// shift done from the last range back leaves the ranges before it where they were.
        /// </summary>
        internal sealed class LastRowOrColumnComparer : IComparer<Reference>
        {
            internal static readonly LastRowOrColumnComparer ColumnComparer = new LastRowOrColumnComparer(false);
            internal static readonly LastRowOrColumnComparer RowComparer = new LastRowOrColumnComparer(true);

            private readonly bool _byRow;

            private LastRowOrColumnComparer(bool byRow)
            {
                _byRow = byRow;
            }

            public int Compare(Reference x, Reference y)
            {
                return _byRow ? x.Row2.CompareTo(y.Row2) : x.Column2.CompareTo(y.Column2);
            }
        }
    }
}
