/*
 * Builds a number range value encoding for options of type "number". It works like the date range
 * builder but uses number field definitions. Each named bound is built against the plot's data
 * schema and labelled from the optional lower/upper label pair, and both must come back as number
 * fields.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
	public class _NumberRangeValueEncodingDefinitionBuilder : IValueEncodingDefinitionBuilder
	{
		public static readonly _NumberRangeValueEncodingDefinitionBuilder _valueEncodingDefinitionBuilder = new _NumberRangeValueEncodingDefinitionBuilder();

		public IValueEncodingDefinition _buildValueEncodingDefinition(IPlotDefinition plotDefinition, IValueEncodingOption option)
		{

            if (option != null)
            {
                if (option.type == "number")
                {
                    var rangeOption = option as IRangeFieldValueEncodingOption;
                    // Label order matters: index 0 labels the lower bound and index 1 the upper
                    // one, and an absent label pair leaves both labels null.
                    var label = rangeOption.label != null ? new List<string> { rangeOption.label.lower, rangeOption.label.upper } : new List<string>();
                    var lowerField = rangeOption.field.lower != null ? _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(rangeOption.field.lower, plotDefinition._dataSchema, label.Count > 0 ? label.get(0) : (string)null) : null;
                    var higherField = rangeOption.field.upper != null ? _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(rangeOption.field.upper, plotDefinition._dataSchema, label.Count > 1 ? label.get(1) : (string)null) : null;
                    if (lowerField != null && lowerField is INumberDataFieldDefinition && higherField != null && higherField is INumberDataFieldDefinition) return new _NumberRangeValueEncodingDefinition(plotDefinition, (INumberDataFieldDefinition)lowerField, (INumberDataFieldDefinition)higherField, rangeOption.excludeNulls);
                }
            }
            // Reached for a null option, another type, or a missing or non-number bound.
            return null;

        }
	}
}
