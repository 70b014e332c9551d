using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win.Spread
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange;

    /// <summary>
    /// Formula trace arrows: from each cell or range a formula reads to the formula's cell
    /// (precedents), or from a cell to each formula that reads it (dependents). Each sheet keeps
    /// its arrows; the grid draws those of the active sheet.
    /// </summary>
    public partial class RalraNo
    {
        private sealed class TraceArrow
        {
            public SheetView Sheet;
            public CellRange From;
            public int ToRow;
            public int ToColumn;
            public bool Dependent;
        }

        private readonly List<TraceArrow> traceArrows = new List<TraceArrow>();

        /// <summary>Draws an arrow to the cell from each cell or range its formula refers to.</summary>
        public void ShowPrecedents(int sheetIndex, int row, int column)
        {
            SheetView sheet = Sheets[sheetIndex];
            foreach (CellRange from in sheet.GetPrecedents(row, column))
                AddArrow(sheet, from, row, column, false);
            Invalidate();
        }

        /// <summary>Draws an arrow from the cell to each formula cell that refers to it.</summary>
        public void ShowDependents(int sheetIndex, int row, int column)
        {
            SheetView sheet = Sheets[sheetIndex];
            foreach (CellRange to in sheet.GetDependents(row, column))
                AddArrow(sheet, new CellRange(row, column, 1, 1), to.Row, to.Column, true);
            Invalidate();
        }

        /// <summary>Removes every precedent arrow of the sheet.</summary>
        public void HidePrecedents(int sheetIndex)
        {
            RemoveArrows(Sheets[sheetIndex], false, a => true);
        }

        /// <summary>Removes the precedent arrows that point to the cell.</summary>
        public void HidePrecedents(int sheetIndex, int row, int column)
        {
            RemoveArrows(Sheets[sheetIndex], false, a => a.ToRow == row && a.ToColumn == column);
        }

        /// <summary>Removes every dependent arrow of the sheet.</summary>
        public void HideDependents(int sheetIndex)
        {
            RemoveArrows(Sheets[sheetIndex], true, a => true);
        }

        /// <summary>Removes the dependent arrows that start at the cell.</summary>
        public void HideDependents(int sheetIndex, int row, int column)
        {
            RemoveArrows(Sheets[sheetIndex], true, a => a.From.Row == row && a.From.Column == column);
        }

        private void AddArrow(SheetView sheet, CellRange from, int toRow, int toColumn, bool dependent)
        {
            if (!traceArrows.Exists(a => a.Sheet == sheet && a.Dependent == dependent && a.ToRow == toRow && a.ToColumn == toColumn
                && a.From.Row == from.Row && a.From.Column == from.Column && a.From.RowCount == from.RowCount && a.From.ColumnCount == from.ColumnCount))
                traceArrows.Add(new TraceArrow { Sheet = sheet, From = from, ToRow = toRow, ToColumn = toColumn, Dependent = dependent });
        }

        private void RemoveArrows(SheetView sheet, bool dependent, System.Predicate<TraceArrow> match)
        {
            if (traceArrows.RemoveAll(a => a.Sheet == sheet && a.Dependent == dependent && match(a)) > 0)
                Invalidate();
        }

        /// <summary>Blue arrows from the middle of the first cell (a range also framed) to the middle of the target cell.</summary>
        private void PaintTraceArrows(Graphics g, SheetView sheet)
        {
            using (var pen = new Pen(Color.Blue, 1f))
            using (var brush = new SolidBrush(Color.Blue))
            using (var cap = new AdjustableArrowCap(4f, 5f))
            {
                foreach (TraceArrow a in traceArrows)
                {
                    if (a.Sheet != sheet || a.ToRow >= sheet.RowCount || a.ToColumn >= sheet.ColumnCount
                        || a.From.Row >= sheet.RowCount || a.From.Column >= sheet.ColumnCount)
                        continue;
                    Rectangle from = GetCellRectangle(a.From.Row, a.From.Column), to = GetCellRectangle(a.ToRow, a.ToColumn);
                    if (a.From.RowCount > 1 || a.From.ColumnCount > 1)
                    {
                        Rectangle last = GetCellRectangle(System.Math.Min(a.From.Row + a.From.RowCount, sheet.RowCount) - 1, System.Math.Min(a.From.Column + a.From.ColumnCount, sheet.ColumnCount) - 1);
                        Rectangle block = Rectangle.Union(from, last);
                        g.DrawRectangle(pen, block.X, block.Y, block.Width - 1, block.Height - 1);
                    }
                    Point start = new Point(from.X + from.Width / 2, from.Y + from.Height / 2), end = new Point(to.X + to.Width / 2, to.Y + to.Height / 2);
                    g.FillEllipse(brush, start.X - 2, start.Y - 2, 5, 5);
                    pen.CustomEndCap = cap;
                    g.DrawLine(pen, start, end);
                    pen.EndCap = LineCap.Flat;
                }
            }
        }
    }
}
