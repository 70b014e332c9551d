using System.Linq;
using FarPoint.Win.Spread.Controls;
using Xunit;
using Color = GrapeCity.Spreadsheet.Color;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>
    /// The spreadsheet's colour box (FarPoint.Win.Spread.Controls.ColorPicker): a picked colour goes first among the recent
    /// colours, once, and the last ten are kept.
    /// </summary>
    public class SpreadColorPickerTests
    {
        [Fact]
        public void RecentColors_NewestFirstOnceAndTenKept()
        {
            using (var picker = new ColorPicker())
            {
                Color red = Color.FromArgb(255, 255, 0, 0), blue = Color.FromArgb(255, 0, 0, 255);
                picker.AddRecentSelectedColor(red);
                picker.AddRecentSelectedColor(blue);
                picker.AddRecentSelectedColor(red);
                Assert.Equal(new[] { red, blue }, picker.RecentColors);

                for (int i = 1; i <= 12; i++)
                    picker.AddRecentSelectedColor(Color.FromArgb(255, i, i, i));
                Assert.Equal(10, picker.RecentColors.Length);
                Assert.Equal(Color.FromArgb(255, 12, 12, 12), picker.RecentColors.First());
            }
        }
    }
}
