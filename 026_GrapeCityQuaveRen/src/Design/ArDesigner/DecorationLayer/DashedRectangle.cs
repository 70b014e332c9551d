/*
 * Paints a dashed, round-capped outline in the system's dark control colour around fixed bounds,
 * and invalidates those bounds when the item is added or removed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
    internal sealed class DashedRectangle : DecorationItem
    {
        private readonly Rectangle _bounds;
        private readonly Color _color = SystemColors.ControlDark;

        public DashedRectangle(Rectangle bounds)
        {
            _bounds = bounds;
        }
        
        public override void PaintImpl(Graphics graphics)
        {
            // A new 1.5-wide pen is created and disposed on each paint, so no pen state is shared
            // between items.
            using (var decorationPen = new Pen(_color, 1.5f))
            {
                decorationPen.DashStyle = DashStyle.Dash;
                decorationPen.DashCap = DashCap.Round;

                graphics.DrawRectangle(decorationPen, _bounds);
            }
        }

        public override void UpdateScreenArea(IInvalidAreaContainer path)
        {
            path.AddRectangle(_bounds);
        }
    }
}
