/*
 * Queryable builder of a label layout policy for an axis view that takes a list of plugin options.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisLabelLayoutPolicyBuilder : IQueryInterface
    {
        IAxisLabelLayoutPolicy _buildAxisLabelLayoutPolicy(IAxisView axisView, List<IConfigPluginOption> pluginOptions);
    }
}
