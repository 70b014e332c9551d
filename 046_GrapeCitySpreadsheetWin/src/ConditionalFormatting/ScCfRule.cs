/*
 * Spreadsheet-side subclasses of the engine's rule classes. SpreadCfRule lifts the value cap to
 * int.MaxValue and chooses its rule type from constructor flags. It also exposes the stylish flag
 * and the owning worksheet. SpreadColorCfRule adds a black pattern colour to solid fills that have
 * none. It also routes each incoming value one of three ways, depending on whether the rule is
 * attached, whether the value still holds an importing formula, and whether the owning
 * SpreadCfManager has suspended parsing.
 */
using GrapeCity.Core;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;

namespace GrapeCity.Spreadsheet.Win.ConditionalFormatting
{
    abstract class SpreadCfRule : CfRule
    {
        protected SpreadCfRule(bool stylish) : base(stylish)
        {
        }

        public SpreadCfRule(CfRule referRule, FormulaEngine originEngine, FormulaEngine targetEngine) : base(referRule, originEngine, targetEngine)
        {
        }

        public override int ValuesCount
        {
            get
            {
                return base.ValuesCount;
            }
            internal set
            {
                base.ValuesCount = value;
            }
        }

        /// <summary>
        /// int.MaxValue places no practical cap on the number of values a rule may hold.
        /// </summary>
        protected override int MaxValuesCount
        {
            get
            {
                return int.MaxValue;
            }
        }

        /// <summary>
        /// The data bar flag wins over icon set, and icon set wins over colour scale; with all
        /// three false, _ruleType keeps whatever the base constructor set.
        /// </summary>
        protected SpreadCfRule(bool stylish, bool isDataBar, bool isIconSet, bool isColorScale):base(stylish)
        {
            if (isDataBar)
            {
                _ruleType = BaseFormatConditionType.Databar;
            }
            else
            {
                if (isIconSet)
                {
                    _ruleType = BaseFormatConditionType.IconSet;
                }
                else if (isColorScale)
                {
                    _ruleType = BaseFormatConditionType.ColorScale;
                }
            }
        }

        internal override void SetStopIfTrue(bool stopIfTrue)
        {
            base.SetStopIfTrue(stopIfTrue);
        }

        internal bool Stylish
        {
            get
            {
                return _stylish;
            }
        }

        /// <summary>
        /// Reads through FormatConditions without a null check, so use it only on a rule for which
        /// IsAttachedWorksheet is true.
        /// </summary>
        internal new Worksheet Worksheet
        {
            get
            {
                return base.FormatConditions._worksheet;
            }
        }
    }

    class SpreadColorCfRule : ColorScaleCfRule
    {
        public SpreadColorCfRule(int colorLength = 2) : base(colorLength)
        {

        }

        public SpreadColorCfRule(ColorScaleCfRule referRule, ConditionalObjects<CfRule, GrapeCity.Spreadsheet.ConditionalFormatting, CfExecutedResult>.ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine) : base(referRule, targetConditionalObject,originEngine, targetEngine)
        {

        }

        internal virtual void UseArgbColors(CfRule referRule)
        {

        }

        /// <summary>
        /// After the base format is applied, a solid fill with an empty pattern colour gets black
        /// as its pattern colour and keeps its background colour.
        /// </summary>
        protected internal sealed override void ApplyFormat(ref MatchData matchData, ref StyleFormat result)
        {
            base.ApplyFormat(ref matchData, ref result);

            if (result.Fill.PatternType == PatternType.Solid)
            {
                if (result.Fill.PatternColor.IsEmpty())
                {
                    result.Fill = new Fill(PatternType.Solid, Color.FromKnownColor(System.Drawing.KnownColor.Black, 0d), result.Fill.BackgroundColor);
                }
            }
        }

        /// <summary>
        /// An attached rule with a non-temporary value is stored with SetValueDirect while the
        /// owner's SpreadCfManager has suspendParser set, and with base SetValue otherwise.
        /// Unattached rules, and values still carrying an importing formula, are kept in slots by
        /// HoldValue.
        /// </summary>
        public sealed override bool SetValue(int index, CfValue value)
        {
            if (this.IsAttachedWorksheet() && !value.isTempValue())
            {
                if (((SpreadCfManager)(object)this._conditionalObj._rangeItems).suspendParser)
                {
                    return base.SetValueDirect(index, value);
                }
                return base.SetValue(index, value);
            }
            return this.HoldValue(index, value);
        }

        internal override void CleanupDataAfterRemoved()
        {
            base.CleanupDataAfterRemoved();
        }
    }
}
