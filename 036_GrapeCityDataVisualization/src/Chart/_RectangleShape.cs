/*
 * Models a rectangle of a given width and height rotated by an angle in radians about its center,
 * and uses it for point tests, overlap checks and bounds. Four static factories place the
 * rectangle so that a given connecting point lies on its left, right, top or bottom side, and they
 * pick the center from the sine and cosine of the angle. Corner points are computed lazily from a
 * matrix built from the center and angle. They stay cached until _translate moves the center and
 * clears the cache flag. Containment and rotated overlap tests wrap the four corners in a
 * _PolygonShape, while two unrotated rectangles are compared as plain axis-aligned rectangles.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RectangleShape : _BaseShape, IRectangleShape
    {
        /// <summary>
        /// Created by the constructor and returned as is by the center getter; _translate changes
        /// its coordinates in place, so the reference stays fixed while the position moves.
        /// </summary>
        private readonly IPoint _center;

        private readonly ISize _size;

        private readonly double _angle;

        /// <summary>
        /// Lazy cache flag for the four corner fields and _points; _calculateCorners sets it and
        /// _translate clears it, so the corners are recomputed for the new center.
        /// </summary>
        private bool _cornersCalculated;

        private IPoint _leftTop;

        private IPoint _rightTop;

        private IPoint _leftBottom;

        private IPoint _rightBottom;

        /// <summary>
        /// Corners in the order leftTop, rightTop, rightBottom, leftBottom, the same winding that
        /// _contains and _intersectsWith pass to _PolygonShape.
        /// </summary>
        private List<IPoint> _points;


        /// <summary>
        /// Builds the rectangle so that connectingPoint sits on its left side, with the center half
        /// the width along the angle's direction (cos, sin) from it. Angles whose sine or cosine is
        /// within 1e-8 of zero are snapped to 0, π/2 or 3π/2, and the center is then shifted along
        /// one axis only.
        /// </summary>
        public static _RectangleShape _fromLeftConnectingPoint(IPoint connectingPoint, ISize size, double angle)
        {
            double di = Math.sin(angle);
            // A sine near zero covers both 0 and π, and either way the result is unrotated with
            // the point at the middle of the left edge; for example, point (0,0) and width 4 give
            // center (2,0).
            if (Math.abs(di) < 1e-8)
            {
                return new _RectangleShape(connectingPoint.x + size.width / 2, connectingPoint.y, size.width, size.height, 0);
            }
            double dj = Math.cos(angle);
            // Vertical case: the angle becomes π/2 for a positive sine and 3π/2 otherwise, and the
            // center moves by half the height in x while y stays the same.
            if (Math.abs(dj) < 1e-8)
            {
                if (di > 0)
                {
                    return new _RectangleShape(connectingPoint.x + size.height / 2, connectingPoint.y, size.width, size.height, Math.PI * 0.5);
                }
                return new _RectangleShape(connectingPoint.x + size.height / 2, connectingPoint.y, size.width, size.height, Math.PI * 1.5);
            }
            // General case: step half the width along (cos, sin), then half the height along a
            // perpendicular whose sign follows the sine. For angle π/6 (sin 0.5, cos about 0.866),
            // width 4 and height 2: dk = point + (1.732, 1), then dl = dk + (0.5, -0.866).
            if (di > 0)
            {
                IPoint dk = new _Point(connectingPoint.x + size.width * 0.5 * dj, connectingPoint.y + size.width * 0.5 * di);
                IPoint dl = new _Point(dk.x + size.height * 0.5 * di, dk.y - size.height * 0.5 * dj);
                return new _RectangleShape(dl.x, dl.y, size.width, size.height, angle);
            }
            // Negative sine: the second step uses the opposite perpendicular (-sin, cos) instead
            // of (sin, -cos).
            IPoint dm = new _Point(connectingPoint.x + size.width * 0.5 * dj, connectingPoint.y + size.width * 0.5 * di);
            IPoint dn = new _Point(dm.x - size.height * 0.5 * di, dm.y + size.height * 0.5 * dj);
            return new _RectangleShape(dn.x, dn.y, size.width, size.height, angle);
        }

        /// <summary>
        /// Mirror of _fromLeftConnectingPoint for a point on the right side: every step away from
        /// connectingPoint is subtracted instead of added, with the same snapping of near-axis
        /// angles.
        /// </summary>
        public static _RectangleShape _fromRightConnectingPoint(IPoint connectingPoint, ISize size, double angle)
        {
            double di = Math.sin(angle);
            if (Math.abs(di) < 1e-8)
            {
                return new _RectangleShape(connectingPoint.x - size.width / 2, connectingPoint.y, size.width, size.height, 0);
            }
            double dj = Math.cos(angle);
            if (Math.abs(dj) < 1e-8)
            {
                if (di > 0)
                {
                    return new _RectangleShape(connectingPoint.x - size.height / 2, connectingPoint.y, size.width, size.height, Math.PI * 0.5);
                }
                return new _RectangleShape(connectingPoint.x - size.height / 2, connectingPoint.y, size.width, size.height, Math.PI * 1.5);
            }
            // Goes back half the width along (cos, sin), then half the height along (-sin, cos)
            // for a positive sine, or along (sin, -cos) in the negative branch below.
            if (di > 0)
            {
                IPoint dk = new _Point(connectingPoint.x - size.width * 0.5 * dj, connectingPoint.y - size.width * 0.5 * di);
                IPoint dl = new _Point(dk.x - size.height * 0.5 * di, dk.y + size.height * 0.5 * dj);
                return new _RectangleShape(dl.x, dl.y, size.width, size.height, angle);
            }
            IPoint dm = new _Point(connectingPoint.x - size.width * 0.5 * dj, connectingPoint.y - size.width * 0.5 * di);
            IPoint dn = new _Point(dm.x + size.height * 0.5 * di, dm.y - size.height * 0.5 * dj);
            return new _RectangleShape(dn.x, dn.y, size.width, size.height, angle);
        }

        /// <summary>
        /// Places connectingPoint on the top side: when unrotated, the center's y is the point's y
        /// plus half the height; for snapped vertical angles, half the width is added to y instead.
        /// </summary>
        public static _RectangleShape _fromTopConnectingPoint(IPoint connectingPoint, ISize size, double angle)
        {
            double di = Math.sin(angle);
            if (Math.abs(di) < 1e-8)
            {
                return new _RectangleShape(connectingPoint.x, connectingPoint.y + size.height / 2, size.width, size.height, 0);
            }
            double dj = Math.cos(angle);
            if (Math.abs(dj) < 1e-8)
            {
                if (di > 0)
                {
                    return new _RectangleShape(connectingPoint.x, connectingPoint.y + size.width / 2, size.width, size.height, Math.PI * 0.5);
                }
                return new _RectangleShape(connectingPoint.x, connectingPoint.y + size.width / 2, size.width, size.height, Math.PI * 1.5);
            }
            // Positive sine: forward half the width along (cos, sin), then half the height along
            // (-sin, cos); the negative-sine branch goes back half the width instead and keeps the
            // same second step.
            if (di > 0)
            {
                IPoint dk = new _Point(connectingPoint.x + size.width * 0.5 * dj, connectingPoint.y + size.width * 0.5 * di);
                IPoint dl = new _Point(dk.x - size.height * 0.5 * di, dk.y + size.height * 0.5 * dj);
                return new _RectangleShape(dl.x, dl.y, size.width, size.height, angle);
            }
            IPoint dm = new _Point(connectingPoint.x - size.width * 0.5 * dj, connectingPoint.y - size.width * 0.5 * di);
            IPoint dn = new _Point(dm.x - size.height * 0.5 * di, dm.y + size.height * 0.5 * dj);
            return new _RectangleShape(dn.x, dn.y, size.width, size.height, angle);
        }

        /// <summary>
        /// Counterpart of _fromTopConnectingPoint for a point on the bottom side: the center's y is
        /// reduced by half the height, or by half the width for snapped vertical angles, and the
        /// general case reverses both of the top variant's offsets.
        /// </summary>
        public static _RectangleShape _fromBottomConnectingPoint(IPoint connectingPoint, ISize size, double angle)
        {
            double di = Math.sin(angle);
            if (Math.abs(di) < 1e-8)
            {
                return new _RectangleShape(connectingPoint.x, connectingPoint.y - size.height / 2, size.width, size.height, 0);
            }
            double dj = Math.cos(angle);
            if (Math.abs(dj) < 1e-8)
            {
                if (di > 0)
                {
                    return new _RectangleShape(connectingPoint.x, connectingPoint.y - size.width / 2, size.width, size.height, Math.PI * 0.5);
                }
                return new _RectangleShape(connectingPoint.x, connectingPoint.y - size.width / 2, size.width, size.height, Math.PI * 1.5);
            }
            if (di > 0)
            {
                IPoint dk = new _Point(connectingPoint.x - size.width * 0.5 * dj, connectingPoint.y - size.width * 0.5 * di);
                IPoint dl = new _Point(dk.x + size.height * 0.5 * di, dk.y - size.height * 0.5 * dj);
                return new _RectangleShape(dl.x, dl.y, size.width, size.height, angle);
            }
            IPoint dm = new _Point(connectingPoint.x + size.width * 0.5 * dj, connectingPoint.y + size.width * 0.5 * di);
            IPoint dn = new _Point(dm.x + size.height * 0.5 * di, dm.y - size.height * 0.5 * dj);
            return new _RectangleShape(dn.x, dn.y, size.width, size.height, angle);
        }

        /// <summary>
        /// center IPoint.
        /// </summary>
        public IPoint center
        {
            get
            {
                return _center;
            }
        }

        /// <summary>
        /// ISize.
        /// </summary>
        public ISize size
        {
            get
            {
                return _size;
            }
        }

        /// <summary>
        /// angle - the angle of rectangle around center in radian.
        /// </summary>
        public double angle
        {
            get
            {
                return _angle;
            }
        }

        /// <summary>
        /// leftTop.
        /// </summary>
        public IPoint leftTop
        {
            // Like the other corner getters, computes all corners on the first access after
            // construction or after _translate.
            get
            {
                if (!_cornersCalculated)
                {
                    _calculateCorners();
                }
                return _leftTop;
            }
        }

        /// <summary>
        /// rightTop.
        /// </summary>
        public IPoint rightTop
        {
            get
            {
                if (!_cornersCalculated)
                {
                    _calculateCorners();
                }
                return _rightTop;
            }
        }

        /// <summary>
        /// leftBottom.
        /// </summary>
        public IPoint leftBottom
        {
            get
            {
                if (!_cornersCalculated)
                {
                    _calculateCorners();
                }
                return _leftBottom;
            }
        }

        /// <summary>
        /// rightBottom.
        /// </summary>
        public IPoint rightBottom
        {
            get
            {
                if (!_cornersCalculated)
                {
                    _calculateCorners();
                }
                return _rightBottom;
            }
        }

        /// <summary>
        /// the corner points.
        /// </summary>
        public List<IPoint> points
        {
            // Returns the cached list itself, so repeated calls share one instance until the
            // corners are recomputed.
            get
            {
                if (!_cornersCalculated)
                {
                    _calculateCorners();
                }
                return _points;
            }
        }

        /// <summary>
        /// Gets the bound rectangle.
        /// </summary>
        /// <returns>Rectangle</returns>
        public IRectangle getBoundRectangle()
        {
            // Axis-aligned bounds from the minimum and maximum corner coordinates; for example,
            // center (10,10), size 4 by 2 and angle 0 give corners with x from 8 to 12 and y from
            // 9 to 11, and so the rectangle (8, 9, 4, 2).
            List<double> xs = new List<double>();
            List<double> ys = new List<double>();
            ArrayExtension.forEach(points, a => { ArrayExtension.push(xs, a.x); ArrayExtension.push(ys, a.y); });
            double x = Math.min(ArrayExtension.toArray(xs));
            double y = Math.min(ArrayExtension.toArray(ys));
            return new _Rectangle(x, y, Math.max(ArrayExtension.toArray(xs)) - x, Math.max(ArrayExtension.toArray(ys)) - y);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="centerx">center x</param>
        /// <param name="centery">center y</param>
        /// <param name="width">width</param>
        /// <param name="height">height</param>
        /// <param name="angle">angle</param>
        public _RectangleShape(double centerx, double centery, double width, double height, double angle = default)
        {
            // Corners are not computed here; the first corner access does that. The angle is 0
            // when omitted.
            _center = new _Point(centerx, centery);
            _angle = angle;
            _size = new _Size(width, height);
        }

        /// <summary>
        /// whether contains the given point.
        /// </summary>
        /// <param name="point">Point</param>
        /// <returns></returns>
        public override bool _contains(IPoint point)
        {
            // Builds a new polygon from the corners on every call and delegates the point test to
            // it.
            return new _PolygonShape(new List<IPoint>() { leftTop, rightTop, rightBottom, leftBottom }).
                _contains(point);
        }

        /// <summary>
        /// whether intersect with the given shape.
        /// </summary>
        /// <param name="other">IShape</param>
        /// <returns></returns>
        public override bool _intersectsWith(IShape other)
        {
            if (other is _RectangleShape)
            {
                _RectangleShape di = other as _RectangleShape;
                // When both angles are within 1e-8 of zero, compares them as axis-aligned
                // rectangles whose left and top are the center minus half the size.
                if (Math.abs(di.angle) < 1e-8 && Math.abs(this.angle) < 1e-8)
                {
                    IRectangle dp = new _Rectangle(this.center.x - this.size.width / 2, center.y - this.size.height / 2, this.size.width, this.size.height);
                    IRectangle dj = new _Rectangle(di.center.x - di.size.width / 2, di.center.y - di.size.height / 2, di.size.width, di.size.height);
                    return dp.intersectsWith(dj);
                }
                // Otherwise both corner lists, in the same winding order, go to the general
                // polygon intersection test.
                _PolygonShape dr = new _PolygonShape(new List<IPoint>() { leftTop, rightTop, rightBottom, leftBottom });
                _PolygonShape dk = new _PolygonShape(new List<IPoint>() { di.leftTop, di.rightTop, di.rightBottom, di.leftBottom });
                return _ShapeUtil._whetherIntersect(dr, dk);
            }
            // Any shape that is not a _RectangleShape is reported as not intersecting.
            return false;
        }

        /// <summary>
        /// translate.
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        public void _translate(double dx, double dy)
        {
            _movePoint(_center, dx, dy);
            // Only the center moves; clearing the flag makes the next corner access rebuild the
            // corners around the new center instead of returning the old ones.
            _cornersCalculated = false;
        }

        private void _movePoint(IPoint point, double dx, double dy)
        {
            // Mutates the point object itself, so anyone holding the center reference sees the new
            // position.
            point.x += dx;
            point.y += dy;
        }

        private void _calculateCorners()
        {
            if (!this._cornersCalculated)
            {
                // The flag is set before computing, so a repeat call returns straight away.
                this._cornersCalculated = true;
                Matrix di = default(Matrix);
                // The matrix starts from the center translation (1, 0, 0, 1, centerX, centerY)
                // plus the angle. Each corner is a local offset of plus or minus half the width
                // and height mapped through it, with negative y offsets giving the top corners.
                di = new Matrix(new List<double>() { 1, 0, 0, 1, this.center.x, this.center.y });
                di.rotate(this.angle, null);
                this._rightTop = di.transformPoint(this.size.width / 2, -this.size.height / 2, null);
                this._leftBottom = di.transformPoint(-this.size.width / 2, this.size.height / 2, null);
                this._leftTop = di.transformPoint(-this.size.width / 2, -this.size.height / 2, null);
                this._rightBottom = di.transformPoint(this.size.width / 2, this.size.height / 2, null);
                this._points = new List<IPoint>() { this._leftTop, this._rightTop, this._rightBottom, this._leftBottom };
            }
        }

        /// <summary>
        /// the type of the shape.
        /// </summary>
        public override string type
        {
            get
            {
                return "rectangle";
            }
        }

        /// <summary>
        /// query interface by name
        /// </summary>
        /// <param name="name">string</param>
        /// <returns></returns>
        public override IQueryInterface queryInterface(string name)
        {
            // Returns itself for the rectangle interface name and defers any other name to the
            // base class.
            if (name == "IRectangleShape")
            {
                return this;
            }
            return base.queryInterface(name);
        }

        /// <summary>
        /// Judge whether the shape equals to the given one.
        /// </summary>
        /// <param name="other">the given shape</param>
        public override bool equalsWith(IShape other)
        {
            if (other == null)
            {
                return false;
            }
            if ((object)this == (object)other)
            {
                return true;
            }
            if (other is _RectangleShape)
            {
                _RectangleShape di = other as _RectangleShape;
                // Centers and sizes must be equal, and the angle must match exactly, without the
                // 1e-8 tolerance used by the factories and _intersectsWith.
                if (di.center.equalsWith(this.center) && di.size.equalsWith(this.size))
                {
                    return di.angle == this.angle;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// get a clone of current object
        /// </summary>
        public override IShape clone()
        {
            // Built from the plain values, so the clone gets its own center point and translating
            // one does not move the other; cached corners are not carried over.
            return new _RectangleShape(this.center.x, this.center.y, this.size.width, this.size.height, this.angle);
        }
    }
}
