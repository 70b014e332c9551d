using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /**
     * @hidden
     */
    public class _FunnelPointDataLabelView : _XyCartesianPointDataLabelView<IFunnelCartesianPointView>
    {
        /**
         * @hidden
         */
        public _FunnelPointDataLabelView(IFunnelCartesianPointView pointView, IDataLabelContent content, IPlotConfigTextOption option) : base(pointView, content, option)
        {
        }
    }
}
