/*
 * Lays out and draws the data labels of one plot view as an overlay. Label views come from each
 * point view's own text option. On each draw where the render context allows labels, it asks a
 * layout policy to position the label views. The policy is built from the owner plot's config
 * plugins and plugin collection. It then hands the same label views to the owner's data-labels
 * renderer.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 数据标签 OverlayView
    /// </summary>
    public class _NativeDataLabelOverlayView : _BaseDataLabelOverlayView<IPlotView, INativeDataLabelDefinition>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="plotView">绘图</param>
        /// <param name="definition"></param>
        public _NativeDataLabelOverlayView(IPlotView plotView, INativeDataLabelDefinition definition) : base(plotView, definition) { }

        /// <summary>
        /// 原生 DataLabelDefinition
        /// </summary>
        /// <returns></returns>
        public INativeDataLabelDefinition _nativeDataLabelDefinition() => _definition;

        /// <summary>
        /// 创建数据文字
        /// </summary>
        /// <param name="point">附属的标记</param>
        /// <returns>文字</returns>
        protected override IDataLabelView
            _createDataLabelView(IPointView point) => point._createDataLabelView(
                (point.text as IPlotConfigTextOption));

        /// <summary>
        /// 获取布局对象
        /// </summary>
        IPlotDataLabelViewListLayoutPolicy
            _getPlotDataLabelViewListLayoutPolicy()
        {
            // The config and the plugin collection are read again from the owner definition on
            // every call, so no policy is cached between layouts.
            var config = _ownerView._getDefinition()._plotConfigOption;
            var collection = _ownerView._getDefinition()._pluginCollection;
            return _BuildInNativeDataLabelLayoutBuilderCollection
               ._builders()._nativeDataLabelLayout(_ownerView, config.plugins, collection);
        }

        /// <summary>
        /// 布局文字内容
        /// </summary>
        /// <param name="render">渲染</param>
        /// <param name="context">环境</param>
        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            var obj = _getPlotDataLabelViewListLayoutPolicy();
            // A null policy skips the layout step; the labels are still rendered afterwards by
            // _drawView.
            if (obj != null)
            {
                obj._layoutDataLabelViewList(render, _labelViews(), context);
            }
        }

        /// <summary>
        /// 绘制数据标签
        /// </summary>
        /// <param name="render">渲染引擎</param>
        /// <param name="context">环境</param>
        protected override void _drawView(IRender render, IRenderContext context)
        {
            if (context._renderLabel)
            {
                // Layout runs before rendering so the renderer receives positioned labels. When
                // _renderLabel is false, neither step runs.
                _layoutContent(render, context);

                // The same _labelViews() list is passed to both layout and render.
                _ownerView._getDataLabelsRender()._render(render, _labelViews(), context);
            }
        }

    }

}
