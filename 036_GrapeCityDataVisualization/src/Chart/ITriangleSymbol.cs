/*
 * A symbol whose shape is exposed as a polygon named triangle.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITriangleSymbol : ISymbol
    {
        IPolygonShape triangle { get; }
    }
}
