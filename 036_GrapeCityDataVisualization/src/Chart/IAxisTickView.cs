/*
 * View of one axis tick with its tick value and its rotated line.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisTickView : IView, IQueryInterface
    {
        double _tick { get; }

        _RotatedLine _rotateLine { get; }
    }
}
