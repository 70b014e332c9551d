/*
 * Keeps a stacked baseline for area series as a polyline sorted by x. It starts as a flat line at
 * a base value between a negative-infinity and a positive-infinity sentinel, so each series can
 * read the stretch beneath it and then raise it. Two independent polylines are kept:
 * _getDataPointsOnBaseLine reads plain points that _mergeBaseLinePoints replaces, and
 * _getLocationsOnBaseLine reads points that _mergeDataValuesToBaseLine replaces, passing them
 * through the owning view's axis conversion. Both reads clip a polyline to [start, end] and add
 * linearly interpolated points at the cut ends. Both merges splice a series in over its x span,
 * keep the old line outside it and add vertical steps at the joins.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _BaseLine : IBaseLine
    {
        /// <summary>
        /// Used only to turn baseline points into axis locations in _tryConvertToXYLocation.
        /// </summary>
        private readonly IAreaCartesianGroupView _owner;
        /// <summary>
        /// Polyline read by _getDataPointsOnBaseLine and rebuilt by _mergeBaseLinePoints. Every
        /// scan assumes ascending x, with repeated x values allowed to form vertical steps.
        /// </summary>
        private System.Collections.Generic.List<IPoint> _points = default!;
        /// <summary>
        /// Second polyline, kept apart from _points: read by _getLocationsOnBaseLine and rebuilt by
        /// _mergeDataValuesToBaseLine, so merging into one never changes what the other returns.
        /// </summary>
        private System.Collections.Generic.List<IPoint> _pointsForMerging = default!;

        public _BaseLine(IAreaCartesianGroupView owner, double baseValue)
        {
            this._owner = owner;

            // The two sentinels give a flat line at baseValue over every finite x, so any finite
            // start or end falls between two vertices and can be interpolated.
            this._points = new System.Collections.Generic.List<IPoint>
            {
                new _Point(System.Double.NegativeInfinity, baseValue),
                new _Point(System.Double.PositiveInfinity, baseValue)
            };
            // Built as its own list with its own point objects rather than sharing _points, since
            // the two polylines are replaced independently.
            this._pointsForMerging = new System.Collections.Generic.List<IPoint>
            {
                new _Point(System.Double.NegativeInfinity, baseValue),
                new _Point(System.Double.PositiveInfinity, baseValue)
            };
        }

        /// <summary>
        /// Returns clones of the _points vertices between start and end, plus a vertex or
        /// interpolated point at each end, so changing the result leaves the baseline intact.
        /// Example on (-inf,0),(1,0),(1,2),(3,4),(3,0),(+inf,0) with start 1 and end 3: (1,0) is
        /// skipped because the next vertex also has x 1, (1,2) is kept, and (3,4) is kept and ends
        /// the scan, giving (1,2),(3,4).
        /// </summary>
        public System.Collections.Generic.List<IPoint> _getDataPointsOnBaseLine(double start, double end)
        {
            var points = this._points;
            var result = new System.Collections.Generic.List<IPoint>();
            // Set once the end boundary has been emitted; every vertex after that is skipped.
            var shouldAddCut = false;
            for (var i = 0; i < points.Count; ++i)
            {
                var point = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(points, i);
                // Vertices left of start are not returned; they only serve as the previous point
                // for the start interpolation.
                if (shouldAddCut || point.x < start)
                {
                    continue;
                }
                // On a vertical step at start only the last vertex with that x is kept, which is
                // the upper level that a series merged there joins.
                if (point.x == start)
                {
                    IPoint? nextDataPoint = null;
                    if (i < points.Count - 1)
                    {
                        nextDataPoint = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(points, i + 1);
                    }
                    // nextDataPoint stays null only for the final vertex, which is then kept.
                    if (nextDataPoint == null || nextDataPoint.x > start)
                    {
                        GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(result, point.clone());
                    }
                }
                else if (start < point.x && point.x < end)
                {
                    // An empty result means no vertex sat exactly at start, so the line crossed
                    // start inside the segment from the previous vertex, and that crossing is
                    // added first. Example: previous (0,0), current (4,8), start 1 gives (1,2).
                    if (result.Count <= 0)
                    {
                        IPoint? previousPoint = null;
                        if (i > 0)
                        {
                            previousPoint = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(points, i - 1);
                        }
                        if (previousPoint != null && previousPoint.x < start)
                        {
                            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(result, new _Point(
                                start,
                                this._interpolateY(previousPoint, point, start)
                                ));
                        }
                        else if (points.Count <= 0)
                        {
                            throw new AssertError(ErrorCode.VECTORMAP_FilesLength, System.Array.Empty<object>());
                        }
                    }
                    // Interior vertices are copied as they are, vertical steps included.
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(result, point.clone());
                }
                else if (point.x == end)
                {
                    // Reaching end with an empty result means the whole range lies inside one
                    // segment that begins left of start, so the start crossing goes in before the
                    // end vertex.
                    if (result.Count <= 0)
                    {
                        IPoint? previousPoint = null;
                        if (i > 0)
                        {
                            previousPoint = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(points, i - 1);
                        }
                        if (previousPoint != null && previousPoint.x < start)
                        {
                            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(result, new _Point(
                                start,
                                this._interpolateY(previousPoint, point, start)
                                ));
                        }
                        else if (points.Count <= 0)
                        {
                            throw new AssertError(ErrorCode.VECTORMAP_FilesLength, System.Array.Empty<object>());
                        }
                    }
                    IPoint? previousPointA = null;
                    if (i > 0)
                    {
                        previousPointA = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(points, i - 1);
                    }
                    // On a vertical step at end only the first vertex with that x is kept, then
                    // the scan stops; previousPointA is null only at index 0.
                    if (previousPointA == null || previousPointA.x < end)
                    {
                        GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(result, point.clone());
                        shouldAddCut = true;
                    }
                }
                else if (end < point.x)
                {
                    // First vertex past end: the range ended inside the segment from the previous
                    // vertex.
                    if (result.Count <= 0)
                    {
                        IPoint? previousPoint = null;
                        if (i > 0)
                        {
                            previousPoint = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(points, i - 1);
                        }
                        if (previousPoint != null && previousPoint.x < start)
                        {
                            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(result, new _Point(
                                start,
                                this._interpolateY(previousPoint, point, start)
                                ));
                        }
                        else if (points.Count <= 0)
                        {
                            throw new AssertError(ErrorCode.VECTORMAP_FilesLength, System.Array.Empty<object>());
                        }
                    }
                    IPoint? previousPointB = null;
                    if (i > 0)
                    {
                        previousPointB = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(points, i - 1);
                    }
                    // Any vertex exactly at end would already have set the cut, so here the
                    // previous vertex lies before end and the end crossing is interpolated.
                    // Example: previous (2,4), current (6,0), end 3 gives (3,3).
                    if (previousPointB != null && previousPointB.x < end)
                    {
                        GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(result, new _Point(
                            end,
                            this._interpolateY(previousPointB, point, end)
                            ));
                        // Setting the cut stops the scan, so the vertices right of end are not
                        // returned.
                        shouldAddCut = true;
                    }
                    else if (points.Count <= 0)
                    {
                        throw new AssertError(ErrorCode.VECTORMAP_FilesLength, System.Array.Empty<object>());
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Applies the same clipping as _getDataPointsOnBaseLine to _pointsForMerging. Each kept or
        /// interpolated point goes through the owner's axis conversion and is dropped when that
        /// returns null.
        /// </summary>
        public System.Collections.Generic.List<IXyLocation> _getLocationsOnBaseLine(double start, double end)
        {
            var points = this._pointsForMerging;
            var result = new System.Collections.Generic.List<IXyLocation>();
            var shouldAddCut = false;
            for (var i = 0; i < points.Count; ++i)
            {
                var point = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(points, i);
                if (shouldAddCut || point.x < start)
                {
                    continue;
                }
                if (point.x == start)
                {
                    IPoint? nextDataPoint = null;
                    if (i < points.Count - 1)
                    {
                        nextDataPoint = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(points, i + 1);
                    }
                    if (nextDataPoint == null || nextDataPoint.x > start)
                    {
                        // Only the last vertex at start reaches this conversion, as in the
                        // plain-point scan.
                        var xyLocation2 = this._tryConvertToXYLocation(point.x, point.y, this._owner);
                        if (xyLocation2 != null)
                        {
                            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IXyLocation>(result, xyLocation2);
                        }
                    }
                }
                else if (start < point.x && point.x < end)
                {
                    // Emptiness is tested on converted locations, so if the conversion at start
                    // returned null the result is still empty here. The start crossing is then
                    // added only when the previous vertex lies strictly left of start.
                    if (result.Count <= 0)
                    {
                        IPoint? previousPoint = null;
                        if (i > 0)
                        {
                            previousPoint = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(points, i - 1);
                        }
                        if (previousPoint != null && previousPoint.x < start)
                        {
                            var x = start;
                            var y = this._interpolateY(previousPoint, point, start);
                            var xyLocation1 = this._tryConvertToXYLocation(x, y, this._owner);
                            if (xyLocation1 != null)
                            {
                                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IXyLocation>(result, xyLocation1);
                            }
                        }
                        else if (points.Count <= 0)
                        {
                            throw new AssertError(ErrorCode.VECTORMAP_FilesLength, System.Array.Empty<object>());
                        }
                    }
                    // Each interior vertex is converted on its own; a null result drops just that
                    // vertex.
                    var xyLocation3 = this._tryConvertToXYLocation(point.x, point.y, this._owner);
                    if (xyLocation3 != null)
                    {
                        GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IXyLocation>(result, xyLocation3);
                    }
                }
                else if (point.x == end)
                {
                    if (result.Count <= 0)
                    {
                        IPoint? previousPoint = null;
                        if (i > 0)
                        {
                            previousPoint = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(points, i - 1);
                        }
                        // The range lies inside one segment, so its start crossing is converted
                        // before the end vertex.
                        if (previousPoint != null && previousPoint.x < start)
                        {
                            var x = start;
                            var y = this._interpolateY(previousPoint, point, start);
                            var xyLocation1 = this._tryConvertToXYLocation(x, y, this._owner);
                            if (xyLocation1 != null)
                            {
                                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IXyLocation>(result, xyLocation1);
                            }
                        }
                        else if (points.Count <= 0)
                        {
                            throw new AssertError(ErrorCode.VECTORMAP_FilesLength, System.Array.Empty<object>());
                        }
                    }
                    IPoint? previousPointA = null;
                    if (i > 0)
                    {
                        previousPointA = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(points, i - 1);
                    }
                    // The first vertex at end is converted, and the cut is set even if its
                    // conversion fails, so nothing beyond end is returned.
                    if (previousPointA == null || previousPointA.x < end)
                    {
                        var xyLocation3 = this._tryConvertToXYLocation(point.x, point.y, this._owner);
                        if (xyLocation3 != null)
                        {
                            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IXyLocation>(result, xyLocation3);
                        }
                        shouldAddCut = true;
                    }
                }
                else if (end < point.x)
                {
                    if (result.Count <= 0)
                    {
                        IPoint? previousPoint = null;
                        if (i > 0)
                        {
                            previousPoint = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(points, i - 1);
                        }
                        if (previousPoint != null && previousPoint.x < start)
                        {
                            var x = start;
                            var y = this._interpolateY(previousPoint, point, start);
                            var xyLocation1 = this._tryConvertToXYLocation(x, y, this._owner);
                            if (xyLocation1 != null)
                            {
                                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IXyLocation>(result, xyLocation1);
                            }
                        }
                        else if (points.Count <= 0)
                        {
                            throw new AssertError(ErrorCode.VECTORMAP_FilesLength, System.Array.Empty<object>());
                        }
                    }
                    IPoint? previousPointB = null;
                    if (i > 0)
                    {
                        previousPointB = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(points, i - 1);
                    }
                    // The end crossing is interpolated on the segment entering from the left and
                    // converted like any other point.
                    if (previousPointB != null && previousPointB.x < end)
                    {
                        var x = end;
                        var y = this._interpolateY(previousPointB, point, end);
                        var xyLocation1 = this._tryConvertToXYLocation(x, y, this._owner);
                        if (xyLocation1 != null)
                        {
                            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IXyLocation>(result, xyLocation1);
                        }
                        // The cut is set whether or not the end location converted.
                        shouldAddCut = true;
                    }
                    else if (points.Count <= 0)
                    {
                        throw new AssertError(ErrorCode.VECTORMAP_FilesLength, System.Array.Empty<object>());
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Splices a series, taken as ascending in x, into _points over the span from its first to
        /// its last x. Vertices before the span are copied, vertices inside it are dropped, and
        /// vertices after it are kept; where the old height differs at a join, it stays as an extra
        /// vertex so the line steps vertically. Example on (-inf,0),(+inf,0) with (1,2),(3,4): the
        /// result is (-inf,0),(1,0),(1,2),(3,4),(3,0),(+inf,0).
        /// </summary>
        public void _mergeBaseLinePoints(System.Collections.Generic.List<IPoint> points)
        {
            // An empty series leaves _points untouched.
            if (points.Count <= 0)
            {
                return;
            }
            var pointsForMerging = new System.Collections.Generic.List<IPoint>();
            var shouldMergeEnd = false;
            var shouldMergeEnd2 = false;
            // dataPoint is the last series point and dataPoint2 the first. The splice treats them
            // as the x extremes, so the result stays sorted only when the series ascends in x.
            var dataPoint = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(points, points.Count - 1);
            var dataPoint2 = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(points, 0);
            var baseLinePoints = this._points;
            for (var i = 0; i < baseLinePoints.Count; ++i)
            {
                var linePoint = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(baseLinePoints, i);
                // Vertices left of the series start are copied unchanged.
                if (linePoint.x < dataPoint2.x)
                {
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(pointsForMerging, linePoint.clone());
                }
                else if (linePoint.x == dataPoint2.x)
                {
                    // On a step at the first x only the first baseline vertex there triggers the
                    // splice; later vertices with the same x fall inside the span and are dropped.
                    if (shouldMergeEnd == false)
                    {
                        // An equal y would duplicate the series' first point, so the baseline
                        // vertex is left out.
                        if (linePoint.y != dataPoint2.y)
                        {
                            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(pointsForMerging, linePoint.clone());
                        }
                        // The whole series is appended here in its own order.
                        GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(pointsForMerging, GrapeCity.DataVisualization.TypeScript.ArrayExtension.toArray<IPoint>(points));
                        shouldMergeEnd = true;
                    }
                }
                else if (shouldMergeEnd == false && dataPoint2.x < linePoint.x)
                {
                    // The baseline has no vertex at the first x, so the splice starts at the old
                    // line's crossing there; with the negative-infinity sentinel as previous
                    // vertex this crossing is just the sentinel's y.
                    IPoint? previousPoint = null;
                    if (i > 0)
                    {
                        previousPoint = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(baseLinePoints, i - 1);
                    }
                    if (previousPoint != null && previousPoint.x < dataPoint2.x)
                    {
                        GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(pointsForMerging, new _Point(
                            dataPoint2.x,
                            this._interpolateY(previousPoint, linePoint, dataPoint2.x)
                            ));
                    }
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(pointsForMerging, GrapeCity.DataVisualization.TypeScript.ArrayExtension.toArray<IPoint>(points));
                    shouldMergeEnd = true;
                }
                // A separate if, not else: the same vertex that started the splice above can also
                // close it, which happens when one baseline segment covers the whole series.
                if (shouldMergeEnd == true && linePoint.x == dataPoint.x)
                {
                    if (shouldMergeEnd2 == false)
                    {
                        IPoint? nextPoint = null;
                        if (i < baseLinePoints.Count - 1)
                        {
                            nextPoint = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(baseLinePoints, i + 1);
                        }
                        // Only the last baseline vertex at the series' last x is considered. It is
                        // kept when its y differs from the series' last point, so the line drops
                        // back to the old height; as the final vertex, nextPoint is null and it
                        // neither is kept nor closes the span.
                        if (nextPoint != null && nextPoint.x != dataPoint.x)
                        {
                            if (linePoint.y != dataPoint.y){
                                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(pointsForMerging, linePoint.clone());
                            }
                            shouldMergeEnd2 = true;
                        }
                    }
                }
                else if (shouldMergeEnd == true && dataPoint.x < linePoint.x)
                {
                    if (shouldMergeEnd2 == false)
                    {
                        IPoint? previousPointB = null;
                        if (i > 0)
                        {
                            previousPointB = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(baseLinePoints, i - 1);
                        }
                        // previousPointB comes from the old baseline, so the closing crossing lies
                        // on the line as it was before this merge.
                        if (previousPointB != null && previousPointB.x < dataPoint.x)
                        {
                            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(pointsForMerging, new _Point(
                                dataPoint.x,
                                this._interpolateY(previousPointB, linePoint, dataPoint.x)
                                ));
                        }
                        // Closing the span happens once; later vertices only pass through the copy
                        // below.
                        shouldMergeEnd2 = true;
                    }
                    // Every vertex right of the span is kept, including the one used for the
                    // closing crossing.
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(pointsForMerging, linePoint.clone());
                }
            }
            // _points is replaced with the rebuilt list rather than edited in place.
            this._points = pointsForMerging;
        }

        /// <summary>
        /// Applies the same splice as _mergeBaseLinePoints to _pointsForMerging, fed by parallel x
        /// and y lists. Pairs beyond the shorter list are ignored, and the span runs from the first
        /// pair's x to the x at index count - 1.
        /// </summary>
        public void _mergeDataValuesToBaseLine(System.Collections.Generic.List<double> xDataValues, System.Collections.Generic.List<double> yDataValues)
        {
            var dataValuesCount = GrapeCity.DataVisualization.TypeScript.Math.min(xDataValues.Count, yDataValues.Count);
            // If either list is empty, _pointsForMerging is left untouched.
            if (dataValuesCount <= 0)
            {
                return;
            }
            var pointsForMerging = new System.Collections.Generic.List<IPoint>();
            var shouldMergeEnd = false;
            var shouldMergeEnd2 = false;
            var dataX = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(xDataValues, 0);
            var dataY = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(yDataValues, 0);
            // The last pair is read at the shorter length, matching the pairs that
            // _pushDataValuesToBaseLines appends.
            var dataXLastIndex = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(xDataValues, dataValuesCount - 1);
            var dataYLastIndex = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(yDataValues, dataValuesCount - 1);
            var baseLinePoints = this._pointsForMerging;
            for (var i = 0; i < baseLinePoints.Count; ++i)
            {
                var linePoint = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(baseLinePoints, i);
                if (linePoint.x < dataX)
                {
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(pointsForMerging, linePoint.clone());
                }
                else if (linePoint.x == dataX)
                {
                    if (shouldMergeEnd == false)
                    {
                        // An equal y would duplicate the first data pair, so the baseline vertex
                        // is left out.
                        if (linePoint.y != dataY)
                        {
                            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(pointsForMerging, linePoint.clone());
                        }
                        this._pushDataValuesToBaseLines(pointsForMerging, xDataValues, yDataValues);
                        shouldMergeEnd = true;
                    }
                }
                else if (shouldMergeEnd == false && dataX < linePoint.x)
                {
                    IPoint? previousPoint = null;
                    if (i > 0)
                    {
                        previousPoint = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(baseLinePoints, i - 1);
                    }
                    // The splice starts at the old line's crossing at the first data x; next to
                    // the negative-infinity sentinel this is the sentinel's y.
                    if (previousPoint != null && previousPoint.x < dataX)
                    {
                        GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(pointsForMerging, new _Point(
                            dataX,
                            this._interpolateY(previousPoint, linePoint, dataX)
                            ));
                    }
                    this._pushDataValuesToBaseLines(pointsForMerging, xDataValues, yDataValues);
                    shouldMergeEnd = true;
                }
                // A separate if, as in _mergeBaseLinePoints, so one vertex can both start and
                // close the span.
                if (shouldMergeEnd == true && linePoint.x == dataXLastIndex)
                {
                    if (shouldMergeEnd2 == false)
                    {
                        IPoint? nextPoint = null;
                        if (i < baseLinePoints.Count - 1)
                        {
                            nextPoint = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(baseLinePoints, i + 1);
                        }
                        if (nextPoint != null && nextPoint.x != dataXLastIndex)
                        {
                            // Keeping the old vertex when its height differs creates the vertical
                            // step back down at the last data x.
                            if (linePoint.y != dataYLastIndex){
                                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(pointsForMerging, linePoint.clone());
                            }
                            shouldMergeEnd2 = true;
                        }
                    }
                }
                else if (shouldMergeEnd == true && dataXLastIndex < linePoint.x)
                {
                    if (shouldMergeEnd2 == false)
                    {
                        IPoint? previousPointB = null;
                        if (i > 0)
                        {
                            previousPointB = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(baseLinePoints, i - 1);
                        }
                        // Interpolates the closing crossing on the old line at the last data x.
                        if (previousPointB != null && previousPointB.x < dataXLastIndex)
                        {
                            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(pointsForMerging, new _Point(
                                dataXLastIndex,
                                this._interpolateY(previousPointB, linePoint, dataXLastIndex)
                                ));
                        }
                        shouldMergeEnd2 = true;
                    }
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(pointsForMerging, linePoint.clone());
                }
            }
            // Replaces the list that _getLocationsOnBaseLine reads; _points is unaffected.
            this._pointsForMerging = pointsForMerging;
        }

        /// <summary>
        /// Appends one point per x/y pair up to the shorter list's length, in list order. No
        /// sorting is done, so the baseline stays ordered only if xDataValues ascends.
        /// </summary>
        private void _pushDataValuesToBaseLines(
            System.Collections.Generic.List<IPoint> baseLinePoints,
            System.Collections.Generic.List<double> xDataValues,
            System.Collections.Generic.List<double> yDataValues)
        {
            var dataValuesCount = GrapeCity.DataVisualization.TypeScript.Math.min(xDataValues.Count, yDataValues.Count);
            for (var i = 0; i < dataValuesCount; ++i)
            {
                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IPoint>(baseLinePoints, new _Point(
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(xDataValues, i),
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(yDataValues, i)));
            }
        }

        /// <summary>
        /// Returns null whenever the owner's _getDataPointAxisValue does, which lets the reads drop
        /// that point; otherwise the returned x and y are wrapped in a new _XyLocation.
        /// </summary>
        private IXyLocation? _tryConvertToXYLocation(double x, double y, IAreaCartesianGroupView owner)
        {
            var point = owner._getDataPointAxisValue(x, y);
            if (point != null)
            {
                return new _XyLocation(point.x, point.y);
            }
            return null;
        }

        /// <summary>
        /// Linear y at x between previous and next. The segment to the right of the
        /// negative-infinity sentinel is flat at the sentinel's y.
        /// </summary>
        private double _interpolateY(IPoint previous, IPoint next, double x)
        {
            // Without this guard x - previous.x is infinite while the slope is zero, and zero
            // times infinity gives NaN. Example: previous (-inf,0), next (2,4), x 1 returns 0.
            if (System.Double.IsNegativeInfinity(previous.x))
            {
                return previous.y;
            }
            // With the positive-infinity sentinel as next and finite ys the slope is zero, so the
            // result is previous.y. Example: previous (0,0), next (4,8), x 1 gives 8 / 4 * 1 + 0 =
            // 2.
            return (next.y - previous.y) / (next.x - previous.x) * (x - previous.x) + previous.y;
        }
    }
}
