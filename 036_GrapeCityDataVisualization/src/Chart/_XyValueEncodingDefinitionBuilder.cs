/*
 * Builds an X/Y value encoding from an option of type "xy". The field path is split into names:
 * the first becomes an X field encoding and the second the value field, each with its own label
 * and sort entry. Names past the second are not read. Null results when the option is absent, has
 * another type or fewer than two names, or when either field fails to build.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _XyValueEncodingDefinitionBuilder : IValueEncodingDefinitionBuilder
	{
		public static readonly _XyValueEncodingDefinitionBuilder _valueEncodingDefinitionBuilder = new _XyValueEncodingDefinitionBuilder();
		public IValueEncodingDefinition _buildValueEncodingDefinition(IPlotDefinition plotDefinition, IValueEncodingOption option)
		{
			if(option != null) {
				if(option.type == "xy") {
					var fieldsOpt = option as IFieldsValueEncodingOption;
					var sortEncoding = fieldsOpt.sort;
					var fieldNames = _EscapedCharacterStringUtility._split(fieldsOpt.field, _EscapedCharacterStringUtility._splitIdentifierPath);
					var dataFields = fieldsOpt.label != null ? fieldsOpt.label.split(_EscapedCharacterStringUtility._splitIdentifierPath) : new List<string>();
					// A single name gives no value field, so at least two names are needed.
					if(fieldNames.Count > 1) {
						var xField = _DataFieldDefinitionBuilder._dataFieldDefinitionBuilder._buildDataFieldDefinition(fieldNames.get(0), plotDefinition._dataSchema, dataFields.Count > 0 ? dataFields.get(0) : (string)null);
						if(xField != null) {
							ISortDefinition xSortDefinition = null;
							// Sort entries are positional: entry 0 sorts the X field and entry 1
							// the value field, and a missing entry leaves that sort null.
							if(sortEncoding != null && sortEncoding.Count > 0) {
								xSortDefinition = _SortDefinitionBuilder._sortDefinitionBuilder._buildSortDefinition(sortEncoding.get(0), plotDefinition._dataSchema, xField._dataField._name);
							}
							// The same excludeNulls flag goes to both the X encoding and the
							// resulting value encoding.
							var xFieldEncodingDefinition = new _XFieldEncodingDefinition(plotDefinition, xField, xSortDefinition, fieldsOpt.excludeNulls);
							var dataField = _DataFieldDefinitionBuilder._dataFieldDefinitionBuilder._buildDataFieldDefinition(fieldNames.get(1), plotDefinition._dataSchema, dataFields.Count > 1 ? dataFields.get(1) : (string)null);

							if(dataField != null) {
								ISortDefinition yfieldSortDefinition = null;
								if(sortEncoding != null && sortEncoding.Count > 1) {
									yfieldSortDefinition = _SortDefinitionBuilder._sortDefinitionBuilder._buildSortDefinition(sortEncoding.get(1), plotDefinition._dataSchema, dataField._dataField._name);
								}
								return new _XyValueEncodingDefinition(plotDefinition, xFieldEncodingDefinition, dataField, yfieldSortDefinition, fieldsOpt.excludeNulls);
							}
						}
					}
				}
			}
			return default(IValueEncodingDefinition);
		}
	}
}
