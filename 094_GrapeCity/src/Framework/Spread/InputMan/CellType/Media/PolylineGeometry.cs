/*
 * Models an open polyline through a list of points, with an optional Transform. Its Bounds mirrors
 * PolygonGeometry's: it takes min and max over the points, directly under Transform.Identity and
 * after matrix mapping otherwise. The clone copies the point list.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    internal sealed class PolylineGeometry : Geometry, ICloneable
    {
        // Fields
        private IList<PointD> _points;

        // Methods
        public PolylineGeometry(params PointD[] points)
            : this(points, null)
        {
        }

        public PolylineGeometry(PointD[] points, Transform transform)
            : base(transform)
        {
            // Copies the params array into a list; passing a null array throws
            // ArgumentNullException from the List constructor.
            this._points = new List<PointD>(points);
        }

        // Properties
        public IList<PointD> Points
        {
            get
            {
                // The list is handed out as is, so points appended by callers are included in
                // later Bounds reads.
                return this._points;
            }
        }

        public override RectangleD Bounds
        {
            get
            {
                // An empty list returns RectangleD.Empty, which is not passed through the
                // transform.
                if (this._points.Count == 0)
                    return RectangleD.Empty;

                double left = double.MaxValue;
                double right = double.MinValue;
                double top = double.MaxValue;
                double bottom = double.MinValue;

                // Identity transform: the extremes come straight from the stored points, so (1,5),
                // (4,2) and (0,3) give left 0, top 2, right 4 and bottom 5.
                if (this.Transform == Transform.Identity)
                {
                    for (int i = 0; i < this._points.Count; i++)
                    {
                        if (left > this._points[i].X)
                            left = this._points[i].X;
                        if (right < this._points[i].X)
                            right = this._points[i].X;

                        if (top > this._points[i].Y)
                            top = this._points[i].Y;
                        if (bottom < this._points[i].Y)
                            bottom = this._points[i].Y;
                    }
                }
                else
                {
                    // Otherwise each point is mapped into a scratch array, leaving _points as
                    // given.
                    PointD[] points = new PointD[this._points.Count];

                    Matrix2D matrix = this.Transform.Value;
                    for (int i = 0; i < this._points.Count; i++)
                    {
                        points[i] = matrix.Transform(this._points[i]);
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

        // Methods
        object ICloneable.Clone()
        {
            // The clone's point list is copied, so adding a point to one polyline leaves the other
            // unchanged.
            PolylineGeometry geometry = (PolylineGeometry)base.MemberwiseClone();
            geometry._points = new List<PointD>(this._points);

            return geometry;
        }

        public PolylineGeometry Clone()
        {
            return (PolylineGeometry)((ICloneable)(this)).Clone();
        }
    }
}
