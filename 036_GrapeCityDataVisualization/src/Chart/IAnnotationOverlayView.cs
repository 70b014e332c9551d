/*
 * Overlay view for annotations that exposes its definition, a type string, its annotation item
 * views as a list, and a style used for annotations.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAnnotationOverlayView : IOverlayView
    {
        IAnnotationOverlayDefinition _getAnnotationOverlayDefinition();
        string _type();
        List<IAnnotationOverlayItemView> _getAnnotationOverlayItemViews();
        IStyle _annotationStyle();
    }
}
