/*
 * Builds a custom legend definition from an encoding option when the plot is cartesian but not a
 * text cartesian plot, and the option's legend type resolves to Custom. The option is read as a
 * color encoding, and its items are filtered against the built-in custom legend item rule
 * builders. The sort definition is built from the encoding's sort and field against the plot's
 * data schema. Any unmet condition returns null, and a shared instance is exposed as
 * _defaultPlugin.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CustomLegendEncodingDefinitionBuilder : _LegendEncodingDefinitionBuilder, IPlugin, IQueryInterface
    {
        public static readonly _CustomLegendEncodingDefinitionBuilder _defaultPlugin = new _CustomLegendEncodingDefinitionBuilder();

        public _CustomLegendEncodingDefinitionBuilder()
        {
            this.name = "";
            this.type = "";
            this.priority = 1;
        }

        public override ILegendDefinition _buildLegendDefinition(IPlotDefinition plotDefinition, IEncodingOption option, ILegendAdopter adopter, IEncodingsDefinitionContext context, IConfigPluginOption pluginOption)
        {
            if(plotDefinition is ICartesianPlotDefinition)
            {
                var cartesianPlotDefinition = plotDefinition as ICartesianPlotDefinition;
                if (plotDefinition is ITextCartesianPlotDefinition)
                {
                    return null;
                }
                var legendType = this._legendType(option);
                // A null legend type means the option resolved to no legend type, so no definition
                // is built.
                if(legendType != null)
                {
                    var legendTypeValue = legendType.Value;
                    if (legendTypeValue == LegendType.Custom)
                    {
                        var encoding = option as IColorEncodingOption;
                        if (encoding.items != null && encoding.items.Count > 0)
                        {
                            var items = encoding.items;
                            // Collects the rule types already accepted, so only the first item for
                            // each rule type survives the filter.
                            var rule_names = new List<string>();
                            // An item is dropped when its title or ruleType is null, when its
                            // ruleType repeats an earlier kept item, or when no built-in rule
                            // exists for that ruleType on this plot. Example: [A/r1, B/r1, C/null]
                            // keeps only A, if r1 has a rule.
                            items = ArrayExtension.filter(items, a =>
                            {
                                if (a.title == null || a.ruleType == null)
                                {
                                    return false;
                                }
                                if (ArrayExtension.indexOf(rule_names, a.ruleType) >= 0)
                                {
                                    return false;
                                }
                                // The rule lookup gets a new empty plugin option list and the
                                // plot's own plugin collection.
                                if (_BuildInCustomLegendItemRuleBuilderCollection._defaultBuildInCustomLegendItemRuleBuilders()._rule(cartesianPlotDefinition, a.ruleType, new List<IConfigPluginOption>(), cartesianPlotDefinition._pluginCollection) == null)
                                {
                                    return false;
                                }
                                rule_names.push(a.ruleType);
                                return true;
                            });

                            // If every item was filtered out, nothing is built and the method
                            // falls through to return null.
                            if (items.Count > 0)
                            {
                                var sortDefinition = _SortDefinitionBuilder._sortDefinitionBuilder._buildSortDefinition(encoding.sort, cartesianPlotDefinition._dataSchema, encoding.field, null);
                                // The legend data model is built by a _CustomLegendBuilder that
                                // wraps the adopter passed in.
                                return new _CustomLegendEncodingDefinition(cartesianPlotDefinition, legendTypeValue, items, option.label, sortDefinition, new _CustomLegendBuilder(adopter));
                            }
                        }
                    }
                }
            }
            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public override IQueryInterface queryInterface(string name)
        {
            if (name == "" || name == "")
            {
                return this;
            }
            return null;
        }
    }
}
