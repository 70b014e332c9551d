/*
 * Holds one lazily created default collection of the two built-in legend initializer builders and
 * picks the initializer for a legend data model. _legendInitializer asks each builder from the
 * base _objects listing, for the given plugin options and collection, and returns the first
 * non-null initializer.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInLegendInitializerBuilderCollection: _BuildInObjectCollection<ILegendInitializerBuilder>
    {
        static _BuildInLegendInitializerBuilderCollection _default;

        public const string _pluginType = "LegendInitializerBuilder";

        /// <summary>
        /// The synchronized static method guards the lazy creation, so the two builder instances
        /// are made once and shared by every later call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static _BuildInLegendInitializerBuilderCollection _buildInLegnedInitializerBuilders()
        {
            if (_default == null)
            {
                _default = new _BuildInLegendInitializerBuilderCollection(new List<ILegendInitializerBuilder>
                {
                    new _LegendInitializerBuilder(),
                    new _MergedLegendInitializerBuilder(),
                }, _pluginType);
            }
            return _default;
        }

        public _BuildInLegendInitializerBuilderCollection(List<ILegendInitializerBuilder> objects, string type) : base(objects, type)
        {
        }

        protected override ILegendInitializerBuilder _convert(IPlugin plugin)
        {
            if (plugin is ILegendInitializerBuilder)
            {
                return plugin as ILegendInitializerBuilder;
            }
            return null;
        }

        public ILegendInitializer _legendInitializer(IPlotAreaView plotAreaView, ILegendDataModel legend, List<GrapeCity.DataVisualization.Options.IConfigPluginOption> pluginOptions, PluginCollection pluginCollection)
        {
            foreach (var objectInfo in _objects(pluginOptions, pluginCollection))
            {
                // Unlike the definition builders, the per-entry option is not passed on: only the
                // plot area view and the legend reach the builder, and a null result falls through
                // to the next entry.
                ILegendInitializer legendInitializer = objectInfo.item._buildLegendInitializer(plotAreaView, legend);
                if (legendInitializer != null)
                {
                    return legendInitializer;
                }
            }

            return null;
        }
    }
}
