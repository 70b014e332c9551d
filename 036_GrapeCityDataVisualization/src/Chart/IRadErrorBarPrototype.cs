/*
 * A shape prototype whose start and radius values are read and written through getter and setter
 * method pairs.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRadErrorBarPrototype : IShapePrototype
    {
        double _getStart();

        void _setStart(double value);

        double _getRadius();

        void _setRadius(double value);
    }
}
