namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Top holds ordinal zero.
    /// </summary>
    public enum VAlign
    {
        Top,
        Middle,
        Bottom
    }
}
