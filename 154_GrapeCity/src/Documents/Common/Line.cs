/*
 * Holds a segment as two points and compares lines by exact equality of both endpoints in order,
 * so a line from A to B differs from one from B to A.
 */
using System;

namespace GrapeCity.Documents.Common
{
	internal struct Line : IEquatable<Line>
	{
		public System.Drawing.PointF Start;
		public System.Drawing.PointF End;

		#region ctor

		public Line(System.Drawing.PointF start, System.Drawing.PointF end)
		{
			Start = start;
			End = end;
		}

		#endregion

		#region Equals

		public override bool Equals(object obj)
		{
			if (!(obj is Line)) return false;
			return Equals((Line)obj);
		}

		public override int GetHashCode()
		{
			// Equal lines have equal endpoints and therefore equal hashes.
			return Start.GetHashCode() & End.GetHashCode();
		}

		public bool Equals(Line other)
		{
			return Start == other.Start && End == other.End;
		}

		public static bool operator ==(Line v1, Line v2)
		{
			return v1.Equals(v2);
		}

		public static bool operator !=(Line v1, Line v2)
		{
			return !v1.Equals(v2);
		}

		#endregion
	}
}
