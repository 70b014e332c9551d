/*
 * Mutable 2D float vector with arithmetic operators and implicit conversion to and from PointF, so
 * it can be used directly wherever PointF is expected.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics
{
	using System;
	using System.Drawing;

	internal struct Vector2d
	{
		public static readonly Vector2d Zero = new Vector2d(0, 0);
		private float x, y;

		public float X
		{
			get => x;
			set => x = value;
		}

		public float Y
		{
			get => y;
			set => y = value;
		}

		public Vector2d(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public Vector2d(PointF p)
		{
			x = p.X; y = p.Y;
		}

		public override bool Equals(object obj)
		{
			if (obj is Vector2d)
			{
				Vector2d p = (Vector2d)obj;
				// Exact float comparison with no tolerance.
				return X == p.X && Y == p.Y;
			}
			return base.Equals(obj);
		}

		public static bool operator ==(Vector2d p1, Vector2d p2)
		{
			return p1.Equals(p2);
		}

		public static bool operator !=(Vector2d p1, Vector2d p2)
		{
			return !(p1 == p2);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// The ! operator is the same as Normalize, so it yields the unit perpendicular and not a
		/// unit vector in the same direction.
		/// </summary>
		public static Vector2d operator !(Vector2d point)
		{
			return Normalize(point);
		}

		/// <summary>
		/// Maps (x, y) to (-y, x) divided by the length. For example, (3, 4) has length 5 and gives
		/// (-0.8, 0.6). A zero vector gives NaN components.
		/// </summary>
		public static Vector2d Normalize(Vector2d point)
		{
			float length = point.Length;
			return new Vector2d(-point.Y / length, point.X / length);
		}

		public static Vector2d operator *(double scalar, Vector2d point)
		{
			return Multiply(scalar, point);
		}

		private static Vector2d Multiply(double scalar, Vector2d point)
		{
			return new Vector2d((float)(scalar * point.X), (float)(scalar* point.Y));
		}

		/// <summary>
		/// Vector times vector is the dot product, a float: (1, 2)·(3, 4) = 11.
		/// </summary>
		public static float operator *(Vector2d p1, Vector2d p2)
		{
			return Multiply(p1, p2);
		}

		private static float Multiply(Vector2d p1, Vector2d p2)
		{
			return p1.X * p2.X + p1.Y * p2.Y;
		}

		/// <summary>
		/// Divides by multiplying with 1/scalar, so a zero scalar gives infinite or NaN components.
		/// </summary>
		public static Vector2d operator /(Vector2d point, double scalar)
		{
			return Multiply(1.0 / scalar, point);
		}

		public static Vector2d operator +(Vector2d p1, Vector2d p2)
		{
			return Add(p1, p2);
		}

		private static Vector2d Add(Vector2d p1, Vector2d p2)
		{
			return new Vector2d(p1.X + p2.X, p1.Y + p2.Y);
		}

		public static Vector2d operator -(Vector2d p1, Vector2d p2)
		{
			return Subtract(p1, p2);
		}

		private static Vector2d Subtract(Vector2d p1, Vector2d p2)
		{
			return new Vector2d(p1.X - p2.X, p1.Y - p2.Y);
		}


		public static implicit operator PointF(Vector2d p)
		{
			return ToPointF(p);
		}

		public static implicit operator Vector2d(PointF p)
		{
			return new Vector2d(p);
		}

		private static PointF ToPointF(Vector2d p)
		{
			return new PointF(p.X, p.Y);
		}

		public float Length
		{
			get
			{
				return (float)Math.Sqrt(X * X + Y * Y);
			}
		}
	}
}
