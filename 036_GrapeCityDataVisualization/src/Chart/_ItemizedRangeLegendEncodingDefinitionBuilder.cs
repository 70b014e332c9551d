/*
 * Builds an itemized range legend from a size encoding option, but only when the legend type is
 * Itemized and a field is set. It builds a sort definition, resolves the field through the number
 * field builder, and defaults the aggregate to avg. It then wraps the adopter in an itemized range
 * legend builder. Every other case returns null.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemizedRangeLegendEncodingDefinitionBuilder : _LegendEncodingDefinitionBuilder
    {
        public static readonly _ItemizedRangeLegendEncodingDefinitionBuilder _legendEncodingDefinitionBuilder = new _ItemizedRangeLegendEncodingDefinitionBuilder();

        public override ILegendDefinition _buildLegendDefinition(
            IPlotDefinition plotDefinition,
            IEncodingOption option,
            ILegendAdopter adopter,
            IEncodingsDefinitionContext context,
            IConfigPluginOption pluginOption
        )
        {
            // A null legend type means the option asks for no legend, so nothing is built.
            if (!(_legendType(option) is var legendType && legendType.HasValue))
            {
                return null;
            }

            var type = legendType.Value;
            switch (type)
            {
                case LegendType.Itemized when option.field != null:
                {
                    // Assumes an itemized option with a field implements ISizeEncodingOption; its
                    // sort, field, label and aggregate are read below.
                    var sizeOption = option as ISizeEncodingOption;
                    var sortDef = _SortDefinitionBuilder._sortDefinitionBuilder._buildSortDefinition(sizeOption.sort, plotDefinition._dataSchema, sizeOption.field);
                    var numberField = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(sizeOption.field, plotDefinition._dataSchema, sizeOption.label);
                    // A field that does not resolve to a number field definition falls through to
                    // break and then to the final null return.
                    if (numberField is INumberDataFieldDefinition fdef)
                    {
                        // An option without an aggregate gets avg.
                        return new _ItemizedRangeLegendEncodingDefinition(plotDefinition, type, fdef, _NativeExtension._toNonNullEnum(sizeOption.aggregate, Aggregate.avg), sortDef, new _ItemizedRangeLegendBuilder(adopter));
                    }
                    break;
                }
            }

            return null;
        }
    }
}
