/*
 * Models a ring segment centered at (_x, _y) between _innerRadius and _outerRadius, starting at
 * _startAngle and sweeping the signed angle _angle in radians. Area, perimeter, hit testing, SVG
 * path text and polyline approximation are computed directly from these values, while bounds,
 * rectangle conversion and rectangle clipping go through the inherited _shape2d. Several methods
 * first treat an absolute sweep below _Epsilon as an empty shape and return a zero-size, point,
 * empty or null result. Moving the shape changes _x and _y and then calls _measure so that derived
 * state follows.
 */
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text.Json.Serialization;
using Math = System.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DonutShape : _GShape
    {
		
		
        /// <summary>
        /// Delegates to the inherited _shape2d with no check for a zero sweep, unlike _toRectangle.
        /// </summary>
        public _RectangleShape _getBounds()
        {
            return _shape2d._getBounds();
        }
		
        /// <summary>
        /// Sector area of the outer circle minus that of the inner one, using the absolute sweep so
        /// negative angles give a positive area; a sweep of π/2 with radii 2 and 1 gives π/4 × 3 ≈
        /// 2.36.
        /// </summary>
        public double _getArea()
        {
            return Math.Abs(_angle) * 0.5 * (_outerRadius * _outerRadius - _innerRadius * _innerRadius);
        }



        /// <summary>
        /// Accepts a point only when the sweep is non-zero, its distance from the center lies
        /// strictly between the two radii, and its computed angle, shifted into the sector's frame,
        /// is below the absolute sweep; points exactly on either radius are rejected.
        /// </summary>
        public override bool _hitTest(double x, double y)
        {
            double pi = Math.Abs(_angle);
            if (pi < _Epsilon)
            {
                return false;
            }
            // delta is the start angle minus the sweep; when it is negative, 2π is added to the
            // acos result so the shifted angle stays positive, and any excess over 2π is wrapped
            // back below.
            double delta = _startAngle - pi;
            // Acos yields 0 to π from the x offset toward the center over the distance; a point on
            // the center gives 0/0, which is NaN, so every comparison below fails and false is
            // returned.
            double angle = Math.Acos((_x - x) / Distance2D._measure(_x, _y, x, y)) + (delta < 0 ? _Utility._PI2 : 0) - delta;
            if (angle > _Utility._PI2)
            {
                angle -= _Utility._PI2;
            }
            if (angle < pi && Distance2D._measure(_x, _y, x, y) < _outerRadius && Distance2D._measure(_x, _y, x, y) > _innerRadius)
            {
                return true;
            }
            return false;
        }



        /// <summary>
        /// Only _x and _y move; _center keeps its constructed value, so _cx and _cy still report
        /// the original center.
        /// </summary>
        public override void _offsetByInPlace(double dx, double dy)
        {

            _x += dx;
            _y += dy;
            // Called after both coordinates change so it sees the new position.
            _measure();
        }

        public override _RectangleShape _toRectangle()
        {
            double pi = Math.Abs(_angle);
            // A zero sweep collapses to a zero-size rectangle at the center instead of asking
            // _shape2d.
            if (pi < _Epsilon)
            {
                return new _RectangleShape(_x, _y, 0.0, 0.0);
            }

            return _shape2d._toRectangle();
        }
		
        public override _GShape _intersectRectangle(_RectangleShape rect)
        {
            double pi = Math.Abs(_angle);
            if (pi < _Epsilon)
            {
                return new _PointShape(_x, _y);
            }
     
            // Clipping works on a polyline approximation from _shape2d with a count of 5; a null
            // polyline yields a null result.
            _PathShape shape = this._shape2d._toPolyline(5);
			if(shape==null)
			{
				return null;
			}
            return shape._intersectRectangle(rect);
        }

        /// <summary>
        /// Builds SVG path text: move to the inner start point, line out to the outer start, arc
        /// along the outer radius to the end angle, line in to the inner end, arc back along the
        /// inner radius with the opposite sweep flag, then close with Z; a zero sweep gives an
        /// empty string.
        /// </summary>
        public override String _toPathData()
        {
            double pi = Math.Abs(_angle);
            if (pi < _Epsilon)
            {
                return "";
            }
            // The large-arc flag is 1 only when _angle is at least π, so a negative sweep always
            // gets 0.
            int large = _angle < Math.PI ? 0 : 1;
            // The sweep flag is 1 for negative angles; the inner arc inverts it because it runs
            // back toward the start.
            int sweep = _angle < 0 ? 1 : 0;
            String data = "";
            data += "M" + (_x + Math.Cos(_startAngle) * _innerRadius) + "," + (_y + Math.Sin(_startAngle) * _innerRadius) + " ";
            data += "L" + (_x + Math.Cos(_startAngle) * _outerRadius) + "," + (_y + Math.Sin(_startAngle) * _outerRadius) + " ";
            data += "A" + _outerRadius + "," + _outerRadius + ",0," + large + "," + sweep + "," + (_x + Math.Cos(_startAngle + _angle) * _outerRadius) + "," + (_y + Math.Sin(_startAngle + _angle) * _outerRadius) + " ";
            data += "L" + (_x + Math.Cos(_startAngle + _angle) * _innerRadius) + "," + (_y + Math.Sin(_startAngle + _angle) * _innerRadius) + " ";
            data += "A" + _innerRadius + "," + _innerRadius + ",0," + large + "," + (sweep == 0 ? 1 : 0) + "," + (_x + Math.Cos(_startAngle) * _innerRadius) + "," + (_y + Math.Sin(_startAngle) * _innerRadius);
            data += "Z";

            return data;
        }

        /// <summary>
        /// Samples the outer arc forward and the inner arc backward at fractions i/count of the
        /// sweep, so the vertices run around the outline in order.
        /// </summary>
        public override _PathShape _toPolyline(int count)
        {
            double pi = Math.Abs(_angle);
            if (pi < _Epsilon)
            {
                return null;
            }
            List<_Point> vertices = new List<_Point>();

            // step is the sweep in whole degrees divided by count, truncated, with a floor of 1;
            // for a 90° sweep and count 5 the step is 18, so each loop takes one sample (outer at
            // i = 0, inner at i = 4) and the result has two vertices.
            int step = (int)(pi / Math.PI * 180 / count);
            if (step == 0)
            {
                step = 1;
            }


            // i stays below count, so the last outer sample falls short of the end angle.
            for (int i = 0; i < count; i += step)
            {
                _Point p = _Shape2dUtility._getIntersection(_x, _y, _outerRadius, _startAngle + (i * _angle) / count);
                if (p != null)
                {
                    vertices.Add(p);
                }
            }
            for (int i = count - 1; i > -1; i -= step)
            {
                _Point p = _Shape2dUtility._getIntersection(_x, _y, _innerRadius, _startAngle + (i * _angle) / count);
                if (p != null)
                {
                    vertices.Add(p);
                }
            }

            // Fewer than two collected points, including when every intersection came back null,
            // yields null rather than a path.
            if (vertices.Count > 1)
            {

                return new _PathShape(vertices.ToList());
            }

            return null;


        }

        public override bool _intersectible {
            get { return true; }
        }

        public double _x
        {
            get;
            set;
        }

        public double _y
        {
            get;
            set;
        }

        /// <summary>
        /// Read from _center rather than from _x and _y, and excluded from JSON.
        /// </summary>
        [JsonIgnore]
        internal double _cx { get { return _center._x; } }
        [JsonIgnore]
        internal double _cy { get { return _center._y; } }

        public double _outerRadius
        {
            get;
            set;
        }

        public double _innerRadius
        {
            get;
            set;
        }
        public double _startAngle
        {
            get;
            set;
        }
		
        /// <summary>
        /// Gives the same point as _outerEndPosition.
        /// </summary>
        public _Point _endPosition { get { return _Shape2dUtility._getIntersection(_x, _y, _outerRadius, _startAngle + _angle); } }

        public double _angle { get; set; }

        public bool _sweep { get; set; }

        public double _midAngle
        {
            get
            {
                return _startAngle + (_angle / 2);
            }
        }

        /// <summary>
        /// Assigned only in the constructor.
        /// </summary>
        public _Point _center { get; private set; }

        /// <summary>
        /// Always passes sweep true, so startAngle is kept unshifted, then assigns the sweep angle
        /// that the constructor leaves at 0.
        /// </summary>
        public static _DonutShape create(_Point center, double outerRadius, double innerRadiud, double startAngle, double angle)
        {
            _DonutShape ds = new _DonutShape(center, outerRadius, innerRadiud, startAngle, true);
            ds._angle = angle;
            return ds;
        }

        internal void _setAngle(double value)
        {
            _angle = value;


        }

        /// <summary>
        /// Copies the center into _x and _y; _angle is not set here and stays 0 until assigned, so
        /// the methods that test against _Epsilon treat the shape as empty until then.
        /// </summary>
        public _DonutShape(_Point center , double outerRadius, double innerRadiud, double startAngle, bool sweep)
        {
            _center = center;
            _x = _center._x;
            _y = _center._y;
            _outerRadius = outerRadius;
            _innerRadius = innerRadiud;
            _sweep = sweep;

            if (_sweep)
            {
                _startAngle = startAngle;
            }
            else
            {
                // With sweep false the start angle is turned back by π.
                _startAngle = startAngle - Math.PI;
            }
        }

        /// <summary>
        /// Perimeter as two radial edges plus the outer and inner arc lengths; radii 2 and 1 with a
        /// sweep of π/2 give 2 + π + π/2 ≈ 6.71.
        /// </summary>
        public double _length
        {
            get
            {
                return (_outerRadius - _innerRadius) * 2 + Math.Abs(_angle * _outerRadius) + Math.Abs(_angle * _innerRadius);
            }
        }

        /// <summary>
        /// The six position properties pass the inner or outer radius and the start, middle or end
        /// angle to _Shape2dUtility._getIntersection; _toPolyline checks that helper's result for
        /// null.
        /// </summary>
        public _Point _innerStartPosition {
            get
            {
                return _Shape2dUtility._getIntersection(_x, _y, _innerRadius, _startAngle);
            }
        }
        public _Point _innerCenterPosition
        {
            get
            {
                return _Shape2dUtility._getIntersection(_x, _y, _innerRadius, _startAngle + _angle / 2);
            }
        }
        public _Point _innerEndPosition
        {
            get
            {
                return _Shape2dUtility._getIntersection(_x, _y, _innerRadius, _startAngle + _angle);
            }
        }

        public _Point _outerStartPosition
        {
            get
            {
                return _Shape2dUtility._getIntersection(_x, _y, _outerRadius, _startAngle);
            }
        }
        public _Point _outerCenterPosition
        {
            get
            {
                return _Shape2dUtility._getIntersection(_x, _y, _outerRadius, _startAngle + _angle / 2);
            }
        }
        public _Point _outerEndPosition
        {
            get
            {
                return _Shape2dUtility._getIntersection(_x, _y, _outerRadius, _startAngle + _angle);
            }
        }
    }
}
