/*
 * Lays out and draws a reference band on a chart where vertical-axis canvas values are used as
 * angles around a centre point. The band is a closed polygon whose inner and outer edges follow
 * straight chords between tick angles, not arcs. _layoutContent maps the band bounds through one
 * axis and the other axis's minimum and maximum through its scale. It then passes these four
 * canvas values to _getPolyline as an angular range and a pair of radii. _getPolyline scans the
 * vertical axis's ticks to build the ring of points, which is stored in ___xs and ___ys and then
 * filled and stroked by _drawView.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using TCaptain = GrapeCity.DataVisualization.TypeScript.Math;
using static GrapeCity.DataVisualization.TypeScript.Functions;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianPolygonalReferenceBandOverlayItemView : _BaseReferenceBandCartesianOverlayItemView
    {
        public _CartesianPolygonalReferenceBandOverlayItemView(IReferenceBandCartesianOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView) : base(overlayView, overlayGroupView) { }
        /// <summary>
        /// The band's axis option and whether the axes are swapped decide the roles of the values.
        /// When start and end are mapped through the vertical axis, they become the angular range,
        /// and the horizontal axis's minimum and maximum become the radii. When they are mapped
        /// through the horizontal axis, they become the radii, and the vertical axis's canvas
        /// extent becomes the angular range, so the band spans the whole angle.
        /// </summary>
        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            double start = _cartesianReferenceBandOverlayView()._start();
            double end = _cartesianReferenceBandOverlayView()._end();
            // A NaN bound empties ___xs and ___ys, so no band is drawn.
            if (isNaN(start) || isNaN(end))
            {
                ___xs = new List<double> { };
                ___ys = new List<double> { };
                return;
            }
            // The polyline stays empty unless the chosen branch gets non-null canvas values for
            // all four inputs. An unmappable value therefore yields an empty polygon, not an
            // exception.
            IPolyline polyline = new _Polyline(new List<double> { }, new List<double> { });
            var cartesianView = _overlayGroupView._getCartesianGroupView();
            var option = _cartesianReferenceBandOverlayView()._referenceBandOverlayDefinition()._option;
            var horizontalAxisView = cartesianView._horizontalAxisView();
            var verticalAxisView = cartesianView._verticalAxisView();
            if (option.axis == global::GrapeCity.DataVisualization.Options.AxisType.Y)
            {
                if (!_isSwapedAxes())
                {
                    double? cx = verticalAxisView._scaleModel._value(start);
                    double? cy = verticalAxisView._scaleModel._value(end);
                    double? cxCanvas = horizontalAxisView._scaleModel._value(horizontalAxisView._scaleModel._minimum);
                    double? cyCanvas = horizontalAxisView._scaleModel._value(horizontalAxisView._scaleModel._maximum);
                    if (cx != null && cy != null && cxCanvas != null && cyCanvas != null)
                    {
                        double cxValue = (double)cx;
                        double cyValue = (double)cy;
                        double cyCanvasMax = (double)cyCanvas;
                        double cxCanvasMin = (double)cxCanvas;
                        polyline = _getPolyline(cyCanvasMax, cxCanvasMin, cxValue, cyValue, verticalAxisView._scaleModel._getReversed());
                    }
                }
                else
                {
                    double? cx = horizontalAxisView._scaleModel._value(start);
                    double? cy = horizontalAxisView._scaleModel._value(end);
                    double? cxCanvas = verticalAxisView._scaleModel._value(verticalAxisView._scaleModel._minimum);
                    double? cyCanvas = verticalAxisView._scaleModel._value(verticalAxisView._scaleModel._maximum);
                    if (cx != null && cy != null && cxCanvas != null && cyCanvas != null)
                    {
                        double cxValue = (double)cx;
                        double cyValue = (double)cy;
                        double cyCanvasMax = (double)cyCanvas;
                        double cxCanvasMin = (double)cxCanvas;
                        // Here the mapped bounds are the radii, with end passed first as the
                        // maximum, and the vertical extent is the angular range. _getPolyline
                        // swaps the radii if end maps below start.
                        polyline = _getPolyline(cyValue, cxValue, cxCanvasMin, cyCanvasMax, verticalAxisView._scaleModel._getReversed());
                    }
                }
            }
            else
            {
                if (!_isSwapedAxes())
                {
                    double? cx = horizontalAxisView._scaleModel._value(start);
                    double? cy = horizontalAxisView._scaleModel._value(end);
                    double? cxCanvas = verticalAxisView._scaleModel._value(verticalAxisView._scaleModel._minimum);
                    double? cyCanvas = verticalAxisView._scaleModel._value(verticalAxisView._scaleModel._maximum);
                    if (cx != null && cy != null && cxCanvas != null && cyCanvas != null)
                    {
                        // The local names are used crosswise here. The vertical extent goes in as
                        // the angles and the mapped start and end go in as the radii, the same
                        // arrangement as the swapped Y branch.
                        double cxValue = (double)cxCanvas;
                        double cyValue = (double)cyCanvas;
                        double cyCanvasMax = (double)cy;
                        double cxCanvasMin = (double)cx;
                        polyline = _getPolyline(cyCanvasMax, cxCanvasMin, cxValue, cyValue, verticalAxisView._scaleModel._getReversed());
                    }
                }
                else
                {
                    double? cx = verticalAxisView._scaleModel._value(start);
                    double? cy = verticalAxisView._scaleModel._value(end);
                    double? cxCanvas = horizontalAxisView._scaleModel._value(horizontalAxisView._scaleModel._minimum);
                    double? cyCanvas = horizontalAxisView._scaleModel._value(horizontalAxisView._scaleModel._maximum);
                    if (cx != null && cy != null && cxCanvas != null && cyCanvas != null)
                    {
                        double cxValue = (double)cx;
                        double cyValue = (double)cy;
                        double cyCanvasMax = (double)cyCanvas;
                        double cxCanvasMin = (double)cxCanvas;
                        polyline = _getPolyline(cyCanvasMax, cxCanvasMin, cxValue, cyValue, verticalAxisView._scaleModel._getReversed());
                    }
                }
            }
            ___xs = polyline._xs;
            ___ys = polyline._ys;
        }
        /// <summary>
        /// All parameters are canvas values: radii measured from the centre, and angles in the
        /// units given to cos and sin. The angles must follow the vertical axis direction,
        /// ascending when it is not reversed and descending when it is (they are then swapped to
        /// ascending). The opposite order returns an empty polyline, while radii are accepted in
        /// either order.
        /// </summary>
        private IPolyline _getPolyline(double maxRadius, double minRadius, double startAngleCanvas, double endAngleCanvas, bool reversed)
        {
            var cartesianView = _overlayGroupView._getCartesianGroupView();
            if (reversed)
            {
                if (startAngleCanvas < endAngleCanvas)
                {
                    return new _Polyline(new List<double> { }, new List<double> { });
                }
                else
                {
                    double temp = startAngleCanvas;
                    startAngleCanvas = endAngleCanvas;
                    endAngleCanvas = temp;
                }
            }
            else
            {
                if (startAngleCanvas > endAngleCanvas)
                {
                    return new _Polyline(new List<double> { }, new List<double> { });
                }
            }
            if (maxRadius < minRadius)
            {
                double temp = maxRadius;
                maxRadius = minRadius;
                minRadius = temp;
            }
            var polyline = new _Polyline(new List<double> { }, new List<double> { });
            var verticalAxisView = cartesianView._verticalAxisView();
            var arr = new List<double> { };
            // Ticks are reversed along with a reversed axis so the scan meets them in the same
            // direction as the now-ascending angles.
            var ticks = verticalAxisView._scaleModel._ticks().slice();
            var radialAxisView = cartesianView._horizontalAxisView() as IRadialAxisView;
            double startAngle = radialAxisView._startAngle();
            double endAngle = startAngle + radialAxisView._sweep;
            // These are the bracketing indices. leftOuter is the last tick at or before the start
            // angle and leftInner the first tick after it. rightInner is the last tick before the
            // end angle and rightOuter the first at or after it.
            var leftOuterOutsideIndex = 0;
            double? leftInnerOutsideIndex = null;
            double? rightInnerOutsideIndex = null;
            double rightOuterOutsideIndex = ticks.Count - 1;
            if (reversed)
            {
                ticks.reverse();
            }
            // Ticks strictly between the two angles go into arr, and the loop stops at the first
            // tick at or past the end. If the first tick past the start is also past the end,
            // rightInner becomes leftInner - 1, the tick before the start. That index is -1 when
            // this happens at tick 0.
            for (var i = 0; i < ticks.Count; i++)
            {
                double tickValue = ticks.get(i);
                var tickValueCanvas = (double)verticalAxisView._scaleModel._value(tickValue);
                if (tickValueCanvas > startAngleCanvas)
                {
                    if (leftInnerOutsideIndex == null)
                    {
                        leftInnerOutsideIndex = i;
                    }
                    if (tickValueCanvas >= endAngleCanvas)
                    {
                        if (rightInnerOutsideIndex == null)
                        {
                            rightInnerOutsideIndex = i - 1;
                        }
                        rightOuterOutsideIndex = i;
                        break;
                    }
                    else
                    {
                        rightInnerOutsideIndex = i;
                        arr.push(tickValueCanvas);
                    }
                }
                else
                {
                    leftOuterOutsideIndex = i;
                }
            }
            // An empty polyline is returned when no tick lies after the start angle, or when the
            // whole band falls before the first tick.
            if ((leftInnerOutsideIndex == null || rightInnerOutsideIndex == null || (double)rightInnerOutsideIndex < 0))
            {
                return new _Polyline(new List<double> { }, new List<double> { });
            }
            double cx = cartesianView._cx();
            double cy = cartesianView._cy();
            // A negative inner radius is clamped to 0, and the outer radius is kept at least as
            // large.
            minRadius = minRadius > 0 ? minRadius : 0;
            maxRadius = TCaptain.max(maxRadius, minRadius);
            // The start edge is added only when the start angle is not before the radial axis's
            // start angle. Its points lie on the straight chord between the two ticks bracketing
            // it, at distance r·cos(step/2)/cos(offset from the chord's midpoint). With a step of
            // 60°, a start on the outer tick gives an offset of 30° and scale 1. A start at the
            // chord's midpoint gives offset 0 and scale cos 30° ≈ 0.866.
            if (startAngleCanvas >= startAngle)
            {
                double startValueLeftInner = ticks.get(leftOuterOutsideIndex);
                // With no tick before the start, the scale minimum serves as the outer bracket,
                // which keeps the step from being zero.
                if (leftInnerOutsideIndex == 0)
                {
                    startValueLeftInner = (double)verticalAxisView._scaleModel._minimum;
                }
                var startAngleValueLeftOuter = (double)verticalAxisView._scaleModel._value(startValueLeftInner);
                var startAngleValueLeftInner = (double)verticalAxisView._scaleModel._value(ticks.get((double)leftInnerOutsideIndex));
                double startStep = startAngleValueLeftInner - startAngleValueLeftOuter;
                double startScale = TCaptain.cos(startStep / 2) / TCaptain.cos(TCaptain.abs(startAngleValueLeftInner - startAngleCanvas - startStep / 2));
                double xtTikOne = TCaptain.cos(startAngleCanvas) * startScale * maxRadius + cx;
                double ytTikOne = TCaptain.sin(startAngleCanvas) * startScale * maxRadius + cy;
                double xzTikOne = TCaptain.cos(startAngleCanvas) * startScale * minRadius + cx;
                double yzTikOne = TCaptain.sin(startAngleCanvas) * startScale * minRadius + cy;
                // Outer points are appended and inner points prepended. The finished lists
                // therefore run along the inner edge from end to start, then along the outer edge
                // from start to end, forming one closed ring.
                polyline._xs.push(xtTikOne);
                polyline._ys.push(ytTikOne);
                polyline._xs.unshift(xzTikOne);
                polyline._ys.unshift(yzTikOne);
            }
            // Tick angles are polygon vertices, so their points sit at the full radii with no
            // chord scaling.
            for (var i = 0; i < arr.Count; i++)
            {
                double item = arr.get(i);
                var r1 = maxRadius;
                var x1 = TCaptain.cos(item) * r1 + cx;
                var y1 = TCaptain.sin(item) * r1 + cy;
                var r2 = minRadius;
                var x2 = TCaptain.cos(item) * r2 + cx;
                var y2 = TCaptain.sin(item) * r2 + cy;
                polyline._xs.push(x1);
                polyline._ys.push(y1);
                polyline._xs.unshift(x2);
                polyline._ys.unshift(y2);
            }
            // This mirrors the start edge. It is added only when the end angle lies within the
            // radial axis's start angle plus sweep. When the last inside tick is also the last
            // tick, the scale maximum serves as the outer bracket.
            if (endAngleCanvas <= endAngle)
            {
                double endValueRightInner = ticks.get(rightOuterOutsideIndex);
                if (rightInnerOutsideIndex == ticks.Count - 1)
                {
                    endValueRightInner = (double)verticalAxisView._scaleModel._maximum;
                }
                var endAngleValueRightOuter = (double)verticalAxisView._scaleModel._value(endValueRightInner);
                var endAngleValueRightInner = (double)verticalAxisView._scaleModel._value(ticks.get((double)rightInnerOutsideIndex));
                // Here the step runs from the inner tick to the outer one. The offset is measured
                // back from the outer tick, so an end angle exactly on a tick again gives scale 1.
                double endStep = endAngleValueRightOuter - endAngleValueRightInner;
                double endScale = TCaptain.cos(endStep / 2) / TCaptain.cos(TCaptain.abs(endAngleValueRightOuter - endAngleCanvas - endStep / 2));
                double xTik = TCaptain.cos(endAngleCanvas) * endScale * maxRadius + cx;
                double yTik = TCaptain.sin(endAngleCanvas) * endScale * maxRadius + cy;
                double xzTik = TCaptain.cos(endAngleCanvas) * endScale * minRadius + cx;
                double yzTik = TCaptain.sin(endAngleCanvas) * endScale * minRadius + cy;
                polyline._xs.push(xTik);
                polyline._ys.push(yTik);
                polyline._xs.unshift(xzTik);
                polyline._ys.unshift(yzTik);
            }
            return polyline;
        }
        /// <summary>
        /// Each style value is applied only when non-null, otherwise the render keeps its current
        /// setting. The drawing sits between beginTransform and restoreTransform. It uses whatever
        /// _layoutContent last stored in ___xs and ___ys, which may be empty lists.
        /// </summary>
        protected override void _drawView(IRender render, IRenderContext context)
        {
            render.beginTransform();
            var fillOpacity = _getFillOpacity();
            if (fillOpacity != null)
            {
                render.fillOpacity = fillOpacity;
            }
            var fillColor = _getFillColor();
            if (fillColor != null)
            {
                render.fill = fillColor;
            }
            var strokeOpacity = _getStrokeOpacity();
            if (strokeOpacity != null)
            {
                render.strokeOpacity = strokeOpacity;
            }
            var strokeColor = _getStrokeColor();
            if (strokeColor != null)
            {
                render.stroke = strokeColor;
            }
            var strokeWidth = _getStrokeWidth();
            if (strokeWidth != null)
            {
                render.strokeWidth = strokeWidth;
            }
            var strokeDash = _getStrokeDash();
            if (strokeDash != null)
            {
                render.strokeDasharray = strokeDash;
            }
            render.drawPolygon(___xs, ___ys);
            render.restoreTransform();
        }
        /// <summary>
        /// These hold the polygon vertex coordinates written by _layoutContent and read by
        /// _drawView. Both are empty when a band bound is NaN or when no polygon could be built.
        /// </summary>
        protected List<double> ___xs;
        protected List<double> ___ys;
    }
}
