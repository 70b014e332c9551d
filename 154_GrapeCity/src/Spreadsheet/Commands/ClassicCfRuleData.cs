/*
 * Classic conditional-format rule that also carries a style format, which FormatConditionalCommand
 * copies onto the worksheet condition it adds.
 */
using GrapeCity.Spreadsheet.API;

namespace GrapeCity.Spreadsheet.Commands
{
    internal class ClassicCfRuleData : ClassicCfRule
    {
        internal StyleFormat _styleFormat;

        public ClassicCfRuleData(BaseFormatConditionType ruleType) : base(ruleType, true)
        {
        }
    }
}
