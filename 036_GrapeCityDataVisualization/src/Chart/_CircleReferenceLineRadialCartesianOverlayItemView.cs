/*
 * Draws a circular reference line on a radial chart as an arc sampled into many short straight
 * segments. _layoutContent takes the radius from the horizontal axis scale. It takes the start
 * angle and sweep from the vertical axis scale at its minimum and maximum, then hands them with
 * the group centre to _createPolylineShape. A zero sweep leaves the shape as it was. _getRadius
 * reports the radius stored by the last layout.
 */
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CircleReferenceLineRadialCartesianOverlayItemView : _BaseReferenceLineCartesianOverlayItemView, ICircleReferenceLineCartesianOverlayItemView
        {
        private double __radius;
        private double __startAngle;
        private double __sweepAngle;

        #region Constructor

        public _CircleReferenceLineRadialCartesianOverlayItemView(IReferenceLineCartesianOverlayView overlayView,
            ICartesianOverlayGroupView overlayGroupView,
            _CartesianOverlayDataSlice slice)
            : base(overlayView, overlayGroupView, slice)
        {

        }

        #endregion


        #region Private Methods

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            var cartesianGroupView = _overlayGroupView._getCartesianGroupView();
            var xaxis = cartesianGroupView._horizontalAxisView();
            var yaxis = cartesianGroupView._verticalAxisView();
            var value = _value();

            this.__radius = (double)xaxis._scaleModel._value(value);
            this.__startAngle = (double)yaxis._scaleModel._value(yaxis._scaleModel._minimum);
            // Sweep is the angular span from the axis minimum to its maximum; for example, a
            // minimum at 0 and a maximum at 2π give a full turn.
            this.__sweepAngle = (double)yaxis._scaleModel._value(yaxis._scaleModel._maximum) - this.__startAngle;

            if (this.__sweepAngle != 0)
            {
                ___shape = _createPolylineShape(cartesianGroupView._cx(),
                    cartesianGroupView._cy(),
                    this.__radius,
                    this.__startAngle,
                    this.__sweepAngle,
                    this.getStrokeWidth());
            }
        }


      public IPolylineShape _createPolylineShape(double cx, double cy, double radius, double startAngle,
            double sweepAngle, double? strokeWidth, double density = 600d)
        {
            var points = new List<IPoint>();
            var angle = startAngle;
            // density is the number of equal steps, so a sweep of 2π with the default 600 steps by
            // 2π/600, about 0.6°.
            var eachSector = sweepAngle / density;
            while (true)
            {
                // This clamp only fires on a first pass whose sweep is not positive; with a
                // positive sweep, the check at the bottom exits before the angle can reach the end
                // here.
                if (angle - startAngle >= sweepAngle)
                {
                    angle = startAngle + sweepAngle;
                }

                points.push(
                    new _Point(
                        cx + Math.cos(angle) * radius,
                        cy + Math.sin(angle) * radius
                    )
                );

                angle += eachSector;

                // Sampling stops once the next angle reaches the end. With a positive sweep,
                // points are therefore taken at start + k·step while that angle stays below the
                // end, about 600 points at the default density.
                if (angle - startAngle >= sweepAngle)
                {
                    break;
                }
            }

            return new _PolylineShape(points, strokeWidth);

        }
        #endregion
        
          public double _getRadius()
        {
            return this.__radius;
        }
}
}
