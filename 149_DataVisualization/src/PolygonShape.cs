/*
 * Describes a closed polygon as a sequence of float points and reports ShapeType.Polygon. Code
 * inside the assembly can replace Points through its internal setter.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DataVisualization
{


    /// <summary>
    /// 闭合多边形形状
    /// </summary>
    public class PolygonShape : Shape
    {
        public override ShapeType Type => ShapeType.Polygon;

        IEnumerable<PointF> _points;
        public IEnumerable<PointF> Points
        {
            get { return this._points; }
            internal set { this._points = value; }
        }

        public PolygonShape() : base() { }

        public PolygonShape(IEnumerable<PointF> points) : this()
        {
            this._points = points;
        }

        /// <summary>
        /// Builds one point per index up to the length of the shorter array and narrows each double
        /// to float.
        /// </summary>
        public PolygonShape(double[] xs, double[] ys) : this()
        {
            var pointFs = new PointF[System.Math.Min(xs.Count(), ys.Count())];
            for (var i = 0; i < pointFs.Length; i++)
            {
                pointFs[i] = new PointF((float)xs[i], (float)ys[i]);
            }
            this._points = pointFs;
        }


    }

}
