/*
 * Builds a cumulative moving average trendline overlay for stock charts, and only for candlestick
 * or HLOC plots. It accepts an option that already has the cumulative moving average trendline
 * option type, or a generic overlay option whose type is "cumulativeMovingAverage". The generic
 * option is rebuilt from its raw option data and strict mode. The plugin reports its name, type
 * and priority, and answers interface queries with itself.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CumulativeMovingAverageStockTrendlineOverlayPlugin : IOverlayDefinitionBuilder, IQueryInterface, IPlugin
    {
        public _CumulativeMovingAverageStockTrendlineOverlayPlugin()
        {
            // The field initializers run before this body, so these values replace the null and
            // zero defaults; the plugin type string here differs from the overlay type string
            // matched in the builder.
            name = "cumulativeMovingAverageTrendline";
            type = "cumulativeMovingAverageTrendline";
            priority = 1.0;
        }

        private string _name = null;
        private string _type = null;
        private double _priority = 0;

        public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition,
            IOption option, IConfigPluginOption pluginOption)
        {
            if (!(plotDefinition is ICandlestickPlotDefinition || plotDefinition is IHlocPlotDefinition))
            {
                return null;
            }

            // The typed check comes first, so an option that already has the specific type is used
            // as is and never rebuilt.
            if (option is ICumulativeMovingAverageTrendlineOverlayOption)
            {
                var overlayOption = option as ICumulativeMovingAverageTrendlineOverlayOption;
                return new _StockTrendlineOverlayDefinition(plotDefinition, overlayOption);
            }

            if (option is IOverlayOption && (option as IOverlayOption).type == "cumulativeMovingAverage")
            {
                var overlayOption2 = option as IOverlayOption;
                // Carries over the strict mode setting when the generic option has one; otherwise
                // the new option gets null.
                var optionStrictMode = overlayOption2 is IOptionStrictMode optionStrictMode2
                    ? optionStrictMode2._strictMode
                    : null;
                return new _StockTrendlineOverlayDefinition(plotDefinition,
                    new _CumulativeMovingAverageTrendlineOverlayOption(option.option(), optionStrictMode));
            }

            return null;
        }

        public string name
        {
            get => _name;
            private set => _name = value;
        }

        public string type
        {
            get => _type;
            private set => _type = value;
        }

        public double priority
        {
            get => _priority;
            private set => _priority = value;
        }

        public static readonly _CumulativeMovingAverageStockTrendlineOverlayPlugin _defaultPlugin =
            new _CumulativeMovingAverageStockTrendlineOverlayPlugin();

        public IQueryInterface queryInterface(string name)
        {
            // Name comparison is exact and case-sensitive; any other name gives null.
            if (name == "overlayDefinitionBuilder" || name == "plugin")
            {
                return this;
            }

            return null;
        }
    }
}
