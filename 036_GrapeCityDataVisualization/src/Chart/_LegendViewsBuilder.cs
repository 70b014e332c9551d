/*
 * Turns a plot area's plot definitions into legend views in four passes. It builds legend models
 * for each distinct plot definition, runs each built-in merge policy over the whole list,
 * initializes each resulting model, and then asks the built-in view builder collection for a view
 * per model. One option pick policy, made from the plot area's legend options, is shared by model
 * building and merging.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using GT = GrapeCity;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LegendViewsBuilder {

        private readonly ILegendViewBuilder _legendViewBuilder;

        /// <summary>
        /// A null builder is replaced with _DefaultLegendViewBuilder, so the field is never null.
        /// </summary>
        public _LegendViewsBuilder(ILegendViewBuilder legendViewBuilder = null) {
            this._legendViewBuilder = legendViewBuilder != null ? legendViewBuilder : new _DefaultLegendViewBuilder();
        }

        public List<ILegendView> build(IPlotAreaView plotAreaView) {
            ICombinedLegendDataModel combinedLegend = null;
            List<ILegendDataModel> legends = new List<ILegendDataModel>();
            _LegendOptionPickPolicy legendOptionPickPolicy = new _LegendOptionPickPolicy(plotAreaView._getDefinition()._plotAreaOption.legends);
            // Each distinct definition is visited once, in the order in which its first plot view
            // appears.
            foreach (IPlotDefinition plotDefinition in this._calculateLegendInfo(plotAreaView)) {
                List<ILegendDataModel> legend = new _LegendModelBuilder(plotDefinition)._build(legendOptionPickPolicy);
                if (legend != null) {
                    // Models for all definitions are appended into one flat list; a definition
                    // whose builder returns null adds nothing.
                    legends.push(legend.toArray());
                }
            }
            // Policies run one after another, each receiving the list returned by the previous
            // one, so policy order can affect the result; the policy set is chosen with an empty
            // plugin list and null.
            foreach (ILegendMergePolicy mergePolicy in _BuildInLegendMergePolicyCollection._defaultBuildInLegendMergePolicies()._legendMergePolicies(legends, new List<IConfigPluginOption>(), null)) {
                legends = mergePolicy._merge(legends, legendOptionPickPolicy);
            }
            List<IConfigPluginOption> plugins = plotAreaView._getDefinition()._plotAreaOption.plugins;
            PluginCollection pluginCollection = plotAreaView._getDefinition()._pluginCollection;
            foreach (var legendModel in legends) {
                // for compatible with a certain version, combined legend does not need to do LegendInitializer
                if (!(legendModel is ICombinedLegendDataModel)) {
                    ILegendInitializer legendInitializer = _BuildInLegendInitializerBuilderCollection._buildInLegnedInitializerBuilders()._legendInitializer(plotAreaView, legendModel, plugins, pluginCollection);
                    if (legendInitializer != null) {
                        legendInitializer._init();
                    }
                    // Non-combined models are finished here and never reach _initCombinedLegend.
                    continue;
                }
                // A combined model gets no initializer of its own; its sub-legends are initialized
                // instead.
                combinedLegend = legendModel as ICombinedLegendDataModel;
                this._initCombinedLegend(plotAreaView, combinedLegend);
            }
            List<ILegendView> views = new List<ILegendView>();
            foreach (var legendModel in legends) {
                ILegendView legendView = _BuildInLegendViewBuilderCollection._defaultBuildInLegendViewBuilders()._legendView(plotAreaView, legendModel, this._legendViewBuilder, plugins, pluginCollection);
                // Models for which no builder yields a view are dropped.
                if (legendView != null) {
                    views.push(legendView);
                }
            }
            return views.filter((view) => view != null);
        }

        // for compatible with a certain version, combined legend need to do LegendInitializer of the subordinate legend 
        private void _initCombinedLegend(IPlotAreaView plotAreaView, ICombinedLegendDataModel combinedLegend) {
            List<IConfigPluginOption> plugins = plotAreaView._getDefinition()._plotAreaOption.plugins;
            PluginCollection pluginCollection = plotAreaView._getDefinition()._pluginCollection;
            foreach (var subLegendModel in combinedLegend._legends) {
                // Sub-legends use the same initializer lookup as top-level legends.
                ILegendInitializer subLegendInitializer = _BuildInLegendInitializerBuilderCollection._buildInLegnedInitializerBuilders()._legendInitializer(plotAreaView, subLegendModel, plugins, pluginCollection);
                if (subLegendInitializer != null) {
                    subLegendInitializer._init();
                }
            }
            // for compatible with a certain version
            if (combinedLegend is IItemizedLegendDataModel) {
                // When the combined legend is itself itemized, it receives all items of each
                // itemized sub-legend, appended after its existing items; this runs after every
                // sub-legend initializer has run.
                IItemizedLegendDataModel saveTotalLegend = combinedLegend as IItemizedLegendDataModel;
                foreach (var legendModel in combinedLegend._legends) {
                    // legends used in shape legend
                    if (legendModel is IItemizedLegendDataModel) {
                        IItemizedLegendDataModel saveShapeLegend = legendModel as IItemizedLegendDataModel;
                        saveTotalLegend._items().push(saveShapeLegend._items().toArray());
                    }
                    
                }
            }
        }

        // Get the distinct plot definitions of all the plot views.
        private List<IPlotDefinition> _calculateLegendInfo(IPlotAreaView plotAreaView) {
            List<IPlotDefinition> resultPlotDefinitions = new List<IPlotDefinition>();
            foreach (var plotView in plotAreaView._getPlotViews()) {
                IPlotDefinition plotDefinition = plotView._getDefinition();
                // Definitions already collected are skipped, so plot views sharing a definition
                // produce a single set of legend models.
                if (resultPlotDefinitions.indexOf(plotDefinition) == -1) {
                    resultPlotDefinitions.push(plotDefinition);
                }
            }
            return resultPlotDefinitions;
        }

    }
}
