using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.DataVisualization;
using GrapeCity.Spreadsheet.DataVisualization.Properties;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 030's sparkline setting forms (their reference boxes, FarPoint.Win.Spread.ModelessTextBox) and sparkline painting.
    public class SparklineFormTests
    {
        private sealed class ArgumentsForm : InputFormulaForm
        {
            public ArgumentsForm(RalraNo spread) : base(spread) { }

            public void Attach(params Control[] controls) => AttachValueChangedEvent(controls);

            public string Formula(FarPoint.Win.Spread.Model.CellRange range) => GetFormula(new[] { range }, false, true, spread.ActiveSheet);

            public System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> Areas(string text)
            {
                var areas = new System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange>();
                GetExpression(text, out SheetView sheet, areas);
                return areas;
            }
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

        [Fact]
        public void AGridRangeIsWrittenAsAReferenceAndReadBack()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            using (var form = new ArgumentsForm(spread))
            {
                Assert.Equal("B2:C4", form.Formula(new FarPoint.Win.Spread.Model.CellRange(1, 1, 3, 2)));
                var area = Assert.Single(form.Areas("=B2:C4"));
                Assert.Equal(new[] { 1, 1, 3, 2 }, new[] { area.Row, area.Column, area.RowCount, area.ColumnCount });
            }
        }

        [Fact]
        public void AnAxisTypeOptionIsReadByItsNameInAnyLanguageAndAnUnknownNameKeepsTheType()
        {
            using (var spread = new RalraNo())
            {
                var setting = GrapeCity.Spreadsheet.DataVisualization.VisualFunctions.CompatibleSparklineFunction.CreateDefaultSetting();
                var apply = new System.Action<string, string>((name, text) =>
                {
                    var option = new GrapeCity.CalcEngine.CellValue(name);
                    var value = new GrapeCity.CalcEngine.CellValue(text);
                    GrapeCity.Spreadsheet.DataVisualization.VisualFunctions.CompatibleSparklineFunction.ApplyOption(spread.AsWorkbook(), setting, ref option, ref value);
                });
                apply("maxAxisType", "GROUP");
                apply("minat", "\u30ab\u30b9\u30bf\u30e0");
                apply("maxat", "none");
                Assert.Equal(new[] { SparkScale.Group, SparkScale.Custom }, new[] { setting.MaxAxisType, setting.MinAxisType });
            }
        }

        private sealed class BulletForm : BulletSparklineSettingForm
        {
            public BulletForm(RalraNo spread) : base(spread) { }

            public void Open() => OnLoad(System.EventArgs.Empty);

            public string Argument(int index)
            {
                GetParameter(index, out string param);
                return param;
            }
        }

        [Fact]
        public void TheBulletFormShowsTheCellsColourArgumentAndWritesAPickedColour()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            using (var form = new BulletForm(spread))
            {
                spread.AsWorkbook().ActiveSheet.Cells[0, 0].Formula = "=BULLETSPARKLINE(5,7,10,,,,,\"#FF0000\")";
                form.Open();
                var colour = (QuickColor)form.Controls.Find("cboColor1", true)[0];
                IWorkbook book = spread.AsWorkbook();
                Assert.Equal(unchecked((int)0xFFFF0000), book.WorkbookSet.ColorManager.ToArgbColor(book, colour.Color).ToArgb());
                Assert.Equal("\"#FF0000\"", form.Argument(7));
                colour.Color = GrapeCity.Spreadsheet.Color.FromArgb(unchecked((int)0xFF0000FF));
                Assert.Equal(1 << 7, form.ModifyFlags);
                Assert.Equal("\"#0000FF\"", form.Argument(7));
            }
        }

        private sealed class BitmapContext : IPaintingContext
        {
            public BitmapContext(System.Drawing.Graphics graphics) { Graphics = graphics; }

            public System.Drawing.Graphics Graphics { get; }
            public IWorksheet Worksheet => null;
            public bool IsGrayscale => false;
            public float ZoomFactorIncludeDpi => 1f;
            public System.Drawing.Color ToGdiColor(GrapeCity.Core.SchemeColor color) => System.Drawing.Color.Empty;
            public System.Drawing.Color ToGdiColor(GrapeCity.Spreadsheet.Color color) => System.Drawing.Color.Empty;
            public System.Drawing.Brush ToGdiBrush(GrapeCity.Drawing.Brush brush, Rectangle bounds, GraphicsPath path = null) => null;
            public System.Drawing.Pen ToGdiPen(GrapeCity.Drawing.Pen pen, Rectangle bounds) => null;
            public System.Drawing.Font ToGdiFont(GrapeCity.Spreadsheet.Font font, bool unscaled = false) => null;
        }

        [Fact]
        public void AWinLossSparklineFillsTheUpperHalfForAWinAndTheLowerHalfForALoss()
        {
            using (var bitmap = new Bitmap(40, 20))
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.Clear(System.Drawing.Color.White);
                SparklineHelper.PaintWinLossSparkline(new BitmapContext(graphics), new Rectangle(0, 0, 40, 20), new[] { 1.0, -1.0 }, -1.0, 1.0, null, double.NaN, double.NaN, new SparklineSetting());
                int white = System.Drawing.Color.White.ToArgb();
                int series = System.Drawing.Color.FromArgb(GrapeCity.Spreadsheet.DataVisualization.VisualFunctions.CompatibleSparklineFunction.DefaultSeriesArgb).ToArgb();
                Assert.Equal(new[] { series, white, white, series },
                    new[] { bitmap.GetPixel(10, 5).ToArgb(), bitmap.GetPixel(10, 15).ToArgb(), bitmap.GetPixel(30, 5).ToArgb(), bitmap.GetPixel(30, 15).ToArgb() });
            }
        }

        private sealed class HistogramForm : GrapeCity.Spreadsheet.DataVisualization.Dialogs.HistogramSparklineSettingForm
        {
            public HistogramForm(RalraNo spread) : base(spread) { }

            public void Open() => OnLoad(System.EventArgs.Empty);

            public string Argument(int index)
            {
                GetParameter(index, out string param);
                return param;
            }
        }

        [Fact]
        public void TheHistogramFormWritesAFractionalScaleAndBarWidthWithAPointInACommaCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                using (var spread = new RalraNo(LegacyBehaviors.None))
                using (var form = new HistogramForm(spread))
                {
                    form.Open();
                    ((TextBox)form.Controls.Find("txtScale", true)[0]).Text = "2,5";
                    ((NumericUpDown)form.Controls.Find("numBarWidth", true)[0]).Value = 50;
                    form.ModifyFlags = (1 << 3) | (1 << 4);
                    Assert.Equal(new[] { "2.5", "0.5" }, new[] { form.Argument(3), form.Argument(4) });
                }
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ANumericColourOptionWithAFullAlphaByteIsReadAsThatArgb()
        {
            using (var spread = new RalraNo())
            {
                var setting = GrapeCity.Spreadsheet.DataVisualization.VisualFunctions.CompatibleSparklineFunction.CreateDefaultSetting();
                var option = new GrapeCity.CalcEngine.CellValue("axisColor");
                var value = new GrapeCity.CalcEngine.CellValue((double)0xFFFF0000u);
                IWorkbook book = spread.AsWorkbook();
                GrapeCity.Spreadsheet.DataVisualization.VisualFunctions.CompatibleSparklineFunction.ApplyOption(book, setting, ref option, ref value);
                Assert.Equal(unchecked((int)0xFFFF0000), book.WorkbookSet.ColorManager.ToArgbColor(book, setting.AxisColor).ToArgb());
            }
        }

        [Fact]
        public void AScatterSpreadSparklineValueInTheBillionsTakesItsSamplesByItsCount()
        {
            var data = new GrapeCity.Spreadsheet.DataVisualization.VisualFunctions.SpreadSparklineFunction.SparklineData(new[] { 3e9 })
            {
                Counts = new System.Collections.Generic.List<int> { 2 }
            };
            Assert.Equal(100 + 2 - 1, data.GetRandomSamples(0, new System.Random(1)).Length);
        }
    }
}
