/*
 * Models an open elliptical arc as a center, two radii, a start angle and a sweep, all angles in
 * degrees and turning from the +X axis toward +Y. StartPoint and EndPoint find the arc's ends
 * through CalculateArcPoint. Bounds builds on those ends: it lays out the full ellipse's four axis
 * extremes, swaps in the two ends, keeps only the extremes the sweep passes, and maps that box
 * through Transform. ChordGeometry reuses this Bounds and PieGeometry these end points, so changes
 * here reach both.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    internal sealed class ArcGeometry : Geometry
    {
        // Fields
        private double _radiusX;
        private double _radiusY;
        private double _startAngle;
        private double _sweepAngle;
        private PointD _center;

        // Methods
        public ArcGeometry(RectangleD bounds, double startAngle, double sweepAngle)
            : this(bounds, startAngle, sweepAngle, null)
        {
        }

        /// <summary>
        /// The center is the box midpoint and each radius is half a side: a box from (0,0) to
        /// (10,4) gives center (5,2), radiusX 5 and radiusY 2.
        /// </summary>
        public ArcGeometry(RectangleD bounds, double startAngle, double sweepAngle, Transform transform)
            : this(new PointD((bounds.Left + bounds.Right) / 2.0, (bounds.Top + bounds.Bottom) / 2.0),
                  bounds.Size.Width / 2, bounds.Size.Height / 2, startAngle, sweepAngle, transform)
        {
        }

        public ArcGeometry(PointD center, double radiusX, double radiusY, double startAngle, double sweepAngle)
            : this(center, radiusX, radiusY, startAngle, sweepAngle, null)
        {
        }

        public ArcGeometry(PointD center, double radiusX, double radiusY, double startAngle, double sweepAngle, Transform transform)
            : base(transform)
        {
            this._center = center;
            this._radiusX = radiusX;
            this._radiusY = radiusY;
            this._startAngle = startAngle;
            this._sweepAngle = sweepAngle;
        }

        // Properties
        public double RadiusX
        {
            get
            {
                return this._radiusX;
            }
            set
            {
                this._radiusX = value;
            }
        }

        public double RadiusY
        {
            get
            {
                return this._radiusY;
            }
            set
            {
                this._radiusY = value;
            }
        }

        public double StartAngle
        {
            get
            {
                return this._startAngle;
            }
            set
            {
                this._startAngle = value;
            }
        }

        public double SweepAngle
        {
            get
            {
                return this._sweepAngle;
            }
            set
            {
                this._sweepAngle = value;
            }
        }

        public PointD Center
        {
            get
            {
                return this._center;
            }
            set
            {
                this._center = value;
            }
        }

        public PointD StartPoint
        {
            get
            {
                return CalculateArcPoint(this._center, _radiusX, _radiusY, _startAngle);
            }
        }

        public PointD EndPoint
        {
            get
            {
                return CalculateArcPoint(this._center, _radiusX, _radiusY, _startAngle + _sweepAngle);
            }
        }

        /// <summary>
        /// Returns where a ray at the given polar angle meets the ellipse, using r = ab /
        /// sqrt(b²cos² + a²sin²) as the distance from the center along that ray. With radiusX 2,
        /// radiusY 1 and angle 90, cos is about 0 and sin is 1, so r = 2/2 = 1 and the point is
        /// (center.X, center.Y + 1). Both radii zero give 0/0, which is NaN.
        /// </summary>
        private static PointD CalculateArcPoint(PointD center, double radiusX, double radiusY, double angle)
        {
            double cos = Math.Cos(angle * Math.PI / 180.0);
            double sin = Math.Sin(angle * Math.PI / 180.0);

            double r = radiusX * radiusY / Math.Sqrt(radiusY * radiusY * cos * cos + radiusX * radiusX * sin * sin);

            return new PointD(center.X + cos * r, center.Y + sin * r);
        }

        public override RectangleD Bounds
        {
            get
            {
                // Two slots per axis extreme: 0-1 hold the +X point (0°), 2-3 the +Y point (90°),
                // 4-5 the -X point and 6-7 the -Y point. Odd slot 2q+1 opens quadrant q and may
                // take an arc end, while the even slot after it keeps the next extreme.
                PointD[] bbox = new PointD[]
                {
                    new PointD(_center.X + _radiusX, _center.Y), new PointD(_center.X + _radiusX, _center.Y),
                    new PointD(_center.X, _center.Y + _radiusY), new PointD(_center.X, _center.Y + _radiusY),
                    new PointD(_center.X - _radiusX, _center.Y), new PointD(_center.X - _radiusX, _center.Y),
                    new PointD(_center.X, _center.Y - _radiusY), new PointD(_center.X, _center.Y - _radiusY)
                };

                double startAngle = this._startAngle;
                double sweepAngle = this._sweepAngle;
                // A negative sweep becomes the same arc traced forward from its other end, so
                // start 30 with sweep -60 turns into start -30 with sweep 60 and the walk below
                // only moves forward.
                if (sweepAngle < 0)
                {
                    startAngle = startAngle + sweepAngle;

                    sweepAngle = -sweepAngle;
                }

                // Maps an angle to its quadrant's odd slot: truncate, fold into 0..359 (the +360
                // fixes negative remainders), take the quadrant q and form 2q+1. -30 folds to 330,
                // quadrant 3, slot 7; an end angle of 360 folds to 0, slot 1.
                int startIndex = ((((int)startAngle) % 360 + 360) % 360) / 90 * 2 + 1;
                int endIndex = (((int)(startAngle + sweepAngle) % 360) + 360) % 360 / 90 * 2 + 1;

                // Both ends in one quadrant: a short sweep moves the end onto the next even slot
                // so only the two ends are walked, while a sweep of 180 or more steps back one
                // slot so the walk circles through every extreme. Slot 8 wraps to 0, as with start
                // 280 and sweep 30.
                if (startIndex == endIndex)
                {
                    endIndex += sweepAngle < 180 ? 1 : -1;
                    if (endIndex >= bbox.Length)
                        endIndex = 0;
                }

                // Built without this arc's Transform, since the finished box is transformed once
                // at the end.
                ArcGeometry arc = new ArcGeometry(_center, _radiusX, _radiusY, startAngle, sweepAngle);
                bbox[startIndex] = arc.StartPoint;
                // A long sweep ending in its start quadrant keeps that axis extreme; the end
                // point already lies inside the full box.
                if (endIndex != startIndex - 1)
                    bbox[endIndex] = arc.EndPoint;

                double x1 = double.MaxValue, x2 = double.MinValue;
                double y1 = double.MaxValue, y2 = double.MinValue;
                int index = startIndex;
                // Walks from the start slot to the end slot, wrapping past 7 to 0; the test runs
                // before the increment, so the end slot is included. Start 45 with sweep 90 visits
                // slots 1, 2 and 3: the start point, the +Y extreme and the end point.
                do
                {
                    if (index >= bbox.Length)
                        index %= bbox.Length;

                    if (x1 > bbox[index].X)
                        x1 = bbox[index].X;
                    if (x2 < bbox[index].X)
                        x2 = bbox[index].X;

                    if (y1 > bbox[index].Y)
                        y1 = bbox[index].Y;
                    if (y2 < bbox[index].Y)
                        y2 = bbox[index].Y;

                } while (index++ != endIndex);

                return Transform.TransformBounds(this.Transform, RectangleD.FromLTRB(x1, y1, x2, y2));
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

        public ArcGeometry(double x, double y, double width, double height, double startAngle, double sweepAngle)
            : this(x, y, width, height, startAngle, sweepAngle, null)
        {
        }

        public ArcGeometry(double x, double y, double width, double height,
            double startAngle, double sweepAngle, Transform transform)
            : base(transform)
        {
            this._center = new PointD(x + width / 2, y + height / 2);
            this._radiusX = width / 2;
            this._radiusY = height / 2;
            this._startAngle = startAngle;
            this._sweepAngle = sweepAngle;
        }

        public ArcGeometry Clone()
        {
            return (ArcGeometry)((ICloneable)(this)).Clone();
        }
    }
}
