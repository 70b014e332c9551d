/*
 * Holds the placement state of an anchored annotation on top of the matrix transform data kept by
 * the base class: a left/top/width/height box plus an optional connection point and junction
 * point. Callers fill it through the _set methods, reset it with init, copy it with assign or
 * clone, blend two instances with lerp, and compare with equalsWith. Each of these first delegates
 * to the base class and then handles the anchored fields.
 */
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
	public class _AnchoredTransformInfo : _MatrixTransformInfo, IAnchoredTransformInfo
	{
		private double left;
		private double top;
		private double width;
		private double height;
		/// <summary>
		/// Both points may be null, meaning unset; lerp and equalsWith each handle the null case
		/// separately.
		/// </summary>
		private IPoint connectionPoint;
		private IPoint junctionPoint;

		public _AnchoredTransformInfo()
			: base()
		{
			this.connectionPoint = null;
			this.junctionPoint = null;
		}

		/// <summary>
		/// Shifts only the connection point, e.g. (5, 5) moved by (2, -1) becomes (7, 4); the
		/// junction point and the box stay as they are, and nothing moves while the connection
		/// point is null.
		/// </summary>
		public void translate(double dx, double dy)
		{
			if (this.connectionPoint != null)
			{
				this.connectionPoint.x += dx;
				this.connectionPoint.y += dy;
			}
		}

		public override void init()
		{
			base.init();

			this.left = 0;
			this.top = 0;
			this.width = 0;
			this.height = 0;
			this.connectionPoint = null;
			this.junctionPoint = null;
		}

		public override void assign(ITransformInfo info)
		{
			base.assign(info);

			// Points are cloned, so the two objects never share a point that translate could
			// shift.
			IAnchoredTransformInfo pInfo = info as IAnchoredTransformInfo;
			if (pInfo._getConnectionPoint() != null)
			{
				connectionPoint = pInfo._getConnectionPoint().clone();
			}
			if (pInfo._getJunctionPoint() != null)
			{
				junctionPoint = pInfo._getJunctionPoint().clone();
			}
			this.width = pInfo._getWidth();
			this.height = pInfo._getHeight();
			this.left = pInfo._getLeft();
			this.top = pInfo._getTop();
		}

		public override void lerp(ITransformInfo start, ITransformInfo end, double t)
		{
			base.lerp(start, end, t);

			IAnchoredTransformInfo pStart = start as IAnchoredTransformInfo,
					pEnd = end as IAnchoredTransformInfo;
			// A point is interpolated only when both ends have it; if either end is null the
			// result is null for every t.
			this.junctionPoint = lerpPt(pStart._getJunctionPoint(), pEnd._getJunctionPoint(), t);
			this.connectionPoint = lerpPt(pStart._getConnectionPoint(), pEnd._getConnectionPoint(), t);
			this.left = Functions.lerp(pStart._getLeft(), pEnd._getLeft(), t);
			this.width = Functions.lerp(pStart._getWidth(), pEnd._getWidth(), t);
			this.top = Functions.lerp(pStart._getTop(), pEnd._getTop(), t);
			this.height = Functions.lerp(pStart._getHeight(), pEnd._getHeight(), t);
		}

		private IPoint lerpPt(IPoint a, IPoint b, double t)
		{
			if (a == null || b == null)
			{
				return null;
			}
			else
			{
				return new _Point(Functions.lerp(a.x, b.x, t), Functions.lerp(a.y, b.y, t));
			}
		}

		public override bool equalsWith(ITransformInfo other)
		{
			if (other is IAnchoredTransformInfo)
			{
				IAnchoredTransformInfo pInfo = other as IAnchoredTransformInfo;
				// Two null points count as equal, a null and a set point do not, and two set
				// points use the point's own equalsWith.
				bool sameConnection = this.connectionPoint == null
						? pInfo._getConnectionPoint() == null
						: pInfo._getConnectionPoint() != null && this.connectionPoint.equalsWith(pInfo._getConnectionPoint());
				bool sameJunction = this.junctionPoint == null
						? pInfo._getJunctionPoint() == null
						: pInfo._getJunctionPoint() != null && this.junctionPoint.equalsWith(pInfo._getJunctionPoint());
				// Box values use exact == comparison; only when every anchored field matches does
				// the base comparison decide the result.
				if (sameConnection && sameJunction
						&& this._getWidth() == pInfo._getWidth()
						&& this._getHeight() == pInfo._getHeight()
						&& this._getLeft() == pInfo._getLeft()
						&& this._getTop() == pInfo._getTop())
				{
					return base.equalsWith(pInfo);
				}
			}
			return false;
		}

		public double _getLeft()
		{
			return this.left;
		}

		public void _setLeft(double value)
		{
			this.left = value;
		}

		public double _getTop()
		{
			return this.top;
		}

		public void _setTop(double value)
		{
			this.top = value;
		}

		public double _getWidth()
		{
			return this.width;
		}

		public void _setWidth(double value)
		{
			this.width = value;
		}

		public double _getHeight()
		{
			return this.height;
		}

		public void _setHeight(double value)
		{
			this.height = value;
		}

		public IPoint _getConnectionPoint()
		{
			return this.connectionPoint;
		}

		public void _setConnectionPoint(double x, double y)
		{
			this.connectionPoint = new _Point(x, y);
		}

		public IPoint _getJunctionPoint()
		{
			return this.junctionPoint;
		}

		public void _setJunctionPoint(double x, double y)
		{
			this.junctionPoint = new _Point(x, y);
		}

		public override ITransformInfo clone()
		{
			// Goes through assign, so the clone gets its own copies of both points.
			var ret = new _AnchoredTransformInfo();
			ret.assign(this);
			return ret;
		}
	}

}
