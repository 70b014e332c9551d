/*
 * Builds the trendline overlay for the "exponentialMovingAverageLine" overlay type and exposes
 * itself as a plugin through name-based interface lookup. _buildOverlayDefinition first filters by
 * plot kind, then accepts either an already typed exponential-moving-average option or a generic
 * overlay option whose type string matches. In both cases the result is a _TrendlineDefinition.
 * Any other input yields null.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Linq;
using Enumerable = System.Linq.Enumerable;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ExponentialMovingAverageTrendlineOverlayPlugin : IOverlayDefinitionBuilder, IPlugin
    {

        public string name { get; private set; }
        public string type { get; private set; }

        /// <summary>
        /// Returns null unless the plot is a bar, line, scatter or area cartesian plot.
        /// pluginOption is not read.
        /// </summary>
        public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition, IOption option, IConfigPluginOption pluginOption)
        {
            if (!(plotDefinition is IBarCartesianPlotDefinition) &&
                !(plotDefinition is ILineCartesianPlotDefinition) &&
                !(plotDefinition is IScatterCartesianPlotDefinition) &&
                !(plotDefinition is IAreaCartesianPlotDefinition))
            {
                return null;
            }

            if(option is IExponentialMovingAverageTrendlineOverlayOption)
            {
                return new _TrendlineDefinition(plotDefinition, (IExponentialMovingAverageTrendlineOverlayOption)option);
            }

            // A generic overlay option is converted into the typed option from its raw option()
            // data. It carries the strict-mode setting when the source implements
            // IOptionStrictMode, and null otherwise.
            if (option is IOverlayOption)
            {
                var o = option as IOverlayOption;

                if(o.type == "exponentialMovingAverageLine")
                {
                    return new _TrendlineDefinition(plotDefinition, new GrapeCity.DataVisualization.Options._ExponentialMovingAverageTrendlineOverlayOption(option.option(), o is IOptionStrictMode ? ((IOptionStrictMode)o)._strictMode : null));
                }
                
            }
            return null;
        }
        public double priority { get; private set; }

        /// <summary>
        /// Answers only the IOverlayDefinitionBuilder and IPlugin names, returning this instance.
        /// Any other name gets null.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name == nameof(IOverlayDefinitionBuilder) || name == nameof(IPlugin))
            {
                return this;
            }

            return null;
        }

        public _ExponentialMovingAverageTrendlineOverlayPlugin()
        {
            name = nameof(_ExponentialMovingAverageTrendlineOverlayPlugin);
            // Matches the type string tested in _buildOverlayDefinition.
            type = "exponentialMovingAverageLine";
            priority = 0;
        }
        public static readonly _ExponentialMovingAverageTrendlineOverlayPlugin _defaultPlugin = new _ExponentialMovingAverageTrendlineOverlayPlugin();
    }
}
