/*
 * Builds the drawing style for a stock chart's legend symbol. It starts from a style built with
 * all-null arguments and sets the stroke from the symbol's color builder. It then layers the plot
 * area's configured style, the symbol's data point style merged with that of its related point
 * views, and, when the plot area has a selection, a selected or unselected style. Line-type
 * legends take only background color settings from these options and return early. Other legends
 * get the full data point style, then a filtered-out style if the item is filtered.
 */
using GrapeCity.DataVisualization.Chart;
using Options = GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _StockLegendSymbolStyleBuilder : ILegendSymbolStyleBuilder
    {
        /// <summary>
        /// Shared instance, created on the first call to the accessor below and reused afterwards.
        /// </summary>
        private static ILegendSymbolStyleBuilder _instance;

        /// <summary>
        /// Synchronized runs the null check and the creation under a lock on the type, so
        /// concurrent first calls still produce one instance.
        /// </summary>
        [
       System.Runtime.CompilerServices.MethodImpl(
      System.Runtime.CompilerServices.MethodImplOptions.Synchronized)
        ]
        public static ILegendSymbolStyleBuilder _stockLegendSymbolStyleBuilder()
        {
            if (_instance == null)
            {
                _instance = new _StockLegendSymbolStyleBuilder();
            }
            return _instance;
        }
        public IStyle _buildLegendSymbolStyle(ILegendSymbolView legendSymbolView, IRenderContext context, bool isSymbol)
        {
            IStyle style = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
            // The legend color goes into the stroke, not a fill; when the builder yields null the
            // stroke is left for the later layers to set.
            IColor fillColor = legendSymbolView._colorBuilder._buildLegendSymbolColor(legendSymbolView);
            if (fillColor != null)
            {
                style.stroke = fillColor;
            }
            // The plot area's configured style is applied after the stroke, so a stroke set there
            // replaces the legend color.
            _OptionUtility._applyStyleOption(style, legendSymbolView._legendItemView()._getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.style);
            Options.IDataPointStyleOption dataPointStyle = legendSymbolView._getDataPointStyleOption();
            Options.ISelectionStyleOption selectedStyle = legendSymbolView._getSelectedStyle();
            Options.ISelectionStyleOption unselectedStyle = legendSymbolView._getUnselectedStyle();

            // These styles come from the point views related to this legend item and are merged
            // into the symbol's own options in both branches below.
            Options.IDataPointStyleOption relatedDataPointStyle = _LegendUtility._getRelatedPointViewsStyle(legendSymbolView);
            Options.ISelectionStyleOption relatedSelectedStyle = _LegendUtility._getRelatedPointViewsSelectedStyle(legendSymbolView);
            Options.ISelectionStyleOption relatedUnselectedStyle = _LegendUtility._getRelatedPointViewsUnselectedStyle(legendSymbolView);

            if (!_LegendUtility._isType(legendSymbolView._legendItemView()._data._legend, Options.LegendType.Line))
            {
                _DataPointStyleOptionExtension._mergeDataPointStyleOption(dataPointStyle, relatedDataPointStyle);
                _DataPointStyleOptionExtension._mergeSelectionStyleOption(selectedStyle, relatedSelectedStyle);
                _DataPointStyleOptionExtension._mergeSelectionStyleOption(unselectedStyle, relatedUnselectedStyle);

                _OptionUtility._applyDataPointStyleOption(style, dataPointStyle);
                // Selection styling only applies when something in the plot area is selected. A
                // selected item takes the selected style. An unselected item takes the unselected
                // style only if it has at least one related model, so an item with none keeps its
                // base look.
                if (context.hasSelectionInPlotArea)
                {
                    if (legendSymbolView._legendItemView()._isSelected())
                    {
                        _OptionUtility._applyDataPointStyleOption(style, selectedStyle);
                    }
                    else if (legendSymbolView._legendItemView().relatedModels().Count > 0)
                    {
                        _OptionUtility._applyDataPointStyleOption(style, unselectedStyle);
                    }
                }
            }
            else
            {
                _DataPointStyleOptionExtension._mergeDataPointStyleOption(dataPointStyle, relatedDataPointStyle);
                _DataPointStyleOptionExtension._mergeSelectionStyleOption(selectedStyle, relatedSelectedStyle);
                _DataPointStyleOptionExtension._mergeSelectionStyleOption(unselectedStyle, relatedUnselectedStyle);
                // Line legends take only background color settings from the options, not the whole
                // data point style.
                _OptionUtility._applyBackgroundColorOption(style, dataPointStyle);

                if (context.hasSelectionInPlotArea)
                {
                    if (legendSymbolView._legendItemView()._isSelected())
                    {
                        _OptionUtility._applyBackgroundColorOption(style, selectedStyle);
                    }
                    else if (legendSymbolView._legendItemView().relatedModels().Count > 0)
                    {
                        _OptionUtility._applyBackgroundColorOption(style, unselectedStyle);
                    }
                }
                // This early return means the filtered-out symbol style below never reaches line
                // legends.
                return style;
            }
            ILegendItemView legendItemView = legendSymbolView._legendItemView();
            // For filtered items, the filtered-out symbol style is layered last, over every style
            // applied above.
            if (legendItemView._data._filtered)
            {
                _StyleUtility._applyStyle(style, legendItemView._filteredOutSymbolStyle);
            }
            return style;
        }
    }

}
