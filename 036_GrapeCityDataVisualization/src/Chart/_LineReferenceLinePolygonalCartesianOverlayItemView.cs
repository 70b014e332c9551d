/*
 * Draws a radial reference line on a polygonal radial chart. It is a straight segment at the
 * reference value's angle, running from the inner ring to the outer edge, where the outer edge is
 * the straight side between two tick vertices rather than a circle. _layoutContent maps the value
 * to an angle with the vertical axis scale and hands it to _createPolyline. That method returns
 * two points, or none for a null or out-of-span angle.
 */
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LineReferenceLinePolygonalCartesianOverlayItemView : _BaseReferenceLineCartesianOverlayItemView
    {
        #region Constructor

        public _LineReferenceLinePolygonalCartesianOverlayItemView(IReferenceLineCartesianOverlayView overlayView,
            ICartesianOverlayGroupView overlayGroupView,
            _CartesianOverlayDataSlice slice)
            : base(overlayView, overlayGroupView, slice) { }

        #endregion
        
        #region Private Methods
        protected override void _layoutContent(IRender render, IRenderContext context)
        {
    
            var cartesianGroupView = _overlayGroupView._getCartesianGroupView();
            var yaxis = cartesianGroupView._verticalAxisView();
            var value = _value();
            this.___xs = new List<double>();
            var y = yaxis._scaleModel._value(value);
            this.___ys = new List<double>();
            if (y != null)
            {
                var polyline = this._createPolyline((Double)y, yaxis as IRadialAxisView, yaxis._scaleModel._getReversed());
                this.___xs = polyline._xs;
                this.___ys = polyline._ys;
            }
            var points = this.___xs.map((xx, i) => (IPoint)new _Point(xx, this.___ys[i]));
            this.___shape = new _PolylineShape(points, this.getStrokeWidth());
        }

        #endregion



        #region Private Methods
        private IPolyline _createPolyline(double alpha, IRadialAxisView radialAxisView, bool counterclockwise)
        {
            double startAngle = radialAxisView._startAngle();
            double endAngle = startAngle + radialAxisView._sweep;
             
            if (alpha < startAngle ||alpha > endAngle) {
          
            return new _Polyline(new List<double>(), new List<double>());

            }

            var levels = ArrayExtension.slice(radialAxisView._scaleModel._ticks());

            double lowerIndex = 0;
            double upperIndex = levels.Count - 1;

            // When the scale is reversed, the tick order is reversed before the search for the
            // bracketing pair.
            if (counterclockwise)
            {
                levels.reverse();
            }

            // Finds the ticks that bracket alpha. lowerIndex ends on the last tick not past alpha
            // and upperIndex on the first tick beyond it. If no tick is beyond alpha, both end on
            // the last tick; if the first tick is already beyond it, both stay 0.
            for (var i = 0; i < levels.Count; i++)
            {
                var cr =
                    radialAxisView._scaleModel._value(ArrayExtension.@get(levels, i));
                if (cr > alpha)
                {
                    upperIndex = i;
                    break;
                }

                lowerIndex = i;
            }

            var radius = radialAxisView._radius;

            var innerRadius = radialAxisView._innerRadius * radius;

            var cos1 =
                radialAxisView._scaleModel._value(
                    ArrayExtension.@get(levels, lowerIndex));

            var a1 =
                radialAxisView._scaleModel._value(
                    ArrayExtension.@get(levels, upperIndex));

            var r1r = (double)cos1;
            var arr = (double)a1;

            var repInterval = arr - r1r;

            // f scales a radius so that the point lands on the chord between the two tick
            // vertices. That chord lies cos(interval/2)·r from the centre, and alpha's offset from
            // the chord's mid-angle stretches this by 1/cos. With ticks at 0 and π/2, alpha = π/4
            // gives f = cos(π/4)/cos(0) ≈ 0.707, the chord midpoint, while alpha = 0 gives 1, the
            // tick vertex.
            var f = Math.cos(repInterval / 2) /
             Math.cos(Math.abs(arr - alpha - repInterval / 2));

            var xs = new List<double>();
            var ys = new List<double>();

            xs.push(
                (Math.cos(alpha) * f * innerRadius + radialAxisView._cx));
            ys.push(
                (Math.sin(alpha) * f * innerRadius + radialAxisView._cy));

            xs.push(
                (Math.cos(alpha) * f * radius + radialAxisView._cx));
            ys.push(
                (Math.sin(alpha) * f * radius + radialAxisView._cy));

            return new _Polyline(xs, ys);
        }



        #endregion

    }
}
