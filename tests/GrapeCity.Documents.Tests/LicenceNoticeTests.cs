using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Resources;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class LicenceNoticeTests
    {
        // Unlicensed, the spreadsheet library writes an evaluation notice (notice sheet, PDF
        // watermark) and refuses with licence messages; their placeholders get the market's texts.
        [Fact]
        public void UnlicensedNoticeNamesTheProductAndContact()
        {
            string notice = ResourceFormatter.Format(ResourceStrings.WatermarkNoLicense2);
            Assert.DoesNotContain("{", notice);
            Assert.Contains(Excel.Resources.MarketInfo.TempProductFullName, notice);
            Assert.Contains(Excel.Resources.MarketInfo.TempMail, notice);
        }

        // A key that the maker did not sign (here: an empty body) leaves the checker on the
        // evaluation path (status 0, notices on); a key without the product tag is refused outright.
        [Fact]
        public void UnsignedKeyLeavesTheEvaluationPath()
        {
            var checker = new LicenseChecker();
            Assert.ThrowsAny<System.Exception>(() => checker.SetLicense("no tag", null));
            checker.SetLicense("Sample#A0" + new SymbolCodec("Sample").Encode("{}"), null);
            Assert.Equal(0, checker.StatusCode);
            Assert.True(checker.IsUsable);
        }
    }
}
