/*
 * Horizontal Cartesian category value view whose Line tracker is a vertical line at the x position
 * given by the scale value, spanning the region's full height.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;

    public class _HorizontalCartesianCategoryValueView : _CartesianCategoryValueView
    {
        public override Orientation _orientation => Orientation.Horizontal;

        public _HorizontalCartesianCategoryValueView(DataValueType dimension, IAxisView axisView, List<IPointView> pointViews, _RectangleShape region, double scaleValue)
            : base(dimension, axisView, pointViews, region, scaleValue)
        {
        }

        protected override ITracker _getTrackerWithOption(ITrackerOption option)
        {
            var shape = _region as _RectangleShape;
            var leftTop = new _Rectangle(shape.leftTop.x, shape.leftTop.y, shape.size.width, shape.size.height);
            // With a scale value of 40 both endpoints have x 40, one at the region rectangle's top
            // and one at its bottom; other types go to the base Area handling.
            if (option.type == TrackerType.Line)
            {
                var leftTop1 = new _Point(_scaleValue, leftTop.top);
                var rightBottom1 = new _Point(_scaleValue, leftTop.bottom);
                return new _CartesianTrackLine(option, leftTop1, rightBottom1, leftTop);
            }
            return base._getTrackerWithOption(option);
        }
    }
}
