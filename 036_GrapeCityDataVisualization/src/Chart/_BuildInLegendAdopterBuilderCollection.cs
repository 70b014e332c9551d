/*
 * Keeps one lazily created, shared collection of legend-adopter builders taken from plugins. It
 * uses them to pick a legend adopter for a plot definition. Plugins become builders by a type
 * check. _legendAdopters asks each object returned by the base _objects call, for the given
 * options and plugin collection, in turn, and returns the first non-null adopter, or null if none
 * gives one.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInLegendAdopterBuilderCollection : _BuildInObjectCollection<ILegendAdopterBuilder>
    {
        static _BuildInLegendAdopterBuilderCollection _default;

        public const string _pluginType = "LegendAdopter";
        /// <summary>
        /// Synchronized so that concurrent first calls create one shared instance; every later call
        /// returns that same object.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInLegendAdopterBuilderCollection _defaultBuilders()
        {
            if (_default == null)
            {
                _default = new _BuildInLegendAdopterBuilderCollection(new List<ILegendAdopterBuilder>(), _BuildInLegendAdopterBuilderCollection._pluginType);
            }
            return _default;
        }

        public _BuildInLegendAdopterBuilderCollection(List<ILegendAdopterBuilder> objects, string type) :
            base(objects, type)
        {

        }

        /// <summary>
        /// Plugins that do not implement ILegendAdopterBuilder give null.
        /// </summary>
        protected override ILegendAdopterBuilder _convert(IPlugin plugin)
        {
            if (plugin is ILegendAdopterBuilder)
            {
                return plugin as ILegendAdopterBuilder;
            }

            return null;
        }

        public ILegendAdopter _legendAdopters(IPlotDefinition plotDefinition, List<IConfigPluginOption> options, PluginCollection pluginCollection)
        {
            var objects = this._objects(options, pluginCollection);
            // The first builder that returns an adopter wins, and the builders after it are not
            // asked.
            foreach (var obj in objects)
            {
                var result = obj.item._buildLegendAdopter(plotDefinition);
                if (result != null)
                    return result;
            }

            return null;
        }
    }
}
