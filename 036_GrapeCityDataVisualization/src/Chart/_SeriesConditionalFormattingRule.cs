/*
 * A conditional-formatting rule for chart series. Only actions whose targetElement is "series" get
 * a target, which is the series the base class holds as current. Every action is built as
 * _SeriesTargetElementAction, with no fallback to the base class's action.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _SeriesConditionalFormattingRule : _ConditionalFormattingRule<ISeriesView>
	{
		public _SeriesConditionalFormattingRule(IRuleOption option, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null) : base(option, pluginOptions, pluginCollection)
		{
		}

		protected override ISeriesView _findActionTarget(IRuleActionOption option)
		{
			// Any other targetElement value gets a null target.
			if (option.targetElement == "series")
			{
				return this._current();
			}

			return null;
		}

		protected override ITargetElementAction<ISeriesView> _createTargetElementAction(IRuleActionOption option, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollction)
		{
			return new _SeriesTargetElementAction(option, pluginOptions, pluginCollction);
		}
	}
}
