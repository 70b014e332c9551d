/*
 * A conditional-formatting rule for chart points that gives a target only to actions whose
 * targetElement is "point", and that target is the point the base class holds as current. When the
 * current point exposes an "actionTarget" model proxy, actions are built as
 * _PointTargetElementAction; otherwise the base class builds them. _getValueFromPoint reads a
 * property path through the point's "modelProxy" and returns null when the point has none.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _PointConditionalFormattingRule : _ConditionalFormattingRule<IPointView>
	{
		public _PointConditionalFormattingRule(IRuleOption option, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null) : base(option, pluginOptions, pluginCollection)
		{
		}

		protected override IPointView _findActionTarget(IRuleActionOption option)
		{
			// Any other targetElement value gets a null target.
			if (option.targetElement == "point")
			{
				return this._current();
			}

			return null;
		}

		protected PropertyValueResult _getValueFromPoint(IPointView model, string path)
		{
			var proxy = model.queryInterface("modelProxy") as IModelProxy;
			if (proxy != null)
			{
				return proxy.get(path);
			}

			return null;
		}

		protected override ITargetElementAction<IPointView> _createTargetElementAction(IRuleActionOption option, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollction)
		{
			// A missing interface, or one that is not an IModelProxy, becomes null and leads to
			// the base action.
			var proxy = this._current().queryInterface("actionTarget") as IModelProxy;

			if (proxy != null)
			{
				return new _PointTargetElementAction(option, proxy, pluginOptions, pluginCollction);
			}
			else
			{
				return base._createTargetElementAction(option, pluginOptions, pluginCollction);
			}
		}
	}
}
