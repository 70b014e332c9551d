/*
 * Represents one filled region of an area series, bounded by an upper and a lower run of
 * locations, and draws it, hit-tests it and turns it into a polygon shape. The two runs are turned
 * lazily into segmented lines by the injected builder, which also receives the two cross points,
 * and each line is cached after its first build. Drawing, hit-testing and shape export all flatten
 * those lines into coordinate lists. Each then joins the upper list with the reversed lower list
 * into one closed outline. Stroke drawing then chooses between one full outline and separate
 * per-side edges.
 */
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
using System.Linq;
using static GrapeCity.DataVisualization.TypeScript.ArrayExtension;
using static GrapeCity.DataVisualization.TypeScript.Functions;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The piece is generic over its owner and location types so that traversal callbacks can cast
    /// stored points back to the concrete TLocation.
    /// </summary>
    public class _SeriesAreaPiece<TOwner, TLocation> : ISeriesAreaPiece
      where TOwner : ISeriesArea
      where TLocation : IXyLocation
    {
        protected readonly TOwner _owner;

        protected readonly List<TLocation> _upperPoints = default!;

        protected readonly List<TLocation> _lowerPoints = default!;

        /// <summary>
        /// The two cross points are passed to the segmented line builder, and whether both are null
        /// decides if a full border may be drawn.
        /// </summary>
        protected readonly IPoint _crossPoint1 = default!;

        protected readonly IPoint _crossPoint2 = default!;

        /// <summary>
        /// Builds the upper and lower segmented lines on first use; see _getUpperLine and
        /// _getLowerLine.
        /// </summary>
        protected readonly IAreaShapeSegmentedLineBuilder _segmentedLineBuilder = default!;

        public _SeriesAreaPiece(TOwner owner, List<TLocation> upperPoints, List<TLocation> lowerPoints, IAreaShapeSegmentedLineBuilder segmentedLineBuilder, IPoint crossPoint1, IPoint crossPoint2)
        {
            _owner = owner;
            _upperPoints = upperPoints;
            _lowerPoints = lowerPoints;
            _segmentedLineBuilder = segmentedLineBuilder;
            _crossPoint1 = crossPoint1;
            _crossPoint2 = crossPoint2;
        }

        public ISeriesArea _getSeriesArea()
        {
            return _owner;
        }

        public void _drawPiece(IRender render, IRenderContext context)
        {
            // Lines may be null, in which case the matching coordinate lists stay empty and the
            // other side alone shapes the polygon.
            var upperLine = _getUpperLine();
            var lowerLine = _getLowerLine();
            var upSegmentX = upperLine == null ? new List<double>() : _toArray(upperLine._getSegmentXs());
            var upSegmentY = upperLine == null ? new List<double>() : _toArray(upperLine._getSegmentYs());
            var downSegmentX = lowerLine == null ? new List<double>() : _toArray(lowerLine._getSegmentXs());
            var downSegmentY = lowerLine == null ? new List<double>() : _toArray(lowerLine._getSegmentYs());

            // The usable point count of a side is the shorter of its X and Y lists, so mismatched
            // lengths never index past either list.
            var m = (int)System.Math.Min(upSegmentX.Count, upSegmentY.Count);
            var n = (int)System.Math.Min(downSegmentX.Count, downSegmentY.Count);
            // Nothing is drawn when there is no lower side and the upper side has fewer than two
            // points, since that cannot enclose or outline any region.
            if (m < 2 && n < 1) return;

            var xs = new List<double>();
            var ys = new List<double>();
            if (m > 0 && n > 0)
            {
                // When both sides end at the same point, that shared point is dropped from the
                // reversed lower list so it is not repeated. For example, upper xs [0,1,2] and
                // lower xs [0,1,2] with matching end Ys give [0,1,2,1,0].
                if (upSegmentX.get(upSegmentX.Count - 1) == downSegmentX.get(downSegmentX.Count - 1)
                    && upSegmentY.get(upSegmentY.Count - 1) == downSegmentY.get(downSegmentY.Count - 1))
                {
                    ys = upSegmentY.concat((downSegmentY.slice(0, downSegmentY.Count - 1)).reverse());
                    xs = upSegmentX.concat((downSegmentX.slice(0, downSegmentX.Count - 1)).reverse());
                }
                else
                {
                    // Otherwise the whole lower list is reversed and appended, so the outline runs
                    // along the upper side and back along the lower side.
                    xs = upSegmentX.concat(downSegmentX.slice().reverse());
                    ys = upSegmentY.concat(downSegmentY.slice().reverse());
                }
            }
            else if (m > 0)
            {
                xs = upSegmentX.slice();
                ys = upSegmentY.slice();
            }
            else
            {
                xs = downSegmentX.slice();
                ys = downSegmentY.slice();
            }

            var oldStrokeWidth = render.strokeWidth;
            {
                // The fill is drawn with a zero stroke width so no outline appears here; outlines
                // come only from _drawStroke, and the previous width is restored right after.
                render.strokeWidth = 0;
                render.drawPolygon(xs, ys, null, null);
                render.strokeWidth = oldStrokeWidth;
            }
            // The separate segment lists are passed along because per-side borders draw the upper
            // and lower edges on their own rather than the joined outline.
            this._drawStroke(render, context, xs, ys, upSegmentX, upSegmentY, downSegmentX, downSegmentY);
        }

        /// <summary>
        /// Builds the same outline as _drawPiece and reports whether the point lies inside it. This
        /// path has no minimum-count check, and with no lower side it tests against the upper
        /// points alone.
        /// </summary>
        public bool _contains(IPoint point)
        {
            var upperLine = _getUpperLine();
            var lowerLine = _getLowerLine();
            var upSegmentX = upperLine == null ? new List<double>() : _toArray(upperLine._getSegmentXs());
            var upSegmentY = upperLine == null ? new List<double>() : _toArray(upperLine._getSegmentYs());
            var downSegmentX = lowerLine == null ? new List<double>() : _toArray(lowerLine._getSegmentXs());
            var downSegmentY = lowerLine == null ? new List<double>() : _toArray(lowerLine._getSegmentYs());

            List<double> xs;
            List<double> ys;

            if (downSegmentX.Count > 0 && downSegmentY.Count > 0)
            {
                if (upSegmentX.get(upSegmentX.Count - 1) == downSegmentX.get(downSegmentX.Count - 1)
                    && upSegmentY.get(upSegmentY.Count - 1) == downSegmentY.get(downSegmentY.Count - 1))
                {

                    xs = upSegmentX.concat((downSegmentX.slice(0, downSegmentX.Count - 1)).reverse());
                    ys = upSegmentY.concat((downSegmentY.slice(0, downSegmentY.Count - 1)).reverse());

                }
                else
                {
                    xs = upSegmentX.concat(downSegmentX.slice().reverse());
                    ys = upSegmentY.concat(downSegmentY.slice().reverse());
                }

            }
            else
            {
                xs = upSegmentX.slice();
                ys = upSegmentY.slice();
            }

            return _AlgorithmUtils._pointInPolygon(point, xs, ys);

        }

        /// <summary>
        /// Invokes the callback for each upper location in order with its index. The context's
        /// _cancel flag is checked after each call, so a callback can stop the walk early.
        /// </summary>
        public void _traverseUpperPoint<TContext>(ITraverseXyLocationCallBack<IXyLocation, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            for (var i = 0.0; i < _upperPoints.Count; i++)
            {
                callback((TLocation)_upperPoints[(int)i], (int)i, context);

                if (context != null && context._cancel)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the raw upper location count, not the number of segmented line points.
        /// </summary>
        public double _getUpperPointsLength()
        {
            return _upperPoints.Count;
        }

        /// <summary>
        /// Same walk as _traverseUpperPoint but over the lower locations, with the same cancel
        /// check after each callback.
        /// </summary>
        public void _traverseLowerPoint<TContext>(ITraverseXyLocationCallBack<IXyLocation, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            for (var i = 0.0; i < _lowerPoints.Count; i++)
            {
                callback((TLocation)_lowerPoints[(int)i], (int)i, context);

                if (context != null && context._cancel)
                {
                    break;
                }
            }
        }

        public double _getLowerPointsLength()
        {
            return _lowerPoints.Count;
        }

        /// <summary>
        /// Returns null when neither side has points. When only the upper side has points it
        /// returns a polygon of those points alone. Otherwise it joins both sides as _drawPiece
        /// does, using the clamped counts m and n to find the end points.
        /// </summary>
        public IPolygonShape _toPolygonShape()
        {
            List<double> xs;
            List<double> ys;
            var upperLine = _getUpperLine();
            var lowerLine = _getLowerLine();
            var upSegmentX = upperLine == null ? new List<double>() : _toArray(upperLine._getSegmentXs());
            var upSegmentY = upperLine == null ? new List<double>() : _toArray(upperLine._getSegmentYs());
            var downSegmentX = lowerLine == null ? new List<double>() : _toArray(lowerLine._getSegmentXs());
            var downSegmentY = lowerLine == null ? new List<double>() : _toArray(lowerLine._getSegmentYs());

            var m = (int)System.Math.Min(upSegmentX.Count, upSegmentY.Count);
            var n = (int)System.Math.Min(downSegmentX.Count, downSegmentY.Count);
            if (m < 1 && n < 1)
            {
                return null;
            }

            if (n < 1)
            {
                return new _PolygonShape(_toPoints(upSegmentX, upSegmentY));
            }

            xs = new List<double>();
            ys = new List<double>();
            if (upSegmentX.get(m - 1) == downSegmentX.get(n - 1)
                && upSegmentY.get(m - 1) == downSegmentY.get(n - 1))
            {
                ys = upSegmentY.concat((downSegmentY.slice(0, n - 1)).reverse());
                xs = upSegmentX.concat((downSegmentX.slice(0, n - 1)).reverse());
            }
            else
            {
                xs = upSegmentX.concat(downSegmentX.slice().reverse());
                ys = upSegmentY.concat(downSegmentY.slice().reverse());
            }

            return new _PolygonShape(_toPoints(xs, ys));
        }

        /// <summary>
        /// The built line is cached in _upperLine, so later calls reuse it until _setUpperLine
        /// replaces it. Setting null makes the next call rebuild it.
        /// </summary>
        protected ISegmentedLine? _getUpperLine()
        {
            if (_upperLine == null)
            {
                _upperLine = _segmentedLineBuilder._buildAreaShapeSegmentedLine(
                  this, _upperPoints, _crossPoint1, _crossPoint2);
            }
            return _upperLine;
        }

        protected void _setUpperLine(ISegmentedLine? value)
        {
            _upperLine = value;
        }

        /// <summary>
        /// Built from the lower locations with the same cross points as the upper line, and cached
        /// in _lowerLine in the same way.
        /// </summary>
        protected ISegmentedLine? _getLowerLine()
        {
            if (this._lowerLine == null)
            {
                this._lowerLine = this._segmentedLineBuilder._buildAreaShapeSegmentedLine(
                  this, this._lowerPoints, this._crossPoint1, this._crossPoint2);
            }
            return this._lowerLine;
        }

        protected void _setLowerLine(ISegmentedLine? value)
        {
            this._lowerLine = value;
        }

        private ISegmentedLine _lowerLine;
        private ISegmentedLine _upperLine;


        /// <summary>
        /// A full border is refused when there is a single upper location and no cross points. It
        /// is also refused when the context's _isLowerSame flag is false and there are no cross
        /// points. Either cross point being set always allows it.
        /// </summary>
        private bool _showBorderFull(IRenderContext context)
        {
            if (this._upperPoints.Count == 1 && (this._crossPoint1 == null && this._crossPoint2 == null)) return false;

            if (!(context._isLowerSame) && (this._crossPoint1 == null && this._crossPoint2 == null)) return false;

            return true;
        }

        private void _drawStroke(IRender render, IRenderContext context, List<double> xs, List<double> ys, List<double> upXs, List<double> upYs, List<double> downXs, List<double> downYs)
        {
            if (this._showBorderFull(context))
            {
                // When no per-side widths are given, or all four sides are equal, one outline of
                // the whole polygon is drawn with the current stroke width.
                var dsw = context._strokeWidth;
                if (dsw == null || (dsw.top == dsw.right && dsw.top == dsw.bottom && dsw.top == dsw.left))
                {
                    var strokeWidth = render.strokeWidth;
                    if (strokeWidth != 0)
                    {
                        var fill = render.fill;
                        // The fill is set to none for the outline pass so the area already filled
                        // by _drawPiece is not painted again, and the old fill is restored
                        // afterwards.
                        render.fill = _CssColor._none();
                        render.drawPolygon(xs, ys, null, null);
                        render.fill = fill;
                    }
                }
                else
                {
                    // Sides with unequal widths are drawn one by one, each only when its width is
                    // positive, and the original stroke width is restored at the end.
                    var oldStrokeWidth = render.strokeWidth;
                    if (dsw != null && dsw.top > 0)
                    {
                        render.strokeWidth = dsw.top;
                        // The top border follows the upper segment points and the bottom border
                        // follows the lower ones, each as an open line.
                        render.drawLines(upXs, upYs, null, null);
                    }
                    if (dsw != null && dsw.bottom > 0)
                    {
                        render.strokeWidth = dsw.bottom;
                        render.drawLines(downXs, downYs, null, null);

                    }
                    if (dsw != null && dsw.left > 0)
                    {
                        render.strokeWidth = dsw.left;
                        // The left border joins the first lower point to the first upper point,
                        // and it is skipped when either side has no points.
                        var lineXs = downXs.Count > 0 && upXs.Count > 0 ? new List<double> { downXs.get(0), upXs.get(0) } : new List<double>();

                        var lineYs = downYs.Count > 0 && upYs.Count > 0 ? new List<double> { downYs.get(0), upYs.get(0) } : new List<double>();


                        if ((lineXs.Count > 0) && (lineYs.Count > 0))
                        {
                            render.drawLines(lineXs, lineYs, null, null);
                        }
                    }
                    if (dsw != null && dsw.right > 0)
                    {
                        render.strokeWidth = dsw.right;
                        // The right border joins the last lower point to the last upper point,
                        // with the same skip when either side is empty.
                        var lineXs = downXs.Count > 0 && upXs.Count > 0 ? new List<double> { downXs.get(downXs.Count - 1), upXs.get(upXs.Count - 1) } : new List<double>();
                        var lineYs = downYs.Count > 0 && upYs.Count > 0 ? new List<double> { downYs.get(downYs.Count - 1), upYs.get(upYs.Count - 1) } : new List<double>();

                        if ((lineXs.Count > 0) && (lineYs.Count > 0))
                        {
                            render.drawLines(lineXs, lineYs, null, null);
                        }

                    }

                    render.strokeWidth = oldStrokeWidth;
                }

            }
        }

        /// <summary>
        /// Pairs coordinates by index up to the shorter list, so surplus values in the longer list
        /// are ignored.
        /// </summary>
        private List<IPoint> _toPoints(List<double> xs, List<double> ys)
        {
            var max = System.Math.Min(xs.Count, ys.Count);
            var r = new List<IPoint>();
            for (var i = 0.0; i < max; i++)
            {
                r.push(new _Point(xs.get((int)i), ys.get((int)i)));
            }

            return r;
        }

        /// <summary>
        /// Yields null for a null location or when either coordinate is null or NaN, so only
        /// complete numeric locations become points.
        /// </summary>
        private IPoint? _toPoint(IXyLocation location)
        {
            if (location != null)
            {
                var xval = location._getX();
                var yval = location._getY();

                if (xval != null && yval != null && !isNaN(xval) && !isNaN(yval))
                {
                    return new _Point(xval.Value, yval.Value);
                }
            }
            return null;

        }

        /// <summary>
        /// Any null endpoint yields null; otherwise the intersection comes from
        /// _AlgorithmUtils._getCrossPoint.
        /// </summary>
        private IPoint? _getLineSegIntersect(IPoint? start1, IPoint? end1, IPoint? start2, IPoint? end2)
        {
            if (start1 != null && end1 != null && start2 != null && end2 != null)
            {
                return _AlgorithmUtils._getCrossPoint(start1, end1, start2, end2);
            }
            return null;
        }

        /// <summary>
        /// Flattens the segments into one list, taking the first segment whole and dropping the
        /// first value of each later segment, since that value repeats the previous segment's end.
        /// For example, [[0,1],[1,2]] becomes [0,1,2].
        /// </summary>
        private List<double> _toArray(List<List<double>> segments)
        {
            List<double> result = new List<double>();

            for (double i = 0; i < segments.Count; i++)
            {
                if (i == 0)
                    result.push(segments.get(i).toArray<double>());
                else
                    result.push(segments.get(i).slice(1).toArray<double>());
            }

            return result;
        }
    }
}
