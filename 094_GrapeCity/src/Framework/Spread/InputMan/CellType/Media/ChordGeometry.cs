/*
 * Models a closed chord of an ellipse: the arc from a start angle across a sweep in degrees, plus
 * the straight line joining the arc's ends. It is stored as a center, two radii and the two
 * angles. Bounds hands these values to a temporary ArcGeometry, takes that arc's box and maps it
 * through this chord's Transform. The constructors only turn a box or raw coordinates into a
 * center and radii.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    internal sealed class ChordGeometry : Geometry
    {
        // Fields
        private double _radiusX;
        private double _radiusY;
        private double _startAngle;
        private double _sweepAngle;
        private PointD _center;

        // Methods
        public ChordGeometry(RectangleD bounds, double startAngle, double sweepAngle)
            : this(bounds, startAngle, sweepAngle, null)
        {
        }

        /// <summary>
        /// Center is the box midpoint and the radii are half its width and height, the same mapping
        /// ArcGeometry uses.
        /// </summary>
        public ChordGeometry(RectangleD bounds, double startAngle, double sweepAngle, Transform transform)
            : this(new PointD((bounds.Left + bounds.Right) / 2.0, (bounds.Top + bounds.Bottom) / 2.0),
                  bounds.Size.Width / 2, bounds.Size.Height / 2, startAngle, sweepAngle, transform)
        {
        }

        public ChordGeometry(PointD center, double radiusX, double radiusY, double startAngle, double sweepAngle)
            : this(center, radiusX, radiusY, startAngle, sweepAngle, null)
        {
        }

        public ChordGeometry(PointD center, double radiusX, double radiusY, double startAngle, double sweepAngle, Transform transform)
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

        /// <summary>
        /// The straight edge runs between the arc's two ends, and ArcGeometry.Bounds already
        /// includes both ends, so the arc's box also encloses the chord.
        /// </summary>
        public override RectangleD Bounds
        {
            get
            {
                // The helper arc is built without a transform argument, so this chord's Transform
                // is applied only once, on the next line. Negative sweeps and quadrant walking are
                // handled inside the arc's Bounds.
                ArcGeometry arc = new ArcGeometry(_center, _radiusX, _radiusY, _startAngle, _sweepAngle);

                return Transform.TransformBounds(this.Transform, arc.Bounds);
            }
        }

        // Overrides

        public override bool IsClosed
        {
            // Reported closed, unlike ArcGeometry, since the chord line shuts the shape.
            get
            {
                return true;
            }
        }

        public ChordGeometry(double x, double y, double width, double height, double startAngle, double sweepAngle)
            : this(x, y, width, height, startAngle, sweepAngle, null)
        {
        }

        /// <summary>
        /// x=0, y=0, width 8 and height 6 give center (4,3), radiusX 4 and radiusY 3.
        /// </summary>
        public ChordGeometry(double x, double y, double width, double height,
            double startAngle, double sweepAngle, Transform transform)
            : base(transform)
        {
            this._center = new PointD(x + width / 2, y + height / 2);
            this._radiusX = width / 2;
            this._radiusY = height / 2;
            this._startAngle = startAngle;
            this._sweepAngle = sweepAngle;
        }

        public ChordGeometry Clone()
        {
            return (ChordGeometry)((ICloneable)(this)).Clone();
        }
    }
}
