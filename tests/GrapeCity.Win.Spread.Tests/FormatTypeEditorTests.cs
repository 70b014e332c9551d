using System.Drawing.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 027's char mask format editor: a modal type editor that edits only string properties.
    public class FormatTypeEditorTests
    {
        [Fact]
        public void CharMaskFormatEditorIsModalAndLeavesAValueWithoutAStringPropertyAlone()
        {
            var editor = new CharMaskFormatTypeEditor();
            Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle(null));
            Assert.Equal("AA", editor.EditValue(null, null, "AA"));
        }
    }
}
