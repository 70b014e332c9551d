/*
 * A parallel plot definition that also supplies the rankflow option.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRankflowPlotDefinition : IParallelPlotDefinition
    {
        IRankflowOption _getRankflowOption();
    }
}
