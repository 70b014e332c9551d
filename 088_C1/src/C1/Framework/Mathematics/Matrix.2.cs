/*
 * Dense matrix over T, limited to double or float. The constructors reject other types and record
 * the choice in _T; each arithmetic and comparison method then switches on _T, casts cells through
 * object to the concrete type and computes there. Cells live in _data[row, column], so Height is
 * the first array dimension and Width the second. Static operators validate their operands and
 * allocate a new result. The virtual instance methods call those operators and replace _data with
 * the result's array, so the instance's shape can change.
 */
using System;
using System.Text;

namespace C1.Framework.Mathematics
{
	internal class Matrix<T> : ICloneable
	{
		/// <summary>
		/// Tag for the concrete element type; it is fixed at construction and consulted by every
		/// per-cell switch.
		/// </summary>
		protected enum SupportedT
		{
			Double,
			Single
		}

		protected T[,] _data;

		protected SupportedT _T;

		/// <summary>
		/// Row comes first, then column, matching the layout of _data; indices outside the bounds
		/// throw IndexOutOfRangeException.
		/// </summary>
		public T this[int row, int column]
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
		/// Returns a copy of the array, so edits to it never reach the matrix; writes must go
		/// through the indexer.
		/// </summary>
		public T[,] Elements => (T[,])_data.Clone();

		public int Width => _data.GetLength(1);

		public int Height => _data.GetLength(0);

		/// <summary>
		/// Uses exact comparisons. A 0 by 0 matrix counts as identity because its loops never run.
		/// </summary>
		public bool IsIdentity
		{
			get
			{
				int width = Width;
				int height = Height;
				if (width != height)
				{
					return false;
				}
				switch (_T)
				{
				case SupportedT.Double:
				{
					for (int j = 0; j < height; j++)
					{
						for (int l = 0; l < width; l++)
						{
							double num2 = (double)(object)_data[j, l];
							if ((j == l) ? (num2 != 1.0) : (num2 != 0.0))
							{
								return false;
							}
						}
					}
					break;
				}
				case SupportedT.Single:
				{
					for (int i = 0; i < height; i++)
					{
						for (int k = 0; k < width; k++)
						{
							float num = (float)(object)_data[i, k];
							if ((i == k) ? (num != 1f) : (num != 0f))
							{
								return false;
							}
						}
					}
					break;
				}
				default:
					throw new Exception("Dead code.");
				}
				return true;
			}
		}

		public Vector<T>[] Columns
		{
			get
			{
				// Builds one vector per column, reading each column's cells from top to bottom.
				Vector<T>[] array = new Vector<T>[Width];
				T[] array2 = new T[Height];
				for (int i = 0; i < Width; i++)
				{
					for (int j = 0; j < Height; j++)
					{
						array2[j] = _data[j, i];
					}
					array[i] = new Vector<T>(array2);
				}
				return array;
			}
		}

		public Vector<T>[] Rows
		{
			get
			{
				Vector<T>[] array = new Vector<T>[Height];
				T[] array2 = new T[Width];
				for (int i = 0; i < Height; i++)
				{
					for (int j = 0; j < Width; j++)
					{
						array2[j] = _data[i, j];
					}
					array[i] = new Vector<T>(array2);
				}
				return array;
			}
		}

		public Matrix()
			: this(0, 0)
		{
		}

		/// <summary>
		/// The parameters are width then height, but the array is allocated as [height, width] with
		/// every cell zero. The type check runs before the size check, so an unsupported T throws
		/// even when the sizes are valid.
		/// </summary>
		public Matrix(int width, int height)
		{
			if (typeof(T) == typeof(double))
			{
				_T = SupportedT.Double;
			}
			else
			{
				if (!(typeof(T) == typeof(float)))
				{
					throw new ArgumentException("No supported template T type.");
				}
				_T = SupportedT.Single;
			}
			if (width < 0 || height < 0)
			{
				throw new ArgumentException("The size of the vector must be bigger than or equal zero.");
			}
			_data = new T[height, width];
		}

		/// <summary>
		/// Takes its shape from the array and copies the cells in row-major order, so later changes
		/// to the argument do not affect the matrix.
		/// </summary>
		public Matrix(T[,] elements)
			: this(elements.GetLength(1), elements.GetLength(0))
		{
			Array.Copy(elements, _data, elements.GetLength(0) * elements.GetLength(1));
		}

		/// <summary>
		/// With vertical true each vector becomes a column, the width is the vector count and the
		/// height is the largest Dimension; otherwise each vector becomes a row. Two vectors of
		/// dimension 3 give a 3-high, 2-wide matrix vertically and a 2-high, 3-wide one otherwise.
		/// </summary>
		public Matrix(bool vertical, params Vector<T>[] vectors)
		{
			if (typeof(T) == typeof(double))
			{
				_T = SupportedT.Double;
			}
			else
			{
				if (!(typeof(T) == typeof(float)))
				{
					throw new ArgumentException("No supported template T type.");
				}
				_T = SupportedT.Single;
			}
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
			_data = new T[num2, num];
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
		/// Every operand must be non-null. For multiplication each operand's Width must equal the
		/// next one's Height; for everything else all operands must share width and height. A size
		/// mismatch is also thrown as ArgumentNullException, with the failing parameter index in
		/// the message.
		/// </summary>
		private static void ValidateOperands(bool isMultiplication, string operationName, params Matrix<T>[] paramters)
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

		public static Matrix<T> operator +(Matrix<T> left, Matrix<T> right)
		{
			ValidateOperands(isMultiplication: false, "Add operation", left, right);
			int width = left.Width;
			int height = left.Height;
			Matrix<T> matrix = new Matrix<T>(width, height);
			// Switches on left's tag only, since both operands share T and therefore share the
			// tag.
			switch (left._T)
			{
			case SupportedT.Double:
			{
				for (int j = 0; j < height; j++)
				{
					for (int l = 0; l < width; l++)
					{
						matrix._data[j, l] = (T)(object)((double)(object)left._data[j, l] + (double)(object)right._data[j, l]);
					}
				}
				break;
			}
			case SupportedT.Single:
			{
				for (int i = 0; i < height; i++)
				{
					for (int k = 0; k < width; k++)
					{
						matrix._data[i, k] = (T)(object)((float)(object)left._data[i, k] + (float)(object)right._data[i, k]);
					}
				}
				break;
			}
			default:
				throw new Exception("Dead code.");
			}
			return matrix;
		}

		public static Matrix<T> operator -(Matrix<T> left, Matrix<T> right)
		{
			ValidateOperands(isMultiplication: false, "Binary nimus operation", left, right);
			int width = left.Width;
			int height = left.Height;
			Matrix<T> matrix = new Matrix<T>(width, height);
			switch (left._T)
			{
			case SupportedT.Double:
			{
				for (int j = 0; j < height; j++)
				{
					for (int l = 0; l < width; l++)
					{
						matrix._data[j, l] = (T)(object)((double)(object)left._data[j, l] - (double)(object)right._data[j, l]);
					}
				}
				break;
			}
			case SupportedT.Single:
			{
				for (int i = 0; i < height; i++)
				{
					for (int k = 0; k < width; k++)
					{
						matrix._data[i, k] = (T)(object)((float)(object)left._data[i, k] - (float)(object)right._data[i, k]);
					}
				}
				break;
			}
			default:
				throw new Exception("Dead code.");
			}
			return matrix;
		}

		public static Matrix<T> operator -(Matrix<T> value)
		{
			ValidateOperands(isMultiplication: false, "Unary nimus operation", value);
			int width = value.Width;
			int height = value.Height;
			Matrix<T> matrix = new Matrix<T>(width, height);
			switch (value._T)
			{
			case SupportedT.Double:
			{
				for (int j = 0; j < height; j++)
				{
					for (int l = 0; l < width; l++)
					{
						matrix._data[j, l] = (T)(object)(-(double)(object)value._data[j, l]);
					}
				}
				break;
			}
			case SupportedT.Single:
			{
				for (int i = 0; i < height; i++)
				{
					for (int k = 0; k < width; k++)
					{
						matrix._data[i, k] = (T)(object)(-(float)(object)value._data[i, k]);
					}
				}
				break;
			}
			default:
				throw new Exception("Dead code.");
			}
			return matrix;
		}

		public static Matrix<T> operator *(Matrix<T> left, Matrix<T> right)
		{
			ValidateOperands(isMultiplication: true, "Multiplication operation", left, right);
			// The result is left.Height by right.Width, summed over left.Width, so a 2x3 times a
			// 3x4 gives a 2x4.
			int width = right.Width;
			int height = left.Height;
			int width2 = left.Width;
			Matrix<T> matrix = new Matrix<T>(width, height);
			switch (left._T)
			{
			case SupportedT.Double:
			{
				for (int k = 0; k < height; k++)
				{
					for (int l = 0; l < width; l++)
					{
						double num = 0.0;
						for (int m = 0; m < width2; m++)
						{
							num += (double)(object)left._data[k, m] * (double)(object)right._data[m, l];
						}
						matrix._data[k, l] = (T)(object)num;
					}
				}
				break;
			}
			case SupportedT.Single:
			{
				for (int i = 0; i < height; i++)
				{
					for (int j = 0; j < width; j++)
					{
						// The float branch accumulates in float, so its rounding differs from the
						// double branch.
						float num2 = 0f;
						for (int n = 0; n < width2; n++)
						{
							num2 += (float)(object)left._data[i, n] * (float)(object)right._data[n, j];
						}
						matrix._data[i, j] = (T)(object)num2;
					}
				}
				break;
			}
			default:
				throw new Exception("Dead code.");
			}
			return matrix;
		}

		public static Matrix<T> Transpose(Matrix<T> value)
		{
			ValidateOperands(isMultiplication: false, "Transpose operation", value);
			int width = value.Width;
			int height = value.Height;
			// Width and height swap, so a 2x3 input gives a 3x2 result.
			Matrix<T> matrix = new Matrix<T>(height, width);
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					matrix._data[j, i] = value._data[i, j];
				}
			}
			return matrix;
		}

		public static explicit operator T(Matrix<T> value)
		{
			// Only checks for null; Value throws NotImplementedException unless a derived class
			// overrides it.
			ValidateOperands(isMultiplication: false, "Calculate value operation", value);
			return value.Value;
		}

		public static bool operator ==(Matrix<T> left, Matrix<T> right)
		{
			// Two references to the same matrix, or two nulls, count as equal. Otherwise the
			// shapes must match and every cell must compare exactly equal, so a NaN cell never
			// matches.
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
			switch (left._T)
			{
			case SupportedT.Double:
			{
				for (int j = 0; j < left._data.GetLength(0); j++)
				{
					for (int l = 0; l < left._data.GetLength(1); l++)
					{
						if ((double)(object)left._data[j, l] != (double)(object)right._data[j, l])
						{
							return false;
						}
					}
				}
				break;
			}
			case SupportedT.Single:
			{
				for (int i = 0; i < left._data.GetLength(0); i++)
				{
					for (int k = 0; k < left._data.GetLength(1); k++)
					{
						if ((float)(object)left._data[i, k] != (float)(object)right._data[i, k])
						{
							return false;
						}
					}
				}
				break;
			}
			}
			return true;
		}

		public static bool operator !=(Matrix<T> left, Matrix<T> right)
		{
			return !(left == right);
		}

		public virtual void Add(Matrix<T> value)
		{
			// Replaces _data with the sum's array, so the old array is no longer shared with this
			// instance.
			Matrix<T> matrix = this + value;
			_data = matrix._data;
		}

		public virtual void LeftMultiply(Matrix<T> value)
		{
			// Computes value * this, so the height can change to value.Height.
			Matrix<T> matrix = value * this;
			_data = matrix._data;
		}

		public virtual void RightMultiply(Matrix<T> value)
		{
			// Computes this * value, so the width can change to value.Width.
			Matrix<T> matrix = this * value;
			_data = matrix._data;
		}

		public virtual void Transpose()
		{
			Matrix<T> matrix = Transpose(this);
			_data = matrix._data;
		}

		public virtual T Value => throw new NotImplementedException();

		public virtual object Clone()
		{
			// Activator.CreateInstance needs a public parameterless constructor on the runtime
			// type, and that constructor also sets _T. The empty array it creates is then replaced
			// by a clone of _data, whose float or double cells are independent of the source.
			Matrix<T> obj = (Matrix<T>)Activator.CreateInstance(GetType());
			obj._data = (T[,])_data.Clone();
			return obj;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Matrix<T>))
			{
				return false;
			}
			// Only a Matrix<T> can be equal; the test is the cell-by-cell == above.
			return this == obj as Matrix<T>;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			// Output is an opening brace, each row's ToString separated by a comma and space, then
			// a closing brace; the trailing separator is removed, and a matrix with no rows gives
			// an empty pair of braces.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("{");
			Vector<T>[] rows = Rows;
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
