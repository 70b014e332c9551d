using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
    /// <summary>
    /// Defines a 4*4 matrix.
    /// </summary>
    internal struct Matrix3d
    {
		#region Members

		/// <summary>
		/// The structure representing an identical matrix.
		/// </summary>
		public static readonly Matrix3d IdenticalMatrix = new Matrix3d(new float[] { 1, 0f, 0f, 0f,
																			0f, 1, 0f, 0f,
																			0f, 0f, 1, 0f,
																			0f, 0f, 0f, 1 });
	    /// <summary>
	    /// Fields are named by row, then column. The fourth row holds the translation, so points
	    /// are treated as row vectors and transformed as p * M.
	    /// </summary>
	    private float m11;
	    private float m12;
	    private float m13;
	    private float m14;
	    private float m21;
	    private float m22;
	    private float m23;
	    private float m24;
	    private float m31;
	    private float m32;
	    private float m33;
	    private float m34;
	    private float m41;
	    private float m42;
	    private float m43;
	    private float m44;

		#endregion Members

		#region Public members

	    /// <summary>
	    /// Gets the general m11 value in the matrix.
	    /// </summary>
	    public float M11
	    {
		    get { return m11; }
	    }

	    /// <summary>
	    /// Gets the general m12 value in the matrix.
	    /// </summary>
	    public float M12
	    {
		    get { return m12; }
	    }

	    /// <summary>
	    /// Gets the general m13 value in the matrix.
	    /// </summary>
	    public float M13
	    {
		    get { return m13; }
	    }

	    /// <summary>
	    /// Gets the general m14 value in the matrix.
	    /// </summary>
	    public float M14
	    {
		    get { return m14; }
	    }

	    /// <summary>
	    /// Gets the general m21 value in the matrix.
	    /// </summary>
	    public float M21
	    {
		    get { return m21; }
	    }

	    /// <summary>
	    /// Gets the general m22 value in the matrix.
	    /// </summary>
	    public float M22
	    {
		    get { return m22; }
	    }

	    /// <summary>
	    /// Gets the general m23 value in the matrix.
	    /// </summary>
	    public float M23
	    {
		    get { return m23; }
	    }

	    /// <summary>
	    /// Gets the general m24 value in the matrix.
	    /// </summary>
	    public float M24
	    {
		    get { return m24; }
	    }

	    /// <summary>
	    /// Gets the general m31 value in the matrix.
	    /// </summary>
	    public float M31
	    {
		    get { return m31; }
	    }

	    /// <summary>
	    /// Gets the general m32 value in the matrix.
	    /// </summary>
	    public float M32
	    {
		    get { return m32; }
	    }

	    /// <summary>
	    /// Gets the general m33 value in the matrix.
	    /// </summary>
	    public float M33
	    {
		    get { return m33; }
	    }

	    /// <summary>
	    /// Gets the general m34 value in the matrix.
	    /// </summary>
	    public float M34
	    {
		    get { return m34; }
	    }

	    /// <summary>
	    /// Gets the general m41 value in the matrix.
	    /// </summary>
	    public float M41
	    {
		    get { return m41; }
	    }

	    /// <summary>
	    /// Gets the general m42 value in the matrix.
	    /// </summary>
	    public float M42
	    {
		    get { return m42; }
	    }

	    /// <summary>
	    /// Gets the general m43 value in the matrix.
	    /// </summary>
	    public float M43
	    {
		    get { return m43; }
	    }

	    /// <summary>
	    /// Gets the general m44 value in the matrix.
	    /// </summary>
	    public float M44
	    {
		    get { return m44; }
	    }

        /// <summary>
        /// Initializes a new instance of the Matrix3d structure.
        /// </summary>
		/// <param name="values">The values of the needed matrix in a sequential order.</param>
		public Matrix3d(float[] values)
		{
			// Values are read in row-major order and at least 16 are required. A shorter array
			// throws IndexOutOfRangeException, and entries past the sixteenth are ignored.
			m11 = values[0];
			m12 = values[1];
			m13 = values[2];
			m14 = values[3];
			m21 = values[4];
			m22 = values[5];
			m23 = values[6];
			m24 = values[7];
			m31 = values[8];
			m32 = values[9];
			m33 = values[10];
			m34 = values[11];
			m41 = values[12];
			m42 = values[13];
			m43 = values[14];
			m44 = values[15];
		}

		/// <summary>
		/// Gets the matrix for the rotation around the axis x in the 3-dimendional space.
		/// </summary>
		/// <param name="t">The real value specifiing the rotation angle.</param>
		/// <returns>The matrix corresponding to the rotation.</returns>
		public static Matrix3d GetRotationXMatrix(float t)
		{
			// The angle is in radians. With p * M, y' = y*cos t - z*sin t and z' = y*sin t + z*cos
			// t. For t = π/2 the point (0, 1, 0) maps to (0, 0, 1).
			double a = Math.Sin(t);
			double b = Math.Cos(t);
			return new Matrix3d(new[] {
			  1, 0, 0, 0,
			  0, (float)b, (float)a, 0,
			  0, -(float)a, (float)b, 0,
			  0, 0, 0, 1
			});
		}

		/// <summary>
		/// Gets the matrix for the rotation around the axis y in the 3-dimendional space.
		/// </summary>
		/// <param name="t">The real value specifiing the rotation angle.</param>
		/// <returns>The matrix corresponding to the rotation.</returns>
		public static Matrix3d GetRotationYMatrix(float t)
		{
			// The angle is in radians. With p * M, x' = x*cos t + z*sin t and z' = z*cos t - x*sin
			// t. For t = π/2 the point (1, 0, 0) maps to (0, 0, -1).
			double a = Math.Sin(t);
			double b = Math.Cos(t);
			return new Matrix3d(new[] {
			  (float)b, 0, -(float)a, 0,
			  0, 1, 0, 0,
			  (float)a, 0, (float)b, 0,
			  0, 0, 0, 1
			});
		}

        /// <summary>
        /// Gets the translation matrix for the specified increments by the three dimensions.
        /// </summary>
		/// <param name="dX">The real value specifying the increment along the axis X.</param>
		/// <param name="dY">The real value specifying the increment along the axis Y.</param>
		/// <param name="dZ">The real value specifying the increment along the axis Z.</param>
		/// <returns>The translation matrix.</returns>
		public static Matrix3d GetTranslationMatrix(float dX, float dY, float dZ)
		{
			// The offsets sit in the fourth row, so they take effect only through
			// Multiply(Vector3d, Matrix3d), where the point's implied fourth coordinate is 1.
			return new Matrix3d(new[] {
			  1, 		0, 		0, 		0,
			  0, 		1, 		0, 		0,
			  0, 		0, 		1, 		0,
			  dX, 		dY, 		dZ, 		1
			});
		}

        /// <summary>
        /// Gets the scaling matrix for the specified scale factors by the three dimensions.
        /// </summary>
        /// <param name="sX">The real value specifying the scale factor along the axis X.</param>
        /// <param name="sY">The real value specifying the scale factor along the axis Y.</param>
        /// <param name="sZ">The real value specifying the scale factor along the axis Z.</param>
        /// <returns>The scaling matrix.</returns>
		public static Matrix3d GetScalingMatrix(float sX, float sY, float sZ)
		{
			// A factor of zero flattens that axis, and a negative factor mirrors it.
			return new Matrix3d(new[] {
			  sX, 0f, 0f, 0f,
			  0f, sY, 0f, 0f,
			  0f, 0f, sZ, 0f,
			  0f, 0f, 0f, 1f
			});
		}

        /// <summary>
        /// Gets the matrix for the perspective projection.
        /// </summary>
        /// <param name="perspectiveRatio">The perspective angle ratio.</param>
        /// <returns>The matrix for the perspective projection.</returns>
        public static Matrix3d GetProjectionMatrix(float perspectiveRatio)
        {
            // The ratio goes into m34, so for p * M the weight becomes w = z * perspectiveRatio +
            // 1 and x, y, z are divided by it. For a ratio of 0.01 and z = 100, w = 2 and the
            // point is halved.
            return new Matrix3d(new[] {
			  1, 0, 0, 0,
			  0, 1, 0, 0,
			  0, 0, 1, perspectiveRatio,
			  0, 0, 0, 1 });
        }

        /// <summary>
        /// Gets the matrix for the orthographic axonometric projection.
        /// </summary>
        /// <param name="dX">The real value specifying the increment along the axis X.</param>
        /// <param name="dY">The real value specifying the increment along the axis Y.</param>
        /// <returns>The matrix for the orthographic axonometric projection.</returns>
        public static Matrix3d GetOrtProjectionMatrix(float dX, float dY)
        {
            // Shifts each point by its depth: x' = x + z*dX and y' = y + z*dY, with z unchanged.
            // For z = 10 and dX = 0.5, x moves by 5.
            return new Matrix3d(new[] {
			  1, 0, 0, 0,
			  0, 1, 0, 0,
			  dX, dY, 1, 0,
			  0, 0, 0, 1 });
        }

        /// <summary>
        /// Returns the matrix of the multiplication of the matrix m by the matrix n.
        /// </summary>
        /// <param name="m">The first operand in the multiplication.</param>
        /// <param name="n">The second operand in the multiplication.</param>
        /// <returns>The matrix of the multiplication of m by n.</returns>
        public static Matrix3d operator *(Matrix3d m, Matrix3d n)
        {
            return Multiply(m, n);
        }


        /// <summary>
        /// Returns the matrix of the multiplication of the matrix m by the matrix n.
        /// </summary>
        /// <param name="m">The first operand in the multiplication.</param>
        /// <param name="n">The second operand in the multiplication.</param>
        /// <returns>The matrix which is the multiplication of the input matrixes.</returns>
        public static Matrix3d Multiply(Matrix3d m, Matrix3d n)
        {
            // Row-by-column product. Under the p * M convention, p * (m * n) applies m first and
            // then n, so the operand order sets the order of the transformations.
            float[] vals = {m.m11 * n.m11 + m.m12 * n.m21 + m.m13 * n.m31 + m.m14 * n.m41,
			  m.m11*n.m12 + m.m12*n.m22 + m.m13*n.m32 + m.m14*n.m42,
			  m.m11*n.m13 + m.m12*n.m23 + m.m13*n.m33 + m.m14*n.m43,
			  m.m11*n.m14 + m.m12*n.m24 + m.m13*n.m34 + m.m14*n.m44,

			  m.m21*n.m11 + m.m22*n.m21 + m.m23*n.m31 + m.m24*n.m41,
			  m.m21*n.m12 + m.m22*n.m22 + m.m23*n.m32 + m.m24*n.m42,
			  m.m21*n.m13 + m.m22*n.m23 + m.m23*n.m33 + m.m24*n.m43,
			  m.m21*n.m14 + m.m22*n.m24 + m.m23*n.m34 + m.m24*n.m44,

			  m.m31*n.m11 + m.m32*n.m21 + m.m33*n.m31 + m.m34*n.m41,
			  m.m31*n.m12 + m.m32*n.m22 + m.m33*n.m32 + m.m34*n.m42,
			  m.m31*n.m13 + m.m32*n.m23 + m.m33*n.m33 + m.m34*n.m43,
			  m.m31*n.m14 + m.m32*n.m24 + m.m33*n.m34 + m.m34*n.m44,

			  m.m41*n.m11 + m.m42*n.m21 + m.m43*n.m31 + m.m44*n.m41,
			  m.m41*n.m12 + m.m42*n.m22 + m.m43*n.m32 + m.m44*n.m42,
			  m.m41*n.m13 + m.m42*n.m23 + m.m43*n.m33 + m.m44*n.m43,
			  m.m41*n.m14 + m.m42*n.m24 + m.m43*n.m34 + m.m44*n.m44};
            return new Matrix3d(vals);
        }

        /// <summary>
        /// Returns the vector given as the multiplication of the current matrix by the point.
        /// </summary>
        /// <param name="m">The matrix to multiply the table by.</param>
        /// <param name="p">The point to multiply.</param>
        /// <returns>The vector given as the multiplication of the current matrix by the point.</returns>
        public static Vector3d operator *(Matrix3d m, Vector3d p)
        {
            return Multiply(m, p);
        }

        /// <summary>
        /// Returns the vector given as the multiplication of the current matrix by the point.
        /// </summary>
        /// <param name="p">The point to multiply.</param>
        /// <param name="m">The matrix to multiply the table by.</param>
        /// <returns>The vector given as the multiplication of the current matrix by the point.</returns>
        public static Vector3d operator *(Vector3d p, Matrix3d m)
        {
            return Multiply(p, m);
        }

        /// <summary>
        /// Returns the vector given as the multiplication of params.
        /// </summary>
        /// <param name="m">The matrix to multiply the table by.</param>
        /// <param name="p">The point to multiply.</param>
        /// <returns>The vector given as the multiplication of the current matrix by the point.</returns>
        public static Vector3d Multiply(Matrix3d m, Vector3d p)
        {
            // Treats p as a column vector. It uses the first three rows, adds the fourth column as
            // an offset and ignores the fourth row, so no perspective division happens here.
            return new Vector3d(m.m11 * p.X + m.m12 * p.Y + m.m13 * p.Z + m.m14,
                      m.m21 * p.X + m.m22 * p.Y + m.m23 * p.Z + m.m24,
                      m.m31 * p.X + m.m32 * p.Y + m.m33 * p.Z + m.m34);
          }

        /// <summary>
        /// Returns the vector multiplied by a matrix.
        /// </summary>
        /// <param name="m">The matrix to multiply the table by.</param>
        /// <param name="p">The point to multiply.</param>
        /// <returns>The vector given as the multiplication of the current matrix by the point.</returns>
        public static Vector3d Multiply(Vector3d p, Matrix3d m)
        {
            // Treats p as a row vector with fourth coordinate 1. This is the path that applies
            // translation from the fourth row and the perspective weight.
            float x = m.m11 * p.X + m.m21 * p.Y + m.m31 * p.Z + m.m41;
            float y = m.m12 * p.X + m.m22 * p.Y + m.m32 * p.Z + m.m42;
            float z = m.m13 * p.X + m.m23 * p.Y + m.m33 * p.Z + m.m43;
            float w = m.m14 * p.X + m.m24 * p.Y + m.m34 * p.Z + m.m44;
            // Division is skipped when w is exactly 1, which holds for affine matrices. A w of
            // zero yields infinite or NaN coordinates.
            if(w != 1)
            {
              x /= w;
              y /= w;
              z /= w;
            }
            return new Vector3d(x, y, z);
        }

        /// <summary>
        /// Divides the given row of the band by the given number.
		/// </summary>
		/// <param name="a">The band to operate.</param>
		/// <param name="r">The number of the band row.</param>
        /// <param name="s">The number to divide the row by.</param>
        private void DivideRow(double[,] a, int r, double s)
		{
			// Rows are four wide, and the array is changed in place.
			for(int i = 0; i < 4; i++)
				a[r,i] = a[r,i] / s;
		}

        /// <summary>
        /// Subtracts the second row multiplied by the given number from the first row.
        /// </summary>
		/// <param name="a">The band to operate.</param>
		/// <param name="i">The number of the first band row.</param>
        /// <param name="j">The number of the second band row.</param>
        /// <param name="s">The number to multiply the second row by.</param>
        private void SubtractRow(double[,] a, int i, int j, double s)
		{
			for(int k = 0; k < 4; k++)
				a[i,k] = a[i,k] - s * a[j,k];
		}

        /// <summary>
        /// Swaps the two given rows of the band.
        /// </summary>
		/// <param name="a">The band to operate.</param>
		/// <param name="i">The number of the first band row.</param>
        /// <param name="j">The number of the second band row.</param>
        /// <returns>The band with the swapped rows.</returns>
        private double[,] SwapRows(double[,] a, int i, int j)
		{
			// Swaps in place. The returned array is the same instance that was passed in.
			double t;
			for(int k = 0; k < 4; k++)
			{
				t = a[i,k];
				a[i,k] = a[j,k];
				a[j,k] = t;
			}
			return a;
		}

        /// <summary>
        /// Returns the inversed matrix.
        /// </summary>
        /// <returns>The inversed matrix.</returns>
        public Matrix3d Inverse()
		{
			// Gauss-Jordan elimination in double precision. Every row operation applied to her is
			// repeated on inv, so once her reaches the identity, inv holds the inverse.
			double[,] her = new double[,] {{m11, m12, m13, m14}, 
              {m21, m22, m23, m24}, 
              {m31, m32, m33, m34}, 
              {m41, m42, m43, m44}};
	  
		  double[,] inv = new double[,] {{1, 0, 0, 0},
										 {0, 1, 0, 0},
										 {0, 0, 1, 0},
										 {0, 0, 0, 1}};
	  
		  // Tracks the product of the pivots, negated once per row swap.
		  double det = 1;
	  
		  // Only the first pivot is searched for: the first row below with a nonzero entry in
		  // column 0 is swapped up.
		  if(her[0,0] == 0)
			for(int i = 1; i < 4; i++)
				if(her[i,0] != 0)
				{
					SwapRows(her, 0, i);
					SwapRows(inv, 0, i);
					det = det * (-1);
					break;
				}
		  
		  // If column 0 is zero in every row, the matrix cannot be inverted.
		  if(her[0,0] == 0)
			  throw new Exception("Unable to deteremine the Matrix.Inverse()!");
	  
		  det = det * her[0,0];
		  DivideRow(inv, 0, her[0,0]);
		  DivideRow(her, 0, her[0,0]);
	  
		  // Forward pass. Each row has the earlier, already normalized rows subtracted so its
		  // entries left of the diagonal become zero. It is then divided by its diagonal entry.
		  for(int i = 1; i < 4; i++)
		  {
			for(int j = 0; j < i; j++)
			{
			  // her[i,j] is read before her itself changes, so inv receives the same multiplier as
			  // her.
			  SubtractRow(inv, i, j, her[i,j]);
			  SubtractRow(her, i, j, her[i,j]);
			}
			// A zero pivot is replaced by a later row, reduced the same way, that has a nonzero
			// entry in this column.
			for(int k = i + 1; k < 4 && her[i,i] == 0; k++)
			{
			  for(int j = 0; j < i; j++)
			  {
				SubtractRow(inv, k, j, her[k,j]);
				SubtractRow(her, k, j, her[k,j]);
			  }
			  if(her[k,i] != 0)
			  {
				SwapRows(her, i, k);
				SwapRows(inv, i, k);
				det = det * (-1);
			  }
			}
			det = det * her[i,i];
			if(her[i,i] != 0)
			{
			  DivideRow(inv, i, her[i,i]);
			  DivideRow(her, i, her[i,i]);
			}
		  }
	  
		  if(det == 0)
			throw new Exception("Unable to deteremine the Matrix.Inverse()!");
	  
		  // Backward pass. It clears the entries above the diagonal, working from the last column
		  // up.
		  for(int i = 3; i > 0; i--)
		  {
			for(int j = i - 1; j >= 0; j--)
			{
			  SubtractRow(inv, j, i, her[j,i]);
			  SubtractRow(her, j, i, her[j,i]);
			}
		  }
	  
		  // Copies back in row-major order, matching the constructor, and narrows to float.
		  float[] m = new float[16];
		  for(int i = 0; i < 4; i++)
			  for(int j = 0; j < 4; j++)
				  m[4 * i + j] = (float)inv[i,j];
		  
		  return new Matrix3d(m);
		}

        /// <summary>
        /// Returns a value indicating whether the structure has the same parameters as the other.
        /// </summary>
        /// <param name="m1">The first matrix to compare.</param>
        /// <param name="m2">The second matrix to compare.</param>
        /// <returns>The value indicating whether the structure has the same parameters as the other.</returns>
        public static bool operator ==(Matrix3d m1, Matrix3d m2)
        {
            // Compares through ValueType.Equals, which checks all sixteen fields for equality with
            // no tolerance.
            return m1.Equals(m2);
        }

        /// <summary>
        /// Returns a value indicating whether the structure does not have the same parameters as the other.
        /// </summary>
        /// <param name="m1">The first matrix to compare.</param>
        /// <param name="m2">The second matrix to compare.</param>
        /// <returns>The value indicating whether the structure does not have the same parameters as the other.</returns>
        public static bool operator !=(Matrix3d m1, Matrix3d m2)
        {
            return !m1.Equals(m2);
        }

        /// <summary>
        /// Gets the hash code for the matrix.
        /// </summary>
        /// <returns>The hash code for the matrix.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion Public members
    }
}
