/*
 * Overlay definition that also serves as a legend overlay definition and exposes an annotation
 * overlay option.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
   */
    public interface IAnnotationOverlayDefinition : IOverlayDefinition, ILegendOverlayDefinition
    {
        IAnnotationOverlayOption _getAnnotationOverlayOption();
    }
}
