/*
 * Extension helpers that give System.Numerics Matrix3x2 a GDI-style API. They cover six-element
 * arrays, translate, rotate and scale steps combined in prepend or append order, inversion, point
 * transforms and rectangle bounds. Matrix3x2 uses row vectors, so in A*B the transform A is
 * applied first. The default Prepend order therefore places the new step before the existing
 * matrix. The point helpers overwrite the arrays they are given.
 */
using System;
using System.Drawing;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace GrapeCity.QuaveRen.Drawing
{
	public static class MatrixEx
	{
		/// <summary>
		/// Needs at least six elements, in the same M11, M12, M21, M22, M31, M32 order that
		/// GetElements produces, so the two methods round-trip.
		/// </summary>
		public static Matrix3x2 CreateMatrix3x2(this float[] elems)
		{
			return new Matrix3x2(elems[0], elems[1], elems[2], elems[3], elems[4], elems[5]);
		}

		public static float[] GetElements(this Matrix3x2 matrix)
		{
			return new[] { matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.M31, matrix.M32 };
		}

		/// <summary>
		/// With Prepend, points are translated before the existing transform runs, and any other
		/// order value appends the step instead. Take a matrix that scales by 2. Prepending
		/// Translate(1,0) maps (0,0) to (2,0), while appending it maps (0,0) to (1,0).
		/// </summary>
		public static Matrix3x2 Translate(this Matrix3x2 matrix, float offsetX, float offsetY, MatrixOrderEx order = MatrixOrderEx.Prepend)
		{
			if (order != MatrixOrderEx.Prepend) return matrix*Matrix3x2.CreateTranslation(offsetX, offsetY);
			return Matrix3x2.CreateTranslation(offsetX, offsetY)*matrix;
		}

		public static Matrix3x2 Rotate(this Matrix3x2 matrix, float angle, MatrixOrderEx order = MatrixOrderEx.Prepend)
		{
			// The angle is in radians.
			if (order != MatrixOrderEx.Prepend) return matrix * Matrix3x2.CreateRotation(angle);
			return Matrix3x2.CreateRotation(angle) * matrix;
		}

		public static Matrix3x2 RotateDeg(this Matrix3x2 matrix, float angle, MatrixOrderEx order = MatrixOrderEx.Prepend)
		{
			// The angle is in degrees and is converted to radians, so 90 becomes π/2.
			if (order != MatrixOrderEx.Prepend) return matrix * Matrix3x2.CreateRotation((float)(angle * Math.PI / 180));
			return Matrix3x2.CreateRotation((float)(angle * Math.PI / 180)) * matrix;
		}

		public static Matrix3x2 RotateAt(this Matrix3x2 matrix, float angle, Vector2 point, MatrixOrderEx order = MatrixOrderEx.Prepend)
		{
			// Rotates about the given point rather than the origin.
			if (order != MatrixOrderEx.Prepend) return matrix * Matrix3x2.CreateRotation(angle, new Vector2(point.X, point.Y));
			return Matrix3x2.CreateRotation(angle, new Vector2(point.X, point.Y)) * matrix;
		}

		public static Matrix3x2 Scale(this Matrix3x2 matrix, float scaleX, float scaleY, MatrixOrderEx order = MatrixOrderEx.Prepend)
		{
			if (order != MatrixOrderEx.Prepend) return matrix * Matrix3x2.CreateScale(scaleX, scaleY);
			return Matrix3x2.CreateScale(scaleX, scaleY) * matrix;
		}

		public static Matrix3x2 Invert(this Matrix3x2 matrix)
		{
			Matrix3x2.Invert(matrix, out Matrix3x2 inverted);
			return inverted;
		}

		public static void TransformPoints(this Matrix3x2 matrix, PointF[] points)
		{
			// Overwrites each point in place.
			for (int i = 0; i < points.Length; i++)
			{
				points[i] = matrix.Transform(points[i]);
			}
		}

		public static void TransformPoints(this Matrix3x2 matrix, Vector2[] points)
		{
			for (int i = 0; i < points.Length; i++)
			{
				points[i] = Vector2.Transform(points[i], matrix);
			}
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PointF Transform(this Matrix3x2 matrix, PointF position)
		{
			// Applies the same row-vector formula as Vector2.Transform, here for PointF.
			float x = position.X;
			float y = position.Y;
			return new PointF(x * matrix.M11 + y * matrix.M21 + matrix.M31,
				x * matrix.M12 + y * matrix.M22 + matrix.M32);
		}

		/// <summary>
		/// The bounds of a rectangle mapped through the matrix.
		/// </summary>
		public static RectangleF Apply(this Matrix3x2 matrix, RectangleF rect)
		{
			// All four corners are mapped because a rotation or skew can move any corner to an
			// extreme, and the result is the axis-aligned box around them. For example, rotating
			// by π/2 maps (x,y) to (-y,x). The rectangle 0,0 to 10,20 then has bounds of about
			// -20,0 to 0,10, which is 20 wide and 10 high.
			var points = new[] { new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom) };
			matrix.TransformPoints(points);
			float left = Math.Min(Math.Min(points[0].X, points[1].X), Math.Min(points[2].X, points[3].X));
			float top = Math.Min(Math.Min(points[0].Y, points[1].Y), Math.Min(points[2].Y, points[3].Y));
			float right = Math.Max(Math.Max(points[0].X, points[1].X), Math.Max(points[2].X, points[3].X));
			float bottom = Math.Max(Math.Max(points[0].Y, points[1].Y), Math.Max(points[2].Y, points[3].Y));
			return RectangleF.FromLTRB(left, top, right, bottom);
		}
	}
}
