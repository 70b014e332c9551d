namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>The style storage of the grid control's worksheets.</summary>
    internal class SpreadWinBaseWorksheetStyleStorage : WorksheetStyleStorage
    {
        public SpreadWinBaseWorksheetStyleStorage(Worksheet worksheet, int sheetStyleID)
            : base(worksheet, sheetStyleID)
        {
        }
    }
}
