using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo
    {
        private SpreadWorkbook workbook;

        /// <summary>
        /// The control's workbook, made on the first call: one worksheet per sheet, with the
        /// sheet's name, in the sheets' order, and the active sheet alike.
        /// </summary>
        public IWorkbook AsWorkbook()
        {
            if (workbook == null)
                workbook = SpreadWinFactory.CreateWorkbook();
            for (int i = 0; i < Sheets.Count; i++)
                Sheets[i].CreateWorksheet(workbook, i);
            workbook.ActiveSheetIndex = ActiveSheetIndex;
            return workbook;
        }
    }
}
