/*
 * Moves the data labels of a Cartesian plot so they stay off the axis strips, the axis labels, the
 * visible symbol markers and each other. `_init` stores the labels, their starting positions and
 * the plot area, and must run before `_layout`. `_layout` first pushes each label off its axis
 * strip. It then splits the labels into colliding and placed index lists. For each colliding label
 * it slides the label's bound along the value direction, one way and then the other, and keeps the
 * free spot nearer to the start. Last, it applies each bound's total shift to the real label and
 * sets connecting-line flags.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANCartesianSmartLayouter : IGCESLineSmartLayouter
    {
        /// <summary>
        /// Limit a searched bound may not cross along the search axis; set to the inner plot area
        /// in `_init`.
        /// </summary>
        IRectangle lastDataLableBound;
        /// <summary>
        /// Plot rectangle of the last full pass; when it matches the current one, `_layout` only
        /// redraws.
        /// </summary>
        IRectangle lastRect;
        IPlotView _plotView;
        List<_BELROVANDataLabelFrame> _labels;
        /// <summary>
        /// Label positions taken at `_init`, compared later to decide which labels show a
        /// connecting line.
        /// </summary>
        List<IPoint> oldPoints;
        IGCESDataLabelOption dataLabelOption;
        public _BELROVANCartesianSmartLayouter(ICartesianPlotView plotView, IGCESDataLabelOption option)
        {
            _plotView = plotView;
            dataLabelOption = option;
        }
        public void _init(List<_BELROVANDataLabelFrame> labels, IRenderContext context)
        {
            // Labels are kept by reference, so the `_translate` calls in `_layout` move the
            // caller's labels.
            _labels = labels;
            oldPoints = (List<IPoint>)_labels.map(item => { return item.position; });
            lastDataLableBound = context._innerPlotAreaRect;
            // Clearing the stored rectangle makes the next `_layout` do a full pass even if the
            // plot size is unchanged.
            lastRect = null;
        }
        public void _layout(ICallback draw, IRenderContext context)
        {
            var plotView = _plotView as ICartesianPlotView;
            // The plot rectangle is the only check, so labels stay where the previous pass left
            // them while it is unchanged.
            if (lastRect != null && lastRect.equalsWith(plotView._rectangle()))
            {
                draw();
                return;
            }
            lastRect = plotView._rectangle();

            var axisLabels = context._axisLabels;
            List<_RectangleShape> axisLabelBounds;
            // With no axis labels the list stays null, which turns off the axis-label and marker
            // checks in the search loop below.
            if (axisLabels == null) { axisLabelBounds = null; }
            else
            {
                axisLabelBounds = new List<_RectangleShape>();
                foreach (var item in axisLabels) { axisLabelBounds.push(item); }
            }

            //cal IRectangle
            List<_BELROVANDataLabelFrame> _labels = this._labels;
            // Runs before classification, so the overlap tests see labels already shifted off the
            // axis strips.
            _AvoidAxisOverlap(plotView, _labels);
            List<IRectangle> chartRects = _GetLineOrBarRectangle(plotView);

            //cal the _intervalPoints
            List<List<double>> cachePoints = _QueryIntervalData(_labels, axisLabelBounds, chartRects);

            // Index 0 holds labels that collide and must be searched. Index 1 holds labels treated
            // as placed, and it grows as each searched label is settled.
            List<double> intervalPoints = cachePoints[0];
            List<double> emptyPoints = cachePoints[1];

            //cal the chartRect and labelBound without offset point
            var isHorizontal = plotView._isSwapedAxes();

            // These bounds are moved in place during the search; `chartRect` keeps cloned starting
            // bounds for measuring each label's total shift.
            var labelBounds = _labels.map((item) => { return item._getBoundingRectangle(); });
            List<IRectangle> chartRect = labelBounds.map((item) => { return item != null ? item.clone() : null; });

            foreach (var i in intervalPoints)
            {
                var label = _labels.get(i);
                var labelBound = labelBounds.get(i);
                if (labelBound == null) { continue; }

                // The search runs vertically unless the axes are swapped, and its first direction
                // is reversed when `yAxisFarDirection` is negative.
                var layoutDistance = Vector.vertical();
                if (isHorizontal) { layoutDistance = Vector.horizon(); }
                if (BELROVANLabelUtil.yAxisFarDirection(label._pointView()) < 0)
                {
                    layoutDistance = layoutDistance.reverse();
                }

                //layout  offset
                double offset = 2;
                bool lessOffsetXY = false;
                IPoint final_offsetPoint = null;
                IPoint less_offsetPoint = null;

                // Each direction ends when the bound leaves the plot area or reaches a free spot;
                // the loop breaks once the second direction ends.
                while (true)
                {
                    _translateRectWithXY_delta(labelBound, layoutDistance.x * offset, layoutDistance.y * offset);

                    // Only the search axis is tested: top and bottom for a vertical search, left
                    // and right for a horizontal one.
                    if (_CheckWhetherOutOfPlot(labelBound, lastDataLableBound, isHorizontal))
                    {
                        // Puts the bound back on its starting center so the reversed direction
                        // starts from the same origin.
                        _translateRectWithXY_delta(labelBound, chartRect.get(i).center.x - labelBound.center.x, chartRect.get(i).center.y - labelBound.center.y);

                        //if offsetPoint also out of plot, just do not layout label
                        if (lessOffsetXY)
                        {
                            break;
                        }

                        lessOffsetXY = true;
                        layoutDistance = layoutDistance.reverse();
                    }

                    var isIntersects = false;
                    //check whether intersects other label
                    foreach (var j in emptyPoints)
                    {
                        // Placed labels already hold their settled bounds, so each label avoids
                        // every label handled before it.
                        if (labelBounds.get(j).intersectsWith(labelBound))
                        {
                            isIntersects = true;
                            break;
                        }
                    }

                    if (axisLabelBounds != null && !isIntersects)
                    {
                        var layoutRect = _ShapeBuilder._defaultShapeBuilder._BuildRectangleShapeFromRect(labelBound);
                        foreach (var item in axisLabelBounds)
                        {
                            if (_ShapeUtil._whetherIntersect(item, layoutRect))
                            {
                                isIntersects = true;
                                break;
                            }
                        }

                        if (chartRects != null)
                        {
                            // Labels with a custom position, or custom x and y placements, are
                            // allowed to cover markers.
                            if (!isIntersects && !_isDataLabelPositionSpecified(label))
                            {
                                foreach (var item in chartRects)
                                {
                                    if (labelBound.intersectsWith(item))
                                    {
                                        isIntersects = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (isIntersects)
                        {
                            // When blocked, it tries a jump off the axis strip. The jump is kept
                            // only if the moved bound clears all axis labels, and a kept jump
                            // makes the spot count as free.
                            var offsetVecter = _layoutCandidatePosition(plotView, labelBound);
                            if (offsetVecter != null)
                            {
                                _translateRectWithXY_delta(labelBound, offsetVecter[0], offsetVecter[1]);

                                var tempShape = _ShapeBuilder._defaultShapeBuilder._BuildRectangleShapeFromRect(labelBound);
                                isIntersects = axisLabelBounds.some((a) => { return _ShapeUtil._whetherIntersect(a, tempShape); });

                                if (isIntersects)
                                {
                                    _translateRectWithXY_delta(labelBound, -offsetVecter[0], -offsetVecter[1]);
                                }
                            }
                        }
                    }

                    //no intersection, keep the point and try the reverse direction
                    if (!isIntersects)
                    {
                        // Records the free center, then resets the bound so the other direction
                        // can be tried from the start.
                        var center = labelBound.center;
                        _translateRectWithXY_delta(labelBound, chartRect.get(i).center.x - center.x, chartRect.get(i).center.y - center.y);

                        if (lessOffsetXY)
                        {
                            final_offsetPoint = center;
                            break;
                        }
                        lessOffsetXY = true;
                        less_offsetPoint = center;
                        layoutDistance = layoutDistance.reverse();
                    }
                }

                // The label becomes an obstacle for later labels whether or not a free spot was
                // found.
                emptyPoints.push(i);

                // No free spot in either direction: the bound stays at its start and the label
                // does not move.
                if (less_offsetPoint == null && final_offsetPoint == null)
                {
                    continue;
                }

                var useFinalPoint = true;

                if (less_offsetPoint != null && final_offsetPoint != null)
                {
                    // Picks the spot nearer the start by squared distance, and a tie keeps the
                    // first-direction spot. Example: distances of 16 and 36 choose the
                    // first-direction point.
                    useFinalPoint = _ShapeUtil.DisPointToPointSquare(less_offsetPoint, chartRect.get(i).center) >
                            _ShapeUtil.DisPointToPointSquare(final_offsetPoint, chartRect.get(i).center);
                }
                else if (less_offsetPoint == null)
                {
                    useFinalPoint = true;
                }
                else if (final_offsetPoint == null)
                {
                    useFinalPoint = false;
                }

                if (useFinalPoint)
                {
                    // Only the bound moves here; the label itself is shifted in the loop after the
                    // search.
                    _translateRectWithXY_delta(labelBound, final_offsetPoint.x - labelBound.center.x, final_offsetPoint.y - labelBound.center.y);
                }
                else
                {
                    _translateRectWithXY_delta(labelBound, less_offsetPoint.x - labelBound.center.x, less_offsetPoint.y - labelBound.center.y);
                }
            }

            //if not layout,translate label to righted rectangle
            for (var remainLabelindex = 0; remainLabelindex < _labels.Count; remainLabelindex++)
            {
                // The shift is the settled bound center minus the cloned start center. Example:
                // centers (50,30) and (50,40) move the label by (0,-10); labels that were never
                // searched move by zero.
                var IRect = labelBounds[remainLabelindex];
                var chartRectItem = chartRect[remainLabelindex];

                if (IRect == null) { continue; }
                _labels[remainLabelindex]._translate(IRect.center.x - chartRectItem.center.x, IRect.center.y - chartRectItem.center.y);
            }

            //place connectingLine point
            _PlaceMarkerPoint(_labels);
            // Drawing happens after both the positions and the connecting-line flags are set.
            draw();
        }

        /// <summary>
        /// Moves the rectangle in place by changing left and top, which is how `labelBounds`
        /// entries carry positions between steps.
        /// </summary>
        void _translateRectWithXY_delta(IRectangle rect, double deltaX, double deltaY)
        {
            rect.left = rect.left + deltaX;
            rect.top = rect.top + deltaY;
        }

        /// <summary>
        /// True when `a` crosses `b` on the search axis; the other axis is never compared.
        /// </summary>
        bool _CheckWhetherOutOfPlot(IRectangle a, IRectangle b, bool isHorizontal)
        {
            if (isHorizontal)
            {
                return a.left < b.left || a.right > b.right;
            }
            else
            {
                return a.top < b.top || a.bottom > b.bottom;
            }
        }

        /// <summary>
        /// Walks groups, series and point views and collects the rectangles of visible symbol
        /// points, the marker boxes that labels avoid.
        /// </summary>
        List<IRectangle> _GetLineOrBarRectangle(ICartesianPlotView plotView)
        {
            var Rects = new List<IRectangle>();
            //caculate other marker bound
            plotView._traverseCartesianGroupView<ITraverseContext>
            (
                (item1, context) =>
                {
                    item1._traverseCartesianSeriesView<ITraverseContext>(
                               (item2, context2) =>
                               {
                                   item2._traverseCartesianPointView<ITraverseContext>
                                   (
                                       (item3, context3) =>
                                       {
                                           if (item3._isVisible() == false || !(item3 is ISymbolCartesianPointView)) { return; }

                                           Rects.push(item3._getRectangle());
                                       }, context2
                                   );
                               }, context
                           );
                }, null
            );
            return Rects;
        }

        void _PlaceMarkerPoint(List<_BELROVANDataLabelFrame> labels)
        {
            // Flags change only for the Point connecting-line type. A line is shown only when the
            // label's position differs from the one stored at `_init`, and labels with no position
            // keep it hidden.
            if (dataLabelOption.connectingLineType == ConnectingLineType.Point)
            {
                for (var i = 0; i < labels.Count; i++)
                {
                    labels[i].showConnectingLine = false;

                    var position = labels[i].position;
                    if (position == null)
                    {
                        continue;
                    }

                    if (!position.equalsWith(oldPoints[i]))
                    {
                        labels[i].showConnectingLine = true;
                    }
                }
            }
        }

        /// <summary>
        /// A custom position alone is enough; custom placements count only when both x and y are
        /// custom.
        /// </summary>
        bool _isDataLabelPositionSpecified(_BELROVANDataLabelFrame dataLabelInfo)
        {
            if (dataLabelInfo.option.position == BELROVANPosition.Custom) { return true; }
            if (dataLabelInfo.option.xPlacement == DataLabelAxisPlacement.Custom)
            {
                if (dataLabelInfo.option.yPlacement == DataLabelAxisPlacement.Custom)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the shift that moves a bound fully off the horizontal axis strip, or off the
        /// vertical strip when the axes are swapped. It returns null when the bound is null,
        /// touches no strip, or needs no shift.
        /// </summary>
        List<double> _layoutCandidatePosition(ICartesianPlotView plotView, IRectangle labelBound)
        {
            var xAxisRect = plotView._horizontalAxisView()._rectangle();
            var plotRect = plotView._rectangle();
            var yAxisRect = plotView._verticalAxisView()._rectangle();
            var _isSwapedAxes = plotView._isSwapedAxes();

            if (labelBound == null)
            {
                return null;
            }

            double xDelta = 0, yDelta = 0;

            if (!_isSwapedAxes)
            {
                // An axis at Start whose edge meets the plot edge, compared with pixel-rounded
                // equality, fixes the side; otherwise the label center is compared to the axis
                // edge.
                var XaxisIntervalThanYaxis = (plotView._horizontalAxisView().position == AxisPosition.Start);
                if (labelBound.intersectsWith(xAxisRect))
                {
                    var bIsAboveX = true;
                    if (XaxisIntervalThanYaxis && _NumberPixelRoundEqualityComparer._numberPixelRoundEqualityComparer._equalsWith(xAxisRect.bottom, plotRect.top))
                    {
                        bIsAboveX = true;
                    }
                    else if (!XaxisIntervalThanYaxis && _NumberPixelRoundEqualityComparer._numberPixelRoundEqualityComparer._equalsWith(xAxisRect.top, plotRect.bottom))
                    {
                        bIsAboveX = false;
                    }
                    else
                    {
                        var y = XaxisIntervalThanYaxis ? xAxisRect.bottom : xAxisRect.top;
                        bIsAboveX = (labelBound.center.y > y);
                    }

                    if (bIsAboveX)
                    {
                        // Example: strip top 300 and bottom 320, label top 310, `bIsAboveX` true;
                        // yDelta becomes 320 - 310 = 10, so the label's top lands on the strip's
                        // bottom.
                        yDelta = xAxisRect.bottom - labelBound.top;
                    }
                    else
                    {
                        yDelta = xAxisRect.top - labelBound.bottom;
                    }
                }
            }
            else
            {
                var YaxisIntervalThanXaxis = (plotView._verticalAxisView().position == AxisPosition.Start);
                if (labelBound.intersectsWith(yAxisRect))
                {
                    var bIsAboveX = true;
                    if (YaxisIntervalThanXaxis && _NumberPixelRoundEqualityComparer._numberPixelRoundEqualityComparer._equalsWith(yAxisRect.left, plotRect.right))
                    {
                        bIsAboveX = false;
                    }
                    else if (!YaxisIntervalThanXaxis && _NumberPixelRoundEqualityComparer._numberPixelRoundEqualityComparer._equalsWith(yAxisRect.right, plotRect.left))
                    {
                        bIsAboveX = true;
                    }
                    else
                    {
                        var x = (YaxisIntervalThanXaxis) ? yAxisRect.left : yAxisRect.right;
                        // Unlike the unswapped case, a center exactly on the edge counts as beyond
                        // it.
                        bIsAboveX = (labelBound.center.x >= x);
                    }

                    if (bIsAboveX)
                    {
                        xDelta = yAxisRect.right - labelBound.left;
                    }
                    else
                    {
                        xDelta = yAxisRect.left - labelBound.right;
                    }
                }
            }

            // A zero shift gives null, so callers skip labels that need no move.
            if (xDelta != 0 || yDelta != 0)
            {
                return new List<double>() { xDelta, yDelta };
            }

            return null;
        }

        void _AvoidAxisOverlap(ICartesianPlotView plotView, List<_BELROVANDataLabelFrame> labels)
        {
            foreach (var label in labels)
            {
                var bound = label._getBoundingRectangle();
                // Each label's current bound is tested against its axis strip and, on a hit, the
                // label is shifted off the strip.
                var delta = _layoutCandidatePosition(plotView, bound);
                if (delta != null)
                {
                    label._translate(delta[0], delta[1]);
                }
            }
        }

        /// <summary>
        /// Checks labels in order against earlier placed ones, so in a colliding pair the first
        /// stays and the later one is searched. It returns [colliding, placed] indexes.
        /// </summary>
        List<List<double>> _QueryIntervalData(List<_BELROVANDataLabelFrame> labels, List<_RectangleShape> axisLabels, List<IRectangle> IRects)
        {
            List<double> limitPoints = new List<double>();
            List<double> intervalPoints = new List<double>();

            //overlap point
            for (var i = 0; i < labels.Count; i++)
            {
                var isOverlap = false;
                var labelShape = labels[i]._rectangleShape();
                // Labels without a shape go into neither list, so the search never moves them.
                if (labelShape == null) { continue; }

                var bound = labels[i]._getBoundingRectangle();

                foreach (var j in limitPoints)
                {
                    if (_ShapeUtil._whetherIntersect(labels.get(j)._rectangleShape(), labelShape))
                    {
                        isOverlap = true;
                        break;
                    }
                }

                if (axisLabels != null)
                {
                    foreach (var item in axisLabels)
                    {
                        if (_ShapeUtil._whetherIntersect(item, labelShape))
                        {
                            isOverlap = true;
                            break;
                        }
                    }
                }

                if (!isOverlap)
                {
                    // Marker overlap is tested only when no label or axis-label overlap was found
                    // and the label's position is not specified.
                    if (IRects != null && !_isDataLabelPositionSpecified(labels[i]))
                    {
                        foreach (var IRect in IRects)
                        {
                            if (bound.intersectsWith(IRect))
                            {
                                isOverlap = true;
                                break;
                            }
                        }
                    }
                }

                if (isOverlap)
                {
                    intervalPoints.push(i);
                }
                else
                {
                    limitPoints.push(i);
                }
            }

            return new List<List<double>>() { intervalPoints, limitPoints };
        }
    }
}
