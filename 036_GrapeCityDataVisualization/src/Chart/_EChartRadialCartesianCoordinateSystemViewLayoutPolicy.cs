/*
 * Lays out a polar chart area in which the horizontal axes are radial (their scale range runs from
 * an inner radius to the outer radius) and the vertical axes are angular (their range runs from a
 * start angle through a sweep). The layout first measures each positioned vertical axis to reserve
 * vertical space, then centres a circle in what is left and sizes it by the configured radius
 * factor. It then sets each axis range, maps each axis origin through the other direction's first
 * axis, and lays out the vertical axes and then the horizontal ones around the shared centre. All
 * vertical axes share one rectangle that grows as each is laid out, and the horizontal axes
 * receive it afterwards.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _EChartRadialCartesianCoordinateSystemViewLayoutPolicy : _BaseCoordinateSystemViewLayoutPolicy<IRadialCartesianCoordinateSystemView>
    {
        /// <summary>
        /// Factor applied to half the shorter side of the available rectangle to get the circle's
        /// radius.
        /// </summary>
        private double _radius;

        public _EChartRadialCartesianCoordinateSystemViewLayoutPolicy(double radius)
        {
            _radius = radius;
        }

        protected override IRadialCartesianCoordinateSystemView _convertCoordinateSystemView(ICoordinateSystemView view)
        {
            // A view is accepted only if it is both cartesian and radial; any other view yields
            // null.
            if (view is ICartesianCoordinateSystemView)
            {
                if (view is IRadialCartesianCoordinateSystemView)
                {
                    return view as IRadialCartesianCoordinateSystemView;
                }
            }
            return null;
        }

        protected override ICoordinateSystemLayoutResult _layoutCoordinateSystemView(IRadialCartesianCoordinateSystemView coordinateSystemView, IRender render, IRenderContext context, IRectangle rectangle)
        {
            //reset position
            IPoint _position_reset;

            // When scrolling is enabled the view size divides the rectangle, so the visible part
            // is a slice: a width of 600 with a horizontal view size of 3 gives a width of 200.
            double _horizontalCount = coordinateSystemView._horizontalCanScroll() ? coordinateSystemView._horizontalViewSize : 1;
            double _verticalCount = coordinateSystemView._verticalCanScroll() ? coordinateSystemView._verticalViewSize : 1;

            List<IRadialAxisView> _horizontalAxisViews = coordinateSystemView._getHorizontalAxisViews().filter(axis => axis._scaleModel._hasScale()).asArray<IRadialAxisView>();
            List<IRadialAxisView> _verticalAxisViews = coordinateSystemView._getVerticalAxisViews().filter(axis => axis._scaleModel._hasScale()).asArray<IRadialAxisView>();

            IRectangle _rectangle = new _Rectangle(rectangle.left, rectangle.top, rectangle.width / _horizontalCount, rectangle.height / _verticalCount);


            double _top = 0;
            List<double> verticalAxisRadiusCountArray = new List<double>();
            List<double> verticalAxisTitleHeightArray = new List<double>();

            // Both arrays keep one entry per vertical axis, with 0 for axes whose position is
            // None, so the indexes stay aligned with _verticalAxisViews.
            for (int i = 0; i < _verticalAxisViews.Count; i++)
            {
                IRadialAxisView _verticalAxisView = _verticalAxisViews.get(i);
                verticalAxisRadiusCountArray.push(0);
                verticalAxisTitleHeightArray.push(0);
                //compute _top of coordinate system;
                if (_verticalAxisView.position != global::GrapeCity.DataVisualization.Options.AxisPosition.None)
                {
                    ISize _size = _verticalAxisView._measure(render, new _Size(_rectangle.width, _rectangle.height))._size;
                    verticalAxisTitleHeightArray.set(i, verticalAxisTitleHeightArray.get(i) + _size.height);
                    //include axis line, spline width;
                    verticalAxisRadiusCountArray.set(i, verticalAxisRadiusCountArray.get(i) + _size.height - _verticalAxisView._axisLabelHeight - _verticalAxisView._getAxisLineWidth());
                    _top += verticalAxisRadiusCountArray.get(i);
                }
            }

            IRectangle _rectangleR = _rectangle.clone();
            // The reserved total comes off the height only, so the centre moves up by half of it.
            _rectangleR.height -= _top;
            _position_reset = new _Point(_rectangleR.left + _rectangleR.width / 2, _rectangleR.top + _rectangleR.height / 2);
            // For example, a 400 by 300 area with _radius 0.8 gives 300 * 0.5 * 0.8 = 120, reduced
            // to 119.5 below; a radius under 1 is kept unchanged.
            double _rec_width = Math.min(_rectangleR.width, _rectangleR.height) * 0.5 * _radius;
            if (_rec_width >= 1)
            {
                _rec_width -= 0.5;
            }

            IRadialAxisView _radialHorAxisView = _horizontalAxisViews.get(0);
            IRadialAxisView _radialVerAxisView = _verticalAxisViews.get(0);

            foreach (var axisView in _verticalAxisViews)
            {
                setRangeStart(axisView, axisView._startAngle(), axisView._sweep);
            }
            foreach (var axisView in _horizontalAxisViews)
            {
                // The inner radius is given as a fraction of the outer radius, so 0.25 with an
                // outer radius of 119.5 gives a range of 29.875 to 119.5.
                _setRangeInnerTo(axisView, axisView._innerRadius * _rec_width, _rec_width);
            }

            if (_radialHorAxisView != null)
            {
                // value domain
                var minimum = _radialHorAxisView._scaleModel._minimum.HasValue ? _radialHorAxisView._scaleModel._minimum.Value : 0;
                var maximum = _radialHorAxisView._scaleModel._maximum.HasValue ? _radialHorAxisView._scaleModel._maximum.Value : 0;
                foreach (var __radialVerAxisView in _verticalAxisViews)
                {
                    var angle = __radialVerAxisView._getAcutalOrigin();
                    if (angle != null)
                    {
                        if (angle >= minimum)
                        {
                            if (angle <= maximum)
                            {
                                // The origin is shifted by the radial axis's radius offset before
                                // it is mapped, so the vertical axis receives a pixel radius
                                // rather than a data value.
                                var value = _radialHorAxisView._scaleModel._value(angle != null ? angle + (_radialHorAxisView != null ? _radialHorAxisView._getRadiusOffset() : 0) : null);
                                __radialVerAxisView._setOriginRadius(value);
                            }
                        }
                    }
                }
            }

            if (_radialVerAxisView != null)
            {
                var minimum = _radialVerAxisView._scaleModel._minimum.HasValue ? _radialVerAxisView._scaleModel._minimum.Value : 0;
                var maximum = _radialVerAxisView._scaleModel._maximum.HasValue ? _radialVerAxisView._scaleModel._maximum.Value : 0;
                foreach (var __radialHorAxisView in _horizontalAxisViews)
                {
                    var angle = __radialHorAxisView._getAcutalOrigin();
                    if (angle != null)
                    {
                        if (angle >= minimum)
                        {
                            if (angle <= maximum)
                            {
                                // The horizontal axis origin goes through the first angular axis's
                                // scale, so it receives an angle.
                                var value = _radialVerAxisView._scaleModel._value(angle);
                                __radialHorAxisView._setOriginAngle(value);
                            }
                        }
                    }
                }
            }

            var _rectangleVertical= _rectangleR.clone();
            double verTmp = 0;
            for (int i = 0; i < _verticalAxisViews.Count; i++)
            {
                IRadialAxisView _verticalAxisView = _verticalAxisViews.get(i);

                // Each later vertical axis gets the base radius plus the running total returned so
                // far, and that total grows by each axis's measured height. Arguments are matched
                // by position, so the value added to the rectangle height is the reserved radius
                // entry and the value added to the total is the measured height.
                verTmp = _layoutVerticalAxisView(
                    _verticalAxisView,
                    render,
                    context,
                    _rectangleVertical,
                    _rec_width + verTmp,
                    _position_reset,
                    verTmp,
                    verticalAxisTitleHeightArray.get(i),
                    verticalAxisRadiusCountArray.get(i));
            }

            foreach (var axisView in _horizontalAxisViews)
            {
                if (axisView.position != global::GrapeCity.DataVisualization.Options.AxisPosition.None)
                {
                    // The measure result is not kept here; the axis is measured only if it has a
                    // position.
                    var size = new _Size(_rectangleR.height * 0.5 + _rec_width * 0.5, _rectangleR.width * 0.5);
                    axisView._measure(render, size);
                }

                // The shared rectangle is passed after the vertical-axis loop has added every
                // reserved entry back. Their sum equals _top, so it has the full slice height
                // again.
                _setPositionAndSizeTo(axisView, render, context, _rectangleVertical, _rec_width, _position_reset);
            }

            // The result is the square that bounds the circle: centre minus radius, with side
            // twice the radius.
            return new _CoordinateSystemLayoutResult(new _Rectangle(_position_reset.x - _rec_width, _position_reset.y - _rec_width, _rec_width * 2, _rec_width * 2), null);
        }

        /**
         * set radial axis view started with angle and swept.
         * @param angle
         * @param sweep
         */
        private void setRangeStart(IRadialAxisView axisView, double angle, double sweep)
        {
            // The range runs from the start angle to the start angle plus the sweep, so a start of
            // 90 and a sweep of 360 give 90 to 450.
            axisView._scaleModel._setRange(new List<double>() { angle, angle + sweep });
        }

        /**
         * set radial axis view range position of inner side.
         * @param innerRadius
         * @param outRadius
         */
        private void _setRangeInnerTo(IRadialAxisView axisView, double innerRadius, double outRadius)
        {
            axisView._scaleModel._setRange(new List<double>() { innerRadius, outRadius });
        }

        private void _setPositionAndSizeTo(IRadialAxisView axisView, IRender render, IRenderContext context, IRectangle rectangle, double radius, IPoint center)
        {
            // The radius and centre are stored before _layout is called, so the axis layout can
            // read them. The title, if any, is laid out in the same rectangle.
            axisView._radius = radius;

            axisView._cx = center.x;
            axisView._cy = center.y;
            axisView._layout(render, rectangle, context);
            IAxisTitleView _titleView;
            _titleView = axisView._titleView();
            if (_titleView != null)
            {
                _titleView._layout(render, rectangle, context);
            }
        }

        protected double _layoutVerticalAxisView(IRadialAxisView axisView, IRender render, IRenderContext context, IRectangle coordinateSystemRect, double radius, IPoint center, double verticalAxisRadiusCount, double verticalAxisHeight, double verticalAxisTitleHeight)
        {
            // The angular range is set again immediately before this axis is laid out.
            setRangeStart(axisView, axisView._startAngle(), axisView._sweep);

            // The height of the rectangle passed in is changed in place, so the caller's shared
            // rectangle keeps growing from one call to the next.
            coordinateSystemRect.height = coordinateSystemRect.height + verticalAxisTitleHeight;
            _setPositionAndSizeTo(axisView, render, context, coordinateSystemRect, radius, center);
            // The returned total is the previous total plus this axis's increment, and the caller
            // adds it to the base radius for the next axis.
            verticalAxisRadiusCount = verticalAxisRadiusCount + verticalAxisHeight;

            return verticalAxisRadiusCount;
        }
    }
}
