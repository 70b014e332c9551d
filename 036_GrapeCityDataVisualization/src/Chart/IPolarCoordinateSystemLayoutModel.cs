/*
 * Lets layout code set a radius value and a centre point on a polar coordinate system model.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IPolarCoordinateSystemLayoutModel : IQueryInterface
    {
        void _setRadius(double value);

        void _setCenter(IPoint value);
    }
}
