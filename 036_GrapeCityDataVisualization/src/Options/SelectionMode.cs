namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// None is zero; members after it count up by one in order.
    /// </summary>
    public enum SelectionMode
    {
        None,
        Point,
        Points,
        Group,
        Color,
        Shape,
        Size,
        LegendSingle,
        LegendMultiple,
        Category,
        Custom,
        Trellis,
        Node,
        YAxis
    }
}
