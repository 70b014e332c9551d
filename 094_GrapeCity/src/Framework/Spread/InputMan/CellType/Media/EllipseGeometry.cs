/*
 * Models a closed ellipse by its center and two radii, with an optional Transform. The
 * constructors turn a box, or x, y, width and height, into the center and half-sizes. Bounds
 * rebuilds the axis-aligned box from those values and maps it through Transform.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    internal sealed class EllipseGeometry : Geometry
    {
        // Fields
        private double _radiusX;
        private double _radiusY;
        private PointD _center;

        // Methods
        public EllipseGeometry(RectangleD bounds)
            : this(bounds, null)
        {
        }

        /// <summary>
        /// A box from (-2,-2) to (2,6) gives center (0,2), radiusX 2 and radiusY 4.
        /// </summary>
        public EllipseGeometry(RectangleD bounds, Transform transform)
            : this(new PointD((bounds.Left + bounds.Right) / 2.0, (bounds.Top + bounds.Bottom) / 2.0),
                  bounds.Size.Width / 2, bounds.Size.Height / 2, transform)
        {
        }

        public EllipseGeometry(PointD center, double radiusX, double radiusY)
            : this(center, radiusX, radiusY, null)
        {
        }

        public EllipseGeometry(PointD center, double radiusX, double radiusY, Transform transform)
            : base(transform)
        {
            this._center = center;
            this._radiusX = radiusX;
            this._radiusY = radiusY;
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
                // The box is the center plus and minus the radii: center (5,5) with radiusX 3 and
                // radiusY 2 gives (2,3)-(8,7) before the transform.
                return Transform.TransformBounds(this.Transform, RectangleD.FromLTRB(
                    this._center.X - this._radiusX, this._center.Y - this._radiusY,
                    this._center.X + this._radiusX, this._center.Y + this._radiusY));
            }
        }

        // Overrides

        public override bool IsClosed
        {
            get
            {
                return true;
            }
        }

        public EllipseGeometry(double x, double y, double width, double height)
            : this(x, y, width, height, (Transform)null)
        {
        }

        /// <summary>
        /// x=1, y=1, width 4 and height 2 give center (3,2), radiusX 2 and radiusY 1.
        /// </summary>
        public EllipseGeometry(double x, double y, double width, double height,
            Transform transform)
            : base(transform)
        {
            this._center = new PointD(x + width / 2, y + height / 2);
            this._radiusX = width / 2;
            this._radiusY = height / 2;
        }

        public EllipseGeometry Clone()
        {
            return (EllipseGeometry)((ICloneable)(this)).Clone();
        }
    }
}
