/*
 * Adds polar geometry to a coordinate system view. It reports a radius and a centre, turns a polar
 * value into an IPoint, and normalizes or adjusts radian values.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IPolarCoordinateSystemView : ICoordinateSystemView
    {
        double _getRadius();

        IPoint _getCenter();

        IPoint _toPoint(IPolarCoordinateValue polarCoordinateValue);

        double _normalizeRadian(double value);

        IPolarCoordinateValue _adjustPolarCoordinateRadian(IPolarCoordinateValue polarCoordinateValue);
    }
}
