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
            using (var spread = new RalraNo())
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
            using (var spread = new RalraNo())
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
            using (var spread = new RalraNo())
            {
                Assert.False(spread.ActiveSheet.SparklineContainer.GetSparkline(1, 3, out var group, out var sparkline));
                Assert.Null(group);
                Assert.Null(sparkline);
            }
        }
    }
}
