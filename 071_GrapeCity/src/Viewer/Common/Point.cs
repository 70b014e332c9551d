/*
 * Immutable two-dimensional point of doubles; Offset and the + operator return new points instead
 * of changing this one, and Empty is the default (0, 0).
 */
using System.Diagnostics;

namespace GrapeCity.Viewer.Common
{
	[DebuggerDisplay("X = {_x}, Y = {_y}")]
	public struct Point
	{
		public static readonly Point Empty;

		private readonly double _x;
		private readonly double _y;

		static Point()
		{
		}

		public Point(double x, double y)
		{
			_x = x;
			_y = y;
		}

		public double Y => _y;

		public double X => _x;

		public Point Offset(double x, double y)
		{
			return new Point(_x + x, _y + y);
		}

		public Point Offset(Size offset)
		{
			return new Point(_x + offset.Width, _y + offset.Height);
		}

		public override int GetHashCode()
		{
			// Y's hash is shifted left by 13 bits so that points with swapped coordinates, such as
			// (1, 2) and (2, 1), usually hash differently.
			return X.GetHashCode() ^ (Y.GetHashCode() << 13);
		}

		public static Point operator +(Point p1, Size sz)
		{
			return p1.Offset(sz);
		}

		public static Point operator -(Point pt)
		{
			return new Point(-pt.X, -pt.Y);
		}

		public override string ToString()
		{
			return $"X = {X}, Y = {Y}";
		}
	}
}
