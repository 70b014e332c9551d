/*
 * Creates the scatter plot view for the "Scatter" chart type.
 */
using DataVisualization.options;

namespace DataVisualization.plugins
{
    class _ScatterPlotPlugin : IPlotPlugin
    {
        public string chartType
        {
            get
            {
                return "Scatter";
            }
        }

        public double priority
        {
            get
            {
                return 0;
            }
        }

        public _PlotView create(_LayoutView layoutView, _PlotOption option)
        {
            // A null layout view or option yields null, which _Plugins._plot treats as a decline.
            if (option != null && layoutView != null)
            {
                return new _ScatterPlotView(layoutView, option);
            }
            return null;
        }
    }
}
