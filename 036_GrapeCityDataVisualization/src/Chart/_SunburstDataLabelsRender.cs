/*
 * Renders sunburst data labels. The overlapping-labels setting is taken from the plot's data-point
 * label option at construction. A label is drawn only when its point view is non-empty, visible,
 * and sits at index 2 of its displayable pipeline.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 旭日图数据文字渲染
    /// </summary>
    public class _SunburstDataLabelsRender : _DataLabelsRender
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="plot">绘图</param>
        public _SunburstDataLabelsRender(ISunburstPlotView plot)
            : base(overlappingLabels: plot._dataPointDataLabelOption().overlappingLabels)
        {
        }

        /// <summary>
        /// 绘制文字
        /// </summary>
        /// <param name="render">Render</param>
        /// <param name="context">Context</param>
        /// <param name="label">文字</param>
        override protected void _renderDataLabel(IRender render, IRenderContext context, IDataLabelView label)
        {
            var pointView = ((IPointDataLabelView)label)._getPointView() as _SunburstPointView;
            // Empty or hidden points skip their label before the pipeline is queried.
            if (pointView._isEmptyModel() || !pointView._isVisible())
            {
                return;
            }
            var pipeline = pointView.queryInterface("IDisplayablePipeLine") as IDisplayablePipeLine;
            // Labels of points at any other pipeline index are not drawn.
            if (pipeline._indexOf(pointView) == 2)
            {
                label._render(render, context);
            }
        }
    }
}
