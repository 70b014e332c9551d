/*
 * A rankflow label view that takes part in overlap handling. It can be measured against a
 * suggested size and laid out into a rectangle, and it exposes its text view and rankflow text
 * option.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRankflowLabelView : IOverlapLabelView
    {
        IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize);

        void _layout(IRender render, IRectangle rectangle, IRenderContext context);

        ITextView _getTextView();

        IRankflowPlotConfigTextOption _getTextOption();
    }
}
