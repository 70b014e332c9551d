/*
 * Models an open straight segment between two points, with an optional Transform. Bounds maps both
 * ends through the transform's matrix and returns the box spanning them. The other members only
 * store or return the two points.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    internal sealed class LineGeometry : Geometry
    {
        // Fields
        private PointD _startPoint;
        private PointD _endPoint;

        // Methods
        public LineGeometry(double startX, double startY, double endX, double endY)
            : this(new PointD(startX, startY), new PointD(endX, endY), null)
        {
        }

        public LineGeometry(double startX, double startY, double endX, double endY, Transform transform)
            : this(new PointD(startX, startY), new PointD(endX, endY), transform)
        {
        }

        public LineGeometry(PointD startPoint, PointD endPoint)
            : this(startPoint, endPoint, null)
        {
        }

        public LineGeometry(PointD startPoint, PointD endPoint, Transform transform)
            : base(transform)
        {
            this._startPoint = startPoint;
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

        public override RectangleD Bounds
        {
            get
            {
                // Opposite extremes of double, so the first end sets every edge.
                double left = double.MaxValue;
                double right = double.MinValue;
                double top = double.MaxValue;
                double bottom = double.MinValue;

                // A local array is used so that transforming the ends does not alter the stored
                // points.
                PointD[] points = new PointD[]{
                    this._startPoint,
                    this._endPoint
                };

                Matrix2D matrix = this.Transform.Value;
                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = matrix.Transform(points[i]);
                }

                // Takes min/max over the transformed ends: (0,0) to (4,-2) under an identity
                // matrix gives left 0, top -2, right 4 and bottom 0.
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

                // A horizontal or vertical segment gives a box with zero height or zero width.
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

        public LineGeometry Clone()
        {
            return (LineGeometry)((ICloneable)(this)).Clone();
        }
    }
}
