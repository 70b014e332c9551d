/*
 * Holds the shared collection of builders for legend item sort-value policies, which starts with
 * no built-in entries. It asks each candidate in turn for a policy. Candidates come from the base
 * class's _objects, which is driven by the plugin options and plugin collection. Plugins are
 * accepted only when they implement the builder interface.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Chart;

using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    #region _BuildInLegendItemSortValueBuilderCollection

    public class _BuildInLegendItemSortValueBuilderCollection : _BuildInObjectCollection<ILegendItemSortValuePolicyBuilder>
    {
        /// <summary>
        /// Created lazily by _default; the Synchronized attribute locks that method, so concurrent
        /// first calls create only one instance.
        /// </summary>
        private static _BuildInLegendItemSortValueBuilderCollection _singleton;

        public const string _pluginType = "LegendItemSortValue";

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInLegendItemSortValueBuilderCollection _default()
        {
            if (_BuildInLegendItemSortValueBuilderCollection._singleton == null)
            {
                _BuildInLegendItemSortValueBuilderCollection._singleton = new _BuildInLegendItemSortValueBuilderCollection(
                    new List<ILegendItemSortValuePolicyBuilder>(),
                    _BuildInLegendItemSortValueBuilderCollection._pluginType
                );
            }
            return _BuildInLegendItemSortValueBuilderCollection._singleton;
        }

        public _BuildInLegendItemSortValueBuilderCollection(List<ILegendItemSortValuePolicyBuilder> objects, string type)
            : base(objects, type)
        {
        }

        /// <summary>
        /// Filters plugins for the base class; a plugin that does not implement the builder
        /// interface yields null.
        /// </summary>
        protected override ILegendItemSortValuePolicyBuilder _convert(IPlugin plugin)
        {
            if (plugin is ILegendItemSortValuePolicyBuilder)
            {
                return (ILegendItemSortValuePolicyBuilder)plugin;
            }
            return null;
        }

        /// <summary>
        /// Returns the first non-null policy, in the order _objects yields builders, or null when
        /// no builder produces one or there are no candidates.
        /// </summary>
        public ILegendItemSortValuePolicy _buildLegendItemSortValuePolicy(List<IConfigPluginOption> pluginOptions,PluginCollection pluginCollection)
        {
            foreach (_BuildInObjectInfo<ILegendItemSortValuePolicyBuilder> builder in this._objects(pluginOptions,pluginCollection))
            {
                ILegendItemSortValuePolicy result = builder.item._buildSortValuePolicy();
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
    }

    #endregion
}
