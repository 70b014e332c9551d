/*
 * Builds polynomial trendline overlay definitions, only for candlestick and HLOC plots. Two option
 * forms are accepted: an already typed polynomial option, or a generic overlay option whose type
 * string is "polynomialTrendlineOverlay", which is first rewrapped as a typed option. Both paths
 * end in the same stock trendline definition, and every other input yields null. A shared instance
 * is exposed through _defaultPlugin.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _PolynomialStockTrendlineOverlayPlugin : IOverlayDefinitionBuilder, IQueryInterface, IPlugin
    {
        public static readonly _PolynomialStockTrendlineOverlayPlugin _defaultPlugin = new _PolynomialStockTrendlineOverlayPlugin();

        /// <summary>
        /// Every instance gets the same fixed name, type and priority; the private setters leave
        /// only this class able to change them, and the shown code never does.
        /// </summary>
        public _PolynomialStockTrendlineOverlayPlugin()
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
            // Other plot kinds fall through to null, so this builder adds no overlay to them.
            if (plotDefinition is ICandlestickPlotDefinition || plotDefinition is IHlocPlotDefinition)
            {
                // The typed option goes to the definition as it stands, with no conversion.
                if (option is GrapeCity.DataVisualization.Options.IPolynomialTrendlineOverlayOption)
                {
                    var o = option as GrapeCity.DataVisualization.Options.IPolynomialTrendlineOverlayOption;
                    return new _StockTrendlineOverlayDefinition(plotDefinition, o);
                }
                else if (option is GrapeCity.DataVisualization.Options.IOverlayOption && (option as GrapeCity.DataVisualization.Options.IOverlayOption).type == "polynomialTrendlineOverlay")
                {
                    var o = option as GrapeCity.DataVisualization.Options.IOverlayOption;
                    // The strict-mode flag is carried over only when the option implements
                    // IOptionStrictMode; otherwise null is passed.
                    bool? v = (o is IOptionStrictMode) ? (bool?)(o as IOptionStrictMode)._strictMode : null;
                    // The generic option's option() result is rewrapped in a typed polynomial
                    // option, so the definition receives the same kind of option as the typed
                    // branch.
                    return new _StockTrendlineOverlayDefinition(plotDefinition, new GrapeCity.DataVisualization.Options._PolynomialTrendlineOverlayOption(option.option(), v));
                }
            }
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            // The match is case-sensitive, and any other name returns null.
            if (name == "oxyPlotSupportPlugin" || name == "editSupportPlugin")
            {
                return this;
            }
            return null;
        }
    }
}
