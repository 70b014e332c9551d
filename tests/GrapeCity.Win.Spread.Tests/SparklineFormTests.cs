using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.DataVisualization;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 030's sparkline setting forms: their reference boxes (FarPoint.Win.Spread.ModelessTextBox).
    public class SparklineFormTests
    {
        private sealed class ArgumentsForm : InputFormulaForm
        {
            public ArgumentsForm(RalraNo spread) : base(spread) { }

            public void Attach(params Control[] controls) => AttachValueChangedEvent(controls);
        }

        [Fact]
        public void TypingInAReferenceBoxMarksOnlyItsArgumentEdited()
        {
            using (var spread = new RalraNo())
            using (var form = new ArgumentsForm(spread))
            {
                var points = new ModelessTextBox();
                var labels = new ModelessTextBox(true);
                form.Attach(points, labels);
                labels.TextBox.Text = "A1:A3";
                Assert.Equal(1 << 1, form.ModifyFlags);
                Assert.Equal("A1:A3", labels.Text);
            }
        }
    }
}
