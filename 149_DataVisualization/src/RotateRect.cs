/*
 * Builds rotated rectangles on top of models._RotatedRectangle by working out the center from a
 * connecting point, a size and an angle in radians, with one factory for each side. Each factory
 * first tests sin and cos of the angle against __Constant_Precision. A near-zero sine becomes
 * angle 0 and a near-zero cosine becomes π/2 or 1.5π, with the center offset along a single axis.
 * Other angles place the center by two offsets, half the width along (cos, sin) and half the
 * height along (±sin, ∓cos), with signs chosen per side and per sign of the sine. The accessors
 * expose the base geometry as floats and a corner array.
 */
using models = DataVisualization.models;
using System;
using System.Drawing;

namespace DataVisualization
{
	internal class RotateRect:models._RotatedRectangle
	{

		public static RotateRect _fromLeftConnectingPoint(PointF connectingPoint, SizeF size, double angle)
		{
			double sinAngle = Math.Sin(angle);
			// |sin| < 0.01 also holds for angles close to π, and these are built with angle 0 too;
			// the center is half the width to the right of the point.
			if (Math.Abs(sinAngle) < __Constant_Precision)
			{
				return new RotateRect(connectingPoint.X + size.Width / 2, connectingPoint.Y, size.Width, size.Height, 0);
			}
			double cosAngle = Math.Cos(angle);
			if (Math.Abs(cosAngle) < __Constant_Precision)
			{
				if (sinAngle > 0)
				{
					// Near-vertical cases shift the center along X by half the height, since the
					// rectangle is turned a quarter turn.
					return new RotateRect(connectingPoint.X + size.Height / 2, connectingPoint.Y, size.Width, size.Height, Math.PI / 2);
				}
				else
				{
					return new RotateRect(connectingPoint.X + size.Height / 2, connectingPoint.Y, size.Width, size.Height, Math.PI * 1.5);
				}
			}
			PointF leftBottom;
			PointF center;
			if (sinAngle > 0)
			{
				// Example for angle π/6 (sin 0.5, cos ≈ 0.866) with width 20 and height 10:
				// leftBottom = point + (8.66, 5), and the center is that plus (2.5, -4.33), so
				// point + (11.16, 0.67).
				leftBottom = new PointF((float)(connectingPoint.X + size.Width * 0.5 * cosAngle), (float)(connectingPoint.Y + size.Width * 0.5 * sinAngle));
				center = new PointF((float)(leftBottom.X + size.Height * 0.5 * sinAngle), (float)(leftBottom.Y - size.Height * 0.5 * cosAngle));
				return new RotateRect(center.X, center.Y, size.Width, size.Height, angle);
			}
			else
			{
				PointF rightBottom = new PointF((float)(connectingPoint.X + size.Width * 0.5 * cosAngle), (float)(connectingPoint.Y + size.Width * 0.5 * sinAngle));
				center = new PointF((float)(rightBottom.X - size.Height * 0.5 * sinAngle), (float)(rightBottom.Y + size.Height * 0.5 * cosAngle));
				return new RotateRect(center.X, center.Y, size.Width, size.Height, angle);
			}
		}
		public static RotateRect _fromRightConnectingPoint(PointF connectingPoint, SizeF size, double angle)
		{
			double sinAngle = Math.Sin(angle);
			if (Math.Abs(sinAngle) < __Constant_Precision)
			{
				return new RotateRect(connectingPoint.X - size.Width / 2, connectingPoint.Y, size.Width, size.Height, 0);
			}
			double cosAngle = Math.Cos(angle);
			if (Math.Abs(cosAngle) < __Constant_Precision)
			{
				if (sinAngle > 0)
				{
					return new RotateRect(connectingPoint.X - size.Height / 2, connectingPoint.Y, size.Width, size.Height, Math.PI / 2);
				}
				else
				{
					return new RotateRect(connectingPoint.X - size.Height / 2, connectingPoint.Y, size.Width, size.Height, Math.PI * 1.5);
				}
			}
			PointF rightBottom;
			PointF center;
			if (sinAngle > 0)
			{
				// Mirrors the left factory: the width offset runs along (-cos, -sin), so with π/6,
				// width 20 and height 10, rightBottom = point - (8.66, 5) and the center =
				// rightBottom + (-2.5, 4.33).
				rightBottom = new PointF((float)(connectingPoint.X - size.Width * 0.5 * cosAngle), (float)(connectingPoint.Y - size.Width * 0.5 * sinAngle));
				center = new PointF((float)(rightBottom.X - size.Height * 0.5 * sinAngle), (float)(rightBottom.Y + size.Height * 0.5 * cosAngle));
				return new RotateRect(center.X, center.Y, size.Width, size.Height, angle);
			}
			else
			{
				PointF leftBottom = new PointF((float)(connectingPoint.X - size.Width * 0.5 * cosAngle), (float)(connectingPoint.Y - size.Width * 0.5 * sinAngle));
				center = new PointF((float)(leftBottom.X + size.Height * 0.5 * sinAngle), (float)(leftBottom.Y - size.Height * 0.5 * cosAngle));
				return new RotateRect(center.X, center.Y, size.Width, size.Height, angle);
			}
		}
		public static RotateRect _fromTopConnectingPoint(PointF connectingPoint, SizeF size, double angle)
		{
			double sinAngle = Math.Sin(angle);
			if (Math.Abs(sinAngle) < __Constant_Precision)
			{
				return new RotateRect(connectingPoint.X, connectingPoint.Y + size.Height / 2, size.Width, size.Height, 0);
			}
			double cosAngle = Math.Cos(angle);
			if (Math.Abs(cosAngle) < __Constant_Precision)
			{
				if (sinAngle > 0)
				{
					return new RotateRect(connectingPoint.X, connectingPoint.Y + size.Width / 2, size.Width, size.Height, Math.PI / 2);
				}
				else
				{
					return new RotateRect(connectingPoint.X, connectingPoint.Y + size.Width / 2, size.Width, size.Height, Math.PI * 1.5);
				}
			}
			PointF leftTop;
			PointF center;
			if (sinAngle > 0)
			{
				// With a positive sine the half-width offset goes along +(cos, sin), then the
				// half-height along (-sin, cos).
				leftTop = new PointF((float)(connectingPoint.X + size.Width * 0.5 * cosAngle), (float)(connectingPoint.Y + size.Width * 0.5 * sinAngle));
				center = new PointF((float)(leftTop.X - size.Height * 0.5 * sinAngle), (float)(leftTop.Y + size.Height * 0.5 * cosAngle));
				return new RotateRect(center.X, center.Y, size.Width, size.Height, angle);
			}
			else
			{
				PointF rightTop = new PointF((float)(connectingPoint.X - size.Width * 0.5 * cosAngle), (float)(connectingPoint.Y - size.Width * 0.5 * sinAngle));
				center = new PointF((float)(rightTop.X - size.Height * 0.5 * sinAngle), (float)(rightTop.Y + size.Height * 0.5 * cosAngle));
				return new RotateRect(center.X, center.Y, size.Width, size.Height, angle);
			}
		}
		public static RotateRect _fromBottomConnectingPoint(PointF connectingPoint, SizeF size, double angle)
		{
			double sinAngle = Math.Sin(angle);
			if (Math.Abs(sinAngle) < __Constant_Precision)
			{
				return new RotateRect(connectingPoint.X, connectingPoint.Y - size.Height / 2, size.Width, size.Height, 0);
			}
			double cosAngle = Math.Cos(angle);
			if (Math.Abs(cosAngle) < __Constant_Precision)
			{
				if (sinAngle > 0)
				{
					return new RotateRect(connectingPoint.X, connectingPoint.Y - size.Width / 2, size.Width, size.Height, Math.PI / 2);
				}
				else
				{
					return new RotateRect(connectingPoint.X, connectingPoint.Y - size.Width / 2, size.Width, size.Height, Math.PI * 1.5);
				}
			}
			PointF leftTop;
			PointF center;
			if (sinAngle > 0)
			{
				// Mirror of the top factory: half-width along -(cos, sin), then half-height along
				// (sin, -cos).
				leftTop = new PointF((float)(connectingPoint.X - size.Width * 0.5 * cosAngle), (float)(connectingPoint.Y - size.Width * 0.5 * sinAngle));

				center = new PointF((float)(leftTop.X + size.Height * 0.5 * sinAngle), (float)(leftTop.Y - size.Height * 0.5 * cosAngle));

				return new RotateRect(center.X, center.Y, size.Width, size.Height, angle);
			}
			else
			{
				PointF rightTop = new PointF((float)(connectingPoint.X + size.Width * 0.5 * cosAngle), (float)(connectingPoint.Y + size.Width * 0.5 * sinAngle));
				center = new PointF((float)(rightTop.X + size.Height * 0.5 * sinAngle), (float)(rightTop.Y - size.Height * 0.5 * cosAngle));
				return new RotateRect(center.X, center.Y, size.Width, size.Height, angle);
			}
		}

		public RotateRect(double centerx, double centery, double width, double height, double angle):base(centerx,centery,width,height,angle)
		{
		}
		/// <summary>
		/// Returns the base angle narrowed to float.
		/// </summary>
		public float raidius
		{
			get { return (float)angle; }
		}

		public float width { get { return size.Width; } }
		public float height { get { return size.Height; } }
		/// <summary>
		/// Builds a new array on each read, in the order leftTop, rightTop, rightBottom,
		/// leftBottom.
		/// </summary>
		public PointF[] points
		{
			get { return new PointF[] { leftTop, rightTop, rightBottom, leftBottom }; }
		}
		/// <summary>
		/// A sine or cosine below 0.01 means within about 0.57 degrees of the axis angle it snaps
		/// to.
		/// </summary>
		private static double __Constant_Precision = 0.01;

	}
}
