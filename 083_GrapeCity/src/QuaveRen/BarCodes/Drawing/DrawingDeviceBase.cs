/*
 * Builds a rotation matrix about the center of a bounds rectangle from a barcode direction and
 * maps rectangles through it. The constructor turns the direction into 0, 90, 180 or 270 degrees
 * and stores the matrix in Transform. Subclasses use Transform for drawing, and Dispose frees and
 * clears it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using BarEngine;

namespace GrapeCity.QuaveRen.BarCodes.Drawing
{
	internal abstract class DrawingDeviceBase : IDisposable
	{
		protected const float TwipsPerInch = 1440f;

		protected DrawingDeviceBase(Direction direction, RectangleF bounds)
		{
			GetAngleAndScaleX(direction, bounds, out var angle, out _);
			Angle = angle;
			Transform = GetTransform(bounds, Angle, 1);
		}

		protected Matrix Transform
		{
			get;
			private set;
		}

		protected float Angle { get; }

		internal RectangleF RotateRectangle(RectangleF bounds)
		{
			// An identity matrix, as for left-to-right, leaves the rectangle unchanged.
			if (!Transform.IsIdentity)
			{
				var corners = new[]
				{
					bounds.Location,
					new PointF(bounds.Right, bounds.Bottom)
				};
				// Only two opposite corners are mapped, and at multiples of 90 degrees they stay
				// opposite corners, so min and max give the rotated box. For example, bounds
				// (0,0,100,50) rotated 90 degrees about (50,25) map to (75,-25) and (25,75), which
				// gives (25,-25,50,100) with width and height swapped.
				Transform.TransformPoints(corners);
				var topLeft = new PointF(Math.Min(corners[0].X, corners[1].X), Math.Min(corners[0].Y, corners[1].Y));
				var bottomRight = new PointF(Math.Max(corners[0].X, corners[1].X), Math.Max(corners[0].Y, corners[1].Y));
				bounds = new RectangleF(topLeft, new SizeF(bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y));
			}
			return bounds;
		}

		private static void GetAngleAndScaleX(Direction direction, RectangleF bounds, out float angle, out float scaleX)
		{
			angle = 0;
			scaleX = 1;
			switch (direction)
			{
				case Direction.TopToBottom:
					angle = 90;
					scaleX = bounds.Height / bounds.Width;
					break;
				case Direction.BottomToTop:
					angle = 270;
					scaleX = bounds.Height / bounds.Width;
					break;
				case Direction.RightToLeft:
					angle = 180;
					break;
				default:
				case Direction.LeftToRight:
					break;
			}
		}

		private static Matrix GetTransform(RectangleF bounds, float angle, float scaleX)
		{
			var docCenter = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
			var transform = new Matrix();
			// The translations and the rotation are prepended, so points are first moved so the
			// center sits at the origin, then rotated, then moved back.
			if (angle != 0)
			{
				transform.Translate(docCenter.X, docCenter.Y);
				transform.Rotate(angle);
				if (scaleX != 1)
					transform.Scale(scaleX, 1 / scaleX);
				transform.Translate(-docCenter.X, -docCenter.Y);
			}
			return transform;
		}

		#region IDisposable members
		public virtual void Dispose()
		{
			if (Transform != null)
				Transform.Dispose();
			Transform = null;
		}
		#endregion
	}
}
