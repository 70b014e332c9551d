namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>Where the legend sits (c:legendPos). Top..Right equal the <see cref="Position"/> values the legend stores; TopRight is Right with Min alignment; Custom is a manual layout.</summary>
    public enum LegendPosition
    {
        Custom = 0,
        Top = 1,
        Bottom = 2,
        Left = 3,
        Right = 4,
        TopRight = 5,
    }
}
