namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a Legend.
    /// </summary>
    public interface ILegend
    {
        /// <summary>
        /// True if Legend is visible.
        /// </summary>
        bool Visible { get; }
        /// <summary>
        /// True if width and height are determined by its contents.
        /// </summary>
        bool UseSmartSettings { get; }
        /// <summary>
        /// True if drawing the legend inside the plot area.
        /// </summary>
        bool InsidePlotArea { get; }
        /// <summary>
        /// Style of legend.
        /// </summary>
        IStyle Style { get; }
        /// <summary>
        /// Layout of legend.
        /// </summary>
        LegendLayout Layout { get; }
        /// <summary>
        /// Position of legend.
        /// </summary>
        LegendPosition Position { get; }
    }
}
