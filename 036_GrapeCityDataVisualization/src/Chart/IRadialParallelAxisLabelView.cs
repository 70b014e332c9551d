/*
 * A parallel axis label view placed by a location, a centre and a degree value, each with its own
 * getter and setter.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRadialParallelAxisLabelView : IParallelAxisLabelView
    {
        IPoint _getLocation();
        void _setLocation(IPoint value);

        IPoint _getCenter();
        void _setCenter(IPoint value);

        double _getDegree();
        void _setDegree(double value);
    }
}
