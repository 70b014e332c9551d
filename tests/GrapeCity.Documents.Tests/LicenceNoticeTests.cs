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
    }
}
