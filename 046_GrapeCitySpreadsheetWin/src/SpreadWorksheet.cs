namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The worksheet of one sheet of the grid control.
    /// </summary>
    public class SpreadWorksheet : Worksheet
    {
        protected internal SpreadWorksheet(string name, WorksheetType sheetType, Factory factory)
            : base(name, sheetType, factory)
        {
        }
    }
}
