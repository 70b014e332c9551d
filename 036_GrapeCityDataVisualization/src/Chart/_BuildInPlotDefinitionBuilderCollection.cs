/*
 * Holds one shared collection of plot-definition builders and turns plot options into a plot
 * definition by asking the builders in turn. The shared instance is created lazily with an empty
 * list, and _plotDefinition stops at the first builder that returns a non-null definition.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInPlotDefinitionBuilderCollection : _BuildInObjectCollection<IPlotDefinitionBuilder>
    {
        public const string _pluginType = "Plot";
        static _BuildInPlotDefinitionBuilderCollection __buildInPlotDefinitionBuilders;

        /// <summary>
        /// On a static method, Synchronized locks the whole type, so concurrent first calls still
        /// create only one instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInPlotDefinitionBuilderCollection _buildInPlotDefinitionBuilders()
        {
            if (__buildInPlotDefinitionBuilders == null)
            {
                __buildInPlotDefinitionBuilders = new _BuildInPlotDefinitionBuilderCollection(new List<IPlotDefinitionBuilder>(), cz.j("", 57724));
            }

            return __buildInPlotDefinitionBuilders;
        }

        public _BuildInPlotDefinitionBuilderCollection(List<IPlotDefinitionBuilder> objects, string type) : base(objects, type)
        {
        }

        protected override IPlotDefinitionBuilder _convert(IPlugin plugin)
        {
            if (plugin is IPlotDefinitionBuilder)
            {
                return plugin as IPlotDefinitionBuilder;
            }

            return null;
        }

        public IPlotDefinition _plotDefinition(IPlotListLayoutDefinition layoutDefinition, GrapeCity.DataVisualization.Options.IPlotOption option, List<ICoordinateSystemDefinition> coordinateSystemDefinitions, List<GrapeCity.DataVisualization.Options.IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null)
        {
            // The order of the sequence from _objects decides which builder wins. If no builder
            // answers or the sequence is empty, the method returns null.
            foreach (var builderInfo in _objects(pluginOptions, pluginCollection))
            {
                var builder = builderInfo.item;

                // Each builder gets its own new context, but every context wraps the same
                // coordinate system list.
                var plotDefinition = builder._buildPlotDefinition(layoutDefinition, option, new _PlotDefinitionBuildContext(coordinateSystemDefinitions));

                if (plotDefinition != null)
                {
                    return plotDefinition;
                }
            }

            return null;
        }
    }
}
