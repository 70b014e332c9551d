/*
 * Builds the items of a custom legend from rule-based item options, assigns chart points to them,
 * and then colors the items. _setUp runs first. It creates one item per option, each holding a
 * rule chosen by the option's rule type, and files each point in the legend's point-key map under
 * the first item whose rule it meets. _apply runs afterwards and, for color legends only, sorts
 * the items. It gives each custom item a color from the color provider by key, or else the next
 * color from the iterator, and then applies the adopter.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;

    /// <summary>
    /// Represents the initializer of Custom legend.
    /// </summary>
    public class CustomLegendInitializer : _ItemizedLegendInitializer<_CustomValueDataPointItemizedLegendDataModel, _CustomLegendEncodingDefinition>
    {
        /// <summary>
        /// Constructor of CustomLegendInitializer.
        /// </summary>
        /// <param name="plotAreaView"> The plot area of a chart. </param>
        /// <param name="legend"> The legend data model. </param>
        /// <param name="definition"> The custom legend encoding definition. </param>
        public CustomLegendInitializer(IPlotAreaView plotAreaView, _CustomValueDataPointItemizedLegendDataModel legend, _CustomLegendEncodingDefinition definition) : base(plotAreaView, legend, definition) 
        { }

        /// <summary>
        /// Joins title and rule type with a bar, so title "High" with rule type "Above" yields
        /// "High|Above"; two options with the same title and rule type get the same key.
        /// </summary>
        private string _generateCustomizedLegendItemKey(string title, string ruleType)
        {
            return title + "|" + ruleType;
        }

        /// <summary>
        /// Implements custom legend items generation.
        /// </summary>
        protected override void _setUp()
        {
            List<_CustomItemizedValuePointLegendItem> _legendItems = new List<_CustomItemizedValuePointLegendItem>();
            // Plugin options and the plugin collection are fetched once and shared by the rule
            // builder and the data-points policy below.
            var customPluginOptions = _plotAreaView._getDefinition()._plotAreaOption.plugins;
            PluginCollection pluginCollection = _plotAreaView._getDefinition()._pluginCollection;
            List<ILegendItemEncodingOption> customLegendItems = _definition._getCustomLegendItems();
            IStringFormatting formatter = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, this._definition._plotDefinition._pluginCollection);
            foreach (ILegendItemEncodingOption option in customLegendItems)
            {
                // Each option's rule is picked by its ruleType string from the built-in rule
                // builders.
                ICustomLegendItemRule rule = _BuildInCustomLegendItemRuleBuilderCollection._defaultBuildInCustomLegendItemRuleBuilders()._rule(this._definition._plotDefinition, option.ruleType, customPluginOptions, pluginCollection);
                string key = this._generateCustomizedLegendItemKey(option.title, option.ruleType);
                var legendItem = new _CustomItemizedValuePointLegendItem(this._legend, option.title, rule, key, formatter);
                legendItem._setSymbol(this._getLegendSymbol());
                _legendItems.push(legendItem);
            }
            var splitByLabels = _BuildInLegendDataPointsPolicyBuilderCollection._defaultBuildInLegendDataPointsPolicyBuilders()._dataPointsPolicy(this._legend, customPluginOptions, pluginCollection);
            foreach (IPointView point in splitByLabels._getPointViews(this._plotAreaView, this._legend))
            {
                // Items are tried in option order and the break stops at the first match, so a
                // point that satisfies several rules is filed only under the earliest item; a
                // point matching no rule is left out of the map.
                foreach (var _legendItem in _legendItems)
                {
                    if (_legendItem.rule.conformity(point))
                    {
                        DataValueType key = _legendItem._dataPointKey();
                        var list = this._legend._dataPointKeysMap._get(key);
                        // The list for a key is created lazily on its first matching point, so an
                        // item whose rule no point meets never gets an entry in the map.
                        if (list == null)
                        {
                            list = new List<IPointView>();
                            this._legend._dataPointKeysMap._set(key, list);
                        }
                        list.push(point);
                        break;
                    }
                }
            }
            this._legend.__items.push(_legendItems.toArray());
        }

        /// <summary>
        /// Configures legend items color.
        /// </summary>
        protected override void _apply()
        {
            if (_LegendUtility._isType(this._legend, LegendType.Color))
            {
                this._setLegendItemsColorsLegendTypeColor(this._plotAreaView);
            }
            this._adopterApply(this._plotAreaView);
        }

        private void _setLegendItemsColorsLegendTypeColor(IPlotAreaView plotAreaView)
        {
            // Sorting happens before colors are handed out, so iterator colors follow the sorted
            // order rather than option order.
            this._sortItems();
            foreach (var legendItem in this._legend.__items)
            {
                if (legendItem is _CustomItemizedValuePointLegendItem)
                {
                    IColor color = this._getColorProvider()._colorWithValue((DataValueType)(legendItem as _CustomItemizedValuePointLegendItem).key);
                    // Without a provider color for this key, the item takes the next iterator
                    // color instead.
                    if (color == null)
                    {
                        color = this._getColor(plotAreaView);
                    }
                    (legendItem as _CustomItemizedValuePointLegendItem)._updateColor(color);
                }
                else
                {
                    legendItem._updateColor(this._getColor(plotAreaView));
                }
            }
        }

        private IColor _getColor(IPlotAreaView plotAreaView)
        {
            return this._getColorIterator(plotAreaView)._next(true);
        }
    }
}
