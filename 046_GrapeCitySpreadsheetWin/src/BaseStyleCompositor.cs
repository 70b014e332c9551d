namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// One layer of the grid's style composition (cell, row, column, sheet, alternating row);
    /// the factory's GetCustomizeStyleCompositors gives them.
    /// </summary>
    internal abstract class BaseStyleCompositor
    {
    }
}
