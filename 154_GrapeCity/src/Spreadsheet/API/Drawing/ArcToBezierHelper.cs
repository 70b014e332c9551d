using System;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.API.Drawing
{
    /// <summary>
    /// Turns an elliptical arc given by its end points (the endpoint form: radii, x-axis rotation in
    /// degrees, large-arc and sweep flags as 0 or 1) into cubic Bezier segments of at most a quarter
    /// turn each. Each item holds the first control point, the second control point and the end
    /// point. No segment is given when the end points are equal or a radius is 0 (the caller then
    /// draws a line).
    /// </summary>
    internal static class ArcToBezierHelper
    {
        internal static DynamicArray<Point[]> ArcToBezier(double x1, double y1, double x2, double y2, double rx, double ry, double angle, double largeArcFlag, double sweepFlag)
        {
            var result = new DynamicArray<Point[]>(0);
            rx = Math.Abs(rx);
            ry = Math.Abs(ry);
            if ((x1 == x2 && y1 == y2) || rx == 0 || ry == 0)
                return result;
            double phi = angle * Math.PI / 180.0, cos = Math.Cos(phi), sin = Math.Sin(phi);
            double dx = (x1 - x2) / 2, dy = (y1 - y2) / 2;
            double x1p = cos * dx + sin * dy, y1p = -sin * dx + cos * dy;
            // Radii too small to reach the end point are scaled up until they just do.
            double lambda = x1p * x1p / (rx * rx) + y1p * y1p / (ry * ry);
            if (lambda > 1)
            {
                rx *= Math.Sqrt(lambda);
                ry *= Math.Sqrt(lambda);
            }
            double rx2 = rx * rx, ry2 = ry * ry;
            double den = rx2 * y1p * y1p + ry2 * x1p * x1p;
            double coef = Math.Sqrt(Math.Max(0, (rx2 * ry2 - den) / den)) * ((largeArcFlag != 0) == (sweepFlag != 0) ? -1 : 1);
            double cxp = coef * rx * y1p / ry, cyp = -coef * ry * x1p / rx;
            double cx = cos * cxp - sin * cyp + (x1 + x2) / 2, cy = sin * cxp + cos * cyp + (y1 + y2) / 2;
            double theta1 = Math.Atan2((y1p - cyp) / ry, (x1p - cxp) / rx);
            double dtheta = Math.Atan2((-y1p - cyp) / ry, (-x1p - cxp) / rx) - theta1;
            if (sweepFlag == 0 && dtheta > 0)
                dtheta -= 2 * Math.PI;
            else if (sweepFlag != 0 && dtheta < 0)
                dtheta += 2 * Math.PI;
            int count = Math.Max(1, (int)Math.Ceiling(Math.Abs(dtheta) / (Math.PI / 2) - 1e-9));
            double delta = dtheta / count, k = 4.0 / 3.0 * Math.Tan(delta / 4);
            double t1 = theta1;
            for (int i = 0; i < count; i++)
            {
                double t2 = t1 + delta;
                double c1 = Math.Cos(t1), s1 = Math.Sin(t1), c2 = Math.Cos(t2), s2 = Math.Sin(t2);
                Point end = i == count - 1 ? new Point(x2, y2) : Map(c2, s2, cx, cy, rx, ry, cos, sin);
                result.Add(new Point[]
                {
                    Map(c1 - k * s1, s1 + k * c1, cx, cy, rx, ry, cos, sin),
                    Map(c2 + k * s2, s2 - k * c2, cx, cy, rx, ry, cos, sin),
                    end
                });
                t1 = t2;
            }
            return result;
        }

        private static Point Map(double x, double y, double cx, double cy, double rx, double ry, double cos, double sin)
        {
            return new Point(cx + rx * cos * x - ry * sin * y, cy + rx * sin * x + ry * cos * y);
        }
    }
}
