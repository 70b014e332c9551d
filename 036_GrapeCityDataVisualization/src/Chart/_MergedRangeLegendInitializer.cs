/*
 * Builds the items of a ranged legend for a numeric encoding and files each point under the item
 * that holds its value. _setUp aggregates a value for every point view returned by the data-points
 * policy. It takes the min and max over the points of the first definition's plot and splits that
 * span into items, using configured ranges, bin steps or generated ticks. It then stores each
 * point in the legend's data-point map under its item's key. _apply runs on those items
 * afterwards, setting sizes or colors by legend type, sorting them and handing off to the adopter.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MergedRangeLegendInitializer : _MergedItemizedLegendInitializer<_MergedRangeLegendDataModel, _NumbericBaseLegendEncodingDefinition, _ItemizedRangePointLegendItem>
    {
        public _MergedRangeLegendInitializer(IPlotAreaView plotAreaView, _MergedRangeLegendDataModel legend, List<_NumbericBaseLegendEncodingDefinition> definition) : base(plotAreaView, legend, definition) { }

        /// <summary>
        /// Aggregates the point's value for the definition's data field, using that definition's
        /// aggregate. Callers treat a null or NaN result as "no value".
        /// </summary>
        private double? _aggregate(IPointView point, _NumbericBaseLegendEncodingDefinition definition)
        {
            return point._getAggregateValue(definition._fieldDefinition()._dataField, definition._aggregate());
        }

        protected override void _setUp()
        {
            PluginCollection options = _plotAreaView._getDefinition()._pluginCollection;

            double? min = null;
            double? max = null;

            var plugins = _plotAreaView._getDefinition()._plotAreaOption.plugins;
            var definitionImp = _definitions[0];
            var plotDefinition = definitionImp._plotDefinition;
            var builder = _BuildInLegendDataPointsPolicyBuilderCollection._defaultBuildInLegendDataPointsPolicyBuilders();
            var dataPointsPolicy = builder._dataPointsPolicy(_mergedLegend, plugins, options);
            var pointViews = dataPointsPolicy._getPointViews(_plotAreaView, _mergedLegend);

            // Only points whose plot matches the first definition's plot feed the span, and null
            // or NaN aggregates are ignored. If no point qualifies, min and max stay null and no
            // items are built.
            foreach (var pointView in pointViews)
            {
                if (pointView._getPlotView()._getDefinition() == plotDefinition)
                {
                    var value = _aggregate(pointView, definitionImp);
                    if (value != null && !Functions.isNaN(value))
                    {
                        if (max == null || Functions.isNaN(max) || max < value)
                            max = value;
                        if (min == null || Functions.isNaN(min) || min > value)
                            min = value;
                    }
                }
            }

            var items = _createItemizedItems(min, max);

            foreach (var pointView in pointViews)
            {
                var value = _aggregate(pointView, definitionImp);
                if (value != null && !Functions.isNaN(value))
                {
                    for (var i = 0; i < items.Count; i++)
                    {
                        var item = items[i];
                        // Intervals are half-open [start, end), except the last, which is closed
                        // so the maximum lands somewhere. With items [0,5) and [5,10], a value of
                        // 5 goes to the second item, and so does 10.
                        if (item.start <= value && (i == items.Count - 1 ? value <= item.end : value < item.end))
                        {
                            var pointKey = item._dataPointKey();
                            var points = _mergedLegend._dataPointKeysMap._get(pointKey);
                            if (points == null)
                            {
                                points = new List<IPointView>();
                                _mergedLegend._dataPointKeysMap._set(pointKey, points);
                            }
                            points.push(pointView);
                            // Stops at the first matching item, so each point is filed under at
                            // most one key. A value that falls in no item is not stored.
                            break;
                        }
                    }
                }
            }

            // Adds the new items to the legend's item collection, which _apply later sizes, sorts
            // or colors.
            _mergedLegend.__items.push(items.toArray());
        }

        protected override void _apply()
        {
            if (_LegendUtility._isType(_mergedLegend, LegendType.itemizedRange))
            {
                _applySize();
            }
            _sortItems();
            if (_LegendUtility._isType(_mergedLegend, LegendType.itemizedPoint))
            {
                _updateItemColor(_plotAreaView);
            }
            _adopterApply(_plotAreaView);
        }

        private List<_ItemizedRangePointLegendItem> _createItemizedItems(double? _min, double? _max)
        {
            var option = _mergedLegend._option;
            // Null bounds mean no usable value was seen, so the legend gets no items.
            if (_min == null || _max == null)
                return new List<_ItemizedRangePointLegendItem>();
            var min = _NativeExtension._toNonNullNumber(_min, 0);
            var max = _NativeExtension._toNonNullNumber(_max, 0);

            // Precedence is explicit ranges first, then bin steps for a bin definition, then
            // evenly generated ticks.
            if (option != null && option.ranges != null && option.ranges.Count > 0)
            {
                return _createItemizedItemsFromRanges(min, max, option.ranges);
            }

            var definition = _definitions[0];
            if (definition is _BinItemizedRangeLegendEncodingDefinition binDefinition)
            {
                var steps = binDefinition._binFieldDefinition().binDataField().toSteps(min, max);
                return _createItemizedItemsFromBinSteps(min, max, steps);
            }

            return _createItemizedItemsNormal(min, max);
        }

        private List<_ItemizedRangePointLegendItem> _createItemizedItemsFromRanges(double start, double end, List<ILegendRangeOption> ranges)
        {
            List<_ItemizedRangePointLegendItem> items = new List<_ItemizedRangePointLegendItem>();

            var merged = new List<ILegendRangeOption>().concat(ranges);
            // Orders a concat-built list ascending by the range's "to", with open-ended ranges
            // (null "to") placed last.
            var sortedRanges = merged.sort((a, b) =>
            {
                if (a.to == null)
                    return 1;
                else if (b.to == null)
                    return -1;
                else if (a.to > b.to)
                    return 1;
                else if (a.to < b.to)
                    return -1;
                return 0;
            });
            // min is the lower bound of the next item, and each bounded range becomes [min, to].
            // With data 3..20 and ranges to 2, to 10 and open, the first is skipped because 2 <=
            // 3. The result is [3,10] followed by [10,20].
            double min = start;
            double j = 0;
            foreach (var item in sortedRanges)
            {
                if (item.to != null)
                {
                    if (item.to <= start || min > end)
                        continue;
                    items.push(createName(item.title, min, item.to.Value, ++j));
                    min = item.to.Value;
                    continue;
                }

                // An open-ended range takes whatever span is left. If nothing is left but no item
                // exists yet, it still gets a single [min, end] item so the legend is not empty.
                // Otherwise the loop ends.
                if (min < end)
                {
                    items.push(createName(item.title, min, end, ++j));
                    min = end;
                    continue;
                }
                if (items.Count == 0)
                {
                    items.push(createName(item.title, min, end, ++j));
                    min = end;
                    continue;
                }
                break;
            }
            // Covers the span past the last bounded range with an untitled item.
            if (min < end)
            {
                items.push(createName(null, min, end, ++j));
            }
            return items;
        }

        private List<_ItemizedRangePointLegendItem> _createItemizedItemsFromBinSteps(double start, double end, List<double> steps)
        {
            // Starts at the larger of the data minimum and the first step, and skips steps at or
            // below the current bound. For start 3, steps 0, 5, 10 and end 12, this gives [3,5],
            // [5,10] and then [10,12].
            double min = System.Math.Max(start, steps[0]), j = 0;
            var items = new List<_ItemizedRangePointLegendItem>();
            foreach (var step in steps)
            {
                if (step > min)
                {
                    items.push(createName(null, min, step, ++j));
                    min = step;
                }
            }

            if (min < end)
            {
                items.push(createName(null, min, end, ++j));
            }
            return items;
        }

        private List<_ItemizedRangePointLegendItem> _createItemizedItemsNormal(double min, double max)
        {
            var items = new List<_ItemizedRangePointLegendItem>();
            // Asks the tick generator for about 5 ticks and turns each pair of neighbouring ticks
            // into one item. A single tick gives a zero-width item.
            var ticks = new _NumberTicksGenerator(min, max, 5)._ticks();
            var j = 0.0;
            if (ticks.Count > 0)
            {
                var start = ticks[0];
                if (ticks.Count > 1)
                {
                    for (int i = 1; i < ticks.Count; i++)
                    {
                        var value = ticks[i];
                        items.push(createName(null, start, value, ++j));
                        start = value;
                    }
                }
                else
                {
                    items.push(createName(null, start, start, ++j));
                }
            }

            return items;
        }

        /// <summary>
        /// j is the 1-based position of the item in its list. A missing title becomes "min: max",
        /// written with the field's format when a string formatter is available and with plain
        /// number text otherwise.
        /// </summary>
        private _ItemizedRangePointLegendItem createName(string title, double min, double max, double j)
        {
            var definitionImp = _definitions[0];
            var format = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, _definitions[0]._plotDefinition._pluginCollection);
            if (title == null)
                if (format != null)
                    title = format.format(definitionImp._fieldDefinition()._format, (DataValueType)min, null) + ": " + format.format(definitionImp._fieldDefinition()._format, (DataValueType)max, null);
                else
                    title = NumberExtension.toString(min) + ": " + NumberExtension.toString(max);

            var item = new _ItemizedRangePointLegendItem(_mergedLegend, title, min, max, j, format);
            item._setSymbol(_getLegendSymbol());
            return item;
        }

        /// <summary>
        /// Sizes run 1..n in the current item order, and _apply calls this before _sortItems.
        /// </summary>
        public void _applySize()
        {
            var items = _mergedLegend.__items;
            for (int i = 0; i < items.Count; i++)
            {
                items[i]._size = i + 1;
            }
        }

        private void _updateItemColor(IPlotAreaView plotView)
        {
            foreach (var item in _mergedLegend.__items)
            {
                // Each item takes the next color from the plot area's color iterator, so colors
                // follow the order the items have after sorting.
                item._updateColor(_nextColor(plotView));
            }
        }

        private IColor _nextColor(IPlotAreaView plotView)
        {
            return _getColorIterator(plotView)._next(true);
        }
    }
}
