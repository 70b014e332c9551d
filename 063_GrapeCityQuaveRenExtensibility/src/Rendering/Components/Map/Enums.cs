namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    /// <summary>
    /// Represents the location of a map title on the map layout.
    /// </summary>
    public enum MapPosition
    {
        /// <summary>
        /// Top and center position.
        /// </summary>
        TopCenter,

        /// <summary>
        /// Top and left position.
        /// </summary>
        TopLeft,

        /// <summary>
        /// Top and right position.
        /// </summary>
        TopRight,

        /// <summary>
        /// Left and top position.
        /// </summary>
        LeftTop,

        /// <summary>
        /// Left and center position.
        /// </summary>
        LeftCenter,

        /// <summary>
        /// Left and bottom position.
        /// </summary>
        LeftBottom,

        /// <summary>
        /// Right and top position.
        /// </summary>
        RightTop,

        /// <summary>
        /// Right and center position.
        /// </summary>
        RightCenter,

        /// <summary>
        /// Right and bottom position.
        /// </summary>
        RightBottom,

        /// <summary>
        /// Bottom and right position.
        /// </summary>
        BottomRight,

        /// <summary>
        /// Bottom and center position.
        /// </summary>
        BottomCenter,

        /// <summary>
        /// Bottom and left position.
        /// </summary>
        BottomLeft
    }

    /// <summary>
    /// Represents projection types used when drawing maps on a plane.
    /// </summary>
    public enum MapProjection
    {
        /// <summary>
        /// An equirectangular projection type
        /// </summary>
        Equirectangular,

        /// <summary>
        /// Mercator projection type
        /// </summary>
        Mercator,

        /// <summary>
        /// Robinson projection type
        /// </summary>
        Robinson,

        /// <summary>
        /// Fahey projection type
        /// </summary>
        Fahey,

        /// <summary>
        /// Eckert1 projection type
        /// </summary>
        Eckert1,

        /// <summary>
        /// Eckert3 projection type
        /// </summary>
        Eckert3,

        /// <summary>
        /// Hammer-Aitoff projection type
        /// </summary>
        HammerAitoff,

        /// <summary>
        /// Wagner3 projection type
        /// </summary>
        Wagner3,

        /// <summary>
        /// Bonne projection type
        /// </summary>
        Bonne
    }

    /// <summary>
    /// Specifies the way that the Map image is resized. 
    /// </summary>
    public enum MapImageResizeMode
    {
        /// <summary>
        /// The map image is resized to fit the container so that it is completelly visible.
        /// </summary>
        AutoFit,

        /// <summary>
        /// The map image is uniformly scaled to fit its width or height by choosing the smallest scale factor. As a
        /// result, the image may not be completelly visible since its size may exceed the region that hosts this Map.
        /// </summary>
        None,
    }

    /// <summary>
    /// Defines the placement of the label for a marker.
    /// </summary>
    public enum MapMarkerLabelPlacement
    {
        /// <summary>
        /// Label is placed on bottom.
        /// </summary>
        Bottom,

        /// <summary>
        /// Label is placed on top.
        /// </summary>
        Top,

        /// <summary>
        /// Label is placed on left.
        /// </summary>
        Left,

        /// <summary>
        /// Label is placed on right.
        /// </summary>
        Right,

        /// <summary>
        /// Label is placed in the center.
        /// </summary>
        Center,
    }

    /// <summary>
    /// Specifies marker's style.
    /// </summary>
    public enum MapMarkerStyle
    {
        /// <summary>
        /// No style is set.
        /// </summary>
        None,

        /// <summary>
        /// Marker is rectangular.
        /// </summary>
        Rectangle,

        /// <summary>
        /// Marker is round.
        /// </summary>
        Circle,

        /// <summary>
        /// Marker is diamond-shaped.
        /// </summary>
        Diamond,

        /// <summary>
        /// Marker is triangular.
        /// </summary>
        Triangle,

        /// <summary>
        /// Markers is trapezoidal.
        /// </summary>
        Trapezoid,

        /// <summary>
        /// Markers is star-shaped.
        /// </summary>
        Star,

        /// <summary>
        /// Marker is wedge.
        /// </summary>
        Wedge,

        /// <summary>
        /// Marker is pentagon.
        /// </summary>
        Pentagon,

        /// <summary>
        /// Marker is pushpin.
        /// </summary>
        PushPin,

        /// <summary>
        /// Marker is image.
        /// </summary>
        Image,
    }

    /// <summary>
    /// Type of coordinate system to map vector and spatial data on a plane
    /// </summary>
    public enum MapCoordinateSystem
    {
        /// <summary>
        /// Planar coordinate system
        /// </summary>
        Planar,

        /// <summary>
        /// Geographic coordinate system
        /// </summary>
        Geographic
    }

    /// <summary>
    /// Defines types of measurement unit.
    /// </summary>
    public enum MapUnit
    {
        /// <summary>
        /// The measurement unit is percent. 
        /// </summary>
        Percentage,

        /// <summary>
        /// The measurement unit is inch (probably virtual).
        /// </summary>
        Inch,

        /// <summary>
        /// The measurement unit is point.
        /// </summary>
        Point,

        /// <summary>
        /// The measurement unit is centimeter (probably virtual)
        /// </summary>
        Centimeter,

        /// <summary>
        /// The measurement unit is millimeter (probably virtual)
        /// </summary>
        Millimeter,

        /// <summary>
        /// The measurement unit is pica.
        /// </summary>
        Pica,
    }

    /// <summary>
    /// Specifies how map element should be visualized.
    /// </summary>
    public enum MapVisibilityMode
    {
        /// <summary>
        /// The element is visible by default. 
        /// </summary>
        Visible,

        /// <summary>
        /// The element is hidden by default.
        /// </summary>
        Hidden,

        /// <summary>
        /// The element visibility is calculated based on the current zoom factor and the minimum and maximum zoom
        /// factors, resulting in the appearance of the map metadata while zooming in for example.
        /// </summary>
        ZoomBased,
    }

    /// <summary>
    /// Specifies if a label is visible.
    /// </summary>
    public enum MapLabelBehavior
    {
        /// <summary>
        /// Auto.
        /// </summary>
        Auto,

        /// <summary>
        /// Shows the label in the middle point of the polyline.
        /// </summary>
        ShowMiddleValue,

        /// <summary>
        /// Shows the label at the end points of the polyline
        /// </summary>
        ShowBorderValue,
    }

    /// <summary>
    /// Specifies the placement of line label. 
    /// </summary>
    public enum MapLabelPlacement
    {
        /// <summary>
        /// Placed label before the start point of the spatial element.
        /// </summary>
        Alternate,

        /// <summary>
        /// Placed label above the spatial element.
        /// </summary>
        Top,

        /// <summary>
        /// Placed label below the spatial element.
        /// </summary>
        Bottom,
    }

    /// <summary>
    /// Specifies label's position.
    /// </summary>
    public enum MapLabelPositionType
    {
        /// <summary>
        /// Near
        /// </summary>
        Near,

        /// <summary>
        /// One Quarter
        /// </summary>
        OneQuarter,

        /// <summary>
        /// Center
        /// </summary>
        Center,

        /// <summary>
        /// Three Quarters
        /// </summary>
        ThreeQuarters,

        /// <summary>
        /// Far
        /// </summary>
        Far
    }

    /// <summary>
    /// Controls layout of map legend.
    /// </summary>
    public enum MapLegendLayout
    {
        /// <summary>
        /// Automatically arranges map legend items in a column or row depending on the map. This is a dynamic default property value.
        /// </summary>
        AutoTable,

        /// <summary>
        /// Arranges map legend and all its items in a single column. Tall, narrow maps use this layout.
        /// </summary>
        Column,

        /// <summary>
        /// Arranges map legend and all its items in a single row.
        /// </summary>
        Row,

        /// <summary>
        /// Arranges map legend items in a grid that has many columns and fewer rows.
        /// </summary>
        WideTable,

        /// <summary>
        /// Arranges map legend items in a grid that has more rows and fewer columns.
        /// </summary>
        TallTable
    }

    /// <summary>
    /// Specifies the style of a map legend marker. 
    /// </summary>
    public enum MapLegendMarkerStyle
    {
        /// <summary>
        /// No marker
        /// </summary>
        None,

        /// <summary>
        /// Circle marker
        /// </summary>
        Circle,

        /// <summary>
        /// Line marker
        /// </summary>
        Line,

        /// <summary>
        /// Rectangle marker
        /// </summary>
        Rectangle,

        /// <summary>
        /// Square marker
        /// </summary>
        Square,

        /// <summary>
        /// Diamond marker.
        /// </summary>
        Diamond,

        /// <summary>
        /// Triangle marker
        /// </summary>
        Triangle,

        /// <summary>
        /// Trapezoid marker
        /// </summary>
        Trapezoid,

        /// <summary>
        /// Star marker
        /// </summary>
        Star,

        /// <summary>
        /// Pentagon marker
        /// </summary>
        Pentagon,

        /// <summary>
        /// PushPin marker
        /// </summary>
        PushPin,

        /// <summary>
        /// Image 
        /// </summary>
        Image
    }

    /// <summary>
    /// Specifies the type of line that separates map legend title from its contents.
    /// </summary>
    public enum MapLegendTitleSeparator
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// Line
        /// </summary>
        Line,

        /// <summary>
        /// Thick line
        /// </summary>
        ThickLine,

        /// <summary>
        /// Double line
        /// </summary>
        DoubleLine,

        /// <summary>
        /// Dash line
        /// </summary>
        DashLine,

        /// <summary>
        /// Dot line
        /// </summary>
        DotLine,

        /// <summary>
        /// Gradient line
        /// </summary>
        GradientLine,

        /// <summary>
        /// Thick gradient line
        /// </summary>
        ThickGradientLine
    }

    /// <summary>
    /// Specifies map tile type.
    /// </summary>
    public enum MapTileStyle
    {
        /// <summary>
        /// Returns images that display roads.
        /// </summary>
        Road,

        /// <summary>
        /// Returns satellite imagery.
        /// </summary>
        Aerial,

        /// <summary>
        /// Returns satellite imagery with a road overlay.
        /// </summary>
        Hybrid
    }

    /// <summary>
    /// This enumeration specifies the placement of the label for a line element
    /// </summary>
    public enum MapLineLabelPlacement
    {
        /// <summary>
        /// Above
        /// </summary>
        Above,

        /// <summary>
        /// Center
        /// </summary>
        Center,

        /// <summary>
        /// Below
        /// </summary>
        Below
    }
}
