/*
 * A pass-through view-size policy that also acts as its own builder. It claims only chart views
 * and leaves every size unchanged.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DefaultViewSizePolicy : IViewSizePolicy, IViewSizePolicyBuilder, IQueryInterface
    {
        public IViewSizePolicy build(ILayoutView layoutView)
        {
            // Other view types get null, so builder collections move on to their next builder.
            if (layoutView.type == ChartViewType.chart) {
                return this;
            }
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            return null;
        }

        /// <summary>viewSize限制，返回根据viewSize限制后的新的viewSize</summary>
        public double horizontalViewSize(double viewSize, ILayoutView layoutView, double? width)
        {
            // The width is ignored, and the given size comes back unchanged.
            return viewSize;
        }

        /// <summary>viewSize限制，返回根据viewSize限制后的新的viewSize</summary>
        public double verticalViewSize(double viewSize, ILayoutView layoutView, double? height)
        {
            return viewSize;
        }
    }
}
