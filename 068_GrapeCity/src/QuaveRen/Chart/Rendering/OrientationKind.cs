/*
 * Stores a three-component float vector used by the renderers and supplies the vector algebra they
 * need. It offers negation, scaling by a float, division, addition, subtraction, the dot product
 * through * and the cross product through ^, plus the Euclidean length. Every operator builds a
 * new value, so the operands are never changed. Point3d.ToVector3 produces these values. The
 * aliased members expose the same components and the unit-axis constants under a second set of
 * names.
 */
using System;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal struct OrientationKind
	{
		// The names the renderers use for these members.
		internal float azfa { get => X; set => X = value; }
		internal float azfb { get => Y; set => Y = value; }
		internal float azfc { get => Z; set => Z = value; }
		internal float azfd => Length;
		/// <summary>
		/// Each static alias returns a copy of the matching readonly field, so changing a component
		/// of the returned value does not alter the shared constant.
		/// </summary>
		internal static OrientationKind kxb => Origin;
		internal static OrientationKind kxc => XAxis;
		internal static OrientationKind kxd => YAxis;
		internal static OrientationKind kxe => ZAxis;
		internal static OrientationKind Zero => Origin;
		internal static OrientationKind UnitX => XAxis;
		internal static OrientationKind UnitY => YAxis;
		internal static OrientationKind UnitZ => ZAxis;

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

		private float z;

		public float Z
		{
			get
			{
				return this.z;
			}
			set
			{
				this.z = value;
			}
		}

		/// <summary>
		/// The origin and the three unit axes; the cross product of XAxis and YAxis gives ZAxis.
		/// </summary>
		internal static readonly OrientationKind Origin = new OrientationKind(0, 0, 0);
		internal static readonly OrientationKind XAxis  = new OrientationKind(1, 0, 0);
		internal static readonly OrientationKind YAxis  = new OrientationKind(0, 1, 0);
		internal static readonly OrientationKind ZAxis  = new OrientationKind(0, 0, 1);

		public OrientationKind(float x, float y, float z)
		{ 	
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public override string ToString()
		{
			return string.Format("{0}; {1}; {2}", x, y, z);
		}

		public static bool operator == (OrientationKind p1, OrientationKind p2)
		{
			if (object.ReferenceEquals(p1, null))
			{
				return object.ReferenceEquals(p2, null);
			}
			// Equality comes from p1.Equals(p2). Equals is not overridden here, so ValueType's
			// field-by-field comparison of x, y and z applies.
			return p1.Equals(p2);
		}

		public static bool operator != (OrientationKind p1, OrientationKind p2)
		{
			if (object.ReferenceEquals(p1, null))
			{
				return ! object.ReferenceEquals(p2, null);
			}
			return ! p1.Equals(p2);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Unary operator. Returns the vector with all components negated.
		/// </summary>
		public static OrientationKind operator - (OrientationKind point)
		{
			return UnaryMinus(point);
		}

		/// <summary>
		/// Returns the vector with all components negated.
		/// </summary>
		private static OrientationKind UnaryMinus(OrientationKind point)
		{
			return new OrientationKind(-point.x, -point.y, -point.z);
		}

		//----------------------------------------
		//
		// Binary Operators
		//
		//----------------------------------------
		#region Binary Operators
		public static OrientationKind operator * (OrientationKind point, float scalar)
		{
			// Only vector-times-scalar is defined; there is no scalar-times-vector operator. For
			// example (1, 2, 3) * 2 gives (2, 4, 6).
			return Multiply(scalar, point); 
		}
		public static OrientationKind operator / (OrientationKind point, float scalar)
		{
			return Divide(point, scalar); 
		}

		/// <summary>
		/// Cross product operator.
		/// </summary>
		public static OrientationKind operator ^ (OrientationKind v1, OrientationKind v2)
		{
			// For example XAxis ^ YAxis works out to (0*0 - 0*1, 0*0 - 1*0, 1*1 - 0*0) = (0, 0,
			// 1). Swapping the operands negates the result.
			return new OrientationKind(v1.y * v2.z - v1.z * v2.y, 
								 v1.z * v2.x - v1.x * v2.z,
								 v1.x * v2.y - v1.y * v2.x);
		}

		/// <summary>
		/// Dot product operator.
		/// </summary>
		public static float operator * (OrientationKind v1, OrientationKind v2)
		{
			// Returns a scalar, not a vector. For example (1, 2, 3) * (4, 5, 6) = 4 + 10 + 18 =
			// 32, and perpendicular vectors give 0.
			return v1.x * v2.x + v1.y * v2.y + v1.z * v2.z;
		}

		/// <summary>
		/// Adds vector v2 to vector v1 and returns the result.
		/// </summary>
		public static OrientationKind operator + (OrientationKind v1, OrientationKind v2)
		{
			return Add(v1, v2);
		}

		/// <summary>
		/// Adds vector v2 to vector v1 and returns the result.
		/// </summary>
		private static OrientationKind Add(OrientationKind v1, OrientationKind v2)
		{
			return new OrientationKind(v1.x + v2.x, v1.y + v2.y, v1.z + v2.z);
		}
		public static OrientationKind operator - (OrientationKind v1, OrientationKind v2)
		{
			return Subtract(v1, v2); 
		}
		#endregion  Binary Operators

		private static OrientationKind Multiply(float a, OrientationKind b)
		{
			return new OrientationKind(a * b.x, a * b.y, a * b.z); 
		}
		private static OrientationKind Divide(OrientationKind a, float b)
		{
			// Multiplies by the reciprocal, so dividing by zero gives infinite components, or NaN
			// where a component is zero.
			return a * (1f / b); 
		}
		private static OrientationKind Subtract(OrientationKind a, OrientationKind b)
		{
			return new OrientationKind(a.x - b.x, a.y - b.y, a.z - b.z); 
		}

		/// <summary>
		/// Returns length of the vector.
		/// </summary>
		public float Length
		{
			get
			{
				// For example (2, 3, 6) has length sqrt(4 + 9 + 36) = 7.
				return (float) Math.Sqrt(x * x + y * y + z * z);
			}
		}
	}
}
