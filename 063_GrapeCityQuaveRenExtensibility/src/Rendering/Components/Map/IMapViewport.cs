namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    using Definition.Components;

    /// <summary>
    /// Represents the view into the map in case of panning and zooming.
    /// </summary>
    public interface IMapViewport : IMapSubItem
    {
        /// <summary>
        /// Gets coordinate system for both map and view port.
        /// </summary>
        MapCoordinateSystem MapCoordinateSystem { get; }

        /// <summary>
        /// Gets map projection to reconcile three-dimensional map surface 
        /// with two-dimensional plane (screen).
        /// </summary>
        MapProjection MapProjection { get; }

        /// <summary>
        /// Gets grid lines configuration for meridians.
        /// </summary>
        IMapGridLines MapMeridians { get; }

        /// <summary>
        /// Gets grid lines configuration for parallels.
        /// </summary>
        IMapGridLines MapParallels { get; }

        /// <summary>
        /// Gets the limits of the map.
        /// </summary>
        IMapLimits MapLimits { get; }

        /// <summary>
        /// Gets the initial view displaying the map.
        /// </summary>
        IMapView MapView { get; }

        /// <summary>
        /// Gets the size of both margins of the content inside the viewport.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length ContentMargin { get; }

        /// <summary>
        /// Gets X-coordinate of viewport contents center.
        /// </summary>
        double ProjectionCenterX { get; }

        /// <summary>
        /// Gets Y-coordinate of viewport contents center.
        /// </summary>
        double ProjectionCenterY { get; }

        /// <summary>
        /// Gets max allowed zoom in factor. Makes sense only for interactive mode in viewer.
        /// </summary>
        double MaximumZoom { get; }

        /// <summary>
        /// Gets max allowed zoom out factor. Makes sense only for interactive mode in viewer.
        /// </summary>
        double MinimumZoom { get; }

        /// <summary>
        /// Gets resolution value for geometry simplification algorithm (Douglas-Peucker).
        /// The higher this value specified, the worse representation of the underneath spatial data becomes.
        /// As a result, all map elements are drawn with better speed, but some of them, which are located close 
        /// to others, are removed from representation.
        /// </summary>
        double SimplificationResolution { get; }

        /// <summary>
        /// Gets the flag to draw map grids over or under the map contents.
        /// </summary>
        bool GridUnderContent { get; }

        /// <summary>
        /// Gets or sets a scaling factor of map contents.
        /// </summary>
        double ScaleFactor { get; set; }
    }
}
