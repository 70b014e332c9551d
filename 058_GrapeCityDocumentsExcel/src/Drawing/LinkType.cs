namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// What a chart text element links to.
    /// </summary>
    public enum LinkType
    {
        CellRange,
        SeriesName,
        CategoryName,
        Value,
        XValue,
        YValue,
        BubbleSize,
        Percentage,
        TxLink,
    }
}
