/*
 * An annotation overlay definition that is also a legend overlay definition, and that exposes its
 * text group overlay options.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITextAnnotationOverlayDefinition : IAnnotationOverlayDefinition, ILegendOverlayDefinition
    {
        ITextGroupOverlayOption _textGroupOverlayOption();
    }
}
