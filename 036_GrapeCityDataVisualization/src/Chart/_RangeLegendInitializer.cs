/*
 * Turns a numeric legend encoding into range items. Set-up collects the legend's data points
 * through the built-in data-point policy and finds the smallest and largest valid aggregate value.
 * It splits that span into range items and files each point under the key of the item its value
 * falls in. The split uses the legend option's explicit ranges when any exist, else bin steps for
 * a bin encoding, else generated number ticks. Apply then gives size legends ascending sizes,
 * sorts the items, colors color legends and runs the shared adopter step, so it depends on the
 * items that set-up pushed.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using static GrapeCity.DataVisualization.TypeScript.Functions;
using static GrapeCity.DataVisualization.TypeScript.NumberExtension;
using static GrapeCity.DataVisualization.TypeScript.StringExtension;
using static GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RangeLegendInitializer : _ItemizedLegendInitializer<_RangeDataPointItemizedLegendDataModel, _NumbericBaseLegendEncodingDefinition>
    {
        public _RangeLegendInitializer(IPlotAreaView plotAreaView, _RangeDataPointItemizedLegendDataModel legend, _NumbericBaseLegendEncodingDefinition definition)
            : base(plotAreaView, legend, definition)
        {
        }

        /// <summary>
        /// Reads the point's aggregate of the encoded data field, using the encoding's aggregate.
        /// The result may be null or NaN, and both loops in _setUp skip such values.
        /// </summary>
        private double? _getValue(IPointView dataPoint, _NumbericBaseLegendEncodingDefinition definition)
        {
            return (double?)dataPoint._getAggregateValue(definition._fieldDefinition()._dataField, definition._aggregate());
        }

        protected override void _setUp()
        {
            List<IConfigPluginOption> pluginOptions = _plotAreaView._getDefinition()._plotAreaOption.plugins;
            PluginCollection pluginCollection = _plotAreaView._getDefinition()._pluginCollection;

            // The point list comes from whichever built-in policy matches the legend, the plot
            // area's plugin options and its plugin collection. Both loops below walk this same
            // list.
            List<IPointView> dataPointViews = _BuildInLegendDataPointsPolicyBuilderCollection._defaultBuildInLegendDataPointsPolicyBuilders()._dataPointsPolicy(_legend, pluginOptions, pluginCollection)._getPointViews(_plotAreaView, _legend);

            // 计算最大最小值
            double? minValue = null;
            double? maxValue = null;
            foreach (IPointView dataPoint in dataPointViews)
            {
                double? value = _getValue(dataPoint, _definition);

                // Null and NaN values are ignored, so if no point has a usable value both bounds
                // stay null and _buildLegendItems returns no items.
                if (value != null && !isNaN(value))
                {
                    if (maxValue == null || isNaN(maxValue) || maxValue < value)
                        maxValue = value;

                    if (minValue == null || isNaN(minValue) || minValue > value)
                        minValue = value;
                }
            }

            // 构造图例项
            List<_ItemizedRangePointLegendItem> legendItems = _buildLegendItems(minValue, maxValue);

            // 为图例项赋值
            foreach (IPointView dataPoint in dataPointViews)
            {
                double? value = _getValue(dataPoint, _definition);
                if (value != null && !isNaN(value))
                {
                    for (int i = 0; i < legendItems.Count; i++)
                    {
                        _ItemizedRangePointLegendItem legendItem = legendItems.get(i);
                        // An item takes values from its start up to but not including its end,
                        // except the last item, which also includes its end. For example, with
                        // [0,10) and [10,20], 10 goes to the second item and 20 to the last.
                        // Values outside every item are not mapped.
                        if (legendItem.start <= value && (i == legendItems.Count - 1 ? legendItem.end >= value : legendItem.end > value))
                        {
                            DataValueType key = legendItem._dataPointKey();
                            List<IPointView> keyDataPoints = _legend._dataPointKeysMap._get(key);
                            // The list for a key is created on first use, and later points with
                            // the same key are added to it.
                            if (keyDataPoints == null)
                            {
                                keyDataPoints = new List<IPointView>();
                                _legend._dataPointKeysMap._set(key, keyDataPoints);
                            }
                            keyDataPoints.push(dataPoint);

                            // Stopping at the first match files each point under one item only.
                            break;
                        }
                    }
                }
            }

            _legend.__items.push(legendItems.toArray());
        }

        protected override void _apply()
        {
            if (_LegendUtility._isType(_legend, LegendType.Size))
            {
                // Sizes 1, 2, 3 and so on follow the build order because they are set before
                // _sortItems. Colors below are set after sorting.
                _initializeBasePropertiesPolar();
            }
            _sortItems();
            if (_LegendUtility._isType(_legend, LegendType.Color))
            {
                _initializeColor(_plotAreaView);
            }
            _adopterApply(_plotAreaView);
        }

        private List<_ItemizedRangePointLegendItem> _buildLegendItems(double? minValue, double? maxValue)
        {
            ILegendOption option = _legend._option;
            // No valid value was found, so the legend gets no items.
            if (minValue == null || maxValue == null)
                return new List<_ItemizedRangePointLegendItem>();

            double min = _NativeExtension._toNonNullNumber(minValue, 0);
            double max = _NativeExtension._toNonNullNumber(maxValue, 0);

            // Explicit ranges take precedence over bin steps, and bin steps take precedence over
            // generated ticks.
            if (option != null && option.ranges != null && option.ranges.Count > 0)
                return _buildLegendItemsAccordingRanges(min, max, option.ranges);
            else if (_definition is _BinItemizedRangeLegendEncodingDefinition)
            {
                List<double> steps = (_definition as _BinItemizedRangeLegendEncodingDefinition)._binFieldDefinition().binDataField().toSteps(min, max);
                return _buildLegendItemsAccordingSteps(min, max, steps);
            }

            return _buildLegendItemsAccordingMinMax(min, max);
        }

        private List<_ItemizedRangePointLegendItem> _buildLegendItemsAccordingRanges(double min, double max, List<ILegendRangeOption> ranges)
        {
            List<_ItemizedRangePointLegendItem> items = new List<_ItemizedRangePointLegendItem>();

            // Sorting a copy leaves the option's own range list in its given order.
            List<ILegendRangeOption> newRanges = new List<ILegendRangeOption>().concat(ranges);
            // Sorts by upper bound in ascending order and moves open-ended ranges (null to) to the
            // end.
            newRanges.sort((a, b) =>
            {
                if (a.to == null)
                    return 1;
                if (b.to == null)
                    return -1;
                if (a.to > b.to)
                    return 1;
                if (a.to < b.to)
                    return -1;
                return 0;
            });

            double currentStart = min;
            double dataPointCount = 0;

            foreach (ILegendRangeOption range in newRanges)
            {
                if (range.to != null)
                {
                    // A range ending at or below the data minimum adds nothing. Once the running
                    // start has passed the maximum, no further bounded range is added.
                    if (range.to <= min || currentStart > max)
                        continue;

                    // Each item runs from the previous bound to this one. For example, min 5, max
                    // 50 and ranges ending at 10 and 30 give [5,10] and [10,30], and the tail step
                    // below then adds an untitled [30,50].
                    items.push(_createLegendItem(range.title, currentStart, (double)range.to, ++dataPointCount));
                    currentStart = (double)range.to;
                }
                else if (currentStart < max)
                {
                    items.push(_createLegendItem(range.title, currentStart, max, ++dataPointCount));
                    currentStart = max;
                }
                else if (items.Count > 0)
                {
                    break;
                }
                else
                {
                    items.push(_createLegendItem(range.title, currentStart, max, ++dataPointCount));
                    currentStart = max;
                }
            }

            // Any span above the last bound gets an untitled item, which _createLegendItem names
            // from its numbers.
            if (currentStart < max)
                items.push(_createLegendItem(null, currentStart, max, ++dataPointCount));

            return items;
        }

        private List<_ItemizedRangePointLegendItem> _buildLegendItemsAccordingSteps(double min, double max, List<double> steps)
        {
            List<_ItemizedRangePointLegendItem> items = new List<_ItemizedRangePointLegendItem>();

            // Starting at the lower of the minimum and the first step lets the first bin reach
            // below the data. For example, min 3, max 27 and steps 0, 10, 20, 30 give [0,10],
            // [10,20] and [20,30], with no tail because 30 is not below 27.
            double currentStart = GrapeCity.DataVisualization.TypeScript.Math.min(min, steps.get(0));
            double dataPointCount = 0;

            foreach (double step in steps)
            {
                // Steps that are not above the running start are skipped, so duplicate or lower
                // steps add no empty items.
                if (step <= currentStart)
                    continue;
                items.push(_createLegendItem(null, currentStart, step, ++dataPointCount));
                currentStart = step;
            }

            if (currentStart < max)
                items.push(_createLegendItem(null, currentStart, max, ++dataPointCount));

            return items;
        }

        private List<_ItemizedRangePointLegendItem> _buildLegendItemsAccordingMinMax(double min, double max)
        {
            List<_ItemizedRangePointLegendItem> items = new List<_ItemizedRangePointLegendItem>();

            _NumberTicksGenerator ticksGenerator = new _NumberTicksGenerator(min, max, 7);
            List<double> ticks = ticksGenerator._ticks();

            if (ticks.Count <= 0)
                return items;

            double currentStart = ticks.get(0);
            double dataPointCount = 0;

            // A single tick gives one item whose start and end are equal.
            if (ticks.Count <= 1)
            {
                items.push(_createLegendItem(null, currentStart, currentStart, ++dataPointCount));
            }
            else
            {
                for (int i = 1; i < ticks.Count; i++)
                {
                    double tick = ticks.get(i);
                    // Both branches add the pair [previous tick, this tick], and only non-final
                    // ticks advance the start. For example, ticks 0, 20, 40, 60 give [0,20],
                    // [20,40] and [40,60].
                    switch (i <= ticks.Count - 2)
                    {
                        case true:
                            items.push(_createLegendItem(null, currentStart, tick, ++dataPointCount));
                            currentStart = tick;
                            break;
                        default:
                            items.push(_createLegendItem(null, currentStart, tick, ++dataPointCount));
                            break;
                    }
                }
            }

            return items;
        }

        private _ItemizedRangePointLegendItem _createLegendItem(string nameText, double start, double end, double index)
        {
            IStringFormatting stringFormat = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, _definition._plotDefinition._pluginCollection);
            // An untitled item is named "start – end" using the encoded field's format when a
            // formatter is available, and plain numbers otherwise. The separator is an en dash
            // entity between HTML non-breaking spaces.
            if (nameText == null)
            {
                if (stringFormat != null)
                {
                    nameText =
                        stringFormat.format(
                            _definition._fieldDefinition()._format,
                            (DataValueType)start,
                            null
                        ) + "&nbsp;&#8211;&nbsp;" + stringFormat.format(
                        _definition._fieldDefinition()._format,
                        (DataValueType)end,
                        null
                    );
                }
                else
                {
                    nameText = NumberExtension.toString(start) + "&nbsp;&#8211;&nbsp;" + NumberExtension.toString(end);
                }
            }

            _ItemizedRangePointLegendItem legendItem = new _ItemizedRangePointLegendItem(_legend, nameText, start, end, index, stringFormat);
            legendItem._setSymbol(_getLegendSymbol());

            return legendItem;
        }

        private void _initializeBasePropertiesPolar()
        {
            List<_ItemizedLegendItemDataModel> legendItems = _legend.__items;
            for (int i = 0; i < legendItems.Count; i++)
            {
                legendItems.get(i)._size = i + 1;
            }
        }

        private void _initializeColor(IPlotAreaView plotAreaView)
        {
            foreach (_ItemizedLegendItemDataModel legendItem in _legend.__items)
            {
                // Each item gets the color that _getColor returns, which is the _next() value of
                // the plot area's color iterator.
                legendItem._updateColor(_getColor(plotAreaView));
            }
        }

        private IColor _getColor(IPlotAreaView plotAreaView)
        {
            return _getColorIterator(plotAreaView)._next();
        }
    }
}
