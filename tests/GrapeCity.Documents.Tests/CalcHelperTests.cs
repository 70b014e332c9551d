using System;
using GrapeCity.CalcEngine;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class CalcHelperTests
    {
        private static readonly double[] OneToEight = { 8, 3, 1, 6, 2, 7, 5, 4 };

        [Fact]
        public void QuartilesInclusiveAndExclusive()
        {
            Assert.Equal(2.75, CalcHelper.Percentile(OneToEight, 0.25, false), 10);
            Assert.Equal(2.25, CalcHelper.Percentile(OneToEight, 0.25, true), 10);
            Assert.Equal(4.5, CalcHelper.Median(OneToEight), 10);
            // The exclusive rank k(n+1)-1 falls before the first value.
            Assert.True(double.IsNaN(CalcHelper.Percentile(new double[] { 1, 2 }, 0.25, true)));
        }

        [Fact]
        public void ObjectToNumberByDateSystem()
        {
            var date = new DateTime(2020, 1, 1);
            Assert.True(date.TryConvertToNumber(false, true, out double serial));
            Assert.Equal(43831, serial);
            Assert.True(date.TryConvertToNumber(true, true, out serial));
            Assert.Equal(43831 - 1462, serial);
            Assert.True(CalcHelper.TryConvertToNumber((object)12, out serial));
            Assert.Equal(12, serial);
            Assert.False(CalcHelper.TryConvertToNumber("12", out _));
        }

        [Fact]
        public void NamesAndReferences()
        {
            Assert.Equal(NameErrorCodes.NoError, FormulaEngine.IsValidName("Sales", null, true));
            Assert.NotEqual(NameErrorCodes.NoError, FormulaEngine.IsValidName("B2", null, true));
            Assert.False(FormulaEngine.IsValidDefinedName("R1C1", null, false));
            Assert.True(CellValue.BooleanStringToValue("1"));
            Assert.False(CellValue.BooleanStringToValue("0"));
        }

        [Fact]
        public void ChartLiteralsAndLocalBooleans()
        {
            var literal = new ArrayConstants(1, 3, new[] { new CellValue(1.5), new CellValue("a"), new CellValue(true) });
            var values = literal.ToDoubleArray();
            Assert.Equal(1.5, values[0]);
            Assert.True(double.IsNaN(values[1]) && double.IsNaN(values[2]));
            _ICalcEngineLanguagePackage package = GrapeCity.Spreadsheet.Localization.LanguagePackage.English;
            Assert.True(package.TryGetBoolean("false", out bool flag));
            Assert.False(flag);
            Assert.False(package.TryGetBoolean("yes", out _));
        }
    }
}
