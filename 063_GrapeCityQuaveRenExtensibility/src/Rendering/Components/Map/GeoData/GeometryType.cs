namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
    /// <summary>
    /// Specifies the geometry type of a shape.
    /// </summary>
    public enum GeometryType : uint
    {
        /// <summary>
        /// Point
        /// </summary>
        Point = 1,

        /// <summary>
        /// Line string
        /// </summary>
        LineString = 2,

        /// <summary>
        /// Polygon
        /// </summary>
        Polygon = 3,

        /// <summary>
        /// Multiple points
        /// </summary>
        MultiPoint = 4,

        /// <summary>
        /// Multiple line strings
        /// </summary>
        MultiLineString = 5,

        /// <summary>
        /// Multiple polygons
        /// </summary>
        MultiPolygon = 6,

        /// <summary>
        /// Geometry collection
        /// </summary>
        GeometryCollection = 7,

        /// <summary>
        /// Circular string
        /// </summary>
        CircularString = 8,

        /// <summary>
        /// Compound curve
        /// </summary>
        CompoundCurve = 9,

        /// <summary>
        /// Curve polygon
        /// </summary>
        CurvePolygon = 10,

        /// <summary>
        /// Multiple curves
        /// </summary>
        MultiCurve = 11,

        /// <summary>
        /// Multiple surfaces
        /// </summary>
        MultiSurface = 12,

        /// <summary>
        /// Curve
        /// </summary>
        Curve = 13,

        /// <summary>
        /// Surface
        /// </summary>
        Surface = 14,

        /// <summary>
        /// Polyhedral surface
        /// </summary>
        PolyhedralSurface = 15,

        /// <summary>
        /// Triangulated irregular network
        /// </summary>
        Tin = 16,

        /// <summary>
        /// Triangle
        /// </summary>
        Triangle = 17,
    }
}
