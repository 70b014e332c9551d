namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Slots of a chart type among the primary and secondary axis groups.
    /// </summary>
    public enum ChartKind
    {
        None,
        PrimaryLine,
        PrimaryArea,
        PrimaryOther,
        SecondaryLine,
        SecondaryArea,
        Stock_OHLC,
        SecondaryOther,
    }
}
