/*
 * Keeps one shared collection of trendline expression text style policy builders under the plugin
 * type below and chooses the policy to use. Builders are visited in the order _objects yields them
 * for the given plugin options, and the first one returning a non-null policy wins. If none does,
 * including when the collection is empty, the shared default policy is used.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInTrendlineExpressionTextStylePolicyBuilderCollection : _BuildInObjectCollection<ITrendlineExpressionTextStylePolicyBuilder>
    {
        private static _BuildInTrendlineExpressionTextStylePolicyBuilderCollection _instance;

        public const string _pluginType = "TrendlineExpressionTextStylePolicyBuilder";

        /// <summary>
        /// The method is synchronized, so concurrent first calls create a single instance. That
        /// instance starts with an empty builder list.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInTrendlineExpressionTextStylePolicyBuilderCollection _defaultBuildInTrendlineExpressionTextStylePolicyBuilders()
        {
            if (_instance == null)
            {
                _instance = new _BuildInTrendlineExpressionTextStylePolicyBuilderCollection(new List<ITrendlineExpressionTextStylePolicyBuilder>(), _pluginType);
            }
            return _instance;
        }

        public _BuildInTrendlineExpressionTextStylePolicyBuilderCollection(List<ITrendlineExpressionTextStylePolicyBuilder> objects, string type) : base(objects, type) { }

        protected override ITrendlineExpressionTextStylePolicyBuilder _convert(IPlugin plugin)
        {
            // A plugin that does not implement the builder interface converts to null.
            if (plugin is ITrendlineExpressionTextStylePolicyBuilder)
            {
                return plugin as ITrendlineExpressionTextStylePolicyBuilder;
            }
            return null;
        }

        public ITrendlineExpressionTextStylePolicy _trendlineExpressionTextStylePolicy(List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection)
        {
            foreach (var item in _objects(pluginOptions, pluginCollection))
            {
                var builder = item.item;
                var policy = builder._buildTrendlineExpressionTextStylePolicy();
                if (policy != null)
                {
                    return policy;
                }
            }

            // This fallback is also reached when no builder matches the options.
            return DefaultTrendlineExpressionTextStylePolicy._defaultTrendlineExpressionTextStylePolicy;
        }
    }
}
