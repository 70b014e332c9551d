/*
 * Describes a hatch fill as a HatchStyle plus foreground and background colors, defaulting to
 * black horizontal lines on a transparent background. Clone goes through the copy constructor, and
 * SameBrush counts two brushes as equal only when the style and both colors match.
 */
using System.Drawing;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Drawing
{
    internal class HatchBrush : Brush
    {
        private Color _foreColor = Color.Black;
        private Color _backColor = Color.Transparent;
        private HatchStyle _style = HatchStyle.Horizontal;

        public HatchBrush() { }

        public HatchBrush(HatchStyle style)
        {
            _style = style;
        }

        public HatchBrush(HatchBrush source)
        {
            _foreColor = source._foreColor;
            _backColor = source._backColor;
            _style = source._style;
        }

        /// <summary>
        /// Visible when either color has a nonzero alpha, so a hatch whose colors are both fully
        /// transparent counts as invisible.
        /// </summary>
        public override bool Visible => _backColor.IsVisible() || _foreColor.IsVisible();

        public HatchStyle Style
        {
            get => _style;
            set => _style = value;
        }

        public Color BackColor { get => _backColor; set => _backColor = value; }

        public Color ForeColor { get => _foreColor; set => _foreColor = value; }

        protected override bool SameBrush(Brush brush)
        {
            HatchBrush hb = brush as HatchBrush;
            return hb != null
                && hb._style == _style
                && hb._foreColor == _foreColor
                && hb._backColor == _backColor;
        }

        internal override Brush Clone()
        {
            return new HatchBrush(this);
        }
    }
}
