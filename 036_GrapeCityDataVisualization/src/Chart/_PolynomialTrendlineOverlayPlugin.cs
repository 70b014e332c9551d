/*
 * Builds a polynomial trendline overlay for bar, line, scatter and area Cartesian plots. The
 * plugin uses its class name as both name and type, has priority 0, and exposes one shared default
 * instance. An option is accepted when it already is a polynomial trendline option. It is also
 * accepted when it is a generic overlay option whose type string equals that class name; its raw
 * option is then rewrapped as a polynomial trendline option.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PolynomialTrendlineOverlayPlugin : IOverlayDefinitionBuilder, IPlugin
    {
        public static readonly _PolynomialTrendlineOverlayPlugin _defaultPlugin = new _PolynomialTrendlineOverlayPlugin();

        public _PolynomialTrendlineOverlayPlugin()
        {
            name = nameof(_PolynomialTrendlineOverlayPlugin);
            priority = 0;
            type = $"{nameof(_PolynomialTrendlineOverlayPlugin)}";
        }

        public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IOption option, GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption)
        {
            if (plotDefinition is IBarCartesianPlotDefinition || plotDefinition is ILineCartesianPlotDefinition || plotDefinition is IScatterCartesianPlotDefinition || plotDefinition is IAreaCartesianPlotDefinition)
            {
                if (option is GrapeCity.DataVisualization.Options.IPolynomialTrendlineOverlayOption polynomial)
                {
                    return new _TrendlineDefinition(plotDefinition, polynomial);
                }
                else if (option is GrapeCity.DataVisualization.Options.IOverlayOption overlay && overlay.type == nameof(_PolynomialTrendlineOverlayPlugin))
                {
                    // Strict mode carries over only when the generic overlay implements
                    // IOptionStrictMode; otherwise the new option gets null.
                    var _strictMode = overlay is IOptionStrictMode ? ((IOptionStrictMode)overlay)._strictMode : null;
                    return new _TrendlineDefinition(plotDefinition, new GrapeCity.DataVisualization.Options._PolynomialTrendlineOverlayOption(overlay.option(), _strictMode));
                }
            }

            // Other plot kinds, or options matching neither branch, give null.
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
