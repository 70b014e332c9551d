/*
 * Defines data labels driven by a plot-level text option. It passes the option to the base with
 * the NotClip overlay display and supplies the clone maker for that option type. It turns each
 * point view into a label view and builds the overlay view that lays out and draws those labels.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 数据文字定义
    /// </summary>
    public class _NativeDataLabelDefinition : _BaseDataLabelDefinition<IPlotConfigTextOption>, INativeDataLabelDefinition
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="plotDefinition">绘图定义</param>
        /// <param name="option">设置</param>
        public _NativeDataLabelDefinition(
            IPlotDefinition plotDefinition,
            IPlotConfigTextOption option) :
            base(plotDefinition, option, display: OverlayDisplay.NotClip)
        {
        }

        /// <summary>
        /// 克隆 DataLabelOption方法
        /// </summary>
        public override ICloneMaker<IDataLabelOption> dataLabelCloneMarker => _PlotConfigTextOptionCloneMarker._plotConfigTextOptionCloneMarker;

        /// <summary>
        /// 获取label view
        /// </summary>
        /// <param name="pointView">point view</param>
        /// <returns></returns>
        public override IDataLabelView _getDataLabelView(IPointView pointView)
        {
            // The label comes from the point's own text, not from this definition's option. If
            // that text is not an IPlotConfigTextOption, the cast yields null and null is passed
            // on.
            var text = pointView.text as IPlotConfigTextOption;
            return pointView._createDataLabelView(text);
        }

        /// <summary>
        /// Each call creates a new overlay view that is tied to the given plot view and to this
        /// definition.
        /// </summary>
        override public IOverlayView _buildOverlayView(IPlotView plotView) => new _NativeDataLabelOverlayView(plotView, this);
    }
}
