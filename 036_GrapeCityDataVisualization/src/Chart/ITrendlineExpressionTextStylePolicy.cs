/*
 * Picks the style for the expression text of a trendline item from a text style option and the
 * item itself.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITrendlineExpressionTextStylePolicy
    {
        IStyle _getTextStyle(ITextStyleOption textStyleOption, _CartesianFunctionalTrendlineOverlayItemView trendlineItem);
    }
}
