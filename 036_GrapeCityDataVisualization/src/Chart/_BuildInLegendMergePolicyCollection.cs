/*
 * Keeps a collection of plugin builders for legend merge policies and turns the builders selected
 * by the options into policy objects for a list of legends. A shared default instance is created
 * lazily under a lock. _convert filters plugins down to the builder interface, and
 * _legendMergePolicies runs each selected builder on the legends.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInLegendMergePolicyCollection : _BuildInObjectCollection<ILegendMergePolicyBuilder>
    {
        private static _BuildInLegendMergePolicyCollection _defaults;

        public const string _pluginType = "LegendMergePolicy";

        /// <summary>
        /// Synchronized makes the null check and the creation one step, so concurrent first callers
        /// all receive the same instance, which starts with an empty builder list.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInLegendMergePolicyCollection _defaultBuildInLegendMergePolicies()
        {
            if (_defaults == null)
            {
                _defaults = new _BuildInLegendMergePolicyCollection(new List<ILegendMergePolicyBuilder>(), "");
            }
            return _defaults;
        }

        public _BuildInLegendMergePolicyCollection(List<ILegendMergePolicyBuilder> objects, string type)
            : base(objects, type)
        {
        }

        protected override ILegendMergePolicyBuilder _convert(IPlugin plugin)
        {
            // Plugins of any other kind map to null.
            return plugin is ILegendMergePolicyBuilder ? plugin as ILegendMergePolicyBuilder : null;
        }

        public List<ILegendMergePolicy> _legendMergePolicies(List<ILegendDataModel> legends, List<IConfigPluginOption> options, PluginCollection pluginCollection = null)
        {
            List<ILegendMergePolicy> formats = new List<ILegendMergePolicy>();
            foreach (var item in this._objects(options, pluginCollection))
            {
                // Every selected builder sees the full legend list; null results are left out, so
                // the returned list can be shorter than the number of builders, or empty.
                var format = item.item._buildLegendMergePolicy(legends);
                if (format != null)
                {
                    formats.push(format);
                }
            }
            return formats;
        }
    }
}
