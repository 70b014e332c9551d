using System;
using FarPoint.Win.Spread;
using GrapeCity.Win.Spread.InputMan.CellType;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    public class ComboBoxCellTypeTests
    {
        private static GcComboBoxCellType Fruits(GcComboBoxEditorValue editorValue)
        {
            var cellType = new GcComboBoxCellType { EditorValue = editorValue, TextSubItemIndex = 0, ValueSubItemIndex = 1 };
            cellType.Items.Add(new ListItemInfo("Apple", 1));
            cellType.Items.Add(new ListItemInfo("Pear", 2));
            return cellType;
        }

        [Fact]
        public void PickingAnItemStoresItsValueAndShowsItsText()
        {
            var sheet = new SheetView();
            sheet.Cells[0, 0].CellType = Fruits(GcComboBoxEditorValue.Index);
            sheet.Cells[0, 0].Text = "pear";
            Assert.Equal(1, sheet.Cells[0, 0].Value);
            Assert.Equal("Pear", sheet.Cells[0, 0].Text);

            sheet.Cells[0, 1].CellType = Fruits(GcComboBoxEditorValue.Value);
            sheet.Cells[0, 1].Value = 1;
            Assert.Equal("Apple", sheet.Cells[0, 1].Text);
            // a value no item holds is refused
            Assert.False(sheet.Cells[0, 1].CellType.IsValid(3));
        }

        [Fact]
        public void EndingAnEditRaisesItsEvent()
        {
            var cellType = Fruits(GcComboBoxEditorValue.Value);
            int stopped = 0, canceled = 0;
            cellType.EditingStopped += (s, e) => stopped++;
            cellType.EditingCanceled += (s, e) => canceled++;
            Assert.True(cellType.StopEditing());
            cellType.CancelEditing();
            Assert.Equal(1, stopped);
            Assert.Equal(1, canceled);
        }
    }
}
