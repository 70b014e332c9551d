/*
 * Draws a fixed rectangle as a round-capped dashed outline in the dark control color and reports
 * that rectangle as its repaint area.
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
			// A new pen is made and disposed on each paint call.
			using (Pen pen = new Pen(_color, 1.5f))
			{
				pen.DashStyle = DashStyle.Dash;
				pen.DashCap = DashCap.Round;
				graphics.DrawRectangle(pen, _bounds);
			}
		}

		public override void UpdateScreenArea(IInvalidAreaContainer path)
		{
			path.AddRectangle(_bounds);
		}
	}
}
