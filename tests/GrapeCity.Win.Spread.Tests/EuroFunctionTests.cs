using GrapeCity.Spreadsheet.Win;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 046's EURO function: the euro rate of a former currency by the first three letters of its code.
    public class EuroFunctionTests
    {
        [Fact]
        public void RateByTheCodesFirstThreeLettersRoundedOrMinusOne()
        {
            Assert.Equal(1.96, EuroFunction.one_euro("DEM", 2));
            Assert.Equal(1.96, EuroFunction.one_euro("DEMX", 2));
            Assert.Equal(-1, EuroFunction.one_euro("XYZ", 2));
            Assert.Equal(-1, EuroFunction.one_euro("", 2));
        }
    }
}
