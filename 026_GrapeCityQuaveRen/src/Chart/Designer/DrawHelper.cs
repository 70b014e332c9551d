/*
 * Greys out a disabled button by laying a 50% ControlLight hatch with transparent gaps over its
 * bounds, shrunk one pixel per side.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	internal static class DrawHelper
	{
		internal static void DrawDisabled(System.Drawing.Graphics g, Rectangle bounds)
		{
			using (Brush disabledBrush = new HatchBrush(HatchStyle.Percent50, SystemColors.ControlLight, Color.Transparent))
				g.FillRectangle(disabledBrush, Rectangle.Inflate(bounds, -1, -1));
		}
	}
}
