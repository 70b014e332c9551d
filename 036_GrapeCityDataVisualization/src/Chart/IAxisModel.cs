/*
 * View model of an axis with max, min, major unit and minor unit, each nullable, plus a position
 * and an axis type.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
    * @export
  */
    public interface IAxisModel : IViewModel
    {
        double? max { get; }
        double? min { get; }

        double? majorUnit { get; }
        double? minorUnit { get; }

        AxisPosition position { get; }

        AxisType axisType { get; }
    }
}
