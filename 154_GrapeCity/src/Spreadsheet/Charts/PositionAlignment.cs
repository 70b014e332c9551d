namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>Where along its side an element is placed (the legend: TopRight is Right with Min).</summary>
    public enum PositionAlignment
    {
        Center,
        Min,
        Max,
    }
}
