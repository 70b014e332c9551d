/*
 * Creates the plain line plot view for the "Line" chart type.
 */
using DataVisualization.options;

namespace DataVisualization.plugins
{
    class _LinePlotPlugin : IPlotPlugin
    {
        public string chartType
        {
            get
            {
                return "Line";
            }
        }

        public double priority
        {
            get
            {
                // Priority 0 places it after the parallel line plugin (priority 2), so it takes
                // the line plots that plugin declines.
                return 0;
            }
        }

        public _PlotView create(_LayoutView layoutView, _PlotOption option)
        {
            if (option != null && layoutView != null)
            {
                return new _LinePlotView(layoutView, option);
            }
            return null;
        }
    }
}
