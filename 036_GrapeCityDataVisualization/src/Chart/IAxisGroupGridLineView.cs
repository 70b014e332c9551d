/*
 * View of an axis group grid line, exposed as a rotated line.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisGroupGridLineView : IView, IQueryInterface
    {
        _RotatedLine _getRotateLine();
    }
}
