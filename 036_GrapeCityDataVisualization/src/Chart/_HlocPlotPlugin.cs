/*
 * Plugin that builds plot definitions for the Hloc chart type. _buildPlotDefinition acts only on
 * options whose type is Hloc; it returns null for any other type. queryInterface exposes the
 * plugin under two builder interface names and returns null for any other name.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HlocPlotPlugin : IPlotDefinitionBuilder, IPlugin
    {
        public static readonly _HlocPlotPlugin _defaultPlugin = new _HlocPlotPlugin();

        public _HlocPlotPlugin()
        {
            name = "_defaultPlotView";
            type = ChartTypes.Hloc;
            priority = 0;
        }
        public IPlotDefinition _buildPlotDefinition(IPlotListLayoutDefinition layoutDefinition, IPlotOption option, IPlotDefinitionBuildContext context)
        {
            if (option.type == ChartTypes.Hloc)
            {
                // This mutates the caller's option. The values encodings are replaced by a
                // stock-value form derived from the whole encodings option, before the definition
                // is built from that same option.
                option.encodings.values = _StockValueEncodingOptionExtension._fromEncodingOption(option.encodings);
                return new _HlocPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition, layoutDefinition._findDataSchema(option.data), option, null);
            }
            return null;
        }

        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "IPlotDefinitionBuilder" || name == "_IPlotDefinitionBuilder")
                return this;
            return null;
        }
    }
}
