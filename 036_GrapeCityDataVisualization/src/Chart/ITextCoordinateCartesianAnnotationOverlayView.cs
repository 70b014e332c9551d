/*
 * A cartesian annotation overlay view that returns a text annotation overlay definition.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITextCoordinateCartesianAnnotationOverlayView : ICartesianAnnotationOverlayView
    {
        ITextAnnotationOverlayDefinition _textAnnotationOverlayDefinition();
    }
}
