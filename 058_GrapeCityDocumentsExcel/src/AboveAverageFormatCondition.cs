/*
 * Exposes an above-average or below-average conditional format rule through IAboveAverage by
 * reading and writing three fields of the underlying AboveAverageRule: Priority, PriorityIndex and
 * Bounds. The AboveBelow property packs those three fields into one enum value and unpacks it
 * again, while NumStdDev edits only Bounds, and every setter calls Refresh afterwards. Borders,
 * font and interior format objects are created on first use and cached until FromJson swaps in a
 * new rule. FromJson and ToJson round-trip the rule through ConditionalFormatSerializer in the
 * context of the owning worksheet.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal class AboveAverageFormatCondition : FormatConditionBase, IAboveAverage
    {
        private Borders _borders;
        private FontFormat _font;
        private InteriorFormat _interior;

        public AboveAverageFormatCondition(ConditionalFormatRule2 rule, CellRange range, FormatConditionCollection owner) :
            base(rule, range, owner)
        {

        }

        public AboveBelow AboveBelow
        {
            get
            {
                // Priority picks above (true) or below (false), and PriorityIndex picks whether
                // values equal to the average also match.
                bool b1 = ((AboveAverageRule)Rule).Priority;
                bool b2 = ((AboveAverageRule)Rule).PriorityIndex;

                // A Bounds of 0 means average mode, and any non-zero Bounds means
                // standard-deviation mode, where PriorityIndex is not read. For example, Priority
                // true, PriorityIndex false and Bounds 2 read back as AboveStdDev.
                if (((AboveAverageRule)Rule).Bounds == 0)
                {
                    if (b1)
                    {
                        return b2 ? AboveBelow.EqualAboveAverage : AboveBelow.AboveAverage;
                    }
                    return b2 ? AboveBelow.EqualBelowAverage : AboveBelow.BelowAverage;
                }
                if (b1)
                    return AboveBelow.AboveStdDev;
                return AboveBelow.BelowStdDev;
            }
            set
            {
                // A value that matches no case leaves the rule unchanged but still calls Refresh.
                switch (value)
                {
                    case AboveBelow.AboveAverage:
                        ((AboveAverageRule)Rule).Priority = true;
                        ((AboveAverageRule)Rule).PriorityIndex = false;
                        ((AboveAverageRule)Rule).Bounds = 0; break;
                    case AboveBelow.BelowAverage:
                        ((AboveAverageRule)Rule).Priority = false;
                        ((AboveAverageRule)Rule).PriorityIndex = false;
                        ((AboveAverageRule)Rule).Bounds = 0; break;
                    case AboveBelow.EqualAboveAverage:
                        ((AboveAverageRule)Rule).Priority = true;
                        ((AboveAverageRule)Rule).PriorityIndex = true;
                        ((AboveAverageRule)Rule).Bounds = 0; break;
                    case AboveBelow.EqualBelowAverage:
                        ((AboveAverageRule)Rule).Priority = false;
                        ((AboveAverageRule)Rule).PriorityIndex = true;
                        ((AboveAverageRule)Rule).Bounds = 0; break;
                    // Choosing either standard-deviation mode resets Bounds to 1, so a NumStdDev
                    // set earlier is lost; set NumStdDev after AboveBelow.
                    case AboveBelow.AboveStdDev:
                        ((AboveAverageRule)Rule).Priority = true;
                        ((AboveAverageRule)Rule).PriorityIndex = false;
                        ((AboveAverageRule)Rule).Bounds = 1; break;
                    case AboveBelow.BelowStdDev:
                        ((AboveAverageRule)Rule).Priority = false;
                        ((AboveAverageRule)Rule).PriorityIndex = false;
                        ((AboveAverageRule)Rule).Bounds = 1; break;
                }
                Refresh();
            }
        }
        public IBorders Borders
        {
            get
            {
                if (_borders == null)
                    _borders = new Borders(this, null);
                return _borders;
            }
        }
        public IFont Font
        {
            get
            {
                if (_font == null)
                    _font = new FontFormat(this, Sheet.Book);
                return _font;
            }
        }
        public IInterior Interior
        {
            get
            {
                if (_interior == null)
                    _interior = new InteriorFormat((IPivotCellSource)this);
                return _interior;
            }
        }

        public int NumStdDev
        {
            get
            {
                // This reads 0 while the rule is in average mode.
                return ((AboveAverageRule)Rule).Bounds;
            }
            set
            {
                // Only 1, 2 or 3 are accepted. Setting a value also moves an average-mode rule
                // into standard-deviation mode and keeps its current Priority.
                if (value <= 0 || value > 3)
                    throw new System.ArgumentOutOfRangeException();
                ((AboveAverageRule)Rule).Bounds = value;
                Refresh();
            }
        }

        public void FromJson(string Json)
        {
            ConditionalFormatRule2 rc = new ConditionalFormatSerializer().ReadRule(Sheet.Core as Worksheet3, Json);

            // The JSON must describe an above-average rule; otherwise this throws before the rule
            // set is touched.
            if (rc.Type != ConditionalRuleType.AboveAverage)
                throw new System.InvalidOperationException(String.Format(ResourceStrings.ExceptionWrongTypeCFFromJson, FormatConditionType.AboveAverageCondition));

            // The new rule takes the old rule's position in RuleSet.Rules. Its AppliesTo is
            // replaced with this condition's own ranges, so any range stored in the JSON is
            // discarded.
            int n = RuleSet.Rules.IndexOf(Rule);
            RuleSet.Rules.Remove(Rule);
            rc.AppliesTo = new RangeList((IEnumerable<CellRange4>)Range.CellRanges);
            RuleSet.Rules.Insert(n, rc);
            Rule = rc as AboveAverageRule;

            // The cached format objects were built for the old rule, and clearing them makes the
            // next access build fresh ones for the new rule.
            _borders = null;
            _font = null;
            _interior = null;
        }
        public string ToJson()
        {
            JsonStreamWriter2 writer = JsonWriterFactory.CreateString();
            ConditionalFormatSerializer.WriteRule(Sheet.Core as Worksheet3, Rule, writer);
            return writer.ToString();
        }
    }

}
