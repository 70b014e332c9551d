using System;
using System.IO;
using FarPoint.Win.Spread;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>The grid's own XML file: Save writes it, Open reads it into another grid.</summary>
    public class SpreadXmlFileTests
    {
        [Fact]
        public void SavedGridOpensIntoAnother()
        {
            string file = Path.GetTempFileName(), text = Path.GetTempFileName();
            try
            {
                File.WriteAllText(text, "a,b\r\n1,2");
                var date = new DateTime(2026, 12, 15, 14, 30, 5, 250);
                using (var source = new RalraNo(LegacyBehaviors.None))
                using (var target = new RalraNo(LegacyBehaviors.None))
                {
                    SheetView first = source.ActiveSheet;
                    first.SetValue(0, 0, 0.1 + 0.2);
                    first.SetValue(0, 1, " two\r\nlines ");
                    first.SetValue(1, 0, true);
                    first.SetValue(1, 1, date);
                    first.SetFormula(2, 0, "A1*2");
                    first.AddSpanCell(3, 0, 2, 3);
                    source.Sheets.Add(new SheetView("Other") { RowCount = 7, ColumnCount = 4 });
                    source.Sheets[1].SetValue(6, 3, 5);
                    source.ActiveSheetIndex = 1;
                    Assert.True(source.Save(file, false));

                    Assert.True(target.IsSpreadXmlFile(file));
                    Assert.False(target.IsSpreadXmlFile(text));
                    Assert.True(target.Open(file));
                    Assert.Equal(new[] { first.SheetName, "Other" }, new[] { target.Sheets[0].SheetName, target.Sheets[1].SheetName });
                    Assert.Equal(1, target.ActiveSheetIndex);
                    SheetView read = target.Sheets[0];
                    Assert.Equal(0.1 + 0.2, read.GetValue(0, 0));
                    Assert.Equal(" two\r\nlines ", read.GetValue(0, 1));
                    Assert.Equal(true, read.GetValue(1, 0));
                    Assert.Equal(date, read.GetValue(1, 1));
                    Assert.Equal("A1*2", read.GetFormula(2, 0));
                    Assert.Equal(0.6000000000000001, read.GetValue(2, 0));
                    Assert.Equal(2, read.GetSpanCell(4, 2).RowCount);
                    Assert.Equal(5, target.Sheets[1].GetValue(6, 3));
                    Assert.Equal(7, target.Sheets[1].RowCount);

                    // a file that is not the grid's XML leaves the grid as it is
                    Assert.False(target.Open(text));
                    Assert.Equal(2, target.Sheets.Count);
                }
            }
            finally
            {
                File.Delete(file);
                File.Delete(text);
            }
        }
    }
}
