/*
 * Radial category value view for donut regions that builds Area and Line trackers from its current
 * donut shape and returns null for every other tracker type.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HorizontalRadialCategoryValueView : _RadialCategoryValueView
    {
        public _HorizontalRadialCategoryValueView(
            DataValueType dimension,
            IAxisView axisView,
            List<IPointView> pointViews,
            _DonutShape region,
            double scaleValue) : base(dimension, axisView, pointViews, region, scaleValue)
        {
        }

        protected override ITracker _getTrackerWithOption(ITrackerOption option)
        {
            var shape = _region as _DonutShape;
            if (option.type == TrackerType.Area)
            {
                // The area tracker receives a clone of the region along with the region itself.
                var temp = shape.clone() as _DonutShape;
                return new _RadialTrackArea(option, temp, shape);
            }

            if (option.type == TrackerType.Line)
            {
                // The scale value is used directly as the line's angle, passed with the donut's
                // center, start angle and sweep angle.
                var angle = _scaleValue;
                return new _RadialTrackLine(option, shape.center.x, shape.center.y, angle, shape.startAngle,
                    shape.sweepAngle, shape);
            }
            return null;
        }
    }
}
