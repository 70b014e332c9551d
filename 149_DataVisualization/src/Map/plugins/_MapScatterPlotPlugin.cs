/*
 * Plot factory for chart type Scatter with priority 1. It creates a _MapScatterPlotView only when
 * an option and a layout view are given and the layout already has a Geography coordinate system
 * view; otherwise it returns null.
 */
using DataVisualization.models;
using DataVisualization.options;
using DataVisualization.plugins;

namespace DataVisualization.Map.plugins
{
    class _MapScatterPlotPlugin : IPlotPlugin
    {
        public string chartType => "Scatter";

        public double priority => 1;

        public _PlotView create(_LayoutView layoutView, _PlotOption option)
        {
            if (option != null && layoutView != null && layoutView._coordinateSystemView("Geography") != null)
            {
                return new DataVisualization.Map._MapScatterPlotView(layoutView, option);
            }
            return null;
        }
    }
}
