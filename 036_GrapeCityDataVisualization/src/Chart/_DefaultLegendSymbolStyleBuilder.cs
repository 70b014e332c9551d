/*
 * Builds the style a legend symbol is drawn with, layering sources in a fixed order so that later
 * ones override earlier ones. The layers are the color from the view's color builder, the
 * chart-wide style, and the view's data point style merged with the styles of related point views.
 * Next come selected or unselected styles when the plot area has a selection, and last the
 * filtered-out style. Legends of pie slices by points take a shorter path that applies only
 * background colors. One shared instance is handed out through a synchronized lazy accessor.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _DefaultLegendSymbolStyleBuilder : ILegendSymbolStyleBuilder
    {
        private static ILegendSymbolStyleBuilder _DefaultLegendSymbolStyleBuilder_;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static ILegendSymbolStyleBuilder _defaultLegendSymbolStyleBuilder()
        {
            if (_DefaultLegendSymbolStyleBuilder_ == null)
            {
                _DefaultLegendSymbolStyleBuilder_ = new _DefaultLegendSymbolStyleBuilder();
            }
            return _DefaultLegendSymbolStyleBuilder_;
        }

        public IStyle _buildLegendSymbolStyle(ILegendSymbolView legendSymbolView, IRenderContext context, bool isSymbol)
        {
            IStyle style = null;
            IColor symbolColor = null;
            GrapeCity.DataVisualization.Options.IDataPointStyleOption dataPointStyleOption;

            GrapeCity.DataVisualization.Options.ISelectionStyleOption selectedStyle = null;
            GrapeCity.DataVisualization.Options.ISelectionStyleOption unselectedStyle = null;

            GrapeCity.DataVisualization.Options.IDataPointStyleOption relatedStyleOption;

            GrapeCity.DataVisualization.Options.ISelectionStyleOption relatedSelectedStyle = null;
            GrapeCity.DataVisualization.Options.ISelectionStyleOption relatedUnselectedStyle = null;

            // The loop body runs once and every path inside it returns.
            do
            {
                // The color comes from the view's own color builder, so a custom builder passed to
                // the view's constructor changes both fill and stroke here.
                symbolColor = legendSymbolView._colorBuilder._buildLegendSymbolColor(legendSymbolView);

                style = _StyleUtility._buildStyle(null, null, null, null, null, null, null);

                // When no color is found, fill and stroke keep whatever the all-null _buildStyle
                // call produced.
                if (symbolColor != null)
                {
                    style.fill = symbolColor;
                    style.stroke = symbolColor;
                }

                // The chart-wide style is applied after the symbol color, so its values can
                // replace that color.
                _OptionUtility._applyStyleOption(style, legendSymbolView._legendItemView()._getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.style);

                dataPointStyleOption = legendSymbolView._getDataPointStyleOption();

                relatedStyleOption = _LegendUtility._getRelatedPointViewsStyle(legendSymbolView);

                selectedStyle = legendSymbolView._getSelectedStyle();
                unselectedStyle = legendSymbolView._getUnselectedStyle();

                relatedSelectedStyle = _LegendUtility._getRelatedPointViewsSelectedStyle(legendSymbolView);
                relatedUnselectedStyle = _LegendUtility._getRelatedPointViewsUnselectedStyle(legendSymbolView);

                // The merge calls' results are not kept; the apply steps below read the three
                // option objects fetched above.
                _DataPointStyleOptionExtension._mergeDataPointStyleOption(dataPointStyleOption, relatedStyleOption);
                _DataPointStyleOptionExtension._mergeSelectionStyleOption(selectedStyle, relatedSelectedStyle);
                _DataPointStyleOptionExtension._mergeSelectionStyleOption(unselectedStyle, relatedUnselectedStyle);

                // For pie slices by points only background color options are applied, and the
                // isSymbol flag and the filtered-out style play no part.
                if (_LegendUtility._isType(legendSymbolView._legendItemView()._data._legend, GrapeCity.DataVisualization.Options.LegendType.PieSlicesByPoints))
                {
                    _OptionUtility._applyBackgroundColorOption(style, dataPointStyleOption);
                    // A selected item gets the selected style, while an unselected item gets the
                    // unselected style only if it has related models. An item with no related
                    // models keeps its base look.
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

                    return style;
                }

                // isSymbol chooses between the symbol-specific apply and the general data point
                // apply, and the same choice is repeated for the selection styles.
                if (isSymbol)
                {
                    _OptionUtility._applyDataPointSymbolStyleOption(style, dataPointStyleOption);
                }
                else
                {
                    _OptionUtility._applyDataPointStyleOption(style, dataPointStyleOption);
                }

                // Selection styles come after the base data point style so that they override it.
                if (context.hasSelectionInPlotArea)
                {
                    if (legendSymbolView._legendItemView()._isSelected())
                    {
                        if (isSymbol)
                        {
                            _OptionUtility._applyDataPointSymbolStyleOption(style, selectedStyle);
                        }
                        else
                        {
                            _OptionUtility._applyDataPointStyleOption(style, selectedStyle);
                        }
                    }
                    else if (legendSymbolView._legendItemView().relatedModels().Count > 0)
                    {
                        if (isSymbol)
                        {
                            _OptionUtility._applyDataPointSymbolStyleOption(style, unselectedStyle);
                        }
                        else
                        {
                            _OptionUtility._applyDataPointStyleOption(style, unselectedStyle);
                        }
                    }
                }

                var liv = legendSymbolView._legendItemView();
                // The filtered-out style is applied last, so a filtered item's look wins over
                // every earlier layer.
                if (liv._data._filtered)
                {
                    _StyleUtility._applyStyle(style, liv._filteredOutSymbolStyle);
                }

                return style;
            } while (false);

        }   
    }
}
