/*
 * Draws a radial reference line on a circular radial chart. It is a straight segment at the angle
 * that the vertical axis scale gives the reference value, running between the radii that the
 * horizontal axis scale gives its minimum and maximum, around the group's centre. If any of the
 * three mapped values is null, the coordinate lists stay empty and the shape has no points.
 */
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LineReferenceLineRadialCartesianOverlayItemView : _BaseReferenceLineCartesianOverlayItemView
    {
        #region Constructor

        public _LineReferenceLineRadialCartesianOverlayItemView(IReferenceLineCartesianOverlayView overlayView,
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
  

            var cx = cartesianGroupView._cx();
            var cy = cartesianGroupView._cy();

            this.___xs = new List<double>();
            var lower = xaxis._scaleModel._value(xaxis._scaleModel._minimum);
            var upper = xaxis._scaleModel._value(xaxis._scaleModel._maximum);
            var angle = yaxis._scaleModel._value(value);
            this.___ys = new List<double>();
            if (upper != null &&
                lower != null &&
                angle != null)
            {
                // Index 0 holds the point at the maximum's radius and index 1 the point at the
                // minimum's radius. For example, angle 0, radii 20 and 100 and centre (200, 150)
                // give (300, 150) and then (220, 150).
                _Utility._assignValueToArray(this.___xs, 0,
                      Math.cos(angle) *
                      (double)upper + cx, 2);
                _Utility._assignValueToArray(this.___ys, 0,
                   Math.sin(angle) *
                   (double)upper + cy, 2);

                _Utility._assignValueToArray(this.___xs, 1,
                    Math.cos(angle) *
                    (double)lower + cx, 2);
                _Utility._assignValueToArray(this.___ys, 1,
                   Math.sin(angle) *
                   (double)lower + cy, 2);
            }
            // Pairs xs and ys by index into the points of a new shape, replacing the earlier one.
            var points = this.___xs.map((xx, i) => (IPoint)new _Point(xx, this.___ys[i]));
            this.___shape = new _PolylineShape(points, this.getStrokeWidth());
        }

        #endregion
    }
}
