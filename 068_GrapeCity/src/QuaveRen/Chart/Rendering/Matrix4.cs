using System;
using Vector = GrapeCity.QuaveRen.Chart.Rendering.OrientationKind;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Row-major 4×4 float matrix. As a struct, default(Matrix4) is all zeros, not Identity.
	/// </summary>
	internal struct Matrix4
	{
		// All zeros but 1 on the main diagonal.
		public static readonly Matrix4 Identity = new Matrix4( new float[ 16 ]
		{
			1, 0, 0, 0,
			0, 1, 0, 0,
			0, 0, 1, 0,
			0, 0, 0, 1
		} );
		private float _m11;
		private float _m12;
		private float _m13;
		private float _m14;
		private float _m21;
		private float _m22;
		private float _m23;
		private float _m24;
		private float _m31;
		private float _m32;
		private float _m33;
		private float _m34;
		private float _m41;
		private float _m42;
		private float _m43;
		private float _m44;
		private const int RowCount = 4;
		private const int ColumnCount = 4;

		/// <summary>
		/// Gets the value in the first row, first column.
		/// </summary>
		public float M11
		{
			get
			{
				return this._m11;
			}
		}

		/// <summary>
		/// Gets the value in the first row, second column.
		/// </summary>
		public float M12
		{
			get
			{
				return this._m12;
			}
		}

		/// <summary>
		/// Gets the value in the first row, third column.
		/// </summary>
		public float M13
		{
			get
			{
				return this._m13;
			}
		}

		/// <summary>
		/// Gets the value in the first row, fourth column.
		/// </summary>
		public float M14
		{
			get
			{
				return this._m14;
			}
		}

		/// <summary>
		/// Gets the value in the second row, first column.
		/// </summary>
		public float M21
		{
			get
			{
				return this._m21;
			}
		}

		/// <summary>
		/// Gets the value in the second row, second column.
		/// </summary>
		public float M22
		{
			get
			{
				return this._m22;
			}
		}

		/// <summary>
		/// Gets the value in the second row, third column.
		/// </summary>
		public float M23
		{
			get
			{
				return this._m23;
			}
		}

		/// <summary>
		/// Gets the value in the second row, fourth column.
		/// </summary>
		public float M24
		{
			get
			{
				return this._m24;
			}
		}

		/// <summary>
		/// Gets the value in the third row, first column.
		/// </summary>
		public float M31
		{
			get
			{
				return this._m31;
			}
		}

		/// <summary>
		/// Gets the value in the third row, second column.
		/// </summary>
		public float M32
		{
			get
			{
				return this._m32;
			}
		}

		/// <summary>
		/// Gets the value in the third row, third column.
		/// </summary>
		public float M33
		{
			get
			{
				return this._m33;
			}
		}

		/// <summary>
		/// Gets the value in the third row, fourth column.
		/// </summary>
		public float M34
		{
			get
			{
				return this._m34;
			}
		}

		/// <summary>
		/// Gets the value in the fourth row, first column.
		/// </summary>
		public float M41
		{
			get
			{
				return this._m41;
			}
		}

		/// <summary>
		/// Gets the value in the fourth row, second column.
		/// </summary>
		public float M42
		{
			get
			{
				return this._m42;
			}
		}

		/// <summary>
		/// Gets the value in the fourth row, third column.
		/// </summary>
		public float M43
		{
			get
			{
				return this._m43;
			}
		}

		/// <summary>
		/// Gets the value in the fourth row, fourth column.
		/// </summary>
		public float M44
		{
			get
			{
				return this._m44;
			}
		}

		/// <overloads>
		/// Represents a 4x4 matrix of floats,
		/// therefore capable of 3D scaling, translation, and rotation.
		/// </overloads>
		/// <summary>
		/// Initializes the matrix from 16 values given row by row.
		/// </summary>
		public Matrix4( float[] values )
		{
			// values must hold at least 16 entries, given row by row; fewer throws
			// IndexOutOfRangeException and extra entries are ignored.
			this._m11 = values[ 0 ];
			this._m12 = values[ 1 ];
			this._m13 = values[ 2 ];
			this._m14 = values[ 3 ];
			this._m21 = values[ 4 ];
			this._m22 = values[ 5 ];
			this._m23 = values[ 6 ];
			this._m24 = values[ 7 ];
			this._m31 = values[ 8 ];
			this._m32 = values[ 9 ];
			this._m33 = values[ 10 ];
			this._m34 = values[ 11 ];
			this._m41 = values[ 12 ];
			this._m42 = values[ 13 ];
			this._m43 = values[ 14 ];
			this._m44 = values[ 15 ];
		}

		/// <summary>
		/// Returns a Matrix capable of rotating about the x-axis by the given angle.
		/// </summary>
		public static Matrix4 RotationX( float angle )
		{
			// angle is in radians. With row vectors, RotationX(π/2) sends (0,1,0) to (0,0,1).
			float sin = ( float ) Math.Sin( ( double ) angle );
			float cos = ( float ) Math.Cos( ( double ) angle );
			return new Matrix4( new float[ 16 ]
			{
				1, 0, 0, 0,
				0, cos, sin, 0,
				0, -sin, cos, 0,
				0, 0, 0, 1
			} );
		}

		/// <summary>
		/// Returns a Matrix capable of rotating about the y-axis by the given angle.
		/// </summary>
		public static Matrix4 RotationY( float angle )
		{
			float sin = ( float ) Math.Sin( ( double ) angle );
			float cos = ( float ) Math.Cos( ( double ) angle );
			return new Matrix4( new float[ 16 ]
			{
				cos, 0, -sin, 0,
				0, 1, 0, 0,
				sin, 0, cos, 0,
				0, 0, 0, 1
			} );
		}

		/// <summary>
		/// Returns a Matrix capable of translating along all three axes.
		/// </summary>
		public static Matrix4 Translate( float x, float y, float z )
		{
			// Translation sits in the fourth row, so it only acts through TransformPointRow.
			// Translate(1,2,3) moves (0,0,0) to (1,2,3) there, while TransformPoint leaves it at
			// (0,0,0).
			return new Matrix4( new float[ 16 ]
			{
				1, 0, 0, 0,
				0, 1, 0, 0,
				0, 0, 1, 0,
				x, y, z, 1
			} );
		}

		/// <summary>
		/// Returns a Matrix capable of scaling each of the three dimensions independently from the origin.
		/// </summary>
		public static Matrix4 Scale( float x, float y, float z )
		{
			return new Matrix4( new float[ 16 ]
			{
				x, 0, 0, 0,
				0, y, 0, 0,
				0, 0, z, 0,
				0, 0, 0, 1
			} );
		}

		/// <summary>
		/// Returns a Matrix with the given value in the third row, fourth column.
		/// </summary>
		public static Matrix4 TranslateZ( float z )
		{
			// z lands in the fourth column, so with row vectors it feeds w. With z = 0.5 and a
			// point with Z = 2, w = 2 and the result is (X/2, Y/2, 1).
			return new Matrix4( new float[ 16 ]
			{
				1, 0, 0, 0,
				0, 1, 0, 0,
				0, 0, 1, z,
				0, 0, 0, 1
			} );
		}

		/// <summary>
		/// Returns a Matrix that shifts x and y in proportion to z.
		/// </summary>
		public static Matrix4 Skew( float x, float y )
		{
			// With row vectors: x' = x + x·Z and y' = y + y·Z, where the factors are the
			// arguments.
			return new Matrix4( new float[ 16 ]
			{
				1, 0, 0, 0,
				0, 1, 0, 0,
				x, y, 1, 0,
				0, 0, 0, 1
			} );
		}

		/// <summary>
		/// The multiply operator ( multiplys 2 rotation matrices) 
		/// </summary>
		public static Matrix4 operator *( Matrix4 m, Matrix4 n )
		{
			return Matrix4.Combine( m, n );
		}

		/// <summary>
		/// Multiplies two matrices.
		/// </summary>
		public static Matrix4 Combine( Matrix4 a, Matrix4 b )
		{
			// Plain row-by-column product a×b, which is not commutative. With row vectors, p*(A*B)
			// applies A first, then B. (1,0,0) under Scale(2,2,2)*Translate(1,0,0) becomes
			// (3,0,0); the reverse order gives (4,0,0).
			float[] left = new float[ 16 ]
			{
				a._m11, a._m12, a._m13, a._m14,
				a._m21, a._m22, a._m23, a._m24,
				a._m31, a._m32, a._m33, a._m34,
				a._m41, a._m42, a._m43, a._m44
			};
			float[] right = new float[ 16 ]
			{
				b._m11, b._m12, b._m13, b._m14,
				b._m21, b._m22, b._m23, b._m24,
				b._m31, b._m32, b._m33, b._m34,
				b._m41, b._m42, b._m43, b._m44
			};
			float[] result = new float[ 16 ];
			for ( int row = 0; row < RowCount; ++row )
			{
				for ( int column = 0; column < ColumnCount; ++column )
				{
					float sum = 0f;
					for ( int index = 0; index < ColumnCount; ++index )
						sum += left[ row * ColumnCount + index ] * right[ index * ColumnCount + column ];
					result[ row * ColumnCount + column ] = sum;
				}
			}
			return new Matrix4( result );
		}

		/// <summary>
		/// The multiply operator ( multiplys a matrix by a 3D point)
		/// </summary>
		public static Vector operator *( Matrix4 m, Vector p )
		{
			return Matrix4.TransformPoint( m, p );
		}

		/// <summary>
		/// The multiply operator ( multiplys a 3D point by a matrix)
		/// </summary>
		public static Vector operator *( Vector p, Matrix4 m )
		{
			return Matrix4.TransformPointRow( p, m );
		}

		/// <summary>
		/// Multiplys a Matrix with a Vector.
		/// </summary>
		public static Vector TransformPoint( Matrix4 a, Vector b )
		{
			// Column-vector form: reads the fourth column as the offset, ignores the fourth row
			// and never divides by w.
			return new Vector( a._m11 * b.X + a._m12 * b.Y + a._m13 * b.Z + a._m14, a._m21 * b.X + a._m22 * b.Y + a._m23 * b.Z + a._m24, a._m31 * b.X + a._m32 * b.Y + a._m33 * b.Z + a._m34 );
		}

		/// <summary>
		/// Multiplys a Vector with a Matrix, dividing by the resulting w when it is not 1.
		/// </summary>
		public static Vector TransformPointRow( Vector a, Matrix4 b )
		{
			float num1 = b._m11 * a.X + b._m21 * a.Y + b._m31 * a.Z + b._m41;
			float num2 = b._m12 * a.X + b._m22 * a.Y + b._m32 * a.Z + b._m42;
			float num3 = b._m13 * a.X + b._m23 * a.Y + b._m33 * a.Z + b._m43;
			float num4 = b._m14 * a.X + b._m24 * a.Y + b._m34 * a.Z + b._m44;
			// The division is skipped only when w is exactly 1. A w of 0 gives infinities or NaN,
			// because float division does not throw.
			if ( num4 != 1f )
			{
				num1 /= num4;
				num2 /= num4;
				num3 /= num4;
			}
			return new Vector( num1, num2, num3 );
		}

		/// <summary>
		/// Divides every entry in the row by num. Called with the pivot, it makes the pivot 1.
		/// </summary>
		private void privRowMultiply( double[ , ] A, int row, double num )
		{
			for ( int index = 0; index < 4; ++index )
				A[ row, index ] = A[ row, index ] / num;
		}

		/// <summary>
		/// Subtracts row2 multiplied by num from row1
		/// </summary>
		private void privEx(double[,] A ,int row1,int row2,double num)
		{ 
			for (int i = 0; i < 4; i++)
			{
				A[row1, i] = A[row1, i] - (num * A[row2, i]);
			}
		}
		/// <summary>
		/// Exchanges rows 1 and 2
		/// </summary>
		private double[,] privGaussJordanGetRowExchange(double[,] A,int row1, int row2)
		{
			double tmp;
			for (int i = 0; i < 4; i++)
			{
				tmp = A[row1, i];
				A[row1, i] = A[row2, i];
				A[row2, i] = tmp;
			}
			return A;
		}
		
		public Matrix4 Inverse()
		{
			// Works in double to limit rounding over the many row operations; the result is cast
			// back to float.
			double[,] A = new double[4, 4]
            {
                {_m11, _m12, _m13, _m14},
                {_m21, _m22, _m23, _m24},
                {_m31, _m32, _m33, _m34},
                {_m41, _m42, _m43, _m44}
            };

			// B starts as the identity and receives every row operation done on A, so it ends as
			// the inverse.
			double[,] B = new double[4, 4] 
            { {1, 0, 0, 0},             
            {0, 1, 0, 0},    
             {0, 0, 1, 0},   
              {0 ,0, 0, 1}};


			// Product of the pivots, with one sign flip per row swap, which gives the determinant.
			double numerator = 1;
			// if there is a zero in position A[0,0], we need to Row exchange 
			if (A[0, 0] == 0)
			{

				// A swap is tried only for the first column: the first row below with a nonzero
				// entry is used.
				for (int i = 1; i < 4; i++)
				{
					if (A[i, 0] != 0) // we check for the next row which has the number
					{

						privGaussJordanGetRowExchange(A, 0, i);
						privGaussJordanGetRowExchange(B, 0, i);

						numerator *= -1; // as we have changed row places we multily by -1
						break; // we break as soon as we find a valid row (non-zero value in that column)

					}
				}

			}

			numerator *= A[0, 0];
			// B must be scaled before A, because A[0, 0] is read again for the second call and is
			// 1 once A's row is scaled. The same order holds for every privEx and privRowMultiply
			// pair below.
			privRowMultiply(B, 0, A[0, 0]);
			privRowMultiply(A, 0, A[0, 0]);

			// Forward pass: clears the entries left of the diagonal using the rows already
			// normalised, then scales the row so its diagonal is 1.
			for (int column = 1; column < 4; column++)
			{
				for (int gridrow = 0; gridrow < column; gridrow++)
				{
					privEx(B, column, gridrow, A[column, gridrow]);
					privEx(A, column, gridrow, A[column, gridrow]);
				}
				// A zero pivot is replaced by a later row, reduced the same way, that has a nonzero
				// entry in this column.
				for (int row = column + 1; row < 4 && A[column, column] == 0; row++)
				{
					for (int gridrow = 0; gridrow < column; gridrow++)
					{
						privEx(B, row, gridrow, A[row, gridrow]);
						privEx(A, row, gridrow, A[row, gridrow]);
					}
					if (A[row, column] != 0)
					{
						privGaussJordanGetRowExchange(A, column, row);
						privGaussJordanGetRowExchange(B, column, row);
						numerator *= -1;
					}
				}
				if (A[column, column] != 0)
				{
					numerator *= A[column, column];
					privRowMultiply(B, column, A[column, column]);
					privRowMultiply(A, column, A[column, column]);
				}
				// if we reach a column that has a 0 in the diagonal and in the rows below
				if (A[column, column] == 0)
				{
					for (int row = column + 1; row < 4; row++)
					{
						if (A[column, row] != 0)
						{
							throw new Exception( StringTable.GetString( 38477 ) );
						}
					}


				}

			}
			// row operations to get 1's in the column opposite the diagonal (upper triangular matrix)
			for (int column = 3; column > 0; column--)
			{
				// Backward pass, last column first: clears the entries above the diagonal, leaving
				// A as the identity.
				for (int gridrow = column - 1; gridrow >= 0; gridrow--)
				{
					privEx(B, gridrow, column, A[gridrow, column]);
					privEx(A, gridrow, column, A[gridrow, column]);
				}
			}
			// Switch to float            
			float[] gridarray = new float[16];
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					// Row i, column j goes to index i*4 + j, the order the constructor expects.
					gridarray[(i * 4) + j] = (float)B[i, j];
				}
			}

			return new Matrix4(gridarray);
		}

		/// <summary>
		/// Returns true if the two 3D-Matrixes are the same matrix.
		/// </summary>
		public static bool operator ==( Matrix4 m1, Matrix4 m2 )
		{
			// Both values are boxed and compared by Equals(object). No tolerance is applied, so
			// tiny float differences count as unequal.
			return m1.Equals( ( object ) m2 );
		}

		/// <summary>
		/// Returns true if the two 3D-Matrixes are not the same matrix.
		/// </summary>
		public static bool operator !=( Matrix4 m1, Matrix4 m2 )
		{
			return !m1.Equals( ( object ) m2 );
		}

		/// <summary>
		/// Gets the hash code for the current matrix.
		/// </summary>
		/// <returns>A hash code for the current <see cref="Matrix4"/>.</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
    }
}
