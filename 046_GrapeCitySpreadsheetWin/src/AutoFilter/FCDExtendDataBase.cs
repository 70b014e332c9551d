namespace GrapeCity.Spreadsheet.Win.AutoFilter
{
    /// <summary>
    /// The grid's data kept with a filter column (AutoFilterColumn._extendData). No part makes a kind
    /// of it: the grid keeps its own filter column data.
    /// </summary>
    internal abstract class FCDExtendDataBase
    {
    }
}
