/*
 * Converts between the viewer's common geometry and color types, aliased with a G prefix, and
 * their System.Drawing counterparts. Going to System.Drawing narrows double to float or int.
 */
using System.Drawing;
using GrapeCity.Viewer.Common;

using GColor=GrapeCity.Viewer.Common.Color;
using Color=System.Drawing.Color;
using GPoint=GrapeCity.Viewer.Common.Point;
using Point=System.Drawing.Point;
using GSize=GrapeCity.Viewer.Common.Size;
using Size=System.Drawing.Size;
using GRect=GrapeCity.Viewer.Common.Rect;
using Rect=System.Drawing.Rectangle;

namespace GrapeCity.QuaveRen.Viewer.Win
{
	internal static class Extensions
	{
		public static Color ToSystem(this GColor c)
		{
			return Color.FromArgb(c.ToArgb());
		}

		public static PointF ToSystem(this GPoint p)
		{
			return new PointF((float) p.X, (float) p.Y);
		}

		/// <summary>
		/// The int cast truncates toward zero: 2.7 becomes 2 and -2.7 becomes -2.
		/// </summary>
		public static Point ToSystemI(this GPoint p)
		{
			return new Point((int) p.X, (int) p.Y);
		}

		public static SizeF ToSystem(this GSize s)
		{
			return new SizeF((float) s.Width, (float) s.Height);
		}

		/// <summary>
		/// Each dimension is rounded to the nearest integer, so 95.6 becomes 96.
		/// </summary>
		public static Size ToSystemRound(this GSize s)
		{
			return Size.Round(s.ToSystem());
		}

		public static RectangleF ToSystem(this GRect s)
		{
			return new RectangleF((float) s.X, (float) s.Y, (float) s.Width, (float) s.Height);
		}

		public static GRect ToRect(this RectangleF s)
		{
			return new GRect((double) s.X, (double) s.Y, (double) s.Width, (double) s.Height);
		}

		public static GRect ToRect(this Rectangle s)
		{
			return new GRect((double) s.X, (double) s.Y, (double) s.Width, (double) s.Height);
		}

		public static GPoint ToPoint(this PointF s)
		{
			return new GPoint(s.X, s.Y);
		}

		public static GPoint ToPoint(this Point s)
		{
			return new GPoint(s.X, s.Y);
		}

		/// <summary>
		/// The rectangle is a struct, so the caller's value is unchanged. Offsetting (10,20) by
		/// (5,-3) gives (15,17) with the same size.
		/// </summary>
		public static RectangleF OffsetBy(this RectangleF rc, PointF p)
		{
			var result = rc;
			result.Location += new SizeF(p);
			return result;
		}
	}
}
