/*
 * Static helpers for colour and geometry: a channel-by-channel average of a colour array, and the
 * axis-aligned bounding rectangle of a point set, either of any length or of exactly four points.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Graphics
{
  internal sealed class GraphicsUtils
  {
		public static Color GetAverageColor(Color[] colors)
		{
			// An empty array yields Color.Empty instead of dividing by zero.
			if (colors.Length == 0)
				return Color.Empty;

			// Sums are kept as floats, and the int cast truncates each average. For example, reds
			// of 255 and 0 average to 127.5, which is stored as 127.
			float red = 0, green = 0, blue = 0, alpha = 0;
			foreach (Color c in colors)
			{
				red += c.R;
				green += c.G;
				blue += c.B;
				alpha += c.A;
			}

			return Color.FromArgb((int)(alpha / colors.Length), (int)(red / colors.Length),
								  (int)(green / colors.Length), (int)(blue / colors.Length));
		}

		public static RectangleF GetPolygonBounds(PointF[] polygon)
		{
			if (polygon == null || polygon.Length == 0)
				return Rectangle.Empty;

			// Seeding min and max from the first point keeps the bounds correct even when every
			// coordinate is negative.
			float xMin = polygon[0].X, xMax = polygon[0].X, yMin = polygon[0].Y, yMax = polygon[0].Y;
			foreach (PointF p in polygon)
			{
				if (p.X < xMin) xMin = p.X;
				if (p.X > xMax) xMax = p.X;
				if (p.Y < yMin) yMin = p.Y;
				if (p.Y > yMax) yMax = p.Y;
			}
			return new RectangleF(xMin, yMin, xMax - xMin, yMax - yMin);
		}

		public static RectangleF GetBoundingRectangle(PointF[] p)
		{
			if (p.Length != 4)
				throw new ArgumentException("Polygon should have 4 points");

			float xMin = Math.Min(Math.Min(p[0].X, p[1].X), Math.Min(p[2].X, p[3].X));
			float xMax = Math.Max(Math.Max(p[0].X, p[1].X), Math.Max(p[2].X, p[3].X));

			float yMin = Math.Min(Math.Min(p[0].Y, p[1].Y), Math.Min(p[2].Y, p[3].Y));
			float yMax = Math.Max(Math.Max(p[0].Y, p[1].Y), Math.Max(p[2].Y, p[3].Y));

			return new RectangleF(xMin, yMin, xMax - xMin, yMax - yMin);
		}
  }
}
