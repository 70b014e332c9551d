/*
 * Creates the plain bar plot view for the "Bar" chart type.
 */
using DataVisualization.options;

namespace DataVisualization.plugins
{
    class _BarPlotPlugin : IPlotPlugin
    {
        public string chartType
        {
            get
            {
                return "Bar";
            }
        }

        public double priority
        {
            get
            {
                // Priority 0 sorts it after the sunburst plugin (priority 1), which also answers
                // "Bar", so it takes non-radial or non-hierarchical bar plots.
                return 0;
            }
        }

        public _PlotView create(_LayoutView layoutView, _PlotOption option)
        {
            if (option != null && layoutView != null)
            {
                return new _BarPlotView(layoutView, option);
            }
            return null;
        }
    }
}
