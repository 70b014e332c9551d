/*
 * Queryable builder of a scale policy for an owning axis model and a value scale type.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisScalePolicyBuilder : IQueryInterface
    {
        IAxisScalePolicy buildAxisScalePolicy(IAxisModel owner, ValueScaleType scaleType);
    }
}
