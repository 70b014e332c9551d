using System.Globalization;
using System.Threading;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Text;
using GrapeCity.Win.Views;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // GcNumber lays its fields out through gdi32, which Mono does not serve, so these tests drive the number
    // editor's text engine (its segments and their action executor) the way NumberEditor and NumberFields do.
    public class NumberInputTests
    {
        private static SegmentsActionExecutor CreateNumberEngine(string pattern)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            var executor = new SegmentsActionExecutor(new NumberSegments());
            var segments = (NumberSegments)executor.Segments;
            NumberPatternParser.ParsePattern(pattern, out int minInteger, out int maxInteger, out int[] groupSizes,
                out bool hasDecimalPart, out int minDecimal, out int maxDecimal);
            segments.IntegerPart.LimitMinMaxDigits(minInteger, maxInteger);
            segments.IntegerPart.GroupSizes = groupSizes;
            segments.DecimalPart.LimitMinMaxDigits(hasDecimalPart ? minDecimal : 0, hasDecimalPart ? maxDecimal : 0);
            return executor;
        }

        // as FieldsEditor.Text sets a text
        private static OperationResult SetText(SegmentsActionExecutor executor, string text)
        {
            return executor.ExecuteAction(SegmentActionDirectory.SetTextAction, new object[] { text }, true, true, false).OperationResult;
        }

        [Fact]
        public void NumberFormatsParsesAndRejectsBadInput()
        {
            SegmentsActionExecutor executor = CreateNumberEngine("#,##0.00");
            var segments = (NumberSegments)executor.Segments;

            Assert.Equal(OperationResult.Success, segments.SetValue(1234.5m, false));
            Assert.Equal("1,234.50", segments.Text);

            Assert.Equal(OperationResult.Success, SetText(executor, "-56.25"));
            Assert.Equal(-56.25m, segments.Value);

            // letters, and more integer digits than the pattern holds, are refused and the value stays
            Assert.NotEqual(OperationResult.Success, SetText(executor, "12a"));
            Assert.NotEqual(OperationResult.Success, SetText(executor, "12,345.00"));
            Assert.Equal(-56.25m, segments.Value);
            Assert.Equal("-56.25", segments.Text);
        }

        [Fact]
        public void MoneyPatternSuffixWithAPeriodKeepsTheDigitsScale()
        {
            // the text after the colon is only appended, its period is no decimal point
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            var translator = new MoneyPatternTranslator("#,##0[,000:K.]");
            Assert.True(translator.IsActive);
            Assert.Equal("1,235K.", translator.Translate(1234567m));
        }

        [Fact]
        public void NewNumberHasNoValueBeforeInput()
        {
            var segments = new NumberSegments();
            Assert.Null(segments.Value);
            Assert.Equal(SegmentStatus.Empty, segments.IntegerPart.Status);
        }

        [Fact]
        public void EventsResumeWhenAnEndedActionThrows()
        {
            SegmentsActionExecutor executor = CreateNumberEngine("##0");
            OperationContext context = executor.BeginExecuteAction();
            Assert.Throws<System.InvalidOperationException>(() => executor.EndExecuteAction(
                (ActionHandler)((segments, operation) => throw new System.InvalidOperationException()), context));

            int changed = 0;
            executor.TextChanged += (sender, e) => changed++;
            SetText(executor, "5");
            Assert.Equal(1, changed);
        }

        [Fact]
        public void PlainTextTakesTypingAfterBeingSetToNull()
        {
            var segments = new Segments();
            string text = null;
            segments.SetText(ref text);
            string typed = "a";
            segments.Insert(ref typed);
            Assert.Equal("a", segments.Text);
        }
    }
}
