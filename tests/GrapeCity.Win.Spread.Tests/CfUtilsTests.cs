using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 046's rule kind tests read the rule type 154's rules set.
    public class CfUtilsTests
    {
        [Fact]
        public void RuleKindFollowsTheRuleType()
        {
            CfRule databar = new DatabarCfRule();
            CfRule iconSet = new IconSetCfRule(IconSetType.ThreeTrafficLights1);

            Assert.True(CfUtils.IsDataBarTypeRule(databar));
            Assert.False(CfUtils.IsIconSetTypeRule(databar));
            Assert.True(CfUtils.IsIconSetTypeRule(iconSet));
            Assert.False(CfUtils.IsColorScaleTypeRule(iconSet));
        }
    }
}
