/*
 * Builds the text style for a trendline expression label: it starts from an empty style, sets the
 * theme's font family and text color, italic and a 13px size, then passes the style and the given
 * text style option to the option utility.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class DefaultTrendlineExpressionTextStylePolicy : ITrendlineExpressionTextStylePolicy
    {
        public static readonly DefaultTrendlineExpressionTextStylePolicy _defaultTrendlineExpressionTextStylePolicy = new DefaultTrendlineExpressionTextStylePolicy();

        public IStyle _getTextStyle(ITextStyleOption textStyleOption, _CartesianFunctionalTrendlineOverlayItemView trendlineItem)
        {
            var titleStyle = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
            titleStyle.fontFamily = RenderingContext.theme()._fontFamily;
            titleStyle.textFill = RenderingContext.theme()._textColor;
            titleStyle.fontStyle = FontStyle.ITALIC;
            titleStyle.fontSize = "13px";
            // Runs after the defaults are set, so anything it writes into the style replaces them.
            _OptionUtility._applyTextStyleOption(titleStyle, textStyleOption);
            return titleStyle;
        }
    }
}
