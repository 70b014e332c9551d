namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// How the values of a chart data dimension are laid out in its range (cx:f dir): down a column or
    /// along a row. Unknown (-1) is a dimension without a direction of its own, which writes no dir.
    /// </summary>
    public enum FormulaDirection
    {
        Unknown = -1,
        Column = 0,
        Row = 1,
    }
}
