/*
 * Describes an open polyline of float points with a stroke width and reports ShapeType.Line. The
 * default instance has null points and a NaN width.
 */
using System.Linq;
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization
{
    public class LineShape : Shape
    {
        public override ShapeType Type => ShapeType.Line;

        IEnumerable<PointF> _points;
        public IEnumerable<PointF> Points => this._points;

        double _strokeWidth = double.NaN;
        /// <summary>
        /// 线宽数值
        /// </summary>
        public double StrokeWidth => this._strokeWidth;

        public LineShape() : base() { }

        /// <summary>
        /// Keeps the given sequence itself, so a lazy sequence is enumerated again each time Points
        /// is read.
        /// </summary>
        public LineShape(IEnumerable<PointF> points, double strokeWidth) : this()
        {
            this._points = points;
            this._strokeWidth = strokeWidth;
        }

        /// <summary>
        /// Pairs xs and ys by index and stops at the shorter array, so 3 xs and 2 ys give 2 points.
        /// Each double is narrowed to float.
        /// </summary>
        public LineShape(double[] xs, double[] ys, double strokeWidth) : this()
        {
            var pointFs = new PointF[System.Math.Min(xs.Count(), ys.Count())];
            for (var i = 0; i < pointFs.Length; i++)
            {
                pointFs[i] = new PointF((float)xs[i], (float)ys[i]);
            }
            this._points = pointFs;
            this._strokeWidth = strokeWidth;
        }
    }
}
