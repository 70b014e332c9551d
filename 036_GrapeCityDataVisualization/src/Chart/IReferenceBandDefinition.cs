/*
 * An overlay definition in which, through the new keyword, _option has the reference band overlay
 * option type.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IReferenceBandDefinition : IOverlayDefinition, ILegendOverlayDefinition
    {
        new IReferenceBandOverlayOption _option { get; }
    }
}
