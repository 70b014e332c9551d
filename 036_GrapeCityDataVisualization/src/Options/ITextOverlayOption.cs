/*
 * Text annotation overlay settings: the text, its style, and an optional width and angle.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface ITextOverlayOption : IAnnotationOverlayOption, IOverlayOption, IOption
    {
        double? width { get; set; }
        double? angle { get; set; }
        ITextStyleOption textStyle { get; set; }
        string text { get; set; }
    }
}
