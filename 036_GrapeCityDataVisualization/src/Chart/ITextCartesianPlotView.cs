/*
 * A cartesian plot view that exposes its text group views as an array, plus a background
 * rectangle.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITextCartesianPlotView : ICartesianPlotView
    {
        ITextCartesianGroupView[] _getTextCartesianGroupViews();

        IRectangle _getBackgroundRectangle();
    }
}
