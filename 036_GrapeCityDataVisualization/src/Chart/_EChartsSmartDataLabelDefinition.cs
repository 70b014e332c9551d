/*
 * Configures radial smart data labels with overlay display off and the ECharts data label clone
 * maker. It yields no per-point label views itself; the overlay view built in _buildOverlayView
 * creates them.
 */
using GrapeCity.DataVisualization.Options;
using static GrapeCity.DataVisualization.TypeScript.ArrayExtension;

namespace GrapeCity.DataVisualization.Chart
{
    public class _EChartsSmartDataLabelDefinition : _BaseDataLabelDefinition<IBelrovanRadialPlotSmartDataLabelOption>,
        IDataLabelDefinition, IOverlayDefinition
    {
        public _EChartsSmartDataLabelDefinition(IPlotDefinition plotDefinition,
            IBelrovanRadialPlotSmartDataLabelOption echartsSmartDataLabelOption) : base(plotDefinition,
            echartsSmartDataLabelOption, OverlayDisplay.Off)
        {
        }

        public override ICloneMaker<IDataLabelOption> dataLabelCloneMarker =>
            _EChartsDataLabelOptionCloneMarker._defaultCloneMarker;

        /// <summary>
        /// Returning null means points that the overlay view does not handle get no label view.
        /// </summary>
        public override IDataLabelView _getDataLabelView(IPointView pointView)
        {
            return null;
        }

        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            return new _EChartsSmartDataLabelOverlayView(plotView, this);
        }
    }
}
