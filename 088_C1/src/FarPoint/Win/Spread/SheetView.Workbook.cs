using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        private Worksheet worksheet;

        /// <summary>
        /// The sheet's worksheet in its control's workbook (in a workbook of its own while the
        /// sheet is in no control). SetValue and SetFormula write through to it once it exists.
        /// </summary>
        public IWorksheet AsWorksheet()
        {
            if (worksheet == null)
            {
                if (Parent != null)
                    Parent.AsWorkbook();
                else
                    CreateWorksheet(SpreadWinFactory.CreateWorkbook(), 0);
            }
            return worksheet;
        }

        /// <summary>
        /// Adds the sheet's worksheet at the index, with the values and formulas of its cells; a
        /// worksheet already made takes the sheet's name again.
        /// </summary>
        internal void CreateWorksheet(Workbook book, int index)
        {
            if (worksheet != null)
            {
                if (worksheet.Name != SheetName)
                    worksheet.Name = SheetName;
                return;
            }
            worksheet = book._worksheets.Add(SheetName, index);
            foreach (var pair in cells)
                WriteThrough((int)(pair.Key >> 32), (int)pair.Key, pair.Value);
            SelectThrough();
        }

        // the worksheet's selections and active cell follow the sheet's (154's ranges end inclusive;
        // whole columns or rows, row or column -1 in the grid, are -1 to -1 there)
        private void SelectThrough()
        {
            worksheet.View.ClearSelections();
            foreach (var range in selections)
                worksheet.View.AddSelection(range.Row, range.Column, range.Row < 0 ? -1 : range.Row + range.RowCount - 1,
                    range.Column < 0 ? -1 : range.Column + range.ColumnCount - 1);
            worksheet.View.SetActiveCell(activeRow, activeColumn);
        }

        private void WriteThrough(int row, int column, CellData data)
        {
            if (data.Formula != null)
                worksheet.Cells[row, column].Formula = "=" + data.Formula;
            else
                worksheet.Cells[row, column].Value = data.Value;
        }
    }
}
