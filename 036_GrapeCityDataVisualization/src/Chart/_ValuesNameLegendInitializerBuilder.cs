/*
 * Chooses a legend initializer for legends whose definition is a values-name encoding definition.
 * An itemized data-point model gets a single-definition initializer, and a merged model gets one
 * built from all of its definitions; every other case yields null. A shared default instance also
 * answers interface queries as a plugin.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.TypeScript;

    public class _ValuesNameLegendInitializerBuilder : ILegendInitializerBuilder, IPlugin
    {
        public _ValuesNameLegendInitializerBuilder()
        {
            this.name = "";
            this.priority = 0;
            this.type = "";
        }
        public ILegendInitializer _buildLegendInitializer(IPlotAreaView plotAreaView, ILegendDataModel legend)
        {
            var legendDefinition = legend._getDefinition();
            // Only the legend's own definition is checked here; for a merged model the definitions
            // passed on are read from the model itself.
            if (legendDefinition is _ValuesNameLegendEncodingDefinition)
            {
                if (legend is _ValuesNameDataPointItemizedLegendDataModel)
                {
                    return new _ValuesNameLegendInitializer(plotAreaView, legend as _ValuesNameDataPointItemizedLegendDataModel, legendDefinition as _ValuesNameLegendEncodingDefinition);
                }
                else if (legend is _MergedValuesNameLegendDataModel)
                {
                    var definitions = (legend as _MergedValuesNameLegendDataModel)._definitions.asArray<_ValuesNameLegendEncodingDefinition>();
                    return new _MergedValuesNameLegendInitializer(plotAreaView, legend as _MergedValuesNameLegendDataModel, definitions);
                }
            }
            // Null is returned both for a non-values-name definition and for an unrecognized model
            // type.
            return null;
        }
        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }
        public IQueryInterface queryInterface(string name)
        {
            // Answers only the legend-initializer-builder and plugin interface names with this
            // instance.
            if (name == IInterfaceType.legendInitializerBuilder || name == IInterfaceType._plugin) { return this; }
            return null;
        }

        public static readonly _ValuesNameLegendInitializerBuilder _defaultPlugin = new _ValuesNameLegendInitializerBuilder();

    }
}
