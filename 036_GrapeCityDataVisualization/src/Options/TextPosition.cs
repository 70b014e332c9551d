namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Auto holds ordinal zero.
    /// </summary>
    public enum TextPosition
    {
        Auto,
        Outside,
        Center,
        Inside,
        Smart

    }
}
