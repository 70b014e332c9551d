using System;
using C1.Framework.Mathematics;

namespace C1.Framework.Drawing.Gdi
{
	/// <summary>
	/// Represents a 3x3 transformation matrix. Coordinates are specified in homogeneous form.
	/// </summary>
	internal sealed class TransformMatrix : Matrix<float>
	{
		#region Constructor, Properties

		public TransformMatrix()
		{
			// makes an identity matrix
			_data = new float[,] {
				{ 1f, 0f, 0f },
				{ 0f, 1f, 0f },
				{ 0f, 0f, 1f } };
		}

		public TransformMatrix(
			float m11, float m12, 
			float m21, float m22, 
			float dx, float dy)
		{
			// The last column is fixed at 0, 0, 1, so only affine transforms can be expressed.
			_data = new float[,] {
									 { m11, m12, 0f },
									 { m21, m22, 0f },
									 { dx, dy, 1f } };
		}

		public TransformMatrix(
			float dx, float dy)
		{
			// makes a translation matrix
			_data = new float[,] {
									 { 1f, 0f, 0f },
									 { 0f, 1f, 0f },
									 { dx, dy, 1f } };
		}

		public TransformMatrix(
			float m11, float m12, 
			float m21, float m22)
		{
			// makes a scale matrix
			_data = new float[,] {
									 { m11, m12, 0f },
									 { m21, m22, 0f },
									 { 0f, 0f, 1f } };
		}
	

		public float M11
		{
			get
			{
				return this[0,0];
			}
			set
			{
				this[0,0] = value;
			}
		}

		public float M12
		{
			get
			{
				return this[0,1];
			}
			set
			{
				this[0,1] = value;
			}
		}

		public float M21
		{
			get
			{
				return this[1,0];
			}
			set
			{
				this[1,0] = value;
			}
		}

		public float M22
		{
			get
			{
				return this[1,1];
			}
			set
			{
				this[1,1] = value;
			}
		}

		public float Dx
		{
			get
			{
				return this[2,0];
			}
			set
			{
				this[2,0] = value;
			}
		}

		public float Dy
		{
			get
			{
				return this[2,1];
			}
			set
			{
				this[2,1] = value;
			}
		}
		#endregion Constructor, Properties

		#region Methods

		// rotate the matrix by the specified number of degrees using default TransformOrder.Append order.
		public void Rotate(float angle)
		{
			this.Rotate(angle, TransformOrder.Append);
		}

		// translate the matrix by the specified offsets using default TransformOrder.Append order.
		public void Translate(float offsetX, float offsetY)
		{
			this.Translate(offsetX, offsetY, TransformOrder.Append);
		}

		// scale the matrix by the specified x and y values using default TransformOrder.Append order.
		public void Scale(float scaleX, float scaleY)
		{
			this.Scale(scaleX, scaleY, TransformOrder.Append);
		}

		// shear the matrix by the specified x and y values using default TransformOrder.Append order.
		public void Shear(float shearX, float shearY)
		{
			this.Shear(shearX, shearY, TransformOrder.Append);
		}

		// reflect the matrix through x axis using default TransformOrder.Append order.
		public void XAxisReflect()
		{
			this.XAxisReflect(TransformOrder.Append);
		}

		// reflect the matrix through y axis using default TransformOrder.Append order.
		public void YAxisReflect()
		{
			this.YAxisReflect(TransformOrder.Append);
		}

		// reflect the matrix through slash using default TransformOrder.Append order.
		public void SlashReflect()
		{
			this.SlashReflect(TransformOrder.Append);
		}

		// reflect the matrix through backslash using default TransformOrder.Append order.
		public void BackslashReflect()
		{
			this.BackslashReflect(TransformOrder.Append);
		}

		// rotate the matrix by the specified number of degrees using specified order.
		public void Rotate(float angle, TransformOrder order)
		{
			angle = angle * (float)Math.PI / 180; // radian;
			float si = (float)(Math.Sin(angle));
			float cs = (float)(Math.Cos(angle));

			// Example: 90 degrees gives cs 0 and si 1, so (1, 0) maps to (0, 1).
			TransformMatrix rotateMatrix = new TransformMatrix(cs, si, -si, cs);
			// Prepend multiplies the new matrix on the left, so it is applied to points before the
			// existing transform.
			if (order == TransformOrder.Prepend)
			{
				this.LeftMultiply(rotateMatrix);
			}
			else
			{
				this.RightMultiply(rotateMatrix);
			}
		}

		// translate the matrix by the specified offsets using specified order.
		public void Translate(float offsetX, float offsetY, TransformOrder order)
		{
			TransformMatrix translateMatrix = new TransformMatrix(offsetX, offsetY);

			if (order == TransformOrder.Prepend)
			{
				this.LeftMultiply(translateMatrix);
			}
			else
			{
				this.RightMultiply(translateMatrix);
			}
		}

		// scale the matrix by the specified x and y values using specified order.
		public void Scale(float scaleX, float scaleY, TransformOrder order)
		{
			TransformMatrix scaleMatrix = new TransformMatrix(scaleX, 0, 0, scaleY);

			if (order == TransformOrder.Prepend)
			{
				this.LeftMultiply(scaleMatrix);
			}
			else
			{
				this.RightMultiply(scaleMatrix);
			}
		}

	

		// shear the matrix by the specified x and y values using specified order.
		public void Shear(float shearX, float shearY, TransformOrder order)
		{
			// The diagonal is one, so this matrix keeps the existing scale and adds shear to it.
			TransformMatrix shearMatrix = new TransformMatrix(1, shearY, shearX, 1);

			if (order == TransformOrder.Prepend)
			{
				this.LeftMultiply(shearMatrix);
			}
			else
			{
				this.RightMultiply(shearMatrix);
			}
		}

		// reflect the matrix by both x axis and specified order.
		public void XAxisReflect(TransformOrder order)
		{
			TransformMatrix xAxisReflectMatrix = new TransformMatrix(1f, 0f, 0f, -1f);

			if (order == TransformOrder.Prepend)
			{
				this.LeftMultiply(xAxisReflectMatrix);
			}
			else
			{
				this.RightMultiply(xAxisReflectMatrix);
			}
		}

		// reflect the matrix by both y axis and specified order.
		public void YAxisReflect(TransformOrder order)
		{
			TransformMatrix yAxisReflectMatrix = new TransformMatrix(-1f, 0f, 0f, 1f);

			if (order == TransformOrder.Prepend)
			{
				this.LeftMultiply(yAxisReflectMatrix);
			}
			else
			{
				this.RightMultiply(yAxisReflectMatrix);
			}
		}

		// reflect the matrix by slash and specified order.
		public void SlashReflect(TransformOrder order)
		{
			TransformMatrix slashReflectMatrix = new TransformMatrix(0f, 1f, 1f, 0f);

			if (order == TransformOrder.Prepend)
			{
				this.LeftMultiply(slashReflectMatrix);
			}
			else
			{
				this.RightMultiply(slashReflectMatrix);
			}
		}

		// reflect the matrix by the backslask and specified order.
		public void BackslashReflect(TransformOrder order)
		{
			// This matrix differs from the one in SlashReflect by negative off-diagonal entries.
			TransformMatrix backslashReflectMatrix = new TransformMatrix(0f, -1f, -1f, 0f);

			if (order == TransformOrder.Prepend)
			{
				this.LeftMultiply(backslashReflectMatrix);
			}
			else
			{
				this.RightMultiply(backslashReflectMatrix);
			}
		}
		#endregion Methods

		#region Geometric Utilities

		public Coordinate Transform(Coordinate value)
		{
			return new Coordinate(
				value.X * this.M11 + value.Y * this.M21 + this.Dx,
				value.X * this.M12 + value.Y * this.M22 + this.Dy);
		}

		public Coordinate InverseTransform(Coordinate value)
		{
			// A zero determinant gives infinite or NaN coordinates; no check is made.
			float det = this.M11 * this.M22 - this.M12 * this.M21;

			// Example: with scale 2, 2 and offset 10, 0, the point (30, 4) maps back to (10, 2).
			return new Coordinate(
				((value.X - this.Dx) * this.M22 - (value.Y - this.Dy) * this.M21) / det,
				((value.Y - this.Dy) * this.M11 - (value.X - this.Dx) * this.M12) / det);
		}


		// rotate the matrix by the specified number of degrees about a specified point
		// using default TransformOrder.Append order.
		public void RotateAt(Coordinate point, float angle)
		{
			this.RotateAt(point, angle, TransformOrder.Append);
		}

		// reflect the matrix by the specified start point and end point
		// using default TransformOrder.Append order.
		public void ReflectAt(Coordinate startPoint, Coordinate endPoint)
		{
			this.ReflectAt(startPoint, endPoint, TransformOrder.Append);
		}

		// scale the matrix by the specified x and y values about a specified point
		// using default TransformOrder.Append order.
		public void ScaleAt(Coordinate point, float scaleX, float scaleY)
		{
			this.ScaleAt(point, scaleX, scaleY, TransformOrder.Append);
		}

		// rotate the matrix by the specified number of degrees about a specified point
		// using specified order.
		public void RotateAt(Coordinate point, float angle, TransformOrder order)
		{
			// With Prepend, the steps are listed in reverse so the point still moves to the origin
			// first, rotates, then moves back.
			if (order == TransformOrder.Prepend)
			{
				this.Translate(point.X, point.Y, order);
				this.Rotate(angle, order);
				this.Translate(-point.X, -point.Y, order);
			}
			else
			{
				this.Translate(-point.X, -point.Y, order);
				this.Rotate(angle, order);
				this.Translate(point.X, point.Y, order);
			}
		}

		// reflect the matrix by the specified start point and end point
		// using specified order.
		public void ReflectAt(Coordinate startPoint, Coordinate endPoint, TransformOrder order)
		{
			// A vertical line is handled as 90 degrees to avoid dividing by zero; atan gives the
			// line's slope angle.
			float angle = (endPoint.X == startPoint.X) ? 90f : (float)(Math.Atan((endPoint.Y - startPoint.Y) / (endPoint.X - startPoint.X)) * 180 / Math.PI);

			if (order == TransformOrder.Prepend)
			{
				this.Translate(startPoint.X, startPoint.Y, order);
				this.Rotate(angle, order);
				this.XAxisReflect(order);
				this.Rotate(-angle, order);
				this.Translate(-startPoint.X, -startPoint.Y, order);
			}
			else
			{
				this.Translate(-startPoint.X, -startPoint.Y, order);
				this.Rotate(-angle, order);
				this.XAxisReflect(order);
				this.Rotate(angle, order);
				this.Translate(startPoint.X, startPoint.Y, order);
			}
		}

		// scale the matrix by the specified x and y values about a specified point
		// using specified order.
		public void ScaleAt(Coordinate point, float scaleX, float scaleY, TransformOrder order)
		{
			if (order == TransformOrder.Prepend)
			{
				this.Translate(point.X, point.Y, order);
				this.Scale(scaleX, scaleY, order);
				this.Translate(-point.X, -point.Y, order);
			}
			else
			{
				this.Translate(-point.X, -point.Y, order);
				this.Scale(scaleX, scaleY, order);
				this.Translate(point.X, point.Y, order);
			}
		}
		#endregion Geometric Utilities

		#region Operator

		public static explicit operator System.Drawing.Drawing2D.Matrix(TransformMatrix value)
		{
			return new System.Drawing.Drawing2D.Matrix((float)value.M11, (float)value.M12, (float)value.M21, (float)value.M22, (float)value.Dx, (float)value.Dy);
		}

		public static explicit operator TransformMatrix(System.Drawing.Drawing2D.Matrix value)
		{
			float[] elements = value.Elements;
			// Elements come in the order M11, M12, M21, M22, Dx, Dy.
			return new TransformMatrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
		}
		#endregion Operator

		#region Property
		public static TransformMatrix Unit
		{
			get
			{
				// A new identity is returned on each call, so callers may change it freely.
				return new TransformMatrix();
			}
		}
		#endregion Property
	}
}
