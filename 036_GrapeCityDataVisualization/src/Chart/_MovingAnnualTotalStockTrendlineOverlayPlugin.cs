/*
 * Creates a moving annual total trendline overlay definition for candlestick and HLOC plot
 * definitions only. If the option already implements IMovingAnnualTotalTrendlineOverlayOption, it
 * is passed unchanged to _StockTrendlineOverlayDefinition. If it is only an IOverlayOption, its
 * type must be "movingAnnualTotal", and a _MovingAnnualTotalTrendlineOverlayOption is then built
 * from option.option() and its strict mode. In every other case the method returns null.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _MovingAnnualTotalStockTrendlineOverlayPlugin : IOverlayDefinitionBuilder, IPlugin
    {
        /// <summary>
        /// A shared default instance. Its name, type and priority are set once in the constructor.
        /// </summary>
        public static readonly _MovingAnnualTotalStockTrendlineOverlayPlugin _defaultPlugin
            = new _MovingAnnualTotalStockTrendlineOverlayPlugin();

        public _MovingAnnualTotalStockTrendlineOverlayPlugin()
        {
            name = "";
            type = "";
            priority = 1;
        }

        public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition,
                                                           GrapeCity.DataVisualization.Options.IOption option,
                                                           GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption)
        {
            // Non-stock plot definitions fall straight through to the null result.
            if (plotDefinition is ICandlestickPlotDefinition || plotDefinition is IHlocPlotDefinition)
            {
                if (option is GrapeCity.DataVisualization.Options.IMovingAnnualTotalTrendlineOverlayOption)
                {
                    var overlayOption = option as GrapeCity.DataVisualization.Options.IMovingAnnualTotalTrendlineOverlayOption;
                    return new _StockTrendlineOverlayDefinition(plotDefinition, overlayOption);
                }
                else if (option is GrapeCity.DataVisualization.Options.IOverlayOption)
                {
                    var overlayOption = option as GrapeCity.DataVisualization.Options.IOverlayOption;
                    // The match is exact, so a differently cased type string is ignored.
                    if (overlayOption.type == "movingAnnualTotal")
                    {
                        // Strict mode stays null when the option does not implement
                        // IOptionStrictMode.
                        var strictMode = (overlayOption as IOptionStrictMode)?._strictMode;
                        return new _StockTrendlineOverlayDefinition(plotDefinition, new GrapeCity.DataVisualization.Options._MovingAnnualTotalTrendlineOverlayOption(option.option(), strictMode));
                    }
                }
            }
            return null;
        }

        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            // Either interface name returns this same object; any other name returns null.
            if (name == "IOverlayDefinitionBuilder" || name == "Plugin")
            {
                return this;
            }
            return null;
        }

    }


}
