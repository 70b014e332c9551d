/*
 * Draws a circular reference line on a radial chart as a closed polygon whose vertices lie on the
 * angular axis ticks. _layoutContent turns the reference value into a radius with the horizontal
 * axis scale and keeps it for _getRadius. It then passes that radius, with the vertical axis used
 * as a radial axis view, to __circle. __circle returns parallel x and y lists that _layoutContent
 * pairs into the points of the polyline shape.
 */
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CircleReferenceLinePolygonalCartesianOverlayItemView : _BaseReferenceLineCartesianOverlayItemView, ICircleReferenceLineCartesianOverlayItemView
    {
        /// <summary>
        /// Radius from the last layout pass; it is 0 until _layoutContent has run.
        /// </summary>
        private double __radius;

        #region Constructor

        public _CircleReferenceLinePolygonalCartesianOverlayItemView(IReferenceLineCartesianOverlayView overlayView,
            ICartesianOverlayGroupView overlayGroupView,
            _CartesianOverlayDataSlice slice)
            : base(overlayView, overlayGroupView, slice)
        {

        }

        #endregion

        #region Public Method

        public double _getRadius()
        {
            return this.__radius;
        }

        #endregion

        #region Private methods

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            var cartesianGroupView = _overlayGroupView._getCartesianGroupView();
            var xaxis = cartesianGroupView._horizontalAxisView();
            var yaxis = cartesianGroupView._verticalAxisView();
            var value = _value();
            this.__radius = (double)xaxis._scaleModel._value(value);

            var polyline = this.__circle(yaxis as IRadialAxisView, this.__radius);

            // An out-of-range radius gives empty but non-null lists, so the shape is still
            // replaced, just with no points.
            if (polyline._xs != null && polyline._ys != null)
            {
                var points = polyline._xs.map((xx, i) => (IPoint)new _Point(xx, polyline._ys[i]));
                this.___shape = new _PolylineShape(points, this.getStrokeWidth());
            }
        }
        private IPolyline __circle(IRadialAxisView axis, double radius)
        {
            if (radius < 0 || radius > axis._radius)
            {
                return new _Polyline(new List<double>(), new List<double>());
            }
            // Each tick on the angular axis becomes one vertex. With N ticks the ring has N
            // vertices. The ring is closed back to the first vertex here.
            var levels = axis._scaleModel._ticks();

            var coordinatesX = new List<double>();
            var coordinatesY = new List<double>();

            for (var i = 0; i < levels.Count; i++)
            {
                var level = levels[i];

                // If the ticks map to angles 0, π/2, π and 3π/2 and the radius is 10, the vertices
                // are (cx+10, cy), (cx, cy+10), (cx−10, cy) and (cx, cy−10), which form a diamond.
                var ang = (double)axis._scaleModel._value(level);

                coordinatesY.push((Math.sin(ang) * radius) + axis._cy);
                coordinatesX.push((Math.cos(ang) * radius) + axis._cx);
            }

            // With no ticks the lists stay empty and there is no first vertex to repeat.
            if (coordinatesX.Count > 0)
            {
                coordinatesX.push(coordinatesX[0]);
                coordinatesY.push(coordinatesY[0]);
            }

            return new _Polyline(coordinatesX, coordinatesY);
        }
        #endregion

    }

}
