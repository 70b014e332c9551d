namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV
{
    /// <summary>
    /// Represents a data visualization chart for rendering. The layout only tells it apart from
    /// other data regions (it is always interactive); its plot, legend and axis options come with
    /// the data visualization renderer.
    /// </summary>
    public interface IChart : IDataRegion
    {
    }
}
