/*
 * Sets up a Graphics to draw in twips and caches the DPI of a 1x1 bitmap's Graphics.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	internal static class GraphicsExtensions
	{
	    public static Graphics TwipsUnit(this Graphics graphics)
		{
			graphics.PageUnit = GraphicsUnit.Point;
			// Points scaled by 0.05 give a twentieth of a point per unit, so 1440 units are 72
			// points, one inch.
			graphics.PageScale = 0.05f;
			return graphics;
		}

		private static PointF _screenResolution;
		public static PointF ScreenResolution
		{
			get
			{
				// An empty point, with both values zero, means the resolution has not been
				// measured yet.
				if (_screenResolution.IsEmpty)
				{
					using (Bitmap bmp = new Bitmap(1, 1))
					using (Graphics g = Graphics.FromImage(bmp))
						_screenResolution = new PointF(g.DpiX, g.DpiY);
				}
				return _screenResolution;
			}
		}

	}
}
