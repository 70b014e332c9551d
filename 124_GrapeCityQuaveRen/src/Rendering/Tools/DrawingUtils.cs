/*
 * Computes the axis-aligned bounding box of a rectangle rotated about its origin corner. It also
 * reorders a pair of corner points so the first holds the smaller X and Y and the second the
 * larger. Both methods are standalone, with no shared state.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
    internal static class DrawingUtils
    {
        /// <summary>
        /// Calculate bounding rectangle's left most x-coordinate, top most y-coordinate,
        /// width and height after rotation.
        /// </summary>
        /// <param name="width">Width of the rectangle.</param>
        /// <param name="height">Height of the rectangle.</param>
        /// <param name="angle">Rotation angle in degrees.</param>
        internal static void CalcRectRotation(
            float width, float height, float angle,
            out float leftMostX, out float topMostY, out float dx, out float dy)
        {
            // The fourth corner is (0,0), which stays at the origin under rotation, so only these
            // three corners need rotating.
            PointF p1 = new PointF(width, 0);
            PointF p2 = new PointF(0, height);
            PointF p3 = new PointF(width, height);

            // Rotate the three points in the original rectangle
            PointF p1r = new PointF();
            PointF p2r = new PointF();
            PointF p3r = new PointF();
            // Converts degrees to radians and applies the standard rotation matrix to each corner.
            double a = Math.Cos(angle * Math.PI / 180.0);
            double b = Math.Sin(angle * Math.PI / 180.0);
            p1r.X = (float)(p1.X * a - p1.Y * b);
            p1r.Y = (float)(p1.X * b + p1.Y * a);
            p2r.X = (float)(p2.X * a - p2.Y * b);
            p2r.Y = (float)(p2.X * b + p2.Y * a);
            p3r.X = (float)(p3.X * a - p3.Y * b);
            p3r.Y = (float)(p3.X * b + p3.Y * a);

            // Get the bounding rectangle
            leftMostX = Math.Min(0, Math.Min(p1r.X, Math.Min(p2r.X, p3r.X)));
            // Including 0 in the Min and Max brings the origin corner into the box. Example: width
            // 10, height 5, angle 90 gives a≈0 and b=1, so p1r≈(0,10), p2r≈(-5,0) and p3r≈(-5,10);
            // then leftMostX=-5, dx=5, topMostY=0 and dy=10.
            dx = Math.Max(0, Math.Max(p1r.X, Math.Max(p2r.X, p3r.X))) - leftMostX;
            topMostY = Math.Min(0, Math.Min(p1r.Y, Math.Min(p2r.Y, p3r.Y)));
            dy = Math.Max(0, Math.Max(p1r.Y, Math.Max(p2r.Y, p3r.Y))) - topMostY;
        }

        private static void Swap<T>(ref T first, ref T second)
        {
            T temp = first;
            first = second;
            second = temp;
        }

        public static void ConvertToLTRB(ref PointF topLeft, ref PointF rightBottom)
        {
            float xmin = topLeft.X;
            float ymin = topLeft.Y;
            float xmax = rightBottom.X;
            float ymax = rightBottom.Y;

            // Makes the result independent of which diagonal pair was passed. For example, (5,1)
            // and (2,4) become (2,1) and (5,4).
            if (xmin > xmax) Swap(ref xmin, ref xmax);
            if (ymin > ymax) Swap(ref ymin, ref ymax);

            topLeft = new PointF(xmin, ymin);
            rightBottom = new PointF(xmax, ymax);
        }
    }
}
