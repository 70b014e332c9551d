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
        public void SeveralFormulasAsOneRowArrayValue()
        {
            var value = new CellValue(new[] { "A1+1", "SUM(B1:B2)" });
            Assert.Equal(GrapeCity.CalcEngine.ValueType.ValuesArray, value.Type);
            var array = (ArrayConstants)value.GetValue();
            Assert.Equal(1, array._rowCount);
            Assert.Equal(2, array._columnCount);
            Assert.Equal("SUM(B1:B2)", array._items[1].Text);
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

        [Fact]
        public void StreamsOrderByContentAndKeepPositions()
        {
            var a = new System.IO.MemoryStream(new byte[] { 1, 2, 3 });
            var b = new System.IO.MemoryStream(new byte[] { 1, 2, 4 });
            var prefix = new System.IO.MemoryStream(new byte[] { 1, 2 });
            a.Position = 2;
            Assert.True(Utils.Compare(a, b) < 0);
            Assert.True(Utils.Compare(a, prefix) > 0);
            Assert.Equal(0, Utils.Compare(a, new System.IO.MemoryStream(new byte[] { 1, 2, 3 })));
            Assert.True(Utils.Compare(null, a) < 0);
            Assert.Equal(2, a.Position);
        }

        [Fact]
        public unsafe void CodePointsAndJustificationGaps()
        {
            fixed (char* text = "\U0002000Bx")
            {
                Assert.Equal(0x2000B, GrapeCity.CoreRT.ReadCodePoint(text, 3, out int used));
                Assert.Equal(2, used);
                Assert.Equal('x', GrapeCity.CoreRT.ReadCodePoint(text + 2, 1, out used));
                Assert.Equal(1, used);
            }
            Assert.True(GrapeCity.CoreRT.IsJustificationGap(0x2000B));
            Assert.True(GrapeCity.CoreRT.IsJustificationGap('\u6F22'));
            Assert.False(GrapeCity.CoreRT.IsJustificationGap('a'));
        }

        [Fact]
        public void NumbersRoundToFifteenSignificantDigitsOnRequest()
        {
            var value = new Value();
            value.SetValue(0.1 + 0.2);
            Assert.NotEqual(0.3, value.GetNumber((EvaluationContext)null));
            Assert.Equal(0.3, value.GetNumber((EvaluationContext)null, forceRoundToExcelSignificantFigures: true));
        }
    }
}
