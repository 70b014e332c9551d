/*
 * Models one series curve over a fixed, ordered list of symbol points owned by a line series shape
 * view. Subclasses supply _createCurveSegments, which is called lazily on the first segment
 * request, and the result is cached until _setSeriesCurveSegments replaces it. Neighbour lookups
 * find a point by reference, and the cyclic flag lets the first and last points wrap to each
 * other. Both traversals call the callback once per item and stop as soon as the context's _cancel
 * flag is set.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public abstract class _BaseSeriesCurve<TOwnerView, TSymbolPoint, TSeriesCurveSegment> : ISeriesCurve, ISeriesSegment where TOwnerView : ILineSeriesGraphicShapeView where TSymbolPoint : ISymbolPoint where TSeriesCurveSegment : ISeriesCurveSegment
	{
		private readonly TOwnerView _ownerView;
		private readonly List<TSymbolPoint> _pointViews;
		/// <summary>
		/// Null until the first _getSeriesCurveSegments call builds it. After that, it is shared by
		/// the segment traversal and the segment count.
		/// </summary>
		private List<TSeriesCurveSegment> _seriesCurveSegments = null;

		public _BaseSeriesCurve(TOwnerView owner, List<TSymbolPoint> pointViews)
		{
			_ownerView = owner;
			_pointViews = pointViews;
		}

		public ILineSeriesGraphicShapeView _getSeriesShapeView()
		{
			return _ownerView;
		}

		/// <summary>
		/// Uses the first occurrence of the point. An unknown point, or an empty list, yields -1
		/// and so null, which also avoids a modulo by zero.
		/// </summary>
		public ISymbolPoint _getPrePoint(ISymbolPoint point, bool cyclic)
		{
			var index = this._indexOf(point);
			if (index > -1)
			{
				if (cyclic)
				{
					// Wraps backwards: with 5 points, index 0 gives (0 + 5 - 1) % 5 = 4, the last
					// point.
					return _pointViews.@get((index + _pointViews.Count - 1) % _pointViews.Count);
				}
				else
				{
					if (index > 0) return _pointViews.@get(index - 1);
				}
			}
			return null;
		}

		/// <summary>
		/// Uses the last occurrence, so a point listed twice gets its successor from the later
		/// position.
		/// </summary>
		public ISymbolPoint _getNextPoint(ISymbolPoint point, bool cyclic)
		{
			var index = this._lastIndexOf(point);
			if (index > -1)
			{
				if (cyclic)
				{
					// With 5 points, index 4 gives (4 + 1) % 5 = 0, the first point.
					return _pointViews.@get((index + 1) % _pointViews.Count);
				}
				else
				{
					if (index < _pointViews.Count - 1) return _pointViews.@get(index + 1);
				}
			}
			return null;
		}

		public void _traverseCurveSegment<TContext>(ITraverseSeriesCurveSegmentCallBack<ISeriesCurveSegment, TContext> callback, TContext context) where TContext : ITraverseContext
		{
			var segments = this._getSeriesCurveSegments();
			for (int i = 0; i < segments.Count; i++)
			{
				// Cancellation is checked after the callback, so the item that sets _cancel is
				// still fully processed.
				callback(segments.@get(i), i, context);
				if (context != null)
				{
					if (context._cancel)
					{
						break;
					}
				}
			}
		}

		public double _getSeriesCurveSegmentLength()
		{
			return this._getSeriesCurveSegments().Count;
		}

		public void _traversePoint<TContext>(ITraverseXyLocationCallBack<IXyLocation, TContext> callback, TContext context) where TContext : ITraverseContext
		{
			for (int i = 0; i < _pointViews.Count; i++)
			{
				callback(_pointViews.@get(i), i, context);
				if (context != null)
				{
					if (context._cancel)
					{
						break;
					}
				}
			}
		}

		public double _getPointsLength()
		{
			return this._pointViews.Count;
		}

		/// <summary>
		/// Builds the segments on first use from the current point list, so later changes to that
		/// list are not reflected until the cache is replaced.
		/// </summary>
		protected List<TSeriesCurveSegment> _getSeriesCurveSegments()
		{
			if (_seriesCurveSegments == null)
			{
				_seriesCurveSegments = _createCurveSegments(_pointViews);
			}
			return _seriesCurveSegments;
		}

		protected void _setSeriesCurveSegments(List<TSeriesCurveSegment> value)
		{
			_seriesCurveSegments = value;
		}

		protected List<TSymbolPoint> _getSymbolPoints()
		{
			return _pointViews;
		}
		
		protected abstract List<TSeriesCurveSegment> _createCurveSegments(List<TSymbolPoint> pointViews);

		private double _indexOf(ISymbolPoint point)
		{
			for (int i = 0; i < _pointViews.Count; i++)
			{
				if (this._isEqual(point, _pointViews.@get(i)))
				{
					return i;
				}
			}
			return -1;
		}

		private double _lastIndexOf(ISymbolPoint point)
		{
			for (int i = _pointViews.Count - 1; i >= 0; i--)
			{
				if (this._isEqual(point, _pointViews.@get(i)))
				{
					return i;
				}
			}
			return -1;
		}

		private bool _isEqual(ISymbolPoint a, ISymbolPoint b)
		{
			// Both operands are interface types, so == compares references. Two distinct points
			// with equal coordinates do not match.
			return a == b;
		}
	}
}
