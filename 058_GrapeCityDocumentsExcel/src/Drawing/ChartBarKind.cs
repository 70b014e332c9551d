namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Kinds of up/down bars.
    /// </summary>
    public enum ChartBarKind
    {
        Up,
        Down,
        UpBars,
    }
}
