/*
 * Plugs candlestick support into plot building. An option whose type is "candlestick" has its
 * value encodings rewritten into stock form and then becomes a candlestick plot definition; any
 * other type yields null.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CandlestickPlotPlugin : IPlotDefinitionBuilder, IQueryInterface, IPlugin
    {
        /// <summary>
        /// Shared instance with the fixed name, type and priority set by the constructor.
        /// </summary>
        public static readonly _CandlestickPlotPlugin _defaultPlugin = new _CandlestickPlotPlugin();

        public _CandlestickPlotPlugin()
        {
            name = "candlestick";
            type = "candlestick";
            priority = 0;
        }
        public IPlotDefinition _buildPlotDefinition(IPlotListLayoutDefinition layoutDefinition, IPlotOption option, IPlotDefinitionBuildContext context)
        {
            if (option.type == "candlestick")
            {
                // This changes the caller's option in place, before the definition is built, so
                // the definition reads the converted values encoding.
                option.encodings.values = _StockValueEncodingOptionExtension._fromEncodingOption(option.encodings);
                return new _CandlestickPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition, layoutDefinition._findDataSchema(option.data), option, null);
            }
            return null;
        }
        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            // Both the stock and the candlestick plugin names resolve to this object; any other
            // name returns null.
            if (name == "stockPlotPlugin" ||
                name == "candlestickPlotPlugin")
            {
                return this;
            }
            return null;
        }
    }
}
