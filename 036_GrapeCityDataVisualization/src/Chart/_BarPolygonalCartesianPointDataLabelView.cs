/*
 * Overrides the radius used for Auto label placement so it follows a polygonal grid, where
 * straight edges join neighbouring ticks, rather than a circle.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /**
     * @hidden
     */
    public class _BarPolygonalCartesianPointDataLabelView : _BarRadialCartesianPointDataLabelView
    {
        /**
         * @hidden
         */
        public _BarPolygonalCartesianPointDataLabelView(IBarRadialCartesianPointView pointView, IDataLabelContent content, IPlotConfigTextOption option) : base(pointView, content, option)
        {
        }
        /**
         * @hidden
         */
        protected override double? _calculateRadius(IRadialAxisView axisY, double sweep)
        {
            double rightIndex, leftIndex, rightValue, leftValue, delta;
            double? radius;

            // A null axis, or an angle outside the axis span from its start angle to start angle
            // plus sweep, gives null and no radius.
            if (axisY == null)
            {
                return null;
            }
            var startAngle = axisY._startAngle();
            var endAngle = startAngle + axisY._sweep;
            if (sweep < startAngle || sweep > endAngle)
            {
                return null;
            }
            var ticks = axisY._scaleModel._ticks();
            rightIndex = ticks.Count - 1;
            leftIndex = 0;

            // Finds the first tick whose scaled value is past sweep (rightIndex) and the tick
            // before it (leftIndex); if no tick passes sweep, both end on the last tick.
            for (var index = 0; index < ticks.Count; index++)
            {
                var tick = ticks.get(index);

                radius = axisY._scaleModel._value(tick);

                rightIndex = index;

                if (radius.Value > sweep)
                {
                    break;
                }

                leftIndex = index;

            }
            radius = axisY._scaleModel._value(ticks.get(leftIndex));
            leftValue = radius.Value;
            radius = axisY._scaleModel._value(ticks.get(rightIndex));
            rightValue = radius.Value;
            delta = leftValue - rightValue;
            // This is the distance from the centre to the straight edge between the two tick
            // spokes, measured along sweep; the midpoint angle is leftValue - delta / 2. Example:
            // ticks at 0 and PI/2 with sweep PI/4 give delta = -PI/2, so cos(PI/4) / cos(0) =
            // 0.707 times the axis radius, the middle of that edge.
            return (Math.cos(delta / 2) / Math.cos(Math.abs(leftValue - sweep - delta / 2)) * axisY._radius);
        }
    }
}
