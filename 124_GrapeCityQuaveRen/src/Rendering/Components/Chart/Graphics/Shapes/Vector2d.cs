using System;

using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
	/// <summary>
	/// 2-vector defined by two float numbers.
	/// </summary>
	internal struct Vector2d
	{
		/// <summary>
		/// Coordinates are mutable; since this is a struct, a changed copy does not affect Zero.
		/// </summary>
		public static readonly Vector2d Zero = new Vector2d(0, 0);
		private float x;
		private float y;

		/// <summary>
		/// Get or set x parameter of the vector.
		/// </summary>
		public float X
		{
			get{ return x; }

			set{ x = value; }
		}

		/// <summary>
		/// Get or set y parameter of the vector.
		/// </summary>
		public float Y
		{
			get{ return y; }

			set{ y = value; }
		}

		/// <summary>
		/// Constructs Vector2d.
		/// </summary>
		/// <param name="x">X parameter of Vector2d.</param>
		/// <param name="y">Y parameter of Vector2d.</param>
		public Vector2d(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// Constructs Vector2d from PointF.
		/// </summary>
		/// <param name="p">PointF to construct from.</param>
		public Vector2d(System.Drawing.PointF p)
		{
			this.x = p.X;
			this.y = p.Y;
		}

		/// <summary>
		/// Determines whether the specified System.Object is equal to this instance.
		/// </summary>
		/// <returns>True if the specified System.Object is equal to this instance; otherwise, false</returns>
		/// <param name="obj">The System.Object to compare with the current System.Object. </param>
		public override bool Equals(object obj)
		{
			if ( !( obj is Vector2d ) )
			{
				return base.Equals(obj);
			}

			Vector2d p = (Vector2d) obj;

			// Exact float comparison, with no tolerance.
			return ( ( this.X == p.X ) && ( this.Y == p.Y ) );
		}

		/// <summary>
		/// Operator == for Vector2d.
		/// </summary>
		/// <param name="p1">First Vector2d.</param>
		/// <param name="p2">Second Vector2d.</param>
		/// <returns>True if vectors are equal, otherwise false.</returns>
		public static bool operator == (Vector2d p1, Vector2d p2)
		{
			// Boxing a struct never gives null, so this always falls through to Equals.
			if ((object)p1 == null)
				return ((object)p2 == null);

			return p1.Equals(p2);
		}

		/// <summary>
		/// Operator == for Vector2d.
		/// </summary>
		/// <param name="p1">First Vector2d.</param>
		/// <param name="p2">Second Vector2d.</param>
		/// <returns>True if vectors are not equal, otherwise false.</returns>
		public static bool operator != (Vector2d p1, Vector2d p2)
		{
			return !(p1 == p2);
		}

        /// <summary>
        /// Serves as a hash function for a particular type, suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        public override int GetHashCode()
        {
            // Not derived from X and Y, which Equals compares, so it is not fit for hashing.
            return base.GetHashCode();
        }

        /// <summary>
        /// Normal vector to this Vector2d, normalized.
        /// </summary>
        /// <param name="point">Vector2d to that we calculate normal vector.</param>
        /// <returns>Normal vector to the point Vector2d.</returns>
        public static Vector2d operator !(Vector2d point)
		{
			// Gives the unit perpendicular, not the unit vector itself, for example (3,4) becomes
			// (-0.8,0.6).
			return Vector2d.Normalize(point);
		}

		/// <summary>
		/// Normal vector to this Vector2d, normalized.
		/// </summary>
		/// <param name="point">Vector2d to that we calculate normal vector.</param>
		/// <returns>Normal vector to the vector2d.</returns>
		public static Vector2d Normalize(Vector2d point)
		{
			// A zero-length vector divides by zero and gives NaN components.
			float length = point.Length;
			return new Vector2d(-point.y / length, point.x / length);
		}

		/// <summary>
		/// Scalar multiplication of Vector2d.
		/// </summary>
		/// <param name="scalar">Scalar to multiply with.</param>
		/// <param name="point">Vector2d to multiply.</param>
		/// <returns>Result of multiplication.</returns>
		public static Vector2d operator *(double scalar, Vector2d point)
		{
			return Vector2d.Multiply(scalar, point);
		}

		/// <summary>
		/// Scalar multiplication of Vector2d.
		/// </summary>
		/// <param name="scalar">Scalar to multiply with.</param>
		/// <param name="point">Vector2d to multiply.</param>
		/// <returns>Result of multiplication.</returns>
		private static Vector2d Multiply(double scalar, Vector2d point)
		{
			return new Vector2d((float)(scalar * point.X), (float)(scalar * point.Y));
		}

		/// <summary>
		/// Scalar of two Vector2d.
		/// </summary>
		/// <param name="p1">First vector.</param>
		/// <param name="p2">Second vector.</param>
		/// <returns>Result of scalar.</returns>
		public static float operator *(Vector2d p1, Vector2d p2)
		{
			// Dot product, which returns a float rather than a vector, for example (1,2)*(3,4) =
			// 11.
			return Vector2d.Multiply(p1, p2);
		}

		/// <summary>
		/// Vector2d / double.
		/// </summary>
		/// <param name="point">Vector2d to divide.</param>
		/// <param name="scalar">Value to divide with.</param>
		/// <returns>Result of division.</returns>
		public static Vector2d operator / (Vector2d point, double scalar)
		{
			// Dividing by 0 gives infinite or NaN components rather than throwing.
			return Vector2d.Multiply(1.0 / scalar, point);
		}

		/// <summary>
		/// Scalar of two Vector2d.
		/// </summary>
		/// <param name="p1">First vector.</param>
		/// <param name="p2">Second vector.</param>
		/// <returns>Result of scalar.</returns>
		private static float Multiply(Vector2d p1, Vector2d p2)
		{
			return ((p1.X * p2.X) + (p1.Y * p2.Y));
		}

		/// <summary>
		/// Add two Vector2ds.
		/// </summary>
		/// <param name="p1">First addend.</param>
		/// <param name="p2">Second addend.</param>
		/// <returns>Result of addition.</returns>
		public static Vector2d operator +(Vector2d p1, Vector2d p2)
		{
			return Vector2d.Add(p1, p2);
		}

		/// <summary>
		/// Add two Vector2ds.
		/// </summary>
		/// <param name="p1">First addend.</param>
		/// <param name="p2">Second addend.</param>
		/// <returns>Result of addition.</returns>
		private static Vector2d Add(Vector2d p1, Vector2d p2)
		{
			return new Vector2d(p1.X + p2.X, p1.Y + p2.Y);
		}

		/// <summary>
		///  Subtract two Vector2ds.
		/// </summary>
		/// <param name="p1">Minuend.</param>
		/// <param name="p2">Subtrahend.</param>
		/// <returns>Difference result.</returns>
		public static Vector2d operator -(Vector2d p1, Vector2d p2)
		{
			return Vector2d.Subtract(p1, p2);
		}

		/// <summary>
		///  Subtract two Vector2ds.
		/// </summary>
		/// <param name="p1">Minuend.</param>
		/// <param name="p2">Subtrahend.</param>
		/// <returns>Difference result.</returns>
		private static Vector2d Subtract(Vector2d p1, Vector2d p2)
		{
			return new Vector2d(p1.X - p2.X, p1.Y - p2.Y);
		}

		/// <summary>
		/// Convert to Drawing PointF.
		/// </summary>
		/// <param name="p">PointF to convert from.</param>
		/// <returns>Converted PointF.</returns>
		public static implicit operator PointF(Vector2d p)
		{
			return Vector2d.ToPointF(p);
		}

		/// <summary>
		/// Convert from Drawing PointF.
		/// </summary>
		/// <param name="p">PointF to convert from.</param>
		/// <returns>Converted Vector2d.</returns>
		public static implicit operator Vector2d(PointF p)
		{
			return new Vector2d(p);
		}

		/// <summary>
		/// Convert to Drawing PointF.
		/// </summary>
		/// <param name="p">PointF to convert from.</param>
		/// <returns>Converted PointF.</returns>
		private static PointF ToPointF(Vector2d p)
		{
			return new PointF(p.X, p.Y);
		}

		/// <summary>
		/// Returns length of this Vector2d.
		/// </summary>
		public float Length
		{
			get
			{
				// Computed in float before widening, so very large components can overflow to
				// infinity.
				return ( (float) Math.Sqrt( (double) ( X * X + Y * Y ) ) );
			}
		}
	}
}
