/*
 * Ties an image overlay option to a plot definition; all of its behaviour comes from the generic
 * annotation base.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    public class _ImageAnnotationDefinition : _BaseAnnotationOverlayDefinition<IImageOverlayOption>
    {
        public _ImageAnnotationDefinition(IPlotDefinition plotDefinition, IImageOverlayOption option) : base(plotDefinition,
            option)
        {
        }
    }
}
