/*
 * Wraps one color and maps it to a document solid brush, ignoring the target rectangle. Each call
 * to MapBrush or Clone creates a new object.
 */
namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Internals
{
    using System.Drawing;
    using Documents.Drawing;

    internal sealed class SolidBrushEx : MappableBrush
    {
        public SolidBrushEx(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }

        public override object Clone()
        {
            return new SolidBrushEx(this.Color);
        }

        public override Documents.Drawing.Brush MapBrush(RectangleF _)
        {
            return new Documents.Drawing.SolidBrush(this.Color);
        }
    }
}
