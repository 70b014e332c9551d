/*
 * Refreshes a custom itemized legend by assigning each data point view of the plot area to the
 * first legend item whose rule accepts it. The point views come from the built-in data points
 * policy, chosen with the plot area's plugin options and plugin collection. The resulting map from
 * item key to points is then handed to the adopter, if there is one.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CustomValueDataPointItemizedLegendDataModel : _DataPointItemizedLegendDataModel
    {
        public _CustomValueDataPointItemizedLegendDataModel(ICustomLegendEncodingDefinition encodingDefinition, ILegendOption legendOption, ILegendAdopter adopter = null) : base(encodingDefinition, legendOption, adopter)
        {
        }

        public override void _refresh(IPlotAreaView plotAreaView)
        {
            // Cleared first so points from an earlier refresh do not stay under old keys.
            this._dataPointKeysMap._clear();
            List<IConfigPluginOption> plugins = plotAreaView._getDefinition()._plotAreaOption.plugins;
            PluginCollection _pluginCollection = plotAreaView._getDefinition()._pluginCollection;
            foreach (var pointView in _BuildInLegendDataPointsPolicyBuilderCollection._defaultBuildInLegendDataPointsPolicyBuilders()._dataPointsPolicy(this, plugins, _pluginCollection)._getPointViews(plotAreaView, this))
            {
                foreach (var item in this.__items)
                {
                    // Items are tried in order, and the loop stops at the first match. A point is
                    // therefore recorded under at most one item even if several rules accept it.
                    // Items of other types are skipped.
                    if (item is _CustomItemizedValuePointLegendItem && (item as _CustomItemizedValuePointLegendItem).rule.conformity(pointView))
                    {
                        var key = (item as _CustomItemizedValuePointLegendItem)._dataPointKey();
                        var _d = this._dataPointKeysMap._get(key);
                        // A key's list is created when the first point is matched to that key.
                        if (_d == null)
                        {
                            _d = new List<IPointView>();
                            this._dataPointKeysMap._set(key, _d);
                        }

                        _d.push(pointView);
                        break;
                    }
                }
            }

            if (this._adopter != null)
            {
                this._adopter._apply(plotAreaView, this);
            }
        }
    }
}
