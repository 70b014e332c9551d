/*
 * Holds the upper and lower boundary points of an area series and answers neighbour and traversal
 * queries over them. Pieces are built by the subclass's _createSeriesAreaPieces on the first call
 * that needs them and then cached. Point lookup searches the upper list first and then the lower,
 * matching by object identity rather than by coordinates. Each traversal passes every item with
 * its index to a callback and stops after the item on which the context sets _cancel; a null
 * context runs to the end.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseSeriesArea<TLocation, TSeriesAreaPiece> : ISeriesArea
        where TLocation : IXyLocation
        where TSeriesAreaPiece : ISeriesAreaPiece
    {
        private readonly IAreaSeriesGraphicShapeView _owner;
        protected readonly List<TLocation> _upperPoints;
        protected readonly List<TLocation> _lowerPoints;
        /// <summary>
        /// Stays null until the first call to _getSeriesAreaPieces fills it.
        /// </summary>
        protected List<TSeriesAreaPiece> _seriesAreaPieces;
        public _BaseSeriesArea(IAreaSeriesGraphicShapeView owner, List<TLocation> upperPoints, List<TLocation> lowerPoints)
        {
            this._owner = owner;
            this._upperPoints = upperPoints;
            this._lowerPoints = lowerPoints;
            this._seriesAreaPieces = null;
        }

        public IAreaSeriesGraphicShapeView _getSeriesView() => _owner;
        /// <summary>
        /// Returns the point before the first occurrence of point. Without cyclic, a match at index
        /// 0 has no predecessor in that list, so the search falls through to the lower list and may
        /// end in null. With cyclic, index 0 wraps to the last item: a count of 5 gives (0 + 5 - 1)
        /// % 5 = 4.
        /// </summary>
        public IXyLocation _getPrePoint(IXyLocation point, bool cyclic)
        {
            var upperIndex = this._getPointIndex(point, _upperPoints);
            if (upperIndex > -1)
            {
                if (cyclic)
                {
                    return _upperPoints.get((upperIndex + _upperPoints.Count - 1) % _upperPoints.Count);
                }
                else if (upperIndex > 0)
                {
                    return _upperPoints.get(upperIndex - 1);
                }
            }
            var lowerIndex = this._getPointIndex(point, _lowerPoints);
            if (lowerIndex > -1)
            {
                if (cyclic)
                {
                    return _lowerPoints.get((lowerIndex + _lowerPoints.Count - 1) % _lowerPoints.Count);
                }
                else if (lowerIndex > 0)
                {
                    return _lowerPoints.get(lowerIndex - 1);
                }
            }
            return null;
        }

        /// <summary>
        /// Mirrors _getPrePoint, but it searches for the last occurrence and returns the following
        /// item. With cyclic, index 4 of 5 wraps to (4 + 1) % 5 = 0. Without cyclic, the last index
        /// yields nothing from that list, and the search moves on.
        /// </summary>
        public IXyLocation _getNextPoint(IXyLocation point, bool cyclic)
        {
            var upperIndex = this._getLastPointIndex(point, _upperPoints);
            if (upperIndex > -1)
            {
                if (cyclic)
                {
                    return _upperPoints.get((upperIndex + 1) % _upperPoints.Count);
                }
                else if (upperIndex < _upperPoints.Count - 1)
                {
                    return _upperPoints.get(upperIndex + 1);
                }
            }
            var lowerIndex = this._getLastPointIndex(point, _lowerPoints);
            if (lowerIndex > -1)
            {
                if (cyclic)
                {
                    return _lowerPoints.get((lowerIndex + 1) % _lowerPoints.Count);
                }
                else if (lowerIndex < _lowerPoints.Count - 1)
                {
                    return _lowerPoints.get(lowerIndex + 1);
                }
            }
            return null;
        }

        public void _traverseAreaPiece<TContext>(ITraverseSeriesAreaPieceCallBack<ISeriesAreaPiece, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            var pieces = this._getSeriesAreaPieces();
            for (var i = 0; i < pieces.Count; i++)
            {
                callback(pieces.get(i), i, context);
                // The cancel flag is read after the callback, so the item that sets it has already
                // been handled.
                if (context != null && context._cancel) { break; }
            }
        }

        public void _traverseUpperPoint<TContext>(ITraverseXyLocationCallBack<IXyLocation, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            for (var i = 0; i < _upperPoints.Count; i++)
            {
                callback(_upperPoints.get(i), i, context);
                if (context != null && context._cancel) { break; }
            }
        }

        public double _getUpperPointsLength() => _upperPoints.Count;

        public void _traverseLowerPoint<TContext>(ITraverseXyLocationCallBack<IXyLocation, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            for (var i = 0; i < _lowerPoints.Count; i++)
            {
                callback(_lowerPoints.get(i), i, context);
                if (context != null && context._cancel) { break; }
            }
        }

        public double _getLowerPointsLength() => _lowerPoints.Count;

        public void _traversePoint<TContext>(ITraverseXyLocationCallBack<IXyLocation, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            // Upper points followed by the lower points in reverse order trace the area's outline
            // as one sequence, and the index i runs across both parts.
            var points = _upperPoints.concat(_lowerPoints.slice().reverse());
            for (var i = 0; i < points.Count; i++)
            {
                callback(points.get(i), i, context);
                if (context != null && context._cancel) { break; }
            }
        }

        /// <summary>
        /// Builds the same combined sequence as _traversePoint, so the result equals the upper
        /// count plus the lower count.
        /// </summary>
        public double _getPointsLength() => _upperPoints.concat(_lowerPoints.slice().reverse()).Count;

        protected List<TSeriesAreaPiece> _getSeriesAreaPieces()
        {
            // Creation runs again only while the cached value is null, so a subclass that returns
            // null is asked again on the next call.
            if (this._seriesAreaPieces == null)
            {
                this._seriesAreaPieces = this._createSeriesAreaPieces(_upperPoints, _lowerPoints);
            }
            return this._seriesAreaPieces;
        }

        protected abstract List<TSeriesAreaPiece> _createSeriesAreaPieces(List<TLocation> upperPoints, List<TLocation> lowerPoints);

        private double _getPointIndex(IXyLocation point, List<TLocation> points)
        {
            for (var i = 0; i < points.Count; i++)
            {
                if (this._isPointEqual(point, points.get(i)))
                {
                    return i;
                }
            }
            return -1;
        }

        private double _getLastPointIndex(IXyLocation point, List<TLocation> points)
        {
            for (var i = points.Count - 1; i >= 0; i--)
            {
                if (this._isPointEqual(point, points.get(i)))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Both arguments are typed as an interface, so == compares references. Two separate
        /// locations with equal coordinates therefore do not match.
        /// </summary>
        private bool _isPointEqual(IXyLocation a, IXyLocation b)
        {
            return a == b;
        }
    }
}
