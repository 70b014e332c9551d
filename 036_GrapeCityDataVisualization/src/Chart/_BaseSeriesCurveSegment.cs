/*
 * Shared base for one drawable piece of a series line: subclasses fill _points (the drawn
 * polyline) and _segmentXs/_segmentYs (the pieces used for hit testing) in their constructors, and
 * every other member reads those fields. Drawing layers the segment style and then the interaction
 * style onto the render before stroking _points, closing the shape as a polygon when it ends where
 * it starts. _contains tests the whole polyline against a stroke-width padding, while _hittest
 * reports which segment was hit. Symbol points are kept apart from the drawn points and are walked
 * in order with cancellation.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public abstract class _BaseSeriesCurveSegment<TOwner, TSymbolPoint> : ISeriesCurveSegment, ISegmentedLine, ISegmentHittestShape, IShapePointsAccesser, IQueryInterface
		where TOwner : ISeriesCurve
		where TSymbolPoint : ISymbolPoint
	{
		/// <summary>
		/// Curve that produced this segment; its neighbour-point lookups are used by subclasses.
		/// </summary>
		protected readonly TOwner _owner;
		private readonly IStyle _style;
		/// <summary>
		/// Left null by this class; each subclass constructor must assign it before any drawing,
		/// hit test or point access.
		/// </summary>
		protected List<IPoint> _points;
		protected readonly List<TSymbolPoint> _symbolPoints;
		/// <summary>
		/// Parallel lists: entry k of _segmentXs pairs with entry k of _segmentYs to describe
		/// segment k.
		/// </summary>
		protected List<List<double>> _segmentXs;
		protected List<List<double>> _segmentYs;
		public _BaseSeriesCurveSegment(TOwner owner, List<TSymbolPoint> pointViews, IStyle style)
		{
			_owner = owner;
			this._style = style;
			_symbolPoints = pointViews;
		}
		public ISeriesCurve _getSeriesCurve()
		{
			return _owner;
		}
		public IStyle _getStyle()
		{
			return this._style;
		}
		public void _drawCurve(IRender render, IRenderContext context)
		{
			render.beginTransform();
			// The interaction style is applied second so its non-null stroke fields override the
			// segment's own style.
			this._applyLineStyle(render, this._style);
			this._applyLineStyle(render, context._interactionStyle);
			List<IPoint> points = this._getPoints();
			List<double> xs = ArrayExtension.map(points, point => point.x);
			List<double> ys = ArrayExtension.map(points, point => point.y);
			double n = Math.min(xs.Count, ys.Count);
			if (n > 1)
			{
				// Equal first and last coordinates mean a closed outline, so it is drawn as a
				// polygon; otherwise it is an open polyline. With one point or none, nothing is
				// drawn.
				if (ArrayExtension.get(xs, 0) == ArrayExtension.get(xs, n - 1) && ArrayExtension.get(ys, 0) == ArrayExtension.get(ys, n - 1))
				{
					render.drawPolygon(xs, ys, null, null);
				}
				else
				{
					render.drawLines(xs, ys, null, null);
				}
			}
			render.restoreTransform();
		}
		public virtual bool _contains(IPoint point)
		{
			List<IPoint> points = this._getPoints();
			// Each consecutive pair of points is checked, so a single point can never be hit.
			for (int i = 0; i < points.Count - 1; i += 1)
			{
				// The padding grows from the stroke width, so thicker lines are easier to hit.
				if (_Shared.Distance(ArrayExtension.get(points, i).x, ArrayExtension.get(points, i).y, ArrayExtension.get(points, i + 1).x, ArrayExtension.get(points, i + 1).y, point.x, point.y) < _ShapeUtil._getAppropriateHitestPaddingBy(this._style.strokeWidth))
				{
					return true;
				}
			}
			return false;
		}
		public void _traverseSymbolPoint<TContext>(ITraverseSymbolPointCallBack<ISymbolPoint, TContext> callback, TContext context) where TContext : ITraverseContext
		{
			{int i = 0; for ( ; i < this._symbolPoints.Count; i += 1)
			{
				callback(ArrayExtension.get(this._symbolPoints, i), i, context);
				// The check runs after the callback, so the point on which cancel is set is still
				// processed.
				if ((context != null) && context._cancel)
				{
					break;
				}
			}}
		}
		public double _getPointViewsLength()
		{
			return this._symbolPoints.Count;
		}
		public IQueryInterface queryInterface(string name)
		{
			// Only this one name is answered; any other name yields null.
			if (name == "ILineSeriesCurveSegment")
			{
				return this;
			}
			return null;
		}
		public List<List<double>> _getSegmentXs()
		{
			return this._segmentXs;
		}
		public List<List<double>> _getSegmentYs()
		{
			return this._segmentYs;
		}
		public double _getSegmentCount()
		{
			// If the two lists differ in length, only the pairs present in both are counted.
			return Math.min(this._segmentXs.Count, this._segmentYs.Count);
		}
		public bool _isEmpty()
		{
			return ArrayExtension.every(this._segmentXs, xs => xs.Count == 0) &&
				ArrayExtension.every(this._segmentYs, ys => ys.Count == 0);
		}
		public double _segmentLength
		{
			get
			{
				return Math.min(this._segmentXs.Count, this._segmentYs.Count);
			}
		}
		public double _hittest(IPoint point)
		{
			// Returns the index of the first segment with an edge near the point, or -1 when none
			// is near; segments with fewer than two points are skipped.
			for (int segmentIndex = 0; segmentIndex < this._segmentLength; segmentIndex += 1)
			{
				List<double> xs = ArrayExtension.get(this._segmentXs, segmentIndex);
				List<double> ys = ArrayExtension.get(this._segmentYs, segmentIndex);
				double n = Math.min(xs.Count, ys.Count);
				if (n > 1)
				{
					for (int i = 0; i < n - 1; i += 1)
					{
						if (_Shared.Distance(ArrayExtension.get(xs, i), ArrayExtension.get(ys, i), ArrayExtension.get(xs, i + 1), ArrayExtension.get(ys, i + 1), point.x, point.y) < _ShapeUtil._getAppropriateHitestPaddingBy(this._style.strokeWidth))
						{
							return segmentIndex;
						}
					}
				}
			}
			return -1;
		}
		public IPoint _getShapePoint(double index)
		{
			List<IPoint> points = this._getPoints();
			// Out-of-range indexes yield null instead of failing.
			if (0 <= index && index < points.Count)
			{
				return ArrayExtension.get(points, index);
			}
			return null;
		}
		public double _pointsLength
		{
			get
			{
				return this._getPoints().Count;
			}
		}
		public List<IPoint> _getPoints()
		{
			return this._points;
		}
		protected virtual void _applyLineStyle(IStyle style, IStyle source)
		{
			// Only non-null source fields are copied, so a partial style keeps the target's other
			// settings.
			if (source == null)
			{
				return;
			}
			if (source.strokeWidth != null)
			{
				style.strokeWidth = source.strokeWidth;
			}
			if (source.strokeOpacity != null)
			{
				style.strokeOpacity = source.strokeOpacity;
			}
			if (source.stroke != null)
			{
				style.stroke = source.stroke;
			}
			if (source.strokeDasharray != null)
			{
				style.strokeDasharray = source.strokeDasharray;
			}
		}
		protected List<IPoint> _createPoints(List<double> xs, List<double> ys)
		{
			List<IPoint> points = new List<IPoint>();
			{double count = Math.min(xs.Count, ys.Count); for (int i = 0; i < count; i += 1)
			points.push(new _Point(ArrayExtension.get(xs, i), ArrayExtension.get(ys, i)));
			}
			return points;
		}
		protected string _lineAspectToStepLineType(LineAspect lineAspect)
		{
			// Aspects other than the three step kinds map to null.
			if (lineAspect == LineAspect.StepBefore)
			{
				return "before";
			}
			if (lineAspect == LineAspect.StepCenter)
			{
				return "center";
			}
			if (lineAspect == LineAspect.StepAfter)
			{
				return "after";
			}
			return null;
		}
		protected IPoint _fromLocation(IXyLocation location)
		{
			if (location != null)
			{
				double? locationX = location._getX();
				if (locationX != null)
				{
					double? locationY = location._getY();
					// A location missing either coordinate, or with NaN in either, yields null.
					if (locationY != null && !Functions.isNaN(locationX) && !Functions.isNaN(locationY))
					{
						return new _Point(locationX.Value, locationY.Value);
					}
				}
			}
			return null;
		}
	}
}
