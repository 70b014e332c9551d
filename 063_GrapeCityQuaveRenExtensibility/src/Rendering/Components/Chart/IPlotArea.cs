namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a PlotArea.
    /// </summary>
    public interface IPlotArea
    {
        /// <summary>
        /// Style of plot area.
        /// </summary>
        IStyle Style { get; }
        /// <summary>
        /// Style of the lines that join the series of stacked bars.
        /// </summary>
        IStyle SeriesLineStyle { get; }
    }
}
