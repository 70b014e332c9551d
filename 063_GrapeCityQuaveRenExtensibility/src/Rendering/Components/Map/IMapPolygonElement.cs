namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    /// <summary>
    /// Specifies the placement of the label for a polygon element.
    /// </summary>
    public enum MapPolygonLabelPlacement
    {
        /// <summary>
        /// Middle-Center
        /// </summary>
        MiddleCenter,

        /// <summary>
        /// Middle-Left
        /// </summary>
        MiddleLeft,

        /// <summary>
        /// Middle-Right
        /// </summary>
        MiddleRight,

        /// <summary>
        /// Top-Center
        /// </summary>
        TopCenter,

        /// <summary>
        /// Top-Left
        /// </summary>
        TopLeft,

        /// <summary>
        /// Top-Right
        /// </summary>
        TopRight,

        /// <summary>
        /// Bottom-Center
        /// </summary>
        BottomCenter,

        /// <summary>
        /// Bottom-Left
        /// </summary>
        BottomLeft,

        /// <summary>
        /// Bottom-Right
        /// </summary>
        BottomRight
    }

    /// <summary>
    /// Specifies the behavior of a polygon element label when it overlaps with other items.
    /// </summary>
    public enum MapPolygonLabelVisibility
    {
        /// <summary>
        /// Label will not be hidden if overlapping
        /// </summary>
        Auto,

        /// <summary>
        /// Label will not be hidden and could be overlap with another.
        /// </summary>
        Visible,

        /// <summary>
        /// Label will be hidden when overlap with another.
        /// </summary>
        Hidden
    }

    /// <summary>
    /// Represents a polygon item.
    /// </summary>
    public interface IMapPolygonElement : IMapSpatialElement
    {
        /// <summary>
        /// Gets the polygon element center point offset from the real center X coordinate.
        /// </summary>
        double CenterPointOffsetX { get; }

        /// <summary>
        /// Gets the polygon element center point offset from the real center Y coordinate.
        /// </summary>
        double CenterPointOffsetY { get; }

        /// <summary>
        /// Gets polygon element label text.
        /// </summary>
        string Label { get; }

        /// <summary>
        /// Gets placement of the label for the polygon element.
        /// </summary>
        MapPolygonLabelPlacement LabelPlacement { get; }

        /// <summary>
        /// Gets behavior of the label for overlapping with another items.
        /// </summary>
        MapPolygonLabelVisibility LabelVisibility { get; }

        /// <summary>
        /// Gets marker item for the polygon element that is shown in the center of this 
        /// polygon element.
        /// </summary>
        IMapMarker Marker { get; }

        /// <summary>
        /// Gets the polygon element range calculated by the minimum and the maximum polygon element value in the polygon layer.
        /// </summary>
        double ScaleFactor { get; }

        /// <summary>
        /// Gets the style information of polygon element.
        /// </summary>
        IStyle Style { get; }

        /// <summary>
        /// Gets the tool tip for the polygon element.
        /// </summary>
        string Tooltip { get; }
    }
}
