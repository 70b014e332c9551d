/*
 * Radial category value view for donut regions whose Line tracker is a straight segment at the
 * scale value's angle, from the inner radius to the outer radius; Area gets a region clone, other
 * types get null.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _VerticalRadialCategoryValueView : _RadialCategoryValueView
    {
        public _VerticalRadialCategoryValueView(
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
                var temp = _region.clone() as _DonutShape;
                return new _RadialTrackArea(option, temp, shape);
            }

            if (option.type == TrackerType.Line)
            {
                var leftTop = _getInnerPoint(shape.innerRadius);
                var bottom = _getInnerPoint(shape.radius);
                return new _TrackStraightLine(option, leftTop, bottom, shape);
            }

            return null;
        }

        private IPoint _getInnerPoint(double distance)
        {
            var shape = _region as _DonutShape;
            // Subtracting 270 degrees turns sin and cos into cos and sin of the scale value, so
            // the point is center plus distance times (cos, sin): scale value 0, distance 10,
            // center (50, 50) gives (60, 50).
            var radians = _scaleValue - Math.PI * 270 / 180;
            var x = shape.center.x + Math.sin(radians) * distance;
            var y = shape.center.y - Math.cos(radians) * distance;
            return new _Point(x, y);
        }
    }
}
