/*
 * Wraps a System.Drawing 2D affine matrix behind the library's own point and order types,
 * forwarding each transform call to the one Matrix it owns and disposes. Points cross over by
 * copying into a PointF array, transforming that array and writing the results back into the
 * caller's array. Multiply rebuilds a System.Drawing matrix from the other wrapper's six elements
 * rather than reading its field. Dispose belongs last, since every member works on the same inner
 * matrix.
 */
namespace GrapeCity.QuaveRen.Extensibility.Drawing
{
	public sealed class MatrixEx : System.IDisposable
	{
		// Fields
		private readonly System.Drawing.Drawing2D.Matrix _matrix;

		// Methods
		public MatrixEx()
		{
			_matrix = new System.Drawing.Drawing2D.Matrix();
		}
		public MatrixEx(System.Drawing.Drawing2D.Matrix matrix)
		{
			// Clones the given matrix, so later changes on either side stay separate and the
			// caller keeps the one it passed.
			_matrix = matrix.Clone();
		}
		/// <summary>
		/// Arguments follow Matrix's element order m11, m12, m21, m22, dx, dy; the third row is the
		/// translation that OffsetX and OffsetY read back.
		/// </summary>
		public MatrixEx(float firstRowFirstColumm, float firstRowSecondColumn, float secondRowFirstColumn, float secondRowSecondColumn, float thirdRowFirstColumn, float thirdRowSecondColumn)
		{
			_matrix = new System.Drawing.Drawing2D.Matrix(firstRowFirstColumm, firstRowSecondColumn, secondRowFirstColumn, secondRowSecondColumn, thirdRowFirstColumn, thirdRowSecondColumn);
		}
		public void Translate(float offsetX, float offsetY)
		{
			_matrix.Translate(offsetX, offsetY);
		}
		public void Rotate(float angle)
		{
			_matrix.Rotate(angle);
		}
		public void RotateAt(float angle, PointFEx point)
		{
			_matrix.RotateAt(angle, new System.Drawing.PointF(point.X, point.Y));
		}
		public void RotateAt(float angle, PointFEx point, MatrixOrderEx order)
		{
			// MatrixOrderEx is mapped to MatrixOrder by member name through its invariant string
			// form, so the two enums must share names or Enum.Parse throws.
			_matrix.RotateAt(angle, new System.Drawing.PointF(point.X, point.Y), (System.Drawing.Drawing2D.MatrixOrder) System.Enum.Parse(typeof(System.Drawing.Drawing2D.MatrixOrder), System.Convert.ToString(order, System.Globalization.CultureInfo.InvariantCulture)));
		}
		public void Scale(float scaleX, float scaleY)
		{
			_matrix.Scale(scaleX, scaleY);
		}
		public void Invert()
		{
			_matrix.Invert();
		}
		public MatrixEx Clone()
		{
			// Goes through the cloning constructor, so the copy gets its own inner matrix.
			return new MatrixEx(_matrix);
		}
		public void TransformPoints(PointFEx[] points)
		{
			System.Drawing.PointF[] tempPoints = ToPointFArray(points);
			// The transform writes into the temporary array, and the loop then copies each result
			// back to the same index of the caller's array.
			_matrix.TransformPoints(tempPoints);
			for (int index = 0; index < tempPoints.Length; index++)
			{
				points[index] = ToPointFEx(tempPoints[index]);
			}
		}
		public void Reset()
		{
			_matrix.Reset();
		}
		public void Multiply(MatrixEx matrix)
		{
			// Uses Matrix.Multiply's default prepend order, so the argument's transform applies to
			// points before this one's.
			_matrix.Multiply(ToMatrix(matrix));
		}
		public float[] Elements
		{
			get
			{
				// After Translate(10, 5) on a new identity matrix this holds {1, 0, 0, 1, 10, 5},
				// and OffsetX reads 10.
				return _matrix.Elements;
			}
		}
		public bool IsIdentity
		{
			get
			{
				return _matrix.IsIdentity;
			}
		}
		public float OffsetX
		{
			get
			{
				return _matrix.OffsetX;
			}
		}
		public float OffsetY
		{
			get
			{
				return _matrix.OffsetY;
			}
		}
		private static PointFEx ToPointFEx(System.Drawing.PointF point)
		{
			return new PointFEx(point.X, point.Y);
		}
		private static System.Drawing.PointF[] ToPointFArray(PointFEx[] points)
		{
			System.Drawing.PointF[] result = new System.Drawing.PointF[points.Length];
			for (int index = 0; index < points.Length; index++)
			{
				result.SetValue(new System.Drawing.PointF(points[index].X, points[index].Y), index);
			}
			return result;
		}
		private static System.Drawing.Drawing2D.Matrix ToMatrix(MatrixEx matrixEx)
		{
			var elements = matrixEx.Elements;
			System.Drawing.Drawing2D.Matrix result = new System.Drawing.Drawing2D.Matrix( elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
			return result;
		}

		#region IDisposable Members

		public void Dispose()
		{
			if (_matrix != null)
				_matrix.Dispose();
		}

		#endregion
	}
}
