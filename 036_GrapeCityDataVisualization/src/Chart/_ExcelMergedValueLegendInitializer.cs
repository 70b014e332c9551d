/*
 * Builds the items of a merged value legend that combines several single-field legend definitions.
 * _setUp collects the point views chosen by the built-in data-points policy and groups them by key
 * in the legend's shared _dataPointKeysMap. The first time a key appears, it creates one item with
 * formatted text and the common legend symbol.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;
    using System.Collections.Generic;

    public class _ExcelMergedValueLegendInitializer : _MergedValueLegendInitializer
    {
        public _ExcelMergedValueLegendInitializer(IPlotAreaView plotAreaView, _MergedValueLegendDataModel legend, List<_SingleDataFieldLegendEncodingDefinition> definition) : base(plotAreaView, legend, definition)
        {
        }
        /// <summary>
        /// Points of cartesian series are keyed by their series index, so every point of a series
        /// maps to one legend entry; other points are keyed by their legend value.
        /// </summary>
        protected DataValueType _buildLegendKey(IPointView pointView, _SingleDataFieldLegendEncodingDefinition definition)
        {
            if (pointView is ICartesianPointView)
            {
                return (pointView as ICartesianPointView)._getCartesianSeriesView()._getCartesianSeriesDataModel()._index();
            }
            return this._buildLegendValue(pointView, definition);
        }
        protected override void _setUp()
        {
            var plugins = this._plotAreaView._getDefinition()._plotAreaOption.plugins;
            var pluginCollection = this._plotAreaView._getDefinition()._pluginCollection;
            var pointViews = _BuildInLegendDataPointsPolicyBuilderCollection._defaultBuildInLegendDataPointsPolicyBuilders()._dataPointsPolicy(this._mergedLegend, plugins, pluginCollection)._getPointViews(this._plotAreaView, this._mergedLegend);
            var format = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, this._plotAreaView._getDefinition()._pluginCollection);
            var items = new List<_ItemizedValuePointLegendItem>();
            // Definitions form the outer loop, so items follow definition order and then point
            // order. The key map is shared across definitions, so a key already seen under an
            // earlier definition only gains points and keeps the earlier text.
            foreach (var definition in this._definitions)
            {
                foreach (var pointView in pointViews)
                {
                    // Empty points are skipped, and each point counts only for the definition of
                    // the plot it belongs to.
                    if (!pointView._isEmptyModel() && pointView._getPlotView()._getDefinition() == definition._plotDefinition)

                    {
                        var key = this._buildLegendKey(pointView, definition);
                        var dataPoints = this._mergedLegend._dataPointKeysMap._get(key);
                        if (dataPoints == null)
                        {
                            dataPoints = new List<IPointView>();
                            this._mergedLegend._dataPointKeysMap._set(key, dataPoints);
                            var value = this._buildLegendValue(pointView, definition);
                            // Without a string formatter, the value's own string form is used as
                            // the item text.
                            var text = format != null ? format.format(definition._fieldDefinition()._format, value) : value.toString();
                            var item = new _ItemizedValuePointLegendItem(this._mergedLegend, text, key, value, format);
                            item._setSymbol(this._getLegendSymbol());
                            items.push(item);
                        }
                        dataPoints.push(pointView);
                    }
                }
            }
            // All new items are appended to the legend's item collection in a single push at the
            // end.
            this._mergedLegend.__items.push(items.toArray());
        }
    }
}
