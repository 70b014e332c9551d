/*
 * Builds styles for text legend symbols through one shared instance. _buildLegendSymbolStyle
 * layers sources in order: builder colour, global config style, the symbol's options merged with
 * related point views' options, then selection state and finally the filtered-out style. Each
 * later layer overwrites what it sets. Range legends stop after background colours.
 * _buildLegendSymbolTextStyle layers text colour the same way, starting from the symbol colour.
 * The private helpers combine the global and plot-level selected or unselected text styles.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Runtime.CompilerServices;
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;

    /// <summary>
    /// The style builder of text legend symbol
    /// </summary>
    public class _TextLegendSymbolStyleBuilder : ILegendSymbolStyleBuilder, ITextLegendSymbolStyleBuilder
    {
        /// <summary>
        /// Created lazily by _textLegendSymbolStyleBuilder and shared by every caller.
        /// </summary>
        static ITextLegendSymbolStyleBuilder instance = null;
        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent first calls still
        /// create only one instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static ITextLegendSymbolStyleBuilder _textLegendSymbolStyleBuilder()
        {
            if (_TextLegendSymbolStyleBuilder.instance == null)
            {
                _TextLegendSymbolStyleBuilder.instance = new _TextLegendSymbolStyleBuilder();
            }
            return _TextLegendSymbolStyleBuilder.instance;
        }
        /// <summary>
        /// isSymbol picks the marker path (data point symbol styles) or the text path (text colour
        /// and opacity written to fill and stroke).
        /// </summary>
        public IStyle _buildLegendSymbolStyle(ILegendSymbolView  legendSymbolView, IRenderContext context, bool isSymbol)
        {
            IStyle Style = null;
            IColor defaultColor = null;
            GrapeCity.DataVisualization.Options.IDataPointStyleOption relatedStyle = null;
            GrapeCity.DataVisualization.Options.ISelectionStyleOption selectedStyle = null;
            GrapeCity.DataVisualization.Options.ISelectionStyleOption unselectedStyle = null;
            GrapeCity.DataVisualization.Options.ITextStyleOption selectedTextStyle = null;
            GrapeCity.DataVisualization.Options.ITextStyleOption unselectedTextStyle = null;
            GrapeCity.DataVisualization.Options.IDataPointStyleOption dataPointStyle = null;
            GrapeCity.DataVisualization.Options.ISelectionStyleOption relatedSelectedStyle = null;
            GrapeCity.DataVisualization.Options.ISelectionStyleOption relatedUnselectedStyle = null;
            Style = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
            defaultColor = legendSymbolView._colorBuilder._buildLegendSymbolColor(legendSymbolView);
            // One builder colour feeds both fill and stroke; when it is null, both stay unset
            // until a later layer sets them.
            if (defaultColor != null)
            {
                Style.fill = defaultColor;
                Style.stroke = defaultColor;
            }
            IPlotDefinition plotDefinition = legendSymbolView._legendItemView()._getLegendView()._getDefinition()._plotDefinition;
            // Applied after the builder colour, so the global config style can replace it.
            _OptionUtility._applyStyleOption(Style, plotDefinition._dvConfigOption.style);
            dataPointStyle = legendSymbolView._getDataPointStyleOption();
            selectedStyle = legendSymbolView._getSelectedStyle();
            unselectedStyle = legendSymbolView._getUnselectedStyle();
            selectedTextStyle = this.getSelectedTextStyle(legendSymbolView);
            unselectedTextStyle = this.getUnselectedTextStyle(legendSymbolView);
            relatedStyle = _LegendUtility._getRelatedPointViewsStyle(legendSymbolView);
            relatedSelectedStyle = _LegendUtility._getRelatedPointViewsSelectedStyle(legendSymbolView);
            relatedUnselectedStyle = _LegendUtility._getRelatedPointViewsUnselectedStyle(legendSymbolView);
            // The related point views' options are merged into the symbol's own data point,
            // selected and unselected options before any of them is applied.
            _DataPointStyleOptionExtension._mergeDataPointStyleOption(dataPointStyle, relatedStyle);
            _DataPointStyleOptionExtension._mergeSelectionStyleOption(selectedStyle, relatedSelectedStyle);
            _DataPointStyleOptionExtension._mergeSelectionStyleOption(unselectedStyle, relatedUnselectedStyle);
            // Range legends take only background colours and return here, so neither the symbol or
            // text layers nor the filtered-out style apply to them.
            if (_LegendUtility._isType(legendSymbolView._legendItemView()._data._legend, LegendType.Range))
            {
                _OptionUtility._applyBackgroundColorOption(Style, dataPointStyle);
                // When the plot area has a selection, a selected item gets the selected style. An
                // unselected item gets the unselected style only if it has related models;
                // otherwise it keeps its base look.
                if (context.hasSelectionInPlotArea)
                {
                    if (legendSymbolView._legendItemView()._isSelected())
                    {
                        _OptionUtility._applyBackgroundColorOption(Style, selectedStyle);
                    }
                    else if (legendSymbolView._legendItemView().relatedModels().Count > 0)
                    {
                        _OptionUtility._applyBackgroundColorOption(Style, unselectedStyle);
                    }
                }
                return Style;
            }
            if (isSymbol)
            {
                _OptionUtility._applyDataPointSymbolStyleOption(Style, dataPointStyle);
            }
            else
            {
                // Global text style, then plot text style, then related views' text style; each
                // overrides colour and opacity only where it sets them.
                this.applyTextStyle(Style, plotDefinition._dvConfigOption.textStyle);
                this.applyTextStyle(Style, plotDefinition._plotConfigOption.textStyle);
                this.applyTextStyle(Style, _LegendUtility._getRelatedPointViewsTextStyle(legendSymbolView));
            }
            if (context.hasSelectionInPlotArea)
            {
                if (legendSymbolView._legendItemView()._isSelected())
                {
                    if (isSymbol)
                    {
                        _OptionUtility._applyDataPointSymbolStyleOption(Style, selectedStyle);
                    }
                    else
                    {
                        // getSelectedTextStyle always returns a new object, so only its colour and
                        // opacity are checked for null here.
                        string selectedColor = selectedTextStyle.color;
                        double? selectedOpacity = selectedTextStyle.opacity;
                        if (selectedColor != null)
                        {
                            Style.fill = new _CssColor(selectedColor);
                            Style.stroke = new _CssColor(selectedColor);
                        }
                        if (selectedOpacity != null)
                        {
                            Style.fillOpacity = selectedOpacity;
                            Style.strokeOpacity = selectedOpacity;
                        }
                    }
                }
                else if (legendSymbolView._legendItemView().relatedModels().Count > 0)
                {
                    if (isSymbol)
                    {
                        _OptionUtility._applyDataPointSymbolStyleOption(Style, unselectedStyle);
                    }
                    else
                    {
                        string unselectedColor = unselectedTextStyle.color;
                        double? unselectedOpacity = unselectedTextStyle.opacity;
                        if (unselectedColor != null)
                        {
                            Style.fill = new _CssColor(unselectedColor);
                            Style.stroke = new _CssColor(unselectedColor);
                        }
                        if (unselectedOpacity != null)
                        {
                            Style.fillOpacity = unselectedOpacity;
                            Style.strokeOpacity = unselectedOpacity;
                        }
                    }
                }
            }
            ILegendItemView legendItemView = legendSymbolView._legendItemView();
            // Applied last, so a filtered item's filtered-out style overrides any selection
            // styling.
            if (legendItemView._data._filtered)
            {
                _StyleUtility._applyStyle(Style, legendItemView._filteredOutSymbolStyle);
            }
            return Style;
        }
        /// <summary>
        /// A null option is skipped; a colour sets both fill and stroke, and an opacity sets both
        /// opacities.
        /// </summary>
        private void applyTextStyle(IStyle style, GrapeCity.DataVisualization.Options.ITextStyleOption textStyle)
        {
            if (textStyle == null)
            {
                return;
            }
            if (textStyle.color != null)
            {
                style.fill = new _CssColor(textStyle.color);
                style.stroke = new _CssColor(textStyle.color);
            }
            if (textStyle.opacity != null)
            {
                style.fillOpacity = textStyle.opacity;
                style.strokeOpacity = textStyle.opacity;
            }
        }
        /// <summary>
        /// Builds the label style. textFill starts from the symbol colour: a CSS colour is used
        /// directly, and a gradient gives its first colour stop. A gradient with no stops leaves
        /// textFill unset.
        /// </summary>
        public IStyle _buildLegendSymbolTextStyle(ILegendSymbolView legendSymbolView, IRenderContext context)
        {
            IStyle Style = null;
            IColor symbolColor = null;
            GrapeCity.DataVisualization.Options.ITextStyleOption textStyle = null;
            GrapeCity.DataVisualization.Options.ITextStyleOption selectedTextStyle = null;
            GrapeCity.DataVisualization.Options.ITextStyleOption unselectedTextStyle = null;
            GrapeCity.DataVisualization.Options.ITextStyleOption relatedTextStyle = null;
            GrapeCity.DataVisualization.Options.IDataPointStyleOption dataPointStyle = null;
            GrapeCity.DataVisualization.Options.ISelectionStyleOption selectedStyle = null;
            GrapeCity.DataVisualization.Options.ISelectionStyleOption unselectedStyle = null;
            Style = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
            symbolColor = legendSymbolView._colorBuilder._buildLegendSymbolColor(legendSymbolView);
            if (symbolColor != null)
            {
                if (symbolColor is _CssColor)
                {
                    Style.textFill = (symbolColor as _CssColor).color;
                }
                else if (symbolColor is _LinearGradientColor)
                {
                    if ((symbolColor as _LinearGradientColor).colorStops.Count > 0)
                    {
                        Style.textFill = ((symbolColor as _LinearGradientColor).colorStops).@get(0).color;
                    }
                }
                else if (symbolColor is _RadialGradientColor)
                {
                    if ((symbolColor as _RadialGradientColor).colorStops.Count > 0)
                    {
                        Style.textFill = ((symbolColor as _RadialGradientColor).colorStops).@get(0).color;
                    }
                }
            }
            // Here the definition is reached through the plot area view rather than through
            // _plotDefinition.
            var plotDefinition = legendSymbolView._legendItemView()._getLegendView()._getPlotAreaView()._getDefinition();
            _OptionUtility._applyStyleOption(Style, plotDefinition._dvConfigOption.style);
            dataPointStyle = legendSymbolView._getDataPointStyleOption();
            selectedStyle = legendSymbolView._getSelectedStyle();
            unselectedStyle = legendSymbolView._getUnselectedStyle();
            textStyle = legendSymbolView._getTextStyle();
            selectedTextStyle = this.getSelectedTextStyle(legendSymbolView);
            unselectedTextStyle = this.getUnselectedTextStyle(legendSymbolView);
            relatedTextStyle = _LegendUtility._getRelatedPointViewsTextStyle(legendSymbolView);
            // Unlike _buildLegendSymbolStyle, the symbol's own options are applied without merging
            // in related views; only the related text style is added, after the symbol's own text
            // style.
            _OptionUtility._applyDataPointStyleOption(Style, dataPointStyle);
            _OptionUtility._applyTextStyleOption(Style, textStyle);
            _OptionUtility._applyTextStyleOption(Style, relatedTextStyle);
            // The same selection rule as the symbol style: selected items get selected options,
            // while unselected items get unselected options only when they have related models.
            if (context.hasSelectionInPlotArea)
            {
                if (legendSymbolView._legendItemView()._isSelected())
                {
                    _OptionUtility._applyDataPointStyleOption(Style, selectedStyle);
                    _OptionUtility._applyTextStyleOption(Style, selectedTextStyle);
                }
                else if (legendSymbolView._legendItemView().relatedModels().Count > 0)
                {
                    _OptionUtility._applyDataPointStyleOption(Style, unselectedStyle);
                    _OptionUtility._applyTextStyleOption(Style, unselectedTextStyle);
                }
            }
            ILegendItemView legendItemView = legendSymbolView._legendItemView();
            if (legendItemView._data._filtered)
            {
                // The filtered-out style comes last and overrides the selection layers.
                _StyleUtility._applyStyle(Style, legendItemView._filteredOutSymbolStyle);
            }
            return Style;
        }
        private GrapeCity.DataVisualization.Options.ITextStyleOption getSelectedTextStyle(ILegendSymbolView legendSymbolView)
        {
            IPlotDefinition plotDefinition = legendSymbolView._legendItemView()._getLegendView()._getDefinition()._plotDefinition;
            // Starts from an empty internal option and merges the global selected text style, then
            // the plot-level one.
            GrapeCity.DataVisualization.Options._TextStyleOption textStyle = new GrapeCity.DataVisualization.Options._TextStyleOption();
            _TextStyleOptionExtension._mergeToInternalTextStyleOption(textStyle, plotDefinition._dvConfigOption.selectedTextStyle);
            _TextStyleOptionExtension._mergeToInternalTextStyleOption(textStyle, plotDefinition._plotConfigOption.selectedTextStyle);
            return textStyle;
        }
        private GrapeCity.DataVisualization.Options.ITextStyleOption getUnselectedTextStyle(ILegendSymbolView legendSymbolView)
        {
            IPlotDefinition plotDefinition = legendSymbolView._legendItemView()._getLegendView()._getDefinition()._plotDefinition;
            // Same as getSelectedTextStyle, using the unselected text styles.
            GrapeCity.DataVisualization.Options._TextStyleOption textStyle = new GrapeCity.DataVisualization.Options._TextStyleOption();
            _TextStyleOptionExtension._mergeToInternalTextStyleOption(textStyle, plotDefinition._dvConfigOption.unselectedTextStyle);
            _TextStyleOptionExtension._mergeToInternalTextStyleOption(textStyle, plotDefinition._plotConfigOption.unselectedTextStyle);
            return textStyle;
        }
    }
}
