/*
 * Wraps one column of a table model. Its ranges are derived from the table's full range, offset by
 * the column's Index, and it exposes the column's name, totals function and calculated formula.
 * The body range registers this column as its FormulaListener. ApplyFilterValue forwards text and
 * flag to the column's SetFormula.
 */
using GrapeCity.Documents.Excel.Core.Table;
using System;

namespace GrapeCity.Documents.Excel
{
    internal class ExcelTableColumn : ITableColumn, IFilterValueApplier
    {
        private readonly Worksheet2 worksheet;

        private readonly TableColumn column;

        public int Index { get { return column.Index; } }

        public string Name { get { return column.Name; } set { column.SetName(value); } }

        public IRange Total
        {
            get
            {
                // Returns null when the table has no totals rows. Otherwise it returns the last
                // row of this column: a 10-row column starting at row 2 gives row 11.
                if (column.Table.totalsRowCount <= 0) return null;

                var totalCell = GetRange();
                totalCell.Row += totalCell.RowCount - 1;
                totalCell.RowCount = 1;
                return new CellRange(worksheet, totalCell, ResizeUnit.Cell);
            }
        }

        /// <summary>
        /// Casts between TotalsCalculation and the model's TotalsRowFunction by numeric value, so
        /// the two enums must keep matching values.
        /// </summary>
        public TotalsCalculation TotalsCalculation
        {
            get { return (TotalsCalculation)column.TotalsRowFunction; }
            set { column.TotalsRowFunction = (TotalsRowFunction)value; }
        }

        /// <summary>
        /// Gives the column at full table height. A table starting at column 2 and a column with
        /// Index 3 give column 5.
        /// </summary>
        private CellRange4 GetRange()
        {
            CellRange4 r = column.Table.Range;
            r.Column += column.Index;
            r.ColumnCount = 1;
            return r;
        }

        public IRange DataBodyRange
        {
            get
            {
                var r = GetRange();
                // Drops the header row from the top and the totals row from the bottom, so a
                // 10-row column with both keeps 8 rows.
                if (column.Table.HasHeaderRow)
                {
                    r.Row++;
                    r.RowCount--;
                }
                if (column.Table.HasTotalsRow)
                    r.RowCount--;
                return new CellRange(this.worksheet, r, ResizeUnit.Cell) { FormulaListener = this };
            }
        }

        public IRange Range
        {
            get
            {
                var r = GetRange();
                return new CellRange(this.worksheet, r, ResizeUnit.Cell);
            }
        }

        public string DataField
        {
            get
            {
                return column.CalculatedFormula;
            }
            set
            {
                column.CalculatedFormula = value;
            }
        }

        public ExcelTableColumn(Worksheet2 parent, TableColumn Column)
        {
            this.worksheet = parent;
            column = Column;
        }

        public void Delete()
        {
            column.Table.ExpandRows(column.Index, 1);
        }

        public void ApplyFilterValue(string text, bool flag)
        {
            column.SetFormula(text, flag);
        }
    }
}
