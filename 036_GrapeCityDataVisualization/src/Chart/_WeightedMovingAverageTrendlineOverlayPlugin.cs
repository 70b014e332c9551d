/*
 * Builds a weighted moving average trendline overlay for bar, line, scatter and area Cartesian
 * plots. Name and type are the class name, priority is 0, and a shared default instance is
 * exposed. A weighted moving average trendline option goes straight into the trendline definition.
 * A generic overlay option is accepted only when its type string equals the class name; its raw
 * option is then rewrapped as a weighted moving average trendline option.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.DataVisualization.Chart
{
    public class _WeightedMovingAverageTrendlineOverlayPlugin : IOverlayDefinitionBuilder, IPlugin
    {
        public static readonly _WeightedMovingAverageTrendlineOverlayPlugin _defaultPlugin = new _WeightedMovingAverageTrendlineOverlayPlugin();

        public _WeightedMovingAverageTrendlineOverlayPlugin()
        {
            name = nameof(_WeightedMovingAverageTrendlineOverlayPlugin);
            priority = 0;
            type = $"{nameof(_WeightedMovingAverageTrendlineOverlayPlugin)}";
        }

        public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IOption option, GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption)
        {
            if (plotDefinition is IBarCartesianPlotDefinition || plotDefinition is ILineCartesianPlotDefinition || plotDefinition is IScatterCartesianPlotDefinition || plotDefinition is IAreaCartesianPlotDefinition)
            {
                if (option is GrapeCity.DataVisualization.Options.IWeightedMovingAverageTrendlineOverlayOption weightedMovingAverage)
                {
                    return new _TrendlineDefinition(plotDefinition, weightedMovingAverage);
                }
                else if (option is GrapeCity.DataVisualization.Options.IOverlayOption overlay && overlay.type == nameof(_WeightedMovingAverageTrendlineOverlayPlugin))
                {
                    // Strict mode comes from the overlay only when it implements
                    // IOptionStrictMode; otherwise null is passed on.
                    var _strictMode = overlay is IOptionStrictMode ? ((IOptionStrictMode)overlay)._strictMode : null;
                    return new _TrendlineDefinition(plotDefinition, new GrapeCity.DataVisualization.Options._WeightedMovingAverageTrendlineOverlayOption(overlay.option(), _strictMode));
                }
            }

            // Any other plot kind, or an option matching neither branch, yields null.
            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            // Answers both the plugin and overlay builder interface names with this instance, and
            // null for anything else.
            if (name == nameof(IPlugin) || name == nameof(IOverlayDefinitionBuilder))
            {
                return this;
            }
            return null;
        }
    }
}
