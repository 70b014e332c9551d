/*
 * Keeps one shared collection of plot area definition builders and uses it to pick a plot area
 * definition. Each builder yielded by _objects for the given plugin options and collection is
 * asked in turn, and the first non-null result wins. A plain _PlotAreaDefinition is the fallback.
 * _convert keeps only plugins that are plot area definition builders.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInPlotAreaDefinitionBuilderCollection: _BuildInObjectCollection<IPlotAreaDefinitionBuilder>
    {
        private static _BuildInPlotAreaDefinitionBuilderCollection _save;

        /// <summary>
        /// Synchronized runs the lazy creation under a lock, so concurrent first calls still create
        /// only one instance, which starts with an empty builder list.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInPlotAreaDefinitionBuilderCollection _buildInPlotAreaDefinitionBuilders()
        {
            if (_save == null)
            {
                _save = new _BuildInPlotAreaDefinitionBuilderCollection(new List<IPlotAreaDefinitionBuilder>(), _Constants.tdl);
            }

            return _save;
        }

        public const string _pluginType = "PlotArea";

        public _BuildInPlotAreaDefinitionBuilderCollection(List<IPlotAreaDefinitionBuilder> objects, string type) : base(objects, type)
        {
        }

        /// <summary>
        /// Returns null for plugins of any other kind.
        /// </summary>
        protected override IPlotAreaDefinitionBuilder _convert(IPlugin plugin)
        {
            if (plugin is IPlotAreaDefinitionBuilder)
            {
                return plugin as IPlotAreaDefinitionBuilder;
            }

            return null;
        }

        public IPlotAreaDefinition _plotAreaDefinition(IDvDefinition dvDefinition, Options.IPlotAreaOption plotAreaOption, List<Options.IPlotOption> plotOptions, List<Options.IConfigPluginOption> pluginOptions, PluginCollection pluginCollection)
        {
            foreach (var kv in _objects(pluginOptions, pluginCollection))
            {
                var definition = kv.item._buildPlotAreaDefinition(dvDefinition, plotAreaOption, plotOptions);
                if (definition != null)
                {
                    return definition;
                }
            }

            // Reached when _objects yields nothing or every builder returns null.
            return new _PlotAreaDefinition(dvDefinition, plotAreaOption, plotOptions);
        }
    }
}
