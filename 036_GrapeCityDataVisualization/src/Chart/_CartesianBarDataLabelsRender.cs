/*
 * Bar data labels on Cartesian plots are rendered through the shared Cartesian path, but an
 * overlap mode left at the enum's default value is first replaced with none.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianBarDataLabelsRender : _CartesianDataLabelsRender
    {
        public _CartesianBarDataLabelsRender(ICartesianPlotView plotView) : base(plotView) { }
        public override void _render(IRender render, List<IDataLabelView> labels, IRenderContext context)
        {
            // The replacement is stored in the field, so later renders keep it.
            if (___overlappingLabels == default(OverlappingLabels))
            {
                ___overlappingLabels = OverlappingLabels.none;
            }
            base._render(render, labels, context);
        }
    }
}
