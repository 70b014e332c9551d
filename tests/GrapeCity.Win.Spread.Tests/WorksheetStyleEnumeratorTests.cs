using System.Collections.Generic;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    public class WorksheetStyleEnumeratorTests
    {
        [Fact]
        public void CellStylesAreWalkedColumnByColumnAndRowByRow()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                IWorksheet ws = spread.ActiveSheet.AsWorksheet();
                ws.Cells[4, 3].Interior.Color = Color.FromArgb(System.Drawing.Color.Red.ToArgb());
                ws.Cells[1, 1, 2, 1].Interior.Color = Color.FromArgb(System.Drawing.Color.Blue.ToArgb());
                var cells = new List<(int, int)>();
                var styles = new WorksheetStyleEnumerator((Worksheet)ws, WorksheetStyleEnumerator.Filter.Cell);
                while (styles.MoveNext())
                    cells.Add((styles.RowIndex, styles.ColumnIndex));
                Assert.Equal(new[] { (1, 1), (2, 1), (4, 3) }, cells);
                // no row or column styles were set
                Assert.False(new WorksheetStyleEnumerator((Worksheet)ws, WorksheetStyleEnumerator.Filter.Row).MoveNext());
            }
        }
    }
}
