/*
 * Renders Cartesian data labels clipped to the plot area. The clip rectangle is stored on the
 * shared render context only for the base render and is cleared afterwards.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianDataLabelsRender : _DataLabelsRender
    {
        protected ICartesianPlotView _plotView;

        /// <summary>
        /// The overlap mode is read once from the plot's data-label option, when the renderer is
        /// built.
        /// </summary>
        public _CartesianDataLabelsRender(ICartesianPlotView plotView) : base(plotView._dataPointDataLabelOption().overlappingLabels)
        {
            _plotView = plotView;
        }

        public override void _render(IRender render, List<IDataLabelView> labels, IRenderContext context)
        {
            IRectangle clipRect = null;
            var plotView = _plotView;
            var hv = plotView._horizontalAxisView();
            var vv = plotView._verticalAxisView();
            // If either axis view is missing, the clip stays null and labels are not clipped.
            if (hv != null && vv != null)
            {
                // The left and width come from the horizontal axis and the top and height from the
                // vertical axis; e.g. left 40, width 300, top 10, height 200 gives (40, 10, 300,
                // 200).
                clipRect = new _Rectangle(hv._rectangle().left, vv._rectangle().top, hv._rectangle().width, vv._rectangle().height);
            }
            context._dataLabelClipRectangle = clipRect;
            base._render(render, labels, context);
            // Cleared so later drawing with the same context is not clipped to this plot.
            context._dataLabelClipRectangle = null;
       }
    }
}
