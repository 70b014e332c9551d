/*
 * Creates the plain area plot view for the "Area" chart type.
 */
using DataVisualization.options;

namespace DataVisualization.plugins
{
    class _AreaPlotPlugin : IPlotPlugin
    {
        public string chartType
        {
            get
            {
                return "Area";
            }
        }

        public double priority
        {
            get
            {
                // Priority 0 places it after the parallel area plugin (priority 2), so it takes
                // the area plots that plugin declines.
                return 0;
            }
        }

        public _PlotView create(_LayoutView layoutView, _PlotOption option)
        {
            if (option != null && layoutView != null)
            {
                return new _AreaPlotView(layoutView, option);
            }
            return null;
        }
    }
}
