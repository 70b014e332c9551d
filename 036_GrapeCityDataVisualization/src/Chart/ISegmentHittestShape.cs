/*
 * A segmented shape that can be hit-tested against a point, giving a double, and sampled for a
 * point at a given index.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISegmentHittestShape
    {
        double _segmentLength { get; }

        double _hittest(IPoint point);

        IPoint _getShapePoint(double index);

        double _pointsLength { get; }
    }
}
