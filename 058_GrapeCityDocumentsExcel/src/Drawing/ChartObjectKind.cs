namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Kinds of chart objects a change is reported for.
    /// </summary>
    public enum ChartObjectKind
    {
        CategoryAxis,
        ChartGroup,
        SeriesCollection,
        Series,
        Point,
    }
}
