/*
 * Builds the style of a parallel legend symbol, either the marker (isSymbol true) or the line
 * sample. Sources are layered in a fixed order: the colour from the symbol's colour builder, the
 * plot area's config style, the merged data point style, any selection style, and finally the
 * filtered-out style. Each later layer can therefore override what came before it.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelLineLegendSymbolStyleBuilder : ILegendSymbolStyleBuilder
    {
        static ILegendSymbolStyleBuilder _instance;
        /// <summary>
        /// Synchronized locks this static method on the type, so concurrent first calls still
        /// create only one instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static ILegendSymbolStyleBuilder _legendSymbolStyleBuilder()
        {
            if (_instance == null)
            {
                _instance = new _ParallelLineLegendSymbolStyleBuilder();
            }
            return _instance;
        }

        public IStyle _buildLegendSymbolStyle(ILegendSymbolView legendSymbolView, IRenderContext context, bool isSymbol)
        {
            var style = _StyleUtility._buildStyle();
            
            var color = legendSymbolView._colorBuilder._buildLegendSymbolColor(legendSymbolView);
            // The line sample takes its related series view's colour when there is one, in place
            // of the built colour. The marker keeps the builder's colour.
            if (!isSymbol)
            {
                var seriesViewColor = _LegendUtility._getRelatedSeriesViewColor(legendSymbolView);
                if (seriesViewColor != null)
                {
                    color = seriesViewColor;
                }
            }
            if (color != null)
            {
                style.fill = color;
                style.stroke = color;
            }
            _OptionUtility._applyStyleOption(style,
                legendSymbolView._legendItemView()._getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.style);
            var unselectedStyle = legendSymbolView._getUnselectedStyle();
            var selectedStyle = legendSymbolView._getSelectedStyle();
            var styleOption = legendSymbolView._getDataPointStyleOption();
            var relatedSelectedStyle = _LegendUtility._getRelatedPointViewsSelectedStyle(legendSymbolView);
            var relatedUnselectedStyle = _LegendUtility._getRelatedPointViewsUnselectedStyle(legendSymbolView);
            var relatedStyle = _LegendUtility._getRelatedPointViewsStyle(legendSymbolView);
            // The related point views' normal, selected and unselected styles are merged into the
            // symbol's own options before they are applied, so the legend picks up the styling of
            // the points it stands for.
            _DataPointStyleOptionExtension._mergeDataPointStyleOption(styleOption, relatedStyle);
            _DataPointStyleOptionExtension._mergeSelectionStyleOption(selectedStyle, relatedSelectedStyle);
            _DataPointStyleOptionExtension._mergeSelectionStyleOption(unselectedStyle, relatedUnselectedStyle);
            if (isSymbol)
            {
                style._applyDataPointSymbolStyleOption(styleOption);
            }
            else
            {
                style._applyDataPointStyleOption(styleOption);
            }

            // Selection styling applies only while something in the plot area is selected. A
            // selected item gets the selected style. An unselected item gets the unselected style
            // only if it has related models; otherwise it keeps its normal style.
            if (context.hasSelectionInPlotArea)
            {
                if (legendSymbolView._legendItemView()._isSelected())
                {
                    if (isSymbol)
                    {
                        style._applyDataPointSymbolStyleOption(selectedStyle);
                    }
                    else
                    {
                        style._applyDataPointStyleOption(selectedStyle);
                    }
                }
                else if (legendSymbolView._legendItemView().relatedModels().Count > 0)
                {
                    if (isSymbol)
                    {
                        style._applyDataPointSymbolStyleOption(unselectedStyle);
                    }
                    else
                    {
                        style._applyDataPointStyleOption(unselectedStyle);
                    }
                }
            }

            var legendItemView = legendSymbolView._legendItemView();
            // The filtered-out style is applied last, so a filtered item's look overrides colour,
            // config and selection styling.
            if (legendItemView._data._filtered)
            {
                _StyleUtility._applyStyle(style, legendItemView._filteredOutSymbolStyle);
            }
            return style;
        }

    }
}
