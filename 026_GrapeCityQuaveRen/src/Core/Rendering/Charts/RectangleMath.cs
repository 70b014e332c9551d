/*
 * Computes the axis-aligned bounding box of a width-by-height rectangle rotated by a degree angle
 * about its top-left corner, and orders two corner points into left-top and right-bottom form.
 * GetRotatedBounds reports the box as an offset from the unrotated origin plus its size, and
 * ConvertToLTRB uses Swap to exchange coordinates.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class RectangleMath
	{
		internal static void GetRotatedBounds(float width, float height, float angle, out float leftMostX, out float topMostY, out float dx, out float dy)
		{
			PointF topRight = new PointF(width, 0);
			PointF bottomLeft = new PointF(0, height);
			PointF bottomRight = new PointF(width, height);

			// The angle is converted from degrees to radians, and each corner is then turned with
			// the standard 2D rotation matrix.
			double cos = Math.Cos(angle * 3.14159265358979323846 / 180);
			double sin = Math.Sin(angle * 3.14159265358979323846 / 180);

			PointF ptTopRight = new PointF();
			PointF ptBottomLeft = new PointF();
			PointF ptBottomRight = new PointF();
			ptTopRight.X = (float)(topRight.X * cos - topRight.Y * sin);
			ptTopRight.Y = (float)(topRight.X * sin + topRight.Y * cos);
			ptBottomLeft.X = (float)(bottomLeft.X * cos - bottomLeft.Y * sin);
			ptBottomLeft.Y = (float)(bottomLeft.X * sin + bottomLeft.Y * cos);
			ptBottomRight.X = (float)(bottomRight.X * cos - bottomRight.Y * sin);
			ptBottomRight.Y = (float)(bottomRight.X * sin + bottomRight.Y * cos);
			// The origin corner does not move, so 0 is included in every min and max. Example: a
			// 10x5 rectangle at 90° maps its corners to (0,10), (-5,0) and (-5,10), giving
			// leftMostX -5, dx 5, topMostY 0 and dy 10.
			leftMostX = Math.Min(0, Math.Min(ptTopRight.X, Math.Min(ptBottomLeft.X, ptBottomRight.X)));
			dx = Math.Max(0, Math.Max(ptTopRight.X, Math.Max(ptBottomLeft.X, ptBottomRight.X))) -
			     leftMostX;
			topMostY = Math.Min(0, Math.Min(ptTopRight.Y, Math.Min(ptBottomLeft.Y, ptBottomRight.Y)));
			dy = Math.Max(0,
				     Math.Max(ptTopRight.Y, Math.Max(ptBottomLeft.Y, ptBottomRight.Y))) - topMostY;
		}

		private static void Swap<T>(ref T first, ref T second)
		{
			T temp = first;
			first = second;
			second = temp;
		}
		
		public static void ConvertToLTRB(ref PointF topLeft, ref PointF rightBottom)
		{
			float lft = topLeft.X, rt = rightBottom.X, top = topLeft.Y, btm = rightBottom.Y;
			if (lft > rt)
				Swap(ref lft, ref rt);
			if (top > btm)
				Swap(ref top, ref btm);
			topLeft = new PointF(lft, top);
			rightBottom = new PointF(rt, btm);
		}
	}
}
