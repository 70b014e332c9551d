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
        /// <summary>Added last (no value above moves): the mode the spreadsheet chart builder sets for charts other than stock.</summary>
        YAxis
    }
}
