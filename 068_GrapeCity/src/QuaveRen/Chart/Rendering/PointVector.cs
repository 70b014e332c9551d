/*
 * Stores a two-component float vector with dot product, addition, subtraction, scaling by a double
 * and a unit perpendicular. It converts implicitly to and from System.Drawing.PointF, so it can be
 * used wherever a PointF is expected. The azex, azey and azez members expose X, Y and Length under
 * a second set of names.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal struct PointVector
	{
		// The names the renderers use for these members.
		internal float azex { get => X; set => X = value; }
		internal float azey { get => Y; set => Y = value; }
		internal float azez => Length;

		/// <summary>
		/// Never assigned, so it holds the default (0, 0).
		/// </summary>
		public static readonly PointVector Empty;

		private float x;

		public float X
		{
			get
			{
				return this.x;
			}
			set
			{
				this.x = value;
			}
		}

		private float y;

		public float Y
		{
			get
			{
				return this.y;
			}
			set
			{
				this.y = value;
			}
		}

		public PointVector(float x, float y)
		{ 	
			this.x = x;
			this.y = y;
		}

		public PointVector(PointF point)
		{ 	
			this.x = point.X;
			this.y = point.Y;
		}

		public static bool operator == (PointVector p1, PointVector p2)
		{
			if (object.ReferenceEquals(p1, null))
			{
				return object.ReferenceEquals(p2, null);
			}
			return p1.Equals(p2);
		}

		public static bool operator != (PointVector p1, PointVector p2)
		{
			return !(p1 == p2);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Unary operator. Returns the unit vector rotated to 90 degrees in 2D.
		/// </summary>
		public static PointVector operator ! (PointVector point)
		{
			return Perpendicular(point);
		}

		/// <summary>
		/// Returns the unit vector rotated to 90 degrees in 2D.
		/// </summary>
		public static PointVector Perpendicular(PointVector point)
		{
			float length = point.Length;
			// Turns (x, y) into (-y, x) and divides by the length. For example (3, 4) has length 5
			// and gives (-0.8, 0.6). A zero vector gives NaN components from 0 / 0.
			return new PointVector(-point.Y / length, point.X / length);
		}

		//----------------------------------------
		//
		// Binary Operators
		//
		//----------------------------------------
		#region Binary Operators
		public static PointVector operator * (double scalar, PointVector point)
		{
			// Only scalar-times-vector is defined for scaling; the scalar must be on the left.
			return Multiply(scalar, point); 
		}

		/// <summary>
		/// Dot product operator.
		/// </summary>
		public static float operator * (PointVector p1, PointVector p2)
		{
			// Returns a scalar; for example (1, 2) * (3, 4) = 3 + 8 = 11.
			return Dot(p1, p2);
		}

		public static PointVector operator / (PointVector point, double scalar)
		{
			// Scales by the reciprocal, so dividing by zero gives infinite components, or NaN
			// where a component is zero.
			return Multiply(1d / scalar, point); 
		}

		/// <summary>
		/// Adds vector p2 to vector p1 and returns the result.
		/// </summary>
		public static PointVector operator + (PointVector p1, PointVector p2)
		{
			return Add(p1, p2);
		}

		public static PointVector operator - (PointVector p1, PointVector p2)
		{
			return Subtract(p1, p2); 
		}
		#endregion  Binary Operators

		private static PointVector Multiply(double a, PointVector b)
		{
			// The product is formed in double and then narrowed to float, so results beyond float
			// range become infinity.
			return new PointVector((float) (a * b.X), (float) (a * b.Y)); 
		}
		private static float Dot(PointVector a, PointVector b)
		{
			return a.X * b.X + a.Y * b.Y; 
		}
		private static PointVector Add(PointVector p1, PointVector p2)
		{
			return new PointVector(p1.X + p2.X, p1.Y + p2.Y);
		}
		private static PointVector Subtract(PointVector a, PointVector b)
		{
			return new PointVector(a.X - b.X, a.Y - b.Y); 
		}

		public static implicit operator PointF(PointVector p)
		{
			return ToPointF(p);
		}

		public static implicit operator PointVector(PointF p)
		{
			return new PointVector(p);
		}

		private static PointF ToPointF(PointVector a)
		{
			return new PointF(a.X, a.Y);
		}

		/// <summary>
		/// Returns length of the vector.
		/// </summary>
		public float Length
		{
			get
			{
				return (float) Math.Sqrt(X * X + Y * Y);
			}
		}
	}
}
