/*
 * Builds itemized single-field legends for color, shape and background-color options that name a
 * field. Each case casts the option to its specific interface to read sort and aggregate, then
 * hands off to the discrete helper. The helper builds the sort definition, resolves the field
 * through the general data field builder, and rejects unresolved fields and null-typed data
 * fields. Otherwise it returns an itemized single-field definition that uses an itemized value
 * legend builder and avg as the default aggregate.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemizedSingleDataFieldLegendEncodingDefinitionBuilder : _LegendEncodingDefinitionBuilder
    {
        public static readonly _ItemizedSingleDataFieldLegendEncodingDefinitionBuilder _legendEncodingDefinitionBuilder = new _ItemizedSingleDataFieldLegendEncodingDefinitionBuilder();

        /// <summary>
        /// Returns null when the field definition cannot be built or when its data field is an
        /// INullDataField; any other field type is accepted.
        /// </summary>
        private ILegendDefinition discrete(
            IPlotDefinition plotDefinition,
            LegendType type,
            string field,
            string fieldLabel,
            ISortEncodingOption sort,
            Aggregate? aggregate,
            ILegendAdopter adopter
        )
        {
            // The sort definition is built before the field is checked, so it is simply discarded
            // when the field is rejected.
            var sortDef = _SortDefinitionBuilder._sortDefinitionBuilder._buildSortDefinition(sort, plotDefinition._dataSchema, field);
            var dataFieldDefinition = _DataFieldDefinitionBuilder._dataFieldDefinitionBuilder._buildDataFieldDefinition(field, plotDefinition._dataSchema, fieldLabel);
            switch (dataFieldDefinition)
            {
                case var def when !(def is null):
                {
                    switch (def._dataField)
                    {
                        case var field2 when !(field2 is INullDataField):
                        {
                            return new _ItemizedSingleDataFieldLegendEncodingDefinition(plotDefinition, type, dataFieldDefinition, _NativeExtension._toNonNullEnum(aggregate, Aggregate.avg), sortDef, new _ItemizedValueLegendBuilder(adopter));
                        }
                    }
                }
                // Reached when the definition is null or wraps a null data field; both cases end
                // in the null return below.
                break;
            }
            return null;
        }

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

            // Each switch tests one legend type. A matching type whose option has a null field
            // skips its case and falls through to the next switch, and finally to null.
            switch (type)
            {
                // Assumes options with a Color legend type implement IColorEncodingOption; the
                // shape and background-color cases below make the matching assumption.
                case LegendType.Color when option.field != null:
                {
                    var color = option as IColorEncodingOption;
                    return discrete(plotDefinition, type, option.field, option.label, color.sort, color.aggregate, adopter);
                }
            }
            switch (type)
            {
                case LegendType.Shape when option.field != null:
                {
                    var shape = option as IShapeEncodingOption;
                    return discrete(plotDefinition, type, option.field, option.label, shape.sort, shape.aggregate, adopter);
                }
            }
            switch (type)
            {
                case LegendType.BackgroundColor when option.field != null:
                {
                    var backcolor = option as IBackgroundColorEncodingOption;
                    return discrete(plotDefinition, type, option.field, option.label, backcolor.sort, backcolor.aggregate, adopter);
                }
            }
            return null;
        }
    }
}
