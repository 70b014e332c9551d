/*
 * Turns an overlay option into a Fourier trendline overlay definition for candlestick and HLOC
 * plots. An option that already implements IFourierTrendlineOverlayOption is passed straight to
 * _StockTrendlineOverlayDefinition. A plain overlay option is accepted only when its type is
 * "fourier", and it is then rebuilt as a _FourierTrendlineOverlayOption from option.option() and
 * its strict-mode flag. Any other plot or option yields null.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _FourierStockTrendlineOverlayPlugin : IOverlayDefinitionBuilder, IPlugin
    {
        /// <summary>
        /// A shared instance. Besides name, type and priority, which the constructor fixes, the
        /// class holds no state.
        /// </summary>
        public static readonly _FourierStockTrendlineOverlayPlugin _defaultPlugin
            = new _FourierStockTrendlineOverlayPlugin();

        public _FourierStockTrendlineOverlayPlugin()
        {
            name = "";
            type = "";
            priority = 1;
        }

        public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition,
                                                           GrapeCity.DataVisualization.Options.IOption option,
                                                           GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption)
        {
            // The typed option check runs before the type-string check, so a typed option is used
            // as it is.
            if (plotDefinition is ICandlestickPlotDefinition || plotDefinition is IHlocPlotDefinition)
            {
                if (option is GrapeCity.DataVisualization.Options.IFourierTrendlineOverlayOption)
                {
                    var overlayOption = option as GrapeCity.DataVisualization.Options.IFourierTrendlineOverlayOption;
                    return new _StockTrendlineOverlayDefinition(plotDefinition, overlayOption);
                }
                else if (option is GrapeCity.DataVisualization.Options.IOverlayOption)
                {
                    var overlayOption = option as GrapeCity.DataVisualization.Options.IOverlayOption;
                    if (overlayOption.type == "fourier")
                    {
                        // Options that do not implement IOptionStrictMode pass a null strict mode.
                        var strictMode = (overlayOption as IOptionStrictMode)?._strictMode;
                        return new _StockTrendlineOverlayDefinition(plotDefinition, new GrapeCity.DataVisualization.Options._FourierTrendlineOverlayOption(option.option(), strictMode));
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
            // Only these two names return this plugin; any other name returns null.
            if (name == "IOverlayDefinitionBuilder" || name == "Plugin")
            {
                return this;
            }
            return null;
        }
    }


}
