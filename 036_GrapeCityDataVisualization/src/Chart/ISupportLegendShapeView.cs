/*
 * Gives a view a getter and setter pair for its legend shape, held as a string.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISupportLegendShapeView : IView, IQueryInterface
    {
        string _getLegendShape();

        void _setLegendShape(string shape);

    }
}
