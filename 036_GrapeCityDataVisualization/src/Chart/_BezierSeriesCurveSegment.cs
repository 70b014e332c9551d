/*
 * Builds a smoothed segment: valid symbol coordinates, plus the curve's neighbouring points just
 * outside this segment, are handed to _BezierCurve, whose output supplies both the drawn points
 * and the hit-test segments.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _BezierSeriesCurveSegment<TSymbolPoint> : _BaseSeriesCurveSegment<ISeriesCurve, TSymbolPoint>, ILineAspectSeriesCurveSegment, ISeriesCurveSegment, ISegmentedLine, ISegmentHittestShape, IShapePointsAccesser, IQueryInterface
		where TSymbolPoint : ISymbolPoint
	{
		public _BezierSeriesCurveSegment(ISeriesCurve owner, List<TSymbolPoint> pointViews, IStyle style) : base(owner, pointViews, style)
		{
			// Null or NaN coordinates are skipped, so the curve passes straight from the previous
			// valid point to the next one.
			List<double> xs = new List<double>();
			List<double> ys = new List<double>();
			ArrayExtension.forEach(this._symbolPoints, symbolPoint =>
			{
				double? x = symbolPoint._getX();
				double? y = symbolPoint._getY();
				if (x != null && y != null && !Functions.isNaN(x) && !Functions.isNaN(y))
				{
					xs.push((double)x);
					ys.push((double)y);
				}
			});
			// Neighbours before the first and after the last point view shape the curve's ends;
			// each becomes null when its location is missing or invalid.
			var prePoint = this._fromLocation(_owner._getPrePoint(ArrayExtension.get(pointViews, 0), true));
			var nextPoint = this._fromLocation(_owner._getNextPoint(ArrayExtension.get(pointViews, pointViews.Count - 1), true));
			
			_BezierCurve bezierCurve = new _BezierCurve(xs, ys, prePoint, nextPoint);
			this._points = this._createPoints(bezierCurve._xs, bezierCurve._ys);
			this._segmentXs = bezierCurve._getSegmentXs();
			this._segmentYs = bezierCurve._getSegmentYs();
		}
	}
}
