/*
 * Converts report chart rules into the data-visualization library's rule options. Each rule
 * becomes one rule on data points, and that rule carries one action whose property list is built
 * from the rule's property values. Colors and templates pass through as strings, while border
 * styles and widths go through StyleConverter and the twip-to-pixel factor, so both converters
 * must agree on units and dash patterns.
 */
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using BorderDrawingStyle = GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    internal static class RuleConverter
    {
        /// <summary>
        /// Both the rule type and its single action target use this value, so every produced rule
        /// applies to data points only.
        /// </summary>
        private const string defaultRuleTarget = "DataPoint";
        /// <summary>
        /// Twips per pixel at 96 DPI (1440 twips per inch divided by 96); dividing a twip count by
        /// it gives pixels, so 30 twips become 2.
        /// </summary>
        private const float TwipsPerPx = 15;

        /// <summary>
        /// Returns one option per input rule, in input order; an empty sequence gives an empty
        /// list.
        /// </summary>
        public static List<IRuleOption> GetRuleOptions(IEnumerable<IRule> rules)
        {
            var ruleOptions = new List<IRuleOption>();
            foreach (var rule in rules)
            {
                var ruleOption = new _RuleOption { condition = (string)rule.Condition, type = defaultRuleTarget, actions = new List<IRuleActionOption>() };
                var ruleAction = new _RuleActionOption { properties = new List<IRuleActionPropertyOption>(), targetElement = defaultRuleTarget };
                // Copied into the action's own list, which is typed as the interface list the
                // options expect.
                CreateRuleActionsProperties(rule).ForEach(x => ruleAction.properties.Add(x));

                ruleOption.actions.Add(ruleAction);
                ruleOptions.Add(ruleOption);
            }
            return ruleOptions;
        }

        /// <summary>
        /// Maps each property with a non-empty value to a named option path, keeping the rule's
        /// order; duplicates are all kept, and target kinds the switch does not list are dropped.
        /// </summary>
        private static List<_RuleActionPropertyOption> CreateRuleActionsProperties(IRule rule)
        {
            var list = new List<_RuleActionPropertyOption>();
            foreach (var prop in rule.Properties)
            {
                // Null values and values that print as an empty string are skipped, so an unset
                // property emits no option.
                if (prop.Value != null && !string.IsNullOrEmpty(prop.Value.ToString()))
                {
                    switch ((TargetProperty)prop.TargetProperty)
                    {
                        case TargetProperty.FillColor:
                            AddRuleProperty(list, "style.fill", prop.Value.ToString());
                            break;
                        case TargetProperty.SymbolFillColor:
                            AddRuleProperty(list, "style.symbolFill", prop.Value.ToString());
                            break;
                        case TargetProperty.DataLabel:
                            AddRuleProperty(list, "text.template", prop.Value.ToString());
                            break;
                        case TargetProperty.Tooltip:
                            AddRuleProperty(list, "tooltip.template", prop.Value.ToString());
                            break;
                        case TargetProperty.BorderColor:
                            AddRuleProperty(list, "style.stroke", prop.Value.ToString());
                            break;
                        case TargetProperty.BorderStyle:
                            // The name is parsed ignoring case, so "dashed" works as well as
                            // "Dashed"; Enum.Parse throws on a name that is not a
                            // BorderDrawingStyle member.
                            var borderStyle = (BorderDrawingStyle)System.Enum.Parse(typeof(BorderDrawingStyle), prop.Value.ToString(), true);
                            AddRuleProperty(list, "style.strokeDasharray", StyleConverter.GetDashArray(borderStyle));
                            break;
                        case TargetProperty.BorderWidth:
                            var borderWidth = new Length(prop.Value.ToString());
                            // The width string is parsed as a report Length and stored as a pixel
                            // number, not a string.
                            AddRuleProperty(list, "style.strokeWidth", borderWidth.ToTwips() / TwipsPerPx);
                            break;
                        case TargetProperty.SymbolBorderColor:
                            AddRuleProperty(list, "style.symbolStroke", prop.Value.ToString());
                            break;
                        case TargetProperty.SymbolBorderStyle:
                            var symbolBorderStyle = (BorderDrawingStyle)System.Enum.Parse(typeof(BorderDrawingStyle), prop.Value.ToString(), true);
                            AddRuleProperty(list, "style.symbolStrokeDasharray", StyleConverter.GetDashArray(symbolBorderStyle));
                            break;
                        case TargetProperty.SymbolBorderWidth:
                            var symbolBorderWidth = new Length(prop.Value.ToString());
                            AddRuleProperty(list, "style.symbolStrokeWidth", symbolBorderWidth.ToTwips() / TwipsPerPx);
                            break;
                        default:
                            break;
                    }
                }
            }
            return list;
        }

        private static void AddRuleProperty(List<_RuleActionPropertyOption> list, string key, object propertyValue)
        {
            list.Add(new _RuleActionPropertyOption { name = key, value = propertyValue });
        }
    }
}
