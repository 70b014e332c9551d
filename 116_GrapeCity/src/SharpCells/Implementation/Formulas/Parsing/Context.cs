/*
 * Holds the position a formula is read against: the workbook, worksheet, reference style and the
 * row and column of the cell.
 */
namespace GrapeCity.SharpCells.Implementation.Formulas.Parsing
{
    internal sealed class Context
    {
        public WorkbookData Workbook;
        public ReferenceStyle ReferenceStyle;
        public WorksheetData Worksheet;
        public int Row;
        public int Column;

        /// <summary>
        /// Defaults to no workbook or worksheet, A1 references and cell 0,0.
        /// </summary>
        public Context()
            : this(null, null, ReferenceStyle.A1, 0, 0)
        {
        }

        public Context(WorkbookData wb, WorksheetData ws, ReferenceStyle rs, int row, int col)
        {
            this.Workbook = wb;
            this.Worksheet = ws;
            this.ReferenceStyle = rs;
            this.Row = row;
            this.Column = col;
        }
    }
}
