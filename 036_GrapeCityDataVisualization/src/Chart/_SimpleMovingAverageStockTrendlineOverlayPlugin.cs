/*
 * Builds simple moving average trendline overlay definitions for candlestick and HLOC plots. The
 * input is either an option already typed for a moving average or a generic overlay option tagged
 * "simpleMovingAverageTrendlineOverlay". The tagged option is turned into a typed option, keeping
 * its strict-mode flag, before the stock trendline definition is created. Any other plot or option
 * returns null, and callers can use the shared _defaultPlugin.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _SimpleMovingAverageStockTrendlineOverlayPlugin : IOverlayDefinitionBuilder, IQueryInterface, IPlugin
    {
        public static readonly _SimpleMovingAverageStockTrendlineOverlayPlugin _defaultPlugin = new _SimpleMovingAverageStockTrendlineOverlayPlugin();

        /// <summary>
        /// The name, type and priority are set once here, and their setters are private, so they
        /// stay fixed for the life of the instance.
        /// </summary>
        public _SimpleMovingAverageStockTrendlineOverlayPlugin()
        {
            this.name = "";
            this.priority = -1;
            this.type = "";
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IOption option, GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption)
        {
            // A moving-average option on a non-stock plot is ignored here and gets null.
            if (plotDefinition is ICandlestickPlotDefinition || plotDefinition is IHlocPlotDefinition)
            {
                // When the option already has the typed interface, it is passed on unchanged, and
                // the type-string check below is skipped.
                if (option is GrapeCity.DataVisualization.Options.ISimpleMovingAverageTrendlineOverlayOption)
                {
                    var o = option as GrapeCity.DataVisualization.Options.ISimpleMovingAverageTrendlineOverlayOption;
                    return new _StockTrendlineOverlayDefinition(plotDefinition, o);
                }
                else if (option is GrapeCity.DataVisualization.Options.IOverlayOption && (option as GrapeCity.DataVisualization.Options.IOverlayOption).type == "simpleMovingAverageTrendlineOverlay")
                {
                    // This point is reached only when the generic option's type string is exactly
                    // "simpleMovingAverageTrendlineOverlay".
                    var o = option as GrapeCity.DataVisualization.Options.IOverlayOption;
                    // The strict-mode value comes from IOptionStrictMode when the option
                    // implements it; otherwise the new option receives null.
                    bool? v = (o is IOptionStrictMode) ? (bool?)(o as IOptionStrictMode)._strictMode : null;
                    // option() feeds a new typed moving-average option, so the definition always
                    // gets the typed form.
                    return new _StockTrendlineOverlayDefinition(plotDefinition, new GrapeCity.DataVisualization.Options._SimpleMovingAverageTrendlineOverlayOption(option.option(), v));
                }
            }
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            // Only these two exact names return this plugin; anything else returns null.
            if (name == "oxyPlotSupportPlugin" || name == "editSupportPlugin")
            {
                return this;
            }
            return null;
        }
    }
}
