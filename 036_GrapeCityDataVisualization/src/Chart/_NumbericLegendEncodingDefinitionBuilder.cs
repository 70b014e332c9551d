/*
 * Builds numeric color legends, but only for the Color legend type with a field set. It builds a
 * sort definition from the color option and resolves the field through the number field builder.
 * When that succeeds, it creates a numeric legend definition with an empty visual type, avg as the
 * default aggregate, and a numeric legend builder wrapping the adopter. Any other type, or a field
 * that is not numeric, yields null.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _NumbericLegendEncodingDefinitionBuilder : _LegendEncodingDefinitionBuilder
    {
        public static readonly _NumbericLegendEncodingDefinitionBuilder _legendEncodingDefinitionBuilder = new _NumbericLegendEncodingDefinitionBuilder();

        public override ILegendDefinition _buildLegendDefinition(
            IPlotDefinition plotDefinition,
            IEncodingOption option,
            ILegendAdopter adopter,
            IEncodingsDefinitionContext context,
            IConfigPluginOption pluginOption
        )
        {
            if (!(_legendType(option) is var legendType && legendType.HasValue))
            {
                return null;
            }

            var type = legendType.Value;
            switch (type)
            {
                case LegendType.Color when option.field != null:
                {
                    // Assumes options with a Color legend type implement IColorEncodingOption.
                    var colorOption = option as IColorEncodingOption;
                    var sortDef = _SortDefinitionBuilder._sortDefinitionBuilder._buildSortDefinition(colorOption.sort, plotDefinition._dataSchema, colorOption.field);
                    var numberField = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(colorOption.field, plotDefinition._dataSchema, colorOption.label);
                    // A field that does not resolve to a number field definition breaks out of the
                    // switch, and null is returned.
                    if (numberField is INumberDataFieldDefinition fdef)
                    {
                        return new _NumbericLegendEncodingDefinition(plotDefinition, type, "", fdef, _NativeExtension._toNonNullEnum(colorOption.aggregate, Aggregate.avg), sortDef, new _NumbericLegendBuilder(adopter));
                    }
                    break;
                }
            }

            return null;
        }
    }
}
