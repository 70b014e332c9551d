/*
 * Builds a simple moving average trendline overlay for bar, line, scatter and area Cartesian
 * plots. The plugin takes its class name as both name and type, uses priority 0, and exposes a
 * shared default instance. A simple moving average trendline option is passed straight to the
 * trendline definition. A generic overlay option whose type string matches the class name has its
 * raw option rewrapped as a simple moving average trendline option first.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SimpleMovingAverageTrendlineOverlayPlugin : IOverlayDefinitionBuilder, IPlugin
    {
        public static readonly _SimpleMovingAverageTrendlineOverlayPlugin _defaultPlugin = new _SimpleMovingAverageTrendlineOverlayPlugin();

        public _SimpleMovingAverageTrendlineOverlayPlugin()
        {
            name = nameof(_SimpleMovingAverageTrendlineOverlayPlugin);
            priority = 0;
            type = $"{nameof(_SimpleMovingAverageTrendlineOverlayPlugin)}";
        }

        public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IOption option, GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption)
        {
            if (plotDefinition is IBarCartesianPlotDefinition || plotDefinition is ILineCartesianPlotDefinition || plotDefinition is IScatterCartesianPlotDefinition || plotDefinition is IAreaCartesianPlotDefinition)
            {
                if (option is GrapeCity.DataVisualization.Options.ISimpleMovingAverageTrendlineOverlayOption simpleMovingAverage)
                {
                    return new _TrendlineDefinition(plotDefinition, simpleMovingAverage);
                }
                else if (option is GrapeCity.DataVisualization.Options.IOverlayOption overlay && overlay.type == nameof(_SimpleMovingAverageTrendlineOverlayPlugin))
                {
                    // An overlay that does not implement IOptionStrictMode yields a null strict
                    // mode for the rewrapped option.
                    var _strictMode = overlay is IOptionStrictMode ? ((IOptionStrictMode)overlay)._strictMode : null;
                    return new _TrendlineDefinition(plotDefinition, new GrapeCity.DataVisualization.Options._SimpleMovingAverageTrendlineOverlayOption(overlay.option(), _strictMode));
                }
            }

            // Null when the plot is not one of the four Cartesian kinds or the option is not
            // recognised.
            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            // Both the plugin and the overlay builder interface names return this instance; other
            // names return null.
            if (name == nameof(IPlugin) || name == nameof(IOverlayDefinitionBuilder))
            {
                return this;
            }
            return null;
        }
    }
}
