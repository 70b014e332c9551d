/*
 * View of an axis line with a bounding rectangle, settable start and end points, and a settable
 * width.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisLineView : IView, IQueryInterface
    {
        IRectangle _rectangle();

        IPoint _startPoint { get; set; }
        IPoint _endPoint { get; set; }

        double _getWidth();
        void _setWidth(double value);
    }
}
