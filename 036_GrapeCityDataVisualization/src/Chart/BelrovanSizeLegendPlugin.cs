/*
 * Builds the legend definition for a size encoding, returning null when the encoding's legend type
 * is anything other than size. It derives a sort definition and a numeric field definition from
 * the encoding's field, sort and label against the plot's data schema. Only when the field
 * definition is produced does it wrap the plugin arguments as a size legend option and pass it,
 * with the legend adopter, to a data model builder.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class BelrovanSizeLegendPlugin : _LegendEncodingDefinitionBuilder, IPlugin
    {
        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }
        public BelrovanSizeLegendPlugin()
        {
            name = "";
            type = "";
            priority = 101;
        }

        public override ILegendDefinition? _buildLegendDefinition(IPlotDefinition plotDefinition, IEncodingOption? option, ILegendAdopter adopter, IEncodingsDefinitionContext context, IConfigPluginOption? pluginOption)
        {
            if (_legendType(option) != LegendType.size)
                return null;

            var option2 = option as ISizeEncodingOption;

            ISortDefinition? sortDefinition = _SortDefinitionBuilder._sortDefinitionBuilder._buildSortDefinition(option2.sort, plotDefinition._dataSchema, option2.field, null);
            // A null result here makes the method return null, so no legend is built.
            IDataFieldDefinition? dataFieldDefinition = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(option2.field, plotDefinition._dataSchema, option2.label);

            if (dataFieldDefinition != null)
            {
                var legendOption2 = pluginOption?.arguments;
                // StrictMode:false的情况下，把optionCollection里面的内容全部当作option来用
                bool? strictMode2 = (legendOption2 as IOptionStrictMode)?._strictMode;
                IBelrovanSizeLegendOption legendOption3 = legendOption2 as IBelrovanSizeLegendOption ?? new _BelrovanSizeLegendOption(legendOption2?.option(), strictMode2);

                // An encoding without an aggregate falls back to sum.
                return new _BelrovanSizeLegendEncodingDefinition(plotDefinition, dataFieldDefinition as INumberDataFieldDefinition, option2.aggregate._toNonNullEnum(Aggregate.sum), sortDefinition,
                new _BelrovanSizeLegendDataModelBuilder(adopter, legendOption3));
            }
            return null;
        }

        public override IQueryInterface? queryInterface(string name)
        {
            // Answers only to the legend-encoding builder and plugin interface names; any other
            // name yields null.
            return name == "ILegendEncodingDefinitionBuilder" || name == "IPlugin" ? this : null;
        }
        public static readonly BelrovanSizeLegendPlugin defaultPlugin = new BelrovanSizeLegendPlugin();
    }
}
