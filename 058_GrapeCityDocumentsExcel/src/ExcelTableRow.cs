/*
 * Wraps one body row of a table, identified by its zero-based index within the data body range.
 */
using GrapeCity.Documents.Excel.Core.Table;

namespace GrapeCity.Documents.Excel
{
    internal class ExcelTableRow : ITableRow
    {
        private readonly Worksheet2 worksheet;
        private readonly TableModel _table;
        private readonly int _index;

        public ExcelTableRow(Worksheet2 parent, TableModel Table, int RowNumber)
        {
            _table = Table; _index = RowNumber; this.worksheet = parent;
        }

        public int Index
        {
            get { return _index; }
        }

        public IRange Range
        {
            get
            {
                // The index counts from the first body row, so a body starting at row 4 with index
                // 2 gives row 6.
                var r = _table.DataBodyRange;
                r.RowCount = 1;
                r.Row += _index;
                return new CellRange(this.worksheet, r, ResizeUnit.Cell);
            }
        }

        public void Delete()
        {
            Range.Delete(DeleteShiftDirection.Up);
        }
    }
}
