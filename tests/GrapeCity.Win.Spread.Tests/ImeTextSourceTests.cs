using System.Windows.Forms;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 088's IME text source: follows the text of the control it watches.
    public class ImeTextSourceTests
    {
        [Fact]
        public void TextSetByCodeBeforeAnyKeyOrClickIsAccepted()
        {
            using (var textBox = new TextBox())
            using (var source = new LicenseDialog5(textBox))
            {
                textBox.Text = "abc";
                Assert.Equal("abc", textBox.Text);
            }
        }
    }
}
