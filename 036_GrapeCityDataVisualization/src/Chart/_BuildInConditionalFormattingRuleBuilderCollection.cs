/*
 * Keeps one shared, lazily created collection of conditional-formatting rule builders for the
 * "ConditionalFormattingRule" plugin type and asks builders in turn to produce a rule. The default
 * instance starts with an empty built-in list, so any builders come from what the base class's
 * _objects yields for the given options and plugin collection. _convert is the hook that turns a
 * plugin into a builder, and _conditionalFormattingRule returns the first non-null rule.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _BuildInConditionalFormattingRuleBuilderCollection : _BuildInObjectCollection<IConditionalFormattingRuleBuilder>
	{
		private static _BuildInConditionalFormattingRuleBuilderCollection _defaultBuildInConditionalFormattingRuleBuilders_;

        public const string _pluginType = "ConditionalFormattingRule";

		/// <summary>
		/// Synchronized makes concurrent first calls create only one instance; every later call
		/// returns the cached one.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public static _BuildInConditionalFormattingRuleBuilderCollection _defaultBuildInConditionalFormattingRuleBuilders()
		{
			if (_defaultBuildInConditionalFormattingRuleBuilders_ == null)
			{
				_defaultBuildInConditionalFormattingRuleBuilders_ = new _BuildInConditionalFormattingRuleBuilderCollection(new List<IConditionalFormattingRuleBuilder>()
				{
				},_pluginType);
			}

			return _defaultBuildInConditionalFormattingRuleBuilders_;
		}

		public _BuildInConditionalFormattingRuleBuilderCollection(List<IConditionalFormattingRuleBuilder> objects, string type) : base(objects, type)
		{
		}

		protected override IConditionalFormattingRuleBuilder _convert(IPlugin plugin)
		{
			// A plugin that does not implement the builder interface becomes null through the 'as'
			// cast.
			return plugin as IConditionalFormattingRuleBuilder;
		}

		public IConditionalFormattingRule _conditionalFormattingRule(IRuleOption ruleOption, List<IConfigPluginOption> options, PluginCollection pluginCollection = null)
		{
			// The order of _objects decides precedence: the first builder that returns a rule
			// wins, and null comes back when none does or the sequence is empty.
			foreach (var item in this._objects(options, pluginCollection))
			{
				var rule = item.item.buildConditionalFormattingRule(ruleOption, options, pluginCollection);
				if (rule != null)
				{
					return rule;
				}
			}

			return null;
		}
	}
}
