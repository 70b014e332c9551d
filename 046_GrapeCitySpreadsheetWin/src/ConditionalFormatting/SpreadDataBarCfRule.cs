/*
 * Data bar counterpart of SpreadColorCfRule, with the same three-way SetValue routing. A data bar
 * is not a ColorScaleCfRule, so HoldValue keeps only indexes 0 and 1 for it.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;


namespace GrapeCity.Spreadsheet.Win.ConditionalFormatting
{
    class SpreadDataBarCfRule : DatabarCfRule
    {
        public SpreadDataBarCfRule(bool importing) : base(importing)
        {

        }

        public SpreadDataBarCfRule(DatabarCfRule referRule, ConditionalObjects<CfRule, GrapeCity.Spreadsheet.ConditionalFormatting, CfExecutedResult>.ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine) : base(referRule, targetConditionalObject,originEngine,targetEngine)
        {

        }

        /// <summary>
        /// When the value is held, index 2 or higher returns false and nothing is stored.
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

        internal virtual void UseArgbColors(CfRule referRule)
        {

        }
    }
}
