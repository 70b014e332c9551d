using System.Collections.Generic;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    public class WorksheetExtensionTests
    {
        [Fact]
        public void AProtectedWorkbookTakesOnlyItsPasswordAndNothingOver255Characters()
        {
            using (var spread = new RalraNo())
            {
                Assert.True(spread.SetProtect(true, "pw"));
                var book = (Workbook)spread.AsWorkbook();
                Assert.True(WorkbookProtectionExtensions.IsValid("pw", book));
                Assert.False(WorkbookProtectionExtensions.IsValid("other", book));
                Assert.False(WorkbookProtectionExtensions.IsValid(null, book));
                Assert.False(WorkbookProtectionExtensions.IsValid(new string('p', 256), book));
            }
        }

        [Fact]
        public void ACellNamingAStyleTakesTheWorkbooksNamedStyle()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                var ws = (Worksheet)spread.ActiveSheet.AsWorksheet();
                int named = ws.SetStyleName(1, 1, "Normal");
                Assert.True(WorkbookExtension.TryGetName(ws.Workbook, named, out string name));
                Assert.Equal("Normal", name);
                // the cell's style is the named style's own data, found by the name
                int resolved = ws.GetCellStyleId(1, 1);
                Assert.NotEqual(named, resolved);
                Assert.Equal(resolved, ((SpreadWorksheet)ws).FindStyleIdByName("Normal"));
                // a name the workbook has no style of: no style
                ws.SetStyleName(2, 2, "No such style");
                Assert.Equal(int.MinValue, ws.GetCellStyleId(2, 2));
                // a cell with no style at all
                Assert.Equal(int.MinValue, ws.GetCellStyleId(3, 3));
            }
        }

        [Fact]
        public void TheDataEnumeratorWalksTheCellsTheFilterCounts()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                var ws = (Worksheet)sheet.AsWorksheet();
                sheet.SetValue(4, 0, 2.0);
                sheet.SetFormula(1, 2, "=A5*2");
                Assert.Equal(new[] { (1, 2) }, Walk(ws, IncludeContents.Formula));
                Assert.Equal(new[] { (4, 0), (1, 2) }, Walk(ws, IncludeContents.DataAndFormula));
            }
        }

        [Fact]
        public void StylesCopiedToAnotherWorkbookKeepTheirLook()
        {
            using (var a = new RalraNo(LegacyBehaviors.None))
            using (var b = new RalraNo(LegacyBehaviors.None))
            {
                var source = (Worksheet)a.ActiveSheet.AsWorksheet();
                var target = (Worksheet)b.ActiveSheet.AsWorksheet();
                var red = Color.FromArgb(System.Drawing.Color.Red.ToArgb());
                var blue = Color.FromArgb(System.Drawing.Color.Blue.ToArgb());
                // another style first, so that the source's ids differ from the target's
                b.ActiveSheet.AsWorksheet().Cells[7, 7].Interior.Color = blue;
                source.Cells[1, 1, 2, 1].Interior.Color = red;
                source.SpreadWinStyleCopyTo(target, out int[] map, out _);
                Assert.Equal(red, target.Cells[1, 1].Interior.Color);
                Assert.Equal(red, target.Cells[2, 1].Interior.Color);
                // the ids the target holds are those of its own workbook
                Assert.Equal(map[source.GetCellStyleId(1, 1)], target.GetCellStyleId(1, 1));
                Assert.Equal(int.MinValue, target.GetCellStyleId(0, 0));
            }
        }

        private static List<(int, int)> Walk(Worksheet ws, IncludeContents filter)
        {
            var cells = new List<(int, int)>();
            var data = ws.CreateDataEnumerator(filter);
            while (data.MoveNext())
                cells.Add((data.RowIndex, data.ColumnIndex));
            return cells;
        }
    }
}
