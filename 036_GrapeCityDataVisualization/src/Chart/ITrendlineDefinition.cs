/*
 * An overlay definition that is also a legend overlay definition, and that exposes its trendline
 * options.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITrendlineDefinition : IOverlayDefinition, ILegendOverlayDefinition
    {
        ITrendlineOverlayOption _option { get; }
    }
}
