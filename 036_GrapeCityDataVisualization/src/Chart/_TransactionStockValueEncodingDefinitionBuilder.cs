/*
 * Turns a value encoding option of type "transaction" into a transaction stock encoding
 * definition. The comma-separated field list must yield one field that resolves as a date and one
 * that resolves as a number. Only the number field is handed to the result; the date field just
 * has to exist. A null option, another type or a missing field gives null. Callers use the shared
 * static instance.
 */
using GrapeCity.DataVisualization.Chart;
using Options = GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TransactionStockValueEncodingDefinitionBuilder : IValueEncodingDefinitionBuilder
    {
        public static readonly _TransactionStockValueEncodingDefinitionBuilder _valueEncodingDefinitionBuilder = new _TransactionStockValueEncodingDefinitionBuilder();

        public IValueEncodingDefinition _buildValueEncodingDefinition(IPlotDefinition plotDefinition, Options.IValueEncodingOption option)
        {
            if (option == null)
            {
                return null;
            }
            if (option.type == "transaction")
            {
                Options.IFieldsValueEncodingOption _option = option as Options.IFieldsValueEncodingOption;
                IDataFieldDefinition dateField = null;
                IDataFieldDefinition numberField = null;
                // Each field is tried as a date until one is found, and otherwise as a number.
                // With "a,b", where a is numeric and b a date: a fails the date check and becomes
                // the number field, then b becomes the date field. Once both are set, later fields
                // are skipped.
                foreach (string _field in _EscapedCharacterStringUtility._split(_option.field, ","))
                {
                    if (dateField == null)
                    {
                        dateField = _DateDataFieldDefinitionBuilder._dateDataFieldDefinitionBuilder._buildDataFieldDefinition(_field, plotDefinition._dataSchema, null);
                        if (dateField != null)
                        {
                            continue;
                        }
                    }
                    if (numberField == null)
                    {
                        numberField = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(_field, plotDefinition._dataSchema, null);
                    }
                }
                // The number field must also implement INumberDataFieldDefinition, since the
                // definition is built from that type.
                if (numberField == null || !(numberField is INumberDataFieldDefinition) || dateField == null)
                {
                    return null;
                }
                else
                {
                    return new _TransactionStockValueEncodingDefinition(plotDefinition, numberField as INumberDataFieldDefinition, _option.excludeNulls);
                }
            }
            return null;
        }
    }
}
