namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Gaps holds ordinal zero.
    /// </summary>
    public enum ShowNulls
    {
        Gaps,
        Zeros,
        Connected
    }
}
