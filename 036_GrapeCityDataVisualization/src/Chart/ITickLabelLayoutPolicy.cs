/*
 * Sizes and places an axis's tick labels. The measuring methods take a suggested size and return a
 * size, and _layout places the labels inside a given rectangle.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITickLabelLayoutPolicy
    {
        /// <summary>
        /// Works over the whole label list; _calculateLabelSize handles a single label with the
        /// same other arguments.
        /// </summary>
        ISize _calculateMaxLabelSize(IAxisView axis, List<IAxisTickLabelView> labels, IAxisLabelLayoutPolicy axisLabelLayoutPolicy, IRender render,
            ISize suggestedSize);

        ISize _calculateLabelSize(IAxisView axis, IAxisTickLabelView label, IAxisLabelLayoutPolicy axisLabelLayoutPolicy, IRender render,
            ISize suggestedSize);

        /// <summary>
        /// Takes the same inputs as _calculateMaxLabelSize; only _layout receives a rectangle and a
        /// render context.
        /// </summary>
        ISize _measure(IAxisView axis, List<IAxisTickLabelView> labels, IAxisLabelLayoutPolicy axisLabelLayoutPolicy, IRender render, ISize suggestedSize);

        void _layout(IAxisView axis, List<IAxisTickLabelView> labels, IAxisLabelLayoutPolicy axisLabelLayoutPolicy, IRender render,
            IRectangle rectangle, IRenderContext context);
    }
}
