using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 094's plain editor (GcTextBox's): MaxLength in bytes keeps what fits of a typed text, and a smaller limit cuts the text.
    public class EditorViewTests
    {
        [Fact]
        public void ByteMaxLengthKeepsWhatFitsAndCutsOnChange()
        {
            var editor = new EditorView { LengthUnit = LengthUnit.Byte, MaxLength = 5, Text = "ab" };
            editor.Select(2, 0);
            editor.SelectedText = "\u3042\u3044";
            Assert.Equal("ab\u3042", editor.Text);
            editor.MaxLength = 3;
            Assert.Equal("ab", editor.Text);
        }
    }
}
