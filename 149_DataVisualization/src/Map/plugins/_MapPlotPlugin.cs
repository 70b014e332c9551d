/*
 * Plot factory for chart type Map with priority 0. It creates a _MapPlotView only when both a
 * layout view and a plot option are given, and returns null otherwise.
 */
using DataVisualization.models;
using DataVisualization.options;
using DataVisualization.plugins;

namespace DataVisualization.Map.plugins
{
    class _MapPlotPlugin : IPlotPlugin
    {
        public string chartType => "Map";

        public double priority => 0;

        public _PlotView create(_LayoutView layoutView, _PlotOption option)
        {
            if (option != null && layoutView != null)
            {
                return new DataVisualization.Map._MapPlotView(layoutView, option);
            }
            return null;
        }
    }
}
