using System.Diagnostics;

namespace GrapeCity.Viewer.Common
{
	/// <summary> Represents an (x,y) coordinate pair of real numbers. </summary>
	[DebuggerDisplay("X = {_x}, Y = {_y}")]
	public struct Point
	{
		private readonly double _x;
		private readonly double _y;

		/// <summary> Gets the X coordinate of this <see cref="Point"/>. </summary>
		public double X
		{
			get { return _x; }
		}

		/// <summary> Gets the Y coordinate of this <see cref="Point"/>. </summary>
		public double Y
		{
			get { return _y; }
		}

		/// <summary> Gets a <see cref="Point"/> with X=0 and Y=0. </summary>
		public static readonly Point Empty = new Point(0.0, 0.0);

		/// <summary> Initializes member fields. </summary>
		public Point(double x, double y)
		{
			_x = x;
			_y = y;
		}

		/// <summary> Translates this <see cref="Point"/> by the specified amount. </summary>
		public Point Offset(double x, double y)
		{
			return new Point(this._x + x, this._y + y);
		}

		/// <summary> Translates this <see cref="Point"/> by the specified amount. </summary>
		public Point Offset(Size offset)
		{
			// Width is added to X and Height to Y; Offset(Size) moves the point and never resizes
			// anything.
			return new Point(this._x + offset.Width, this._y + offset.Height);
		}

		/// <summary> Tests whether <paramref name="obj"/> is a Point structure with the same X and Y position. </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is Point)) return false;
			Point other = (Point)obj;
			// Exact double comparison, so values that differ only by rounding error are not equal.
			return other.X == this.X && other.Y == this.Y;
		}

		/// <summary> Returns a hash code. </summary>
		public override int GetHashCode()
		{
			// The shift by 13 keeps (a, b) and (b, a) from always giving the same hash, which a
			// plain XOR of X and Y would.
			return X.GetHashCode() ^ (Y.GetHashCode() << 13);
		}

		/// <summary> Translates the given <see cref="Point"/> by a the given <see cref="Size"/>. </summary>
		public static Point operator +(Point p1, Size sz)
		{
			return p1.Offset(sz);
		}

		/// <summary> Negate the Point. </summary>
		public static Point operator -(Point pt)
		{
			// Negates both coordinates, so (3, -2) becomes (-3, 2).
			return new Point(-pt.X, -pt.Y);
		}

		/// <summary> Converts this <see cref="Point"/> to a human-readable string. </summary>
		public override string ToString()
		{
			return string.Format("X = {0}, Y = {1}", X, Y);
		}
	}
}
