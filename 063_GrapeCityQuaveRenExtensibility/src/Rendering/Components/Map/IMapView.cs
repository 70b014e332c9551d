namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    /// <summary>
    /// Represents map view used to pan and zoom in the map layers.
    /// </summary>
    public interface IMapView
    {
        /// <summary>
        /// Gets X-coordinate of the view center.
        /// </summary>
        double CenterX { get; }

        /// <summary>
        /// Gets Y-coordinate of the view center.
        /// </summary>
        double CenterY { get; }

        /// <summary>
        /// Gets current zoom factor of the map view.
        /// </summary>
        double Zoom { get; }

        /// <summary>
        /// Gets measurement unit for view center coordinates.
        /// </summary>
        MapViewCenterUnits CenterUnits { get; }
    }

    /// <summary>
    /// Measurement unit for view center coordinates.
    /// </summary>
    public enum MapViewCenterUnits
    {
        /// <summary>
        /// The coordinates are measured in percents.
        /// </summary>
        Percents,

        /// <summary>
        /// The coordinates are measured in geographical units specified by MapCoordinateSystem.Geographic enumeration field.
        /// </summary>
        Coordinates,
    }
}
