/*
 * Describes a ring slice lying between innerRadius and radius, starting at startAngle and spanning
 * sweepAngle, and answers hit-test queries for it. Point containment first checks the distance
 * from the center against both radii, then checks the point's angle with isAngleInRange.
 * Intersection with a polygon or rectangle walks each edge. An edge is a hit if either endpoint
 * falls in the slice, if it crosses either arc, or if it crosses either straight side; with no
 * such hit, the test asks whether the polygon wraps around the center. Only center and startAngle
 * change after construction, and only through _rotate.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	/** @internal */
	public class _DonutShape : _BaseShape, IDonutShape
	{
		/** @internal */
		private IPoint _center = default(IPoint); // center

		private readonly double _radius = default(double); // radius

		private readonly double _innerRadius = default(double); // innerRadius

		private double _startAngle = default(double); // startAngle

		private readonly double _sweepAngle = default(double); // sweepAngle

		/** @internal */
		public IPoint center
		{
			get => this._center;
		}

		/** @internal */
		public void _rotate(double angle, IPoint point = null)
		{
			// The start angle and the center move together, so the slice keeps the same
			// orientation relative to the rotation; the center is rotated through angle about
			// point by a new matrix.
			this._startAngle += angle;
			var mat = default(Matrix);
			mat = new Matrix();
			mat.rotate(angle, point);
			this._center = _MatrixUtility._transformPoint(mat, this._center);
		}

		/** @internal */
		public double radius
		{
			get => this._radius;
		}

		/** @internal */
		public double innerRadius
		{
			get => this._innerRadius;
		}

		/** @internal */
		public double startAngle
		{
			get => this._startAngle;
		}

		/** @internal */
		public double sweepAngle
		{
			get => this._sweepAngle;
		}

		/** @internal */
		public _DonutShape(IPoint center, double radius, double innerRadius, double startAngle, double sweepAngle)
		{
			this._center = center;
			this._radius = radius;
			this._innerRadius = innerRadius;
			this._startAngle = startAngle;
			this._sweepAngle = sweepAngle;
		}

		/** @internal */
		public override bool _contains(IPoint point)
		{
			return this.containsPoint(point);
		}

		/** @internal */
		public override bool _intersectsWith(IShape shape)
		{
			var ps = default(IPoint); // intPoint
			var pe = default(IPoint); // intPointS
			var p1 = default(IPoint);
			var p2 = default(IPoint);
			var result = default(bool);
			var sumAngle = default(double);
			var points = new List<IPoint>();
			// Only polygon and rectangle shapes supply vertices; any other shape type leaves the
			// list empty and the method returns false.
			if (shape is _PolygonShape)
			{
				points = (shape as _PolygonShape).points;
			}

			if (shape is _RectangleShape)
			{
				points = (shape as _RectangleShape).points;
			}

			if (points.Count == 0)
			{
				return false;
			}

			// ps and pe are the ends of the outer arc and p1 and p2 the ends of the inner arc, so
			// ps–p1 and pe–p2 are the two straight sides of the slice.
			ps = new _Point(this.center.x + Math.cos(this.startAngle) * this.radius, this.center.y + Math.sin(this.startAngle) * this.radius);
			pe = new _Point(this.center.x + Math.cos(this.startAngle + this.sweepAngle) * this.radius, this.center.y + Math.sin(this.startAngle + this.sweepAngle) * this.radius);
			p1 = new _Point(this.center.x + Math.cos(this.startAngle) * this.innerRadius, this.center.y + Math.sin(this.startAngle) * this.innerRadius);
			p2 = new _Point(this.center.x + Math.cos(this.startAngle + this.sweepAngle) * this.innerRadius, this.center.y + Math.sin(this.startAngle + this.sweepAngle) * this.innerRadius);
			// result tracks whether the polygon may still enclose the center without touching the
			// slice's boundary; fewer than three vertices cannot enclose anything.
			result = points.Count > 2;
			for (var i = 0; i < points.Count; i++)
			{
				var p = points.get(i);
				// The modulo closes the polygon by pairing the last vertex with the first.
				var q = points.get((i + 1) % points.Count);
				// Any edge endpoint inside the slice, any crossing with either arc, or any
				// crossing with either straight side is an immediate hit.
				if (this.containsPoint(p) || this.containsPoint(q) || this.intersectsCircle(this.radius, p, q) ||
					this.intersectsCircle(this.innerRadius, p, q) ||
					_ShapeUtil.segmentsIntersect(ps, p1, q, p) ||
					_ShapeUtil.segmentsIntersect(pe, p2, q, p)
				)
				{
					return true;
				}

				if (result)
				{
					// Once an edge crosses a line from the center to an outer arc end, the
					// enclosure test is dropped for every later edge.
					result = !_ShapeUtil.segmentsIntersect(this.center, ps, p, q) && !_ShapeUtil.segmentsIntersect(this.center, pe, p, q);
					if (result)
					{
						//计算点p与点q对于圆心的夹角
						var v1 = Vector2d.pointSub(this.center, p);
						var v2 = Vector2d.pointSub(this.center, q);
						// Adds the unsigned angle that this edge subtends at the center. For a
						// convex polygon around the center the sum reaches a full turn: a square
						// centered on the center contributes four right angles.
						sumAngle += Math.acos(v1.dot(v2) / (v1.moudule() * v2.moudule()));
					}
				}
			}

			// A total that falls short of the full turn by more than 1e-5 means the polygon does
			// not wrap the center.
			if (_Utility._PI2 - sumAngle > 1e-5)
			{
				result = false;
			}

			if (result)
			{
				return true;
			}

			return false;
		}

		private bool containsPoint(IPoint point)
		{
			var d = default(double); // dis
			var s = default(double); // sweep
			// Both bounds are inclusive, so points exactly on either arc count as inside.
			d = _ShapeUtil.DisPointToPoint(this.center, point);
			if (d < this.innerRadius || d > this.radius)
			{
				return false;
			}

			s = _ShapeUtil.sweep(this.center, point);
			if (!this.isAngleInRange(this.startAngle, this.sweepAngle, s))
			{
				return false;
			}

			return true;
		}

		private bool intersectsCircle(double circleRadius, IPoint start, IPoint end) // 求线段与圆的交点
		{
			var startAngle = this.startAngle;
			var sweepAngle = this.sweepAngle;
			var origin = this.center;
			// Projects the center onto the line through start and end; foot is the closest point
			// on that line to the center, and dis is its distance from the center.
			var direction = new Vector2d(end.x - start.x, end.y - start.y).normal();
			var toCenter = new Vector2d(origin.x - start.x, origin.y - start.y);
			var projection = direction.scalar(toCenter.dot(direction));
			IPoint foot = new _Point(projection.x + start.x, projection.y + start.y);
			var dis = _ShapeUtil.DisPointToPoint(foot, origin);
			if (dis > circleRadius)
			{
				return false;
			}

			// Half the chord length follows from Pythagoras: radius 5 and dis 3 give a halfChord
			// of 4 on each side of the foot.
			var halfChord = Math.sqrt(circleRadius * circleRadius - dis * dis);
			var first = _ShapeUtil.endPoint(foot, direction, halfChord);
			var second = _ShapeUtil.endPoint(foot, direction, -halfChord);
			// Both candidate points lie on the line, so a bounding-box check decides whether each
			// falls within the segment; a candidate also has to be inside the slice's angular
			// range.
			if (first.x >= Math.min(start.x, end.x) && first.x <= Math.max(start.x, end.x) &&
				first.y >= Math.min(start.y, end.y) && first.y <= Math.max(start.y, end.y))
			{
				var sweep = _ShapeUtil.sweep(origin, first);
				if (this.isAngleInRange(startAngle, sweepAngle, sweep))
				{
					return true;
				}
			}

			if (second.x >= Math.min(start.x, end.x) && second.x <= Math.max(start.x, end.x) &&
				second.y >= Math.min(start.y, end.y) && second.y <= Math.max(start.y, end.y))
			{
				var sweep = _ShapeUtil.sweep(origin, second);
				if (this.isAngleInRange(startAngle, sweepAngle, sweep))
				{
					return true;
				}
			}

			return false;
		}

		private bool isAngleInRange(double start, double sweep, double angle)
		{
			var x = default(double); // end
			// Normalises start into one turn, so negative or multi-turn starts compare correctly;
			// x is the end angle and may go past one turn.
			start = (start % _Utility._PI2 + _Utility._PI2) % _Utility._PI2;
			x = start + sweep;
			// A sweep of a full turn or more covers every angle.
			if (sweep >= _Utility._PI2)
			{
				return true;
			}

			// A range that wraps past zero is split in two. For example, start -π/2 becomes 3π/2,
			// and a sweep of π gives x = 5π/2, so angles at or above 3π/2 or at or below π/2 are
			// in range.
			if (x > _Utility._PI2)
			{
				return angle >= start || angle <= x - _Utility._PI2;
			}

			angle %= _Utility._PI2;
			if (angle >= start && angle <= x)
			{
				return true;
			}

			return false;
		}

		/** @internal */
		public override string type
		{
			get => "donut";
		}

		/** @internal */
		public override IQueryInterface queryInterface(string name)
		{
			if (name == _Constants.IDonutShapeName)
			{
				return this as DataVisualization.Chart.IDonutShape;
			}

			return base.queryInterface(name);
		}

		/** @internal */
		public override bool equalsWith(IShape other)
		{
			if (other == null)
			{
				return false;
			}

			// The reference check skips the field comparison when both are the same object.
			if (this == other)
			{
				return true;
			}

			if (other is _DonutShape)
			{
				var shape = other as _DonutShape; // otherDonut
				// Numeric fields use exact floating-point equality; the center uses its own
				// equalsWith.
				if (shape.center.equalsWith(this.center) && shape.radius == this.radius &&
					shape.innerRadius == this.innerRadius && shape.startAngle == this.startAngle &&
					shape.sweepAngle == this.sweepAngle)
				{
					return true;
				}
			}

			return false;
		}

		/** @internal */
		public override IShape clone()
		{
			// The copy receives the same center instance rather than a new point.
			return new _DonutShape(this.center, this.radius, this.innerRadius, this.startAngle, this.sweepAngle);
		}
	}
}
