/*
 * Waterfall series view that picks each point view's shape from the axis mode: Polar and Radial
 * axes get radial bar points, and every other mode gets ordinary bar points.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    public class _WaterfallSeriesView : _BarCartesianSeriesView
    {
        public _WaterfallSeriesView(ICartesianGroupView ownerView, ICartesianSeriesDataModel data) : base(ownerView, data)
        {
        }
        protected override IBarCartesianPointView _createCartesianPointView(ICartesianSeriesView seriesView, ICartesianPointDataModel data)
        {
            AxisMode mode = this._getAxisMode();
            if ((mode == AxisMode.Polar) || (mode == AxisMode.Radial))
            {
                return this._createRadialBarPointView(seriesView, data);
            }
            return this._createBarPointView(seriesView, data);
        }
    }
}
