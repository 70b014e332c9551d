/*
 * Provides static helpers that average a set of colours and find the axis-aligned bounding
 * rectangle of a point list or of exactly four points.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	using System;
	using System.Drawing;
	using System.Linq;
	using System.Text;

	using GrapeCity.QuaveRen.Chart.Graphics;

	internal sealed class GeometryHelpers
	{
		/// <summary>
		/// Each channel is averaged separately and truncated to an integer; for R values 10 and 15
		/// the sum is 25, 25/2 = 12.5, and the result is 12. An empty array gives Color.Empty.
		/// </summary>
		public static Color AverageColor(Color[] a)
		{
			if (a.Length == 0)
				return Color.Empty;

			float b, c, d, e = b = c = d = 0;
			foreach (Color f in a)
			{
				b += f.R; c += f.G; d += f.B; e += f.A;
			}

			return Color.FromArgb((int)(e / a.Length), (int)(b / a.Length),
			   (int)(c / a.Length), (int)(d / a.Length));
		}

		/// <summary>
		/// Tracks the minimum and maximum X and Y over all points; for (1,5) and (4,2) this gives X
		/// 1..4 and Y 2..5, so the result is (1, 2, 3, 3). Null or empty input gives an empty
		/// rectangle.
		/// </summary>
		public static RectangleF GetBoundingRect(PointF[] a)
		{
			if (a == null || a.Length == 0)
				return Rectangle.Empty;

			float b = a[0].X, c = a[0].X;

			float d = a[0].Y, e = a[0].Y;

			foreach (PointF f in a)
			{
				if (f.X < b)
					b = f.X;

				if (f.X > c)
					c = f.X;

				if (f.Y < d)
					d = f.Y;

				if (f.Y > e)
					e = f.Y;
			}

			return new RectangleF(b, d, c - b, e - d);
		}

		/// <summary>
		/// Gives the same result as GetBoundingRect but takes exactly four points and throws for
		/// any other count.
		/// </summary>
		public static RectangleF GetQuadBounds(PointF[] a)
		{
			if (a.Length != 4)
				throw new ArgumentException(StringTable.GetString(38581));

			float b = Math.Min(
						Math.Min(a[0].X, a[1].X),
							 Math.Min(a[2].X, a[3].X));

			float c = Math.Max(
						Math.Max(a[0].X, a[1].X),
							 Math.Max(a[2].X, a[3].X));

			float d = Math.Min(
						Math.Min(a[0].Y, a[1].Y),
							 Math.Min(a[2].Y, a[3].Y));

			float e = Math.Max(
						Math.Max(a[0].Y, a[1].Y),
							 Math.Max(a[2].Y, a[3].Y));

			return new RectangleF(b, d, c - b, e - d);
		}
	}
}
