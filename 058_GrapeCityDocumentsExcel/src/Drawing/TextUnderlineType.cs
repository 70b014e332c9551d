namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Underline styles of drawing text.
    /// </summary>
    public enum TextUnderlineType
    {
        None,
        Single,
        Double,
        Heavy,
        Dotted,
        DottedHeavy,
        Dash,
        DashHeavy,
        DashLong,
        DashLongHeavy,
        DotDash,
        DotDashHeavy,
        DotDotDash,
        DotDotDashHeavy,
        Wavy,
        WavyHeavy,
        WavyDouble,
        Words,
    }
}
