using System;

namespace GrapeCity.Documents.Svg
{
	/// <exclude/>
	internal struct SvgPoint : IEquatable<SvgPoint>
	{
		private SvgLength x;
		private SvgLength y;

		/// <summary>
		/// Constructs a SvgPoint.
		/// </summary>
		/// <param name="x">The X-coordinate of the point.</param>
		/// <param name="y">The Y-coordinate of the point.</param>
		public SvgPoint(SvgLength x, SvgLength y)
		{
			// Both coordinates are checked before the point can exist, so a stored coordinate has
			// always passed d().
			if (!x.d())
				throw SvgException.LengthNotAllowed(x, "SvgPointListAttribute");

			this.x = x;

			if (!y.d())
				throw SvgException.LengthNotAllowed(y, "SvgPointListAttribute");

			this.y = y;
		}

		/// <summary>
		/// Gets the SvgLength that corresponds to the 'x' attribute of the point.
		/// </summary>
		public SvgLength X { get => this.x; set { if (!value.d()) throw SvgException.LengthNotAllowed(value, "SvgPointListAttribute"); this.x = value; } }

		/// <summary>
		/// Gets the SvgLength that corresponds to the 'y' attribute of the point.
		/// </summary>
		public SvgLength Y { get => this.y; set { if (!value.d()) throw SvgException.LengthNotAllowed(value, "SvgPointListAttribute"); this.y = value; } }

		public bool Equals(SvgPoint other)
		{
			return other.x.Equals(this.x) && other.y.Equals(this.y);
		}

		public override bool Equals(object obj)
		{
			return obj is SvgPoint p && this.Equals(p);
		}

		public override int GetHashCode()
		{
			uint h1 = (uint)x.GetHashCode();
			uint h2 = (uint)y.GetHashCode();
			// Rotating y by 15 bits keeps (a,b) and (b,a) from always hashing the same, as a plain
			// XOR would.
			h1 = (h1 ^ (h2 << 15 | h2 >> 17)); // Use XOR-shift-rot hash
			return (int)h1;
		}

		public override string ToString()
		{
			return x.ToString() + "," + y.ToString();
		}
	}
}
