/*
 * Creates a tick label layout policy for a given axis view and plugin option.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITickLabelLayoutPolicyBuilder : IQueryInterface
    {
        ITickLabelLayoutPolicy _buildTickLabelLayoutPolicy(IAxisView axis, IConfigPluginOption option);
    }

}
