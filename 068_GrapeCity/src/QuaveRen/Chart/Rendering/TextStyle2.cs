using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    /// <summary>
    /// Text style defaults: 8pt generic sans-serif, black, Size 0.
    /// </summary>
    internal class TextStyle2 
    {
        private float size = 0;
        public Font Font;
        private Color color = Color.Black;

        public TextStyle2 ()
        {
            Font = new Font (FontFamily.GenericSansSerif, 8);
        }

        /// <summary>
        /// Copies Size, Font and Color into a TextStyle3. The Font instance is shared, not copied.
        /// </summary>
        public TextStyle3 ToTextFormat ()
        {
            return new TextStyle3
            {
                azew = size,
                azer = Font,
                azev = color
            };
        }
        public float Size
        {
            get { return size; }
            set { size = value; }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }
    }
}
