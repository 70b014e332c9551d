namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Clip holds ordinal zero.
    /// </summary>
    public enum TextOverflow
    {
        Clip,
        Ellipsis,
        Wrap
    }
}
