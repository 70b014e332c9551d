namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>A radar chart's style (c:radarStyle): standard, marker, filled.</summary>
    public enum RadarStyle
    {
        Standard,
        Marker,
        Filled,
    }
}
