/*
 * A decoration item that outlines a fixed rectangle with the shared decoration pen and reports
 * that same rectangle as its repaint area.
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
			Size size = _bounds.Size;
			var outerBound = new Rectangle(_bounds.Location, size);
			graphics.DrawRectangle(Defaults.DecorationPen, outerBound);
		}

		public override void UpdateScreenArea(IInvalidAreaContainer path)
		{
			path.AddRectangle(_bounds);
		}
	}
}
