using System.Reflection;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.AutoFilter;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 046's filter data: the most common kind of value decides the filter's data type; text wins ties with numbers,
    // and dates must strictly outnumber the larger of the two.
    public class SpreadFilterUtilsTests
    {
        static FilterDataType TypeOf(int texts, int numbers, int dates)
        {
            // FilterData is internal to the engine's assembly: its field is read by reflection.
            object data = SpreadFilterUtils.CreateFilterData(false, texts, numbers, dates, false, null, null, null, null, null, null);
            return (FilterDataType)data.GetType().GetField("_filterDataType", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(data);
        }

        [Fact]
        public void MostCommonKindDecidesTheType()
        {
            Assert.Equal(FilterDataType.Numeric, TypeOf(3, 5, 5));
            Assert.Equal(FilterDataType.Date, TypeOf(3, 5, 6));
            Assert.Equal(FilterDataType.Text, TypeOf(4, 4, 1));
            Assert.Equal(FilterDataType.Date, TypeOf(4, 1, 5));
        }
    }
}
