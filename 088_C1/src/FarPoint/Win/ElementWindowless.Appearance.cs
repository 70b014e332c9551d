using System.Drawing;

namespace FarPoint.Win
{
    public abstract partial class ElementWindowless
    {
        /// <summary>The colour the element is filled with.</summary>
        public Color BackColor { get; set; } = Color.White;

        /// <summary>The colour of the element's text.</summary>
        public Color ForeColor { get; set; } = Color.Black;

        /// <summary>The picture the element shows, or null.</summary>
        public Image Picture { get; set; }
    }
}
