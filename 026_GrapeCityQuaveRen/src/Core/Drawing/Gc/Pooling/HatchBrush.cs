/*
 * Keeps a hatch style and its two colors, and MapBrush creates a new GrapeCity.Documents hatch
 * brush from them. The target rectangle is ignored. Clone copies the three values into a new
 * instance.
 */
using System.Drawing;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Pooling
{
    internal sealed class HatchBrush: IBrushMapper
    {
        public HatchBrush(Color foreColor, Color backColor, HatchStyle style)
        {
            ForeColor = foreColor;
            BackColor = backColor;
            Style = style;
        }

        public Color ForeColor { get; private set; }
        public Color BackColor { get; private set; }
        public HatchStyle Style { get; private set; }

        public override object Clone()
        {
            return new HatchBrush(ForeColor, BackColor, Style);
        }

        public override GrapeCity.Documents.Drawing.Brush MapBrush(RectangleF boundsRect)
        {
            return new GrapeCity.Documents.Drawing.HatchBrush(Style) { ForeColor = ForeColor, BackColor = BackColor };
        }
    }
}
