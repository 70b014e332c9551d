namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// A cell of a worksheet. It holds no data of its own: the value or formula stands in its row,
    /// so two WorksheetCell objects for the same address see the same contents.
    /// </summary>
    public class WorksheetCell
    {
        private readonly WorksheetRow row;
        private readonly short columnIndex;

        internal WorksheetCell(WorksheetRow row, short columnIndex)
        {
            this.row = row;
            this.columnIndex = columnIndex;
        }

        public int ColumnIndex { get { return this.columnIndex; } }

        public int RowIndex { get { return this.row.Index; } }

        public WorksheetRow Row { get { return this.row; } }

        public Worksheet Worksheet { get { return this.row.Worksheet; } }

        /// <summary>The cell's value; for a formula cell, the calculated value. Setting a value removes a formula.</summary>
        public object Value
        {
            get { return this.row.GetCellValue(this.columnIndex); }
            set { this.row.SetCellValue(this.columnIndex, value); }
        }

        /// <summary>The formula of the cell, or null.</summary>
        public Formula Formula
        {
            get { return this.row.GetCellValueRaw(this.columnIndex) as Formula; }
        }

        /// <summary>Parses the formula text, such as "=A1*2", and puts it in the cell.</summary>
        public void ApplyFormula(string value)
        {
            Formula.Parse(value, this.Worksheet.Workbook.CellReferenceMode).ApplyTo(this);
        }

        /// <summary>The A1 address of the cell, such as "B3".</summary>
        public override string ToString()
        {
            return Worksheet.GetColumnString(this.columnIndex) + (this.RowIndex + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
