namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// A run of cell, header/footer or label text drawn in a rectangle with its font, colour,
    /// alignment, wrapping and rotation; an optional hyperlink covers Anchor (else the text
    /// rectangle). Written from its callers.
    /// </summary>
    internal class TextElement : DrawingElement
    {
        public string Text;
        /// <summary>The cell's text before wrapping or shrinking changed it.</summary>
        public string OriginalText;
        public FontStyleKey Format;
        public double FontSize;
        public Color2 Foreground;
        public DoubleRect TextBounds;
        public DoubleRect? ClipBounds;
        public DoubleRect? Anchor;
        public string Link;
        public HorizontalAlignment HorizontalAlign;
        public VerticalAlignment VerticalAlign;
        public double Rotation;
        public int Indent;
        public bool IsWrapped;
        public bool ShrinkToFit;
        public bool JustifyLastLine;
        /// <summary>Characters stacked one under another (as rotation 255).</summary>
        public bool IsVertical;
        /// <summary>How text too long for its rectangle is cut (with an ellipsis); none by default.</summary>
        public GrapeCity.Documents.Text.TrimmingGranularity Trimming;

        public TextElement() : base(false)
        {
        }

        protected override void Offset(double dx, double dy)
        {
            TextBounds.Offset(dx, dy);
            if (ClipBounds.HasValue)
            {
                DoubleRect clip = ClipBounds.Value;
                clip.Offset(dx, dy);
                ClipBounds = clip;
            }
            if (Anchor.HasValue)
            {
                DoubleRect anchor = Anchor.Value;
                anchor.Offset(dx, dy);
                Anchor = anchor;
            }
        }

        /// <summary>The font grows with the vertical factor, as the text's line height does.</summary>
        protected override void Scale(double sx, double sy)
        {
            TextBounds.Scale(sx, sy);
            if (ClipBounds.HasValue)
            {
                DoubleRect clip = ClipBounds.Value;
                clip.Scale(sx, sy);
                ClipBounds = clip;
            }
            if (Anchor.HasValue)
            {
                DoubleRect anchor = Anchor.Value;
                anchor.Scale(sx, sy);
                Anchor = anchor;
            }
            FontSize *= sy;
        }
    }
}
