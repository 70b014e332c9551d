/*
 * Decides whether a plot gets a FunnelPlotLayout. A layout is built only when the plugin options
 * contain an entry whose type and name equal this plugin's ("plotLayout", "funnel") and the plot
 * view is a bar view that is both a funnel and stacked. Each call that qualifies returns a new
 * FunnelPlotLayout; every other case returns null.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class FunnelPlotLayoutPlugin : ICartesianPlotLayoutBuilder, IPlugin
    {
        public static readonly FunnelPlotLayoutPlugin defaultPlugin = new FunnelPlotLayoutPlugin();
        private string _name;

        public FunnelPlotLayoutPlugin()
        {
            this.name = "funnel";
            this.type = "plotLayout";
            this.priority = 1000;
        }

        public ICartesianPlotLayout buildPlotLayout(ICartesianPlotView plotView,
            List<GrapeCity.DataVisualization.Options.IConfigPluginOption> pluginOptions)
        {
            if (pluginOptions != null)
            {
                // Both type and name must match; duplicates are harmless because only a non-zero
                // count is tested.
                var options = ArrayExtension.filter(pluginOptions, a =>
                {
                    return a.type == this.type && a.name == this.name;
                });
                if (options.Count > 0)
                {
                    // Funnel and stack are both required, so an unstacked funnel bar view gets no
                    // funnel layout from here.
                    if (plotView is IBarCartesianPlotView bar && bar._isFunnel() && bar._isStack())
                    {
                        return new FunnelPlotLayout();
                    }
                }
            }

            return null;
        }

        public string name
        {
            get { return _name; }
            private set { _name = value; }
        }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            // Answers only to these two names; others return null.
            if (name == "cartesianPlotLayoutBuilder" ||
                name == "plugin")
            {
                return this;
            }

            return null;
        }
    }
}
