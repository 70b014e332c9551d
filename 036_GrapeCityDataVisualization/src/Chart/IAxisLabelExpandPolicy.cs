/*
 * Queryable policy that returns an expanded rectangle for a line axis view.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisLabelExpandPolicy : IQueryInterface
    {
        IRectangle _expand(ILineAxisView axisView);
    }
}
