using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    /// <summary>
    /// Text style defaults: 8pt generic sans-serif, black, Size 0.
    /// </summary>
    internal class TextStyle2 
    {
    	// Text alignment and the vertical flag of label text; the label code copies them into the
    	// text format it draws with.
    	internal GrapeCity.QuaveRen.Chart.Graphics.TextAlign Alignment { get; set; }
    	internal bool Effect { get; set; }

    	// The names the renderers use for these members.
    	internal float baby => Size;
    	internal Color babz => Color;
    	internal Font mqy => Font;

        private float size = 0;
        public Font Font;
        private Color color = Color.Black;

        public TextStyle2 ()
        {
            Font = new Font (FontFamily.GenericSansSerif, 8);
        }

        /// <summary>
        /// Copies Size, Font and Color into a Shape2. The Font instance is shared, not copied.
        /// </summary>
        public Shape2 ToTextFormat ()
        {
            return new Shape2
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
