namespace GrapeCity.Spreadsheet.Win.ConditionalFormatting
{
    /// <summary>
    /// The grid's classic rule (cell value, text, dates, blanks, errors, duplicates ...), made by
    /// SpreadsheetFactoryBridge.CreateClassicRule; as SpreadColorCfRule, it keeps its colours as they are.
    /// </summary>
    class SpreadClassicRule : ClassicCfRule
    {
        public SpreadClassicRule(ClassicCfRuleType ruleType) : base(ruleType)
        {
        }

        internal virtual void UseArgbColors(CfRule referRule)
        {
        }
    }
}
