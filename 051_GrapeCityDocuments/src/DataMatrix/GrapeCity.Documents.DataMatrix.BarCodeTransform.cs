/*
 * Turns a barcode direction into a rotation about the center of a rectangle, and uses it to map
 * rectangles to their rotated axis-aligned bounds. The constructor computes the angle once and
 * builds the matrix, which TransformBounds reads until Dispose resets it to identity. A device
 * wrapper passes text measuring to an inner device and ignores every drawing call, so a layout can
 * be measured without producing output.
 */
using System;

using System.Numerics;
using System.Drawing;
using GrapeCity.Documents.Barcode;

namespace GrapeCity.Documents.DataMatrix
{
	#region BarCodeTransform

	/// <summary>
	/// Base for the geometric transform applied to a barcode
	/// according to its direction.
	/// </summary>
	internal abstract class DirectionTransform : IDisposable
	{
		protected const float PointsPerInch = 1440f;
		#region Private Fields

		private readonly double rotatingAngle;

		#endregion Private Fields

		#region Constructors and Destructor

		protected DirectionTransform(BarCodeDirection barCodeDirection, RectangleF rect)
		{
			double adjustingRatio;
			// adjustingRatio is computed, but the matrix is built with a ratio of 1.0, so the
			// transform is a pure rotation about the rectangle's center.
			this.ComputeRotation(barCodeDirection, rect, out this.rotatingAngle, out adjustingRatio);
			this.Transform = this.CreateTransform(rect, this.rotatingAngle, 1.0);
		}

		/// <summary>
		/// The matrix used to geometrical transform of the barcode.
		/// </summary>
		protected Matrix3x2 Transform { get; private set; }

		protected double RotationAngle
		{
			get { return this.rotatingAngle; }
		}
		#endregion Constructors and Destructor

		#region Public Methods

		/// <summary>
		/// Transforms the rectangle by inner geometrical transform matrix.
		/// </summary>
		/// <param name="rect">The src rectangle.</param>
		/// <remarks>
		/// When geometrical transform matrix has no transform element,
		/// then return src.
		/// </remarks>
		internal RectangleF TransformBounds(RectangleF rect)
		{
			// Only the top-left and bottom-right corners are mapped. For the 90, 180 and 270
			// degree turns, these land on opposite corners, so their min and max give the bounds.
			// For example, a 100x20 rectangle at (0,0) turned 90 degrees about (50,10) becomes
			// about x 40..60, y -40..60.
			if (!this.Transform.IsIdentity)
			{
				PointF[] points = new PointF[2];
				points[0] = rect.Location;
				points[1] = new PointF(rect.Right, rect.Bottom);

				Vector2 v0 = new Vector2(points[0].X, points[0].Y);
				Vector2 v1 = new Vector2(points[1].X, points[1].Y);
				v0 = Vector2.Transform(v0, this.Transform);
				v1 = Vector2.Transform(v1, this.Transform);
				points[0] = new PointF(v0.X, v0.Y);
				points[1] = new PointF(v1.X, v1.Y);

				PointF min = new PointF(Math.Min(points[0].X, points[1].X), (Math.Min(points[0].Y, points[1].Y)));
				PointF max = new PointF(Math.Max(points[0].X, points[1].X), (Math.Max(points[0].Y, points[1].Y)));
				rect = new RectangleF(min, new SizeF(max.X - min.X, max.Y - min.Y));
			}

			return rect;
		}
		#endregion Public Methods

		#region Private Methods

		private void ComputeRotation(BarCodeDirection barCodeDirection,
						 RectangleF rect,
						 out double rotatingAngle,
						 out double adjustingRatio)
		{
			rotatingAngle = 0;
			adjustingRatio = 1;
			// Any direction not matched here keeps angle 0 and ratio 1.
			switch (barCodeDirection)
			{
				case BarCodeDirection.TopToBottom:
					rotatingAngle = 90;
					adjustingRatio = rect.Height / rect.Width;
					break;
				case BarCodeDirection.BottomToTop:
					rotatingAngle = 270;
					adjustingRatio = rect.Height / rect.Width;
					break;
				case BarCodeDirection.RightToLeft:
					rotatingAngle = 180;
					break;
			}
		}

		/// <summary>
		/// Creates the geometric transform matrix from parameters.
		/// </summary>
		private Matrix3x2 CreateTransform(RectangleF rect, double rotatingAngle, double adjustingRatio)
		{
			PointF center = new PointF(rect.X + rect.Width / 2f,
									   rect.Y + rect.Height / 2f);
			Matrix3x2 mat = Matrix3x2.Identity;
			// At angle 0 the identity is kept, which TransformBounds treats as no change.
			// Otherwise the point is moved so the center sits at the origin, rotated (degrees
			// converted to radians), optionally scaled, and moved back. System.Numerics uses row
			// vectors, so the factors apply left to right.
			if (rotatingAngle != 0)
			{
				mat = Matrix3x2.CreateTranslation(-center.X, -center.Y) *
					  Matrix3x2.CreateRotation((float)(rotatingAngle * Math.PI) / 180) *
					  (adjustingRatio != 1
						   ? Matrix3x2.CreateScale((float)adjustingRatio, (float)(1 / adjustingRatio))
						   : Matrix3x2.Identity) *
					  Matrix3x2.CreateTranslation(center.X, center.Y);
			}
			return mat;
		}

		public virtual void Dispose()
		{
			// After this call, TransformBounds returns its input unchanged.
			this.Transform = Matrix3x2.Identity;
		}
		#endregion Private Methods
	}
	#endregion BarCodeTransform

	#region DefaultDirectionTransform

	internal sealed class DefaultDirectionTransform : DirectionTransform
	{
		public DefaultDirectionTransform(BarCodeDirection barCodeDirection,
										 RectangleF rect)
			: base(barCodeDirection, rect)
		{ }
	}
	#endregion DefaultDirectionTransform

	#region JustProxy
	/// <summary>
	/// Only MeasureString reaches the wrapped device; every drawing method does nothing.
	/// </summary>
	internal class DrawingDeviceWrapper : IDrawingDevice
	{
		private readonly IDrawingDevice buffer;

		public DrawingDeviceWrapper(IDrawingDevice device)
		{
			// The null check happens up front, so MeasureString never forwards to a null device.
			if (device == null)
				throw new ArgumentNullException("device");

			this.buffer = device;
		}

		public SizeF MeasureString(string s)
		{
			return this.buffer.MeasureString(s);
		}

		public void FillRectangle(RectangleF rect)
		{
		}

		public void DrawString(string s, PointF p)
		{
		}

		public void FillPolygon(PointF[] pts)
		{
		}

		public void DrawEllipse(PointF p, float r1, float r2, float w)
		{
		}

		public void DrawRectangle(RectangleF r, int i, Color c)
		{
		}
	}
	#endregion JustProxy
}
