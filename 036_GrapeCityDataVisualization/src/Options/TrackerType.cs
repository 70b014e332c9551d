namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// CrossX holds ordinal zero.
    /// </summary>
    public enum TrackerType
    {
        CrossX,
        CrossY,
        Area
    }
}
