namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Data label properties a node sets itself (bit flags).
    /// </summary>
    [System.Flags]
    internal enum DataLabelProperty
    {
        NumberFormat = 1,
        Text = 2,
        AutoText = 4,
        NumberFormatLinked = 8,
        Position = 16,
        Separator = 32,
        ShowBubbleSize = 64,
        ShowCategoryName = 128,
        ShowDataLabelsRange = 256,
        ShowLegendKey = 512,
        ShowPercentage = 1024,
        ShowSeriesName = 2048,
        ShowValue = 4096,
        ShowLeaderLines = 8192,
    }
}
