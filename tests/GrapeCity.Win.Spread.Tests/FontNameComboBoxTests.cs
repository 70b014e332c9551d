using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 027's font editors: the face name combo lists the installed font families by name.
    public class FontNameComboBoxTests
    {
        [Fact]
        public void FontNameComboListsTheInstalledFamilies()
        {
            using (var combo = new FontNameComboBox())
            using (var fonts = new InstalledFontCollection())
            {
                Assert.Equal(fonts.Families.Select(f => f.Name), combo.Items.Cast<string>());
            }
        }
    }
}
