/*
 * Keeps one shared, lazily created collection of legend-item rule builders and resolves a legend
 * rule for a plot by asking the builders in turn. `_convert` keeps only plugins that are rule
 * builders. `_rule` walks `_objects(options, pluginCollection)` and returns the first rule a
 * builder produces.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInCustomLegendItemRuleBuilderCollection : _BuildInObjectCollection<ICustomLegendItemRuleBuilder>
    {
        /// <summary>
        /// On a static method, Synchronized locks on the type, so concurrent first callers cannot
        /// each create their own shared instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInCustomLegendItemRuleBuilderCollection _defaultBuildInCustomLegendItemRuleBuilders()
        {
            if (_defaultCollection == null)
            {
                _defaultCollection = new _BuildInCustomLegendItemRuleBuilderCollection(new List<ICustomLegendItemRuleBuilder>(), _pluginType);
            }
            return _defaultCollection;
        }
        private static _BuildInCustomLegendItemRuleBuilderCollection _defaultCollection;
        /// <summary>
        /// Plugin type name passed to the base class for the shared collection.
        /// </summary>
        public const string _pluginType = "LegendItemRule";
        public _BuildInCustomLegendItemRuleBuilderCollection(List<ICustomLegendItemRuleBuilder> objects, string type) : base(objects, type) { }

        protected override ICustomLegendItemRuleBuilder _convert(IPlugin plugin)
        {
            // A plugin that does not implement the builder interface yields null.
            if (plugin is ICustomLegendItemRuleBuilder)
            {
                return plugin as ICustomLegendItemRuleBuilder;
            }
            return null;
        }

        public ICustomLegendItemRule _rule(IPlotDefinition plotDefinition, string type, List<IConfigPluginOption> options, PluginCollection pluginCollection = null)
        {
            foreach (var item in _objects(options, pluginCollection))
            {
                var rule = item.item.buildRule(plotDefinition, type);
                // The first builder to return a non-null rule wins, so the order from `_objects`
                // decides which rule is used; null is returned when no builder matches.
                if (rule != null)
                {
                    return rule;
                }
            }
            return null;
        }
    }
}
