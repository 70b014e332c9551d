namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Horizontal or vertical layout direction.
    /// </summary>
    public enum Orientation { Horizontal, Vertical }
}
