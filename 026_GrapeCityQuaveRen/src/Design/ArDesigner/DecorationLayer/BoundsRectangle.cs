/*
 * Draws a fixed rectangle with the shared decoration pen and invalidates that same rectangle.
 * Because the pen is inset, the stroke stays inside the area that gets repainted when the item is
 * added or removed.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
    internal sealed class BoundsRectangle : DecorationItem
    {
        private readonly Rectangle _bounds;

        public BoundsRectangle(Rectangle bounds)
        {
            _bounds = bounds;
        }

        public override void PaintImpl(Graphics graphics)
        {
            var size = _bounds.Size;
            var transformedBounds = new Rectangle(_bounds.Location, size);
            graphics.DrawRectangle(Defaults.DecorationPen, transformedBounds);
        }

        public override void UpdateScreenArea(IInvalidAreaContainer path)
        {
            path.AddRectangle(_bounds);
        }
    }
}
