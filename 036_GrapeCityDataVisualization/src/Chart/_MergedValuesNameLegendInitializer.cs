/*
 * Builds and colors a legend with one item per distinct pair of series value field and point
 * value. _setUp walks the matching cartesian plot views of every definition, through their groups,
 * series and point views. It keys each point by the series field name and the raw value of the
 * definition's first data field, creates an item the first time a key appears, and files the point
 * under that key in the merged legend's map. _apply then colors the items group by group, giving
 * each group one iterator color tinted per item, and runs the adopter step.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MergedValuesNameLegendInitializer : _MergedItemizedLegendInitializer<_MergedValuesNameLegendDataModel, _ValuesNameLegendEncodingDefinition, _ItemizedValuesNameLegendItem>
    {
        public _MergedValuesNameLegendInitializer(IPlotAreaView plotAreaView, _MergedValuesNameLegendDataModel legend, List<_ValuesNameLegendEncodingDefinition> definition) : base(plotAreaView, legend, definition)
        {
        }

        protected override void _setUp()
        {
            // The formatter comes from the first definition only and is shared by all items, so
            // the definition list must not be empty.
            var stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, _definitions.get(0)._plotDefinition._pluginCollection);
            var legendItems = new List<_ItemizedValuesNameLegendItem>();
            foreach (var valueDefinition in _definitions)
            {
                var planViews = _getCartesianPlotViews(_plotAreaView, valueDefinition);
                foreach (var canvasView in planViews)
                {
                    // Null plot views and null definitions are skipped rather than stopping the
                    // traversal.
                    if (canvasView == null)
                    {
                        continue;
                    }

                    if (valueDefinition == null)
                    {
                        continue;
                    }

                    canvasView._traverseCartesianGroupView<ITraverseContext>((groupView, groupContext) =>
                    {
                        groupView._traverseCartesianSeriesView<ITraverseContext>((seriesView, seriesContext) =>
                        {
                            string fieldNameStr = seriesView.valueDefinition;
                            foreach (var pointView in seriesView._getCartesianPointViews())
                            {
                                string valuesNameStr = null;

                                // Only points with a non-empty model create items or are filed by
                                // this block.
                                if (!pointView._isEmptyModel())
                                {
                                    DataValueType filedValue = null;
                                    // Without data fields the value part stays null, so all points
                                    // of a series share one key; a null aggregate value
                                    // interpolates to an empty string, not null.
                                    if (valueDefinition._dataFieldDefinitions != null && valueDefinition._dataFieldDefinitions.Count > 0)
                                    {
                                        filedValue = pointView._getAggregateValue(valueDefinition._dataFieldDefinitions.get(0)._dataField, Aggregate.none);
                                        valuesNameStr = $"{filedValue}";
                                    }

                                    var key = _ItemizedValuesNameLegendItem._generateKey(fieldNameStr, valuesNameStr);
                                    var dataPoints = _mergedLegend._dataPointKeysMap._get(key);
                                    // A new key means a new item, titled with the value formatted
                                    // by the first data field's format; later points with the same
                                    // key are only appended to the existing list.
                                    if (dataPoints == null)
                                    {
                                        dataPoints = new List<IPointView>();
                                        _ItemizedValuesNameLegendItem item = new _ItemizedValuesNameLegendItem(_mergedLegend,
                                            fieldNameStr,
                                            valuesNameStr,
                                            _generateFormattedTitleForItem(filedValue, valueDefinition),
                                            stringFormatting);

                                        _mergedLegend._dataPointKeysMap._set(key, dataPoints);

                                        legendItems.push(item);
                                        item._setSymbol(_getLegendSymbol());
                                    }
                                    dataPoints.push(pointView);
                                }

                                var itemkey = _ItemizedValuesNameLegendItem._generateKey(fieldNameStr, valuesNameStr);
                                var itemdataPoints = _mergedLegend._dataPointKeysMap._get(itemkey);
                                if (itemdataPoints == null)
                                {
                                    itemdataPoints = new List<IPointView>();
                                }
                                itemdataPoints.push(pointView);

                            }
                        }, null);
                    }, null);
                }
            }
            _mergedLegend.__items.push(legendItems.toArray());
        }

        /// <summary>
        /// Unlike the custom legend, coloring here runs regardless of legend type, before the
        /// adopter step.
        /// </summary>
        protected override void _apply()
        {
            _updateColor(_plotAreaView);
            _adopterApply(_plotAreaView);
        }

        List<ICartesianPlotView> _getCartesianPlotViews(IPlotAreaView plotAreaView, ILegendDefinition valueDefinition)
        {
            ICartesianPlotView planView = null;
            var planViewList = new List<ICartesianPlotView>();

            // Keeps only cartesian plot views whose own definition matches the legend definition's
            // plot definition under the != comparison, preserving plot-area order.
            foreach (var plotView in plotAreaView._getPlotViews())
            {
                if (!(plotView is ICartesianPlotView))
                {
                    continue;
                }

                planView = plotView as ICartesianPlotView;

                if (planView._getDefinition() != valueDefinition._plotDefinition)
                {
                    continue;
                }

                planViewList.push(planView);
            }

            return planViewList;
        }

        string _generateFormattedTitleForItem(DataValueType value, _ValuesNameLegendEncodingDefinition definition)
        {
            string dataFormat = null;
            // Returns null when the definition has no data fields, leaving the item without a
            // formatted title.
            if (definition._dataFieldDefinitions != null)
            {
                if (definition._dataFieldDefinitions.Count > 0)
                {
                    dataFormat = definition._dataFieldDefinitions.get(0)._format;
                    return _getFormattedValue(value, dataFormat);
                }
            }
            return null;
        }

        string _getFormattedValue(DataValueType value, string formatter)
        {
            var stringFormatter = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, _definitions.get(0)._plotDefinition._pluginCollection);
            if (stringFormatter != null)
            {
                // With no explicit format, numbers and dates get the formatter's default format
                // for their type; any other value keeps a null format.
                if (formatter == null)
                {
                    if (_DataValueTypeUtility.isNumber(value))
                    {
                        formatter = stringFormatter.defaultFormat(DataType.number, false);
                    }
                    else if (_DataValueTypeUtility.isDate(value))
                    {
                        formatter = stringFormatter.defaultFormat(DataType.date, false);
                    }
                }
            }
            return stringFormatter.format(formatter, value);
        }


        void _updateColor(IPlotAreaView plotAreaView)
        {
            // Each group takes one color from the iterator, in group order, and skipped empty
            // groups take none.
            var itemList = _sortMergedValuesNameLegendDataModel();

            foreach (var items in itemList)
            {
                if (items.Count <= 0)
                {
                    continue;
                }
                var color = _getNextColor(plotAreaView);
                var ind = 0;
                var max = items.Count;
                for (; ind < max; ind++)
                {
                    // The tint grows with position as index over count: four items get 0, 0.25,
                    // 0.5 and 0.75, so the first item of a group gets tint 0.
                    items.get(ind)._updateColor(_calculatePositiveTintByIndex(color, ind, max));
                }
            }
        }

        List<List<_ItemizedValuesNameLegendItem>> _sortMergedValuesNameLegendDataModel()
        {
            var item = new Dictionary<string, List<_ItemizedValuesNameLegendItem>>();
            var itemList = new List<List<_ItemizedValuesNameLegendItem>>();

            // Items with a null key become groups of their own, and the rest are grouped by their
            // values name; groups appear in the order in which their first item was met.
            foreach (var x in _mergedLegend.__items)
            {
                if (x._key() == null)
                {
                    itemList.push(new List<_ItemizedValuesNameLegendItem> { x });
                }
                else
                {
                    var filedName = x._valuesName();
                    if (item.get(filedName) == null)
                    {
                        item.set(filedName, new List<_ItemizedValuesNameLegendItem>());
                        itemList.push(item.get(filedName));
                    }

                    item.get(filedName).push(x);
                }
            }

            return itemList;
        }

        IColor _calculatePositiveTintByIndex(IColor color, double index, double length)
        {
            // The division is in double, so the ratio stays fractional; if the tint cannot be
            // built, the base color is used unchanged.
            return _ColorUtility._buildColorByTint(color, index / length) ?? color;
        }

        IColor _getNextColor(IPlotAreaView plotAreaView)
        {
            return _getColorIterator(plotAreaView)._next(true);
        }
    }
}
