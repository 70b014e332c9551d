namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Kinds of lines a chart group draws (drop lines, high-low lines, ...).
    /// </summary>
    public enum ChartLineKind
    {
        DropLines,
        HiLoLines,
        SeriesLines,
        DlblsLeaderLines,
    }
}
