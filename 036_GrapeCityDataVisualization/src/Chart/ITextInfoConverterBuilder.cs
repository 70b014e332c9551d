/*
 * Creates a text info converter set up from a plugin option.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITextInfoConverterBuilder : IQueryInterface
    {
        ITextInfoConverter _build(IConfigPluginOption pluginOption);
    }
}
