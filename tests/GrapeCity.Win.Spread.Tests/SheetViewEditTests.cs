using System.Drawing;
using FarPoint.Win.Spread;
using Xunit;
using CellRange = FarPoint.Win.Spread.Model.CellRange;

namespace GrapeCity.Win.Spread.Tests
{
    public class SheetViewEditTests
    {
        [Fact]
        public void FillDownRepeatsValuesAndMovesRelativeReferences()
        {
            var sheet = new SheetView();
            sheet.Cells[0, 0].Value = 5;
            sheet.Cells[0, 1].Formula = "=A1*2";

            sheet.FillRange(0, 0, 1, 2, 2, FillDirection.Down);

            Assert.Equal(5, sheet.Cells[2, 0].Value);
            Assert.Equal("A2*2", sheet.Cells[1, 1].Formula);
            Assert.Equal("A3*2", sheet.Cells[2, 1].Formula);
            Assert.Equal(10.0, sheet.GetValue(2, 1));
        }

        [Fact]
        public void FillLeftRepeatsTheLastColumnLeftwards()
        {
            var sheet = new SheetView();
            sheet.Cells[0, 3].Value = "x";
            sheet.Cells[0, 1].Note = "kept";

            sheet.FillRange(0, 3, 1, 1, 2, FillDirection.Left);

            Assert.Equal("x", sheet.Cells[0, 2].Value);
            Assert.Equal("x", sheet.Cells[0, 1].Value);
            Assert.Equal("kept", sheet.GetNote(0, 1));
            Assert.Null(sheet.Cells[0, 0].Value);
        }

        [Fact]
        public void InsertedAndRemovedRowsAndColumnsMoveTheCells()
        {
            var sheet = new SheetView { RowCount = 5, ColumnCount = 4 };
            sheet.Cells[1, 1].Value = "b2";
            sheet.Cells[0, 3].Value = "d1";

            sheet.AddRows(1, 2);
            Assert.Equal(7, sheet.RowCount);
            Assert.Equal("b2", sheet.Cells[3, 1].Value);
            Assert.Null(sheet.Cells[1, 1].Value);

            sheet.RemoveColumns(1, 2);
            Assert.Equal(2, sheet.ColumnCount);
            Assert.Equal("d1", sheet.Cells[0, 1].Value);
        }

        [Fact]
        public void ClearingFormattingKeepsTheValues()
        {
            var sheet = new SheetView();
            sheet.Cells[0, 0].Value = 1;
            sheet.Cells[0, 0].BackColor = Color.Red;
            sheet.Cells[0, 0].HorizontalAlignment = CellHorizontalAlignment.Right;

            sheet.ClearRange(0, 0, 1, 1, false, ClipboardCopyOptions.Hyperlinks);
            Assert.Equal(Color.Red, sheet.Cells[0, 0].BackColor);

            sheet.ClearRange(-1, 0, -1, 1, true);
            Assert.Equal(1, sheet.Cells[0, 0].Value);
            Assert.Equal(sheet.DefaultStyle.BackColor, sheet.Cells[0, 0].BackColor);
        }

        [Fact]
        public void HeadersShowTheirAutomaticText()
        {
            var sheet = new SheetView { RowHeaderAutoText = HeaderAutoText.Letters, StartingColumnNumber = 3, ColumnHeaderAutoText = HeaderAutoText.Numbers };
            Assert.Equal("B", sheet.Rows[1].Label);
            Assert.Equal("4", sheet.Columns[1].Label);
            sheet.RowHeaderAutoText = HeaderAutoText.Blank;
            Assert.Equal(string.Empty, sheet.Rows[1].Label);
        }

        [Fact]
        public void RangesIntersectInTheirCommonCells()
        {
            var range = new CellRange(1, 1, 3, 3).IntersectWith(new CellRange(2, 0, 5, 2));
            Assert.Equal(new[] { 2, 1, 2, 1 }, new[] { range.Row, range.Column, range.RowCount, range.ColumnCount });
            Assert.Null(new CellRange(0, 0, 1, 1).IntersectWith(new CellRange(1, 1, 1, 1)));
        }

        [Fact]
        public void ARowRangeSetsEachOfItsRows()
        {
            var sheet = new SheetView { RowCount = 4, ColumnCount = 2 };
            sheet.Rows[1, 2].Locked = false;
            sheet.Rows[1, 2].Height = 30;
            Assert.True(sheet.Cells[0, 1].Locked);
            Assert.False(sheet.Cells[2, 1].Locked);
            Assert.Equal(30, sheet.Rows[2].Height);
            Assert.Equal(sheet.DefaultRowHeight, sheet.Rows[3].Height);
        }

        [Fact]
        public void ASchemeThemeColourStaysATheme()
        {
            var manager = new GrapeCity.Spreadsheet.ColorManager();
            var accent = manager.ToColor(null, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent2));
            Assert.Equal(GrapeCity.Spreadsheet.ColorType.Theme, accent.Type);
            Assert.Equal(GrapeCity.Core.SchemeThemeColors.Accent2, accent.ToThemeColors());
            // Dark1 names the Text1 slot
            Assert.Equal(GrapeCity.Core.SchemeThemeColors.Text1, manager.ToColor(null, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)).ToThemeColors());
            var red = manager.ToColor(null, GrapeCity.Core.SchemeColor.CreateArgbColor(255, 0, 0));
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), red.ToArgb());
        }

        [Fact]
        public void AFontSchemeResolvesItsThemeFonts()
        {
            var scheme = GrapeCity.Core.Theme.Default.FontScheme;
            var font = GrapeCity.Spreadsheet.Font.Empty;
            font.ThemeFont = GrapeCity.Spreadsheet.ThemeFont.Minor;
            scheme.GetRenderFont(null, ref font);
            Assert.Equal(scheme.Minor.GetFont(System.Globalization.CultureInfo.CurrentCulture).Typeface, font.Name);
            Assert.Equal(GrapeCity.Spreadsheet.ThemeFont.None, font.ThemeFont);
        }

        [Fact]
        public void ATintedThemeColourSurvivesTheSchemeRoundTrip()
        {
            using (var spread = new RalraNo())
            {
                var book = spread.AsWorkbook();
                var color = GrapeCity.Spreadsheet.Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent3, -0.25);
                var back = ColorSchemeConverter.ToWorkbookColor(book, ColorSchemeConverter.ToSchemeColor(book, color));
                Assert.Equal(GrapeCity.Spreadsheet.ColorType.Theme, back.Type);
                Assert.Equal(GrapeCity.Core.SchemeThemeColors.Accent3, back.ToThemeColors());
                Assert.Equal(-0.25, back.Tint, 3);
            }
        }

        [Fact]
        public void WorkbookColoursBecomeGdiColours()
        {
            using (var spread = new RalraNo())
            {
                var book = spread.AsWorkbook();
                Assert.Equal(Color.Transparent, GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiColor(GrapeCity.Spreadsheet.Color.Auto, book));
                var dark = GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiColor(GrapeCity.Spreadsheet.Color.FromArgb(255, 255, 255, 255), book);
                Assert.Equal(Color.White.ToArgb(), dark.ToArgb());
                var scheme = GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiColor(GrapeCity.Core.SchemeColor.CreateArgbColor(0, 128, 0), book);
                Assert.Equal(Color.FromArgb(0, 128, 0).ToArgb(), scheme.ToArgb());
            }
        }

        [Fact]
        public void MarginsCompareByTheirSides()
        {
            Assert.Equal(new PrintMargin(70, 75, 70, 75, 30, 30), new PrintMargin(70, 75, 70, 75, 30, 30));
            Assert.NotEqual(new PrintMargin(70, 75, 70, 75, 30, 30), new PrintMargin(70, 75, 70, 75, 30, 31));
        }

        [Fact]
        public void AProtectedSheetsLockedCellsAreNotEdited()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None) { Size = new Size(400, 300) })
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.Protect = true;
                spread.StartCellEditing();
                Assert.False(spread.EditMode);

                sheet.Cells[0, 0].Locked = false;
                spread.StartCellEditing();
                Assert.True(spread.EditMode);
            }
        }
    }
}
