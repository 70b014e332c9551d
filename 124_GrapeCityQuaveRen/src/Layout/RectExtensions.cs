/*
 * Small geometry helpers over the layout's integer Rect, Point, Size and Line types: conversion to
 * a System.Drawing rectangle, resizing, point offsetting, and a segment intersection test. Each
 * builds and returns a new value.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace GrapeCity.QuaveRen.Layout
{
    internal static class RectExtensions
    {
        public static System.Drawing.Rectangle ToRect(this Rect<int> rect)
        {
            return new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Width, rect.Height);
        }

        /// <summary>
        /// Keeps the top-left corner and replaces only the size.
        /// </summary>
        public static Rect<int> Resize(this Rect<int> rect, int width, int height)
        {
            return new Rect<int>(rect.Location, new Size<int>(width, height));
        }

        public static Point<int> Offset(this Point<int> p, Size<int> d)
        {
            return Offset(p, d.Width, d.Height);
        }

        public static Point<int> Offset(this Point<int> p, int dx, int dy)
        {
            return new Point<int>(p.X + dx, p.Y + dy);
        }

        public static Size<T> ToSize<T>(this Point<T> p) where T: struct
        {
            return new Size<T>(p.X, p.Y);
        }

        /// <summary>
        /// Treats both lines as finite segments. It solves the two line equations A·x + B·y = C by
        /// Cramer's rule, then accepts the point only if it lies inside both segments' bounding
        /// boxes. Example: (0,0)-(4,4) and (0,4)-(4,0) give A1=4, B1=-4, C1=0, A2=-4, B2=-4, C2=-16
        /// and det=-32, so x=-64/-32=2 and y=2, and (2,2) is returned.
        /// </summary>
        public static bool Intersects(this Line<int> line1, Line<int> line2, out Point<int> intersectionPoint)
        {
            // Return false if lines are parallel.
            intersectionPoint = Point<int>.Origin;

            // Coordinates widen to long so the products below are computed in 64 bits rather than
            // int.
            long line1A = line1.P2.Y - line1.P1.Y;
            long line1B = line1.P1.X - line1.P2.X;
            long c1 = line1A * line1.P1.X + line1B * line1.P1.Y;

            long line2A = line2.P2.Y - line2.P1.Y;
            long line2B = line2.P1.X - line2.P2.X;
            long c2 = line2A * line2.P1.X + line2B * line2.P1.Y;

            // A zero determinant means parallel or collinear lines, so overlapping collinear
            // segments also return false here.
            long det = line1A * line2B - line2A * line1B;
            if (det == 0)
            {
                return false;
            }

            // Integer division truncates toward zero, so the point is rounded before the bounds
            // test below.
            long x = (line2B * c1 - line1B * c2) / det;
            long y = (line1A * c2 - line2A * c1) / det;

            int xMin1 = Math.Min(line1.P1.X, line1.P2.X);
            int xMax1 = Math.Max(line1.P1.X, line1.P2.X);
            int yMin1 = Math.Min(line1.P1.Y, line1.P2.Y);
            int yMax1 = Math.Max(line1.P1.Y, line1.P2.Y);

            int xMin2 = Math.Min(line2.P1.X, line2.P2.X);
            int xMax2 = Math.Max(line2.P1.X, line2.P2.X);
            int yMin2 = Math.Min(line2.P1.Y, line2.P2.Y);
            int yMax2 = Math.Max(line2.P1.Y, line2.P2.Y);

            if ((x < xMin1) || (y < yMin1) || (x > xMax1) || (y > yMax1) || 
                (x < xMin2) || (y < yMin2) || (x > xMax2) || (y > yMax2))
            {
                return false;
            }
            intersectionPoint = new Point<int>((int)x, (int)y);
            return true;
        }
    }
}
