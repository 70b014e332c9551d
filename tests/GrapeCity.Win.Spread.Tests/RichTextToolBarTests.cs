using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.Win.Core;
using GrapeCity.Win.Spread.InputMan.CellType;
using Xunit;
using InputColorPicker = GrapeCity.Win.Spread.InputMan.CellType.ColorPickerControl;

namespace GrapeCity.Win.Spread.Tests
{
    // 094's rich text tool bar: the colour buttons' palette drop-down and the font name box.
    public class RichTextToolBarTests
    {
        private static void PressKey(Control control, Keys key)
        {
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new KeyEventArgs(key) });
        }

        [Fact]
        public void BackColorButton_PickingAPaletteColour_BecomesTheButtonColour()
        {
            using (var button = new ToolStripBackColorSplitButton())
            {
                var picker = (InputColorPicker)((ToolStripColorDropDown)button.DropDown).PickerHost.PickerControl;
                Color palette = PaletteStore.Instance.PaletteColors[5];
                int raised = 0;
                button.SelectedIndexChanged += (s, e) => raised++;

                picker.SelectedColor = palette;
                Assert.Equal(0, raised);
                PressKey(picker, Keys.Enter);

                Assert.Equal(1, raised);
                Assert.Equal(palette.ToArgb(), button.ButtonColor.ToArgb());
            }
        }

        [Fact]
        public void ColorPicker_TopColourSelectsTheTopItem_UnknownColourSelectsNothing()
        {
            using (var picker = new InputColorPicker())
            {
                picker.TopColor = Color.Empty;
                picker.SelectedColor = Color.Empty;
                Assert.Equal(0, picker.SelectedIndex);

                picker.SelectedColor = Color.FromArgb(1, 2, 3);
                Assert.Equal(-1, picker.SelectedIndex);
                Assert.Equal(Color.Empty, picker.SelectedColor);

                // Arrow down from the top item goes to the first palette colour.
                picker.SelectedIndex = 0;
                PressKey(picker, Keys.Down);
                Assert.Equal(PaletteStore.Instance.PaletteColors[0].ToArgb(), picker.SelectedColor.ToArgb());
            }
        }

        [Fact]
        public void FontNameBox_UnlistedNameClearsTheSelectionAndIsKeptAsText()
        {
            using (var box = new ToolStripFontNameComboBox())
            {
                box.SelectedFontName = "No Such Font Family";
                Assert.Equal(-1, box.SelectedIndex);
                Assert.Equal("No Such Font Family", box.SelectedFontName);
            }
        }

        [Fact]
        public void AnimateWindow_SlideFlagsCarryTheDirection()
        {
            // AW_SLIDE | AW_HOR_NEGATIVE | AW_VER_NEGATIVE; rolls have no AW_SLIDE.
            Assert.Equal(0x40000 | 0x2 | 0x8, AnimateWindow.GetFlags(AnimationMode.SlideBottomRightToTopLeft));
            Assert.Equal(0x1 | 0x4, AnimateWindow.GetFlags(AnimationMode.RollTopLeftToBottomRight));
            Assert.Equal(0, AnimateWindow.GetFlags(AnimationMode.None));
        }
    }
}
