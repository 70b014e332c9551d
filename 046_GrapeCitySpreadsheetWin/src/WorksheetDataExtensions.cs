/*
 * Extension methods over the worksheet's per-column data storage that scan for the next or
 * previous populated column or row, report the last used row or column, and test a cell for
 * emptiness under an IncludeContents filter. Scans across columns call NextNonEmptyQuickAccessKey
 * repeatedly, feeding back the column it reports through its out parameter, and stop once it
 * returns no column data. Row scans inside one column are limited to that column's first and last
 * non-empty indices. When a formula filter is requested, a cell whose expression is null or a
 * RowColumnFormulaWrapGCExpression is skipped as if empty. The last method reads a formula's
 * expression and its row span through a jumper over a column's data.
 */
namespace GrapeCity.Spreadsheet.Win
{
    using System;
    using GrapeCity.CalcEngine;
    using System.Linq;
    internal static class WorksheetDataExtensions
    {
        #region column/row behavior

        /// <summary>
        /// Returns the column reported by the quick-access lookup when it is non-negative,
        /// otherwise -1.
        /// </summary>
        public static int NextNonEmptyColumn(this WorksheetDataStorage storage, int column)
        {
            // Any negative start, such as -5, is passed to the lookup as the single value -1.
            if (column < 0)
                column = -1;

            ColumnData d;
            long k = storage.NextNonEmptyQuickAccessKey(column, out d, out column);
            if (column > -1)
            {
                return column;
            }
            return -1;
        }

        /// <summary>
        /// lastStatus caches the column data between calls, so once it is set the column argument
        /// is ignored; reuse a status object only for the same column. On a hit the cell's value is
        /// stored in lastStatus.Value. Example: first non-empty row 10, last 20, row 3 gives a scan
        /// over rows 10 to 20.
        /// </summary>
        public static int NextNonEmptyRowInColumn(this WorksheetDataStorage storage, int column, int row, ref NextNonResult lastStatus, bool cellFormula = false)
        {
            if (lastStatus == null)
                lastStatus = new NextNonResult();

            var columnData = lastStatus.LastColumnData;

            if (columnData == null)
                columnData = lastStatus.LastColumnData = storage[column];

            if (columnData != null)
            {
                // Starting at row + 1 means the row passed in is never returned; passing -1 lets
                // the scan begin at row 0.
                int start = Math.Max(columnData.FirstNonEmptyIndex(), row + 1);
                int end = columnData.LastNonEmptyIndex() + 1;

                for (var i = start; i < end; i++)
                {
                    if (!columnData.IsEmpty(i))
                    {
                        // In formula mode only cells holding a real expression that is not a
                        // row/column wrapper qualify.
                        if (cellFormula)
                        {
                            GrapeCity.CalcEngine.Expression expression = columnData.GetExpression(i);
                            if (expression == null || expression is RowColumnFormulaWrapGCExpression)
                                continue;
                        }

                        lastStatus.Value = columnData.GetValue(i);
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Without ignoreFormula the answer is DataLength - 1. With it, data blocks are walked from
        /// the end and the end row of the last block that is neither formula nor empty is returned.
        /// Gives -1 for a column with no data or no such block.
        /// </summary>
        public static int GetEndRowIndexInColumn(this WorksheetDataStorage storage, int column, bool ignoreFormula)
        {
            var columnData = storage[column];
            if (columnData != null)
            {
                if (ignoreFormula)
                {
                    var count = columnData._dataBlock.Values.Length;
                    for (int j = count - 1; j >= 0; j--)
                    {
                        var dataEntry = columnData._dataBlock.Values[j];
                        if (dataEntry.DataType != ColumnData.DataType.Formula && dataEntry.DataType != ColumnData.DataType.Empty)
                            return dataEntry.EndRowIndex;
                    }
                }
                else
                {
                    return columnData.DataLength - 1;
                }
            }

            return -1;
        }

        /// <summary>
        /// The row is passed as both ends of the range; a length of zero yields -1.
        /// </summary>
        public static int GetEndColumnIndexInRow(this WorksheetDataStorage storage, int row)
        {
            return storage.GetColumnDataLength(row, row) - 1;
        }

        /// <summary>
        /// Each pass moves column to the next non-empty column and returns it if that column's cell
        /// at row is populated and passes the formula filter. Gives -1 once the lookup returns no
        /// column data.
        /// </summary>
        public static int NextNonEmptyColumnInRow(this WorksheetDataStorage storage, int row, int column, bool cellFormula = false)
        {
            while (true)
            {
                ColumnData d;
                // The out parameter overwrites column, so every continue resumes after the column
                // just checked.
                long k = storage.NextNonEmptyQuickAccessKey(column, out d, out column);
                if (d != null && !d.IsEmpty(row))
                {
                    if (cellFormula)
                    {
                        GrapeCity.CalcEngine.Expression expression;
                        if ((expression = d.GetExpression(row)) == null)
                            continue;

                        if (expression is RowColumnFormulaWrapGCExpression)
                            continue;
                    }

                    return column;
                }

                if (d == null)
                    break;
            }
            return -1;
        }

        /// <summary>
        /// Finds the smallest row index after row that is non-empty in any column. Each column
        /// contributes its first qualifying row, and end keeps the minimum. Example: row 4, column
        /// A hits 9, column B hits 7, so the result is 7.
        /// </summary>
        public static int NextNonEmptyRow(this WorksheetDataStorage storage, int row, bool cellFormula = false)
        {
            int column = -1;
            var end = int.MaxValue;

            while (true)
            {
                var d = null as ColumnData;
                long key = storage.NextNonEmptyQuickAccessKey(column, out d, out column);
                if (d != null)
                {
                    int start = Math.Max(row + 1, d.FirstNonEmptyIndex());
                    int count = d.LastNonEmptyIndex() + 1;

                    for (var i = start; i < count; i++)
                    {
                        if (!d.IsEmpty(i))
                        {
                            if (cellFormula)
                            {
                                GrapeCity.CalcEngine.Expression expression;
                                if ((expression = d.GetExpression(i)) == null)
                                    continue;

                                if (expression is RowColumnFormulaWrapGCExpression)
                                    continue;
                            }

                            // row + 1 is the smallest possible answer, so no other column can beat
                            // it and the scan ends early.
                            if (i == row + 1)
                            {
                                return i;
                            }
                            // Only the first qualifying row of this column matters; later rows
                            // cannot be smaller.
                            end = Math.Min(end, i);
                            break;
                        }
                    }
                }

                if (d == null)
                    break;
            }

            // No column produced a candidate row.
            if (end == int.MaxValue)
                return -1;

            return end;
        }

        /// <summary>
        /// Returns the column reported by the backward lookup; the column data it also reports is
        /// discarded.
        /// </summary>
        public static int PreviousNonEmptyColumn(this WorksheetDataStorage storage, int column)
        {
            ColumnData d;
            int num;
            storage.PreviousNonEmptyQuickAccessKey(column, out d, out num);
            return num;
        }

        /// <summary>
        /// A cell empty at storage level is always empty. Otherwise Data checks only the value,
        /// CellFormula treats a wrapper expression as no formula, Formula counts any expression,
        /// and the combined modes are empty only when both parts are missing. An unlisted mode
        /// counts as not empty.
        /// </summary>
        public static bool IsEmpty(this ColumnData columnData, int row, IncludeContents includeContents)
        {
            if (columnData.IsEmpty(row))
                return true;

            GrapeCity.CalcEngine.Expression @expression;
            switch (includeContents)
            {
                case IncludeContents.Data:
                    return columnData.GetValue(row) == null;
                case IncludeContents.CellFormula:
                    if ((@expression = columnData.GetExpression(row)) == null)
                        return true;

                    return @expression is RowColumnFormulaWrapGCExpression;
                case IncludeContents.Formula:
                    return columnData.GetExpression(row) == null;
                case IncludeContents.DataAndCellFormula:
                    if (columnData.GetValue(row) == null)
                    {
                        if ((@expression = columnData.GetExpression(row)) == null)
                            return true;

                        return @expression is RowColumnFormulaWrapGCExpression;
                    }
                    return false;
                case IncludeContents.DataAndFormula:
                    return columnData.GetValue(row) == null && columnData.GetExpression(row) == null;
            }

            return false;
        }

        /// <summary>
        /// Follows the same rules as the overload above but also returns what was read. A wrapper
        /// expression is reported as null, Formula mode leaves value null, and in the combined
        /// modes expression stays null when a value is present.
        /// </summary>
        public static bool IsEmpty(this ColumnData columnData, int row, IncludeContents includeContents, out object value, out GrapeCity.CalcEngine.Expression expression)
        {
            value = null;
            expression = null;
            // Both outputs stay null when the cell is empty at storage level.
            if (columnData.IsEmpty(row))
                return true;

            switch (includeContents)
            {
                case IncludeContents.Data:
                    value = columnData.GetValue(row);
                    return value == null;
                case IncludeContents.CellFormula:
                    expression = columnData.GetExpression(row);

                    if (expression is RowColumnFormulaWrapGCExpression)
                        expression = null;

                    return expression == null;
                case IncludeContents.Formula:
                    expression = columnData.GetExpression(row);
                    return expression == null;
                case IncludeContents.DataAndCellFormula:
                    value = columnData.GetValue(row);
                    if (value == null)
                    {
                        expression = columnData.GetExpression(row);

                        if (expression is RowColumnFormulaWrapGCExpression)
                            expression = null;

                        return expression == null;
                    }
                    return false;
                case IncludeContents.DataAndFormula:
                    value = columnData.GetValue(row);
                    if (value == null)
                    {
                        expression = columnData.GetExpression(row);
                        return expression == null;
                    }
                    return false;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// For a formula block with offset below Length, the formula heap entry at ArrayIndex +
        /// offset, e.g. 12 + 2 = 14, supplies an index into the calc engine's expression ranges.
        /// The range's expression is returned along with its start and end rows; otherwise both
        /// rows are -1 and the result is null.
        /// </summary>
        public static GrapeCity.CalcEngine.Expression GetExpression(this ColumnDataJumper columnDataJumper, int offset, out int startRow, out int endRow)
        {
            if (columnDataJumper.DataType == ColumnData.DataType.Formula && offset < columnDataJumper.Length)
            {
                var exprRange = columnDataJumper.ColumnData._worksheet._workbookSet._calcEngine._expressionRanges[columnDataJumper.ColumnData._formulaDataHeap.Values[columnDataJumper.ArrayIndex + offset]._exprRangeIndex];
                startRow = exprRange._startRow;
                endRow = exprRange._endRow;
                return exprRange.Expression;
            }

            startRow = endRow = -1;
            return null;
        }
    }
}
