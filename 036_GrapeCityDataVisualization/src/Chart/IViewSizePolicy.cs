/*
 * Computes horizontal and vertical view sizes from a base size, a layout view and an optional
 * width or height.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IViewSizePolicy
    {
        double horizontalViewSize(double viewSize, ILayoutView layoutView, double? width);

        double verticalViewSize(double viewSize, ILayoutView layoutView, double? height);
    }
}
