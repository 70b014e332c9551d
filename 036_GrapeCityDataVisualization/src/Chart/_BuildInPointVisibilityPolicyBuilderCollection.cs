/*
 * Finds the point visibility policy for a plot view. A lazily created shared collection of
 * builders asks each builder yielded for the given plugin options to build a policy and keeps the
 * first non-null one.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    //is thread safe class
    public class _BuildInPointVisibilityPolicyBuilderCollection : _BuildInObjectCollection<IPointVisibilityPolicyBuilder>
    {
        static _BuildInPointVisibilityPolicyBuilderCollection _defaultBuildInPointVisibilityPolicyBuilder;

        public const string _pluginType = "PointVisibilityPolicy";
        /// <summary>
        /// Synchronized runs calls one at a time, so the null check and the creation cannot race
        /// and a single shared instance results.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static _BuildInPointVisibilityPolicyBuilderCollection _buildInPointVisibilityPolicyBuilders()
        {
            if (_defaultBuildInPointVisibilityPolicyBuilder == null)
            {
                _defaultBuildInPointVisibilityPolicyBuilder = new _BuildInPointVisibilityPolicyBuilderCollection(new List<IPointVisibilityPolicyBuilder>(), _pluginType);
            }
            return _defaultBuildInPointVisibilityPolicyBuilder;
        }

        public _BuildInPointVisibilityPolicyBuilderCollection(List<IPointVisibilityPolicyBuilder> objects, string type) : base(objects, type)
        {
        }

        /// <summary>
        /// Plugins that are not builders convert to null.
        /// </summary>
        protected override IPointVisibilityPolicyBuilder _convert(IPlugin plugin)
        {
            if (plugin is IPointVisibilityPolicyBuilder)
            {
                return plugin as IPointVisibilityPolicyBuilder;
            }
            return null;
        }

        public IPointVisibilityPolicy pointVisibilityPolicy(IPlotView plotView, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null)
        {
            // The first builder returning a non-null policy wins, and later builders are not
            // asked.
            foreach (var item in _objects(pluginOptions, pluginCollection))
            {
                var policy = item.item._buildPointVisibilityPolicy(plotView);
                if (policy != null)
                {
                    return policy;
                }
            }
            // Unlike the hover lookup there is no default. With no entries or only null results
            // the caller gets null and must handle it.
            return null;
        }
    }
}
