/*
 * Builds the stroke style for the line drawn in a cartesian line legend symbol, reached through a
 * lazily created shared instance. The line color comes from the related series view, or else from
 * the default legend color builder. The chart-wide, data point, selection and filtered-out styles
 * are then applied in that order, each over the previous one. Unlike the area builder, it sets
 * only the stroke, has no itemized-legend branch and applies no alternate style.
 */
using GrapeCity.DataVisualization.Options;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianLineLegendSymbolStyleBuilder : _DefaultLegendSymbolStyleBuilder, ICartesianLineLegendSymbolStyleBuilder, ILegendSymbolStyleBuilder
    {
        private static ICartesianLineLegendSymbolStyleBuilder _instance;

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static ICartesianLineLegendSymbolStyleBuilder _cartesianLineLegendSymbolStyleBuilder()
        {
            return _instance ?? (_instance = new _CartesianLineLegendSymbolStyleBuilder());
        }

        public IStyle _buildLegendSymbolLineStyle(ILegendSymbolView legendSymbolView, IRenderContext context)
        {
            var style = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
            // The default builder's color is only a fallback: a non-null related series color
            // replaces it, so the legend line matches the series line.
            var fillColor = _DefaultLegendSymbolColorBuilder._defaultLegendSymbolColorBuilder()._buildLegendSymbolColor(legendSymbolView);
            var strokeColor = _LegendUtility._getRelatedSeriesViewColor(legendSymbolView);
            var hasStrokeColor = strokeColor != null;
            if (hasStrokeColor)
            {
                fillColor = strokeColor;
            }

            var hasFillColor = fillColor != null;
            if (hasFillColor)
            {
                // Only the stroke is set, since the line segment has no body to fill.
                style.stroke = fillColor;
            }

            _OptionUtility._applyStyleOption(style, legendSymbolView._legendItemView()._getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.style);
            var dataPointStyleOption = legendSymbolView._getDataPointStyleOption();
            var selectedStyle = legendSymbolView._getSelectedStyle();
            var unselectedStyle = legendSymbolView._getUnselectedStyle();
            var relatedPointViewsStyle = _LegendUtility._getRelatedPointViewsStyle(legendSymbolView);
            var relatedPointViewsSelectedStyle = _LegendUtility._getRelatedPointViewsSelectedStyle(legendSymbolView);
            var relatedPointViewsUnselectedStyle = _LegendUtility._getRelatedPointViewsUnselectedStyle(legendSymbolView);
            _DataPointStyleOptionExtension._mergeDataPointStyleOption(dataPointStyleOption, relatedPointViewsStyle);
            _DataPointStyleOptionExtension._mergeSelectionStyleOption(selectedStyle, relatedPointViewsSelectedStyle);
            _DataPointStyleOptionExtension._mergeSelectionStyleOption(unselectedStyle, relatedPointViewsUnselectedStyle);
            // The line always uses the general data point style applier, never the symbol-specific
            // one.
            _OptionUtility._applyDataPointStyleOption(style, dataPointStyleOption);
            var hasSelection = context.hasSelectionInPlotArea;
            if (hasSelection)
            {
                var flag = legendSymbolView._legendItemView()._isSelected();
                if (flag)
                {
                    _OptionUtility._applyDataPointStyleOption(style, selectedStyle);
                }
                else
                {
                    // As with area symbols, the unselected style applies only to items that have
                    // related models.
                    var num = legendSymbolView._legendItemView().relatedModels().Count;
                    if (num > 0)
                    {
                        _OptionUtility._applyDataPointStyleOption(style, unselectedStyle);
                    }
                }
            }

            var legendItemView = legendSymbolView._legendItemView();
            // The filtered-out style is applied last, so it overrides the selection styling.
            var flag2 = legendItemView._data._filtered;
            if (flag2)
            {
                _StyleUtility._applyStyle(style, legendItemView._filteredOutSymbolStyle);
            }

            return style;
        }
    }
}
