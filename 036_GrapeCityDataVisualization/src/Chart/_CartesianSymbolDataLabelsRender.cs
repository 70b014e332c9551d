/*
 * Symbol data labels on Cartesian plots draw every label that passes the overlap check, without
 * the base class's point-visibility check.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianSymbolDataLabelsRender : _CartesianDataLabelsRender
    {
        public _CartesianSymbolDataLabelsRender(ICartesianPlotView plotView) : base(plotView) { }
        protected override void _renderDataLabel(IRender render, IRenderContext context, IDataLabelView label)
        {
            label._render(render, context);
        }
    }
}
