using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange;

    /// <summary>The cells a formula reads and the formulas that read a cell (for the grid's trace arrows).</summary>
    public partial class SheetView
    {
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
