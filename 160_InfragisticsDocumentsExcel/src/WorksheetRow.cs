using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
    /// <summary>A row of a worksheet; it keeps the values and formulas of its cells by column.</summary>
    public class WorksheetRow : RowColumnBase
    {
        private readonly SortedDictionary<short, object> cellValues = new SortedDictionary<short, object>();
        private readonly WorksheetCellCollection cells;

        internal WorksheetRow(Worksheet worksheet, int index)
            : base(worksheet, index)
        {
            this.cells = new WorksheetCellCollection(this);
        }

        public WorksheetCellCollection Cells { get { return this.cells; } }

        public override bool Hidden { get; set; }

        /// <summary>The column indexes that hold a value or a formula, in order.</summary>
        internal IEnumerable<short> PopulatedColumnIndexes { get { return this.cellValues.Keys; } }

        /// <summary>Returns the cell's value; for a formula, its calculated value.</summary>
        public object GetCellValue(int columnIndex)
        {
            object value = this.GetCellValueRaw((short)columnIndex);
            Formula formula = value as Formula;
            if (formula != null)
                return formula.Calculate(this.Worksheet, this.Index, (short)columnIndex);

            return value;
        }

        /// <summary>Sets the cell's value; a Formula becomes the cell's formula, null clears it.</summary>
        public void SetCellValue(int columnIndex, object value)
        {
            if (columnIndex < 0 || columnIndex >= this.Worksheet.Workbook.MaxColumnCount)
                throw new System.ArgumentOutOfRangeException("columnIndex");

            if (value == null)
                this.cellValues.Remove((short)columnIndex);
            else
                this.cellValues[(short)columnIndex] = value;
        }

        internal object GetCellValueRaw(short columnIndex)
        {
            object value;
            this.cellValues.TryGetValue(columnIndex, out value);
            return value;
        }
    }

    /// <summary>The cells of a row by column index.</summary>
    public class WorksheetCellCollection
    {
        private readonly WorksheetRow row;

        internal WorksheetCellCollection(WorksheetRow row)
        {
            this.row = row;
        }

        public WorksheetCell this[int index]
        {
            get
            {
                if (index < 0 || index >= this.row.Worksheet.Workbook.MaxColumnCount)
                    throw new System.ArgumentOutOfRangeException("index");

                return new WorksheetCell(this.row, (short)index);
            }
        }
    }
}
