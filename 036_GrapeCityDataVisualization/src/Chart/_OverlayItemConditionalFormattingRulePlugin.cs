/*
 * Registers the "OverlayItem" rule type. The constructor fixes name and type to "OverlayItem" with
 * priority 1. buildConditionalFormattingRule returns an _OverlayItemConditionalFormattingRule only
 * for a non-null option of that type, and null otherwise. queryInterface returns the plugin itself
 * for "OverlayItem" or the other literal it tests, and null for any other name.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _OverlayItemConditionalFormattingRulePlugin : IConditionalFormattingRuleBuilder, IPlugin
    {
        public _OverlayItemConditionalFormattingRulePlugin()
        {
            name = "OverlayItem";
            priority = 1;
            type = "OverlayItem";
        }

        public static readonly _OverlayItemConditionalFormattingRulePlugin _defaultPlugin = new _OverlayItemConditionalFormattingRulePlugin();

        public IConditionalFormattingRule buildConditionalFormattingRule(IRuleOption option, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollction)
        {
            if (option != null && option.type == "OverlayItem")
            {
                return new _OverlayItemConditionalFormattingRule(option, pluginOptions, pluginCollction);
            }

            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "OverlayItem" || name == "")
                return this;

            return null;
        }
    }
}
