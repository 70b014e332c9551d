/*
 * Radial bar data labels are ordered by the sweep of their point views before the base render, so
 * the overlap check and the drawing follow ascending sweep order. The context's clip rectangle is
 * cleared after rendering.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RadialBarDataLabelsRender : _DataLabelsRender
    {
        public _RadialBarDataLabelsRender(OverlappingLabels overlappingLabels) : base(overlappingLabels)
        {
        }

        private void sort(List<IDataLabelView> labels)
        {
            // A negative result when a's sweep is smaller puts labels in ascending order of sweep.
            labels.sort((a, b) =>
            {
                // Every label must be a point data label whose point view is a radial bar point
                // view, because both sides are cast before comparing.
                var labelA = a as IPointDataLabelView;
                var labelB = b as IPointDataLabelView;
                var viewA = labelA._getPointView() as IBarRadialCartesianPointView;
                var viewB = labelB._getPointView() as IBarRadialCartesianPointView;
                return viewA._getSweep() - viewB._getSweep();
            });
        }

        public override void _render(IRender render, List<IDataLabelView> labels, IRenderContext context)
        {
            sort(labels);
            base._render(render, labels, context);
            // The clip rectangle is cleared after the base render, though this class does not set
            // one.
            context._dataLabelClipRectangle = null;
        }
    }
}
