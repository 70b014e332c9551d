/*
 * Trendline text flags for the equation and the R-squared value, with position, line placement and
 * text style.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface ITrendlineTextOption : IOption {
        bool equation { get; set; }
        bool rSquaredValue { get; set; }
        AnnotationPosition position { get; set; }
        LinePlacement placement { get; set; }
        ITextStyleOption textStyle { get; set; }
    }
}
