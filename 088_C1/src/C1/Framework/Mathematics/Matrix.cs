/*
 * Dense matrix of doubles stored as _data[row, column], with Height the first array dimension and
 * Width the second. Static operators check their operands through ValidateOperands and build a new
 * matrix. The virtual instance methods reuse those operators and swap in the result's array, so
 * multiplying or transposing in place can change the shape. Equality compares cells exactly, and
 * Value, along with the explicit conversion to double, throws until a derived class overrides it.
 */
using System;
using System.Text;

namespace C1.Framework.Mathematics
{
	internal class Matrix : ICloneable
	{
		protected double[,] _data;

		public double this[int row, int column]
		{
			get
			{
				return _data[row, column];
			}
			set
			{
				_data[row, column] = value;
			}
		}

		/// <summary>
		/// A copy of the backing array, so changing it leaves the matrix untouched.
		/// </summary>
		public double[,] Elements => (double[,])_data.Clone();

		public int Width => _data.GetLength(1);

		public int Height => _data.GetLength(0);

		public bool IsIdentity
		{
			get
			{
				int width = Width;
				int height = Height;
				// A 0 by 0 matrix passes this check and counts as identity, because the loops
				// below never run.
				if (width != height)
				{
					return false;
				}
				for (int i = 0; i < height; i++)
				{
					for (int j = 0; j < width; j++)
					{
						// Diagonal cells must be 1 and all other cells must be 0.
						if (_data[i, j] != ((i == j) ? 1.0 : 0.0))
						{
							return false;
						}
					}
				}
				return true;
			}
		}

		public Vector[] Columns
		{
			get
			{
				// Builds one vector per column, reading each column's cells from top to bottom.
				Vector[] array = new Vector[Width];
				double[] array2 = new double[Height];
				for (int i = 0; i < Width; i++)
				{
					for (int j = 0; j < Height; j++)
					{
						array2[j] = _data[j, i];
					}
					array[i] = new Vector(array2);
				}
				return array;
			}
		}

		public Vector[] Rows
		{
			get
			{
				Vector[] array = new Vector[Height];
				double[] array2 = new double[Width];
				for (int i = 0; i < Height; i++)
				{
					for (int j = 0; j < Width; j++)
					{
						array2[j] = _data[i, j];
					}
					array[i] = new Vector(array2);
				}
				return array;
			}
		}

		public Matrix()
			: this(0, 0)
		{
		}

		/// <summary>
		/// Arguments are width then height, allocated as [height, width] with all cells zero;
		/// negative sizes throw.
		/// </summary>
		public Matrix(int width, int height)
		{
			if (width < 0 || height < 0)
			{
				throw new ArgumentException("The size of the vector must be bigger than or equal zero.");
			}
			_data = new double[height, width];
		}

		public Matrix(double[,] elements)
			: this(elements.GetLength(1), elements.GetLength(0))
		{
			// Copies the cells in row-major order across the whole array, so the matrix does not
			// track later edits to the argument.
			Array.Copy(elements, _data, elements.GetLength(0) * elements.GetLength(1));
		}

		/// <summary>
		/// With vertical true each vector fills a column and the height is the largest Dimension;
		/// otherwise each fills a row. Three vectors of dimension 2 give a 2-high, 3-wide matrix
		/// vertically and a 3-high, 2-wide one otherwise.
		/// </summary>
		public Matrix(bool vertical, params Vector[] vectors)
		{
			int num = vectors.Length;
			int num2 = 0;
			for (int i = 0; i < vectors.Length; i++)
			{
				if (num2 < vectors[i].Dimension)
				{
					num2 = vectors[i].Dimension;
				}
			}
			if (!vertical)
			{
				int num3 = num;
				num = num2;
				num2 = num3;
			}
			_data = new double[num2, num];
			if (vertical)
			{
				for (int j = 0; j < num2; j++)
				{
					for (int k = 0; k < num; k++)
					{
						_data[j, k] = vectors[k][j];
					}
				}
				return;
			}
			for (int l = 0; l < num2; l++)
			{
				for (int m = 0; m < num; m++)
				{
					_data[l, m] = vectors[l][m];
				}
			}
		}

		/// <summary>
		/// Rejects null operands first. Multiplication then requires each Width to equal the next
		/// Height; every other operation requires identical shapes. Both size checks throw
		/// ArgumentNullException, with the parameter index in the message.
		/// </summary>
		private static void ValidateOperands(bool isMultiplication, string operationName, params Matrix[] paramters)
		{
			for (int i = 0; i < paramters.Length; i++)
			{
				if (operationName == null && operationName == string.Empty)
				{
					operationName = "Matrix operation";
				}
				if (paramters[i] == null)
				{
					throw new ArgumentNullException("parameter" + i, operationName + " requires all matrix paramters are not null. The parameter " + i + " is null.");
				}
			}
			if (isMultiplication)
			{
				for (int j = 1; j < paramters.Length; j++)
				{
					if (paramters[j - 1].Width != paramters[j].Height)
					{
						if (operationName == null && operationName == string.Empty)
						{
							operationName = "Matrix operation";
						}
						throw new ArgumentNullException("parameter " + j, "The size of the parameter " + j + " does not match others' in ." + operationName);
					}
				}
				return;
			}
			for (int k = 1; k < paramters.Length; k++)
			{
				if (paramters[k - 1].Width != paramters[k].Width || paramters[k - 1].Height != paramters[k].Height)
				{
					if (operationName == null && operationName == string.Empty)
					{
						operationName = "Matrix operation";
					}
					throw new ArgumentNullException("parameter " + k, operationName + " requires the size of all matrix paramters are same. The size of the parameter " + k + " does not equls others'.");
				}
			}
		}

		public static Matrix operator +(Matrix left, Matrix right)
		{
			ValidateOperands(isMultiplication: false, "Add operation", left, right);
			int width = left.Width;
			int height = left.Height;
			Matrix matrix = new Matrix(width, height);
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					matrix._data[i, j] = left._data[i, j] + right._data[i, j];
				}
			}
			return matrix;
		}

		public static Matrix operator -(Matrix left, Matrix right)
		{
			ValidateOperands(isMultiplication: false, "Binary nimus operation", left, right);
			int width = left.Width;
			int height = left.Height;
			Matrix matrix = new Matrix(width, height);
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					matrix._data[i, j] = left._data[i, j] - right._data[i, j];
				}
			}
			return matrix;
		}

		public static Matrix operator -(Matrix value)
		{
			ValidateOperands(isMultiplication: false, "Unary nimus operation", value);
			int width = value.Width;
			int height = value.Height;
			Matrix matrix = new Matrix(width, height);
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					matrix._data[i, j] = -value._data[i, j];
				}
			}
			return matrix;
		}

		public static Matrix operator *(Matrix left, Matrix right)
		{
			ValidateOperands(isMultiplication: true, "Multiplication operation", left, right);
			// The result takes left's height and right's width. Example: [[1,2],[3,4]] times the
			// column [5,6] gives 1*5+2*6 = 17 and 3*5+4*6 = 39.
			int width = right.Width;
			int height = left.Height;
			int width2 = left.Width;
			Matrix matrix = new Matrix(width, height);
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					double num = 0.0;
					for (int k = 0; k < width2; k++)
					{
						num += left._data[i, k] * right._data[k, j];
					}
					matrix._data[i, j] = num;
				}
			}
			return matrix;
		}

		public static Matrix Transpose(Matrix value)
		{
			ValidateOperands(isMultiplication: false, "Transpose operation", value);
			int width = value.Width;
			int height = value.Height;
			// Dimensions swap, so a 2x3 input becomes 3x2.
			Matrix matrix = new Matrix(height, width);
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					matrix._data[j, i] = value._data[i, j];
				}
			}
			return matrix;
		}

		public static explicit operator double(Matrix value)
		{
			// Only checks for null before reading Value, which throws unless overridden.
			ValidateOperands(isMultiplication: false, "Calculate value operation", value);
			return value.Value;
		}

		public static bool operator ==(Matrix left, Matrix right)
		{
			// Two references to the same matrix, or two nulls, count as equal. Otherwise the
			// shapes must match and each cell must compare exactly equal, so NaN cells never
			// match.
			if ((object)left == (object)right)
			{
				return true;
			}
			if ((object)left == null || (object)right == null)
			{
				return false;
			}
			if (left.Height != right.Height || left.Width != right.Width)
			{
				return false;
			}
			for (int i = 0; i < left._data.GetLength(0); i++)
			{
				for (int j = 0; j < left._data.GetLength(1); j++)
				{
					if (left._data[i, j] != right._data[i, j])
					{
						return false;
					}
				}
			}
			return true;
		}

		public static bool operator !=(Matrix left, Matrix right)
		{
			return !(left == right);
		}

		public virtual void Add(Matrix value)
		{
			// These in-place methods replace _data with the result's array, so later edits to this
			// instance do not touch the operands.
			Matrix matrix = this + value;
			_data = matrix._data;
		}

		public virtual void LeftMultiply(Matrix value)
		{
			// value * this, so the height can become value.Height.
			Matrix matrix = value * this;
			_data = matrix._data;
		}

		public virtual void RightMultiply(Matrix value)
		{
			// this * value, so the width can become value.Width.
			Matrix matrix = this * value;
			_data = matrix._data;
		}

		public virtual void Transpose()
		{
			Matrix matrix = Transpose(this);
			_data = matrix._data;
		}

		public virtual double Value => throw new NotImplementedException();

		public virtual object Clone()
		{
			// The runtime type needs a public parameterless constructor for
			// Activator.CreateInstance; the empty array it makes is replaced by a clone of _data.
			Matrix obj = (Matrix)Activator.CreateInstance(GetType());
			obj._data = (double[,])_data.Clone();
			return obj;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Matrix))
			{
				return false;
			}
			// Only another Matrix can be equal, and the test is the cell-by-cell == above.
			return this == obj as Matrix;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			// Joins each row's text with a comma and space inside braces; with no rows the result
			// is an empty pair of braces.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("{");
			Vector[] rows = Rows;
			for (int i = 0; i < rows.Length; i++)
			{
				stringBuilder.Append(rows[i].ToString());
				stringBuilder.Append(", ");
			}
			if (rows.Length > 0)
			{
				stringBuilder.Remove(stringBuilder.Length - 2, 2);
			}
			stringBuilder.Append("}");
			return stringBuilder.ToString();
		}
	}
}
