/*
 * Queryable builder of a label expand policy for an axis view that takes a list of plugin options.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisLabelExpandPolicyBuilder : IQueryInterface
    {
        IAxisLabelExpandPolicy _buildAxisLabelExpandPolicy(IAxisView axisView, List<IConfigPluginOption> pluginOptions);
    }
}
