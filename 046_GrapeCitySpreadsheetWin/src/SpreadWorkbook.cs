namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The workbook of the grid control: its worksheets are the SpreadWorksheets of the
    /// control's sheets.
    /// </summary>
    public class SpreadWorkbook : Workbook
    {
        protected internal SpreadWorkbook(WorkbookSet workbookSet, bool legacyMode)
            : base(workbookSet, legacyMode)
        {
        }
    }
}
