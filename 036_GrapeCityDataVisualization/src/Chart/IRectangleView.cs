/*
 * A view whose rectangle is read and replaced through a getter and a setter method.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRectangleView : IView, IQueryInterface
    {
        IRectangle _getRectangle();

        void _setRectangle(IRectangle rectangle);
    }
}
