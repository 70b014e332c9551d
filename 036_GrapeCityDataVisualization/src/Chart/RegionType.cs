/*
 * Lists the six kinds of region, from rectangles to intersections and unions.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public enum RegionType
    {
        RectangleRegion, PathRegion, EllipseRegion, PolygonRegion,
        IntersectionRegion, UnionRegion
    }
}
