/*
 * Base renderer for data labels. It runs the overlap checker once over the whole list with the
 * configured overlap mode, then draws each label that is not flagged as overlapping. Subclasses
 * change the mode, the list order or the per-label step.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DataLabelsRender : IDataLabelsRender
    {
        protected OverlappingLabels ___overlappingLabels;
        public _DataLabelsRender(OverlappingLabels overlappingLabels)
        {
            ___overlappingLabels = overlappingLabels;
        }
        public virtual void _render(IRender render, List<IDataLabelView> labels, IRenderContext context)
        {
            // Runs before the loop because the loop reads each label's overlap flag.
            _LabelOverlapChecker._checkOverlap(context, labels, ___overlappingLabels);
            foreach (var label in labels)
            {
                if (!label._getOverlap())
                {
                    _renderDataLabel(render, context, label);
                }
            }
        }

        protected virtual void _renderDataLabel(IRender render, IRenderContext context, IDataLabelView label)
        {
            // Each label is cast to a point data label, and a label whose point view is hidden is
            // not drawn.
            var view = label as IPointDataLabelView;
            if (!view._getPointView()._isVisible())
            {
                return;
            }
            label._render(render, context);
        }
    }
}
