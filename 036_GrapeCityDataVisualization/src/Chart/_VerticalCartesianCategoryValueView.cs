/*
 * Vertical Cartesian category value view whose Line tracker is a horizontal line at the y position
 * given by the scale value, spanning the region's full width.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;

    public class _VerticalCartesianCategoryValueView : _CartesianCategoryValueView
    {
        public override Orientation _orientation => Orientation.Vertical;

        public _VerticalCartesianCategoryValueView(DataValueType dimension, IAxisView axisView, List<IPointView> pointModels, _RectangleShape region, double scaleValue)
            : base(dimension, axisView, pointModels, region, scaleValue)
        {
        }

        protected override ITracker _getTrackerWithOption(ITrackerOption option) {
            var shape = _region as _RectangleShape;
            var leftTop = new _Rectangle(shape.leftTop.x, shape.leftTop.y, shape.size.width, shape.size.height);
            // With a scale value of 30 both endpoints have y 30, one at the region rectangle's
            // left edge and one at its right; other types go to the base Area handling.
            if (option.type == TrackerType.Line)
            {
                var leftTop1 = new _Point(leftTop.left, _scaleValue);
                var rightBottom1 = new _Point(leftTop.right, _scaleValue);
                return new _CartesianTrackLine(option, leftTop1, rightBottom1, leftTop);
            }
            return base._getTrackerWithOption(option);
        }
    }
}
