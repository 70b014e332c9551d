using System;
using System.Drawing;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>The focus editors' colour box: a new colour raises ColorChanged (the editors paint the cells then), the same one does not.</summary>
    public class FocusColorPickerTests
    {
        [Fact]
        public void NewColourRaisesColorChanged_SameColourDoesNot()
        {
            using (var picker = new FarPoint.Win.ColorPicker(Color.White, true))
            {
                int changed = 0;
                picker.ColorChanged += (s, e) => changed++;
                picker.Color = Color.White;
                Assert.Equal(0, changed);
                picker.Color = Color.Red;
                Assert.Equal(1, changed);
                Assert.Equal(Color.Red, picker.Color);
            }
        }
    }
}
