namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Trendline label properties a node sets itself (bit flags).
    /// </summary>
    [System.Flags]
    internal enum TrendlineLabelProperty
    {
        NumberFormat = 1,
        NumberFormatLinked = 2,
        Text = 4,
        AutoText = 8,
    }
}
