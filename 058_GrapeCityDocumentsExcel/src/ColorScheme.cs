namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A ColorScheme starts with Invert mode, a black outline and a light gray colour.
    /// </summary>
    internal class ColorScheme:ElementStyle
    {
        public ButtonAppearance Mode
        {
            get { return this.mode; }
            set { this.mode = value; }
        }
        private ButtonAppearance mode = ButtonAppearance.Invert;

        public ColorScheme()
        {
            // Outline's getter creates the FieldBorder on first read, so this line does not
            // fail on a new instance.
            Outline.Color = System.Drawing.Color.Black;
            Color = System.Drawing.Color.LightGray;
        }

        public ColorPalette Palette => palette;
        /// <summary>
        /// The palette is readonly and created per instance. It is shared with clones because the
        /// base Clone is shallow.
        /// </summary>
        private readonly ColorPalette palette = new ColorPalette();
    }
}
