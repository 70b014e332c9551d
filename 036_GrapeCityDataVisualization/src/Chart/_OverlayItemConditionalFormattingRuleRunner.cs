/*
 * Applies conditional formatting to one overlay item view. _apply reads the rules from the item's
 * overlay option, builds a rule object for each with the default built-in rule builders and the
 * overlay definition's plugin collection, then passes to the item view only the rules whose option
 * type is "priorityFormating", in list order.
 */
namespace GrapeCity.DataVisualization.Chart
{

    using System.Collections.Generic;
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;

    public class _OverlayItemConditionalFormattingRuleRunner
    {
        public void _apply(IOverlayItemView itemView)
        {
            // A null item view does nothing.
            if (itemView != null)
            {
                this._applyOverlayItemViewConditionFormattingRules(itemView, this._createOverlayItemConditionalFormattingRules(itemView, (itemView._getOverlayView()._getDefinition()._getOption() as IOverlayOption).rules));
            }
        }

        protected void _applyOverlayItemViewConditionFormattingRules(IOverlayItemView itemView, List<IConditionalFormattingRule> ItemViewRules)
        {
            foreach (var RuleItem in ItemViewRules)
            {
                // Rules of any other type were still built but are skipped here.
                if (RuleItem._option.type != "priorityFormating")
                {
                    continue;
                }

                itemView._applyConditionFormattingRule(RuleItem);
            }
        }

        protected List<IConditionalFormattingRule> _createOverlayItemConditionalFormattingRules(IOverlayItemView itemView, List<IRuleOption> rulesOption)
        {
            var rules = new List<IConditionalFormattingRule>();
            rulesOption.forEach(ruleOption =>
            {
                // Null rule options, and options for which the builders return no rule, are
                // dropped, so the result can be shorter than the option list; each rule gets a
                // fresh empty plugin list.
                if (ruleOption != null)
                {
                    var plugins = new List<IConfigPluginOption>();
                    var pluginCollection = itemView._getOverlayView()._getDefinition()._pluginCollection;
                    var ruleItem = _BuildInConditionalFormattingRuleBuilderCollection._defaultBuildInConditionalFormattingRuleBuilders()._conditionalFormattingRule(ruleOption, plugins, pluginCollection);
                    if (ruleItem != null)
                    {
                        rules.push(ruleItem);
                    }
                }
            });

            return rules;
        }
    }
}
