namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Kinds of values a legend can stand for.
    /// </summary>
    public enum LegendType
    {
        Color,
        Size,
        Shape,
        Overlay,
        BackgroundColor,
        Lightness
    }
}
