/*
 * Computes and draws a cartesian reference band as a filled rectangle. Layout converts the band's
 * start and end from data units to pixels on one axis view, takes the other axis view's full scale
 * value range as the band's extent, and stores the four corners in ___xs and ___ys. Drawing
 * applies whichever fill and stroke settings are non-null and renders those stored corners as a
 * polygon. _layoutContent has to run before _drawView, because drawing reads only the lists that
 * layout leaves behind.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianAreaReferenceBandOverlayItemView :
    _BaseReferenceBandCartesianOverlayItemView
    {
        /// <summary>
        /// Pixel x coordinates of the band's corners, set by _layoutContent; left empty when start
        /// or end is NaN or when any axis conversion returns null.
        /// </summary>
        protected List<double> ___xs;

        /// <summary>
        /// Pixel y coordinates, paired index by index with ___xs.
        /// </summary>
        protected List<double> ___ys;

        public _CartesianAreaReferenceBandOverlayItemView(
          IReferenceBandCartesianOverlayView overlayView,
          ICartesianOverlayGroupView overlayGroupView) :
        base(
          overlayView,
          overlayGroupView)
        {
        }

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            // start and end are in data units; NaN in either means no band, and the method clears
            // ___xs and ___ys before returning, so no earlier layout's points are kept.
            double start = _cartesianReferenceBandOverlayView()._start();
            double end = _cartesianReferenceBandOverlayView()._end();

            if (double.IsNaN(start) || double.IsNaN(end))
            {
                ___xs = new List<double>();
                ___ys = new List<double>();
                return;
            }

            // Corners are gathered in this polyline and copied to the fields only at the end, so a
            // failed conversion leaves empty lists rather than partial ones.
            var pl = new _Polyline(new List<double>(), new List<double>());

            var groupView = _overlayGroupView._getCartesianGroupView();

            var option = _cartesianReferenceBandOverlayView()._referenceBandOverlayDefinition()._option;

            var xaxis = groupView._horizontalAxisView();
            var yaxis = groupView._verticalAxisView();

            // option.axis together with _isSwapedAxes picks which axis view converts start and
            // end; the other axis view supplies the band's full extent, giving four cases.
            if (option.axis == global::GrapeCity.DataVisualization.Options.AxisType.Y)
            {
                if (_isSwapedAxes())
                {
                    // The vertical axis view converts start and end, so the band is a horizontal
                    // strip.
                    double? ys = yaxis._scaleModel._value(start);
                    double? ye = yaxis._scaleModel._value(end);

                    // The strip spans the whole horizontal axis: the min and max of its scale's
                    // value range become the left and right pixel edges.
                    var valueRange = xaxis._scaleModel._scale._valueRange();

                    var x0 = xaxis._scaleModel._value(valueRange._min);
                    var x1 = xaxis._scaleModel._value(valueRange._max);

                    // A null from any of the four conversions drops the band; either all four
                    // corners are pushed or none.
                    if (ys != null && ye != null && x0 != null && x1 != null)
                    {
                        // Corners are pushed in outline order so the polygon does not cross
                        // itself, e.g. ys 200, ye 120, x0 0, x1 400 give (0,200), (400,200),
                        // (400,120), (0,120).
                        pl._xs.push(x0.Value);
                        pl._ys.push(ys.Value);

                        pl._xs.push(x1.Value);
                        pl._ys.push(ys.Value);

                        pl._xs.push(x1.Value);
                        pl._ys.push(ye.Value);

                        pl._xs.push(x0.Value);
                        pl._ys.push(ye.Value);
                    }
                }
                else
                {
                    // The horizontal axis view converts start and end here, so ys and ye hold x
                    // pixels and the band is a vertical strip across the vertical axis's full
                    // range.
                    double? ys = xaxis._scaleModel._value(start);
                    double? ye = xaxis._scaleModel._value(end);

                    var valueRange = yaxis._scaleModel._scale._valueRange();

                    var y0 = yaxis._scaleModel._value(valueRange._min);
                    var y1 = yaxis._scaleModel._value(valueRange._max);

                    if (ys != null && ye != null && y0 != null && y1 != null)
                    {
                        pl._xs.push(ys.Value);
                        pl._ys.push(y0.Value);

                        pl._xs.push(ys.Value);
                        pl._ys.push(y1.Value);

                        pl._xs.push(ye.Value);
                        pl._ys.push(y1.Value);

                        pl._xs.push(ye.Value);
                        pl._ys.push(y0.Value);
                    }
                }
            }
            else
            {
                if (_isSwapedAxes())
                {
                    // The horizontal axis converts start and end into x0 and x1, and the vertical
                    // axis's value range gives y0 and y1, making a vertical strip.
                    var x0 = xaxis._scaleModel._value(start);
                    var x1 = xaxis._scaleModel._value(end);

                    var valueRange = yaxis._scaleModel._scale._valueRange();

                    var y0 = yaxis._scaleModel._value(valueRange._min);
                    var y1 = yaxis._scaleModel._value(valueRange._max);

                    if (x0 != null && x1 != null && y0 != null && y1 != null)
                    {
                        pl._xs.push(x0.Value);
                        pl._ys.push(y0.Value);

                        pl._xs.push(x0.Value);
                        pl._ys.push(y1.Value);

                        pl._xs.push(x1.Value);
                        pl._ys.push(y1.Value);

                        pl._xs.push(x1.Value);
                        pl._ys.push(y0.Value);
                    }
                }
                else
                {
                    // The vertical axis converts start and end into y0 and y1, while the
                    // horizontal axis's full range gives x0 and x1, making a horizontal strip.
                    var y0 = yaxis._scaleModel._value(start);
                    var y1 = yaxis._scaleModel._value(end);

                    var valueRange = xaxis._scaleModel._scale._valueRange();
                    var x0 = xaxis._scaleModel._value(valueRange._min);
                    var x1 = xaxis._scaleModel._value(valueRange._max);

                    if (x0 != null && x1 != null && y0 != null && y1 != null)
                    {
                        pl._xs.push(x0.Value);
                        pl._ys.push(y0.Value);

                        pl._xs.push(x1.Value);
                        pl._ys.push(y0.Value);

                        pl._xs.push(x1.Value);
                        pl._ys.push(y1.Value);

                        pl._xs.push(x0.Value);
                        pl._ys.push(y1.Value);
                    }
                }
            }

            // The fields are replaced rather than appended to, so each layout starts fresh.
            ___xs = pl._xs;
            ___ys = pl._ys;
        }

        /// <summary>
        /// Draws the corners from the last _layoutContent; when layout produced empty lists, those
        /// empty lists are still passed to drawPolygon.
        /// </summary>
        protected override void _drawView(IRender render, IRenderContext context)
        {
            render.beginTransform();

            double? fillOpacity = _getFillOpacity();

            var fillColor = _getFillColor();

            double? strokeOpacity = _getStrokeOpacity();

            var strokeColor = _getStrokeColor();

            double? strokeWidth = _getStrokeWidth();

            string strokeDash = _getStrokeDash();

            // Each style value is applied only when non-null; a null leaves the render's current
            // setting in place.
            if (fillOpacity != null)
            {
                render.fillOpacity = fillOpacity;
            }
            if (fillColor != null)
            {
                render.fill = fillColor;
            }
            if (strokeOpacity != null)
            {
                render.strokeOpacity = strokeOpacity;
            }
            if (strokeColor != null)
            {
                render.stroke = strokeColor;
            }
            if (strokeWidth != null)
            {
                render.strokeWidth = strokeWidth;
            }
            if (strokeDash != null)
            {
                render.strokeDasharray = strokeDash;
            }

            render.drawPolygon(___xs, ___ys, null, null);

            render.restoreTransform();
        }
    }
}
