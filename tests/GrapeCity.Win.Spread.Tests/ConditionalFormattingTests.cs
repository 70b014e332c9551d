using System.Drawing;
using FarPoint.Win.Spread;
using Xunit;
using CellRange = FarPoint.Win.Spread.Model.CellRange;

namespace GrapeCity.Win.Spread.Tests
{
    public class ConditionalFormattingTests
    {
        [Fact]
        public void ARuleGoesToTheWorksheetAndAClearIsUndone()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                var formatting = new FarPoint.Win.Spread.ConditionalFormatting(new[] { new CellRange(0, 0, 2, 2) });
                var rule = new DatabarConditionalFormattingRule { Gradient = true, FillColor = Color.Blue, BorderColor = Color.Blue, ShowBorder = true };
                Assert.True(ConditionalFormattingUtils.AddConditionalFormattingRuleWithUndoAction(spread, formatting, rule));
                var conditions = sheet.AsWorksheet().Cells[1, 1].FormatConditions;
                Assert.Equal(1, conditions.Count);
                var databar = (GrapeCity.Spreadsheet.IDatabar)conditions[0];
                Assert.Equal(GrapeCity.Spreadsheet.DatabarFillType.Gradient, databar.BarFillType);
                Assert.Equal(GrapeCity.Spreadsheet.DatabarBorderType.Solid, databar.BarBorder.Type);
                Assert.Equal(0, sheet.AsWorksheet().Cells[3, 3].FormatConditions.Count);

                var clear = new ClearConditionalFormattingUndoAction(sheet, null);
                Assert.True(spread.UndoManager.Perform(clear));
                Assert.Equal(0, sheet.AsWorksheet().Cells[1, 1].FormatConditions.Count);
                Assert.True(spread.UndoManager.Undo());
                Assert.Equal(1, sheet.AsWorksheet().Cells[1, 1].FormatConditions.Count);
            }
        }

        [Fact]
        public void AColourScaleRunsFromTheFirstColourToTheLast()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                var formatting = new FarPoint.Win.Spread.ConditionalFormatting(new[] { new CellRange(0, 0, 3, 1) });
                var rule = new ThreeColorScaleConditionalFormattingRule(Color.Red, Color.Yellow, Color.Green);
                ConditionalFormattingUtils.AddConditionalFormattingRuleWithUndoAction(spread, formatting, rule);
                var scale = (GrapeCity.Spreadsheet.IColorScale)spread.ActiveSheet.AsWorksheet().Cells[0, 0].FormatConditions[0];
                Assert.Equal(GrapeCity.Spreadsheet.Color.FromArgb(Color.Red.ToArgb()), scale.ColorScaleCriteria[0].FormatColor);
                Assert.Equal(GrapeCity.Spreadsheet.Color.FromArgb(Color.Green.ToArgb()), scale.ColorScaleCriteria[2].FormatColor);
            }
        }

        [Fact]
        public void ACellWithoutASparklineGivesNone()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                Assert.False(spread.ActiveSheet.SparklineContainer.GetSparkline(1, 3, out var group, out var sparkline));
                Assert.Null(group);
                Assert.Null(sparkline);
            }
        }

        private static void PressOk(System.Windows.Forms.Form form, System.Action<System.Windows.Forms.Form> fill)
        {
            using (form)
            {
                form.Show();
                fill(form);
                ((System.Windows.Forms.Button)form.AcceptButton).PerformClick();
            }
        }

        private static T Field<T>(System.Windows.Forms.Form form, string name) where T : System.Windows.Forms.Control
            => (T)form.Controls.Find(name, true)[0];

        [Fact]
        public void TheBottomPercentageItemAddsABottomPercentRankWithItsFill()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                var ranges = new[] { new CellRange(0, 0, 5, 1) };
                PressOk(ConditionalFormattingUtils.ConditionalFormatDialog(spread, "Bottom10Percentage", ranges), f =>
                {
                    Field<System.Windows.Forms.NumericUpDown>(f, "Rank").Value = 20;
                    Field<System.Windows.Forms.Button>(f, "Fill").BackColor = Color.Red;
                });
                var top = (GrapeCity.Spreadsheet.ITop10)spread.ActiveSheet.AsWorksheet().Cells[2, 0].FormatConditions[0];
                Assert.Equal(20, top.Rank);
                Assert.True(top.Percent);
                Assert.Equal(GrapeCity.Spreadsheet.TopBottom.Top10Bottom, top.TopBottom);
                Assert.Equal(GrapeCity.Spreadsheet.Color.FromArgb(Color.Red.ToArgb()), top.Interior.Color);
            }
        }

        [Fact]
        public void TheNewRuleFormTakesTheEditedComparisonAndTheManagerDeletesItUndoably()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                var rule = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.GreaterThan, 0, false);
                PressOk(ConditionalFormattingUtils.ConditionalFFormattingForm(spread, rule), f =>
                {
                    Field<System.Windows.Forms.ComboBox>(f, "Operator").SelectedItem = "LessThan";
                    Field<System.Windows.Forms.TextBox>(f, "Value").Text = "5";
                });
                var conditions = spread.ActiveSheet.AsWorksheet().Cells[0, 0].FormatConditions;
                Assert.Equal(GrapeCity.Spreadsheet.FormatConditionOperator.Less, conditions[0].Operator);
                Assert.Equal("5", conditions[0].Formula1);

                using (var manager = ConditionalFormattingUtils.ConditionalFormattingManagerForm(null, spread))
                {
                    manager.Show();
                    Field<System.Windows.Forms.ListBox>(manager, "Rules").SelectedIndex = 0;
                    Field<System.Windows.Forms.Button>(manager, "DeleteRule").PerformClick();
                }
                Assert.Equal(0, spread.ActiveSheet.AsWorksheet().Cells[0, 0].FormatConditions.Count);
                Assert.True(spread.UndoManager.Undo());
                Assert.Equal(1, spread.ActiveSheet.AsWorksheet().Cells[0, 0].FormatConditions.Count);
            }
        }

        [Fact]
        public void AnIntersectionKeepsOnlyTheRangesThatMeetTheTarget()
        {
            var formatting = new GrapeCity.Spreadsheet.Win.ConditionalFormatting.SpreadConditionalFormatting();
            formatting.SetRangesReferenceInternal(new[] { new GrapeCity.Spreadsheet.Reference(0, 0, 1, 1), new GrapeCity.Spreadsheet.Reference(10, 10, 11, 11) });
            formatting.IntersectWith(new GrapeCity.Spreadsheet.Reference(0, 0, 5, 5));
            Assert.Equal(new[] { new GrapeCity.Spreadsheet.Reference(0, 0, 1, 1) }, formatting.RangeReferences);
        }
    }
}
