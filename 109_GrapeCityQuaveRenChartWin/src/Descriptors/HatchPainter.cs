/*
 * Overlays a 50% hatch of ControlLight over transparent on a rectangle inset by one pixel, which
 * the shadow picker uses to show a disabled look.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	static class HatchPainter
	{
		internal static void FillHatch(System.Drawing.Graphics g, Rectangle r)
		{
			using ( Brush b = new HatchBrush(HatchStyle.Percent50, SystemColors.ControlLight, Color.Transparent) )
				g.FillRectangle(b, Rectangle.Inflate(r, -1, -1));
		}
	}
}
