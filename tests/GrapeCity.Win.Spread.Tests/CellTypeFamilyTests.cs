using System.Globalization;
using System.Threading;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>The grid's number, percent, currency and date cell types: what they show and what typed text they take.</summary>
    public class CellTypeFamilyTests
    {
        [Fact]
        public void NumberCellRefusesText()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                using (var spread = new RalraNo(LegacyBehaviors.None))
                {
                    SheetView sheet = spread.ActiveSheet;
                    sheet.Cells[0, 0].CellType = new NumberCellType();
                    sheet.Cells[0, 0].Text = "12.5";
                    Assert.Equal(12.5, sheet.Cells[0, 0].Value);
                    Assert.Equal("12.50", sheet.Cells[0, 0].Text);
                    Assert.Null(new NumberCellType().Parse("abc"));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void GeneralCellShowsAndReadsByItsOwnNumberFormat()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                var format = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
                format.NumberDecimalSeparator = "#";
                SheetView sheet = spread.ActiveSheet;
                sheet.Cells[0, 0].CellType = new GeneralCellType { NumberFormat = format };
                sheet.Cells[0, 0].Text = "2#25";
                Assert.Equal(2.25, sheet.Cells[0, 0].Value);
                Assert.Equal("2#25", sheet.Cells[0, 0].Text);
            }
        }

        [Fact]
        public void PercentCurrencyAndDateReadTheirText()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal(0.5, new PercentCellType().Parse("50%"));
                Assert.Equal(0.25, new PercentCellType().Parse("25"));
                Assert.Equal("50.00 %", new PercentCellType().Format(0.5));
                Assert.Equal(1234.5, new CurrencyCellType().Parse("¤1,234.50"));
                Assert.Null(new DateTimeCellType().Parse("no date"));
                Assert.Equal("text", new NumberCellType().Format("text"));
                Assert.Equal(new System.DateTime(2020, 3, 4), new DateTimeCellType().Parse("2020-03-04"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
