/*
 * Draws a reference band as a ring sector on a polar plot. _layoutContent maps the band's start
 * and end, and the other axis's minimum and maximum, through the axis scale models into a start
 * angle, an end angle and two radii, and stores them in private fields. _drawView applies the
 * style and draws a donut around the plot center from those fields, so layout must run before
 * drawing. While the fields are still zero, the sweep is zero and nothing is drawn.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianRadialAreaReferenceBandOverlayItemView:_BaseReferenceBandCartesianOverlayItemView
    {
		public _CartesianRadialAreaReferenceBandOverlayItemView(IReferenceBandCartesianOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView):base(overlayView, overlayGroupView)
		{
		}
		protected override void _layoutContent(IRender render, IRenderContext context)
        {
            var start = this._cartesianReferenceBandOverlayView()._start();
            var end = this._cartesianReferenceBandOverlayView()._end();
            // A NaN bound leaves the stored fields as they were, so the band is not laid out
            // again.
            if (double.IsNaN(start) || double.IsNaN(end))
                return;

            var startV = 0.0;
            var sweepA = 0.0;

            var innerR = 0.0;
            var outerR = 0.0;

            var groupView = _overlayGroupView._getCartesianGroupView();
            var option = _cartesianReferenceBandOverlayView()._referenceBandOverlayDefinition()._option;
            var horAxisView = groupView._horizontalAxisView();
            var vertAxisView = groupView._verticalAxisView();

            // For an x-axis band, the band values set either the angles or the radii, depending on
            // whether the axes are swapped.
            if (option.axis == AxisType.x)
            {
               if(_isSwapedAxes())
                {
                    double? s1 = vertAxisView._scaleModel._value(start);
                    double? e1 = vertAxisView._scaleModel._value(end);
                    double? s2 = horAxisView._scaleModel._value(horAxisView._scaleModel._minimum);
                    double? e2 = horAxisView._scaleModel._value(horAxisView._scaleModel._maximum);

                    // If any mapped value is null, all four values stay zero, which gives a zero
                    // sweep and so no drawing.
                    if(s1 != null && e1 != null && s2!= null && e2!=null)
                    {
                        startV = (double)s1;
                        sweepA = (double)e1;
                        innerR = (double)e2;
                        outerR = (double)s2;
                    }
                }               
                else
                {
                    double? s1 = horAxisView._scaleModel._value(start);
                    double? e1 = horAxisView._scaleModel._value(end);
                    double? s2 = vertAxisView._scaleModel._value(vertAxisView._scaleModel._minimum);
                    double? e2 = vertAxisView._scaleModel._value(vertAxisView._scaleModel._maximum);

                    if (s1 != null && e1 != null && s2 != null && e2 != null)
                    {
                        outerR = (double)e1;
                        innerR = (double)s1;
                        // Here the angular span comes from the vertical axis's full range, and the
                        // band sets the radii.
                        startV = (double)s2;
                        sweepA = (double)e2;
                    }
                }
            }
            else
            {
                // With swapped axes a y-axis band covers a full circle (0 to _PI2), and only its
                // radii come from the band.
                if(_isSwapedAxes())
                {
                    double? s1 = horAxisView._scaleModel._value(start);
                    double? e1 = horAxisView._scaleModel._value(end);

                    if (s1 != null && e1 != null)
                    {
                        startV = 0;
                        sweepA = _Utility._PI2;
                        innerR = (double)e1;
                        outerR = (double)s1;
                    }
                }
                else
                {
                    double? s1 = vertAxisView._scaleModel._value(start);
                    double? e1 = vertAxisView._scaleModel._value(end);
                    double? s2 = horAxisView._scaleModel._value(horAxisView._scaleModel._minimum);
                    double? e2 = horAxisView._scaleModel._value(horAxisView._scaleModel._maximum);

                    // The band sets the angles on the vertical axis, and the radii span the
                    // horizontal axis from its minimum to its maximum.
                    if (s1 != null && e1 != null && s2 != null && e2 != null)
                    {
                        outerR = (double)e2;
                        innerR = (double)s2;
                        startV = (double)s1;
                        sweepA = (double)e1;
                    }
                }             
            }

            this.startV = startV;
            this.sweapA = sweepA;
            this.innerR = innerR;
            this.outerR = outerR;
        }

        /// <summary>
        /// These hold layout results between _layoutContent and _drawView; sweapA holds the end
        /// angle, not a sweep.
        /// </summary>
        private double startV;
        private double sweapA;
        private double innerR;
        private double outerR;

        protected override void _drawView(IRender render, IRenderContext context)
        {
            // Style changes are made inside this transform and undone by restoreTransform at the
            // end.
            render.beginTransform();

            if (this._getFillOpacity() is double opacity) //for applying style
                render.fillOpacity = opacity;

            if (this._getFillColor() is IColor color)
                render.fill = color;

            if (this._getStrokeOpacity() is double strokeOpacity)
                render.strokeOpacity = strokeOpacity;

            if (this._getStrokeColor() is IColor strokeColor)
                render.stroke = strokeColor;

            if (this._getStrokeWidth() is double width)
                render.strokeWidth = width;

            if (this._getStrokeDash() is string strokeDash)
                render.strokeDasharray = strokeDash;

            var plotView = this._cartesianReferenceBandOverlayView()._getCartesianPlotView();
            var centerX = plotView._getCenter().x;
            var centerY = plotView._getCenter().y;
            // The sweep is the end angle minus the start angle; for example, startV 1.5 and sweapA
            // 0.5 give -1.0, which is negated to 1.0.
            var sweepA = this.sweapA - this.startV;

            if (sweepA < 0.0)
                sweepA = -sweepA;

            if (sweepA != 0.0)
            {
                // The larger radius is always passed as the outer radius, whatever order the scale
                // produced.
                if (this.innerR < this.outerR)
                    render.drawDonut(centerX, centerY, this.outerR, this.innerR, this.startV, sweepA, null, null);
                else
                    render.drawDonut(centerX, centerY, this.innerR, this.outerR, this.startV, sweepA, null, null);
            }
            
            render.restoreTransform();
        }
	}
}
