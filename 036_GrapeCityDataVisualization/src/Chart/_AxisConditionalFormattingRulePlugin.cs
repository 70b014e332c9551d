/*
 * Plugs axis-label conditional formatting into the chart's plugin system. A caller hands
 * buildConditionalFormattingRule a rule option. Only when that option is non-null and its type
 * equals the literal tested here does it get back an _AxisLabelConditionalFormattingRule carrying
 * the option, plugin options and collection. Any other option gets null, so a caller can offer the
 * same option to several builders in turn.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AxisConditionalFormattingRulePlugin : IConditionalFormattingRuleBuilder, IPlugin
    {
        public _AxisConditionalFormattingRulePlugin()
        {
            name = "";
            priority = 1;
            type = "";
        }

        /// <summary>
        /// Shared instance whose name, type and priority cannot change after construction, because
        /// the setters are private.
        /// </summary>
        public static readonly _AxisConditionalFormattingRulePlugin _defaultPlugin = new _AxisConditionalFormattingRulePlugin();

        public IConditionalFormattingRule buildConditionalFormattingRule(IRuleOption option, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection)
        {
            if (option != null && option.type == "")
            {
                return new _AxisLabelConditionalFormattingRule(option, pluginOptions, pluginCollection);
            }

            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "" || name == "")
                return this;

            return null;
        }
    }
}
