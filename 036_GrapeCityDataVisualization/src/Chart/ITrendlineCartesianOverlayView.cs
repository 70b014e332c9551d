/*
 * A cartesian overlay that exposes its trendline definition, its item views, a default style and a
 * cartesian plot view.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITrendlineCartesianOverlayView : ICartesianOverlayView
    {
        ITrendlineDefinition _trendlineOverlayDefinition();

        System.Collections.Generic.List<ICartesianOverlayItemView> _itemViews();

        IStyle _getDefaultStyle();
        ICartesianPlotView _getCartesianPlotView();
    }
}
