/*
 * Exposes a color scale conditional format through IColorScale and holds a criteria collection
 * sized for two or three stops. FromJson replaces the rule at its place in the rule set and
 * rebuilds the criteria, while ToJson serializes the current rule with the sheet's context.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal class ColorScaleFormatCondition : FormatConditionBase, IColorScale
    {
        private ColorScaleCriteriaCollection _colors;

        public ColorScaleFormatCondition(ConditionalFormatRule2 rule, CellRange range, FormatConditionCollection owner, ColorScaleType type) :
            base(rule, range, owner)
        {
            // Any type other than TwoColorScale gets three criteria.
            _colors = new ColorScaleCriteriaCollection(type == ColorScaleType.TwoColorScale ? 2 : 3, this);
        }

        public IColorScaleCriteria ColorScaleCriteria
        {
            get
            {
                return _colors;
            }
        }

        public void FromJson(string Json)
        {
            ConditionalFormatRule2 rc = new ConditionalFormatSerializer().ReadRule(Sheet.Core as Worksheet3, Json);
            if (rc.Type != ConditionalRuleType.ColorScale)
                throw new System.InvalidOperationException(string.Format(ResourceStrings.ExceptionWrongTypeCFFromJson, FormatConditionType.ColorScale));

            // The parsed rule replaces the old one at the same position and is applied to this
            // condition's ranges, not to any range in the JSON.
            int n = RuleSet.Rules.IndexOf(Rule);
            RuleSet.Rules.Remove(Rule);
            rc.AppliesTo = new RangeList((IEnumerable<CellRange4>)Range.CellRanges);
            RuleSet.Rules.Insert(n, rc);
            Rule = rc;
            // The criteria capture the old rule's thresholds when they are built, so they are
            // rebuilt here. A rule with exactly 2 colors gets 2 criteria, and any other count gets
            // 3.
            _colors = new ColorScaleCriteriaCollection(((ColorScaleRule)Rule).Colors.Count == 2 ? 2 : 3, this);
        }

        public string ToJson()
        {
            JsonStreamWriter2 writer = JsonWriterFactory.CreateString();
            ConditionalFormatSerializer.WriteRule(Sheet.Core as Worksheet3, Rule, writer);
            return writer.ToString();
        }
    } 
}
