namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// None comes after the four sides, at ordinal 4.
    /// </summary>
    public enum Position
    {
        Left,
        Top,
        Right,
        Bottom,
        None
    }
}
