/*
 * Builds and colors a custom legend from rule-based items. _setUp reads the first custom legend
 * definition and makes one item per configured title and rule type. It then hands each point view
 * from the data-points policy to the first item whose rule accepts it, records the points per item
 * key in the merged legend's map, and stores the items. _apply, called afterwards, colors the
 * items only when the legend is of the custom type and then runs the adopter step.
 */
using static GrapeCity.DataVisualization.Chart._HiddenNames;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    public class _MergedCustomLegendInitializer : _MergedItemizedLegendInitializer<_MergedCustomLegendDataModel, _CustomLegendEncodingDefinition, _CustomItemizedValuePointLegendItem>
    {
        public _MergedCustomLegendInitializer(IPlotAreaView plotAreaView, _MergedCustomLegendDataModel legend, List<_CustomLegendEncodingDefinition> definition) : base(plotAreaView, legend, definition)
        {
        }

        /// <summary>
        /// Joins title and rule type with the shared custom-legend separator, so two entries that
        /// repeat both values produce the same key.
        /// </summary>
        private string _generateLegendItemKeyStr(string name, string ruleType)
        {
            return name + _customLegendKeySeparator + ruleType;
        }

        protected override void _setUp()
        {
            List<IConfigPluginOption> plugins = null;
            PluginCollection pluginContainer = null;
            var legendItems = new List<_CustomItemizedValuePointLegendItem>();
            _CustomLegendEncodingDefinition definition = null;
            string key;
            ICustomLegendItemRule rule;
            IStringFormatting _stringFormating;
            _CustomItemizedValuePointLegendItem item;

            pluginContainer = _plotAreaView._getDefinition()._pluginCollection;
            // Only the first definition is read, so the list must hold at least one; any further
            // definitions are ignored.
            definition = _definitions.get(0);
            plugins = _plotAreaView._getDefinition()._plotAreaOption.plugins;

            var legendItemDefinitions = definition._getCustomLegendItems();
            // One string formatter, built from the plot's plugin collection, is shared by every
            // item.
            _stringFormating = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, definition._plotDefinition._pluginCollection);
            foreach (var legendItemDefinition in legendItemDefinitions)
            {
                rule = _BuildInCustomLegendItemRuleBuilderCollection._defaultBuildInCustomLegendItemRuleBuilders()._rule(definition._plotDefinition, legendItemDefinition.ruleType, plugins, pluginContainer);
                key = _generateLegendItemKeyStr(legendItemDefinition.title, legendItemDefinition.ruleType);
                item = new _CustomItemizedValuePointLegendItem(_mergedLegend, legendItemDefinition.title, rule, key, _stringFormating);

                item._setSymbol(_getLegendSymbol());

                legendItems.push(item);

            }
            var policy = _BuildInLegendDataPointsPolicyBuilderCollection._defaultBuildInLegendDataPointsPolicyBuilders()._dataPointsPolicy(_mergedLegend, plugins, pluginContainer);
            // Each point is filed under at most one item. The inner loop stops at the first item
            // whose rule conforms, so item order decides overlaps, and a point that no rule
            // accepts is recorded under none.
            foreach (var pointView in policy._getPointViews(_plotAreaView, _mergedLegend))
            {
                foreach (var legendItem in legendItems)
                {
                    if (legendItem.rule.conformity(pointView))
                    {
                        var dataPointKey = legendItem._dataPointKey();
                        var dataPoints = _mergedLegend._dataPointKeysMap._get(dataPointKey);
                        // The point list in the map is created on the first matching point, so an
                        // item that matches nothing gets no map entry.
                        if (dataPoints == null)
                        {
                            dataPoints = new List<IPointView>();
                            _mergedLegend._dataPointKeysMap._set(dataPointKey, dataPoints);
                        }

                        dataPoints.push(pointView as IPointView);
                        break;
                    }

                }
            }
            _mergedLegend.__items.push(legendItems.toArray());
        }

        protected override void _apply()
        {
            if (_LegendUtility._isType(_mergedLegend, LegendType.custom))
            {
                _updateColor(_plotAreaView);
            }
            _adopterApply(_plotAreaView);
        }

        void _updateColor(IPlotAreaView plotAreaView)
        {
            // Sorting first fixes the order in which items draw fallback colors from the iterator;
            // a color that the provider maps to the item key wins, otherwise the next iterator
            // color is taken.
            _sortItems();
            foreach (var item in _mergedLegend.__items)
            {
                var color = _getColorProvider()._colorWithValue(item.key);
                if (color == null)
                {
                    color = _getNextColor(plotAreaView);
                }
                item._updateColor(color);
            }
        }

        IColor _getNextColor(IPlotAreaView plotAreaView)
        {
            return _getColorIterator(plotAreaView)._next(true);
        }
    }
}
