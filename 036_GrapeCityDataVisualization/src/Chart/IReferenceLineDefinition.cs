/*
 * An overlay definition in which, through the new keyword, _option has the reference line overlay
 * option type.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IReferenceLineDefinition : IOverlayDefinition, ILegendOverlayDefinition
    {
        new IReferenceLineOverlayOption _option { get; }
    }
}
