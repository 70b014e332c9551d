/*
 * Static helpers for chart drawing: averaging colors, bounding a point set, and testing whether a
 * line style draws anything.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	internal sealed class GraphicUtils
	{
		public GraphicUtils()
		{
		}

		public static Color GetAverageColor(Color[] colors)
		{
			if (colors.Length == 0)
			{
				return Color.Empty;
			}
			float r = 0, g = 0, b = 0, a = 0;
			foreach (Color color in colors)
			{
				r += color.R;
				g += color.G;
				b += color.B;
				a += color.A;
			}
			// Each channel is averaged and truncated; for example, A values 255 and 0 give 127.
			return Color.FromArgb((int)(a / colors.Length), (int)(r / colors.Length), (int)(g / colors.Length), (int)(b / colors.Length));
		}

		public static RectangleF GetPolygonBounds(PointF[] polygon)
		{
			// An empty array yields a zero-size rectangle at the origin.
			PointF temp = polygon.Length == 0 ? PointF.Empty : polygon[0];
			float xMin = temp.X, xMax = temp.X, yMin = temp.Y, yMax = temp.Y;
			foreach (PointF p in polygon)
			{
				if (p.X < xMin) xMin = p.X;
				if (p.X > xMax) xMax = p.X;
				if (p.Y < yMin) yMin = p.Y;
				if (p.Y > yMax) yMax = p.Y;
			}
			return new RectangleF(xMin, yMin, xMax - xMin, yMax - yMin);
		}

		public static bool LineIsNullOrInvisible(Line line)
		{
			// True for a null line or one that reports itself transparent.
			return (
				line == null || line.IsTransparent);
		}
	}
}
