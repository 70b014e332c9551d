/*
 * Queryable policy applied to one axis view, given the full list of axis views and a plugin
 * option.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
   */
    public interface IAxisAddtionalPolicy : IQueryInterface
    {
        void apply(IAxisView axisView, List<IAxisView> axisViews, IConfigPluginOption pluginOption);
    }
}
