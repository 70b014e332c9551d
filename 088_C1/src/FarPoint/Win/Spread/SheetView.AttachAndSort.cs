using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange;

    /// <summary>The cells a formula reads and the formulas that read a cell (for the grid's trace arrows); sorting a block's rows.</summary>
    public partial class SheetView
    {
        /// <summary>
        /// Takes the worksheet as the sheet's own (RalraNo.Attach): the values and formulas of its used range
        /// become the cells' (the sheet grows to hold them; a formula the grid cannot read comes in as its
        /// value), and SetValue/SetFormula write through to it from then on.
        /// </summary>
        internal void Attach(GrapeCity.Spreadsheet.Worksheet source)
        {
            GrapeCity.Spreadsheet.IRange used = ((GrapeCity.Spreadsheet.IWorksheet)source).UsedRange;
            RowCount = Math.Max(RowCount, used.Row + used.RowCount);
            ColumnCount = Math.Max(ColumnCount, used.Column + used.ColumnCount);
            for (int r = used.Row; r < used.Row + used.RowCount; r++)
                for (int c = used.Column; c < used.Column + used.ColumnCount; c++)
                {
                    GrapeCity.Spreadsheet.IRange cell = ((GrapeCity.Spreadsheet.IWorksheet)source).Cells[r, c];
                    if (cell.HasFormula == true)
                    {
                        try
                        {
                            SetFormula(r, c, cell.Formula);
                            continue;
                        }
                        catch (FormatException)
                        {
                        }
                    }
                    if (cell.Value != null)
                        SetValue(r, c, cell.Value);
                }
            worksheet = source;
        }

        /// <summary>The sheet's row and column viewports (the split panes; SpreadView.AddViewport).</summary>
        internal ViewportLayout Viewports = new ViewportLayout();

        /// <summary>The cells and ranges the cell's formula refers to, cut to the sheet, each once; none without a formula.</summary>
        internal List<CellRange> GetPrecedents(int row, int column)
        {
            var found = new List<CellRange>();
            string formula = GetFormula(row, column);
            if (formula.Length > 0 && TryParse(formula, row, column, out Expression expression))
                CollectReferences(expression, row, column, found);
            return found;
        }

        /// <summary>The formula cells whose formulas refer to the cell, in row then column order.</summary>
        internal List<CellRange> GetDependents(int row, int column)
        {
            var formulas = new List<long>();
            foreach (KeyValuePair<long, CellData> cell in cells)
                if (cell.Value.Formula != null)
                    formulas.Add(cell.Key);
            formulas.Sort();
            var found = new List<CellRange>();
            foreach (long key in formulas)
            {
                int r = (int)(key >> 32), c = (int)(uint)key;
                if (r < rowCount && c < columnCount && GetPrecedents(r, c).Exists(p => p.Contains(row, column)))
                    found.Add(new CellRange(r, c, 1, 1));
            }
            return found;
        }

        /// <summary>
        /// Puts the block's rows in the order of the key column's values: numbers, then text (ignoring
        /// case), then logical values, then errors; empty cells last in either direction; equal keys
        /// keep their order. Each row's cells of the block move whole (contents and style; formulas
        /// keep their text). Gives the old position of each new row, for <see cref="RestoreRows"/>.
        /// </summary>
        internal int[] SortRows(CellRange block, int keyColumn, bool descending)
        {
            int count = block.RowCount;
            var keys = new object[count];
            var order = new int[count];
            for (int i = 0; i < count; i++)
            {
                keys[i] = GetValue(block.Row + i, keyColumn);
                order[i] = i;
            }
            var sorted = new List<int>(order);
            sorted.Sort((x, y) =>
            {
                int result = CompareSortKeys(keys[x], keys[y], descending);
                return result != 0 ? result : x.CompareTo(y);
            });
            order = sorted.ToArray();
            MoveRows(block, order);
            return order;
        }

        /// <summary>Puts rows that <see cref="SortRows"/> moved back where they were.</summary>
        internal void RestoreRows(CellRange block, int[] order)
        {
            var back = new int[order.Length];
            for (int i = 0; i < order.Length; i++)
                back[order[i]] = i;
            MoveRows(block, back);
        }

        /// <summary>Row i of the block takes the cells that row order[i] held.</summary>
        private void MoveRows(CellRange block, int[] order)
        {
            var taken = new CellData[order.Length, block.ColumnCount];
            for (int i = 0; i < order.Length; i++)
                for (int c = 0; c < block.ColumnCount; c++)
                {
                    long key = Key(block.Row + i, block.Column + c);
                    if (cells.TryGetValue(key, out CellData data))
                    {
                        taken[i, c] = data;
                        cells.Remove(key);
                    }
                }
            for (int i = 0; i < order.Length; i++)
                for (int c = 0; c < block.ColumnCount; c++)
                    if (taken[order[i], c] != null)
                        cells[Key(block.Row + i, block.Column + c)] = taken[order[i], c];
            Parent?.Invalidate();
        }

        private static int CompareSortKeys(object x, object y, bool descending)
        {
            bool xEmpty = x == null || (x is string xs && xs.Length == 0), yEmpty = y == null || (y is string ys && ys.Length == 0);
            if (xEmpty || yEmpty)
                return xEmpty == yEmpty ? 0 : xEmpty ? 1 : -1;
            int rank = SortRank(x).CompareTo(SortRank(y));
            if (rank == 0)
            {
                if (x is string a && y is string b)
                    rank = string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
                else if (x is bool p && y is bool q)
                    rank = p.CompareTo(q);
                else if (SortRank(x) == 0)
                    rank = Convert.ToDouble(x is DateTime d ? d.ToOADate() : x).CompareTo(Convert.ToDouble(y is DateTime e ? e.ToOADate() : y));
            }
            return descending ? -rank : rank;
        }

        /// <summary>Numbers and dates 0, text 1, logical values 2, errors and anything else 3.</summary>
        private static int SortRank(object value)
        {
            if (value is string)
                return 1;
            if (value is bool)
                return 2;
            if (value is DateTime || value is double || value is float || value is decimal || value is int || value is long || value is short || value is byte)
                return 0;
            return 3;
        }

        /// <summary>
        /// With inRow, the first column after <paramref name="column"/> in the row whose cell counts;
        /// else the first row after <paramref name="row"/> with a cell that counts; -1 when none
        /// (cells past the sheet's size left out).
        /// </summary>
        internal int NextCell(int row, int column, bool inRow, Func<CellData, bool> counts)
        {
            int next = -1;
            foreach (KeyValuePair<long, CellData> cell in cells)
            {
                int r = (int)(cell.Key >> 32), c = (int)(uint)cell.Key;
                if (r >= rowCount || c >= columnCount || !counts(cell.Value))
                    continue;
                int found = inRow ? (r == row && c > column ? c : -1) : (r > row ? r : -1);
                if (found >= 0 && (next < 0 || found < next))
                    next = found;
            }
            return next;
        }

        /// <summary>NextCell backwards: the nearest row (or column of the row) before the given one; -1 starts after the last.</summary>
        internal int PreviousCell(int row, int column, bool inRow, Func<CellData, bool> counts)
        {
            int start = inRow ? (column < 0 ? columnCount : column) : (row < 0 ? rowCount : row);
            int previous = -1;
            foreach (KeyValuePair<long, CellData> cell in cells)
            {
                int r = (int)(cell.Key >> 32), c = (int)(uint)cell.Key;
                if (r >= rowCount || c >= columnCount || !counts(cell.Value))
                    continue;
                int found = inRow ? (r == row && c < start ? c : -1) : (r < start ? r : -1);
                if (found > previous)
                    previous = found;
            }
            return previous;
        }

        private void CollectReferences(Expression expression, int row, int column, List<CellRange> found)
        {
            CellRange range = null;
            if (expression is CellReferenceExpression cell)
            {
                CellReference a = cell.ConstantValue.ToAbsolute(row, column);
                range = new CellRange(a.Row, a.Column, 1, 1);
            }
            else if (expression is RangeReferenceExpression block)
            {
                RangeReference a = block.ConstantValue.ToAbsolute(row, column);
                int r = a.Row < 0 ? 0 : a.Row, c = a.Column < 0 ? 0 : a.Column;
                int r2 = a.Row2 < 0 ? rowCount - 1 : Math.Min(a.Row2, rowCount - 1), c2 = a.Column2 < 0 ? columnCount - 1 : Math.Min(a.Column2, columnCount - 1);
                range = new CellRange(r, c, r2 - r + 1, c2 - c + 1);
            }
            if (range != null && range.Row < rowCount && range.Column < columnCount && range.RowCount > 0 && range.ColumnCount > 0
                && !found.Exists(f => f.Row == range.Row && f.Column == range.Column && f.RowCount == range.RowCount && f.ColumnCount == range.ColumnCount))
                found.Add(range);
            for (int i = 0; i < expression.ExpressionCount; i++)
            {
                Expression child = expression.GetExpression(i);
                if (child != null)
                    CollectReferences(child, row, column, found);
            }
        }
    }
}
