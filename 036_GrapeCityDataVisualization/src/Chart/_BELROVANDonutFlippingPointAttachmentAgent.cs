/*
 * Works out where a donut data label attaches to a bar on a radial chart and which directions it
 * flips along. _filter accepts the plot only when its axis mode is XY with unswapped axes, or
 * NONE. pointAttachmentInfo passes the placement and position stored at construction to _create.
 * _create picks the bar's end or start angle and takes the point midway between the inner and
 * outer radius at that angle. It then builds the radial and tangent unit vectors, flips them when
 * the sine is positive, and packs them with the XY directions and an inversion flag.
 */
using System;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANDonutFlippingPointAttachmentAgent : _PointAttachmentAgent
    {
        readonly IBarRadialCartesianPointView _barPointView;

        protected IBarRadialCartesianPointView _pointView()
        {
            return _barPointView;
        }

        readonly Placement _placement;
        readonly AnnotationPosition _position;

        /// <summary>
        /// The result depends only on the plot configuration; obj is not read.
        /// </summary>
        public override bool _filter(IQueryInterface obj)
        {
            var plotView = _pointView()._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView();
            var axisMode = plotView._getDefinition()._plotConfigOption.axisMode;

            if (axisMode == AxisMode.XY)
            {
                return !plotView._isSwapedAxes();
            }
            if (axisMode == AxisMode.NONE)
            {
                return true;
            }

            return false;
        }

        public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj)
        {
            return this._create(_pointView(), _placement, _position);
        }

        public _BELROVANDonutFlippingPointAttachmentAgent(IBarRadialCartesianPointView pointView, Placement placement, AnnotationPosition position)
        {
            _barPointView = pointView;
            _placement = placement;
            _position = position;
        }

        private PointAttachInfo _create(IBarRadialCartesianPointView barRadialCartesianPointView, Placement placement, AnnotationPosition position)
        {
            IPoint p = new _Point(0, 0);
            var cgv = barRadialCartesianPointView._getCartesianSeriesView()._getCartesianGroupView();

            var sweep = barRadialCartesianPointView._getSweep();
            // BOTTOM_RIGHT counts as positive, while TOP_LEFT, TOP_RIGHT and MIDDLE use the bar's
            // own sign; any other placement counts as negative.
            var isPositive = placement == Placement.BOTTOM_RIGHT;
            if (placement == Placement.TOP_LEFT
                || placement == Placement.TOP_RIGHT
                || placement == Placement.MIDDLE)
            {
                isPositive = barRadialCartesianPointView._isPositive();
            }

            var ra = cgv._verticalAxisView() as IRadialAxisView;
            bool isAxisInverted = false;
            // If the axis is not reversed and the bar is positive, or the axis is reversed and the
            // bar is negative, the label goes at the end angle start+sweep; otherwise it goes at
            // the start angle and is marked inverted.
            if (System.Convert.ToBoolean(ra._scaleModel._getReversed() == false) == isPositive)
            {
                sweep = barRadialCartesianPointView._getStartAngle() + barRadialCartesianPointView._getSweep();
            }
            else
            {
                sweep = barRadialCartesianPointView._getStartAngle();
                isAxisInverted = true;
            }

            // The radius is midway across the ring: inner 40 and outer 100 give 70.
            p = barRadialCartesianPointView._getPointCoordOnDonutShape(sweep, (barRadialCartesianPointView._getInnerRadius()+ barRadialCartesianPointView._getRadius()) / 2);

            var sinAngle = TypeScript.Math.sin(sweep);

            // v1 points radially along the angle, and v2 is v1 rotated a quarter turn.
            var v1 = new Vector(TypeScript.Math.cos(sweep), TypeScript.Math.sin(sweep));
            var v2 = new Vector(TypeScript.Math.cos(sweep + TypeScript.Math.PI / 2), TypeScript.Math.sin(sweep + TypeScript.Math.PI / 2));

            // Both vectors flip and the flag toggles when the sine is positive; an INSIDE position
            // toggles the flag again.
            if (sinAngle > 0)
            {
                v1 = v1.reverse();
                v2 = v2.reverse();
                isAxisInverted = !isAxisInverted;
            }

            if (_position == AnnotationPosition.INSIDE)
            {
                isAxisInverted = !isAxisInverted;
            }

            var dp = AnnotationLib._getXYDirection(cgv, sweep);
            // Note the argument order: point, then tangent v2, then radial v1.
            return new _BELROVANDonutFlippingPointAttachInfo(p, v2, v1, dp.xDir, dp.yDir, isAxisInverted);
        }
    }
}
