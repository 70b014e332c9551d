/*
 * Drawable shape kinds, from rectangle and donut to line, polygon and arc.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum ShapeType
    {
        Rectangle,
        Donut,
        Line,
        Polygon,
        PolygonalLine,
        Arc
    }
}
