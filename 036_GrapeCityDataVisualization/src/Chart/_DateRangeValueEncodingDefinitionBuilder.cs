/*
 * Builds a date range value encoding from an option of type "date". It turns the lower and upper
 * field names into date field definitions through the shared date field builder and the plot's
 * data schema, and passes along the optional label pair. Any other outcome gives null.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _DateRangeValueEncodingDefinitionBuilder : IValueEncodingDefinitionBuilder
	{
		public static readonly _DateRangeValueEncodingDefinitionBuilder _valueEncodingDefinitionBuilder = new _DateRangeValueEncodingDefinitionBuilder();
		public IValueEncodingDefinition _buildValueEncodingDefinition(IPlotDefinition plotDefinition, IValueEncodingOption option)
        {
            if(option != null){
			if(option.type == "date") {
				var rangeOption = option as IRangeFieldValueEncodingOption;
				// Without a label pair the list is empty, so both field builders receive a null
				// label.
				var label = rangeOption.label != null ? new List<string> {rangeOption.label.lower, rangeOption.label.upper} : new List<string>();
				var lowerField = rangeOption.field.lower != null ? _DateDataFieldDefinitionBuilder._dateDataFieldDefinitionBuilder._buildDataFieldDefinition(rangeOption.field.lower, plotDefinition._dataSchema, label.Count > 0 ? label.get(0) : (string)null) : null;
				var higherField = rangeOption.field.upper!=null ? _DateDataFieldDefinitionBuilder._dateDataFieldDefinitionBuilder._buildDataFieldDefinition(rangeOption.field.upper, plotDefinition._dataSchema, label.Count > 1 ? label.get(1) : (string)null) : null;
				// Both bounds are required; if either is missing or not built as a date field, no
				// range is produced.
				if(lowerField!=null && lowerField is IDateDataFieldDefinition && higherField!=null && higherField is IDateDataFieldDefinition) return new _DateRangeValueEncodingDefinition(plotDefinition, (IDateDataFieldDefinition)lowerField, (IDateDataFieldDefinition)higherField, rangeOption.excludeNulls);
			}
		}
			return default(IValueEncodingDefinition);
		}
	}
}
