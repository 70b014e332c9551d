/*
 * Builds a straight-line segment: valid symbol coordinates become the drawn points, and each
 * consecutive pair becomes its own two-point hit-test segment.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _DefaultSeriesCurveSegment<TSymbolPoint> : _BaseSeriesCurveSegment<ISeriesCurve, TSymbolPoint>, ILineAspectSeriesCurveSegment, ISeriesCurveSegment, ISegmentedLine, ISegmentHittestShape, IShapePointsAccesser, IQueryInterface
		where TSymbolPoint : ISymbolPoint
	{
		public _DefaultSeriesCurveSegment(ISeriesCurve owner, List<TSymbolPoint> pointViews, IStyle style) : base(owner, pointViews, style)
		{
			this._points = new List<IPoint>();
			ArrayExtension.forEach(this._symbolPoints, symbolPoint =>
			{
				double? x = symbolPoint._getX();
				double? y = symbolPoint._getY();
				// Null or NaN points are dropped, so the line joins the valid points on either
				// side of them.
				if (x != null && y != null && !Functions.isNaN(x) && !Functions.isNaN(y))
				{
					this._points.push(new _Point(((double)x), ((double)y)));
				}
			});
			this._segmentXs = new List<List<double>>();
			this._segmentYs = new List<List<double>>();
			// One segment per adjacent pair: 4 valid points give 3 segments, and fewer than 2
			// points give none.
			for (int i = 0; i < this._points.Count - 1; i += 1)
			{
				List<IPoint> points = new List<IPoint> {
					ArrayExtension.get(_points, i),
					ArrayExtension.get(_points, i+1),
				};
				this._segmentXs.push(ArrayExtension.map(points, point => point.x));
				this._segmentYs.push(ArrayExtension.map(points, point => point.y));
			}
			
		}
	}
}
