/*
 * Line position modes; lowercase center is the same value as Center.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum LinePosition
    {
        Auto,
        Center,
        FixedOnInsideMove,
        Polygon,
        Start,
        center = Center
    }
}
