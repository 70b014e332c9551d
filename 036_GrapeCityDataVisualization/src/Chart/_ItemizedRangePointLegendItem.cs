/*
 * Legend item for a numeric range from start to end. Its key is a string built from both bounds,
 * and its default sort value is the index passed at construction. When the legend option lists
 * ranges, the title is the plain stored title. Otherwise the option's template, or a default built
 * from the two bounds, is evaluated against a text proxy of the item.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
    public class _ItemizedRangePointLegendItem : _ItemizedPointLegendItemDataModel {
        private readonly double _startValue;
        public double start {
            get {
                return this._startValue;
            }
        }

        private readonly double _endValue;
        public double end {
            get {
                return this._endValue;
            }
        }

        /// <summary>
        /// Holds the constructor's index argument; it becomes the sort value when the sort
        /// definition is not a field sort.
        /// </summary>
        private readonly double _sortValue;
        public _ItemizedRangePointLegendItem(ILegendDataModel legend, string title, double start, double end, double index, IStringFormatting stringFormatting) : base(legend, title, stringFormatting) {
            this._startValue = start;
            this._endValue = end;
            this._sortValue = index;
        }

        public override GrapeCity.DataVisualization.Options.DataValueType _dataPointKey() {
            return _generateKey(this.start, this.end);
        }


        /// <summary>
        /// The template path below works on this cast result, so it expects a range item.
        /// </summary>
        protected override string _generateTitle(_ItemizedLegendItemDataModel model) {
            var legendDataModel = model as _ItemizedRangePointLegendItem;
            var option = this._legend._option;
            if (option != null) {
                if (option.ranges != null) {
                    return this._title();
                }
            }

            var template = this._getTemplate(legendDataModel);

            var templateSyntaxEngine = GrapeCity.DataVisualization.Chart._TemplateSyntaxEngine._defaultSyntaxEngine();
            var expression = templateSyntaxEngine.parse(template);
            var v = new _ItemizedRangePointLegendItemTextProxy(legendDataModel, legendDataModel._labelFormat(), this._stringFormatting);
            System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IConfigPluginOption> plugins = null;
            var collection = model._legend._getDefinition()._plotDefinition._pluginCollection;
            // plugins stays null, so only the plot definition's plugin collection reaches the
            // evaluator; a null result falls back to the plain title.
            var text = templateSyntaxEngine.evaluate(expression, new _TemplateProxyAgent(v, null, v), plugins, collection);
            if (text != null) {
                return this._parseText(text);
            }

            return this._title();
        }

        protected override string _getTemplate(_ItemizedLegendItemDataModel model) {
            var option = model._legend._option;
            if (option != null) {
                if (option.template != null) {
                    return option.template;
                }
            }

            // Default template with one placeholder per bound, so start 0 and end 10 read as 0-10.
            return "${start}-${end}";
        }

        /// <summary>
        /// The key is "range:" followed by start, "-" and end, so start 0 and end 10 give
        /// range:0-10. The same pair always yields the same key, which is how an item finds its
        /// stored points.
        /// </summary>
        public static GrapeCity.DataVisualization.Options.DataValueType _generateKey(double start, double end) {
            return (GrapeCity.DataVisualization.Options.DataValueType)("range:" + start.toString() + "-" + end.toString());
        }

        protected override GrapeCity.DataVisualization.Options.DataValueType _getDefaultSortValue() {
            return (GrapeCity.DataVisualization.Options.DataValueType)this._sortValue;
        }
    }
}
