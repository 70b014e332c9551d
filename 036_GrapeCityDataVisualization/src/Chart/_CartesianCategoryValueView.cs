/*
 * Category value view for rectangular regions whose Area tracker covers the whole region;
 * subclasses add Line trackers and fall back to this method.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianCategoryValueView : _CategoryValueView
    {
        public _CartesianCategoryValueView(DataValueType dimension, IAxisView axisView, List<IPointView> pointViews, _RectangleShape region, double scaleValue)
            : base(dimension, axisView, pointViews, region, scaleValue)
        {
        }

        protected override ITracker _getTrackerWithOption(ITrackerOption option)
        {
            var shape = _region as _RectangleShape;
            // Any other tracker type yields null, which the base _tracker drops.
            if (option.type != TrackerType.Area)
            {
                return null;
            }

            // Rectangle, size and left-top point all come from the current region, so a later
            // _layout changes the tracked area.
            var bounds = new _Rectangle(shape.leftTop.x, shape.leftTop.y, shape.size.width, shape.size.height);
            var size = new _Size(bounds.width, bounds.height);
            var leftTop = new _Point(bounds.left, bounds.top);
            return new _CartesianTrackArea(option, leftTop, size, bounds);
        }
    }
}
