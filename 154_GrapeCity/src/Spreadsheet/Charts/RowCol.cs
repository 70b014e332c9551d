namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>Whether chart series come from rows or columns of the source range (the Office XlRowCol numbers).</summary>
    public enum RowCol
    {
        Unspecified = 0,
        Rows = 1,
        Columns = 2,
    }
}
