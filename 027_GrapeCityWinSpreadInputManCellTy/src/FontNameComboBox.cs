using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// The font editors' face name list: the names of the installed font families, each item drawn in its
    /// own font (the editors set DrawMode OwnerDrawVariable); the editors select and read a name as text.
    /// </summary>
    internal class FontNameComboBox : ComboBox
    {
        public FontNameComboBox()
        {
            using (var fonts = new InstalledFontCollection())
            {
                foreach (FontFamily family in fonts.Families)
                    Items.Add(family.Name);
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                string name = (string)Items[e.Index];
                Font font = Font;
                using (var family = new FontFamily(name))
                {
                    if (family.IsStyleAvailable(FontStyle.Regular))
                        font = new Font(family, Font.Size, FontStyle.Regular);
                }
                TextRenderer.DrawText(e.Graphics, name, font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
                if (font != Font)
                    font.Dispose();
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
