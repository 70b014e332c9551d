/*
 * Registers the candlestick and high-low-open-close plot plugins under their Cartesian keys. Each
 * plugin creates its plot view only when both the layout view and the option are given, and
 * returns null otherwise. registry skips a key that is already registered, so repeated calls keep
 * the existing plugin.
 */
using DataVisualization.options;
using DataVisualization.plugins;

namespace DataVisualization.Financial.plugins
{
    using Utils = DataVisualization.plugins.Utils;

    internal class _CandleStickPlotPlugin : IPlotPlugin
    {
        public string chartType => "Candlestick";
        public double priority => 0;

        public _PlotView create(_LayoutView layoutView, _PlotOption option)
        {
            if (option != null && layoutView != null) return new _CandleStickPlotView(layoutView, option);
            return null;
        }
    }

    internal class _HlocPlotPlugin : IPlotPlugin
    {
        public string chartType => "HighLowOpenClose";
        public double priority => 0;

        public _PlotView create(_LayoutView layoutView, _PlotOption option)
        {
            if (option != null && layoutView != null) return new _HlocPlotView(layoutView, option);
            return null;
        }
    }

    internal class Registry
    {
        public static void registry()
        {
            if (!Utils.hasRegisteredPlot("CartesianCandlestick"))
                Utils.registerPlot("CartesianCandlestick", new _CandleStickPlotPlugin());
            if (!Utils.hasRegisteredPlot("CartesianHighLowOpenClose"))
                Utils.registerPlot("CartesianHighLowOpenClose", new _HlocPlotPlugin());
        }
    }
}
