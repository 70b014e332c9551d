/*
 * Applies the property assignments of a conditional-formatting action to a chart point. _assign
 * ignores names that start with labelStyle., markerStyle., emptyPointStyle., symbol. or
 * markerSize. For any other name it finds the binding for that name and sets the value through it,
 * and it converts the value with _parseColorOptionValue only in the style-layer case.
 * _parseSymbolShape turns a symbol name into its definition's type through the plot's symbol
 * providers, and _parseSizeValue turns a value into a nullable double.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _PointTargetElementAction : _TargetElementAction<IPointView>
	{
		public _PointTargetElementAction(IRuleActionOption option, IModelProxy proxy, System.Collections.Generic.List<IConfigPluginOption> pluginOptions,
			PluginCollection pluginCollction) : base(option, pluginOptions, pluginCollction)
		{
		}

		protected override void _assign(IPointView target, string name, object value)
		{
			RegExp defaultRegex = new RegExp("^(labelStyle|markerStyle|emptyPointStyle|symbol|markerSize)\\.", "");
			RegExp styleRegex = new RegExp("\\.(layer|outerLineType|innerLineType|innerFormatter)", "");
			var modelRegex = new RegExp("Style\\.", "");
			var colorRegex = new RegExp("\\.color", "");

			// Names with these prefixes return before any binding lookup, so they are never
			// assigned here.
			if (defaultRegex.test(name)) return;

			var binding = this._getBinding(name);

			// The checks are ordered: names containing "Style." or ".color" are assigned raw
			// before styleRegex is tried, so "lineStyle.layer" is set without color parsing, while
			// "x.layer" goes through _parseColorOptionValue.
			if (modelRegex.test(name))
			{
				binding._setValue(target, value);
			}
			else if (colorRegex.test(name))
			{
				binding._setValue(target, value);
			}
			else if (styleRegex.test(name))
			{
				var colorOption = this._parseColorOptionValue(value);

				binding._setValue(target, colorOption);
			}
			else
			{
				binding._setValue(target, value);
			}
		}

		protected string _parseSymbolShape(IPointView target, object value)
		{
			// A value that is not a string, a target that is not a point, or a name with no
			// matching definition gives null.
			if (Functions.TypeOf(value) == "string")
			{
				var point = _PlotViewModelUtility._toPointView(target);
				if (point != null)
				{
					var symbolDefinition = SymbolDefinitionGetPolicy.defaultSymbolDefinitionGetPolicy()
						.getSymbolDefinitionWithName(point._getPlotView()._getDefinition()._getSymbolDefinitionProviderList(), value as string);
					if (symbolDefinition != null)
					{
						return symbolDefinition.type;
					}
				}
			}

			return null;
		}

		protected double? _parseSizeValue(object value)
		{
			// Null stays null so that a missing size differs from 0; other values go to
			// _Utility._parseDoubleNumber with 0 as its second argument.
			if (value == null)
			{
				return null;
			}

			return _Utility._parseDoubleNumber(value, 0);
		}
	}
}
