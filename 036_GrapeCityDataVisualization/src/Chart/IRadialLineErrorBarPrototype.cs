/*
 * A shape prototype whose one angle value is read and written through a getter and setter pair.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRadialLineErrorBarPrototype : IShapePrototype
    {
        double _getAngle();

        void _setAngle(double value);
    }
}
