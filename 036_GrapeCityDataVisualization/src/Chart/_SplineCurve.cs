/*
 * Builds a smooth curve through a sequence of points from Catmull-Rom cubic spans, sampled into
 * polylines. The constructor first computes one set of cubic coefficients per pair of neighbouring
 * points. It then samples those cubics into a flat point list and into per-span segment lists, all
 * exposed read-only through the properties. Evaluate maps a fractional position onto a span and
 * its local parameter, and BuildCurve walks that position across every span. Optional outside
 * points steer the curve's direction at its first and last point.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.DataVisualization.Chart
{

    public class _SplineCurve : ISplineCurve, IPolyline, ISegmentedLine
    {
        readonly List<double> xValues;
        readonly List<double> yValues;
        /// <summary>
        /// Optional outside neighbours: when set, they replace the repeated end point as the first
        /// span's p0 and the last span's p3.
        /// </summary>
        readonly IPoint prePoint;
        readonly IPoint nextPoint;

        /// <summary>
        /// The input lists are kept by reference and the curve is built only here, so later edits
        /// to them leave xs, ys and the segments stale.
        /// </summary>
        public _SplineCurve(List<double> originXs, List<double> originYs, IPoint prePoint = null, IPoint nextPoint = null)
        {
            xValues = originXs;
            yValues = originYs;
            this.prePoint = prePoint;
            this.nextPoint = nextPoint;
            this.coefficientsA = new List<IPoint>();
            this.coefficientsB = new List<IPoint>();
            this.coefficientsC = new List<IPoint>();
            this.coefficientsD = new List<IPoint>();
            this.xs = new List<double>();
            this.ys = new List<double>();
            this.segmentXs = new List<List<double>>();
            this.segmentYs = new List<List<double>>();
            // Order matters: BuildCurve reads the coefficient lists this call fills, and treats
            // their emptiness as the straight-line case.
            this.ComputeCoefficients(xValues, yValues, this.coefficientsA, this.coefficientsB, this.coefficientsC, this.coefficientsD, this.prePoint, this.nextPoint);
            this.BuildCurve(xValues, yValues, this.xs, this.ys, this.segmentXs, this.segmentYs, this.coefficientsA, this.coefficientsB, this.coefficientsC, this.coefficientsD);
        }

        public List<double> _originXs
        {
            get
            {
                return xValues;
            }
        }

        public List<double> _originYs
        {
            get
            {
                return yValues;
            }
        }

        /// <summary>
        /// Each coefficient list holds one entry per span (count - 1 entries) or none. Entry i
        /// belongs to the span from point i to point i + 1, with A, B, C and D the t³, t², t and
        /// constant terms in x and y.
        /// </summary>
        readonly List<IPoint> coefficientsA;
        public List<IPoint> _a
        {
            get
            {
                return this.coefficientsA;
            }
        }

        readonly List<IPoint> coefficientsB;
        public List<IPoint> _b
        {
            get
            {
                return this.coefficientsB;
            }
        }

        readonly List<IPoint> coefficientsC;
        public List<IPoint> _c
        {
            get
            {
                return this.coefficientsC;
            }
        }

        readonly List<IPoint> coefficientsD;
        public List<IPoint> _d
        {
            get
            {
                return this.coefficientsD;
            }
        }

        /// <summary>
        /// All sampled points in order; each origin point after the first is appended exactly once,
        /// at the end of its span.
        /// </summary>
        readonly List<double> xs;
        public List<double> _xs
        {
            get
            {
                return this.xs;
            }
        }

        readonly List<double> ys;
        public List<double> _ys
        {
            get
            {
                return this.ys;
            }
        }

        /// <summary>
        /// One list per span; neighbouring lists share their boundary point, so it appears in both.
        /// </summary>
        readonly List<List<double>> segmentXs;
        public List<List<double>> _getSegmentXs()
        {
            return this.segmentXs;
        }

        readonly List<List<double>> segmentYs;
        public List<List<double>> _getSegmentYs()
        {
            return this.segmentYs;
        }

        /// <summary>
        /// Uses the shorter of the two segment lists and returns the count as a double.
        /// </summary>
        public double _getSegmentCount()
        {
            return Math.Min(this.segmentXs.Count, this.segmentYs.Count);
        }

        /// <summary>
        /// True when there are no segments, since All on an empty list is true, or when every
        /// segment is empty, as with no input points.
        /// </summary>
        public bool _isEmpty()
        {
            return this.segmentXs.All(s => s.Count == 0) && this.segmentYs.All(s => s.Count == 0);
        }

        void ComputeCoefficients(List<double> originXs, List<double> originYs, List<IPoint> a, List<IPoint> b, List<IPoint> c, List<IPoint> d, IPoint before = null, IPoint after = null)
        {
            // These rows are the Catmull-Rom basis, giving a t³ + b t² + c t + d. Since d = p1 and
            // the rows sum to (0, 0, 1, 0), t = 0 gives p1 and t = 1 gives p2, so each span meets
            // its two origin points.
            List<List<double>> matrix = new List<List<double>>() { new List<double>() { -0.5, 1.5, -1.5, 0.5 }, new List<double>() { 1, -2.5, 2, -0.5 }, new List<double>() { -0.5, 0, 0.5, 0 }, new List<double>() { 0, 1, 0, 0 } };
            int count = (int)Math.Min(originXs.Count, originYs.Count);
            // With two points and no neighbour, nothing is computed and BuildCurve draws a
            // straight line; a given neighbour makes two points one curved span.
            if (count < 2 || (count == 2 && before == null && after == null))
            {
                return;
            }
            for (int index = 0; index < count - 1; index++)
            {
                IPoint p0 = new _Point(0, 0);
                IPoint p1 = new _Point(0, 0);
                IPoint p2 = new _Point(0, 0);
                IPoint p3 = new _Point(0, 0);
                IPoint ca = new _Point(0, 0);
                IPoint cb = new _Point(0, 0);
                IPoint cc = new _Point(0, 0);
                IPoint cd = new _Point(0, 0);
                // Writes the control points into p0..p3 in place; fresh point objects each pass
                // keep every span's coefficients separate.
                this.GetControlPoints(index, originXs, originYs, before, after, p0, p1, p2, p3);
                ca.x = p0.x * matrix[0][0] + p1.x * matrix[0][1] + p2.x * matrix[0][2] + p3.x * matrix[0][3];
                ca.y = p0.y * matrix[0][0] + p1.y * matrix[0][1] + p2.y * matrix[0][2] + p3.y * matrix[0][3];
                cb.x = p0.x * matrix[1][0] + p1.x * matrix[1][1] + p2.x * matrix[1][2] + p3.x * matrix[1][3];
                cb.y = p0.y * matrix[1][0] + p1.y * matrix[1][1] + p2.y * matrix[1][2] + p3.y * matrix[1][3];
                cc.x = p0.x * matrix[2][0] + p1.x * matrix[2][1] + p2.x * matrix[2][2] + p3.x * matrix[2][3];
                cc.y = p0.y * matrix[2][0] + p1.y * matrix[2][1] + p2.y * matrix[2][2] + p3.y * matrix[2][3];
                cd.x = p0.x * matrix[3][0] + p1.x * matrix[3][1] + p2.x * matrix[3][2] + p3.x * matrix[3][3];
                cd.y = p0.y * matrix[3][0] + p1.y * matrix[3][1] + p2.y * matrix[3][2] + p3.y * matrix[3][3];
                a.Add(ca);
                b.Add(cb);
                c.Add(cc);
                d.Add(cd);
            }
        }

        void GetControlPoints(int index, List<double> originXs, List<double> originYs, IPoint before, IPoint after, IPoint p0, IPoint p1, IPoint p2, IPoint p3)
        {
            int count = (int)Math.Min(originXs.Count, originYs.Count);
            // At the ends, the missing neighbour is the end point itself, unless before or after
            // replaces it below. Example: with 3 points, index 1 takes p3 = point 2.
            p0.x = index == 0 ? originXs[index] : originXs[index - 1];
            p0.y = index == 0 ? originYs[index] : originYs[index - 1];
            p1.x = originXs[index];
            p2.x = originXs[index + 1];
            p1.y = originYs[index];
            p2.y = originYs[index + 1];
            p3.x = index == count - 2 ? originXs[index + 1] : originXs[index + 2];
            p3.y = index == count - 2 ? originYs[index + 1] : originYs[index + 2];
            if (index == 0)
            {
                if (before != null)
                {
                    p0.x = before.x;
                    p0.y = before.y;
                }
            }
            if (index == count - 2)
            {
                if (after != null)
                {
                    p3.x = after.x;
                    p3.y = after.y;
                }
            }
        }

        void BuildCurve(List<double> originXs, List<double> originYs, List<double> curveXs, List<double> curveYs, List<List<double>> curveSegmentXs, List<List<double>> curveSegmentYs, List<IPoint> a, List<IPoint> b, List<IPoint> c, List<IPoint> d)
        {
            List<double> segmentX, segmentY;
            double step, toleranceX, toleranceY;
            double stepFactor = 0.5;
            double scaleX = 1;
            double scaleY = 1;
            curveXs.Clear();
            curveYs.Clear();
            int count = (int)Math.Min(originXs.Count, originYs.Count);
            // Straight-line fallback for 0, 1 or 2 points without coefficients: the origin values
            // go into xs and ys unchanged.
            if (count <= 2 && a.Count == 0 && b.Count == 0 && c.Count == 0 && d.Count == 0)
            {
                curveXs.AddRange(originXs.ToArray());
                curveYs.AddRange(originYs.ToArray());
                // These add the origin lists themselves, so the single segment is the same list
                // object as _originXs and _originYs.
                curveSegmentXs.Add(originXs);
                curveSegmentYs.Add(originYs);
                return;
            }
            // Position 0 evaluates to d[0], the first origin point.
            IPoint last = this.Evaluate(0, count, a, b, c, d);
            curveXs.Add(last.x);
            curveYs.Add(last.y);
            // Example: 4 points give a step of 0.125, so t runs from 0.125 to 0.875, at most seven
            // samples per span; more points mean finer steps per span.
            step = stepFactor / count;
            toleranceX = 0.001 * scaleX;
            toleranceY = 0.001 * scaleY;
            segmentX = new List<double>() { last.x };
            segmentY = new List<double>() { last.y };
            for (int index = 0; index < count - 1; index += 1)
            {
                // Intermediate samples lie strictly between the span's ends. Whether any are taken
                // depends on step, which is 0.5 / count.
                for (double t = step; t < 1; t += step)
                {
                    IPoint point = this.Evaluate(t + index, count, a, b, c, d);
                    // A sample is kept only if it moves at least 0.001 in x or y from the last
                    // kept sample. last is not reset to the appended origin point, so the next
                    // span compares against that earlier sample.
                    if (Math.Abs(last.x - point.x) >= toleranceX || Math.Abs(last.y - point.y) >= toleranceY)
                    {
                        segmentX.Add(point.x);
                        curveXs.Add(point.x);
                        segmentY.Add(point.y);
                        curveYs.Add(point.y);
                        last = point;
                    }
                }
                // The exact origin point closes the span, so rounding in the cubic cannot shift
                // it.
                segmentX.Add(originXs[index + 1]);
                curveXs.Add(originXs[index + 1]);
                segmentY.Add(originYs[index + 1]);
                curveYs.Add(originYs[index + 1]);
                curveSegmentXs.Add(segmentX);
                curveSegmentYs.Add(segmentY);
                // The next segment starts at this span's end point.
                segmentX = new List<double>() { originXs[index + 1] };
                segmentY = new List<double>() { originYs[index + 1] };
            }
        }

        /// <summary>
        /// The integer part of position picks the span and its fraction gives the local t; e.g.
        /// 2.25 gives span 2, t 0.25. Positions outside the range are clamped to the nearest span,
        /// and position count - 1 gives span count - 2 with t = 1, its end point.
        /// </summary>
        IPoint Evaluate(double position, int count, List<IPoint> a, List<IPoint> b, List<IPoint> c, List<IPoint> d)
        {
            double segment = Math.Floor(position);
            if (segment < 0)
            {
                segment = 0;
            }
            if (segment > count - 2)
            {
                segment = count - 2;
            }
            double t = position - segment;
            int index = (int)segment;
            // Horner form of a t³ + b t² + c t + d.
            double x = ((a[index].x * t + b[index].x) * t + c[index].x) * t + d[index].x;
            double y = ((a[index].y * t + b[index].y) * t + c[index].y) * t + d[index].y;
            return new _Point(x, y);
        }
    }
}
