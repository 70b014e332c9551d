namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The UI manager of the grid's workbook set (SpreadWorkbookSet.UIManager). No kind of it is
    /// made: the grid is not told of changes made through the workbook (it paints its own cells).
    /// </summary>
    internal abstract class SpreadUIManager : GrapeCity.Spreadsheet.UI.UIManager
    {
    }
}
