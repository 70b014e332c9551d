namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// The shape of a series' data point markers (ST_MarkerStyle).
    /// </summary>
    public enum MarkerStyle
    {
        Automatic,
        None,
        Circle,
        Dash,
        Diamond,
        Dot,
        Picture,
        Plus,
        Square,
        Star,
        Triangle,
        X,
        // Other names the callers give the styles above.
        Auto = Automatic,
        PlusMarker = Plus
    }
}
