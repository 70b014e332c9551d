/*
 * Overlays a 50% hatch of ControlLight on a rectangle shrunk by 1 px per side, leaving the other
 * half of the pixels as already drawn.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	internal static class HatchPainter
	{
		internal static void FillHatchBackground(System.Drawing.Graphics g, Rectangle selRect)
		{
			using (Brush br = 
					   new HatchBrush(HatchStyle.Percent50,
									  SystemColors.ControlLight,
									  Color.Transparent))
				g.FillRectangle(br, Rectangle.Inflate(selRect,-1,-1));
		}
	}
}
