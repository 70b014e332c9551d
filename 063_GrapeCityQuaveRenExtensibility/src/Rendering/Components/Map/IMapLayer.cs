namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    /// <summary>
    /// Represents a layer within the visible area of a duration scale.
    /// </summary>
    public interface IMapLayer
    {
        /// <summary>
        /// Gets the name of the map layer.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Gets the minimum zooming factor to display the map layer.
        /// </summary>
        double MinZoom { get; }
        /// <summary>
        /// Gets the maximum zooming factor to display the map layer.
        /// </summary>
        double MaxZoom { get; }
        /// <summary>
        /// Gets the display transparency of the map layer.
        /// </summary>
        double Transparency { get; }
        /// <summary>
        /// Gets the layer visibility mode when zooming in and
        /// out of the map.
        /// </summary>
        MapVisibilityMode VisibilityMode { get; }
    }
}
