/*
 * Geometric tests for a shape: whether a point lies inside it or on its stroke, and whether it
 * intersects another shape.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IShapeBehavior:IQueryInterface
    {
        bool _contains(IPoint point);

        bool _containsInStroke(IPoint point);

        bool _intersectsWith(IShape other);
    }
}
