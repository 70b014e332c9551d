/*
 * Turns a value encoding option into an aggregate value encoding definition, or returns null when
 * no definition can be built. Only options of type Value are handled. The first comma-separated
 * field and the first label are resolved against the plot's data schema. The aggregate comes from
 * the option or else from the builder's default. A sort definition is built from the first sort
 * entry, using the resolved field name and the same aggregate.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AggregateValueEncodingDefinitionBuilder : IValueEncodingDefinitionBuilder
    {
        private readonly Aggregate? _aggregate;

        /// <summary>
        /// The default aggregate is used only when the option carries none; it is itself null
        /// unless a value is passed here.
        /// </summary>
        public _AggregateValueEncodingDefinitionBuilder(Aggregate? defaultAggregate = default)
        {
            _aggregate = defaultAggregate;
        }

        public IValueEncodingDefinition _buildValueEncodingDefinition(IPlotDefinition plotDefinition, IValueEncodingOption option)
        {
            if (!(option is null))
            {
                if (option.type == EncodingType.Value)
                {
                    // Relies on Value-typed options implementing IFieldsValueEncodingOption,
                    // because the fields below are read from this cast.
                    var fieldsOption = option as IFieldsValueEncodingOption;
                    // Only the first entry of the split list is used; any further fields in the
                    // string are ignored.
                    var fields = _EscapedCharacterStringUtility._split(fieldsOption.field, ",");
                    List<ISortEncodingOption> sortFields = fieldsOption.sort;

                    // Labels line up with fields by position, so only label 0 is used; a null
                    // label string gives an empty list and a null label.
                    var fieldLabels = fieldsOption.label != null ? StringExtension.split(fieldsOption.label, ",") : new List<string>();
                    if (fields.Count > 0)
                    {
                        var dataFieldDefinition = _DataFieldDefinitionBuilder._dataFieldDefinitionBuilder._buildDataFieldDefinition(fields.@get(0), plotDefinition._dataSchema, fieldLabels.Count > 0 ? fieldLabels.@get(0) : null);
                        if (dataFieldDefinition != null)
                        {
                            // Example: an option with no aggregate and a builder default of sum
                            // gives sum; if both are null, the definition carries a null
                            // aggregate.
                            var aggregate = fieldsOption.aggregate.HasValue ? fieldsOption.aggregate : _aggregate;

                            ISortDefinition sortDefinition = null;
                            if (sortFields != null && sortFields.Count > 0)
                            {
                                // The sort is keyed to the value field's name and the chosen
                                // aggregate, so sorting uses the same aggregation as the value
                                // itself.
                                sortDefinition = _SortDefinitionBuilder._sortDefinitionBuilder._buildSortDefinition(sortFields.@get(0), plotDefinition._dataSchema, dataFieldDefinition._dataField._name, aggregate);
                            }

                            return new _AggregateValueEncodingDefinition(plotDefinition, dataFieldDefinition, sortDefinition, fieldsOption.excludeNulls, aggregate);
                        }
                    }
                }
            }
            return null;
        }
    }
}
