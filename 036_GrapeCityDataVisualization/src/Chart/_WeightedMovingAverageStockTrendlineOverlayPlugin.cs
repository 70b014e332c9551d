/*
 * Builds weighted-moving-average trendline overlay definitions, but only for candlestick or HLOC
 * plots. A typed weighted-moving-average option is used directly. A generic overlay option whose
 * `type` equals this plugin's name is wrapped in a new weighted-moving-average option that carries
 * its raw option and strict mode. Any other plot or option produces null.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _WeightedMovingAverageStockTrendlineOverlayPlugin : IOverlayDefinitionBuilder, IQueryInterface, IPlugin
    {
        /// <summary>
        /// This is a shared instance for callers that need no instance of their own.
        /// </summary>
        public static readonly _WeightedMovingAverageStockTrendlineOverlayPlugin _defaultPlugin = new _WeightedMovingAverageStockTrendlineOverlayPlugin();

        public _WeightedMovingAverageStockTrendlineOverlayPlugin()
        {
            this.name = "weightedmovingaveragestocktrendline";
            this.type = "overlay";
            this.priority = 1;
        }

        public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition, IOption option, IConfigPluginOption pluginOption)
        {
            // The typed option is checked first, so it takes precedence over matching by the
            // `type` string.
            if((plotDefinition is ICandlestickPlotDefinition || plotDefinition is IHlocPlotDefinition) && option is IWeightedMovingAverageTrendlineOverlayOption)
            {
                var optionTyped = option as IWeightedMovingAverageTrendlineOverlayOption;
                return new _StockTrendlineOverlayDefinition(plotDefinition, optionTyped);
            }
            else if(plotDefinition is ICandlestickPlotDefinition || plotDefinition is IHlocPlotDefinition)
            {
                if(option is IOverlayOption)
                {
                    var optionTyped = option as IOverlayOption;
                    if(optionTyped.type == "weightedmovingaveragestocktrendline")
                    {
                        // Strict mode is forwarded only when the option implements
                        // `IOptionStrictMode`; otherwise null is passed.
                        return new _StockTrendlineOverlayDefinition(plotDefinition, new _WeightedMovingAverageTrendlineOverlayOption(option.option(), optionTyped is IOptionStrictMode ? ((IOptionStrictMode)optionTyped)._strictMode : null));
                    }
                }
            }

            return null;
        }

        #region overlay:name

        public string name{ get; private set; }

        #endregion overlay:name

        #region overlay:type

        public string type{ get; private set; }

        #endregion overlay:type

        #region overlay:priority

        public double priority{ get; private set; }

        #endregion overlay:priority


        public IQueryInterface queryInterface(string name)
        {
            // This answers only to "plugin" and "overlay", returning null for any other name
            // without further lookup.
            if(name == "plugin" || name == "overlay")
            {
                return this;
            }

            return null;
        }
    }
}
