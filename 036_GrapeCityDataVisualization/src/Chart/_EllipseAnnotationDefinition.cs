/*
 * Ellipse annotation definition that adds nothing of its own; the base annotation definition does
 * all the view and legend work.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _EllipseAnnotationDefinition : _BaseAnnotationOverlayDefinition<IEllipseOverlayOption>
    {
        public _EllipseAnnotationDefinition(IPlotDefinition plotDefinition, IEllipseOverlayOption option)
            : base(plotDefinition, option)
        {
        }
    }
}
