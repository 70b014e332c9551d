/*
 * Builds an IRenderApi from an API name string and a plugin option.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRenderApiBuilder : IQueryInterface
    {
        IRenderApi buildRenderApi(string api, IConfigPluginOption option);
    }
}
