/*
 * Smooths a polyline with a Catmull-Rom spline and samples it into a denser point list. The
 * constructor precomputes cubic coefficients for each segment between consecutive points.
 * calculatePoint evaluates a segment at a fractional index, and calculate walks that index in
 * small steps, keeping only points that moved far enough. Inputs of three or fewer points are
 * returned as given.
 */
using System.Collections.Generic;
using System;

namespace DataVisualization
{ 
    class _Spline {
    private List<double> _x;
    private List<double> _y;
    private int _len;
    /// <summary>
    /// Scales the sampling step. calculate advances the parameter by count times k, which gives
    /// about 375 samples for 4 points and close to 500 for large counts.
    /// </summary>
    private double k = 0.002;
    private List<System.Drawing.PointF> _a = new List<System.Drawing.PointF>();
    private List<System.Drawing.PointF> _b = new List<System.Drawing.PointF>();
    private List<System.Drawing.PointF> _c = new List<System.Drawing.PointF>();
    private List<System.Drawing.PointF> _d = new List<System.Drawing.PointF>();
    /// <summary>
    /// Catmull-Rom basis matrix. Row r applied to the four control points gives the coefficient of
    /// t^(3-r). The last row picks p1 alone, and at t = 1 the rows sum to p2, so the curve passes
    /// through every input point.
    /// </summary>
    private double[][] m = new double[][]{
            new double[]{-0.5f, 1.5f, -1.5f, 0.5f}, new double[]{1f, -2.5f, 2f, -0.5f},
            new double[]{-0.5f, 0f, 0.5f, 0f}, new double[]{0f, 1f, 0f, 0f}
        };
    public _Spline (List<double> x, List<double> y) {
        _x = x;
        _y = y;
        var len = Math.Min(x.Count, y.Count);
        _len = len;
        // Segments are built only for four or more points; calculate returns shorter inputs before
        // calculatePoint is ever reached.
        if (len > 3)
        {
            for (int i = 0; i < len - 1; i++)
            {
                // At the ends, the missing neighbour is replaced by the endpoint itself: the first
                // segment uses point 0 as p0, and the last segment uses its own end point as p3.
                System.Drawing.PointF p0 = (i == 0 ? new System.Drawing.PointF((float)x[i], (float)y[i]) : new System.Drawing.PointF((float)x[i - 1], (float)y[i - 1]));
                System.Drawing.PointF p1 = new System.Drawing.PointF ((float)x[i], (float)y[i]);
                System.Drawing.PointF p2 = new System.Drawing.PointF ((float)x[i + 1], (float)y[i + 1]);
                System.Drawing.PointF p3 = (i == len - 2 ? new System.Drawing.PointF((float)x[i + 1], (float)y[i + 1]) : new System.Drawing.PointF((float)x[i + 2], (float)y[i + 2]));
                System.Drawing.PointF tempA =new System.Drawing.PointF();
                System.Drawing.PointF tempB = new System.Drawing.PointF();
                System.Drawing.PointF tempC = new System.Drawing.PointF();
                System.Drawing.PointF tempD = new System.Drawing.PointF();
                
                tempA.X = (float) (p0.X * m[0][0] + p1.X * m[0][1] + p2.X * m[0][2] + p3.X * m[0][3]);
                tempB.X = (float) (p0.X * m[1][0] + p1.X * m[1][1] + p2.X * m[1][2] + p3.X * m[1][3]);
                tempC.X = (float) (p0.X * m[2][0] + p1.X * m[2][1] + p2.X * m[2][2] + p3.X * m[2][3]);
                tempD.X = (float)(p0.X * m[3][0] + p1.X * m[3][1] + p2.X * m[3][2] + p3.X * m[3][3]);
                tempA.Y = (float)(p0.Y * m[0][0] + p1.Y * m[0][1] + p2.Y * m[0][2] + p3.Y * m[0][3]);
                tempB.Y = (float)(p0.Y * m[1][0] + p1.Y * m[1][1] + p2.Y * m[1][2] + p3.Y * m[1][3]);
                tempC.Y = (float)(p0.Y * m[2][0] + p1.Y * m[2][1] + p2.Y * m[2][2] + p3.Y * m[2][3]);
                tempD.Y = (float)(p0.Y * m[3][0] + p1.Y * m[3][1] + p2.Y * m[3][2] + p3.Y * m[3][3]);
                _a.Add(tempA);
                _b.Add(tempB);
                _c.Add(tempC);
                _d.Add(tempD);
            }
        }
    }
    /// <summary>
    /// The integer part selects the segment, clamped to 0..len-2, and the remainder is t. With 10
    /// points, 3.25 evaluates segment 3 at t 0.25, and 9 evaluates segment 8 at t 1, which is the
    /// last point.
    /// </summary>
    private System.Drawing.PointF calculatePoint (double val) {
        var i = (int)Math.Floor(val);
        if (i < 0) {
            i = 0;
        }
        if (i > _len - 2) {
            i = _len - 2;
        }
        var t = val - i;              
        // Horner form of a t^3 + b t^2 + c t + d, computed for each axis.
        var vx = ((_a[i].X * t + _b[i].X) * t + _c[i].X) * t + _d[i].X;
        var vy = ((_a[i].Y * t + _b[i].Y) * t + _c[i].Y) * t + _d[i].Y;                
        return new System.Drawing.PointF((float)vx, (float)vy);
    }
    public tXsYs calculate (double xscale=1, double yscale=1) {
        if (_len <= 3) {
            // Returns the caller's own lists, not copies.
            return new tXsYs { xs=_x, ys=_y };
        }
        
        var lx = new List<double>();
        var ly = new List<double>();
        var lt = calculatePoint(0);
        lx.Add(lt.X);
        ly.Add(lt.Y);
        var step = _len * k;
        double lastx = lt.X;
        double lasty = lt.Y;        
        // A sample is kept only if it moved at least 3 times the scale in x or in y from the last
        // kept point, which thins out flat stretches.
        var xmind = 3 * xscale;
        var ymind = 3 * yscale;
        var d = step;
        System.Drawing.PointF v = System.Drawing.PointF.Empty;
        // d accumulates the step in floating point, so the last sample lies within one step of
        // len-1 and may fall short of the final input point.
        for (; d <= _len - 1; d += step) {
            v = calculatePoint(d);
                if (Math.Abs(lastx - v.X) >= xmind || Math.Abs(lasty - v.Y) >= ymind)
                {
                    lx.Add((double)v.X);
                    ly.Add((double)v.Y);
                    lastx = v.X;
                    lasty = v.Y;
                }
        }
        // The last sample taken is appended if the spacing filter dropped it, so the output ends
        // at the final evaluated point.
        if (lx[lx.Count - 1] != v.X || ly[ly.Count - 1] != v.Y) 
        {
            lx.Add((double)v.X);
            ly.Add((double)v.Y);
        }
        return new tXsYs { xs= lx, ys= ly };
    }
}

}
