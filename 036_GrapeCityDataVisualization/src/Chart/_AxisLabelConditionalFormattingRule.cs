/*
 * Conditional formatting rule specialised to axis label views. For each rule action it resolves
 * the element to act on, and it supplies the action object that writes values onto that label.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AxisLabelConditionalFormattingRule : _ConditionalFormattingRule<IAxisLabelView>
    {
        public _AxisLabelConditionalFormattingRule(IRuleOption option, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null)
            : base(option, pluginOptions, pluginCollection)
        {
        }

        /// <summary>
        /// Only the target-element literal tested here resolves, to the label currently being
        /// evaluated (_current()). Every other targetElement value yields null.
        /// </summary>
        protected override IAxisLabelView _findActionTarget(IRuleActionOption option)
        {
            if (option.targetElement == "")
            {
                return _current();
            }

            return null;
        }

        protected override ITargetElementAction<IAxisLabelView> _createTargetElementAction(IRuleActionOption option, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollction)
        {
            return new _AxisLabelTargetElementAction(option, pluginOptions, pluginCollction);
        }
    }
}
