namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// The side of the plot area an axis, legend or label stands on (ST_AxPos and ST_LegendPos: t, b,
    /// l, r), and the places inside a data point a label can take.
    /// </summary>
    public enum Position
    {
        None,
        Top,
        Bottom,
        Left,
        Right,
        InnerBase,
        InsideEnd,
        OutsideEnd,
        Auto
    }
}
