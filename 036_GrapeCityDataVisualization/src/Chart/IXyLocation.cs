/*
 * Exposes a position as nullable x and y values.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IXyLocation
    {
        double? _getX();
        double? _getY();
    }
}
