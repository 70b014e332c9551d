/*
 * Cartesian overlay view exposing its waterfall connect line definition and a default style.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IWaterfallConnectLineOverlayView : ICartesianOverlayView
    {
        IWaterfallConnectLineDefinition _waterfallConnectLineOverlayDefinition();

        IStyle _getDefaultStyle();
    }
}
