/*
 * Base for legend items tied to one data point key. It finds the point views stored under that key
 * in the owning legend's map, and the distinct plot definitions those points belong to. It also
 * gives a sort value: a plugin-built policy supplies it when the legend sorts by field, and the
 * _getDefaultSortValue override supplies it for any other sort definition.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
    public abstract class _ItemizedPointLegendItemDataModel : _ItemizedLegendItemDataModel, IItemizedPointLegendItemDataModel {
        /// <summary>
        /// Key used to look this item up in the legend's point map, so it has to match the key the
        /// map was filled with.
        /// </summary>
        public abstract DataValueType _dataPointKey();

        public _ItemizedPointLegendItemDataModel(ILegendDataModel legend = default, string title = default, IStringFormatting stringFormatting = default) : base(legend, title, stringFormatting) {
        }

        /// <summary>
        /// Null when there is no sort definition, or when a field sort finds no policy.
        /// </summary>
        public DataValueType _getSortValue() {
            var sort = this._legend._getDefinition()._sortDefinition;
            if (sort != null) {
                if (sort is IFieldSortDefinition) {
                    var pluginCollection = this._legend._getDefinition()._plotDefinition._plotAreaOption.plugins;
                    var policy = _BuildInLegendItemSortValueBuilderCollection._default()._buildLegendItemSortValuePolicy(pluginCollection, this._legend._getDefinition()._plotDefinition._pluginCollection);
                    if (policy != null) {
                        return policy._buildSortValue(this, sort);
                    }
                }
                else {
                    return this._getDefaultSortValue();
                }
            }

            return null;
        }

        protected virtual GrapeCity.DataVisualization.Options.DataValueType _getDefaultSortValue() {
            return null;
        }

        public override System.Collections.Generic.List<IPlotDefinition> _relatedPlotDefinition(IPlotAreaView plotAreaView) {
            var arr = new System.Collections.Generic.List<IPlotDefinition>();
            foreach (var pointView in this._getRelatedPointViews()) {
                var plotDefinition = pointView._getPlotView()._getDefinition();
                // Skips repeats, so each plot definition appears once, in the order its first
                // point is met.
                if (arr.indexOf(plotDefinition) == -1) {
                    arr.push(plotDefinition);
                }
            }

            return arr;
        }

        public virtual System.Collections.Generic.List<IPointView> _getRelatedPointViews() {
            // Falls back to an empty list when the legend keeps no point map or nothing is stored
            // under this item's key, so callers can iterate without null checks.
            if (this._legend is IDataPointItemizedLegendDataModel) {
                var points = (this._legend as IDataPointItemizedLegendDataModel)._dataPointKeysMap._get(this._dataPointKey());
                if (points != null) {
                    return points;
                }
            }

            return new System.Collections.Generic.List<IPointView>();
        }
    }
}
