/*
 * Builds a power trendline overlay, accepting only bar, line, scatter and area Cartesian plot
 * definitions. Name and type are both the class name and priority is 0, and a shared default
 * instance is exposed. A typed power trendline option is used as is. A generic overlay option is
 * used only if its type string equals the class name; its raw option is then rewrapped as a power
 * trendline option.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PowerTrendlineOverlayPlugin : IOverlayDefinitionBuilder, IPlugin
    {
        public static readonly _PowerTrendlineOverlayPlugin _defaultPlugin = new _PowerTrendlineOverlayPlugin();

        public _PowerTrendlineOverlayPlugin()
        {
            name = nameof(_PowerTrendlineOverlayPlugin);
            priority = 0;
            type = $"{nameof(_PowerTrendlineOverlayPlugin)}";
        }

        public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IOption option, GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption)
        {
            if (plotDefinition is IBarCartesianPlotDefinition || plotDefinition is ILineCartesianPlotDefinition || plotDefinition is IScatterCartesianPlotDefinition || plotDefinition is IAreaCartesianPlotDefinition)
            {
                if (option is GrapeCity.DataVisualization.Options.IPowerTrendlineOverlayOption power)
                {
                    return new _TrendlineDefinition(plotDefinition, power);
                }
                else if (option is GrapeCity.DataVisualization.Options.IOverlayOption overlay && overlay.type == nameof(_PowerTrendlineOverlayPlugin))
                {
                    // The rewrapped option keeps the overlay's strict mode if it has one; without
                    // IOptionStrictMode it gets null.
                    var _strictMode = overlay is IOptionStrictMode ? ((IOptionStrictMode)overlay)._strictMode : null;
                    return new _TrendlineDefinition(plotDefinition, new GrapeCity.DataVisualization.Options._PowerTrendlineOverlayOption(overlay.option(), _strictMode));
                }
            }

            // Null for any other plot kind, or when the option matches neither branch.
            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            if (name == nameof(IPlugin) || name == nameof(IOverlayDefinitionBuilder))
            {
                return this;
            }
            return null;
        }
    }
}
