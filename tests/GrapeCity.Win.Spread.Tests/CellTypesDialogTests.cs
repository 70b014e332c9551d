using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Dialogs;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>
    /// The ribbon's Cell Types dialog: OK sets a copy of the chosen cell type on each selected cell, and no other.
    /// </summary>
    public class CellTypesDialogTests
    {
        [Fact]
        public void OkSetsACopyOnEachSelectedCell()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.AddSelection(1, 1, 2, 1);
                var chosen = new TextCellType();
                using (Form form = BuiltInDialogs.CellTypes(spread, chosen))
                {
                    form.Show();
                    ((Button)form.AcceptButton).PerformClick();
                }
                Assert.IsType<TextCellType>(sheet.Cells[1, 1].CellType);
                Assert.NotSame(chosen, sheet.Cells[1, 1].CellType);
                Assert.Same(sheet.Cells[1, 1].CellType, sheet.Cells[2, 1].CellType);
                Assert.IsNotType<TextCellType>(sheet.Cells[3, 1].CellType);
            }
        }
    }
}
