/*
 * Lays out a radial Cartesian coordinate system: vertical axes carry angle ranges, horizontal axes
 * carry radius ranges, and plots sit in a circle around a shared center.
 * _layoutCoordinateSystemView reserves height for vertical axis labels and estimates the largest
 * radius that fits. setVerticalAxisRangeAndLayout then searches for a radius by calling
 * layoutAxesAndPlots, which lays out all axes and plots and returns the union of their shapes. The
 * center is then moved to absorb overflow, possibly resized by innerMinSize or the plots margin,
 * and vertical then horizontal axes get their final layout. State passes through context flags and
 * through each axis view's _radius, _cx, _cy and scale range, and the center point is mutated in
 * place.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DefaultRadialCartesianCoordinateSystemViewLayoutPolicy :_BaseCoordinateSystemViewLayoutPolicy<IRadialCartesianCoordinateSystemView>
    {
        /// <summary>
        /// Accepts the view only when it implements both the Cartesian and radial Cartesian
        /// interfaces and its definition type equals one of the two values compared below; any
        /// other view yields null.
        /// </summary>
        protected override IRadialCartesianCoordinateSystemView _convertCoordinateSystemView(ICoordinateSystemView view)
        {
            var type = view._getDefinition()._getType();
            if (view is ICartesianCoordinateSystemView && view is IRadialCartesianCoordinateSystemView
                && (type == cz.j("", 63613) || type == cz.j("", 61277)))
            {
                return view as IRadialCartesianCoordinateSystemView;
            }
            return null;
        }
        protected override ICoordinateSystemLayoutResult _layoutCoordinateSystemView(IRadialCartesianCoordinateSystemView coordinateSystemView, IRender render, IRenderContext context, IRectangle rectangle)
        {
            // With scrolling enabled the visible plot area is a fraction of the rectangle, e.g.
            // width 800 with _horizontalViewSize 2 gives a 400-wide plot area; otherwise the
            // divisor is 1.
            var hScrollVolume = coordinateSystemView._horizontalCanScroll() ? coordinateSystemView._horizontalViewSize : 1;
            var vScrollVolume = coordinateSystemView._verticalCanScroll() ? coordinateSystemView._verticalViewSize : 1;
            // Only axes whose scale model has a scale take part in the layout; the same filter is
            // applied to the vertical axes below.
            var horizontalAxisViews = coordinateSystemView._getHorizontalAxisViews().filter(a => a._scaleModel._hasScale());
            var radialHorizontalAxisViews = horizontalAxisViews.asArray<IRadialAxisView>();
            var verticalAxisViews = coordinateSystemView._getVerticalAxisViews().filter(a => a._scaleModel._hasScale());
            var radialVerticalAxisViews = verticalAxisViews.asArray<IRadialAxisView>();
            var plotListView = coordinateSystemView._getPlotListView();
            var plotViews = coordinateSystemView._getPlotViews();

            var plotAreaRectangle = new _Rectangle(rectangle.left, rectangle.top, rectangle.width / hScrollVolume, rectangle.height / vScrollVolume);
            var totalAxisLabelHeight = 0d;
            var verticalAxisHeightList = new List<double>();
            var verticalAxisTitleHeight = new List<double>();
            // Both lists get an entry for every vertical axis, zero for Near-positioned ones, so
            // index i stays aligned with radialVerticalAxisViews in the final reverse layout loop.
            for (var i = 0; i < radialVerticalAxisViews.Count; i++)
            {
                var verticalAxisView = radialVerticalAxisViews[i];
                verticalAxisHeightList.push(0);
                verticalAxisTitleHeight.push(0);
                if (verticalAxisView.position != global::GrapeCity.DataVisualization.Options.AxisPosition.Near)
                {
                    var measureRectangle = new _Size(plotAreaRectangle.width, plotAreaRectangle.height);
                    var axisViewRect = verticalAxisView._measure(render, measureRectangle)._size;
                    verticalAxisTitleHeight[i] += axisViewRect.height;
                    // Keeps only the height beyond the labels and axis line, e.g. measured 40,
                    // label height 12, line width 1 adds 27 to the total that is later taken off
                    // the inner area's height.
                    verticalAxisHeightList[i] += axisViewRect.height - verticalAxisView._axisLabelHeight - verticalAxisView._getAxisLineWidth();
                    totalAxisLabelHeight += verticalAxisHeightList[i];
                }
            }
            var innerPlotAreaRectangle = plotAreaRectangle.clone();
            innerPlotAreaRectangle.height -= totalAxisLabelHeight;
            IPoint center = new _Point(
                rectangle.left + rectangle.width / 2,
                rectangle.top + rectangle.height / 2);
            // Arc bounds scale linearly with radius, so measuring them at a trial radius of 100
            // and scaling by the fit ratio gives the largest radius that fits, e.g. a full circle
            // gives a 200x200 box and a 600x400 area gives min(3, 2) * 100 = 200.
            var radius = 100.0;
            var verticalAxisRangeRectangle = calculateVerticalAxisOriginsAndRange(radialVerticalAxisViews, center, radius);
            var maxRadius = Math.min(
                innerPlotAreaRectangle.width / verticalAxisRangeRectangle.width,
                innerPlotAreaRectangle.height / verticalAxisRangeRectangle.height) * radius;
            var minRadius = 0.0;
            // Searches radii from 0 up to maxRadius and returns a two-item list: the chosen radius
            // and the rectangle covering everything laid out at that radius.
            var axisLayoutResult = setVerticalAxisRangeAndLayout(render, innerPlotAreaRectangle, context, center, minRadius, maxRadius, radialHorizontalAxisViews, radialVerticalAxisViews, plotViews, plotListView);
            radius = (double)axisLayoutResult[0];
            var overlapRectangle = (IRectangle)axisLayoutResult[1];

            // Local function that starts from the square around the circle and may change the
            // captured radius and center. With innerMinSize set and no plots margin it enlarges
            // the square; with a plots margin it clips to it and lays out again. Otherwise it lays
            // out again and moves the center by the overflow of the result.
            IPoint _adjustPlotArea()
            {
                var radialPlotsContainerOption = plotListView._getCoordinateSystemView()._getDefinition()._plotAreaOption;
                var innerMinSize = radialPlotsContainerOption.innerMinSize;
                IRectangle allowedArea = new _Rectangle(
                    center.x - radius,
                    center.y - radius,
                    radius * 2,
                    radius * 2);

                var plotsMarginRectangle = context._plotsMarginRectangle;
                if (innerMinSize != null && plotsMarginRectangle == null)
                {
                    allowedArea = _adjustSizeByInnerMinSize(allowedArea, rectangle, innerMinSize);
                    if (allowedArea != null)
                    {
                        var width = allowedArea.right - allowedArea.left;
                        var height = allowedArea.bottom - allowedArea.top;
                        // The circle must fit the smaller side of the resized area, so the radius
                        // is half of it, and the center is placed in the middle of the longer side
                        // and one radius from the top or left edge of the shorter one.
                        radius = Math.min(width, height) * 0.5;
                        if (width > height)
                        {
                            center.x = allowedArea.left + allowedArea.width * 0.5;
                            center.y = allowedArea.top + radius;
                        }
                        else
                        {
                            center.x = allowedArea.left + radius;
                            center.y = allowedArea.top + allowedArea.height * 0.5;
                        }
                    }
                }
                if (plotsMarginRectangle != null)
                {
                    // Clips the square to the plots margin in place, then derives radius and
                    // center from the clipped area the same way as for innerMinSize before laying
                    // everything out again.
                    _applyPlotsMarginRectangle(allowedArea, plotsMarginRectangle);
                    var width = allowedArea.right - allowedArea.left;
                    var height = allowedArea.bottom - allowedArea.top;
                    radius = Math.min(width, height) * 0.5;
                    if (width > height)
                    {
                        center.x = allowedArea.left + allowedArea.width * 0.5;
                        center.y = allowedArea.top + radius;
                    }
                    else
                    {
                        center.x = allowedArea.left + radius;
                        center.y = allowedArea.top + allowedArea.height * 0.5;
                    }
                    this.layoutAxesAndPlots(render, innerPlotAreaRectangle, context, center, radius, radialHorizontalAxisViews, radialVerticalAxisViews, plotViews, plotListView);
                }
                else
                {
                    // The returned rectangle covers all axis and plot shapes. Each offset is how
                    // far an edge lies from the matching edge of the inner plot area; negative
                    // left or top means shapes stick out on that side.
                    var overlapRect = this.layoutAxesAndPlots(render, innerPlotAreaRectangle, context, center, radius, radialHorizontalAxisViews, radialVerticalAxisViews, plotViews, plotListView);
                    if (overlapRect != null)
                    {
                        var offsetLeft = overlapRect.left - innerPlotAreaRectangle.left;
                        var offsetRight = overlapRect.right - innerPlotAreaRectangle.right;
                        var offsetTop = overlapRect.top - innerPlotAreaRectangle.top;
                        var offsetBottom = overlapRect.bottom - innerPlotAreaRectangle.bottom;
                        center = this.adjustCenter(center, offsetLeft, offsetRight, offsetTop, offsetBottom);
                    }
                }
                return center;
            }

            // Runs only when the search produced a rectangle. The center is first offset by that
            // rectangle's left and top, and _adjustPlotArea then lays out again around it and
            // returns the center to use.
            if (overlapRectangle != null)
            {
                center = new _Point(
                    center.x - overlapRectangle.left,
                    center.y - overlapRectangle.top);
                center = _adjustPlotArea();
            }

            // Shaves half a unit off radii of at least 1, so the final radius never turns negative
            // from this step.
            if (radius >= 1)
            {
                radius -= 0.5;
            }

            var verticalAxisRectangle = plotAreaRectangle.clone();
            var tempVerticalAxisRadiusCount = 0.0;
            // Lays out vertical axes from last to first. Each pass subtracts the running total
            // returned by the previous one, so reductions compound, e.g. radius 200 with heights
            // 10 then 20 gives 200 for the last axis and 190 for the next, after which the total
            // is 30.
            for (var i = radialVerticalAxisViews.Count - 1; i >= 0; i--)
            {
                var verticalAxisView = radialVerticalAxisViews[i];
                radius = radius - tempVerticalAxisRadiusCount;
                // Clamps the radius at zero when the accumulated reductions exceed it.
                if (radius < 0)
                {
                    radius = 0;
                }
                tempVerticalAxisRadiusCount = _layoutVerticalAxisView(
                    verticalAxisView,
                    render,
                    context,
                    verticalAxisRectangle,
                    radius,
                    center,
                    tempVerticalAxisRadiusCount,
                    verticalAxisTitleHeight[i],
                    verticalAxisHeightList[i]);
            }

            foreach (var horizontalAxisView in radialHorizontalAxisViews)
            {
                // Radial ranges are set from the final radius after the vertical axes have shrunk
                // it, so horizontal axes match the innermost vertical layout.
                _setHorizontalAxisRange(horizontalAxisView, horizontalAxisView._innerRadius * radius, radius);
                _layoutAxisView(horizontalAxisView, render, context, verticalAxisRectangle, radius, center);
            }
            // The layout result is the square bounding the final circle; the second argument is
            // passed as null.
            return new _CoordinateSystemLayoutResult(new _Rectangle(center.x - radius, center.y - radius, radius * 2, radius * 2), null);
        }
        /// <summary>
        /// Changes the rectangle in place. Left and top only move inward to the margin, while in
        /// both branches the right and bottom edges end on the margin's right and bottom, since the
        /// width and height are set from them.
        /// </summary>
        protected override void _applyPlotsMarginRectangle(IRectangle innerPlotAreaRectangle, IRectangle plotsMarginRectangle)
        {
            if (innerPlotAreaRectangle.left < plotsMarginRectangle.left)
            {
                innerPlotAreaRectangle.left = plotsMarginRectangle.left;
            }
            if (innerPlotAreaRectangle.right > plotsMarginRectangle.right)
            {
                innerPlotAreaRectangle.width = plotsMarginRectangle.right - innerPlotAreaRectangle.left;
            }
            else
            {
                innerPlotAreaRectangle.width += plotsMarginRectangle.right - innerPlotAreaRectangle.right;
            }
            if (innerPlotAreaRectangle.top < plotsMarginRectangle.top)
            {
                innerPlotAreaRectangle.top = plotsMarginRectangle.top;
            }
            if (innerPlotAreaRectangle.bottom > plotsMarginRectangle.bottom)
            {
                innerPlotAreaRectangle.height = plotsMarginRectangle.bottom - innerPlotAreaRectangle.top;
            }
            else
            {
                innerPlotAreaRectangle.height += plotsMarginRectangle.bottom - innerPlotAreaRectangle.bottom;
            }
        }
        /// <summary>
        /// Overridable start angle used only by calculateVerticalAxisOriginsAndRange;
        /// layoutAxesAndPlots and _layoutVerticalAxisView read _startAngle directly.
        /// </summary>
        protected virtual double _getStartAngle(IRadialAxisView verticalAxisView)
        {
            return verticalAxisView._startAngle();
        }
        /// <summary>
        /// Returns the axis-aligned box around every vertical axis arc between inner and outer
        /// radius. An arc's extreme x and y occur at its ends or at multiples of pi/2, so only
        /// those angles are sampled. E.g. start -pi/4 and sweep pi/2 sample 0, -pi/4 and pi/4,
        /// giving x 0..100 and y -70.7..70.7 around the center at radius 100 with inner radius 0.
        /// </summary>
        private IRectangle calculateVerticalAxisOriginsAndRange(
            List<IRadialAxisView> verticalAxisViews,
            IPoint center,
            double radius)
        {
            var points = new List<IPoint>();
            foreach (var verticalAxisView in verticalAxisViews)
            {
                var startAngle = _getStartAngle(verticalAxisView);
                var endAngle = _Utility._toFixed(startAngle + verticalAxisView._sweep);
                var angleRadiusPoints = new List<double>();

                // Rounds the start angle up to the next multiple of pi/2 and collects each
                // multiple that lies below the end angle.
                var multiplePointStartAngle = Math.ceil(startAngle / (Math.PI / 2)) * (Math.PI / 2);
                while (multiplePointStartAngle < endAngle)
                {
                    angleRadiusPoints.push(
                        _Utility._toFixed(multiplePointStartAngle));
                    multiplePointStartAngle += Math.PI / 2;
                }
                // Start and end angles are added only when not already present, so an arc that
                // begins on a multiple of pi/2 is not sampled twice.
                if (angleRadiusPoints.indexOf(startAngle) < 0)
                {
                    angleRadiusPoints.push(startAngle);
                }
                if (angleRadiusPoints.indexOf(endAngle) < 0)
                {
                    angleRadiusPoints.push(endAngle);
                }
                // _innerRadius is multiplied by the outer radius, so it acts as a fraction of it;
                // a point is taken at both radii for every sampled angle.
                var innerRadius = verticalAxisView._innerRadius * radius;
                foreach (var theta in angleRadiusPoints)
                {
                    var cos = Math.cos(theta);
                    var sin = Math.sin(theta);

                    var pt0 = new _Point(center.x + radius * cos, center.y + radius * sin);
                    points.push(pt0);

                    var pt1 = new _Point(center.x + innerRadius * cos, center.y + innerRadius * sin);
                    points.push(pt1);
                }
            }
            // NaN marks an unset bound; if no axis gives points, every bound and the returned
            // rectangle stay NaN.
            var minX = double.NaN;
            var maxX = double.NaN;
            var minY = double.NaN;
            var maxY = double.NaN;
            foreach (var point in points)
            {
                minX = double.IsNaN(minX) ? point.x : Math.min(point.x, minX);
                maxX = double.IsNaN(maxX) ? point.x : Math.max(point.x, maxX);
                minY = double.IsNaN(minY) ? point.y : Math.min(point.y, minY);
                maxY = double.IsNaN(maxY) ? point.y : Math.max(point.y, maxY);
            }
            return new _Rectangle(minX, minY, maxX - minX, maxY - minY);
        }
        /// <summary>
        /// A vertical axis range runs from its start angle to start plus sweep; subclasses may
        /// override this.
        /// </summary>
        protected virtual void _setVerticalAxisRange(IRadialAxisView verticalAxisView, double startAngle, double sweep)
        {
            verticalAxisView._scaleModel._setRange(new List<double>() {
                startAngle,
                startAngle + sweep });
        }
        /// <summary>
        /// A horizontal axis range runs from the inner radius to the outer radius in layout units.
        /// </summary>
        protected void _setHorizontalAxisRange(IRadialAxisView horizontalAxisView, double innerRadius, double radius)
        {
            horizontalAxisView._scaleModel._setRange(new List<double>() {
                innerRadius,
                radius });
        }
        /// <summary>
        /// One full layout pass at a given center and radius, called repeatedly by the radius
        /// search and by _adjustPlotArea. It resets the axis label list, sets scale ranges and
        /// cross-axis origins and tick numbers, initializes plot scales, lays out axes and plots,
        /// and returns the union of their shapes.
        /// </summary>
        private IRectangle layoutAxesAndPlots(
            IRender render,
            IRectangle rectangle,
            IRenderContext context,
            IPoint center,
            double radius,
            List<IRadialAxisView> horizontalAxisViews,
            List<IRadialAxisView> verticalAxisViews,
            IPlotView[] plotViews,
            IPlotListView plotListView)
        {
            context._axisLabels = new List<_RectangleShape>();
            var verticalAxisView0 = verticalAxisViews.Count > 0 ? verticalAxisViews[0] : null;
            var horizontalAxisView0 = horizontalAxisViews.Count > 0 ? horizontalAxisViews[0] : null;
            //update origin values for axis.
            foreach (var verticalAxisView in verticalAxisViews)
            {
                _setVerticalAxisRange(verticalAxisView, verticalAxisView._startAngle(), verticalAxisView._sweep);
            }
            foreach (var horizontalAxisView in horizontalAxisViews)
            {
                _setHorizontalAxisRange(horizontalAxisView, horizontalAxisView._innerRadius * radius, radius);
            }
            // Each vertical axis origin is mapped through the first horizontal axis scale to a
            // radius, only when it lies within that scale's minimum and maximum; a null minimum or
            // maximum counts as 0.
            if (horizontalAxisView0 != null)
            {
                var minimum = horizontalAxisView0._scaleModel._minimum != null ? (double)horizontalAxisView0._scaleModel._minimum : 0.0;
                var maximum = horizontalAxisView0._scaleModel._maximum != null ? (double)horizontalAxisView0._scaleModel._maximum : 0.0;
                foreach (var verticalAxisView in verticalAxisViews)
                {
                    var origin = verticalAxisView._getAcutalOrigin();
                    if (origin != null
                        && origin >= minimum
                        && origin <= maximum)
                    {
                        verticalAxisView._setOriginRadius(
                               horizontalAxisView0._scaleModel._value(origin
                                   + (horizontalAxisView0 != null ? horizontalAxisView0._getRadiusOffset() : 0)));
                    }
                }
            }
            // Likewise, each horizontal axis origin is turned into an angle through the first
            // vertical axis scale, when within its range.
            if (verticalAxisView0 != null)
            {
                var minimum = verticalAxisView0._scaleModel._minimum != null ? (double)verticalAxisView0._scaleModel._minimum : 0.0;
                var maximum = verticalAxisView0._scaleModel._maximum != null ? (double)verticalAxisView0._scaleModel._maximum : 0.0;
                foreach (var horizontalAxisView in horizontalAxisViews)
                {
                    var origin = horizontalAxisView._getAcutalOrigin();
                    if (origin != null
                        && origin >= minimum
                        && origin <= maximum)
                    {
                        horizontalAxisView._setOriginAngle(
                               verticalAxisView0._scaleModel._value(origin));
                    }
                }
            }
            //measure
            var verticalAxisTitleHeight = 0.0;
            // Non-ordinal vertical axes get a tick count from the available height and their
            // widest label. verticalAxisTitleHeight ends up as the label height of the last axis
            // not at Near, overwritten rather than summed.
            foreach (var verticalAxisView in verticalAxisViews)
            {
                var measureRectangle = new _Size(rectangle.width, rectangle.height);
                if (!(verticalAxisView._scaleModel._scale is IOrdinalAxisScale))
                {
                    var maxLabelSize = verticalAxisView._measureMaxLabelSize(render);
                    verticalAxisView._scaleModel._setTickNumber(
                        verticalAxisView._getAnnoNumber(true, measureRectangle.height, maxLabelSize));
                }
                if (verticalAxisView.position != global::GrapeCity.DataVisualization.Options.AxisPosition.Near)
                {
                    verticalAxisTitleHeight = verticalAxisView._axisLabelHeight;
                }
            }
            foreach (var horizontalAxisView in horizontalAxisViews)
            {
                if (horizontalAxisView.position != global::GrapeCity.DataVisualization.Options.AxisPosition.Near)
                {
                    // Horizontal axes not at Near are measured in the rectangle minus the vertical
                    // label height.
                    var measureRectangle = new _Size(rectangle.width, rectangle.height - verticalAxisTitleHeight);
                    horizontalAxisView._measure(render, measureRectangle);
                }
                if (!(horizontalAxisView._scaleModel._scale is IOrdinalAxisScale))
                {
                    var maxLabelSize = horizontalAxisView._measureMaxLabelSize(render);
                    // Tick count uses the diameter plus label height, e.g. radius 150 and label
                    // height 12 give (12 + 150) * 2 = 324.
                    var radiusPlusHeight = (verticalAxisTitleHeight + radius) * 2;
                    horizontalAxisView._scaleModel._setTickNumber(
                        horizontalAxisView._getAnnoNumber(false, radiusPlusHeight, maxLabelSize));
                }
            }
            //initAxisScale
            var plotViewsList = plotListView._getPlotViews();
            // Plot axis scales are initialized after this pass has set ranges and tick numbers on
            // the axes.
            for (var i = 0; i < plotViewsList.Length; i++)
            {
                var plotView = plotViewsList[i];
                if (plotView is ICartesianPlotView)
                {
                    ((plotView as ICartesianPlotView))._initAxisScale(render);
                }
            }
            //layout plot and axis
            var layoutShapes = new List<_RectangleShape>();
            var allShapes = new List<_RectangleShape>();
            // Axes are laid out into the arc bounding box for the current radius instead of the
            // whole rectangle.
            var newRectangle = this.calculateVerticalAxisOriginsAndRange(verticalAxisViews, center, radius);

            foreach (var verticalAxisView in verticalAxisViews)
            {
                verticalAxisView._radius = radius;
                verticalAxisView._cx = center.x;
                verticalAxisView._cy = center.y;
                verticalAxisView._layout(render, newRectangle, context);
                layoutShapes.push(verticalAxisView._getLayoutShapes(false).toArray());
            }

            foreach (var horizontalAxisView in horizontalAxisViews)
            {
                horizontalAxisView._radius = radius;
                horizontalAxisView._cx = center.x;
                horizontalAxisView._cy = center.y;
                horizontalAxisView._layout(render, newRectangle, context);

                var titleView = horizontalAxisView._titleView();
                if (titleView != null)
                {
                    // Horizontal axis titles are laid out with _ignoreWrap on, and the flag is
                    // reset right after.
                    context._ignoreWrap = true;
                    titleView._layout(render, newRectangle, context);
                    context._ignoreWrap = false;
                }
                layoutShapes.push(horizontalAxisView._getLayoutShapes(false).toArray());
            }
            var plotTobeLyoutViews = plotViews.asArray<ICartesianPlotView>();
            foreach (var plotTobeLyoutView in plotTobeLyoutViews)
            {
                // Every Cartesian plot receives its own clone of the center before the plot list
                // is laid out in the full rectangle.
                plotTobeLyoutView._setCenter(center.clone());
            }
            plotListView._layout(render, rectangle, context);
            foreach (var plotview in plotTobeLyoutViews)
            {
                allShapes.push(plotview._getLayoutShapes().toArray());
            }

            // Starts from the arc box and grows it by the axis-aligned bounds of each axis shape,
            // whose corners may be rotated.
            var overlapRectangle = newRectangle.clone();
            foreach (var shape in layoutShapes)
            {
                var minX = Math.min(shape.leftTop.x, shape.rightTop.x, shape.rightBottom.x, shape.leftBottom.x);
                var maxX = Math.max(shape.leftTop.x, shape.rightTop.x, shape.rightBottom.x, shape.leftBottom.x);
                var minY = Math.min(shape.leftTop.y, shape.rightTop.y, shape.rightBottom.y, shape.leftBottom.y);
                var maxY = Math.max(shape.leftTop.y, shape.rightTop.y, shape.rightBottom.y, shape.leftBottom.y);
                overlapRectangle = _RectangleUtility._unionOfRectangles(
                    overlapRectangle,
                    new _Rectangle(minX, minY, maxX - minX, maxY - minY));
            }
            // Plot shapes are added on top of the axis union, so the returned rectangle covers
            // arcs, axes and plots.
            var innerRectangle = overlapRectangle.clone();
            foreach (var shape in allShapes)
            {
                var minX = Math.min(shape.leftTop.x, shape.rightTop.x, shape.rightBottom.x, shape.leftBottom.x);
                var maxX = Math.max(shape.leftTop.x, shape.rightTop.x, shape.rightBottom.x, shape.leftBottom.x);
                var minY = Math.min(shape.leftTop.y, shape.rightTop.y, shape.rightBottom.y, shape.leftBottom.y);
                var maxY = Math.max(shape.leftTop.y, shape.rightTop.y, shape.rightBottom.y, shape.leftBottom.y);
                innerRectangle = _RectangleUtility._unionOfRectangles(
                    innerRectangle,
                    new _Rectangle(minX, minY, maxX - minX, maxY - minY));
            }
            return innerRectangle;
        }
        /// <summary>
        /// Searches for the largest radius whose layout fits the inner plot area, stepping 50 units
        /// past each tested middle value. E.g. 0..400 tries 200 (fits, lower 250), 325 (too big,
        /// upper 275), then 262.5; if that fits, lower becomes 312.5 and the loop ends with 262.5.
        /// </summary>
        private List<object> setVerticalAxisRangeAndLayout(
            IRender render,
            IRectangle innerPlotAreaRectangle,
            IRenderContext context,
            IPoint center,
            double minRadius,
            double maxRadius,
            List<IRadialAxisView> radialHorizontalAxisViews,
            List<IRadialAxisView> verticalAxisViews,
            IPlotView[] plotViews,
            IPlotListView plotListView)
        {
            var radius = minRadius;
            var lowerRadius = minRadius;
            var upperRadius = maxRadius;
            IRectangle overlapRectangle = null, temOverlapRectangle = null;
            var resultradius = radius;
            // Overlap checking is turned off for the search and is still off when the method
            // returns.
            context._checkOverlap = false;
            while (lowerRadius <= upperRadius)
            {
                radius = (upperRadius - lowerRadius) / 2 + lowerRadius;
                temOverlapRectangle = this.layoutAxesAndPlots(
                       render,
                       innerPlotAreaRectangle,
                       context,
                       center,
                       radius,
                       radialHorizontalAxisViews,
                       verticalAxisViews,
                       plotViews,
                       plotListView);
                // Too wide or too tall: look only at smaller radii, skipping 50 units below the
                // tested one.
                if (temOverlapRectangle.width > innerPlotAreaRectangle.width || temOverlapRectangle.height > innerPlotAreaRectangle.height)
                {
                    upperRadius = radius - 50;
                    continue;
                }
                // If either dimension exactly equals the area, that radius is taken and the search
                // stops.
                if (!(temOverlapRectangle.width < innerPlotAreaRectangle.width) || !(temOverlapRectangle.height < innerPlotAreaRectangle.height))
                {
                    break;
                }
                // Strictly smaller in both dimensions: record this radius and rectangle as the
                // best fit and look 50 units higher.
                lowerRadius = radius + 50;
                resultradius = radius;
                overlapRectangle = temOverlapRectangle;
            }
            // If the last tried radius overflowed, fall back to the last fitting radius and its
            // rectangle when one was recorded; axes and plots keep the layout from the last tried
            // radius until laid out again.
            if (temOverlapRectangle.width > innerPlotAreaRectangle.width || temOverlapRectangle.height > innerPlotAreaRectangle.height)
            {
                if (resultradius != minRadius)
                {
                    if (overlapRectangle != null)
                    {
                        radius = resultradius;
                        temOverlapRectangle = overlapRectangle;
                    }
                }
            }
            context._checkOverlap = false;
            return new List<object>() { radius, temOverlapRectangle };
        }
        /// <summary>
        /// Moves the center in place by half of the absolute sum of opposite offsets. E.g.
        /// offsetLeft -10 and offsetRight -30 give a total of 40; since -10 is not above 30, x
        /// grows by 20, leaving 10 units of space on each side.
        /// </summary>
        private IPoint adjustCenter(IPoint center, double offsetLeft, double offsetRight, double offsetTop, double offsetBottom)
        {
            var totalHorizontalOffset = Math.abs(offsetLeft + offsetRight);
            if (offsetLeft > Math.abs(offsetRight))
            {
                center.x -= totalHorizontalOffset * 0.5;
            }
            else
            {
                center.x += totalHorizontalOffset * 0.5;
            }
            var totalVerticalOffset = Math.abs(offsetTop + offsetBottom);
            if (offsetTop > Math.abs(offsetBottom))
            {
                center.y -= totalVerticalOffset * 0.5;
            }
            else
            {
                center.y += totalVerticalOffset * 0.5;
            }
            return center;
        }
        /// <summary>
        /// Enlarges the rectangle in place to the minimum size, centered on its old middle.
        /// Percentages are taken of the full layout rectangle, e.g. width 200 with a 50% minimum of
        /// 600 gives offset 100, left moved by -50 and width 300. Other option types leave that
        /// dimension unconstrained.
        /// </summary>
        private IRectangle _adjustSizeByInnerMinSize(
            IRectangle plotAreaRectangle,
            IRectangle rectangle,
            ISizeOption innerMinSize)
        {
            if (innerMinSize == null)
            {
                return plotAreaRectangle;
            }
            double? height = null;
            var heightoption = innerMinSize.height;
            if (heightoption != null)
            {
                if (heightoption.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage)
                {
                    height = heightoption.value * rectangle.height;
                }
                else if (heightoption.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Number)
                {
                    height = heightoption.value;
                }
            }
            double? width = null;
            var widthoption = innerMinSize.width;
            if (widthoption != null)
            {
                if (widthoption.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Percentage)
                {
                    width = widthoption.value * rectangle.width;
                }
                else if (widthoption.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Number)
                {
                    width = widthoption.value;
                }
            }
            if (width != null && plotAreaRectangle.width < (double)width)
            {
                var offset = (double)width - plotAreaRectangle.width;
                plotAreaRectangle.left = plotAreaRectangle.left - offset * 0.5;
                plotAreaRectangle.width = plotAreaRectangle.width + offset;
            }
            if (height != null && plotAreaRectangle.height < (double)height)
            {
                var offset = (double)height - plotAreaRectangle.height;
                plotAreaRectangle.top = plotAreaRectangle.top - offset * 0.5;
                plotAreaRectangle.height = plotAreaRectangle.height + offset;
            }
            return plotAreaRectangle;
        }
        protected void _layoutAxisView(
            IRadialAxisView axisView,
            IRender render,
            IRenderContext context,
            IRectangle coordinateSystemRect,
            double radius,
            IPoint center)
        {
            // The axis view reads its geometry from these fields, so they are set before _layout;
            // its title is laid out in the same rectangle without changing _ignoreWrap.
            axisView._radius = radius;
            axisView._cx = center.x;
            axisView._cy = center.y;
            axisView._layout(render, coordinateSystemRect, context);

            var titleView = axisView._titleView();
            if (titleView != null)
            {
                titleView._layout(render, coordinateSystemRect, context);
            }
        }
        /// <summary>
        /// Resets the angle range and lays out the axis, then shrinks the shared rectangle's height
        /// by the last argument and returns the running total plus verticalAxisHeight. Because the
        /// caller reuses one rectangle, the height reductions add up across axes.
        /// </summary>
        protected virtual double _layoutVerticalAxisView(
            IRadialAxisView axisView,
            IRender render,
            IRenderContext context,
            IRectangle coordinateSystemRect,
            double radius,
            IPoint center,
            double verticalAxisRadiusCount,
            double verticalAxisHeight,
            double verticalAxisTitleHeight)
        {
            _setVerticalAxisRange(axisView, axisView._startAngle(), axisView._sweep);
            this._layoutAxisView(axisView, render, context, coordinateSystemRect, radius, center);
            coordinateSystemRect.height -= verticalAxisTitleHeight;
            verticalAxisRadiusCount += verticalAxisHeight;
            return verticalAxisRadiusCount;
        }
    }
}
