/*
 * Provides Excel-style legend setup: an initializer for a single value-itemized legend, plus a
 * plugin builder that chooses it or the merged variant. The builder, registered as plugin "excel"
 * of type legend-data-model-initializer, inspects the legend data model and constructs the
 * matching initializer. That initializer's _setUp then groups point views by key in the legend's
 * _dataPointKeysMap and creates one item for each distinct key.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;
    using System.Collections.Generic;
    using GrapeCity.DataVisualization.TypeScript;

    public class _ExcelLegendInitializer : _ValueLegendInitializer
    {
        public _ExcelLegendInitializer(IPlotAreaView plotAreaView, _ValueDataPointItemizedLegendDataModel legend, _SingleDataFieldLegendEncodingDefinition definition) : base(plotAreaView, legend, definition)
        {
        }

        /// <summary>
        /// Cartesian points share one key per series, namely the series index; any other point is
        /// keyed by its legend value.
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
            var pointViews = _BuildInLegendDataPointsPolicyBuilderCollection._defaultBuildInLegendDataPointsPolicyBuilders()._dataPointsPolicy(this._legend, plugins, pluginCollection)._getPointViews(this._plotAreaView, this._legend);
            var format = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, this._plotAreaView._getDefinition()._pluginCollection);
            var items = new List<_ItemizedValuePointLegendItem>();
            // Unlike the merged variant, every non-empty point returned by the policy is used,
            // with no check of which plot it belongs to.
            foreach (var pointView in pointViews)
            {
                if (!pointView._isEmptyModel())
                {
                    var key = this._buildLegendKey(pointView, this._definition);
                    var dataPoints = this._legend._dataPointKeysMap._get(key);
                    // The first point for a key creates the map entry and the item; later points
                    // with the same key are only added to that list. For example, three points
                    // from series index 2 produce one item whose list holds three points.
                    if (dataPoints == null)
                    {
                        dataPoints = new List<IPointView>();
                        this._legend._dataPointKeysMap._set(key, dataPoints);
                        var value = this._buildLegendValue(pointView, this._definition);
                        // When no string formatter is found, the raw value's string form becomes
                        // the item text.
                        var text = format != null ? format.format(this._definition._fieldDefinition()._format, value) : value.toString();
                        var item = new _ItemizedValuePointLegendItem(this._legend, text, key, value, format);
                        item._setSymbol(this._getLegendSymbol());
                        items.push(item);
                    }
                    dataPoints.push(pointView);
                }
            }
            // The collected items are added to the legend's item collection in one push after
            // grouping finishes.
            this._legend.__items.push(items.toArray());
        }
    }

    public class _ExcelLegendInitializerBuilder : ILegendInitializerBuilder, IPlugin
    {
        /// <summary>
        /// This shared instance carries the plugin identity set in the constructor.
        /// </summary>
        public static readonly _ExcelLegendInitializerBuilder _defaultPlugin = new _ExcelLegendInitializerBuilder();

        private string _name;
        public string name
        {
            get { return this._name; }
            private set { this._name = value; }
        }
        private string _type;
        public string type
        {
            get { return this._type; }
            private set { this._type = value; }
        }
        private double _priority;
        public double priority
        {
            get { return this._priority; }
            private set { this._priority = value; }
        }





        public _ExcelLegendInitializerBuilder()
        {
            this.name = "excel";
            this.type = "legend-data-model-initializer";
            this.priority = 0;
        }

        /// <summary>
        /// Returns the single-value initializer only when the legend is a value-itemized single
        /// legend whose definition is a single data-field definition, and the merged initializer
        /// for a merged value legend. Any other combination yields null.
        /// </summary>
        public ILegendInitializer _buildLegendInitializer(IPlotAreaView plotAreaView, ILegendDataModel legend)
        {
            if (legend is ISingleLegendDataModel)
            {
                var _legend = legend as ISingleLegendDataModel;
                var definition = _legend._definition;
                if (_legend is _ValueDataPointItemizedLegendDataModel)
                {
                    if (definition is _SingleDataFieldLegendEncodingDefinition)
                    {
                        return new _ExcelLegendInitializer(plotAreaView, _legend as _ValueDataPointItemizedLegendDataModel, definition as _SingleDataFieldLegendEncodingDefinition);
                    }
                }
            }
            else if (legend is IMergedLegendDataModel)
            {
                if (legend is _MergedValueLegendDataModel)
                {
                    // Converts the merged legend's definitions into the typed list that the merged
                    // initializer expects.
                    var definitions = (legend as _MergedValueLegendDataModel)._definitions.asArray<_SingleDataFieldLegendEncodingDefinition>();
                    return new _ExcelMergedValueLegendInitializer(plotAreaView, legend as _MergedValueLegendDataModel, definitions);
                }
            }
            return null;
        }

        /// <returns>
        /// Return a IQueryInterface instance that has specified name,
        /// return null if not supported.
        /// </returns>
        public IQueryInterface queryInterface(string name)
        {
            // Besides its own type name, it also answers to the rich-text initializer name; any
            // other name yields null, with no fallback.
            if (name == "legend-data-model-initializer" || name == "rich-text-data-model-initializer")
            {
                return this;
            }
            return null;
        }
    }
}
