namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Front and Back, plus the same two relative to the plot.
    /// </summary>
    public enum OverlayDisplay
    {
        Front,
        Back,
        FrontOfPlot,
        BackOfPlot
    }
}
