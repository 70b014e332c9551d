/*
 * Produces a logarithmic trendline overlay definition when the plot is a candlestick or HLOC
 * definition. A ready ILogarithmicTrendlineOverlayOption goes straight into
 * _StockTrendlineOverlayDefinition. A generic overlay option qualifies only when its type is
 * "logarithmic", and it is then converted into a _LogarithmicTrendlineOverlayOption built from
 * option.option() plus its strict-mode setting. Anything else, including a matching option on
 * another plot kind, gives null.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _LogarithmicStockTrendlineOverlayPlugin : IOverlayDefinitionBuilder, IPlugin
    {
        /// <summary>
        /// One shared, stateless instance besides the fixed name, type and priority.
        /// </summary>
        public static readonly _LogarithmicStockTrendlineOverlayPlugin _defaultPlugin
            = new _LogarithmicStockTrendlineOverlayPlugin();

        public _LogarithmicStockTrendlineOverlayPlugin()
        {
            name = "";
            type = "";
            priority = 1;
        }

        public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition,
                                                           GrapeCity.DataVisualization.Options.IOption option,
                                                           GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption)
        {
            if (plotDefinition is ICandlestickPlotDefinition || plotDefinition is IHlocPlotDefinition)
            {
                // The typed interface is tested first, and a match skips the type-string check.
                if (option is GrapeCity.DataVisualization.Options.ILogarithmicTrendlineOverlayOption)
                {
                    var overlayOption = option as GrapeCity.DataVisualization.Options.ILogarithmicTrendlineOverlayOption;
                    return new _StockTrendlineOverlayDefinition(plotDefinition, overlayOption);
                }
                else if (option is GrapeCity.DataVisualization.Options.IOverlayOption)
                {
                    var overlayOption = option as GrapeCity.DataVisualization.Options.IOverlayOption;
                    // A type string that is exact and case-sensitive selects this builder for
                    // untyped options.
                    if (overlayOption.type == "logarithmic")
                    {
                        // An option lacking IOptionStrictMode yields a null strict mode here.
                        var strictMode = (overlayOption as IOptionStrictMode)?._strictMode;
                        return new _StockTrendlineOverlayDefinition(plotDefinition, new GrapeCity.DataVisualization.Options._LogarithmicTrendlineOverlayOption(option.option(), strictMode));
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
            // Only the builder and plugin names resolve to this object; every other name gets
            // null.
            if (name == "IOverlayDefinitionBuilder" || name == "Plugin")
            {
                return this;
            }
            return null;
        }
    }


}
