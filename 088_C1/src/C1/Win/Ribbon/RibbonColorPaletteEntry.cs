using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Describes one swatch: a colour, its palette, a display name and a description.
    /// </summary>
    internal class RibbonColorPaletteEntry
    {
        private RibbonColorPalette palette;
        private Color color;
        private string colorName;
        private string description;

        internal RibbonColorPaletteEntry(RibbonColorPalette palette, Color color)
        {
            this.palette = palette;
            this.color = color;
            // Only named colours get a name automatically. Colours built from ARGB values get an
            // empty name.
            if (color.IsNamedColor)
            {
                this.colorName = color.Name;
            }
            else
            {
                this.colorName = string.Empty;
            }
            this.description = string.Empty;
        }

        internal RibbonColorPaletteEntry(RibbonColorPalette palette, Color color, string colorName)
            : this(palette, color, colorName, string.Empty)
        {
        }

        internal RibbonColorPaletteEntry(RibbonColorPalette palette, Color color, string colorName, string description)
        {
            this.palette = palette;
            this.color = color;
            this.colorName = colorName;
            this.description = description;
        }

        public RibbonColorPalette Palette
        {
            get { return this.palette; }
        }

        public Color Color
        {
            get { return this.color; }
        }

        public string ColorName
        {
            get { return this.colorName; }
        }

        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        /// <summary>
        /// Setting a new colour this way also replaces the name, so a custom name is dropped unless
        /// the colour is a named colour.
        /// </summary>
        public void SetColor(Color color)
        {
            this.color = color;
            if (color.IsNamedColor)
            {
                this.colorName = color.Name;
                return;
            }
            this.colorName = string.Empty;
        }

        /// <summary>
        /// The given name is stored as is, whether or not the colour is a named colour.
        /// </summary>
        public void SetColor(Color color, string colorName)
        {
            this.color = color;
            this.colorName = colorName;
        }
    }
}
