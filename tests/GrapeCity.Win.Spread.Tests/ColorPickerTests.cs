using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>
    /// The colour picker job: picking a colour in the drop-down's lists. ColorPickerPanel fills its web list from the
    /// named colours and reads the picked colour from the list that raises Selected; setting its SelectedColor selects
    /// the item of that colour (by ARGB), so an unnamed red selects the named Red item.
    /// </summary>
    public class ColorPickerTests
    {
        [Fact]
        public void ColorList_PressedItemIsReported_SetColourSelectsByArgb()
        {
            var list = new ColorSwatchList();
            PaletteStore.Instance.NamedColors.ForEach(list.SelectColor);
            Color picked = Color.Empty;
            list.Selected += (s, e) => picked = ((IColorValue)s).SelectedColor;

            var blue = list.ContentElement.Children.Cast<ComboItemHighlight>().First(i => i.SwatchColor == Color.Blue);
            blue.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Assert.Equal(Color.Blue, picked);

            list.SelectedColor = Color.FromArgb(255, 0, 0);
            Assert.Equal(Color.Red, list.SelectedColor);
        }
    }
}
