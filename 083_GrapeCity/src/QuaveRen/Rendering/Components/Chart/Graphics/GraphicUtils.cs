/*
 * Stateless helpers used in chart drawing: averaging a color array, bounding a polygon, and
 * testing whether a line draws nothing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
    internal sealed class GraphicUtils
	{
		/// <summary>
		/// Channels are summed as floats and each average is truncated. For example, opaque red and
		/// opaque blue give A 255, R 127, G 0, B 127. An empty array returns Color.Empty.
		/// </summary>
		public static Color GetAverageColor(Color[] colors)
		{
			if (colors.Length == 0)
				return Color.Empty;
			float a = 0, r = 0, g = 0, b = 0;
			foreach (Color c in colors)
			{
				r += c.R;
				g += c.G;
				b += c.B;
				a += c.A;
			}
			int count = colors.Length;
			return Color.FromArgb(
				(int)(a / count),
				(int)(r / count),
				(int)(g / count),
				(int)(b / count));
		}

		public static RectangleF GetPolygonBounds(PointF[] polygon)
		{
			// An empty polygon gives an empty rectangle at the origin; otherwise the first point
			// seeds all four extremes.
			PointF p = polygon.Length > 0 ? polygon[0] : PointF.Empty;
			float left, right, top, bottom;
			left = right = p.X;
			top = bottom = p.Y;
			foreach (PointF p1 in polygon)
			{
				if (p1.X < left)
					left = p1.X;
				if (p1.X > right)
					right = p1.X;
				if (p1.Y < top)
					top = p1.Y;
				if (p1.Y > bottom)
					bottom = p1.Y;
			}

			return new RectangleF(left, top, right - left, bottom - top);
		}

		/// <summary>
		/// A missing line is treated the same as one that draws nothing.
		/// </summary>
		public static bool LineIsNullOrInvisible(Line line)
		{
			return (line == null) || line.IsTransparent;
		}
	}
}
