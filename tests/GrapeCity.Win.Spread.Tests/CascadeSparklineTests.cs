using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.DataVisualization.Dialogs;
using GrapeCity.Spreadsheet.DataVisualization.VisualFunctions;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 030's CASCADESPARKLINE: the waterfall bar a cell shows.
    public class CascadeSparklineTests
    {
        [Fact]
        public void AFallFloatsBelowTheTotalBeforeItAndAnUnsignedLastBarIsATotalFromZero()
        {
            var fall = new CascadeSparklineFunction.CascadeData(new[] { 5.0, -2.0, 3.0 }, 2);
            Assert.True(fall.Layout());
            Assert.Equal(new[] { 3.0, 2.0, 5.0 }, new[] { fall.BarStart, fall.BarLength, fall.AxisRange });
            Assert.False(fall.IsTotal);

            var last = new CascadeSparklineFunction.CascadeData(new[] { 5.0, -2.0, 3.0 }, 3);
            Assert.True(last.Layout());
            Assert.Equal(new[] { 0.0, 3.0, 3.0 }, new[] { last.BarStart, last.BarLength, last.RunningTotal });
            Assert.True(last.IsTotal);
            // "=" makes a bar the running total so far; a point index outside the points draws nothing
            var subtotal = new CascadeSparklineFunction.CascadeData(new[] { 5.0, -2.0, 0.0, 1.0 }, 3) { ItemTypes = new[] { "+", "-", "=", "+" } };
            Assert.True(subtotal.Layout());
            Assert.Equal(new[] { 0.0, 3.0 }, new[] { subtotal.BarStart, subtotal.BarLength });
            Assert.True(subtotal.IsTotal);
            Assert.False(new CascadeSparklineFunction.CascadeData(new[] { 1.0 }, 2).Layout());
        }

        private static RalraNo GridWithPoints()
        {
            var spread = new RalraNo(LegacyBehaviors.None) { Size = new Size(400, 300) };
            double[] points = { 5, -2, 3, 4 };
            for (int i = 0; i < points.Length; i++)
                spread.ActiveSheet.SetValue(i, 0, points[i]);
            spread.ActiveSheet.SetFormula(0, 3, "CASCADESPARKLINE(A1:A4,1)");
            return spread;
        }

        [Fact]
        public void TheGridAndItsWorkbookCalculateTheFunctionAndTheGridPaintsItsBar()
        {
            using (var spread = GridWithPoints())
            using (var bitmap = new Bitmap(400, 300))
            {
                Assert.IsType<VisualizationData>(spread.ActiveSheet.GetValue(0, 3));
                object bridged = spread.AsWorkbook().ActiveSheet.Cells[0, 3].Value;
                Assert.False(bridged is CalcError, bridged?.ToString());

                spread.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 300));
                Rectangle cell = spread.GetCellRectangle(0, 3);
                Assert.Equal(Color.FromArgb(CascadeSparklineFunction.DefaultPositiveColor).ToArgb(), bitmap.GetPixel(cell.X + 6, cell.Y + cell.Height / 2).ToArgb());
            }
        }

        [Fact]
        public void TheSettingFormReadsTheCellsArgumentsAndOkWritesTheEditedOne()
        {
            using (var spread = GridWithPoints())
            using (var form = new CascadeSparklineSettingForm(spread))
            {
                spread.ActiveSheet.SetActiveCell(0, 3);
                form.Show();
                var pointIndex = (TextBox)form.Controls.Find("tbPointIndex", true)[0];
                Assert.Equal("1", pointIndex.Text);
                pointIndex.Text = "2";
                ((Button)form.AcceptButton).PerformClick();
                Assert.Equal("CASCADESPARKLINE(A1:A4,2)", spread.ActiveSheet.GetFormula(0, 3));
            }
        }

        [Fact]
        public void TheSettingFormMadeForAFunctionReadsTheCellsArguments()
        {
            using (var spread = GridWithPoints())
            using (var form = new CascadeSparklineSettingForm(spread, new CascadeSparklineFunction()))
            {
                spread.ActiveSheet.SetActiveCell(0, 3);
                form.Show();
                Assert.Equal("1", ((TextBox)form.Controls.Find("tbPointIndex", true)[0]).Text);
            }
        }
    }
}
