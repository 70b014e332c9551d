using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 094's drop-down calculator: its keys run through the calculator engine; "=" again repeats the last operation,
    // a division by zero shows the error until cleared.
    public class CalculatorEngineTests
    {
        [Fact]
        public void KeysCalculateRepeatAndADivisionByZeroIsAnError()
        {
            var engine = new CalculatorEngine();
            foreach (var key in new[] { "1", "2", "+", "3", "=" }) engine.Process(key);
            Assert.Equal(15m, engine.Value);
            engine.Process("=");
            Assert.Equal(18m, engine.Value);

            foreach (var key in new[] { "/", "0", "=" }) engine.Process(key);
            Assert.True(engine.IsExceptionStatus);
            Assert.Null(engine.Value);
            engine.Process("5");
            Assert.True(engine.IsExceptionStatus);
            engine.Process("C");
            Assert.Equal(0m, engine.Value);
        }

        [Fact]
        public void ButtonStyleTextReadsBackWithItsForeAndBackColours()
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(CalculatorButtonStyleInfo));
            string text = converter.ConvertToString(null, CultureInfo.InvariantCulture, new CalculatorButtonStyleInfo(Color.Red, Color.Blue, TextEffect.Raised));
            var read = (CalculatorButtonStyleInfo)converter.ConvertFromString(null, CultureInfo.InvariantCulture, text);
            Assert.Equal(Color.Red, read.ForeColor);
            Assert.Equal(Color.Blue, read.BackColor);
            Assert.Equal(TextEffect.Raised, read.TextEffect);
        }

        [Fact]
        public void PopupCalculatorKeepsATypedPointUnderACommaCultureAndAPercentOverflowIsAnError()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var processor = new ArithmeticProcessor { UseDecimalDigit = true };
                foreach (var key in new[] { "1", ".", "5", "*", "2", "=" }) processor.ProcessOperation(key);
                Assert.Equal(3m, processor.GetInputingValue());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            var calculator = new ArithmeticProcessor();
            foreach (char key in "999999999999999*999999999999999%") calculator.ProcessOperation(key.ToString());
            Assert.Equal(OperandStatus.Error, calculator.Expression[calculator.Expression.Count - 1].Operand.Status);
        }
    }
}
