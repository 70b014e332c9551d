/*
 * Builds a parallel value encoding from a value option of type "fields", which lists several
 * fields in one comma-separated string, and pairs each resolved field with a label by position. It
 * returns null for any other option type and also when fewer than two fields resolve, which leaves
 * the caller to fall back to another builder.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelValueEncodingDefinitionBuilder : IValueEncodingDefinitionBuilder
    {
        public static readonly _ParallelValueEncodingDefinitionBuilder _valueEncodingDefinitionBuilder = new _ParallelValueEncodingDefinitionBuilder();

        public IValueEncodingDefinition _buildValueEncodingDefinition(IPlotDefinition plotDefinition, IValueEncodingOption option)
        {
            if (option != null && option.type == "fields")
            {
                var fieldsOption = option as IFieldsValueEncodingOption;

                var fields = _EscapedCharacterStringUtility._split(fieldsOption.field, ",");
                List<string> labels;
                if (fieldsOption.label == null)
                {
                    labels = new List<string>();
                }
                else
                {
                    labels = _EscapedCharacterStringUtility._split(fieldsOption.label, " ,.");
                }
                var fieldDefinitions = new List<IDataFieldDefinition>();
                for (var i = 0; i < fields.Count; i++)
                {
                    // Labels pair with fields by index, so fields "a,b,c" with label "X,Y" give
                    // labels X and Y and null for c.
                    var label = i < labels.Count ? labels[i] : null;
                    var fieldDefinition = _DataFieldDefinitionBuilder._dataFieldDefinitionBuilder._buildDataFieldDefinition(fields[i], plotDefinition._dataSchema, label);
                    if (fieldDefinition != null)
                    {
                        fieldDefinitions.push(fieldDefinition);
                    }
                }

                // A single resolved field does not make a parallel encoding, so null is returned
                // in that case.
                if (fieldDefinitions.Count > 1)
                {
                    return new _ParallelValueEncodingDefinition(plotDefinition, fieldDefinitions, fieldsOption.excludeNulls, fieldsOption.label);
                }
            }

            return null;
        }
    }
}
