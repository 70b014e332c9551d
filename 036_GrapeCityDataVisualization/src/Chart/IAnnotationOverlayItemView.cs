/*
 * Overlay item view that links back to an annotation overlay view and exposes an annotation, which
 * _updateAnnotation can replace with a new one.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAnnotationOverlayItemView : IOverlayItemView
    {
        IAnnotationOverlayView _getAnnotationOverlayView();

        IAnnotation _getAnnotation();

        void _updateAnnotation(IAnnotation value);
    }
}
