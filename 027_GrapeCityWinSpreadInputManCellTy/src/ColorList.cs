using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// One Color property of the previewed component in the font/color page's list: the property's name and
    /// the color being edited for it (written back to the property by name).
    /// </summary>
    internal class ColorItem
    {
        public ColorItem(Color color, string name)
        {
            Color = color;
            Name = name;
        }

        public Color Color { get; set; }

        public string Name { get; private set; }

        // The list is sorted by its items' text.
        public override string ToString() => Name;
    }

    /// <summary>
    /// The font/color page's list of color properties (DrawMode OwnerDrawFixed): each ColorItem drawn as a
    /// swatch of its color followed by its name.
    /// </summary>
    internal class ColorList : ListBox
    {
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                object item = Items[e.Index];
                Rectangle swatch = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, e.Bounds.Height * 2, e.Bounds.Height - 4);
                if (item is ColorItem colorItem)
                {
                    using (var brush = new SolidBrush(colorItem.Color))
                        e.Graphics.FillRectangle(brush, swatch);
                    e.Graphics.DrawRectangle(SystemPens.WindowText, swatch);
                }
                Rectangle text = Rectangle.FromLTRB(swatch.Right + 4, e.Bounds.Top, e.Bounds.Right, e.Bounds.Bottom);
                TextRenderer.DrawText(e.Graphics, item.ToString(), e.Font, text, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
