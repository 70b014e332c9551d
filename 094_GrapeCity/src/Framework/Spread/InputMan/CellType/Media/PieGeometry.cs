/*
 * Models a closed pie slice of an ellipse: a center, two radii, and a start angle and sweep in
 * degrees, using ArcGeometry's angle convention. Bounds repeats ArcGeometry's slot walk over the
 * ellipse's axis extremes and takes the arc's ends from a temporary ArcGeometry. It then seeds the
 * box with the center so the slice's apex lies inside, and maps the box through Transform.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    internal sealed class PieGeometry : Geometry
    {
        // Fields
        private double _radiusX;
        private double _radiusY;
        private double _startAngle;
        private double _sweepAngle;
        private PointD _center;

        // Methods
        public PieGeometry(RectangleD bounds, double startAngle, double sweepAngle)
            : this(bounds, startAngle, sweepAngle, null)
        {
        }

        /// <summary>
        /// A box from (2,1) sized 6 by 8 gives center (5,5), radiusX 3 and radiusY 4.
        /// </summary>
        public PieGeometry(RectangleD bounds, double startAngle, double sweepAngle, Transform transform)
            : this(new PointD((bounds.Left + bounds.Right) / 2.0, (bounds.Top + bounds.Bottom) / 2.0),
                  bounds.Size.Width / 2, bounds.Size.Height / 2, startAngle, sweepAngle, transform)
        {
        }

        public PieGeometry(PointD center, double radiusX, double radiusY, double startAngle, double sweepAngle)
            : this(center, radiusX, radiusY, startAngle, sweepAngle, null)
        {
        }

        public PieGeometry(PointD center, double radiusX, double radiusY, double startAngle, double sweepAngle, Transform transform)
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

        public override RectangleD Bounds
        {
            get
            {
                // Same slot layout as ArcGeometry.Bounds: one pair of slots each for the +X, +Y,
                // -X and -Y extremes, with the odd slots opening each quadrant.
                PointD[] bbox = new PointD[]
                {
                    new PointD(_center.X + _radiusX, _center.Y), new PointD(_center.X + _radiusX, _center.Y),
                    new PointD(_center.X, _center.Y + _radiusY), new PointD(_center.X, _center.Y + _radiusY),
                    new PointD(_center.X - _radiusX, _center.Y), new PointD(_center.X - _radiusX, _center.Y),
                    new PointD(_center.X, _center.Y - _radiusY), new PointD(_center.X, _center.Y - _radiusY)
                };

                double startAngle = this._startAngle;
                double sweepAngle = this._sweepAngle;
                // A negative sweep is flipped into a forward sweep from the other end, and the
                // temporary arc below receives these normalized angles.
                if (sweepAngle < 0)
                {
                    startAngle = startAngle + sweepAngle;

                    sweepAngle = -sweepAngle;
                }

                // Finds the quadrant slot of each end, as ArcGeometry does. When both ends share a
                // quadrant, a sweep under 180 moves the end to the next slot and a longer sweep
                // moves it back one slot.
                int startIndex = ((((int)startAngle) % 360 + 360) % 360) / 90 * 2 + 1;
                int endIndex = (((int)(startAngle + sweepAngle) % 360) + 360) % 360 / 90 * 2 + 1;
                if (startIndex == endIndex)
                {
                    endIndex += sweepAngle < 180 ? 1 : -1;
                    if (endIndex >= bbox.Length)
                        endIndex = 0;
                }

                ArcGeometry arc = new ArcGeometry(_center, _radiusX, _radiusY, startAngle, sweepAngle);
                bbox[startIndex] = arc.StartPoint;
                // A long sweep ending in its start quadrant keeps that axis extreme; the end
                // point already lies inside the full box.
                if (endIndex != startIndex - 1)
                    bbox[endIndex] = arc.EndPoint;

                // Seeding min/max with the center, not with double's extremes, puts the apex in
                // the box. With center (0,0), both radii 10, start 10 and sweep 20, the walk sees
                // only the arc ends near (9.8,1.7) and (8.7,5), and the seed stretches the box to
                // (0,0)-(9.8,5).
                double x1 = _center.X, x2 = _center.X;
                double y1 = _center.Y, y2 = _center.Y;
                int index = startIndex;
                // Same forward walk with wraparound as ArcGeometry; the end slot is included
                // because the test comes before the increment.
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
                // Closed because the two radii join the arc's ends to the center.
                return true;
            }
        }

        public PieGeometry(double x, double y, double width, double height, double startAngle, double sweepAngle)
            : this(x, y, width, height, startAngle, sweepAngle, null)
        {
        }

        public PieGeometry(double x, double y, double width, double height,
            double startAngle, double sweepAngle, Transform transform)
            : base(transform)
        {
            this._center = new PointD(x + width / 2, y + height / 2);
            this._radiusX = width / 2;
            this._radiusY = height / 2;
            this._startAngle = startAngle;
            this._sweepAngle = sweepAngle;
        }

        public PieGeometry Clone()
        {
            return (PieGeometry)((ICloneable)(this)).Clone();
        }
    }
}
