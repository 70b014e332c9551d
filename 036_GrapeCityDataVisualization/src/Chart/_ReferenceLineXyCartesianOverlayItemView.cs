/*
 * Draws a straight reference line on a rectangular plot, either vertical at the reference value or
 * horizontal, spanning the full range of the other axis. _layoutContent uses _exclusiveOr to
 * choose the orientation from whether the axes are swapped and whether the option names the X
 * axis. It maps the value with the matching axis scale and takes the span from the other axis
 * scale at its minimum and maximum. A null mapped value leaves the lists empty, so the shape has
 * no points.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    public class _ReferenceLineXyCartesianOverlayItemView : _BaseReferenceLineCartesianOverlayItemView
    {
        public _ReferenceLineXyCartesianOverlayItemView(IReferenceLineCartesianOverlayView overlayView,
            ICartesianOverlayGroupView overlayGroupView,
            _CartesianOverlayDataSlice slice)
           : base(overlayView, overlayGroupView, slice)
        {

        }

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            var cartesianGroupView = _overlayGroupView._getCartesianGroupView();
            var option = _cartesianReferenceLineOverlayView()._referenceLineOverlayDefinition()._option;
            var xaxis = cartesianGroupView._horizontalAxisView();
            var yaxis = cartesianGroupView._verticalAxisView();
            var value = _value();
            this.___xs = new List<double>();            
            this.___ys = new List<double>();

            // Unswapped axes with axis X give true, which draws a vertical line at x. Swapped axes
            // with axis X give false, so the value goes through the vertical axis scale and the
            // line is horizontal. Any axis other than X reverses both outcomes.
            if (_exclusiveOr(_isSwapedAxes(), option.axis == global::GrapeCity.DataVisualization.Options.AxisType.X))
            {
                var x = xaxis._scaleModel._value(value);
                var yUpper = yaxis._scaleModel._value(yaxis._scaleModel._maximum);
                var yLower = yaxis._scaleModel._value(yaxis._scaleModel._minimum);
                if (yUpper != null &&
                    yLower != null &&
                    x != null)
                {
                    // Both points share the same x and run from the y of the axis maximum to the y
                    // of the minimum.
                    _Utility._assignValueToArray(this.___ys, 0, (double)yUpper, 2);
                    _Utility._assignValueToArray(this.___ys, 1, (double)yLower, 2);
                    _Utility._assignValueToArray(this.___xs, 1, (double)x, 2);
                    _Utility._assignValueToArray(this.___xs, 0, (double)x, 2);
                }
            }
            else
            {
                var xUpper = xaxis._scaleModel._value(xaxis._scaleModel._maximum);
                var xLower = xaxis._scaleModel._value(xaxis._scaleModel._minimum);
                var y = yaxis._scaleModel._value(value);
                if (xUpper != null &&
                    xLower != null &&
                    y != null)
                {
                    // Both points share the same y and run from the x of the axis maximum to the x
                    // of the minimum.
                    _Utility._assignValueToArray(this.___xs, 0, (double)xUpper, 2);
                    _Utility._assignValueToArray(this.___xs, 1, (double)xLower, 2);
                    _Utility._assignValueToArray(this.___ys, 0, (double)y, 2);
                    _Utility._assignValueToArray(this.___ys, 1, (double)y, 2);
                }
            }

            var points = this.___xs.map((xx, i) => (IPoint)new _Point(xx, this.___ys[i]));
            this.___shape = new _PolylineShape(points, this.getStrokeWidth());
           
        }
        /// <summary>
        /// Returns true exactly when the two flags differ, the same result as first != second.
        /// </summary>
        private bool _exclusiveOr(bool first, bool second)
        {
            if (first == second)
            {
                return false;
            }

            if (first == true)
            {
               return true;
            }

            if (second == true)
            {
                return true;
            }

            return false;

        }
    }
}
