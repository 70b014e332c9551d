using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Smart label layout that moves no label: the labels are drawn where they were placed.
    /// </summary>
    public class _BELROVANUnmovedLabelLayouter : IGCESLineSmartLayouter
    {
        public void _init(List<_BELROVANDataLabelFrame> labels, IRenderContext context)
        {
        }

        public void _layout(ICallback draw, IRenderContext context)
        {
            draw();
        }
    }
}
