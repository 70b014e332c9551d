namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    /// <summary>
    /// A horizontal or vertical line drawn at Value on the chart's value axis.
    /// </summary>
    public interface IReferenceLine
    {
        /// <summary>
        /// Line style.
        /// </summary>
        IStyle Style { get; }

        /// <summary>
        /// Position.
        /// </summary>
        double Value { get; }

        /// <summary>
        /// Legend label.
        /// </summary>
        string LegendLabel { get; }
        /// <summary>
        /// Visibility of line.
        /// </summary>
        bool Visible { get; }
    }
}
