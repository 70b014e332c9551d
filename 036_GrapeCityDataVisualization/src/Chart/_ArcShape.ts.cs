/*
 * An arc outline held as an immutable center, x and y radii, stroke width, start angle and sweep
 * angle, all fixed by the constructor. It names itself "arc-shape" through both type and
 * queryInterface, and relies on the base class for the general shape names. It does no hit
 * testing: point containment and intersection always report false.
 */
using System;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ArcShape : _BaseShape, IArcShape
    {
        private readonly IPoint _center;
        private readonly double _xRadius;
        private readonly double _yRadius;
        private readonly double _strokeWidth;
        private readonly double _startAngle;
        private readonly double _sweepAngle;

        public _ArcShape(IPoint center, double xRadius, double yRadius, double strokeWidth, double startAngle, double sweepAngle)
        {
            this._center = center;
            this._yRadius = yRadius;
            this._xRadius = xRadius;
            this._strokeWidth = strokeWidth;
            this._startAngle = startAngle;
            this._sweepAngle = sweepAngle;
        }

        public IPoint center
        {
            get { return this._center; }
        }

        public override bool _contains(IPoint point)
        {
            return false;
        }

        public override bool _intersectsWith(IShape other)
        {
            return false;
        }

        public double xRadius
        {
            get { return this._xRadius; }
        }

        public double yRadius
        {
            get { return this._yRadius; }
        }

        // compatibility with previous version
        [Obsolete("The \"IArcShape.radius\" has been deprecated.")]
        public double radius
        {
            // Reads only the x radius, so the y radius of an elliptical arc is ignored here.
            get { return this._xRadius; }
        }

        // compatibility with previous version
        [Obsolete("The \"IArcShape.width\" has been deprecated; please use \"strokeWidth\" instead.")]
        public double width
        {
            get { return this._strokeWidth; }
        }

        public double strokeWidth
        {
            get { return this._strokeWidth; }
        }

        public double startAngle
        {
            get { return this._startAngle; }
        }

        public double sweepAngle
        {
            get { return this._sweepAngle; }
        }

        public override string type
        {
            get
            {
                return "arc-shape";
            }
        }

        public override IQueryInterface queryInterface(string name)
        {
            if (name == "arc-shape")
            {
                return this;
            }

            // Names other than "arc-shape" go to _BaseShape, which answers "shape" and
            // "shape-behavior" and returns null for anything else.
            return base.queryInterface(name);
        }

        public override bool equalsWith(IShape other)
        {
            if (other == null)
            {
                return false;
            }

            // The same instance skips the field comparison.
            if ((object)this == (object)other)
            {
                return true;
            }

            if (other is _ArcShape)
            {
                var s = other as _ArcShape;

                // Equal only to another _ArcShape with an equal center and exactly equal doubles.
                // For example, 0.1+0.2 and 0.3 differ, so values computed along different paths
                // may not match. Other shape types are never equal, even when their geometry is
                // identical.
                return s.center.equalsWith(this.center) && s.xRadius == this.xRadius && s.startAngle == this.startAngle && s.strokeWidth == this.strokeWidth && s.yRadius == this.yRadius && s.sweepAngle == this.sweepAngle;
            }

            return false;
        }

        public override IShape clone()
        {
            // Builds a new arc from this arc's six values, passing the same center.
            return new _ArcShape(this.center, this.xRadius, this.yRadius, this.strokeWidth, this.startAngle, this.sweepAngle);
        }
    }
}
