/*
 * Writes a rule action's property onto an axis label view. It looks up the binding for the
 * property name and lets that binding set the value.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AxisLabelTargetElementAction : _TargetElementAction<IAxisLabelView>
    {
        public _AxisLabelTargetElementAction(IRuleActionOption option, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollction)
            : base(option, pluginOptions, pluginCollction)
        {
        }

        protected override void _assign(IAxisLabelView target, string name, object value)
        {
            this._getBinding(name)._setValue(target, value);
        }
    }
}
