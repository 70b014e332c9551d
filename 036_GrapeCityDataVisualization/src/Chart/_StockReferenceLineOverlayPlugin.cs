/*
 * Builds reference line overlay definitions, only for candlestick and HLOC plots. A typed
 * reference line option is used as it stands. A generic overlay option whose type is
 * "referenceLineOverlay" is converted to a typed option, keeping its strict-mode flag. Both paths
 * give a stock reference line definition, and all other input returns null.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _StockReferenceLineOverlayPlugin : IOverlayDefinitionBuilder, IQueryInterface, IPlugin
    {
        public static readonly _StockReferenceLineOverlayPlugin _defaultPlugin = new _StockReferenceLineOverlayPlugin();

        /// <summary>
        /// All instances, _defaultPlugin included, start with these fixed values, and the private
        /// setters keep them unchanged afterwards.
        /// </summary>
        public _StockReferenceLineOverlayPlugin()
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
            // Reference line options on plots of any other kind produce null here.
            if (plotDefinition is ICandlestickPlotDefinition || plotDefinition is IHlocPlotDefinition)
            {
                if (option is GrapeCity.DataVisualization.Options.IReferenceLineOverlayOption)
                {
                    var o = option as GrapeCity.DataVisualization.Options.IReferenceLineOverlayOption;
                    return new _StockReferenceLineDefinition(plotDefinition, o);
                }
                else if (option is GrapeCity.DataVisualization.Options.IOverlayOption && (option as GrapeCity.DataVisualization.Options.IOverlayOption).type == "referenceLineOverlay")
                {
                    // Only a generic option whose type string equals "referenceLineOverlay"
                    // reaches this branch.
                    var o = option as GrapeCity.DataVisualization.Options.IOverlayOption;
                    // Null is passed when the option carries no strict-mode interface.
                    bool? v = (o is IOptionStrictMode) ? (bool?)(o as IOptionStrictMode)._strictMode : null;
                    // The rewrapped option makes the generic form look like the typed form before
                    // it reaches the definition.
                    return new _StockReferenceLineDefinition(plotDefinition, new GrapeCity.DataVisualization.Options._ReferenceLineOverlayOption(option.option(), v));
                }
            }
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            // Lookups are exact and case-sensitive, and any other name gives null.
            if (name == "oxyPlotSupportPlugin" || name == "editSupportPlugin")
            {
                return this;
            }
            return null;
        }
    }
}
