/*
 * Models an open cubic Bézier curve by its start point, two control points and end point. Bounds
 * maps all four points through the Transform's matrix and returns the box around them. That box
 * encloses the curve because a Bézier curve stays inside the hull of its control points.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    internal sealed class BezierGeometry : Geometry
    {
        // Fields
        private PointD _startPoint;
        private PointD _startControlPoint;
        private PointD _endControlPoint;
        private PointD _endPoint;

        // Methods
        public BezierGeometry(PointD startPoint, PointD startControlPoint, PointD endControlPoint, PointD endPoint)
            : this(startPoint, startControlPoint, endControlPoint, endPoint, null)
        {
        }

        public BezierGeometry(PointD startPoint, PointD startControlPoint, PointD endControlPoint, PointD endPoint, Transform transform)
            : base(transform)
        {
            this._startPoint = startPoint;
            this._startControlPoint = startControlPoint;
            this._endControlPoint = endControlPoint;
            this._endPoint = endPoint;
        }

        // Properties
        public PointD StartPoint
        {
            get
            {
                return this._startPoint;
            }
            set
            {
                this._startPoint = value;
            }
        }

        public PointD StartControlPoint
        {
            get
            {
                return this._startControlPoint;
            }
            set
            {
                this._startControlPoint = value;
            }
        }

        public PointD EndControlPoint
        {
            get
            {
                return this._endControlPoint;
            }
            set
            {
                this._endControlPoint = value;
            }
        }

        public PointD EndPoint
        {
            get
            {
                return this._endPoint;
            }
            set
            {
                this._endPoint = value;
            }
        }

        /// <summary>
        /// The box follows the control points, so it can be larger than the curve itself. Start
        /// (0,0), controls (0,10) and (10,10) and end (10,0) give (0,0)-(10,10), while the curve
        /// rises only to y = 7.5.
        /// </summary>
        public override RectangleD Bounds
        {
            get
            {
                // Opposite extremes of double, so the first point sets all four edges.
                double left = double.MaxValue;
                double right = double.MinValue;
                double top = double.MaxValue;
                double bottom = double.MinValue;

                PointD[] points = new PointD[]{
                    this._startPoint,
                    this._startControlPoint,
                    this._endControlPoint,
                    this._endPoint
                };

                // The points are transformed into a local array before min/max, which leaves the
                // fields untouched. The box therefore fits the transformed points, rather than
                // transforming a finished box as ArcGeometry does.
                Matrix2D matrix = this.Transform.Value;
                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = matrix.Transform(points[i]);
                }

                for (int i = 0; i < points.Length; i++)
                {
                    if (left > points[i].X)
                        left = points[i].X;
                    if (right < points[i].X)
                        right = points[i].X;

                    if (top > points[i].Y)
                        top = points[i].Y;
                    if (bottom < points[i].Y)
                        bottom = points[i].Y;
                }

                return RectangleD.FromLTRB(left, top, right, bottom);
            }
        }

        // Overrides

        public override bool IsClosed
        {
            get
            {
                return false;
            }
        }

        public BezierGeometry Clone()
        {
            return (BezierGeometry)((ICloneable)(this)).Clone();
        }
    }
}
