using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The label's text style: the chart's, the plot area's and the legend's text styles, the
    /// later ones overriding the earlier.
    /// </summary>
    public partial class _LegendItemLabelView
    {
        private IStyle _buildLabelStyle()
        {
            if (_labelStyle == null)
            {
                var legendView = _legendItemView()._getLegendView();
                var definition = legendView._getPlotAreaView()._getDefinition();
                var style = _StyleUtility._buildStyle();
                _OptionUtility._applyTextStyleOption(style, definition._dvConfigOption.textStyle);
                _OptionUtility._applyTextStyleOption(style, definition._plotAreaOption.textStyle);
                _OptionUtility._applyTextStyleOption(style, definition._dvConfigOption.legend.textStyle);
                _OptionUtility._applyTextStyleOption(style, definition._plotAreaOption.legend.textStyle);
                _OptionUtility._applyTextStyleOption(style, legendView._option.textStyle);
                _labelStyle = style;
            }
            return _labelStyle;
        }

        /// <summary>
        /// The text style while hovered: the legends' hover styles.
        /// </summary>
        private IStyle _buildHoverStyle()
        {
            if (_hoverStyle == null)
            {
                var legendView = _legendItemView()._getLegendView();
                var definition = legendView._getPlotAreaView()._getDefinition();
                var style = _StyleUtility._buildStyle();
                _OptionUtility._applyTextStyleOption(style, definition._dvConfigOption.legend.hoverStyle);
                _OptionUtility._applyTextStyleOption(style, definition._plotAreaOption.legend.hoverStyle);
                _OptionUtility._applyTextStyleOption(style, legendView._option.hoverStyle);
                _hoverStyle = style;
            }
            return _hoverStyle;
        }
    }
}
