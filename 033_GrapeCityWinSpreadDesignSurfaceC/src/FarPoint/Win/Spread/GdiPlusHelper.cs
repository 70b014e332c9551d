/*
 * Builds a closed GraphicsPath around a rectangle whose four corners each take their own radius,
 * tracing clockwise from the top-left arc through straight edges joined by the corner arcs.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win.Spread
{
	internal static class GdiPlusHelper
	{
		internal static GraphicsPath CreateRoundRectangle(RectangleF rectangle, float topLeftRadius, float topRightRadius, float bottomRightRadius, float bottomLeftRadius)
		{
			GraphicsPath path = new GraphicsPath();
			float l = rectangle.Left;
			float t = rectangle.Top;
			float w = rectangle.Width;
			float h = rectangle.Height;

			// A corner with radius zero or less gets no arc, so its two edge lines meet sharply;
			// e.g. radius 2 at left 10 adds a 4-wide arc box at x 10, and the top line starts at x
			// 12.
			if (topLeftRadius > 0)
				path.AddArc(l, t, topLeftRadius * 2, topLeftRadius * 2, 180, 90);
			path.AddLine(l + topLeftRadius, t, (l + w) - topRightRadius, t);
			if (topRightRadius > 0)
				path.AddArc((l + w) - (topRightRadius * 2), t, topRightRadius * 2, topRightRadius * 2, 270, 90);
			path.AddLine(l + w, t + topRightRadius, l + w, (t + h) - bottomRightRadius);
			if (bottomRightRadius > 0)
				path.AddArc((l + w) - (bottomRightRadius * 2), (t + h) - (bottomRightRadius * 2), bottomRightRadius * 2, bottomRightRadius * 2, 0, 90);
			path.AddLine((l + w) - bottomRightRadius, t + h, l + bottomLeftRadius, t + h);
			if (bottomLeftRadius > 0)
				path.AddArc(l, (t + h) - (bottomLeftRadius * 2), bottomLeftRadius * 2, bottomLeftRadius * 2, 90, 90);
			path.AddLine(l, (t + h) - bottomLeftRadius, l, t + topLeftRadius);
			// CloseFigure joins the end of the left edge back to the start of the first arc or
			// line.
			path.CloseFigure();

			return path;
		}
		
    }
}
