/*
 * Category value view limited to donut regions; it adds no behavior, so without a subclass
 * override of _getTrackerWithOption it yields no trackers.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RadialCategoryValueView : _CategoryValueView
    {
        public _RadialCategoryValueView(
            DataValueType dimension,
            IAxisView axisView,
            List<IPointView> pointModels,
            _DonutShape region,
            double scaleValue) : base(dimension, axisView, pointModels, region, scaleValue)
        {
        }
    }
}
