/*
 * Rectangle annotation with required width and height and an optional angle.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IRectangleOverlayOption
        : IAnnotationOverlayOption, IOverlayOption, IOption
    {
        double width { get; set; }
        double height { get; set; }
        double? angle { get; set; }
    }
}
