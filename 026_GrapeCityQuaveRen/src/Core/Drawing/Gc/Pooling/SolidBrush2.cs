/*
 * Single-color fill: MapBrush returns a new GrapeCity.Documents solid brush of Color for any
 * rectangle, and Clone copies the color.
 */
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GcDrawing = GrapeCity.Documents.Drawing;

namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Pooling
{
    internal sealed class SolidBrush2: IBrushMapper
    {
        public SolidBrush2(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }

        public override object Clone()
        {
            return new SolidBrush2(Color);
        }

        public override GrapeCity.Documents.Drawing.Brush MapBrush(RectangleF boundsRect)
        {
            return new GcDrawing.SolidBrush(Color);
        }
    }
}
